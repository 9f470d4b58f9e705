using System;
using System.Collections;
using System.Collections.Generic;

namespace C1.ZenraFen
{
    // Represents a collection of rows.
    internal class XLRowCollection : IEnumerable
    {
        // ** fields
        private XLSheet _sheet;                     // parent sheet
        /// <summary>
        /// Rows are kept in sheet order; list index is the row index written to the file.
        /// </summary>
        private List<XLRow> _list;                  // row items
        private int _frozen;                        // the number of frozen rows

        // ** ctor
        internal XLRowCollection(XLSheet sheet)
        {
            _sheet = sheet;
            _list = new List<XLRow>();
        }

        // ** IEnumerable interface
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        // ** object model

        // Gets a reference to the book that owns the collection.
        public BelbeNix Book
        {
            get { return _sheet.Book; }
        }
        // Gets the number of rows in the collection.
        public int Count
        {
            get { return _list.Count; }
        }
        // Gets a reference to the sheet that owns the fonts in this collection.
        public XLSheet Sheet
        {
            get { return _sheet; }
        }
        // Removes all Rows from the collection.
        public void Clear()
        {
            _list.Clear();
            _frozen = 0;
        }
        // Adds a new row to the end of the collection and returns a reference to the new row.
        public XLRow Add()
        {
            return Insert(Count);
        }
        // Adds the specified row to the end of the collection and returns a reference to the new row.
        public XLRow Add(XLRow row)
        {
            return Insert(Count, row);
        }
        // Inserts a new row at the specified location.
        public XLRow Insert(int index)
        {
            return Insert(index, new XLRow());
        }
        // Determines whether the collection contains the specified row.
        public bool Contains(XLRow row)
        {
            return _list.Contains(row);
        }
        // Retrieves the index of the specified row within the collection.
        public int IndexOf(XLRow row)
        {
            return _list.IndexOf(row);
        }
        // Removes or clears the rows from the collection at the specified indexes.
        public XLRow RemoveAt(int index)
        {
            if (index < 0 || index >= Count)
                _list.RemoveAt(index);
            return Remove(this[index]);
        }
        // Inserts a new row into the collection at the specified location.
        public XLRow Insert(int index, XLRow row)
        {
            // check we don't run out of rows
            var book = Book;
            // Without a book the row limit falls back to 65536.
            var maxRows = book != null ? book.MaxRows : 65536;
            if (Count >= maxRows)
                throw new ArgumentException(string.Format(Strings.TooManyRowsFmt, maxRows)); // that's the limit in Excel
            // check it's not ours already
            if (row._sheet != null && row._sheet.Rows.Contains(row))
                throw new ArgumentException(Strings.RowFromOtherSheet);

            // Merged ranges are shifted only on user edits; while loading, the stored ranges
            // already hold their final positions.
            if (book != null && !book._loading)
            {
                foreach (var cr in _sheet.MergedCells)
                    cr.RowCorrect(_sheet, index, 1);
            }

            // add the row
            row._sheet = _sheet;

            // ensure row will have enough cells
            if (row._cells != null)
            {
                // Scans back from the end to find the last non-null cell, so trailing empty slots
                // don't force extra columns.
                int i = row._cells.Count;
                for (; i > 0; i--)
                {
                    if (row._cells[i - 1] != null)
                        break;
                }
                while (_sheet._cols.Count < i) _sheet._cols.Add();
            }

            _list.Insert(index, row);
            return row;
        }
        // Removes the specified row from the collection and returns a reference to the removed row.
        public XLRow Remove(XLRow row)
        {
            // get the book
            var book = Book;

            // remove merged cells with this row. correct others
            var del = IndexOf(row);
            var removed = new List<XLCellRange>();
            foreach (var cr in _sheet.MergedCells)
            {
                // A merge lying only on the deleted row on one sheet is dropped; every other merge
                // is shifted up from the row below.
                if (cr.SheetCount == 1 && cr.RowFrom == del && cr.RowTo == del)
                    removed.Add(cr);
                else cr.RowCorrect(_sheet, del + 1, -1);
            }
            // Removal happens after the loop because MergedCells can't be changed while it is
            // being enumerated.
            foreach (var cr in removed)
            {
                _sheet.MergedCells.Remove(cr);
            }

            // remove the row
            _list.Remove(row);
            return row;
        }

        // Gets the row at the specified index within the collection.
        public XLRow this[int index]
        {
            // get a row
            get
            {
                // fix bug in 2.3: could request non-existent cell
                while (Count <= index)
                    Add();
                return _list[index];
            }
        }
        // Gets or sets the number of frozen rows.
        /*
        * split and frozen properties are mutually exclusive. you
        * can't have both visible. to get frozen panes, set the frozen
        * panes to 1 and split bars to 0.
        */
        public int Frozen
        {
            get { return _frozen; }
            // Negative values are stored as zero.
            set { _frozen = Math.Max(0, value); }
        }

