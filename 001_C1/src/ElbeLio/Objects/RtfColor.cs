/*
 * Reads and writes the RTF colour table, single colours and the body content of a document.
 * RtfColorCollection walks the colortbl group and puts each entry's first control word back with
 * Repeat, so RtfColor.Read starts on it and reads up to its semicolon. RtfContent holds the shared
 * parsing loop: the static Read pulls elements, ReadContent turns text and control words into
 * objects, and the ref overload decides whether each object joins the open paragraph or the outer
 * content. When the owner is a section, writing gathers runs of loose inline objects into
 * temporary paragraphs. RtfInnerContent adds list-text lookup, sibling navigation, copying and
 * cloning.
 */
using System;
using System.Drawing;

namespace C1.ElbeLio.Objects
{
	internal class RtfColorCollection : RtfCollection
	{
		internal RtfColorCollection(RtfInnerDocument owner)
			: base(owner)
		{
		}

		internal override void Read(RtfReader reader)
		{
			// A semicolon or the first colour entry sets first to false, and a colour read while
			// first is still true is parsed but not added. A table that starts with ';' therefore
			// keeps every colour, while one that starts directly with a colour drops that first
			// entry.
			bool first = true;

			while (reader.Read(true))
			{
				switch(reader.ElementType)
				{
					case RtfElementType.NameAttribure:
					case RtfElementType.NumberAttribure:
						// RtfColor.Read consumes its entry through the trailing semicolon, so the
						// Semicolon case below only sees an empty entry such as the leading one.
						reader.Repeat();
						RtfColor color = new RtfColor();
						color.Read(reader);
						if (!first) 
							Add(color);
						first = false;
						break;
					case RtfElementType.TextAttribute:
						break;
					case RtfElementType.Semicolon:		// ;
						first = false;
						break;
					case RtfElementType.OrdinaryGroup: //}
						// Only a closed group ends the table; an opening group inside colortbl is
						// passed to RtfTest(false) and reading goes on.
						if (((RtfGroupElement)reader.Element).Closed)
							return;
						ElbeLioDocument.RtfTest(false);
						break;
					case RtfElementType.NewLine:
						break;
					default:
						ElbeLioDocument.RtfTest(false);
						break;
				}
			}
		}

		internal override void Write(RtfWriter writer)
		{
			// Emits '{\colortbl ;' with an empty first entry, which sets Read's first flag to
			// false, so every colour written after it is added again on read.
			writer.WriteStartGroup();
			writer.WriteName("colortbl");
			writer.WriteSpace();
			writer.WriteSemicolon();
			
			foreach (RtfColor color in this)
			{
				color.Write(writer);
				writer.WriteSemicolon();
			}
			writer.WriteEndGroup();
		}

		internal override void Read(System.Xml.XmlReader reader) {}
		internal override void Write(System.Xml.XmlWriter writer) {}
		internal override void Read(System.IO.TextReader reader) {}
		internal override void Write(System.IO.TextWriter writer) {}

		new public RtfColor this[int index]
		{
			get { return ((RtfColor)base[index]); }
			set { base[index] = value; }
		}

		public override RtfCollection Clone(RtfObject owner)
		{
			if (!(owner is RtfInnerDocument))
				throw new FormatException("The owner is RTF document main section only.");

			// No new collection is built: the owner's existing Colors table is cleared and
			// refilled with clones, so the returned object is that table and its earlier entries
			// are lost.
			RtfColorCollection fontTable = ((RtfInnerDocument)owner).Colors;
			fontTable.Clear();
			for (int i = 0; i < Count; i++) 
			{
				RtfColor font = (RtfColor)this[i].Clone();
				fontTable.Add(font);
			}
			return fontTable;
		}

		internal override bool OnValidate(RtfObject value)
		{
			if (!(value is RtfColor))
				throw new ArgumentException("Collection for only RtfColor objects.");
			return base.OnValidate (value);
		}
	}

	internal class RtfColor : RtfObject
	{
		/// <summary>
		/// Stays at the default Color, with all four channels zero, when the parameterless
		/// constructor is used and Read never reaches a semicolon or the closing brace.
		/// </summary>
		private System.Drawing.Color _clr;

