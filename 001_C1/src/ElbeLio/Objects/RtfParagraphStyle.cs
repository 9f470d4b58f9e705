/*
 * Models an s entry of the RTF style table: a paragraph style that keeps its formatting in an
 * owned RtfParagraph whose first content item is an RtfString. Read sorts each control between the
 * style's own fields, the paragraph and the string. Write puts the same formatting back through
 * WriteAttributes, which WriteToText also uses to emit the style without its group. Paragraph and
 * String are virtual, so a subclass can redirect them while reusing this reading and writing.
 */
using System.Globalization;
using System.IO;
using System.Xml;

namespace C1.ElbeLio.Objects
{
    /// <summary>
    /// Paragraph style in RTF document.
    /// </summary>
	internal class RtfParagraphStyle : RtfStyle
	{
		#region ** fields

		private RtfParagraph _paragraph;
		#endregion

		#region ** initialization

		public RtfParagraphStyle()
		{
			Init();
		}


		internal RtfParagraphStyle(RtfObject owner) : base(owner)
		{
			Init();
		}

		/// <summary>
		/// Reuses an existing paragraph and appends a fresh RtfString to it; String reads
		/// Content[0], so it returns the first string the paragraph holds.
		/// </summary>
		private void Init()
		{
			if (_paragraph == null) _paragraph = new RtfParagraph(this);

			RtfString str = new RtfString(_paragraph);
			_paragraph.Add(str);
		}
		#endregion

        #region ** object model
        /// <summary>
        /// Gets the paragraph object.
        /// </summary>
		public virtual RtfParagraph Paragraph
		{
			get{return _paragraph;}
		}
		/// <summary>
		/// Gets the string object.
		/// </summary>
		public virtual RtfString String
		{
			get{return (RtfString)_paragraph.Content[0];}

		}
		#endregion

        #region ** C1RtfParagraphStyle
        internal override string Prefix
        {
            get { return Symbol; }
        }

        #endregion

        #region ** engine support
        internal const string Symbol = "s";

        #endregion

        #region ** implementations

        internal override void Read(RtfReader reader)
		{
			string value = "";
			while (reader.Read(false))
			{
				RtfElementType eltype = reader.ElementType;
				if (eltype == RtfElementType.NameAttribure)
				{
					// Name controls go to the paragraph first and then to the string; the first
					// ReadAttribure that returns true claims the control, and anything unclaimed
					// goes to RtfFormat.
					if (Paragraph.ReadAttribure(reader)) continue;
					if (String.ReadAttribure(reader)) continue;
					RtfInnerDocument.RtfFormat(reader);
					continue;
				}
				if (eltype == RtfElementType.NumberAttribure)
				{
					RtfNumberElement nel = (RtfNumberElement)reader.Element;
					string name = reader.Name;
					switch (name)
					{
						case "langfenp":
							continue;
						case "s":
							// Only the first s number becomes the Id, while Id is still -1.
							if (Id == -1) Id = nel.Number;
							continue;
						case "langnp":
							CultureInfo ci = ElbeLioDocument.GetCultureInfo(nel.Number);
							if (ci != Document.CurrentCulture) Culture = ci;
							continue;
						case "snext":
							StyleNext = nel.Number;
							continue;
					}

					if (Paragraph.ReadAttribure(reader)) continue;
					if (String.ReadAttribure(reader)) continue;
					RtfInnerDocument.RtfFormat(reader);
					continue;
				}
				if (eltype == RtfElementType.OrdinaryGroup ||
					eltype == RtfElementType.SpecificGroup)
				{
					RtfGroupElement gel = (RtfGroupElement)reader.Element;
					if (gel.Closed) return;

					ElbeLioDocument.RtfTest(false);
					continue;
				}
				if (eltype == RtfElementType.TextAttribute)
				{
					value = reader.Value;
					continue;
				}
				if (eltype == RtfElementType.Semicolon)
				{
					if (value.Length > 0) Name = value;
					continue;
				}
				if (eltype == RtfElementType.NewLine)
				{
					continue;
				}
				RtfInnerDocument.RtfFormat(reader);
			}
		}

		internal override void Write(RtfWriter writer)
		{
			writer.WriteStartGroup();
			// Id 0 writes no s control, so the group for style 0 carries only its formatting.
			// RtfStyleCollection.Read turns a first group with no known tag into a paragraph
			// style.
			if (Id > 0) writer.WriteNumber(Prefix, Id);
			WriteAttributes(writer);
			writer.WriteSpace();
			writer.WriteNumber("snext", StyleNext);
			writer.WriteText(Name, true);
			writer.WriteSemicolon();
			writer.WriteEndGroup();
		}

		internal void WriteAttributes(RtfWriter writer)
		{
			// Writes the paragraph formatting first, then the string's font, character attributes
			// and language, each through its owning object.
			Paragraph.WriteFormat(writer);
			writer.WriteSpace();
			String.WriteFont(writer);
			String.WriteAttributes(writer);
			String.WriteLanguage(writer);
		}

		internal void WriteToText(RtfWriter writer)
		{
			// Emits the id and formatting without the group, snext or name; as in Write, id 0
			// writes no s control.
			if (Id > 0) writer.WriteNumber(Prefix, Id);
			WriteAttributes(writer);
		}

		internal override void Read(XmlReader reader)
		{
		}

		internal override void Write(XmlWriter writer)
		{
			string ns = "http://schemas.microsoft.com/office/word/2003/wordml";
			writer.WriteStartElement("w", "style", ns);
			writer.WriteStartElement("w", "pitch", ns);
			writer.WriteAttributeString("w", "val", ns, "variable");
			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		internal override void Read(TextReader reader)
		{
		}

		internal override void Write(TextWriter writer)
		{
		}
		#endregion

        #region ** IStyleMenbers
        internal override void Reset()
		{
			base.Reset();
			// Paragraph.Reset runs before Init, which then adds a new RtfString to the same
			// paragraph.
			Paragraph.Reset();
			Init();
		}

		internal override void BeforeWrite(ElbeLioDocument document)
		{
			Paragraph.BeforeWrite(document);
		}
		#endregion
	}
}
