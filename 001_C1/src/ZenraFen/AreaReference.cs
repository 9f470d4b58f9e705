using System;
using System.Text;

namespace C1.ZenraFen
{
    // AreaReference encapsulates the list of references contained in a range reference
    // (for instance: A1:B2:C3 is a range reference containing three references A1, B2 and C3)
    internal class AreaReference
    {
        /// <summary>
        /// Holds one or more parsed references; Contains treats the first two as top-left and
        /// bottom-right corners and ignores any after them.
        /// </summary>
        private CellReference[] _cells;

        /// <summary>
        /// Each colon-separated part becomes one CellReference parsed in the given mode, so "A1:B2"
        /// yields two entries.
        /// </summary>
        public AreaReference(string areaRef, XLReferenceMode mode)
        {
            // separate each reference from the original string
            string[] references = Seperate(areaRef);

            // convert each reference to CellReference
            int count = references.Length;
            _cells = new CellReference[count];

            for (int i = 0; i < count; i++)
                _cells[i] = new CellReference(references[i], mode);
        }

        /// <summary>
        /// Keeps the given array itself, so later changes to it show through this reference.
        /// </summary>
        public AreaReference(CellReference[] cells)
        {
            _cells = cells;
        }

        public int Dimension
        {
            get { return _cells.Length; }
        }

        public CellReference[] CellReferences
        {
            get { return _cells; }
            set { _cells = value; }
        }

        public bool Contains(int row, int col)
        {
            int delta;
            return Contains(row, col, out delta);
        }

        // delta - a number of rows and columns between left-top corner of a range and cell with specified indexes
        public bool Contains(int row, int col, out int delta)
        {
            // int.MaxValue is returned as delta whenever the cell lies outside the range.
            delta = int.MaxValue;
            // it's range only with one cell or empty range
            if (_cells.Length == 1)
            {
                var cell = _cells[0];
                if (row == cell.Row && col == cell.Column)
                {
                    delta = 0;
                    return true;
                }
            }
            // range contains more than one cell
            else if (_cells.Length > 1)
            {
                var from = _cells[0];
                var to = _cells[1];
                // Assumes the first reference is the top-left corner; a range written bottom-right
                // first never matches.
                if (row >= from.Row && row <= to.Row && col >= from.Column && col <= to.Column)
                {
                    // Delta adds the row and column offsets, so cell C4 in range B2:D5 gives
                    // (4-2)+(3-2)... in zero-based terms, row 3 col 2 from row 1 col 1 gives 2+1 =
                    // 3.
                    delta = row - from.Row + col - from.Column;
                    return true;
                }
            }
            return false;
        }

        // creates string representation
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < Dimension; i++)
            {
                if (i > 0) sb.Append(':');
                sb.Append(_cells[i].ToString());
            }
            return sb.ToString();
        }

        // Splits reference on single references
        private static string[] Seperate(string areaRef)
        {
            return areaRef.Split(':');
        }
    }
}