		public RtfColor(System.Drawing.Color clr)
		{
			_clr = clr;
		}

		internal RtfColor()
		{
		}

		new public System.Drawing.Color Color
		{
			get { return _clr; }
		}

		internal override void Read(RtfReader reader)
		{
			// Alpha is always opaque, and a channel missing from the entry stays 0, so '\red255;'
			// yields opaque pure red.
			byte alpha = 0xFF;
			byte red = 0, green = 0, blue = 0;
			int tint = 0;

			int startIndex = reader.Depth;
			while (reader.Read(false))
			{
				switch(reader.ElementType)
				{
					case RtfElementType.NameAttribure:
						if (reader.Name == "caccentsix") 
						{
							// Отбрасываем имена акцентов определения цветов.
						}
						break;
					case RtfElementType.NumberAttribure:
					{
						RtfNumberElement attr = (RtfNumberElement)reader.Element;
						switch (reader.Name) 
						{
							case "red":
								// The cast keeps only the low byte, so for example 256 becomes 0
								// and 300 becomes 44.
								red = (byte)attr.Number;
								break;
							case "green":
								green = (byte)attr.Number;
								break;
							case "blue":
								blue = (byte)attr.Number;
								break;
							case "cshade":  // percent to black
								int shade = attr.Number;
								break;
							case "ctint":  // percent to white
								// ctint is kept raw here and is turned into a fraction only when
								// the semicolon arrives.
								tint = attr.Number;
								break;
						}
						break;
					}
					case RtfElementType.Semicolon:		// ;
						// The colour is built only once the semicolon is reached, so the order of
						// red, green, blue and ctint inside the entry does not matter.
						_clr = System.Drawing.Color.FromArgb(alpha, red, green, blue);
						if (tint != 0)
							_clr = GetTintColor(_clr, (255 - tint)/255d);
						return;
					case RtfElementType.OrdinaryGroup:	// }
						RtfGroupElement element = (RtfGroupElement)reader.Element;
						// Reaching the closing brace at the starting depth without a semicolon
						// also finishes the colour, but ctint is not applied on this path.
						if (startIndex == reader.Depth && element.Closed)
						{
							_clr = System.Drawing.Color.FromArgb(alpha, red, green, blue);
							return;
						}
						break;
					case RtfElementType.NewLine:
						break;
					case RtfElementType.TextAttribute:
						break;
				}
			}
		}

		internal override void Write(RtfWriter writer)
		{
			// Only the three channels are written, so a tinted colour is written as its already
			// tinted RGB and reads back as that plain RGB with no ctint.
			writer.WriteNumber("red", _clr.R);
			writer.WriteNumber("green", _clr.G);
			writer.WriteNumber("blue", _clr.B);
		}

		internal override void Read(System.Xml.XmlReader reader)
		{
		}

		internal override void Write(System.Xml.XmlWriter writer)
		{
		}

		internal override void Read(System.IO.TextReader reader) {}
		internal override void Write(System.IO.TextWriter writer) {}

		public static bool IsTransparent(System.Drawing.Color clr)
		{
			return (clr.A == 0);
		}

		public static bool IsEmpty(System.Drawing.Color clr)
		{
			// Compares the channels one by one, so any colour whose four channels are all zero
			// counts as empty, including the default value of _clr.
			return (clr.A == 0 && clr.R == 0 && clr.G == 0 && clr.B == 0);
		}

		public static bool IsWhite(System.Drawing.Color clr)
		{
			return (clr.A == 255 && clr.R == 255 && clr.G == 255 && clr.B == 255);
		}

		public static bool IsBlack(System.Drawing.Color clr)
		{
			return (clr.A == 255 && clr.R == 0 && clr.G == 0 && clr.B == 0);
		}

		internal static bool IsEqual(System.Drawing.Color clr, byte r, byte g, byte b)
		{
			// Alpha 0xFE counts as well as 0xFF, so a nearly opaque colour still matches on RGB.
			return (clr.A >= 0xFE && clr.R == r && clr.G == g && clr.B == b);
		}

