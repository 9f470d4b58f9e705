using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;

namespace C1.ZenraFen
{
    // Represents a worksheet of a XLBook (BelbeNix): cells, rows, columns, merged cells, shapes,
    // print settings and view. Sizes are in twips.
    internal class XLSheet
    {
        // ** fields
        internal BelbeNix _book;                    // parent workbook
        private string _name;                       // sheet name (tab text)
        internal XLRowCollection _rows;             // rows (hold the cells)
        internal XLColumnCollection _cols;          // columns
        private XLCellRangeCollection _mergedCells; // merged ranges
        private XLCellRangeCollection _selectedCells; // selected ranges
        private ShapeCollection _shapes;            // pictures and other shapes
        private XLPrintSettings _printSettings;     // page setup, header and footer
        internal OpaqueRecordList _opaqueTable;     // drawing records kept from the file
        internal ushort _defColWidth;               // default column width, 1/256 of a character
        private bool _isDefaultWidth;               // default column width never set
        internal int _defRowHeight;                 // default row height in twips
        internal int _defRowHeightFlags;            // option flags of a row with default settings
        internal long _offset;                      // stream position of the sheet's BOF record
        private byte _sheetType;                    // BOUNDSHEET type: 0 sheet, 1 macro, 2 chart, 6 VB module
        private int _topRow, _leftColumn;           // first row and column of the scrolled pane

        // ** ctors
        internal XLSheet(BelbeNix book)
        {
            _book = book;
            _rows = new XLRowCollection(this);
            _cols = new XLColumnCollection(this);
            _mergedCells = new XLCellRangeCollection(this);
            _selectedCells = new XLCellRangeCollection(this, true);
            _shapes = new ShapeCollection(this);
            _printSettings = new XLPrintSettings();
            _defColWidth = 8 * 256;
            _isDefaultWidth = true;
            _defRowHeight = 255;
            _defRowHeightFlags = 0x0100;
            Visible = true;
            ShowGridLines = true;
            ShowHeaders = true;
            ShowZeros = true;
            Scale = ScaleNormal = 100;
            ViewLayout = ViewLayout.Normal;
            GridColor = Color.Empty;
            TabColor = Color.Empty;
            CodeName = string.Empty;

            // a new sheet gets the first free name "SheetN"
            int n = 1;
            if (book != null && book.Sheets != null)
                while (book.Sheets.Contains("Sheet" + n)) n++;
            _name = "Sheet" + n;
        }

        // BOUNDSHEET: W32 stream offset, B8 visibility, B8 type, short unicode name
        internal XLSheet(BelbeNix book, BiffReader br) : this(book)
        {
            _offset = br.ReadUInt32();
            Visible = (br.ReadByte() & 0x03) == 0;
            _sheetType = br.ReadByte();
            _name = br.ReadString(true);
        }

        // ** object model

        // Gets the workbook that owns the sheet.
        public BelbeNix Book
        {
            get { return _book; }
        }
        // Gets or sets the name of the sheet (text on its tab).
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        // Gets or sets the sheet's name in the VBA project.
        public string CodeName { get; set; }
        // Gets or sets whether the sheet's tab is shown.
        public bool Visible { get; set; }
        // Gets or sets whether the sheet is protected.
        public bool Locked { get; set; }
        // True for a sheet that has a substream of its own (worksheet, macro sheet or chart).
        internal bool IsWorkSheet
        {
            get { return _sheetType != 6; }
        }

        public XLRowCollection Rows
        {
            get { return _rows; }
        }
        public XLColumnCollection Columns
        {
            get { return _cols; }
        }
        public XLCellRangeCollection MergedCells
        {
            get { return _mergedCells; }
        }
        public XLCellRangeCollection SelectedCells
        {
            get { return _selectedCells; }
        }
        public ShapeCollection Shapes
        {
            get { return _shapes; }
        }
        public XLPrintSettings PrintSettings
        {
            get { return _printSettings; }
        }

        // Gets the cell at the specified position, creating rows, columns and the cell as needed.
        public XLCell this[int row, int col]
        {
            get
            {
                while (_cols.Count <= col)
                    _cols.Add();
                XLRow r = _rows[row];
                if (r._cells == null)
                    r._cells = new List<XLCell>();
                while (r._cells.Count <= col)
                    r._cells.Add(null);
                XLCell cell = r._cells[col];
                if (cell == null)
                    r._cells[col] = cell = new XLCell();
                return cell;
            }
        }
        // Gets the cell at the specified position, or null when it doesn't exist.
        public XLCell GetCell(int row, int col)
        {
            if (row < 0 || col < 0 || row >= _rows.Count)
                return null;
            List<XLCell> cells = _rows[row]._cells;
            return cells != null && col < cells.Count ? cells[col] : null;
        }

