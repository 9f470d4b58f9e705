using System;
using System.Collections.Generic;
using System.Text;
using C1.Win.Interop;

namespace C1.BarCode
{
	/// <summary>
	/// GS1 DataBar (RSS-14) after ISO/IEC 24724: a 13-digit item number (with 10^13 added when a
	/// composite is linked) is split into four data characters, whose odd and even element widths
	/// come from the RSS subset-width algorithm, and a modulo 79 checksum that selects the two
	/// finder patterns. The 46 elements (96 modules) are drawn 33 modules high.
	/// </summary>
	internal class InnerRSS14 : InnerGridBarCode
	{
		private static readonly int[] OutsideGSum = { 0, 161, 961, 2015, 2715 };
		private static readonly int[] OutsideOddModules = { 12, 10, 8, 6, 4 };
		private static readonly int[] OutsideOddWidest = { 8, 6, 4, 3, 1 };
		private static readonly int[] OutsideEvenTotal = { 1, 10, 34, 70, 126 };
		private static readonly int[] InsideGSum = { 0, 336, 1036, 1516 };
		private static readonly int[] InsideOddModules = { 5, 7, 9, 11 };
		private static readonly int[] InsideOddWidest = { 2, 4, 6, 8 };
		private static readonly int[] InsideOddTotal = { 4, 20, 48, 81 };
		private static readonly int[] ChecksumWeights = {
			1, 3, 9, 27, 2, 6, 18, 54, 4, 12, 36, 29, 8, 24, 72, 58,
			16, 48, 65, 37, 32, 17, 51, 74, 64, 34, 23, 69, 49, 68, 46, 59 };
		private static readonly int[][] FinderPatterns = {
			new[] { 3, 8, 2, 1, 1 }, new[] { 3, 5, 5, 1, 1 }, new[] { 3, 3, 7, 1, 1 }, new[] { 3, 1, 9, 1, 1 }, new[] { 2, 7, 4, 1, 1 },
			new[] { 2, 5, 6, 1, 1 }, new[] { 2, 3, 8, 1, 1 }, new[] { 1, 5, 7, 1, 1 }, new[] { 1, 3, 9, 1, 1 } };

		/// <summary>The 46 element widths, space first.</summary>
		protected int[] m_Widths;
		private string m_Label;

		public override string Label
		{
			get { return m_Label; }
		}

		protected override void OnConvertCode()
		{
			base.OnConvertCode();
			string digits = Encoding.ASCII.GetString(m_Symbol);
			if (digits.StartsWith("(01)"))
			{
				digits = digits.Substring(4);
			}
			foreach (char ch in digits)
			{
				if (ch < '0' || ch > '9')
					throw new BarCodeException(BarCodeException.EnumErrorCode.BadValue);
			}
			if (digits.Length > 14)
			{
				throw new BarCodeException(BarCodeException.EnumErrorCode.IncorrectDataLength);
			}
			string item = digits.Length == 14 ? digits.Substring(0, 13) : digits.PadLeft(13, '0');
			int sum = 0;
			for (int i = 12, weight = 3; i >= 0; i--, weight = 4 - weight)
				sum += (item[i] - '0') * weight;
			char check = (char)('0' + (10 - sum % 10) % 10);
			if (digits.Length == 14 && digits[13] != check)
				throw new BarCodeException(BarCodeException.EnumErrorCode.BadValue);
			m_Label = "(01)" + item + check;

			long value = long.Parse(item) + (Linkage ? 10000000000000L : 0);
			long left = value / 4537077, right = value % 4537077;
			int[] characters = { (int)(left / 1597), (int)(left % 1597), (int)(right / 1597), (int)(right % 1597) };

			// dataWidths[e, c]: element e (0-7, odd elements at even e) of character c.
			int[,] dataWidths = new int[8, 4];
			for (int c = 0; c < 4; c++)
			{
				bool outside = c % 2 == 0;
				int v = characters[c];
				int group = 0;
				int[] gsum = outside ? OutsideGSum : InsideGSum;
				while (group + 1 < gsum.Length && v >= gsum[group + 1])
					group++;
				v -= gsum[group];
				int vOdd, vEven, oddModules, evenModules, oddWidest;
				if (outside)
				{
					vOdd = v / OutsideEvenTotal[group];
					vEven = v % OutsideEvenTotal[group];
					oddModules = OutsideOddModules[group];
					evenModules = 16 - oddModules;
					oddWidest = OutsideOddWidest[group];
				}
				else
				{
					vOdd = v % InsideOddTotal[group];
					vEven = v / InsideOddTotal[group];
					oddModules = InsideOddModules[group];
					evenModules = 15 - oddModules;
					oddWidest = InsideOddWidest[group];
				}
				int[] odd = RSSWidths(vOdd, oddModules, 4, oddWidest, !outside);
				int[] even = RSSWidths(vEven, evenModules, 4, 9 - oddWidest, outside);
				for (int k = 0; k < 4; k++)
				{
					dataWidths[2 * k, c] = odd[k];
					dataWidths[2 * k + 1, c] = even[k];
				}
			}

			int checksum = 0;
			for (int e = 0; e < 8; e++)
				for (int c = 0; c < 4; c++)
					checksum += ChecksumWeights[e + 8 * c] * dataWidths[e, c];
			checksum %= 79;
			if (checksum >= 8)
				checksum++;
			if (checksum >= 72)
				checksum++;
			int[] leftFinder = FinderPatterns[checksum / 9];
			int[] rightFinder = FinderPatterns[checksum % 9];

			int[] widths = new int[46];
			widths[0] = widths[1] = widths[44] = widths[45] = 1;
			for (int i = 0; i < 8; i++)
			{
				widths[i + 2] = dataWidths[i, 0];
				widths[i + 15] = dataWidths[7 - i, 1];
				widths[i + 23] = dataWidths[i, 3];
				widths[i + 36] = dataWidths[7 - i, 2];
			}
			for (int i = 0; i < 5; i++)
			{
				widths[i + 10] = leftFinder[i];
				widths[i + 31] = rightFinder[4 - i];
			}
			m_Widths = widths;
			BuildModules();
		}

