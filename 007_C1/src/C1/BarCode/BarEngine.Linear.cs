using System;
using System.Collections.Generic;
using System.Text;
using C1.Win.Interop;

namespace C1.BarCode
{
	/// <summary>
	/// Linear symbologies: each encoder writes its bars and caption into a RenderBuffer following
	/// the symbology's published tables; DrawLinear turns the buffer into rectangles.
	/// </summary>
	internal partial class BarEngine
	{
		#region tables
		private const string Code39Chars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%";
		/// <summary>Nine elements per character, bar first; a set bit is a wide element.</summary>
		private static readonly int[] Code39Patterns = {
			0x034, 0x121, 0x061, 0x160, 0x031, 0x130, 0x070, 0x025, 0x124, 0x064,
			0x109, 0x049, 0x148, 0x019, 0x118, 0x058, 0x00D, 0x10C, 0x04C, 0x01C,
			0x103, 0x043, 0x142, 0x013, 0x112, 0x052, 0x007, 0x106, 0x046, 0x016,
			0x181, 0x0C1, 0x1C0, 0x091, 0x190, 0x0D0, 0x085, 0x184, 0x0C4, 0x0A8,
			0x0A2, 0x08A, 0x02A };
		private const int Code39Star = 0x094;

		/// <summary>Code 93: the 43 Code 39 characters, the shifts ($) (%) (/) (+) as a-d, and the start/stop.</summary>
		private const string Code93Chars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%abcd*";
		/// <summary>Nine modules per character, bar first; a set bit is a dark module.</summary>
		private static readonly int[] Code93Patterns = {
			0x114, 0x148, 0x144, 0x142, 0x128, 0x124, 0x122, 0x150, 0x112, 0x10A,
			0x1A8, 0x1A4, 0x1A2, 0x194, 0x192, 0x18A, 0x168, 0x164, 0x162, 0x134,
			0x11A, 0x158, 0x14C, 0x146, 0x12C, 0x116, 0x1B4, 0x1B2, 0x1AC, 0x1A6,
			0x196, 0x19A, 0x16C, 0x166, 0x136, 0x13A, 0x12E, 0x1D4, 0x1D2, 0x1CA,
			0x16E, 0x176, 0x1AE, 0x126, 0x1DA, 0x1D6, 0x132, 0x15E };

		/// <summary>Full ASCII as pairs of Code 39 characters, indexed by ASCII code; '$' '%' '/' '+' shift.</summary>
		private static readonly string[] FullAscii = BuildFullAscii();

		/// <summary>Element widths in modules, bar first; 103-105 are the starts, 106 the stop.</summary>
		private static readonly string[] Code128Patterns = (
			"212222 222122 222221 121223 121322 131222 122213 122312 132212 221213 221312 231212 112232 122132 122231 113222 " +
			"123122 123221 223211 221132 221231 213212 223112 312131 311222 321122 321221 312212 322112 322211 212123 212321 " +
			"232121 111323 131123 131321 112313 132113 132311 211313 231113 231311 112133 112331 132131 113123 113321 133121 " +
			"313121 211331 231131 213113 213311 213131 311123 311321 331121 312113 312311 332111 314111 221411 431111 111224 " +
			"111422 121124 121421 141122 141221 112214 112412 122114 122411 142112 142211 241211 221114 413111 241112 134111 " +
			"111242 121142 121241 114212 124112 124211 411212 421112 421211 212141 214121 412121 111143 111341 131141 114113 " +
			"114311 411113 411311 113141 114131 311141 411131 211412 211214 211232 2331112").Split(' ');

		/// <summary>EAN/UPC set A (L) digits, space first; set C (R) uses the same widths bar first.</summary>
		private static readonly string[] EanL = { "3211", "2221", "2122", "1411", "1132", "1231", "1114", "1312", "1213", "3112" };
		/// <summary>EAN set B (G) digits, space first.</summary>
		private static readonly string[] EanG = { "1123", "1222", "2212", "1141", "2311", "1321", "4111", "2131", "3121", "2113" };
		/// <summary>EAN-13 parity of the left half by leading digit; a set bit (from bit 5) selects set B.</summary>
		private static readonly int[] Ean13Parity = { 0x00, 0x0B, 0x0D, 0x0E, 0x13, 0x19, 0x1C, 0x15, 0x16, 0x1A };
		/// <summary>UPC-E parity by number system and check digit; a set bit selects set B.</summary>
		private static readonly int[][] UpcEParity = {
			new[] { 0x38, 0x34, 0x32, 0x31, 0x2C, 0x26, 0x23, 0x2A, 0x29, 0x25 },
			new[] { 0x07, 0x0B, 0x0D, 0x0E, 0x13, 0x19, 0x1C, 0x15, 0x16, 0x1A } };
		/// <summary>Five-digit supplement parity by its check value; a set bit (from bit 4) selects set B.</summary>
		private static readonly int[] Supplement5Parity = { 0x18, 0x14, 0x12, 0x11, 0x0C, 0x06, 0x03, 0x0A, 0x09, 0x05 };

		/// <summary>2 of 5 digits: five elements, 2 = wide.</summary>
		private static readonly string[] TwoOfFive = { "11221", "21112", "12112", "22111", "11212", "21211", "12211", "11122", "21121", "12121" };

