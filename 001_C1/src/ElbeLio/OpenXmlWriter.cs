/*
 * Writes an ElbeLioDocument as a WordprocessingML package into a zip file by building each part as
 * XML in a memory stream and adding it as a zip entry. Save drives a fixed sequence: package
 * relationships, app and core properties, styles, settings, web settings, the document body,
 * fonts, optional numbering and the theme. As parts and images are written, their targets are
 * collected in _relations and their file extensions in _extensions. The relationship files and
 * [Content_Types].xml are written last, so they list everything gathered along the way. SaveImage
 * depends on _zip, which is set only inside Save, so images can only be stored while Save is
 * running.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Xml;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;
using System.Reflection;

using C1.ElbeLio.Objects;
using C1.Util.Licensing;
using C1.ElbeLio.Canvas;
using C1.Zip;

namespace C1.ElbeLio
{
	[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
	internal partial class OpenXmlWriter
	{
		#region ** fields

		#region ** xml namespaces constants
		/// <summary>
		/// Namespace URIs used to qualify elements and declare xmlns prefixes in the generated
		/// parts. The core-properties writer below uses the cp, dc, dcterms, dcmitype and xsi
		/// entries.
		/// </summary>
		internal const string _word = "http://schemas.microsoft.com/office/word";
		internal const string _nsMain = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
		internal const string _nsRelationships = "http://schemas.openxmlformats.org/package/2006/relationships";
		internal const string _nsOfficeRelationships = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
		internal const string _nsPic = "http://schemas.openxmlformats.org/drawingml/2006/picture";
		internal const string _nsContextType = "http://schemas.openxmlformats.org/package/2006/content-types";
		internal const string _nsMainDrawing = "http://schemas.openxmlformats.org/drawingml/2006/main";
		internal const string _nsSheetDrawing = "http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing";
		internal const string _nsCanvas = "http://schemas.microsoft.com/office/word/2010/wordprocessingCanvas";
		internal const string _nsMarkup = "http://schemas.openxmlformats.org/markup-compatibility/2006";
		internal const string _nsExProperties = "http://schemas.openxmlformats.org/officeDocument/2006/extended-properties";
		internal const string _nsPropsVTypes = "http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes";
		internal const string _nsCoreProps = "http://schemas.openxmlformats.org/package/2006/metadata/core-properties";
		internal const string _nsSchemaLibrary = "http://schemas.openxmlformats.org/schemaLibrary/2006/main";
		internal const string _nsDc = "http://purl.org/dc/elements/1.1/";
		internal const string _nsDcTerms = "http://purl.org/dc/terms/";
		internal const string _nsDcMiType = "http://purl.org/dc/dcmitype/";
		internal const string _nsXsi = "http://www.w3.org/2001/XMLSchema-instance";
		internal const string _nsMath = "http://schemas.openxmlformats.org/officeDocument/2006/math";

		internal const string _nsVml = "urn:schemas-microsoft-com:vml";
		internal const string _nsWord = "urn:schemas-microsoft-com:office:word";
		internal const string _nsOffice = "urn:schemas-microsoft-com:office:office";

		internal const string _nsDrawing2006 = "http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing";
		internal const string _nsDrawing2010 = "http://schemas.microsoft.com/office/word/2010/wordprocessingDrawing";
		internal const string _nsMl2018 = "http://schemas.microsoft.com/office/word/2018/wordml";
		internal const string _nsMl2012 = "http://schemas.microsoft.com/office/word/2012/wordml";
		internal const string _nsMl2010 = "http://schemas.microsoft.com/office/word/2010/wordml";
		internal const string _nsGroup2010 = "http://schemas.microsoft.com/office/word/2010/wordprocessingGroup";
		internal const string _nsInk2010 = "http://schemas.microsoft.com/office/word/2010/wordprocessingInk";
		internal const string _nsMl2006 = "http://schemas.microsoft.com/office/word/2006/wordml";
		internal const string _nsShape2010 = "http://schemas.microsoft.com/office/word/2010/wordprocessingShape";
		#endregion

		/// <summary>
		/// Maps an image's hash code to its target path under word, such as media\image1.png, so
		/// the same image is stored in the zip once and reused afterwards.
		/// </summary>
		private Dictionary<int, string> _media;
		/// <summary>
		/// Maps a file extension to its content type; each pair becomes a Default element in
		/// [Content_Types].xml. The constructor seeds rels and xml, and SaveImage adds one entry
		/// per new image extension.
		/// </summary>
		private Dictionary<string, string> _extensions;
		/// <summary>
		/// Maps a domain, meaning a part name without .xml, to the ordered targets it references.
		/// Each non-empty list becomes word/_rels/{domain}.xml.rels, and a target's position in the
		/// list fixes its rId.
		/// </summary>
		private Dictionary<string, List<string>> _relations;
		private List<string> _bookmarks;

		/// <summary>
		/// Source document supplying statistics, info fields, the list table and the content.
		/// </summary>
		private ElbeLioDocument _document;
		/// <summary>
		/// Zip being written; it is assigned in Save(C1ZipFile) and read by SaveImage to add media
		/// entries.
		/// </summary>
		private C1ZipFile _zip;
		/// <summary>
		/// Key into _relations that receives new targets; it starts as "document".
		/// </summary>
		private string _style;
		private string _domain;
		private bool _pageBreak;
		/// <summary>
		/// Running count of stored images, used only to number media file names starting from
		/// image1.
		/// </summary>
		private int _imgCnt;
		// RTF pictures are counted since RTF spec. version 1.7, it can cause image ID conflict.
		// Begin form 1025 to prevent this.
		private int _imgId;
		private Dictionary<ShapeType, int> _shapeIdxs = new Dictionary<ShapeType, int>();
		#endregion

		#region ** ctor

		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public OpenXmlWriter(ElbeLioDocument document)
		{
			_relations = new Dictionary<string, List<string>>();
			_extensions = new Dictionary<string, string>();
			_media = new Dictionary<int, string>();
			_bookmarks = new List<string>();

			_extensions.Add("rels", "application/vnd.openxmlformats-package.relationships+xml");
			_extensions.Add("xml", "application/xml");

			_document = document;
			_domain = "document";
			_relations.Add(_domain, new List<string>());
			_imgId = 1025;
		}

		#endregion

		internal void Save(string fileName)
		{
			// The zip is disposed when saving ends, so every entry, including images added by
			// SaveImage, has to be written inside this call.
			using (C1ZipFile zip = new C1ZipFile(fileName, true))
			{
				zip.CompressionLevel = CompressionLevelEnum.BestCompression;
				Save(zip);
			}
		}

		internal void Save(C1ZipFile zip)
		{
			// Stays empty here, so the content-types part gets its Default entries only from
			// _extensions.
			List<string> extensions = new List<string>();
			_zip = zip;

			using (MemoryStream mStream = new MemoryStream())
			using (XmlWriter xWriter = XmlWriter.Create(mStream))
			{
				// Each part follows the same pattern: write the XML, flush so the buffered output
				// reaches the memory stream, then add that stream as a zip entry.
				SaveMainRelationships(xWriter);
				xWriter.Flush();
				AddEntry(zip, mStream, "_rels/.rels");
			}
			using (MemoryStream mStream = new MemoryStream())
			using (XmlWriter xWriter = XmlWriter.Create(mStream))
			{
				SaveAppProperties(xWriter);
				xWriter.Flush();
				AddEntry(zip, mStream, "docProps/app.xml");
			}
			using (MemoryStream mStream = new MemoryStream())
			using (XmlWriter xWriter = XmlWriter.Create(mStream))
			{
				SaveCoreProperties(xWriter);
				xWriter.Flush();
				AddEntry(zip, mStream, "docProps/core.xml");
			}
			using (MemoryStream mStream = new MemoryStream())
			using (XmlWriter xWriter = XmlWriter.Create(mStream))
			{
				SaveStyles(xWriter);
				xWriter.Flush();
				// Styles, settings and web settings are the first three targets added to the
				// document domain in this method, so SaveRelationships numbers them rId3, rId2 and
				// rId1.
				_relations[_domain].Add("styles.xml");
				AddEntry(zip, mStream, "word/styles.xml");
			}
			using (MemoryStream mStream = new MemoryStream())
			using (XmlWriter xWriter = XmlWriter.Create(mStream))
			{
				SaveSettings(xWriter);
				xWriter.Flush();
				_relations[_domain].Add("settings.xml");
				AddEntry(zip, mStream, "word/settings.xml");
			}
			using (MemoryStream mStream = new MemoryStream())
			using (XmlWriter xWriter = XmlWriter.Create(mStream))
			{
				SaveWebSettings(xWriter);
				xWriter.Flush();
				_relations[_domain].Add("webSettings.xml");
				AddEntry(zip, mStream, "word/webSettings.xml");
			}
			using (MemoryStream mStream = new MemoryStream())
			using (XmlWriter xWriter = XmlWriter.Create(mStream))
			{
				// document.xml is not added to _relations because it is the source of the document
				// domain, not one of its targets. Writing the body can add targets such as images
				// through SaveImage, and those additions must happen before the relationship files
				// below are written.
				SaveDocument(xWriter);
				xWriter.Flush();
				AddEntry(zip, mStream, "word/document.xml");
			}
			using (MemoryStream mStream = new MemoryStream())
			using (XmlWriter xWriter = XmlWriter.Create(mStream))
			{
				SaveFontTable(xWriter);
				xWriter.Flush();
				_relations[_domain].Add("fontTable.xml");
				AddEntry(zip, mStream, "word/fontTable.xml");
			}

			RtfListTable lt = _document.Inner.ListTable;
			// The numbering part, and its relation, exist only when the document has a list table.
			if (lt != null)
				using (MemoryStream mStream = new MemoryStream())
				using (XmlWriter xWriter = XmlWriter.Create(mStream))
				{
					SaveNumbering(xWriter, lt);
					xWriter.Flush();
					_relations[_domain].Add("numbering.xml");
					AddEntry(zip, mStream, "word/numbering.xml");
				}
			using (MemoryStream mStream = new MemoryStream())
			using (XmlWriter xWriter = XmlWriter.Create(mStream))
			{
				SaveTheme(xWriter);
				xWriter.Flush();
				_relations[_domain].Add("theme/theme1.xml");
				AddEntry(zip, mStream, "word/theme/theme1.xml");
			}

			// relations elements
			foreach (string domain in _relations.Keys)
			{
				// Domains that collected no targets get no .rels file.
				if (_relations[domain].Count == 0)
					continue;

				using (MemoryStream mStream = new MemoryStream())
				using (XmlWriter xWriter = XmlWriter.Create(mStream))
				{
					SaveRelationships(xWriter, domain);
					xWriter.Flush();
					AddEntry(zip, mStream, string.Format("word/_rels/{0}.xml.rels", domain));
				}
			}

			using (MemoryStream mStream = new MemoryStream())
			using (XmlWriter xWriter = XmlWriter.Create(mStream))
			{
				// Content types come last because they read _extensions and the document-domain
				// targets, both of which grow while the earlier parts are written.
				SaveContextType(xWriter, extensions.ToArray());
				xWriter.Flush();
				AddEntry(zip, mStream, "[Content_Types].xml");
			}
		}

		#region ** SaveMainRelationships

		private void SaveMainRelationships(XmlWriter writer)
		{
			// WriteStartDocument(true) writes an XML declaration with standalone="yes". The raw
			// newline puts the root element on its own line.
			writer.WriteStartDocument(true);
			writer.WriteRaw(Environment.NewLine);

			writer.WriteStartElement(string.Empty, "Relationships", _nsRelationships);
			// The default namespace is also written as an explicit xmlns attribute on the root.
			writer.WriteAttributeString("xmlns", _nsRelationships);

			// order -> Word(doesn't matter), OpenOffice(must be)
			// information : _rels/.rels
			string[,] defines = new string[,] { 
				{ "docProps/app.xml", "http://schemas.openxmlformats.org/officeDocument/2006/relationships/extended-properties" },
				{ "docProps/core.xml", "http://schemas.openxmlformats.org/package/2006/relationships/metadata/core-properties" },
				{ "word/document.xml", "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument" }
			};
			// Ids are assigned in descending order: app.xml gets rId3, core.xml rId2 and
			// document.xml rId1.
			int max = defines.GetLength(0);
			for (int i = 0; i < max; i++)
			{
				writer.WriteStartElement("Relationship");
				writer.WriteAttributeString("Id", "rId" + (max - i).ToString());
				writer.WriteAttributeString("Type", defines[i, 1]);
				writer.WriteAttributeString("Target", defines[i, 0]);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();

			writer.WriteEndDocument();
		}

		private void SaveRelationships(XmlWriter writer, string domain)
		{
			writer.WriteStartDocument(true);
			writer.WriteRaw(Environment.NewLine);

			writer.WriteStartElement(string.Empty, "Relationships", _nsRelationships);
			writer.WriteAttributeString("xmlns", _nsRelationships);

			List<string> relations = _relations[domain];
			for (int i = 0; i < relations.Count; i++)
			{
				// In the document domain the first three targets get reversed ids (i=0 to rId3,
				// i=1 to rId2, i=2 to rId1), and later targets use i+1, so the fourth becomes
				// rId4. Other domains number targets from rId1 in list order. The Type URI is
				// built from GetRelationType's result for the target.
				int idx = (i < 3 && domain.Equals("document")) ? (3 - i) : (i + 1);
				string target = relations[i].ToString();
				string type = GetRelationType(target);

				writer.WriteStartElement("Relationship");
				writer.WriteAttributeString("Id", "rId" + idx.ToString());
				writer.WriteAttributeString("Type", "http://schemas.openxmlformats.org/officeDocument/2006/relationships/" + type);
				writer.WriteAttributeString("Target", target);
				// Hyperlink targets point outside the package, so they are marked External rather
				// than treated as package parts.
				if (type.Equals("hyperlink"))
				{
					writer.WriteAttributeString("TargetMode", "External");
				}
				writer.WriteEndElement();
			}	
			writer.WriteEndElement();

			writer.WriteEndDocument();
		}
		#endregion

		#region ** SaveAppProperties

		private void SaveAppProperties(XmlWriter writer)
		{
			writer.WriteStartDocument(true);
			writer.WriteRaw(Environment.NewLine);

			writer.WriteStartElement(string.Empty, "Properties", _nsExProperties);
			writer.WriteAttributeString("xmlns", _nsExProperties);		// must with a name space, or Excel, OpenOffice cann't open it
			writer.WriteAttributeString("xmlns", "vt", null, _nsPropsVTypes);

			writer.WriteStartElement("Template");
			writer.WriteValue("Normal");
			writer.WriteEndElement();

			writer.WriteStartElement("TotalTime");
			writer.WriteValue("1");
			writer.WriteEndElement();

			int pages, words, characters, charactersWithSpaces, lines, paragraphs;
			// The document supplies all counts in one call; Pages, Words, Characters, Lines and
			// Paragraphs are written straight from them.
			_document.Statistics(out pages, out words, out characters, out charactersWithSpaces, out lines, out paragraphs);
			writer.WriteStartElement("Pages");
			writer.WriteValue(pages.ToString());
			writer.WriteEndElement();

			writer.WriteStartElement("Words");
			writer.WriteValue(words.ToString());
			writer.WriteEndElement();

			writer.WriteStartElement("Characters");
			writer.WriteValue(characters.ToString());
			writer.WriteEndElement();

			writer.WriteStartElement("Application");
			writer.WriteValue(_document.Creator);
			writer.WriteEndElement();

			writer.WriteStartElement("DocSecurity");
			writer.WriteValue("0");		// Recommend: to specify protection status from document only.
			writer.WriteEndElement();

			writer.WriteStartElement("Lines");
			writer.WriteValue(lines.ToString());
			writer.WriteEndElement();

			writer.WriteStartElement("Paragraphs");
			writer.WriteValue(paragraphs.ToString());
			writer.WriteEndElement();

			writer.WriteStartElement("ScaleCrop");
			writer.WriteValue("false");
			writer.WriteEndElement();

			string comp = _document.Info.Manager;
			// Manager is omitted entirely when it is empty, while Company always appears.
			if (comp != string.Empty)
			{
				writer.WriteStartElement("Manager");
				writer.WriteValue(comp);
				writer.WriteEndElement();
			}

			// Note: default information : user domain name
			comp = _document.Info.Company;
			// An empty company falls back to the domain name of the current Windows user.
			if (comp == string.Empty)
				comp = Environment.UserDomainName;
			writer.WriteStartElement("Company");
			writer.WriteValue(comp);
			writer.WriteEndElement();

			writer.WriteStartElement("LinksUpToDate");
			writer.WriteValue("false");
			writer.WriteEndElement();

			writer.WriteStartElement("CharactersWithSpaces");
			writer.WriteValue((characters + charactersWithSpaces).ToString());
			writer.WriteEndElement();

			writer.WriteStartElement("SharedDoc");
			writer.WriteValue("false");
			writer.WriteEndElement();

			writer.WriteStartElement("HyperlinksChanged");
			writer.WriteValue("false");
			writer.WriteEndElement();

			writer.WriteStartElement("AppVersion");
			string[] vers = Assembly.GetExecutingAssembly().FullName.Split(new char[] { ',' });
			string version = "2.0000";
			if (vers.Length > 1)
			{
				vers = vers[1].Trim().Split(new char[] { '=' });
				if (vers.Length > 1)
				{
					vers = vers[1].Trim().Split(new char[] { '.' });
					if (vers.Length > 1)
					{
						StringBuilder sb = new StringBuilder();
						sb.Append(vers[0]).Append('.');
						for (int i = 1; i < vers.Length; i++)
							sb.Append(vers[i]);
						// Any parse failure is swallowed and the default "2.0000" is kept. The
						// default is also kept when the name lacks any of the expected separators.
						try
						{
							version = Convert.ToDecimal(sb.ToString(), CultureInfo.InvariantCulture).ToString("0.0000", CultureInfo.InvariantCulture);
						}
						catch { }
					}
				}
			}
			writer.WriteValue(version);
			writer.WriteEndElement();

			writer.WriteEndElement();
			writer.WriteEndDocument();
		}
		#endregion

		#region ** SaveCoreProperties

		private void SaveCoreProperties(XmlWriter writer)
		{
			writer.WriteStartDocument(true);
			writer.WriteRaw(Environment.NewLine);

			// Prefixes for all five namespaces are declared on the root so child elements can use
			// them without declaring them again.
			writer.WriteStartElement("cp", "coreProperties", _nsCoreProps);
			writer.WriteAttributeString("xmlns", "cp", null, _nsCoreProps);
			writer.WriteAttributeString("xmlns", "dc", null, _nsDc);
			writer.WriteAttributeString("xmlns", "dcterms", null, _nsDcTerms);
			writer.WriteAttributeString("xmlns", "dcmitype", null, _nsDcMiType);
			writer.WriteAttributeString("xmlns", "xsi", null, _nsXsi);

			writer.WriteStartElement("title", _nsDc);
			writer.WriteValue(_document.Info.Title);
			writer.WriteEndElement();

			writer.WriteStartElement("subject", _nsDc);
			writer.WriteValue(_document.Info.Subject);
			writer.WriteEndElement();

			writer.WriteStartElement("creator", _nsDc);
			writer.WriteValue(_document.Info.Author);
			writer.WriteEndElement();

			// The keywords element is written only when there is at least one keyword. Keywords
			// are joined by commas with no spaces, so "a" and "b" become "a,b".
			if (_document.Info.Keywords.Length > 0)
			{
				writer.WriteStartElement("keywords", _nsCoreProps);
				StringBuilder sb = new StringBuilder();
				foreach (string keyword in _document.Info.Keywords)
				{
					if (sb.Length > 0)
						sb.Append(',');
					sb.Append(keyword);
				}
				writer.WriteValue(sb.ToString());
				writer.WriteEndElement();
			}

			writer.WriteStartElement("description", _nsDc);
			writer.WriteValue(_document.Info.Comment);
			writer.WriteEndElement();

			writer.WriteStartElement("lastModifiedBy", _nsCoreProps);
			writer.WriteValue(_document.Info.Operator);
			writer.WriteEndElement();

			writer.WriteStartElement("revision", _nsCoreProps);
			writer.WriteValue("2");
			writer.WriteEndElement();

			DateTime dt = _document.Info.CreationTime;
			// An unset time (DateTime.MinValue) is replaced with the current local time before
			// conversion. The same fallback applies to the modified time below.
			if (dt == DateTime.MinValue)
				dt = DateTime.Now;

			writer.WriteStartElement("created", _nsDcTerms);
			// The xsi:type attribute tells readers that the value is a W3CDTF date-time string.
			writer.WriteAttributeString("xsi", "type", _nsXsi, "dcterms:W3CDTF");
			writer.WriteValue(GetUniversalTime(dt));
			writer.WriteEndElement();

			dt = _document.Info.RevisionTime;
			if (dt == DateTime.MinValue)
				dt = DateTime.Now;

			writer.WriteStartElement("modified", _nsDcTerms);
			writer.WriteAttributeString("xsi", "type", _nsXsi, "dcterms:W3CDTF");
			writer.WriteValue(GetUniversalTime(dt));
			writer.WriteEndElement();

			writer.WriteEndElement();
			writer.WriteEndDocument();
		}
		#endregion

		private string SaveImage(Image img, ImageFormat imgf)
		{
			string ext = GetImageExt(imgf);
			// Each new extension is registered as "image/" plus the extension, for the Default
			// entries in [Content_Types].xml.
			if (!_extensions.ContainsKey(ext))
				_extensions.Add(ext, "image/" + ext);

			string target;
			// Images are deduplicated by the value of GetHashCode. A repeat returns its existing
			// target and only adds a relation when the current domain does not reference it yet.
			int idx = img.GetHashCode();
			if (_media.ContainsKey(idx))
			{
				target = _media[idx];
				if (!_relations[_domain].Contains(target))
					_relations[_domain].Add(target);
				return target;
			}

			_imgCnt++;
			// New images take the next counter value. The path, such as media\image3.png, serves
			// as both the relation target and, prefixed with word\, the zip entry name.
			target = string.Format("media\\image{0}.{1}", _imgCnt, ext);
			_relations[_domain].Add(target);
			_media.Add(idx, target);

			// save only once
			using (MemoryStream mStream = new MemoryStream())
			{
				// An image with zero width or height still gets a target and a zip entry, but the
				// entry is empty.
				if (img.Width > 0 && img.Height > 0)
				{
					RtfPicture.SaveImage(mStream, img, imgf);
				}
				// The stream is rewound after RtfPicture.SaveImage so the entry is read from its
				// first byte.
				mStream.Seek(0, SeekOrigin.Begin);
				// word\media\image.ext
				AddEntry(_zip, mStream, @"word\" + target, 0);
			}

			return target;
		}

		private void SaveContextType(XmlWriter writer, string[] defaults)
		{
			writer.WriteStartDocument(true);
			writer.WriteRaw(Environment.NewLine);

			writer.WriteStartElement(string.Empty, "Types", _nsContextType);
			writer.WriteAttributeString("xmlns", _nsContextType);

			// One Default element is written for each registered extension, covering rels, xml and
			// every image extension stored so far.
			foreach (string key in _extensions.Keys)
			{
				writer.WriteStartElement("Default");
				writer.WriteAttributeString("Extension", key);
				writer.WriteAttributeString("ContentType", _extensions[key]);
				writer.WriteEndElement();
			}

			writer.WriteStartElement("Override");
			writer.WriteAttributeString("PartName", "/word/document.xml");
			writer.WriteAttributeString("ContentType", "application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml");
			writer.WriteEndElement();

			writer.WriteStartElement("Override");
			writer.WriteAttributeString("PartName", "/docProps/app.xml");
			writer.WriteAttributeString("ContentType", "application/vnd.openxmlformats-officedocument.extended-properties+xml");
			writer.WriteEndElement();

			// Only document-domain targets get Override elements. Hyperlinks and images are
			// skipped because they are not package parts with their own content type; images are
			// covered by their extension's Default entry instead.
			foreach (string target in _relations[_domain])
			{
				string type = GetRelationType(target);
				if (type.StartsWith("hyperlink") || type == "image")
					continue;

				writer.WriteStartElement("Override");
				writer.WriteAttributeString("PartName", "/word/" + target);
				// The theme type uses the general officedocument content-type prefix, while every
				// other part type is placed under wordprocessingml, for example
				// wordprocessingml.styles+xml.
				if (type == "theme")
					writer.WriteAttributeString("ContentType", "application/vnd.openxmlformats-officedocument." + type + "+xml");
				else
					writer.WriteAttributeString("ContentType", "application/vnd.openxmlformats-officedocument.wordprocessingml." + type + "+xml");
				writer.WriteEndElement();
			}

			writer.WriteStartElement("Override");
			writer.WriteAttributeString("PartName", "/docProps/core.xml");
			writer.WriteAttributeString("ContentType", "application/vnd.openxmlformats-package.core-properties+xml");
			writer.WriteEndElement();

			writer.WriteEndElement();
			writer.WriteEndDocument();
		}

	}
}
