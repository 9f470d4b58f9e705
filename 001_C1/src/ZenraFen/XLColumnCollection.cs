using System;
using System.Collections;
using System.Collections.Generic;

namespace C1.ZenraFen
{
    // Represents a collection of columns.
    internal class XLColumnCollection : IEnumerable
    {
        // ** fields
        private XLSheet _sheet;                     // parent sheet
        /// <summary>
        /// Column list index equals the column index used in cell slots and in records.
        /// </summary>
        private List<XLColumn> _list;                  // column items
        private int _frozen;                        // the number of frozen columns

        // ** ctor
        internal XLColumnCollection(XLSheet sheet)
        {
            _sheet = sheet;
            _list = new List<XLColumn>();
        }

        // ** IEnumerable interface
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        // ** object model

        // Gets the number of columns in the collection.
        public int Count
        {
            get { return _list.Count; }
        }
        // Gets a reference to the book that owns the collection.
        public BelbeNix Book
        {
            get { return _sheet.Book; }
        }
        // Gets a reference to the sheet that owns the fonts in this collection.
        public XLSheet Sheet
        {
            get { return _sheet; }
        }
        // Removes all Columns from the collection.
        public void Clear()
        {
            // remove cells
            foreach (XLRow row in Sheet.Rows)
                row._cells = null;

            // remove columns
            _list.Clear();
            _frozen = 0;
        }
        // Adds a new column to the end of the collection and returns a reference to the new column.
        public XLColumn Add()
        {
            return Insert(Count);
        }
        // Adds the specified column to the end of the collection and returns a reference to the new column.
        public XLColumn Add(XLColumn col)
        {
            return Insert(Count, col);
        }
        // Inserts a new column at the specified location.
        public XLColumn Insert(int index)
        {
            return Insert(index, new XLColumn());
        }
        // Determines whether the collection contains the specified column.
        public bool Contains(XLColumn col)
        {
            return _list.Contains(col);
        }
        // Retrieves the index of the specified column within the collection.
        public int IndexOf(XLColumn col)
        {
            return _list.IndexOf(col);
        }
        // Removes or clears the columns from the collection at the specified indexes.
        public XLColumn RemoveAt(int index)
        {
            if (index < 0 || index >= Count)
                _list.RemoveAt(index);
            return Remove(this[index]);
        }
        // Inserts a new column into the collection at the specified location.
        public XLColumn Insert(int index, XLColumn col)
        {
            // perform insert
            return Insert(index, col, null);
        }
        // Inserts a new column into the collection at the specified location with cells.
        public XLColumn Insert(int index, XLColumn col, XLCell[] cells)
        {
            // check we don't run out of columns
            var book = Book;
            // Without a book the column limit falls back to 256.
            var maxColumns = book != null ? book.MaxColumns : 256;
            if (Count >= maxColumns)
                throw new ArgumentException(string.Format(Strings.TooManyColsFmt, maxColumns)); // that's the limit in Excel

            // check we don't already own this column
            if (col._sheet != null && col._sheet.Columns.Contains(col))
                throw new ArgumentException(Strings.ColumnFromOtherSheet);

            // Merged ranges are shifted only outside loading, as for rows.
            if (book != null && !book._loading)
            {
                foreach (var cr in _sheet.MergedCells)
                    cr.ColumnCorrect(_sheet, index, 1);
            }

            // add space to the rows
            int count = cells != null ? cells.Length : 0;
            // Runs over every existing row, and further if more cells are supplied, so all rows
            // stay aligned with the column list.
            for (int r = 0; r < Math.Max(count, _sheet.Rows.Count); r++)
            {
                // create the cell to insert
                XLCell cell = null;
                if (r < count && cells[r] != null)
                    cell = cells[r].Clone();

                // insert cell
                XLRow row = _sheet.Rows[r];
                while (row._cells == null)
                    row._cells = new List<XLCell>();
                // Pads short rows with nulls so the insert lands at the given column index.
                while (row._cells.Count <= index)
                    row._cells.Add(null);
                // Inserting shifts later cells right, matching the shift of the column list.
                row._cells.Insert(index, cell);
            }

            // add the new column
            col._sheet = _sheet;
            _list.Insert(index, col);

            // done
            return col;
        }
        // Removes the specified column from the collection and returns a reference to the removed column.
        public XLColumn Remove(XLColumn col)
        {
            // get the book
            _ = Book;

            // remove merged cells containing this column. correct others
            var del = IndexOf(col);
            var removed = new List<XLCellRange>();
            foreach (var cr in _sheet.MergedCells)
            {
                // Single-column merges on this column alone are dropped; others shift left from
                // the next column.
                if (cr.SheetCount == 1 && cr.ColumnFrom == del && cr.ColumnTo == del)
                    removed.Add(cr);
                else cr.ColumnCorrect(_sheet, del + 1, -1);
            }
            foreach (var cr in removed)
            {
                _sheet.MergedCells.Remove(cr);
            }

            // remove cells in this column
            foreach (XLRow row in Sheet.Rows)
            {
                // Rows shorter than the removed index have no cell there and are left alone.
                if (row._cells != null && del < row._cells.Count)
                    row._cells.RemoveAt(del);
            }

            // remove the column from the collection
            _list.Remove(col);
            return col;
        }