		private const string CodabarChars = "0123456789-$:/.+ABCD";
		/// <summary>Seven elements per character, bar first; a set bit is a wide element.</summary>
		private static readonly int[] CodabarPatterns = {
			0x003, 0x006, 0x009, 0x060, 0x012, 0x042, 0x021, 0x024, 0x030, 0x048,
			0x00C, 0x018, 0x045, 0x051, 0x054, 0x015, 0x01A, 0x029, 0x00B, 0x00E };

		/// <summary>POSTNET digits, five bars, 1 = tall.</summary>
		private static readonly string[] PostNetPatterns = { "11000", "00011", "00101", "00110", "01001", "01010", "01100", "10001", "10010", "10100" };

		private const string Rm4sccChars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
		/// <summary>RM4SCC half patterns: the row of a character gives its ascenders, the column its descenders.</summary>
		private static readonly string[] Rm4sccHalves = { "0011", "0101", "0110", "1001", "1010", "1100" };
		#endregion

		#region families
		internal static bool IsLinear(BarStyle style)
		{
			switch (style)
			{
				case BarStyle.cbsAnsi39:
				case BarStyle.cbsAnsi39x:
				case BarStyle.cbsCode39:
				case BarStyle.cbsCode39x:
				case BarStyle.cbsCode2Of5:
				case BarStyle.cbsCode25Intlv:
				case BarStyle.cbsCode25Mat:
				case BarStyle.cbsCode128A:
				case BarStyle.cbsCode128B:
				case BarStyle.cbsCode128C:
				case BarStyle.cbsCode128Auto:
				case BarStyle.cbsUccEan128:
				case BarStyle.cbsCode93:
				case BarStyle.cbsCode93x:
				case BarStyle.cbsMsi:
				case BarStyle.cbsPostNet:
				case BarStyle.cbsCodabar:
				case BarStyle.cbsEan8:
				case BarStyle.cbsEan13:
				case BarStyle.cbsUpcA:
				case BarStyle.cbsUpcE0:
				case BarStyle.cbsUpcE1:
				case BarStyle.cbsSupplement2:
				case BarStyle.cbsSupplement5:
				case BarStyle.cbsRm4Scc:
				case BarStyle.cbsIntelligentMail:
					return true;
			}
			return false;
		}

		private static bool IsTwoWidth(BarStyle style)
		{
			switch (style)
			{
				case BarStyle.cbsAnsi39:
				case BarStyle.cbsAnsi39x:
				case BarStyle.cbsCode39:
				case BarStyle.cbsCode39x:
				case BarStyle.cbsCode2Of5:
				case BarStyle.cbsCode25Intlv:
				case BarStyle.cbsCode25Mat:
				case BarStyle.cbsMsi:
				case BarStyle.cbsCodabar:
					return true;
			}
			return false;
		}

		private static bool IsEanUpc(BarStyle style)
		{
			return style == BarStyle.cbsEan8 || style == BarStyle.cbsEan13 || style == BarStyle.cbsUpcA
				|| style == BarStyle.cbsUpcE0 || style == BarStyle.cbsUpcE1;
		}

		private double Module
		{
			get { return IsAutoModuleSize || FixedModuleSize <= 0 ? BarWidth : FixedModuleSize; }
		}

		/// <summary>
		/// Widths by index for the buffer items: narrow and wide for two-width codes, one to four
		/// modules for the others.
		/// </summary>
		private float[] LinearWidths(BarStyle style)
		{
			float m = (float)Module;
			if (IsTwoWidth(style))
			{
				return new float[] { m, (float)(m * NWRatio) };
			}
			return new float[] { m, 2 * m, 3 * m, 4 * m };
		}

		private static double LinearWidth(RenderBuffer buffer, float[] widths)
		{
			double width = 0;
			foreach (RenderBuffer.BufferItem item in buffer.Items)
			{
				width += item.GetWidth(widths);
			}
			return width;
		}

		private double LinearDefaultHeight()
		{
			return Module * 40;
		}

		/// <summary>
		/// EAN/UPC captions below the bars are split into the groups between the guard bars.
		/// </summary>
		private bool IsGroupedCaptionMode
		{
			get { return CaptionGrouping && CaptionPos == BarCodeCaptionPosition.Below && IsEanUpc(CodeType); }
		}
		#endregion

		#region drawing
		/// <summary>
		/// Draws the buffer from (left, top); returns the width drawn. Guard bars run into the
		/// caption area when the caption is grouped, and each caption group is centred under its
		/// bars.
		/// </summary>
		private double DrawLinear(IDrawingDevice dc, RenderBuffer buffer, double left, double top, double height, double captionHeight)
		{
			float[] widths = LinearWidths(CodeType);
			bool grouped = captionHeight > 0 && IsGroupedCaptionMode;
			double x = left;
			double groupStart = left;
			foreach (RenderBuffer.BufferItem item in buffer.Items)
			{
				double w = item.GetWidth(widths);
				RenderBuffer.BarItem bar = item as RenderBuffer.BarItem;
				RenderBuffer.BarItemS2 postal = item as RenderBuffer.BarItemS2;
				RenderBuffer.BarItemS4 state = item as RenderBuffer.BarItemS4;
				RenderBuffer.CaptionItem caption = item as RenderBuffer.CaptionItem;
				if (bar != null && bar.Black)
				{
					double extra = grouped && bar.IsGuardbar ? captionHeight / 2 : 0;
					dc.FillRectangle(new Rect(x, top, w, height + extra));
				}
				else if (postal != null)
				{
					double h = postal.Tall ? height : height * 0.4;
					dc.FillRectangle(new Rect(x, top + height - h, widths[0], h));
				}
				else if (state != null)
				{
					// 0 tracker, 1 ascender, 2 descender, 3 full height.
					double third = height / 3;
					double y1 = (state.Code & 1) != 0 ? 0 : third;
					double y2 = (state.Code & 2) != 0 ? height : 2 * third;
					dc.FillRectangle(new Rect(x, top + y1, widths[0], y2 - y1));
				}
				else if (item is RenderBuffer.CaptionStartItem)
				{
					groupStart = x;
				}
				else if (caption != null && grouped)
				{
					double textWidth = dc.MeasureString(caption.Caption).Width;
					dc.DrawString(caption.Caption, new Point(groupStart + (x - groupStart - textWidth) / 2, top + height));
				}
				x += w;
			}
			return x - left;
		}
		#endregion

