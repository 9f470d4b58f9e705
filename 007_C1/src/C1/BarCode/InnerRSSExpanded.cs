using System;
using System.Collections.Generic;
using System.Text;
using C1.Win.Interop;

namespace C1.BarCode
{
	/// <summary>
	/// GS1 DataBar Expanded after ISO/IEC 24724: the element string is packed by the general
	/// purpose method (numeric, alphanumeric and ISO 646 modes) into 12-bit symbol characters;
	/// a modulo 211 check character leads, and the characters are paired around the finder
	/// patterns of the sequence for their count. gh holds 21 element widths per pair (left
	/// character, finder, right character), as the stacked form draws them.
	/// </summary>
	internal class InnerRSSExpanded : InnerGridBarCode
	{
		private static readonly int[] OddWidest = { 7, 5, 4, 3, 1 };
		private static readonly int[] EvenTotal = { 4, 20, 52, 104, 204 };
		private static readonly int[] GSum = { 0, 348, 1388, 2948, 3988 };
		private static readonly int[][] Finders = {
			new[] { 1, 8, 4, 1 }, new[] { 3, 6, 4, 1 }, new[] { 3, 4, 6, 1 }, new[] { 3, 2, 8, 1 }, new[] { 2, 6, 5, 1 }, new[] { 2, 2, 9, 1 } };
		private static readonly int[][] Weights = {
			new[] { 1, 3, 9, 27, 81, 32, 96, 77 }, new[] { 20, 60, 180, 118, 143, 7, 21, 63 }, new[] { 189, 145, 13, 39, 117, 140, 209, 205 },
			new[] { 193, 157, 49, 147, 19, 57, 171, 91 }, new[] { 62, 186, 136, 197, 169, 85, 44, 132 }, new[] { 185, 133, 188, 142, 4, 12, 36, 108 },
			new[] { 113, 128, 173, 97, 80, 29, 87, 50 }, new[] { 150, 28, 84, 41, 123, 158, 52, 156 }, new[] { 46, 138, 203, 187, 139, 206, 196, 166 },
			new[] { 76, 17, 51, 153, 37, 111, 122, 155 }, new[] { 43, 129, 176, 106, 107, 110, 119, 146 }, new[] { 16, 48, 144, 10, 30, 90, 59, 177 },
			new[] { 109, 116, 137, 200, 178, 112, 125, 164 }, new[] { 70, 210, 208, 202, 184, 130, 179, 115 }, new[] { 134, 191, 151, 31, 93, 68, 204, 190 },
			new[] { 148, 22, 66, 198, 172, 94, 71, 2 }, new[] { 6, 18, 54, 162, 64, 192, 154, 40 }, new[] { 120, 149, 25, 75, 14, 42, 126, 167 },
			new[] { 79, 26, 78, 23, 69, 207, 199, 175 }, new[] { 103, 98, 83, 38, 114, 131, 182, 124 }, new[] { 161, 61, 183, 127, 170, 88, 53, 159 },
			new[] { 55, 165, 73, 8, 24, 72, 5, 15 }, new[] { 45, 135, 194, 160, 58, 174, 100, 89 } };
		/// <summary>Finder letters (A = 0 ... F = 5) by number of pairs, from two pairs up.</summary>
		private static readonly int[][] FinderSequences = {
			new[] { 0, 0 }, new[] { 0, 1, 1 }, new[] { 0, 2, 1, 3 }, new[] { 0, 4, 1, 3, 2 }, new[] { 0, 4, 1, 3, 3, 5 },
			new[] { 0, 4, 1, 3, 4, 5, 5 }, new[] { 0, 0, 1, 1, 2, 2, 3, 3 }, new[] { 0, 0, 1, 1, 2, 2, 3, 4, 4 },
			new[] { 0, 0, 1, 1, 2, 2, 3, 4, 5, 5 }, new[] { 0, 0, 1, 1, 2, 3, 3, 4, 4, 5, 5 } };
		/// <summary>AIs of predefined length, not followed by FNC1.</summary>
		private static readonly string[] FixedLengthAIs = {
			"00", "01", "02", "03", "04", "11", "12", "13", "14", "15", "16", "17", "18", "19", "20", "31", "32", "33", "34", "35", "36", "41" };
		private const char Fnc1 = '\u2000';

