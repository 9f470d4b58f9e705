/*
 * Models a ts entry of the RTF style table: a paragraph style whose formatting lives in a one-row
 * table built by Init, with a paragraph holding one string in cell [0,0]. The Paragraph and String
 * overrides point into that cell, so the inherited WriteAttributes and the attribute readers work
 * on the cell's content. Read fills the table's borders, the row and the cell content from the
 * group, and Write emits them back in a fixed order.
 */
using System;
using System.Globalization;
using System.Xml;

namespace C1.ElbeLio.Objects
{
    /// <summary>
    /// Style in RTF table rows.
    /// </summary>
	internal class RtfTableStyle : RtfParagraphStyle
	{
		#region * fields

		private RtfTable _table;
		#endregion

		#region ** initialization
		public RtfTableStyle()
		{
			Init();
		}

		internal RtfTableStyle(RtfObject owner) : base(owner)
		{
			Init();
		}

		private void Init()
		{
			// Builds a new table each time it runs, so Reset drops the old table together with its
			// borders and row settings.
			_table = new RtfTable(this);
			RtfRow row = new RtfRow(_table.Rows, 1);
			_table.Rows.Add(row);
			RtfParagraph p = new RtfParagraph(_table);
			RtfString str = new RtfString(p);
			p.Add(str);
			_table[0, 0].Content.Add(p);
		}
		#endregion

        #region ** object models
        public RtfTable Table
		{
			get { return _table; }
		}

		public RtfRow Row
		{
			get { return _table.Rows[0]; }
		}

		public RtfCell Cell
		{
			get { return _table[0, 0]; }
		}


        ///<inherits/>
		public override RtfParagraph Paragraph
		{
			get { return (RtfParagraph)_table[0, 0].Content[0]; }
		}

        ///<inherits/>
		public override RtfString String
		{
			get { return (RtfString)((RtfParagraph)_table[0, 0].Content[0]).Content[0]; }
		}

        #region ** C1RtfTableStyle.
		internal override string Prefix
		{
			get{return Symbol;}
		}
		#endregion
		#endregion

		#region ** engine support

		/// <summary>
		/// Hides the paragraph style's "s", so Prefix and the collection see this kind as "ts".
		/// </summary>
		internal new const string Symbol = "ts";
		#endregion

		#region ** implementations

		internal override void Read(RtfReader reader)
		{
			string value = "";
			// Set by tsrowd and cleared by the next text element; while it is set, controls are
			// offered to Row before the paragraph and the string.
			bool cellRow = false;

			while (reader.Read(false))
			{
				RtfElementType eltype = reader.ElementType;
				if (eltype == RtfElementType.NameAttribure)
				{
					switch (reader.Name)
					{
						case "tsvertalt": continue;
						case "ssemihidden": continue;
						case "tsrowd":
							cellRow = true;
							continue;
						case "tsbrdrt":
						case "tsbrdrl":
						case "tsbrdrr":
						case "tsbrdrb":
						case "tsbrdrdgl":
						case "tsbrdrdgr":
						case "tsbrdrh":
						case "tsbrdrv":
							// Each border control is passed with its own name, so one ReadBorder
							// call handles all eight border controls.
							Table.ReadBorder(reader, reader.Name);
							continue;
					}
					if (cellRow && Row.ReadAttribure(reader)) continue;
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
						case "tscellwidthfts": continue;
						case "langfenp":
							continue;
						case "ts": // symbol.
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
					if (cellRow && Row.ReadAttribure(reader)) continue;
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
					// Unlike in RtfParagraphStyle, an open nested group goes to RtfFormat here.
					RtfInnerDocument.RtfFormat(reader);
					continue;
				}
				if (eltype == RtfElementType.TextAttribute)
				{
					value = reader.Value;
					cellRow = false;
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
			writer.WriteStartSpecificGroup();
			// The ts number is written even for Id 0, unlike in the paragraph style's Write.
			writer.WriteNumber(Prefix, Id);
			writer.WriteSpace();
			// tsrowd comes before the row attributes so that Read sets its row flag and routes
			// them back to Row.
			writer.WriteName("tsrowd");
			writer.WriteNumber("trftsWidthB", 3); // unit type 3.

			Row.WriteCellAttributes(writer);
			writer.WriteNumber("trcbpat", 1);
			writer.WriteNumber("trcfpat", 1);
			writer.WriteNumber("tscellwidthfts", 0); // style has no width.
			writer.WriteName("tsvertalt");
			Table.WriteBorder(writer, "tsbrdrt");
			Table.WriteBorder(writer, "tsbrdrl");
			Table.WriteBorder(writer, "tsbrdrr");
			Table.WriteBorder(writer, "tsbrdrb");
			Table.WriteBorder(writer, "tsbrdrdgl");
			Table.WriteBorder(writer, "tsbrdrdgr");
			Table.WriteBorder(writer, "tsbrdrh");
			Table.WriteBorder(writer, "tsbrdrv");
			writer.WriteSpace();

			// The inherited WriteAttributes reaches the cell's paragraph and string through the
			// overridden properties.
			WriteAttributes(writer);
			writer.WriteSpace();
			writer.WriteNumber("snext", StyleNext);
			writer.WriteSpace();
			// ssemihidden and tsvertalt are written on every table style and skipped on reading.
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
		#endregion

        #region ** IStyleMembers
        internal override void Reset()
		{
			base.Reset();
			Init();
		}

		/// <summary>
		/// This override is empty, so the paragraph style's BeforeWrite is not run for table
		/// styles.
		/// </summary>
		internal override void BeforeWrite(ElbeLioDocument document)
		{
		}
		#endregion
	}
}
