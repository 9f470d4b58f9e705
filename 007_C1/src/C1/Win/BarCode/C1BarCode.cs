/*
 * A Windows Forms control that encodes its Text as a barcode and draws it in OnPaint. Property
 * setters store values in private fields and call the private Refresh, which clears the stored
 * error text and the cached bounds and queues a repaint. Each paint rebuilds one shared BarEngine
 * from those fields in GetBarEngine, gets a drawing rectangle from CalculateOutBounds (which in
 * AutoSize mode measures the symbol and resizes the control), and draws through RenderBarEngine.
 * Symbology option objects are created lazily and attached with SetNotify, so their edits return
 * through INotify.ChangeValue; OnOptionsChanged then pushes the current type's options into the
 * engine. Encoding failures raise EncodingError and, unless rethrown, are painted as red text
 * instead of the symbol.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

using System.ComponentModel;
using System.ComponentModel.Design;

using System.Drawing.Design;
using System.Collections.Generic;
using C1.Win.BarCode.Localization;
using C1.BarCode;
using C1.Win.Interop;
using Size = C1.Win.Interop.Size;

namespace C1.Win.BarCode
{
    /// <summary>
    /// Represents a barcode control.
    /// </summary>
    [ToolboxItem(true), 
    C1Description("C1BarCode", "Encodes and generates barcode and QR Code images."),
    Designer("C1.Win.Design.C1ControlDesigner, C1.Win.Design.6, Version=6.0.20213.530"),
    ToolboxBitmap(typeof(C1.Win.BarCode.C1BarCode), "C1BarCode.VisualStudio.11.0.png")]
    [DefaultProperty("Text")]
    public partial class C1BarCode : Control, INotify
    {
        #region   privates
        /// <summary>
        /// Default encoded text; it also appears in the DefaultValue attribute of Text, so the
        /// designer writes Text out only when it differs from this value.
        /// </summary>
        private const string TEXT = "BARCODE";
        /// <summary>
        /// The default width and height are the starting control size. GetWidth and GetHeight fall
        /// back to them, and GetAdjustBounds uses them as the nominal box in which the symbol is
        /// measured.
        /// </summary>
        private const int DEFAULT_WIDTH  = 150;
        private const int DEFAULT_HEIGHT = 150;
        /// <summary>
        /// Initial bar height. When BarHeight is nonzero, CalculateOutBounds caps the drawing
        /// height at this value, so a 150-pixel-high control still draws 40-pixel bars by default.
        /// </summary>
        private const int BARHEIGHT      = 40;
        /// <summary>
        /// Default module size of one pixel for the narrowest bar, given to the engine as BarWidth.
        /// </summary>
        private const int NARROW = 1;
        /// <summary>
        /// Default ratio of wide to narrow bar width, given to the engine as NWRatio.
        /// </summary>
        private const int WIDE_TO_NARROW_RATIO = 2;

        /// <summary>
        /// The caption position is copied into the engine's CaptionPos on every GetBarEngine call.
        /// The composite path in OnPaint then overrides it per engine.
        /// </summary>
        private BarCodeCaptionPosition _textPosition;
        private HorizontalAlignment _textAlignment = HorizontalAlignment.Center;

        /// <summary>
        /// Stored symbology. GetBarEngine casts it to BarStyle, and an enum-to-enum cast maps by
        /// numeric value, so the two enums must keep matching values.
        /// </summary>
        private CodeType              _codeType;
        private BarCodeDirection      _barDirection;

        /// <summary>
        /// Created lazily by the QuietZone getter. CalculateOutBounds reads that getter before
        /// GetBarEngine runs in OnPaint, so by the time this field is handed to the engine there it
        /// holds an instance.
        /// </summary>
        private QuietZone               _quietZone;

        private int                   _moduleSize;
        private float                 _wideToNarrowRatio;
        private bool                  _autoSize;
        /// <summary>
        /// Bar height in pixels. Zero means no cap on the drawing height, and negative values are
        /// rejected by the setter.
        /// </summary>
        private int                   _barHeight;

        /// <summary>
        /// Passed to the engine as FixLength. It starts at zero, and the setter has no range check.
        /// </summary>
        private int                   _textFixedLength;

        private bool                  _checkSumEnabled;
        private bool                  _captionGrouping;

        /// <summary>
        /// The control size last written by CalculateOutBounds or GetAdjustBounds, exposed through
        /// WholeSize. Both stay zero until the first bounds calculation.
        /// </summary>
        private float                 _wholeWidth;
        private float                 _wholeHeight;

        /// <summary>
        /// One engine reused for every paint and measurement. GetBarEngine creates it on first use
        /// and then reconfigures all its settings each time. Option objects receive it through
        /// UpdateBarEngine, and it can still be null if they are attached before the first paint.
        /// </summary>
        private BarEngine             _engine;
        /// <summary>
        /// A second engine, used only for the two-dimensional component of a composite symbol.
        /// GetBarEngineDependent creates and configures it.
        /// </summary>
        private BarEngine             _barEngineDependent;
        /// <summary>
        /// When non-empty, OnPaint draws only this message. RenderException sets it; Refresh and
        /// OnOptionsChanged clear it, so any property change gives encoding another try.
        /// </summary>
        private string                _encodingErrorText;

        #endregion


        /// <summary>
        /// Initializes a new instance of the <see cref="C1BarCode"/> class.
        /// </summary>
        public C1BarCode()
        {
            C1.Util.Licensing.ProviderInfo.Validate(typeof(C1BarCode), this);
            // Creates the components container that Dispose releases.
            InitializeComponent();

            // These defaults match the DefaultValue attributes, so an unchanged control serializes
            // none of them. Setting Text here already runs Refresh, which only invalidates.
            _barDirection       = BarCodeDirection.LeftToRight;
            _codeType           = CodeType.Code39x;
            _barHeight          = BARHEIGHT;
            Text                = TEXT;
            BackColor           = Color.White;
            ForeColor           = Color.Black;
            // A 12-point generic sans-serif font, used for captions and for measuring caption
            // height.
            Font                = new Font(FontFamily.GenericSansSerif, 12);
            _textPosition       = BarCodeCaptionPosition.None;
            _textAlignment      = HorizontalAlignment.Center;
            Width               = DEFAULT_WIDTH;
            Height              = DEFAULT_HEIGHT;
            _moduleSize         = NARROW;
            _wideToNarrowRatio  = WIDE_TO_NARROW_RATIO;
            _autoSize           = true;
            _checkSumEnabled    = true;
            _captionGrouping    = true;

            // The handler is attached last, so the Width and Height assignments above do not run
            // it.
            SizeChanged        += new EventHandler(OnSizeChanged);
        }

        #region   public properties

        /// <summary>
        /// Gets or sets the value that is encoded as a barcode image. 
        /// </summary>
        [
       C1Category("Text"),
       C1Description("C1BarCode.Text", "Gets or sets the value that is encoded as a barcode image."),
       DefaultValue(TEXT),
       DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)
        ]
        public override string Text  
        {
            get { return base.Text;}
            set 
            { 
                // Assigning the same text does nothing. Any other value clears the cached bounds
                // and error text through the class's own Refresh.
                if (base.Text != value)
                {
                    base.Text = value;
                    // This calls the private parameterless Refresh declared in this class, not the
                    // base control's. It only invalidates, so the repaint is queued rather than
                    // immediate.
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// Text adjusted to the even length that pair-wise symbologies need. For Code25intlv the
        /// checksum digit counts toward the length: "123" with checksum on gives 3+1=4 and stays
        /// unchanged, while with checksum off it becomes "0123". For Code_128_C, "12345" becomes
        /// "012345". Other types return Text as is.
        /// </summary>
        internal string AlignedText
        {
            get
            {
                string aligned = Text;
                if (CodeType == CodeType.Code25intlv)
                {
                    // Adds one for the checksum digit the engine will append, so that the data
                    // plus checksum form whole pairs.
                    if ((aligned.Length + (CheckSumEnabled ? 1 : 0)) % 2 != 0)
                    {
                        aligned = "0" + aligned;
                    }
                }
                else if (CodeType == CodeType.Code_128_C)
                {
                    if (aligned.Length % 2 != 0)
                    {
                        aligned = "0" + aligned;
                    }
                }
                return aligned;
            }
        }

        /// <summary>
        /// Gets or sets the location of a barcode's text within the image.
        /// </summary>
        [
        C1Category("Text"),
        C1Description("C1BarCode.CaptionPosition", "Barcode text position."),
        DefaultValue(BarCodeCaptionPosition.None)
        ]
        public BarCodeCaptionPosition CaptionPosition
        {
            // The setter has no equality check, so assigning the current value still clears the
            // cache and repaints.
            get { return _textPosition;}
            set 
            { 
                _textPosition = value;
                Refresh();
            }
        }

        /// <summary>
        /// Gets or sets the horizontal alignment of the text in a barcode.
        /// </summary>
        [
        C1Category("Text"),
        C1Description("C1BarCode.CaptionAlignment", "Barcode text alignment."),
        DefaultValue(HorizontalAlignment.Center)
        ]
        public HorizontalAlignment CaptionAlignment
        {
            get { return _textAlignment;}
            set 
            { 
                _textAlignment = value;
                Refresh();
            }
        }

        /// <summary>
        /// Gets or sets the type of encoding to use when generating the barcode image. 
        /// </summary>
        [
        C1Category("Behavior"),
        C1Description("C1BarCode.CodeType", "Gets or sets the type of encoding to use when generating the barcode image."),
        DefaultValue(CodeType.Code39x)
        ]
        public CodeType CodeType
        {
            // The checksum is forced on before the options are pushed, so the engine never sees a
            // mandatory type with the checksum off. Afterwards, setting CheckSumEnabled to false
            // throws until the type changes. Switching to a non-mandatory type leaves the checksum
            // on.
            get { return _codeType;}
            set 
            { 
                _codeType = value;
                if (IsMandatoryCheckSum(value))
                {
                    CheckSumEnabled = true;
                }
                // Pushes the option object that belongs to the new type into the engine and clears
                // any error text.
                OnOptionsChanged();
                Refresh();
            }
        }

        /// <summary>
        /// Gets or sets the direction in which a barcode is printed.
        /// </summary>
        [
        C1Category("Layout"),
        C1Description("C1BarCode.BarDirection", "The direction of the barcode."),
        DefaultValue(BarCodeDirection.LeftToRight)
        ]
        public BarCodeDirection BarDirection
        {
            get { return _barDirection;}
            set 
            { 
                // Only stored here. CalculateOutBounds, Rotate and the drawing device read it at
                // paint time.
                _barDirection = value;
                Refresh();
            }
        }

        /// <summary>
        /// Gets or sets an area of blank space on either side of a barcode. A quiet zone enables
        /// barcode readers to read the barcode more easily. 
        /// </summary>
        [
        C1Category("Layout"),
        C1Description("C1BarCode.QuietZone", "An area of blank space on either side of a barcode."),
        TypeConverter(typeof(ExpandableObjectConverter)),
        DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)
        ]
        public QuietZone QuietZone
        {
            // The getter creates the instance through the setter, so it gets attached and pushed
            // like any assigned value. Its first read therefore also invalidates the control.
            get 
            { 
                if (_quietZone == null)
                    QuietZone = new QuietZone(0D, 0D, 0D, 0D); 
                return _quietZone; 
            }
            set 
            { 
                // Assigning the current instance again does nothing. Otherwise the old instance is
                // detached so its later edits no longer reach this control.
                if (!object.ReferenceEquals(_quietZone, value))
                {
                    if (_quietZone != null)
                    {
                        _quietZone.SetNotify(null);
                    }

                    // Null is replaced by an all-zero quiet zone, so the property never returns
                    // null.
                    _quietZone = value ?? new QuietZone(0D, 0D, 0D, 0D); 
                    this._quietZone.SetNotify(this);

                    // Unlike the symbology option setters, this one also runs OnOptionsChanged,
                    // which clears the error text and re-pushes the current type's options.
                    OnOptionsChanged();
                    Refresh(); 
                }
            }
        }
 
        /// <summary>
        /// Gets or sets the width of the most narrow bar. 
        /// </summary>
        [
        C1Category("Layout"),
        C1Description("C1BarCode.ModuleSize", "Width of the narrow bar in screen pixels."),
        DefaultValue(NARROW),
        DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)
        ]
        public int ModuleSize
        {
            // Module size in pixels. Zero or negative values throw, but only when they differ from
            // the current value.
            get { return _moduleSize; }
            set
            {
                if (_moduleSize != value)
                {
                    if (value <= 0)
                    {
                        throw new ArgumentException(Strings.Errors.BarNarrowMustBePositive);
                    }
                    _moduleSize = value;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Gets or sets the ratio of the width of the wide bar to the narrow bar width. 
        /// </summary>
        [
        C1Category("Layout"),
        C1Description("C1BarCode.WideToNarrowRatio", "Ratio between wide and narrow bars."),
        DefaultValue(WIDE_TO_NARROW_RATIO),
        DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)
        ]
        public float WideToNarrowRatio
        {
            get { return _wideToNarrowRatio; }
            set
            {
                // Uses the same error message as ModuleSize. The positive check runs only when the
                // value changes.
                if (_wideToNarrowRatio != value)
                {
                    if (value <= 0)
                    {
                        throw new ArgumentException(Strings.Errors.BarNarrowMustBePositive);
                    }
                    _wideToNarrowRatio = value;
                    Refresh();
                }
            }
        }


     
        /// <summary>
        /// Gets whole size it size of surrounded control
        /// </summary>
        [
        Browsable(false)
        ]
        public WholeSize WholeSize
        {
            get
            {
                // A fresh snapshot of the last computed control size. It is not recalculated here,
                // so it can lag behind a resize until the next paint.
                return new WholeSize(_wholeWidth, _wholeHeight);
            }
        }

        /// <summary>
        /// Bounds cached by CalculateOutBounds. They are reused only in AutoSize mode, and Refresh
        /// and resizing clear them.
        /// </summary>
        private Rect? _autoBounds;

        /// <summary>
        /// Gets or sets a value indicating whether the control automatically adjusts its size to fit barcodes' content.
        /// </summary>
        [
        C1Category("Layout"),
        C1Description("C1BarCode.AutoSize", "When set to True, the barcode automatically stretches to fit the control."),
        Browsable(true),
        DefaultValue(true),
        DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)
        ]
        public override bool AutoSize
        {
            // Stored in this class's own field and not passed to the base property. The value only
            // decides whether CalculateOutBounds measures the symbol and resizes the control.
            get { return _autoSize; }
            set 
            {
                _autoSize = value;
                Refresh();
            }
        }


        /// <summary>
        /// Gets or sets the height of the barcode's bars.
        /// </summary>
        [
        C1Category("Layout"),
        C1Description("C1BarCode.BarHeight", "Gets or sets the height of the bars in screen pixels."),
        DefaultValue(BARHEIGHT)
        ]
        public int BarHeight
        {
            get { return _barHeight; }
            set
            {
                // Equal values are ignored. Zero is accepted and means the drawing height is not
                // capped.
                if (_barHeight != value)
                {
                    if (value < 0) 
                    {
                        throw new ArgumentException(Strings.Errors.BarHeightMustBePositive);
                    }
                    _barHeight = value;
                    Refresh();
                }
            }
        }


        /// <summary>
        /// Gets or sets using formated value as Encode.
        /// </summary>
        [
        C1Category("Text"),
        C1Description("C1BarCode.TextFixedLength", "Fixed number of digits of values of barcode.")
        ]
        public int TextFixedLength
        {
            get { return _textFixedLength; }
            set
            {
                // Changing the length only repaints. The engine reads the value as FixLength at
                // the next GetBarEngine.
                if (_textFixedLength != value)
                {
                    _textFixedLength = value;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to draw separated caption.
        /// Some barcodes can draw separated caption (EAN 8/13, UPC-A/E)
        /// </summary>
        [
        DefaultValue(true),
        Category ("Behavior"),
        C1Description("C1BarCode.CaptionGrouping", "Draw separated caption for certain barcodes (EAN 8/13, UPC-A/E).")
        ]
        public bool CaptionGrouping
        {
            get { return _captionGrouping; }
            set
            {
                // Only symbologies that support separated captions use this; the engine receives
                // it as CaptionGrouping.
                if (_captionGrouping != value)
                {
                    _captionGrouping = value;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Gets or sets if to compute and include checksum (if applicable).
        /// </summary>
        [
        DefaultValue(true),
        Category ("Behavior"),
        C1Description("C1BarCode.CheckSumEnabled", "Determines whether a checksum of the barcode will be computed and included in the barcode when applicable.")
        ]
        public bool CheckSumEnabled
        {
            get { return _checkSumEnabled; }
            set
            {
                // Turning the checksum off throws while the current type needs one. Turning it on
                // is always accepted.
                if (_checkSumEnabled != value)
                {
                    if (IsMandatoryCheckSum(CodeType) && !value)
                    {
                        throw new ArgumentException(Strings.Errors.BarCheckSumEnabledMustBeTrue);
                    }
                    _checkSumEnabled = value;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Shared by the CodeType and CheckSumEnabled setters. Only the twelve listed types count
        /// as needing a checksum; every other type, EAN_13 and UPC_E among them, returns false.
        /// </summary>
        private bool IsMandatoryCheckSum(CodeType codeType)
        {
            switch (codeType)
            {
                case CodeType.Code_128_A:
                case CodeType.Code_128_B:
                case CodeType.Code_128_C:
                case CodeType.Code_128auto:
                case CodeType.Code_93:
                case CodeType.Code93x:
                case CodeType.MSI:
                case CodeType.PostNet:
                case CodeType.EAN_8:
                case CodeType.UPC_A:
                case CodeType.RM4SCC:
                case CodeType.UCCEAN128:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Gets an image of the barcode that represents the value in the Text property. 
        /// </summary>
        [
        Browsable(false),
        C1Description("C1BarCode.Image", "Gets an image of the barcode that represents the value in the Text property.")
        ]
        public Image Image
        {
            get 
            {
                // In AutoSize mode this can resize the control to fit the symbol before Width and
                // Height size the bitmap.
                Rect rect = CalculateOutBounds();
                // Each read allocates a new bitmap. DrawToBitmap fills it through the normal paint
                // path, so an error message is captured just as it shows on screen. The caller
                // owns the bitmap.
                Bitmap bitmap = new Bitmap(Width, Height);
                DrawToBitmap(bitmap, new Rectangle(0, 0, Width, Height));
                return bitmap;
            }
        }

        /// <summary>
        /// Same pattern as QuietZone. The getter creates the options through the setter. The setter
        /// detaches the old instance, attaches this control, pushes the values into the shared
        /// engine and repaints, but does not call OnOptionsChanged.
        /// </summary>
        private QRCodeOptions _qrCodeOptions;
        /// <summary>
        /// Gets or sets options for QRCode type encoding.
        /// </summary>
        [
        C1Description("C1BarCode.QRCodeOptions", "QRCode options."),
        Category("Behavior"),
        DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)
        ]
        public QRCodeOptions QRCodeOptions
        {
            get 
            { 
                if (_qrCodeOptions == null)
                    QRCodeOptions = new QRCodeOptions(); 
                return _qrCodeOptions; 
            }
            set 
            { 
                if (!object.ReferenceEquals(_qrCodeOptions, value))
                {
                    if (_qrCodeOptions != null)
                    {
                        _qrCodeOptions.SetNotify(null);
                    }

                    _qrCodeOptions = value ?? new QRCodeOptions(); 
                    this._qrCodeOptions.SetNotify(this);
                    // The engine may still be null if no paint or measurement has happened yet.
                    // OnOptionsChanged pushes the values again once GetBarEngine has created it.
                    _qrCodeOptions.UpdateBarEngine(_engine);

                    Refresh(); 
                }
            }
        }

        /// <summary>
        /// MicroQRCode options follow the same attach, push and refresh steps as QRCodeOptions.
        /// OnOptionsChanged applies them only while CodeType is MicroQRCode.
        /// </summary>
        private MicroQRCodeOptions _microQrCodeOptions;
        /// <summary>
        /// Gets or sets options for MicroQRCode type encoding.
        /// </summary>
        [
        C1Description("C1BarCode.MicroQRCodeOptions", "MicroQRCode options."),
        Category("Behavior"),
        DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)
        ]
        public MicroQRCodeOptions MicroQRCodeOptions
        {
            get
            {
                if (_microQrCodeOptions == null)
                {
                    MicroQRCodeOptions = new MicroQRCodeOptions();
                }
                return _microQrCodeOptions;
            }
            set
            {
                if (!object.ReferenceEquals(_microQrCodeOptions, value))
                {
                    if (_microQrCodeOptions != null)
                    {
                        _microQrCodeOptions.SetNotify(null);
                    }

                    _microQrCodeOptions = value ?? new MicroQRCodeOptions();
                    _microQrCodeOptions.SetNotify(this);
                    _microQrCodeOptions.UpdateBarEngine(_engine);

                    Refresh();
                }
            }
        }


        /// <summary>
        /// PDF417 options follow the same steps. OnOptionsChanged applies them only while CodeType
        /// is Pdf417.
        /// </summary>
        private PDF417Options _pdf417Options;
        /// <summary>
        /// Gets or sets options for PDF417 type encoding.
        /// </summary>
        [
        C1Description("C1BarCode.PDF417Options", "PDF417 options."),
        Category("Behavior"),
        DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)
        ]
        public PDF417Options PDF417Options
        {
            get 
            { 
                if (_pdf417Options == null)
                    PDF417Options = new PDF417Options(); 
                return _pdf417Options; 
            }
            set 
            { 
                if (!object.ReferenceEquals(_pdf417Options, value))
                {
                    if (_pdf417Options != null)
                    {
                        _pdf417Options.SetNotify(null);
                    }

                    _pdf417Options = value ?? new PDF417Options(); 
                    this._pdf417Options.SetNotify(this);
                    _pdf417Options.UpdateBarEngine(_engine);

                    Refresh(); 
                }
            }
        }

        /// <summary>
        /// Applied by OnOptionsChanged only while CodeType is Code49.
        /// </summary>
        private Code49Options _code49Options;
        /// <summary>
        /// Gets or sets options for Code-49 type encoding.
        /// </summary>
        [
        C1Description("C1BarCode.Code49Options", "Code49 options."),
        Category("Behavior"),
        DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)
        ]
        public Code49Options Code49Options
        {
            get 
            { 
                if (_code49Options == null)
                    Code49Options = new Code49Options(); 
                return _code49Options; 
            }
            set 
            { 
                if (!object.ReferenceEquals(_code49Options, value))
                {
                    if (_code49Options != null)
                    {
                        _code49Options.SetNotify(null);
                    }

                    _code49Options = value ?? new Code49Options(); 
                    this._code49Options.SetNotify(this);
                    _code49Options.UpdateBarEngine(_engine);

                    Refresh(); 
                }
            }
        }

        /// <summary>
        /// Applied by OnOptionsChanged only while CodeType is RSSExpandedStacked.
        /// </summary>
        private RssExpandedStackedOptions _rssExpandedStackedOptions;
        /// <summary>
        /// Gets or sets options for RSSExpandedStacked type encoding.
        /// </summary>
        [
        C1Description("C1BarCode.RssExpandedStackedOptions", "RSSExpandedStacked options."),
        Category("Behavior"),
        DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)
        ]
        public RssExpandedStackedOptions RssExpandedStackedOptions
        {
            get 
            { 
                if (_rssExpandedStackedOptions == null)
                    RssExpandedStackedOptions = new RssExpandedStackedOptions(); 
                return _rssExpandedStackedOptions; 
            }
            set 
            { 
                if (!object.ReferenceEquals(_rssExpandedStackedOptions, value))
                {
                    if (_rssExpandedStackedOptions != null)
                    {
                        _rssExpandedStackedOptions.SetNotify(null);
                    }

                    _rssExpandedStackedOptions = value ?? new RssExpandedStackedOptions(); 
                    this._rssExpandedStackedOptions.SetNotify(this);
                    _rssExpandedStackedOptions.UpdateBarEngine(_engine);

                    Refresh(); 
                }
            }
        }


        /// <summary>
        /// Applied by OnOptionsChanged only while CodeType is MicroPDF417.
        /// </summary>
        private MicroPDF417Options _microPDF417Options;
        /// <summary>
        /// Gets or sets options for MicroPDF417 type encoding.
        /// </summary>
        [
        C1Description("C1BarCode.MicroPDF417Options", "MicroPDF417 options."),
        Category("Behavior"),
        DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)
        ]
        public MicroPDF417Options MicroPDF417Options
        {
            get 
            { 
                if (_microPDF417Options == null)
                    MicroPDF417Options = new MicroPDF417Options(); 
                return _microPDF417Options; 
            }
            set 
            { 
                if (!object.ReferenceEquals(_microPDF417Options, value))
                {
                    if (_microPDF417Options != null)
                    {
                        _microPDF417Options.SetNotify(null);
                    }

                    _microPDF417Options = value ?? new MicroPDF417Options(); 
                    this._microPDF417Options.SetNotify(this);
                    _microPDF417Options.UpdateBarEngine(_engine);

                    Refresh(); 
                }
            }
        }

        /// <summary>
        /// Applied by OnOptionsChanged only while CodeType is Code25intlv. AlignedText pads that
        /// type's text independently of these options.
        /// </summary>
        private Code25intlvOptions _code25intlvOptions;
        /// <summary>
        /// Gets or sets options for Int25 type encoding.
        /// </summary>
        [
        C1Description("C1BarCode.Code25intlvOptions", "Code25Intlv options."),
        Category("Behavior"),
        DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content),
        TypeConverter(typeof(ExpandableObjectConverter))
        ]
        public Code25intlvOptions Code25intlvOptions
        {
            get 
            { 
                if (_code25intlvOptions == null)
                    Code25intlvOptions = new Code25intlvOptions(); 
                return _code25intlvOptions; 
            }
            set 
            { 
                if (!object.ReferenceEquals(_code25intlvOptions, value))
                {
                    if (_code25intlvOptions != null)
                    {
                        _code25intlvOptions.SetNotify(null);
                    }

                    _code25intlvOptions = value ?? new Code25intlvOptions(); 
                    this._code25intlvOptions.SetNotify(this);
                    _code25intlvOptions.UpdateBarEngine(_engine);

                    Refresh(); 
                }
            }
        }



        /// <summary>
        /// Besides being pushed for RSS14Stacked and RSSLimited, these options decide whether a
        /// composite symbol is drawn: IsCompositeBarcode needs a Type other than None and a
        /// non-empty Value. Value is the data the second engine encodes.
        /// </summary>
        private GS1CompositeOptions _gs1CompositeOptions;
        /// <summary>
        /// Gets or sets options for Composite type encoding.
        /// </summary>
        [
        C1Description("C1BarCode.GS1CompositeOptions", "GS1Composite options."),
        Category("Behavior"),
        DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)
        ]
        public GS1CompositeOptions GS1CompositeOptions
        {
            get 
            { 
                if (_gs1CompositeOptions == null)
                    GS1CompositeOptions = new GS1CompositeOptions(); 
                return _gs1CompositeOptions; 
            }
            set 
            { 
                if (!object.ReferenceEquals(_gs1CompositeOptions, value))
                {
                    if (_gs1CompositeOptions != null)
                    {
                        _gs1CompositeOptions.SetNotify(null);
                    }

                    _gs1CompositeOptions = value ?? new GS1CompositeOptions(); 
                    this._gs1CompositeOptions.SetNotify(this);
                    _gs1CompositeOptions.UpdateBarEngine(_engine);

                    Refresh(); 
                }
            }
        }

        /// <summary>
        /// Applied by OnOptionsChanged only while CodeType is EAN128FNC1.
        /// </summary>
        private Ean128Fnc1Options _ean128Fnc1Options;
        /// <summary>
        /// Gets or sets the options related Ean128Fnc1 type encoding.
        /// </summary>
        [
        C1Description("C1BarCode.Ean128Fnc1Options", "EAN128FNC1 options."),
        Category("Behavior"),
        DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)
        ]
        public Ean128Fnc1Options Ean128Fnc1Options
        {
            get
            {
                if (_ean128Fnc1Options == null)
                    Ean128Fnc1Options = new Ean128Fnc1Options();
                return _ean128Fnc1Options;
            }
            set
            {
                if (!object.ReferenceEquals(_ean128Fnc1Options, value))
                {
                    if (_ean128Fnc1Options != null)
                    {
                        _ean128Fnc1Options.SetNotify(null);
                    }

                    _ean128Fnc1Options = value ?? new Ean128Fnc1Options();
                    this._ean128Fnc1Options.SetNotify(this);
                    _ean128Fnc1Options.UpdateBarEngine(_engine);

                    Refresh();
                }
            }
        }

        /// <summary>
        /// Applied by OnOptionsChanged only while CodeType is MaxiCode.
        /// </summary>
        private MaxiCodeOptions _maxiCodeOptions;
        /// <summary>
        /// Gets or sets the options related to MaxiCode type encoding.
        /// </summary>
        [
        C1Description("C1BarCode.MaxiCodeOptions", "MaxiCode options."),
        Category("Behavior"),
        DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)
        ]
        public MaxiCodeOptions MaxiCodeOptions
        {
            get
            {
                if (_maxiCodeOptions == null)
                    MaxiCodeOptions = new MaxiCodeOptions();
                return _maxiCodeOptions;
            }
            set
            {
                if (!object.ReferenceEquals(_maxiCodeOptions, value))
                {
                    if (_maxiCodeOptions != null)
                    {
                        _maxiCodeOptions.SetNotify(null);
                    }

                    _maxiCodeOptions = value ?? new MaxiCodeOptions();
                    this._maxiCodeOptions.SetNotify(this);
                    _maxiCodeOptions.UpdateBarEngine(_engine);

                    Refresh();
                }
            }
        }

        /// <summary>
        /// Applied by OnOptionsChanged only while CodeType is DataMatrix.
        /// </summary>
        private DataMatrixOptions _dataMatrixOptions;
        /// <summary>
        /// Gets or sets the options related to DataMatrix type encoding.
        /// </summary>
        [
        C1Description("C1BarCode.DataMatrixOptions", "DataMatrix options."),
        Category("Behavior"),
        DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)
        ]
        public DataMatrixOptions DataMatrixOptions
        {
            get
            {
                if (_dataMatrixOptions == null)
                    DataMatrixOptions = new DataMatrixOptions();
                return _dataMatrixOptions;
            }
            set
            {
                if (!object.ReferenceEquals(_dataMatrixOptions, value))
                {
                    if (_dataMatrixOptions != null)
                    {
                        _dataMatrixOptions.SetNotify(null);
                    }

                    _dataMatrixOptions = value ?? new DataMatrixOptions();
                    this._dataMatrixOptions.SetNotify(this);
                    _dataMatrixOptions.UpdateBarEngine(_engine);

                    Refresh();
                }
            }
        }

        /// <summary>
        /// Occurs when an encoding error is detected.
        /// </summary>
        public event EventHandler<EncodingErrorEventArgs> EncodingError;

        /// <summary>
        /// Raises the EncodingError event.
        /// </summary>
        /// <param name="e">An EncodingErrorEventArgs that contains the event data.</param>
        protected virtual void OnEncodingError(EncodingErrorEventArgs e)
        {
            // RenderException raises this before deciding whether to throw, so a handler can set
            // ThrowException or change the message text on the arguments.
            if (EncodingError != null)
                EncodingError(this, e);
        }
        #endregion

        #region paint
        /// <summary>
        /// Raises the System.Windows.Forms.Control.Paint event.
        /// </summary>
        /// <param name="e">A System.Windows.Forms.PaintEventArgs that contains the event data.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                Graphics graphics = e.Graphics;
                // Paints the background first, so an empty Text or a missing engine leaves a plain
                // control.
                graphics.Clear(base.BackColor);

                // Error mode replaces the symbol. The area is cleared to white and the message is
                // wrapped in red 8-point text inside the client area minus padding and quiet zone.
                // For example, a 150-pixel client with zero padding and quiet zones of 10 on each
                // side gives a text box 130 wide.
                if (!string.IsNullOrEmpty(_encodingErrorText))
                {
                    graphics.Clear(Color.White);
                    // Drops the cached bounds so the first successful paint after the error
                    // recalculates them.
                    _autoBounds = null;
                    double l = base.ClientRectangle.X + base.Padding.Left + this.QuietZone.Left;
                    double t = base.ClientRectangle.Y + base.Padding.Top + this.QuietZone.Top;
                    double w = base.ClientRectangle.Width - base.Padding.Size.Width - this.QuietZone.Left - this.QuietZone.Right;
                    double h = base.ClientRectangle.Height - base.Padding.Size.Height - this.QuietZone.Top - this.QuietZone.Bottom;
                    using (SolidBrush brush = new SolidBrush(Color.Red))
                    {
                        graphics.DrawString(_encodingErrorText, new Font(FontFamily.GenericSansSerif, 8f),
                           brush, new RectangleF((float)l, (float)t, (float)w, (float)h));
                    }

                    return;
                }


                // Computed before the engine is configured. In AutoSize mode this may measure the
                // symbol and change the control size during this paint.
                Rect adjustedBounds = CalculateOutBounds();

                // GetBarEngine also runs OnOptionsChanged, which clears any error text.
                BarEngine barEngine = GetBarEngine();
                if (barEngine == null || string.IsNullOrEmpty(AlignedText))
                {
                    return;
                }

                // Composite symbols stack a two-dimensional component on a linear RSS symbol, so
                // both engines must share one module size and split the bounds between them.
                if (IsCompositeBarcode())
                {
                    BarEngine barEngineDependent = GetBarEngineDependent();

                    // Index 0 is the two-dimensional component and index 1 the linear symbol. The
                    // bounds array comes back in the same order and is read that way below.
                    BarEngine[] engines = { barEngineDependent, barEngine };
                    string[] barcodeDatas = { GS1CompositeOptions.Value, AlignedText };
                    // Rotation is done here, once for both parts, which is why RenderBarEngine is
                    // told the bounds are composite and skips its own rotation.
                    adjustedBounds = Rotate(adjustedBounds);// rotate can change sizes
                    // This device is used only to measure the caption height for the size
                    // calculation. RenderBarEngine creates its own devices for drawing.
                    IDrawingDevice drawingDevice = CreateDrawingDevice(graphics, ref adjustedBounds);// create for text height prediction
                    double codeTextHeight = drawingDevice.MeasureString(AlignedText).Height;
                    Rect[] bounds;
                    double moduleSize;
                    // Fills bounds with one rectangle per engine and picks a common module size.
                    // Both engines get that size so the two parts line up bar for bar.
                    BarEngine.CalculateCompositeBarcodeSize(drawingDevice, adjustedBounds, CaptionPosition, (float)codeTextHeight, BarDirection, engines, barcodeDatas,false, out bounds, out moduleSize);
                    barEngineDependent.FixedModuleSize = moduleSize;
                    barEngine.FixedModuleSize = moduleSize;
                    // A caption above is drawn by the top component using the linear symbol's
                    // caption text and alignment, and the linear engine draws none. A caption
                    // below is drawn by the linear engine. For None, neither branch runs and both
                    // engines keep their current caption settings.
                    switch (CaptionPosition)
                    {
                        case BarCodeCaptionPosition.Above:
                            barEngineDependent.CaptionPos = BarCodeCaptionPosition.Above;
                            barEngineDependent.TextAlign = barEngine.TextAlign;
                            barEngineDependent.CompositeCaptionLabel = barEngine.GetCaption(AlignedText);
                            barEngine.CaptionPos = BarCodeCaptionPosition.None;
                            break;

                        case BarCodeCaptionPosition.Below:
                            barEngineDependent.CaptionPos = BarCodeCaptionPosition.None;
                            barEngine.CaptionPos = BarCodeCaptionPosition.Below;
                            break;
                    }
                    Rect codeBounds = bounds[1];
                    Rect subBounds = bounds[0];
                    // Both calls pass true so the already rotated rectangles are used unchanged.
                    RenderBarEngine(barEngine, codeBounds, AlignedText, true, graphics);
                    RenderBarEngine(barEngineDependent, subBounds, GS1CompositeOptions.Value, true, graphics);
                }
                else
                {
                    // A plain symbol passes false, so RenderBarEngine rotates the bounds itself
                    // for vertical directions.
                    RenderBarEngine(barEngine, adjustedBounds, AlignedText, false, graphics);
                }
            }
            catch (BarCodeException exc)
            {
                // Only BarCodeException is handled, by turning it into the error event and
                // message. Other exceptions leave OnPaint.
                RenderException(exc);
            }
        }

        private bool IsCompositeBarcode()
        {
            // A composite symbol linear component is an RSS14 Stacked, RSS14 Stacked Omnidirectional, or an RSS Limited symbol, which has a 2-dimensional composite component (CC) above, below, or above and below it. Usually the linear component encodes the primary message data and the 2-dimensional component encodes supplementary messages, including additional concerning the same object. Each non-stackable symbology has a specific data structure, which when combined together has a flat top and flat bottom to allow easy mounting of a CC above or below with normal printing and label application equipment.
            if (this.GS1CompositeOptions == null
              || this.GS1CompositeOptions.Type == GS1CompositeType.None
              || string.IsNullOrEmpty(GS1CompositeOptions.Value))
            {
                return false;
            }
            // Even with composite options set, only these two linear types take a composite
            // component.
            switch (CodeType)
            {
                case CodeType.RSS14Stacked:
                case CodeType.RSSLimited:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The bounds parameter is passed by reference but not changed here. The device gets the
        /// current direction, colors, font and caption alignment.
        /// </summary>
        private IDrawingDevice CreateDrawingDevice(Graphics graphics, ref Rect bounds)
        {
            return new BarCodeDrawingDevice(graphics, this._barDirection, bounds, BackColor, ForeColor, Font, this.CaptionAlignment);
        }

        /// <summary>
        /// Maps the direction to a rotation angle and a horizontal stretch. For TopToBottom with
        /// bounds 100 wide and 40 high, the angle is 90 and scaleX is 40/100 = 0.4. RightToLeft
        /// only rotates by 180 and keeps a scale of 1.
        /// </summary>
        private void GetAngleAndScaleX(Rect bounds, out double angle, out double scaleX)
        {
            angle = 0f;
            scaleX = 1;
            switch (BarDirection)
            {
                case BarCodeDirection.LeftToRight:
                    return;
                case BarCodeDirection.TopToBottom:
                    angle = 90;
                    scaleX = bounds.Height / bounds.Width;
                    break;
                case BarCodeDirection.BottomToTop:
                    angle = 270;
                    scaleX = bounds.Height / bounds.Width;
                    break;
                case BarCodeDirection.RightToLeft:
                    angle = 180;
                    break;
            }
        }

        /// <summary>
        /// For vertical directions, swaps width and height around the same center. Bounds (10, 20,
        /// 100×40) give deltaSize 30 and become (40, -10, 40×100). Both rectangles are centered at
        /// (60, 40). Horizontal bounds are returned unchanged.
        /// </summary>
        private Rect Rotate(Rect bounds)
        {
            if (IsVertical)
            {
                double deltaSize = (bounds.Width - bounds.Height) / 2;
                return new Rect(bounds.X + deltaSize, bounds.Y - deltaSize, bounds.Height, bounds.Width);
            }
            return bounds;
        }

        /// <summary>
        /// Number to enable split bar barcodes scheme.
        /// </summary>
        /// <remarks>
        /// If not empty, barcode with supported this scheme will be encoded to split scheme.
        /// <see cref="CodeType"/>
        /// </remarks>
        /// 
        public string AdditionalNumber { get; set; }

        private void RenderBarEngine(BarEngine barEngine, Rect bounds, string barcodeData, bool isComposite, Graphics graphics)
        {
            Rect mainBounds;
            Rect additionalBounds;
            // The supplement is drawn only for EAN/UPC types that allow it and only when a
            // supplement number is set.
            bool split = this.AllowsSupplementBarcode(this.CodeType) && !string.IsNullOrEmpty(AdditionalNumber);
            try
            {
                if (split)
                {
                    // The space is divided in proportion to the lengths of AlignedText and the
                    // supplement, not of barcodeData.
                    this.SplitBarcodesBounds(this.AlignedText, AdditionalNumber, bounds, out mainBounds, out additionalBounds);
                    barEngine.CaptionPos = this.CaptionPosition;
                    // The shared engine is switched to the supplement symbology for one draw and
                    // restored right after. A length of 2 selects the two-digit style, and any
                    // other length selects the five-digit style.
                    barEngine.CodeType = AdditionalNumber.Length == 2 ? BarStyle.cbsSupplement2 : BarStyle.cbsSupplement5;

                    // The supplement is not passed through Rotate below, so for vertical
                    // directions its rectangle is given swapped width and height here and shifted
                    // by the same half-difference of the main bounds that Rotate uses.
                    if (this.IsVertical)
                    {
                        Rect main = mainBounds;
                        double deltaSize = (main.Width - main.Height) / 2;
                        if (this.BarDirection == BarCodeDirection.TopToBottom)
                        {
                            additionalBounds = new Rect(additionalBounds.Y + deltaSize, -deltaSize, additionalBounds.Height, additionalBounds.Width);
                        }
                        if (BarDirection == BarCodeDirection.BottomToTop)
                        {
                            additionalBounds = new Rect(deltaSize + main.Height, main.Y - deltaSize, additionalBounds.Height, additionalBounds.Width);
                        }
                    }

                    IDrawingDevice additionalDevice = this.CreateDrawingDevice(graphics, ref additionalBounds);

                    // The supplement is drawn first. The engine's type and caption are then
                    // restored, so the main draw and later paints see the real symbology.
                    barEngine.DrawEx(additionalDevice, additionalBounds, AdditionalNumber);
                    barEngine.CaptionPos = CaptionPosition;
                    barEngine.CodeType = (BarStyle)CodeType;
                }
                else
                {
                    mainBounds = bounds;
                }

                // Composite bounds were already rotated in OnPaint. Rotating them again would swap
                // them back.
                mainBounds = isComposite ? mainBounds : Rotate(mainBounds);
                IDrawingDevice drawingDevice = CreateDrawingDevice(graphics, ref mainBounds);
                barEngine.DrawEx(drawingDevice, mainBounds, barcodeData);
            }
            catch (BarCodeException exc)
            {
                // An error in either draw goes to RenderException. If the supplement fails, the
                // main symbol is not drawn in this call.
                RenderException(exc);
            }
        }

        /// <summary>
        /// Only EAN and UPC variants accept a supplement. Other types ignore AdditionalNumber.
        /// </summary>
        private bool AllowsSupplementBarcode(CodeType symbology)
        {
            switch (symbology)
            {
                case CodeType.EAN_13:
                case CodeType.EAN_8:
                case CodeType.UPC_A:
                case CodeType.UPC_E:
                case CodeType.UPC_Ladder:
                    return true;
                   
            }
            return false;
        }

        /// <summary>
        /// Returns the supplement length only when it is exactly two or five characters that are
        /// all digits. For example, "12" gives 2, "12345" gives 5, and "1a", "123" or an empty
        /// value give 0.
        /// </summary>
        private int CheckAdditionalNumber()
        {
            if (string.IsNullOrEmpty(AdditionalNumber))
            {
                return 0;
            }
            IEnumerable<char> chars = AdditionalNumber;
            IEnumerable<char> digits = chars.Where(t => char.IsDigit(t));
            if (chars.Count() == 2 && digits.Count() == 2)
            {
                return 2;
            }
            if (chars.Count() == 5 && digits.Count() == 5)
            {
                return 5;
            }
            return 0;
        }

        /// <summary>
        /// Divides one rectangle between the main symbol and its supplement along the bar
        /// direction, with a one-pixel gap. Horizontally with width 151, a 13-character main text
        /// and a 2-character supplement: barSize is 150, the proportion is 13/15, the main part
        /// gets 130 and the supplement 20, placed at main.Right + 1.
        /// </summary>
        private void SplitBarcodesBounds(string barcodeData, string supplementBarcodeData, Rect barcodeBounds, out Rect mainBounds, out Rect supplementBounds)
        {
            mainBounds = barcodeBounds;
            supplementBounds = barcodeBounds;

            float SpaceSize = 1;

            double barSize = (this.IsVertical ? barcodeBounds.Height : barcodeBounds.Width) - SpaceSize;
            // A rectangle smaller than the gap leaves both parts empty instead of producing
            // negative sizes.
            if (barSize < 0.0)
            {
                mainBounds = new Rect();
                supplementBounds = new Rect();
                return;
            }
            // The ratio is computed as float, so very long texts lose some precision in the split.
            double proportionalness = (float)barcodeData.Length / (barcodeData.Length + supplementBarcodeData.Length);
            double mainSize = barSize * proportionalness;
            double supplementSize = barSize - mainSize;

            if (this.IsVertical)
            {
                mainBounds.Height = mainSize;
                supplementBounds.Height = supplementSize;
                // TopToBottom puts the supplement after the main part. BottomToTop puts the main
                // part after the supplement, so that after rotation the supplement still follows
                // the symbol in reading order.
                if (this.BarDirection == BarCodeDirection.TopToBottom)
                {
                    supplementBounds.Y = mainBounds.Bottom + SpaceSize;
                }
                else
                {
                    mainBounds.Y = supplementBounds.Bottom + SpaceSize;
                    supplementBounds.X += mainBounds.Width - supplementBounds.Width;
                }
            }
            else
            {
                mainBounds.Width = mainSize;
                supplementBounds.Width = supplementSize;
                // LeftToRight puts the supplement to the right of the main part. RightToLeft puts
                // the supplement at the original left edge and moves the main part after it.
                if (this.BarDirection == BarCodeDirection.LeftToRight)
                {
                    supplementBounds.X = mainBounds.Right + SpaceSize;
                    supplementBounds.Y += mainBounds.Height - supplementBounds.Height;
                }
                else
                {
                    mainBounds.X = supplementBounds.Right + SpaceSize;
                    supplementBounds.X = barcodeBounds.X;
                }
            }
        }


        private void RenderException(BarCodeException exception)
        {
            // A null exception or one without a message is ignored, so no event is raised and no
            // error text is shown.
            if (exception == null || string.IsNullOrEmpty(exception.Message))
            {
                return;
            }
            EncodingErrorEventArgs args = new EncodingErrorEventArgs(exception);
            OnEncodingError(args);
            // Rethrowing here happens inside the caller's catch block, so the exception leaves
            // OnPaint or GetAdjustBounds to the caller.
            if (args.ThrowException)
            {
                throw args.Exception;
            }
            // The handler may have replaced the message. Invalidate makes the next paint show it,
            // until a Refresh clears it.
            _encodingErrorText = args.Text;
            base.Invalidate();
        }

        /// <summary>
        /// Reconfigures the single shared engine from the current fields on every call, so no state
        /// from an earlier paint survives except what these lines do not set. It first switches
        /// auto module sizing off, then sets it again below from whether the symbol is composite.
        /// </summary>
        private BarEngine GetBarEngine()
        {
            _engine = _engine ?? new BarEngine();
            _engine.IsAutoModuleSize = false;
            _engine.FixedModuleSize = 200;
            _engine.QuietZone = _quietZone;
            _engine.FixLength = _textFixedLength;
            _engine.CodeType = (BarStyle)_codeType;
            _engine.CaptionPos = _textPosition;
            // Maps the WinForms alignment enum onto the engine's alignment enum one to one.
            switch (_textAlignment)
            {
                case HorizontalAlignment.Left:
                    _engine.TextAlign = TextAlignment.Left;
                    break;
                case HorizontalAlignment.Right:
                    _engine.TextAlign = TextAlignment.Right;
                    break;
                case HorizontalAlignment.Center:
                    _engine.TextAlign = TextAlignment.Center;
                    break;
            }

            _engine.FixLength = _textFixedLength;
            _engine.CheckSumEnabled = _checkSumEnabled;
            _engine.CaptionGrouping = _captionGrouping;
            _engine.BarHeight = _barHeight;
            bool isComposite = this.IsCompositeBarcode();
            // The linear part of a composite is always marked CCA, whichever composite type the
            // options hold. The chosen two-dimensional type is set on the dependent engine
            // instead.
            _engine.GS1CompositeType = isComposite ? GS1CompositeType.CCA : GS1CompositeType.None;
            // Composite symbols use a fixed module size so OnPaint can apply the shared size from
            // CalculateCompositeBarcodeSize. Plain symbols size themselves.
            _engine.IsAutoModuleSize = !isComposite;

            _engine.BarWidth = ModuleSize;
            _engine.NWRatio = WideToNarrowRatio;

            // Runs last so the options of the current type are applied over the general settings
            // above. This also clears any error text.
            OnOptionsChanged();
            return _engine;
        }

        private BarEngine GetBarEngineDependent()
        {
            _barEngineDependent = _barEngineDependent ?? new BarEngine();
            // Only CCA and CCB are mapped. Any other type leaves the dependent engine's previous
            // code type unchanged.
            switch (GS1CompositeOptions.Type)
            {
                case GS1CompositeType.CCA:
                    _barEngineDependent.CodeType = BarStyle.cbsCCA;
                    break;
                case GS1CompositeType.CCB:
                    _barEngineDependent.CodeType = BarStyle.cbsCCB;
                    break;
            }

            // The column count of the two-dimensional part depends on the linear type it is
            // stacked on.
            _barEngineDependent.GS1CompositeColumn = C1.BarCode.GS1CompositeOptions.GetCompositeColumn(CodeType);
            _barEngineDependent.IsAutoModuleSize = false;
            _barEngineDependent.FixedModuleSize = 200;
            return _barEngineDependent;
        }

        /// <summary>
        /// Hides the base Refresh inside this class. It clears the error text and cached bounds,
        /// then only invalidates, so the recalculation happens at the next paint.
        /// </summary>
        private void Refresh()
        {
            _encodingErrorText = string.Empty;
            _autoBounds = null;
            Invalidate();
        }

        #endregion

        #region   adjust to size
        /// <summary>
        /// Causes the control to display an "About" box.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ShowAboutBox()
        {
            C1.Util.Licensing.ProviderInfo.ShowAboutBox(this);
        }

        /// <summary>
        /// Handles wory about vertical direction
        /// </summary>
        private bool IsVertical
        { 
          get
          {
              // Both vertical directions share one rotated layout: width and height and the
              // quiet-zone axes are swapped.
              return BarDirection == BarCodeDirection.BottomToTop || BarDirection == BarCodeDirection.TopToBottom; 
          }
        }

        /// <summary>
        /// Re-calculates width taking into account MinimumSize/MaximumSize.
        /// </summary>
        /// <returns>Resulting width value.</returns>
        private double GetWidth()
        {
            double width = DEFAULT_WIDTH;
            if (!double.IsNaN(base.Width))
            {
                width = base.Width;
            }
            if (MinimumSize.Width > 0)
            {
                width = Math.Max(width, MinimumSize.Width);
            }
            if (MaximumSize.Width > 0)
            {
                width = Math.Min(width, MaximumSize.Width);
            }
            return width;
        }

        /// <summary>
        /// Re-calculates height taking into account MinimumSize/MaximumSize.
        /// </summary>
        /// <returns>Resulting height value.</returns>
        private double GetHeight()
        {
            double height = DEFAULT_HEIGHT;
            if (!double.IsNaN(base.Height))
            {
                height = base.Height;
            }
            if (MinimumSize.Height > 0)
            {
                height = Math.Max(height, MinimumSize.Height);
            }
            if (MaximumSize.Height > 0)
            {
                height = Math.Min(height, MaximumSize.Height);
            }
            return height;
        }

        /// <summary>
        /// Returns the rectangle the symbol is drawn into. It takes the clamped control size, caps
        /// the height at BarHeight, and subtracts the quiet zone. In AutoSize mode it then measures
        /// the symbol and resizes the control; otherwise it applies padding. Example, horizontal
        /// left to right: a 150×150 control, BarHeight 40 and quiet zones of 10 give (10, 10,
        /// 130×20).
        /// </summary>
        private Rect CalculateOutBounds()
        {
            // The cached rectangle is reused only in AutoSize mode, until Refresh or a resize
            // clears it.
            if (AutoSize && _autoBounds != null && _autoBounds.HasValue)
                return _autoBounds.Value;
            double widthPixels  = GetWidth();
            double heightPixels = GetHeight();
            // The control size before any capping. The non-AutoSize branch writes it back to the
            // control.
            double controlsWidth = widthPixels;
            double controlHeight = heightPixels;
          
            // A BarHeight of 0 leaves the full control height for the bars.
            if (BarHeight != 0)
            {
                heightPixels = Math.Min(BarHeight, heightPixels);
            }

            var x = QuietZone.Left;
            var y = QuietZone.Top;
            
            // For vertical symbols the quiet-zone sides are mapped to the rotated axes:
            // TopToBottom starts at (Bottom, Left) and BottomToTop at (Top, Right). Unlike the
            // horizontal branch, these subtractions are not clamped at zero.
            if (IsVertical)
            {
                if (BarDirection == BarCodeDirection.TopToBottom)
                {
                    y = QuietZone.Left;
                    x = QuietZone.Bottom;
                }
                else
                {
                    x = QuietZone.Top;
                    y = QuietZone.Right;
                }
                widthPixels -= QuietZone.Top + QuietZone.Bottom;
                heightPixels -= QuietZone.Left + QuietZone.Right;
            }
            else
            {
                // RightToLeft starts from the right and bottom margins, matching the 180-degree
                // turn.
                if (BarDirection == BarCodeDirection.LeftToRight)
                {
                    x = QuietZone.Left;
                    y = QuietZone.Top;
                }
                else
                {
                    x = QuietZone.Right;
                    y = QuietZone.Bottom;
                }
                widthPixels = Math.Max(0, widthPixels - QuietZone.Left - QuietZone.Right);
                heightPixels = Math.Max(0, heightPixels - QuietZone.Top - QuietZone.Bottom);
            }

            if (AutoSize)
            {
                // Empty text is neither measured nor cached, and the control keeps its size.
                if (string.IsNullOrEmpty(this.Text))
                    return new Rect(x, y, widthPixels, heightPixels);
                // GetAdjustBounds also resizes the control to fit the measured symbol.
                _autoBounds = GetAdjustBounds(new Rect(x, y, widthPixels, heightPixels));
                return _autoBounds.Value;
            }

            // Padding is applied only outside AutoSize mode, and each size is clamped at zero.
            // With padding 5 on every side, (10, 10, 130×20) becomes (15, 15, 120×10).
            _autoBounds = new Rect(x + Padding.Left,
                                       y + Padding.Top,
                                       Math.Max(0, widthPixels - Padding.Left - Padding.Right),
                                       Math.Max(0, heightPixels - Padding.Top - Padding.Bottom));
            // Writes back the clamped control size. If it changed, SizeChanged runs Refresh, which
            // clears this cache and queues another paint.
            base.Width = (int)controlsWidth;
            base.Height = (int)controlHeight;
          


            _wholeWidth = (float)controlsWidth;
            _wholeHeight = (float)controlHeight;
            return _autoBounds.Value;
        }

        /// <summary>
        /// Measures the symbol in a nominal 150×150 box, adds the supplement, caption height and
        /// quiet zones, resizes the control to the result and returns the drawing rectangle at the
        /// original origin. On an encoding error it reports the error and returns the input
        /// unchanged, leaving the control size alone.
        /// </summary>
        private Rect GetAdjustBounds(Rect originalBounds)
        {
            // there is no necessary to recalculate bounds on next render, because theay will be appropriat if do not changed values that Calculate method using 
            Size sizeInNarrowSize = new Size(DEFAULT_WIDTH, DEFAULT_HEIGHT);
            Size supplementSizeInsidedMain = new Size();

            double resultWidth = 0;
            double resultHeight = 0;
            double width = 0;
            double height = 0;

            using (Graphics graphics = CreateGraphics())
            {
                // This device has no bounds or direction, since it is used only to measure sizes.
                IDrawingDevice drawingDevice = new BarCodeDrawingDevice(graphics, Font,this.CaptionAlignment);
                if (!this.IsCompositeBarcode())
                {
                    try
                    {
                        BarEngine barEngine = this.GetBarEngine();
                        if (this.AllowsSupplementBarcode(this.CodeType) && (!string.IsNullOrEmpty(AdditionalNumber)))
                        {
                            // The supplement is measured with the engine switched to the
                            // supplement style, and the engine is then restored before the main
                            // symbol is measured.
                            barEngine.CaptionPos = this.CaptionPosition;
                            barEngine.CodeType = AdditionalNumber.Length == 2 ? BarStyle.cbsSupplement2 : BarStyle.cbsSupplement5;
                            supplementSizeInsidedMain = barEngine.CalculateSize(drawingDevice, AdditionalNumber, sizeInNarrowSize);
                            barEngine.CaptionPos = this.CaptionPosition;
                            barEngine.CodeType = (BarStyle)CodeType;
                        }
                        // When CodeType's numeric value is 0, the main symbol is not measured and
                        // its size stays zero.
                        Size sizeInsided = ((short)CodeType != 0) ? barEngine.CalculateSize(drawingDevice, AlignedText, sizeInNarrowSize) : new Size();
                        int sizeBetween = 1;
                        // The two sizes are added in both directions, with a one-pixel gap in
                        // width. Without a supplement, a main symbol of 95×40 gives 96×40.
                        supplementSizeInsidedMain = new Size(sizeInsided.Width + supplementSizeInsidedMain.Width + sizeBetween, sizeInsided.Height + supplementSizeInsidedMain.Height);

                    }
                    catch (BarCodeException e)
                    {
                        RenderException(e);
                        return originalBounds;
                    }
                }
                else
                {
                    BarEngine barEngineDependent = this.GetBarEngineDependent();
                    BarEngine barEngine = this.GetBarEngine();
                    BarEngine[] engines = { barEngineDependent, barEngine };
                    string[] barcodeDatas = { GS1CompositeOptions.Value, AlignedText };
                    try
                    {
                        Rect[] bounds;
                        double moduleSize;

                        // Measured with no caption and a text height of 0. The caption height is
                        // added below, in the same way as for plain symbols.
                        supplementSizeInsidedMain = BarEngine.CalculateCompositeBarcodeSize(drawingDevice, new Rect(0, 0,
                              sizeInNarrowSize.Width, sizeInNarrowSize.Height), BarCodeCaptionPosition.None, 0,
                            this.BarDirection, engines, barcodeDatas, true,out bounds, out moduleSize);
                    }
                    catch (BarCodeException e)
                    {
                        RenderException(e);
                        return originalBounds;
                    }
                }

                // An infinite measured width falls back to the input width. Otherwise the measured
                // width is used.
                if (!(double.IsPositiveInfinity(supplementSizeInsidedMain.Width)
                   || double.IsNegativeInfinity(supplementSizeInsidedMain.Width)))
                {
                    resultWidth = supplementSizeInsidedMain.Width;
                    width = supplementSizeInsidedMain.Width;
                }
                else
                {
                    resultWidth = originalBounds.Width;
                    width = originalBounds.Width;
                }

                if (!(double.IsPositiveInfinity(supplementSizeInsidedMain.Height)
                    || double.IsNegativeInfinity(supplementSizeInsidedMain.Height)))
                {
                    Size sizeText = new Size();
                    // With a caption, the measured height of AlignedText is added, so a 40-pixel
                    // symbol with a 19-pixel caption needs 59 pixels.
                    if(this.CaptionPosition != BarCodeCaptionPosition.None)
                    {
                        sizeText = drawingDevice.MeasureString(AlignedText);
                    }
                    resultHeight = supplementSizeInsidedMain.Height + sizeText.Height;
                    height = supplementSizeInsidedMain.Height + sizeText.Height;
                }
                else
                {
                    resultHeight = originalBounds.Height;
                    height = originalBounds.Height;
                }

                if (this.IsVertical)
                {
                    // When vertical, the symbol's length runs down the control, and the
                    // quiet-zone margins on each axis are swapped to match the mapping in
                    // CalculateOutBounds.
                    resultWidth = height + this.QuietZone.Top + this.QuietZone.Bottom;
                    resultHeight = width + this.QuietZone.Left + this.QuietZone.Right;
                }
                else
                {
                    resultWidth = width + this.QuietZone.Left + this.QuietZone.Right;
                    resultHeight = height + this.QuietZone.Top + this.QuietZone.Bottom;
                }


                // The int casts truncate, so a measured width of 116.7 sets the control to 116
                // pixels. The fractional value is kept in the whole-size fields.
                base.Width = (int)resultWidth;
                base.Height = (int)resultHeight;
                _wholeWidth = (float)resultWidth;
                _wholeHeight = (float)resultHeight;
            }
            // For vertical directions, width and height are swapped back so the rectangle matches
            // the rotated layout that Rotate produces.
            return this.IsVertical ? new Rect(originalBounds.X, originalBounds.Y, height, width) : new Rect(originalBounds.X, originalBounds.Y, width, height);
        }

        #endregion

        /// <summary>
        /// Clears the error text and pushes the options of the current CodeType into the shared
        /// engine. Options of other types are left as they are. Reading one of these getters
        /// creates that option object on first use.
        /// </summary>
        private void OnOptionsChanged()
        {
            _encodingErrorText = string.Empty;
            switch (CodeType)
            {
                case CodeType.QRCode:
                    QRCodeOptions.UpdateBarEngine(_engine);
                    break;
                case CodeType.MicroQRCode:
                    MicroQRCodeOptions.UpdateBarEngine(_engine);
                    break;
                case CodeType.Pdf417:
                    PDF417Options.UpdateBarEngine(_engine);
                    break;
                case CodeType.Code49:
                    Code49Options.UpdateBarEngine(_engine);
                    break;
                case CodeType.RSSExpandedStacked:
                    RssExpandedStackedOptions.UpdateBarEngine(_engine);
                    break;
                case CodeType.MicroPDF417:
                    MicroPDF417Options.UpdateBarEngine(_engine);
                    break;
                case CodeType.Code25intlv:
                    Code25intlvOptions.UpdateBarEngine(_engine);
                    break;
                // Both composite-capable linear types take their settings from the GS1 composite
                // options.
                case CodeType.RSS14Stacked:
                case CodeType.RSSLimited:
                    GS1CompositeOptions.UpdateBarEngine(_engine);
                    break;
                case CodeType.DataMatrix:
                    DataMatrixOptions.UpdateBarEngine(_engine);
                    break;
                case CodeType.EAN128FNC1:
                    Ean128Fnc1Options.UpdateBarEngine(_engine);
                    break;
                case CodeType.MaxiCode:
                    MaxiCodeOptions.UpdateBarEngine(_engine);
                    break;
            }
        }

        /// <summary>
        /// A resize makes the cached bounds stale, so it drops them together with any error text
        /// and repaints.
        /// </summary>
        private void OnSizeChanged(object sender, EventArgs e)
        {
            Refresh();
        }     
   
        #region INotify Members

        /// <summary>
        /// Attached option objects call this when one of their values changes. It pushes the
        /// current type's options into the engine and repaints.
        /// </summary>
        void INotify.ChangeValue(object sender)
        {
            OnOptionsChanged();
            Refresh();
        }

        #endregion
    }
}