        // ** view

        public bool ShowGridLines { get; set; }
        public bool ShowHeaders { get; set; }
        public bool ShowZeros { get; set; }
        public Color GridColor { get; set; }
        public Color TabColor { get; set; }
        // Gets or sets the zoom (percent) of the current view.
        public int Scale { get; set; }
        // Gets or sets the zoom (percent) of the normal view.
        public int ScaleNormal { get; set; }
        public ViewLayout ViewLayout { get; set; }
        // Gets or sets the first row shown below the frozen rows.
        public int TopRow
        {
            get { return Math.Max(_topRow, _rows.Frozen); }
            set { _topRow = Math.Max(0, value); }
        }
        // Gets or sets the first column shown right of the frozen columns.
        public int LeftColumn
        {
            get { return Math.Max(_leftColumn, _cols.Frozen); }
            set { _leftColumn = Math.Max(0, value); }
        }

        // ** panes

        // Split of the window made by frozen rows and columns.
        internal enum PaneIndexEnum
        {
            NoSplit,
            HorizSplit,
            VertSplit,
            TwoSplit
        }
        // Panes of a split window (BIFF pane numbers: 0 bottom right ... 3 top left).
        internal enum PaneEnum
        {
            BottomRight,
            TopRight,
            BottomLeft,
            TopLeft
        }
        internal PaneIndexEnum PaneIndex
        {
            get
            {
                if (_rows.Frozen > 0)
                    return _cols.Frozen > 0 ? PaneIndexEnum.TwoSplit : PaneIndexEnum.HorizSplit;
                return _cols.Frozen > 0 ? PaneIndexEnum.VertSplit : PaneIndexEnum.NoSplit;
            }
        }
        // Gets the pane that holds the first cell of a range.
        internal PaneEnum GetPane(XLCellRange cr)
        {
            bool bottom = _rows.Frozen > 0 && cr.RowFrom >= _rows.Frozen;
            bool right = _cols.Frozen > 0 && cr.ColumnFrom >= _cols.Frozen;
            if (bottom)
                return right ? PaneEnum.BottomRight : PaneEnum.BottomLeft;
            return right ? PaneEnum.TopRight : PaneEnum.TopLeft;
        }

        // ** sizes and outline

        // Gets or sets the default column width, in twips.
        public int DefaultColumnWidth
        {
            get { return (int)Math.Round(_defColWidth * _book.TwipsPerChar / 256.0); }
            set
            {
                _defColWidth = (ushort)Math.Max(0, Math.Min(65535, Math.Round(value * 256.0 / _book.TwipsPerChar)));
                _isDefaultWidth = false;
            }
        }
        // True while the default column width has not been set.
        internal bool IsDefaultWidth
        {
            get { return _isDefaultWidth; }
        }
        // Gets or sets the default row height, in twips.
        public int DefaultRowHeight
        {
            get { return _defRowHeight; }
            set { _defRowHeight = Math.Max(0, value); }
        }
        public int RowMaxLevel
        {
            get
            {
                int level = 0;
                foreach (XLRow row in _rows)
                    level = Math.Max(level, row.OutlineLevel);
                return level;
            }
        }
        public int ColumnMaxLevel
        {
            get
            {
                int level = 0;
                foreach (XLColumn col in _cols)
                    level = Math.Max(level, col.OutlineLevel);
                return level;
            }
        }
        public bool OutlinesBelow
        {
            get { return _printSettings.OutlinesBelow; }
            set { _printSettings.OutlinesBelow = value; }
        }
        public bool OutlinesRight
        {
            get { return _printSettings.OutlinesRight; }
            set { _printSettings.OutlinesRight = value; }
        }

        // ** drawings in header and footer

        internal int DrawingExCount
        {
            get { return _printSettings.DrawingExCount; }
        }
        internal bool HasDrawingEx
        {
            get { return DrawingExCount > 0; }
        }

        // ** geometry (twips)

