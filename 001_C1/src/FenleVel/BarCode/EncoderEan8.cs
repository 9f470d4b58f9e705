/*
 * Reuses the EAN-13 machinery for EAN-8. Seven digits plus a computed check digit are split four
 * per half, and every left digit uses the odd table, since no first digit selects a parity.
 */
using System.Linq;
using System.Text;
using System.Drawing;

namespace C1.FenleVel.BarCode
{
	internal class EncoderEan8 : EncoderEan13
	{
		public EncoderEan8(BarCodeRenderer owner) : base(owner)
		{
		}

		protected override string PrepareText(string text)
		{
			if (!EncoderBase.IsAllDigitsExact(text, 0, 7))
			{
				return null;
			}
			return text;
		}

		/// <summary>
		/// Starting weight 3 gives 3,1,3,… For example, "5512345" sums to 53, so the check digit is
		/// 7.
		/// </summary>
		protected override int GetWeight()
		{
			return 3;
		}

		protected override void InternalGetPattern(string text, char checkDigit, StringBuilder result)
		{
			result.Append(TranslatePattern(text[0], Parity.LeftOdd));
			result.Append(TranslatePattern(text[1], Parity.LeftOdd));
			result.Append(TranslatePattern(text[2], Parity.LeftOdd));
			result.Append(TranslatePattern(text[3], Parity.LeftOdd));
			result.Append("snsns");
			result.Append(TranslatePattern(text[4], Parity.Right));
			result.Append(TranslatePattern(text[5], Parity.Right));
			result.Append(TranslatePattern(text[6], Parity.Right));
			result.Append(TranslatePattern(checkDigit, Parity.Right));
		}

		/// <summary>
		/// Text starts at index 12, after 9 quiet and 3 guard characters. The right group starts at
		/// 45 = 12 + 28 + 5.
		/// </summary>
		protected override void DrawText(Graphics g, Brush brush, float x, float y, SizeF size, string pattern)
		{
			string text = PrepareText(Text);
			int num = 12;
			DrawText(g, brush, text.Substring(0, 4), num, 28, x, y, size.Height, 8f);
			num += 28;
			num += 5;
			DrawText(g, brush, text.Substring(4, 3) + GetCheckDigit(text), num, 28, x, y, size.Height, 8f);
		}
	}
}
