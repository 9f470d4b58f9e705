/*
 * Writes the WordprocessingML parts of an Open XML package from the Rtf object model: the
 * numbering part built from a list table, header and footer parts added to the package archive,
 * and the main document body. SaveHeaderFooter, SaveNumbering and SaveDocument each open a
 * document, declare namespaces on its root through WriteAttributes, then write content, mostly
 * through WriteObject, which sends each object to a type-specific writer. WriteParagraphProperties
 * writes the pPr block and is shared by ordinary paragraphs and list levels. Shared instance state
 * includes _document, _domain, _relations, _zip and _pageBreak. SaveHeaderFooter switches _domain
 * while it writes a part and restores it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;
using C1.ElbeLio.Objects;

namespace C1.ElbeLio
{
	internal partial class OpenXmlWriter
	{
		#region Sings check (GetFontSings)

		/// <summary>
		/// Returns a new six-element array whose values come from a fixed table keyed on the exact
		/// font name. Elements a case does not set stay 0. Several names share identical rows, for
		/// example Arial, Courier New and Times New Roman. Each call allocates a fresh array, so
		/// the caller may change it without affecting later calls.
		/// </summary>
		static uint[] GetFontSings(System.Drawing.Font font)
		{
			uint[] sings = new uint[6];

			// A string switch compares with ordinal, case-sensitive equality, so "arial" or "Arial
			// Bold" does not match "Arial" and falls through to the default branch.
			switch (font.Name)
			{

				case "Arial":
					sings[0] = 536881799u; sings[1] = 2147483648u; sings[2] = 8u; sings[4] = 511u;
					break;

				case "Arial Black":
				case "Arial Narrow":
				case "Book Antiqua":
				case "Bookman Old Style":
				case "Century":
				case "Century Gothic":
				case "Century Schoolbook":
				case "Comic Sans MS":
				case "Franklin Gothic Book":
				case "Franklin Gothic Demi":
				case "Franklin Gothic Demi Cond":
				case "Franklin Gothic Heavy":
				case "Franklin Gothic Medium":
				case "Franklin Gothic Medium Cond":
				case "Garamond":
				case "Georgia":
				case "Haettenschweiler":
				case "Impact":
				case "Mistral":
				case "Monotype Corsiva":
				case "Nina":
				case "Trebuchet MS":
					sings[0] = 647u; sings[4] = 159u;
					break;

				case "Arial Unicode MS":
					sings[0] = 4160729087u; sings[1] = 3923771391u; sings[2] = 8u; sings[4] = 4129279u;
					break;

				case "Batang":
					sings[0] = 2952790703u; sings[1] = 1775729915u; sings[2] = 48u; sings[4] = 524447u;
					break;

				case "Bodoni MT Poster Compressed":
					sings[0] = 7u; sings[4] = 17u;
					break;

				case "Bookshelf Symbol 7":
					sings[0] = 268435456u; sings[4] = 2147483648u;
					break;

				case "Calibri":
				case "Candara":
				case "Consolas":
				case "Constantia":
				case "Corbel":
					sings[0] = 2684355311u; sings[1] = 1073750091u; sings[4] = 524447u;
					break;

				case "Cambria":
					sings[0] = 2684355311u; sings[1] = 1073741899u; sings[4] = 524447u;
					break;

				case "Cambria Math":
					sings[0] = 2684355311u; sings[1] = 1107304683u; sings[4] = 524447u;
					break;

				case "Courier New":
					sings[0] = 536881799u; sings[1] = 2147483648u; sings[2] = 8u; sings[4] = 511u;
					break;

				case "Estrangelo Edessa":
					sings[0] = 2147491907u; sings[2] = 128u; sings[4] = 1u;
					break;

				case "Gautami":
					sings[0] = 2097155u; sings[4] = 1u;
					break;

				case "Gill Sans MT":
				case "Gill Sans MT Condensed":
				case "Gill Sans MT Ext Condensed Bold":
				case "Gill Sans Ultra Bold":
				case "Gill Sans Ultra Bold Condensed":
				case "Rockwell":
				case "Tw Cen MT":
				case "Tw Cen MT Condensed":
				case "Tw Cen MT Condensed Extra Bold":
					sings[0] = 7u; sings[4] = 3u;
					break;

				case "Kartika":
					sings[0] = 8388611u; sings[4] = 1u;
					break;

				case "Latha":
					sings[0] = 1048579u; sings[4] = 1u;
					break;

				case "Lucida Console":
					sings[0] = 2147484303u; sings[1] = 6144u; sings[4] = 31u;
					break;

				case "Lucida Sans Unicode":
					sings[0] = 2147486463u; sings[1] = 14699u; sings[4] = 63u;
					break;

				case "Marlett":
					sings[1] = 268435456u; sings[4] = 2147483648u;
					break;

				case "Microsoft Sans Serif":
					sings[0] = 1627401183u; sings[1] = 8u; sings[4] = 1u;
					break;

				case "MS Mincho":
					sings[0] = 2684355263u; sings[1] = 1757936891u; sings[2] = 16u; sings[4] = 131231u;
					break;

				case "MS Outlook":
				case "MS Reference Specialty":
				case "MT Extra":
				case "Symbol":
					sings[1] = 268435456u; sings[4] = 2147483648u;
					break;

				case "MS Reference Sans Serif":
					sings[0] = 647u; sings[4] = 415u;
					break;

				case "MV Boli":
					sings[0] = 3u; sings[2] = 256u; sings[4] = 1u;
					break;

				case "Palatino Linotype":
					sings[0] = 3758097287u; sings[1] = 1073741843u; sings[4] = 415u;
					break;

				case "Segoe UI":
					sings[0] = 3758097151u; sings[1] = 1073750107u; sings[2] = 1u; sings[4] = 415u;
					break;

				case "Shruti":
					sings[0] = 262147u; sings[4] = 1u;
					break;

				case "SimSun":
					sings[0] = 3u; sings[1] = 135135232u; sings[2] = 16u; sings[4] = 262145u;
					break;

				case "Sylfaen":
					sings[0] = 67110535u; sings[4] = 159u;
					break;

				case "Tahoma":
					sings[0] = 1627400839u; sings[1] = 2147483648u; sings[2] = 8u; sings[4] = 66047u;
					break;
				case "Times New Roman":
					sings[0] = 536881799u; sings[1] = 2147483648u; sings[2] = 8u; sings[4] = 511u;
					break;

				case "Tunga":
					sings[0] = 4194307u; sings[4] = 1u;
					break;

				case "Verdana":
					sings[0] = 536871559u; sings[4] = 1u;
					break;

				case "Vrinda":
					sings[0] = 65539u; sings[4] = 415u;
					break;

				case "Webdings":
				case "Webdings 2":
				case "Webdings 3":
					sings[1] = 268435456u; sings[4] = 2147483648u;
					break;

				// Any name not listed above ends up here, and only elements 0 and 5 are set.
				default:
					sings[0] = 3u; sings[5] = 1u;
					break;
			}

			return sings;
		}

		#endregion

		/// <summary>
		/// Writes a complete numbering document. It emits one abstractNum for each template
		/// returned by GetActual, then one num element for each map entry. Each num element links
		/// the template's ListId to its NumId. The writer must not have started a document yet,
		/// because WriteStartDocument is called first.
		/// </summary>
		void SaveNumbering(XmlWriter writer, RtfListTable listTable)
		{
			SortedDictionary<int, RtfListTemplate> map;
			// GetActual returns the templates to write and fills map. Because map is a
			// SortedDictionary, the num elements come out in ascending key order.
			ICollection<RtfListTemplate> templates = listTable.GetActual(out map);

			writer.WriteStartDocument(true);
			writer.WriteRaw(Environment.NewLine);

			// numbering
			writer.WriteStartElement("w", "numbering", OpenXmlWriter._nsMain);
			WriteAttributes(writer, AtributePart.Document);

			// Counts templates from 1. The "D8" format pads to eight digits, so the third template
			// gets tmpl "00000003".
			int nsId = 0;
			foreach (RtfListTemplate template in templates)
			{
				nsId++;
				writer.WriteStartElement("abstractNum", OpenXmlWriter._nsMain);
				writer.WriteAttributeString("w", "abstractNumId", OpenXmlWriter._nsMain, template.NumId.ToString());

				writer.WriteStartElement("multiLevelType", OpenXmlWriter._nsMain);
				// The val is hybridMultilevel or multilevel depending on the table.
				writer.WriteAttributeString("w", "val", OpenXmlWriter._nsMain,
					(listTable.IsHybrid ? "hybridMultilevel" : "multilevel"));
				writer.WriteEndElement();

				writer.WriteStartElement("tmpl", OpenXmlWriter._nsMain);
				writer.WriteAttributeString("w", "val", OpenXmlWriter._nsMain, nsId.ToString("D8"));
				writer.WriteEndElement();

				// The template's own levels are copied and then padded with default levels up to
				// nine. A template with 3 levels gets 6 added, giving ilvl 0 to 8. If a template
				// has more than nine levels, all of them are kept.
				List<RtfListLevel> levels = new List<RtfListLevel>();
				foreach (RtfListLevel level in template)
					levels.Add(level);
				while (levels.Count < 9)
					levels.Add(new RtfListLevel(template));

				int index = 0;
				foreach (RtfListLevel level in levels)
				{
					writer.WriteStartElement("lvl", _nsMain);
					writer.WriteAttributeString("w", "ilvl", _nsMain, index.ToString());

					// The start element is written only for a positive StartAt. Zero or negative
					// values are left out.
					if (0 < level.StartAt)
					{
						writer.WriteStartElement("start", _nsMain);
						writer.WriteAttributeString("w", "val", _nsMain, level.StartAt.ToString());
						writer.WriteEndElement();
					}

					writer.WriteStartElement("numFmt", _nsMain);
					writer.WriteAttributeString("w", "val", _nsMain, GetListTypeText(level.ListType));
					writer.WriteEndElement();

					writer.WriteStartElement("lvlText", _nsMain);
					writer.WriteAttributeString("w", "val", _nsMain, level.LevelText);
					writer.WriteEndElement();

					writer.WriteStartElement("lvlJc", _nsMain);
					writer.WriteAttributeString("w", "val", _nsMain, GetAlignmentText(level.Alignment));
					writer.WriteEndElement();

					// Level paragraph properties are written without a style baseline and with
					// withText false, so no paragraph-mark rPr is added here. The level's run
					// properties come from level.Text on the next line instead.
					WriteParagraphProperties(writer, level.Paragraph, null, false);
					WriteTextProperties(writer, level.Text, null, false, false, false);
					writer.WriteEndElement();
					index++;
				}

				writer.WriteEndElement();
			}

			// overrides
			foreach (KeyValuePair<int, RtfListTemplate> entry in map)
			{
				writer.WriteStartElement("num", _nsMain);
				writer.WriteAttributeString("w", "numId", _nsMain, entry.Value.ListId.ToString());
				writer.WriteStartElement("abstractNumId", _nsMain);
				writer.WriteAttributeString("w", "val", _nsMain, entry.Value.NumId.ToString());
				writer.WriteEndElement();
				writer.WriteEndElement();
			}

			writer.WriteEndDocument();
		}

		/// <summary>
		/// Picks the next free part name by counting the entries in the current domain's relation
		/// list that start with the same prefix. If "header1.xml" and "header2.xml" are already
		/// listed, a header becomes "header3.xml". Headers and footers are numbered separately.
		/// Returns the entry name so the caller can reference the part.
		/// </summary>
		string SaveHeaderFooter(RtfHeaderFooter hf)
		{
			int index = 0;
			foreach (string entry in _relations[_domain])
			{
				if (hf is RtfHeader && entry.StartsWith("header"))
					index++;
				if (hf is RtfFooter && entry.StartsWith("footer"))
					index++;
			}

			string domain = ((hf is RtfHeader ? "header" : "footer") + (index + 1).ToString());
			string entryName = domain + ".xml";
			// The new part is registered in the current domain's list before writing, so a later
			// call that counts this list gets the next number. A new, empty relation list is
			// created under the new domain name.
			_relations[_domain].Add(entryName);
			_relations.Add(domain, new List<string>());
			string localDomain = _domain;
			// While the part is written, _domain names this part, so any code that reads _domain
			// during writing sees it. The finally block restores the previous domain even if
			// writing throws.
			_domain = domain;

			try
			{
				// The part is built in memory. Flush pushes buffered XML into ms before AddEntry
				// copies the stream into _zip under the "word\\" path.
				using (MemoryStream ms = new MemoryStream())
				using (XmlWriter writer = XmlWriter.Create(ms))
				{
					WriteHeaderFooter(writer, hf);
					writer.Flush();
					AddEntry(_zip, ms, "word\\" + entryName, 3);
				}
			}

			finally { _domain = localDomain; }

			return entryName;
		}

		/// <summary>
		/// Groups consecutive inline content into a synthetic paragraph, since a header or footer
		/// body holds block content. Breaks and bookmarks are never grouped. Empty objects are
		/// skipped. For content [string, picture, table, string], the output is paragraph(string,
		/// picture), then table, then paragraph(string).
		/// </summary>
		void WriteHeaderFooter(XmlWriter writer, RtfHeaderFooter hf)
		{
			writer.WriteStartDocument(true);
			writer.WriteRaw(Environment.NewLine);

			writer.WriteStartElement("w", (hf is RtfHeader ? "hdr" : "ftr"), OpenXmlWriter._nsMain);
			WriteAttributes(writer, AtributePart.Document);

			RtfParagraph par = null;
			foreach (RtfObject obj in hf.Content)
			{
				if (obj.IsEmpty)
					continue;

				if ((obj is IParagraphContent) &&
					!(obj is RtfBreak) && !(obj is RtfBookmark))
				{
					if (par == null)
						par = new RtfParagraph(hf);
					// Each grouped picture copies its alignment onto the pending paragraph, so
					// with several pictures the last one decides the alignment.
					if (obj is RtfPicture)
						par.Alignment = (obj as RtfPicture).Alignment;
					par.Add(obj);
				}

				else
				{
					// A non-grouped object first flushes any pending paragraph so document order
					// is kept. When an RtfLineBreak arrives while a paragraph is pending, the
					// paragraph is written and the line break itself is dropped.
					if (par != null)
					{
						WriteObject(writer, par);
						par = null;
						if (obj is RtfLineBreak)
							continue;
					}

					// Passing true makes WriteObject skip bookmarks, breaks and sections inside
					// headers and footers.
					WriteObject(writer, obj, true);
				}
			}

			// Writes any inline content still pending after the last object.
			if (par != null)
				WriteObject(writer, par);

			writer.WriteEndElement();
			writer.WriteEndDocument();
		}

		/// <summary>
		/// Writes the main document part. The body contains only the main section, written through
		/// WriteSection with its flag set to true.
		/// </summary>
		void SaveDocument(XmlWriter writer)
		{
			writer.WriteStartDocument(true);
			writer.WriteRaw(Environment.NewLine);
			writer.WriteStartElement("w", "document", OpenXmlWriter._nsMain);
			WriteAttributes(writer, AtributePart.Document);

			writer.WriteStartElement("body", OpenXmlWriter._nsMain);
			WriteSection(writer, _document.MainSection, true);
			writer.WriteEndElement();

			writer.WriteEndElement();
			writer.WriteEndDocument();
		}

		/// <summary>
		/// part is a flag set, and each set flag adds namespace declarations to the element just
		/// started. Call it before any child content, because XmlWriter accepts attributes only
		/// before content. The first branch declares the full set of namespaces plus mc:Ignorable.
		/// The ShapesWord2007Compatible branch binds the markup namespace to "ve" and leaves out
		/// the newer prefixes and the Ignorable attribute.
		/// </summary>
		void WriteAttributes(XmlWriter writer, AtributePart part)
		{
			if (!_document.ShapesWord2007Compatible)
			{
				if ((part & AtributePart.Canvas) != 0)
					writer.WriteAttributeString("xmlns", "wpc", null, OpenXmlWriter._nsCanvas);

				if ((part & AtributePart.Markup) != 0)
					writer.WriteAttributeString("xmlns", "mc", null, OpenXmlWriter._nsMarkup);

				if ((part & AtributePart.Drawing) != 0)
				{
					writer.WriteAttributeString("xmlns", "cx", null, "http://schemas.microsoft.com/office/drawing/2014/chartex");
					writer.WriteAttributeString("xmlns", "cx1", null, "http://schemas.microsoft.com/office/drawing/2015/9/8/chartex");
					writer.WriteAttributeString("xmlns", "cx2", null, "http://schemas.microsoft.com/office/drawing/2015/10/21/chartex");
					writer.WriteAttributeString("xmlns", "cx3", null, "http://schemas.microsoft.com/office/drawing/2016/5/9/chartex");
					writer.WriteAttributeString("xmlns", "cx4", null, "http://schemas.microsoft.com/office/drawing/2016/5/10/chartex");
					writer.WriteAttributeString("xmlns", "cx5", null, "http://schemas.microsoft.com/office/drawing/2016/5/11/chartex");
					writer.WriteAttributeString("xmlns", "cx6", null, "http://schemas.microsoft.com/office/drawing/2016/5/12/chartex");
					writer.WriteAttributeString("xmlns", "cx7", null, "http://schemas.microsoft.com/office/drawing/2016/5/13/chartex");
					writer.WriteAttributeString("xmlns", "cx8", null, "http://schemas.microsoft.com/office/drawing/2016/5/14/chartex");
					writer.WriteAttributeString("xmlns", "aink", null, "http://schemas.microsoft.com/office/drawing/2016/ink");
					writer.WriteAttributeString("xmlns", "am3d", null, "http://schemas.microsoft.com/office/drawing/2017/model3d");
				}

				if ((part & AtributePart.Office) != 0)
					writer.WriteAttributeString("xmlns", "o", null, OpenXmlWriter._nsOffice);

				if ((part & AtributePart.Relationships) != 0)
					writer.WriteAttributeString("xmlns", "r", null, OpenXmlWriter._nsOfficeRelationships);

				if ((part & AtributePart.Math) != 0)
					writer.WriteAttributeString("xmlns", "m", null, OpenXmlWriter._nsMath);

				if ((part & AtributePart.Vml) != 0)
					writer.WriteAttributeString("xmlns", "v", null, OpenXmlWriter._nsVml);

				if ((part & AtributePart.Drawing) != 0)
				{
					writer.WriteAttributeString("xmlns", "wp14", null, OpenXmlWriter._nsDrawing2010);
					writer.WriteAttributeString("xmlns", "wp", null, OpenXmlWriter._nsDrawing2006);
				}

				if ((part & AtributePart.Word) != 0)
				{
					// w10 is declared only when both the Word flag and the Office flag are set.
					if ((part & AtributePart.Office) != 0)
						writer.WriteAttributeString("xmlns", "w10", null, OpenXmlWriter._nsWord);
					writer.WriteAttributeString("xmlns", "w", null, OpenXmlWriter._nsMain);
					writer.WriteAttributeString("xmlns", "w14", null, OpenXmlWriter._nsMl2010);
					writer.WriteAttributeString("xmlns", "w15", null, OpenXmlWriter._nsMl2012);
					writer.WriteAttributeString("xmlns", "w16cex", null, "http://schemas.microsoft.com/office/word/2018/wordml/cex");
					writer.WriteAttributeString("xmlns", "w16cid", null, "http://schemas.microsoft.com/office/word/2016/wordml/cid");
					writer.WriteAttributeString("xmlns", "w16", null, OpenXmlWriter._nsMl2018);
					writer.WriteAttributeString("xmlns", "w16se", null, "http://schemas.microsoft.com/office/word/2015/wordml/symex");
				}

				if ((part & AtributePart.Group) != 0)
					writer.WriteAttributeString("xmlns", "wpg", null, OpenXmlWriter._nsGroup2010);

				if ((part & AtributePart.Ink) != 0)
					writer.WriteAttributeString("xmlns", "wpi", null, OpenXmlWriter._nsInk2010);

				if ((part & AtributePart.ML) != 0)
					writer.WriteAttributeString("xmlns", "wne", null, OpenXmlWriter._nsMl2006);

				if ((part & AtributePart.Shape) != 0)
					writer.WriteAttributeString("xmlns", "wps", null, OpenXmlWriter._nsShape2010);

				if ((part & AtributePart.SchemaLibrary) != 0)
					writer.WriteAttributeString("xmlns", "sl", null, OpenXmlWriter._nsSchemaLibrary);

				// write markup attribute
				if ((part & AtributePart.Word) != 0)
				{
					// Lists the prefixes declared in the Word block above. wp14 is appended only
					// with the Drawing flag, because only then is wp14 declared.
					string value = "w14 w15 w16se w16cid w16 w16cex";
					if ((part & AtributePart.Drawing) != 0)
						value += " wp14";
					writer.WriteAttributeString("mc", "Ignorable", _nsMarkup, value);
				}
			}
			else
			{
				if ((part & AtributePart.Markup) != 0)
					writer.WriteAttributeString("xmlns", "ve", null, OpenXmlWriter._nsMarkup);

				if ((part & AtributePart.Office) != 0)
					writer.WriteAttributeString("xmlns", "o", null, OpenXmlWriter._nsOffice);

				if ((part & AtributePart.Relationships) != 0)
					writer.WriteAttributeString("xmlns", "r", null, OpenXmlWriter._nsOfficeRelationships);

				if ((part & AtributePart.Math) != 0)
					writer.WriteAttributeString("xmlns", "m", null, OpenXmlWriter._nsMath);

				if ((part & AtributePart.Vml) != 0)
					writer.WriteAttributeString("xmlns", "v", null, OpenXmlWriter._nsVml);

				if ((part & AtributePart.Drawing) != 0)
					writer.WriteAttributeString("xmlns", "wp", null, OpenXmlWriter._nsDrawing2006);

				if ((part & AtributePart.Word) != 0)
				{
					if ((part & AtributePart.Office) != 0)
						writer.WriteAttributeString("xmlns", "w10", null, OpenXmlWriter._nsWord);
					writer.WriteAttributeString("xmlns", "w", null, OpenXmlWriter._nsMain);
				}

				if ((part & AtributePart.ML) != 0)
					writer.WriteAttributeString("xmlns", "wne", null, OpenXmlWriter._nsMl2006);

				if ((part & AtributePart.SchemaLibrary) != 0)
					writer.WriteAttributeString("xmlns", "sl", null, OpenXmlWriter._nsSchemaLibrary);
			}
		}

		/// <summary>
		/// Writes obj as body content, meaning not inside a header or footer.
		/// </summary>
		void WriteObject(XmlWriter writer, RtfObject obj)
		{
			WriteObject(writer, obj, false);
		}

		/// <summary>
		/// The type tests run in order and the first match returns, so tests for more specific
		/// types must stay ahead of the IRtfContent fallback. RtfListText objects are never
		/// written. An object that matches no test produces no output. Containers recurse with the
		/// same headerFooter flag.
		/// </summary>
		void WriteObject(XmlWriter writer, RtfObject obj, bool headerFooter)
		{
			if (obj is RtfListText)
				return;

			if (obj is RtfParagraph)
			{
				WriteParagraph(writer, obj as RtfParagraph);
				return;
			}

			if (obj is RtfString)
			{
				WriteText(writer, obj as RtfString);
				return;
			}

			if (obj is RtfPicture)
			{
				WritePicture(writer, obj as RtfPicture, null);
				return;
			}

			if (obj is RtfPictureShape)
			{
				WritePicture(writer, (obj as RtfPictureShape).Picture, (obj as RtfPictureShape).DrawingShape);
				return;
			}

			if (obj is RtfTable)
			{
				WriteTable(writer, obj as RtfTable);
				return;
			}

			if (obj is RtfSimpleField)
			{
				WriteSimpleField(writer, obj as RtfSimpleField);
				return;
			}

			if (obj is RtfBookmark)
			{
				if (!headerFooter)
					WriteBookmark(writer, obj as RtfBookmark);
				return;
			}

			if (obj is RtfHyperlink)
			{
				WriteHyperlink(writer, obj as RtfHyperlink);
				return;
			}

			if (obj is RtfBreak)
			{
				if (!headerFooter)
					WriteBreak(writer, obj as RtfBreak);
				return;
			}

			if (obj is RtfSection)
			{
				if (!headerFooter)
					WriteSection(writer, obj as RtfSection, true);
				return;
			}

			if (obj is RtfDrawingCanvas)
			{
				// A canvas that follows a page break and has no owning paragraph is wrapped in a
				// new paragraph of the current section. The flag is then cleared, so only the
				// first such canvas is wrapped.
				if (_pageBreak && obj.ParagraphOwner == null)
				{
					RtfParagraph p = new RtfParagraph(_document.CurrentSection);
					p.Add(obj);
					WriteParagraph(writer, p);
					_pageBreak = false;
				}
				else
					WriteCanvas(writer, obj as RtfDrawingCanvas);
				return;
			}

			if (obj is RtfSdtContent)
			{
				WriteSdtContent(writer, obj as RtfSdtContent);
				return;
			}

			if (obj is IRtfContent)
			{
				IRtfContent content = obj as IRtfContent;
				foreach (RtfObject child in content)
					WriteObject(writer, child, headerFooter);
			}
		}

		/// <summary>
		/// Writes the pPr children in this order: pStyle, numPr, pBdr, shd, tabs, spacing, ind, the
		/// paragraph-mark rPr, and jc. When stylePr is given it acts as a baseline: spacing and
		/// indent values equal to it are not written again. withText controls whether the
		/// paragraph-mark run properties are written.
		/// </summary>
		void WriteParagraphProperties(XmlWriter writer, RtfParagraph paragraph, RtfParagraph stylePr = null, bool withText = true)
		{
			writer.WriteStartElement("pPr", OpenXmlWriter._nsMain);

			// write pStyle
			RtfParagraphStyle style = paragraph.Style;
			if (style != null && !string.IsNullOrEmpty(style.Name))
			{
				writer.WriteStartElement("pStyle", OpenXmlWriter._nsMain);
				writer.WriteAttributeString("w", "val", OpenXmlWriter._nsMain, style.Name);
				writer.WriteEndElement();
				// A named style leaves the paragraph-mark run properties to the style, so withText
				// is forced off.
				withText = false;
			}

			int listId, listLevel;
			// listLevel is 1-based here, while ilvl is 0-based, so level 1 is written as "0".
			bool isListText = paragraph.IsListText(out listId, out listLevel);

			// numPr and shd are written only for paragraphs in a table cell, paragraphs with no
			// owning paragraph, or list-text paragraphs. Any other nested paragraph gets borders
			// only.
			if (paragraph.CellOwner != null ||
				paragraph.ParagraphOwner == null ||
				isListText)
			{
				// write numPr
				if (isListText)
				{
					writer.WriteStartElement("numPr", OpenXmlWriter._nsMain);
					writer.WriteStartElement("ilvl", OpenXmlWriter._nsMain);
					writer.WriteAttributeString("w", "val", OpenXmlWriter._nsMain, (listLevel - 1).ToString());
					writer.WriteEndElement();
					writer.WriteStartElement("numId", OpenXmlWriter._nsMain);
					writer.WriteAttributeString("w", "val", OpenXmlWriter._nsMain, listId.ToString());
					writer.WriteEndElement();
					writer.WriteEndElement();

				}

				// Borders are written after numPr and before shd.
				WriteBorders(writer, "pBdr", paragraph);

				// write shd
				if (!RtfColor.IsTransparent(paragraph.BackFilling))
				{
					writer.WriteStartElement("shd", OpenXmlWriter._nsMain);
					writer.WriteAttributeString("w", "val", OpenXmlWriter._nsMain,
						OpenXmlWriter.GetPatternText(paragraph.Pattern));
					writer.WriteAttributeString("w", "color", OpenXmlWriter._nsMain,
						OpenXmlWriter.GetColorText(paragraph.ForeFilling, Color.FromArgb(255, 0, 0, 0)));
					writer.WriteAttributeString("w", "fill", OpenXmlWriter._nsMain,
						OpenXmlWriter.GetColorText(paragraph.BackFilling, Color.FromArgb(0, 255, 255, 255)));
					writer.WriteEndElement();
				}
			}
			else
				WriteBorders(writer, "pBdr", paragraph);

			// write tabs
			float[] tabs = paragraph.TabIndents;
			if (tabs != null && tabs.Length != 0)
			{
				writer.WriteStartElement("tabs", OpenXmlWriter._nsMain);
				for (int i = 0; i < tabs.Length; i++)
				{
					writer.WriteStartElement("tab", OpenXmlWriter._nsMain);
					// Tabs of list-level paragraphs are written as "num" stops, all others as
					// "left" stops. Each stop is written at its position converted by
					// PointToTwips.
					writer.WriteAttributeString("w", "val", OpenXmlWriter._nsMain,
						((paragraph.Owner is RtfListLevel) ? "num" : "left"));
					writer.WriteAttributeString("w", "pos", OpenXmlWriter._nsMain, PointToTwips(tabs[i]));
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}

			// write spacing
			if (stylePr == null || stylePr.SpacesBefore != paragraph.SpacesBefore ||
				stylePr.SpacesAfter != paragraph.SpacesAfter || stylePr.SpaceBetweenLines != paragraph.SpaceBetweenLines)
			{
				if (paragraph.SpacesAfter > 0 || paragraph.SpacesBefore > 0 || paragraph.SpaceBetweenLines != 12)
				{
					writer.WriteStartElement("spacing", OpenXmlWriter._nsMain);
					
					if (paragraph.SpacesBefore > 0)
					{
						if (stylePr == null || stylePr.SpacesBefore != paragraph.SpacesBefore)
							writer.WriteAttributeString("w", "before", OpenXmlWriter._nsMain, PointToTwips(paragraph.SpacesBefore));
					}

					if (paragraph.SpacesAfter > 0)
					{
						if (stylePr == null || stylePr.SpacesAfter != paragraph.SpacesAfter)
							writer.WriteAttributeString("w", "after", OpenXmlWriter._nsMain, PointToTwips(Math.Max(0, paragraph.SpacesAfter)));
					}

					if (paragraph.SpaceBetweenLines != 12)
					{
						if (stylePr == null || stylePr.SpaceBetweenLines != paragraph.SpaceBetweenLines)
						{
							writer.WriteAttributeString("w", "line", OpenXmlWriter._nsMain, PointToTwips(paragraph.SpaceBetweenLines));
							// The atLeast rule makes the line value a minimum height rather than
							// an exact one.
							writer.WriteAttributeString("w", "lineRule", OpenXmlWriter._nsMain, "atLeast");
						}
					}
					writer.WriteEndElement();
				}
			}

			// write indents
			if (stylePr == null || stylePr.FirstLineIndent != paragraph.FirstLineIndent ||
				stylePr.LeftIndent != paragraph.LeftIndent ||
				stylePr.RightIndent != paragraph.RightIndent)
			{
				// leftChars is written whenever LeftChars is zero or more, even when the left
				// indent is 0. The hanging value for list-level paragraphs comes from the
				// document-wide ListLevelIndent, not from the paragraph.
				if (paragraph.FirstLineIndent != 0 || paragraph.LeftIndent != 0 || paragraph.RightIndent != 0)
				{
					writer.WriteStartElement("ind", _nsMain);
					if (paragraph.LeftChars >= 0)
						writer.WriteAttributeString("w", "leftChars", _nsMain, ToText(paragraph.LeftChars));
					if (paragraph.LeftIndent != 0)
						writer.WriteAttributeString("w", "left", _nsMain, PointToTwips(paragraph.LeftIndent));
					if (paragraph.RightIndent != 0)
						writer.WriteAttributeString("w", "right", _nsMain, PointToTwips(paragraph.RightIndent));
					if (paragraph.FirstLineIndent != 0)
						writer.WriteAttributeString("w", "firstLine", _nsMain, PointToTwips(paragraph.FirstLineIndent));
					if (paragraph.LeftIndent != 0 && paragraph.Owner is RtfListLevel)
						writer.WriteAttributeString("w", "hanging", _nsMain, PointToTwips(_document.ListLevelIndent));
					writer.WriteEndElement();
				}
			}

            if (withText) //needed for correct positioning of bullets
            {
                // The paragraph mark's run properties are built from the paragraph's own font,
                // culture and colors. They are written against a baseline run that uses the
                // document default font.
                RtfString def = new RtfString(paragraph);
                def.Font = _document.DefaultFont;

                RtfString paragraphMark = new RtfString(paragraph)
                {
                    Text = paragraph.Text,
                    Font = paragraph.GetFont(),
                    Culture = paragraph.Culture,
                    ForeColor = paragraph.GetForeColor(),
                    BackColor = paragraph.GetBackColor()
                };
                WriteTextProperties(writer, paragraphMark, def, false, false, false);
            }

            // write jc
            RtfHorizontalAlignment alignment = paragraph.Alignment;
			// When no alignment is set and the only content is a picture, the picture's alignment
			// is used. If the alignment is still undefined, jc is omitted.
			if (paragraph.Content.Count == 1 && alignment == RtfHorizontalAlignment.Undefined)
			{
				RtfObject obj = paragraph.Content[0];
				if (obj is RtfPicture)
					alignment = (obj as RtfPicture).Alignment;
			}
			if (alignment != RtfHorizontalAlignment.Undefined)
			{
				writer.WriteStartElement("jc", OpenXmlWriter._nsMain);
				writer.WriteAttributeString("w", "val", OpenXmlWriter._nsMain, OpenXmlWriter.GetAlignmentText(alignment));
				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}
	}
}
