using System.Runtime.InteropServices;
using System;
using System.Security.Cryptography;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using C1.ElbeLio;

namespace C1.ElbeLio
{
    /// <summary>
    /// Win32API 
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurityAttribute()]
    internal class Win32
    {
        #region Definition
        /// <summary>
        /// GDI LOGFONT pitch, family and charset values. The family values occupy the high nibble,
        /// e.g. FF_SWISS is 0x20, and are combined by OR with a pitch in the low nibble.
        /// </summary>
        internal const int FIXED_PITCH = 1;

        internal const int FF_DONTCARE = (0 << 4);
        internal const int FF_ROMAN = (1 << 4);
        internal const int FF_SWISS = (2 << 4);
        internal const int FF_MODERN = (3 << 4);
        internal const int FF_SCRIPT = (4 << 4);
        internal const int FF_DECORATIVE = (5 << 4);

        internal const int ANSI_CHARSET = 0;
        internal const int DEFAULT_CHARSET = 1;
        internal const int SYMBOL_CHARSET = 2;
        internal const int MAC_CHARSET = 77;
        internal const int SHIFTJIS_CHARSET = 128;
        internal const int HANGEUL_CHARSET = 129;
        internal const int JOHAB_CHARSET = 130;
        internal const int GB2312_CHARSET = 134;
        internal const int CHINESEBIG5_CHARSET = 136;
        internal const int GREEK_CHARSET = 161;
        internal const int TURKISH_CHARSET = 162;
        internal const int HEBREW_CHARSET = 177;
        internal const int ARABIC_CHARSET = 178;
        internal const int BALTIC_CHARSET = 186;
        internal const int VIETNAMESE_CHARSET = 163;
        internal const int RUSSIAN_CHARSET = 204;
        internal const int THAI_CHARSET = 222;
        internal const int EASTEUROPE_CHARSET = 238;
        internal const int OEM_CHARSET = 255;

        /// <summary>
        /// Byte size passed as cbData and otmSize for GetOutlineTextMetrics.
        /// </summary>
        internal const int OTMSIZE = 212;
        #endregion

        /// <summary>
        /// RECT class provides the functions of extraction and conversion via RECT structure.
        /// </summary>
        internal struct RECT
        {
            internal RECT(int left, int top, int right, int bottom)
            {
                this.left = left;
                this.top = top;
                this.right = right;
                this.bottom = bottom;
            }

            /// <summary>
            /// Stores the right and bottom edges, which are exclusive, not the width and height.
            /// </summary>
            internal RECT(Rectangle r)
            {
                left = r.Left;
                top = r.Top;
                right = r.Left + r.Width;
                bottom = r.Top + r.Height;
            }

            internal static RECT FromXYWH(int x, int y, int width, int height)
            {
                return new RECT(x, y, x + width, y + height);
            }

            internal int Width => right - left;

            internal int Height => bottom - top;

            internal void Offset(int dx, int dy)
            {
                left += dx;
                right += dx;
                top += dy;
                bottom += dy;
            }

            internal int left;
            internal int top;
            internal int right;
            internal int bottom;
        }

        #region Structure
        /// <summary>
        /// LOGFONT structure contains information that defines a font. 
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class LOGFONT
        {
            /// <summary>
            /// The field order must match the native LOGFONT layout, because the class is
            /// marshalled sequentially to CreateFontIndirect.
            /// </summary>
            public int lfHeight = 0;
            public int lfWidth = 0;
            public int lfEscapement = 0;
            public int lfOrientation = 0;
            public int lfWeight = 0;
            public byte lfItalic = 0;
            public byte lfUnderline = 0;
            public byte lfStrikeOut = 0;
            public byte lfCharSet = 0;
            public byte lfOutPrecision = 0;
            public byte lfClipPrecision = 0;
            public byte lfQuality = 0;
            public byte lfPitchAndFamily = 0;
            // The [MarshalAs] attribute is needed to specify that the type is a ByValTStr
            // or the non-unicode pinvoke version will import the struct incorrectly.
            // "32" is the size of the array.
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string lfFaceName = null;
        }

        /// <summary>
        /// OUTLINETEXTMETRIC structure contains text metrics for a TrueType font. 
        /// </summary>
        internal struct OUTLINETEXTMETRIC
        {
            /// <summary>
            /// The field order mirrors the native OUTLINETEXTMETRIC. otmSize must be set before the
            /// call; the name fields are offsets within the returned buffer.
            /// </summary>
            internal int otmSize;
            internal TEXTMETRIC otmTextMetrics;
            internal byte otmFiller;
            internal PANOSE otmPanoseNumber;
            internal uint otmfsSelection;
            internal uint otmfsType;
            internal int otmsCharSlopeRise;
            internal int otmsCharSlopeRun;
            internal int otmItalicAngle;
            internal uint otmEMSquare;
            internal int otmAscent;
            internal int otmDescent;
            internal uint otmLineGap;
            internal uint otmsCapEmHeight;
            internal uint otmsXHeight;
            internal RECT otmrcFontBox;
            internal int otmMacAscent;
            internal int otmMacDescent;
            internal uint otmMacLineGap;
            internal uint otmusMinimumPPEM;
            internal Point otmptSubscriptSize;
            internal Point otmptSubscriptOffset;
            internal Point otmptSuperscriptSize;
            internal Point otmptSuperscriptOffset;
            internal uint otmsStrikeoutSize;
            internal int otmsStrikeoutPosition;
            internal int otmsUnderscoreSize;
            internal int otmsUnderscorePosition;
            internal IntPtr otmpFamilyName;
            internal IntPtr otmpFaceName;
            internal IntPtr otmpStyleName;
            internal IntPtr otmpFullName;
        }
        /// <summary>
        /// PANOSE structure describes the PANOSE font-classification values for a TrueType font. 
        /// </summary>
        internal struct PANOSE
        {
            ///	<summary>
            ///	Font family type
            ///	</summary>
            internal byte bFamilyType;
            ///	<summary>
            ///	Serif style
            ///	</summary>
            internal byte bSerifStyle;
            ///	<summary>
            ///	Font weight
            ///	</summary>
            internal byte bWeight;
            ///	<summary>
            ///	Proportion
            ///	</summary>
            internal byte bProportion;
            ///	<summary>
            ///	Contrast
            ///	</summary>
            internal byte bContrast;
            ///	<summary>
            ///	Stroke variation
            ///	</summary>
            internal byte bStrokeVariation;
            ///	<summary>
            ///	Arm style
            ///	</summary>
            internal byte bArmStyle;
            ///	<summary>
            ///	Letter form
            ///	</summary>
            internal byte bLetterform;
            ///	<summary>
            ///	Midline
            ///	</summary>
            internal byte bMidline;
            ///	<summary>
            ///	X-height
            ///	</summary>
            internal byte bXHeight;
        }
        /// <summary>
        /// TEXTMETRIC structure contains basic information about a physical font. 
        /// </summary>
        internal struct TEXTMETRIC
        {
            ///	<summary>
            ///	Total height of font (tmAscent + tmDescent)
            ///	</summary>
            internal int tmHeight;
            ///	<summary>
            ///	Ascent of characters
            ///	</summary>
            internal int tmAscent;
            ///	<summary>
            ///	Descent of characters
            ///	</summary>
            internal int tmDescent;
            ///	<summary>
            ///	Extra space inside
            ///	</summary>
            internal int tmInternalLeading;
            ///	<summary>
            ///	Extra space between rows
            ///	</summary>
            internal int tmExternalLeading;
            ///	<summary>
            ///	Average character width
            ///	</summary>
            internal int tmAveCharWidth;
            ///	<summary>
            ///	Maximum character width
            ///	</summary>
            internal int tmMaxCharWidth;
            ///	<summary>
            ///	Font weight
            ///	</summary>
            internal int tmWeight;
            ///	<summary>
            ///	Synthetic font value added.
            ///	</summary>
            internal int tmOverhang;
            ///	<summary>
            ///	Horizontal aspect of the device
            ///	</summary>
            internal int tmDigitizedAspectX;
            ///	<summary>
            ///	Vertical aspect of the device
            ///	</summary>
            internal int tmDigitizedAspectY;
            ///	<summary>
            ///	First character
            ///	</summary>
            internal byte tmFirschar;
            ///	<summary>
            ///	Final character
            ///	</summary>
            internal byte tmLaschar;
            ///	<summary>
            ///	Default character that is displayed when the font is not found
            ///	</summary>
            internal byte tmDefaulchar;
            ///	<summary>
            ///	Character that divides words
            ///	</summary>
            internal byte tmBreakChar;
            ///	<summary>
            ///	Italics
            ///	Nonzero: Italic attribute set
            ///	0: normal type
            ///	</summary>
            internal byte tmItalic;
            ///	<summary>
            ///	Used for underline
            ///	Nonzero: underline attribute
            ///	0: normal type
            ///	</summary>
            internal byte tmUnderlined;
            ///	<summary>
            ///	Strikeouts
            ///	Nonzero: strikeout attribute
            ///	0: normal type
            ///	</summary>
            internal byte tmStruckOut;
            ///	<summary>
            ///	Pitch in the low 4 bits and family in the high 4 bits
            ///	</summary>
            internal byte tmPitchAndFamily;
            ///	<summary>
            ///	Value corresponding to the character set of each in LOGFONT structure: ANSI_CHARSET, DEFAULT_CHARSET, GB2312_CHARSET, SYMBOL_CHARSET, or etc.
            ///	</summary>
            internal byte tmCharSet;
        }
        #endregion

        #region DllImport
        [DllImport("GDI32.DLL", EntryPoint = "GetOutlineTextMetrics")]
        internal extern static int GetOutlineTextMetrics(IntPtr hDC, int cbData, ref OUTLINETEXTMETRIC tm);

        [DllImport("GDI32.DLL", EntryPoint = "SelectObject")]
        internal extern static IntPtr SelectObject(IntPtr hDC, IntPtr obj);

        [DllImport("GDI32.DLL", EntryPoint = "DeleteObject")]
        internal extern static int DeleteObject(IntPtr obj);

        [DllImport("GDI32.DLL", EntryPoint = "CreateFontIndirect")]
        public extern static IntPtr CreateFontIndirect(LOGFONT lplf);
        #endregion

        /// <summary>
        /// Packs X into the low 16 bits and Y into the high 16 bits. A negative X is masked to
        /// 16 bits, e.g. (-1, 2) gives 0x2FFFF.
        /// </summary>
        internal static IntPtr IntPtrFromPoint(Point pt)
        {
            return (IntPtr)((pt.X & 0xFFFF) | (pt.Y << 16));
        }

        internal static Point PointFromIntPtr(IntPtr intPtr)
        {
            // X is unsigned and Y keeps its sign through the arithmetic shift, e.g. 0x0002000A
            // gives (10, 2).
            return new Point((int)intPtr & 65535, (int)intPtr >> 16);
        }

        internal static int HIWORD(int n)
        {
            return ((n >> 16) & 0xFFFF);
        }

        internal static int HIWORD(IntPtr n)
        {
            return HIWORD((int)n);
        }

        internal static int LOWORD(int n)
        {
            return (n & 0xFFFF);
        }

        internal static int LOWORD(IntPtr n)
        {
            return LOWORD((int)n);
        }
    }
}
