/*
 * Holds one cell format (font, number format, alignment, borders, fill and protection) bound to a
 * BelbeNix book, whose font list, format map and style list its index fields point into. The
 * BiffReader constructor unpacks an XF record's bit fields into properties and resolves font,
 * format and parent style against the book. UpdateIndexes rebinds a style to a book, adding any
 * missing format string or font, and Save packs the properties back in the same field order,
 * writing the current indexes. Two packed fields carry shared state: _flocked holds the lock,
 * quote-prefix and style-record bits plus the parent index, and _used holds AttributeFlags bits
 * that SetAttribute changes only while the Internal bit is already set. Static helpers convert
 * colors to and from palette indexes, text and theme tints, and translate number format strings
 * between .NET and XL syntax while skipping quoted and escaped text.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace C1.ZenraFen
{
    internal class XLStyle : ICloneable
    {
        /// <summary>
        /// Reserved color indexes that ColorFromIndex handles before the palette is consulted,
        /// mapping each to a system color or a fixed fallback; IndexFromColor returns them for the
        /// matching system colors, and returns CLR_WINDOW for any color with alpha 0.
        /// </summary>
        internal const int CLR_WINDOWFRAME = 65;
        internal const int CLR_WINDOW = 64;
        internal const int CLR_WINDOWINFO = 80;
        internal const int CLR_WINDOWTEXT = 0x7FFF;

        /// <summary>
        /// Owning book. Every index below (_ifnt, _ifmt and the parent index inside _flocked) is
        /// looked up in this book's tables, and Clone(book) swaps this reference without touching
        /// those indexes.
        /// </summary>
        private BelbeNix _book = null;
        internal XLFont _font;
        internal Color _backColor;
        internal Color _patternColor;
        /// <summary>
        /// Raw number format text; a null value reads back as an empty string through the Format
        /// property.
        /// </summary>
        private string _format;
        /// <summary>
        /// The low seven bits hold the indent level and bit 128 is the IsDateFormat flag, which is
        /// why Indent and UniqueCode mask this byte with 0x7F.
        /// </summary>
        private byte _indentLevel;
        /// <summary>
        /// Font index into the book's font list as last read or resolved; UpdateFontIndex rewrites
        /// it and Save writes it as it stands.
        /// </summary>
        private short _ifnt;
        internal short _ifmt;
        /// <summary>
        /// Bit 0 is Locked, bit 2 IsStyleXF, bit 3 QuotePrefix, and bits 4 to 15 the parent style
        /// index, with 0xFFF meaning no parent.
        /// </summary>
        private ushort _flocked;
        /// <summary>
        /// Rotation as stored; the Rotation setter limits the accepted values and its getter
        /// reports 0 for Fill and Selection alignment without changing this field.
        /// </summary>
        private byte _rot;
        /// <summary>
        /// Bit set of AttributeFlags values saying which attribute groups this record defines; the
        /// constructors and UpdateUsed clear its two low bits.
        /// </summary>
        private byte _used;

        #region ** Common

        // object model conversions
        internal static Color GetSysColor(Color system)
        {
            // Rebuilding from the four channels drops any known-color identity, so the result
            // compares under Color's == operator by value like other FromArgb colors and no longer
            // equals the system color it came from.
            return Color.FromArgb(system.A, system.R, system.G, system.B);
        }
        // excel to net colors

        /// <summary>
        /// Converts color index into its <see cref="Color"/> equivalent.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public static Color ColorFromIndex(int index)
        {
            // The four reserved indexes first return the live system colors; if reading one throws
            // UnauthorizedAccessException, control falls through to the fixed ARGB fallbacks
            // below.
            try
            {
                if (index == CLR_WINDOW)
                    return SystemColors.Window;
                if (index == CLR_WINDOWFRAME)
                    return SystemColors.WindowFrame;
                if (index == CLR_WINDOWTEXT)
                    return SystemColors.WindowText;
                if (index == CLR_WINDOWINFO)
                    return SystemColors.Info;
            }
            catch (UnauthorizedAccessException) // under restricted Windows CE account
            {
            }
            if (index == CLR_WINDOW)
                return GetSysColor(Color.FromArgb(255, 255, 255, 255));
            if (index == CLR_WINDOWFRAME)
                return GetSysColor(Color.FromArgb(255, 0, 65, 127));
            if (index == CLR_WINDOWTEXT)
                return GetSysColor(Color.FromArgb(255, 0, 0, 0));
            if (index == CLR_WINDOWINFO)
                return GetSysColor(Color.FromArgb(255, 255, 255, 224));

            // Index 0 gives fully transparent white rather than the palette's first entry.
            if (index == 0)
                return Color.FromArgb(0, 255, 255, 255);

            // Any index at or beyond the 80-entry palette gives opaque black.
            if (index >= _palette.Length)
                return Color.FromArgb(255, 0, 0, 0);
            // Palette entries store red in the low byte and blue in the third byte, the reverse of
            // Color.ToArgb; a value of 0x123456 would unpack to R=0x56, G=0x34, B=0x12.
            int hex = _palette[index];
            return Color.FromArgb(255, (byte)(hex & 0x000000FF), (byte)((hex & 0x0000FF00) >> 8), (byte)((hex & 0x00FF0000) >> 16));
        }
        /// <summary>
        /// Converts <see cref="Color"/> into its index equivalent.
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        public static short IndexFromColor(Color color)
        {
            try
            {
                // Color's == operator also compares known-color identity, so a FromArgb value with
                // the same channels as a system color does not match here and goes on to the
                // palette search.
                if (color == SystemColors.Window)
                    return CLR_WINDOW; //64
                if (color == SystemColors.WindowFrame)
                    return CLR_WINDOWFRAME; //65
                if (color == SystemColors.WindowText)
                    return CLR_WINDOWTEXT; //0x7FFF;
                if (color == SystemColors.Info)
                    return CLR_WINDOWINFO; //80
            }
            catch (UnauthorizedAccessException)  // under restricted Windows CE account
            { 
            }
            // Any alpha-0 color maps to CLR_WINDOW, the index the reader and Save treat as no
            // background color.
            if (IsTransparent(color))
                return CLR_WINDOW; //64

            // nominal measures how far the input is from gray: it is 0 for any gray such as
            // (128,128,128), and for (200,100,50) it is 150 + 50 + 100 = 300.
            int nominal = Math.Abs(color.R - color.B) + Math.Abs(color.B - color.G) + Math.Abs(color.R - color.G);
            // to know, is it gray others, or except, because they have specific parmater
            int bestIndex = 0, bestCoefficient = int.MaxValue;
            {
                int max = CLR_WINDOW;
                // Scans indexes 8 to 64 inclusive, skipping the first eight palette slots; index
                // 64 is CLR_WINDOW and yields the Window system color, not a palette entry. The
                // loop stops early on an exact match or once a coefficient of 0 has been found.
                for (int index = 8; index <= max && bestCoefficient > 0; index++)
                {
                    Color color2 = ColorFromIndex(index);
                    int clrDiffR = (int)Math.Abs(color.R - color2.R);
                    int clrDiffG = (int)Math.Abs(color.G - color2.G);
                    int clrDiffB = (int)Math.Abs(color.B - color2.B);
                    // The exact-match test ignores alpha, so a partly transparent color can still
                    // match a palette entry exactly.
                    if (clrDiffR == 0 && clrDiffG == 0 && clrDiffB == 0)
                    {
                        bestIndex = index;
                        break;
                    }
                    #region ** Calculate color difference using Euclidean Distance method 
                    // diffRGB is 0 when the error is equal on all three channels, meaning the
                    // candidate is the input shifted uniformly lighter or darker, and grows as the
                    // error becomes uneven; channel errors (10,0,0) give 10 + 0 + 10 = 20.
                    int diffRGB = (int)Math.Abs(clrDiffR - clrDiffG) + (int)Math.Abs(clrDiffG - clrDiffB) + (int)Math.Abs(clrDiffR - clrDiffB);
                    // Multiplying by 1 + nominal makes uneven error cost more for saturated
                    // inputs; for a gray input nominal is 0 and diffRGB is unchanged.
                    diffRGB *= 1 + nominal;
                    // Near-gray inputs (nominal at most 2) skip candidates whose error is uneven
                    // by more than 20, so grays match grays: errors (10,0,0) give 20 and pass,
                    // while (11,0,0) give 22 and are skipped.
                    if (nominal <= 2 && diffRGB > 20)
                        continue;
                    // Each gray side gets a factor of (1 + diffRGB) * 8 and a non-gray side a
                    // factor of 1, and the two factors are multiplied in the score: a gray input
                    // against a gray candidate with diffRGB 0 adds 8 * 8 = 64, and two non-gray
                    // colors add 1.
                    int tryColors = color.R == color.G && color.G == color.B ? (1 + diffRGB) << 3 : 1;
                    int revColors = color2.R == color2.G && color2.G == color2.B ? (1 + diffRGB) << 3 : 1;
                    {
                        // l and s are the candidate's lightness (midpoint of its largest and
                        // smallest channel) and spread (largest minus smallest); dl and ds are the
                        // input's differences from them. For (200,100,50) the lightness is (200 +
                        // 50) / 2 = 125 and the spread 150.
                        int cmin = Math.Min(color2.R, Math.Min(color2.G, color2.B));
                        int cmax = Math.Max(color2.R, Math.Max(color2.G, color2.B));
                        int l = (cmax + cmin) / 2;
                        int s = cmax - cmin;
                        cmin = Math.Min(color.R, Math.Min(color.G, color.B));
                        cmax = Math.Max(color.R, Math.Max(color.G, color.B));
                        int dl = Math.Abs((cmax + cmin) / 2 - l);
                        int ds = Math.Abs(cmax - cmin - s);
                        //color difference using Euclidean Distance
                        int coefficient = 0;
                        {
                            // The score adds the product of the channel errors, the squared
                            // channel errors, the squared lightness and spread differences, the
                            // gray term and diffRGB. The lowest score wins, and because the
                            // comparison is strict a tie keeps the earlier index.
                            coefficient = clrDiffR * clrDiffG * clrDiffB + // RGB
                                clrDiffR * clrDiffR + clrDiffG * clrDiffG + clrDiffB * clrDiffB + // red, green, blue
                                dl * dl + ds * ds + // light and saturation
                                tryColors * revColors + // shades of gray
                                diffRGB;
                        }
                        if (coefficient < bestCoefficient)
                        {
                            bestCoefficient = coefficient;
                            bestIndex = index;
                        }
                    }
                    #endregion
                }
            }
            return (short)bestIndex;
        }
        /// <summary>
        /// Converts <see cref="Color"/> into its hex string equivalent.
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        internal static string GetHexColor(Color clr)
        {
            // ToArgb puts alpha in the top byte, so opaque red gives "FFFF0000" and the
            // transparent white used here for no color gives "00FFFFFF"; a negative ARGB still
            // prints as eight hex digits.
            return clr.ToArgb().ToString("X8");
        }
        internal static string GetHexColorShort(Color clr)
        {
            // Drops alpha and keeps only six RGB hex digits; UniqueCode uses this for border,
            // diagonal and pattern colors.
            return string.Format("{0:X2}{1:X2}{2:X2}", clr.R, clr.G, clr.B);
        }
        /// <summary>
        /// Converts <see cref="Color"/> into its int equivalent (<b>ARGB</b>).
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        internal static int GetColorInt(Color clr)
        {
            // Same packing as Color.ToArgb; shifting an alpha of 128 or more by 24 sets the sign
            // bit, so opaque colors come out negative.
            return clr.A << 24 | clr.R << 16 | clr.G << 8 | clr.B;
        }
        internal static string GetColorToText(Color clr)
        {
            // Round-trips the color through the palette; a named reserved entry can be returned
            // only when the found index maps back to a Color equal under ==, which includes
            // known-color identity.
            int index = IndexFromColor(clr);
            if (clr == ColorFromIndex(index))
            {
                switch (index)
                {
                    case 65: return "window [65]"; // CLR_WINDOWFRAME = 65
                    case 0x7FFF: return "windowText [64]"; // CLR_WINDOWTEXT = 0x7FFF;
                    case 80: return "infoBackground [80]"; // CLR_WINDOWINFO = 80
                }
            }
            if (clr == SystemColors.ButtonFace)
                return "buttonFace [67]";
            // Any other opaque color becomes lower-case #rrggbb, so (255,128,0) gives "#ff8000"; a
            // color with alpha below 255 drops to the last return.
            if (clr.A == 255) // not transparent color
                return string.Format("#{0:X2}{1:X2}{2:X2}", clr.R, clr.G, clr.B).ToLower();
            return "infoBackground [80]";
        }
        internal static Color GetColorFromText(string text)
        {
            char sep = ' ';
            // Only the text before the first space is matched, so "buttonFace [67]" as produced by
            // GetColorToText is read as "buttonFace" and the bracketed part is ignored. A null
            // text throws here.
            string name = text.Split(sep)[0];
            if (name.StartsWith("#"))
            {
                try
                {
                    // "#rrggbb" is read as three hex pairs, so "#ff8000" gives (255,128,0).
                    if (name.Length == 7)
                    {
                        return Color.FromArgb(255, (byte)int.Parse(name.Substring(1, 2), NumberStyles.HexNumber),
                            (byte)int.Parse(name.Substring(3, 2), NumberStyles.HexNumber),
                            (byte)int.Parse(name.Substring(5, 2), NumberStyles.HexNumber));
                    }
                    else if (name.Length == 4)
                    {
                        // The four-character "#rgb" form reads each digit as decimal 0 to 9 scaled
                        // by 255 / 9 with integer division, so "#905" gives (255,0,141). A hex
                        // letter makes int.Parse throw, the empty catch swallows it, and the name
                        // goes on to the switch.
                        return Color.FromArgb(255, (byte)(255 * int.Parse(name.Substring(1, 1)) / 9),
                            (byte)(255 * int.Parse(name.Substring(2, 1)) / 9),
                            (byte)(255 * int.Parse(name.Substring(3, 1)) / 9));
                    }
                }
                catch { }
            }
            // Names are matched case-sensitively, so "Black" or "WINDOW" fall to the default
            // branch.
            switch (name)
            {
                case "black": return Color.FromArgb(255, 0, 0, 0);
                case "white": return Color.FromArgb(255, 255, 255, 255);
                case "red": return Color.FromArgb(255, 255, 0, 0);
                case "blue": return Color.FromArgb(255, 0, 0, 255);
                case "yellow": return Color.FromArgb(255, 255, 255, 0);
                case "fuchsia": return Color.FromArgb(255, 255, 0, 255);
                case "aqua": return Color.FromArgb(255, 0, 255, 255);
                case "green": return Color.FromArgb(255, 0, 255, 0);
                case "gray": return Color.FromArgb(255, 0x80, 0x80, 0x80);
                // dynamic colors
                case "window":
                    try { return GetSysColor(SystemColors.WindowFrame); }
                    catch (UnauthorizedAccessException) { } // under restricted Windows CE account
                    return GetSysColor(Color.FromArgb(255, 255, 255, 255));
                case "windowText":
                    try { return GetSysColor(SystemColors.WindowText); }
                    catch (UnauthorizedAccessException) { } // under restricted Windows CE account
                    return GetSysColor(Color.FromArgb(255, 0, 0, 0));
                case "infoBackground":
                    try { return GetSysColor(SystemColors.Info); }
                    catch (UnauthorizedAccessException) { } // under restricted Windows CE account
                    return GetSysColor(Color.FromArgb(255, 255, 255, 0xE0));
                case "buttonFace":
                    return GetSysColor(Color.FromArgb(255, 0, 0, 0xE0));
                default: // try to parse from hex value
                    // Reached only for names not listed above; the whole text, not just the first
                    // word, is parsed as hex after '#' and only its low 24 bits are used, so
                    // "#1A2B" gives (0,0x1A,0x2B).
                    if (text.StartsWith("#") && int.TryParse(text.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int argb))
                        return Color.FromArgb(255, (byte)((argb >> 16) & 0xFF), (byte)((argb >> 8) & 0xFF), (byte)((argb >> 0) & 0xFF));
                    break;
            }
            // Unrecognized text, including an empty string, ends here and gets the Info system
            // color or its fixed fallback.
            try { return GetSysColor(SystemColors.Info); }
            catch (UnauthorizedAccessException) { } // under restricted Windows CE account
            return GetSysColor(Color.FromArgb(255, 255, 255, 0xE0));
        }

        /// <summary>
        /// Eighty packed RGB entries with red in the low byte; ColorFromIndex reads any index below
        /// 80 from here once the reserved indexes have been handled.
        /// </summary>
        private static int[] _palette = new int[]
        {
            0x000000, 0xffffff, 0x0000ff, 0x00ff00, 0xff0000, 0x00ffff, 0xff00ff, 0xffff00,
            0x000000, 0xffffff, 0x0000ff, 0x00ff00, 0xff0000, 0x00ffff, 0xff00ff, 0xffff00,
            0x000084, 0x008600, 0x840000, 0x008684, 0x840084, 0x848600, 0xc6c7c6, 0x848684,
            0xff9e9c, 0x63289c, 0xceffff, 0xffffce, 0x630063, 0x8486ff, 0xce6100, 0xffcfce,
            0x840000, 0xff00ff, 0x00ffff, 0xffff00, 0x840084, 0x000084, 0x848600, 0xff0000,
            0xffcf00, 0xffffce, 0xceffce, 0x9cffff, 0xffcf9c, 0xce9eff, 0xff9ece, 0x9ccfff,
            0xff6131, 0xcecf31, 0x00cf9c, 0x00cfff, 0x009eff, 0x0061ff, 0x9c6163, 0x949694,
            0x632800, 0x639e31, 0x002800, 0x002831, 0x01289c, 0x63289c, 0x9c2831, 0x312831,
            0xffffff, 0xffffff, 0x000000, 0xdeedef, 0x000000, 0xffffff, 0x99a8ac, 0xc56a31,
            0x000000, 0xc8d0d4, 0x000000, 0xffffff, 0x000000, 0x000000, 0xffffff, 0x000000,
        };

        // A number of color schemas is part of the standard installation
        internal static Color[] DefaultColorSchema =
        {
            Color.FromArgb(255, 255, 255, 255),
            Color.FromArgb(255, 0, 0, 0),
            Color.FromArgb(255, 239, 239, 231),
            Color.FromArgb(255, 24, 73, 123),
            Color.FromArgb(255, 74, 130, 189),
            Color.FromArgb(255, 198, 81, 74),
            Color.FromArgb(255, 156, 186, 90),
            Color.FromArgb(255, 132, 101, 165),
            Color.FromArgb(255, 74, 174, 198),
            Color.FromArgb(255, 247, 150, 66),
            Color.FromArgb(255, 24, 12, 189),
            Color.FromArgb(255, 99, 0, 156)
        };

        /// <summary>
        /// A format counts as a date format when, outside quotes, escapes and brackets, it contains
        /// none of _numberChars and at least one of _dateTimeChars: "dd/mm/yyyy" qualifies, while
        /// "0.0 d" does not because of its 0.
        /// </summary>
        private static char[] _dateTimeChars = { 'd', 'm', 'y', 's', 'D', 'M', 'Y', 'S' };
        private static char[] _numberChars = { '0', '#' };
        /// <summary>
        /// Caches the current culture's LCID for FormatDotNetToXL: -1 means not read yet, and 0 is
        /// stored if reading it throws. It is read once and kept in this static field.
        /// </summary>
        private static int _lcid = -1;
        /// <summary>
        /// Lower-cased formats are tested against these sets to decide whether the time or date
        /// rewrites apply; 'm' is in neither set because it can mean month or minute.
        /// </summary>
        private static char[] _timeChars = { 's', 'a', ':' };
        private static char[] _dateChars = { 'd', 'y', '/' };
        /// <summary>
        /// Matches a bracketed currency block such as "[$kr-1]" and captures the text after "$" up
        /// to the first hyphen or closing bracket, here "kr".
        /// </summary>
        private static Regex _rxCurrency = new Regex(@"\[\$([^\-\]]+)[^\]]*\]", RegexOptions.Compiled);
        /// <summary>
        /// A single letter followed by digits, such as "N2" or "d5", which is a standard .NET
        /// format with an explicit precision.
        /// </summary>
        private static Regex _rxCharDigits = new Regex("^[A-Za-z][0-9]+$", RegexOptions.Compiled);
        /// <summary>
        /// Any bracketed block still left after the currency blocks have been rewritten.
        /// </summary>
        private static Regex _rxBrackets = new Regex(@"\[[^\]]*\]", RegexOptions.Compiled);
        /// <summary>
        /// A trailing " ?/?"-style part such as " ??/100"; FormatXLToDotNetInternal replaces it
        /// with ".####", so "# ?/?" becomes "#.####".
        /// </summary>
        private static Regex _rxFraction = new Regex(@" \?+/[0-9\?]+$", RegexOptions.Compiled);

        internal static Color GetThemeColor(int theme)
        {
            return GetThemeColor(theme, DefaultColorSchema);
        }

        internal static Color GetThemeColor(int theme, Color[] colors)
        {
            Color clr;
            // Theme numbers outside the array, including negatives, give opaque white instead of
            // throwing; DefaultColorSchema has 12 entries, so theme 12 is already out of range
            // there.
            if (theme >= 0 && theme < colors.Length)
                clr = colors[theme];
            else
                clr = Color.FromArgb(255, 255, 255, 255);
            return clr;
        }

        internal static Color GetTintColor(Color baseColor, double tint)
        {
            // A tint of 0 or NaN returns the base color unchanged.
            if (tint == 0d || double.IsNaN(tint))
                return baseColor;

            byte alpha = baseColor.A;
            byte red = baseColor.R;
            byte green = baseColor.G;
            byte blue = baseColor.B;

            if (tint > 0d)
            {
                // A positive tint blends each channel toward 255, after rounding the keep-ratio to
                // two decimals: tint 0.4 gives rel 0.6, so a channel of 100 becomes 100 * 0.6 +
                // 255 * 0.4 = 162.
                var rel = Math.Round(1d - tint, 2);

                red = (byte)Math.Round((double)(red * rel + 255 * (1d - rel)));
                green = (byte)Math.Round((double)(green * rel + 255 * (1d - rel)));
                blue = (byte)Math.Round((double)(blue * rel + 255 * (1d - rel)));
            }
            else
            {
                // A negative tint scales every colour channel toward zero and keeps alpha. For
                // example, tint −0.25 gives rel 0.75, so 200 becomes 150.
                var rel = Math.Round(1d + tint, 2);

                alpha = baseColor.A;
                red = (byte)Math.Round((double)(red * rel));
                green = (byte)Math.Round((double)(green * rel));
                blue = (byte)Math.Round((double)(blue * rel));
            }

            // Alpha is carried over unchanged in both branches.
            return Color.FromArgb(alpha, red, green, blue);
        }

        #endregion

        #region ** constructors

        public XLStyle(BelbeNix book)
        {
            // A null book is rejected because later steps read from it, starting with its
            // _defaultFont.
            if (book == null)
                throw new ArgumentException(Strings.BadParamInStyleCtor);
            this._book = book;
            // A new style starts locked and with _used set to 1, then takes the book's default
            // font; UpdateUsed derives the attribute bits, and Init sets colors to transparent and
            // both alignments to Undefined.
            Locked = true;
            _used = 1;
            _font = _book._defaultFont;
            this.UpdateUsed();
            this.Init();
        }

        internal XLStyle(BelbeNix book, BiffReader rc)
        {
            _book = book;
            // Fields are read in XF record order: font index, format index, lock and parent word,
            // alignment byte, rotation, indent byte, used-attributes byte, two 32-bit border words
            // and a 16-bit color word. Save writes them in the same order.
            _ifnt = rc.ReadInt16();
            _ifmt = rc.ReadInt16();
            _flocked = rc.ReadUInt16();
            byte style1 = rc.ReadByte();
            _rot = rc.ReadByte();
            _indentLevel = 0;
            byte style2 = rc.ReadByte();
            _used = rc.ReadByte();
            int border1 = rc.ReadInt32();
            int border2 = rc.ReadInt32();
            short style3 = rc.ReadInt16();
            // A font index past the end of the book's font list falls back to the book's default
            // font instead of throwing.
            _font = _ifnt < _book._fonts.Count ? _book._fonts[_ifnt] : _book._defaultFont;
            // The format text is taken only when the book's format map has this index; otherwise
            // _format stays null and Format reads as empty.
            if (_book._formats.ContainsKey(_ifmt))
            {
                _format = _book._formats[_ifmt];
                IsDateFormat = IndexOfAnyUnquoted(_format, _numberChars) < 0 && IndexOfAnyUnquoted(_format, _dateTimeChars) > -1;
            }
            // style1 holds the horizontal alignment in bits 0 to 2, word wrap in bit 3 and the
            // vertical alignment in bits 4 and 5; 0x2A gives horizontal 2, wrap on and vertical 2.
            AlignHorz = (XLAlignHorzEnum)(style1 & 7);
            AlignVert = (XLAlignVertEnum)((style1 & 0x30) >> 4);
            WordWrap = (style1 & 8) != 0;
            // style2 holds the indent in bits 0 to 3, shrink-to-fit in bit 4, merged cells in bit
            // 5 and reading direction in bits 6 and 7; a zero byte leaves all four at their
            // defaults.
            if (style2 != 0)
            {
                _indentLevel = (byte)(style2 & 0x0F);
                ShrinkToFit = (style2 & 0x10) != 0;
                MergedCells = (style2 & 0x20) != 0;
                Direction = (XLReadingDirection)((byte)((style2 & 0xC0) >> 6));
            }
            // style3 holds the background index in bits 0 to 6 and the pattern color index in bits
            // 7 to 13; CLR_WINDOW and CLR_WINDOWFRAME respectively stand for no color and become
            // transparent white. Save's defaults of 64 and 65 pack to 0x20C0, which this decodes
            // back to 64 and 65.
            int clr = style3 & 0x7F;
            _backColor = clr == XLStyle.CLR_WINDOW ? Color.FromArgb(0, 255, 255, 255) : _book.ColorFromIndex(clr);
            clr = (style3 & 0x3F80) >> 7;
            _patternColor = clr == XLStyle.CLR_WINDOWFRAME ? Color.FromArgb(0, 255, 255, 255) : _book.ColorFromIndex(clr);
            // The fill pattern is taken from bit 26 upward of border2.
            BackPattern = (XLPatternEnum)(short)(border2 >> 26);
            // border1 holds four 4-bit line styles (left, right, top, bottom in bits 0 to 15), the
            // left and right color indexes in bits 16 to 22 and 23 to 29, and the diagonal flags
            // in bits 30 and 31.
            BorderLeft = (XLLineStyleEnum)((byte)(border1 & 0x0F));
            BorderRight = (XLLineStyleEnum)((byte)((border1 & 0x000000F0) >> 4));
            BorderTop = (XLLineStyleEnum)((byte)((border1 & 0x00000F00) >> 8));
            BorderBottom = (XLLineStyleEnum)((byte)((border1 & 0x0000F000) >> 12));
            // A border color is read only for a side that has a line style, so a side with None
            // keeps its default color.
            if (BorderLeft != XLLineStyleEnum.None)
                BorderColorLeft = _book.ColorFromIndex((border1 & 0x007F0000) >> 16);
            if (BorderRight != XLLineStyleEnum.None)
                BorderColorRight = _book.ColorFromIndex((border1 & 0x3F800000) >> 23);
            // border2 holds the top color in bits 0 to 6, the bottom color in bits 7 to 13, the
            // diagonal color in bits 14 to 20 and the diagonal style in bits 21 to 24.
            if (BorderTop != XLLineStyleEnum.None)
                BorderColorTop = _book.ColorFromIndex(border2 & 0x007F);
            if (BorderBottom != XLLineStyleEnum.None)
                BorderColorBottom = _book.ColorFromIndex((border2 & 0x3F80) >> 7);
            // The long mask widens border1 before the shift, so the top two bits come out as 0 to
            // 3 instead of a sign-extended negative number.
            Diagonal = (XLDiagonalFlags)((byte)((border1 & 0xC0000000L) >> 30));
            DiagonalStyle = (XLLineStyleEnum)((byte)((border2 & 0x01E00000) >> 21));
            if (DiagonalStyle != XLLineStyleEnum.None)
                DiagonalColor = _book.ColorFromIndex((border2 & 0x001FC000) >> 14);
            // When the parent index in _flocked resolves to a style in the book, a locked record
            // without its own fill copies the parent's non-transparent background, pattern color
            // and pattern. An unlocked record instead resets every group its _used bits do not
            // define.
            if (this.Parent != null)
            {
                if (Locked)
                {
                    if (Parent != null && !IsTransparent(Parent.BackColor) &&
                        (!IsDefined(AttributeFlags.Background) || BackPattern == XLPatternEnum.None))
                    {
                        _backColor = Parent.BackColor;
                        _patternColor = Parent.PatternColor;
                        BackPattern = Parent.BackPattern;
                    }
                }
                else
                {
                    // Assigning BackColor here goes through its setter, which for this transparent
                    // value also sets BackPattern to None.
                    if (!IsDefined(AttributeFlags.Background) || BackPattern == XLPatternEnum.None)
                    {
                        BackColor = Color.FromArgb(0, 255, 255, 255);
                        PatternColor = Color.FromArgb(0, 255, 255, 255);
                    }
                    if (!IsDefined(AttributeFlags.Font))
                    {
                        Font = null;
                        ForeColor = Color.FromArgb(0, 255, 255, 255);
                    }
                    if (!IsDefined(AttributeFlags.Align))
                    {
                        AlignHorz = XLAlignHorzEnum.Undefined;
                        AlignVert = XLAlignVertEnum.Undefined;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a style from already-decoded record values instead of reading them from a stream.
        /// </summary>
        internal XLStyle(BelbeNix book, int ifnt, int ifmt, int flocked, int used)
        {
            _book = book;
            _flocked = (ushort)flocked;
            _ifmt = (short)ifmt;
            _ifnt = (short)ifnt;
            _used = (byte)used;
            // For style records, or when used is 0, the byte is inverted so that every attribute
            // reads as defined: 0 becomes 0xFF and 0x0C becomes 0xF3.
            if (this.IsStyleXF || _used == 0) // style
                _used = (byte)~_used;
            // Clearing the two low bits turns 0xFF into 0xFC and 0xF3 into 0xF0.
            _used &= 252; // 0xFC;
            // As in the reader, an out-of-range font index uses the book's default font; a null
            // result leaves _font as it was.
            XLFont font = _ifnt < _book._fonts.Count ? _book._fonts[_ifnt] : _book._defaultFont;
            if (font != null)
                _font = font;
            if (_book._formats.ContainsKey((short)ifmt))
            {
                _format = _book._formats[(short)ifmt];
                IsDateFormat = IndexOfAnyUnquoted(_format, _numberChars) < 0 && IndexOfAnyUnquoted(_format, _dateTimeChars) > -1;
            }
            // Init clears colors and alignment first, and UpdateUsed then recomputes the attribute
            // bits from that state.
            this.Init();
            this.UpdateUsed();
        }

        /// <summary>
        /// Resets background and pattern color to transparent white, which through BackColor's
        /// setter also sets BackPattern to None, and sets both alignments to Undefined.
        /// </summary>
        private void Init()
        {
            this.BackColor = Color.FromArgb(0, 255, 255, 255);
            this.PatternColor = Color.FromArgb(0, 255, 255, 255);
            this.AlignVert = XLAlignVertEnum.Undefined;
            this.AlignHorz = XLAlignHorzEnum.Undefined;
        }

        #endregion

        #region ** internals

        internal XLStyle Parent
        {
            get
            {
                // Bits 4 to 15 of _flocked give the parent index; 0xFFF or an index outside the
                // book's style list gives null. _flocked 0x0015 yields parent 1 together with the
                // locked and IsStyleXF bits.
                int index = (_flocked >> 4) & 0xFFF;
                if (index != 0xFFF && index < _book._styles.Count)
                    return _book._styles[index];
                return null;
            }
        }
        internal bool IsStyleXF
        {
            get { return (_flocked & 4) != 0; }
            set { _flocked = value ? (ushort)(_flocked | 4) : (ushort)(_flocked & ~4); }
        }

        internal bool IsDateFormat
        {
            get { return (_indentLevel & 128) != 0; }
            set { _indentLevel = value ? (byte)(_indentLevel | 128) : (byte)(_indentLevel & ~128); }
        }

        internal BelbeNix Book { get { return _book; } }

        internal short GetFormatIndex()
        {
            return _ifmt;
        }

        internal short GetFontIndex()
        {
            return _ifnt;
        }

        /// <summary>
        /// Rebinds the style to a book and re-resolves its state in order: the attribute bits
        /// first, then the format index (adding the format text to the book if it is missing), then
        /// the font index (adding a font if needed).
        /// </summary>
        internal void UpdateIndexes(BelbeNix book)
        {
            _book = book;
            _used = 1;
            this.UpdateUsed();
            this.UpdateFormatIndex();
            this.UpdateFontIndex();
        }

        /// <summary>
        /// Recomputes the attribute bits from current values: Protection on, Format when there is
        /// format text, Font when the font differs from the book's default, Align for any
        /// alignment, wrap, indent, shrink, merge or direction setting, and Background off. Every
        /// write goes through SetAttribute, so none of them take effect unless the Internal bit is
        /// already set.
        /// </summary>
        private void UpdateUsed()
        {
            this.SetAttribute(AttributeFlags.Protection, true);
            this.SetAttribute(AttributeFlags.Format, false);
            if (!String.IsNullOrEmpty(this.Format))
                this.SetAttribute(AttributeFlags.Format, true);
            this.SetAttribute(AttributeFlags.Font, false);
            if (_font != null && !_book._defaultFont.Equals(_font))
                this.SetAttribute(AttributeFlags.Font, true);
            this.SetAttribute(AttributeFlags.Align, false);
            if (this.AlignHorz != XLAlignHorzEnum.Undefined || this.AlignVert != XLAlignVertEnum.Undefined || this.WordWrap)
                this.SetAttribute(AttributeFlags.Align, true);
            if ((this.Indent > 0) ||
                this.ShrinkToFit || this.MergedCells ||
                this.Direction != XLReadingDirection.Context)
            {
                this.SetAttribute(AttributeFlags.Align, true);
            }
            this.SetAttribute(AttributeFlags.Background, false);

            // The two low bits are cleared again after the attribute writes.
            _used &= 252; // 0xFC;
        }

        private void UpdateFormatIndex()
        {
            short formatIndex = -1;
            string format = this.Format;
            // An empty format keeps the current _ifmt and adds nothing to the book.
            if (String.IsNullOrEmpty(format))
                return;
            // ifmt
            short lastFormatIndex = 0;
            // Looks for an entry with the same text among keys 1, 2, 9 to 11, 14 and 176 and
            // above; when _ifmt is already between 1 and 175, every key is a candidate. The loop
            // also tracks the highest key for a possible new entry.
            foreach (short ifmt in _book._formats.Keys)
            {
                lastFormatIndex = (short)Math.Max(lastFormatIndex, ifmt);
                if (ifmt >= 176 ||
                    ifmt == 1 || ifmt == 2 ||
                    ifmt >= 9 && ifmt <= 11 ||
                    ifmt == 14 ||
                    _ifmt > 0 && _ifmt < 176)
                {
                    if (_book._formats[ifmt].Equals(format))
                    {
                        formatIndex = ifmt;
                        break;
                    }
                }
            }
            // With no match the format is stored under max(176, highest key + 1): keys up to 180
            // give 181, and keys up to 50 give 176.
            if (formatIndex < 0)
            {
                formatIndex = (short)Math.Max(176, lastFormatIndex + 1);
                _book._formats[formatIndex] = format;
            }
            if (formatIndex >= 0)
                _ifmt = formatIndex;
        }

        private void UpdateFontIndex()
        {
            short fontIndex = -1;
            Color clrFore = this.ForeColor;
            XLFont font = _font;
            if (font == null)
                font = _book._defaultFont.Clone();
            if (IsTransparent(clrFore))
                clrFore = IsTransparent(this.BackColor) ? this.BackColor : SystemColors.Window;
            font.Color = clrFore;
            // The font is looked up in the book's font list by UniqueCode; on a miss a clone
            // carrying the resolved color is appended, and its index is the list count taken
            // before the add.
            fontIndex = (short)_book._fonts.GetIndex(font.UniqueCode);
            if (fontIndex < 0)
            {
                XLFont newFont = font.Clone(clrFore);
                fontIndex = (short)_book._fonts.Count;
                _book._fonts.Add(newFont);
            }
            if (fontIndex >= 0)
                _ifnt = fontIndex;
        }

        /// <summary>
        /// Writes are ignored unless the Internal bit is already set in _used; in that case
        /// UpdateUsed, Save and the Rotation setter leave _used unchanged.
        /// </summary>
        internal void SetAttribute(AttributeFlags att, bool value)
        {
            if (this.IsDefined(AttributeFlags.Internal))
            {
                if (value)
                    _used |= (byte)att;
                else
                    _used &= (byte)~att;
            }
        }
        /// <summary>
        /// True when any bit of att is set in _used.
        /// </summary>
        internal bool IsDefined(AttributeFlags att)
        {
            return (_used & (byte)att) != 0;
        }

        #endregion

        #region ** BIFF save

        internal void Save(BiffWriter bw)
        {
            // Before writing, the attribute bits are recomputed the same way as in UpdateUsed,
            // except that Font counts whenever a font object exists, even the default one.
            this.SetAttribute(AttributeFlags.Protection, true); // force: keep lock state
            this.SetAttribute(AttributeFlags.Format, false);
            if (!string.IsNullOrEmpty(this.Format))
                this.SetAttribute(AttributeFlags.Format, true);
            this.SetAttribute(AttributeFlags.Font, false);
            if (_font != null)
                this.SetAttribute(AttributeFlags.Font, true);
            // With no alignment or wrap set, style1 is 0x20, which the reader decodes as vertical
            // value 2 and horizontal 0; otherwise an Undefined horizontal alignment is written as
            // General and an Undefined vertical alignment as Bottom.
            byte style1 = 0x20;
            this.SetAttribute(AttributeFlags.Align, false);
            if (this.AlignHorz != XLAlignHorzEnum.Undefined || this.AlignVert != XLAlignVertEnum.Undefined || this.WordWrap)
            {
                this.SetAttribute(AttributeFlags.Align, true);
                style1 = (byte)(this.WordWrap ? 0x08 : 0);
                XLAlignHorzEnum alignHorz = this.AlignHorz != XLAlignHorzEnum.Undefined ? this.AlignHorz : XLAlignHorzEnum.General;
                style1 |= (byte)(((int)alignHorz) & 7);
                XLAlignVertEnum alignVert = this.AlignVert != XLAlignVertEnum.Undefined ? this.AlignVert : XLAlignVertEnum.Bottom;
                style1 |= (byte)((((int)alignVert) << 4) & 0x30);
            }
            // style2 uses the same layout the reader decodes: indent in the low nibble, then
            // shrink, merge and the two direction bits.
            byte style2 = 0;
            if ((this.Indent > 0) ||
                this.ShrinkToFit || this.MergedCells ||
                this.Direction != XLReadingDirection.Context)
            {
                this.SetAttribute(AttributeFlags.Align, true);
                style2 = (byte)(this.Indent & 0x0F);
                style2 |= (byte)(this.ShrinkToFit ? 0x10 : 0);
                style2 |= (byte)(this.MergedCells ? 0x20 : 0);
                style2 |= (byte)(((byte)this.Direction) << 6);
            }

            // 64 and 65 mark no background and no pattern color, which the reader turns back into
            // transparent values.
            int clrBack = CLR_WINDOW; // 64
            int clrFore = CLR_WINDOWFRAME; // 65
            this.SetAttribute(AttributeFlags.Background, false);
            if (!IsTransparent(this.BackColor))
            {
                this.SetAttribute(AttributeFlags.Background, true);
                clrBack = _book.IndexFromColor(this.BackColor);
            }
            if (!IsTransparent(this.PatternColor))
            {
                this.SetAttribute(AttributeFlags.Background, true);
                clrFore = _book.IndexFromColor(this.PatternColor);
            }
            // The background goes in bits 0 to 6 and the pattern color in bits 7 to 13, each
            // masked to seven bits; background 10 with pattern 65 gives 10 | 0x2080 = 0x208A.
            short style3 = (short)((clrBack & 0x7F) | ((clrFore << 7) & 0x3F80));

            // The pattern number starts border2 at bit 26; the border and diagonal fields are ORed
            // into the same word below.
            int fill = (int)this.BackPattern << 26;

            this.SetBorderAttribute();
            Color clrDiagonal = this.DiagonalColor;
            Color clrBorderTop = this.BorderColorTop;
            Color clrBorderLeft = this.BorderColorLeft;
            Color clrBorderRight = this.BorderColorRight;
            Color clrBorderBottom = this.BorderColorBottom;
            // A side that has a line style but a transparent color is written with black so that
            // it gets a color index.
            if (this.BorderLeft != XLLineStyleEnum.None && IsTransparent(clrBorderLeft))
                clrBorderLeft = Color.FromArgb(255, 0, 0, 0);
            if (this.BorderRight != XLLineStyleEnum.None && IsTransparent(clrBorderRight))
                clrBorderRight = Color.FromArgb(255, 0, 0, 0);
            if (this.BorderTop != XLLineStyleEnum.None && IsTransparent(clrBorderTop))
                clrBorderTop = Color.FromArgb(255, 0, 0, 0);
            if (this.BorderBottom != XLLineStyleEnum.None && IsTransparent(clrBorderBottom))
                clrBorderBottom = Color.FromArgb(255, 0, 0, 0);
            if (this.Diagonal != XLDiagonalFlags.None && this.DiagonalStyle != XLLineStyleEnum.None && IsTransparent(clrDiagonal))
                clrDiagonal = Color.FromArgb(255, 0, 0, 0);
            // line1 mirrors the reader's border1 layout: styles in four nibbles, left color from
            // bit 16, right color from bit 23 and diagonal flags from bit 30; style value 1 on
            // left and top gives 0x0101 before colors are added.
            int line1 = 0;
            line1 |= (int)this.BorderLeft;
            line1 |= (int)this.BorderRight << 4;
            line1 |= (int)this.BorderTop << 8;
            line1 |= (int)this.BorderBottom << 12;
            if (!IsTransparent(clrBorderLeft))
                line1 |= _book.IndexFromColor(clrBorderLeft) << 16;
            if (!IsTransparent(clrBorderRight))
                line1 |= _book.IndexFromColor(clrBorderRight) << 23;
            if (!IsTransparent(clrBorderTop))
                fill |= IndexFromColor(clrBorderTop);
            if (!IsTransparent(clrBorderBottom))
                fill |= _book.IndexFromColor(clrBorderBottom) << 7;
            line1 |= (int)this.Diagonal << 30;
            fill |= (int)this.DiagonalStyle << 21;
            if (!IsTransparent(clrDiagonal))
                fill |= _book.IndexFromColor(clrDiagonal) << 14;

            // The XF record is written in the same field order the reader consumes.
            bw.Open(BiffCode.XF);
            bw.Write(_ifnt);
            bw.Write(_ifmt);
            bw.Write(_flocked);
            bw.Write(style1);
            bw.Write((byte)this.Rotation);
            bw.Write(style2);
            bw.Write(_used);
            bw.Write(line1);
            bw.Write(fill);
            bw.Write(style3);
            bw.Close();
        }

        #endregion

        #region ** public

        // general
        /// <summary>
        /// Calls Clone().
        /// </summary>
        /// <returns></returns>
        object ICloneable.Clone()
        {
            return this.Clone();
        }
        /// <summary>
        /// Creates a copy of an existing <see cref="XLStyle"/> instance.
        /// </summary>
        /// <returns></returns>
        public XLStyle Clone()
        {
            return Clone(_book);
        }
        internal XLStyle Clone(BelbeNix book)
        {
            // MemberwiseClone copies every field as it stands, including _font, the indexes and
            // the flag bytes; only _book is replaced, so the indexes still refer to the original
            // book's tables until UpdateIndexes runs.
            XLStyle clonedStyle = (XLStyle)this.MemberwiseClone();
            clonedStyle._book = book;
            return clonedStyle;
        }

        // font and color
        /// <summary>
        /// Gets or sets a <see cref="Font"/> used for text formatting.
        /// </summary>
        public Font Font
        {
            get { return _font == null ? null : _font.Font; }
            set {
                // A new Font is wrapped together with the current ForeColor through XLFont.Create;
                // null clears the font, after which ForeColor falls back to the system text color.
                if (value != null)
                    _font = XLFont.Create(value, this.ForeColor);
                else
                    _font = null;
            }
        }
        /// <summary>
        /// Gets or sets the foreground color used for drawing fonts.
        /// </summary>
        public Color ForeColor
        {
            get
            {
                if (_font != null)
                {
                    // A font color with all four channels zero counts as unset, so the getter
                    // falls back to the WindowText system color, or to opaque black if reading it
                    // throws.
                    if (_font.Color.A != 0 || _font.Color.B != 0 || _font.Color.G != 0 || _font.Color.R != 0)
                        return _font.Color;
                }
                try { return SystemColors.WindowText; }
                catch (UnauthorizedAccessException) { } // under restricted Windows CE account
                return Color.FromArgb(255, 0, 0, 0);
            }
            set
            {
                // A new font object is made only when the color actually changes: with no font,
                // one is created from the book's default font; otherwise a clone of the current
                // font carrying the new color replaces it.
                if (this.ForeColor != value)
                {
                    if (_font == null)
                        _font = XLFont.Create(_book.DefaultFont, value);
                    else
                        _font = _font.Clone(value);
                }
            }
        }
        /// <summary>
        /// Gets or sets the background color.
        /// </summary>
        public Color BackColor
        {
            get
            {
                return _backColor;
            }
            set
            {
                // Any alpha-0 color is stored as transparent white and turns the pattern off,
                // while any other color turns on a solid pattern; set BackPattern after BackColor
                // to keep a non-solid pattern.
                if (IsTransparent(value))
                {
                    _backColor = Color.FromArgb(0, 255, 255, 255);
                    this.BackPattern = XLPatternEnum.None;
                }
                else
                {
                    _backColor = value;
                    this.BackPattern = XLPatternEnum.Solid;
                }
            }
        }

        public XLPatternEnum BackPattern { get; set; }

        /// <summary>
        /// Gets or sets the pattern color.
        /// </summary>
        public Color PatternColor
        {
            get
            {
                return _patternColor;
            }
            set
            {
                // Alpha-0 values are stored as transparent white, so equality checks and
                // UniqueCode see one transparent value.
                _patternColor = IsTransparent(value) ? Color.FromArgb(0, 255, 255, 255) : value;
            }
        }

        /// <summary>
        /// Gets if the background color is BLACK, otherwise returns FALSE.
        /// </summary>
        public bool IsAutoBackColor
        {
            // True only for no pattern together with opaque black; the transparent white that
            // BackColor's setter stores for no fill gives false.
            get { return this.BackPattern == XLPatternEnum.None && IsBlack(this.BackColor); }
        }

        /// <summary>
        /// Gets or sets a number format. The number format defines if, and how, 
        /// a number should be converted to a formatted text string when it is 
        /// displayed in the UI.
        /// </summary>
        /// <remarks>
        /// <b>Format</b> is a string that begins with a '#', '0', '?'.<br/>
        /// See how to <see href="http://office.microsoft.com/en-us/excel-help/create-a-custom-number-format-HP010342495.aspx">create a custom number format</see>
        /// </remarks>
        public string Format
        {
            get
            {
                if (_format == null)
                    return string.Empty;
                return _format;
            }
            set
            {
                _format = value;
                // The IsDateFormat bit is recomputed on every assignment with the same
                // unquoted-character test the constructors use.
                IsDateFormat = IndexOfAnyUnquoted(this.Format, _numberChars) < 0 && IndexOfAnyUnquoted(this.Format, _dateTimeChars) > -1; // xls format
            }
        }

        // alignment and text
        /// <summary>
        /// Gets or sets the horizontal alignment of text in a cell.
        /// </summary>
        public XLAlignHorzEnum AlignHorz { get; set; }

        /// <summary>
        /// Gets or sets the vertical alignment of text in a cell.
        /// </summary>
        public XLAlignVertEnum AlignVert { get; set; }

        /// <summary>
        /// Gets or sets whether the text in a cell is shrunk to fit the column width.
        /// </summary>
        public bool ShrinkToFit { get; set; }

        internal bool MergedCells { get; set; }

        /// <summary>
        /// Gets or sets whether the text in a cell wraps.
        /// </summary>
        public bool WordWrap { get; set; }

        /// <summary>
        /// Gets or sets the number of space characters in the cell to left width.<br/>
        /// <br/>
        /// This value is ignored unless <see cref="AlignHorz"/> property is set to <b>XLAlignHorzEnum.<see cref="XLAlignHorzEnum.Left"/></b>, 
        /// <b>XLAlignHorzEnum.<see cref="XLAlignHorzEnum.Right"/></b> or
        /// <b>XLAlignHorzEnum.<see cref="XLAlignHorzEnum.Undefined"/></b>.
        /// </summary>
        /// <remarks>According to Excel help documentation, max indent level for BIFF5, 8 formats is 15.</remarks>
        public int Indent
        {
            get
            {
                // Only Undefined, Left and Right alignments report an indent; any other alignment
                // reports 0 while the stored level is kept.
                switch (this.AlignHorz)
                {
                    case XLAlignHorzEnum.Undefined:
                    case XLAlignHorzEnum.Left:
                    case XLAlignHorzEnum.Right:
                        break;
                    default:
                        return 0;
                }
                // In the compatibility mode checked here the reported indent is capped at 15, the
                // largest value the 4-bit field Save writes can hold, so a stored 20 reads as 15.
                if (_book.CompatibilityMode == CompatibilityMode.Excel2003)
                    return Math.Min(15, _indentLevel & 0x7F);
                return _indentLevel & 0x7F;
            }
            set
            {
                // Values outside 0 to 255 become 0, and the store below clips anything over 127 to
                // 127.
                if (value < 0 || value > 0xFF)
                    value = 0;
                // A positive indent with Undefined alignment switches horizontal alignment to Left
                // so that the getter reports the indent.
                if (value > 0 && this.AlignHorz == XLAlignHorzEnum.Undefined)
                    this.AlignHorz = XLAlignHorzEnum.Left;
                _indentLevel = this.IsDateFormat ? (byte)128 : (byte)(Math.Min(value, 127) & 0x7F);
            }
        }

        /// <summary>
        /// Gets or sets the text direction in a cell.
        /// </summary>
        public XLReadingDirection Direction { get; set; }

        /// <summary>
        /// Gets or sets the number of degrees (0-90 and 255 for vertical text) 
        /// the text in cell is rotated downward.<br/>
        /// <br/>
        /// This value is cleared when the <b>NewCell.</b><see cref="XLCellBase.AlignHorz"/>
        /// property is set to <b>XLAlignHorzEnum.<see cref="XLAlignHorzEnum.Fill"/></b> 
        /// or <b>XLAlignHorzEnum.<see cref="XLAlignHorzEnum.Selection"/></b>.
        /// </summary>
        public int Rotation
        {
            get
            {
                // Fill and Selection alignment report 0 without clearing the stored angle.
                if (this.AlignHorz == XLAlignHorzEnum.Fill || this.AlignHorz == XLAlignHorzEnum.Selection)
                    return 0;
                else
                    return _rot;
            }
            set
            {
                // Accepts 0 to 180 and 255; anything else, such as 200 or -5, is stored as 0.
                // Setting a rotation also marks the Align attribute, subject to SetAttribute's
                // Internal check.
                if (value < 0 || value > 180 && value != 255)
                    value = 0;
                _rot = (byte)value;
                this.SetAttribute(AttributeFlags.Align, true);
            }
        }

        // protection
        /// <summary>
        /// Gets or sets whether the form(format) is hidden or visible.
        /// </summary>
        public bool Locked
        {
            get
            {
                return (_flocked & 1) != 0;
            }
            set
            {
                // Only bit 0 of _flocked changes; the parent index and the other flags are kept.
                int flags = _flocked & ~1;
                if (value)
                {
                    flags |= 1;
                }
                _flocked = (ushort)flags;
            }
        }
        /// <summary>
        /// Gets or sets whether text is prefixed with an apostrophe 
        /// (denoting to Excel that text should not be evaluated).
        /// </summary>
        /// <remarks>
        /// <b>NOTE.</b>
        /// For INTERNAL USE: if <see cref="XLStyle"/>.<b><see cref="XLStyle.Locked"/></b> property value is true
        /// QuotePrefix can be changed from true to false only.
        /// </remarks>
        public bool QuotePrefix
        {
            get
            {
                // Reads as false whenever Locked is off, even if bit 3 is set.
                return this.Locked && (_flocked & 8) != 0;
            }
            set
            {
                if (value != this.QuotePrefix)
                {
                    // Turning the prefix on also turns Locked on so that the getter can report it;
                    // turning it off leaves Locked as it is.
                    if (value)
                    {
                        this.Locked = true;
                    }
                    int flags = _flocked & ~8;
                    if (value)
                    {
                        flags |= 8;
                    }
                    _flocked = (ushort)flags;
                }
            }
        }

        // borders
        /// <summary>
        /// Sets the same border style for all border edges.
        /// </summary>
        public void SetBorderStyle(XLLineStyleEnum style)
        {
            this.BorderLeft = style;
            this.BorderTop = style;
            this.BorderRight = style;
            this.BorderBottom = style;
        }

        /// <summary>
        /// Sets the same border color for all border edges.
        /// </summary>
        public void SetBorderColor(Color color)
        {
            this.BorderColorLeft = color;
            this.BorderColorTop = color;
            this.BorderColorRight = color;
            this.BorderColorBottom = color;
        }

        private void SetBorderAttribute()
        {
            // The Border attribute is defined when any of the four sides has a line style; the
            // diagonal is not considered.
            bool empty = this.BorderLeft == XLLineStyleEnum.None && this.BorderRight == XLLineStyleEnum.None &&
                this.BorderTop == XLLineStyleEnum.None && this.BorderBottom == XLLineStyleEnum.None;
            this.SetAttribute(AttributeFlags.Border, !empty);
        }

        /// <summary>
        /// Gets or sets the style of the <b>Left</b> border on a cell.
        /// </summary>
        public XLLineStyleEnum BorderLeft { get; set; }

        /// <summary>
        /// Gets or sets the style of the <b>Right</b> border on a cell.
        /// </summary>
        public XLLineStyleEnum BorderRight { get; set; }

        /// <summary>
        /// Gets or sets the style of the <b>Top</b> border on a cell.
        /// </summary>
        public XLLineStyleEnum BorderTop { get; set; }

        /// <summary>
        /// Gets or sets the style of the <b>Bottom</b> border on a cell.
        /// </summary>
        public XLLineStyleEnum BorderBottom { get; set; }

        /// <summary>
        /// Gets or sets the color of the <b>Left</b> border on a cell.
        /// </summary>
        public Color BorderColorLeft { get; set; }

        /// <summary>
        /// Gets or sets the color of the <b>Right</b> border on a cell.
        /// </summary>
        public Color BorderColorRight { get; set; }

        /// <summary>
        /// Gets or sets the color of the <b>Top</b> border on a cell.
        /// </summary>
        public Color BorderColorTop { get; set; }

        /// <summary>
        /// Gets or sets the color of the <b>Bottom</b> border on a cell.
        /// </summary>
        public Color BorderColorBottom { get; set; }

        /// <summary>
        /// Gets or sets on witch diagonal line the diagonal border should be drawn.
        /// </summary>
        public XLDiagonalFlags Diagonal { get; set; }

        /// <summary>
        /// Gets or sets the style of the diagonal border on a cell.
        /// </summary>
        public XLLineStyleEnum DiagonalStyle { get; set; }

        /// <summary>
        /// Gets or sets the color of the diagonal border on a cell.
        /// </summary>
        public Color DiagonalColor { get; set; }

        #endregion

        #region ** static helpers

        /// <summary>
        /// Converts .NET format string to Excel compatible format string.
        /// If there is no any formating name, string can be in .NET format.
        /// </summary>
        /// <param name="fmt">.NET format string.</param>
        /// <returns>Excel number format string.</returns>
        public static string FormatDotNetToXL(string fmt, Type dataType)
        {
            return FormatDotNetToXL(fmt, dataType, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Converts .NET format string to Excel compatible format string.
        /// If there is no any formating name, string can be in .NET format.
        /// </summary>
        /// <param name="fmt">.NET format string.</param>
        /// <param name="culture"></param>
        /// <returns>Excel number format string.</returns>
        public static string FormatDotNetToXL(string fmt, Type dataType, CultureInfo culture)
        {
            // A DateTime format that has no "$-" locale block yet gets "[$-411]" prepended when
            // the cached LCID is 0x0411; the "$-" check stops the prefix from being added twice
            // when the internal conversion has already added it.
            fmt = FormatDotNetToXLInternal(fmt, dataType, culture);
            if (dataType == typeof(DateTime) && fmt.IndexOf("$-") < 0)
            {
                if (_lcid < 0)
                {
                    try { _lcid = CultureInfo.CurrentCulture.LCID; }
                    catch { _lcid = 0; }
                }
                if (_lcid == 0x0411) // CultureInfo.Japanese
                    fmt = "[$-411]" + fmt;
            }
            return fmt;
        }

        /// <summary>
        /// Converts .NET format string to Excel compatible format string.
        /// If there is no any formating name, string can be in .NET format.
        /// </summary>
        /// <param name="fmt">.NET format string.</param>
        /// <returns>Excel number format string.</returns>
        public static string FormatDotNetToXL(string fmt)
        {
            return FormatDotNetToXLInternal(fmt, null, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Converts .NET format string to Excel compatible format string.
        /// If there is no any formating name, string can be in .NET format.
        /// </summary>
        /// <param name="fmt">.NET format string.</param>
        /// <param name="culture"></param>
        /// <returns>Excel number format string.</returns>
        public static string FormatDotNetToXL(string fmt, CultureInfo culture)
        {
            return FormatDotNetToXLInternal(fmt, null, culture);
        }

        /// <summary>
        /// Converts Excel format string to .NET format string.
        /// If there is no any formating name, string can be in XL format.
        /// </summary>
        /// <param name="fmt">XL format string.</param>
        /// <returns>.NET number format string.</returns>
        public static string FormatXLToDotNet(string fmt)
        {
            return FormatXLToDotNetInternal(fmt, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Converts Excel format string to .NET format string.
        /// If there is no any formating name, string can be in XL format.
        /// </summary>
        /// <param name="fmt">XL format string.</param>
        /// <returns>.NET number format string.</returns>
        public static string FormatXLToDotNet(string fmt, CultureInfo culture)
        {
            return FormatXLToDotNetInternal(fmt, culture);
        }

        /// <summary>
        /// Formats value of <see cref="DateTime"/> type in XLS Japanese date format (with Japan Era calendar).
        /// </summary>
        /// <param name="fmt"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string FormatJapaneseDateTime(string fmt, DateTime value)
        {
            // From EraInfo.MinJpDate on, era tokens are replaced longest first (ggg before gg
            // before g, ee before e) so that a shorter token does not consume part of a longer
            // one.
            if (value >= C1.ZenraFen.EraInfo.MinJpDate)
            {
                int era = C1.ZenraFen.EraInfo.Calendar.GetEra(value);
                fmt = ReplaceUnquoted(fmt, "ggg", C1.ZenraFen.EraInfo.GlobalInfo[era - 1].EraName);
                fmt = ReplaceUnquoted(fmt, "gg", C1.ZenraFen.EraInfo.GlobalInfo[era - 1].AbbreviatedEraName);
                fmt = ReplaceUnquoted(fmt, "g", C1.ZenraFen.EraInfo.GlobalInfo[era - 1].SymbolEraName);
                fmt = ReplaceUnquoted(fmt, "ee", C1.ZenraFen.EraInfo.Calendar.GetYear(value).ToString("00"));
                fmt = ReplaceUnquoted(fmt, "e", C1.ZenraFen.EraInfo.Calendar.GetYear(value).ToString());
                return value.ToString(fmt);
            }
            // Earlier dates get no era, so "ee" and "e" fall back to a four-digit year; these
            // replacements do not skip quoted text.
            fmt = fmt.Replace("ee", "yyyy");
            fmt = fmt.Replace("e", "yyyy");
            return value.ToString(fmt);
        }

        private static string AddEscapes(string fmt, CultureInfo culture)
        {
            const char chEscape = '\\';
            bool flag1 = false;
            string decSeparator = culture.NumberFormat.NumberDecimalSeparator;
            StringBuilder sb = new StringBuilder();
            // Puts a backslash before each whitespace or punctuation character unless the previous
            // character was a digit; after a digit, '.' and a one-character culture decimal
            // separator stay unescaped while other punctuation is still escaped. With a '.'
            // separator, "ab.c 1.5" becomes "ab\.c\ 1.5".
            for (int i = 0; i < fmt.Length; i++)
            {
                char ch = fmt[i];
                if (char.IsWhiteSpace(ch) || char.IsPunctuation(ch))
                {
                    if (!flag1)
                        sb.Append(chEscape);
                    else if (ch != '.')
                    {
                        if (!(decSeparator.Length == 1 && decSeparator[0] == ch))
                            sb.Append(chEscape);
                    }
                }
                flag1 = char.IsDigit(ch);
                sb.Append(ch);
            }
            return sb.ToString();
        }

        private static bool IsContains(char ch, char[] chs)
        {
            foreach (char c in chs)
            {
                if (ch == c)
                    return true;
            }
            return false;
        }
        private static bool IsUSDateChars(string fmt)
        {
            // Accepts a date part and at most one space-separated time part, built from digits and
            // the listed characters: "M/d/yyyy h:mm" passes, while "dd-MM-yyyy" fails on '-' and a
            // string with two spaces fails at once.
            string[] fmts = fmt.Split(' ');
            if (fmts.Length > 2)
                return false;
            char[] dateChars = { 'M', 'd', 'y', '/' };
            for (int i = 0; i < fmts[0].Length; i++)
            {
                if (!char.IsDigit(fmt, i) && !IsContains(fmt[i], dateChars))
                    return false;
            }
            if (fmts.Length == 2)
            {
                fmt = fmts[1];
                char[] timeChars = { 'h', 'm', 's', ':' };
                for (int i = 0; i < fmt.Length; i++)
                {
                    if (!char.IsDigit(fmt, i) && !IsContains(fmt[i], timeChars))
                        return false;
                }
            }
            return true;
        }
        private static bool IsNumeric(string fmt, CultureInfo culture)
        {
            // A non-empty string that double.TryParse accepts with NumberStyles.Float in the given
            // culture, such as "1.5e3" in the invariant culture.
            return fmt.Length > 0 && double.TryParse(fmt, NumberStyles.Float, culture, out double result) && result != double.NaN;
        }

        private static bool IsUSNumeric(string fmt)
        {
            // One or two ';'-separated sections, each a plain invariant-culture number after a
            // leading '(' and trailing ')' are stripped: "1.5;(2)" passes, while "1;2;3" and "1;"
            // fail.
            string[] fmts = fmt.Split(';');
            if (fmts.Length > 2)
                return false;
            foreach (string str in fmts)
            {
                string text = str.Trim();
                if (text.Length == 0)
                    return false;
                if (text[0] == '(')
                    text = text.Substring(1).Trim(')');
                if (!IsNumeric(text, CultureInfo.InvariantCulture))
                    return false;
            }
            return true;
        }

        private static bool UseEscapes(string fmt, CultureInfo culture)
        {
            // Escaping is skipped for strings that read as a plain number, a US-style number pair
            // or a US-style date/time pattern; everything else goes through AddEscapes.
            if (IsNumeric(fmt, culture))
                return false;
            if (IsUSNumeric(fmt))
                return false;
            if (IsUSDateChars(fmt))
                return false;
            return true;
        }

        private static string FormatDotNetToXLInternal(string fmt, Type dataType, CultureInfo culture)
        {
            // A null or empty format gives "d" for DateTime data and an empty string for anything
            // else.
            if (fmt == null || fmt.Length == 0)
            {
                if (dataType == typeof(DateTime))
                    return "d";
                return string.Empty;
            }
            // isGeneral is true when the type gives no numeric hint (null, object or DateTime), so
            // d, f and g are then read as date patterns; for other types they are numeric formats.
            bool isGeneral = dataType == null || dataType == typeof(object) || dataType == typeof(DateTime);
            NumberFormatInfo numInfo = culture.NumberFormat;
            DateTimeFormatInfo dateInfo = culture.DateTimeFormat;

            // The default precision comes from the culture: currency digits for C formats, number
            // digits otherwise; with 2 digits strDigits is ".00".
            int decimalDigits = numInfo.NumberDecimalDigits;
            if (fmt.StartsWith("c") || fmt.StartsWith("C"))
                decimalDigits = numInfo.CurrencyDecimalDigits;
            string strDigits = string.Empty;
            if (decimalDigits > 0)
                strDigits = "." + new String('0', decimalDigits);
            // An explicit precision overrides the default: the letter is kept and isGeneral is
            // cleared, so "N3" gives "#,##0.000" and "d5" with any type gives "00000".
            if (_rxCharDigits.Match(fmt).Success)
            {
                strDigits = string.Empty;
                if (int.TryParse(fmt.Substring(1), out decimalDigits))
                {
                    fmt = fmt.Substring(0, 1);
                    isGeneral = false;
                    strDigits = decimalDigits > 0 ? "." + new String('0', decimalDigits) : string.Empty;
                }
            }

            // These letters convert regardless of data type: with 2 digits "P" gives "0.00%" and
            // "E" gives "0.00E+00", "E0" gives "000000E+000", and "x" gives an empty format.
            switch (fmt)
            {
                case "c":
                case "C":
                    return XLStyle.GetCurrencyFormat(numInfo, strDigits);
                case "n":
                case "N":
                    return string.Format("#,##0{0}", decimalDigits > 0 ? strDigits : string.Empty);
                case "p":
                case "P":
                    return string.Format("0{0}%", strDigits);
                case "e":
                case "E":
                    return (strDigits.Length > 0) ? string.Format("0{0}E+00",strDigits) : "000000E+000";
                case "x":
                case "X":
                    return string.Empty;
            }
            // For typed numeric data "d" pads with zeros to the precision (at least one digit), so
            // a plain "d" with 2 culture digits gives "00"; "f" fixes the decimals and "g" gives
            // an empty format.
            if (!isGeneral)
            {
                switch (fmt)
                {
                    case "d":
                    case "D":
                        return new string('0', Math.Max(1, decimalDigits));
                    case "f":
                    case "F":
                        return string.Format("0{0}", strDigits);
                    case "g":
                    case "G":
                        return string.Empty;
                }
            }

            // General formats expand the standard date and time letters to the culture's patterns;
            // any other text is escaped when UseEscapes says so.
            if (isGeneral)
            {
                switch (fmt)
                {
                    case "D":
                        fmt = dateInfo.LongDatePattern;
                        break;
                    case "d":
                        fmt = dateInfo.ShortDatePattern;
                        break;
                    case "t":
                        fmt = dateInfo.ShortTimePattern;
                        break;
                    case "T":
                        fmt = dateInfo.LongTimePattern;
                        break;
                    case "f":
                        fmt = string.Format("{0} {1}", dateInfo.LongDatePattern, dateInfo.ShortTimePattern);
                        break;
                    case "F":
                        fmt = string.Format("{0} {1}", dateInfo.LongDatePattern, dateInfo.LongTimePattern);
                        break;
                    case "g":
                        fmt = string.Format("{0} {1}", dateInfo.ShortDatePattern, dateInfo.ShortTimePattern);
                        break;
                    case "G":
                        fmt = string.Format("{0} {1}", dateInfo.ShortDatePattern, dateInfo.LongTimePattern);
                        break;
                    case "m":
                    case "M":
                        fmt = dateInfo.MonthDayPattern;
                        break;
                    case "r":
                    case "R":
                        fmt = dateInfo.RFC1123Pattern;
                        break;
                    case "s":
                        fmt = dateInfo.SortableDateTimePattern;
                        break;
                    case "u":
                        fmt = dateInfo.UniversalSortableDateTimePattern;
                        break;
                    case "U":
                        fmt = dateInfo.FullDateTimePattern;
                        break;
                    case "y":
                    case "Y":
                        fmt = dateInfo.YearMonthPattern;
                        break;
                    default:
                        if (XLStyle.UseEscapes(fmt, culture))
                            fmt = XLStyle.AddEscapes(fmt, culture);
                        break;
                }

                // The lower-cased copy decides which rewrites apply: with s, a or ':' outside
                // quotes, fractional seconds ".ff" and ".f" become ".00" and ".0", and if a 't' is
                // present every unquoted 'h' becomes 'H'.
                string ls = fmt.ToLower();
                if (IndexOfAnyUnquoted(ls, _timeChars) > -1)
                {
                    fmt = ReplaceUnquoted(fmt, ".ff", ".00");
                    fmt = ReplaceUnquoted(fmt, ".f", ".0");
                    if (fmt.IndexOf('t') > -1)
                        fmt = ReplaceUnquoted(fmt, "h", "H");
                }

                // With d, y or '/' present, M becomes m and d and y become D and Y outside quotes,
                // so "M/d/yyyy" becomes "m/D/YYYY".
                if (IndexOfAnyUnquoted(ls, _dateChars) > -1)
                {
                    fmt = ReplaceUnquoted(fmt, "M", "m");
                    fmt = ReplaceUnquoted(fmt, "d", "D");
                    fmt = ReplaceUnquoted(fmt, "y", "Y");
                }

                // "tt" is replaced before "t" so that it becomes "AM/PM" instead of "A/PA/P".
                fmt = ReplaceUnquoted(fmt, "tt", "AM/PM");
                fmt = ReplaceUnquoted(fmt, "t", "A/P");

                if (culture.LCID == 0x0411) // CultureInfo.Japanese
                    fmt = "[$-411]" + fmt;
            }
            fmt = fmt.Replace("'", "\""); // .NET uses apostrophes for literals, but Excel uses double-quotes
            return fmt;
        }

        private static string GetCurrencyFormat(NumberFormatInfo nfi, string strDigits)
        {
            string fmt = string.Empty;
            // Grouping is used when the culture's first currency group size is positive, giving
            // "#,##0", otherwise "0"; strDigits is then appended, as in "#,##0.00".
            string num = nfi.CurrencyGroupSizes.Length > 0 && nfi.CurrencyGroupSizes[0] > 0 ? "#,##0" : "0";
            num += strDigits;
            // Builds the positive section, ending in ';', from CurrencyPositivePattern, then
            // appends the negative section from CurrencyNegativePattern, with '$' as a placeholder
            // for the symbol; negative pattern 0 and any value above 15 use the default "($n)"
            // form.
            switch (nfi.CurrencyPositivePattern)
            {
                case 0: // $n
                    fmt = "$" + num + ";";
                    break;
                case 1: // n$
                    fmt = num + "$;";
                    break;
                case 2: // $ n
                    fmt = "$ " + num + ";";
                    break;
                case 3: // n $
                    fmt = num + " $;";
                    break;
            }
            switch (nfi.CurrencyNegativePattern)
            {
                case 1: // -$n
                    fmt += "-$" + num;
                    break;
                case 2: // $-n
                    fmt += "$-" + num;
                    break;
                case 3: // $n-
                    fmt += "$" + num + "-";
                    break;
                case 4: // (n$)
                    fmt += "(" + num + "$)";
                    break;
                case 5: // -n$
                    fmt += "-" + num + "$";
                    break;
                case 6: // n-$
                    fmt += num + "-$";
                    break;
                case 7: // n$-
                    fmt += num + "$-";
                    break;
                case 8: // -n $
                    fmt += "-" + num + " $";
                    break;
                case 9: // -$ n
                    fmt += "-$ " + num;
                    break;
                case 10: // n $-
                    fmt += num + " $-";
                    break;
                case 11: // $ n-
                    fmt += "$ " + num + "-";
                    break;
                case 12: // $ -n
                    fmt += "$ -" + num;
                    break;
                case 13: // n- $
                    fmt += num + "- $";
                    break;
                case 14: // ($ n)
                    fmt += "($ " + num + ")";
                    break;
                case 15: // (n $)
                    fmt += "(" + num + " $)";
                    break;
                default: // ($n)
                    fmt += "($" + num + ")";
                    break;
            }
            // A symbol other than "$" replaces every placeholder as a quoted literal: symbol "kr"
            // with positive pattern 3, negative pattern 8, two digits and grouping gives #,##0.00
            // "kr";-#,##0.00 "kr".
            if (nfi.CurrencySymbol != "$")
                fmt = fmt.Replace("$", "\"" + nfi.CurrencySymbol + "\"");
            return fmt;
        }

        private static string FormatXLToDotNetInternal(string fmt, CultureInfo culture)
        {
            // Null, empty or "General" in any case gives an empty .NET format.
            if (string.IsNullOrEmpty(fmt) || fmt.ToUpper().Equals("GENERAL"))
                return string.Empty;

            // Currency blocks become quoted literals before the other brackets are removed, so
            // "[$kr-1] #,##0" becomes "'kr' #,##0".
            fmt = _rxCurrency.Replace(fmt, "'$1'");

            // The remaining bracket blocks, a trailing fraction and the unquoted '*', '\', '_'
            // pairs and '@' are stripped; "_(", "_)" and "_-" are removed before the bare "_" so
            // the paired character goes with it.
            fmt = _rxBrackets.Replace(fmt, string.Empty);
            fmt = _rxFraction.Replace(fmt, ".####");
            fmt = ReplaceUnquoted(fmt, "*", string.Empty);
            fmt = ReplaceUnquoted(fmt, "\\", string.Empty);
            fmt = ReplaceUnquoted(fmt, "_(", string.Empty);
            fmt = ReplaceUnquoted(fmt, "_)", string.Empty);
            fmt = ReplaceUnquoted(fmt, "_-", string.Empty);
            fmt = ReplaceUnquoted(fmt, "_", string.Empty);
            fmt = ReplaceUnquoted(fmt, "@", string.Empty);

            // fmtlw is taken once, before the rewrites, so the time and date checks below both
            // test the stripped source format rather than partly converted text.
            string fmtlw = fmt.ToLower();
            // Time formats get 'h' raised to 'H', 'S' lowered to 's' and ".00"/".0" turned into
            // ".ff"/".f"; "hh:mm:ss" becomes "HH:mm:ss". With a date part present only M after a
            // colon is treated as minutes; without one every M is.
            if (IndexOfAnyUnquoted(fmtlw, _timeChars) > -1)
            {
                fmt = ReplaceUnquoted(fmt, "h", "H");
                fmt = ReplaceUnquoted(fmt, "S", "s");
                fmt = ReplaceUnquoted(fmt, ".00", ".ff");
                fmt = ReplaceUnquoted(fmt, ".0", ".f");
                if (IndexOfAnyUnquoted(fmtlw, _dateChars) > -1)
                {
                    fmt = ReplaceUnquoted(fmt, ":MM", ":mm");
                    fmt = ReplaceUnquoted(fmt, ":M", ":m");
                }
                else
                {
                    fmt = ReplaceUnquoted(fmt, "M", "m");
                }
                // am/pm and a/p are matched in any case and become "tt" and "t"; once a designator
                // is present, hours go back to lower-case 'h'.
                fmt = ReplaceUnquoted(fmt, "am/pm", "tt", true);
                fmt = ReplaceUnquoted(fmt, "a/p", "t", true);
                if (fmt.IndexOf('t') > -1)
                    fmt = ReplaceUnquoted(fmt, "H", "h");
                // Only the first ';'-separated section is kept for time formats.
                int i = fmt.IndexOf(';');
                if (i > -1)
                    fmt = fmt.Substring(0, i);
            }

            if (IndexOfAnyUnquoted(fmtlw, _dateChars) > -1)
            {
                // Date formats raise m to M for months and lower D and Y; "yyyy-mm-dd" becomes
                // "yyyy-MM-dd".
                fmt = ReplaceUnquoted(fmt, "m", "M");
                fmt = ReplaceUnquoted(fmt, "D", "d");
                fmt = ReplaceUnquoted(fmt, "Y", "y");
                // When time is also present, minutes turned into M above are lowered again after
                // the colon, so "m/d/yyyy h:mm" ends as "M/d/yyyy H:mm".
                if (IndexOfAnyUnquoted(fmtlw, _timeChars) > -1)
                {
                    fmt = ReplaceUnquoted(fmt, ":MM", ":mm");
                    fmt = ReplaceUnquoted(fmt, ":M", ":m");
                }
                //needed for y/m/d format
                int iClone = fmt.IndexOf(';');
                if (iClone > -1)
                    fmt = fmt.Substring(0, iClone);
            }
            fmt = fmt.Replace("\"", "'"); // .NET uses apostrophes for literals, but Excel uses double-quotes
            return fmt;
        }

        internal static string ReplaceUnquoted(string s, string find, string replace)
        {
            return ReplaceUnquoted(s, find, replace, false);
        }

        internal static string ReplaceUnquoted(string s, string find, string replace, bool ignoreCase)
        {
            // Returns at once when a case-sensitive search finds nothing; case-insensitive calls
            // always scan.
            if (!ignoreCase && s.IndexOf(find) < 0)
                return s;
            bool isDoubleQuoted = false;
            bool isSingleQuoted = false;
            bool isEscaped = false; // two apostrophes' escape char is NOT processed
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char ch = s[i];
                // Matches are replaced only outside single and double quotes and not right after a
                // backslash; a matched token is replaced and skipped whole without updating the
                // quote state. Replacing "h" with "H" in h"h"\h gives H"h"\h. Unlike
                // IndexOfAnyUnquoted, brackets are not tracked here.
                bool isUsing = !isDoubleQuoted && !isSingleQuoted && !isEscaped;
                int count = find.Length;
                if (isUsing &&
                    string.Compare(s, i, find, 0, count, ignoreCase) == 0)
                {
                    i += count - 1;
                    sb.Append(replace);
                }
                else
                {
                    sb.Append(ch);
                    // A backslash escapes only the next character, and a second backslash right
                    // after it cancels the escape, so in \\h the h is unescaped.
                    isEscaped = !isEscaped && ch == '\\';  //two apostrophes' escape char is NOT processed
                    if (ch == '\'' && !isDoubleQuoted)
                        isSingleQuoted = !isSingleQuoted;
                    if (ch == '"' && !isSingleQuoted)
                        isDoubleQuoted = !isDoubleQuoted;
                }
            }
            return sb.ToString();
        }

        internal static int IndexOfAnyUnquoted(string s, params char[] chars)
        {
            bool isDoubleQuoted = false;
            bool isSingleQuoted = false;
            bool isEscaped = false; // two apostrophes' escape char is NOT processed
            // Besides quotes and backslash escapes, text between '[' and ']' outside quotes is
            // skipped, so a block such as [Red] does not count as containing 'd'.
            bool hasBrackets = false;
            for (int i = 0; i < s.Length; i++)
            {
                char ch = s[i];
                if (!isDoubleQuoted && !isSingleQuoted && !isEscaped && !hasBrackets)
                {
                    foreach (char c in chars)
                    {
                        if (ch == c)
                            return i;
                    }
                }
                isEscaped = !isEscaped && ch == '\\'; // two apostrophes' escape char is NOT processed
                if (ch == '\'' && !isDoubleQuoted)
                    isSingleQuoted = !isSingleQuoted; // ' - apostrophe
                if (ch == '"' && !isSingleQuoted)
                    isDoubleQuoted = !isDoubleQuoted; // " - double quotes
                if (ch == '[' && !isDoubleQuoted && !isSingleQuoted)
                    hasBrackets = true;
                if (ch == ']' && !isDoubleQuoted && !isSingleQuoted)
                    hasBrackets = false;
            }
            return -1;
        }

        internal static bool IsEqual(Color clr, byte r, byte g, byte b)
        {
            // This RGB overload treats alpha 254 as well as 255 as opaque.
            return clr.A >= 254 && clr.R == r && clr.G == g && clr.B == b;
        }

        internal static bool IsEqual(Color clr, byte a, byte r, byte g, byte b)
        {
            return clr.A == a && clr.R == r && clr.G == g && clr.B == b;
        }

        internal static bool IsEqual(Color clr1, Color clr2)
        {
            return clr1.A == clr2.A && clr1.R == clr2.R && clr1.G == clr2.G && clr1.B == clr2.B;
        }

        internal static bool IsEmpty(Color clr)
        {
            // True for default(Color) as well as for FromArgb(0,0,0,0).
            return clr.A == 0 && clr.R == 0 && clr.G == 0 && clr.B == 0;
        }

        internal static bool IsBlack(Color clr)
        {
            return clr.A == 255 && clr.R == 0 && clr.G == 0 && clr.B == 0;
        }

        internal static bool IsAuto(Color clr)
        {
            return clr.A == 255 && clr.R == 255 && clr.G == 255 && clr.B == 255;
        }

        internal static bool IsTransparent(Color clr)
        {
            // Only alpha decides, so both the transparent white this class stores for no color and
            // default(Color) count as transparent.
            return clr.A == 0;
        }

        #endregion

        #region ** ANOTHERS

        /// <summary>
        /// Combine specified style with this one.
        /// </summary>
        /// <param name="style"></param>
        internal XLStyle Merge(XLStyle style)
        {
            return this.Merge(style, true);
        }

        /// <summary>
        /// Combine specified style with this one.
        /// </summary>
        /// <param name="style"></param>
        internal XLStyle Merge(XLStyle style, bool full)
        {
            // A null argument returns this style; otherwise the result is a clone of the argument
            // in which this style fills only values the argument leaves empty (no font,
            // transparent color, empty format, Undefined, None, false or 0).
            if (style == null)
                return this;
            var oldStyle = style.Clone();
            if (oldStyle.Font == null && this.Font != null)
                oldStyle.Font = this.Font;

            if (full && IsTransparent(oldStyle.ForeColor) && oldStyle.ForeColor != this.ForeColor)
                oldStyle.ForeColor = this.ForeColor;
            // Assigning an opaque BackColor through its setter also sets the clone's BackPattern
            // to Solid, before BackPattern itself is considered further down.
            if (full && IsTransparent(oldStyle.BackColor) && oldStyle.BackColor != this.BackColor)
                oldStyle.BackColor = this.BackColor;

            if (full && oldStyle.Format == string.Empty && oldStyle.Format != this.Format)
                oldStyle.Format = this.Format;

            if (full && oldStyle.AlignHorz == XLAlignHorzEnum.Undefined && oldStyle.AlignHorz != this.AlignHorz)
                oldStyle.AlignHorz = this.AlignHorz;

            if (full && oldStyle.AlignVert == XLAlignVertEnum.Undefined && oldStyle.AlignVert != this.AlignVert)
                oldStyle.AlignVert = this.AlignVert;

            // The boolean flags merge as OR, so a flag set in either style ends up set in the
            // result.
            if (full && !oldStyle.ShrinkToFit && oldStyle.ShrinkToFit != this.ShrinkToFit)
                oldStyle.ShrinkToFit = true;

            if (full && oldStyle.Direction == XLReadingDirection.Context && oldStyle.Direction != this.Direction)
                oldStyle.Direction = this.Direction;

            if (full && !oldStyle.WordWrap && oldStyle.WordWrap != this.WordWrap)
                oldStyle.WordWrap = true;

            if (full && oldStyle.Rotation == 0 && oldStyle.Rotation != this.Rotation)
                oldStyle.Rotation = this.Rotation;

            if (full && oldStyle.Indent == 0 && oldStyle.Indent != this.Indent)
                oldStyle.Indent = this.Indent;


            // The border sides and border colors, like the font, are merged even when full is
            // false; everything else comes from the argument as it is.
            if (oldStyle.BorderLeft == XLLineStyleEnum.None && oldStyle.BorderLeft != this.BorderLeft)
                oldStyle.BorderLeft = this.BorderLeft;

            if (oldStyle.BorderTop == XLLineStyleEnum.None && oldStyle.BorderTop != this.BorderTop)
                oldStyle.BorderTop = this.BorderTop;

            if (oldStyle.BorderRight == XLLineStyleEnum.None && oldStyle.BorderRight != this.BorderRight)
                oldStyle.BorderRight = this.BorderRight;

            if (oldStyle.BorderBottom == XLLineStyleEnum.None && oldStyle.BorderBottom != this.BorderBottom)
                oldStyle.BorderBottom = this.BorderBottom;

            if (IsTransparent(oldStyle.BorderColorLeft) && oldStyle.BorderColorLeft != this.BorderColorLeft)
                oldStyle.BorderColorLeft = this.BorderColorLeft;

            if (IsTransparent(oldStyle.BorderColorTop) && oldStyle.BorderColorTop != this.BorderColorTop)
                oldStyle.BorderColorTop = this.BorderColorTop;

            if (IsTransparent(oldStyle.BorderColorRight) && oldStyle.BorderColorRight != this.BorderColorRight)
                oldStyle.BorderColorRight = this.BorderColorRight;

            if (IsTransparent(oldStyle.BorderColorBottom) && oldStyle.BorderColorBottom != this.BorderColorBottom)
                oldStyle.BorderColorBottom = this.BorderColorBottom;

            if (full && oldStyle.Diagonal == XLDiagonalFlags.None && oldStyle.Diagonal != this.Diagonal)
                oldStyle.Diagonal = this.Diagonal;

            if (full && oldStyle.DiagonalStyle == XLLineStyleEnum.None && oldStyle.DiagonalStyle != this.DiagonalStyle)
                oldStyle.DiagonalStyle = this.DiagonalStyle;

            if (full && IsTransparent(oldStyle.DiagonalColor) && oldStyle.DiagonalColor != this.DiagonalColor)
                oldStyle.DiagonalColor = this.DiagonalColor;

            if (full && oldStyle.BackPattern == XLPatternEnum.None && oldStyle.BackPattern != this.BackPattern)
                oldStyle.BackPattern = this.BackPattern;

            if (full && IsTransparent(oldStyle.PatternColor) && oldStyle.PatternColor != this.PatternColor)
                oldStyle.PatternColor = this.PatternColor;

            if (full && !oldStyle.Locked && oldStyle.Locked != this.Locked)
                oldStyle.Locked = true;

            if (full && !oldStyle.QuotePrefix && oldStyle.QuotePrefix != this.QuotePrefix)
                oldStyle.QuotePrefix = true;

            return oldStyle;
        }

        /// <summary>
        /// Compare two <see cref="XLStyle"/> styles
        /// and returns <b>TRUE</b> if they are same, otherwise <b>FALSE</b>.
        /// </summary>
        /// <param name="style"><see cref="XLStyle"/> to compare.</param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Compares the fonts with XLFont.Equals and then the properties through their getters,
            // so Indent and Rotation compare as reported for the current alignment; MergedCells,
            // QuotePrefix and the _flocked bits other than Locked take no part.
            var s2 = obj as XLStyle;
            if (s2 == null)
                return false;
            // A font on only one side makes the styles unequal, while two null fonts pass this
            // step.
            if (s2._font == null && _font != null)
                return false;
            if (s2._font != null && _font == null)
                return false;
            if (s2._font != null && !s2._font.Equals(_font))
                return false;
            if (s2.ForeColor != ForeColor)
                return false;
            if (s2.BackColor != BackColor)
                return false;
            if (s2.AlignHorz != AlignHorz)
                return false;
            if (s2.AlignVert != AlignVert)
                return false;
            if (s2.Format != Format)
                return false;
            if (s2.ShrinkToFit != ShrinkToFit)
                return false;
            if (s2.Direction != Direction)
                return false;
            if (s2.WordWrap != WordWrap)
                return false;
            if (s2.Rotation != Rotation)
                return false;
            if (s2.Indent != Indent)
                return false;

            if (s2.BorderLeft != BorderLeft)
                return false;
            if (s2.BorderTop != BorderTop)
                return false;
            if (s2.BorderRight != BorderRight)
                return false;
            if (s2.BorderBottom != BorderBottom)
                return false;
            if (s2.BorderColorLeft != BorderColorLeft)
                return false;
            if (s2.BorderColorTop != BorderColorTop)
                return false;
            if (s2.BorderColorRight != BorderColorRight)
                return false;
            if (s2.BorderColorBottom != BorderColorBottom)
                return false;

            if (s2.Diagonal != Diagonal)
                return false;
            if (s2.DiagonalStyle != DiagonalStyle)
                return false;
            if (s2.DiagonalColor != DiagonalColor)
                return false;

            if (s2.BackPattern != BackPattern)
                return false;
            if (s2.PatternColor != PatternColor)
                return false;

            if (s2.Locked != Locked)
                return false;

            return true;
        }

        /// <summary>
        /// Serves as a hash function for a particular type. <see cref="GetHashCode"/> is suitable for use in hashing 
        /// algorithms and data structures like a hash table.
        /// </summary>
        /// <returns>A hash code for the current <see cref="XLStyle"/> object.</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        internal string UniqueCode
        {
            get
            {
                // The key starts with the font's UniqueCode, then the fore and back colors as
                // eight hex digits each, the format text, a packed flag number and tagged optional
                // parts.
                StringBuilder sb = new StringBuilder(_font != null ? _font.UniqueCode : string.Empty);
                sb.Append(GetHexColor(this.ForeColor));
                sb.Append(GetHexColor(this.BackColor));
                sb.Append(this.Format);
                // v packs the direction from bit 12, the rotation in bits 4 to 11 and the flags
                // QuotePrefix 8, ShrinkToFit 4, WordWrap 2 and Locked 1; rotation 90 with wrap and
                // locked gives 90 << 4 | 3 = 1443 before the direction is added.
                short v = (short)(((byte)this.Direction) << 12 | this.Rotation << 4);
                if (QuotePrefix) v |= 8;
                if (ShrinkToFit) v |= 4;
                if (WordWrap) v |= 2;
                if (Locked) v |= 1;
                sb.Append(v);
                // The indent is masked from _indentLevel directly, which leaves out the
                // IsDateFormat bit and bypasses the alignment-dependent Indent getter; an indent
                // of 3 appends "I3".
                int i = _indentLevel & 0x7F;
                if (i > 0) sb.Append('I').Append(i);
                // Undefined and the default General and Bottom alignments add nothing, so they
                // give the same key.
                if (this.AlignHorz != XLAlignHorzEnum.Undefined && this.AlignHorz != XLAlignHorzEnum.General) sb.Append('H').Append((int)this.AlignHorz);
                if (this.AlignVert != XLAlignVertEnum.Undefined && this.AlignVert != XLAlignVertEnum.Bottom) sb.Append('V').Append((int)this.AlignVert);
                // Each side with a line style adds a letter, its style number and a six-digit RGB
                // color; a side with no line adds nothing, so its color does not affect the key.
                if (this.BorderLeft != XLLineStyleEnum.None)
                {
                    sb.Append('L').Append((int)this.BorderLeft);
                    sb.Append(GetHexColorShort(this.BorderColorLeft));
                }
                if (this.BorderTop != XLLineStyleEnum.None)
                {
                    sb.Append('T').Append((int)this.BorderTop);
                    sb.Append(GetHexColorShort(this.BorderColorTop));
                }
                if (this.BorderRight != XLLineStyleEnum.None)
                {
                    sb.Append('R').Append((int)this.BorderRight);
                    sb.Append(GetHexColorShort(this.BorderColorRight));
                }
                if (this.BorderBottom != XLLineStyleEnum.None)
                {
                    sb.Append('B').Append((int)this.BorderBottom);
                    sb.Append(GetHexColorShort(this.BorderColorBottom));
                }
                if (this.Diagonal != XLDiagonalFlags.None)
                {
                    sb.Append('D').Append((int)this.DiagonalStyle);
                    sb.Append(GetHexColorShort(this.DiagonalColor));
                }
                // The pattern part, with the pattern number and pattern color, is added only when
                // a pattern is set.
                if (this.BackPattern != XLPatternEnum.None)
                {
                    sb.Append('P').Append((int)this.BackPattern);
                    sb.Append(GetHexColorShort(this.PatternColor));
                }
                return sb.ToString();
            }
        }

        #endregion
    }
}
