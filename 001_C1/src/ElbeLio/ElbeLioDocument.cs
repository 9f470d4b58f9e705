using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Text;
using System.IO;
using System.Xml;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Collections.Generic;
using C1.Zip;
using C1.Util;

#pragma warning disable CS1591

namespace C1.ElbeLio
{
    /// <summary>
    /// Enumerating the document hands out the root section's enumerator, so a foreach over a
    /// document walks the root section's entries, not only the current section.
    /// </summary>
    class ElbeLioDocument : Objects.IRtfContent, IEnumerable
    {
        #region delegates and events
        /// <summary>
        /// Signature of the hook kept in _customCallback: it receives the document, the metafile
        /// converter, one EMF+ record's type and flags and a BinaryReader, and returns a bool.
        /// </summary>
        internal delegate bool MetafileCallback(ElbeLioDocument document, RtfMetafileConverter meta, EmfPlusRecordType recordType, int flags, BinaryReader br);

        /// <summary>
        /// Raised by Add when the first page is opened, when a pending page break is consumed and
        /// when a section with a break is added; the argument wraps the content of the section that
        /// receives the following objects.
        /// </summary>
        public event RtfPageAddedHandler RtfPageAdded;
        internal virtual void OnRtfPageAdded(RtfPageAddedArgs e)
        {
            if (RtfPageAdded != null)
                RtfPageAdded(this, e);
        }
        #endregion

        #region fields
        internal const string XmlNameSpace = "http://schemas.microsoft.com/office/word/2003/wordml";
        internal const string XmlXNameSpace = "http://schemas.microsoft.com/office/word/2003/auxHint";
        internal const string DefaultFontName = "Times New Roman";        
        /// <summary>
        /// Optional record hook; the constructor leaves it null.
        /// </summary>
        internal MetafileCallback _customCallback;

        /// <summary>
        /// Backing field for Hyperlink, which reads null back as an empty string; stroked shapes
        /// and images copy the value current when they are drawn, while fills do not.
        /// </summary>
        private string _hyperlink = null;
        /// <summary>
        /// Root of the model: it owns the font, colour and style tables and the list table, holds
        /// the top-level entries, and tracks CurrentPageIndex.
        /// </summary>
        private Objects.RtfInnerDocument _mainSection;
        private RtfHorizontalAlignment _alignment;

        /// <summary>
        /// Canvas that drawing calls put their shapes on; it enters the current section only
        /// through AddReducedCurrentCanvas or DrawMetafile.
        /// </summary>
        private Objects.RtfDrawingCanvas _canvas;
        /// <summary>
        /// Section that Add fills; it starts as the root, is replaced by Add(RtfSection), and
        /// SetPageSettings can swap in a section that is not yet attached to the root.
        /// </summary>
        private Objects.RtfSection _section;

        private Pen _pen;
        private Font _font;
        private Color _color;
        private FillMode _fillMode;

        /// <summary>
        /// Exposed as IsFullRead and IsFullWrite; both start true.
        /// </summary>
        private bool _fullWrite;
        private bool _fullRead;
        /// <summary>
        /// _newPage is consumed by the next non-section Add, which then inserts a page break or
        /// attaches a changed section. _newDocument is true until that first Add, which opens the
        /// first page without inserting a break. _sectionChanged is set by SetPageSettings.
        /// </summary>
        private bool _newLine;
        private bool _newPage;
        private bool _newColumn;
        private bool _newDocument;
        private bool _sectionChanged;
        /// <summary>
        /// Exposed as FitShapesToText; the constructor sets it to true.
        /// </summary>
        private bool _fitShapesToText;
        private bool _landscape;
        /// <summary>
        /// Scale from metafile size to target size, set by MetafileToCanvas; both start at 1.
        /// </summary>
        private float _xFactor;
        private float _yFactor;

        /// <summary>
        /// Last shape created or picked by a draw or fill call. Fill and image calls inspect it to
        /// decide whether to decorate it rather than add a new shape, and the Shape... setters
        /// throw while it is null.
        /// </summary>
        private Objects.RtfShape _shape;
        /// <summary>
        /// Non-null only between BeginPath and EndPath; while set, line, polyline, polygon, Bézier
        /// and arc calls append points to it instead of creating shapes.
        /// </summary>
        private Objects.RtfPathShape _pathShape;

        /// <summary>
        /// List level and list id; AddListTexts sets ListId from GetListId.
        /// </summary>
        private int _listLevel;
        private int _listId;

        /// <summary>
        /// Stored by SetClipRect and reset to RectangleF.Empty by ResetClipRect.
        /// </summary>
        private RectangleF _clipRect;
        private float _indentLeft;
        private float _indentRight;
        /// <summary>
        /// Indent per list level; GetListTemplate multiplies it by the level number, so the default
        /// 36 gives 36, 72 and so on up to 324 for level 9.
        /// </summary>
        private float _indentListLevel;

        /// <summary>
        /// Starts as the installed UI culture; the CurrentCulture setter overwrites it only while
        /// it is the invariant culture.
        /// </summary>
        private CultureInfo _defaultCulture;
        /// <summary>
        /// First font that SetFont receives with init false; list level number text uses it.
        /// </summary>
        private Font _defaultFont;
        private Color _foreColor;
        private Color _backColor;
        /// <summary>
        /// Named theme colour arrays. SetColorSchema always stores arrays of DefaultColorSchema's
        /// length, and GetColorSchema falls back to the default array for names not stored here.
        /// </summary>
        private Dictionary<string, Color[]> _colorSchemas;

        /// <summary>
        /// Each constructor call overwrites this with the new document; DefaultDocument creates one
        /// only if none has been built yet.
        /// </summary>
        internal static ElbeLioDocument _defaultDocument;
        /// <summary>
        /// Row r holds the text for digit value r+1, and the columns are thousands, hundreds, tens
        /// and units. Only the thousands column reaches 5 (MMMMM), so rows 5 to 8 hold null there,
        /// and IntToRoman accepts only values below 6000.
        /// </summary>
        private static string[,] _romanDigits = {
                                                    { "M", "C", "X", "I" },
                                                    { "MM", "CC", "XX", "II" },
                                                    { "MMM", "CCC", "XXX", "III" },
                                                    { "MMMM", "CD", "XL", "IV" },
                                                    { "MMMMM", "D", "L", "V" },
                                                    { null, "DC", "LX", "VI" },
                                                    { null, "DCC", "LXX", "VII" },
                                                    { null, "DCCC", "LXXX", "VIII" },
                                                    { null, "CM", "XC", "IX" },
                                                };
        /// <summary>
        /// Characters where BreakLines may end a line. A space, hyphen or tab stays at the end of
        /// the line it closes, while CR and LF are dropped from the line text.
        /// </summary>
        private static string _breakChars = " -\t\n\r";

        /// <summary>
        /// Twelve theme slots in the order GetColorIndex(string) maps names: 0 window or bg1, 1
        /// window text or tx1, 2 and 3 the second background and text pair, 4 to 9 the six accents,
        /// 10 hyperlink, 11 followed hyperlink.
        /// </summary>
        internal static Color[] DefaultColorSchema = new Color[]{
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
            Color.FromArgb(255, 99, 0, 156) };
        /// <summary>
        /// The usual factor for approximating a quarter ellipse with one cubic Bézier: each control
        /// point lies this fraction of the radius away from its end point, along the tangent.
        /// </summary>
        private const double QT_PATH_KAPPA = 0.5522847498;
        #endregion

        #region ctor
        /// <summary>
        /// Uses the A4 entry of the paper table, 595.3 by 841.9.
        /// </summary>
        public ElbeLioDocument()
            : this(PaperKind.A4)
        {
            }

        /// <summary>
        /// Order matters here. The root section must exist before PageSize is set, because that
        /// property reads and writes _section. The canvas is created after the page size so that it
        /// covers the client area.
        /// </summary>
        public ElbeLioDocument(PaperKind paperKind)
        {
            // Every new document becomes the static default.
            _defaultDocument = this;

            _customCallback = null;
            _fitShapesToText = true;
            _xFactor = _yFactor = 1;
            _fullRead = _fullWrite = true;
            _newDocument = _newPage = true;
            _indentListLevel = 36f;
            _colorSchemas = new Dictionary<string, Color[]>();
            
            // Runs while _font is still null, so it only clears the alignment.
            CurrentReset();

            _section = _mainSection = new Objects.RtfInnerDocument(this);
            PageSize = GetPaperSizeInPoints(paperKind);

            ShapesWord2007Compatible = true;
            _canvas = CreateCanvas();

            _defaultCulture = CultureInfo.InstalledUICulture;
            _backColor = Color.FromArgb(0, 255, 255, 255);
            _foreColor = Color.FromArgb(255, 0, 0, 0);
            // Black is registered before white, so in a colour table that starts empty they take
            // indices 0 and 1.
            GetColorIndex(Color.FromArgb(255, 0, 0, 0));
            GetColorIndex(Color.FromArgb(255, 255, 255, 255));
            SetColor(Color.FromArgb(255, 0, 0, 0));
            SetPen(new Pen(Color.FromArgb(255, 0, 0, 0), 1f));
            // init is false, so this 12-size font becomes both the current font and DefaultFont.
            SetFont(new Font(DefaultFontName, 12, FontStyle.Regular, GraphicsUnit.Point), false);

            // Four base styles are registered: a paragraph style, a character style, a table style
            // with 5.4 left and right cell padding, and a list style.
            Objects.RtfParagraphStyle ds = new Objects.RtfParagraphStyle(Inner.Styles);
            ds.Name = "Normal";
            Inner.Styles.Add(ds);

            Objects.RtfCharacterStyle dfs = new Objects.RtfCharacterStyle(Inner.Styles);
            dfs.Name = "DefaultParagraphFont";
            dfs.Title = "Default Paragraph Font";
            dfs.Priority = 1;
            Inner.Styles.Add(dfs);

            Objects.RtfTableStyle ts = new Objects.RtfTableStyle(Inner.Styles);
            ts.Name = "TableNormal";
            ts.Title = "Normal Table";
            ts.Priority = 99;
            ts.Cell.LeftPadding = 5.4f;
            ts.Cell.RightPadding = 5.4f;
            Inner.Styles.Add(ts);

            Objects.RtfListStyle ls = new Objects.RtfListStyle(Inner.Styles);
            ls.Name = "NoList";
            ls.Title = "No List";
            ls.Priority = 99;
            Inner.Styles.Add(ls);
        }
        #endregion