		#region encoders
		/// <summary>
		/// Encodes the text of the current style; characters outside the symbology raise
		/// BarCodeException (BadValue), wrong lengths IncorrectDataLength.
		/// </summary>
		private RenderBuffer EncodeLinear(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				throw new BarCodeException(BarCodeException.EnumErrorCode.NotHaveValue);
			}
			RenderBuffer buffer = new RenderBuffer();
			switch (CodeType)
			{
				case BarStyle.cbsAnsi39:
				case BarStyle.cbsCode39:
					EncodeCode39(buffer, text, text);
					break;
				case BarStyle.cbsAnsi39x:
				case BarStyle.cbsCode39x:
					EncodeCode39(buffer, ToFullAscii(text, "$%/+"), text);
					break;
				case BarStyle.cbsCode93:
					EncodeCode93(buffer, text, text);
					break;
				case BarStyle.cbsCode93x:
					EncodeCode93(buffer, ToFullAscii(text, "abcd"), text);
					break;
				case BarStyle.cbsCode128A:
				case BarStyle.cbsCode128B:
				case BarStyle.cbsCode128C:
				case BarStyle.cbsCode128Auto:
				case BarStyle.cbsUccEan128:
					EncodeCode128(buffer, text);
					break;
				case BarStyle.cbsCode2Of5:
				case BarStyle.cbsCode25Mat:
					EncodeTwoOfFive(buffer, Digits(text));
					break;
				case BarStyle.cbsCode25Intlv:
					EncodeInterleaved(buffer, Digits(text));
					break;
				case BarStyle.cbsMsi:
					EncodeMsi(buffer, Digits(text));
					break;
				case BarStyle.cbsCodabar:
					EncodeCodabar(buffer, text);
					break;
				case BarStyle.cbsPostNet:
					EncodePostNet(buffer, Digits(text));
					break;
				case BarStyle.cbsEan8:
				case BarStyle.cbsEan13:
				case BarStyle.cbsUpcA:
					EncodeEan(buffer, Digits(text));
					break;
				case BarStyle.cbsUpcE0:
				case BarStyle.cbsUpcE1:
					EncodeUpcE(buffer, Digits(text));
					break;
				case BarStyle.cbsSupplement2:
				case BarStyle.cbsSupplement5:
					EncodeSupplement(buffer, Digits(text));
					break;
				case BarStyle.cbsRm4Scc:
					EncodeRm4scc(buffer, text.ToUpperInvariant());
					break;
				case BarStyle.cbsIntelligentMail:
					EncodeIntelligentMail(buffer, Digits(text));
					break;
			}
			buffer.RenderComplete();
			return buffer;
		}

		private static string Digits(string text)
		{
			foreach (char ch in text)
			{
				if (ch < '0' || ch > '9')
				{
					throw new BarCodeException(BarCodeException.EnumErrorCode.BadValue);
				}
			}
			return text;
		}

		/// <summary>
		/// Appends elements given as widths in modules (1-4), alternating from bar or space.
		/// </summary>
		private static void AppendElements(IBarcodeRenderBuffer buffer, string widths, bool barFirst)
		{
			StringBuilder sb = new StringBuilder(widths.Length);
			bool bar = barFirst;
			foreach (char ch in widths)
			{
				int w = ch - '0';
				sb.Append(bar ? (char)('4' + w) : (char)('0' + w - 1));
				bar = !bar;
			}
			buffer.AppendPattern505(sb.ToString());
		}

		/// <summary>
		/// Appends a bit pattern of narrow (0) and wide (1) elements, most significant bit first.
		/// </summary>
		private static void AppendWide(IBarcodeRenderBuffer buffer, int pattern, int count, bool barFirst)
		{
			StringBuilder sb = new StringBuilder(count);
			for (int i = count - 1; i >= 0; i--)
			{
				sb.Append((pattern >> i & 1) != 0 ? '2' : '1');
			}
			AppendElements(buffer, sb.ToString(), barFirst);
		}

