/*
 * Models one RTF table row. It parses row-definition and row-formatting control words into its
 * fields and an RtfCellCollection, lays out cell widths and right edges, and writes the row back
 * as definition, borders, spacing and padding, cell definitions and cell contents. Read passes cl*
 * and cellx words to the cell collection and other row words to ReadAttribure, and switches its
 * target to an earlier row when irow names one. BeforeWrite calls Calculate, which finds the
 * available width, shares it among flexible cells and records each cell's right edge, so Write can
 * use them. Borders, spacing and padding fall back to the table style when the row sets none.
 */
using System;
using System.Drawing;
using System.IO;
using System.Xml;

namespace C1.ElbeLio.Objects
{
    internal class RtfRow : RtfTableObject
    {
        /// <summary>
        /// Owned by this row; cells are created with this collection as their owner.
        /// </summary>
        private RtfCellCollection _cells;

        /// <summary>
        /// Table style chosen by the ts word while reading. Write emits Table.Style instead.
        /// </summary>
        private RtfTableStyle _ts;
        private float _height;
        private float _left;
        private float _right;
        /// <summary>
        /// Percentage of the available width the row takes. At 100 the row uses the full width and
        /// trwWidth is not written.
        /// </summary>
        private int _widthPercent;

        private float _cellLeftPadding;
        private float _cellRightPadding;
        private float _cellLeftSpacing;
        private float _cellTopSpacing;
        private float _cellRightSpacing;
        private float _cellBottomSpacing;

        /// <summary>
        /// _completeIndex is the row index from irow, -1 until one is read. _completeCells is set
        /// through CompleteCells, and a nonzero value ends Read at the next row word. _lastrow is
        /// set by the lastrow word.
        /// </summary>
        private int _completeIndex;
        private int _completeCells;
        private bool _lastrow;

        internal RtfRow(RtfRowCollection owner) : base(owner)
        {
            _cells = new RtfCellCollection(this);

            Init();
        }

        /// <summary>
        /// Creates cols empty cells, all owned by the new collection.
        /// </summary>
        internal RtfRow(RtfRowCollection owner, int cols) : base(owner)
        {
            Init();

            _cells = new RtfCellCollection(this);
            for(int index = 0; index < cols; index ++)
            {
                RtfCell cell = new RtfCell(_cells);
                _cells.Add(cell);
            }
        }

        /// <summary>
        /// Defaults restored by Reset: 3.875 cell padding on each side, full width, and no irow
        /// seen. Height, left offset and the spacings are not touched here.
        /// </summary>
        private void Init()
        {
            _cellLeftPadding = 3.875f;
            _cellRightPadding = 3.875f;
            _widthPercent = 100;
            _completeIndex = -1;
        }

        public int Index
        {
            get
            {
                // Position among the owning table's rows, recomputed on every call.
                return Table.Rows.IndexOf(this);
            }
        }

        public float Height
        {
            get
            {
                return _height;
            }
            set
            {
                _height = value;
            }
        }

        public float Left
        {
            get
            {
                return _left;
            }
            set
            {
                _left = value;
            }
        }

        public int WidthPercent
        {
            get
            {
                return _widthPercent;
            }
            set
            {
                _widthPercent = value;
            }
        }

        public RtfCellCollection Cells
        {
            get
            {
                return _cells;
            }
        }

        public float LeftCellSpacing
        {
            get
            {
                return _cellLeftSpacing;
            }
            set
            {
                _cellLeftSpacing = value;
            }
        }

        public float TopCellSpacing
        {
            get
            {
                return _cellTopSpacing;
            }
            set
            {
                _cellTopSpacing = value;
            }
        }

        public float RightCellSpacing
        {
            get
            {
                return _cellRightSpacing;
            }
            set
            {
                _cellRightSpacing = value;
            }
        }

        public float BottomCellSpacing
        {
            get
            {
                return _cellBottomSpacing;
            }
            set
            {
                _cellBottomSpacing = value;
            }
        }

