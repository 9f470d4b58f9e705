/*
 * Models one RTF section (page size, margins, header, footer, columns and a body of child objects)
 * and converts it to and from RTF control words. Every constructor runs Init to create the header,
 * footer, columns and body and to set default page geometry; Reset runs Init again with
 * first=false, which clears those same objects and keeps the current page size. While parsing, the
 * shared RtfContent reader hands each keyword to ReadAttribure through IRtfContainer; values are
 * converted from twips to points, and nested sections are read recursively. Write emits the
 * section keywords, then the header, footer and body, while Add inserts any break the owning
 * document has flagged ahead of each new object.
 */
namespace C1.ElbeLio.Objects
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Printing;
    using System.IO;
    using System.Xml;

    /// <summary>
    /// Implementing IRtfContainer lets RtfContent.Read dispatch parsed keywords and children to
    /// this section, and IRtfTocField is met by the TocField property.
    /// </summary>
    internal class RtfSection : RtfBorderObject, IRtfContainer, IRtfTocField
    {
        #region ** fields

        /// <summary>
        /// Held in points; when it is empty, PageSize falls back to A4 without storing that value.
        /// </summary>
        private SizeF _pageSize;
        private float _marginLeft;
        private float _marginRight;
        private float _marginTop;
        private float _marginBottom;
        /// <summary>
        /// Filled from colsx on read, and written back only when the section has header or footer
        /// content and no explicit columns.
        /// </summary>
        private float _colsX;
        private float _headerY;
        private float _footerY;
        private RtfHeader _header;
        private RtfFooter _footer;
        /// <summary>
        /// Filled from viewscale when reading; Init resets it to 100.
        /// </summary>
        private int _scale;
        /// <summary>
        /// Filled from sectrsid when reading, and written back as sectrsid whenever the layout
        /// block is emitted.
        /// </summary>
        private int _sectionId;
        private RtfSectionBreak _break;
        private bool _autoNewPage;

        private RtfInnerContent _content;
        private RtfColumnCollection _columns;

        #endregion


        #region ** ctor

        public RtfSection()
            : this(PaperKind.A4)
        {
        }

        public RtfSection(PaperKind paperKind)
        {
            // The paper kind is turned into a size in points through the document helper.
            Init(ElbeLioDocument.GetPaperSizeInPoints(paperKind), true);
        }

        internal RtfSection(RtfObject owner)
            : base(owner)
        {
            // A section created under an owner starts with the page size of the owner's document.
            Init(owner.Document.PageSize, true);
        }

        /// <summary>
        /// With first=true the header, footer, columns and body are created; with first=false the
        /// same instances are emptied in place, so references to them held elsewhere stay attached.
        /// Margins, header/footer offsets, column spacing and scale are reset on both paths.
        /// </summary>
        void Init(SizeF pageSize, bool first)
        {
            if (first)
            {
                _header = new RtfHeader(this);
                _footer = new RtfFooter(this);
                _columns = new RtfColumnCollection(this);
                _content = new RtfInnerContent(this);
            }
            else
            {
                _header.Content.Clear();
                _footer.Content.Clear();
                _columns.Clear();
                _content.Clear();
            }

            _pageSize = pageSize;

            _marginLeft = 85.05f;
            _marginRight = 42.55f;
            _marginTop = 56.7f;
            _marginBottom = 56.7f;

            _headerY = 35.45f;
            _footerY = 35.45f;
            _colsX = 35.4f;
            _scale = 100;
        }
        #endregion


        #region ** properties

        public RtfObject Current
        {
            get { return _content.Current; }
        }

        public int Count
        {
            get { return _content.Count; }
        }

        public RtfColumnCollection Columns
        {
            get { return _columns; }
        }

        public RectangleF ClientRectangle
        {
            // The client area is the page minus the margins, with no clamping. For example, with a
            // 595 x 842 page and the default margins, w = 595 - 85.05 - 42.55 = 467.4 and h = 842
            // - 56.7 - 56.7 = 728.6. Margins larger than the page give a negative width or height.
            get
            {
                float w = _pageSize.Width - _marginLeft - _marginRight;
                float h = _pageSize.Height - _marginTop - _marginBottom;
                return new RectangleF(_marginLeft, _marginTop, w, h);
            }
        }

        public SizeF PageSize
        {
            get
            {
                // SizeF.IsEmpty is true only when both width and height are zero.
                if (!_pageSize.IsEmpty)
                    return _pageSize;
                return RtfPageSize.A4;
            }
            set { _pageSize = value; }
        }

        public float LeftMargin
        {
            get { return _marginLeft; }
            set { _marginLeft = value; }
        }

        public float RightMargin
        {
            get { return _marginRight; }
            set { _marginRight = value; }
        }

        public float TopMargin
        {
            get { return _marginTop; }
            set { _marginTop = value; }
        }

        public float BottomMargin
        {
            get { return _marginBottom; }
            set { _marginBottom = value; }
        }

        public bool AutoNewPage
        {
            get { return _autoNewPage; }
            set { _autoNewPage = value; }
        }

        public RtfSectionBreak SectionBreak
        {
            get { return _break; }
            set { _break = value; }
        }

        public RtfInnerContent Content
        {
            get { return _content; }
        }

        public RtfTocField TocField { get; set; }

        public RtfHeader Header
        {
            get { return _header; }
        }

        public RtfFooter Footer
        {
            get { return _footer; }
        }

        public float HeaderY
        {
            get { return _headerY; }
            set { _headerY = value; }
        }

        public float FooterY
        {
            get { return _footerY; }
            set { _footerY = value; }
        }

        internal float ColumnsX
        {
            get { return _colsX; }
            set { _colsX = value; }
        }

        internal RtfInnerDocument MainSection
        {
            // Returns the section itself when it is the RtfInnerDocument, otherwise its owner if
            // that is one; in any other case it is null.
            get { return (this as RtfInnerDocument) ?? (Owner as RtfInnerDocument); }
        }

        #endregion


        #region ** methods

        /// <summary>
        /// Empties only the body; the header, footer and columns remain, unlike Reset.
        /// </summary>
        public virtual void Clear()
        {
            _content.Clear();
        }

        /// <summary>
        /// Pending breaks are inserted in a fixed order (page, then column, then line) before the
        /// object. Each document flag is reset once its break is added, so a break is inserted only
        /// once. A page break is added only when this section has an owner; for an ownerless
        /// section the NewPage flag stays set.
        /// </summary>
        public virtual void Add(RtfObject obj)
        {
            ElbeLioDocument document = Document;

            if (Owner != null && document.NewPage)
            {
                _content.Add(new RtfPageBreak());
                // The event is raised after the page break has been added, so handlers see a body
                // that already contains it.
                document.OnRtfPageAdded(new RtfPageAddedArgs(_content));
                if (_content.Count > 0)
                {
                    // After a page break, a table or drawing canvas is put behind an empty
                    // paragraph instead of directly after the break.
                    if (obj is RtfTable || obj is RtfDrawingCanvas)
                        _content.Add(new RtfParagraph());
                }
                document.NewPage = false;
            }

            if (document.NewColumn)
            {
                _content.Add(new RtfColumnBreak(this));
                document.NewColumn = false;
            }

            if (document.NewLine)
            {
                _content.Add(new RtfLineBreak(this));
                document.NewLine = false;
            }

            _content.Add(obj);
        }

        /// <summary>
        /// Looks in the header, then the footer, then the body.
        /// </summary>
        public bool Contains(RtfObject obj)
        {
            if (_header.Content.Contains(obj))
                return true;

            if (_footer.Content.Contains(obj))
                return true;

            return _content.Contains(obj);
        }

        /// <summary>
        /// Enumeration covers only the body, not the header or footer.
        /// </summary>
        public System.Collections.IEnumerator GetEnumerator()
        {
            return _content.GetEnumerator();
        }

        internal int[] GetListIndexes(RtfListText listText)
        {
            List<int> indexes = new List<int>();
            return indexes.ToArray();
        }

        /// <summary>
        /// Only paragraphs directly in the body are scanned, in document order. List texts inside
        /// tables, nested sections, the header or the footer are not collected.
        /// </summary>
        internal List<RtfListText> GetListTexts(int level)
        {
            List<RtfListText> texts = new List<RtfListText>();
            foreach (RtfObject obj in Content)
            {
                RtfParagraph para = obj as RtfParagraph;
                if (para != null)
                {
                    foreach (RtfObject inline in para.Content)
                    {
                        RtfListText text = inline as RtfListText;
                        if (text != null && text.ListLevel == level)
                            texts.Add(text);
                    }
                }
            }
            return texts;
        }
        #endregion


        #region ** readwrite

        /// <summary>
        /// Forwards to the virtual method so that derived sections can add keywords of their own.
        /// </summary>
        bool IRtfContainer.IsAttribure(RtfReader reader)
        {
            return ReadAttribure(reader);
        }

        /// <summary>
        /// Returns true when the keyword is consumed and false so that the caller handles it. An
        /// element type other than a name or number attribute also returns true.
        /// </summary>
        internal virtual bool ReadAttribure(RtfReader reader)
        {
            switch (reader.ElementType)
            {
                case RtfElementType.NameAttribure:
                    // The cast is kept only for its check: an element that is not an
                    // RtfNameElement throws InvalidCastException.
                    _ = (RtfNameElement)reader.Element;
                    switch (reader.Name)
                    {
                        case "pgbrdrt":
                        case "pgbrdrl":
                        case "pgbrdrb":
                        case "pgbrdrr":
                            // The keyword is passed along so the border reader knows which page
                            // side it sets.
                            ReadBorder(reader, reader.Name);
                            break;
                        case "sect":
                            // A nested section reads its own content and then goes through Add, so
                            // any pending document break is placed before it.
                            RtfSection section = new RtfSection(this);
                            section.Read(reader);
                            Add(section);
                            break;
                        case "header":
                            // A parsed header replaces the current one outright, so earlier header
                            // content is dropped; the footer case works the same way.
                            RtfHeader header = new RtfHeader(this);
                            header.Read(reader);
                            _header = header;
                            break;
                        case "footer":
                            RtfFooter footer = new RtfFooter(this);
                            footer.Read(reader);
                            _footer = footer;
                            break;
                        case "sbkodd":
                            _break = RtfSectionBreak.Odd;
                            break;
                        case "sbkeven":
                            _break = RtfSectionBreak.Even;
                            break;
                        case "sbknone":
                            _break = RtfSectionBreak.None;
                            break;

                        // These destination groups are skipped as a whole through GroupIgnore, not
                        // parsed.
                        case "ftnsep":
                        case "ftnsepc":
                        case "aftnsep":
                        case "aftnsepc":
                        case "xmlnstbl":
                        case "datastore":
                        case "themedata":
                        case "wgrffmtfilter":
                        case "colorschememapping":
                        case "latentstyles":
                            RtfContent.GroupIgnore(reader);
                            break;

                        default:
                            return false;
                    }
                    break;
                case RtfElementType.NumberAttribure:
                    RtfNumberElement numberElement = (RtfNumberElement)reader.Element;
                    switch (reader.Name)
                    {
                        // These keywords are accepted but not stored; returning true keeps them
                        // from falling back to the caller.
                        case "stshfdbch":
                            break;
                        case "stshfloch":
                            break;
                        case "stshfhich":
                            break;
                        case "stshfbi":
                            break;

                        case "dghspace":
                            break;
                        case "dgvspace":
                            break;
                        case "dghorigin":
                            break;
                        case "dgvorigin":
                            break;
                        case "dghshow":
                            break;
                        case "dgvshow":
                            break;
                        case "hyphcaps":
                            break;
                        case "viewkind":
                            break;
                        case "viewnobound":
                            break;
                        case "viewzk":
                            break;
                        case "fet":
                            break;
                        case "psz":
                            break;
                        case "linex":
                            break;
                        case "sectlinegrid":
                            break;

                        // RTF measures in twips, which are 1/20 point, so for example paperw11906
                        // becomes 595.3 points.
                        case "paperw":
                            _pageSize.Width = numberElement.Number / 20f;
                            break;
                        case "paperh":
                            _pageSize.Height = numberElement.Number / 20f;
                            break;
                        case "margl":
                            _marginLeft = numberElement.Number / 20f;
                            break;
                        case "margr":
                            _marginRight = numberElement.Number / 20f;
                            break;
                        case "margt":
                            _marginTop = numberElement.Number / 20f;
                            break;
                        case "margb":
                            _marginBottom = numberElement.Number / 20f;
                            break;
                        case "headery":
                            _headerY = numberElement.Number / 20f;
                            break;
                        case "footery":
                            _footerY = numberElement.Number / 20f;
                            break;
                        case "colsx":
                            _colsX = numberElement.Number / 20f;
                            break;
                        case "viewscale":
                            // Stored as read, with no unit conversion.
                            _scale = numberElement.Number;
                            break;
                        case "sectrsid":
                            _sectionId = numberElement.Number;
                            break;

                        case "pnseclvl":
                            // The whole pnseclvl group is skipped.
                            RtfContent.GroupIgnore(reader);
                            break;
                        case "cols":
                            // Reading the column definitions is handed to the column collection.
                            _columns.Read(reader);
                            break;

                        default:
                            return false;
                    }
                    break;
            }
            return true;
        }

        internal override void Read(RtfReader reader)
        {
            // Parses keywords and children into this container; when RtfContent.Read returns
            // false, RtfInnerDocument.RtfFormat is run on the same reader.
            if (!RtfContent.Read(reader, this))
                RtfInnerDocument.RtfFormat(reader);
        }

        internal override void Write(RtfWriter writer)
        {
            // The main section is the RtfInnerDocument itself. It writes fet instead of opening
            // with sect and leaves out the per-section page size and margin keywords.
            bool isMainSection = this is RtfInnerDocument;
            if (isMainSection)
                writer.WriteNumber("fet", 0);
            else
            {
                // normal
                writer.WriteName("sect");
                writer.WriteSpace();
            }
            // In RTF, sectd resets section properties to their defaults, so everything after it
            // states this section's settings explicitly.
            writer.WriteName("sectd");
            writer.WriteSpace();

            // The default enum value is never written; only Odd, Even and None produce a keyword.
            if (_break != default(RtfSectionBreak))
            {
                switch (_break)
                {
                    case RtfSectionBreak.Odd: writer.WriteName("sbkodd"); break;
                    case RtfSectionBreak.Even: writer.WriteName("sbkeven"); break;
                    case RtfSectionBreak.None: writer.WriteName("sbknone"); break;
                }
            }

            if (!isMainSection)
            {
                // Page size and margins
                writer.WriteNumber("pgwsxn", this.PageSize.Width);
                writer.WriteNumber("pghsxn", this.PageSize.Height);
                writer.WriteNumber("marglsxn", this.LeftMargin);
                writer.WriteNumber("margrsxn", this.RightMargin);
                writer.WriteNumber("margtsxn", this.TopMargin);
                writer.WriteNumber("margbsxn", this.BottomMargin);
            }

            // Page Border
            WriteBorder(writer, "pgbrdrt");
            WriteBorder(writer, "pgbrdrl");
            WriteBorder(writer, "pgbrdrb");
            WriteBorder(writer, "pgbrdrr");

            // Landscape means strictly wider than tall, so a square page counts as portrait.
            bool isLandscape = PageSize.Width > PageSize.Height;
            bool hasHeaderFooter = _header.Content.Count > 0 || _footer.Content.Count > 0;

            // Every nested section writes this layout block. The main section writes it only when
            // it has columns, a landscape page or header/footer content.
            if ((!isMainSection || _columns.Count > 0) || isLandscape || hasHeaderFooter)
            {
                // Landscape
                if (isLandscape)
                    writer.WriteName("lndscpsxn");

                // 行号
                writer.WriteNumber("linex", 0);

                // Explicit columns replace the headery, footery, colsx, endnhere and sectlinegrid
                // keywords of the else branch.
                if (_columns.Count > 0)
                {
                    // Columns width
                    _columns.Write(writer);
                }
                else
                {
                    // Header/Footer Y 边距及左边距
                    if (hasHeaderFooter)
                    {
                        writer.WriteNumber("headery", _headerY);
                        writer.WriteNumber("footery", _footerY);
                        writer.WriteNumber("colsx", _colsX);
                    }

                    writer.WriteName("endnhere");

                    // 行网格
                    writer.WriteNumber("sectlinegrid", 360);
                }

                writer.WriteName("sectdefaultcl");
                writer.WriteNumber("sectrsid", _sectionId);

                writer.WriteName("sftnbj");
            }

            // Header / Footer
            if (hasHeaderFooter)
            {
                // Each part is written only if it has content, so an empty header is left out even
                // when a footer is written.
                if (_header.Content.Count > 0)
                    _header.Write(writer);

                if (_footer.Content.Count > 0)
                    _footer.Write(writer);
                
            }
            
            // The body is always written last, after every section property and the header and
            // footer.
            _content.Write(writer);
        }

        internal override void Read(XmlReader reader)
        {
        }

        internal override void Write(XmlWriter writer)
        {
            // 2003
            string w = "http://schemas.microsoft.com/office/word/2003/wordml";
            // Writes an empty wx:sect element in the WordML 2003 namespace; none of the section's
            // content is included.
            writer.WriteStartElement("wx", "sect", w);

            writer.WriteEndElement();
        }

        internal override void Read(TextReader reader)
        {
        }

        internal override void Write(TextWriter writer)
        {
            // Plain-text output contains only the body; the header and footer are left out.
            _content.Write(writer);
        }

        public override bool IsEmpty
        {
            // Always false, so a section is never treated as empty, even when it has no content.
            get { return false; }
        }

        internal override void Reset()
        {
            // After the base reset, Init clears the header, footer, columns and body and restores
            // the default margins while keeping the page size. The section break, AutoNewPage,
            // section id and TocField are not reset.
            base.Reset();
            this.Init(_pageSize, false);
        }

        internal override void BeforeWrite(ElbeLioDocument document)
        {
            // Preparation runs in the order header, body, footer, columns. Only the header and
            // footer are null-checked.
            base.BeforeWrite(document);

            if (_header != null)
                _header.BeforeWrite(document);

            _content.BeforeWrite(document);

            if (_footer != null)
                _footer.BeforeWrite(document);

            _columns.BeforeWrite(document);
        }
        #endregion
    }
}
