using System;
using System.Globalization;
using System.Text;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// One section (positive or negative) of the format of a RibbonNumericBox, taken apart for
	/// editing: how many integer, decimal and exponent digits it shows, its separators, and a
	/// template of its text. In the template \u0001 stands for the integer digits, \u0002 for the
	/// decimal separator and digits and \u0003 for the exponent prefix and digits; every other
	/// character is shown as it is.
	/// </summary>
	internal class NumericFormatField
	{
		private const char IntRun = '\u0001';
		private const char DecRun = '\u0002';
		private const char ExpRun = '\u0003';

		/// <summary>Digits a decimal holds; the integer digits typed are limited by it.</summary>
		private const int MaxDigits = 28;

		private readonly XRibbonNumericBox _owner;
		private readonly bool _negative;
		private string _format;

		internal NumericFormatField(XRibbonNumericBox owner, bool negative)
		{
			_owner = owner;
			_negative = negative;
			Clear();
		}

		#region Properties

		/// <summary>True until the field is built from a format.</summary>
		internal bool IsEmpty
		{
			get { return _format == null; }
		}

		/// <summary>The template of the text (see the class remarks).</summary>
		internal string Format
		{
			get { return _format ?? string.Empty; }
		}

		internal int MinIntDigitCount { get; private set; }
		internal int MaxIntDigitCount { get; private set; }
		internal int MinDecDigitCount { get; private set; }
		internal int MaxDecDigitCount { get; private set; }
		internal int MinExpDigitCount { get; private set; }

		/// <summary>For the general format: the number of significant digits kept.</summary>
		internal int SignificantDigitCount { get; private set; }

		/// <summary>Powers of ten the value is multiplied by for display (2 for percent, -3 per scaling comma).</summary>
		internal int ScaleShift { get; private set; }

		/// <summary>The general format: the shorter of plain and scientific notation.</summary>
		internal bool MostCompact { get; private set; }

		internal bool IsHex { get; private set; }
		internal bool UpperCaseDigits { get; private set; }
		internal bool DecimalPartAllowable { get; private set; }
		internal bool ExponentPartAllowable { get; private set; }

		internal string DecimalSeparator { get; private set; }
		internal string GroupSeparator { get; private set; }

		/// <summary>Sizes of the digit groups from the right; the last repeats, 0 ends grouping. Empty: no grouping.</summary>
		internal int[] GroupSizes { get; private set; }

		internal string PositiveExponentPrefix { get; private set; }
		internal string NegativeExponentPrefix { get; private set; }

		/// <summary>The negative sign stands before the number in the template.</summary>
		internal bool PrefixedByMinus { get; private set; }

		/// <summary>The negative sign stands after the number in the template.</summary>
		internal bool SuffixedByMinus { get; private set; }

		#endregion

		private void Clear()
		{
			MinIntDigitCount = 1;
			MaxIntDigitCount = MaxDigits;
			MinDecDigitCount = 0;
			MaxDecDigitCount = 0;
			MinExpDigitCount = 0;
			SignificantDigitCount = MaxDigits + 1;
			ScaleShift = 0;
			MostCompact = false;
			IsHex = false;
			UpperCaseDigits = true;
			DecimalPartAllowable = true;
			ExponentPartAllowable = false;
			DecimalSeparator = string.Empty;
			GroupSeparator = string.Empty;
			GroupSizes = new int[0];
			PositiveExponentPrefix = string.Empty;
			NegativeExponentPrefix = string.Empty;
			PrefixedByMinus = false;
			SuffixedByMinus = false;
		}

		/// <summary>
		/// Builds the field from a format section. A standard format is one letter with an optional
		/// precision ("N", "C2", "E10"; empty means "G"); its look comes from the number format
		/// (patterns, symbols, separators). emptyNegativeFormat marks a negative field that has no
		/// section of its own and shows the positive one after a minus sign.
		/// </summary>
		internal void UpdateFormat(NumberFormatInfo nfi, string format, bool isStandardFormat, bool emptyNegativeFormat)
		{
			Clear();
			DecimalSeparator = nfi.NumberDecimalSeparator;
			GroupSeparator = nfi.NumberGroupSeparator;
			string template;
			if (isStandardFormat)
				template = BuildStandard(nfi, format);
			else
			{
				template = BuildCustom(nfi, format);
				if (_negative && emptyNegativeFormat)
					template = nfi.NegativeSign + template;
			}
			if (MaxDecDigitCount == 0)
				DecimalPartAllowable = false;
			MaxIntDigitCount = Math.Max(1, MaxDigits - MaxDecDigitCount);
			_format = template;

			int first = template.IndexOfAny(new[] { IntRun, DecRun, ExpRun });
			int last = template.LastIndexOfAny(new[] { IntRun, DecRun, ExpRun });
			if (_negative && first >= 0 && nfi.NegativeSign.Length > 0)
			{
				int sign = template.IndexOf(nfi.NegativeSign, StringComparison.Ordinal);
				PrefixedByMinus = sign >= 0 && sign < first;
				sign = template.LastIndexOf(nfi.NegativeSign, StringComparison.Ordinal);
				SuffixedByMinus = sign > last;
			}
		}

		#region Standard formats

		private string BuildStandard(NumberFormatInfo nfi, string format)
		{
			char letter = format.Length > 0 ? format[0] : 'G';
			int precision = -1;
			if (format.Length > 1)
				precision = int.Parse(format.Substring(1), CultureInfo.InvariantCulture);
			int places = _owner.DecimalPlaces;
			string number = "" + IntRun + DecRun;
			string pattern = _negative ? "-n" : "n";
			string symbol = string.Empty;

			switch (char.ToUpperInvariant(letter))
			{
				case 'C':
					SetDecimals(precision >= 0 ? precision : places >= 0 ? places : nfi.CurrencyDecimalDigits);
					DecimalSeparator = nfi.CurrencyDecimalSeparator;
					GroupSeparator = nfi.CurrencyGroupSeparator;
					GroupSizes = nfi.CurrencyGroupSizes;
					pattern = _negative ? CurrencyNegative[nfi.CurrencyNegativePattern] : CurrencyPositive[nfi.CurrencyPositivePattern];
					symbol = nfi.CurrencySymbol;
					break;
				case 'N':
					SetDecimals(precision >= 0 ? precision : places >= 0 ? places : nfi.NumberDecimalDigits);
					GroupSizes = nfi.NumberGroupSizes;
					pattern = _negative ? NumberNegative[nfi.NumberNegativePattern] : "n";
					break;
				case 'P':
					SetDecimals(precision >= 0 ? precision : places >= 0 ? places : nfi.PercentDecimalDigits);
					DecimalSeparator = nfi.PercentDecimalSeparator;
					GroupSeparator = nfi.PercentGroupSeparator;
					GroupSizes = nfi.PercentGroupSizes;
					ScaleShift = 2;
					pattern = _negative ? PercentNegative[nfi.PercentNegativePattern] : PercentPositive[nfi.PercentPositivePattern];
					symbol = nfi.PercentSymbol;
					break;
				case 'F':
					SetDecimals(precision >= 0 ? precision : places >= 0 ? places : nfi.NumberDecimalDigits);
					break;
				case 'D':
					MinIntDigitCount = Math.Max(1, precision);
					number = "" + IntRun;
					break;
				case 'E':
					SetDecimals(precision >= 0 ? precision : places >= 0 ? places : 6);
					SetExponent(nfi, letter == 'e' ? "e" : "E", 3, true);
					number = "" + IntRun + DecRun + ExpRun;
					break;
				case 'X':
					IsHex = true;
					UpperCaseDigits = letter == 'X';
					MinIntDigitCount = Math.Max(1, precision);
					MaxIntDigitCount = 16;
					number = "" + IntRun;
					// Hexadecimal shows the two's complement, without a sign.
					pattern = "n";
					break;
				default: // 'G'
					MostCompact = true;
					if (precision > 0)
						SignificantDigitCount = precision;
					MaxDecDigitCount = places >= 0 ? places : MaxDigits;
					SetExponent(nfi, letter == 'g' ? "e" : "E", 2, true);
					number = "" + IntRun + DecRun + ExpRun;
					break;
			}

			StringBuilder sb = new StringBuilder();
			foreach (char ch in pattern)
			{
				switch (ch)
				{
					case 'n': sb.Append(number); break;
					case '$': sb.Append(symbol); break;
					case '%': sb.Append(symbol); break;
					case '-': sb.Append(nfi.NegativeSign); break;
					default: sb.Append(ch); break;
				}
			}
			return sb.ToString();
		}

		private void SetDecimals(int count)
		{
			MinDecDigitCount = count;
			MaxDecDigitCount = count;
		}

		private void SetExponent(NumberFormatInfo nfi, string letter, int minDigits, bool positiveSign)
		{
			ExponentPartAllowable = true;
			MinExpDigitCount = minDigits;
			PositiveExponentPrefix = letter + (positiveSign ? nfi.PositiveSign : string.Empty);
			NegativeExponentPrefix = letter + nfi.NegativeSign;
		}

		// The patterns of NumberFormatInfo by index: n the number, $ the currency symbol, % the
		// percent symbol, - the negative sign.
		private static readonly string[] CurrencyPositive = { "$n", "n$", "$ n", "n $" };
		private static readonly string[] CurrencyNegative = {
			"($n)", "-$n", "$-n", "$n-", "(n$)", "-n$", "n-$", "n$-", "-n $", "-$ n", "n $-", "$ n-", "$ -n", "n- $", "($ n)", "(n $)" };
		private static readonly string[] NumberNegative = { "(n)", "-n", "- n", "n-", "n -" };
		private static readonly string[] PercentPositive = { "n %", "n%", "%n", "% n" };
		private static readonly string[] PercentNegative = {
			"-n %", "-n%", "-%n", "%-n", "%n-", "n-%", "n%-", "-% n", "n %-", "% n-", "% -n", "n- %" };

		#endregion

		#region Custom formats

		/// <summary>
		/// Reads a custom section: '0' and '#' are digit places ('0' always shown), '.' the
		/// decimal point, ',' between digit places groups the digits and before the point (or
		/// the end) divides by a thousand, '%' and '‰' multiply by 100 and 1000, "E+0"/"e-0" an
		/// exponent; quotes and '\' give literal text.
		/// </summary>
		private string BuildCustom(NumberFormatInfo nfi, string format)
		{
			StringBuilder sb = new StringBuilder();
			bool intRun = false, decRun = false, expRun = false;
			bool afterPoint = false;
			int minInt = 0;
			bool grouping = false;
			int pendingCommas = 0;
			int len = format.Length;
			for (int i = 0; i < len; i++)
			{
				char ch = format[i];
				switch (ch)
				{
					case '0':
					case '#':
						if (afterPoint)
						{
							MaxDecDigitCount++;
							if (ch == '0')
								MinDecDigitCount = MaxDecDigitCount;
						}
						else
						{
							if (!intRun)
							{
								sb.Append(IntRun);
								intRun = true;
							}
							if (ch == '0')
								minInt++;
							if (pendingCommas > 0)
							{
								grouping = true;
								pendingCommas = 0;
							}
						}
						break;
					case ',':
						if (intRun && !afterPoint)
							pendingCommas++;
						break;
					case '.':
						if (!afterPoint)
						{
							afterPoint = true;
							ScaleShift -= 3 * pendingCommas;
							pendingCommas = 0;
							if (!intRun)
							{
								sb.Append(IntRun);
								intRun = true;
							}
							sb.Append(DecRun);
							decRun = true;
						}
						break;
					case '%':
						ScaleShift += 2;
						sb.Append(nfi.PercentSymbol);
						break;
					case '\u2030':
						ScaleShift += 3;
						sb.Append(nfi.PerMilleSymbol);
						break;
					case 'E':
					case 'e':
						{
							int j = i + 1;
							bool sign = false;
							if (j < len && (format[j] == '+' || format[j] == '-'))
							{
								sign = format[j] == '+';
								j++;
							}
							int zeros = 0;
							while (j < len && format[j] == '0')
							{
								zeros++;
								j++;
							}
							if (zeros > 0 && !expRun)
							{
								SetExponent(nfi, ch.ToString(), zeros, sign);
								sb.Append(ExpRun);
								expRun = true;
								i = j - 1;
							}
							else
								sb.Append(ch);
						}
						break;
					case '\\':
						if (i + 1 < len)
							sb.Append(format[++i]);
						break;
					case '\'':
					case '"':
						{
							int end = format.IndexOf(ch, i + 1);
							if (end < 0)
								end = len;
							sb.Append(format, i + 1, end - i - 1);
							i = end;
						}
						break;
					case '-':
						sb.Append(nfi.NegativeSign);
						break;
					default:
						sb.Append(ch);
						break;
				}
			}
			if (!afterPoint)
				ScaleShift -= 3 * pendingCommas;
			if (intRun && !decRun)
			{
				// The point has a place after the integer digits even when the format shows none.
				sb.Insert(sb.ToString().IndexOf(IntRun) + 1, DecRun);
			}
			MinIntDigitCount = expRun ? Math.Max(1, minInt) : minInt;
			if (grouping)
				GroupSizes = nfi.NumberGroupSizes;
			return sb.ToString();
		}

		#endregion
	}
}
