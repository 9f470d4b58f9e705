using System.Collections.Generic;
using System.Text;

namespace C1.BarCode
{
	/// <summary>
	/// GS1 composite component CC-B after ISO/IEC 24723: a MicroPDF417 symbol of the linear
	/// component's column count whose data codewords are 920 (composite), a byte compaction latch
	/// and the bytes of the composite bit stream, padded to fill the smallest size that holds it.
	/// </summary>
	internal class InnerCCB : InnerMicroPDF417
	{
		private readonly int _column;

		public InnerCCB(int column)
		{
			_column = column;
		}

		public override bool HasFnc1Support => true;

		protected override void OnConvertCode()
		{
			if (m_Symbol == null || m_Symbol.Length == 0)
				throw new BarCodeException(BarCodeException.EnumErrorCode.NotHaveValue);
			List<bool> bits = InnerCCACore.BitStream(Value);
			for (int v = 0; v < Sizes.Length; v++)
			{
				int[] size = Sizes[v];
				int free = size[0] * size[1] - size[2] - 2;
				int bytes = free / 5 * 6 + free % 5;
				if (size[0] != _column || bytes * 8 < bits.Count)
					continue;
				InnerRSSExpanded.Pad(bits, bytes * 8);
				List<int> data = new List<int> { 920, bytes % 6 == 0 ? 924 : 901 };
				for (int i = 0; i < bytes; i += 6)
				{
					if (bytes - i < 6)
					{
						for (int k = i; k < bytes; k++)
							data.Add(Bits(bits, 8 * k, 8));
						break;
					}
					long group = Bits(bits, 8 * i, 24) * (1L << 24) + Bits(bits, 8 * i + 24, 24);
					for (int k = 4; k >= 0; k--)
						data.Add((int)(group / Pow900(k) % 900));
				}
				m_Modules = BuildRows(data, size, true);
				m_RowHeight = 2;
				return;
			}
			throw new BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);
		}

		private static int Bits(List<bool> bits, int from, int count)
		{
			int value = 0;
			for (int i = from; i < from + count; i++)
				value = value << 1 | (bits[i] ? 1 : 0);
			return value;
		}

		private static long Pow900(int exponent)
		{
			long value = 1;
			while (exponent-- > 0)
				value *= 900;
			return value;
		}
	}

	/// <summary>
	/// The CC-A module rows that InnerCCA draws: the composite bit stream in base 928 codewords
	/// (69 bits to seven codewords, a last group of 10n - 1 bits to n codewords) in the smallest
	/// CC-A size of the column count, framed by row address patterns as MicroPDF417 rows; three
	/// column CC-A has no left RAP.
	/// </summary>
	internal class InnerCCACore
	{
		/// <summary>
		/// CC-A sizes by column count: columns, rows, error correction codewords, the first left,
		/// centre and right RAP, the first cluster (as InnerMicroPDF417.Sizes).
		/// </summary>
		private static readonly int[][] Sizes = {
			new[] { 2, 5, 4, 39, 0, 19, 6 }, new[] { 2, 6, 4, 1, 0, 33, 0 }, new[] { 2, 7, 5, 32, 0, 12, 3 },
			new[] { 2, 8, 5, 8, 0, 40, 3 }, new[] { 2, 9, 6, 14, 0, 46, 3 }, new[] { 2, 10, 6, 43, 0, 23, 0 },
			new[] { 2, 12, 7, 20, 0, 52, 3 },
			new[] { 3, 4, 4, 11, 43, 23, 3 }, new[] { 3, 5, 5, 1, 33, 13, 0 }, new[] { 3, 6, 6, 5, 37, 17, 3 },
			new[] { 3, 7, 7, 15, 47, 27, 6 }, new[] { 3, 8, 7, 21, 1, 33, 6 },
			new[] { 4, 3, 4, 40, 20, 52, 0 }, new[] { 4, 4, 5, 43, 23, 3, 0 }, new[] { 4, 5, 6, 46, 26, 6, 0 },
			new[] { 4, 6, 7, 34, 14, 46, 0 }, new[] { 4, 7, 8, 29, 9, 41, 3 } };

		public int Column;
		public Encoding Encoding;
		public string CCA_Value;
		public int Row;
		private bool[,] _modules;

		/// <summary>
		/// Encodation method 0 (general purpose) and the element string in general purpose
		/// compaction, as GS1 DataBar Expanded packs it.
		/// </summary>
		internal static List<bool> BitStream(string value)
		{
			List<bool> bits = new List<bool> { false };
			InnerRSSExpanded.EncodeGeneralPurpose(InnerRSSExpanded.ElementString(value), bits);
			return bits;
		}

		public void CodeConv()
		{
			if (string.IsNullOrEmpty(CCA_Value))
				throw new BarCodeException(BarCodeException.EnumErrorCode.NotHaveValue);
			List<bool> bits = BitStream(CCA_Value);
			foreach (int[] size in Sizes)
			{
				int count = size[0] * size[1] - size[2];
				int capacity = count / 7 * 69 + (count % 7 == 0 ? 0 : count % 7 * 10 - 1);
				if (size[0] != Column || capacity < bits.Count)
					continue;
				InnerRSSExpanded.Pad(bits, capacity);
				List<int> data = new List<int>();
				for (int from = 0; from < capacity; from += 69)
					data.AddRange(ToBase928(bits, from, System.Math.Min(69, capacity - from)));
				_modules = InnerMicroPDF417.BuildRows(data, size, Column != 3);
				Row = size[1];
				return;
			}
			throw new BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);
		}

		/// <summary>A group of 10n - 1 bits as n base 928 digits, most significant first.</summary>
		private static int[] ToBase928(List<bool> bits, int from, int count)
		{
			bool[] number = bits.GetRange(from, count).ToArray();
			int[] digits = new int[(count + 1) / 10];
			for (int d = digits.Length - 1; d >= 0; d--)
			{
				int remainder = 0;
				for (int i = 0; i < number.Length; i++)
				{
					remainder = remainder * 2 + (number[i] ? 1 : 0);
					number[i] = remainder >= 928;
					if (number[i])
						remainder -= 928;
				}
				digits[d] = remainder;
			}
			return digits;
		}

		public bool[,] DrawBar()
		{
			return _modules;
		}

		public int GetElementCount()
		{
			return _modules.GetLength(1);
		}
	}
}