        // width of one column, 0 when hidden
        private int ColumnSize(int col)
        {
            XLColumn c = col < _cols.Count ? _cols[col] : null;
            if (c != null && !c.Visible) return 0;
            return c != null && c.Width >= 0 ? c.Width : DefaultColumnWidth;
        }
        // height of one row, 0 when hidden
        private int RowSize(int row)
        {
            XLRow r = row < _rows.Count ? _rows[row] : null;
            if (r != null && !r.Visible) return 0;
            return r != null && r.Height >= 0 ? r.Height : _defRowHeight;
        }
        // Gets the left edge of a column: the width of the columns before it.
        public int GetColumnWidth(int col)
        {
            int x = 0;
            for (int i = 0; i < col; i++) x += ColumnSize(i);
            return x;
        }
        // Gets the top edge of a row: the height of the rows above it.
        public int GetRowHeight(int row)
        {
            int y = 0;
            for (int i = 0; i < row; i++) y += RowSize(i);
            return y;
        }
        // Gets the column where a distance measured from the left of column start ends, and the
        // rest of the distance inside that column.
        internal int GetColumnForWidth(int start, int width, out int rest)
        {
            int col = Math.Max(0, start);
            int size;
            // a run of zero-width (hidden) columns at the limit of the sheet ends the walk
            while (width >= (size = ColumnSize(col)) && col < _book.MaxColumns - 1)
            {
                width -= size;
                col++;
            }
            rest = Math.Max(0, width);
            return col;
        }
        // Gets the row where a distance measured from the top of row start ends, and the rest of
        // the distance inside that row.
        internal int GetRowForHeight(int start, int height, out int rest)
        {
            int row = Math.Max(0, start);
            int size;
            while (height >= (size = RowSize(row)) && row < _book.MaxRows - 1)
            {
                height -= size;
                row++;
            }
            rest = Math.Max(0, height);
            return row;
        }
        // Converts twips inside a column to an anchor offset (1/1024 of the column width).
        internal ushort GetToDeltaX(ushort col, int dx)
        {
            int size = ColumnSize(col);
            return (ushort)(size <= 0 ? 0 : Math.Min(1023, dx * 1024L / size));
        }
        // Converts twips inside a row to an anchor offset (1/256 of the row height).
        internal ushort GetToDeltaY(ushort row, int dy)
        {
            int size = RowSize(row);
            return (ushort)(size <= 0 ? 0 : Math.Min(255, dy * 256L / size));
        }
        // Converts an anchor offset inside a column to twips.
        internal int GetFromDeltaX(int col, int dx)
        {
            return (int)(ColumnSize(col) * (long)dx / 1024);
        }
        // Converts an anchor offset inside a row to twips.
        internal int GetFromDeltaY(int row, int dy)
        {
            return (int)(RowSize(row) * (long)dy / 256);
        }

        // ** clone

        internal XLSheet Clone(BelbeNix book)
        {
            XLSheet s = (XLSheet)MemberwiseClone();
            s._book = book;
            s._rows = _rows.Clone(s);
            s._cols = _cols.Clone(s);
            s._mergedCells = _mergedCells.Clone(s);
            s._selectedCells = _selectedCells.Clone(s);
            s._shapes = _shapes.Clone(s);
            s._printSettings = _printSettings.Clone();
            s._opaqueTable = null;
            return s;
        }

        // ** BIFF8 loading

        // Gets the type of the substream the BOUNDSHEET record points at.
        internal StreamType GetStreamType(Stream stream)
        {
            stream.Position = _offset;
            BiffReader br = new BiffReader(stream, -1);
            br.Read();
            if (br.Code != BiffCode.BOF)
                return 0;
            return new BiffRecordBOF(br).StreamType;
        }