		internal static bool IsEqual(System.Drawing.Color clr, byte a, byte r, byte g, byte b)
		{
			return (clr.A == a && clr.R == r && clr.G == g && clr.B == b);
		}

		internal static bool IsEqual(System.Drawing.Color clr1, System.Drawing.Color clr2)
		{
			return (clr1.A == clr2.A && clr1.R == clr2.R && clr1.G == clr2.G && clr1.B == clr2.B);
		}

		/// <summary>
		/// A positive tint mixes each channel toward 255 by tint's fraction. A negative tint scales
		/// all four channels, alpha included, toward zero. Example: tint -0.25 gives tv1 0.75, so
		/// ARGB (255,100,0,40) becomes (191,75,0,30).
		/// </summary>
		internal static System.Drawing.Color GetTintColor(System.Drawing.Color baseColor, double tint)
		{
			// From DrawingML - Office Art Extensions to DrawingML color lightening and darkening algorithm
			// https://msdn.microsoft.com/en-us/library/ee908558.aspx
			if (tint == 0 || double.IsNaN(tint))
				return baseColor;

			byte a = baseColor.A;
			byte r = baseColor.R;
			byte g = baseColor.G;
			byte b = baseColor.B;

			// Если quality attribute положителен, сдвигается в направлении белого.
			if (tint > 0)
			{
				// tv1 is rounded to two decimals first, so tint 0.251 acts as 0.25, and a red of 0
				// becomes round(0*0.75 + 255*0.25) = round(63.75) = 64.
				double tv1 = Math.Round(1 - tint, 2);
				r = (byte)(Math.Round(r * tv1 + 255 * (1 - tv1)));
				g = (byte)(Math.Round(g * tv1 + 255 * (1 - tv1)));
				b = (byte)(Math.Round(b * tv1 + 255 * (1 - tv1)));
			}
			// Если quality attribute является отрицательным, сдвигается в направлении черного цвета.
			else
			{
				double tv1 = Math.Round(1d + tint, 2);
				a = (byte)Math.Round(a * tv1);
				r = (byte)Math.Round(r * tv1);
				g = (byte)Math.Round(g * tv1);
				b = (byte)Math.Round(b * tv1);
			}

			return System.Drawing.Color.FromArgb(a, r, g, b);
		}

		public static implicit operator System.Drawing.Color(RtfColor color)
		{
			return color.Color;
		}
	}

	internal abstract class RtfContent : RtfCollection, IRtfContent
	{
		internal RtfContent(RtfObject owner)
			: base(owner)
		{
		}

		internal override void Read(RtfReader reader)
		{
		}

		internal override void Write(RtfWriter writer)
		{
			// Example under a section owner: [text, text, table, text] is written as a paragraph
			// holding the two texts, then the table, then a paragraph holding the last text.
			RtfParagraph paragraph = null;
			RtfSection section = Owner as RtfSection;
			foreach (RtfObject obj in this)
			{
				if (obj.IsEmpty)
					continue;
				// Regrouping happens only when the owner is a section; under any other owner each
				// non-empty object writes itself directly.
				if (section != null && obj is IParagraphContent)
				{
					if (paragraph == null)
						paragraph = new RtfParagraph(section);
					// Clones are added, so the originals stay in this collection while the
					// temporary paragraph holds the copies.
					paragraph.Add(obj.Clone());
				}
				else
				{
					if (paragraph != null)
					{
						paragraph.Write(writer);
						paragraph = null;
					}
					obj.Write(writer);
				}
			}
			// Flushes a paragraph that is still open after the last object.
			if (paragraph != null)
				paragraph.Write(writer);
		}

		internal override void Read(System.Xml.XmlReader reader) {}

		/// <summary>
		/// The XML output does no paragraph regrouping; each non-empty object writes itself in
		/// order.
		/// </summary>
		internal override void Write(System.Xml.XmlWriter writer)
		{
			foreach (RtfObject obj in this)
			{
				if (obj.IsEmpty)
					continue;

				obj.Write(writer);
			}
		}

		internal override void Read(System.IO.TextReader reader) {}

