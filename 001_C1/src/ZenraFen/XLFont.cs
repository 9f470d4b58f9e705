/*
 * Describes an Excel font: its name, its size in points, the bold, italic and strikeout bits
 * packed into _ff, and its underline, script, color, char set and family. It is built either from
 * arguments or from a BIFF FONT record read through BiffReader, and Save writes that record back
 * in the same field order. The record stores the size in twentieths of a point. Two values are
 * computed lazily and cached: UniqueCode, a string key rebuilt while _changed is set, and a
 * System.Drawing Font that is rebuilt when its style no longer matches. Create converts a .NET
 * Font, and Clone gives shallow copies.
 */
using System;
using System.Drawing;
using System.Text;
using System.Runtime.InteropServices;

#pragma warning disable 1591

namespace C1.ZenraFen
{
    #region XLFont

	/// <summary>
	/// Represents a font in Excel.
	/// </summary>
    internal class XLFont
	{
		//------------------------------------------------------------------------
		#region ** fields

        string _name;
        float _size;
        byte _charSet;
        Color _clr;
        private XLFontScript _fs;
        private XLUnderlineStyle _us;
        /// <summary>
        /// Flag bits for bold, italic and strikeout; the Bold, Italic and Strikeout getters test
        /// them, and the constructors only ever add bits.
        /// </summary>
        private XLFontFlags _ff;
        /// <summary>
        /// Key cached by UpdateUniqueCode; it is valid only while _changed is false.
        /// </summary>
        private string _uCode;
        /// <summary>
        /// System.Drawing font cached by the Font getter and checked against the current style
        /// before it is reused.
        /// </summary>
        private Font _font;
        #endregion

		//------------------------------------------------------------------------
		#region ** ctors

        public XLFont(string fontName, float fontSize)
            : this(fontName, fontSize, false, false, false, XLFontScript.Normal, XLUnderlineStyle.None, Color.FromArgb(255, 0, 0, 0), 0) 
        {
        }

        public XLFont(string fontName, float fontSize, Color color)
            : this(fontName, fontSize, false, false, false, XLFontScript.Normal, XLUnderlineStyle.None, color, 0)
        {
        }

        public XLFont(string fontName, float fontSize, bool bold, bool italic)
            : this(fontName, fontSize, bold, italic, false, XLFontScript.Normal, XLUnderlineStyle.None, Color.FromArgb(255, 0, 0, 0), 0)
        {
        }

        public XLFont(string fontName, float fontSize, bool bold, bool italic, Color color)
            : this(fontName, fontSize, bold, italic, false, XLFontScript.Normal, XLUnderlineStyle.None, color, 0)
        {
        }

        public XLFont(string fontName, float fontSize, bool bold, bool italic, bool strikeout, XLFontScript fs, XLUnderlineStyle us, Color color)
            : this(fontName, fontSize, bold, italic, strikeout, fs, us, color, 0)
        {
        }
         
        /// <summary>
        /// Starts true, so the first UniqueCode read builds the key; the Color and CharSet setters
        /// set it again when their value actually changes.
        /// </summary>
        bool _changed = true;
        /// <summary>
        /// Every other public constructor chains here, supplying opaque black, Normal script, no
        /// underline and char set 0 as defaults; FontFamily and Scheme keep their defaults of 0 and
        /// null.
        /// </summary>
        public XLFont(string fontName, float fontSize, bool bold, bool italic, bool strikeout, 
            XLFontScript fs, XLUnderlineStyle us, Color color, byte charSet)
        {
            _name = fontName;
            _size = fontSize;
            if (bold) _ff |= XLFontFlags.Bold;
            if (italic) _ff |= XLFontFlags.Italic;
            if (strikeout) _ff |= XLFontFlags.Strikeout;
            _fs = fs;
            _us = us;
            _clr = color;
            _charSet = charSet;
        }