		/// <summary>
		/// One row of the 96 modules, 33 modules high (the omnidirectional height).
		/// </summary>
		protected virtual void BuildModules()
		{
			m_Modules = Rows(RowOf(m_Widths, 0, 46, false), 1);
			m_RowHeight = 33;
		}

		/// <summary>The modules of elements [from, to) of the widths, starting with a space unless barFirst.</summary>
		protected static List<bool> RowOf(int[] widths, int from, int to, bool barFirst)
		{
			List<bool> row = new List<bool>();
			bool bar = barFirst;
			for (int i = from; i < to; i++, bar = !bar)
				for (int k = 0; k < widths[i]; k++)
					row.Add(bar);
			return row;
		}

		/// <summary>Stacks module rows, each repeated the given number of times.</summary>
		protected static bool[,] Rows(List<bool> row, int height, params object[] more)
		{
			List<KeyValuePair<List<bool>, int>> rows = new List<KeyValuePair<List<bool>, int>>();
			rows.Add(new KeyValuePair<List<bool>, int>(row, height));
			for (int i = 0; i + 1 < more.Length; i += 2)
				rows.Add(new KeyValuePair<List<bool>, int>((List<bool>)more[i], (int)more[i + 1]));
			int total = 0, width = 0;
			foreach (var r in rows)
			{
				total += r.Value;
				width = Math.Max(width, r.Key.Count);
			}
			bool[,] modules = new bool[total, width];
			int y = 0;
			foreach (var r in rows)
				for (int k = 0; k < r.Value; k++, y++)
					for (int x = 0; x < r.Key.Count; x++)
						modules[y, x] = r.Key[x];
			return modules;
		}

		private static int Combins(int n, int r)
		{
			int maxDenom, minDenom;
			if (n - r > r)
			{
				minDenom = r;
				maxDenom = n - r;
			}
			else
			{
				minDenom = n - r;
				maxDenom = r;
			}
			long val = 1;
			int j = 1;
			for (int i = n; i > maxDenom; i--)
			{
				val *= i;
				if (j <= minDenom)
				{
					val /= j;
					j++;
				}
			}
			for (; j <= minDenom; j++)
				val /= j;
			return (int)val;
		}