		/// <summary>All elements of the single row, guards included, space first.</summary>
		private List<int> m_Elements;

		protected override void OnConvertCode()
		{
			base.OnConvertCode();
			List<bool> bits = new List<bool>();
			bool composite = Linkage;
			bits.Add(composite);
			bits.Add(false);
			bits.Add(false);
			bits.Add(false);
			bits.Add(false);
			EncodeGeneralPurpose(ElementString(Value), bits);
			int dataChars = Math.Max(2, (bits.Count + 11) / 12);
			if (dataChars > 21)
			{
				throw new BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);
			}
			int symbolChars = dataChars + 1;
			bits[3] = symbolChars % 2 == 1;
			bits[4] = symbolChars > 14;
			Pad(bits, dataChars * 12);

			int pairs = (symbolChars + 1) / 2;
			int[] sequence = FinderSequences[pairs - 2];
			int[][] widths = new int[symbolChars][];
			int checksum = 0;
			for (int c = 1; c < symbolChars; c++)
			{
				int value = 0;
				for (int b = 0; b < 12; b++)
					value = value << 1 | (bits[(c - 1) * 12 + b] ? 1 : 0);
				widths[c] = CharacterWidths(value);
				int pair = c / 2;
				int row = 4 * sequence[pair] + (pair % 2 == 0 ? 0 : 2) + (c % 2 == 0 ? 0 : 1) - 1;
				for (int e = 0; e < 8; e++)
					checksum += widths[c][e] * Weights[row][e];
			}
			widths[0] = CharacterWidths(211 * (symbolChars - 4) + checksum % 211);

			// Left characters read outwards from their finder's far side, right characters are
			// mirrored; even-numbered pairs carry their finder reversed.
			gh = new byte[21 * pairs];
			for (int p = 0; p < pairs; p++)
			{
				int[] finder = Finders[sequence[p]];
				int[] finderElements = p % 2 == 0
					? new[] { finder[0], finder[1], finder[2], finder[3], 1 }
					: new[] { 1, finder[3], finder[2], finder[1], finder[0] };
				for (int e = 0; e < 8; e++)
					gh[21 * p + e] = (byte)widths[2 * p][e];
				for (int e = 0; e < 5; e++)
					gh[21 * p + 8 + e] = (byte)finderElements[e];
				if (2 * p + 1 < symbolChars)
					for (int e = 0; e < 8; e++)
						gh[21 * p + 13 + e] = (byte)widths[2 * p + 1][7 - e];
			}
			m_Elements = new List<int> { 1, 1 };
			foreach (byte width in gh)
				if (width != 0)
					m_Elements.Add(width);
			m_Elements.Add(1);
			m_Elements.Add(1);

			List<bool> modules = new List<bool>();
			for (int i = 0; i < m_Elements.Count; i++)
				for (int k = 0; k < m_Elements[i]; k++)
					modules.Add(i % 2 == 1);
			m_Modules = new bool[1, modules.Count];
			for (int x = 0; x < modules.Count; x++)
				m_Modules[0, x] = modules[x];
			m_RowHeight = 34;
		}

		private static int[] CharacterWidths(int value)
		{
			int group = 0;
			while (group + 1 < GSum.Length && value >= GSum[group + 1])
				group++;
			value -= GSum[group];
			int oddModules = 12 - 2 * group;
			int[] odd = InnerRSS14.RSSWidths(value / EvenTotal[group], oddModules, 4, OddWidest[group], true);
			int[] even = InnerRSS14.RSSWidths(value % EvenTotal[group], 17 - oddModules, 4, 9 - OddWidest[group], false);
			int[] widths = new int[8];
			for (int i = 0; i < 4; i++)
			{
				widths[2 * i] = odd[i];
				widths[2 * i + 1] = even[i];
			}
			return widths;
		}

