/*
 * Builds the EAN-13 module pattern from 12 digits, computing the 13th as a check digit, and draws
 * the digits under the bars. GetPattern takes the digits from the overridable PrepareText and
 * wraps InternalGetPattern's output in quiet zones and guards. EAN-8 and UPC-A override GetWeight,
 * PrepareText, InternalGetPattern and DrawText. Each digit becomes a seven-character pattern taken
 * from one of three tables according to its parity.
 */
using System;
using System.Linq;
using System.Text;
using System.Drawing;

namespace C1.FenleVel.BarCode
{
	internal class EncoderEan13 : BarEncoder
	{
		private static readonly string[] ManufacturerParity = new string[10]
		{
			"ooooo", "oeoee", "oeeoe", "oeeeo", "eooee", "eeooe", "eeeoo", "eoeoe", "eoeeo", "eeoeo"
		};

		private static readonly string[] CodeLeftOdd = new string[10]
		{
			"sssnnsn", "ssnnssn", "ssnssnn", "snnnnsn", "snsssnn", "snnsssn", "snsnnnn", "snnnsnn", "snnsnnn", "sssnsnn"
		};

		private static readonly string[] CodeLeftEven = new string[10]
		{
			"snssnnn", "snnssnn", "ssnnsnn", "snssssn", "ssnnnsn", "snnnssn", "ssssnsn", "ssnsssn", "sssnssn", "ssnsnnn"
		};

		private static readonly string[] CodeRight = new string[10]
		{
			"nnnssns", "nnssnns", "nnsnnss", "nssssns", "nsnnnss", "nssnnns", "nsnssss", "nsssnss", "nssnsss", "nnnsnss"
		};

		public EncoderEan13(BarCodeRenderer owner) : base(owner)
		{
		}

		/// <summary>
		/// Weights alternate between GetWeight() and 4 minus it, here 1,3,1,3. Example:
		/// "400638133393" sums to 89, and 10 - 9 gives check '1'. A sum ending in 0 gives '0'. The
		/// characters are assumed to be digits.
		/// </summary>
		protected char GetCheckDigit(string text)
		{
			int num = 0;
			int num2 = GetWeight();
			for (int i = 0; i < text.Length; i++)
			{
				num += num2 * (text[i] - 48);
				num2 = 4 - num2;
			}
			num = 10 - num % 10;
			if (num == 10)
			{
				num = 0;
			}
			return (char)(num + 48);
		}

		/// <summary>
		/// The digit minus '0' indexes the table, so a non-digit character throws an
		/// IndexOutOfRangeException.
		/// </summary>
		protected string TranslatePattern(char digit, Parity parity)
		{
			int num = digit - 48;
			switch (parity)
			{
			case Parity.LeftOdd:
				return CodeLeftOdd[num];
			case Parity.LeftEven:
				return CodeLeftEven[num];
			case Parity.Right:
				return CodeRight[num];
			default:
				throw new ArgumentException("Invalid parity for current encoding");
			}
		}

		protected string TranslatePattern(char digit, char parity)
		{
			switch (parity)
			{
			case 'o':
				return TranslatePattern(digit, Parity.LeftOdd);
			case 'e':
				return TranslatePattern(digit, Parity.LeftEven);
			case 'r':
				return TranslatePattern(digit, Parity.Right);
			default:
				throw new ArgumentException("Invalid parity code.");
			}
		}

		protected virtual int GetWeight()
		{
			return 1;
		}

		/// <summary>
		/// The first digit is not drawn as a pattern. It only selects which of the next five digits
		/// use the even table, while text[1] always uses the odd one. The body is 6×7 + 5 + 6×7 =
		/// 89 characters.
		/// </summary>
		protected virtual void InternalGetPattern(string text, char checkDigit, StringBuilder result)
		{
			string text2 = ManufacturerParity[text[0] - 48];
			result.Append(TranslatePattern(text[1], Parity.LeftOdd));
			result.Append(TranslatePattern(text[2], text2[0]));
			result.Append(TranslatePattern(text[3], text2[1]));
			result.Append(TranslatePattern(text[4], text2[2]));
			result.Append(TranslatePattern(text[5], text2[3]));
			result.Append(TranslatePattern(text[6], text2[4]));
			result.Append("snsns");
			result.Append(TranslatePattern(text[7], Parity.Right));
			result.Append(TranslatePattern(text[8], Parity.Right));
			result.Append(TranslatePattern(text[9], Parity.Right));
			result.Append(TranslatePattern(text[10], Parity.Right));
			result.Append(TranslatePattern(text[11], Parity.Right));
			result.Append(TranslatePattern(checkDigit, Parity.Right));
		}

		protected virtual string PrepareText(string text)
		{
			if (!EncoderBase.IsAllDigitsExact(text, 0, 12))
			{
				return null;
			}
			return text;
		}

		/// <summary>
		/// Layout: 9 quiet, 3 guard, 89 body, 3 guard and 9 quiet, 113 characters in all.
		/// DrawText's bar indexes count in these units.
		/// </summary>
		protected override string GetPattern()
		{
			string text = PrepareText(Text);
			if (text == null)
			{
				SetError(ErrorCode.CanNotEncode, 0);
				return null;
			}
			char checkDigit = GetCheckDigit(text);
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("sssssssss");
			stringBuilder.Append("nsn");
			InternalGetPattern(text, checkDigit, stringBuilder);
			stringBuilder.Append("nsn");
			stringBuilder.Append("sssssssss");
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Maps a range of module positions to drawing units. With NarrowBarWidth w, startBarIndex
		/// 12 starts 12w right of x and spans barCount·w.
		/// </summary>
		protected void DrawText(Graphics g, Brush brush, string text, int startBarIndex, int barCount, float x, float y, float height, float additionalWidth)
		{
			x += (float)startBarIndex * Options.NarrowBarWidth;
			float width = (float)barCount * Options.NarrowBarWidth;
			DrawText(g, brush, text, x, y, width, height, additionalWidth);
		}

		/// <summary>
		/// The first digit is printed over the left quiet zone (0–8). Digits 2–7 start at 12, after
		/// the guard. Digits 8–12 and the check digit start at 59 = 12 + 42 + 5, after the centre
		/// pattern.
		/// </summary>
		protected override void DrawText(Graphics g, Brush brush, float x, float y, SizeF size, string pattern)
		{
			string text = PrepareText(Text);
			int num = 0;
			DrawText(g, brush, text.Substring(0, 1), num, 9, x, y, size.Height, 0f);
			num += 9;
			num += 3;
			DrawText(g, brush, text.Substring(1, 6), num, 42, x, y, size.Height, 8f);
			num += 42;
			num += 5;
			DrawText(g, brush, text.Substring(7, 5) + GetCheckDigit(text), num, 42, x, y, size.Height, 8f);
		}

		protected enum Parity
		{
			LeftOdd,
			LeftEven,
			Right
		}
	}
}