		private static string[] BuildFullAscii()
		{
			string[] map = new string[128];
			for (int c = 0; c < 128; c++)
			{
				char ch = (char)c;
				if ((ch >= '0' && ch <= '9') || (ch >= 'A' && ch <= 'Z') || ch == ' ' || ch == '-' || ch == '.')
					map[c] = ch.ToString();
				else if (c == 0)
					map[c] = "%U";
				else if (c <= 26)
					map[c] = "$" + (char)('A' + c - 1);
				else if (c <= 31)
					map[c] = "%" + (char)('A' + c - 27);
				else if (ch >= '!' && ch <= ',' || ch == '/')
					map[c] = "/" + (char)('A' + c - '!');
				else if (ch == ':')
					map[c] = "/Z";
				else if (ch >= ';' && ch <= '?')
					map[c] = "%" + (char)('F' + c - ';');
				else if (ch == '@')
					map[c] = "%V";
				else if (ch >= '[' && ch <= '_')
					map[c] = "%" + (char)('K' + c - '[');
				else if (ch == '`')
					map[c] = "%W";
				else if (ch >= 'a' && ch <= 'z')
					map[c] = "+" + (char)('A' + c - 'a');
				else
					map[c] = "%" + (char)('P' + c - '{');
			}
			return map;
		}

		/// <summary>
		/// Rewrites any ASCII text with the full ASCII pairs; shifts gives the characters that
		/// stand for $ % / + in the target symbology.
		/// </summary>
		private static string ToFullAscii(string text, string shifts)
		{
			StringBuilder sb = new StringBuilder();
			foreach (char ch in text)
			{
				if (ch > 127)
				{
					throw new BarCodeException(BarCodeException.EnumErrorCode.BadValue);
				}
				string pair = FullAscii[ch];
				if (pair.Length == 2)
				{
					sb.Append(shifts["$%/+".IndexOf(pair[0])]).Append(pair[1]);
				}
				else
				{
					sb.Append(pair);
				}
			}
			return sb.ToString();
		}

		private void EncodeCode39(IBarcodeRenderBuffer buffer, string data, string label)
		{
			int sum = 0;
			AppendWide(buffer, Code39Star, 9, true);
			foreach (char ch in data)
			{
				int index = Code39Chars.IndexOf(ch);
				if (index < 0)
				{
					throw new BarCodeException(BarCodeException.EnumErrorCode.BadValue);
				}
				sum += index;
				AppendElements(buffer, "1", false);
				AppendWide(buffer, Code39Patterns[index], 9, true);
			}
			if (CheckSumEnabled)
			{
				AppendElements(buffer, "1", false);
				AppendWide(buffer, Code39Patterns[sum % 43], 9, true);
			}
			AppendElements(buffer, "1", false);
			AppendWide(buffer, Code39Star, 9, true);
			foreach (char ch in label)
			{
				buffer.AppendLabel(ch);
			}
		}

		private static void AppendCode93(IBarcodeRenderBuffer buffer, int index)
		{
			// Nine one-module cells turned into runs of bars and spaces.
			int pattern = Code93Patterns[index];
			StringBuilder runs = new StringBuilder();
			int run = 1;
			for (int i = 7; i >= 0; i--)
			{
				if ((pattern >> i & 1) == (pattern >> (i + 1) & 1))
				{
					run++;
				}
				else
				{
					runs.Append((char)('0' + run));
					run = 1;
				}
			}
			runs.Append((char)('0' + run));
			AppendElements(buffer, runs.ToString(), true);
		}

		private static void EncodeCode93(IBarcodeRenderBuffer buffer, string data, string label)
		{
			List<int> values = new List<int>();
			foreach (char ch in data)
			{
				int index = Code93Chars.IndexOf(ch);
				if (index < 0 || index == 47 || (ch >= 'a' && ch <= 'd' && data == label))
				{
					throw new BarCodeException(BarCodeException.EnumErrorCode.BadValue);
				}
				values.Add(index);
			}
			// Check characters C (weights 1-20) and K (weights 1-15), counted from the right.
			for (int k = 0; k < 2; k++)
			{
				int max = k == 0 ? 20 : 15;
				int sum = 0;
				for (int i = values.Count - 1, weight = 1; i >= 0; i--, weight = weight % max + 1)
				{
					sum += values[i] * weight;
				}
				values.Add(sum % 47);
			}
			AppendCode93(buffer, 47);
			foreach (int value in values)
			{
				AppendCode93(buffer, value);
			}
			AppendCode93(buffer, 47);
			AppendElements(buffer, "1", true);
			foreach (char ch in label)
			{
				buffer.AppendLabel(ch);
			}
		}

		private void EncodeCode128(IBarcodeRenderBuffer buffer, string text)
		{
			string data = text;
			bool fnc1 = CodeType == BarStyle.cbsUccEan128;
			if (fnc1)
			{
				// Application identifiers are printed in parentheses but not encoded; FNC1 ends
				// data of variable length that another AI follows.
				data = InnerRSSExpanded.ElementString(data);
			}
			byte[] bytes = InnerBarCodeBase.StringToByteArray(data, Encoding.GetEncoding(1252));
			int start;
			switch (CodeType)
			{
				case BarStyle.cbsCode128A: start = 103; break;
				case BarStyle.cbsCode128B: start = 104; break;
				case BarStyle.cbsCode128C: start = 105; break;
				default: start = -1; break;
			}
			List<int> codes = Code128Codes(bytes, start, fnc1);
			foreach (int code in codes)
			{
				AppendElements(buffer, Code128Patterns[code], true);
			}
			foreach (char ch in text)
			{
				if (ch >= ' ' && ch < SpecialCharFrom)
				{
					buffer.AppendLabel(ch);
				}
			}
		}

