/*
 * Wraps a GDI font handle built from a System.Drawing Font plus text position, angle, character
 * set, target DPI and vertical-layout settings, all fixed at construction. The constructor copies
 * these values, turns them into a LOGFONT through CreateLogFont, creates the handle with
 * CreateFontIndirect and stores a hash of the same fields. FontHandleCache checks that hash first
 * and then compares every field before reusing a handle. It also counts users through AddRef and
 * Release, so that only handles at zero are evicted.
 */
using System;
using C1.Util.Win;
using System.Drawing;
using System.Drawing.Text;

namespace C1.FenleVel.FontProcessing
{
    #region FontHandle
    /// <summary>
    /// Defines FontHandle structure, which encapsulates HFONT handle to
    /// some Windows font.
    /// </summary>
    internal partial class FontHandle
    {
		#region private fields

        /// <summary>
        /// Number of current users. FontHandleCache raises it on every GetFont hit or creation and
        /// evicts the handle only while it reads zero. Release does not stop at zero.
        /// </summary>
        private int _refCount;

        private TextPositionEnum _fontTextPosition;
        private float _fontAngle;
        private string _fontName;
        private float _fontSize;
        private FontStyle _fontStyle;
        private GraphicsUnit _fontUnit;
        private byte _fontGdiCharSet;
        private bool _fontGdiVerticalFont;
        private float _dpiX;
        private float _dpiY;
        private bool _verticalFont;

        /// <summary>
        /// Hash of the identifying fields, computed once so that cache lookups compare an int
        /// before comparing every field.
        /// </summary>
        private int _hash;

        private IntPtr _handle;

        #endregion

        #region constructors
        public FontHandle(Font font, string fontName, byte fontGdiCharSet, float fontAngle, TextPositionEnum fontTextPosition, bool forceUnderline, float dpiX, float dpiY, bool verticalFont)
        {
            _refCount = 0;

            _fontAngle = fontAngle;
            _fontTextPosition = fontTextPosition;
            _fontName = fontName;
            _fontSize = font.Size;
            _fontStyle = font.Style;
            // Underline is folded into the stored style, so a forced underline and a font that is
            // already underlined give equal keys. FontHandleCache builds its lookup style the same
            // way.
            if (forceUnderline)
            {
                _fontStyle |= System.Drawing.FontStyle.Underline;
            }
            _fontUnit = font.Unit;
            _fontGdiCharSet = fontGdiCharSet;
            _fontGdiVerticalFont = font.GdiVerticalFont;
            _dpiX = dpiX;
            _dpiY = dpiY;
            _verticalFont = verticalFont;

            // Must follow the field assignments, because the LOGFONT is built from them.
            Win32.LOGFONT logFont = CreateLogFont(forceUnderline);

            _handle = Win32.CreateFontIndirect(logFont);

            // Must come last, because GetHashCode reads every identifying field.
            _hash = GetHashCode();
        }


        /// <summary>
        /// Finalization leads to Dispose, the same call FontHandleCache makes when it evicts or
        /// disposes entries.
        /// </summary>
        ~FontHandle()
        {
            Dispose();
        }
        #endregion

        #region public members
        public Win32.LOGFONT CreateLogFont(bool forceUnderline)
        {
            Win32.LOGFONT logFont = new Win32.LOGFONT();

            // A negative LOGFONT height asks GDI for character height rather than cell height.
            // Points become screen pixels here: 12 pt at 96 screen DPI gives -16. The switch below
            // rescales this to the target DPI.
            logFont.lfHeight = -Utils.Round(_fontSize * GraphicsUtils.ScreenDpiY/72);
            logFont.lfWidth = 0;

            float fontAngleGdi = Utils.NormalizeAngle(this._fontAngle);

            // GDI takes these angles in tenths of a degree, so a normalized angle of 45 becomes
            // 450.
            logFont.lfOrientation = Utils.Round(fontAngleGdi * 10);
            logFont.lfEscapement = Utils.Round(fontAngleGdi * 10);


            // In GDI, an @ before the face name selects the font's vertical form.
            logFont.lfFaceName = _verticalFont ? "@" + _fontName : _fontName;
            logFont.lfCharSet = _fontGdiCharSet;
            // 400 and 700 are the GDI normal and bold weights.
            logFont.lfWeight = ((_fontStyle & FontStyle.Bold) == 0 ? 400 : 700);
            logFont.lfItalic = ((_fontStyle & FontStyle.Italic) == 0 ? (byte)0 : (byte)1);
            // forceUnderline is checked again so that a direct call with it set underlines even
            // when the stored style lacks the flag.
            logFont.lfUnderline = ((_fontStyle & FontStyle.Underline) == 0 && !forceUnderline ? (byte)0 : (byte)1); 
            logFont.lfStrikeOut = ((_fontStyle & FontStyle.Strikeout) == 0 ? (byte)0 : (byte)1);
            logFont.lfOutPrecision = 0;
            logFont.lfClipPrecision = 0;

            // Rescales from screen DPI to the handle's target DPI. Subscript and superscript text
            // is also shrunk by 1.5. Example: -16 at a 300 DPI target on a 96 DPI screen gives
            // -50, or about -33 for subscript.
            switch (FontTextPosition)
            {
                case TextPositionEnum.Subscript:
                    logFont.lfHeight = Utils.Round(logFont.lfHeight * _dpiY / GraphicsUtils.ScreenDpiY / 1.5f);
                    break;
                case TextPositionEnum.Superscript:
                    logFont.lfHeight = Utils.Round(logFont.lfHeight * _dpiY / GraphicsUtils.ScreenDpiY / 1.5f);
                    break;
                default:
                    logFont.lfHeight = Utils.Round(logFont.lfHeight * _dpiY / GraphicsUtils.ScreenDpiY);
                    break;
            }

            return logFont;
        }



