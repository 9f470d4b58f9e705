/*
 * Holds the pieces of a number as separate digit strings for the integer, decimal and exponent
 * parts, together with sign flags, a scale shift and a hex flag. Clear is the reset point between
 * numbers.
 */
using System;

namespace C1.Win.Ribbon
{
    internal class FormattedNumber
    {
        internal FormattedNumber()
        {
        }

        internal string IntDigits
        {
            get { return _intDigits; }
            set { _intDigits = value; }
        }

        internal string DecDigits
        {
            get { return _decDigits; }
            set { _decDigits = value; }
        }

        internal string ExpDigits
        {
            get { return _expDigits; }
            set { _expDigits = value; }
        }

        internal int ScaleShift
        {
            get { return _scaleShift; }
            set { _scaleShift = value; }
        }

        internal bool IsNegative
        {
            get { return _isNegative; }
            set { _isNegative = value; }
        }

        internal bool IsExpNegative
        {
            get { return _isExpNegative; }
            set { _isExpNegative = value; }
        }

        internal bool IsHex
        {
            get { return _isHex; }
            set { _isHex = value; }
        }

        /// <summary>
        /// Empties all three digit strings and the exponent sign. keepNegative lets the mantissa
        /// sign survive the reset, while ScaleShift and IsHex are reloaded from the field settings
        /// in ff.
        /// </summary>
        internal void Clear(NumericFormatField ff, bool keepNegative)
        {
            _intDigits = String.Empty;
            _decDigits = String.Empty;
            _expDigits = String.Empty;
            if (!keepNegative)
                _isNegative = false;
            _isExpNegative = false;
            _scaleShift = ff.ScaleShift;
            _isHex = ff.IsHex;
        }

        private string _intDigits = String.Empty;
        private string _decDigits = String.Empty;
        private string _expDigits = String.Empty;
        private int _scaleShift;
        private bool _isNegative = false;
        private bool _isExpNegative = false;
        private bool _isHex;
    }
}