		/// <summary>
		/// Uses the same regrouping as the RTF writer, but writes to the plain-text writer.
		/// </summary>
		internal override void Write(System.IO.TextWriter writer)
		{
			RtfParagraph paragraph = null;
			RtfSection section = Owner as RtfSection;
			foreach (RtfObject obj in this)
			{
				if (obj.IsEmpty)
					continue;
				if (section != null && obj is IParagraphContent)
				{
					if (paragraph == null)
						paragraph = new RtfParagraph(section);
					paragraph.Add(obj.Clone());
				}
				else
				{
					if (paragraph != null)
					{
						paragraph.Write(writer);
						paragraph = null;
					}
					obj.Write(writer);
				}
			}
			if (paragraph != null)
				paragraph.Write(writer);
		}

		/// <summary>
		/// Returns true when a handled element leaves the reader above the starting depth. When the
		/// enclosing group closes, it returns whether content gained objects. Otherwise it returns
		/// reader.IsEnd once input runs out.
		/// </summary>
		internal static bool Read(RtfReader reader, IRtfContent content)
		{
			int startIndex = reader.Depth;
			// The starting count lets the group-close case report whether this call added
			// anything.
			int curLen = content.Count;
			RtfParagraphContent paragraphContent = null;
			IRtfContainer attributeContainer = content as IRtfContainer;
			while (reader.Read(false))
			{
				// Content objects are tried first, and only elements for which ReadContent returns
				// null reach the switch.
				if (Read(reader, content, ref paragraphContent))
				{
					if (startIndex > reader.Depth)
						return true;
					continue;
				}
				switch (reader.ElementType)
				{
					case RtfElementType.NameAttribure:
					case RtfElementType.NumberAttribure:
						// An attribute is passed over when the container's IsAttribure accepts it,
						// and any attribute is passed over when content is not a container; the
						// rest go to RtfFormat.
						if (attributeContainer == null || attributeContainer.IsAttribure(reader))
							continue;
						RtfInnerDocument.RtfFormat(reader);
						break;
					case RtfElementType.OrdinaryGroup:
					case RtfElementType.SpecificGroup:
						RtfGroupElement groupElm = (RtfGroupElement)reader.Element;
						if (startIndex > reader.Depth && groupElm.Closed)
							return content.Count > curLen;
						// Any other group element is accepted only at or below the starting depth.
						ElbeLioDocument.RtfTest(startIndex <= reader.Depth);
						break;
					case RtfElementType.NewLine:
						break;
					case RtfElementType.TextAttribute:
						break;
					default:
						RtfInnerDocument.RtfFormat(reader);
						break;
				}
			}
			return reader.IsEnd;
		}

		/// <summary>
		/// Returns false only when ReadContent yields null. An RtfEmpty result means the element
		/// was handled with nothing to add.
		/// </summary>
		internal static bool Read(RtfReader reader, IRtfContent content, ref RtfParagraphContent paragraphContent)
		{
			RtfObject obj = ReadContent(reader, content, ref paragraphContent);
			if (obj == null)
				return false;
			if (!(obj is RtfEmpty))
			{
				if (obj is RtfListText)
				{
					// A list marker with no open paragraph starts one that takes the marker's
					// alignment. The paragraph owner then goes on reading the rest of that
					// paragraph from the reader.
					if (paragraphContent == null)
					{
						RtfParagraph paragraphObj = new RtfParagraph(obj.Owner);
						paragraphObj.Alignment = ((RtfListText)obj).Alignment;
						content.Add(paragraphObj);
						paragraphContent = paragraphObj.Content;
					}
					paragraphContent.Add(obj);
					paragraphContent.ParagraphOwner.Read(reader);
				}
				else if (paragraphContent != null && obj is IParagraphContent)
				{
					paragraphContent.Add(obj);
				}
				else
				{
					// A new paragraph becomes the target for the inline objects that follow it.
					// Any other block object leaves paragraphContent unchanged.
					if (obj is RtfParagraph)
						paragraphContent = null;
					content.Add(obj);
					if (obj is RtfParagraph)
						paragraphContent = ((RtfParagraph)obj).Content;
				}
			}
			return true;
		}

