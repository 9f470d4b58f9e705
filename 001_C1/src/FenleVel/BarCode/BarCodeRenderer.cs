/*
 * Wraps a family of barcode encoders behind one object that holds the colors, text, font, angle
 * and symbology. Setting CodeType builds the matching encoder, passes this object to its
 * constructor, and takes a fresh options object from that encoder. Measure and Draw each reset the
 * error status, then hand off to the current encoder, which works in units of 1/300 inch.
 * CreateImage measures first, then records a drawing into a metafile sized from those units, and
 * CreateBitmap rasterises that metafile at the caller's DPI.
 */
using System.Drawing.Imaging;
using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Design;
using C1.Win.BarCode;
using C1.BarCode;

namespace C1.FenleVel.BarCode
{
    internal class BarCodeRenderer
    {
        // default values
        internal const float c_DefAngle = 0;
        internal static readonly Color c_DefForeColor = Color.Black;
        internal static readonly Color c_DefBackColor = Color.Transparent;
        internal const CodeTypeEnum c_DefCodeType = CodeTypeEnum.Code128;
        internal const bool c_DefShowText = false;
        /// <summary>
        /// A single static Font instance that every renderer starts with, through _font, until Font
        /// is assigned.
        /// </summary>
        internal static readonly Font c_DefFont = new Font("Courier New", 8f);
        internal const string c_DefFontName = "Courier New";
        internal const float c_DefFontSize = 8f;

        // current values
        Color _foreColor = c_DefForeColor;
        Color _backColor = c_DefBackColor;
        CodeTypeEnum _codeType = c_DefCodeType;
        string _text;
        float _angle;
        bool _showText;
        Font _font = c_DefFont;

        // error handling
        ErrorCode _errorCode;
        /// <summary>
        /// Measure and Draw set this to -1 and ErrorCode to None, so these values describe only the
        /// latest call; SetError is the only other writer.
        /// </summary>
        int _errorPos;

        // the renderer engine
        EncoderOptionsBase _options;
        EncoderBase _encoder;

        // ctor
        public BarCodeRenderer()
        {
            // Without this, _codeType would hold the enum's zero value. If that equalled
            // c_DefCodeType, the setter below would see no change, never create an encoder, and
            // _encoder would stay null.
            _codeType = (CodeTypeEnum)(-1);
            CodeType = c_DefCodeType;
        }
        protected internal void SetError(ErrorCode errorCode, int pos)
        {
            _errorCode = errorCode;
            _errorPos = pos;
        }
        internal bool SupportsWidth
        {
            get { return _encoder.SupportsWidth; }
        }
        internal bool SupportsHeight
        {
            get { return _encoder.SupportsHeight; }
        }
        /// <summary>
        /// Width and Height live on the encoder, not here, so changing CodeType replaces the
        /// encoder and drops any values set before.
        /// </summary>
        internal float Width
        {
            get { return _encoder.Width; }
            set { _encoder.Width = value; }
        }
        internal float Height
        {
            get { return _encoder.Height; }
            set { _encoder.Height = value; }
        }
        public bool Measure(out SizeF size)
        {
            // clear error status
            this._errorCode = ErrorCode.None;
            this._errorPos = -1;

            // measure
            return _encoder.Measure(out size);
        }
        public bool Draw(Graphics g, float x, float y)
        {
            // clear error status
            this._errorCode = ErrorCode.None;
            this._errorPos = -1;

            // Converts device pixels to 1/300-inch units for the encoder. For example, x = 96 at
            // 96 DPI becomes 300.
            x = x / g.DpiX * 300f;
            y = y / g.DpiY * 300f;
            return _encoder.Draw(g, x, y);
        }
        public Image CreateImage(Graphics g, EmfType emfType)
        {
            // get barcode size
            SizeF size;
            if (!this.Measure(out size)) return null;

            // create Metafile
            var rc = new Rectangle(0, 0, (int)(size.Width * g.DpiX / 300) + 1, (int)(size.Height * g.DpiY / 300) + 1);
            var mf = new Metafile(g.GetHdc(), rc, MetafileFrameUnit.Pixel, emfType);
            // The HDC is needed only to create the metafile, and it must be released before g is
            // used again.
            g.ReleaseHdc();
            using (Graphics gfx = Graphics.FromImage(mf))
            {
                // Draws at the origin of the metafile's own Graphics, so Draw converts using the
                // metafile's DPI rather than g's.
                this.Draw(gfx, 0, 0);
            }
            return mf;
        }
        public Bitmap CreateBitmap(Graphics g, EmfType emfType)
        {
            var image = this.CreateImage(g, emfType);
            if (image == null) return null;

            var bmp = new Bitmap(image);
            // Matches the bitmap's resolution to the reference Graphics, so it prints at the same
            // physical size.
            bmp.SetResolution(g.DpiX, g.DpiY);
            return bmp;
        }
        // public properties
        public ErrorCode ErrorCode
        {
            get { return _errorCode; }
        }
        public int ErrorPos
        {
            get { return _errorPos; }
        }
        // basic properties
        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }
        public float Angle
        {
            get { return _angle; }
            set { _angle = value; }
        }
        public bool Rotated
        {
            // True unless the angle is within 0.01 of a whole turn. For example, 360 gives 0 and
            // is not rotated, while -90 gives |-90| = 90 and is rotated.
            get { return Math.Abs(_angle % 360f) >= 0.01; }
        }
        public Color ForeColor
        {
            get { return _foreColor; }
            set { _foreColor = value; }
        }
        public Color BackColor
        {
            get { return _backColor; }
            set { _backColor = value; }
        }
        public CodeTypeEnum CodeType
        {
            get { return _codeType; }
            set
            {
                // Assigning the current type again keeps the existing encoder, its Width and
                // Height, and its Options.
                if (_codeType != value)
                {
                    _codeType = value;
                    switch (_codeType)
                    {
                        case CodeTypeEnum.Code128:
                            _encoder = new Encoder128(this);
                            break;
                        case CodeTypeEnum.Code39:
                            _encoder = new Encoder39(this);
                            break;
                        case CodeTypeEnum.Code93:
                            _encoder = new Encoder93(this);
                            break;
                        case CodeTypeEnum.Codabar:
                            _encoder = new EncoderCodabar(this);
                            break;
                        case CodeTypeEnum.Ean13:
                            _encoder = new EncoderEan13(this);
                            break;
                        case CodeTypeEnum.Ean8:
                            _encoder = new EncoderEan8(this);
                            break;
                        case CodeTypeEnum.CodeI2of5:
                            _encoder = new EncoderI2of5(this);
                            break;
                        case CodeTypeEnum.PostNet:
                            _encoder = new EncoderPostNet(this);
                            break;
                        case CodeTypeEnum.UpcA:
                            _encoder = new EncoderUpcA(this);
                            break;
                        case CodeTypeEnum.UpcE:
                            _encoder = new EncoderUpcE(this);
                            break;
                        case CodeTypeEnum.Ean128:
                            _encoder = new EncoderEan128(this);
                            break;
                        default:
                            throw new ArgumentException();
                    }
                    // Options always belongs to the current encoder, so a reference taken before a
                    // type change no longer affects drawing.
                    _options = _encoder.CreateOptions();
                }
            }
        }
        public bool ShowText
        {
            get { return _showText; }
            set { _showText = value; }
        }
        public Font Font
        {
            get { return _font; }
            set 
            {
                _font = value;
            }
        }
        /// <summary>
        /// Lets a property grid expand the encoder-specific options object into its members.
        /// </summary>
        [TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        public EncoderOptionsBase Options
        {
            get { return _options; }
        }
    }
}