        /// <summary>
        /// Reads the FONT record fields in a fixed order that Save writes back, so both methods
        /// must change together.
        /// </summary>
        internal XLFont(BiffReader br)
        {
            short size = br.ReadInt16();

            short bits = br.ReadInt16();
            short color = br.ReadInt16();
            short weight = br.ReadInt16();
            short script = br.ReadInt16();
            byte underline = br.ReadByte();
            byte fontFamily = br.ReadByte();
            byte charSet = br.ReadByte();

            // reserved
            br.ReadByte();

            string name = br.ReadString(true);

            // The underline bit only sets Single here; the underline byte below may replace it
            // with a more specific style.
            if ((bits & 0x01) != 0) _ff |= XLFontFlags.Bold;
            if ((bits & 0x02) != 0) _ff |= XLFontFlags.Italic;
            if ((bits & 0x04) != 0) _us = XLUnderlineStyle.Single;
            if ((bits & 0x08) != 0) _ff |= XLFontFlags.Strikeout;
            // A weight of 700 or more also makes the font bold even when bit 0x01 is clear; Save
            // writes 0x02BC (700) for bold and 0x0190 (400) otherwise.
            if (weight >= 700) _ff |= XLFontFlags.Bold;
            // Value 0 keeps whatever the bit test set, None or Single; 2 and 3 give Double, 4
            // gives SingleAccounting, 8 gives DoubleAccounting, and any other value gives Single.
            switch (underline)
            {
                case 0x00:
                    break;
                case 0x02:
                case 0x03:
                    _us = XLUnderlineStyle.Double;
                    break;
                case 0x04:
                    _us = XLUnderlineStyle.SingleAccounting;
                    break;
                case 0x08:
                    _us = XLUnderlineStyle.DoubleAccounting;
                    break;
                case 0x05:
                case 0x06:
                case 0x07:
                default:
                    _us = XLUnderlineStyle.Single;
                    break;
            }
            // The script value is cast straight to the enum without a range check.
            _fs = (XLFontScript)script;
            // The record holds a palette index, not a color; XLStyle.ColorFromIndex resolves it.
            _clr = XLStyle.ColorFromIndex(color);
            // Twentieths of a point become points, so 220 gives 11; a size of 0 or less is raised
            // to 0.1.
            _size = Math.Max(0.1f, size / 20f);
            FontFamily = fontFamily;
            _charSet = charSet;
            _name = name;
        }
        #endregion

		//------------------------------------------------------------------------
		#region ** object model

        public string FontName
        {
            get { return _name; }
        }

        /// <summary>
        /// Internal use.
        /// </summary>
        internal int FontFamily { get; set; }

        /// <summary>
        /// Internal use.
        /// </summary>
        internal string Scheme { get; set; }
        
		/// <summary>
		/// Gets the size of the font, in points.
		/// </summary>
        public float FontSize
        {
            get { return _size; }
        }

		/// <summary>
		/// Gets a value indicating whether the font is bold.
		/// </summary>
        public bool Bold
        {
            get { return (_ff & XLFontFlags.Bold) != 0; }
        }

		/// <summary>
		/// Gets a value indicating whether the font is italic.
		/// </summary>
        public bool Italic
        {
            get { return (_ff & XLFontFlags.Italic) != 0; }
        }

		/// <summary>
		/// Gets a value indicating whether the font is strikeout.
		/// </summary>
        public bool Strikeout
        {
            get { return (_ff & XLFontFlags.Strikeout) != 0; }
        }

		/// <summary>
		/// Gets the underline style.
		/// </summary>
        public XLUnderlineStyle Underline
        {
            get { return _us; }
        }

		/// <summary>
		/// Gets the script style.
		/// </summary>
        public XLFontScript Script
        {
            get { return _fs; }
        }

		/// <summary>
		/// Gets the font color.
		/// </summary>
        public Color Color
        {
            get { return _clr; }
            // The key is marked stale only when the new color differs, so setting the same color
            // keeps the cached key.
            internal set
            {
                if (_clr != value)
                {
                    _clr = value;
                    _changed = true;
                }
            }
        }

		/// <summary>
		/// Gets the font char set.
		/// </summary>
        public byte CharSet
        {
            get { return _charSet; }
            internal set
            {
                if (_charSet != value)
                {
                    _charSet = value;
                    _changed = true;
                }
            }
        }

        public float SizeInPoints { get { return _size; } }
        #endregion

        #region ** Hashcode for caching font

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Compares field by field; colors are compared through XLStyle.GetColorInt, so two Color
        /// values with the same integer form count as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as XLFont;
            if (other == null) return false;
            if (!FontName.Equals(other.FontName)) return false;
            if (FontSize != other.FontSize) return false;
            if (FontFamily != other.FontFamily) return false;
            if (Bold != other.Bold) return false;
            if (Italic != other.Italic) return false;
            if (Strikeout != other.Strikeout) return false;
            if (Underline != other.Underline) return false;
            if (Script != other.Script) return false;
            if (CharSet != other.CharSet) return false;
            if (XLStyle.GetColorInt(Color) != XLStyle.GetColorInt(other.Color)) return false;
            return true;
        }

        void UpdateUniqueCode()
        {
            // Parts are joined without separators: name, family only when above 0, size in
            // twentieths (11 pt gives 220), hex color, and char set as two hex digits.
            var sb = new StringBuilder(FontName);
            if (FontFamily > 0) sb.Append(FontFamily);
            sb.Append((int)(20 * FontSize));
            sb.Append(XLStyle.GetHexColor(Color));
            sb.Append(CharSet.ToString("x2"));
            // Packs underline into bits 8 and up, script into bits 4 and up, and the flags into
            // the low bits; bold with strikeout gives low bits 0x05. The number is appended in
            // decimal.
            ushort b = (ushort)((byte)Underline << 8);
            b |= (ushort)((byte)Script << 4);
            if (Bold) b |= 0x01;
            if (Italic) b |= 0x02;
            if (Strikeout) b |= 0x04;
            sb.Append(b);
            _uCode = sb.ToString();
            _changed = false;
        }
        internal string UniqueCode 
        {
            get
            {
                // Rebuilds lazily, only when something marked the key stale.
                if (_changed) UpdateUniqueCode();
                return _uCode;
            }
        }
        
