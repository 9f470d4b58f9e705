/*
 * Models one table cell in the document's object tree, reading its definition and content from RTF
 * and writing them back. Read consumes the cell-definition keywords up to cellx, which fixes the
 * right edge of both the cell and its row, while ReadContent fills the lazily created content
 * until the cell terminator and counts finished cells on the row. A span is kept on its top-left
 * anchor as row and column counts, and each covered cell points back to that anchor through
 * _merged; SetMerged keeps both sides in step. Before writing, BeforeWrite copies the anchor's
 * borders and fills onto covered cells; Write then emits the definition and WriteContent the text.
 * Fills and pattern fall back to the row and table, and borders also fall back to the table style.
 */
using System;
using System.Drawing;
using System.IO;
using System.Xml;

namespace C1.ElbeLio.Objects
{
    class RtfCell : RtfTableObject
    {
        /// <summary>
        /// Holds FixedWidth once the public Width setter runs; WidthInternal and RTF reading leave
        /// it unset.
        /// </summary>
        CellTypeFlags   _flags;
        RtfInnerContent _store;
        /// <summary>
        /// Own width in points, not counting merged neighbours; it starts at 112 and is read from
        /// clwWidth divided by 20 (twips to points).
        /// </summary>
        float           _width;
        /// <summary>
        /// Right edge in points, taken from cellx; a negative value means not yet known and makes
        /// the Right getter ask the row to calculate.
        /// </summary>
        float           _right;

        float           _cellLeftPadding;
        float           _cellTopPadding;
        float           _cellRightPadding;
        float           _cellBottomPadding;
            
        RtfTextFlow     _textFlow;
            
        /// <summary>
        /// Span counts kept on the anchor cell; both are 1 for an unmerged cell, and SetMerged
        /// never stores less than 1.
        /// </summary>
        int             _rows;
        int             _cols;
        /// <summary>
        /// Anchor cell whose span covers this one; null for visible cells, anchors included.
        /// </summary>
        RtfCell         _merged;
        /// <summary>
        /// Merge marker seen while reading RTF (clmgf, clvmgf, clmrg, clvmrg); SetMerged and
        /// MergeAdd clear it once a span is applied.
        /// </summary>
        RtfMergeCellType _readMerge;

        internal RtfCell(RtfCellCollection collection) : base(collection)
        {
            this.Init();
        }
        
        /// <summary>
        /// Sets the defaults shared by construction and Reset: left-to-right flow, no span, a
        /// 112-point width and an unknown right edge.
        /// </summary>
        private void Init()
        {
            _textFlow   = RtfTextFlow.LeftToRight;
            _readMerge  = RtfMergeCellType.None;
            _rows       = _cols = 1;
            _width      = 112f;
            _right      = -1;
        }

        /// <summary>
        /// Found by searching the row's cell collection on every call rather than cached, so it
        /// stays correct after cells are inserted.
        /// </summary>
        public int Index
        {
            get
            {
                return this.Row.Cells.IndexOf(this);
            }
        }

        /// <summary>
        /// Created on first access with this cell as owner, so a cell that is never read or filled
        /// keeps _store null and writes no content.
        /// </summary>
        public RtfInnerContent Content
        {
            get
            {
                if (_store == null)
                {
                    _store = new RtfInnerContent(this);
                }
                return _store;
            }
        }

        /// <summary>
        /// A covered cell reports 0 so only the anchor takes space; an anchor adds, for each
        /// further spanned row, that row's top spacing, height and bottom spacing.
        /// </summary>
        public float Height
        {
            get
            {
                if (_merged != null) 
                {
                    return 0;
                }

                float h = this.Row.Height;

                if (_rows > 1)
                {
                    int       index = this.Row.Index;
                    RtfTable table = this.Table;
                    // Example: own row 20 high and _rows 2, next row with top and bottom spacing 1
                    // and height 30, gives 20 + 1 + 30 + 1 = 52.
                    for (int i = 1; i < _rows; i++) 
                    {
                        RtfRow row = table.Rows[index + i];
                        h += row.TopCellSpacing;
                        h += row.Height;
                        h += row.BottomCellSpacing;
                    }
                }
                return h;
            }
        }

        /// <summary>
        /// Covered cells report 0; an anchor sums its own width with the widths of the spanned
        /// cells to its right, adding the row's left and right cell spacing once per extra cell.
        /// </summary>
        public float Width
        {
            get
            {
                if (_merged != null) 
                {
                    return 0;
                }

                // A cell spanning one column returns its own width without looking at the row.
                if (_cols <= 1)
                {
                    return _width;
                }
                RtfRow cells = this.Row;
                int    index = this.Index;

                float w = _width;
                // Example: _width 100, _cols 2, next cell width 50, left spacing 2, right spacing
                // 3 gives 100 + 2 + 50 + 3 = 155. The neighbours' raw _width is used, because
                // their Width would be 0.
                for (int i = 1; i < _cols; i++) 
                {
                    RtfCell cell = cells.Cells[index + i];
                    w += cells.LeftCellSpacing;
                    w += cell._width;
                    w += cells.RightCellSpacing;
                }
                return w;
            }
            // Sets only this cell's own part of the span and marks it fixed, which IsFixedWidth
            // then reports.
            set
            {
                _flags |= CellTypeFlags.FixedWidth;
                _width = value;
            }
        }

