using System;
using System.Text;

namespace C1.ZenraFen
{
    #region CellReference

    /// <summary>
    /// This class implements basic functionality for cell references processing.
    /// </summary>
    /// <remarks>
    /// The class supports both of A1 and RC mode references.
    /// For the RC mode the references without square brackets ([]) and with considered as absolute.
    /// </remarks>
    internal class CellReference
    {
        #region Constants & Fields

        private int _row;
        private int _col;
        private XLReferenceType _rowRef = XLReferenceType.Relative;
        private XLReferenceType _colRef = XLReferenceType.Relative;
        private XLReferenceMode _mode;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates CellReference by parsing cellRef.
        /// For the RC mode the references without square brackets ([]) and with considered as absolute.
        /// </summary>
        /// <param name="cellRef">Cell reference</param>
        /// <param name="mode">Mode of referencing</param>
        public CellReference(string cellRef, XLReferenceMode mode)
        {
            _row = _col = -1;
            _mode = mode;
            // The detected mode decides how the text is parsed. _mode keeps the caller's mode,
            // which ToString uses.
            mode = CellReference.Detect(cellRef, mode);
            if (mode == XLReferenceMode.A1)
            {
                string[] arr = A1Seperate(cellRef);
                string s = arr[0];
                // A lone "$" is not treated as an absolute marker.
                if (s.Length > 1 && s[0] == '$')
                {
                    _colRef = XLReferenceType.Absolute;
                    s = s.Substring(1);
                }
                if (s.Length > 0)
                    _col = ColumnToInteger(s);
                s = arr.Length > 1 ? arr[1].Trim() : string.Empty;
                if (s.Length > 1 && s[0] == '$')
                {
                    _rowRef = XLReferenceType.Absolute;
                    s = s.Substring(1);
                }
                // Row text is 1-based, so "5" becomes index 4. Non-numeric text throws
                // FormatException.
                if (s.Length > 0)
                    _row = System.Convert.ToInt32(s) - 1;
            }
            else
            {
                // Splits on the letters R and C. A '$' before R marks the row absolute, and a
                // trailing '$' before C marks the column absolute. For example, "$R2$C3" gives
                // ["$", "2$", "3"]: both absolute, row 1, column 2.
                string[] arr = cellRef.Split(new char[] { 'R', 'C' });
                string s = arr[0].Trim();
                if (s.Length > 0 && s[0] == '$')
                {
                    _rowRef = XLReferenceType.Absolute;
                }
                s = arr.Length > 1 ? arr[1].Trim() : string.Empty;
                if (s.Length > 1 && s.EndsWith("$"))
                {
                    _colRef = XLReferenceType.Absolute;
                    s = s.TrimEnd(new char[] { '$', ' ' });
                }
                if (s.Length > 0)
                    _row = System.Convert.ToInt32(s) - 1;
                
                s = arr.Length > 2 ? arr[2].Trim() : string.Empty;
                if (s.Length > 0)
                    _col = System.Convert.ToInt32(s.Trim()) - 1;
            }
        }

        /// <summary>
        /// Creates CellReference by specifing Row and Column.
        /// References by default are sets as relative.
        /// </summary>
        /// <param name="row">zero based row index</param>
        /// <param name="col">zero based column index</param>
        public CellReference(int row, int col)
        {
            _row = row; _col = col;
        }

