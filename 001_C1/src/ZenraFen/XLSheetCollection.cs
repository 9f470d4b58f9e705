using System;
using System.Collections;
using System.Collections.Generic;

namespace C1.ZenraFen
{
    // Collection of XLSheet objects contained in a XLBook. 
    internal class XLSheetCollection : IEnumerable
    {
        // ** fields
        private BelbeNix _book;                         // parent workbook
        private List<XLSheet> _list;              // list with sheets
        /// <summary>
        /// Index of the first visible sheet tab; kept within 0..Count-1 by UpdateSelectedIndexes.
        /// </summary>
        private int _firstIndex;
        internal List<int> _selectedIndexes;

        // ** ctor
        internal XLSheetCollection(BelbeNix book)
        {
            _book = book;
            _list = new List<XLSheet>();
            _selectedIndexes = new List<int>();
        }

        // ** IEnumerable interface
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        // ** object model

        // Gets a reference to the BelbeNix object that contains the collection.
        public BelbeNix Book
        {
            get { return _book; }
        }
        // Gets the number of XLSheet elements in the collection.
        public int Count
        {
            get { return _list.Count; }
        }
        // Adds a new, unnamed XLSheet to the end of the collection.
        public XLSheet Add()
        {
            return Insert(Count);
        }
        // Adds the specified XLSheet object to the collection at the end.
        public XLSheet Add(XLSheet sheet)
        {
            return Insert(Count, sheet);
        }
        // Inserts an XLSheet object into the collection at the specified index.
        public XLSheet Insert(int index)
        {
            return Insert(index, new XLSheet(Book));
        }
        // Returns a Boolean value indicating whether the specified sheet is in the collection.
        public bool Contains(XLSheet sheet)
        {
            return _list.Contains(sheet);
        }
        // Returns a Boolean value indicating whether the specified sheet is in the collection.
        public bool Contains(string sheetName)
        {
            return IndexOf(sheetName) > -1;
        }
        // Returns the index of a specified XLSheet object.
        public int IndexOf(XLSheet sheet)
        {
            return _list.IndexOf(sheet);
        }
        // Removes the specified XLSheet from the collection.
        public void Remove(XLSheet sheet)
        {
            UpdateBeforeRemove(sheet);
            _list.Remove(sheet);
            UpdateSelectedIndexes();
        }
        // Removes an XLSheet at the specified position from the collection.
        public void RemoveAt(int index)
        {
            UpdateBeforeRemove(_list[index]);
            _list.RemoveAt(index);
            UpdateSelectedIndexes();
        }
        // Removes all sheets in the collection.
        public void Clear()
        {
            foreach (XLSheet sheet in _list)
                UpdateBeforeRemove(sheet);
            _list.Clear();
            UpdateSelectedIndexes();
        }
        // Adds an sheet with the specified name to the end of the collection.
        public XLSheet Add(String name)
        {
            XLSheet sheet = new XLSheet(_book);
            sheet.Name = name;
            return Add(sheet);
        }
        // Removes the XLSheet with the specified name from the collection.
        public void Remove(String name)
        {
            var index = IndexOf(name);
            if (index < 0) throw new IndexOutOfRangeException(string.Format(Strings.SheetNotFoundFmt, name));
            RemoveAt(index);
            UpdateSelectedIndexes();
        }
        // Insert the specified XLSheet with the specified index to the collection. Assigns the Book property.
        public XLSheet Insert(int index, XLSheet sheet)
        {
            // check we don't already own this sheet
            if (!ReferenceEquals(sheet.Book, Book) && sheet.Book != null && sheet.Book.Sheets.Contains(sheet))
                throw new ArgumentException(Strings.SheetFromOtherBook);
            if (Contains(sheet))
                throw new ArgumentException(Strings.SheetAlreadyInBook);

            // Excel sheet names are case-insensitive
            if (Contains(sheet.Name))
                throw new ArgumentException(Strings.DuplicateSheetName);

            // add the new sheet
            sheet._book = Book;
            _list.Insert(index, sheet);

            // Merged ranges with sheet 0 are moved to the insert position, so ranges of a new
            // sheet point at it.
            foreach(var range in sheet.MergedCells)
            {
                if (range.SheetFrom == 0)
                    range.SheetFrom = index;
                if (range.SheetTo == 0)
                    range.SheetTo = index;
            }
            UpdateSelectedIndexes();
            // done
            return sheet;
        }
        // Retrieves the index of the XLSheet with the specified name.
        public int IndexOf(String name)
        {
            // A name like "[3]Sheet1" drops the bracketed number and matches on "Sheet1".
            if (name.StartsWith("["))
            {
                var strings = name.Split(new char[] { '[', ']' });
                int sheetIndex;
                if (strings.Length >= 3 && int.TryParse(strings[1], out sheetIndex))
                    name = name.Substring(2 + sheetIndex.ToString().Length);
            }

            foreach (var sheet in _list)
                if (string.Compare(sheet.Name, name, StringComparison.InvariantCultureIgnoreCase) == 0)
                    return _list.IndexOf(sheet);

            // not found
            return -1;
        }
        // Gets or sets the index of the first visible sheet tab.
        public int FirstIndex
        {
            get { return _firstIndex; }
            set
            {
                _firstIndex = value;
                UpdateSelectedIndexes();
            }
        }
        // Gets or sets the value for one selected sheet in left-to-right order of tabs.
        [Obsolete]
        public int SelectedIndex
        {
            get { return GetSelectedIndex(); }
            set
            {
                _selectedIndexes.Clear();
                _selectedIndexes.Add(value);
                UpdateSelectedIndexes();
            }
        }
        // Gets or sets the value for selected sheets in left-to-right order of tabs.
        public int[] SelectedIndexes
        {
            get { return _selectedIndexes.ToArray(); }
            set
            {
                _selectedIndexes = new List<int>(value);
                UpdateSelectedIndexes();
            }
        }