        /// <summary>
        /// Lazy: while _right is negative and a document is reachable, the row's Calculate runs
        /// first; the getter then returns whatever _right holds, which stays negative when there is
        /// no document.
        /// </summary>
        public float Right
        {
            get
            {
                if (_right < 0)
                {
                    ElbeLioDocument document = this.Document;
                    if (document != null)
                    {
                        this.Row.Calculate(document);
                    }
                }
                return _right;
            }
        }

        public float LeftPadding
        {
            get
            {
                return _cellLeftPadding;
            }
            set
            {
                _cellLeftPadding = value;
            }
        }

        public float TopPadding
        {
            get
            {
                return _cellTopPadding;
            }
            set
            {
                _cellTopPadding = value;
            }
        }

        public float RightPadding
        {
            get
            {
                return _cellRightPadding;
            }
            set
            {
                _cellRightPadding = value;
            }
        }

        public float BottomPadding
        {
            get
            {
                return _cellBottomPadding;
            }
            set
            {
                _cellBottomPadding = value;
            }
        }

        public RtfTextFlow TextFlow
        {
            get
            {
                return _textFlow;
            }
            set
            {
                _textFlow = value;
            }
        }

        /// <summary>
        /// Derived from the spans, not from _readMerge: an anchor reports a First kind from its own
        /// counts and a covered cell a Previous kind from its anchor's counts; Both is checked
        /// before Horizontal, and Horizontal before Vertical.
        /// </summary>
        public RtfMergeCellType Merge
        {
            get
            {
                if (_merged == null)
                {
                    if (_rows > 1 && _cols > 1)
                    {
                        return RtfMergeCellType.BothFirst;
                    }
                    if (_cols > 1)
                    {
                        return RtfMergeCellType.HorizontalFirst;
                    }
                    if (_rows > 1)
                    {
                        return RtfMergeCellType.VerticalFirst;
                    }
                    return RtfMergeCellType.None;
                }
                if (_merged._rows > 1 && _merged._cols > 1)
                {
                    return RtfMergeCellType.BothPrevious;
                }
                if (_merged._cols > 1)
                {
                    return RtfMergeCellType.HorizontalPrevious;
                }
                if (_merged._rows > 1)
                {
                    return RtfMergeCellType.VerticalPrevious;
                }
                // Thrown for a covered cell whose anchor spans only a single cell.
                throw new FormatException("Incorrect merged cell.");
            }
        }

        public RtfCell MergedCell
        {
            get
            {
                return _merged;
            }
        }

