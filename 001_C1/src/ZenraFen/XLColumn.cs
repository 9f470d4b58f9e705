using System;
using System.Collections.Generic;

namespace C1.ZenraFen
{
    // Represents a column in a XLSheet.
    internal class XLColumn : ICloneable
    {
        // ** fields
        internal XLSheet _sheet;
        internal int _width;						// preferred column width, measured in width of "0" character in Normal font
        internal bool _hidden;						// visibility of column
        internal bool _collapsed;                   // collaps state
        internal bool _pageBreak;                   // page break
        internal XLStyle _style;					// column style (all cells that don't specify a style use this one)
        internal ushort _outlineLevel;

        // ** ctor
        public XLColumn()
        {
            // -1 marks the default width.
            _width = -1;
        }

        // ICloneable interface
        object ICloneable.Clone()
        {
            return Clone();
        }

        // create a clone (detached column)
        public XLColumn Clone()
        {
            XLColumn c = (XLColumn)MemberwiseClone();
            c._sheet = null;
            return c;
        }
        // create a clone (detached column) with corresponding cells
        public XLColumn Clone(out XLCell[] cells)
        {
            XLColumn c = (XLColumn)MemberwiseClone();
            List<XLCell> cellList = new List<XLCell>();
            if (Sheet != null)
            {
                // IndexOf gives -1 when this column isn't in the sheet, and then every cell entry
                // is null.
                int index = Sheet.Columns.IndexOf(this); 
                for (int i = 0; i < Sheet.Rows.Count; i++)
                {
                    XLRow row = Sheet.Rows[i];
                    // Reads row cells directly, so the copy never pads rows with slots.
                    if (row != null && row._cells != null && index >= 0 && index < row._cells.Count)
                        cellList.Add(row._cells[index]);
                    else
                        cellList.Add(null); // not use Sheet.Rows[i].Cells for not insert cells in Rows
                }
            }
            cells = cellList.ToArray();
            c._sheet = null;
            return c;
        }

        // ** object model

        // Gets or sets a value indicating whether column is visible.
        public bool Visible
        {
            get { return !_hidden; }
            set
            {
                // Showing a column stored at zero width resets it to default.
                if (value && _width == 0)
                    _width = -1;
                _hidden = !value;
            }
        }
        // Gets or sets a value indicating whether this column has a page break
        public bool PageBreak  // (the line after which a manual page break is inserted)
        {
            get { return _pageBreak; }
            set { _pageBreak = value; }
        }
        // Gets or sets the column width, measured as number of character widths.
        public int Width
        {
            // Stored width is 1/256 of a character; with TwipsPerChar 120, stored 2560 reads as
            // 1200. Without a book it reads -1.
            get { return _width >= 0 && Book != null ? (int)Math.Round(_width * Book.TwipsPerChar / 256.0f, 0) : -1; }
            // Without a book any width is stored as default, so set it after the column joins a
            // sheet.
            set { _width = value < 0 || Book == null ? -1 : (int)Math.Round(value * 256.0f / Book.TwipsPerChar, 0); }
        }
        // Gets or sets a reference to the cell style for this column.
        public XLStyle Style
        {
            get { return _style; }
            set { _style = value; }
        }
        // Gets a reference to the sheet that owns this column.
        public XLSheet Sheet
        {
            get { return _sheet; }
        }
        // Gets a reference to the book that owns this column.
        public BelbeNix Book
        {
            get { return _sheet != null ? _sheet.Book : null; }
        }
        // Gets a value indicating whether this column is a subtotal.
        public bool IsSubtotal
        {
            get { return _outlineLevel > 0; }
        }
        // Gets or sets the outline level of this column.
        public int OutlineLevel
        {
            get { return _outlineLevel; }
            set { _outlineLevel = (ushort)value; }
        }
        //Gets or sets a value indicating whether this column is collapsed or expanded in outline mode.
        public bool Collapsed
        {
            get { return _collapsed; }
            set { _collapsed = value; }
        }
    }
}