        // ** indexed properties

        // Gets the XLSheet in the BelbeNix object at the specified index position.
        public XLSheet this[int index]
        {
            // get a sheet in the collection
            get
            {
                return (XLSheet)_list[index];
            }
        }
        // Gets the XLSheet with the specified name in the BelbeNix object.
        public XLSheet this[String name]
        {
            // get a sheet by name
            get
            {
                var index = IndexOf(name);
                if (index < 0) throw new IndexOutOfRangeException(string.Format(Strings.SheetNotFoundFmt, name));
                return (XLSheet)_list[index];
            }
        }

        // ** implementation
        // clone a workbook
        internal XLSheetCollection Clone(BelbeNix book)
        {
            XLSheetCollection sc = new XLSheetCollection(book);
            // Selected indexes are copied; FirstIndex is not and starts at 0.
            sc._selectedIndexes = new List<int>(_selectedIndexes);
            for (int ni = 0; ni < Count; ni++)
            {
                XLSheet wks = this[ni].Clone(book);
                sc._list.Add(wks);
            }
            return sc;
        }

        private void UpdateBeforeRemove(XLSheet sheet)
        {
            if (sheet == null) return;
            var book = sheet.Book;
        }
        internal int GetSelectedIndex()
        {
            // With nothing selected the first sheet counts as selected.
            return _selectedIndexes.Count > 0 ? _selectedIndexes[0] : 0;
        }
        internal bool IsSelected(XLSheet sheet)
        {
            int ssindex = IndexOf(sheet);
            if (ssindex >= 0)
            {
                if (_selectedIndexes.Contains(ssindex))
                    return true;
                // Matches GetSelectedIndex: an empty selection means sheet 0.
                if (ssindex == 0 && _selectedIndexes.Count == 0)
                    return true;
            }
            return false;
        }
        internal void AddSelected(XLSheet sheet)
        {
            AddSelected(IndexOf(sheet));
        }
        internal void AddSelected(int index)
        {
            if (index >= 0 && !_selectedIndexes.Contains(index))
            {
                _selectedIndexes.Add(index);
                UpdateSelectedIndexes();
            }
        }
        /// <summary>
        /// Clamps FirstIndex and each selected index into range and drops duplicates. With no
        /// sheets FirstIndex becomes -1.
        /// </summary>
        void UpdateSelectedIndexes()
        {
            if (_firstIndex < 0)
                _firstIndex = 0;
            else if (_firstIndex > Count - 1)
                _firstIndex = Count - 1;
            var curSelectedIndexes = new List<int>();
            for (int i = 0; i < _selectedIndexes.Count; i++)
            {
                var index = _selectedIndexes[i];
                // Indexes before the first visible tab move up to it; e.g. first 2, selected {0,5}
                // with 4 sheets gives {2,3}.
                if (index < _firstIndex)
                    index = _firstIndex;
                else if (index > Count - 1)
                    index = Count - 1;
                if (!curSelectedIndexes.Contains(index))
                    curSelectedIndexes.Add(index);
            }
            _selectedIndexes = curSelectedIndexes;
        }
    }
}