        // Reads the sheet's substream (from BOF to EOF).
        internal void Load(Stream stream, long fileLength)
        {
            stream.Position = _offset;
            BiffReader br = new BiffReader(stream, fileLength);
            br.Read();
            if (br.Code != BiffCode.BOF)
                BelbeNix.Throw(Strings.InvalidFileFormat);

            while (true)
            {
                br.Read();
                if (br.Code == BiffCode.EOF)
                    break;
                switch (br.Code)
                {
                    // cell records (XLCell.Read skips any other record)
                    default:
                        XLCell.Read(this, br);
                        break;

                    case BiffCode.ROWINFO:
                        _rows.Load(br);
                        break;
                    case BiffCode.COLINFO:
                        _cols.Load(br);
                        break;

                    case BiffCode.DEFCOLWIDTH:
                        if (_isDefaultWidth)
                            _defColWidth = (ushort)(br.ReadUInt16() * 256);
                        break;
                    case BiffCode.STANDARDWIDTH:
                        _defColWidth = br.ReadUInt16();
                        _isDefaultWidth = false;
                        break;
                    case BiffCode.DEFROWHEIGHT:
                        int grbit = br.ReadUInt16();
                        _defRowHeight = br.ReadUInt16();
                        // custom default height (fUnsynced) is kept as 0x1000
                        _defRowHeightFlags = 0x0100 | ((grbit & 1) << 12);
                        break;

                    case BiffCode.MERGEDCELLS:
                        int count = br.ReadUInt16();
                        for (int i = 0; i < count; i++)
                        {
                            int r1 = br.ReadUInt16(), r2 = br.ReadUInt16();
                            int c1 = br.ReadUInt16(), c2 = br.ReadUInt16();
                            _mergedCells.Add(r1, c1, r2 - r1 + 1, c2 - c1 + 1);
                        }
                        break;

                    case BiffCode.HLINK:
                        XLHyperlink hl = new XLHyperlink(br);
                        for (int r = hl._rowFirst; r <= hl._rowLast; r++)
                            for (int c = hl._colFirst; c <= hl._colLast; c++)
                                this[r, c]._link = hl.Link;
                        break;

                    // W16 count, then count x (W16 first row/column after the break, W16, W16)
                    case BiffCode.HORIZONTALPAGEBREAK:
                    case BiffCode.VERTICALPAGEBREAK:
                        bool rows = br.Code == BiffCode.HORIZONTALPAGEBREAK;
                        for (int i = br.ReadUInt16(); i > 0; i--)
                        {
                            int at = br.ReadUInt16();
                            br.ReadUInt16();
                            br.ReadUInt16();
                            if (at > 0 && rows) _rows[at - 1].PageBreak = true;
                            if (at > 0 && !rows) _cols[at - 1].PageBreak = true;
                        }
                        break;

                    case BiffCode.PROTECT:
                        Locked = br.ReadUInt16() != 0;
                        break;

                    case BiffCode.WINDOW2:
                        LoadWindow2(br);
                        break;
                    case BiffCode.SCL:
                        int num = br.ReadUInt16(), den = br.ReadUInt16();
                        if (den > 0)
                            Scale = num * 100 / den;
                        break;
                    case BiffCode.PANE:
                        int x = br.ReadUInt16(), y = br.ReadUInt16();
                        _topRow = br.ReadUInt16();
                        _leftColumn = br.ReadUInt16();
                        _rows.Frozen = y;
                        _cols.Frozen = x;
                        break;
                    case BiffCode.SELECTION:
                        LoadSelection(br);
                        break;
                    case BiffCode.SHEETEXT:
                        br.ReadBytes(16);               // frt header, size
                        TabColor = _book.ColorFromIndex(br.ReadInt32() & 0x7F);
                        break;

                    case BiffCode.HEADER:
                    case BiffCode.FOOTER:
                    case BiffCode.HCENTER:
                    case BiffCode.VCENTER:
                    case BiffCode.LEFTMARGIN:
                    case BiffCode.RIGHTMARGIN:
                    case BiffCode.TOPMARGIN:
                    case BiffCode.BOTTOMMARGIN:
                    case BiffCode.PRINTHEADERS:
                    case BiffCode.PRINTGRIDLINES:
                    case BiffCode.WSBOOL:
                    case BiffCode.SETUP:
                    case BiffCode.HEADERFOOTER:
                    case BiffCode.GRIDSET:
                        _printSettings.Read(br);
                        break;

                    // drawings, pictures, notes and their text are kept opaque
                    case BiffCode.MSODRAWING:
                    case BiffCode.MSODRAWINGSELECTION:
                    case BiffCode.OBJ:
                    case BiffCode.TXO:
                    case BiffCode.NOTE:
                    case BiffCode.IMDATA:
                    case BiffCode.FEATHEADR:
                        if (_opaqueTable == null)
                            _opaqueTable = new OpaqueRecordList();
                        _opaqueTable.Read(br);
                        break;
                }
            }

            // turn the drawing records into shapes
            if (!_book.OpaqueCopy && _opaqueTable != null && _opaqueTable.Count > 0)
                new OpaqueParser(_opaqueTable, this).Parse();
        }