        /// <summary>
        /// Creates CellReference by specifing Row and Column.
        /// </summary>
        /// <param name="row">Zero based row index value</param>
        /// <param name="col">Zero based column index value</param>
        /// <param name="rr">Row reference type</param>
        /// <param name="cr">Column reference type</param>
        public CellReference(int row, int col, XLReferenceType rr, XLReferenceType cr)
        {
            _row = row; _col = col; _rowRef = rr; _colRef = cr;
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets reference mode.
        /// </summary>
        public XLReferenceMode Mode
        {
            get { return _mode; }
            set { _mode = value; }
        }

        /// <summary>
        /// Gets or sets zero based row index.
        /// </summary>
        public int Row
        {
            get { return _row; }
            set { _row = value; }
        }

        /// <summary>
        /// Gets or sets zero based column index.
        /// </summary>
        public int Column
        {
            get { return _col; }
            set { _col = value; }
        }

        /// <summary>
        /// Gets or sets row reference type.
        /// </summary>
        public XLReferenceType RowRef
        {
            get { return _rowRef; }
            set { _rowRef = value; }
        }

        /// <summary>
        /// Gets or sets column reference type.
        /// </summary>
        public XLReferenceType ColumnRef
        {
            get { return _colRef; }
            set { _colRef = value; }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Converts three-dimensional RC reference to A1 reference.
        /// </summary>
        /// <param name="cellRef">3-dimensional RC reference [Rnn]Cmm</param>
        /// <param name="row">Related row, zero based</param>
        /// <param name="col">Related column, zero based </param>
        /// <returns>A1 formatted string</returns>
        public static string ToA1Format(string cellRef, int row, int col)
        {
            int n, r;
            int i1 = cellRef.IndexOf('C', 1);
            StringBuilder sb = new StringBuilder();
            // column 
            if (CellReference.BracketValue(cellRef.Substring(i1 + 1), out n))
            {
                n += col;
            }
            else
            {
                n--;
                sb.Append('$');
            }
            sb.Append(CellReference.ColumnToString(n));
            // row
            if (BracketValue(cellRef.Substring(1, i1 - 1), out r))
            {
                r += row;
            }
            else
            {
                r--;
                sb.Append('$');
            }
            sb.Append(r + 1);
            return sb.ToString();
        }

        /// <summary>
        /// Converts reference property values to RC reference convention.
        /// </summary>
        /// <param name="row">Related row, zero based</param>
        /// <param name="col">Related column, zero based</param>
        /// <returns>RC formatted string</returns>
        public string ToR1Format(int row, int col)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append('R');
            if (_rowRef == XLReferenceType.Relative)
            {
                sb.Append('[');
                // The offset is the target row minus the caller's row. For example, row 5 with
                // _row 3 gives "R[-2]", and an equal row gives "R[]".
                int n = _row - row;
                if (n != 0)
                    sb.Append(n);
                sb.Append(']');
            }
            else
                sb.Append(_row + 1);
            sb.Append('C');
            if (_colRef == XLReferenceType.Relative)
            {
                sb.Append('[');
                int n = _col - col;
                if (n != 0)
                    sb.Append(n);
                sb.Append(']');
            }
            else
                sb.Append(_col + 1);
            return sb.ToString();
        }


        /// <summary>
        /// Serializes current object to string realization.
        /// </summary>
        /// <returns>String of report objects</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            if (_mode == XLReferenceMode.A1)
            {
                // A negative index is omitted, which allows whole-column or whole-row text such as
                // "B" or "$3".
                if (_col >= 0)
                {
                    if (_colRef == XLReferenceType.Absolute)
                        sb.Append('$');
                    sb.Append(CellReference.ColumnToString(_col));
                }
                if (_row >= 0)
                {
                    if (_rowRef == XLReferenceType.Absolute)
                        sb.Append('$');
                    sb.Append((_row + 1).ToString());
                }
            }
            else
            {
                if (_row >= 0)
                {
                    // In RC mode '$' precedes the letter, the same form the constructor parses.
                    if (_rowRef == XLReferenceType.Absolute)
                        sb.Append('$');
                    sb.Append('R').Append((_row + 1).ToString());
                }
                if (_col >= 0)
                {
                    if (_colRef == XLReferenceType.Absolute)
                        sb.Append('$');
                    sb.Append('C').Append((_col + 1).ToString());
                }
            }
            return sb.ToString();
        }
        #endregion

        #region Implementation

