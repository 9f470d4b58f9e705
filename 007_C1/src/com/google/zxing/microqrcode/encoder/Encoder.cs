using System;
using System.Collections;
using System.Text;
using BitArray = ZXing.Common.BitArray;
using ZXing.Common.ReedSolomon;
using ZXing.QrCode.Internal;
using Version = com.google.zxing.microqrcode.common.Version;
using EncodeHintType = com.google.zxing.EncodeHintType;
using WriterException = com.google.zxing.WriterException;

namespace com.google.zxing.microqrcode.encoder
{
	/// <summary>
	/// Micro QR Code encoder after ISO/IEC 18004: one numeric, alphanumeric or byte segment,
	/// Reed-Solomon error correction over the QR field (ZXing.Net), a single finder pattern with
	/// timing along the top row and left column, four masks judged on the right and bottom edges.
	/// </summary>
	internal static class Encoder
	{
		private const string Alphanumeric = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ $%*+-./:";

		/// <summary>
		/// Builds the bit stream for the version (1-4): mode, count and data bits, the terminator
		/// and padding. Throws WriterException when the data does not fit.
		/// </summary>
		public static void PrepareBitData(string content, ErrorCorrectionLevel ecLevel, MicroQRCode state, int versionNumber, Hashtable hints)
		{
			Version version = Version.For(versionNumber, ecLevel);
			if (version == null)
			{
				throw new WriterException("No such Micro QR version and error level");
			}
			int mode;
			if (IsNumeric(content))
				mode = 0;
			else if (IsAlphanumeric(content) && versionNumber >= 2)
				mode = 1;
			else if (versionNumber >= 3)
				mode = 2;
			else
				throw new WriterException("Data needs a larger version");

			BitArray bits = new BitArray();
			bits.appendBits(mode, versionNumber - 1);
			int countBits = mode == 0 ? versionNumber + 2 : versionNumber + 1;
			byte[] bytes = mode == 2 ? GetEncoding(hints).GetBytes(content) : null;
			int count = mode == 2 ? bytes.Length : content.Length;
			if (count >= 1 << countBits)
			{
				throw new WriterException("Data too long");
			}
			bits.appendBits(count, countBits);
			switch (mode)
			{
				case 0:
					for (int i = 0; i < content.Length; i += 3)
					{
						int n = Math.Min(3, content.Length - i);
						bits.appendBits(int.Parse(content.Substring(i, n)), n * 3 + 1);
					}
					break;
				case 1:
					for (int i = 0; i < content.Length; i += 2)
					{
						int a = Alphanumeric.IndexOf(content[i]);
						if (i + 1 < content.Length)
							bits.appendBits(a * 45 + Alphanumeric.IndexOf(content[i + 1]), 11);
						else
							bits.appendBits(a, 6);
					}
					break;
				default:
					foreach (byte b in bytes)
						bits.appendBits(b, 8);
					break;
			}
			int capacity = version.DataBits;
			if (bits.Size > capacity)
			{
				throw new WriterException("Data too long");
			}
			bits.appendBits(0, Math.Min(2 * versionNumber + 1, capacity - bits.Size));
			while (bits.Size % 8 != 0 && bits.Size < capacity)
				bits.appendBit(false);
			for (int pad = 0; bits.Size + 8 <= capacity; pad ^= 1)
				bits.appendBits(pad == 0 ? 0xEC : 0x11, 8);
			bits.appendBits(0, capacity - bits.Size);

			state.Version = version;
			state.DataBits = bits;
		}

		public static void encode(string content, ErrorCorrectionLevel ecLevel, Hashtable hints, MicroQRCode qrCode, int versionNumber)
		{
			if (versionNumber == -1)
			{
				versionNumber = MicroQRCodeWriter.AutoDetectVersion(content, ecLevel, hints);
			}
			PrepareBitData(content, ecLevel, qrCode, versionNumber, hints);
			Version version = qrCode.Version;

			// Data codewords (the last one of M1 and M3 holds four bits in its high half), then
			// the error correction codewords.
			int[] codewords = new int[version.DataCodewords + version.ECCodewords];
			for (int i = 0, bit = 0; i < version.DataCodewords; i++)
			{
				int length = version.HasHalfCodeword && i == version.DataCodewords - 1 ? 4 : 8;
				int value = 0;
				for (int k = 0; k < length; k++)
					value = value << 1 | (qrCode.DataBits[bit++] ? 1 : 0);
				codewords[i] = value << (8 - length);
			}
			new ReedSolomonEncoder(GenericGF.QR_CODE_FIELD_256).encode(codewords, version.ECCodewords);
			BitArray stream = new BitArray();
			for (int i = 0; i < codewords.Length; i++)
			{
				if (version.HasHalfCodeword && i == version.DataCodewords - 1)
					stream.appendBits(codewords[i] >> 4, 4);
				else
					stream.appendBits(codewords[i], 8);
			}

			int size = version.Dimension;
			bool[,] function = new bool[size, size];
			bool[,] dark = new bool[size, size];
			EmbedFunctionPatterns(size, function, dark);
			EmbedData(size, stream, function, dark);

			int mask = hints != null && hints[EncodeHintType.MASK] != null ? (int)hints[EncodeHintType.MASK] : -1;
			if (mask < 0 || mask > 3)
			{
				int best = -1;
				for (int m = 0; m < 4; m++)
				{
					int score = Evaluate(size, Masked(size, function, dark, m));
					if (score > best)
					{
						best = score;
						mask = m;
					}
				}
			}
			bool[,] modules = Masked(size, function, dark, mask);
			EmbedFormat(version.SymbolNumber, mask, modules);

			qrCode.Mask = mask;
			qrCode.Matrix = new ByteMatrix(size, size);
			for (int r = 0; r < size; r++)
				for (int c = 0; c < size; c++)
					qrCode.Matrix.set(c, r, modules[r, c]);
		}