        // Gets the column at the specified index within the collection.
        public XLColumn this[int index]
        {
            // get a column
            get
            {
                // fix bug in 2.3: could request non-existent cell
                while (Count <= index)
                    Add();
                return _list[index];
            }
        }
        // Gets or sets the number of frozen columns.
        /*
        * split and frozen properties are mutually exclusive. you
        * can't have both visible. to get frozen panes, set the frozen
        * panes to 1 and split bars to 0.
        */
        public int Frozen
        {
            get { return _frozen; }
            set { _frozen = Math.Max(0, value); }
        }

        // ** implementation
        // clone the worksheet collection
        internal XLColumnCollection Clone(XLSheet sheet)
        {
            XLColumnCollection cc = new XLColumnCollection(sheet);

            // clone each item
            cc.Frozen = Frozen;
            for (int i = 0; i < Count; i++)
            {
                XLColumn c = this[i].Clone();
                // Cells stay in the rows, so the clone only needs its sheet set.
                c._sheet = sheet; // not clone cells
                cc._list.Add(c);
            }

            // done
            return cc;
        }

        // load the collection of columns
        // 
        // * COLINFO: Column Formatting Information 
        //      W16, W16, W16, W16, B16, B8  
        //      - <first column index> - <last column index> - <column width> - <XF index> 
        //      - <option flags> - <not used> 
        internal void Load(BiffReader br)
        {
            // read column info
            int iFirst = br.ReadUInt16();       // 1st column index (first col whose width is specified by this record)
            int iLast = br.ReadUInt16();         // last  column index (last    "                "              )
            int dxCol = br.ReadUInt16();         // column width
            int ixfe = br.ReadIXFE();
            int grbit = br.ReadUInt16();

            // check for invalid column
            if (iLast > 255) iLast = 255;

            // added check against the columns that were formatted implicitly
            if (iLast == 255 && iFirst < 100 && grbit == 0 && ixfe == 15)
                return;

            // set columns range
            XLStyle style = null;
            if (ixfe >= 0 && ixfe < _sheet.Book._styles.Count)
            {
                style = _sheet.Book._styles[ixfe];
            }
            else
            {
                // An out-of-range index is retried using its low 12 bits; if still out of range,
                // the style stays null.
                ixfe &= 0x0fff;
                if (ixfe < _sheet.Book._styles.Count)
                    style = _sheet.Book._styles[ixfe];
            }
            // The loop creates every column up to iLast through the indexer.
            for (int ic = iFirst; ic <= iLast; ic++)
            {
                XLColumn col = _sheet.Columns[ic];
                col._width = dxCol;
                col._hidden = (grbit & 0x0001) != 0;
                col._collapsed = (grbit & 0x1000) != 0;
                col._outlineLevel = (ushort)((grbit & 0x0F00) >> 8);
                col.Style = style;
            }
        }

        // save the collection of columns
        internal void Save(BiffWriter bw)
        {
            for (int cc = 0; cc < Count; cc++)
            {
                XLColumn col = this[cc];

                // skip default columns
                if (col.Width < 0 && col.Visible && col.Style == null && col.OutlineLevel == 0)
                    continue;

                // Raw width is in 1/256 of the '0' character; a default column writes the sheet
                // default width.
                int dxCol = col._width < 0 ? _sheet._defColWidth : col._width; // the file format specifies 1/256 of the '0' character
                if (dxCol >= 65534) dxCol = 65533;                    // Excel limit
                int grbit = 0x0000;
                if (col._hidden) grbit |= 0x0001;
                // Bit 0x0002 marks a width the user set.
                if (col._width >= 0) grbit |= 0x0002;
                if (col._collapsed) grbit |= 0x1000;
                // Outline level goes in bits 8 to 11, matching how Load reads it.
                if (col._outlineLevel > 0) grbit |= (col._outlineLevel << 8);
                var ixfe = (ushort)_sheet.Book.GetStyleIndex(col.Style);

                // opening BIFF tag
                bw.Open(BiffCode.COLINFO);

                // write data
                bw.Write((ushort)cc);		        // 1st col in range
                bw.Write((ushort)cc);		        // last col in range
                bw.Write((ushort)dxCol);		    // column width
                bw.Write((ushort)ixfe);		        // style_index
                bw.Write((ushort)grbit);	        // grbit
                bw.Write((ushort)0);		        // unused

                // closing BIFF tag
                bw.Close();
            }
        }
    }
}
