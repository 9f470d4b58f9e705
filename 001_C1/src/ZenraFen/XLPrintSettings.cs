/*
 * Holds the page setup of one sheet and moves it to and from binary records. This covers header
 * and footer text, margins, centering, scaling and fit-to-pages, paper, copies, orientation, and
 * one picture per header or footer section. Read takes the record the reader is positioned on,
 * picked by br.Code, and stores its fields; Write always emits WSBOOL and SETUP records, plus the
 * other records whose values are set. Three bitfields carry most flags: _options for the SETUP
 * options, _wsBool for the sheet flags, and _hfFlags for the header/footer record, which is
 * written only when it is nonzero. Correction rewrites the header and footer strings so each
 * section that has a picture holds an "&G" code; it runs whenever a picture is set and at the
 * start of Write.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Text;

namespace C1.ZenraFen
{
    #region XLPrintSettings

    /// <summary>
    /// Represents the page setup for a BelbeNix sheet.
    /// </summary>
    internal class XLPrintSettings : ICloneable
    {
        #region Fields

        /// <summary>
        /// Raw header text, which may be null; the Header getter turns null into an empty string so
        /// callers can test Length.
        /// </summary>
        private string _header;
        private string _footer;
        private bool _hCenter;
        private bool _vCenter;
        private double _marginLeft;
        private double _marginRight;
        private double _marginTop;
        private double _marginBottom;
        private bool _printHeaders;
        private bool _printGridlines;
        /// <summary>
        /// Percent scale; the getter reports anything below 10, including a 0 read from a file, as
        /// 10.
        /// </summary>
        private short _scalingFactor;
        private short _startPage;
        /// <summary>
        /// A value of -1 means no paper size was chosen; the PaperKind getter then reports A4, and
        /// Write writes that.
        /// </summary>
        internal short _paperSize;
        /// <summary>
        /// Pages across and down start at -1 from the constructor, which the getters report as 0.
        /// </summary>
        internal short _pagesAcross;
        internal short _pagesDown;
        /// <summary>
        /// Set only through AutoScale and cleared when ScalingFactor changes; AutoScale also reads
        /// the FitPrintoutToPageCounts bit of _wsBool.
        /// </summary>
        internal bool _autoScale;
        /// <summary>
        /// Bits of XLPrintFlags; Read loads them from 16 bits and Write stores them as a short in
        /// the SETUP record.
        /// </summary>
        private uint _options;
        private short _dpiX;
        private short _dpiY;
        private double _marginHeader;
        private double _marginFooter;
        private short _copies;
        /// <summary>
        /// Bits of WsBoolFlags, written as the WSBOOL record; a WSBOOL record in Read replaces the
        /// whole value.
        /// </summary>
        private short _wsBool;
        /// <summary>
        /// Bits of HeaderFooterFlags. Zero makes ScaleWithDocument and AlignWithMargins report
        /// true, and any nonzero value makes Write emit a HEADERFOOTER record.
        /// </summary>
        private ushort _hfFlags;
        private string _headerEven;
        private string _footerEven;
        private string _headerFirst;
        private string _footerFirst;
        // Pictures in headers and footers
        private XLPictureShape _leftHeaderPicture;
        private XLPictureShape _centerHeaderPicture;
        private XLPictureShape _rightHeaderPicture;
        private XLPictureShape _leftFooterPicture;
        private XLPictureShape _centerFooterPicture;
        private XLPictureShape _rightFooterPicture;

        #endregion Fields

        #region ICloneable

        /// <summary>
        /// The interface member forwards to the typed Clone below.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone();
        }
        /// <summary>
        /// MemberwiseClone is shallow, so the clone and the original share the same XLPictureShape
        /// objects; the strings and number fields are independent.
        /// </summary>
        public XLPrintSettings Clone()
        {
            return (XLPrintSettings)MemberwiseClone();
        }
        #endregion ICloneable

        #region Constructor

        public XLPrintSettings()
        {
            // A margin of -1 marks it as unset: Write skips that margin's record, and header and
            // footer margins fall back to values derived from top and bottom.
            MarginLeft = MarginRight = MarginTop = MarginBottom = MarginHeader = MarginFooter = -1;
            _options = (uint)XLPrintFlags.Portrait;
            // Reset sets the remaining defaults; the page counts are set afterwards because Reset
            // does not touch them.
            Reset();
            _pagesAcross = _pagesDown = -1;
            _wsBool = 0xCC1;
        }

        // set default flags for actual print driver
        private void Reset()
        {
            // Restores the driver defaults: Portrait on, 100 percent scale, no paper size, one
            // copy, no header/footer flags, and 600 by 600 resolution. It runs from the
            // constructor and from Read when a SETUP record has UnInitialized set. Margins and the
            // other option bits are left as they are.
            SetFlag(XLPrintFlags.Portrait, true);
            _scalingFactor = 100;
            _paperSize = -1;
            _copies = 1;
            _hfFlags = 0;
            _dpiX = 600;
            _dpiY = 600;
        }

        #endregion Constructor

        #region Public members

        /// <summary>
        /// String used as this part of a Sheet Header.
        /// </summary>
        public string Header
        {
            get
            {
                if (_header == null) return string.Empty;
                return _header;
            }
            set { _header = value; }
        }

        /// <summary>
        /// String used as this part of a Sheet Footer.
        /// </summary>
        public string Footer
        {
            get
            {
                if (_footer == null) return string.Empty;
                return _footer;
            }
            set { _footer = value; }
        }

        /// <summary>
        /// Center printed sheets horizontally when true.
        /// </summary>
        public bool CenterHorizontal
        {
            get { return _hCenter; }
            set { _hCenter = value; }
        }

        /// <summary>
        /// Center printed sheets vertically when true.
        /// </summary>
        public bool CenterVertical
        {
            get { return _vCenter; }
            set { _vCenter = value; }
        }

        /// <summary>
        /// The size of the Sheet's left margin (in inches).
        /// </summary>
        public double MarginLeft
        {
            get { return _marginLeft; }
            set { _marginLeft = value; }
        }

        /// <summary>
        /// The size of the Sheet's right margin (in inches).
        /// </summary>
        public double MarginRight
        {
            get { return _marginRight; }
            set { _marginRight = value; }
        }

        /// <summary>
        /// The size of the Sheet's top margin (in inches).
        /// </summary>
        public double MarginTop
        {
            get { return _marginTop; }
            set { _marginTop = value; }
        }

        /// <summary>
        /// The size of the Sheet's bottom margin (in inches).
        /// </summary>
        public double MarginBottom
        {
            get { return _marginBottom; }
            set { _marginBottom = value; }
        }

        /// <summary>
        /// The size of the Sheet's header's margin (in inches).
        /// </summary>
        public double MarginHeader
        {
            get { return _marginHeader; }
            set { _marginHeader = value; }
        }

        /// <summary>
        /// The size of the Sheet's footer's margin (in inches).
        /// </summary>
        public double MarginFooter
        {
            get { return _marginFooter; }
            set { _marginFooter = value; }
        }

        /// <summary>
        /// Determines whether or not to include column and row headers in the printout.
        /// </summary>
        public bool PrintHeaders
        {
            get { return _printHeaders; }
            set { _printHeaders = value; }
        }

        /// <summary>
        /// Determines whether or not to include gridlines in the printout.
        /// </summary>
        public bool PrintGridlines
        {
            get { return _printGridlines; }
            set { _printGridlines = value; }
        }

        /// <summary>
        /// Paper kind (size).
        /// </summary>
        public PaperKind PaperKind
        {
            get
            {
                // A negative stored size maps to A4. The setter casts the enum value to short.
                return _paperSize >= 0 ? (PaperKind)_paperSize : PaperKind.A4;
            }
            set
            {
                _paperSize = (short)value;
            }
        }

        /// <summary>
        /// Scaling factor in percents, should be between 10 and 400. Can be ignored if AutoScale is true.
        /// </summary>
        public int ScalingFactor
        {
            get
            {
                return _scalingFactor < 10 ? 10 : _scalingFactor;
            }
            set
            {
                // Only a changed value clears _autoScale. The FitPrintoutToPageCounts bit in
                // _wsBool stays as it is, so AutoScale can still report true after this.
                if (_scalingFactor != (short)value)
                {
                    _scalingFactor = (short)value;
                    _autoScale = false;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether a sheet will be automatically scaled to fit printable area of a page.
        /// </summary>
        public bool AutoScale
        {
            get
            {
                // True when either the _autoScale field or the fit-to-page bit is set. For
                // example, a file with that bit set in WSBOOL reports true even though _autoScale
                // is false.
                return _autoScale || FitToPage;
            }
            set
            {
                // Sets or clears the fit-to-page bit together with the field, so FitToPage and
                // AutoScale agree after this setter runs.
                _wsBool = value ? (short)((ushort)_wsBool | (ushort)WsBoolFlags.FitPrintoutToPageCounts)
                    : (short)(_wsBool & (~(short)WsBoolFlags.FitPrintoutToPageCounts));
                _autoScale = value;
            }
        }

        /// <summary>
        /// Gets or sets whether to fit to specified pages number.
        /// </summary>
        internal bool FitToPage
        {
            // Reflects only the _wsBool bit, not the _autoScale field.
            get { return (_wsBool & (ushort)WsBoolFlags.FitPrintoutToPageCounts) != 0; }
            set
            {
                _wsBool = value ? (short)((ushort)_wsBool | (ushort)WsBoolFlags.FitPrintoutToPageCounts)
                    : (short)(_wsBool & (~(short)WsBoolFlags.FitPrintoutToPageCounts));
            }
        }

        /// <summary>
        /// Returns true if header or footer has some content.
        /// </summary>
        internal bool IsHeaderFooter
        {
            get
            {
                // Goes through the getters, which never return null, so any of the six strings
                // counts.
                return Header.Length > 0 || Footer.Length > 0 ||
                    HeaderEven.Length > 0 || FooterEven.Length > 0 ||
                    HeaderFirst.Length > 0 || FooterFirst.Length > 0;
            }
        }

        /// <summary>
        /// Keeps one header/footer flag in step with a pair of strings. It clears the flag only
        /// when both strings are null or empty, and sets it otherwise. Callers pass the new value
        /// and the other field's current value, because the field is assigned after this call. For
        /// example, HeaderEven "x" with FooterEven null sets DiffOddEven, and a later HeaderEven ""
        /// clears it again.
        /// </summary>
        private void SetHeaderFooterFlags(string header, string footer, HeaderFooterFlags flags)
        {
            if (string.IsNullOrEmpty(header) && string.IsNullOrEmpty(footer))
            {
                _hfFlags &= (ushort)~flags;
                return;
            }
            _hfFlags |= (ushort)flags;
        }

        /// <summary>
        /// String for the even page header (footer flags are revised accordingly).
        /// </summary>
        public string HeaderEven
        {
            get
            {
                if (_headerEven == null) return string.Empty;
                return _headerEven;
            }
            set
            {
                // The new value is passed here because _headerEven still holds the old one.
                SetHeaderFooterFlags(value, _footerEven, HeaderFooterFlags.DiffOddEven);
                _headerEven = value;
            }
        }

        /// <summary>
        /// String for the even page footer (footer flags are revised accordingly).
        /// </summary>
        public string FooterEven
        {
            get
            {
                if (_footerEven == null) return string.Empty;
                return _footerEven;
            }
            set
            {
                // The order is reversed here, since the footer is the string being changed.
                SetHeaderFooterFlags(_headerEven, value, HeaderFooterFlags.DiffOddEven);
                _footerEven = value;
            }
        }

        /// <summary>
        /// String for the first page header (footer flags are revised accordingly).
        /// </summary>
        public string HeaderFirst
        {
            get
            {
                if (_headerFirst == null) return string.Empty;
                return _headerFirst;
            }
            set
            {
                SetHeaderFooterFlags(value, _footerFirst, HeaderFooterFlags.DiffFirst);
                _headerFirst = value;
            }
        }

        /// <summary>
        /// String for the first page footer (footer flags are revised accordingly).
        /// </summary>
        public string FooterFirst
        {
            get
            {
                if (_footerFirst == null) return string.Empty;
                return _footerFirst;
            }
            set
            {
                SetHeaderFooterFlags(_headerFirst, value, HeaderFooterFlags.DiffFirst);
                _footerFirst = value;
            }
        }

        /// <summary>
        /// Gets or sets whether the header and footer will be scaled if the rest of the document is scaled.
        /// </summary>
        public bool ScaleWithDocument
        {
            get
            {
                // Zero flags mean no HEADERFOOTER data exists, and then the option is reported as
                // on. Once any bit is set, only the ScaleWithDoc bit decides.
                if (_hfFlags == 0) return true;
                return (_hfFlags & (ushort)HeaderFooterFlags.ScaleWithDoc) != 0;
            }
            set
            {
                _hfFlags = value ? (ushort)(_hfFlags | (ushort)HeaderFooterFlags.ScaleWithDoc) :
                    (ushort)(_hfFlags & (~(ushort)HeaderFooterFlags.ScaleWithDoc));
            }
        }

        /// <summary>
        /// Gets or sets whether the header and footer have the same left and right margins as the sheet.
        /// </summary>
        public bool AlignWithMargins
        {
            get
            {
                // Same rule as ScaleWithDocument: zero flags report true; otherwise the
                // AlignMargins bit decides.
                if (_hfFlags == 0) return true;
                return (_hfFlags & (ushort)HeaderFooterFlags.AlignMargins) != 0;
            }
            set
            {
                _hfFlags = value ? (ushort)(_hfFlags | (ushort)HeaderFooterFlags.AlignMargins) :
                    (ushort)(_hfFlags & (~(ushort)HeaderFooterFlags.AlignMargins));
            }
        }

        /// <summary>
        /// Specifies outline buttons below the detail. Applicable to sheet only.
        /// </summary>
        internal bool OutlinesBelow
        {
            // Reads and writes the OutlineButtonsBelow bit of _wsBool, the same bitfield used by
            // WSBOOL.
            get { return (_wsBool & (ushort)WsBoolFlags.OutlineButtonsBelow) != 0; }
            set
            {
                _wsBool = value ? (short)((ushort)_wsBool | (ushort)WsBoolFlags.OutlineButtonsBelow) :
                    (short)(_wsBool & (~(short)WsBoolFlags.OutlineButtonsBelow));
            }
        }

        /// <summary>
        /// Specifies outline buttons right of the detail. Applicable to sheet only.
        /// </summary>
        internal bool OutlinesRight
        {
            get { return (_wsBool & (ushort)WsBoolFlags.OutlineButtonsRight) != 0; }
            set
            {
                _wsBool = value ? (short)((ushort)_wsBool | (ushort)WsBoolFlags.OutlineButtonsRight) :
                    (short)(_wsBool & (~(short)WsBoolFlags.OutlineButtonsRight));
            }
        }

        /// <summary>
        /// Can be used to override Excel's page numbering for current sheet.
        /// Default value is 1.
        /// </summary>
        public int StartPage
        {
            get
            {
                // A zero or negative stored value, as from a fresh object, reads back as 1.
                return _startPage <= 0 ? 1 : _startPage;
            }
            set
            {
                // Values below 1 only clear the CustomStartPage flag; the stored _startPage keeps
                // its previous value.
                if (value < 1)
                {
                    value = 1;
                    SetFlag(XLPrintFlags.CustomStartPage, false);
                    return;
                }
                _startPage = (short)value;
                // Any explicit start page of 1 or more marks the numbering as custom in _options.
                SetFlag(XLPrintFlags.CustomStartPage, true);
            }
        }

        /// <summary>
        /// Determines the number of pages across which the printout should appear.
        /// </summary>
        public int FitPagesAcross
        {
            get
            {
                // The constructor's -1 reads back as 0.
                return _pagesAcross < 0 ? 0 : _pagesAcross;
            }
            set
            {
                // Negative counts clamp to 0. A changed positive count turns AutoScale on, which
                // also sets the fit-to-page bit. Setting 0 never turns AutoScale off.
                if (value < 0) value = 0;
                if (_pagesAcross != (short)value)
                {
                    _pagesAcross = (short)value;
                    if (value > 0) AutoScale = true;
                }
            }
        }

        /// <summary>
        /// Determines the number of pages down which the printout should appear.
        /// </summary>
        public int FitPagesDown
        {
            get
            {
                return _pagesDown < 0 ? 0 : _pagesDown;
            }
            set
            {
                // Same rule as FitPagesAcross: negatives clamp to 0, and a changed positive count
                // switches AutoScale on.
                if (value < 0) value = 0;
                if (_pagesDown != (short)value)
                {
                    _pagesDown = (short)value;
                    if (value > 0) AutoScale = true;
                }
            }
        }

        public int Copies
        {
            get
            {
                // Zero or negative counts read as 1. Since the setter clamps negatives to 0,
                // setting 0 or less reads back and is written as 1.
                return _copies <= 0 ? 1 : _copies;
            }
            set
            {
                if (value < 0) value = 0;
                _copies = (short)value;
            }
        }

        /// <summary>
        /// When <b>PrintPagesInRows</b> is true the printout should appear from left to right and then top to bottom.
        /// </summary>
        public bool PrintPagesInRows
        {
            get { return GetFlag(XLPrintFlags.PrintPagesInRows); }
            set { SetFlag(XLPrintFlags.PrintPagesInRows, value); }
        }

        /// <summary>
        /// When <b>Landscape</b> is true the printout should be in landscape mode.
        /// </summary>
        public bool Landscape
        {
            // Landscape only when neither DefaultOrientation nor Portrait is set; a file that
            // leaves orientation to the default reports false.
            get { return !GetFlag(XLPrintFlags.DefaultOrientation) && !GetFlag(XLPrintFlags.Portrait); }
            set
            {
                // Clearing DefaultOrientation makes the chosen orientation explicit, so the getter
                // then reflects exactly the value set.
                SetFlag(XLPrintFlags.Portrait, !value);
                SetFlag(XLPrintFlags.DefaultOrientation, false);
            }
        }

        /// <summary>
        /// When <b>BlackAndWhite</b> is true the printout's pages will contain no gray shading (in monochrome only).
        /// </summary>
        public bool BlackAndWhite
        {
            // Maps to the BackAndWhite bit of _options.
            get { return GetFlag(XLPrintFlags.BackAndWhite); }
            set { SetFlag(XLPrintFlags.BackAndWhite, value); }
        }

        /// <summary>
        /// When <b>DraftQuality</b> is true the printout's pages will printed without gridlines and images.
        /// </summary>
        public bool DraftQuality
        {
            get { return GetFlag(XLPrintFlags.DraftQuality); }
            set { SetFlag(XLPrintFlags.DraftQuality, value); }
        }

        /// <summary>
        /// Picture for header left section.
        /// </summary>
        public object HeaderPictureLeft
        {
            // Returns the stored shape typed as object. The setter accepts an Image, an
            // XLPictureShape or null, and Correction then updates the text.
            get { return _leftHeaderPicture; }
            set { SetHeaderFooterPicture(value, ref _leftHeaderPicture); }
        }

        /// <summary>
        /// Picture for header center section.
        /// </summary>
        public object HeaderPictureCenter
        {
            get { return _centerHeaderPicture; }
            set { SetHeaderFooterPicture(value, ref _centerHeaderPicture); }
        }

        /// <summary>
        /// Picture for header right section.
        /// </summary>
        public object HeaderPictureRight
        {
            get { return _rightHeaderPicture; }
            set { SetHeaderFooterPicture(value, ref _rightHeaderPicture); }
        }

        /// <summary>
        /// Picture for footer left section.
        /// </summary>
        public object FooterPictureLeft
        {
            get { return _leftFooterPicture; }
            set { SetHeaderFooterPicture(value, ref _leftFooterPicture); }
        }

        /// <summary>
        /// Picture for footer center section.
        /// </summary>
        public object FooterPictureCenter
        {
            get { return _centerFooterPicture; }
            set { SetHeaderFooterPicture(value, ref _centerFooterPicture); }
        }

        /// <summary>
        /// Picture for footer right section.
        /// </summary>
        public object FooterPictureRight
        {
            get { return _rightFooterPicture; }
            set { SetHeaderFooterPicture(value, ref _rightFooterPicture); }
        }

        /// <summary>
        /// Null clears the slot. An XLPictureShape is stored as given, and an Image is wrapped in a
        /// new XLPictureShape. Any other type throws ArgumentException before the field changes.
        /// Each accepted value runs Correction, which only adds "&amp;G" codes, so clearing a
        /// picture leaves an "&amp;G" already in the text in place.
        /// </summary>
        private void SetHeaderFooterPicture(object value, ref XLPictureShape pictureField)
        {
            if (value == null)
            {
                pictureField = null;
                Correction();
                return;
            }
            XLPictureShape pic = value as XLPictureShape;
            if (pic != null)
            {
                pictureField = pic;
                Correction();
                return;
            }
            Image img = value as Image;
            if (img != null)
            {
                pictureField = new XLPictureShape(img);
                Correction();
                return;
            }
            throw new ArgumentException("Header/FooterPicture value must be Image or XLPictureShape.");
        }

        #endregion Public members

        #region Internal members

        /// <summary>
        /// Handles the single record at br.Code per call. GRIDSET and unknown codes are ignored
        /// without reading.
        /// </summary>
        internal void Read(BiffReader br)
        {
            switch (br.Code)
            {
                case BiffCode.HEADER:
                    _header = br.ReadString();
                    break;
                case BiffCode.FOOTER:
                    _footer = br.ReadString();
                    break;

                case BiffCode.HCENTER:
                    _hCenter = br.ReadInt16() != 0;
                    break;
                case BiffCode.VCENTER:
                    _vCenter = br.ReadInt16() != 0;
                    break;

                case BiffCode.LEFTMARGIN:
                    _marginLeft = br.ReadDouble();
                    break;
                case BiffCode.RIGHTMARGIN:
                    _marginRight = br.ReadDouble();
                    break;
                case BiffCode.TOPMARGIN:
                    _marginTop = br.ReadDouble();
                    break;
                case BiffCode.BOTTOMMARGIN:
                    _marginBottom = br.ReadDouble();
                    break;

                case BiffCode.PRINTHEADERS:
                    _printHeaders = br.ReadInt16() != 0;
                    break;
                case BiffCode.PRINTGRIDLINES:
                    _printGridlines = br.ReadInt16() != 0;
                    break;
                case BiffCode.WSBOOL:
                    // Replaces every _wsBool bit, including fit-to-page, so AutoScale then follows
                    // the file; _autoScale is not changed.
                    _wsBool = br.ReadInt16();
                    break;

                case BiffCode.SETUP:
                    // The SETUP fields are read in the same order Write emits them further down.
                    _paperSize = br.ReadInt16();
                    _scalingFactor = br.ReadInt16();
                    _startPage = br.ReadInt16();
                    _pagesAcross = br.ReadInt16();
                    _pagesDown = br.ReadInt16();
                    _options = (uint)br.ReadUInt16();
                    _dpiX = br.ReadInt16();
                    _dpiY = br.ReadInt16();
                    _marginHeader = br.ReadDouble();
                    _marginFooter = br.ReadDouble();
                    _copies = br.ReadInt16();
                    // An uninitialized setup replaces the paper size, scale, copies, resolution
                    // and header/footer flags just read with Reset's defaults; the header and
                    // footer margins read above are kept.
                    if (GetFlag(XLPrintFlags.UnInitialized))
                    {
                        Reset();
                    }
                    break;

                case BiffCode.HEADERFOOTER:
                    // These fields are read only to move the reader past them.
                    br.ReadInt16(); // options, see MSDN
                    br.ReadInt16(); // index of XF for string
                    br.ReadInt32(); // data size
                    br.ReadInt32(); // reserved
                    // The GUID is built and discarded; this only consumes its 16 bytes.
                    new Guid(br.ReadBytes(16)); // document UUID
                    _hfFlags = br.ReadUInt16();
                    // The four lengths only decide which strings follow. Present strings are read
                    // in the order even header, even footer, first header, first footer.
                    short evenHeaderLen = br.ReadInt16();
                    short evenFooterLen = br.ReadInt16();
                    short firstHeaderLen = br.ReadInt16();
                    short firstFooterLen = br.ReadInt16();
                    // we need to know how many of these values filled
                    if (evenHeaderLen > 0)
                        HeaderEven = br.ReadString();
                    if (evenFooterLen > 0)
                        FooterEven = br.ReadString();
                    if (firstHeaderLen > 0)
                        HeaderFirst = br.ReadString();
                    if (firstFooterLen > 0)
                        FooterFirst = br.ReadString();
                    break;

                case BiffCode.GRIDSET: break;
                default: break;
            }
        }
        
        /// <summary>
        /// Correction runs first so picture codes reach the written text. WSBOOL and SETUP are
        /// always written. Header, footer, centering and margin records appear only when they are
        /// set, and HEADERFOOTER only when _hfFlags is nonzero.
        /// </summary>
        internal void Write(BiffWriter bw)
        {
            Correction();

            bw.Open(BiffCode.WSBOOL);
            bw.Write(_wsBool);
            bw.Close();

            if (Header != null && Header.Length > 0)
            {
                bw.Open(BiffCode.HEADER);
                bw.Write(Header);
                bw.Close();
            }
            if (Footer != null && Footer.Length > 0)
            {
                bw.Open(BiffCode.FOOTER);
                bw.Write(Footer);
                bw.Close();
            }

            if (CenterHorizontal)
            {
                bw.Open(BiffCode.HCENTER);
                bw.Write((short)1);
                bw.Close();
            }
            if (CenterVertical)
            {
                bw.Open(BiffCode.VCENTER);
                bw.Write((short)1);
                bw.Close();
            }

            // The -1 default is negative, so unset margins produce no record.
            if (MarginLeft >= 0)
            {
                bw.Open(BiffCode.LEFTMARGIN);
                bw.Write(MarginLeft);
                bw.Close();
            }
            if (MarginRight >= 0)
            {
                bw.Open(BiffCode.RIGHTMARGIN);
                bw.Write(MarginRight);
                bw.Close();
            }
            if (MarginTop >= 0)
            {
                bw.Open(BiffCode.TOPMARGIN);
                bw.Write(MarginTop);
                bw.Close();
            }
            if (MarginBottom >= 0)
            {
                bw.Open(BiffCode.BOTTOMMARGIN);
                bw.Write(MarginBottom);
                bw.Close();
            }

            // An unset header margin falls back to half the top margin, and then to 0.5 if that is
            // still negative. For example, MarginTop 1.0 gives 0.5, while an unset MarginTop gives
            // -0.5 and so 0.5. The footer margin uses the bottom margin the same way.
            double marginHeader = MarginHeader;
            if (marginHeader < 0) marginHeader = MarginTop / 2;
            if (marginHeader < 0) marginHeader = 0.5;
            double marginFooter = MarginFooter;
            if (marginFooter < 0) marginFooter = MarginBottom / 2;
            if (marginFooter < 0) marginFooter = 0.5;

            // Cleared before SETUP is written, so a later Read of this output does not run Reset.
            SetFlag(XLPrintFlags.UnInitialized, false);
            bw.Open(BiffCode.SETUP);
            // The values go through the getters, so defaults are written: A4 for no paper size, at
            // least 10 percent, start page at least 1, 0 for unset page counts, and at least one
            // copy.
            bw.Write((short)PaperKind);
            bw.Write((short)ScalingFactor);
            bw.Write((short)StartPage);
            bw.Write((short)FitPagesAcross);
            bw.Write((short)FitPagesDown);
            bw.Write((short)_options);
            bw.Write(_dpiX);
            bw.Write(_dpiY);
            bw.Write(marginHeader);
            bw.Write(marginFooter);
            bw.Write((short)Copies);
            bw.Close();

            if (_hfFlags != 0)
            {
                // The leading fields are written as fixed values with an empty GUID. Read skips
                // them in the same layout.
                Guid wh = Guid.Empty;
                bw.Open(BiffCode.HEADERFOOTER);
                bw.Write((short)0x089C);
                bw.Write((short)0); // XF
                bw.Write((int)0); // data size
                bw.Write(0); // reserved
                bw.Write(wh.ToByteArray());
                bw.Write((short)_hfFlags);
                // The lengths are character counts, and each nonzero one is followed by its string
                // in the order Read expects.
                bw.Write((short)HeaderEven.Length);
                bw.Write((short)FooterEven.Length);
                bw.Write((short)HeaderFirst.Length);
                bw.Write((short)FooterFirst.Length);
                if (HeaderEven.Length > 0)
                    bw.Write(HeaderEven);
                if (FooterEven.Length > 0)
                    bw.Write(FooterEven);
                if (HeaderFirst.Length > 0)
                    bw.Write(HeaderFirst);
                if (FooterFirst.Length > 0)
                    bw.Write(FooterFirst);
                bw.Close();
            }
        }

        /// <summary>
        /// Tests one XLPrintFlags bit in _options.
        /// </summary>
        private bool GetFlag(XLPrintFlags flag)
        {
            return (_options & (uint)flag) != 0;
        }

        /// <summary>
        /// Sets or clears one XLPrintFlags bit in _options, leaving the others unchanged.
        /// </summary>
        private void SetFlag(XLPrintFlags flag, bool value)
        {
            if (value) _options = _options | (uint)flag;
            else _options = _options & (~(uint)flag);
        }

        /// <summary>
        /// Gets the number of PICTURE records in header/footer.
        /// </summary>
        internal int DrawingExCount
        {
            // Counts slots that hold a shape with a non-null Image; the is test also skips empty
            // slots. For example, a left header shape and a right footer shape, both with images,
            // give 2.
            get
            {
                int count = 0;
                if (HeaderPictureLeft is XLPictureShape && ((XLPictureShape)HeaderPictureLeft).Image != null) count++;
                if (HeaderPictureCenter is XLPictureShape && ((XLPictureShape)HeaderPictureCenter).Image != null) count++;
                if (HeaderPictureRight is XLPictureShape && ((XLPictureShape)HeaderPictureRight).Image != null) count++;
                if (FooterPictureLeft is XLPictureShape && ((XLPictureShape)FooterPictureLeft).Image != null) count++;
                if (FooterPictureCenter is XLPictureShape && ((XLPictureShape)FooterPictureCenter).Image != null) count++;
                if (FooterPictureRight is XLPictureShape && ((XLPictureShape)FooterPictureRight).Image != null) count++;
                return count;
            }
        }

        /// <summary>
        /// Routes a shape to a slot by the first two characters of its name: L, C or R for the
        /// section, then H for header or F for footer. For example, a name starting "CH" goes to
        /// the center header. Names shorter than two characters or with other prefixes return false
        /// and change nothing. Assigning through the properties runs Correction.
        /// </summary>
        internal bool SetPicture(XLPictureShape picture)
        {
            if (picture == null) return false;

            bool ret = false;

            switch (picture.Name.Length < 2 ? string.Empty : picture.Name.Substring(0, 2))
            {
                case "LH":
                    HeaderPictureLeft = picture;
                    ret = true;
                    break;
                case "CH":
                    HeaderPictureCenter = picture;
                    ret = true;
                    break;
                case "RH":
                    HeaderPictureRight = picture;
                    ret = true;
                    break;
                case "LF":
                    FooterPictureLeft = picture;
                    ret = true;
                    break;
                case "CF":
                    FooterPictureCenter = picture;
                    ret = true;
                    break;
                case "RF":
                    FooterPictureRight = picture;
                    ret = true;
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Some tuning before save.
        /// </summary>
        internal void Correction()
        {
            // Header and Footer are always rebuilt, even when empty. An empty header with a center
            // picture becomes "&C&G". The even and first-page strings are rebuilt only when
            // non-empty, so a picture alone never creates them. Assigning through the properties
            // re-runs SetHeaderFooterFlags.
            Header = GetHeaderCorrected(this.Header);
            Footer = GetFooterCorrected(this.Footer);

            if (HeaderEven.Length > 0)
                HeaderEven = GetHeaderCorrected(this.HeaderEven);
            if (FooterEven.Length > 0)
                FooterEven = GetFooterCorrected(this.FooterEven);
            if (HeaderFirst.Length > 0)
                HeaderFirst = GetHeaderCorrected(this.HeaderFirst);
            if (FooterFirst.Length > 0)
                FooterFirst = GetFooterCorrected(this.FooterFirst);
        }

        /// <summary>
        /// Splits the text into left, center and right sections and adds "&amp;G" to each section
        /// whose header picture has an image. It then joins them again in L, C, R order.
        /// </summary>
        private string GetHeaderCorrected(string value)
        {
            List<string> l, c, r;
            Parse(value, out l, out c, out r);
            Correction(_leftHeaderPicture, l);
            Correction(_centerHeaderPicture, c);
            Correction(_rightHeaderPicture, r);
            return Combine(l, c, r);
        }

        /// <summary>
        /// Same steps as GetHeaderCorrected, using the three footer pictures.
        /// </summary>
        private string GetFooterCorrected(string value)
        {
            List<string> l, c, r;
            Parse(value, out l, out c, out r);
            Correction(_leftFooterPicture, l);
            Correction(_centerFooterPicture, c);
            Correction(_rightFooterPicture, r);
            return Combine(l, c, r);
        }

        private static void Correction(XLPictureShape picrure, List<string> list)
        {
            // Contains matches whole list entries. A section already holding "&G" as a separate
            // piece, as Parse produces for "&L&G", is left alone.
            if (picrure != null && picrure.Image != null && !list.Contains("&G"))
            {
                list.Add("&G");
            }
        }

        /// <summary>
        /// Splits header/footer text into pieces that start at each '&amp;', with the '&amp;' put
        /// back. &amp;L, &amp;C and &amp;R switch the current section and are dropped. Other codes
        /// and plain text go to the current section, and text before any section code goes to
        /// center. For example, "Page &amp;P" gives center ["Page ", "&amp;P"], and Combine turns
        /// that into "&amp;CPage &amp;P".
        /// </summary>
        private static void Parse(string text, out List<string> left, out List<string> center, out List<string> right)
        {
            left = new List<string>();
            center = new List<string>();
            right = new List<string>();

            if (text == null || text.Length == 0)
                return;

            List<string> currentList = null;
            string[] arr = text.Split('&');
            if (arr.Length == 1)
            {
                // Text with no '&' at all becomes the whole center section.
                center.Add(arr[0]);
                return;
            }
            for (int i = 0; i < arr.Length; i++)
            {
                // An empty piece, from "&&" or a trailing '&', becomes "&" and is added to the
                // current section without switching it. An empty first piece adds nothing because
                // no section is current yet.
                string s = (i > 0 ? "&" + arr[i] : arr[i]);
                if (arr[i].Length > 0)
                {
                    // Only upper-case L, C and R are section codes here; any other code stays in
                    // the text of the current section.
                    if (s.StartsWith("&L"))
                    {
                        s = s.Substring(2);
                        currentList = left;
                    }
                    else if (s.StartsWith("&C"))
                    {
                        s = s.Substring(2);
                        currentList = center;
                    }
                    else if (s.StartsWith("&R"))
                    {
                        s = s.Substring(2);
                        currentList = right;
                    }
                    else if (currentList == null)
                    {
                        currentList = center;
                    }
                }
                if (currentList != null)
                    currentList.Add(s);
            }
        }

        /// <summary>
        /// Writes each non-empty section behind its code in fixed order L, C, R and leaves empty
        /// ones out. Three empty lists give an empty string.
        /// </summary>
        private static string Combine(List<string> left, List<string> center, List<string> right)
        {
            StringBuilder ret = new StringBuilder();
            if (left != null && left.Count > 0)
            {
                ret.Append("&L");
                foreach (string s in left)
                    ret.Append(s);
            }
            if (center != null && center.Count > 0)
            {
                ret.Append("&C");
                foreach (string s in center)
                    ret.Append(s);
            }
            if (right != null && right.Count > 0)
            {
                ret.Append("&R");
                foreach (string s in right)
                    ret.Append(s);
            }
            return ret.ToString();
        }

        #endregion Internal members

        #region XLPrintFlags

        /// <summary>
        /// Bits of _options, used through GetFlag and SetFlag and stored in the SETUP record.
        /// </summary>
        [Flags]
        private enum XLPrintFlags
        {
            PrintPagesInRows = 0x01,
            Portrait = 0x02,
            UnInitialized = 0x04,
            BackAndWhite = 0x08,
            DraftQuality = 0x10,
            PrintCellNotes = 0x10,
            DefaultOrientation = 0x40,
            CustomStartPage = 0x80
        }

        #endregion XLPrintFlags

        #region WsBoolFlags
        /// <summary>
        /// Bits of _wsBool, stored in the WSBOOL record and used by FitToPage, AutoScale and the
        /// outline properties.
        /// </summary>
        [Flags]
        private enum WsBoolFlags
        {
            ShowPageBreaks = 0x0001,
            DialogSheet = 0x0010,
            OutlineAutoStyles = 0x0020,
            OutlineButtonsBelow = 0x0040,
            OutlineButtonsRight = 0x0080,
            FitPrintoutToPageCounts = 0x100,
            DontSaveExternalLinks = 0x0200,
            RowOutlineSymbols = 0x0400,
            ColumnOutlineSymbols = 0x0800,
            AlternateEvaluation = 0x4000,
            AlternateFormulas = 0x8000,
        }
        #endregion WsBoolFlags

        #region HeaderFooterFlags
        /// <summary>
        /// Bits of _hfFlags, stored in the HEADERFOOTER record.
        /// </summary>
        [Flags]
        private enum HeaderFooterFlags
        {
            // HeaderFooter record
            DiffOddEven = 0x0001,   // different headers for odd and even
            DiffFirst = 0x0002,     // different headers for first pages
            ScaleWithDoc = 0x0004,  // scale the headers/footers
            AlignMargins = 0x0008,  // footers line up with margins
        }
        #endregion HeaderFooterFlags
    }
    #endregion
}