        internal static XLReferenceMode Detect(string cellRef, XLReferenceMode prefer)
        {
            int nn;
            // Two numbers separated only by '$', 'R' or 'C' count as R1C1. For example, "R2C3"
            // gives ["2", "3"].
            string[] arr = cellRef.Split(new char[] { '$', 'R', 'C' }, 
                StringSplitOptions.RemoveEmptyEntries);
            if (arr.Length == 2 && int.TryParse(arr[0], out nn) && int.TryParse(arr[1], out nn))
            {
                return XLReferenceMode.R1C1;
            }
            
            int len = 0;
            int nlower = 0;
            int nupper = 0;
            bool bCouldBeA1 = true;
            for (int i = 0; i < cellRef.Length; i++)
	        {
                if (cellRef[i] == '$')
                    len++;
                else
		            if (bCouldBeA1 && char.IsLetter(cellRef, i))
                    {
                        if (char.IsLower(cellRef, i))
                            nlower++;
                        if (char.IsUpper(cellRef, i))
                            nupper++;
                        len++;
                    }
                    else
                    {
                        bCouldBeA1 = false;
                        if (char.IsDigit(cellRef, i))
                            len++;
                    }
	        }
            // A1 is chosen when every character is a letter, digit or '$' and the letters are all
            // one case. For example, "B12" or "$b$3". Anything else falls back to prefer.
            if (len == cellRef.Length && 
                ((bCouldBeA1 && nupper == len) || ( bCouldBeA1 && nlower == len) || !bCouldBeA1) &&
                ((nupper == 0 || nlower == 0)))
            {
                return XLReferenceMode.A1;
            }
            return prefer;
        }

        private static string[] A1Seperate(string cellRef)
        {
            string[] ret = new string[2];
            char[] cc = cellRef.ToCharArray();
            int i = 0;
            bool bFrist = true;
            for (;i < cc.Length; i++)
		    {
                // The split comes at the first digit, or at a '$' that is not the first character
                // or is directly followed by a digit. For example, "$A$1" gives "$A" and "$1", and
                // "$1" gives "" and "$1".
                if (char.IsDigit(cc[i]) || (cc[i] == '$' && 
                    (!bFrist || (i + 1 < cc.Length && char.IsDigit(cc[i + 1])))))
                    break;
                bFrist = false;
            }
            ret[0] = cellRef.Substring(0, i);
            ret[1] = cellRef.Substring(i);
            
            return ret; 
        }

        private static bool BracketValue(string s, out int n )
        {
            bool rel = false;
            // Brackets mark a relative value and make the result true. The string must be
            // non-empty; empty brackets give zero, otherwise the inside must be numeric.
            if (s[0] == '[')
            {
                rel = true;
                s = s.Substring(1, s.Length - 2);
            }
            n = s.Length > 0 ? System.Convert.ToInt32(s) : 0;
            return rel;
        }

        internal static string ColumnToString(int col)
        {
            // Bijective base 26. 0 gives "A", 25 gives "Z", 26 gives "AA", 701 gives "ZZ" and 702
            // gives "AAA".
            int n = col;
            StringBuilder sb = new StringBuilder();

            while (true)
            {
                char c = (char)((int)'A' + (n % 26));
                sb.Insert(0, new string(c, 1));
                n = n / 26;
                if (n == 0)
                    break;
                // The decrement is what makes 26 produce "AA" rather than "BA".
                n--;
            }
            return sb.ToString();
        }

        internal static int ColumnToInteger(string colRef)
        {
            int len = colRef.Length;
            int col = 0;
            int mult = 1;
            
            for (int i = len - 1; i > -1; i--)
            {
                // The character code minus 64 maps 'A' to 'Z' onto 1 to 26, so letters are
                // upper-cased first. For example, "AB" gives 2 + 1*26 = 28, which returns index 27.
                int n = System.Convert.ToInt32(char.ToUpperInvariant(colRef[i]));
                col += (n - 64) * mult;
                mult *= 26;
            }
            return col - 1;
        }
        #endregion
    }
    #endregion
}
