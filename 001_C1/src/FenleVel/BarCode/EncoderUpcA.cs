/*
 * Encodes UPC-A as EAN-13 with a leading 0. It accepts 11 digits, or 12 whose last is a correct
 * check digit, and prints the digits in the UPC-A layout.
 */
using System.Drawing;

namespace C1.FenleVel.BarCode
{
	internal class EncoderUpcA : EncoderEan13
	{
		public EncoderUpcA(BarCodeRenderer owner) : base(owner)
		{
		}

		/// <summary>
		/// Example: "036000291452" has check digit '2' computed from "003600029145", so the
		/// trailing '2' is dropped. Any other text comes back unchanged.
		/// </summary>
		protected string StripOptionalControlDigit(string text)
		{
			if (!EncoderBase.IsAllDigits(text, 0, 12))
			{
				return text;
			}
			string text2 = text.Substring(0, 11);
			char checkDigit = GetCheckDigit("0" + text2);
			if (text[11] == checkDigit)
			{
				return text2;
			}
			return text;
		}

		protected override string PrepareText(string text)
		{
			string text2 = StripOptionalControlDigit(text);
			if (EncoderBase.IsAllDigitsExact(text2, 0, 11))
			{
				return "0" + text2;
			}
			return null;
		}

		/// <summary>
		/// The added 0 is never printed. text[1] goes over the left quiet zone and the check digit,
		/// at index 104, over the right one, both with half a font line less height.
		/// </summary>
		protected override void DrawText(Graphics g, Brush brush, float x, float y, SizeF size, string pattern)
		{
			string text = PrepareText(Text);
			float height = Font.GetHeight(g) / 2f;
			int num = 0;
			DrawText(g, brush, text.Substring(1, 1), num, 9, x, y, size.Height - height, 0f);
			num += 9;
			num += 3;
			DrawText(g, brush, text.Substring(2, 5), num, 42, x, y, size.Height, 8f);
			num += 42;
			num += 5;
			DrawText(g, brush, text.Substring(7, 5), num, 42, x, y, size.Height, 8f);
			num += 42;
			num += 3;
			DrawText(g, brush, GetCheckDigit(text).ToString(), num, 9, x, y, size.Height - height, 0f);
		}
	}
}
