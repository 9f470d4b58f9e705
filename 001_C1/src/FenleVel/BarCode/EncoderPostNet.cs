/*
 * Encodes the digits of the text, plus a check digit, as PostNet bars of two heights. GetPattern
 * uses EncodeText to filter the digits and append the check digit. It then maps each digit to five
 * symbols and wraps them in 'N' and 'E'. GetBarHeight and DrawBar turn each symbol into a
 * bottom-aligned bar. RetrievePattern is virtual so the Planet encoder can swap the table.
 */
using System;
using System.Linq;
using System.Text;
using System.Drawing;

namespace C1.FenleVel.BarCode
{
    internal class EncoderPostNetOptions : BarEncoderOptionsBase
    {
        internal const float c_DefNarrowBarWidth = 6.25f;

        protected override float GetDefNarrowBarWidth()
        {
            return c_DefNarrowBarWidth;
        }
    }

    internal class EncoderPostNet : BarEncoderBase
	{
		internal const float c_FullBarHeight = 37.5f;

		internal const float c_HalfBarHeight = 15f;

		public EncoderPostNet(BarCodeRenderer owner) : base(owner)
		{
		}

		/// <summary>
		/// Non-digits are dropped without error. The check digit brings the digit sum up to a
		/// multiple of 10, so "123-45" gives "123455". Text with no digits yields an empty string.
		/// </summary>
		private string EncodeText(string text)
		{
			int num = 0;
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < text.Length; i++)
			{
				if (char.IsDigit(text[i]))
				{
					num += text[i] - 48;
					stringBuilder.Append(text[i]);
				}
			}
			int num2 = (10 - num % 10) % 10;
			if (stringBuilder.Length == 0)
			{
				return string.Empty;
			}
			stringBuilder.Append(num2);
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Each pattern has exactly two 'N' symbols among its five.
		/// </summary>
		protected virtual string RetrievePattern(char c)
		{
			switch (c)
			{
			case '0':
				return "NNnnn";
			case '1':
				return "nnnNN";
			case '2':
				return "nnNnN";
			case '3':
				return "nnNNn";
			case '4':
				return "nNnnN";
			case '5':
				return "nNnNn";
			case '6':
				return "nNNnn";
			case '7':
				return "NnnnN";
			case '8':
				return "NnnNn";
			case '9':
				return "NnNnn";
			default:
				throw new System.ArgumentException();
			}
		}

		/// <summary>
		/// 'E', the closing bar, counts one narrow width because nothing follows it. 'n' and 'N'
		/// count a bar plus a gap of equal width.
		/// </summary>
		protected override float GetBarWidth(char code)
		{
			switch (code)
			{
			case 'E':
				return Options.NarrowBarWidth;
			case 'n':
			case 'N':
				return Options.NarrowBarWidth * 2f;
			default:
				throw new System.ArgumentException();
			}
		}

		protected override float GetBarHeight(char code)
		{
			switch (code)
			{
			case 'E':
			case 'N':
				return c_FullBarHeight;
			case 'n':
				return c_HalfBarHeight;
			default:
				throw new System.ArgumentException();
			}
		}

		/// <summary>
		/// Bars share a bottom edge: the top moves down by the difference from full height, so a
		/// 15-high bar starts 22.5 below y. Each bar is NarrowBarWidth wide, and x advances by two
		/// widths, leaving one width of gap.
		/// </summary>
		protected override void DrawBar(Graphics g, Brush brush, char code, ref float x, float y)
		{
			float num = Options.NarrowBarWidth;
			float num2 = GetBarHeight(code);
			g.FillRectangle(brush, x, y + c_FullBarHeight - num2, num, num2);
			x += num * 2f;
		}

		protected internal override EncoderOptionsBase CreateOptions()
		{
			return new EncoderPostNetOptions();
		}

		/// <summary>
		/// For "12345" the pattern is 'N', six five-symbol groups and 'E', 32 symbols in all.
		/// </summary>
		protected override string GetPattern()
		{
			if (string.IsNullOrEmpty(Text))
			{
				return string.Empty;
			}
			string text = EncodeText(Text);
			if (string.IsNullOrEmpty(text))
			{
				return string.Empty;
			}
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("N");
			for (int i = 0; i < text.Length; i++)
			{
				stringBuilder.Append(RetrievePattern(text[i]));
			}
			stringBuilder.Append("E");
			return stringBuilder.ToString();
		}

        public EncoderPostNetOptions Options => (EncoderPostNetOptions)base.Options;
    }
}