        public static int GetHashCode(
          TextPositionEnum fontTextPosition,
          float fontAngle,
          string fontName,
          float fontSize,
          FontStyle fontStyle,
          GraphicsUnit fontUnit,
          byte fontGdiCharSet,
          bool fontGdiVerticalFont,
          float dpiX,
          float dpiY,
          bool verticalFont
          )
        {
            // Fields are combined with XOR and floats are truncated to int, so sizes 10 and 10.5
            // hash alike. Equal handles always hash alike, and callers separate collisions by
            // comparing every field.
            return 
                ((int)fontTextPosition) ^
                ((int)fontAngle) ^
                fontName.GetHashCode() ^
                ((int)fontSize) ^
                ((int)fontStyle) ^
                ((int)fontUnit) ^
                (int)fontGdiCharSet ^
                (fontGdiVerticalFont ? 1 : 0) ^
                ((int)dpiX) ^
                ((int)dpiY) ^
                (verticalFont ? 1: 0);
        }


        public override int GetHashCode()
        {
            return GetHashCode(_fontTextPosition, _fontAngle, _fontName, _fontSize, _fontStyle, _fontUnit, _fontGdiCharSet, _fontGdiVerticalFont, _dpiX, _dpiY, _verticalFont);
        }


        /// <summary>
        /// Compares the same eleven fields that feed the hash, which keeps Equals consistent with
        /// GetHashCode.
        /// </summary>
        public override bool Equals(object obj)
        {
            FontHandle fontHandle = obj as FontHandle;

            if (fontHandle != null)
            {
                return
                    _fontTextPosition == fontHandle._fontTextPosition &&
                    _fontAngle == fontHandle._fontAngle &&
                    _fontName == fontHandle._fontName &&
                    _fontSize == fontHandle._fontSize &&
                    _fontStyle == fontHandle._fontStyle &&
                    _fontUnit == fontHandle._fontUnit &&
                    _fontGdiCharSet == fontHandle._fontGdiCharSet &&
                    _fontGdiVerticalFont == fontHandle._fontGdiVerticalFont && 
                    _dpiX == fontHandle._dpiX &&
                    _dpiY == fontHandle._dpiY &&
                    _verticalFont == fontHandle._verticalFont
                    ;
            }
            else
                return base.Equals(obj);
        }
        #endregion

        #region properties
        public void Release()
        {
            _refCount--;
        }

        public void AddRef()
        {
            _refCount++;
        }

        public int RefCount
        {
            get
            {
                return _refCount;
            }
        }

        public IntPtr Handle
        {
            get
            {
                return _handle;
            }
        }

        public TextPositionEnum FontTextPosition
        {
            get
            {
                return _fontTextPosition;
            }
        }

        public float FontAngle
        {
            get
            {
                return _fontAngle;
            }
        }

        public string FontName
        {
            get
            {
                return _fontName;
            }
        }

        public float FontSize
        {
            get
            {
                return _fontSize;
            }
        }

        public FontStyle FontStyle
        {
            get
            {
                return _fontStyle;
            }
        }

        public GraphicsUnit FontUnit
        {
            get
            {
                return _fontUnit;
            }
        }


        public byte FontGdiCharSet
        {
            get
            {
                return _fontGdiCharSet;
            }
        }

        public bool FontGdiVerticalFont
        {
            get
            {
                return _fontGdiVerticalFont;
            }
        }

        public float DpiX
        {
            get
            {
                return _dpiX;
            }
        }

        public float DpiY
        {
            get
            {
                return _dpiY;
            }
        }

        public int Hash
        {
            get
            {
                return _hash;
            }
        }

        public bool VerticalFont
        {
            get
            {
                return _verticalFont;
            }
        }
        #endregion
    }
    #endregion
}
