using System;
using System.Collections.Generic;

namespace C1.ZenraFen
{

    // Represents a row in a XLSheet.
    internal class XLRow : ICloneable
    {
        // ** fields
        internal XLSheet _sheet;
        /// <summary>
        /// -1 means default height; 0 means zero height.
        /// </summary>
        internal int _height = -1;                  // measured in twips
        internal bool _custom;                      // custom height
        internal bool _hidden;						// visibility
        internal bool _collapsed;                   // collaps state
        internal bool _pageBreak;					// page break
        internal XLStyle _style;                    // default cell style
        internal ushort _outlineLevel;
        internal List<XLCell> _cells;               // cell objects

        // ** ctor
        public XLRow()
        {
        }

        // ICloneable interface
        object ICloneable.Clone()
        {
            return Clone();
        }

        // create a clone (detached row)
        public XLRow Clone()
        {
            var row = Clone(_sheet);
            row._sheet = null;
            return row;
        }
        internal XLRow Clone(XLSheet sheet)
        {
            // create result
            XLRow r = (XLRow)MemberwiseClone();
            r._sheet = sheet;

            // clone cells
            if (_cells != null)
            {
                r._cells = new List<XLCell>();
                foreach (var cell in _cells)
                {
                    if (cell == null)
                        r._cells.Add(null);
                    else
                    {
                        var cnew = cell.Clone(sheet); // clone cells for new row
                        r._cells.Add(cnew);
                    }
                }
            }

            // done
            return r;
        }

        // ** object model

        // Gets or sets a value indicating whether row is visible.
        public bool Visible
        {
            get { return !_hidden; }
            set
            {
                // Showing a row stored at zero height resets it to default, or it would stay
                // invisible.
                if (value && _height == 0) _height = -1;
                _hidden = !value;
            }
        }
        // Gets or sets a value indicating whether this row has a page break
        public bool PageBreak  // (the line after which a manual page break is inserted)
        {
            get { return _pageBreak; }
            set { _pageBreak = value; }
        }
        // Gets or sets the row height (1/20th of a point).
        public int Height
        {
            get { return _height >= 0 ? _height : -1; }
            set
            {
                // Any negative value maps to -1, and setting a height marks it custom.
                _height = (value < 0) ? -1 : value;
                _custom = (_height != -1);
            }
        }
        // Gets or sets a reference to the cell style for this row.
        public XLStyle Style
        {
            get { return _style; }
            set { _style = value; }
        }
        // Gets a reference to the sheet that owns this row.
        public XLSheet Sheet
        {
            get { return _sheet; }
        }
        // Gets a reference to the book that owns this row.
        public BelbeNix Book
        {
            get { return _sheet != null ? _sheet.Book : null; }
        }
        // Gets or sets a value indicating whether this row has a custom height (or one which is automatically calculated).
        public bool IsCustomHeight
        {
            // A row counts as custom height only when it also has an explicit height.
            get { return _height >= 0 && _custom; }
            set { _custom = value; }
        }
        // Gets a value indicating whether this row is a subtotal.
        public bool IsSubtotal
        {
            get { return _outlineLevel > 0; }
        }
        // Gets or sets the outline level of this row.
        public int OutlineLevel
        {
            get { return _outlineLevel; }
            // The cast to ushort keeps only the low 16 bits of the value.
            set { _outlineLevel = (ushort)value; }
        }
        // Gets or sets a value indicating whether this row is collapsed or expanded in outline mode.
        public bool Collapsed
        {
            get { return _collapsed; }
            set { _collapsed = value; }
        }
        // Returns the number of cell slots in this row.
        public int CellCount
        {
            get { return _cells == null ? 0 : _cells.Count; }
        }
    }
}