		internal static string Code128Pattern(int code)
		{
			return Code128Patterns[code];
		}

		private const char SpecialCharFrom = '\u2000';
		private const byte Fnc1Byte = 0xF0;

		/// <summary>
		/// Code 128 symbol values from start to stop, check character included. start is 103-105
		/// for a fixed code set, or -1 to choose sets as the data goes: set C for runs of four or
		/// more digits, otherwise B, or A for control characters. Byte 0xF0 (U+2000) is FNC1.
		/// </summary>
		internal static List<int> Code128Codes(byte[] data, int start, bool leadingFnc1)
		{
			List<int> codes = new List<int>();
			bool auto = start < 0;
			int set = auto ? 0 : start - 103; // 0 = A, 1 = B, 2 = C
			int i = 0;
			if (auto)
			{
				set = DigitRun(data, 0) >= 4 || (leadingFnc1 && DigitRun(data, 0) >= 2) ? 2 : ChooseAB(data, 0);
			}
			codes.Add(103 + set);
			if (leadingFnc1)
			{
				codes.Add(102);
			}
			while (i < data.Length)
			{
				if (auto)
				{
					int run = DigitRun(data, i);
					int wanted = set;
					if (set == 2 && run < 2 && data[i] != Fnc1Byte)
						wanted = ChooseAB(data, i);
					else if (set != 2 && run >= 4 && (i + run == data.Length || run >= 6))
						wanted = run % 2 == 0 ? 2 : set;
					else if (set != 2 && !Fits(data[i], set))
						wanted = ChooseAB(data, i);
					if (wanted != set)
					{
						codes.Add(wanted == 2 ? 99 : wanted == 1 ? 100 : 101);
						set = wanted;
					}
				}
				byte b = data[i];
				if (b == Fnc1Byte)
				{
					codes.Add(102);
					i++;
				}
				else if (set == 2)
				{
					if (i + 1 >= data.Length || !IsDigit(b) || !IsDigit(data[i + 1]))
					{
						throw new BarCodeException(BarCodeException.EnumErrorCode.IncorrectCode128Selector);
					}
					codes.Add((b - '0') * 10 + data[i + 1] - '0');
					i += 2;
				}
				else
				{
					if (!Fits(b, set))
					{
						throw new BarCodeException(BarCodeException.EnumErrorCode.BadValue);
					}
					codes.Add(set == 0 ? (b < 32 ? b + 64 : b - 32) : b - 32);
					i++;
				}
			}
			int sum = codes[0];
			for (int k = 1; k < codes.Count; k++)
			{
				sum += codes[k] * k;
			}
			codes.Add(sum % 103);
			codes.Add(106);
			return codes;
		}

		private static bool IsDigit(byte b)
		{
			return b >= '0' && b <= '9';
		}

		private static int DigitRun(byte[] data, int from)
		{
			int i = from;
			while (i < data.Length && IsDigit(data[i]))
			{
				i++;
			}
			return i - from;
		}

		private static bool Fits(byte b, int set)
		{
			return set == 0 ? b < 96 : b >= 32 && b < 128;
		}

		/// <summary>Set A when a control character comes before any lower-case letter, else B.</summary>
		private static int ChooseAB(byte[] data, int from)
		{
			for (int i = from; i < data.Length; i++)
			{
				if (data[i] < 32)
					return 0;
				if (data[i] >= 96 && data[i] < 128)
					return 1;
			}
			return 1;
		}

		/// <summary>Modulo 10 check digit with weights 3 and 1 from the rightmost digit.</summary>
		private static int Mod10Weighted(string digits)
		{
			int sum = 0;
			for (int i = digits.Length - 1, weight = 3; i >= 0; i--, weight = 4 - weight)
			{
				sum += (digits[i] - '0') * weight;
			}
			return (10 - sum % 10) % 10;
		}

		private void EncodeTwoOfFive(IBarcodeRenderBuffer buffer, string digits)
		{
			string data = CheckSumEnabled ? digits + Mod10Weighted(digits) : digits;
			bool matrix = CodeType == BarStyle.cbsCode25Mat;
			// Industrial: bars carry the data with narrow spaces; matrix: bar-space-bar-space-bar.
			AppendElements(buffer, matrix ? "211111" : "212111", true);
			foreach (char ch in data)
			{
				string pattern = TwoOfFive[ch - '0'];
				if (matrix)
				{
					AppendElements(buffer, pattern + "1", true);
				}
				else
				{
					foreach (char w in pattern)
					{
						AppendElements(buffer, w + "1", true);
					}
				}
			}
			AppendElements(buffer, matrix ? "21111" : "21112", true);
			foreach (char ch in digits)
			{
				buffer.AppendLabel(ch);
			}
		}

		private void EncodeInterleaved(IBarcodeRenderBuffer buffer, string digits)
		{
			string data = CheckSumEnabled ? digits + Mod10Weighted(digits) : digits;
			if (data.Length % 2 != 0)
			{
				throw new BarCodeException(BarCodeException.EnumErrorCode.IncorrectDataLength);
			}
			AppendElements(buffer, "1111", true);
			for (int i = 0; i < data.Length; i += 2)
			{
				string bars = TwoOfFive[data[i] - '0'];
				string spaces = TwoOfFive[data[i + 1] - '0'];
				StringBuilder sb = new StringBuilder(10);
				for (int k = 0; k < 5; k++)
				{
					sb.Append(bars[k]).Append(spaces[k]);
				}
				AppendElements(buffer, sb.ToString(), true);
			}
			AppendElements(buffer, "211", true);
			foreach (char ch in digits)
			{
				buffer.AppendLabel(ch);
			}
		}