        public float LeftCellPadding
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

        public float RightCellPadding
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

        internal RtfTable Table
        {
            get
            {
                // A row's owner is the row collection, and that collection's owner is the table.
                return (RtfTable)Owner.Owner;
            }
        }

        internal int CompleteIndex
        {
            get
            {
                return _completeIndex;
            }
        }

        internal int CompleteCells
        {
            get
            {
                return _completeCells;
            }
            set
            {
                _completeCells = value;
            }
        }

        internal bool IsLastRow
        {
            get
            {
                // A row counts as last when no irow was read for it or when the lastrow word was
                // seen.
                return (_completeIndex == -1) || _lastrow;
            }
        }

        internal float RightInternal
        {
            get
            {
                return _right;
            }
            set
            {
                // Only grows: a value smaller than the stored one is ignored, so this keeps the
                // largest right edge assigned.
                _right = Math.Max(_right, value);
            }
        }

        #region read
        /// <summary>
        /// Applies one row-level control word to this row. It returns true for a row word, whether
        /// handled or deliberately ignored, and false so the caller can try paragraph or generic
        /// handling. Lengths are divided by 20: trleft1440 gives a left offset of 72.
        /// </summary>
        internal bool ReadAttribure(RtfReader reader)
        {
            if(reader.Element is RtfNumberElement)
            {
                RtfNumberElement number = (RtfNumberElement)reader.Element;
                int value = number.Number;
                RtfStyle style;
                switch(reader.Name)
                {
                    case "trwWidth":
                        // Stored as read, with no scaling.
                        _widthPercent = value;
                        return true;
                    case "trftsWidthB":
                        return true;
                    case "ts":
                        style = reader.Document.Inner.Styles.GetStyleByIndex("ts", value);
                        // ts must name a table style. RtfTest receives the result of that check
                        // before the cast.
                        ElbeLioDocument.RtfTest((style != null) && (style is RtfTableStyle));
                        _ts = (RtfTableStyle)style;
                        return true;
                    // Unit words are accepted and dropped; the length words below are divided by
                    // 20 whatever these say.
                    case "trspdfl":
                    case "trspdft":
                    case "trspdfr":
                    case "trspdfb":
                    case "trpaddfl":
                    case "trpaddfr":
                    case "trpaddft":
                    case "trpaddfb":
                        return true;
                    case "trgaph":
                        return true;
                    case "trrh":
                        _height = (float)value / 20f;
                        return true;
                    case "trleft":
                        _left = (float)value / 20f;
                        return true;
                    case "trspdl":
                        _cellLeftSpacing = (float)value / 20f;
                        return true;
                    case "trspdr":
                        _cellRightSpacing = (float)value / 20f;
                        return true;
                    case "trspdt":
                        _cellTopSpacing = (float)value / 20f;
                        return true;
                    case "trspdb":
                        _cellBottomSpacing = (float)value / 20f;
                        return true;
                    case "trpaddl":
                        _cellLeftPadding = (float)value / 20f;
                        return true;
                    case "trpaddr":
                        _cellRightPadding = (float)value / 20f;
                        return true;
                    case "trftsWidth":
                        return true;
                }
            }
            else if(reader.Element is RtfNameElement)
            {
                switch(reader.Name)
                {
                    case "trkeep":
                        Table.IsCellsFitPage = true;
                        return true;
                    case "lastrow":
                        _lastrow = true;
                        return true;
                    // trql, trqc and trqr change only the horizontal part of Alignment and keep
                    // its vertical part: MiddleRight followed by trqc gives MiddleCenter. An
                    // alignment already on the requested side stays as it is.
                    case "trql":
                        switch(Alignment)
                        {
                            case ContentAlignment.TopCenter:
                            case ContentAlignment.TopRight:
                                Alignment = ContentAlignment.TopLeft;
                                break;
                            case ContentAlignment.MiddleCenter:
                            case ContentAlignment.MiddleRight:
                                Alignment = ContentAlignment.MiddleLeft;
                                break;
                            case ContentAlignment.BottomCenter:
                            case ContentAlignment.BottomRight:
                                Alignment = ContentAlignment.BottomLeft;
                                break;
                        }
                        return true;
                    case "trqc":
                        switch(Alignment)
                        {
                            case ContentAlignment.TopLeft:
                            case ContentAlignment.TopRight:
                                Alignment = ContentAlignment.TopCenter;
                                break;
                            case ContentAlignment.MiddleLeft:
                            case ContentAlignment.MiddleRight:
                                Alignment = ContentAlignment.MiddleCenter;
                                break;
                            case ContentAlignment.BottomLeft:
                            case ContentAlignment.BottomRight:
                                Alignment = ContentAlignment.BottomCenter;
                                break;
                        }
                        return true;
                    case "trqr":
                        switch(Alignment)
                        {
                            case ContentAlignment.TopLeft:
                            case ContentAlignment.TopCenter:
                                Alignment = ContentAlignment.TopRight;
                                break;
                            case ContentAlignment.MiddleLeft:
                            case ContentAlignment.MiddleCenter:
                                Alignment = ContentAlignment.MiddleRight;
                                break;
                            case ContentAlignment.BottomLeft:
                            case ContentAlignment.BottomCenter:
                                Alignment = ContentAlignment.BottomRight;
                                break;
                        }
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the row until a row, trowd or nestrow word starts another row, and hands that word
        /// back with Repeat. row is the target for attributes; it becomes an existing earlier row
        /// when irow names one, so a repeated row definition updates that row. p, once created by
        /// pard, gets first pick of later attributes.
        /// </summary>
        internal override void Read(RtfReader reader)
        {
            RtfRow row = this;
            RtfParagraph p = null;
            while(reader.Read(false))
            {
                switch(reader.ElementType)
                {
                    case RtfElementType.NameAttribure:
                        switch(reader.Name)
                        {
                            case "intbl":
                                break;
                            case "trbrdrt":
                            case "trbrdrl":
                            case "trbrdrr":
                            case "trbrdrb":
                                row.ReadBorder(reader, reader.Name);
                                break;
                            case "pard":
                                // While no cells are complete and cells exist, paragraph content
                                // goes to the cells. Otherwise a new paragraph owned by this row
                                // collects the following paragraph attributes.
                                if((_completeCells == 0) && (_cells.Count > 0))
                                {
                                    _cells.ReadContent(reader);
                                }
                                else
                                {
                                    p = new RtfParagraph(this);
                                }
                                break;
                            case "row":
                            case "trowd":
                            case "nestrow":
                            {
                                // A row word ends this row when attributes were going to another
                                // row that counts as last, or when cells are complete. Otherwise
                                // reading carries on with this row as the target again.
                                if(((row != this) && row.IsLastRow) || (_completeCells != 0))
                                {
                                    reader.Repeat();
                                    return;
                                }
                                else
                                {
                                    row = this;
                                }
                                break;
                            }
                            default:
                                // Cell words, meaning longer than two characters and starting with
                                // cl, are read by the cell collection. Repeat makes the element
                                // where the cell collection stopped come round again in this loop.
                                if(reader.Name.Length > 2)
                                {
                                    if(reader.Name.Substring(0, 2) == "cl")
                                    {
                                        _cells.Read(reader);
                                        reader.Repeat();
                                        break;
                                    }
                                }

                                // Paragraph attributes win over row attributes, and anything
                                // neither handles goes to the generic RTF formatter.
                                if(((p != null) && p.ReadAttribure(reader)) || row.ReadAttribure(reader))
                                {
                                    break;
                                }

                                RtfInnerDocument.RtfFormat(reader);
                                break;
                        }
                        break;
                    case RtfElementType.NumberAttribure:
                    {
                        RtfNumberElement number = (RtfNumberElement)reader.Element;
                        int value = number.Number;
                        switch(reader.Name)
                        {
                            case "irow":
                            {
                                // irow switches the target only when that row already exists in
                                // the table, but _completeIndex is recorded either way.
                                if((Table != null) && (Table.Rows.Count > value))
                                {
                                    row = Table.Rows[value];
                                }
                                _completeIndex = value;
                                break;
                            }
                            case "irowband":
                                break;
                            case "cellx":
                                _cells.Read(reader);
                                reader.Repeat();
                                break;
                            default:
                            {
                                if(((p != null) && p.ReadAttribure(reader)) || row.ReadAttribure(reader))
                                {
                                    break;
                                }

                                RtfInnerDocument.RtfFormat(reader);
                                break;
                            }
                        }
                        break;
                    }
                    case RtfElementType.TextAttribute:
                        break;
                    case RtfElementType.NewLine:
                        break;
                    case RtfElementType.OrdinaryGroup:
                        break;
                    case RtfElementType.SpecificGroup:
                        break;
                    default:
                        RtfInnerDocument.RtfFormat(reader);
                        break;
                }
            }
        }
        #endregion

        #region write
        /// <summary>
        /// Emits the row definition (trowd, style, height, width, keep, header, alignment, gap,
        /// left offset), then borders, cell spacing and padding, and cell definitions. A nested
        /// table then ends with nestrow; otherwise the cell contents and row follow. Widths and
        /// right edges must already be set by BeforeWrite.
        /// </summary>
        internal override void Write(RtfWriter writer)
        {
            int index = Index;
            writer.WriteName("trowd");
            if(Table.Style != null)
            {
                writer.WriteNumber("ts", Table.Style.Id);
            }
            if(_height != 0)
            {
                writer.WriteNumber("trrh", _height);
            }
            if(_widthPercent != 100)
            {
                writer.WriteNumber("trwWidth", _widthPercent);
            }
            if(Table.IsCellsFitPage)
            {
                writer.WriteName("trkeep");
            }
            // Rows up to and including Table.LastHeaderRow are marked as header rows.
            if(Index <= Table.LastHeaderRow)
            {
                writer.WriteName("trhdr");
            }
            switch(Alignment)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.BottomLeft:
                    writer.WriteName("trql");
                    break;
                case ContentAlignment.TopCenter:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.BottomCenter:
                    writer.WriteName("trqc");
                    break;
                case ContentAlignment.TopRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.BottomRight:
                    writer.WriteName("trqr");
                    break;
            }

            // trgaph is written as the same fixed 10 for every row, and reading ignores it.
            writer.WriteNumber("trgaph", 10);
            if(_left > 0) writer.WriteNumber("trleft", _left);

            int iLastRowIndex = -1;
            RtfDiagonalObject rdo;
            // Borders fall back to the table style's row object. If that has no border, the
            // style's table object is used instead, and iLastRowIndex is set so that its bottom
            // border goes only to the last row.
            RtfDiagonalObject style = (Table.Style != null) ? Table.Style.Row : null;
            if((style != null) && (!style.ExistBorder))
            {
                style = Table.Style.Table;
                iLastRowIndex = Table.Rows.Count - 1;
            }

            // The row's own border wins when its width is positive. The style's top border applies
            // only to the first row.
            rdo = (TopBorderWidth > 0 ? this : ((index == 0) ? style : null));
            if((rdo != null) && (rdo.TopBorderWidth > 0))
            {
                Color color = rdo.TopBorderColor;
                RtfBorderStyle rtfBorderStyle = rdo.TopBorderStyle;
                float borderWidth = rdo.TopBorderWidth;
                writer.WriteName("trbrdrt");
                Write(writer, borderWidth, color, rtfBorderStyle);
            }
            rdo = (LeftBorderWidth > 0 ? this : style);
            if((rdo != null) && (rdo.LeftBorderWidth > 0))
            {
                Color color = rdo.LeftBorderColor;
                RtfBorderStyle rtfBorderStyle = rdo.LeftBorderStyle;
                float borderWidth = rdo.LeftBorderWidth;
                writer.WriteName("trbrdrl");
                Write(writer, borderWidth, color, rtfBorderStyle);
            }
            rdo = (RightBorderWidth > 0 ? this : style);
            if((rdo != null) && (rdo.RightBorderWidth > 0))
            {
                Color color = rdo.RightBorderColor;
                RtfBorderStyle rtfBorderStyle = rdo.RightBorderStyle;
                float borderWidth = rdo.RightBorderWidth;
                writer.WriteName("trbrdrr");
                Write(writer, borderWidth, color, rtfBorderStyle);
            }
            // The style's bottom border applies only when index equals iLastRowIndex, which is the
            // last row for the table-level fallback and -1 otherwise.
            rdo = (BottomBorderWidth > 0 ? this : ((index == iLastRowIndex) ? style : null));
            if((rdo != null) && (rdo.BottomBorderWidth > 0))
            {
                Color color = rdo.BottomBorderColor;
                RtfBorderStyle rtfBorderStyle = rdo.BottomBorderStyle;
                float borderWidth = rdo.BottomBorderWidth;
                writer.WriteName("trbrdrb");
                Write(writer, borderWidth, color, rtfBorderStyle);
            }

            // Inner grid lines and diagonals take the style's values for every row that sets none
            // of its own.
            rdo = (HorizontalGridWidth > 0 ? this : style);
            if((rdo != null) && (rdo.HorizontalGridWidth > 0))
            {
                Color color = rdo.HorizontalGridColor;
                RtfBorderStyle rtfBorderStyle = rdo.HorizontalGridStyle;
                float borderWidth = rdo.HorizontalGridWidth;
                writer.WriteName("trbrdrh");
                Write(writer, borderWidth, color, rtfBorderStyle);
            }
            rdo = (VerticalGridWidth > 0 ? this : style);
            if((rdo != null) && (rdo.VerticalGridWidth > 0))
            {
                Color color = rdo.VerticalGridColor;
                RtfBorderStyle rtfBorderStyle = rdo.VerticalGridStyle;
                float borderWidth = rdo.VerticalGridWidth;
                writer.WriteName("trbrdrv");
                Write(writer, borderWidth, color, rtfBorderStyle);
            }
            rdo = (ForwardDiagonalWidth > 0 ? this : style);
            if((rdo != null) && (rdo.ForwardDiagonalWidth > 0))
            {
                Color color = rdo.ForwardDiagonalColor;
                RtfBorderStyle rtfBorderStyle = rdo.ForwardDiagonalStyle;
                float borderWidth = rdo.ForwardDiagonalWidth;
                writer.WriteName("trbrdgl");
                Write(writer, borderWidth, color, rtfBorderStyle);
            }
            rdo = (BackwardDiagonalWidth > 0 ? this : style);
            if((rdo != null) && (rdo.BackwardDiagonalWidth > 0))
            {
                Color color = rdo.BackwardDiagonalColor;
                RtfBorderStyle rtfBorderStyle = rdo.BackwardDiagonalStyle;
                float borderWidth = rdo.BackwardDiagonalWidth;
                writer.WriteName("trbrdgr");
                Write(writer, borderWidth, color, rtfBorderStyle);
            }

            WriteCellAttributes(writer);

            // Walks the cells by span: each visited cell is written, then the index advances by
            // the span of the visible cell it belongs to, at least 1. Example: a visible cell
            // spanning 3 at index 0 is written, and the next visited cell is at index 3.
            for(int index2 = 0; index2 < _cells.Count; )
            {
                RtfCell cell = _cells[index2];
                cell.Write(writer);
                if(!cell.IsVisible)
                {
                    cell = cell.MergedCell;
                }
                index2 += Math.Max(cell.MergedColumns, 1);
            }

            // A row of a table inside a cell ends with nestrow, and no cell contents are written
            // here.
            if(CellOwner != null) // embedded table?
            {
                writer.WriteName("nestrow");
                return;
            }

            // Contents follow the same span walk as the definitions, so cells covered by a span
            // are skipped.
            for(int index2 = 0; index2 < _cells.Count; )
            {
                RtfCell cell = _cells[index2];
                cell.WriteContent(writer);
                if(!cell.IsVisible)
                {
                    cell = cell.MergedCell;
                }
                index2 += Math.Max(cell.MergedColumns, 1);
            }

            writer.WriteSpace();
            writer.WriteName("row");
        }

        internal void WriteCellAttributes(RtfWriter writer)
        {
            RtfRow rowStyle = (Table.Style != null) ? Table.Style.Row : null;
            RtfRow style;

            style = (LeftCellSpacing > 0 || TopCellSpacing > 0 || BottomCellSpacing > 0 || RightCellSpacing > 0) ? this : rowStyle;
            if(style != null && style.LeftCellSpacing > 0)
            {
                writer.WriteNumber("trspdl", style.LeftCellSpacing);
                writer.WriteNumber("trspdfl", 3);
            }
            if(style != null && style.TopCellSpacing > 0)
            {
                writer.WriteNumber("trspdt", style.TopCellSpacing);
                writer.WriteNumber("trspdft", 3);
            }
            if(style != null && style.BottomCellSpacing > 0)
            {
                writer.WriteNumber("trspdb", style.BottomCellSpacing);
                writer.WriteNumber("trspdfb", 3);
            }
            if(style != null && style.RightCellSpacing > 0)
            {
                writer.WriteNumber("trspdr", style.RightCellSpacing);
                writer.WriteNumber("trspdfr", 3);
            }

            style = (LeftCellPadding > 0 || RightCellPadding > 0) ? this : rowStyle;
            writer.WriteNumber("trpaddl", (style != null) ? style.LeftCellPadding : 0);
            writer.WriteNumber("trpaddr", (style != null) ? style.RightCellPadding : 0);
            writer.WriteNumber("trpaddfl", 3);
            writer.WriteNumber("trpaddfr", 3);
        }
        #endregion

        #region read, write
        internal override void Read(XmlReader reader)
        {
        }

        internal override void Write(XmlWriter writer)
        {
        }

        internal override void Read(TextReader reader)
        {
        }

        /// <summary>
        /// Plain-text output writes the cells in span order with a backspace character between
        /// them.
        /// </summary>
        internal override void Write(TextWriter writer)
        {
            for(int index = 0; index < _cells.Count; )
            {
                if(index > 0)
                {
                    writer.Write('\b');
                }

                RtfCell cell = _cells[index];
                cell.Write(writer);
                if(!cell.IsVisible)
                {
                    cell = cell.MergedCell;
                }
                index += Math.Max(cell.MergedColumns, 1);
            }
        }
        #endregion

        /// <summary>
        /// Uses _right as the row width when it lies beyond the left offset. Otherwise the width
        /// comes from GetWidth.
        /// </summary>
        internal void Calculate(ElbeLioDocument document)
        {
            float avail = (_right > 0) ? (_right - _left) : 0;
            Calculate((avail > 0) ? _right : GetWidth(document));
        }

        internal void Calculate(float width)
        {
            // Inside a cell, that cell's width replaces the row width, and the left offset is not
            // subtracted.
            float avail = width - _left;

            RtfCell cell = (RtfCell)GetNearOwner(typeof(RtfCell));
            if(cell != null) avail = cell.Width;

            CalculateWidths(avail);
            // Widths come first because CalculateRights adds them up.
            CalculateRights();
        }

        /// <summary>
        /// Stores each cell's right edge as a running sum that starts at the left padding and adds
        /// the left spacing, width and right spacing of each visible cell. A hidden merged cell
        /// takes the edge of its merged cell. Example: padding 3.875, no spacing and widths 100 and
        /// 50 give edges 103.875 and 153.875.
        /// </summary>
        private void CalculateRights()
        {
            float right = _cellLeftPadding;

            for(int index = 0; index < _cells.Count; )
            {
                RtfCell cell = _cells[index];
                if(cell.IsVisible)
                {
                    right += _cellLeftSpacing;
                    right += cell.Width;
                    right += _cellRightSpacing;
                    index += cell.MergedColumns;
                }
                else
                {
                    right = cell.MergedCell.RightInternal;
                    index += cell.MergedCell.MergedColumns;
                }
                cell.RightInternal = right;
            }
        }

        /// <summary>
        /// Subtracts both paddings, each cell's spacings and all fixed widths, then gives every
        /// flexible cell an equal share of what is left, or 0 if that is negative. Example: 500
        /// available, 3.875 padding per side, two cells with one fixed at 100 leave 500 - 7.75 -
        /// 100 = 392.25 for the other.
        /// </summary>
        private void CalculateWidths(float avail)
        {
            int cellCount = 0;
            avail -= _cellLeftPadding;
            avail -= _cellRightPadding;
            for(int index = 0; index < _cells.Count; index++)
            {
                RtfCell cell = _cells[index];
                avail -= _cellLeftSpacing;
                if(cell.IsFixedWidth)
                {
                    avail -= cell.Width;
                }
                else
                {
                    cellCount ++;
                }
                avail -= _cellRightSpacing;
            }

            // With every cell fixed, cellCount is 0. The float division then throws nothing and
            // the result is never assigned.
            float autoWidth = ((avail < 0 ? 0 : avail) / cellCount);
            for(int index = 0; index < _cells.Count; index++)
            {
                RtfCell cell = _cells[index];
                if(!cell.IsFixedWidth)
                {
                    cell.WidthInternal = autoWidth;
                }
            }
        }

        /// <summary>
        /// Total row width when every cell is fixed, and 0 as soon as one is flexible. With no
        /// cells it is just the two paddings.
        /// </summary>
        private float GetFixedWidth()
        {
            float width = 0;
            width += _cellLeftPadding;
            width += _cellRightPadding;

            for(int index = 0; index < _cells.Count; index++)
            {
                RtfCell cell = _cells[index];
                width += _cellLeftSpacing;
                if(!cell.IsFixedWidth)
                {
                    return 0;
                }
                width += cell.Width;
                width += _cellRightSpacing;
            }

            return width;
        }

        /// <summary>
        /// A fully fixed row returns its own width. Otherwise the width starts from the document
        /// client width, or for a nested table from the parent row's width less its left offset,
        /// borders and paddings, and is scaled by WidthPercent: a client width of 600 at 50 gives
        /// 300.
        /// </summary>
        internal float GetWidth(ElbeLioDocument document)
        {
            float width = GetFixedWidth();
            if(width > 0)
            {
                return width;
            }

            // An enclosing row is found only when this row's table sits inside a cell of another
            // table.
            RtfRow parent = (RtfRow)GetNearOwner(typeof(RtfRow));
            if(parent == null)
            {
                width = document.ClientRectangle.Width;
            }
            else
            {
                width = parent.GetWidth(document) - parent.Left;
                width -= parent.LeftBorderWidth;
                width -= parent.LeftCellPadding;
                width -= parent.RightBorderWidth;
                width -= parent.RightCellPadding;
            }
            width *= (float)_widthPercent / 100f;

            return width;
        }

        internal override void Reset()
        {
            base.Reset();
            // Cells are dropped and the Init defaults restored. Fields that Init does not set keep
            // their values.
            _cells.Clear();
            Init();
        }

        internal override void BeforeWrite(ElbeLioDocument document)
        {
            // Layout runs first so that cell preparation and the base class see computed widths
            // and edges.
            Calculate(document);
            _cells.BeforeWrite(document);
            base.BeforeWrite(document);
        }
    }
}
