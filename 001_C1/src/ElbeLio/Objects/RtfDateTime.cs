/*
 * Holds two objects: a structured-content block that is read and written as a paragraph run led by
 * a right tab, and a date/time value stored as RTF yr/mo/dy/hr/min numbers. RtfSdtContent is
 * created by the content reader when a pard's paragraph stops on tqr. It reuses the shared content
 * loop for reading and writes its own paragraph header before the inherited content output.
 * RtfDateTime gathers numbers until a group element arrives, then builds a DateTime from them.
 */
using System;

namespace C1.ElbeLio.Objects
{
	internal class RtfSdtContent : RtfInnerContent, IDocumentContent, IRtfTocField
	{
		private int _id = 0;
		private RtfHorizontalAlignment _align;
		private RtfParagraph _paragraph;
		private RtfString _endStr;
		private RtfTocField _tocField = null;
		private string _partGallery = null;
		private string _partUnique = null;

		internal RtfSdtContent(RtfObject owner)
			: base(owner)
		{
			// _paragraph starts with one RtfString, so SdtText's index 0 exists from construction
			// on.
			_endStr = new RtfString(owner);
			_paragraph = new RtfParagraph(owner);
			_paragraph.Add(new RtfString(owner));
		}

		public int Id
		{
			get { return _id; }
			internal set { _id = value; }
		}

		public RtfParagraph SdtParagraph
		{
			get { return _paragraph; }
		}

		public RtfString SdtText
		{
			get { return (RtfString)_paragraph.Content[0]; }
		}

		public RtfString SdtEndText
		{
			get { return _endStr; }
		}

		public RtfTocField TocField
		{
			get { return _tocField; }
			set { _tocField = value; }
		}

		public string PartGallery
		{
			get { return _partGallery; }
			internal set { _partGallery = value; }
		}

		public string PartUnique
		{
			get { return _partUnique; }
			internal set { _partUnique = value; }
		}

		public RtfHorizontalAlignment Alignment
		{
			get { return (_align); }
			// Setting the alignment also sets the document's CurrentAlignment, which later
			// implicit paragraphs pick up.
			set { Document.CurrentAlignment = _align = value; }
		}

		/// <summary>
		/// Reads the information about a document.
		/// </summary>
		/// <param name="reader">Stream reader.</param>
		internal override void Read(RtfReader reader)
		{
			// A false result (no content added when the group closed, or input ran out before the
			// end) is passed to RtfFormat.
			if (!RtfContent.Read(reader, this))
				RtfInnerDocument.RtfFormat(reader);
		}
		
		/// <summary>
		/// Writes the information about a content of document.
		/// </summary>
		/// <param name="writer">Stream writer.</param>
		internal override void Write(RtfWriter writer)
		{
			writer.WriteName("pard");
			writer.WriteName("plain");
			switch (Alignment)
			{
				case RtfHorizontalAlignment.Center:
					writer.WriteName("qc");
					break;
				case RtfHorizontalAlignment.Justify:
					writer.WriteName("qj");
					break;
				case RtfHorizontalAlignment.Left:
					writer.WriteName("ql");
					break;
				case RtfHorizontalAlignment.Right:
					writer.WriteName("qr");
					break;
			}
			// tqr and tldot, with tx set to Document.PageSize.Width, define a right-aligned
			// dot-leader tab. The content reader matches this tqr to recreate the object.
			writer.WriteName("tqr");
			writer.WriteName("tldot");
			System.Drawing.SizeF size = Document.PageSize;
			writer.WriteNumber("tx", size.Width);
			writer.WriteName("nowidctlpar");
			_paragraph.WriteFormat(writer);
			base.Write(writer);
		}

		internal override void Read(System.Xml.XmlReader reader) {}

		internal override void Write(System.Xml.XmlWriter writer)
		{
			string wordml = @"http://schemas.microsoft.com/office/word/2003/wordml";
			writer.WriteStartElement("wx", "sect", wordml);
			writer.WriteEndElement();
		}

		internal override void Read(System.IO.TextReader reader) {}

		internal override void Write(System.IO.TextWriter writer)
		{
			base.Write(writer);
		}

		internal override bool OnValidate(RtfObject value)
		{
			// List texts and paragraphs are accepted without the base check; any other value must
			// be IParagraphContent.
			if (value is RtfListText)
				return true;
			if (value is RtfParagraph)
				return true;
			if (!(value is IParagraphContent))
				throw new ArgumentException("Collection for only IParagraphContent objects.");
			return base.OnValidate (value);
		}
	}

	internal class RtfDateTime : RtfObject
	{
		private System.DateTime _dt;

		public RtfDateTime(System.DateTime value)
		{
			_dt = value;
		}

		internal RtfDateTime()
		{

		}

		new public System.DateTime DateTime
		{
			get { return _dt; }
		}

		internal override void Read(RtfReader reader)
		{
			// yr, mo and dy start at -1, so a missing date part fails the positive check, while
			// the time parts default to 0.
			int year = -1, month = -1, day = -1, hour = 0, min = 0, sec = 0;
			while (reader.Read(false))
			{
				switch (reader.ElementType)
				{
					case RtfElementType.NumberAttribure:
						RtfNumberElement attr = (RtfNumberElement)reader.Element;
						switch (reader.Name) 
						{
							case "yr":
								year = attr.Number;
								break;
							case "mo":
								month = attr.Number;
								break;
							case "dy":
								day = attr.Number;
								break;
							case "hr":
								hour = attr.Number;
								break;
							case "min":
								min = attr.Number;
								break;
							case "sec":
								sec = attr.Number;
								break;
						}
						break;
					case RtfElementType.OrdinaryGroup:
						// The first group element ends parsing. RtfTest checks that the group is
						// closed and that all three date parts are positive before the DateTime is
						// built.
						ElbeLioDocument.RtfTest(((RtfGroupElement)reader.Element).Closed && year > 0 && month > 0 && day > 0);
						_dt = new System.DateTime(year, month, day, hour, min, sec);
						return;
					case RtfElementType.TextAttribute:
					default:
						ElbeLioDocument.RtfTest(false);
						break;
				}
			}
		}

		internal override void Write(RtfWriter writer)
		{
			System.DateTime dt = this.DateTime;
			writer.WriteNumber("yr", dt.Year);
			writer.WriteNumber("mo", dt.Month);
			writer.WriteNumber("dy", dt.Day);
			writer.WriteNumber("hr", dt.Hour);
			// Seconds are not written, so a value written and read back has sec 0.
			writer.WriteNumber("min", dt.Minute);
		}

		internal override void Read(System.Xml.XmlReader reader)
		{
			if (reader.Read())
				ElbeLioDocument.XmlTest(reader.NodeType == System.Xml.XmlNodeType.Attribute);			
		}

		internal override void Write(System.Xml.XmlWriter writer)
		{
			// After conversion to UTC, format 'u' gives 'yyyy-MM-dd HH:mm:ssZ', and replacing the
			// space yields 'yyyy-MM-ddTHH:mm:ssZ'.
			System.DateTime dt = this.DateTime.ToUniversalTime();
			writer.WriteString(dt.ToString("u").Replace(' ', 'T'));
		}

		internal override void Read(System.IO.TextReader reader) {}
		internal override void Write(System.IO.TextWriter writer) {}

		public static implicit operator System.DateTime(RtfDateTime dt)
		{
			return dt.DateTime;
		}
	}
}