		/// <summary>MSI: four bits per digit (1 = wide bar, narrow space), modulo 10 (Luhn) check digit.</summary>
		private void EncodeMsi(IBarcodeRenderBuffer buffer, string digits)
		{
			int sum = 0;
			for (int i = digits.Length - 1, odd = 1; i >= 0; i--, odd ^= 1)
			{
				int d = (digits[i] - '0') * (odd == 1 ? 2 : 1);
				sum += d / 10 + d % 10;
			}
			string data = CheckSumEnabled ? digits + (10 - sum % 10) % 10 : digits;
			AppendElements(buffer, "21", true);
			foreach (char ch in data)
			{
				int value = ch - '0';
				for (int bit = 3; bit >= 0; bit--)
				{
					AppendElements(buffer, (value >> bit & 1) != 0 ? "21" : "12", true);
				}
			}
			AppendElements(buffer, "121", true);
			foreach (char ch in digits)
			{
				buffer.AppendLabel(ch);
			}
		}

		/// <summary>Codabar: start and stop A-D are taken from the text or default to A.</summary>
		private void EncodeCodabar(IBarcodeRenderBuffer buffer, string text)
		{
			string data = text.ToUpperInvariant();
			if (data.Length < 2 || "ABCD".IndexOf(data[0]) < 0 || "ABCD".IndexOf(data[data.Length - 1]) < 0)
			{
				data = "A" + data + "A";
			}
			for (int i = 0; i < data.Length; i++)
			{
				int index = CodabarChars.IndexOf(data[i]);
				bool startStop = i == 0 || i == data.Length - 1;
				if (index < 0 || (index >= 16) != startStop)
				{
					throw new BarCodeException(BarCodeException.EnumErrorCode.BadValue);
				}
				if (i > 0)
				{
					AppendElements(buffer, "1", false);
				}
				AppendWide(buffer, CodabarPatterns[index], 7, true);
			}
			foreach (char ch in text)
			{
				buffer.AppendLabel(ch);
			}
		}

		private static void EncodePostNet(IBarcodeRenderBuffer buffer, string digits)
		{
			if (digits.Length != 5 && digits.Length != 9 && digits.Length != 11)
			{
				throw new BarCodeException(BarCodeException.EnumErrorCode.IncorrectDataLength);
			}
			int sum = 0;
			StringBuilder bars = new StringBuilder("1");
			foreach (char ch in digits)
			{
				sum += ch - '0';
				bars.Append(PostNetPatterns[ch - '0']);
			}
			bars.Append(PostNetPatterns[(10 - sum % 10) % 10]).Append("1*");
			buffer.AppendPatternS2(bars.ToString());
			foreach (char ch in digits)
			{
				buffer.AppendLabel(ch);
			}
		}

		/// <summary>
		/// Checks the length of an EAN/UPC number: the data digits, optionally followed by their
		/// check digit, which must then be right. Returns the number with its check digit.
		/// </summary>
		private static string WithCheckDigit(string digits, int dataLength)
		{
			if (digits.Length != dataLength && digits.Length != dataLength + 1)
			{
				throw new BarCodeException(BarCodeException.EnumErrorCode.IncorrectDataLength);
			}
			string data = digits.Substring(0, dataLength);
			string full = data + Mod10Weighted(data);
			if (digits.Length == dataLength + 1 && digits != full)
			{
				throw new BarCodeException(BarCodeException.EnumErrorCode.BadValue);
			}
			return full;
		}

		private void AppendOutsideGap(IBarcodeRenderBuffer buffer)
		{
			if (IsGroupedCaptionMode)
			{
				buffer.AppendPattern505("32");
			}
		}

		private void EncodeEan(IBarcodeRenderBuffer buffer, string digits)
		{
			string number;
			int parity = 0;
			switch (CodeType)
			{
				case BarStyle.cbsEan8:
					number = WithCheckDigit(digits, 7);
					break;
				case BarStyle.cbsUpcA:
					number = "0" + WithCheckDigit(digits, 11);
					break;
				default:
					number = WithCheckDigit(digits, 12);
					parity = Ean13Parity[number[0] - '0'];
					break;
			}
			bool upcA = CodeType == BarStyle.cbsUpcA;
			int half = number.Length == 8 ? 4 : 6;
			int first = number.Length == 8 ? 0 : 1;
			if (first == 1)
			{
				buffer.AppendLabel(number[upcA ? 1 : 0]);
				AppendOutsideGap(buffer);
			}
			buffer.GuardBar(true);
			AppendElements(buffer, "111", true);
			buffer.GuardBar(false);
			for (int i = 0; i < half; i++)
			{
				int d = number[first + i] - '0';
				bool setB = (parity >> (half - 1 - i) & 1) != 0;
				AppendElements(buffer, setB ? EanG[d] : EanL[d], false);
				if (!(upcA && i == 0))
					buffer.AppendLabel(number[first + i]);
			}
			buffer.GuardBar(true);
			AppendElements(buffer, "11111", false);
			buffer.GuardBar(false);
			for (int i = 0; i < half; i++)
			{
				int d = number[first + half + i] - '0';
				AppendElements(buffer, EanL[d], true);
				if (!(upcA && i == half - 1))
					buffer.AppendLabel(number[first + half + i]);
			}
			buffer.GuardBar(true);
			AppendElements(buffer, "111", true);
			buffer.GuardBar(false);
			if (upcA)
			{
				buffer.AppendLabel(number[number.Length - 1]);
				AppendOutsideGap(buffer);
			}
		}