        /// <summary>
        /// False only for cells covered by another cell's span; anchors stay visible.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return _merged == null;
            }
        }

        /// <summary>
        /// True only for an anchor whose span exceeds one cell in either direction.
        /// </summary>
        public bool IsMerged
        {
            get
            {
                return _rows > 1 || _cols > 1;
            }
        }

        public int MergedRows
        {
            get
            {
                return _rows;
            }
        }

        public int MergedColumns
        {
            get
            {
                return _cols;
            }
        }

        /// <summary>
        /// The cell's owner is its cell collection, whose owner is the row; null when that owner is
        /// not a row.
        /// </summary>
        public RtfRow Row
        {
            get
            {
                return Owner.Owner as RtfRow;
            }
        }

        /// <summary>
        /// Same two-step walk from the row up to the table; null when the cell has no row.
        /// </summary>
        internal RtfTable Table
        {
            get
            {
                RtfRow row = this.Row;
                if (row == null)
                {
                    return null;
                }
                return row.Owner.Owner as RtfTable;
            }
        }

        internal bool IsFixedWidth
        {
            get
            {
                return (_flags & CellTypeFlags.FixedWidth) != 0;
            }
        }

        /// <summary>
        /// Raw width access for layout and loading, without the span sum done by Width and without
        /// setting FixedWidth.
        /// </summary>
        internal float WidthInternal
        {
            get
            {
                return _width;
            }
            set
            {
                _width = value;
            }
        }

        /// <summary>
        /// Raw access to _right that bypasses the lazy calculation in Right.
        /// </summary>
        internal float RightInternal
        {
            get
            {
                return _right;
            }
            set
            {
                _right = value;
            }
        }

        /// <summary>
        /// Exposes the marker read from RTF until a span is applied.
        /// </summary>
        internal RtfMergeCellType ReadMerge
        {
            get
            {
                return _readMerge;
            }
        }

        /// <summary>
        /// Public entry that merges without creating placeholder cells; returns false when this
        /// cell is covered by another.
        /// </summary>
        public bool SetMerged(int rows, int cols)
        {
            return SetMerged(rows, cols, false);
        }

        /// <summary>
        /// Replaces the span anchored here with rows by cols cells running down and right from this
        /// cell; counts below 1 become 1, so (1, 1) simply clears the span. With loading true, a
        /// zero-width placeholder is inserted wherever the target slot is empty or holds a visible
        /// cell.
        /// </summary>
        internal bool SetMerged(int rows, int cols, bool loading)
        {
            if (!this.IsVisible) 
            {
                return false;
            }
            if (rows < 1)
            {
                rows = 1;
            }
            if (cols < 1)
            {
                cols = 1;
            }
            int index = this.Row.Index;
            int cellIndex = this.Index;

            // Every cell of the old span is released first, so shrinking a span leaves no cell
            // pointing at this anchor.
            if (this.IsMerged)
            {
                for (int i = 0; i < _rows; i++)
                {
                    for (int j = 0; j < _cols; j++)
                    {
                        if (i != 0 || j != 0)
                        {
                            RtfCell cell = this.Table[index + i, cellIndex + j];
                            if (cell != null)
                            {
                                this.MergeDelete(cell);
                            }
                        }
                    }
                }
            }
            // Claims each cell of the new area except the anchor; for example rows 2 and cols 3 at
            // row 4, cell 1 claims (4,2), (4,3), (5,1), (5,2) and (5,3).
            for (int k = 0; k < rows; k++)
            {
                for (int l = 0; l < cols; l++)
                {
                    if (k != 0 || l != 0)
                    {
                        RtfCell cell = this.Table[index + k, cellIndex + l];
                        RtfRow row = this.Table.Rows[index + k];
                        // While loading, an existing visible cell is not taken over: a new
                        // placeholder goes in at that index and shifts it one place right.
                        if (loading)
                        {
                            if (cell == null || cell.IsVisible)
                            {
                                cell = new RtfCell(row.Cells);
                                cell.WidthInternal = 0;
                                row.Cells.Insert(cellIndex + l, cell);
                            }
                        }
                        // l > 0 marks cells right of the anchor column and k > 0 cells below the
                        // anchor row; MergeAdd uses them to pick which borders and width to adopt.
                        this.MergeAdd(cell, l > 0, k > 0);
                    }
                }
            }
            // Span counts are stored only after the loops, so the release loop above still walked
            // the old size.
            _readMerge = RtfMergeCellType.None;
            _rows = rows;
            _cols = cols;
            return true;
        }

        /// <summary>
        /// Attaches one covered cell to this anchor: it adopts the cell's right or bottom border
        /// where one exists, gives cells below the anchor's width, can append the cell's content,
        /// and links the cell to this anchor.
        /// </summary>
        private void MergeAdd(RtfCell cell, bool right, bool bottom)
        {
            // Every cell right of the anchor column with a positive right border width overwrites
            // the anchor's, so the last one visited in row-major order wins; the bottom border
            // follows the same rule for cells below.
            if (right && cell.RightBorderWidth > 0)
            {
                this.RightBorderStyle = cell.RightBorderStyle;
                this.RightBorderWidth = cell.RightBorderWidth;
                this.RightBorderColor = cell.RightBorderColor;
            }
            if (bottom && cell.BottomBorderWidth > 0)
            {
                this.BottomBorderStyle = cell.BottomBorderStyle;
                this.BottomBorderWidth = cell.BottomBorderWidth;
                this.BottomBorderColor = cell.BottomBorderColor;
            }
            // Cells below the anchor row take the anchor's own _width, including cells that are
            // also right of it.
            if (bottom)
            {
                cell.WidthInternal = _width;
            }
            RtfTable table = this.Table;
            // When the table merges content, each item of the covered cell is appended to the
            // anchor, with a line break first whenever the anchor already holds content; the
            // covered cell's own content is not cleared.
            if (table != null && table.IsContentMerge)
            {
                foreach (RtfObject obj in cell.Content)
                {
                    if (this.Content.Count > 0)
                    {
                        _store.Add(new RtfLineBreak());
                    }
                    this.Content.Add(obj);
                }
            }
            // Clearing the marker and setting _merged makes the cell report IsVisible false and a
            // Previous merge kind.
            cell._readMerge = RtfMergeCellType.None;
            cell._merged = this;
        }

        /// <summary>
        /// Only unlinks the cell; borders, width and any content copied to the anchor stay as they
        /// are.
        /// </summary>
        private void MergeDelete(RtfCell cell)
        {
            cell._merged = null;
        }

        /// <summary>
        /// Width inside the borders and spacing, taken from right edges: the left edge is the
        /// previous cell's _right, or the row's LeftCellPadding for the first cell. Example: _right
        /// 200, previous right 100, spacings 2 and 3, borders 1 and 1 gives 200 - 100 - 2 - 1 - 1 -
        /// 3 = 93.
        /// </summary>
        internal float GetCalculatedWidth()
        {
            int       index = this.Index;
            RtfRow row = this.Row;
            float     left  = index == 0 ? row.LeftCellPadding : row.Cells[index - 1]._right;
            return _right - left - row.LeftCellSpacing - LeftBorderWidth - RightBorderWidth - row.RightCellSpacing;
        }

        /// <summary>
        /// Reads cell text until a cell or nestcell keyword; a row, trowd or nesttableprops keyword
        /// is handed back and ends the read. Elements that start text are repeated so a new
        /// paragraph reads from them, and the result goes into the content flattened, as one
        /// paragraph after pard, or as a nested table when the paragraph sits at a deeper table
        /// level.
        /// </summary>
        internal void ReadContent(RtfReader reader)
        {
            // single: the next paragraph is added whole; loop: a paragraph read starts from the
            // current element.
            bool single = false, loop = false;

            do
            {
                switch (reader.ElementType)
                {
                    case RtfElementType.TextAttribute:
                        // Empty text is skipped; any other text starts a paragraph.
                        if (reader.Value != "")
                        {
                            reader.Repeat();
                            loop = true;
                        }
                        break;
                    case RtfElementType.NameAttribure:
                        switch (reader.Name)
                        {
                            case "row":
                            case "trowd":
                            case "nesttableprops":
                                // These begin a new row definition, so the element is handed back
                                // for the caller and reading stops.
                                reader.Repeat();
                                return;
                            case "nestcell":
                            case "cell":
                                {
                                    // End of the cell: the row's count of completed cells goes up
                                    // when the cell has a row.
                                    RtfRow row = this.Row;
                                    if (row != null)
                                    {
                                        row.CompleteCells++;
                                    }
                                    return;
                                }
                            case "pard":
                                // pard resets the document's current formatting and makes the next
                                // paragraph go in as one object.
                                this.Document.CurrentReset();
                                single = loop = true;
                                break;
                            case "field":
                                {
                                    // Fields are read straight into this content; a null result
                                    // from ReadField is skipped.
                                    RtfField field = RtfField.ReadField(reader, this.Content.Owner);
                                    if (field != null)
                                    {
                                        this.Content.Add(field);
                                    }
                                }
                                break;
                            // Any other name is treated as paragraph formatting and starts a
                            // paragraph read.
                            default:
                                reader.Repeat();
                                loop = true;
                                break;
                        }
                        break;
                    case RtfElementType.NumberAttribure:
                        reader.Repeat();
                        loop = true;
                        break;
                    case RtfElementType.NewLine:
                    // Line breaks and group markers add nothing to the cell.
                    case RtfElementType.OrdinaryGroup:
                    case RtfElementType.SpecificGroup:
                        break;
                    default:
                        // Everything else goes to the shared RTF format handler.
                        RtfInnerDocument.RtfFormat(reader);
                        break;
                }
                if (loop)
                {
                    // The position is saved so the same input can be read again as a nested table
                    // if the paragraph turns out to belong to one.
                    int pos = reader.Position;
                    RtfParagraph paragraph = new RtfParagraph(this);
                    paragraph.Read(reader);
                    int level = this.Table.NestedLevel;
                    // Compared against this cell's table NestedLevel; when the paragraph is
                    // deeper, the parsed paragraph is dropped and a new table is read from the
                    // saved position.
                    if (paragraph.TableLevel > level) // current paragraph contains nested table
                    {
                        reader.SetPosition(pos);
                        RtfTable table = new RtfTable(this.Content);
                        table.NestedRead(reader);
                        this.Content.Add(table);
                    }
                    else if (single)
                    {
                        // After pard the whole paragraph object goes into the content.
                        this.Content.Add(paragraph);
                    }
                    else
                    {
                        // Otherwise only its items are added, so text that comes before any pard
                        // joins the cell without a paragraph wrapper.
                        foreach (RtfObject item in paragraph.Content)
                        {
                            this.Content.Add(item);
                        }
                    }
                    // Both flags are reset so each paragraph read needs a fresh trigger.
                    single = loop = false;
                }
            } while (reader.Read(false));
        }

        /// <summary>
        /// Writes the cell's text and then its terminator; covered cells and cells without content
        /// write only the terminator.
        /// </summary>
        internal void WriteContent(RtfWriter writer)
        {
            if (_store != null && _merged == null)
            {
                // Content made of a single plain string gets its own in-table paragraph header,
                // with the horizontal part of Alignment written as ql, qc or qr; any other content
                // is written as it is.
                if (_store.Count == 1 && _store[0] is RtfString)
                {
                    writer.WriteName("pard");
                    writer.WriteName("intbl");
                    writer.WriteName("nowidctlpar");
                    switch (this.Alignment)
                    {
                        case ContentAlignment.TopLeft:
                        case ContentAlignment.MiddleLeft:
                        case ContentAlignment.BottomLeft:
                            writer.WriteName("ql");
                            break;
                        case ContentAlignment.TopCenter:
                        case ContentAlignment.MiddleCenter:
                        case ContentAlignment.BottomCenter:
                            writer.WriteName("qc");
                            break;
                        case ContentAlignment.TopRight:
                        case ContentAlignment.MiddleRight:
                        case ContentAlignment.BottomRight:
                            writer.WriteName("qr");
                            break;
                    }
                }
                _store.Write(writer);
            }
            // The terminator is nestcell when CellOwner is set and cell otherwise.
            if (this.CellOwner != null)
            {
                writer.WriteName("nestcell");
            }
            else
            {
                writer.WriteName("cell");
            }
        }

        /// <summary>
        /// Handles one cell-level keyword and returns true when it was recognised, so callers pass
        /// only unknown ones to the general formatter; fill and pattern keywords with the cl prefix
        /// are tried first.
        /// </summary>
        internal bool ReadAttribure(RtfReader reader)
        {
            if (this.ReadFilling(reader, "cl"))
            {
                return true;
            }
            if (this.ReadPattern(reader, "cl"))
            {
                return true;
            }
            RtfNumberElement number = reader.Element as RtfNumberElement;
            if (number != null)
            {
                switch (reader.Name)
                {
                    // Unit keywords are accepted and dropped; the values below are divided by 20
                    // regardless of the unit stated.
                    case "clftsWidth":
                    case "clpadfl":
                    case "clpadft":
                    case "clpadfr":
                    case "clpadfb":
                        return true;
                    // Width and padding arrive in twips, and dividing by 20 gives points, so 1440
                    // becomes 72.
                    case "clwWidth":
                        _width = number.Number / 20f;
                        return true;
                    // clcbpat is accepted without storing anything here.
                    case "clcbpat":
                        return true;
                    case "clpadl":
                        _cellLeftPadding = number.Number / 20f;
                        return true;
                    case "clpadt":
                        _cellTopPadding = number.Number / 20f;
                        return true;
                    case "clpadr":
                        _cellRightPadding = number.Number / 20f;
                        return true;
                    case "clpadb":
                        _cellBottomPadding = number.Number / 20f;
                        return true;
                }
            }
            else if (reader.Element is RtfNameElement)
            {
                switch (reader.Name)
                {
                    // Merge markers are only recorded in _readMerge, which ReadMerge exposes.
                    case "clmgf":
                        _readMerge = RtfMergeCellType.HorizontalFirst;
                        return true;
                    case "clvmgf":
                        _readMerge = RtfMergeCellType.VerticalFirst;
                        return true;
                    case "clmrg":
                        _readMerge = RtfMergeCellType.HorizontalPrevious;
                        return true;
                    case "clvmrg":
                        _readMerge = RtfMergeCellType.VerticalPrevious;
                        return true;
                    // Vertical alignment keywords replace only the vertical part of Alignment and
                    // keep the horizontal part; for example BottomCenter with clvertalt becomes
                    // TopCenter, and a value already in the target position is left unchanged.
                    case "clvertalt":
                        switch (this.Alignment)
                        {
                            case ContentAlignment.MiddleLeft:
                            case ContentAlignment.BottomLeft:
                                this.Alignment = ContentAlignment.TopLeft;
                                break;
                            case ContentAlignment.MiddleCenter:
                            case ContentAlignment.BottomCenter:
                                this.Alignment = ContentAlignment.TopCenter;
                                break;
                            case ContentAlignment.MiddleRight:
                            case ContentAlignment.BottomRight:
                                this.Alignment = ContentAlignment.TopRight;
                                break;
                        }
                        return true;
                    case "clvertalc":
                        switch (this.Alignment)
                        {
                            case ContentAlignment.TopLeft:
                            case ContentAlignment.BottomLeft:
                                this.Alignment = ContentAlignment.MiddleLeft;
                                break;
                            case ContentAlignment.TopCenter:
                            case ContentAlignment.BottomCenter:
                                this.Alignment = ContentAlignment.MiddleCenter;
                                break;
                            case ContentAlignment.TopRight:
                            case ContentAlignment.BottomRight:
                                this.Alignment = ContentAlignment.MiddleRight;
                                break;
                        }
                        return true;
                    case "clvertalb":
                        switch (this.Alignment)
                        {
                            case ContentAlignment.TopLeft:
                            case ContentAlignment.MiddleLeft:
                                this.Alignment = ContentAlignment.BottomLeft;
                                break;
                            case ContentAlignment.TopCenter:
                            case ContentAlignment.MiddleCenter:
                                this.Alignment = ContentAlignment.BottomCenter;
                                break;
                            case ContentAlignment.TopRight:
                            case ContentAlignment.MiddleRight:
                                this.Alignment = ContentAlignment.BottomRight;
                                break;
                        }
                        return true;
                    // Text flow keywords map directly onto TextFlow.
                    case "cltxlrtb":
                        this.TextFlow = RtfTextFlow.LeftToRight;
                        return true;
                    case "cltxbtlr":
                        this.TextFlow = RtfTextFlow.BottomToTop;
                        return true;
                    case "cltxtbrl":
                        this.TextFlow = RtfTextFlow.TopToBottom;
                        return true;
                    // clshdrawnil is accepted and has no effect.
                    case "clshdrawnil":
                        return true;
                }
            }
            // Not recognised here; the caller handles it.
            return false;
        }

        /// <summary>
        /// Reads the definition part of the cell (borders, merge markers and attributes) and stops
        /// at cellx, which sets the right edge, or at row or nestrow.
        /// </summary>
        internal override void Read(RtfReader reader)
        {
            do
            {
                switch (reader.ElementType)
                {
                    case RtfElementType.NameAttribure:
                        switch (reader.Name)
                        {
                            // Merge markers and brdrnone are skipped here, so on this path they
                            // never reach ReadAttribure and _readMerge stays as it was.
                            case "brdrnone":
                            case "clmgf":
                            case "clvmgf":
                            case "clmrg":
                            case "clvmrg":
                                break;
                            case "clbrdrt":
                            case "clbrdrl":
                            case "clbrdrr":
                            case "clbrdrb":
                                // Border keywords go to the shared border reader together with the
                                // side's keyword.
                                this.ReadBorder(reader, reader.Name);
                                break;
                            case "row":
                            case "nestrow":
                                return;
                            default:
                                if (!this.ReadAttribure(reader))
                                {
                                    RtfInnerDocument.RtfFormat(reader);
                                }
                                break;
                        }
                        break;
                    case RtfElementType.NumberAttribure:
                        {
                            RtfNumberElement number = (RtfNumberElement)reader.Element;

                            if (reader.Name == "cellx")
                            {
                                // cellx ends the definition; its twip value divided by 20 becomes
                                // the right edge of both this cell and the row.
                                _right = this.Row.RightInternal = number.Number / 20f;
                                return;
                            }

                            if (!this.ReadAttribure(reader))
                            {
                                RtfInnerDocument.RtfFormat(reader);
                            }
                        }
                        break;
                    case RtfElementType.NewLine:
                    case RtfElementType.OrdinaryGroup:
                    case RtfElementType.SpecificGroup:
                    case RtfElementType.TextAttribute:
                        break;
                    default:
                        RtfInnerDocument.RtfFormat(reader);
                        break;
                }
            } while (reader.Read(false));
        }

        /// <summary>
        /// Writes the cell definition in this order: merge and vertical alignment keywords, the
        /// four borders, grid lines, diagonals, fill, text flow, width, padding and finally cellx.
        /// </summary>
        internal override void Write(RtfWriter writer)
        {
            int index  = this.Row.Index;
            int cIndex = this.Index;

            int rMax = this.Table.Rows.Count - 1;
            int cMax = this.Row.Cells.Count - 1;

            // The Both kinds use the vertical keywords, so a cell spanning both ways is written as
            // vertically merged.
            switch (this.Merge)
            {
                case RtfMergeCellType.HorizontalFirst:
                    writer.WriteName("clmgf");
                    break;
                case RtfMergeCellType.VerticalFirst:
                case RtfMergeCellType.BothFirst:
                    writer.WriteName("clvmgf");
                    break;
                case RtfMergeCellType.HorizontalPrevious:
                    writer.WriteName("clmrg");
                    break;
                case RtfMergeCellType.VerticalPrevious:
                case RtfMergeCellType.BothPrevious:
                    writer.WriteName("clvmrg");
                    break;
            }
            // Only the vertical part of Alignment is written here; WriteContent writes the
            // horizontal part in the paragraph.
            switch (this.Alignment)
            {
                case ContentAlignment.TopLeft     :
                case ContentAlignment.TopCenter   :
                case ContentAlignment.TopRight    :
                    writer.WriteName("clvertalt");
                    break;
                case ContentAlignment.MiddleLeft  :
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.MiddleRight :
                    writer.WriteName("clvertalc");
                    break;
                case ContentAlignment.BottomLeft  :
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomRight :
                    writer.WriteName("clvertalb");
                    break;
            }

            Color color;
            RtfBorderStyle style;
            float width;
            RtfDiagonalObject cont;

            // Style fallback: the table style's cell format, or its table format when the cell
            // format has no border; null when the table has no style.
            RtfDiagonalObject table = this.Table.Style != null ? this.Table.Style.Cell : null;
            if (table != null && !table.ExistBorder)
            {
                table = this.Table.Style.Table;
            }

            // A negative width means the border is explicitly off and is written as brdrnone.
            if (this.TopBorderWidth < 0)
            {
                writer.WriteName("clbrdrt");
                writer.WriteName("brdrnone");
            }
            else
            {
                // Top border source: the cell's own when positive; for the first row only, the
                // table's, then the row's, then the style's; other rows with no own top border
                // write none.
                cont = this.TopBorderWidth > 0 ? this as RtfDiagonalObject :
                    index == 0 ? (this.Table.TopBorderWidth > 0 ? this.Table as RtfDiagonalObject :
                    this.Row.TopBorderWidth > 0 ? this.Row as RtfDiagonalObject :
                    table as RtfDiagonalObject) : null;
                if (cont != null && cont.TopBorderWidth > 0)
                {
                    color = cont.TopBorderColor;
                    style = cont.TopBorderStyle;
                    width = cont.TopBorderWidth;
                    writer.WriteName("clbrdrt");
                    this.Write(writer, width, color, style);
                }
            }

            if (this.LeftBorderWidth < 0)
            {
                writer.WriteName("clbrdrl");
                writer.WriteName("brdrnone");
            }
            else
            {
                // Left border: the cell's own, or for the first cell the table's and then the
                // style's; the row is not consulted.
                cont = this.LeftBorderWidth > 0 ? this as RtfDiagonalObject :
                    cIndex == 0 ? (this.Table.LeftBorderWidth > 0 ? this.Table as RtfDiagonalObject :
                    table as RtfDiagonalObject) : null;
                if (cont != null && cont.LeftBorderWidth > 0)
                {
                    color = cont.LeftBorderColor;
                    style = cont.LeftBorderStyle;
                    width = cont.LeftBorderWidth;
                    writer.WriteName("clbrdrl");
                    this.Write(writer, width, color, style);
                }
            }

            if (this.RightBorderWidth < 0)
            {
                writer.WriteName("clbrdrr");
                writer.WriteName("brdrnone");
            }
            else
            {
                // Right border: the cell's own, or for the last cell in the row the table's and
                // then the style's.
                cont = this.RightBorderWidth > 0 ? this as RtfDiagonalObject :
                    cIndex == cMax ? (this.Table.RightBorderWidth > 0 ? this.Table as RtfDiagonalObject :
                    table as RtfDiagonalObject) : null;
                if (cont != null && cont.RightBorderWidth > 0)
                {
                    color = cont.RightBorderColor;
                    style = cont.RightBorderStyle;
                    width = cont.RightBorderWidth;
                    writer.WriteName("clbrdrr");
                    this.Write(writer, width, color, style);
                }
            }

            if (this.BottomBorderWidth < 0)
            {
                writer.WriteName("clbrdrb");
                writer.WriteName("brdrnone");
            }
            else
            {
                // Bottom border: the cell's own, or for the last row the table's, the row's, then
                // the style's.
                cont = this.BottomBorderWidth > 0 ? this as RtfDiagonalObject :
                    index == rMax ? (this.Table.BottomBorderWidth > 0 ? this.Table as RtfDiagonalObject :
                    this.Row.BottomBorderWidth > 0 ? this.Row as RtfDiagonalObject :
                    table as RtfDiagonalObject) : null;
                if (cont != null && cont.BottomBorderWidth > 0)
                {
                    color = cont.BottomBorderColor;
                    style = cont.BottomBorderStyle;
                    width = cont.BottomBorderWidth;
                    writer.WriteName("clbrdrb");
                    this.Write(writer, width, color, style);
                }
            }

            // Horizontal grid lines come from the first of cell, row, table and style with a
            // positive width, and are written as an extra bottom border on every row but the last.
            cont = this.HorizontalGridWidth > 0 ? this as RtfDiagonalObject :
                this.Row.HorizontalGridWidth > 0 ? this.Row as RtfDiagonalObject :
                this.Table.HorizontalGridWidth > 0 ? this.Table as RtfDiagonalObject :
                table as RtfDiagonalObject;
            if (index != rMax && cont != null && cont.HorizontalGridWidth > 0)
            {
                color = cont.HorizontalGridColor;
                style = cont.HorizontalGridStyle;
                width = cont.HorizontalGridWidth;
                writer.WriteName("clbrdrb");
                this.Write(writer, width, color, style);
            }

            // Vertical grid lines use the same lookup and become an extra right border on every
            // cell but the last in its row.
            cont = this.VerticalGridWidth > 0 ? this as RtfDiagonalObject :
                this.Row.VerticalGridWidth > 0 ? this.Row as RtfDiagonalObject :
                this.Table.VerticalGridWidth > 0 ? this.Table as RtfDiagonalObject :
                table as RtfDiagonalObject;
            if (cIndex != cMax && cont != null && cont.VerticalGridWidth > 0)
            {
                color = cont.VerticalGridColor;
                style = cont.VerticalGridStyle;
                width = cont.VerticalGridWidth;
                writer.WriteName("clbrdrr");
                this.Write(writer, width, color, style);
            }

            // Diagonals use the same cell, row, table, style order: cldgll for the forward line,
            // cldglu for the backward one.
            cont = this.ForwardDiagonalWidth > 0 ? this as RtfDiagonalObject :
                this.Row.ForwardDiagonalWidth > 0 ? this.Row as RtfDiagonalObject :
                this.Table.ForwardDiagonalWidth > 0 ? this.Table as RtfDiagonalObject :
                table as RtfDiagonalObject;
            if (cont != null && cont.ForwardDiagonalWidth > 0)
            {
                color = cont.ForwardDiagonalColor;
                style = cont.ForwardDiagonalStyle;
                width = cont.ForwardDiagonalWidth;
                writer.WriteName("cldgll");
                this.Write(writer, width, color, style);
            }

            cont = this.BackwardDiagonalWidth > 0 ? this as RtfDiagonalObject :
                this.Row.BackwardDiagonalWidth > 0 ? this.Row as RtfDiagonalObject :
                this.Table.BackwardDiagonalWidth > 0 ? this.Table as RtfDiagonalObject :
                table as RtfDiagonalObject;
            if (cont != null && cont.BackwardDiagonalWidth > 0)
            {
                color = cont.BackwardDiagonalColor;
                style = cont.BackwardDiagonalStyle;
                width = cont.BackwardDiagonalWidth;
                writer.WriteName("cldglu");
                this.Write(writer, width, color, style);
            }

            // Fill comes from the first of cell, row and table whose back fill has a non-zero
            // alpha, otherwise from the style; fill and pattern are both written from that one
            // source.
            cont = this.BackFilling.A > 0 ? this as RtfDiagonalObject :
                this.Row.BackFilling.A > 0 ? this.Row as RtfDiagonalObject :
                this.Table.BackFilling.A > 0 ? this.Table as RtfDiagonalObject :
                table as RtfDiagonalObject;
            if (cont != null)
            {
                cont.WriteFilling(writer, "cl");
                cont.WritePattern(writer, "cl");
            }

            // Text flow maps back to the same keywords ReadAttribure accepts.
            switch (this.TextFlow)
            {
                case RtfTextFlow.LeftToRight:
                    writer.WriteName("cltxlrtb");
                    break;
                case RtfTextFlow.BottomToTop:
                    writer.WriteName("cltxbtlr");
                    break;
                case RtfTextFlow.TopToBottom:
                    writer.WriteName("cltxtbrl");
                    break;
            }

            // Unit code 3 declares the width in twips; each padding below uses the same code.
            writer.WriteNumber("clftsWidth", 3);
            // A negative own width is written as -1; otherwise the spanned Width is written, so an
            // anchor declares the whole merged width.
            writer.WriteNumber("clwWidth", _width < 0 ? -1 : this.Width);
            // Padding is written only when some side is positive, and then all four sides
            // together.
            if (_cellLeftPadding > 0 || _cellTopPadding > 0 || _cellRightPadding > 0 || _cellBottomPadding > 0)
            {
                writer.WriteNumber("clpadl", _cellLeftPadding);
                writer.WriteNumber("clpadt", _cellTopPadding);
                writer.WriteNumber("clpadr", _cellRightPadding);
                writer.WriteNumber("clpadb", _cellBottomPadding);
                writer.WriteNumber("clpadfl", 3);
                writer.WriteNumber("clpadft", 3);
                writer.WriteNumber("clpadfr", 3);
                writer.WriteNumber("clpadfb", 3);
            }

            // cellx closes the definition; _right is written as stored, without triggering the
            // calculation in Right.
            writer.WriteNumber("cellx", _right);
            writer.WriteSpace();
        }

        internal override void Read(System.Xml.XmlReader reader)
        {
        }

        internal override void Write(System.Xml.XmlWriter writer)
        {
        }

        internal override void Read(System.IO.TextReader reader)
        {
        }

        /// <summary>
        /// Plain-text output writes content only for visible cells that have some.
        /// </summary>
        internal override void Write(TextWriter writer)
        {
            if (_store != null && _merged == null)
            {
                _store.Write(writer);
            }
        }

        /// <summary>
        /// Own fore fill, else the row's, else the table's, each used only when it is not
        /// transparent; when all are transparent the result is white with alpha 0. The setter
        /// changes only the cell's own value.
        /// </summary>
        public override Color ForeFilling
        {
            get
            {
                if (!RtfColor.IsTransparent(base.ForeFilling))
                {
                    return base.ForeFilling;
                }
                if (!RtfColor.IsTransparent(this.Row.ForeFilling))
                {
                    return this.Row.ForeFilling;
                }
                if (!RtfColor.IsTransparent(this.Table.ForeFilling))
                {
                    return this.Table.ForeFilling;
                }
                return Color.FromArgb(0, 255, 255, 255);
            }
            set
            {
                base.ForeFilling = value;
            }
        }

        /// <summary>
        /// Same cell, row, table fallback as ForeFilling.
        /// </summary>
        public override Color BackFilling
        {
            get
            {
                if (!RtfColor.IsTransparent(base.BackFilling))
                {
                    return base.BackFilling;
                }
                if (!RtfColor.IsTransparent(this.Row.BackFilling))
                {
                    return this.Row.BackFilling;
                }
                if (!RtfColor.IsTransparent(this.Table.BackFilling))
                {
                    return this.Table.BackFilling;
                }
                return Color.FromArgb(0, 255, 255, 255);
            }
            set
            {
                base.BackFilling = value;
            }
        }

        /// <summary>
        /// Falls back from cell to row to table until a pattern other than Automatic is found.
        /// </summary>
        public override RtfPatternType Pattern
        {
            get
            {
                if (base.Pattern != RtfPatternType.Automatic)
                {
                    return base.Pattern;
                }
                if (this.Row.Pattern != RtfPatternType.Automatic)
                {
                    return this.Row.Pattern;
                }
                if (this.Table.Pattern != RtfPatternType.Automatic)
                {
                    return this.Table.Pattern;
                }
                return RtfPatternType.Automatic;
            }
            set
            {
                base.Pattern = value;
            }
        }

        internal override void Reset()
        {
            base.Reset();
            // Init restores flow, merge marker, span, width and right edge; flags, paddings,
            // content and the anchor link are not touched here.
            this.Init();
        }

        /// <summary>
        /// Prepares for writing: an anchor copies its borders, fills and pattern onto every covered
        /// cell so each writes a matching definition, then the content and the base class are
        /// prepared.
        /// </summary>
        internal override void BeforeWrite(ElbeLioDocument document)
        {
            if (this.IsMerged)
            {
                int index = this.Row.Index;
                int cellIndex = this.Index;
                int rows = _rows;
                int cols = _cols;
                for (int i = 0; i < rows; i++)
                {
                    for (int j = 0; j < cols; j++)
                    {
                        if (i != 0 || j != 0)
                        {
                            RtfCell cell = this.Table[index + i, cellIndex + j];
                            cell.LeftBorderColor    = this.LeftBorderColor;
                            cell.LeftBorderStyle    = this.LeftBorderStyle;
                            cell.LeftBorderWidth    = this.LeftBorderWidth;
                            cell.TopBorderColor     = this.TopBorderColor;
                            cell.TopBorderStyle     = this.TopBorderStyle;
                            cell.TopBorderWidth     = this.TopBorderWidth;
                            cell.RightBorderColor   = this.RightBorderColor;
                            cell.RightBorderStyle   = this.RightBorderStyle;
                            cell.RightBorderWidth   = this.RightBorderWidth;
                            cell.BottomBorderColor  = this.BottomBorderColor;
                            cell.BottomBorderStyle  = this.BottomBorderStyle;
                            cell.BottomBorderWidth  = this.BottomBorderWidth;
                            // The fill and pattern getters already apply the row and table
                            // fallback, so covered cells receive the effective values.
                            cell.ForeFilling        = this.ForeFilling;
                            cell.BackFilling        = this.BackFilling;
                            cell.Pattern            = this.Pattern;
                        }
                    }
                }
            }
            if (_store != null)
            {
                _store.BeforeWrite(document);
            }
            base.BeforeWrite(document);
        }

        /// <summary>
        /// Per-cell option bits; FixedWidth is the only one.
        /// </summary>
        [Flags]
        private enum CellTypeFlags : byte
        {
            FixedWidth = 0x01,
        }
    }
}
