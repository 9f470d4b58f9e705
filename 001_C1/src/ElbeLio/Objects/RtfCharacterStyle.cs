/*
 * Models a character style entry of an RTF stylesheet. Read consumes the group's elements until a
 * closed group element appears, taking the first cs number as Id and the text before a semicolon
 * as Name. Write emits the entry back as a specific group. The style owns one RtfString, created
 * with the style as its owner, and Reset and BeforeWrite pass through to it.
 */
using System;
using System.IO;
using System.Xml;

namespace C1.ElbeLio.Objects
{
    /// <summary>
    /// 文字スタイル.
    /// </summary>
	internal class RtfCharacterStyle : RtfStyle
	{
		#region * fields
		/// <summary>
		/// Character formatting of the style; it is assigned only in the constructors.
		/// </summary>
		private RtfString _str;
		#endregion

		#region ** initialization
		public RtfCharacterStyle()
		{
			_str = new RtfString(this);
		}

		internal RtfCharacterStyle(RtfObject owner) : base(owner)
		{
			_str = new RtfString(this);
		}
		#endregion

		#region ** object models

		public RtfString String
		{
			get { return _str; }
		}
		#endregion

        #region ** C1RtfCharacterStyle
        internal override string Prefix
		{
			get{return Symbol;}
		}
		#endregion

		#region ** engine support

		internal const string Symbol = "cs";
		#endregion

		#region ** implementations

		internal override void Read(RtfReader reader)
		{
			// Holds the last text element so that the following semicolon can turn it into Name;
			// if no text came, it stays empty and Name is left unchanged.
			string value = "";
			while (reader.Read(false))
			{
				switch (reader.ElementType)
				{
					// Every name control, listed or not, is skipped here and never reaches
					// RtfFormat.
					case RtfElementType.NameAttribure:
						switch (reader.Name)
						{
							case "additive": continue;
							case "ssemihidden": continue;
						}
						continue;
					case RtfElementType.NumberAttribure:
						RtfNumberElement nel = (RtfNumberElement)reader.Element;
						// Only the first cs number sets Id, because Id starts at -1 and any later
						// cs number finds it already set.
						if (Id == -1 && nel.Name == Prefix)
						{
							Id = nel.Number;
						}
						continue;
					case RtfElementType.OrdinaryGroup:
					case RtfElementType.SpecificGroup:
						RtfGroupElement gel = (RtfGroupElement)reader.Element;
						if (gel.Closed) return;
						ElbeLioDocument.RtfTest(false);
						continue;
					case RtfElementType.TextAttribute:
						value = reader.Value;
						continue;
					case RtfElementType.Semicolon:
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
			writer.WriteName("additive");
			writer.WriteName("ssemihidden");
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
			String.Reset();
		}

		internal override void BeforeWrite(ElbeLioDocument document)
		{
			String.BeforeWrite(document);
		}
		#endregion
	}
}