		/// <summary>
		/// UPC-E: six digits (optionally with the check digit) in number system 0 (E0) or 1 (E1);
		/// the check digit comes from the expanded UPC-A number and sets the parities.
		/// </summary>
		private void EncodeUpcE(IBarcodeRenderBuffer buffer, string digits)
		{
			if (digits.Length != 6 && digits.Length != 7)
			{
				throw new BarCodeException(BarCodeException.EnumErrorCode.IncorrectDataLength);
			}
			int system = CodeType == BarStyle.cbsUpcE1 ? 1 : 0;
			string d = digits.Substring(0, 6);
			string expanded;
			switch (d[5])
			{
				case '0':
				case '1':
				case '2':
					expanded = d.Substring(0, 2) + d[5] + "0000" + d.Substring(2, 3);
					break;
				case '3':
					expanded = d.Substring(0, 3) + "00000" + d.Substring(3, 2);
					break;
				case '4':
					expanded = d.Substring(0, 4) + "00000" + d[4];
					break;
				default:
					expanded = d.Substring(0, 5) + "0000" + d[5];
					break;
			}
			int check = Mod10Weighted(system + expanded);
			if (digits.Length == 7 && digits[6] - '0' != check)
			{
				throw new BarCodeException(BarCodeException.EnumErrorCode.BadValue);
			}
			int parity = UpcEParity[system][check];
			buffer.AppendLabel((char)('0' + system));
			AppendOutsideGap(buffer);
			buffer.GuardBar(true);
			AppendElements(buffer, "111", true);
			buffer.GuardBar(false);
			for (int i = 0; i < 6; i++)
			{
				int digit = d[i] - '0';
				AppendElements(buffer, (parity >> (5 - i) & 1) != 0 ? EanG[digit] : EanL[digit], false);
				buffer.AppendLabel(d[i]);
			}
			buffer.GuardBar(true);
			AppendElements(buffer, "111111", false);
			buffer.GuardBar(false);
			buffer.AppendLabel((char)('0' + check));
			AppendOutsideGap(buffer);
		}

		/// <summary>The two- or five-digit add-on of EAN/UPC.</summary>
		private void EncodeSupplement(IBarcodeRenderBuffer buffer, string digits)
		{
			int parity;
			int count = CodeType == BarStyle.cbsSupplement2 ? 2 : 5;
			if (digits.Length != count)
			{
				throw new BarCodeException(BarCodeException.EnumErrorCode.IncorrectDataLength);
			}
			if (count == 2)
			{
				parity = new[] { 0x0, 0x1, 0x2, 0x3 }[int.Parse(digits) % 4];
			}
			else
			{
				int sum = 0;
				for (int i = 0; i < 5; i++)
				{
					sum += (digits[i] - '0') * (i % 2 == 0 ? 3 : 9);
				}
				parity = Supplement5Parity[sum % 10];
			}
			AppendElements(buffer, "112", true);
			for (int i = 0; i < count; i++)
			{
				if (i > 0)
				{
					AppendElements(buffer, "11", false);
				}
				int d = digits[i] - '0';
				AppendElements(buffer, (parity >> (count - 1 - i) & 1) != 0 ? EanG[d] : EanL[d], false);
				buffer.AppendLabel(digits[i]);
			}
		}

		private static void EncodeRm4scc(IBarcodeRenderBuffer buffer, string text)
		{
			StringBuilder states = new StringBuilder("1");
			int rows = 0, columns = 0;
			foreach (char ch in text)
			{
				int index = Rm4sccChars.IndexOf(ch);
				if (index < 0)
				{
					throw new BarCodeException(BarCodeException.EnumErrorCode.BadValue);
				}
				// Rows and columns count from 1; the check character's are the sums modulo 6,
				// with 0 standing for 6.
				rows += index / 6 + 1;
				columns += index % 6 + 1;
				AppendRm4scc(states, index);
				buffer.AppendLabel(ch);
			}
			AppendRm4scc(states, (rows + 5) % 6 * 6 + (columns + 5) % 6);
			states.Append("3*");
			buffer.AppendPatternS4(states.ToString());
		}