        // WINDOW2: W16 options, W16 top row, W16 left column, W32 grid color index, W16 zoom in
        // page break preview, W16 zoom in normal view, W32 reserved
        private void LoadWindow2(BiffReader br)
        {
            int grbit = br.ReadUInt16();
            br.ReadUInt16();
            br.ReadUInt16();
            int icv = br.ReadInt32();
            ShowGridLines = (grbit & 0x0002) != 0;
            ShowHeaders = (grbit & 0x0004) != 0;
            ShowZeros = (grbit & 0x0010) != 0;
            if ((grbit & 0x0020) == 0)
                GridColor = _book.ColorFromIndex(icv & 0x7F);
            ViewLayout = (grbit & 0x0800) != 0 ? ViewLayout.PageBreakPreview : ViewLayout.Normal;
            if (br.Size >= 14)
            {
                br.ReadUInt16();
                int normal = br.ReadUInt16();
                if (normal > 0) ScaleNormal = normal;
            }
        }

        // SELECTION: B8 pane, W16 active row, W16 active column, W16 active range, W16 count,
        // then count x (W16 first row, W16 last row, B8 first column, B8 last column)
        private void LoadSelection(BiffReader br)
        {
            br.ReadByte();
            br.ReadUInt16();
            br.ReadUInt16();
            int active = br.ReadUInt16();
            int count = br.ReadUInt16();
            int first = _selectedCells.Count;
            for (int i = 0; i < count; i++)
            {
                int r1 = br.ReadUInt16(), r2 = br.ReadUInt16();
                int c1 = br.ReadByte(), c2 = br.ReadByte();
                _selectedCells.Add(r1, c1, r2 - r1 + 1, c2 - c1 + 1);
            }
            if (active < count)
                _selectedCells.ActiveIndex = first + active;
        }

        // ** BIFF8 saving

        // BOUNDSHEET record (written twice: once as a placeholder, then with the real offset).
        internal void SaveCatalog(BiffWriter bw)
        {
            bw.Open(BiffCode.BOUNDSHEET);
            bw.Write((uint)_offset);
            bw.Write((byte)(Visible ? 0 : 1));
            bw.Write((byte)0);
            bw.WriteShortString(_name);
            bw.Close();
        }

        // Writes the sheet's substream at the current position of the stream.
        internal void Save(Stream stream)
        {
            _offset = stream.Position;
            BiffWriter bw = new BiffWriter(stream, -1);
            new BiffRecordBOF(StreamType.SHEET).Save(bw);

            // outline gutters
            bw.Open(BiffCode.GUTS);
            bw.Write((ushort)(RowMaxLevel > 0 ? 12 * RowMaxLevel + 17 : 0));
            bw.Write((ushort)(ColumnMaxLevel > 0 ? 12 * ColumnMaxLevel + 17 : 0));
            bw.Write((ushort)(RowMaxLevel > 0 ? RowMaxLevel + 1 : 0));
            bw.Write((ushort)(ColumnMaxLevel > 0 ? ColumnMaxLevel + 1 : 0));
            bw.Close();

            bw.Open(BiffCode.DEFROWHEIGHT);
            bw.Write((ushort)((_defRowHeightFlags & 0x1000) >> 12));
            bw.Write((ushort)_defRowHeight);
            bw.Close();

            SavePageBreaks(bw, BiffCode.HORIZONTALPAGEBREAK);
            SavePageBreaks(bw, BiffCode.VERTICALPAGEBREAK);

            _printSettings.Write(bw);

            if (Locked)
            {
                bw.Open(BiffCode.PROTECT);
                bw.Write((ushort)1);
                bw.Close();
            }

            bw.Open(BiffCode.DEFCOLWIDTH);
            bw.Write((ushort)(_defColWidth / 256));
            bw.Close();
            if (!_isDefaultWidth)
            {
                bw.Open(BiffCode.STANDARDWIDTH);
                bw.Write(_defColWidth);
                bw.Close();
            }

            _cols.Save(bw);

            // used range
            int lastCol = 0;
            foreach (XLRow row in _rows)
                if (row._cells != null) lastCol = Math.Max(lastCol, row._cells.Count);
            bw.Open(BiffCode.DIMENSIONS);
            bw.Write(0);
            bw.Write(_rows.Count);
            bw.Write((ushort)0);
            bw.Write((ushort)lastCol);
            bw.Write((ushort)0);
            bw.Close();

            // rows, then the cells of each row
            _rows.Save(bw);
            for (int r = 0; r < _rows.Count; r++)
            {
                List<XLCell> cells = _rows[r]._cells;
                if (cells == null) continue;
                for (int c = 0; c < cells.Count; )
                    c += XLCell.WriteRecord(this, bw, r, c);
            }

            // shapes
            if (_opaqueTable == null)
                _opaqueTable = new OpaqueRecordList();
            if (!_book.OpaqueCopy)
                new OpaqueCreator(_opaqueTable, this).Create();
            _opaqueTable.Save(bw);

            SaveWindow(bw);

            // merged cells, up to 1026 ranges per record
            for (int i = 0; i < _mergedCells.Count; i += 1026)
            {
                int n = Math.Min(1026, _mergedCells.Count - i);
                bw.Open(BiffCode.MERGEDCELLS);
                bw.Write((ushort)n);
                for (int j = i; j < i + n; j++)
                {
                    XLCellRange cr = _mergedCells[j];
                    bw.Write((ushort)cr.RowFrom);
                    bw.Write((ushort)cr.RowTo);
                    bw.Write((ushort)cr.ColumnFrom);
                    bw.Write((ushort)cr.ColumnTo);
                }
                bw.Close();
            }

            if (!XLStyle.IsTransparent(TabColor))
            {
                bw.Open(BiffCode.SHEETEXT);
                bw.Write((ushort)BiffCode.SHEETEXT);
                bw.Write(new byte[10]);
                bw.Write(0x14);
                bw.Write((int)_book.IndexFromColor(TabColor) & 0x7F);
                bw.Write(new byte[8]);
                bw.Close();
            }

            bw.Open(BiffCode.EOF);
            bw.Close();
        }