		/// <summary>
		/// The ISO/IEC 24724 subset-width algorithm: the element widths of value val among the
		/// sets of elements widths adding up to n, no width above maxWidth, and with noNarrow at
		/// least one element of width 1.
		/// </summary>
		internal static int[] RSSWidths(int val, int n, int elements, int maxWidth, bool noNarrow)
		{
			int[] widths = new int[elements];
			int narrowMask = 0;
			int bar;
			for (bar = 0; bar < elements - 1; bar++)
			{
				int elmWidth;
				int subVal;
				for (elmWidth = 1, narrowMask |= 1 << bar; ; elmWidth++, narrowMask &= ~(1 << bar))
				{
					subVal = Combins(n - elmWidth - 1, elements - bar - 2);
					if (noNarrow && narrowMask == 0 && n - elmWidth - (elements - bar - 1) >= elements - bar - 1)
						subVal -= Combins(n - elmWidth - (elements - bar), elements - bar - 2);
					if (elements - bar - 1 > 1)
					{
						int lessVal = 0;
						for (int mxwElement = n - elmWidth - (elements - bar - 2); mxwElement > maxWidth; mxwElement--)
							lessVal += Combins(n - elmWidth - mxwElement - 1, elements - bar - 3);
						subVal -= lessVal * (elements - 1 - bar);
					}
					else if (n - elmWidth > maxWidth)
					{
						subVal--;
					}
					val -= subVal;
					if (val < 0)
						break;
				}
				val += subVal;
				n -= elmWidth;
				widths[bar] = elmWidth;
			}
			widths[bar] = n;
			return widths;
		}
	}

	/// <summary>RSS-14 Truncated: the same modules, 13 high.</summary>
	internal class InnerRSS14Truncated : InnerRSS14
	{
		protected override void BuildModules()
		{
			m_Modules = Rows(RowOf(m_Widths, 0, 46, false), 13);
			m_RowHeight = 1;
		}
	}

	/// <summary>
	/// RSS-14 Stacked: elements 0-22 over elements 23-45 (each half closed by a one-module guard
	/// pair). The separator row is dark where both rows are light and alternates where they
	/// differ; its first and last four modules are light. Below a composite component the top
	/// row has a separator row of its own, as Stacked Omnidirectional's.
	/// </summary>
	internal class InnerRSS14Stacked : InnerRSS14
	{
		protected override void BuildModules()
		{
			List<bool> top, bottom;
			Halves(out top, out bottom);
			List<bool> separator = new List<bool> { false };
			for (int i = 1; i < top.Count; i++)
				separator.Add(top[i] == bottom[i] ? !top[i] : !separator[i - 1]);
			for (int i = 0; i < 4; i++)
				separator[i] = separator[separator.Count - 1 - i] = false;
			m_Modules = Linkage
				? Rows(Separator(top, 17), 1, top, 5, separator, 1, bottom, 7)
				: Rows(top, 5, separator, 1, bottom, 7);
			m_RowHeight = 1;
		}

		/// <summary>
		/// The separator row next to a row with a finder at the given module: the complement of
		/// the row, but light in the first and last four modules and alternating over the
		/// finder's light modules.
		/// </summary>
		protected static List<bool> Separator(List<bool> row, int finder)
		{
			List<bool> separator = new List<bool>();
			for (int i = 0; i < row.Count; i++)
				separator.Add(i >= 4 && i < row.Count - 4 && !row[i]);
			bool latch = true;
			for (int i = finder; i < finder + 16; i++)
			{
				separator[i] = !row[i] && latch;
				latch = row[i] || !latch;
			}
			return separator;
		}

		protected void Halves(out List<bool> top, out List<bool> bottom)
		{
			top = RowOf(m_Widths, 0, 23, false);
			top.Add(true);
			top.Add(false);
			bottom = new List<bool> { true, false };
			bottom.AddRange(RowOf(m_Widths, 23, 46, true));
		}
	}

	/// <summary>
	/// RSS-14 Stacked Omnidirectional: both rows 33 modules high and three separator rows: the
	/// outer ones complement their row (alternating over the finder), the middle one alternates.
	/// </summary>
	internal class InnerRSS14StackedOmnidirectional : InnerRSS14Stacked
	{
		protected override void BuildModules()
		{
			List<bool> top, bottom;
			Halves(out top, out bottom);
			List<bool> middle = new List<bool>();
			for (int i = 0; i < top.Count; i++)
				middle.Add(i >= 5 && i < top.Count - 4 && i % 2 == 1);
			m_Modules = Rows(top, 33, Separator(top, 17), 1, middle, 1, Separator(bottom, 16), 1, bottom, 33);
			m_RowHeight = 1;
		}
	}
}