		private static Encoding GetEncoding(Hashtable hints)
		{
			object codePage = hints == null ? null : hints[EncodeHintType.CHARACTER_SET];
			return codePage is int ? Encoding.GetEncoding((int)codePage) : Encoding.GetEncoding(28591);
		}

		private static bool IsNumeric(string content)
		{
			foreach (char ch in content)
				if (ch < '0' || ch > '9')
					return false;
			return true;
		}

		private static bool IsAlphanumeric(string content)
		{
			foreach (char ch in content)
				if (Alphanumeric.IndexOf(ch) < 0)
					return false;
			return true;
		}

		/// <summary>
		/// Finder pattern with its separator, timing patterns on row 0 and column 0, and the
		/// format information area (row 8 and column 8, modules 1-8), all marked as function
		/// modules.
		/// </summary>
		private static void EmbedFunctionPatterns(int size, bool[,] function, bool[,] dark)
		{
			for (int r = 0; r < 9; r++)
			{
				for (int c = 0; c < 9; c++)
				{
					function[r, c] = true;
					int d = Math.Max(Math.Abs(r - 3), Math.Abs(c - 3));
					dark[r, c] = r < 7 && c < 7 && (d == 3 || d <= 1);
				}
			}
			for (int i = 8; i < size; i++)
			{
				function[0, i] = function[i, 0] = true;
				dark[0, i] = dark[i, 0] = i % 2 == 0;
			}
		}

		/// <summary>
		/// Places the bits in two-module columns from the bottom right, going up and down in
		/// turn and skipping function modules.
		/// </summary>
		private static void EmbedData(int size, BitArray stream, bool[,] function, bool[,] dark)
		{
			int index = 0;
			bool upward = true;
			for (int right = size - 1; right >= 1; right -= 2)
			{
				for (int k = 0; k < size; k++)
				{
					int row = upward ? size - 1 - k : k;
					for (int d = 0; d < 2; d++)
					{
						int col = right - d;
						if (function[row, col])
							continue;
						dark[row, col] = index < stream.Size && stream[index];
						index++;
					}
				}
				upward = !upward;
			}
		}

		private static bool[,] Masked(int size, bool[,] function, bool[,] dark, int mask)
		{
			bool[,] result = (bool[,])dark.Clone();
			for (int i = 0; i < size; i++)
			{
				for (int j = 0; j < size; j++)
				{
					if (function[i, j])
						continue;
					bool flip;
					switch (mask)
					{
						case 0: flip = i % 2 == 0; break;
						case 1: flip = (i / 2 + j / 3) % 2 == 0; break;
						case 2: flip = ((i * j) % 2 + (i * j) % 3) % 2 == 0; break;
						default: flip = ((i + j) % 2 + (i * j) % 3) % 2 == 0; break;
					}
					result[i, j] ^= flip;
				}
			}
			return result;
		}

		/// <summary>
		/// Dark modules on the right and bottom edges (timing modules excluded): the mask with
		/// the higher count on its weaker edge wins.
		/// </summary>
		private static int Evaluate(int size, bool[,] modules)
		{
			int sum1 = 0, sum2 = 0;
			for (int i = 1; i < size; i++)
			{
				if (modules[i, size - 1]) sum1++;
				if (modules[size - 1, i]) sum2++;
			}
			return sum1 <= sum2 ? sum1 * 16 + sum2 : sum2 * 16 + sum1;
		}

		/// <summary>
		/// Fifteen format bits, BCH(15,5) protected and XORed with 0x4445: bits 14-7 along row 8
		/// (columns 1-8), bits 6-0 up column 8 (rows 7-1).
		/// </summary>
		private static void EmbedFormat(int symbolNumber, int mask, bool[,] modules)
		{
			int value = symbolNumber << 2 | mask;
			int format = (value << 10 | MatrixUtil.calculateBCHCode(value, 0x537)) ^ 0x4445;
			for (int i = 0; i < 8; i++)
				modules[8, i + 1] = (format >> (14 - i) & 1) != 0;
			for (int i = 0; i < 7; i++)
				modules[7 - i, 8] = (format >> (6 - i) & 1) != 0;
		}
	}
}