        #region properties
        [C1Description("ElbeLioDocument.PageSize", "Specifies default page size for the document.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public SizeF PageSize
        {
            get { return _section.PageSize; }
            set
            {
                SizeF pgSize = _section.PageSize;
                // Assigning the size the section already has does nothing.
                if (pgSize != value)
                {
                    // A change under half a unit in both dimensions, or any change while the
                    // current section is still empty, is applied in place. Example: 595.3 to 595.5
                    // on a full section just resizes it.
                    if (_section.Content.Count == 0 ||
                        (Math.Abs(pgSize.Width - value.Width) < 0.5 && Math.Abs(pgSize.Height - value.Height) < 0.5))
                    {
                        _section.PageSize = value;
                    }
                    else
                    {
                        // Otherwise a new section carries the new size and the current section's
                        // margins. It is created only when the root already has entries; an empty
                        // root is resized in place.
                        Objects.RtfSection section = _mainSection.Count > 0 ? new Objects.RtfSection(_mainSection) : _mainSection;
                        section.PageSize = value;
                        section.LeftMargin   = _section.LeftMargin;
                        section.TopMargin    = _section.TopMargin;
                        section.RightMargin  = _section.RightMargin;
                        section.BottomMargin = _section.BottomMargin;
                        // The pending canvas is flushed first, so shapes already drawn stay with
                        // the old page size; Add then makes the new section current and counts its
                        // break as a page.
                        if (section != _mainSection)
                        {
                            AddReducedCurrentCanvas(true);
                            Add(section);
                        }
                    }
                }
            }
        }

        [DefaultValue(false)]
        public bool Landscape
        {
            get { return _landscape; }
            set 
            {
                // Width and height are swapped only when the current orientation disagrees with
                // the request, so a square page is never swapped and the flag is stored either
                // way. Example: 595.3 by 841.9 with true becomes 841.9 by 595.3. Only the current
                // section is changed.
                if (value && _section.PageSize.Width < _section.PageSize.Height ||
                    !value && _section.PageSize.Width > _section.PageSize.Height)
                {
                    _section.PageSize = new SizeF(_section.PageSize.Height, _section.PageSize.Width);
                }
                _landscape = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public int CurrentPageIndex
        {
            get { return _mainSection.CurrentPageIndex; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public int Version
        {
            get { return _mainSection.Version; }
            set { _mainSection.Version = value; }
        }

        public IC1WordInfo Info
        {
            get { return _mainSection.Info; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public string Hyperlink
        {
            get { return _hyperlink == null ? "" : _hyperlink; }
            set { _hyperlink = value; }
        }

        [DefaultValue("GrapeCity ElbeLio")]
        public string Creator
        {
            get { return _mainSection.Generator; }
            set { _mainSection.Generator = value; }
		}

        [DefaultValue(true)]
        public bool FitShapesToText
        {
            get { return _fitShapesToText; }
            set { _fitShapesToText = value; }
        }

        [DefaultValue(true)]
        public bool ShapesWord2007Compatible { get; set; }

        [DefaultValue(0f)]
        public float LeftIndent
        {
            get { return _indentLeft; }
            set { _indentLeft = value; }
        }

        [DefaultValue(0f)]
        public float RightIndent
        {
            get { return _indentRight; }
            set { _indentRight = value; }
        }

        [DefaultValue(36f)]
        public float ListLevelIndent
        {
            get { return _indentListLevel; }
            set { _indentListLevel = value; }
        }

        [DefaultValue(85.05f)]
        public float LeftMargin
        {
            get { return _section.LeftMargin; }
            set { _section.LeftMargin = value; }
        }

        [DefaultValue(42.55f)]
        public float RightMargin
        {
            get { return _section.RightMargin; }
            set { _section.RightMargin = value; }
        }

        [DefaultValue(56.7f)]
        public float TopMargin
        {
            get { return _section.TopMargin; }
            set { _section.TopMargin = value; }
        }

        [DefaultValue(56.7f)]
        public float BottomMargin
        {
            get { return _section.BottomMargin; }
            set { _section.BottomMargin = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public RectangleF ClientRectangle
        {
            get { return _section.ClientRectangle; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public Objects.RtfObject Current
        {
            get { return _section.Current; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public int Count
        {
            get { return _mainSection.Count; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public Objects.RtfSection MainSection
        {
            get { return _mainSection; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public Pen CurrentPen
        {
            get { return _pen; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public Color CurrentColor
        {
            get { return _color; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public Font CurrentFont
        {
            get { return _font; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public Objects.RtfShape CurrentShape
        {
            get { return _shape; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public Objects.RtfDrawingCanvas CurrentCanvas
        {
            get { return _canvas; }
            set { _canvas = value; }
        }

        public System.Globalization.CultureInfo CurrentCulture
        {
            get
            {
                return _mainSection.Culture;
            }
            set
            {
                // DefaultCulture follows the new value only while it is the invariant culture; the
                // root section's culture always changes.
                if (_defaultCulture == CultureInfo.InvariantCulture)
                    _defaultCulture = value;
                _mainSection.Culture = value;
            }
        }

        [DefaultValue(RtfHorizontalAlignment.Undefined)]
        public RtfHorizontalAlignment CurrentAlignment
        {
            get { return _alignment; }
            set { _alignment = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public Objects.RtfSection CurrentSection
        {
            get { return _section; }
            internal set { _section = value; }
        }

        internal Objects.RtfInnerDocument Inner
        {
            get { return _mainSection; }
        }

        internal float XFactor
        {
            get { return _xFactor; }
            set { _xFactor = value; }
        }

        internal float YFactor
        {
            get { return _yFactor; }
            set { _yFactor = value; }
        }

        internal bool IsFullRead
        {
            get { return _fullRead; }
            set { _fullRead = value; }
        }

        internal bool IsFullWrite
        {
            get { return _fullWrite; }
            set { _fullWrite = value; }
        }

        internal Color DefaultForeColor
        {
            get { return _foreColor; }
            set { _foreColor = value; }
        }

        internal Color DefaultBackColor
        {
            get { return _backColor; }
            set { _backColor = value; }
        }

        internal Font DefaultFont
        {
            get { return _defaultFont; }
            set { _defaultFont = value; }
        }

        internal CultureInfo DefaultCulture
        {
            get { return _defaultCulture; }
            set { _defaultCulture = value; }
        }

        internal bool SectionChanged
        {
            get { return _sectionChanged; }
            set { _sectionChanged = value; }
        }

        internal bool NewPage
        {
            get { return _newPage; }
            set { _newPage = value; }
        }

        internal bool NewLine
        {
            get { return _newLine; }
            set { _newLine = value; }
        }

        internal bool NewColumn
        {
            get { return _newColumn; }
            set { _newColumn = value; }
        }

        internal int ListLevel
        {
            get { return _listLevel; }
            set { _listLevel = value; }
        }

        internal int ListId
        {
            get { return _listId; }
            set { _listId = value; }
        }

        internal static ElbeLioDocument DefaultDocument
        {
            get
            {
                // Since constructors also store themselves here, this normally returns the most
                // recently created document and creates an A4 one only when none exists.
                if (_defaultDocument == null)
                    _defaultDocument = new ElbeLioDocument();
                return _defaultDocument;
            }
        }
        #endregion

        #region operations
        public void SetClipRect(RectangleF rc)
        {
            _clipRect = rc;
        }

        public void ResetClipRect()
        {
            _clipRect = RectangleF.Empty;
        }

        public void ParseRtfText(string text)
		{
            // Encoding.ASCII turns every character above 127 into '?', so text passed here must
            // carry non-ASCII characters as RTF escapes. Unlike LoadFromRtf, this method does not
            // clear the root before reading.
            using (MemoryStream ms = new MemoryStream(Encoding.ASCII.GetBytes(text), false))
			{
                RtfReader reader = new RtfReader(this, ms);
                if (reader != null)
                    _mainSection.Read(reader);
            }
		}

        public string ToRtfText()
		{
            // BeforeWrite flushes a pending canvas into the section first, so drawn shapes appear
            // in the returned text.
            BeforeWrite();
            return _mainSection.ToString();
		}

        public void Load(string fileName)
        {
            FileInfo fi = new FileInfo(fileName);
            // Extensions are compared in lower case; .txt and any other or absent extension are
            // read as plain text.
            string ext = fi.Extension.ToLower();
            switch (ext)
            {
                case ".docx":
                    LoadFromOpenXml(fileName);
                    break;
                case ".xml":
                    // FileShare.ReadWrite lets the file be opened even while another handle has it
                    // open for reading or writing.
                    using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        LoadFromXml(fs);
                    break;
                case ".rtf":
                    using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        LoadFromRtf(fs);
                    break;
                case ".txt":
                default:
                    using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        LoadFromText(fs);
                    break;
            }
        }

        public void LoadFromOpenXml(string fileName)
        {
            // Every loader clears the root first, so loading replaces the content instead of
            // appending to it.
            _mainSection.Clear();
            OpenXmlReader reader = new OpenXmlReader(this);
            reader.Load(fileName);
        }

        internal void LoadFromXml(Stream stream)
        {
            _mainSection.Clear();
            XmlTextReader reader = new XmlTextReader(stream);
            // With no resolver, external DTDs and entities that the XML refers to are not fetched.
            reader.XmlResolver = null;
            if (reader != null)
                _mainSection.Read(reader);
        }

        public void LoadFromOpenXml(Stream stream)
        {
            _mainSection.Clear();
            OpenXmlReader reader = new OpenXmlReader(this);
            // The zip wrapper is disposed once the reader is done with it.
            using (C1ZipFile zf = new C1ZipFile(stream))
                reader.Load(zf);
        }

        public void LoadFromRtf(Stream stream)
        {
            _mainSection.Clear();
			RtfReader reader = new RtfReader(this, stream);
            if (reader != null)
                _mainSection.Read(reader);
        }

        public void LoadFromText(Stream stream)
        {
            _mainSection.Clear();
            // true turns on byte-order-mark detection; without a mark, StreamReader falls back to
            // UTF-8.
            StreamReader reader = new StreamReader(stream, true);
            if (reader != null)
                _mainSection.Read(reader);
        }

        public void Save(string fileName)
        {
            FileInfo fi = new FileInfo(fileName);
            string ext = fi.Extension.ToLower();
            switch (ext)
            {
                case ".docx":
                    SaveToOpenXml(fileName);
                    break;
                case ".xml":
                    // FileMode.Create truncates an existing file. Save(string) writes XML for
                    // .xml, although Save(Stream, FileFormat) has no XML branch.
                    using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
                        SaveToXml(fs);
                    break;
                case ".rtf":
                    using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
                        SaveToRtf(fs, true);
                    break;
                case ".txt":
                default:
                    using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
                        SaveToText(fs);
                    break;
            }
        }

        public void Save(Stream stream, FileFormat format)
        {
            // OpenXml and Text have their own writers; Rtf and every other value are written as
            // RTF.
            switch(format)
            {
                case FileFormat.OpenXml :
                    SaveToOpenXml(stream);
                    return;
                case FileFormat.Rtf :
                    SaveToRtf(stream);
                    return;
                case FileFormat.Text :
                    SaveToText(stream);
                    return;
                default :
                    SaveToRtf(stream);
                    return;
            }
        }

        internal void SaveToOpenXml(string fileName)
        {
            BeforeWrite();
            OpenXmlWriter writer = new OpenXmlWriter(this);
            writer.Save(fileName);
        }

        internal void SaveToXml(Stream stream)
        {
            BeforeWrite();
            XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8);
            if (writer != null)
            {
                try
                {
                    _mainSection.Write(writer);
                }
                finally
                {
                    writer.Flush();
                    writer.Close();
                }
            }
        }

        internal void SaveToOpenXml(Stream stream)
        {
            BeforeWrite();
            OpenXmlWriter writer = new OpenXmlWriter(this);
            C1ZipFile zf = new C1ZipFile(stream, true);
            writer.Save(zf);
        }

        /// <summary>
        /// A MemoryStream target is written directly. Any other stream receives the RTF via a
        /// temporary MemoryStream, copied over as one block, and both paths pass closable false to
        /// the writer.
        /// </summary>
        internal void SaveToRtf(Stream stream)
        {
            bool dispose = false;
            MemoryStream ms = stream as MemoryStream;
            if (ms == null)
            {
                ms = new MemoryStream();
                dispose = true;
            }
            SaveToRtf(ms, false);
            if (dispose)
            {
                ms.Seek(0, System.IO.SeekOrigin.Begin);
                byte[] buffer = ms.ToArray();
                stream.Write(buffer, 0, buffer.Length);
                ms.Dispose();
            }
        }

        internal void SaveToRtf(Stream stream, bool closable)
		{
            BeforeWrite();
            using (RtfWriter writer = new RtfWriter(this, stream, closable))
            {
                _mainSection.Write(writer);
            }
		}

        public void SaveToText(Stream stream)
        {
            BeforeWrite();
            // Encoding.Default depends on runtime and system. Disposing the StreamWriter also
            // closes the caller's stream.
            using (StreamWriter writer = new StreamWriter(stream, Encoding.Default))
            {
                _mainSection.Write(writer);
            }
        }

        /// <summary>
        /// Runs before every save: the pending canvas is added without starting a new one, then the
        /// root prepares itself with this document.
        /// </summary>
        private void BeforeWrite()
        {
            AddReducedCurrentCanvas(false);
            _mainSection.BeforeWrite(this);
        }

        public void Clear()
        {
            _mainSection.Clear();
        }

        public IEnumerator GetEnumerator()
        {
            return _mainSection.GetEnumerator();
        }

        /// <summary>
        /// Same as passing null content, so the other document's entries go through Add and its
        /// page logic.
        /// </summary>
        public void Merging(ElbeLioDocument other)
		{
            Merging(other, null);
        }

        public void Merging(ElbeLioDocument other, Objects.IRtfContent content)
		{
            // Fonts go through SetFont with init false, so afterwards the current font is the last
            // entry of the other document's font table.
            foreach (Objects.RtfFont rf in other.Inner.Fonts)
			{
                SetFont(rf.Font, false);
            }
            foreach (Objects.RtfColor rc in other.Inner.Colors)
			{
                GetColorIndex(rc.Color);
            }
            foreach (Objects.RtfStyle s in other.Inner.Styles)
            {
                _mainSection.Styles.Add(s);
            }
            if (other.Inner.ListTable != null)
            {
                // A list table already here is replaced by the other one, not merged with it.
                _mainSection.ListTable = other.Inner.ListTable;
            }
            // With a target container the entries go straight into it; without one they pass
            // through Add, so a pending page break or section change applies to the first of them.
            foreach (Objects.RtfObject ro in other.Inner.Content)
			{
				if (content != null)
					content.Add(ro);
				else
					Add(ro);
            }
        }

        public void Add(Objects.RtfObject obj)
        {
            // A section becomes the current target and is appended to the root. A break on it
            // counts as a new page and raises the event, and adding it consumes any pending page
            // break and section change.
            if (obj is Objects.RtfSection)
            {
                _section = (Objects.RtfSection)obj;
                _mainSection.Add(_section);
                if (_section.SectionBreak != Objects.RtfSectionBreak.None)
                {
                    _mainSection.CurrentPageIndex++;
                    OnRtfPageAdded(new RtfPageAddedArgs(_section.Content));
                }
                _sectionChanged = false;
                _newPage = false;
            }
            else
            {
                // The first non-section object after construction opens page one: the event fires,
                // no break object is inserted.
                if (_newPage)
                {
                    if (_newDocument)
                    {
                        _sectionChanged = false;
                        _newDocument = false;
                        _newPage = false;
                        OnRtfPageAdded(new RtfPageAddedArgs(_section.Content));
                    }
                    else
                    {
                        _newPage = false;
                        // When SetPageSettings left a changed section pending and CurrentPageIndex
                        // is above 0, that section is attached to the root in place of a page
                        // break object.
                        if (CurrentPageIndex > 0 && _sectionChanged)
                        {
                            _mainSection.Add(_section);
                        }
                        else
                        {
                            _section.Add(new Objects.RtfPageBreak());
                            // A table placed right after a page break gets an empty paragraph
                            // inserted between the break and the table.
                            if (obj is Objects.RtfTable)
                                _section.Add(new Objects.RtfParagraph());
                        }
                        OnRtfPageAdded(new RtfPageAddedArgs(_section.Content));
                        _sectionChanged = false;
                    }
                    // Each consumed page, including the first, advances CurrentPageIndex by one.
                    _mainSection.CurrentPageIndex++;
                }
                // RtfEmpty is never stored, but adding one still consumes a pending page break and
                // raises the event.
                if (!(obj is Objects.RtfEmpty))
                {
                    _section.Add(obj);
                }
            }
        }

		/// <summary>
		/// Delegates to the current canvas; the returned shape does not become _shape.
		/// </summary>
		public Objects.RtfShape AddShape(C1.ElbeLio.Canvas.DrawingShape shape)
		{
			return _canvas.AddShape(shape);
		}

        /// <summary>
        /// Splits the value into thousands, hundreds, tens and units and looks up each non-zero
        /// digit in _romanDigits. Example: 1994 has digits 1, 9, 9, 4, giving M, CM, XC, IV, so
        /// MCMXCIV; 5000 gives MMMMM. Values below 1 or from 6000 up come back as decimal text.
        /// </summary>
        private static string IntToRoman(int value)
        {
            if (value < 1 || value >= 6000)
                return value.ToString();

            StringBuilder sb = new StringBuilder(15);
            for (int j = 0; j < 4; j++)
            {
                // k runs 1000, 100, 10, 1 as j goes from 0 to 3.
                int k = (int)Math.Pow(10, 3 - j);
                int i = (int)( value / k );
                value -= i * k;
                if (i > 0)
                {
                    sb.Append(_romanDigits[i - 1, j]);
                }
            }
            return sb.ToString();
        }

		/// <summary>
		/// Builds a level text template. All three bullet types return the same single character,
		/// None returns an empty string, and numbered types return %n. placeholders.
		/// </summary>
		private static string GetText(Objects.RtfListLevel listLevel)
		{
			switch (listLevel.ListType)
			{
				case RtfListType.Bullet:
					return "\uF0B7";
				case RtfListType.EnclosedCircle:
					return "\uF0B7";
				case RtfListType.FullWidthBullet:
					return "\uF0B7";
				case RtfListType.None:
					return String.Empty;
			}
			// The count of LevelNumbers decides how many placeholders there are, counted back from
			// the level. Example: Level 3 with three numbers gives %1.%2.%3.; Level 2 with two
			// gives %1.%2.; any other combination, such as Level 4 with four, gives just %4.
			int[] numbers = listLevel.LevelNumbers;
			if (numbers.Length == 3 && listLevel.Level >= 3)
				return String.Format("%{0}.%{1}.%{2}.",
					listLevel.Level - 2, listLevel.Level - 1, listLevel.Level);
			else if (numbers.Length == 2 && listLevel.Level >= 2)
				return String.Format("%{0}.%{1}.",
					listLevel.Level - 1, listLevel.Level);
			else
				return String.Format("%{0}.", listLevel.Level);
		}

        /// <summary>
        /// A positive ListId is returned unchanged. Otherwise the first template of the same list
        /// type in the owner table supplies the id (its ListId if positive, else its Id), and both
        /// templates keep it, so lists of one type share an id. The scan may find the template
        /// itself. With no owner table or no match the result is 0.
        /// </summary>
        internal int GetListId(Objects.RtfListTemplate template)
        {
            int lid = template.ListId;
            if (lid > 0)
                return lid;
            RtfListType type = template.ListType;
            lid = 0;
            Objects.RtfListTable table = template.Owner as Objects.RtfListTable;
            if (table != null)
            {
                for(int i=0; i < table.Count; i++)
                {
                    Objects.RtfListTemplate t = table[i] as Objects.RtfListTemplate;
                    if (t != null && t.ListType == type)
                    {
                        lid = t.ListId > 0 ? t.ListId : t.Id;
                        template.ListId = t.ListId = lid;
                        return lid;
                    }
                }
            }
            return lid;
        }

		/// <summary>
		/// Returns the first template of the given type in the root list table, creating the table
		/// on first use and a new nine-level template when the type is not yet present.
		/// </summary>
		internal Objects.RtfListTemplate GetListTemplate(RtfListType listType)
		{
            Objects.RtfListTemplate template = null;
            Objects.RtfListTable table = _mainSection.ListTable;
			if (table == null)
			{
                table = new Objects.RtfListTable(_mainSection);
                table.IsHybrid = false;
                _mainSection.ListTable = table;
			}
			else
			{
                for (int i = 0; i < table.Count; i++)
                {
                    Objects.RtfListTemplate t = table[i] as Objects.RtfListTemplate;
                    if (t != null && t.ListType == listType)
					{
                        template = t;
						break;
					}
				}
			}
			if (template == null)
			{
                template = new Objects.RtfListTemplate(table);
                // The template id is the table's hash code, so every template in one table gets
                // the same TemplateId.
                template.TemplateId = table.GetHashCode();
                template.LevelCount = 9;
                template.ListType = listType;
                table.Add(template);
                // Set after insertion, so the id is the 1-based position: the third template added
                // gets 3.
                template.ListId = table.Count;
                // For CardinalTextNumber each level appends i*2+3, giving [3], [3,5], [3,5,7] and
                // so on. For other types the list stays [1] at every level, because each later
                // pass only rewrites its single entry with count 1. GetText reads the length, so
                // only cardinal levels 2 and 3 get multi-part text.
                List<int> numbers = new List<int>();
                for (int i = 0; i < template.LevelCount; i++)
				{
                    Objects.RtfListLevel level = new Objects.RtfListLevel(template);
                    int levelNumber = i + 1;
					if (listType == RtfListType.CardinalTextNumber)
					{
						numbers.Add(i * 2 + 3);
                    }
                    else
                    {
                        int count = numbers.Count;
                        if (count > 0)
                            numbers[count - 1] = count;
                        else
                            numbers.Add(1 + count);
                    }
                    
                    level.StartAt = 1;
                    level.ListType = listType;
                    level.Level = levelNumber;
                    level.LevelNumbers = numbers.ToArray();
                    level.LevelText = GetText(level);

                    // With the default 36, level 1 indents 36 and level 9 indents 324; the single
                    // tab stop sits at the left indent.
                    float indent = levelNumber * ListLevelIndent;

                    List<float> indents = new List<float>();
                    indents.Add(indent);
                    level.Paragraph.TabIndents = indents.ToArray();
                    level.Paragraph.LeftIndent = indent;
                    level.Paragraph.Font = this.CurrentFont;

                    // Number text uses DefaultFont; the three bullet types switch to a fixed
                    // symbol font face of the same size and style.
                    Font f = DefaultFont;
					switch (listType)
					{
						case RtfListType.EnclosedCircle:
						case RtfListType.FullWidthBullet:
						case RtfListType.Bullet:
                            f = new Font("Symbol", f.Size, f.Style);
							break;
					}
                    level.Text.Font = f;
                    template.Add(level);
				}
			}
			return template;
        }

        /// <summary>
        /// Re-registers the current font and colour, gets or creates the template for the type and
        /// its shared list id, then adds one paragraph per pair through Add.
        /// </summary>
        public Objects.RtfListText[] AddListTexts(RtfListType listType, params KeyValuePair<int, string>[] pairs)
        {
            SetFont(_font, false);
            SetColor(_color);
            List<Objects.RtfListText> list = new List<Objects.RtfListText>();
            Objects.RtfListTemplate template = GetListTemplate(listType);
            StringFormat sf = new StringFormat();
            ListId = GetListId(template);
            for (int i = 0; i < pairs.Length; i++)
            {
                KeyValuePair<int, string> pair = pairs[i];
                Objects.RtfParagraph p = new Objects.RtfParagraph(_section);
                // A key above 0 puts a list marker at that level in front of the text and returns
                // it; a key of 0 or below gives a plain paragraph that is left out of the result.
                // Example: pairs (1,a), (0,b), (2,c) add three paragraphs and return two markers.
                if (pair.Key > 0)
                {
                    Objects.RtfListText l = new Objects.RtfListText(p.Content);
                    l.ListLevel = pair.Key;
                    l.ListId = ListId;
                    p.Add(l);
                    list.Add(l);
                }
                // The text follows the marker. The StringFormat is a new default one, so no
                // alignment or flow flags from the caller apply.
                SetParagraph(p, pair.Value, _font, sf, 0);
                Add(p);
            }
            return list.ToArray();
        }

        public Objects.RtfParagraph AddParagraph(string text)
        {
            return AddParagraph(text, _font, _color, _alignment);
        }

        public Objects.RtfParagraph AddParagraph(string text, Font font)
        {
            return AddParagraph(text, font, _color, _alignment);
        }

        public Objects.RtfParagraph AddParagraph(string text, Font font, Color clr)
        {
            return AddParagraph(text, font, clr, _alignment);
        }

        /// <summary>
        /// The font and colour become current before the paragraph is built, so later calls without
        /// them reuse these. The paragraph then goes through Add and its page logic.
        /// </summary>
        public Objects.RtfParagraph AddParagraph(string text, Font font, Color clr, RtfHorizontalAlignment align)
        {
            SetFont(font, false);
            SetColor(clr);
            Objects.RtfParagraph p = GetParagraph(text);
            p.Alignment = align;
            Add(p);
            return p;
        }

        public Objects.RtfPicture AddPicture(Image image)
        {
            return AddPicture(image, _alignment);
        }

        public Objects.RtfPicture AddPicture(Image image, RtfHorizontalAlignment align)
        {
            // An inline picture that goes into the flow of the current section through Add, not
            // onto the canvas.
            Objects.RtfPicture pic = new Objects.RtfPicture(_section, image);
            pic.Alignment = align;
            Add(pic);
            return pic;
		}

		/// <summary>
		/// Creates a floating picture shape with the given wrap and z-order and places it through
		/// Add, not on the current canvas.
		/// </summary>
		public Objects.RtfShape AddPicture(Image image, C1.ElbeLio.Canvas.ShapeWrapType wrap, C1.ElbeLio.Canvas.ZIndexType zIndex = C1.ElbeLio.Canvas.ZIndexType.Default)
		{
			var shape = new Objects.RtfPictureShape(image, -1, -1);
            shape.ZIndex = zIndex;
            shape.Wrap = wrap;
            Add(shape);
            return shape;
		}

        /// <summary>
        /// Start and end are added back to back, so the bookmark spans nothing.
        /// </summary>
        public void AddBookmark(string name)
        {
            AddBookmarkStart(name);
            AddBookmarkEnd(name);
        }

        public Objects.RtfBookmarkStart AddBookmarkStart(string name)
        {
            Objects.RtfBookmarkStart b = new Objects.RtfBookmarkStart(name);
            Add(b);
            return b;
        }

        public Objects.RtfBookmarkEnd AddBookmarkEnd(string name)
        {
            Objects.RtfBookmarkEnd b = new Objects.RtfBookmarkEnd(name);
            Add(b);
            return b;
        }

        public Objects.RtfHyperlink AddLink(string target)
        {
            return AddLink(target, null);
        }

        /// <summary>
        /// With a container given, the link goes straight into it and skips Add's page logic.
        /// </summary>
        public Objects.RtfHyperlink AddLink(string target, Objects.IRtfContent content)
        {
            Objects.RtfHyperlink h = new Objects.RtfHyperlink(target);
			if (content == null)
				Add(h);
			else
				content.Add(h);
            return h;
        }

		/// <summary>
		/// The old canvas is added to the section if it has shapes, and a new one at rc becomes the
		/// target of later drawing calls.
		/// </summary>
		public Objects.RtfDrawingCanvas AddCanvas(RectangleF rc)
		{
			AddReducedCurrentCanvas(false);
			_canvas = CreateCanvas(_section, rc);
            return _canvas;
        }

        /// <summary>
        /// Degrees are converted to radians and scaled by 187746.8. Example: 90 degrees is about
        /// 1.5708 radians, stored as about 294912.
        /// </summary>
        public void ShapeRotation(float rotation)
        {
            if (_shape == null) throw new InvalidOperationException(Strings.Errors.NoSelectedShape);
            float angle = (float)(rotation * Math.PI / 180);
            _shape.Rotation = angle * 187746.8f;
        }

        public void ShapeFillOpacity(int opacity)
        {
            if (_shape == null) throw new InvalidOperationException(Strings.Errors.NoSelectedShape);
            // Integer percentage arithmetic: 50 gives 32768, 33 gives 21626.
            _shape.FillOpacity = 65536 * opacity / 100;
        }

        public void ShapeHyperlink(string source)
        {
            if (_shape == null) throw new InvalidOperationException(Strings.Errors.NoSelectedShape);
            _shape.Hyperlink = source;
        }

        /// <summary>
        /// Starts path mode. EndPath must follow, because it uses _pathShape without a null check.
        /// </summary>
        internal void BeginPath(Pen pen, Color clr)
        {
            SetPen(pen);
            SetColor(clr);
            _pathShape = new Objects.RtfPathShape(_canvas);
        }

        /// <summary>
        /// The finished path becomes _shape, so a fill of the same outline that follows can colour
        /// it instead of adding a second shape.
        /// </summary>
        internal void EndPath(bool closed)
        {
            _pathShape.ApplyPath(closed);
            _shape = _pathShape;
            _pathShape = null;
        }

        internal void FillStroke(bool close, bool fill, bool stroke)
        {
            FillStroke(close, fill, stroke, _fillMode);
        }

        internal void FillStroke(bool close, bool fill, bool stroke, FillMode mode)
        {
        }

        /// <summary>
        /// Stores the mode that the three-argument FillStroke passes on.
        /// </summary>
        internal void SetFillMode(FillMode mode)
        {
            _fillMode = mode;
        }

        #region draw lines and polylines
        public void DrawLine(Pen pen, PointF pt1, PointF pt2)
        {
            DrawLine(pen, pt1.X, pt1.Y, pt2.X, pt2.Y);
        }

        /// <summary>
        /// A null or fully transparent pen draws nothing.
        /// </summary>
        public void DrawLine(Pen pen, float x1, float y1, float x2, float y2)
        {
            if (pen == null || pen.Color.A == 0) return;
            SetPen(pen);
			Objects.RtfShape shape;
            // In path mode both end points are appended and the line settings go onto the path
            // shape, while _shape stays as it was.
            if (_pathShape != null)
            {
                _pathShape.AddPolyLine(x1, y1);
                _pathShape.AddPolyLine(x2, y2);
                shape = _pathShape;
            }
            else
            {
                shape = _shape = _canvas.GetLine(x1, y1, x2, y2);
            }
            // Pen width is scaled by 9525 and rounded to the nearest integer, ties to even: a
            // width of 2 gives 19050.
            shape.LineWidth = (int)Math.Round(pen.Width * 952500f / 100);
            shape.Hyperlink = Hyperlink;
            shape.LineColor = pen.Color;
        }

        public void DrawPolyline(Pen pen, PointF[] points)
        {
            if (pen == null || pen.Color.A == 0) return;
            SetPen(pen);
			Objects.RtfShape shape;
			if (_pathShape != null)
			{
				// Points are appended in order as straight segments.
				for (int i = 0; i < points.Length; i++)
					_pathShape.AddPolyLine(points[i].X, points[i].Y);
				shape = _pathShape;
			}
			else
			{
				shape = _shape = _canvas.GetPolyline(points);
			}
            shape.LineWidth = (int)Math.Round(pen.Width * 952500 / 100);
            shape.Hyperlink = Hyperlink;
			shape.LineColor = pen.Color;
        }

        public void DrawPolygon(Pen pen, PointF[] points)
        {
			if (pen == null || pen.Color.A == 0) return;
            SetPen(pen);
			Objects.RtfShape shape;
			if (_pathShape != null)
			{
				for (int i = 0; i < points.Length; i++)
					_pathShape.AddPolyLine(points[i].X, points[i].Y);
				shape = _pathShape;
			}
			else
			{
				shape = _shape = _canvas.GetPolygon(points);
				// IsLine is set only on a new polygon; in path mode the path's flag is left alone.
				shape.IsLine = true;
			}
            shape.LineWidth = (int)Math.Round(pen.Width * 952500 / 100);
            shape.Hyperlink = Hyperlink;
			shape.LineColor = pen.Color;
        }

        /// <summary>
        /// A fully transparent colour fills nothing.
        /// </summary>
        public void FillPolygon(Color clr, PointF[] points)
        {
            if (clr.A == 0) return;
            SetColor(clr);
            Objects.RtfShape shape;
			if (_pathShape != null)
			{
				for (int i = 0; i < points.Length; i++)
					_pathShape.AddPolyLine(points[i].X, points[i].Y);
				shape = _pathShape;
            }
			else if (_shape is Objects.RtfPathShape && ((Objects.RtfPathShape)_shape).Contains(points))
            {
                // The current shape is reused when it is a path containing these points, so
                // filling the outline just stroked colours that shape.
                shape = _shape;
            }
            else
            {
                shape = _shape = _canvas.GetPolygon(points);
                shape.IsLine = false;
            }
            // Opacity is 65536·A/255 in integer math, so A 128 gives 32896 and A 255 gives 65536.
            shape.FillOpacity = 65536 * clr.A / 255;
            shape.FillColor = clr;
            shape.IsFilled = true;
        }

        public void DrawBeziers(Pen pen, PointF[] points)
        {
            // The point count must be at least 4 and one more than a multiple of 3: a start point
            // plus three per segment, so 4, 7 or 10. The check runs before the pen test, so a bad
            // count throws even with a transparent pen.
            if (points.Length < 4 || (points.Length % 3) != 1)
                throw new InvalidOperationException(Strings.Errors.BeziersRequires);
            if (pen == null || pen.Color.A == 0) return;
            SetPen(pen);
			Objects.RtfShape shape;
			if (_pathShape != null)
			{
				// In path mode the points are appended as curve points rather than straight
				// segments.
				for (int i = 0; i < points.Length; i++)
					_pathShape.AddPolyCurve(points[i].X, points[i].Y);
				shape = _pathShape;
			}
			else
			{
				shape = _shape = _canvas.GetCurve(points);
			}
            shape.LineWidth = (int)Math.Round(pen.Width * 952500 / 100);
            shape.Hyperlink = Hyperlink;
            shape.LineColor = pen.Color;
            shape.IsLine = true;
            FillStroke(false, false, true);
        }

        public void FillBeziers(Color clr, PointF[] points)
        {
            if (points.Length < 4 || (points.Length % 3) != 1)
                throw new InvalidOperationException(Strings.Errors.BeziersRequires);
            // An open outline, whose first and last points differ, is left unfilled without an
            // error.
            if (points[0].X != points[points.Length - 1].X || points[0].Y != points[points.Length - 1].Y)
                return;
            if (clr.A == 0) return;
            SetColor(clr);
            Objects.RtfShape shape;
            if (_pathShape != null)
            {
                for (int i = 0; i < points.Length; i++)
                    _pathShape.AddPolyCurve(points[i].X, points[i].Y);
                shape = _pathShape;
            }
            else if (_shape is Objects.RtfPathShape && ((Objects.RtfPathShape)_shape).Contains(points))
            {
                shape = _shape;
            }
            else
            {
                shape = _shape = _canvas.GetCurve(points);
                shape.IsLine = false;
            }
            shape.FillOpacity = 65536 * clr.A / 255;
            shape.FillColor = clr;
            shape.IsFilled = true;
        }

        /// <summary>
        /// Builds one shape from the points and their matching type bytes. It ignores path mode and
        /// always replaces _shape.
        /// </summary>
        public void DrawPath(Pen pen, PointF[] points, byte[] types, bool close)
        {
			if (pen == null || pen.Color.A == 0) return;
            SetPen(pen);
			this._shape = _canvas.GetPolyShape(points, types, close);
			this._shape.LineWidth = (int)Math.Round(pen.Width * 952500 / 100);
            this._shape.Hyperlink = Hyperlink;
			this._shape.LineColor = pen.Color;
        }

        public void FillPath(Color clr, PointF[] points, byte[] types, bool winding)
        {
            if (clr.A == 0) return;
            SetColor(clr);
            // The filled shape is always built closed.
            this._shape = _canvas.GetPolyShape(points, types, true);
            this._shape.FillOpacity = 65536 * clr.A / 255;
            this._shape.FillColor = clr;
            this._shape.IsFilled = true;
        }
        #endregion

        #region draw rectangles
        public void DrawRectangle(Pen pen, float x, float y, float width, float height)
        {
            DrawRectangle(pen, new RectangleF(x, y, width, height));
        }

        /// <summary>
        /// Always creates a new rectangle shape; unlike FillRectangle it never reuses _shape.
        /// </summary>
        public void DrawRectangle(Pen pen, RectangleF rc)
        {
            if (pen == null || pen.Color.A == 0) return;
            SetPen(pen);
            _shape = _canvas.GetRectangle(rc);
            _shape.LineWidth = (int)Math.Round(pen.Width * 952500 / 100);
            _shape.Hyperlink = Hyperlink;
            _shape.LineColor = pen.Color;
            _shape.IsLine = true;
        }

        public void FillRectangle(Color clr, float x, float y, float width, float height)
        {
            FillRectangle(clr, new RectangleF(x, y, width, height));
        }

        public void FillRectangle(Color clr, RectangleF rc)
        {
            if (clr.A == 0) return;
            SetColor(clr);
            // If the current shape is a path whose bounds lie inside rc, the colour goes onto that
            // path; otherwise a new rectangle is created.
            if (_shape is Objects.RtfPathShape && rc.Contains(_shape.Rectangle))
            {
                _shape.FillColor = clr;
            }
            else
            {
                _shape = _canvas.GetRectangle(rc);
                _shape.IsLine = false;
            }
            _shape.FillOpacity = 65536 * clr.A / 255;
            _shape.FillColor = clr;
            _shape.IsFilled = true;
        }

        public void DrawRectangle(Pen pen, RectangleF rc, SizeF corners)
        {
            if (pen == null || pen.Color.A == 0) return;
            SetPen(pen);
            // The corner radius is ten times the sum of the corner width and height: corners 3 by
            // 3 give 60.
            float radius = 10f * (corners.Width + corners.Height);
            _shape = _canvas.GetRoundRectangle(rc, radius);
            _shape.LineWidth = (int)Math.Round(pen.Width * 952500 / 100);
            _shape.Hyperlink = Hyperlink;
            _shape.LineColor = pen.Color;
            _shape.IsLine = true;
        }

        public void FillRectangle(Color clr, RectangleF rc, SizeF corners)
        {
            if (clr.A == 0) return;
            SetColor(clr);
            float radius = 10f * (corners.Width + corners.Height);
            // Zero corners fall back to a plain rectangle; DrawRectangle with corners has no such
            // fallback.
            if (radius > 0)
                _shape = _canvas.GetRoundRectangle(rc, radius);
            else
                _shape = _canvas.GetRectangle(rc);
            _shape.FillOpacity = 65536 * clr.A / 255;
            _shape.FillColor = clr;
            _shape.IsFilled = true;
            _shape.IsLine = false;
        }
        #endregion

        #region draw ellipses
        public void DrawEllipse(Pen pen, float x, float y, float width, float height)
        {
            DrawEllipse(pen, new RectangleF(x, y, width, height));
        }

        public void DrawEllipse(Pen pen, RectangleF rc)
        {
            if (pen == null || pen.Color.A == 0) return;
            SetPen(pen);
            _shape = _canvas.GetEllipse(rc);
            _shape.LineWidth = (int)Math.Round(pen.Width * 952500 / 100);
            _shape.Hyperlink = Hyperlink;
            _shape.LineColor = pen.Color;
            _shape.IsLine = true;
        }

        public void FillEllipse(Color clr, float x, float y, float width, float height)
        {
            FillEllipse(clr, new RectangleF(x, y, width, height));
        }

        public void FillEllipse(Color clr, RectangleF rc)
        {
            if (clr.A == 0) return;
            SetColor(clr);
            _shape = _canvas.GetEllipse(rc);
            _shape.FillOpacity = 65536 * clr.A / 255;
            _shape.FillColor = clr;
            _shape.IsFilled = true;
            _shape.IsLine = false;
        }
        #endregion

        #region draw pie and arc
        public void DrawPie(Pen pen, RectangleF rc, float startAngle, float sweepAngle)
        {
            if (pen == null || pen.Color.A == 0) return;
            SetPen(pen);
            _shape = _canvas.GetPie(rc, startAngle, sweepAngle, true);
            _shape.LineWidth = (int)Math.Round(pen.Width * 952500 / 100);
            _shape.Hyperlink = Hyperlink;
            _shape.LineColor = pen.Color;
            _shape.IsLine = true;
        }

        public void FillPie(Color clr, RectangleF rc, float startAngle, float sweepAngle)
        {
            if (clr.A == 0) return;
            SetColor(clr);
            _shape = _canvas.GetPie(rc, startAngle, sweepAngle, true);
            _shape.FillOpacity = 65536 * clr.A / 255;
            _shape.FillColor = clr;
            _shape.IsFilled = true;
            _shape.IsLine = false;
        }

        /// <summary>
        /// The pen check comes first, so a transparent pen adds nothing even in path mode.
        /// </summary>
        public void DrawArc(Pen pen, RectangleF rc, float startAngle, float sweepAngle)
        {
            if (pen == null || pen.Color.A == 0) return;
            SetPen(pen);
            // In path mode the arc becomes Bézier points appended to the path, and no line
            // settings are applied; otherwise a separate arc shape is created with them.
            if (_pathShape != null)
            {
                PointF[] pathPoints = ArcToCurves(rc, startAngle, sweepAngle);
                for (int i = 0; i < pathPoints.Length; i++)
					_pathShape.AddPolyCurve(pathPoints[i].X, pathPoints[i].Y);
			}
			else
			{
                _shape = _canvas.GetArc(rc, startAngle, sweepAngle, true);
				_shape.LineWidth = (int)Math.Round(pen.Width * 952500 / 100);
				_shape.Hyperlink = Hyperlink;
				_shape.LineColor = pen.Color;
				_shape.IsLine = true;
            }
		}

        /// <summary>
        /// Returns a start point followed by three points per cubic segment: two control points and
        /// the segment's end point.
        /// </summary>
        private PointF[] ArcToCurves(RectangleF rc, float startAngle, float sweepAngle)
        {
            // An empty rectangle gives no points.
            if (rc.IsEmpty)
                return new PointF[0];

            float x = rc.X;
            float y = rc.Y;
            float w = rc.Width;
            float h = rc.Height;

            float rx = rc.Width / 2f;
            float ry = rc.Height / 2f;

            List<PointF> pathPoints = new List<PointF>();
            // The sweep is clamped to ±360 degrees.
            if (sweepAngle > 360.0F)
            {
                sweepAngle = 360.0F;
            }
            else if (sweepAngle < -360.0F)
            {
                sweepAngle = -360.0F;
            }
            // For start 0 and sweep 360 a fixed 13-point ellipse is produced. It starts at the
            // right middle and passes the bottom middle, left middle and top middle before
            // returning to the start.
            if (startAngle == 0.0 && sweepAngle == 360.0)
            {
                pathPoints.Add(new PointF(x + w, y + ry));
                pathPoints.Add(new PointF(x + w, y + ry + (float)(ry * QT_PATH_KAPPA)));
                pathPoints.Add(new PointF(x + (rx + (float)(rx * QT_PATH_KAPPA)), y + h));
                pathPoints.Add(new PointF(x + rx, y + h));
                pathPoints.Add(new PointF(x + (rx - (float)(rx * QT_PATH_KAPPA)), y + h));
                pathPoints.Add(new PointF(x, y + ry + (float)(ry * QT_PATH_KAPPA)));
                pathPoints.Add(new PointF(x, y + ry));
                pathPoints.Add(new PointF(x, y + ry - (float)(ry * QT_PATH_KAPPA)));
                pathPoints.Add(new PointF(x + (rx - (float)(rx * QT_PATH_KAPPA)), y));
                pathPoints.Add(new PointF(x + rx, y));
                pathPoints.Add(new PointF(x + (rx + (float)(rx * QT_PATH_KAPPA)), y));
                pathPoints.Add(new PointF(x + w, y + ry - (float)(ry * QT_PATH_KAPPA)));
                pathPoints.Add(new PointF(x + w, y + ry));
            }
            else
            {
                // Other sweeps are cut into ceil(|sweep|/90) equal parts of at most 90 degrees.
                // Example: a sweep of 135 gives two parts of 67.5 and 1 + 2·3 = 7 points.
                int arcsCount = (int)Math.Ceiling(Math.Abs(sweepAngle) / 90F);
                // A sweep of 0 yields a single point at the start angle.
                if (arcsCount == 0)
                {
                    float r1x = (float)((float)Math.PI * startAngle / 180);
                    pathPoints.Add(new PointF(x + rx + rx * (float)Math.Cos(r1x), y + ry - ry * (float)Math.Sin(r1x)));
                }
                else
                {
                    float arcAngle = (float)(Math.PI * sweepAngle / (180 * arcsCount));
                    for (int arc = 0; arc < arcsCount; arc++)
                    {
                        float currentAngle = (float)(Math.PI * startAngle / 180 + (arc * arcAngle));
                        float sac = (float)Math.Cos(currentAngle);
                        float sas = (float)Math.Sin(currentAngle);
                        float currentAngle2 = currentAngle + arcAngle;
                        float sbc = (float)Math.Cos(currentAngle2);
                        float sbs = (float)Math.Sin(currentAngle2);

                        // Angle a maps to (cx + rx·cos a, cy − ry·sin a), so 90 degrees lands at
                        // the top middle of rc and positive sweeps run upward from the right.
                        PointF sa = new PointF(x + rx + rx * sac, y + ry - ry * sas);
                        PointF sb = new PointF(x + rx + rx * sbc, y + ry - ry * sbs);

                        // These are the derivatives of the point formula with respect to the
                        // angle; their length, r for a circle, is what SetLength scales.
                        float relTanAx = -1F * rx * sas;
                        float relTanAy = -1F * ry * sac;
                        float relTanBx = -1F * rx * sbs;
                        float relTanBy = -1F * ry * sbc;

                        // The control distance factor grows with the part's angle. A 90-degree
                        // part uses the kappa constant exactly; a 67.5-degree part uses 0.75 of
                        // it, about 0.414.
                        float l = (float)(QT_PATH_KAPPA * Math.Abs(arcAngle) * 2 / Math.PI);

                        if (arc == 0)
                            pathPoints.Add(sa);

                        // The first control point goes forward along the tangent from the start,
                        // the second goes backward from the end, and sign reverses both for
                        // negative sweeps. Example: a circle of radius 100 split into 90-degree
                        // parts puts each control point about 55.2 from its end point.
                        int sign = Math.Sign(sweepAngle);
                        pathPoints.Add(SetLength(sa, new PointF(sa.X + sign * relTanAx, sa.Y + sign * relTanAy), l));
                        pathPoints.Add(SetLength(sb, new PointF(sb.X - sign * relTanBx, sb.Y - sign * relTanBy), l));
                        pathPoints.Add(sb);
                    }
                }
            }

            return pathPoints.ToArray();
        }

        /// <summary>
        /// Moves pt2 along the line from pt1 so it sits at kappa times its distance from pt1. If
        /// the two points coincide, len is zero and the result is NaN.
        /// </summary>
        private PointF SetLength(PointF pt1, PointF pt2, float kappa)
        {
            float dx = pt2.X - pt1.X;
            float dy = pt2.Y - pt1.Y;
            float len = (float)Math.Sqrt(dx * dx + dy * dy);
            // normalize
            PointF newPt2 = new PointF(pt1.X + dx / len, pt1.Y + dy / len);
            // set length
            dx = newPt2.X - pt1.X;
            dy = newPt2.Y - pt1.Y;
            // The original length carries the radius terms of the tangent values, and kappa
            // scales it.
            len *= kappa;
            // Example: pt1 (0,0), pt2 (0,100) and kappa 0.5523 give len 100 and unit step (0,1),
            // so the result is (0,55.23).
            return new PointF(pt1.X + dx * len, pt1.Y + dy * len);
        }
        #endregion

        #region getting text - break lines and measure text
        /// <summary>
        /// Returns one Point per line, X the start index and Y the length in characters. Example
        /// without wrapping: "ab\r\ncd" gives (0,2) and (4,2). Null or empty text gives no lines.
        /// </summary>
        private static Point[] BreakLines(string text, Font font,
            RectangleF rc, StringFormat sf)
        {
            ArrayList points = new ArrayList();
            int last = -1;
            int start = 0;
            int count = text != null ? text.Length : 0;
            bool breakLine = false;
            bool wordWrap = (sf.FormatFlags & StringFormatFlags.NoWrap) == 0;
            for (int i = 0; i < count; i++)
            {
                char ch = text[i];
                // Width is measured only at break characters, from the line start through the
                // current one; last keeps the latest break whose text still fit rc.Width.
                if (_breakChars.IndexOf(ch) >= 0)
                {
                    if (wordWrap)
                        breakLine = MeasureText(text.Substring(start, i - start + 1), font).Width > rc.Width;
                    if (!breakLine)
                        last = i;
                    if (ch == '\r' || ch == '\n')
                    {
                        // A hard break on a line that has already overflowed first emits the part
                        // up to the last fitting break, then the rest up to the newline, excluding
                        // the newline.
                        if (breakLine && last > -1)
                        {
                            points.Add(new Point(start, last - start + 1));
                            start = last + 1;
                        }
                        points.Add(new Point(start, i - start));
                        // CR followed by LF is consumed as one break.
                        if (ch == '\r' && i + 1 < count && text[i + 1] == '\n')
                            i++;
                        start = i + 1;
                        breakLine = false;
                        last = -1;
                    }
                    else if (breakLine)
                    {
                        // If no earlier break fit, the line is cut at this break character anyway,
                        // so a first word wider than rc stays whole on its own line.
                        if (last < 0)
                            last = i;
                        points.Add(new Point(start, last - start + 1));
                        i = start = last + 1;
                        breakLine = false;
                        last = -1;
                    }
                }
            }
            // The trailing text is measured once. If it is too wide and a fitting break exists, it
            // is split there once, and what follows becomes the final line even if it is still
            // wider than rc.
            if (start < count)
            {
                if (wordWrap && !breakLine)
                    breakLine = MeasureText(text.Substring(start, count - start), font).Width > rc.Width;
                if (breakLine && last > -1)
                {
                    points.Add(new Point(start, last - start + 1));
                    start = last + 1;
                }
                points.Add(new Point(start, count - start));
            }
            return (Point[])points.ToArray(typeof(Point));
        }

        private SizeF MeasureText(string text)
        {
            return MeasureText(text, _font);
        }

        /// <summary>
        /// A null font gives a zero size, and null text is measured as empty text.
        /// </summary>
        internal static SizeF MeasureText(string text, Font font)
        {
            if (font == null)
                return Size.Empty;
            if (text == null)
                text = string.Empty;

            FontSubSet sub = Objects.RtfFont.GetFontSubSet(font);
            if (sub == null)
            {
                return MeasureString(text, font);
            }
            
            int width, height;
            sub.MeasureText(text, font.GdiVerticalFont, out width, out height, 1000);

            // Subset metrics come in thousandths of the font size: a width of 500 at size 12 gives
            // 6, in the font's own unit.
            float w = (float)(width / 1000.0 * font.Size);
            float h = (float)(height / 1000.0 * font.Size);

            return new SizeF(w, h);
		}

        /// <summary>
        /// A negative width measures one unwrapped run. Otherwise the returned width is the
        /// requested width, and the height is the number of wrapped lines, at least one, times the
        /// family line spacing scaled to the font size, plus 0.5. Example: a spacing of 2355 per em
        /// of 2048 at size 12 is about 13.8, so three lines give about 41.9.
        /// </summary>
        public static SizeF MeasureString(string text, Font font, float width, StringFormat sf)
        {
            if (width < 0)
                return MeasureText(text, font);

            FontFamily ff = font.FontFamily;
            int lineSpacing = ff.GetLineSpacing(font.Style);
            int em = ff.GetEmHeight(font.Style);
            float lineSpacingInPixels = (font.Size * (float)lineSpacing) / (float)em;

            // The height is unbounded, so only the width decides where lines break.
            RectangleF rc = new RectangleF(0, 0, width, int.MaxValue);
            Point[] points = BreakLines(text, font, rc, sf);
            float height = Math.Max(1, points.Length) * lineSpacingInPixels + 0.5f;

            return new SizeF(width, height);
        }

        public static SizeF MeasureString(string text, Font font, float width)
        {
            return MeasureString(text, font, width, StringFormat.GenericDefault);
        }

        public static SizeF MeasureString(string text, Font font)
        {
            return MeasureString(text, font, -1);
        }

        /// <summary>
        /// Extra spacing per character needed to stretch the text to the given width. Example:
        /// width 100, text width 80 and 10 characters give 2. Text that is already as wide or wider
        /// gives 0.
        /// </summary>
        public static float MeasureExpand(string text, Font font, double width)
        {
            SizeF szText = MeasureText(text, font);
            if (width > szText.Width)
            {
                return (float)(width - szText.Width) / text.Length;
            }
            return 0f;
        }

        /// <summary>
        /// Changes the size by 2·delta/length each round. Example: 10 characters measuring 90
        /// against a target of 100 at size 10 try size 12 next.
        /// </summary>
        public static Font MeasureFontSize(string text, Font font, double width)
        {
            Font f = font;
            while (true)
            {
                SizeF szText = MeasureText(text, f);
                double delta = width - szText.Width;
                // The loop stops when the width is within 0.1 of the target, or when the text is
                // wider than the target by more than its character count.
                if (Math.Abs(delta) < 0.1 || delta < -text.Length)
                    break;
                float size = f.Size + (float)(2 * delta / text.Length);
                Font temp = new Font(f.FontFamily, size, f.Style, f.Unit, f.GdiCharSet, f.GdiVerticalFont);
                // Intermediate fonts are disposed, but the passed font never is and may itself be
                // returned, so the caller owns the result only when it differs from the argument.
                if (f != font)
                    f.Dispose();
                f = temp;
            }
            return f;
        }
        #endregion

        #region draw string
        public Objects.RtfParagraph GetParagraph(Font font)
        {
            return GetParagraph(string.Empty, font);
        }

        /// <summary>
        /// Overloads without a StringFormat use a new default one: near alignment, wrapping and
        /// clipping on.
        /// </summary>
        public Objects.RtfParagraph GetParagraph(string text)
        {
			StringFormat sf = new StringFormat();
			return GetParagraph(text, sf, 0f);
        }

        public Objects.RtfParagraph GetParagraph(string text, Font font)
        {
			StringFormat sf = new StringFormat();
			return GetParagraph(text, font, sf, 0f);
        }

        public Objects.RtfParagraph GetParagraph(string text, StringFormat sf)
        {
            return GetParagraph(text, sf, 0f);
        }

        public Objects.RtfParagraph GetParagraph(string text, Font font, StringFormat sf)
        {
            return GetParagraph(text, font, sf, 0f);
        }

        public Objects.RtfParagraph GetParagraph(string text, StringFormat sf, float expand)
        {
            return GetParagraph(text, _font, sf, expand);
        }

        public Objects.RtfParagraph GetParagraph(string text, Font font, StringFormat sf, float expand)
        {
            Objects.RtfParagraph p = new Objects.RtfParagraph(_section);
            SetParagraph(p, text, font, sf, expand);
            return p;
        }

        internal void SetParagraph(Objects.RtfParagraph paragraph, string text, Font font, StringFormat sf, float expand)
        {
            if (text == null)
                text = string.Empty;
            if (_font != font)
                SetFont(font, false);
            // The font is re-registered only when it differs by reference from the current font.
            // Clipping is on unless NoClip is set, and wrapping is on unless NoWrap is set.
            bool clipped = (sf.FormatFlags & StringFormatFlags.NoClip) == 0;
            bool wordWrap = (sf.FormatFlags & StringFormatFlags.NoWrap) == 0;
            bool directionVertical = (sf.FormatFlags & StringFormatFlags.DirectionVertical) != 0;
            paragraph.ForeColor = _color;
            paragraph.Clipped = clipped;
            paragraph.WordWrap = wordWrap;
            // Vertical text flows bottom to top when DirectionRightToLeft is also set, otherwise
            // top to bottom.
            if (directionVertical)
            {
                if ((sf.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                    paragraph.TextFlow = RtfTextFlow.BottomToTop;
                else
                    paragraph.TextFlow = RtfTextFlow.TopToBottom;
            }
            // Vertical text takes its alignment from LineAlignment and other text from Alignment;
            // Near leaves the paragraph's alignment untouched.
            if (directionVertical)
            {
                if (sf.LineAlignment != StringAlignment.Near)
                {
                    switch (sf.LineAlignment)
                    {
                        case StringAlignment.Center:
                            paragraph.Alignment = RtfHorizontalAlignment.Center;
                            break;
                        case StringAlignment.Far:
                            paragraph.Alignment = RtfHorizontalAlignment.Right;
                            break;
                    }
                }
            }
            else
            {
                if (sf.Alignment != StringAlignment.Near)
                {
                    switch (sf.Alignment)
                    {
                        case StringAlignment.Center:
                            paragraph.Alignment = RtfHorizontalAlignment.Center;
                            break;
                        case StringAlignment.Far:
                            paragraph.Alignment = RtfHorizontalAlignment.Right;
                            break;
                    }
                }
            }

            Objects.RtfString rs = null;
            // Text is split only on Environment.NewLine, and each piece becomes a run with line
            // breaks between them. Example on Windows: "a\r\nb" gives run a, a line break, run b,
            // while a lone "\n" stays inside a run. Empty text still adds one empty run.
            foreach (string s in text.Split(new string[] { Environment.NewLine }, StringSplitOptions.None))
            {
                if (rs != null)
                    paragraph.Add(new Objects.RtfLineBreak());
                rs = new Objects.RtfString(s, _font);
                rs.ForeColor = _color;
                // The background comes from the document default, not from a parameter.
                rs.BackColor = _backColor;
                rs.Expand = expand;
                paragraph.Add(rs);
            }
        }

        public void DrawString(string text, RectangleF rc)
        {
            DrawString(text, _font, _color, rc);
        }

        public void DrawString(string text, Font font, Color clr, RectangleF rc)
        {
            StringFormat sf = new StringFormat();
            DrawString(text, font, clr, rc, sf);
        }

        /// <summary>
        /// Empty or null text adds nothing. Otherwise the font and colour become current, and the
        /// paragraph goes into a text shape on the canvas, not into the section flow.
        /// </summary>
        public void DrawString(string text, Font font, Color clr, RectangleF rc, StringFormat sf)
        {
            if (text == null || text.Length == 0)
                return;

            SetFont(font, false);
            SetColor(clr);

            Objects.RtfParagraph p = GetParagraph(text, sf);
            DrawParagraph(rc, p);
        }

        /// <summary>
        /// A null paragraph leaves _shape unchanged. Otherwise the new text shape sizes itself to
        /// its text, and wrapping is turned off only when the paragraph does not wrap.
        /// </summary>
        public void DrawParagraph(RectangleF rc, Objects.RtfParagraph paragraph, bool overlapping = false)
        {
			if (paragraph == null)
				return;
			AddTextShape(rc, paragraph, overlapping);
			_shape.TextFlow = paragraph.TextFlow;
            _shape.IsFitShapeToText = true;
            if (!paragraph.WordWrap)
                _shape.IsWrapText = false;
        }

        internal void AddTextShape(RectangleF rc, Objects.RtfObject content, bool overlapping = false)
        {
			if (content == null)
				return;
            _shape = _canvas.GetText(rc, overlapping);
            _shape.ResultContent.Add(content);
            _shape.IsLine = false;
            // The text box gets zero inner margins on all four sides.
            _shape.TextLeft = 0;
            _shape.TextTop = 0;
            _shape.TextRight = 0;
            _shape.TextBottom = 0;
        }
        #endregion

        #region draw image
        public void DrawImage(Image image, RectangleF rc)
        {
            DrawImage(image, rc, RectangleF.Empty);
        }

        /// <summary>
        /// Nothing is drawn for a null image or an empty image rectangle.
        /// </summary>
        public void DrawImage(Image image, RectangleF rcImage, RectangleF rcClip)
        {
            if (image == null || rcImage == RectangleF.Empty)
                return;

            if (_shape != null && _shape.DrawingShape is C1.ElbeLio.Canvas.FilledShape)
            {
                RectangleF inflated = rcImage;
                // If the current shape is filled and its bounds match the image rectangle within
                // this tolerance, the image becomes its fill. The tolerance is 1 plus the line
                // width over 9525, seven times that for curved paths: LineWidth 19050 gives 3, or
                // 21 for a curve.
                float dw = 1f + _shape.LineWidth / 9525f;
                if (_shape is Objects.RtfPathShape && ((Objects.RtfPathShape)_shape).IsCurve)
                    dw *= 7;
                inflated.Inflate(dw, dw);
                // The image rectangle grown by the tolerance must contain the shape bounds. For
                // non-path shapes, the shape bounds must also contain the image rectangle itself.
                if (inflated.Contains(_shape.Rectangle))
                {
                    inflated.Inflate(-dw, -dw);
                    if (_shape is Objects.RtfPathShape || _shape.Rectangle.Contains(inflated))
                    {
                        _shape.FillImage = image;
                        return;
                    }
                }
            }
            // Otherwise a new image shape holds a picture sized to rcImage and takes the current
            // hyperlink.
            _shape = _canvas.GetImage(rcImage);
            _shape.Picture = new Objects.RtfPicture(_section, image);
            _shape.Picture.Height = (float)rcImage.Height;
            _shape.Picture.Width = (float)rcImage.Width;
            _shape.Hyperlink = Hyperlink;
            // Cropping applies only when the clip rectangle is set, differs from the image and
            // does not fully contain it. Example: image (0,0,100,100) with clip (10,0,100,50)
            // intersect in (10,0,90,50), so ClipLeft is 10 and ClipBottom is 50.
            if (!rcClip.IsEmpty && rcClip != rcImage
                && RectangleF.Union(rcClip, rcImage) != rcClip)
            {
                RectangleF rcInter = RectangleF.Intersect(rcClip, rcImage);
                if (rcInter.Left > rcImage.Left)
                    _shape.Picture.ClipLeft = (float)(rcInter.Left - rcImage.Left);
                if (rcInter.Right < rcImage.Right)
                    _shape.Picture.ClipRight = (float)(rcImage.Right - rcInter.Right);
                if (rcInter.Top > rcImage.Top)
                    _shape.Picture.ClipTop = (float)(rcInter.Top - rcImage.Top);
                if (rcInter.Bottom < rcImage.Bottom)
                    _shape.Picture.ClipBottom = (float)(rcImage.Bottom - rcInter.Bottom);
            }
        }
        #endregion

        #region draw metafile
        /// <summary>
        /// Places the metafile at the top-left of the client area at its size in points, shrunk
        /// with its aspect ratio kept when it overflows.
        /// </summary>
        public void DrawMetafile(Metafile image)
        {
            float left = this.ClientRectangle.Left;
            float top = this.ClientRectangle.Top;
            SizeF imgSize = Objects.RtfPicture.GetImageSizeInPoints(image);
            float width = imgSize.Width;
            float height = imgSize.Height;
            float pgWidth = this.ClientRectangle.Width;
            float pgHeight = this.ClientRectangle.Height;
            // When both dimensions overflow, the larger overflow ratio decides. Example: an image
            // of 900 by 600 in a client area of 450 by 700 overflows only in width, so it becomes
            // 450 by 300.
            if (width > pgWidth && height > pgHeight)
            {
                if (width / pgWidth > height / pgHeight)
                {
                    height = pgWidth / width * height;
                    width = pgWidth;
                }
                else
                {
                    width = pgHeight / height * width;
                    height = pgHeight;
                }
            }
            else if (width > pgWidth)
            {
                height = pgWidth / width * height;
                width = pgWidth;
            }
            else if (height > pgHeight)
            {
                width = pgHeight / height * width;
                height = pgHeight;
            }

            RectangleF rc = new RectangleF(left, top, width, height);
            DrawMetafile(image, rc, rc.Size, imgSize, true);
        }

        public void DrawMetafile(Metafile image, RectangleF rc)
        {
            DrawMetafile(image, rc, rc.Size, Objects.RtfPicture.GetImageSizeInPoints(image), true);
		}

        internal void DrawMetafile(Metafile image, RectangleF rc, SizeF szImage)
        {
            DrawMetafile(image, rc, rc.Size, szImage, true);
        }

        /// <summary>
        /// The canvas is added to the section only when conversion ran; a null image or an empty rc
        /// adds nothing.
        /// </summary>
        internal void DrawMetafile(Metafile image, RectangleF rc, SizeF sz, SizeF szImage, bool parseEmfPlus = true)
        {
            if (MetafileToCanvas(image, rc, sz, szImage, parseEmfPlus))
                Add(_canvas);
        }

        internal bool MetafileToCanvas(Metafile image, RectangleF rc, SizeF sz, SizeF szImage, bool parseEmfPlus = true)
        {
            if (image == null || rc == RectangleF.Empty)
                return false;

            _canvas = CreateCanvas(_section, rc);

            // Scale from the metafile's size to the target size, set on this document before the
            // converter, which is handed the document, renders. Example: a target 200 wide for a
            // 400-wide image gives XFactor 0.5.
            XFactor = sz.Width / szImage.Width;
            YFactor = sz.Height / szImage.Height;

            RtfMetafileConverter converter = new RtfMetafileConverter(this);
            converter.Render(image, parseEmfPlus);
            return true;
        }
        #endregion

		/// <summary>
		/// The default canvas has the client area's size, with its group placed at the origin.
		/// </summary>
		internal Objects.RtfDrawingCanvas CreateCanvas()
        {
            return CreateCanvas(_section, new RectangleF(PointF.Empty, this.ClientRectangle.Size));
		}

		/// <summary>
		/// Inner coordinates start at 0 and span rc's size, while the group bounds place the canvas
		/// at rc. Example: rc (50,100,200,80) gives inner 0..200 by 0..80 and group 50..250 by
		/// 100..180.
		/// </summary>
		internal static Objects.RtfDrawingCanvas CreateCanvas(Objects.RtfObject owner, RectangleF rc)
        {
            return new Objects.RtfDrawingCanvas(owner)
            {
                Left = 0,
                Top = 0,
                Right = rc.Width,
                Bottom = rc.Height,
                GroupLeft = rc.Left,
                GroupTop = rc.Top,
                GroupRight = rc.Right,
                GroupBottom = rc.Bottom
            };
        }

		internal void ReduceBounds(Objects.RtfDrawingCanvas canvas)
		{
        }

		/// <summary>
		/// Adds the current canvas only when it holds shapes and is not already in the current
		/// section; create then starts a fresh full-page canvas. Called before writes, on page-size
		/// changes that open a section, on page breaks and from AddCanvas.
		/// </summary>
		internal void AddReducedCurrentCanvas(bool create)
		{
            if (_canvas != null && _canvas.Shapes.Count > 0 && !_section.Contains(_canvas))
            {
                ReduceBounds(_canvas);
                Add(_canvas);
            }
            if (create)
                _canvas = CreateCanvas();
        }

        /// <summary>
        /// The canvas is always flushed and renewed. A light break stops there; otherwise the next
        /// Add starts a new page.
        /// </summary>
        public void PageBreak(bool light = false)
        {
            AddReducedCurrentCanvas(true);
            if (!light) _newPage = true;
        }

        /// <summary>
        /// Line and column breaks only set flags, read back through NewLine and NewColumn.
        /// </summary>
        public void LineBreak()
        {
            _newLine = true;
        }

        public void ColumnBreak()
        {
            _newColumn = true;
        }

        /// <summary>
        /// Page size and margins are scaled by 0.7: 850 by 1100 becomes 595 by 770, and a margin of
        /// 100 becomes 70.
        /// </summary>
        public void SetPageSettings(SizeF pageSize, Margins margins)
        {
            const float CoefSizeScreen2Pt = 0.7f;
            const float CoefMarginScreen2Pt = 0.7f;

            SizeF size = new SizeF(pageSize.Width * CoefSizeScreen2Pt, pageSize.Height * CoefSizeScreen2Pt);
            float left = margins.Left * CoefMarginScreen2Pt;
            float top = margins.Top * CoefMarginScreen2Pt;
            float right = margins.Right * CoefMarginScreen2Pt;
            float bottom = margins.Bottom * CoefMarginScreen2Pt;
            // If any value differs, a new section becomes current and is marked as changed. The
            // next Add after a page break attaches it to the root; until then setters such as
            // LeftMargin act on this unattached section.
            if (size != _section.PageSize
                || left != _section.LeftMargin
                || top != _section.TopMargin
                || right != _section.RightMargin
                || bottom != _section.BottomMargin)
            {
                _section = new Objects.RtfSection(_mainSection);
                _section.PageSize = size;
                _section.LeftMargin = (float)left;
                _section.TopMargin = (float)top;
                _section.RightMargin = (float)right;
                _section.BottomMargin = (float)bottom;
                _sectionChanged = true;
            }
        }
        #endregion

        #region helper menthods
        /// <summary>
        /// Clears the alignment to Undefined and, once a font exists, replaces it with a
        /// regular-style copy of the same family and size.
        /// </summary>
        internal void CurrentReset()
        {
            _alignment = RtfHorizontalAlignment.Undefined;
            if (_font != null)
                _font = new Font(_font, FontStyle.Regular);
        }

        /// <summary>
        /// Walks the content recursively, adding the counts of every nested container. Page breaks
        /// count pages; a paragraph counts one paragraph and one line, plus any line breaks inside
        /// it. A string counts whitespace as spaces, other characters as chars and runs of
        /// non-whitespace as words. Example: "ab cd" gives 2 words, 4 chars and 1 space.
        /// </summary>
        internal void Statistics(Objects.IRtfContent content, out int pages, out int words, out int chars, out int spaces, out int lines, out int paragraphs)
        {
            pages = words = chars = spaces = lines = paragraphs = 0;
            if (content == null)
                return;
            foreach (Objects.RtfObject o in content)
            {
                if (o is Objects.RtfPageBreak)
                {
                    pages++;
                }
                else if (o is Objects.RtfLineBreak)
                {
                    lines++;
                }
                else if (o is Objects.RtfParagraph)
                {
                    paragraphs++;
                    lines++;
                }
                else if (o is Objects.RtfString)
                {
                    // Each string starts as if it followed whitespace, so a word split across two
                    // adjacent strings counts as two words.
                    bool space = true;
                    string text = ((Objects.RtfString)o).Text;
                    for (int i = 0; i < text.Length; i++)
                    {
                        if (Char.IsWhiteSpace(text[i]))
                        {
                            space = true;
                            spaces++;
                        }
                        else
                        {
                            if (space)
                            {
                                space = false;
                                words++;
                            }
                            chars++;
                        }
                    }
                }

                // Checked for every entry, including paragraphs, so their strings and line breaks
                // are counted through this recursion.
                if (o is Objects.IRtfContent)
                {
                    int _pages, _words, _chars, _spaces, _lines, _paragraphs;
                    Statistics(o as Objects.IRtfContent, out _pages, out _words, out _chars, out _spaces, out _lines, out _paragraphs);
                    pages += _pages;
                    words += _words;
                    chars += _chars;
                    spaces += _spaces;
                    lines += _lines;
                    paragraphs += _paragraphs;
                }
            }
        }

        /// <summary>
        /// The total is the number of page breaks plus one, so content without breaks reports one
        /// page.
        /// </summary>
        internal void Statistics(out int pages, out int words, out int chars, out int spaces, out int lines, out int paragraphs)
        {
            Statistics(_mainSection, out pages, out words, out chars, out spaces, out lines, out paragraphs);
            pages++;
        }

        /// <summary>
        /// Parser assertions: this and the next two throw FormatException with the matching message
        /// when the condition is false.
        /// </summary>
        internal static void RtfTest(bool condition)
        {
            if (!condition)
                throw new FormatException(Strings.Errors.IncorrectRtf);
        }

        internal static void XmlTest(bool condition)
        {
            if (!condition)
                throw new FormatException(Strings.Errors.IncorrectXml);
        }

        internal static void DocxTest(bool condition)
        {
            if (!condition)
                throw new FormatException(Strings.Errors.IncorrectDocx);
        }

        /// <summary>
        /// NUL and form feed count as whitespace here; vertical tab and non-ASCII spaces do not.
        /// </summary>
        internal static bool IsWhiteSpace(char ch)
        {
            switch (ch)
            {
                case ' ':
                case '\0':
                case '\t':
                case '\n':
                case '\f':
                case '\r':
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Characters that end an RTF control word.
        /// </summary>
        internal static bool IsDelimiter(char ch)
        {
            switch (ch)
            {
                case '{':
                case '}':
                case '\\':
                case ' ':
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Same set with a semicolon in place of the space, the character that ends entries in RTF
        /// tables such as font names.
        /// </summary>
        internal static bool IsStringDelimiter(char ch)
        {
            switch (ch)
            {
                case '{':
                case '}':
                case '\\':
                case ';':
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Maps an RTF border control word, given without its backslash, to a style; unknown words
        /// give Undefined.
        /// </summary>
        internal static RtfBorderStyle GetBorderStyle(string style)
        {
            switch (style)
            {
                case "brdrs":
                    return RtfBorderStyle.Single;
                case "brdrdb":
                    return RtfBorderStyle.Double;
                case "brdrth":
                    return RtfBorderStyle.DoubleThick;
                case "brdrsh":
                    return RtfBorderStyle.Shadowed;
                case "brdrdot":
                    return RtfBorderStyle.Dotted;
                case "brdrdash":
                    return RtfBorderStyle.Dashed;
                case "brdrdashsm":
                    return RtfBorderStyle.DashSmall;
                case "brdrhair":
                    return RtfBorderStyle.Hairline;
                case "brdrdashd":
                    return RtfBorderStyle.DotDash;
                case "brdrdashdd":
                    return RtfBorderStyle.DotDotDash;
                case "brdrtriple":
                    return RtfBorderStyle.Triple;
                case "brdrtnthsg":
                    return RtfBorderStyle.ThinThick;
                case "brdrthtnsg":
                    return RtfBorderStyle.ThickThin;
                case "brdrtnthtnsg":
                    return RtfBorderStyle.ThinThickThin;
                case "brdrtnthmg":
                    return RtfBorderStyle.ThinThickMedium;
                case "brdrthtnmg":
                    return RtfBorderStyle.ThickThinMedium;
                case "brdrtnthtnmg":
                    return RtfBorderStyle.ThinThickThinMedium;
                case "brdrtnthlg":
                    return RtfBorderStyle.ThinThickLarge;
                case "brdrthtnlg":
                    return RtfBorderStyle.ThickThinLarge;
                case "brdrtnthtnlg":
                    return RtfBorderStyle.ThinThickThinLarge;
                case "brdrwavy":
                    return RtfBorderStyle.Wavy;
                case "brdrwavydb":
                    return RtfBorderStyle.DoubleWavy;
                case "brdrdashdotstr":
                    return RtfBorderStyle.DashDotStroked;
                case "brdremboss":
                    return RtfBorderStyle.Emboss;
                case "brdrengrave":
                    return RtfBorderStyle.Engrave;
            }
            return RtfBorderStyle.Undefined;
    }

        /// <summary>
        /// Inverse of GetBorderStyle, except that Undefined and unlisted values are written as
        /// brdrs, so Undefined reads back as Single.
        /// </summary>
        internal static string GetBorderStyleText(RtfBorderStyle style)
        {
            switch (style)
            {
                case RtfBorderStyle.Undefined:
                case RtfBorderStyle.Single:
                    return "brdrs";
                case RtfBorderStyle.Double:
                    return "brdrdb";
                case RtfBorderStyle.DoubleThick:
                    return "brdrth";
                case RtfBorderStyle.Shadowed:
                    return "brdrsh";
                case RtfBorderStyle.Dotted:
                    return "brdrdot";
                case RtfBorderStyle.Dashed:
                    return "brdrdash";
                case RtfBorderStyle.DashSmall:
                    return "brdrdashsm";
                case RtfBorderStyle.Hairline:
                    return "brdrhair";
                case RtfBorderStyle.DotDash:
                    return "brdrdashd";
                case RtfBorderStyle.DotDotDash:
                    return "brdrdashdd";
                case RtfBorderStyle.Triple:
                    return "brdrtriple";
                case RtfBorderStyle.ThickThin:
                    return "brdrthtnsg";
                case RtfBorderStyle.ThinThick:
                    return "brdrtnthsg";
                case RtfBorderStyle.ThinThickThin:
                    return "brdrtnthtnsg";
                case RtfBorderStyle.ThickThinMedium:
                    return "brdrthtnmg";
                case RtfBorderStyle.ThinThickMedium:
                    return "brdrtnthmg";
                case RtfBorderStyle.ThinThickThinMedium:
                    return "brdrtnthtnmg";
                case RtfBorderStyle.ThickThinLarge:
                    return "brdrthtnlg";
                case RtfBorderStyle.ThinThickLarge:
                    return "brdrtnthlg";
                case RtfBorderStyle.ThinThickThinLarge:
                    return "brdrtnthtnlg";
                case RtfBorderStyle.Wavy:
                    return "brdrwavy";
                case RtfBorderStyle.DoubleWavy:
                    return "brdrwavydb";
                case RtfBorderStyle.DashDotStroked:
                    return "brdrdashdotstr";
                case RtfBorderStyle.Emboss:
                    return "brdremboss";
                case RtfBorderStyle.Engrave:
                    return "brdrengrave";
            }
            return "brdrs";
        }

        /// <summary>
        /// Returns width by height from a fixed table. Rotated kinds such as A4Rotated have the
        /// pair swapped, 841.9 by 595.3.
        /// </summary>
        internal static SizeF GetPaperSizeInPoints(PaperKind paperKind)
        {
            switch (paperKind)
            {
                case PaperKind.A2:
                    return new SizeF(1190.6f, 1683.8f);
                case PaperKind.A3:
                    return new SizeF(841.9f, 1190.6f);
                case PaperKind.A3Extra:
                    return new SizeF(912.8f, 1261.4f);
                case PaperKind.A3ExtraTransverse:
                    return new SizeF(912.8f, 1261.4f);
                case PaperKind.A3Rotated:
                    return new SizeF(1190.6f, 841.9f);
                case PaperKind.A3Transverse:
                    return new SizeF(841.9f, 1190.6f);
                case PaperKind.A4:
                    return new SizeF(595.3f, 841.9f);
                case PaperKind.A4Extra:
                    return new SizeF(669f, 912.8f);
                case PaperKind.A4Plus:
                    return new SizeF(595.3f, 935.4f);
                case PaperKind.A4Rotated:
                    return new SizeF(841.9f, 595.3f);
                case PaperKind.A4Small:
                    return new SizeF(595.3f, 841.9f);
                case PaperKind.A4Transverse:
                    return new SizeF(595.3f, 841.9f);
                case PaperKind.A5:
                    return new SizeF(419.5f, 595.3f);
                case PaperKind.A5Extra:
                    return new SizeF(493.2f, 666.1f);
                case PaperKind.A5Rotated:
                    return new SizeF(595.3f, 419.5f);
                case PaperKind.A5Transverse:
                    return new SizeF(419.5f, 595.3f);
                case PaperKind.A6:
                    return new SizeF(297.6f, 419.5f);
                case PaperKind.A6Rotated:
                    return new SizeF(419.5f, 297.6f);
                case PaperKind.APlus:
                    return new SizeF(643.5f, 1009.1f);
                case PaperKind.B4:
                    return new SizeF(708.7f, 1000.6f);
                case PaperKind.B4Envelope:
                    return new SizeF(708.7f, 1000.6f);
                case PaperKind.B4JisRotated:
                    return new SizeF(1031.8f, 728.5f);
                case PaperKind.B5:
                    return new SizeF(498.9f, 708.7f);
                case PaperKind.B5Envelope:
                    return new SizeF(498.9f, 708.7f);
                case PaperKind.B5Extra:
                    return new SizeF(569.8f, 782.4f);
                case PaperKind.B5JisRotated:
                    return new SizeF(728.5f, 515.9f);
                case PaperKind.B5Transverse:
                    return new SizeF(515.9f, 728.5f);
                case PaperKind.B6Envelope:
                    return new SizeF(498.9f, 354.3f);
                case PaperKind.B6Jis:
                    return new SizeF(362.8f, 515.9f);
                case PaperKind.B6JisRotated:
                    return new SizeF(515.9f, 362.8f);
                case PaperKind.BPlus:
                    return new SizeF(864.6f, 1380.5f);
                case PaperKind.C3Envelope:
                    return new SizeF(918.4f, 1298.3f);
                case PaperKind.C4Envelope:
                    return new SizeF(649.1f, 918.4f);
                case PaperKind.C5Envelope:
                    return new SizeF(459.2f, 649.1f);
                case PaperKind.C65Envelope:
                    return new SizeF(323.1f, 649.1f);
                case PaperKind.C6Envelope:
                    return new SizeF(323.1f, 459.2f);
                case PaperKind.CSheet:
                    return new SizeF(1224f, 1584f);
                case PaperKind.DLEnvelope:
                    return new SizeF(311.8f, 623.6f);
                case PaperKind.DSheet:
                    return new SizeF(1584f, 2448f);
                case PaperKind.ESheet:
                    return new SizeF(2448f, 3168f);
                case PaperKind.Executive:
                    return new SizeF(522f, 756f);
                case PaperKind.Folio:
                    return new SizeF(612f, 936f);
                case PaperKind.GermanLegalFanfold:
                    return new SizeF(612f, 936f);
                case PaperKind.GermanStandardFanfold:
                    return new SizeF(612f, 864f);
                case PaperKind.InviteEnvelope:
                    return new SizeF(623.6f, 623.6f);
                case PaperKind.IsoB4:
                    return new SizeF(708.7f, 1000.6f);
                case PaperKind.ItalyEnvelope:
                    return new SizeF(311.8f, 652f);
                case PaperKind.JapaneseDoublePostcard:
                    return new SizeF(566.9f, 419.5f);
                case PaperKind.JapaneseDoublePostcardRotated:
                    return new SizeF(419.5f, 566.9f);
                case PaperKind.JapanesePostcard:
                    return new SizeF(283.5f, 419.5f);
                case PaperKind.JapanesePostcardRotated:
                    return new SizeF(419.5f, 283.5f);
                case PaperKind.Ledger:
                    return new SizeF(1224f, 792f);
                case PaperKind.Legal:
                    return new SizeF(612f, 1008f);
                case PaperKind.LegalExtra:
                    return new SizeF(667.8f, 1080f);
                case PaperKind.Letter:
                    return new SizeF(612f, 792f);
                case PaperKind.LetterExtra:
                    return new SizeF(667.8f, 864f);
                case PaperKind.LetterExtraTransverse:
                    return new SizeF(667.8f, 864f);
                case PaperKind.LetterPlus:
                    return new SizeF(612f, 933.1f);
                case PaperKind.LetterRotated:
                    return new SizeF(792f, 612f);
                case PaperKind.LetterSmall:
                    return new SizeF(612f, 792f);
                case PaperKind.LetterTransverse:
                    return new SizeF(595.8f, 792f);
                case PaperKind.MonarchEnvelope:
                    return new SizeF(279f, 540f);
                case PaperKind.Note:
                    return new SizeF(612f, 792f);
                case PaperKind.Number10Envelope:
                    return new SizeF(297f, 684f);
                case PaperKind.Number11Envelope:
                    return new SizeF(324f, 747f);
                case PaperKind.Number12Envelope:
                    return new SizeF(342f, 792f);
                case PaperKind.Number14Envelope:
                    return new SizeF(360f, 828f);
                case PaperKind.Number9Envelope:
                    return new SizeF(243.7f, 639f);
                case PaperKind.PersonalEnvelope:
                    return new SizeF(261f, 468f);
                case PaperKind.Prc16K:
                    return new SizeF(413.9f, 609.4f);
                case PaperKind.Prc16KRotated:
                    return new SizeF(413.9f, 609.4f);
                case PaperKind.Prc32K:
                    return new SizeF(275f, 428f);
                case PaperKind.Prc32KBig:
                    return new SizeF(275f, 428f);
                case PaperKind.Prc32KBigRotated:
                    return new SizeF(275f, 428f);
                case PaperKind.Prc32KRotated:
                    return new SizeF(275f, 428f);
                case PaperKind.PrcEnvelopeNumber1:
                    return new SizeF(289.1f, 467.7f);
                case PaperKind.PrcEnvelopeNumber10:
                    return new SizeF(918.4f, 1298.3f);
                case PaperKind.PrcEnvelopeNumber10Rotated:
                    return new SizeF(1298.3f, 918.4f);
                case PaperKind.PrcEnvelopeNumber1Rotated:
                    return new SizeF(467.7f, 289.1f);
                case PaperKind.PrcEnvelopeNumber2:
                    return new SizeF(289.1f, 498.9f);
                case PaperKind.PrcEnvelopeNumber2Rotated:
                    return new SizeF(498.9f, 289.1f);
                case PaperKind.PrcEnvelopeNumber3:
                    return new SizeF(354.3f, 498.9f);
                case PaperKind.PrcEnvelopeNumber3Rotated:
                    return new SizeF(498.9f, 354.3f);
                case PaperKind.PrcEnvelopeNumber4:
                    return new SizeF(311.8f, 589.6f);
                case PaperKind.PrcEnvelopeNumber4Rotated:
                    return new SizeF(589.6f, 311.8f);
                case PaperKind.PrcEnvelopeNumber5:
                    return new SizeF(311.8f, 623.6f);
                case PaperKind.PrcEnvelopeNumber5Rotated:
                    return new SizeF(623.6f, 311.8f);
                case PaperKind.PrcEnvelopeNumber6:
                    return new SizeF(340.2f, 652f);
                case PaperKind.PrcEnvelopeNumber6Rotated:
                    return new SizeF(652f, 340.2f);
                case PaperKind.PrcEnvelopeNumber7:
                    return new SizeF(453.5f, 652f);
                case PaperKind.PrcEnvelopeNumber7Rotated:
                    return new SizeF(652f, 453.5f);
                case PaperKind.PrcEnvelopeNumber8:
                    return new SizeF(340.2f, 875.9f);
                case PaperKind.PrcEnvelopeNumber8Rotated:
                    return new SizeF(875.9f, 340.2f);
                case PaperKind.PrcEnvelopeNumber9:
                    return new SizeF(649.1f, 918.4f);
                case PaperKind.PrcEnvelopeNumber9Rotated:
                    return new SizeF(918.4f, 649.1f);
                case PaperKind.Quarto:
                    return new SizeF(609.4f, 779.5f);
                case PaperKind.Standard10x11:
                    return new SizeF(720f, 792f);
                case PaperKind.Standard10x14:
                    return new SizeF(720f, 1008f);
                case PaperKind.Standard11x17:
                    return new SizeF(792f, 1224f);
                case PaperKind.Standard12x11:
                    return new SizeF(864f, 792f);
                case PaperKind.Standard15x11:
                    return new SizeF(1080f, 792f);
                case PaperKind.Standard9x11:
                    return new SizeF(648f, 792f);
                case PaperKind.Statement:
                    return new SizeF(396f, 612f);
                case PaperKind.Tabloid:
                    return new SizeF(792f, 1224f);
                case PaperKind.TabloidExtra:
                    return new SizeF(841.7f, 1296f);
                case PaperKind.USStandardFanfold:
                    return new SizeF(1071f, 792f);
                // Kinds not listed, such as Custom, take the Letter entry, 612 by 792.
                default:
                    return GetPaperSizeInPoints(PaperKind.Letter);
            }
        }

        /// <summary>
        /// Returns the first installed Win32 culture whose LCID equals langId, or the current UI
        /// culture when none does; each call enumerates all cultures again.
        /// </summary>
        internal static CultureInfo GetCultureInfo(int langId)
        {
            CultureInfo[] cis = CultureInfo.GetCultures(CultureTypes.InstalledWin32Cultures);
            for (int i = 0; i < cis.Length; i++)
            {
                if (cis[i].TextInfo.LCID == langId)
                    return cis[i];
            }

            return CultureInfo.CurrentUICulture;
        }

        /// <summary>
        /// Uses 96 pixels and 72 points per inch: 96 pixels give 72 points, 150 give 112.5.
        /// </summary>
        public static double ToPoints(double pixels)
        {
            return pixels / 96 * 72;
        }

        public static SizeF ToPoints(SizeF szPixels)
        {
            return new SizeF((float)ToPoints(szPixels.Width), (float)ToPoints(szPixels.Height));
        }

        public static RectangleF ToPoints(RectangleF rcPixels)
        {
            return new RectangleF((float)ToPoints(rcPixels.X),
                                  (float)ToPoints(rcPixels.Y),
                                  (float)ToPoints(rcPixels.Width),
                                  (float)ToPoints(rcPixels.Height));
        }

        /// <summary>
        /// Inverse of ToPoints: 72 points give 96 pixels.
        /// </summary>
        public static double ToPixels(double points)
        {
            return points / 72 * 96;
        }

        public static SizeF ToPixels(SizeF szPoints)
        {
            return new SizeF((float)ToPixels(szPoints.Width), (float)ToPixels(szPoints.Height));
        }

        public static RectangleF ToPixels(RectangleF rcPoints)
        {
            return new RectangleF((float)ToPixels(rcPoints.X),
                                  (float)ToPixels(rcPoints.Y),
                                  (float)ToPixels(rcPoints.Width),
                                  (float)ToPixels(rcPoints.Height));
        }

        /// <summary>
        /// Transparent colours get -1. Otherwise a linear search compares all four ARGB channels,
        /// so each distinct colour is stored once.
        /// </summary>
        internal int GetColorIndex(Color clr)
        {
            if (Objects.RtfColor.IsTransparent(clr))
                return -1;

            int count = _mainSection.Colors.Count;
            for (int i = 0; i < count; i++)
            {
                Objects.RtfColor c = _mainSection.Colors[i];
                if (c.Color.A == clr.A &&
                    c.Color.R == clr.R &&
                    c.Color.G == clr.G &&
                    c.Color.B == clr.B)
                {
                    return i;
                }
            }

            // A colour not found is appended and gets the old count as its index. Example: with
            // black and white at 0 and 1, the first red gets 2, and a later lookup of the same red
            // also returns 2.
            _mainSection.Colors.Add(new Objects.RtfColor(clr));
            return count;
        }

        /// <summary>
        /// An index past the end of the table gives opaque black.
        /// </summary>
        internal Color GetColorByIndex(int index)
        {
            Objects.RtfColorCollection colors = _mainSection.Colors;
            if (index < colors.Count)
                return _mainSection.Colors[index].Color;
            else
                return Color.FromArgb(255, 0, 0, 0);
        }

        /// <summary>
        /// Null, empty or unknown names, or a stored null, give the shared DefaultColorSchema
        /// array, so callers must not write into the result.
        /// </summary>
        internal Color[] GetColorSchema(string schemaName)
        {
            if (!string.IsNullOrEmpty(schemaName) && _colorSchemas.ContainsKey(schemaName) &&
                _colorSchemas[schemaName] != null)
                return _colorSchemas[schemaName];
            return DefaultColorSchema;
        }

        /// <summary>
        /// A null array stores the default array itself under the name. A null name makes the
        /// dictionary throw.
        /// </summary>
        internal void SetColorSchema(string schemaName, Color[] colors)
        {
            Color[] schema = DefaultColorSchema;
            if (colors == null)
                colors = schema;
            else
            {
                List<Color> list = new List<Color>();
                for (int i = 0; i < schema.Length; i++)
                {
                    // Normalises to DefaultColorSchema's twelve entries: absent or empty entries
                    // take the default, and entries past twelve are dropped. Example: a
                    // three-colour array keeps those three and takes slots 3 to 11 from the
                    // default.
                    if (i < colors.Length && !Objects.RtfColor.IsEmpty(colors[i]))
                        list.Add(colors[i]);
                    else
                        list.Add(schema[i]);
                }
                colors = list.ToArray();
            }
            if (_colorSchemas.ContainsKey(schemaName))
                _colorSchemas[schemaName] = colors;
            else
                _colorSchemas.Add(schemaName, colors);
        }

        /// <summary>
        /// The name is mapped to a slot by GetColorIndex(string), and that slot of the schema is
        /// returned. Example: accent2 is slot 5, (198,81,74) in the default schema; unknown names
        /// read slot 0.
        /// </summary>
        internal Color GetColorByName(string colorName, string schemaName)
        {
            int idx = GetColorIndex(colorName);
            return GetColorSchema(schemaName)[idx];
        }

        /// <summary>
        /// GetColorSchema returns the shared default array for unknown names, so the colour is
        /// changed in a copy, which is then stored.
        /// </summary>
        internal void SetColorByName(string colorName, string schemaName, Color clr)
        {
            int idx = GetColorIndex(colorName);
            Color[] colors = (Color[])GetColorSchema(schemaName).Clone();
            // Nothing is stored when the slot already holds this colour, so in that case an
            // unknown schema name stays unknown.
            if (colors[idx] != clr)
            {
                colors[idx] = clr;
                SetColorSchema(schemaName, colors);
            }
        }

        /// <summary>
        /// Theme lookups use one fixed schema name, which falls back to the default colours until a
        /// schema is set under it.
        /// </summary>
        internal Color GetThemeColor(int theme)
        {
            return GetThemeColor(theme, GetColorSchema("Office"));
        }

        /// <summary>
        /// Tries each schema entry in order and returns the first match with its index and tint; an
        /// exact match gives tint 0.
        /// </summary>
        internal bool IsThemeColor(Color clr, out int theme, out double tint)
        {
            tint = 0;
            theme = 0;
            Color[] colors = GetColorSchema("Office");
            for (int i = 0; i < colors.Length; i++)
            {
                if (clr.Equals(colors[i]))
                {
                    tint = 0;
                    theme = i;
                    return true;
                }
                if (clr.A < 255)
                {
                    // A translucent colour is tested as a darkened entry. Example: A 128 gives a
                    // tint of about −0.498; GetTintColor rounds 1 + tint to 0.5 and scales all
                    // four channels, so the entry must scale to exactly this colour, alpha
                    // included.
                    double tint2 = ((double)clr.A / 255) - 1;
                    if (GetTintColor(colors[i], tint2).Equals(clr))
                    {
                        tint = tint2;
                        theme = i;
                        return !double.IsNaN(tint);
                    }
                }
                else
                {
                    // An opaque colour is tested as an entry lightened toward white: per channel
                    // the tint is 1 − (255 − c)/(255.1 − base), and a negative value on any
                    // channel rules the entry out.
                    double dr = 1 - (255 - clr.R) / (255.1 - colors[i].R);
                    double dg = 1 - (255 - clr.G) / (255.1 - colors[i].G);
                    double db = 1 - (255 - clr.B) / (255.1 - colors[i].B);
                    if (dr < 0 || dg < 0 || db < 0)
                        continue;
                    // The tolerance is 0.5 over (channel shift plus 1), so channels that moved
                    // little may disagree more. Only channels with a tolerance under 0.1, a shift
                    // of at least 5, feed the average; if none qualify the tint is NaN and false
                    // is returned.
                    double threr = 0.5 / Math.Abs(1 + clr.R - colors[i].R);
                    double threg = 0.5 / Math.Abs(1 + clr.G - colors[i].G);
                    double threb = 0.5 / Math.Abs(1 + clr.B - colors[i].B);
                    if (Math.Abs(dr - dg) < 3 * (threr + threg) / 4 &&
                        Math.Abs(dg - db) < 3 * (threg + threb) / 4 &&
                        Math.Abs(dr - db) < 3 * (threr + threb) / 4)
                    {
                        int n = 0;
                        double tm = 0;
                        if (threr < 0.1)
                        { tm += dr; n++; }
                        if (threg < 0.1)
                        { tm += dg; n++; }
                        if (threb < 0.1)
                        { tm += db; n++; }
                        // Example with default colours: accent1 (74,130,189) lightened by 0.5 is
                        // (164,192,222). Entries 0 to 3 fail; entry 4 gives 0.4975, 0.4964 and
                        // 0.5008, which agree, so the result is theme 4 with a tint of about
                        // 0.498.
                        tint = tm / n;
                        theme = i;
                        return !double.IsNaN(tint);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Alpha is ignored. Seven colours map to names, with both 00FF00 and 008000 giving green;
        /// any other colour gives # and lower-case hex, so (255,128,0) gives #ff8000.
        /// </summary>
        internal static string GetColorName(Color clr)
        {
            string text = GetColorText(clr);
            switch (text)
            {
                case "000000":
                    return "black";
                case "FF0000":
                    return "red";
                case "00FF00":
                case "008000":
                    return "green";
                case "0000FF":
                    return "blue";
                case "FFFF00":
                    return "yellow";
                case "FF00FF":
                    return "magenta";
                case "FFFFFF":
                    return "white";
            }
            return "#" + text.ToLower();
        }

        /// <summary>
        /// Two upper-case hex digits per channel in R, G, B order: (255,128,0) gives FF8000.
        /// </summary>
        internal static string GetColorText(Color clr)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0:X2}", clr.R);
            sb.AppendFormat("{0:X2}", clr.G);
            sb.AppendFormat("{0:X2}", clr.B);
            return sb.ToString();
        }

        /// <summary>
        /// The name is trimmed and compared in lower case, and the slot numbers follow
        /// DefaultColorSchema's order. Unknown names give 0, the same as window.
        /// </summary>
        internal static int GetColorIndex(string colorName)
        {
            switch (colorName.Trim().ToLower())
            {
                case "window":
                case "lt1":
                case "bg1":
                    return 0;
                case "windowtext":
                case "dk1":
                case "tx1":
                    return 1;
                case "lt2":
                case "bg2":
                    return 2;
                case "dk2":
                case "tx2":
                    return 3;
                case "accent1":
                    return 4;
                case "accent2":
                    return 5;
                case "accent3":
                    return 6;
                case "accent4":
                    return 7;
                case "accent5":
                    return 8;
                case "accent6":
                    return 9;
                case "hlink":
                case "hyperlink":
                    return 10;
                case "folhlink":
                case "folhyperlink":
                case "followedhlink":
                case "folowedhyperlink":
                    return 11;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Out-of-range slots give opaque white.
        /// </summary>
        internal static Color GetThemeColor(int theme, Color[] colors)
        {
            Color clr;
            if (theme >= 0 && theme < colors.Length)
                clr = colors[theme];
            else
                clr = Color.FromArgb(255, 255, 255, 255);
            return clr;
        }

        /// <summary>
        /// Zero or NaN returns the colour unchanged.
        /// </summary>
        internal static Color GetTintColor(Color baseColor, double tint)
        {
            if (tint == 0 || double.IsNaN(tint))
                return baseColor;
            byte a = baseColor.A;
            byte r = baseColor.R;
            byte g = baseColor.G;
            byte b = baseColor.B;
            // A positive tint mixes toward white with t = 1 − tint rounded to two places, keeping
            // alpha. Example: tint 0.333 gives t 0.67, so channel 100 becomes 151.
            if (tint > 0)
            {
                double t = Math.Round(1.0 - tint, 2);
                r = (byte)Math.Round(r * t + 255 * (1 - t));
                g = (byte)Math.Round(g * t + 255 * (1 - t));
                b = (byte)Math.Round(b * t + 255 * (1 - t));
            }
            else
            {
                // A negative tint scales all four channels, alpha included, by 1 + tint. Example:
                // −0.25 turns ARGB (255,200,100,40) into (191,150,75,30).
                double t = Math.Round(1 + tint, 2);
                a = (byte)Math.Round(a * t);
                r = (byte)Math.Round(r * t);
                g = (byte)Math.Round(g * t);
                b = (byte)Math.Round(b * t);
            }
            return Color.FromArgb(a, r, g, b);
        }

        /// <summary>
        /// Null is ignored. The first registered font that Matches is updated from this font and
        /// keeps its number; otherwise the font is appended with its index as Number.
        /// </summary>
        internal void SetFont(Font font, bool init = false)
        {
            if (font == null)
                return;
            Objects.RtfFont rf = null;
            int fi = -1;
            foreach (Objects.RtfFont f in _mainSection.Fonts)
            {
                if (f.Matches(font))
                {
                    rf = f;
                    fi = _mainSection.Fonts.IndexOf(f);
                    break;
                }
            }
            if (rf == null)
            {
                rf = new Objects.RtfFont(font);
                fi = _mainSection.Fonts.Count;
                _mainSection.Fonts.Add(rf);
                rf.Number = fi;
            }
            else
            {
                rf.SetFont(font);
            }
            // With init true the font is only registered. Otherwise it becomes the current font,
            // and the first such font also becomes DefaultFont.
            if (!init)
            {
                _font = font;
                if (_defaultFont == null)
                    _defaultFont = font;
            }
        }

        /// <summary>
        /// Null is ignored, so the previous pen stays current.
        /// </summary>
        internal void SetPen(Pen pen)
        {
            if (pen == null)
                return;
            _pen = pen;
        }

        /// <summary>
        /// The colour always becomes current, but only a colour with non-zero alpha is entered in
        /// the colour table.
        /// </summary>
        internal void SetColor(Color clr)
        {
            _color = clr;
            if (_color.A == 0)
                return;
            GetColorIndex(_color);
        }
        #endregion classes
    }
}