        // ** implementation
        // clone the worksheet collection
        internal XLRowCollection Clone(XLSheet sheet)
        {
            XLRowCollection rc = new XLRowCollection(sheet);

            // clone each item
            rc.Frozen = Frozen;
            for (int i = 0; i < Count; i++)
            {
                // Each row is cloned onto the new sheet so cells point to the copy, not the
                // source.
                XLRow r = this[i].Clone(sheet);
                rc._list.Add(r);
            }

            // done
            return rc;
        }

        // load the collection of rows
        // 
        // * ROW: Describes a Row (BIFF5-BIFF8) 
        //      W32, W16, W16, W16, W32, W16, W16
        //      The record is followed by a list of cell records.
        internal void Load(BiffReader br)
        {
            // read row
            int row = br.ReadUInt16();

            // read the column indexes
            br.ReadUInt16(); // cmic = btColFirst;
            br.ReadUInt16(); // cmac = btColLast;

            // get the row height and miscellanea
            int miyRw = br.ReadUInt16();    // height
            // Skips the reserved 32-bit field so the flags and style index are read at the right
            // offsets.
            br.ReadInt32();             // irwMac =11: # of used rows in sheet, only used in Excel
            int miscflags = br.ReadUInt16();
            int ixfe = br.ReadIXFE();

            // put the loaded values in this row
            var xlRow = _sheet.Rows[row];

            // setting the height records .Height as custom
            if ((miyRw & 0x8000) == 0)
                xlRow.Height = miyRw;

            // set the outlinelevel
            xlRow._outlineLevel = (ushort)(miscflags & 0x0f);

            // collapsed row
            xlRow._collapsed = (miscflags & 0x10) != 0;

            // hidden row
            xlRow._hidden = (miscflags & 0x20) != 0;

            // custom row height (vs. automatic fit)
            xlRow.IsCustomHeight = (miscflags & 0x40) != 0;

            // style
            if ((miscflags & 0x0080) != 0)
            {
                // If the raw index is out of range, the low 12 bits are tried as the style index.
                if (ixfe > 0 && ixfe < _sheet.Book._styles.Count)
                {
                    xlRow.Style = _sheet.Book._styles[ixfe];
                }
                else
                {
                    ixfe &= 0x0fff;
                    if (ixfe > 0 && ixfe < _sheet.Book._styles.Count)
                        xlRow.Style = _sheet.Book._styles[ixfe];
                }
            }
        }
        // save the collection of rows
        internal void Save(BiffWriter bw)
        {
            for (var rowIndex = 0; rowIndex < Count; rowIndex++)
            {
                SaveRow(bw, rowIndex);
            }
        }
        // save row
        internal void SaveRow(BiffWriter bw, int rowIndex)
        {
            var row = _sheet.Rows[rowIndex];

            var endCol = _sheet.Columns.Count;
            // Rows with no columns, no style, default height and visible produce no record.
            if (endCol == 0 && row.Style == null && row.Height < 0 && row.Visible) return;

            // height
            var miyRw = _sheet._defRowHeight | 0x8000;
            if (row._height > -1)
                miyRw = row._height & 0x7FFF;
            else if (_sheet._defRowHeight != 255)                    // user relies on singular settings
                miyRw &= 0x7FFF;

            // miscellaneous store a number of attributes and option flags
            var miscflags = 0x0100;                   // isize bits
            if (row._hidden) miscflags |= 0x0020;
            if (row._collapsed) miscflags |= 0x0010;
            if (row.IsCustomHeight) miscflags |= 0x0040;
            if (row._style != null) miscflags |= 0x0080;
            if (row._outlineLevel > 0) miscflags |= row._outlineLevel;
            var ixfe = _sheet.Book.GetStyleIndex(row.Style);

            // A record is written only when flags differ from the sheet's default row flags or a
            // height is set.
            if (miscflags != _sheet._defRowHeightFlags || row._height > 0)
            {
                // opening BIFF tag
                bw.Open(BiffCode.ROWINFO);

                // write data
                bw.Write((ushort)rowIndex);	        // ix
                bw.Write((ushort)0);                // reserved
                bw.Write((ushort)endCol);		    // number of columns in the sheet
                bw.Write((ushort)miyRw);            // height
                bw.Write((uint)0);                  // reserved
                bw.Write((ushort)miscflags);		// misc flags
                bw.Write((ushort)ixfe);             // num_style

                // closing BIFF tag
                bw.Close();
            }
        }
    }
}
