/*
 * Holds a number as a sign, up to 29 decimal digits and a decimal exponent, so that the value is
 * 0.d1d2d3... times ten to the power of _scale. It converts between that form, decimal values and
 * the digit strings of a FormattedNumber. AssignValue and AssignNumber fill the state with
 * trailing zeros removed, and AssignNumber also strips leading zeros through Normalize, so equal
 * values share one form and Equals can compare digits directly. GetValue turns the state back into
 * a decimal, and Format writes it into a FormattedNumber in fixed, hexadecimal or exponent form.
 * Format rounds the stored digits in place, so later calls see the rounded number.
 */
using System;
using System.Text;
using System.Globalization;

namespace C1.Win.Ribbon
{
  internal class UniversalNumber
  {
    private const int ZeroCode = 0x30;
    /// <summary>
    /// A new instance is empty, meaning it holds no value; this differs from zero, since GetValue
    /// returns 0 for both but Equals tells them apart.
    /// </summary>
    private bool _isEmpty = true;
    private int _digitCount;
    /// <summary>
    /// Digits 1, 2, 5 with scale 2 mean 12.5, and with scale -1 they mean 0.0125.
    /// </summary>
    private int _scale;
    private bool _isNegative;
    private bool _isZero;
    /// <summary>
    /// Digits 0 to 9, most significant first; only the first _digitCount are meaningful, and Clear
    /// leaves the bytes as they were.
    /// </summary>
    private byte[] _digits = new byte[29];

    // METHODS __________________________________________________________________________________________________________

    internal UniversalNumber()
    {
    }

    // PROPERTIES _______________________________________________________________________________________________________

    internal bool IsEmpty
    {
      get { return _isEmpty; }
    }

    internal bool IsNegative
    {
      get { return _isNegative; }
    }

    internal bool IsZero
    {
      get { return _isZero; }
    }

    // PUBLIC METHODS ___________________________________________________________________________________________________

    internal void Clear()
    {
      _isEmpty = true;
      _isNegative = false;
      _isZero = false;
      _digitCount = 0;
      _scale = 0;
    }

    internal void AssignValue(decimal value)
    {
      if (value == 0)
      {
        // Zero is kept as the zero flag with no digits, not as an empty number.
        ResetToZero();
        return;
      }

      _isEmpty = false;
      _isZero = false;

      if (value > 0)
        _isNegative = false;
      else
      {
        _isNegative = true;
        value = -value;
      }

      // The custom format gives a point, 29 mantissa digits, then e, a sign and two exponent
      // digits; for 123 that is .123 followed by zeros and e+03, so digits sit at indexes 1 to 29
      // and the signed exponent at 31 to 33.
      string valString = value.ToString(".00000000000000000000000000000e+00", CultureInfo.InvariantCulture);
      _digitCount = 29;

      for (int i = 0; i < _digitCount; i++)
        _digits[i] = (byte)(valString[i + 1] - ZeroCode);

      _scale = int.Parse(valString.Substring(31, 3), CultureInfo.InvariantCulture);

      // For 123 this trims the 26 padding zeros, leaving 3 digits and scale 3.
      while (_digitCount > 0 && _digits[_digitCount - 1] == 0)
        _digitCount--;
    }

