/*
 * An ordered list of cell ranges owned either by a book or by a sheet, which binds each inserted
 * range to the owning book and sheet index. When the collection is its sheet's merged-cell list,
 * Insert clips or removes existing ranges that overlap the new one before storing it. Clone copies
 * every range into a new list owned by another sheet.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace C1.ZenraFen
{
	internal class XLCellRangeCollection : IEnumerable
	{
		private object _owner;
		private List<XLCellRange> _list;
		private int _activeIndex;
		private bool _useForSelect;

		internal XLCellRangeCollection(XLSheet sheet, bool useForSelect = false)
		{
			_useForSelect = useForSelect;
			_list = new List<XLCellRange>();
			_owner = sheet;
		}
		internal XLCellRangeCollection(BelbeNix book)
		{
			_list = new List<XLCellRange>();
			_owner = book;
		}


		IEnumerator IEnumerable.GetEnumerator() 
		{
			return _list.GetEnumerator();
		}
		public IEnumerator<XLCellRange> GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		public int Count
		{
			get { return _list.Count; }
		}
		public XLSheet Sheet
		{
			get { return _owner as XLSheet; }
		}
		public BelbeNix Book
		{
			get 
			{ 
				// Yields the owner itself when it is a book, the sheet's book when it is a sheet,
				// and null otherwise.
				return _owner as BelbeNix != null 
					? _owner as BelbeNix 
					: _owner as XLSheet != null 
						? ((XLSheet)_owner).Book 
						: null;  
			}
		}
		public int ActiveIndex
		{
			// Clamps the stored index into the list; for example 5 with Count 3 gives 2, and an
			// empty list gives 0.
			get { return Math.Max(0, Math.Min(_activeIndex, this.Count - 1)); }
			set
			{
				if (_activeIndex != value)
				{
					_activeIndex = value;
				}
			}
		}

		public void Clear()
		{
			_list.Clear();
		}
		public bool Contains(XLCellRange cr) 
		{ 
			return _list.Contains(cr); 
		}
		public int IndexOf(XLCellRange cr) 
		{ 
			return _list.IndexOf(cr); 
		}
		public void Remove(XLCellRange cr) 
		{ 
			_list.Remove(cr); 
		}
		public void RemoveAt(int index) 
		{ 
			_list.RemoveAt(index); 
		}

		public XLCellRange Add(XLCellRange cr)
		{
			return Insert(this.Count, cr);
		}
		public XLCellRange this[int index]
		{
			get { return _list[index]; }
		}

		public XLCellRange Add(int rowIndex, int colIndex, int rowCount, int colCount)
		{
			// Counts are turned into inclusive bounds; for example rowIndex 2 with rowCount 3
			// gives rows 2 to 4.
			if (rowCount <= 0 || colCount <= 0) return null;
			XLCellRange cr = new XLCellRange(rowIndex, rowIndex + rowCount - 1, colIndex, colIndex + colCount - 1);

			//set cell range sheets
			int sheetIndex = Book.Sheets.IndexOf(this.Sheet);
			cr.SheetFrom = cr.SheetTo = sheetIndex;
			cr.Book = Book;
			return Add(cr);
		}

		public XLCellRange Insert(int index, XLCellRange cr)
		{
			if (cr.IsEmpty)
				return null;

			// associate cell range with book
			if (this._owner is BelbeNix)
			{
				cr.Book = (BelbeNix)this._owner;
			}
			else if (this._owner is XLSheet)
			{
				int si = -1;
				var book = ((XLSheet)this._owner).Book;
				if (book != null)
				{
					cr.Book = book;
					si = book.Sheets.IndexOf((XLSheet)this._owner);
				}
				// A sheet with no book leaves both sheet indexes at -1, which later skips the
				// corner-cell step.
				cr.SheetTo = cr.SheetFrom = si;
			}

			// prevent overlaps with merged ranges
			if (Sheet != null && Sheet.MergedCells == this) // avoid recursive calls
			{
				List<XLCellRange> toRemove = new List<XLCellRange>();
				int rmc = Sheet.MergedCells.Count - 1;
				bool inInt = false;
				// A range that meets cr is removed if cr covers it; otherwise it is clipped and
				// kept only while it still spans more than one cell.
				for (int i = rmc; i >= 0; i--) // in reverse due to removals
				{
					XLCellRange r = Sheet.MergedCells[i];
					if (r.Intersects(cr)) // leave only cr
					{
						inInt = true;
						if (!cr.Contains(r))
						{
							r.Clip(cr);
							if (r.ColumnCount > 1 || r.RowCount > 1)
							{
								continue;
							}
						}
						toRemove.Add(r);
					}
					else
					{
						if (!inInt && r.RowFrom <= cr.RowTo) // not there yet
						{
							inInt = true;
						}
						else if (inInt && rmc > 65535)
						{
							if (cr.RowFrom - r.RowTo > 50)
								break; // LOOOONG sheet!!! no need to scan through all the merged cells
						}
					}
				}
				foreach (XLCellRange r in toRemove)
				{
					_list.Remove(r);
					// Each removal lowers the insertion index, so Add's index of Count stays at
					// the end of the shortened list.
					index--;
				}
			}

			// add cellspan
			if (!_useForSelect && cr.Book != null && cr.SheetFrom >= 0 && cr.SheetTo >= 0 
				&& cr.RowCount != cr.Book.MaxRows && cr.ColumnCount != cr.Book.MaxColumns)
			{ // if merged range is the whole sheet, don't set X-Span (for more compact file size), only set Y-Span
				for (int sheetIndex = cr.SheetFrom; sheetIndex <= cr.SheetTo; sheetIndex++)
				{
					// Reads the bottom-right cell of the range on each covered sheet through the
					// sheet indexer.
					var cell = cr.Book.Sheets[sheetIndex][cr.RowTo, cr.ColumnTo]; // init span bits
				}
			}

			_list.Insert(index, cr);
			return cr;
		}

		internal XLCellRangeCollection Clone(XLSheet sheet)
		{
			XLCellRangeCollection cloned = new XLCellRangeCollection(sheet, false);
			foreach (XLCellRange cr in this)
			{
				// Ranges go straight into the list, so Insert's book binding and overlap clipping
				// do not run for them.
				cloned._list.Add(cr.Clone());
			}
			return cloned;
		}
	}
}
