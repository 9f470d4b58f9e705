using System.Text;

namespace C1.FenleVel.BarCode
{
	/// <summary>
	/// Interleaved 2 of 5: digits in pairs, the first of a pair in the bars and the second in the
	/// spaces; a text with an odd number of digits gets a leading zero.
	/// </summary>
	internal class EncoderI2of5 : BarWideEncoderBase
	{
		private static readonly string[] Patterns = new string[]
		{
			"nnwwn", "wnnnw", "nwnnw", "wwnnn", "nnwnw", "wnwnn", "nwwnn", "nnnww", "wnnwn", "nwnwn"
		};

		private const string c_Start = "nnnn";
		private const string c_Stop = "wnn";

		public EncoderI2of5(BarCodeRenderer owner)
			: base(owner)
		{
		}

		protected override string GetPattern()
		{
			if (string.IsNullOrEmpty(Text))
				return string.Empty;
			for (int i = 0; i < Text.Length; i++)
			{
				if (Text[i] < '0' || Text[i] > '9')
				{
					SetError(ErrorCode.CanNotEncode, i);
					return null;
				}
			}
			string digits = Text.Length % 2 == 0 ? Text : "0" + Text;
			StringBuilder result = new StringBuilder(c_Start);
			for (int i = 0; i < digits.Length; i += 2)
			{
				string bars = Patterns[digits[i] - '0'];
				string spaces = Patterns[digits[i + 1] - '0'];
				for (int k = 0; k < 5; k++)
				{
					result.Append(bars[k]);
					result.Append(spaces[k]);
				}
			}
			result.Append(c_Stop);
			return TranslatePattern_nw(result.ToString());
		}
	}
}