        #endregion

        #region ** Loading / Saving

        internal void Save(BiffWriter bw, BelbeNix book)
        {
            // Points go back to twentieths with truncation: 11 gives 220, and 10.33 gives 206.6,
            // which becomes 206.
            short size = (short)(_size * 20);  
            int bits = 0;
            if (Bold) bits |= 0x01;
            if (Italic) bits |= 0x02;
            // Bit 0x04 is set for any underline style; the exact style travels in the underline
            // byte written after it.
            if (Underline != XLUnderlineStyle.None) bits |= 0x04;
            if (Strikeout) bits |= 0x08;
            short flags = (short)bits;

            // The record stores a palette index, so the color is mapped through the book's
            // IndexFromColor.
            short color = book.IndexFromColor(_clr); 
            short weight = (short)(Bold ? 0x02BC : 0x0190);
            short script = (short)Script;
            byte underline = (byte)_us;
            byte fontFamily = (byte)FontFamily;
            byte charSet = 0x01;
            string name;
            // When Scheme is "minor", family 1 is written as Cambria and families 2 and 3 as
            // Calibri; any other family keeps the stored name.
            if (Scheme != null && Scheme.Equals("minor"))
            {
                switch (FontFamily)
                {
                    case 1:
                        name = "Cambria";
                        break;
                    case 2:
                    case 3:
                        name = "Calibri";
                        break;
                    default:
                        name = _name;
                        break;
                }
            }
            else
            {
                name = _name;
            }

            // The field order must match the BiffReader constructor: size, flags, color, weight,
            // script, underline, family, char set, a zero byte, then the name.
            bw.Open(BiffCode.FONT);
            bw.Write(size);
            bw.Write(flags);
            bw.Write(color);
            bw.Write(weight);
            bw.Write(script);
            bw.Write(underline);
            bw.Write(fontFamily);
            bw.Write(charSet);
            bw.Write((byte)0);
            bw.WriteShortString(name);
            bw.Close();
        }
        #endregion

        #region ** System.Drawing interop

        internal Font Font
        {
            get
            {
                // if cached font is different, recreate it
                if (_font != null)
                {
                    if (!_font.Name.Equals(FontName))
                    {
                        _font = null;
                    }
                    else if (_font.Size != FontSize)
                    {
                        _font = null;
                    }
                    else if (_font.Italic != Italic)
                    {
                        _font = null;
                    }
                    else if (_font.Bold != Bold)
                    {
                        _font = null;
                    }
                    else if (_font.Underline != (Underline != XLUnderlineStyle.None))
                    {
                        _font = null;
                    }
                    else if (_font.Strikeout != Strikeout)
                    {
                        _font = null;
                    }
                }
                // Any underline style maps to FontStyle.Underline; color is not part of a
                // System.Drawing Font, so a color change never forces a rebuild.
                if (_font == null)
                {
                    var fs = FontStyle.Regular;
                    if (Bold) fs |= FontStyle.Bold;
                    if (Italic) fs |= FontStyle.Italic;
                    if (Strikeout) fs |= FontStyle.Strikeout;
                    if (Underline != XLUnderlineStyle.None) fs |= FontStyle.Underline;
                    _font = new Font(FontName, FontSize, fs);
                }
                return _font;
            }
        }

        /// <summary>
        /// Creates an XLFont from a .NET font.
        /// </summary>
        /// <param name="font">.NET Font object.</param>
        /// <param name="clr">Color.</param>
        internal static XLFont Create(Font font, Color clr)
        {
            // A null font gives a null result rather than an exception.
            if (font == null)
            {
                return null;
            }

            // Vertical GDI fonts get an '@' prefix, but a non-empty OriginalFontName replaces the
            // whole name, prefix included.
            var fontName = (font.GdiVerticalFont ? "@" : string.Empty) + font.Name;
            if (!string.IsNullOrEmpty(font.OriginalFontName))
            {
                fontName = font.OriginalFontName;
            }

            // Script is always Normal, underline becomes Single or None, and the char set is 0
            // through the chained constructor.
            var xlFont = new XLFont(fontName,
                font.Size,
                font.Bold, font.Italic, font.Strikeout,
                XLFontScript.Normal,
                font.Underline ? XLUnderlineStyle.Single : XLUnderlineStyle.None, clr);
            return xlFont;
        }
        #endregion

        #region ** cloneable

        internal XLFont Clone()
        {
            // The copy is shallow, so the clone starts out sharing the cached Font and key with
            // the original.
            return (XLFont)MemberwiseClone();
        }

        internal XLFont Clone(Color clr)
        {
            var font = Clone();
            // Going through the Color setter marks the clone's key stale only when the color
            // differs, so its UniqueCode is recomputed without touching the original.
            font.Color = clr;
            return font;
        }
        #endregion
    }

    #endregion
}
