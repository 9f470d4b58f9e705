/*
 * Represents a block of cells as inclusive sheet, row and column bounds, with a reference type for
 * each row and column end; the block may span several sheets of one book. Ranges are built from
 * numeric bounds or from parsed text: a sheet prefix, a single cell or a from:to pair, optionally
 * wrapped in INDIRECT( or OFFSET(. Adjust then clamps and orders the bounds. ToString rebuilds the
 * text through CellReference, using the book's limits and reference mode. Value and Style read or
 * write the cells of every covered sheet, with the book's _loading flag set during writes, while
 * RowCorrect, ColumnCorrect, Clip and Union reshape the bounds in place.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Xml.Serialization;
using System.Globalization;

namespace C1.ZenraFen
{
    /// <summary>
    /// Bounds are inclusive. A value of -1 in an end field marks it unset, and RowCount,
    /// ColumnCount and SheetCount then report zero.
    /// </summary>
    internal class XLCellRange : ICloneable
    {
        /// <summary>
        /// Owning book. It is null for a range built only from numbers and after Clone(). Sheets,
        /// Value, Style and the sheet prefix in ToString all need it.
        /// </summary>
        private BelbeNix _book;
        /// <summary>
        /// Each end has its own reference type, kept apart from the numbers. Adjust swaps the two
        /// ends of an axis only when both ends share a type.
        /// </summary>
        private XLReferenceType _rowFromRef, _colFromRef, _rowToRef, _colToRef;
        private Int32 _sheetFrom, _sheetTo;
        private Int32 _rowFrom, _colFrom, _rowTo, _colTo;
        /// <summary>
        /// Starts at -1. In this class it is only read and written through ExtSheetIndex.
        /// </summary>
        private short _extSheetIndex = -1;
        private XLRangeType _rangeType;
        /// <summary>
        /// Offset arguments. This stays null until OFFSET parsing or the Parameters setter fills
        /// it, and Parameters turns null into an empty array.
        /// </summary>
        private int[] _parameters;

        #region Constructors
        /// <summary>
        /// The default is the empty range: sheets -1..-1, rows 0..-1 and columns 0..-1. Every count
        /// is 0 and IsZero is true.
        /// </summary>
        public XLCellRange()
        {
            _rowFromRef = XLReferenceType.Relative;
            _colFromRef = XLReferenceType.Relative;
            _rowToRef = XLReferenceType.Relative;
            _colToRef = XLReferenceType.Relative;

            _sheetFrom = -1;
            _sheetTo = -1;
            _rowFrom = 0;
            _rowTo = -1;
            _colFrom = 0;
            _colTo = -1;
        }
        /// <summary>
        /// Sheets 0..-1 go through Adjust. There s stays -1, and 0 &gt; -1 swaps them to -1..0. So
        /// SheetCount is 0 and Sheets is empty for this range.
        /// </summary>
        public XLCellRange(int rowFrom, int rowTo, int colFrom, int colTo)
            : this(0, -1, rowFrom, rowTo, colFrom, colTo, XLReferenceType.Relative, XLReferenceType.Relative, XLReferenceType.Relative, XLReferenceType.Relative)
        {
        }
        public XLCellRange(XLSheet sheet, int rowFrom, int rowTo, int colFrom, int colTo) :
            this(sheet, rowFrom, rowTo, colFrom, colTo, XLReferenceType.Relative, XLReferenceType.Relative, XLReferenceType.Relative, XLReferenceType.Relative)
        {
        }
        /// <summary>
        /// The chained call runs Adjust first. When the sheet has a book, an end at or past MaxRows
        /// or MaxColumns throws. Without a book the range is pinned to sheet 0. With a null sheet
        /// the -1..0 sheet bounds from the chained call remain.
        /// </summary>
        public XLCellRange(XLSheet sheet, int rowFrom, int rowTo, int colFrom, int colTo, XLReferenceType rowFromRef, XLReferenceType rowToRef, XLReferenceType colFromRef, XLReferenceType colToRef) : 
            this(0, -1, rowFrom, rowTo, colFrom, colTo, rowFromRef, rowToRef, colFromRef, colToRef)
        {
            if (sheet != null)
            {
                if (sheet.Book != null)
                {
                    _book = sheet.Book;
                    // The sheet's position in the book becomes both sheet bounds. This replaces
                    // the -1..0 pair set by the chained call.
                    _sheetFrom = _sheetTo = _book.Sheets.IndexOf(sheet);

                    if (_rowTo >= _book.MaxRows)
                        throw new ArgumentException(
                            string.Format(Strings.TooManyRowsFmt, _book.MaxRows - 1));

                    if (_colTo >= _book.MaxColumns)
                        throw new ArgumentException(
                            string.Format(Strings.TooManyColsFmt, _book.MaxColumns - 1));
                }
                else
                    _sheetFrom = _sheetTo = 0;
            }
        }
        public XLCellRange(XLSheet ws, int row, int col, XLReferenceType rowRef, XLReferenceType colRef) :
            this(ws, row, row, col, col, rowRef, colRef, rowRef, colRef)
        {
        }
        /// <summary>
        /// Only a start with both row and column negative is rejected. A single negative start is
        /// left for Adjust, which sets it to the end's value. Sheet indexes above 32767 throw.
        /// </summary>
        public XLCellRange(int sheetFrom, int sheetTo, int rowFrom, int rowTo, int colFrom, int colTo, 
            XLReferenceType rowFromRef, XLReferenceType rowToRef, XLReferenceType colFromRef, XLReferenceType colToRef)
        {
            if (rowFrom < 0 && colFrom < 0)
                throw new ArgumentException(Strings.NegativeStartIndexOfCellRange);

            if (sheetFrom > 32767 || sheetTo > 32767)
                throw new ArgumentException(Strings.MaxNoOfSheetsExceeded);   

            _rowFromRef = rowFromRef;
            _colFromRef = rowToRef;
            _rowToRef = colFromRef;
            _colToRef = colToRef;

            _sheetFrom = sheetFrom;
            _sheetTo = sheetTo;
            _rowFrom = rowFrom;
            _rowTo = rowTo;
            _colFrom = colFrom;
            _colTo = colTo;

            // Adjust orders each pair. For example, rows 9..4 with equal reference types become
            // 4..9.
            Adjust();
        }
        /// <summary>
        /// When the text has no '!', this sheet's name is added as the prefix, unquoted, before the
        /// book-level parser runs. The sheet must not be null, because its Book and Name are read.
        /// </summary>
        public XLCellRange(XLSheet sheet, string reference)
            : this(sheet.Book, reference.IndexOf('!') != -1 ? reference : string.Format("{0}!{1}", sheet.Name, reference))
        {
        }
        /// <summary>
        /// Starts from the empty default and overwrites only what the text supplies. A reference
        /// whose cell part splits into more than two parts keeps the empty row and column bounds.
        /// </summary>
        public XLCellRange(BelbeNix book, string reference)
            : this()
        {
            _book = book;

            string s = reference.Trim();

            #region Get type of range
            // "INDIRECT(" is nine characters, so Substring(9, Length - 10) also drops the closing
            // parenthesis. "INDIRECT(A1:B2)" becomes "A1:B2".
            if (s.StartsWith("INDIRECT(") && s.EndsWith(")"))
            {
                s = s.Substring(9, s.Length - 10);
                _rangeType = XLRangeType.Indirect;
            }
            else if (s.StartsWith("OFFSET(") && s.EndsWith(")"))
            {
                // After "OFFSET(" is stripped, item 0 of the comma split is the reference. Later
                // items that parse as ints become the parameters and the rest are dropped. s is
                // then cut back to item 0.
                s = s.Substring(7, s.Length - 8);
                _rangeType = XLRangeType.Offset;
                List<int> paramList = new List<int>();
                string[] ss = s.Split(',');
                s = ss[0];
                for (int i = 1; i < ss.Length; i++)
                {
                    int z;
                    if (int.TryParse(ss[i], out z))
                        paramList.Add(z);
                }
                _parameters = paramList.ToArray();
            }
            #endregion

            #region Get sheet indexes or sheet name
            // Everything after the last '!' is the cell part. Everything before it is the sheet
            // part: one name or a from:to pair, with single quotes trimmed from each name.
            string[] ssdata = s.Split('!');
            string strRange;
            if (ssdata.Length == 1)
                strRange = ssdata[0];
            else
            {
                strRange = ssdata[ssdata.Length - 1];
                string sheets = s.Substring(0, s.Length - strRange.Length - 1);
                string[] ssheets = sheets.Split(':');
                if (ssheets.Length == 1)
                {
                    _sheetFrom = _sheetTo = book.Sheets.IndexOf(ssheets[0].Trim('\''));
                }
                else
                {
                    _sheetFrom = book.Sheets.IndexOf(ssheets[0].Trim('\''));
                    // This goes through the SheetTo setter, so Adjust runs. A reversed pair such
                    // as sheet indexes 2 and 0 becomes 0..2.
                    SheetTo = book.Sheets.IndexOf(ssheets[1].Trim('\''));
                }
            }
            #endregion

            #region Get rows amd columns
            // Splitting on ':' gives one part for a single cell and two for an area. Any other
            // count leaves the default empty bounds.
            string[] ssrows = strRange.Trim().Split(':');
            // A single-cell reference sets both ends. A "from:to" area sets each end from its
            // own part.
            if (ssrows.Length == 1)
            {
                // Both ends come from one reference and are equal, so no Adjust call is needed
                // here.
                CellReference c1 = new CellReference(ssrows[0].Trim(), book.ReferenceMode);
                _colFromRef = _colToRef = c1.ColumnRef;
                _rowFromRef = _rowToRef = c1.RowRef;
                _colFrom = _colTo = c1.Column;
                _rowFrom = _rowTo = c1.Row;
            }
            else if (ssrows.Length == 2)
            {
                CellReference c1 = new CellReference(ssrows[0].Trim(), book.ReferenceMode);
                CellReference c2 = new CellReference(ssrows[1].Trim(), book.ReferenceMode);
                _colFromRef = c1.ColumnRef;
                _rowFromRef = c1.RowRef;
                _colToRef = c2.ColumnRef;
                _rowToRef = c2.RowRef;
                _colFrom = c1.Column;
                _rowFrom = c1.Row;
                _colTo = c2.Column;
                _rowTo = c2.Row;
                // Adjust orders each axis, so B2:A1 becomes A1:B2 when both ends of each axis
                // share a reference type.
                Adjust();
            }
            #endregion
        }
        #endregion

        #region ICloneable
        object ICloneable.Clone()
        {
            return Clone();
        }
        #endregion

        public XLCellRange Clone()
        {
            return Clone(null);
        }

        /// <summary>
        /// Shallow copy. Value fields are copied and the _parameters array is shared with the
        /// source. The book is replaced by the argument, and Clone() passes null, which leaves the
        /// copy with no book.
        /// </summary>
        internal XLCellRange Clone(BelbeNix book)
        {
            XLCellRange val = (XLCellRange)this.MemberwiseClone();
            val._book = book;
            return val;
        }

        #region Object overrides
        /// <summary>
        /// An empty range gives an empty string. Otherwise the result is an optional sheet prefix,
        /// the cell text, then any INDIRECT or OFFSET wrapping.
        /// </summary>
        public override string ToString()
        {
            if (RowCount < 1 && ColumnCount < 1)
                return string.Empty;

            StringBuilder sb = new StringBuilder();
            #region Add sheet names (sheet from and sheet to)
            // The prefix is written only when the range has a book, a non-empty sheet span and a
            // start inside the sheet collection. GetName quotes names as needed, so "Sales 2" is
            // written as 'Sales 2'.
            if (Book != null && SheetCount > 0 && _sheetFrom >= 0)
            {
                XLSheetCollection sheets = Book.Sheets;
                if (_sheetFrom < sheets.Count)
                {
                    if (SheetFrom != SheetTo)
                        sb.Append(GetName(sheets[_sheetFrom].Name)).
                            Append(':').
                            Append(GetName(sheets[_sheetTo].Name));
                    else
                        sb.Append(GetName(sheets[_sheetFrom].Name));
                    
                    if (sb.Length > 0)
                        sb.Append('!');
                }
            }
            #endregion

            // With show false, a span covering every row or every column leaves out that part, as
            // described at ToCellString.
            sb.Append(ToCellString(false));

            switch (_rangeType)
            {
                case XLRangeType.Indirect:
                    sb.Insert(0, "INDIRECT(");
                    sb.Append(')');
                    break;
                // Parameters go after the reference, inside the parentheses. Parameters {1,2} give
                // OFFSET(<reference>,1,2).
                case XLRangeType.Offset:
                    sb.Insert(0, "OFFSET(");
                    for (int i = 0; i < Parameters.Length; i++)
                    {
                        sb.Append(',');
                        sb.Append(Parameters[i]);
                    }
                    sb.Append(')');
                    break;
            }

            return sb.ToString();
        }
        /// <summary>
        /// Internal form that keeps both row and column, clamped by GetReference to the book's
        /// limits.
        /// </summary>
        internal string ToCellString()
        {
            return ToCellString(true);
        }
        /// <summary>
        /// Reads Book's MaxRows, MaxColumns and ReferenceMode, so the range must have a book. With
        /// show false, a span covering every row passes -1 for both row ends, and the same holds
        /// for columns. With show true, GetReference clamps any -1 back to 0.
        /// </summary>
        private string ToCellString(bool show)
        {
            CellReference cr;
            StringBuilder sb = new StringBuilder();
            if ((RowFrom != RowTo) || (ColumnFrom != ColumnTo)) //not single cell
            {
                int row, col;
                // With MaxRows of 100 and rows 0..99, RowCount is 100, so -1 is passed in place of
                // the start row. A span of 0 rows also gives -1.
                row = RowCount > 0 && RowCount != Book.MaxRows ? RowFrom : -1;
                col = ColumnCount > 0 && ColumnCount != Book.MaxColumns ? ColumnFrom : -1;
                cr = GetReference(show, row, col, RowFromRef, ColumnFromRef);
                sb.Append(cr.ToString()).Append(':');

                row = show || RowCount != Book.MaxRows ? RowTo : -1;
                col = show || ColumnCount != Book.MaxColumns ? ColumnTo : -1;
                cr = GetReference(show, row, col, RowToRef, ColumnToRef);
                sb.Append(cr.ToString());

            }
            else //cell
            {
                // Single cell: the row is dropped only when RowCount is not positive, meaning a
                // row end is unset.
                int row = RowCount > 0 ? RowFrom : -1;
                int col = ColumnCount > 0 && ColumnCount != Book.MaxColumns ? ColumnFrom : -1;
                cr = GetReference(show, row, col, RowFromRef, ColumnFromRef);
                sb.Append(cr.ToString());
            }

            return sb.ToString();
        }
        /// <summary>
        /// When show is true, the row is clamped to 0..MaxRows-1 and the column to 0..MaxColumns-1,
        /// so -1 becomes 0. The reference takes the book's reference mode.
        /// </summary>
        private CellReference GetReference(bool show, int row, int col, XLReferenceType rowRef, XLReferenceType colRef)
        {
            if (show)
            {
                row = Math.Min(Math.Max(0, row), Book.MaxRows - 1);
                col = Math.Min(Math.Max(0, col), Book.MaxColumns - 1);
            }
            return new CellReference(row, col, rowRef, colRef) {Mode = Book.ReferenceMode };
        }
        #endregion

        #region Public members
        /// <summary>
        /// True only when both the row span and the column span are empty. A range with rows set
        /// but no columns is not empty.
        /// </summary>
        public bool IsEmpty { get { return RowCount < 1 && ColumnCount < 1; } }
        public int RowFrom { get { return _rowFrom; } }
        public int ColumnFrom { get { return _colFrom; } }
        /// <summary>
        /// Inclusive count: rows 2..5 give 4. An unset (negative) end gives 0.
        /// </summary>
        public int RowCount
        {
            get
            {
                if (_rowTo < 0 || _rowFrom < 0) return 0;
                return _rowTo - _rowFrom + 1;
            }
        }
        public int ColumnCount
        {
            get
            {
                if (_colTo < 0 || _colFrom < 0) return 0;
                return _colTo - _colFrom + 1;
            }
        }
        public int SheetCount
        {
            get
            {
                if (_sheetTo < 0 || _sheetFrom < 0) return 0;
                return _sheetTo - _sheetFrom + 1;
            }
        }
        /// <summary>
        /// Setting the end runs Adjust. A negative value is compared as 0, and a start above the
        /// end swaps with it when both ends share a reference type. Setting -5 on rows 3..8 gives
        /// 0..3.
        /// </summary>
        public int RowTo
        {
            get
            {
                return _rowTo;
            }
            set
            {
                _rowTo = value;
                Adjust();
            }
        }
        public int ColumnTo
        {
            get
            {
                return _colTo;
            }
            set
            {
                _colTo = value;
                Adjust();
            }
        }
        /// <summary>
        /// The internal setters of the reference types don't run Adjust.
        /// </summary>
        public XLReferenceType RowFromRef
        {
            get { return _rowFromRef; }
            internal set { _rowFromRef = value; }
        }
        public XLReferenceType ColumnFromRef
        {
            get { return _colFromRef; }
            internal set { _colFromRef = value; }
        }
        public XLReferenceType RowToRef
        {
            get { return _rowToRef; }
            internal set { _rowToRef = value; }
        }
        public XLReferenceType ColumnToRef
        {
            get { return _colToRef; }
            internal set { _colToRef = value; }
        }
        public BelbeNix Book
        {
            get
            {
                return _book;
            }
            internal set
            {
                _book = value;
            }
        }
        public XLRangeType RangeType
        {
            get { return _rangeType; }
            set { _rangeType = value; }
        }
        internal int[] Parameters
        {
            get
            {
                // Never returns null, so callers such as ToString can loop over the result
                // directly.
                return _parameters == null ? new int[0] : _parameters;
            }
            set
            {
                _parameters = value;
            }
        }
        /// <summary>
        /// Unlike SheetTo, this setter doesn't run Adjust, so the pair is left as given.
        /// </summary>
        public int SheetFrom
        {
            get { return _sheetFrom; }
            internal set { _sheetFrom = value; }
        }
        public int SheetTo
        {
            get
            {
                return _sheetTo;
            }
            set
            {
                _sheetTo = value;
                Adjust();
            }
        }
        /// <summary>
        /// Sheets from SheetFrom to SheetTo inclusive, in book order. The array is empty when there
        /// is no book or either bound is negative.
        /// </summary>
        public XLSheet[] Sheets
        {
            get
            {
                List<XLSheet> xLSheets = new List<XLSheet>();
                if (Book != null && _sheetFrom >= 0 && _sheetTo >= 0)
                {
                    for (int i = _sheetFrom; i <= _sheetTo; i++)
                    {
                        xLSheets.Add(Book.Sheets[i]);
                    }
                }
                return xLSheets.ToArray();
            }
        }
        /// <summary>
        /// Returns null when there is no book or no covered sheet. Otherwise it returns one cell's
        /// value or a text summary of all cells.
        /// </summary>
        public object Value
        {
            get
            {
                if (Book == null) return null;
                XLSheet[] sheets = Sheets;
                if (sheets.Length == 0) return null;

                // A single cell returns its value, or null when no cell exists there. On one
                // sheet, a range that sheet's MergedCells.Contains accepts returns the top-left
                // cell's value. Anything else becomes text.
                if (sheets.Length == 1 && RowCount == 1 && ColumnCount == 1)
                {
                    XLCell xLCell = sheets[0].GetCell(_rowFrom, _colFrom);
                    if (xLCell == null) return null;
                    else return xLCell.Value;
                }
                else if (sheets.Length == 1 && sheets[0].MergedCells.Contains(this))
                    return sheets[0][_rowFrom, _colFrom].Value;
                else
                {
                    // Joins the values of existing cells across every covered sheet, row by row
                    // and then column by column, with "\n" as separator. Shapes, images and null
                    // values add no text. Environment.NewLine inside strings becomes "\n".
                    StringBuilder sb = new StringBuilder();
                    foreach (XLSheet sheet in sheets)
                    {
                        for (int i = _rowFrom; i <= _rowTo; i++)
                        {
                            for (int j = _colFrom; j <= _colTo; j++)
                            {
                                XLCell xLCell = sheet.GetCell(i, j);
                                if (xLCell != null)
                                {
                                    if (sb.Length > 0) sb.Append("\n");
                                    XLStyle style = xLCell.Style;
                                    object value = xLCell.Value;

                                    if (value != null && !(value is XLShape || value is Image))
                                    {
                                        if (value is string)
                                            sb.Append(((string)value).Replace(Environment.NewLine, "\n"));
                                        else if (value is double || value is float)
                                        {
                                            // The checks run in order. A cell format containing
                                            // "$" gives invariant-culture currency, then the
                                            // current culture's symbol gives current-culture
                                            // currency, then the UI culture's symbol gives
                                            // UI-culture currency. Otherwise the value is written
                                            // fixed-point with "f".
                                            if (style != null && style.Format.IndexOf("$") > -1)
                                                sb.Append(Convert.ToDouble(value).ToString("c", CultureInfo.InvariantCulture));
                                            else if (style != null && style.Format.IndexOf(CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol) > -1)
                                                sb.Append(Convert.ToDouble(value).ToString("c", CultureInfo.CurrentCulture));
                                            else if (style != null && style.Format.IndexOf(CultureInfo.CurrentUICulture.NumberFormat.CurrencySymbol) > -1)
                                                sb.Append(Convert.ToDouble(value).ToString("c", CultureInfo.CurrentUICulture));
                                            else
                                                sb.Append(Convert.ToDouble(value).ToString("f"));
                                        }
                                        else
                                            sb.Append(value.ToString());
                                    }
                                }
                            }
                        }
                    }
                    return sb.ToString();
                }
            }
            set
            {
                // Sets _loading for the duration of the bulk write. The early return on no sheets
                // happens before the flag is set.
                if (Book == null) return;

                XLSheet[] sheets = Sheets;
                if (sheets.Length == 0) return;
                // The finally block below clears the flag even when a cell write throws.
                Book._loading = true;

                try
                {
                    // On one sheet, a range accepted by MergedCells.Contains writes only the
                    // top-left cell. Otherwise every cell on every covered sheet gets the same
                    // value through the sheet indexer.
                    if (sheets.Length == 1 && sheets[0].MergedCells.Contains(this))
                        sheets[0][_rowFrom, _colFrom].Value = value;
                    else
                        foreach (XLSheet sheet in sheets)
                        {
                            for (int i = _rowFrom; i <= _rowTo; i++)
                            {
                                for (int j = _colFrom; j <= _colTo; j++)
                                {
                                    sheet[i, j].Value = value;
                                }
                            }
                        }
                }
                finally
                {
                    Book._loading = false;
                }
            }
        }
        /// <summary>
        /// Returns null without a book or covered sheets. On one sheet, a range accepted by
        /// MergedCells.Contains returns the top-left cell's style.
        /// </summary>
        public XLStyle Style
        {
            get
            {
                if (Book == null) return null;
                XLSheet[] sheets = Sheets;
                if (sheets.Length == 0) return null;
                if (sheets.Length == 1 && sheets[0].MergedCells.Contains(this))
                    return sheets[0][_rowFrom, _colFrom].Style;

                // The first existing cell's style seeds the result, and each later non-null style
                // is combined with it through Merge. The result is null when no cell exists in the
                // range.
                XLStyle val = null;
                foreach (XLSheet sheet in sheets)
                {
                    for (int i = _rowFrom; i <= _rowTo; i++)
                    {
                        for (int j = _colFrom; j <= _colTo; j++)
                        {
                            XLCell xLCell = sheet.GetCell(i, j);
                            if (xLCell != null)
                            {
                                if (val == null)
                                    val = xLCell.Style;
                                else
                                {
                                    XLStyle style = xLCell.Style;
                                    if (style != null)
                                        val = style.Merge(val, false);
                                }
                            }
                        }
                    }
                }
                return val;
            }
            // Unlike the getter, there is no merged-area case here. Every cell on every covered
            // sheet gets the same style while _loading is set.
            set
            {
                if (Book == null) return;
                XLSheet[] sheets = Sheets;
                if (sheets.Length == 0) return;
                Book._loading = true;
                try
                {
                    foreach (XLSheet sheet in sheets)
                    {
                        for (int i = _rowFrom; i <= _rowTo; i++)
                        {
                            for (int j = _colFrom; j <= _colTo; j++)
                            {
                                sheet[i, j].Style = value;
                            }
                        }
                    }
                }
                finally
                {
                    Book._loading = false;
                }
            }
        }
        /// <summary>
        /// A sheet from another book fails. A null sheet, or one without a book, skips the sheet
        /// test, so only rows and columns are compared. Both bounds are inclusive.
        /// </summary>
        public bool Contains(XLSheet sheet, int row, int col)
        {
            if (sheet != null && sheet.Book != null)
            {
                if (sheet.Book != Book)
                    return false;
                int sheetIndex = sheet.Book.Sheets.IndexOf(sheet);
                if (_sheetFrom > sheetIndex || sheetIndex > _sheetTo)
                    return false;
            }

            if (_rowFrom <= row && _rowTo >= row && _colFrom <= col && _colTo >= col)
                return true;

            return false;
        }
        /// <summary>
        /// True when cr lies wholly inside this range. The book and sheet tests apply only when
        /// both ranges have a book.
        /// </summary>
        public bool Contains(XLCellRange cr)
        {
            if (Book != null && cr.Book != null)
            {
                if (cr.Book != Book)
                    return false;
                // This sheet test passes only when cr's sheets lie inside this range's sheets, the
                // same as the row and column test below it.
                if (cr.SheetFrom < _sheetFrom || cr.SheetTo > _sheetTo)
                    return false;
            }

            if (_rowFrom <= cr.RowFrom && _rowTo >= cr.RowTo && _colFrom <= cr.ColumnFrom && _colTo >= cr.ColumnTo)
                return true;

            return false;
        }
        /// <summary>
        /// Ranges meet unless one ends before the other starts on some axis. Rows 1..5 and 5..9
        /// intersect, but 1..4 and 5..9 do not. The sheet test applies only when both have books.
        /// </summary>
        public bool Intersects(XLCellRange cr)
        {
            if (Book != null && cr.Book != null)
            {
                if (Book != cr.Book)
                    return false;
                if (_sheetFrom > cr.SheetTo || _sheetTo < cr.SheetFrom)
                    return false;
            }

            if (_rowFrom > cr.RowTo || _rowTo < cr.RowFrom)
                return false;

            if (_colFrom > cr.ColumnTo || _colTo < cr.ColumnFrom)
                return false;

            return true;
        }
        #endregion

        #region Lazy Properties
        /// <summary>
        /// True only when the reference types, sheets, rows and columns all match the default
        /// constructor's values. Book, range type, parameters and ExtSheetIndex are not compared.
        /// </summary>
        internal bool IsZero
        {
            get
            {
                if (_rowFromRef != XLReferenceType.Relative) return false;
                if (_colFromRef != XLReferenceType.Relative) return false;
                if (_rowToRef != XLReferenceType.Relative) return false;
                if (_colToRef != XLReferenceType.Relative) return false;
                if (_sheetFrom != -1) return false;
                if (_sheetTo != -1) return false;
                if (_rowFrom != 0) return false;
                if (_rowTo != -1) return false;
                if (_colFrom != 0) return false;
                if (_colTo != -1) return false;
                return true;
            }
        }
        internal short ExtSheetIndex
        {
            get
            {
                return _extSheetIndex;
            }
            set
            {
                _extSheetIndex = value;
            }
        }
        #endregion

        #region Lazy members
        /// <summary>
        /// Shifts the row bounds after rows change on a sheet. Only ranges lying on that one sheet
        /// are affected. Without any book, the sheet index falls back to _sheetFrom, so the sheet
        /// check passes whenever the range spans a single sheet.
        /// </summary>
        internal void RowCorrect(XLSheet sheet, int row, int delta)
        {
            if (sheet == null) return;
            if (row < 0) return;
            if (delta == 0) return;

            BelbeNix book = _book != null ? _book : sheet.Book;
            int sheetIndex = book != null ? book.Sheets.IndexOf(sheet) : _sheetFrom;

            if (sheetIndex != _sheetFrom || sheetIndex != _sheetTo)
                return;

            // A change at or above the start moves both ends. For rows 5..10, row 3 with delta 2
            // gives 7..12, while row 8 with delta 2 gives 5..12.
            if (row <= _rowFrom)
                _rowFrom += delta;

            // With a negative delta, a row past the end still pulls the end in when row + delta
            // reaches it. Rows 5..10 with row 12 and delta -3 give 5..7. A single-row range keeps
            // its end in that case.
            if (row <= _rowTo)
                _rowTo += delta;
            else if (delta < 0 && row + delta <= _rowTo && _rowFrom < _rowTo)
                _rowTo += delta;
        }
        /// <summary>
        /// Same rules as RowCorrect, applied to columns. For columns 2..4, column 1 with delta 1
        /// gives 3..5.
        /// </summary>
        internal void ColumnCorrect(XLSheet sheet, int col, int delta)
        {
            if (sheet == null) return;
            if (col < 0) return;
            if (delta == 0) return;

            BelbeNix book = _book != null ? _book : sheet.Book;
            int sheetIndex = book != null ? book.Sheets.IndexOf(sheet) : _sheetFrom;

            if (sheetIndex != _sheetFrom || sheetIndex != _sheetTo)
                return;

            if (col <= _colFrom)
                _colFrom += delta;

            if (col <= _colTo)
                _colTo += delta;
            else if (delta < 0 && col + delta <= _colTo && _colFrom < _colTo)
                _colTo += delta;
        }
        /// <summary>
        /// Trims this range wherever it crosses an edge of cr, one axis side at a time. Sheets are
        /// not changed, and ranges from different books are left alone.
        /// </summary>
        internal void Clip(XLCellRange cr)
        {
            if (Book != null && cr.Book != null && Book != cr.Book)
                return;

            // Rows 1..10 clipped by rows 5..8: 1 < 5 and 10 >= 5 set the end to 4. The next test
            // then sees 4 > 8 as false, giving 1..4.
            if (_rowFrom < cr.RowFrom && _rowTo >= cr.RowFrom)
                _rowTo = cr.RowFrom - 1;
            if (_rowTo > cr.RowTo && _rowFrom <= cr.RowTo)
                _rowFrom = cr.RowTo + 1;
            if (_colFrom < cr.ColumnFrom && _colTo >= cr.ColumnFrom)
                _colTo = cr.ColumnFrom - 1;
            if (_colTo > cr.ColumnTo && _colFrom <= cr.ColumnTo)
                _colFrom = cr.ColumnTo + 1;
        }
        internal void Union(XLCellRange cr)
        {
            // Sheet bounds are widened only when both ranges are in the same book. Ranges in
            // different books keep their own sheets.
            if (Book != null && cr.Book != null && Book == cr.Book)
            {
                _sheetFrom = Math.Min(_sheetFrom, cr.SheetFrom);
                _sheetTo = Math.Max(_sheetTo, cr.SheetTo);
            }
            // Rows and columns become the bounding box of both ranges. Rows 2..4 and 8..9 give
            // 2..9, which includes the rows between.
            _rowFrom = Math.Min(_rowFrom, cr.RowFrom);
            _rowTo = Math.Max(_rowTo, cr.RowTo);
            _colFrom = Math.Min(_colFrom, cr.ColumnFrom);
            _colTo = Math.Max(_colTo, cr.ColumnTo);
        }
        /// <summary>
        /// Called after bounds change. It replaces negative starts and swaps reversed pairs, so
        /// counts come out non-negative where reference types allow.
        /// </summary>
        internal void Adjust()
        {
            Int32 s = _sheetTo;
            Int32 r = _rowTo;
            Int32 c = _colTo;
            // Sheets keep -1 as the unset marker, and only lower values count as 0. Any negative
            // row or column end is compared as 0.
            if (s < -1) s = 0;
            if (r < 0) r = 0;
            if (c < 0) c = 0;

            // A start below its limit takes the end's value, so rows -3..6 become 6..6.
            if (_sheetFrom < -1) _sheetFrom = s;
            if (_rowFrom < 0) _rowFrom = r;
            if (_colFrom < 0) _colFrom = c;

            // Sheets swap whatever the reference types are. Rows and columns swap only when both
            // ends share a type, so rows 9..4 become 4..9 and sheets 0..-1 become -1..0.
            if (_sheetFrom > s)
            {
                _sheetTo = _sheetFrom;
                _sheetFrom = s;
            }
            if (_rowFrom > r && _rowFromRef == _rowToRef)
            {
                _rowTo = _rowFrom;
                _rowFrom = r;
            }
            if (_colFrom > c && _colFromRef == _colToRef)
            {
                _colTo = _colFrom;
                _colFrom = c;
            }
        }
        #endregion

        #region helpers

        /// <summary>
        /// Adds single quotes around a sheet name that needs them and doubles any quote inside, so
        /// "It's" becomes "'It''s'". A name of only allowed characters is returned unchanged.
        /// </summary>
        internal static string GetName(string name, bool cjk = false)
        {
            bool needQuote = false;
            foreach (char ch in name)
            {
                // Letters, digits, '^', '.' and '_' need no quotes. When cjk is set, characters
                // accepted by IsCJK don't either.
                if (ch == '^' || ch == '.' || ch == '_' || (ch >= '0' && ch <= '9') || (ch >= 'A' && ch <= 'Z') || (ch >= 'a' && ch <= 'z'))
                    continue;
                if (cjk && IsCJK(ch))
                    continue;
                needQuote = true;
                break;
            }

            return needQuote ? "'" + name.Replace("'", "''") + "'" : name;
        }

        internal static bool IsCJK(char ch)
        {
            if ((ch >= '\u2e80' && ch <= '\ud7ff') // cjk
                || (ch >= '\uf900' && ch <= '\ufaff') //extend cjk
                || (ch >= '\ufe30' && ch <= '\ufe4f') // cjk compatibility form
                )
                return true;

            return false;
        }

        /// <summary>
        /// Copies the sheet bounds, reference types and row and column bounds from result. The
        /// book, range type, parameters and ExtSheetIndex stay unchanged.
        /// </summary>
        private void Copy(XLCellRange result)
        {
            _sheetFrom = result.SheetFrom;
            _sheetTo = result.SheetTo;

            _colFromRef = result.ColumnFromRef;
            _colToRef = result.ColumnToRef;

            _rowFromRef = result.RowFromRef;
            _rowToRef = result.RowToRef;

            _colFrom = result.ColumnFrom;
            _colTo = result.ColumnTo;

            _rowFrom = result.RowFrom;
            _rowTo = result.RowTo;
        }


        #endregion
    }
}