    internal void AssignNumber(FormattedNumber fn, bool canClear)
    {
      string intDigits = fn.IntDigits;
      int intCount = intDigits.Length;
      int decCount = fn.DecDigits.Length;

      // Without canClear, a number with no digits falls through and Normalize turns it into zero
      // instead of empty.
      if (canClear && intCount == 0 && decCount == 0 && fn.ExpDigits.Length == 0)
      {
        Clear();
        return;
      }

      _isEmpty = false;
      _isZero = false;
      _isNegative = fn.IsNegative;

      if (fn.IsHex)
      {
        // For a negative hex entry "FF", padding gives sixteen F's, which parse to -1; negating
        // gives 1, so the number becomes -1, the signed value of FF.
        if (_isNegative && intCount < 16)
          intDigits = new String('F', 16 - intCount) + intDigits;
        long value = Int64.Parse(intDigits, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture);
        if (_isNegative && value != Int64.MinValue)
          value = -value;
        intDigits = ((UInt64)value).ToString(CultureInfo.InvariantCulture);
        intCount = intDigits.Length;
      }

      _scale = 0;
      if (fn.ExpDigits.Length > 0)
      {
        _scale = int.Parse(fn.ExpDigits, CultureInfo.InvariantCulture);
        if (fn.IsExpNegative)
          _scale = -_scale;
      }

      // Past 29 digits, decimal digits are dropped first; if the integer part alone is longer, its
      // low digits are dropped and the scale grows by their count so the magnitude holds.
      if (intCount + decCount <= 29)
        _digitCount = intCount + decCount;
      else
      {
        _digitCount = 29;
        if (intCount <= 29)
          decCount = 29 - intCount;
        else
        {
          _scale += intCount - 29;
          intCount = 29;
          decCount = 0;
        }
      }

      int pos = 0;
      for (int i = 0; i < intCount; i++, pos++)
        _digits[pos] = (byte)(intDigits[i] - ZeroCode);
      for (int i = 0; i < decCount; i++, pos++)
        _digits[pos] = (byte)(fn.DecDigits[i] - ZeroCode);

      // For "12.5" with no exponent and no shift: digits 1, 2, 5 and scale 0 + 2 = 2; for "0.05"
      // Normalize strips two leading zeros, leaving 5 with scale -1.
      _scale += intCount - fn.ScaleShift;
      Normalize();
    }

    internal bool Negate()
    {
      // Only the sign flips; false reports that zero or empty has no sign to change.
      if (!_isZero && !_isEmpty)
      {
        _isNegative = !_isNegative;
        return true;
      }
      return false;
    }

    internal decimal GetValue()
    {
      if (_isZero || _isEmpty)
        return 0;

      int scale = _scale;
      StringBuilder sb = new StringBuilder();
      if (_isNegative)
        sb.Append('-');

      // A scale of -1 with digit 5 builds ".05"; a scale of 2 with digits 1, 2, 5 puts the point
      // after two digits, "12.5", and digits 1, 2 with scale 4 are padded to "1200".
      if (scale <= 0)
      {
        sb.Append('.');
        for (; scale < 0; scale++)
          sb.Append('0');
        for (int i = 0; i < _digitCount; i++)
          sb.Append((char)(_digits[i] + ZeroCode));
      }
      else
      {
        for (int i = 0; i < _digitCount; i++)
        {
          if (scale == 0)
            sb.Append('.');
          sb.Append((char)(_digits[i] + ZeroCode));
          scale--;
        }
        for (; scale > 0; scale--)
          sb.Append('0');
      }

      string numString = sb.ToString();
      decimal result;
      if (decimal.TryParse(numString, NumberStyles.Number, NumberFormatInfo.InvariantInfo, out result))
        return result;

      // When the string does not fit a decimal, a double parse is tried within the numeric box
      // bounds, and otherwise the result saturates to the decimal limit of the same sign.
      double dres;
      if (double.TryParse(numString, NumberStyles.Number, NumberFormatInfo.InvariantInfo, out dres) &&
        dres > RibbonConst.NumericBox_MinValue && dres < RibbonConst.NumericBox_MaxValue)
        return Convert.ToDecimal(dres);

      return _isNegative ? Decimal.MinValue : Decimal.MaxValue;
    }

    internal bool Equals(UniversalNumber number)
    {
      // Field-by-field comparison works because both sides are kept without leading or trailing
      // zeros.
      if (_isEmpty || number._isEmpty)
        return _isEmpty && number._isEmpty;
      if (_isZero || number._isZero)
        return _isZero && number._isZero;
      if (_isNegative ^ number._isNegative)
        return false;
      if (_digitCount != number._digitCount || _scale != number._scale)
        return false;

      for (int i = 0; i < _digitCount; i++)
      {
        if (_digits[i] != number._digits[i])
          return false;
      }
      return true;
    }