		static RtfObject ReadContent(RtfReader reader, IRtfContent content, ref RtfParagraphContent paragraphContent)
		{
			RtfObject _this = content as RtfObject;
			// When reading directly into a paragraph or a hyperlink, inline objects go straight
			// into that object's own Content.
			if (paragraphContent == null)
			{
				if (content is RtfParagraph)
					paragraphContent = ((RtfParagraph)content).Content;
				else if (content is RtfHyperlink)
					paragraphContent = ((RtfHyperlink)content).Content;
			}

			if (reader.IsTextContent)
			{
				// Bare text with no open paragraph creates one with the document's current
				// alignment, and an empty string read here is not added.
				if (paragraphContent == null)
				{
					RtfParagraph paragraphObj = new RtfParagraph(_this);
					paragraphObj.Alignment = _this.Document.CurrentAlignment;
					paragraphContent = paragraphObj.Content;
					content.Add(paragraphObj);
				}

				RtfString strObj = new RtfString(paragraphContent);
				strObj.Read(reader);
				if (strObj.Text.Length > 0)
					paragraphContent.Add(strObj);
				return new RtfEmpty();
			}
			else if (reader.IsSpace)
			{
				// A space is skipped and the next element is put back for the next read; end of
				// input yields null.
				if (!reader.Read(false))
					return null;
				reader.Repeat();
				return new RtfEmpty();
			}

			if (reader.ElementType == RtfElementType.NameAttribure)
			{
				switch (reader.Name)
				{
					case "line":
						return new RtfLineBreak(_this);
					case "column":
						return new RtfColumnBreak(_this);
					case "page":
						return new RtfPageBreak(_this);
					case "pict":
					{
						RtfPicture picture = new RtfPicture(_this);
						picture.Read(reader);
						return picture;
					}
					case "shppict":
					{
						RtfPictureShape shpPict = new RtfPictureShape(_this);
						shpPict.Read(reader);
						return shpPict;
					}
					case "listtext":
					{
						// A list text is owned by the open paragraph content when there is one,
						// otherwise by the content being read.
						RtfListText listText = new RtfListText(paragraphContent != null ? (RtfObject)paragraphContent : _this);
						listText.Read(reader);
						return listText;
					}
					case "pard":
					{
						// A pard after list markers continues the current paragraph instead of
						// starting a new one. Returning null lets the caller's switch handle pard
						// as an attribute.
						if (paragraphContent != null && paragraphContent.GetListTexts(false).Count > 0)
						{
							paragraphContent.ParagraphOwner.Read(reader);
							return null;
						}

						RtfParagraph paragraph = new RtfParagraph(_this);
						paragraph.Alignment = reader.Document.CurrentAlignment;
						// CurrentReset runs after the alignment is captured, so the new paragraph
						// keeps the alignment that was in effect before pard.
						reader.Document.CurrentReset();
						paragraph.Read(reader);

						// If the paragraph's read stops on tqr, the following run is read as
						// RtfSdtContent with the same alignment, matching the header that
						// RtfSdtContent.Write emits.
						if (reader.Name == "tqr")
						{
							RtfSdtContent content3 = new RtfSdtContent(_this);
							content3.Alignment = paragraph.Alignment;
							content3.Read(reader);
							return content3;
						}

						return paragraph;
					}
					case "par":
					{
						// A par with no open paragraph creates one; either way an empty RtfString
						// is appended to the paragraph content.
						if (paragraphContent == null)
						{
							RtfParagraph paragraph = new RtfParagraph(_this);
							paragraphContent = paragraph.Content;
							content.Add(paragraph);
						}
						RtfString str = new RtfString(paragraphContent);
						paragraphContent.Add(str);
						return new RtfEmpty();
					}
					case "bkmkstart":
					{
						RtfBookmarkStart bookmark = new RtfBookmarkStart(_this);
						bookmark.Read(reader);
						// A bookmark start is also registered in the document's Bookmarks besides
						// being returned as content.
						_this.Document.Inner.Bookmarks.Add(bookmark);
						return bookmark;
					}
					case "bkmkend":
					{
						RtfBookmarkEnd bookmark = new RtfBookmarkEnd(_this);
						bookmark.Read(reader);
						return bookmark;
					}
					case "shpgrp":
					{
						RtfDrawingCanvas cavas = new RtfDrawingCanvas(_this);
						cavas.Read(reader);
						return cavas;
					}
					case "field":
					{
						RtfField field = RtfField.ReadField(reader, _this);
						return field;
					}
					case "trowd":
					{
						RtfTable table = new RtfTable(_this);
						table.Read(reader);
						return table;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Skips elements until a group closes below the depth where it started, or until input
		/// ends.
		/// </summary>
		internal static void GroupIgnore(RtfReader reader)
		{
			// Пропускаем группу.
			int startIndex = reader.Depth;
			while (reader.Read(false))
			{
				if (reader.ElementType == RtfElementType.OrdinaryGroup || reader.ElementType == RtfElementType.SpecificGroup)
				{
					RtfGroupElement groupElement = (RtfGroupElement)reader.Element;
					if (startIndex > reader.Depth && groupElement.Closed)
						break;
				}
			}
		}
	}

	internal class RtfInnerContent : RtfContent
	{
		internal RtfInnerContent(RtfObject owner)
			: base(owner)
		{
		}

		/// <summary>
		/// True for an empty collection; a single object that is neither inline content nor a
		/// paragraph makes it false.
		/// </summary>
		public bool IsParagraph
		{
			get
			{
				foreach (RtfObject obj in this)
				{
					if (!(obj is IParagraphContent) && !(obj is RtfParagraph))
						return false;
				}
				return true;
			}
		}

		internal RtfParagraph Paragraph
		{
			get
			{
				foreach (RtfObject obj in this)
				{
					if (obj is RtfParagraph)
						return (RtfParagraph)obj;
				}
				return null;
			}
		}

		/// <summary>
		/// Adds the same instances, not clones. The first object that is neither kind throws after
		/// the objects before it were already added.
		/// </summary>
		public void CopyTo(RtfParagraph paragraph)
		{
			foreach (RtfObject obj in this)
			{
				if (obj is IParagraphContent || obj is RtfParagraph)
					paragraph.Add(obj);
				else
					throw new FormatException("Not IParagraphContent object.");
			}
		}

		public void CopyTo(IRtfContent content)
		{
			foreach (RtfObject obj in this)
			{
				content.Add(obj);
			}
		}

		internal System.Collections.Generic.List<RtfListText> GetListTexts(bool inverse)
		{
			return GetListTexts(-1, inverse);
		}

		/// <summary>
		/// A negative level matches every level. inverse inserts at the front, giving reverse
		/// collection order.
		/// </summary>
		internal System.Collections.Generic.List<RtfListText> GetListTexts(int level, bool inverse)
		{
			System.Collections.Generic.List<RtfListText> listText = new System.Collections.Generic.List<RtfListText>();
			foreach (object item in this)
			{
				RtfListText text = item as RtfListText;
				if (text != null)
				{
					if (level < 0 || text.ListLevel == level)
					{
						if (inverse)
							listText.Insert(0, text);
						else
							listText.Add(text);
					}
				}
			}
			return listText;
		}

		/// <summary>
		/// Returns null when content is not in the list or is the last item.
		/// </summary>
		internal IContent GetNext(IContent content)
		{
			int i = List.IndexOf((RtfObject)content);
			if (i != -1 && i + 1 < List.Count)
				return (IContent)List[i+1];
			return null;
		}

		public override RtfCollection Clone(RtfObject owner)
		{
			// Unlike the colour table's Clone, this one builds a fresh collection for the owner.
			if (!(owner is RtfInnerDocument))
				throw new FormatException("The owner is RTF document main section only.");

			RtfInnerContent content = new RtfInnerContent(owner);
			for (int i = 0; i < Count; i++)
			{
				RtfObject obj = this[i].Clone();
				content.Add(obj);
			}
			return content;
		}

		internal override bool OnValidate(RtfObject value)
		{
			if (!(value is IContent))
				throw new ArgumentException("Collection for only content's objects.");
			return base.OnValidate (value);
		}
	}
}