        // manual page breaks after rows (HORIZONTALPAGEBREAK) or columns (VERTICALPAGEBREAK)
        private void SavePageBreaks(BiffWriter bw, BiffCode code)
        {
            List<int> breaks = new List<int>();
            if (code == BiffCode.HORIZONTALPAGEBREAK)
            {
                for (int i = 0; i < _rows.Count; i++)
                    if (_rows[i].PageBreak) breaks.Add(i + 1);
            }
            else
            {
                for (int i = 0; i < _cols.Count; i++)
                    if (_cols[i].PageBreak) breaks.Add(i + 1);
            }
            if (breaks.Count == 0)
                return;
            bw.Open(code);
            bw.Write((ushort)breaks.Count);
            foreach (int at in breaks)
            {
                bw.Write((ushort)at);
                bw.Write((ushort)0);
                bw.Write((ushort)(code == BiffCode.HORIZONTALPAGEBREAK ? 255 : 65535));
            }
            bw.Close();
        }

        // WINDOW2, SCL, PANE and SELECTION records
        private void SaveWindow(BiffWriter bw)
        {
            int grbit = 0x0080 | (PaneIndex != PaneIndexEnum.NoSplit ? 0x0108 : 0);
            if (ShowGridLines) grbit |= 0x0002;
            if (ShowHeaders) grbit |= 0x0004;
            if (ShowZeros) grbit |= 0x0010;
            if (XLStyle.IsTransparent(GridColor)) grbit |= 0x0020;
            if (_book != null && _book.Sheets.IsSelected(this)) grbit |= 0x0600;
            if (ViewLayout == ViewLayout.PageBreakPreview) grbit |= 0x0800;
            bw.Open(BiffCode.WINDOW2);
            bw.Write((ushort)grbit);
            bw.Write((ushort)0);
            bw.Write((ushort)0);
            bw.Write((int)(XLStyle.IsTransparent(GridColor) ? 64 : _book.IndexFromColor(GridColor)));
            bw.Write((ushort)0);
            bw.Write((ushort)(ViewLayout == ViewLayout.Normal ? 0 : ScaleNormal));
            bw.Write(0);
            bw.Close();

            if (Scale != 100 && Scale > 0)
            {
                bw.Open(BiffCode.SCL);
                bw.Write((ushort)Scale);
                bw.Write((ushort)100);
                bw.Close();
            }

            PaneEnum active = PaneEnum.TopLeft;
            if (PaneIndex != PaneIndexEnum.NoSplit)
            {
                active = PaneIndex == PaneIndexEnum.HorizSplit ? PaneEnum.BottomLeft
                    : PaneIndex == PaneIndexEnum.VertSplit ? PaneEnum.TopRight : PaneEnum.BottomRight;
                bw.Open(BiffCode.PANE);
                bw.Write((ushort)_cols.Frozen);
                bw.Write((ushort)_rows.Frozen);
                bw.Write((ushort)TopRow);
                bw.Write((ushort)LeftColumn);
                bw.Write((byte)active);
                bw.Write((byte)0);
                bw.Close();
            }

            // selected ranges of the active pane
            List<XLCellRange> ranges = new List<XLCellRange>();
            foreach (XLCellRange cr in _selectedCells)
                if (cr.ColumnTo < 256 && cr.RowTo < 65536) ranges.Add(cr);
            if (ranges.Count == 0)
                ranges.Add(new XLCellRange(TopRow, TopRow, LeftColumn, LeftColumn));
            XLCellRange act = ranges[Math.Min(_selectedCells.ActiveIndex, ranges.Count - 1)];
            bw.Open(BiffCode.SELECTION);
            bw.Write((byte)active);
            bw.Write((ushort)act.RowFrom);
            bw.Write((ushort)act.ColumnFrom);
            bw.Write((ushort)ranges.IndexOf(act));
            bw.Write((ushort)ranges.Count);
            foreach (XLCellRange cr in ranges)
            {
                bw.Write((ushort)cr.RowFrom);
                bw.Write((ushort)cr.RowTo);
                bw.Write((byte)cr.ColumnFrom);
                bw.Write((byte)cr.ColumnTo);
            }
            bw.Close();
        }