		private static void AppendRm4scc(StringBuilder states, int index)
		{
			string top = Rm4sccHalves[index / 6];
			string bottom = Rm4sccHalves[index % 6];
			for (int i = 0; i < 4; i++)
			{
				states.Append((char)('0' + (top[i] - '0') + 2 * (bottom[i] - '0')));
			}
		}
		/// <summary>
		/// Intelligent Mail bar positions of the 13 bits (least significant first) of characters A-J,
		/// with A for an ascender and D for a descender.
		/// </summary>
		private static readonly int[][] ImbBarPositions = {
			new[] { 2, 6, 13, 16, 21, 30, 34, 40, 45, 48, 52, 56, 62 },
			new[] { 22, 18, 39, 41, 11, 57, 54, 50, 7, 32, 2, 62, 26 },
			new[] { 40, 35, 57, 52, 49, 7, 24, 17, 3, 63, 29, 44, 12 },
			new[] { 47, 5, 35, 39, 30, 42, 15, 60, 20, 10, 65, 54, 23 },
			new[] { 20, 41, 46, 1, 8, 51, 29, 61, 34, 15, 25, 37, 58 },
			new[] { 51, 25, 19, 64, 56, 4, 44, 31, 28, 36, 47, 11, 6 },
			new[] { 33, 37, 21, 9, 17, 49, 59, 14, 64, 26, 42, 4, 53 },
			new[] { 60, 14, 1, 27, 38, 61, 10, 24, 50, 55, 19, 32, 45 },
			new[] { 27, 46, 65, 59, 31, 12, 16, 43, 55, 5, 9, 22, 36 },
			new[] { 63, 58, 53, 48, 43, 38, 33, 28, 23, 18, 13, 8, 3 } };
		private static readonly string[] ImbBarTypes = {
			"ADADAADDDAAAD", "ADADADAAAADAD", "ADADADDAADADA", "AAADDADAADDDA", "DADADADDAAADA",
			"DDAADDAADDDDA", "DADDDDAADADAD", "DDDDAAAADADDA", "AAADDDADDDADA", "ADADADAADADAD" };
		private static readonly int[] Imb5of13 = BuildNof13(5, 1287);
		private static readonly int[] Imb2of13 = BuildNof13(2, 78);

		/// <summary>
		/// The n-of-13 character tables: each pattern is followed by its bit reverse, and the
		/// palindromes fill the table from the end.
		/// </summary>
		private static int[] BuildNof13(int n, int length)
		{
			int[] table = new int[length];
			int low = 0, high = length - 1;
			for (int count = 0; count < 8192; count++)
			{
				int bits = 0, reverse = 0;
				for (int b = 0; b < 13; b++)
				{
					bits += count >> b & 1;
					reverse |= (count >> b & 1) << (12 - b);
				}
				if (bits != n || reverse < count)
					continue;
				if (reverse == count)
					table[high--] = count;
				else
				{
					table[low++] = count;
					table[low++] = reverse;
				}
			}
			return table;
		}

		/// <summary>
		/// USPS Intelligent Mail: a 20-digit tracking code and a 0, 5, 9 or 11-digit routing code,
		/// packed into one number, protected by an 11-bit CRC and spread over 65 four-state bars.
		/// </summary>
		private static void EncodeIntelligentMail(IBarcodeRenderBuffer buffer, string digits)
		{
			int routingLength = digits.Length - 20;
			if (routingLength != 0 && routingLength != 5 && routingLength != 9 && routingLength != 11)
			{
				throw new BarCodeException(BarCodeException.EnumErrorCode.IncorrectDataLength);
			}
			if (digits[1] > '4')
			{
				throw new BarCodeException(BarCodeException.EnumErrorCode.BadValue);
			}
			Integer value = new Integer(0);
			if (routingLength > 0)
			{
				value = new Integer(digits.Substring(20)) + 1;
				if (routingLength >= 9)
					value = value + 100000;
				if (routingLength == 11)
					value = value + 1000000000;
			}
			value = value * 10 + (digits[0] - '0');
			value = value * 5 + (digits[1] - '0');
			for (int i = 2; i < 20; i++)
			{
				value = value * 10 + (digits[i] - '0');
			}

			byte[] bytes = new byte[13];
			Integer rest = value;
			for (int i = 12; i >= 0; i--)
			{
				bytes[i] = (byte)(long)(rest % 256);
				rest = rest / 256;
			}
			int fcs = 0x7FF;
			for (int i = 0; i < 13; i++)
			{
				// The two unused top bits of the first byte are skipped.
				int data = bytes[i] << (i == 0 ? 5 : 3);
				for (int bit = i == 0 ? 2 : 0; bit < 8; bit++)
				{
					fcs = ((fcs ^ data) & 0x400) != 0 ? (fcs << 1) ^ 0xF35 : fcs << 1;
					fcs &= 0x7FF;
					data <<= 1;
				}
			}

			int[] codewords = new int[10];
			codewords[9] = (int)(long)(value % 636);
			value = value / 636;
			for (int i = 8; i > 0; i--)
			{
				codewords[i] = (int)(long)(value % 1365);
				value = value / 1365;
			}
			codewords[0] = (int)(long)value;
			codewords[9] *= 2;
			if ((fcs >> 10 & 1) != 0)
				codewords[0] += 659;

			int[] states = new int[65];
			for (int i = 0; i < 10; i++)
			{
				int character = codewords[i] < 1287 ? Imb5of13[codewords[i]] : Imb2of13[codewords[i] - 1287];
				if ((fcs >> i & 1) != 0)
					character = ~character & 0x1FFF;
				for (int j = 0; j < 13; j++)
				{
					if ((character >> j & 1) != 0)
						states[ImbBarPositions[i][j] - 1] |= ImbBarTypes[i][j] == 'A' ? 1 : 2;
				}
			}
			StringBuilder sb = new StringBuilder(66);
			foreach (int state in states)
			{
				sb.Append((char)('0' + state));
			}
			buffer.AppendPatternS4(sb.Append('*').ToString());
			foreach (char ch in digits)
			{
				buffer.AppendLabel(ch);
			}
		}
		#endregion
	}
}