    internal void Format(NumericFormatField ff, FormattedNumber fn)
    {
      fn.Clear(ff, true);
      if (ff.IsEmpty || _isEmpty)
        return;

      int scale = _scale + ff.ScaleShift;
      int decCount = ff.MinDecDigitCount;
      StringBuilder sb = new StringBuilder();
      int i = 0;

      // Fixed notation is used when no exponent is allowed, or in the compact mode when the
      // shifted scale lies above -4 and no higher than the significant digit count.
      if (!ff.ExponentPartAllowable ||
        (ff.MostCompact && scale > -4 &&
        scale <= ff.SignificantDigitCount))
      {
        if (ff.IsHex)
        {
          string cas = ff.UpperCaseDigits ? "X" : "x";
          // The value is printed through the narrowest of long, int, short or sbyte that holds it
          // and meets MinIntDigitCount, so -1 with a small minimum prints as the two-digit sbyte
          // form "FF".
          long value = GetLongValue(scale);
          if (ff.MinIntDigitCount > 8 ||
            value < Int32.MinValue || value > Int32.MaxValue)
            sb.Append(value.ToString(cas, CultureInfo.InvariantCulture));
          else
          {
            int i32 = (int)value;
            if (ff.MinIntDigitCount > 4 ||
              i32 < Int16.MinValue || i32 > Int16.MaxValue)
              sb.Append(i32.ToString(cas, CultureInfo.InvariantCulture));
            else if (ff.MinIntDigitCount > 2 ||
              i32 < SByte.MinValue || i32 > SByte.MaxValue)
            {
              short i16 = (short)i32;
              sb.Append(i16.ToString(cas, CultureInfo.InvariantCulture));
            }
            else
            {
              sbyte i8 = (sbyte)i32;
              sb.Append(i8.ToString(cas, CultureInfo.InvariantCulture));
            }
          }
        }
        else
        {
          // Compact mode keeps SignificantDigitCount significant digits, since Round keeps _scale
          // plus its argument digits; otherwise it keeps MaxDecDigitCount digits after the shifted
          // point.
          if (ff.MostCompact)
            Round(ff.SignificantDigitCount - _scale, true);
          else
            Round(ff.MaxDecDigitCount + ff.ScaleShift, false);
          // Rounding can carry into a new leading digit, which raises _scale, so the shifted scale
          // is taken again.
          scale = _scale + ff.ScaleShift;

          for (; i < _digitCount && i < scale; i++)
            sb.Append((char)(ZeroCode + _digits[i]));
          if (i != 0 && sb.Length < scale)
            sb.Append('0', scale - sb.Length);
        }

        if (sb.Length < ff.MinIntDigitCount)
          sb.Insert(0, new String('0', ff.MinIntDigitCount - sb.Length));
        fn.IntDigits = sb.ToString();

        if (!ff.IsHex)
        {
          sb.Length = 0;
          // A negative scale means the digits start after that many zeros past the point, as in
          // 0.05.
          if (scale < 0)
            sb.Append('0', -scale);

          while (i < _digitCount)
          {
            sb.Append((char)(ZeroCode + _digits[i]));
            i++;
          }

          int count = sb.Length;
          // Trailing zeros are trimmed down to MinDecDigitCount, and a shorter part is padded with
          // zeros up to it.
          if (count > decCount)
          {
            for (; count > decCount && sb[count - 1] == '0'; count--)
              ;
            sb.Length = count;
          }
          else if (count < decCount)
            sb.Append('0', decCount - count);

          fn.DecDigits = sb.ToString();
        }
      }
      else
      {
        int decMax;
        // In exponent form, the count of digits kept is the significant digit count, or the
        // integer plus maximum decimal digits.
        if (ff.MostCompact)
          decMax = ff.SignificantDigitCount;
        else
          decMax = ff.MinIntDigitCount + ff.MaxDecDigitCount;

        if (_digitCount > decMax)
          Round(decMax - _scale, true);
        scale = _scale + ff.ScaleShift;

        for (; i < _digitCount && i < ff.MinIntDigitCount; i++)
          sb.Append((char)(ZeroCode + _digits[i]));
        int count = sb.Length;

        if (count < ff.MinIntDigitCount)
          sb.Append('0', ff.MinIntDigitCount - count);

        fn.IntDigits = sb.ToString();
        sb.Length = 0;

        for (; i < _digitCount; i++)
          sb.Append((char)(ZeroCode + _digits[i]));
        count = sb.Length;

        if (count > decCount)
        {
          for (; count > decCount && sb[count - 1] == '0'; count--)
            ;
          sb.Length = count;
        }
        else if (count < decCount)
          sb.Append('0', decCount - count);

        fn.DecDigits = sb.ToString();

        int exp = 0;
        // Digits 1, 2, 5 with scale 3 and one integer digit give "1", "25" and exponent 2, that is
        // 1.25e2; zero has no digits and keeps exponent 0.
        if (_digitCount > 0)
          exp = scale - ff.MinIntDigitCount;
        string expFormat = "d" + ff.MinExpDigitCount.ToString(CultureInfo.InvariantCulture);
        if (exp < 0)
        {
          exp = -exp;
          fn.IsExpNegative = true;
        }
        fn.ExpDigits = exp.ToString(expFormat, CultureInfo.InvariantCulture);
      }

      fn.IsNegative = _isNegative;
    }