        // ** CSV

        public void LoadCsv(string fileName)
        {
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                LoadCsv(fs);
        }

        // Reads comma-separated values into the sheet (replacing its rows and columns): numbers
        // become doubles, the rest text.
        public void LoadCsv(Stream stream)
        {
            _mergedCells.Clear();
            _rows.Clear();
            _cols.Clear();
            string text;
            using (StreamReader sr = new StreamReader(stream, CsvEncoding, true))
                text = sr.ReadToEnd();

            int row = 0, col = 0;
            StringBuilder field = new StringBuilder();
            bool quoted = false, wasQuoted = false;
            for (int i = 0; i <= text.Length; i++)
            {
                char ch = i < text.Length ? text[i] : '\n';
                if (quoted)
                {
                    if (ch != '"')
                        field.Append(ch);
                    else if (i + 1 < text.Length && text[i + 1] == '"')
                        field.Append(text[++i]);
                    else
                        quoted = false;
                    continue;
                }
                if (ch == '"')
                {
                    quoted = wasQuoted = true;
                }
                else if (ch == ',' || ch == '\n')
                {
                    if (field.Length > 0 || wasQuoted)
                        this[row, col].Value = CsvValue(field.ToString(), wasQuoted);
                    field.Length = 0;
                    wasQuoted = false;
                    if (ch == ',')
                        col++;
                    else if (i < text.Length)
                    {
                        row++;
                        col = 0;
                    }
                }
                else if (ch != '\r')
                {
                    field.Append(ch);
                }
            }
        }

        private static object CsvValue(string s, bool quoted)
        {
            double d;
            if (!quoted && double.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out d))
                return d;
            return s;
        }

        public void SaveCsv(string fileName)
        {
            using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                SaveCsv(fs);
        }

        // Writes the cells' text as comma-separated values, one line per row.
        public void SaveCsv(Stream stream)
        {
            StreamWriter sw = new StreamWriter(stream, CsvEncoding);
            for (int r = 0; r < _rows.Count; r++)
            {
                List<XLCell> cells = _rows[r]._cells;
                int n = cells == null ? 0 : cells.Count;
                while (n > 0 && (cells[n - 1] == null || cells[n - 1].Value == null)) n--;
                for (int c = 0; c < n; c++)
                {
                    if (c > 0) sw.Write(',');
                    if (cells[c] == null) continue;
                    string s = cells[c].Text;
                    if (cells[c].Value is string || s.IndexOfAny(new char[] { ',', '"', '\r', '\n' }) >= 0)
                        s = "\"" + s.Replace("\"", "\"\"") + "\"";
                    sw.Write(s);
                }
                sw.Write("\r\n");
            }
            sw.Flush();
        }

        private Encoding CsvEncoding
        {
            get { return _book != null && _book.UseDefaultCsvEncoding ? Encoding.Default : new UTF8Encoding(false); }
        }
    }
}
