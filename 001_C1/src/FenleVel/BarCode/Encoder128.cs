using System.Collections.Generic;
using System.Drawing;
using System.Text;

namespace C1.FenleVel.BarCode
{
	/// <summary>
	/// Code 128 in automatic mode: the code set is chosen as the text goes, C for runs of digits,
	/// A for control chars and B otherwise, and the mod 103 check symbol is added. The char
	/// U+00CA stands for FNC1.
	/// </summary>
	internal class Encoder128 : BarEncoder
	{
		/// <summary>
		/// Bar and space widths (in modules) of the symbols 0..106; the last one is the stop.
		/// </summary>
		private static readonly string[] Patterns = new string[]
		{
			"212222", "222122", "222221", "121223", "121322", "131222", "122213", "122312", "132212", "221213",
			"221312", "231212", "112232", "122132", "122231", "113222", "123122", "123221", "223211", "221132",
			"221231", "213212", "223112", "312131", "311222", "321122", "321221", "312212", "322112", "322211",
			"212123", "212321", "232121", "111323", "131123", "131321", "112313", "132113", "132311", "211313",
			"231113", "231311", "112133", "112331", "132131", "113123", "113321", "133121", "313121", "211331",
			"231131", "213113", "213311", "213131", "311123", "311321", "331121", "312113", "312311", "332111",
			"314111", "221411", "431111", "111224", "111422", "121124", "121421", "141122", "141221", "112214",
			"112412", "122114", "122411", "142112", "142211", "241211", "221114", "413111", "241112", "134111",
			"111242", "121142", "121241", "114212", "124112", "124211", "411212", "421112", "421211", "212141",
			"214121", "412121", "111143", "111341", "131141", "114113", "114311", "411113", "411311", "113141",
			"114131", "311141", "411131", "211412", "211214", "211232", "2331112"
		};

		private const int c_CodeC = 99, c_CodeB = 100, c_CodeA = 101, c_Fnc1 = 102;
		private const int c_StartA = 103, c_StartB = 104, c_StartC = 105, c_Stop = 106;
		internal const char c_Fnc1Char = '\u00CA';

		public Encoder128(BarCodeRenderer owner)
			: base(owner)
		{
		}

		/// <summary>
		/// The text shown under the bars; null if the text can't be shown.
		/// </summary>
		protected virtual string GetHumanText(string text)
		{
			return text;
		}

		/// <summary>
		/// The chars to encode; null if the text can't be encoded.
		/// </summary>
		protected virtual string PrepareBarcode(string text)
		{
			return text;
		}

		private static int DigitRun(string s, int pos)
		{
			int n = 0;
			while (pos + n < s.Length && s[pos + n] >= '0' && s[pos + n] <= '9')
				n++;
			return n;
		}

		/// <summary>
		/// Code set C pays off for 4 digits or more, or, at the start, for 2 digits that end the text.
		/// </summary>
		private static bool UseCodeC(string s, int pos, bool atStart)
		{
			int run = DigitRun(s, pos);
			return run >= 4 || (atStart && run == 2 && pos + run == s.Length);
		}

		protected override string GetPattern()
		{
			if (string.IsNullOrEmpty(Text))
				return string.Empty;
			string s = PrepareBarcode(Text);
			if (s == null)
			{
				SetError(ErrorCode.CanNotEncode, 0);
				return null;
			}

			List<int> values = new List<int>();
			// Leading FNC1s (GS1-128) don't decide the start code set.
			int first = 0;
			while (first < s.Length && s[first] == c_Fnc1Char)
				first++;
			int set;
			if (UseCodeC(s, first, true))
				set = c_StartC;
			else if (first < s.Length && s[first] < 32)
				set = c_StartA;
			else
				set = c_StartB;
			values.Add(set);

			int i = 0;
			while (i < s.Length)
			{
				char c = s[i];
				if (c == c_Fnc1Char)
				{
					values.Add(c_Fnc1);
					i++;
					continue;
				}
				if (c > 127)
				{
					SetError(ErrorCode.CanNotEncode, i);
					return null;
				}
				if (set == c_StartC)
				{
					if (DigitRun(s, i) >= 2)
					{
						values.Add((c - '0') * 10 + (s[i + 1] - '0'));
						i += 2;
						continue;
					}
					set = c < 32 ? c_StartA : c_StartB;
					values.Add(set == c_StartA ? c_CodeA : c_CodeB);
				}
				else if (UseCodeC(s, i, false))
				{
					// An odd run keeps its first digit in the current set.
					if (DigitRun(s, i) % 2 != 0)
					{
						values.Add(c - 32);
						i++;
					}
					set = c_StartC;
					values.Add(c_CodeC);
					continue;
				}
				else if (set == c_StartB && c < 32)
				{
					set = c_StartA;
					values.Add(c_CodeA);
				}
				else if (set == c_StartA && c >= 96)
				{
					set = c_StartB;
					values.Add(c_CodeB);
				}
				values.Add(set == c_StartA && c < 32 ? c + 64 : c - 32);
				i++;
			}

			int sum = values[0];
			for (int k = 1; k < values.Count; k++)
				sum += values[k] * k;
			values.Add(sum % 103);
			values.Add(c_Stop);

			StringBuilder result = new StringBuilder();
			foreach (int v in values)
				result.Append(TranslatePattern(Patterns[v]));
			return result.ToString();
		}

		/// <summary>
		/// Module widths to narrow bars ('n') and narrow skips ('s'), bars first.
		/// </summary>
		private static string TranslatePattern(string s)
		{
			StringBuilder result = new StringBuilder(s.Length * 2);
			for (int i = 0; i < s.Length; i++)
				result.Append(i % 2 == 0 ? 'n' : 's', s[i] - '0');
			return result.ToString();
		}

		protected override void DrawText(Graphics g, Brush brush, float x, float y, SizeF size, string pattern)
		{
			string text = GetHumanText(Text);
			DrawText(g, brush, text ?? Text, x, y, size.Width, size.Height, 12f);
		}
	}
}