    #region private methods

    /// <summary>
    /// Only the first scale digits are taken, so fractional digits are cut off, and any remaining
    /// scale multiplies by ten.
    /// </summary>
    private long GetLongValue(int scale)
    {
      if (_isZero)
        return 0;

      ulong value = 0;
      for (int i = 0; i < _digitCount; i++)
      {
        if (scale > 0)
        {
          value = value * 10 + _digits[i];
          scale--;
        }
      }
      for (; scale > 0; scale--)
        value *= 10;

      long result = (long)value;
      // A magnitude of exactly 2^63 is left as the cast gives it, which is Int64.MinValue.
      if (_isNegative && value < Int64.MaxValue + 1ul)
        result = -result;

      return result;
    }

    /// <summary>
    /// decMax is the count of digits kept after the decimal point, so _scale + decMax digits stay;
    /// a number whose digits all lie too far right becomes zero.
    /// </summary>
    private void Round(int decMax, bool strictPrecision)
    {
      if (_scale + decMax < 0)
      {
        ResetToZero();
        return;
      }

      if (_digitCount > _scale + decMax)
      {
        _digitCount = _scale + decMax;

        // For 0.05 with decMax 1, no digits stay and the dropped digit 5 rounds up; with nothing
        // to carry into, the block below sets one digit 1 with scale 0, giving 0.1.
        if (_digits[_digitCount] >= 5)
        {
          bool needMore = true;
          for (int pos = _digitCount - 1; pos >= 0; pos--)
          {
            _digits[pos]++;
            if (_digits[pos] < 10)
            {
              needMore = false;
              break;
            }
            _digits[pos] = 0;
          }

          // A carry out of every digit, as 0.995 to two decimals, leaves zeros; a leading 1 is
          // inserted and the scale raised, giving 1.00.
          if (needMore)
          {
            for (int pos = _digitCount - 1; pos >= 0; pos--)
              _digits[pos + 1] = _digits[pos];
            _digits[0] = 1;
            _digitCount++;
            _scale++;
            if (strictPrecision)
              Round(decMax - 1, false); // there are 2 chances of reducing the precision: here and in Normalize()
          }
        }

        Normalize();
      }
    }

    /// <summary>
    /// Trailing zeros are dropped, then leading zeros are removed with the scale lowered by their
    /// count, so digits 0, 0, 5 with scale 1 become 5 with scale -1; with no digits left, the
    /// number becomes zero.
    /// </summary>
    private void Normalize()
    {
      while (_digitCount > 0 && _digits[_digitCount - 1] == 0)
        _digitCount--;

      int stripCount = 0;
      for (; stripCount < _digitCount && _digits[stripCount] == 0; stripCount++)
        ;
      if (stripCount > 0)
      {
        for (int pos = stripCount; pos < _digitCount; pos++)
          _digits[pos - stripCount] = _digits[pos];
        _scale -= stripCount;
        _digitCount -= stripCount;
      }

      if (_digitCount == 0)
        ResetToZero();
    }

    private void ResetToZero()
    {
      _digitCount = 0;
      _scale = 0;
      _isEmpty = false;
      _isNegative = false;
      _isZero = true;
    }

    #endregion private methods
  }
}