		/// <summary>
		/// "(AI)data" pairs become the AI digits and data, with FNC1 after data of variable
		/// length that another AI follows; text without parentheses is taken as it is.
		/// </summary>
		internal static string ElementString(string value)
		{
			if (!value.StartsWith("("))
				return value;
			StringBuilder sb = new StringBuilder();
			string[] parts = value.Substring(1).Split('(');
			for (int i = 0; i < parts.Length; i++)
			{
				int close = parts[i].IndexOf(')');
				if (close < 2)
					throw new BarCodeException(BarCodeException.EnumErrorCode.BadValue);
				string ai = parts[i].Substring(0, close);
				sb.Append(ai).Append(parts[i].Substring(close + 1));
				if (i + 1 < parts.Length && Array.IndexOf(FixedLengthAIs, ai.Substring(0, 2)) < 0)
					sb.Append(Fnc1);
			}
			return sb.ToString();
		}

		private static void Append(List<bool> bits, int value, int count)
		{
			for (int i = count - 1; i >= 0; i--)
				bits.Add((value >> i & 1) != 0);
		}

		private static bool IsDigit(char ch)
		{
			return ch >= '0' && ch <= '9';
		}

		private static bool IsDigitRun(string data, int from, int count)
		{
			for (int k = from; k < from + count; k++)
				if (!IsDigit(data[k]))
					return false;
			return true;
		}

		private static bool IsAlphanumeric(char ch)
		{
			return IsDigit(ch) || ch == Fnc1 || (ch >= 'A' && ch <= 'Z') || "*,-./".IndexOf(ch) >= 0;
		}

		private static bool IsIso646(char ch)
		{
			return IsAlphanumeric(ch) || (ch >= 'a' && ch <= 'z') || "!\"%&'()*+,-./:;<=>?_ ".IndexOf(ch) >= 0;
		}

		/// <summary>
		/// General purpose compaction: digit pairs (FNC1 counting as 10) in numeric mode, other
		/// characters in alphanumeric or ISO 646 mode, with the mode latches between them.
		/// </summary>
		internal static void EncodeGeneralPurpose(string data, List<bool> bits)
		{
			int mode = 0; // 0 numeric, 1 alphanumeric, 2 ISO 646
			int i = 0;
			while (i < data.Length)
			{
				char ch = data[i];
				if (!IsIso646(ch))
					throw new BarCodeException(BarCodeException.EnumErrorCode.BadValue);
				bool pair = IsDigit(ch) && (i + 1 == data.Length || IsDigit(data[i + 1]) || data[i + 1] == Fnc1);
				// Back to numeric mode for a run of four digits, or two that end the data.
				if (mode != 0 && IsDigitRun(data, i, Math.Min(4, data.Length - i)) && data.Length - i >= 2)
				{
					Append(bits, 0, 3);
					mode = 0;
				}
				if (mode == 0)
				{
					if (pair)
					{
						int second = i + 1 < data.Length ? (data[i + 1] == Fnc1 ? 10 : data[i + 1] - '0') : 10;
						Append(bits, 11 * (ch - '0') + second + 8, 7);
						i += 2;
						continue;
					}
					Append(bits, 0, 4);
					mode = 1;
				}
				if (mode == 1 && !IsAlphanumeric(ch))
				{
					Append(bits, 4, 5);
					mode = 2;
				}
				if (IsDigit(ch))
					Append(bits, ch - '0' + 5, 5);
				else if (ch == Fnc1)
					Append(bits, 15, 5);
				else if (ch >= 'A' && ch <= 'Z')
					Append(bits, (mode == 1 ? 32 : 64) + ch - 'A', mode == 1 ? 6 : 7);
				else if (mode == 1)
					Append(bits, 58 + "*,-./".IndexOf(ch), 6);
				else if (ch >= 'a' && ch <= 'z')
					Append(bits, 90 + ch - 'a', 7);
				else
					Append(bits, 232 + "!\"%&'()*+,-./:;<=>?_ ".IndexOf(ch), 8);
				i++;
			}
			if (mode == 0)
			{
				Append(bits, 0, 4);
			}
		}

		/// <summary>Fills the last symbol character with the 00100 pad pattern.</summary>
		internal static void Pad(List<bool> bits, int length)
		{
			for (int k = 0; bits.Count < length; k++)
				bits.Add(k % 5 == 2);
		}

		protected override Size OnCalculateSize()
		{
			if (MinHeight > 0)
				m_RowHeight = Math.Max(34, MinHeight / InnerModuleSize);
			return GridSize();
		}
	}
}
