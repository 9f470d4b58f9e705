/*
 * Models an ls entry of the style table. Read walks the group's elements until a closed group
 * element, setting Id, Name, Culture and StyleNext from the controls it knows. Every other
 * control, and any open nested group, is passed to RtfInnerDocument.RtfFormat. Write emits only
 * the ls number and the name inside a specific group, so StyleNext and Culture are not written
 * back.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;

namespace C1.ElbeLio.Objects
{
    /// <summary>
    /// Style in RTF list.
    /// </summary>
	internal class RtfListStyle : RtfStyle
	{
		public RtfListStyle()
		{
		}

		internal RtfListStyle(RtfObject owner) : base(owner)
		{
		}

        #region ** C1RtfListStyle
        internal override string Prefix
        {
            get { return Symbol; }
        }
        #endregion


        #region ** engine support

        internal const string Symbol = "ls";
        #endregion

        #region ** implementations

        internal override void Read(RtfReader reader)
		{
			string value = "";
			while (reader.Read(false))
			{
				switch (reader.ElementType)
				{
					case RtfElementType.NameAttribure:
						switch (reader.Name)
						{
							// ssemihidden is dropped; every other name control goes to RtfFormat.
							case "ssemihidden": continue;
						}
						RtfInnerDocument.RtfFormat(reader);
						continue;
					case RtfElementType.NumberAttribure:
						RtfNumberElement nel = (RtfNumberElement)reader.Element;
						switch (reader.Name)
						{
							case "langfenp":
								continue;
							case "ls":
								if (Id == -1) Id = nel.Number;
								continue;
							case "langnp":
								// The culture is stored only when it differs from the document's
								// current culture; otherwise the value set by the base Init stays.
								CultureInfo ci = ElbeLioDocument.GetCultureInfo(nel.Number);
								if (ci != Document.CurrentCulture) Culture = ci;
								continue;
							case "snext":
								StyleNext = nel.Number;
								continue;
						}
						RtfInnerDocument.RtfFormat(reader);
						continue;
					case RtfElementType.OrdinaryGroup:
					case RtfElementType.SpecificGroup:
						RtfGroupElement gel = (RtfGroupElement)reader.Element;
						if (gel.Closed) return;
						RtfInnerDocument.RtfFormat(reader);
						continue;
					case RtfElementType.TextAttribute:
						value = reader.Value;
						// A text that already ends in a semicolon becomes the name at once, with
						// spaces and semicolons trimmed from both ends, so "List 1;" gives "List
						// 1".
						if (value.EndsWith(";")) Name = value.Trim(new char[] { ' ', ';' });
						continue;
					case RtfElementType.Semicolon:
						// A separate semicolon element sets Name to the untrimmed last text,
						// replacing any name taken above.
						if (value.Length > 0) Name = value;
						continue;
					case RtfElementType.NewLine:
						continue;
				}
				RtfInnerDocument.RtfFormat(reader);
			}
		}


		internal override void Write(RtfWriter writer)
		{
			writer.WriteStartSpecificGroup();
			writer.WriteNumber(Prefix, Id);
			writer.WriteSpace();
			writer.WriteText(Name, true);
			writer.WriteSemicolon();
			writer.WriteEndGroup();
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

        #region ** IStyleMembers
        internal override void Reset()
		{
			base.Reset();
		}

		internal override void BeforeWrite(ElbeLioDocument document)
		{
		}
		#endregion
	}
}
