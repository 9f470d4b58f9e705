/*
 * Holds the document's font table. Fonts are read from RTF groups until the table's closing group,
 * written back as a fonttbl group with non-decreasing numbers, and looked up either by RTF number
 * or by a System.Drawing Font. IndexOf appends any unmatched Font, so a lookup by Font can also
 * grow the table. GetFontByNumber falls back to the document's current font, which can itself be
 * appended that way.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Xml;


namespace C1.ElbeLio.Objects
{
    internal class RtfFontCollection : RtfCollection
    {
        internal RtfFontCollection(RtfInnerDocument owner)
            : base(owner)
        {
        }

        internal override void Read(RtfReader reader)
        {
            // Each open group is one font definition, parsed by RtfFont.Read. A closed group ends
            // the table and returns, and line breaks and text attributes between fonts are
            // skipped.
            while (reader.Read(true))
            {
                switch (reader.ElementType)
                {
                    case RtfElementType.OrdinaryGroup:
                        if (((RtfGroupElement)reader.Element).Closed)
                            return ;
                        RtfFont font = new RtfFont();
                        font.Read(reader);
                        Add(font);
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
            writer.WriteStartGroup();
            writer.WriteName("fonttbl");
            // A font numbered below the running counter is renumbered to it; otherwise the counter
            // jumps to that font's number. Stored numbers 0, 0, 5, 2 are written as 0, 1, 5, 6.
            // Writing therefore changes Number on the fonts themselves.
            int num = 0;
            foreach (RtfFont font in this)
            {
                if (font.Number < num)
                    font.Number = num;
                else
                    num = font.Number;
                font.Write(writer);
                num++;
            }
            writer.WriteEndGroup();
        }

        internal override void Read(System.Xml.XmlReader reader)
        {
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                }
            }
        }

        internal override void Write(System.Xml.XmlWriter writer)
        {
            string ns = "http://schemas.microsoft.com/office/word/2003/wordml";
            // Writes a w:fonts element in the namespace above, and each font writes itself inside
            // it without renumbering.
            writer.WriteStartElement("w", "fonts", ns);
            foreach (RtfFont font in this)
            {
                font.Write(writer);
            }
            writer.WriteEndElement();
        }

        internal override void Read(System.IO.TextReader reader)
        {
        }

        internal override void Write(System.IO.TextWriter writer)
        {
        }

        public RtfFont this[int index]
        {
            get { return (RtfFont)base[index]; }
            set { base[index] = value; }
        }

        public RtfFont GetFontByNumber(int number)
        {
            // search for available font
            foreach (RtfFont font in List)
            {
                if (font.Number == number)
                    return font;
            }

            // return default font
            int index = IndexOf(Document.CurrentFont);
            if (index != -1)
                return this[index];
            return null;
        }

        public int GetNumberByFont(Font font)
        {
            // search for available font
            int index = IndexOf(font);
            // IndexOf appends a Font that has no match, so index is never -1 here. If the found
            // font's Number is -1, its list position becomes its number; a font at position 3 gets
            // Number 3.
            if (index != -1)
            {
                int n = this[index].Number;
                if (n != -1)
                    return n;
                this[index].Number = index;
            }
            return index;
        }

        public bool Contains(Font font)
        {
            foreach (RtfFont rtfFont in List)
            {
                if (rtfFont.Matches(font))
                    return true;
            }
            return false;
        }

        public int IndexOf(Font font)
        {
            RtfFont rtfFont;
            int count = List.Count;
            for (int i = 0; i < count; i++)
            {
                rtfFont = (RtfFont)List[i];
                if (rtfFont.Matches(font))
                    return i;
            }

            // create new font if no matches found
            rtfFont = new RtfFont(font);
            Add(rtfFont);
            return count;
        }

        public override RtfCollection Clone(RtfObject owner)
        {
            if (!(owner is RtfInnerDocument))
                throw new FormatException("The owner is RTF document main section only.");

            // No new collection is made. The owner's existing Fonts collection is emptied,
            // refilled with clones of these fonts and returned, which is why the owner must be an
            // RtfInnerDocument.
            RtfFontCollection cln = ((RtfInnerDocument)owner).Fonts;
            cln.Clear();
            for (int i = 0; i < Count; i++)
            {
                RtfFont obj = (RtfFont)this[i].Clone();
                cln.Add(obj);
            }
            return cln;
        }

        internal override bool OnValidate(RtfObject value)
        {
            // Accepts only RtfFont before the base check, which keeps the RtfFont casts in the
            // indexer and the loops above valid.
            if (!(value is RtfFont))
                throw new ArgumentException("Collection for only RtfFont objects.");
            return base.OnValidate(value);
        }
    }
}
