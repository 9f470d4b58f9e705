using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using ZXing;
using ZXing.Datamatrix.Encoder;

namespace C1.BarCode
{
	/// <summary>
	/// Data Matrix ECC 200, encoded by ZXing.Net's high-level encoder, symbol table, error
	/// correction and placement; the symbol size and the first encodation come from the
	/// options. Structured append symbols are built here.
	/// </summary>
	internal class InnerDataMatrix200 : InnerDataMatrix
	{
		/// <summary>ZXing.Net keeps its high-level encoder internal; it is called through reflection.</summary>
		private static readonly MethodInfo HighLevelEncoder = typeof(ErrorCorrection).Assembly
			.GetType("ZXing.Datamatrix.Encoder.HighLevelEncoder", true)
			.GetMethod("encodeHighLevel", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(string), typeof(SymbolShapeHint),
				typeof(Dimension), typeof(Dimension), typeof(int), typeof(bool), typeof(Encoding), typeof(bool) }, null);

		protected override void Encode()
		{
			base.Encode();
			SymbolShapeHint shape;
			Dimension size = FixedSize(out shape);
			if (StructuredAppend)
			{
				EncodeStructuredAppend(shape, size);
				return;
			}
			try
			{
				// ZXing.Net's writer steps, but for the error correction (see Place); ASCII text is
				// the same in every encoding and needs no ECI codeword.
				string data = (string)HighLevelEncoder.Invoke(null, new object[] { Value, shape, size, size,
					Ecc200EncodingMode == DataMatrixEcc200EncodingMode.Auto ? Encodation.ASCII : (int)Ecc200EncodingMode,
					false, Encoding, Value.All(ch => ch < 128) });
				Place(data, SymbolInfo.lookup(data.Length, shape, size, size, true));
			}
			catch (Exception e) when (e is ArgumentException || e.InnerException is ArgumentException)
			{
				// ZXing reports data that does not fit the chosen size this way.
				throw new BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);
			}
		}

		/// <summary>
		/// The shape of the size option, and its columns and rows unless it is automatic:
		/// "Square24" is 24 x 24 modules, "Rectangular12x36" is 12 rows by 36 columns.
		/// </summary>
		private Dimension FixedSize(out SymbolShapeHint shape)
		{
			string name = Ecc200SymbolSize.ToString();
			bool square = name.StartsWith("Square");
			shape = square ? SymbolShapeHint.FORCE_SQUARE : SymbolShapeHint.FORCE_RECTANGLE;
			if (name.EndsWith("Auto"))
			{
				return null;
			}
			string[] parts = name.Substring(square ? 6 : 11).Split('x');
			int rows = int.Parse(parts[0]);
			return new Dimension(square ? rows : int.Parse(parts[1]), rows);
		}

		/// <summary>
		/// Structured append (ISO/IEC 16022, 5.6): the value, as bytes in ASCII encodation, is
		/// cut into the parts that fit the symbol size (when automatic, the smallest size that
		/// needs no more than 16 parts), and this symbol carries part StructureNumber after the
		/// header 233, the sequence indicator (part - 1 in the high nibble, 17 - count in the
		/// low one) and the two file identification codewords (1-254 each, FileIdentifier in
		/// base 254). A value that fills a single symbol is encoded without the header.
		/// </summary>
		private void EncodeStructuredAppend(SymbolShapeHint shape, Dimension size)
		{
			// Each unit is the codewords of one or two bytes, never split between parts.
			List<int[]> units = new List<int[]>();
			byte[] data = m_Symbol;
			for (int i = 0; i < data.Length; i++)
			{
				bool digits = i + 1 < data.Length && char.IsDigit((char)data[i]) && char.IsDigit((char)data[i + 1]);
				if (digits)
					units.Add(new[] { 130 + (data[i] - '0') * 10 + data[i + 1] - '0' });
				else if (data[i] < 128)
					units.Add(new[] { data[i] + 1 });
				else
					units.Add(new[] { 235, data[i] - 127 });
				if (digits)
					i++;
			}
			int total = 0;
			foreach (int[] unit in units)
				total += unit.Length;

			SymbolInfo symbol = null;
			List<List<int>> parts = null;
			for (int capacity = 1; symbol == null; capacity++)
			{
				// The smallest symbol of the shape (or the fixed one) that holds a part of this
				// many data codewords besides the header.
				SymbolInfo candidate = SymbolInfo.lookup(Math.Min(capacity, total) + 4, shape, size, size, false);
				if (candidate == null)
					throw new BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);
				capacity = DataCapacity(candidate) - 4;
				parts = new List<List<int>> { new List<int>() };
				foreach (int[] unit in units)
				{
					if (parts[parts.Count - 1].Count + unit.Length > capacity)
						parts.Add(new List<int>());
					parts[parts.Count - 1].AddRange(unit);
				}
				// A first part left empty means a unit larger than the part.
				if (parts[0].Count == 0 && size != null)
					throw new BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);
				if ((parts.Count <= 16 || size != null) && parts[0].Count > 0)
					symbol = candidate;
			}
			if (parts.Count > 16)
				throw new BarCodeException(BarCodeException.EnumErrorCode.OverConnection);
			if (StructureNumber >= parts.Count)
				throw new BarCodeException(BarCodeException.EnumErrorCode.InvalidStructureNumberDM);

			List<int> codewords = new List<int>();
			if (parts.Count > 1)
			{
				codewords.AddRange(new[] { 233, StructureNumber << 4 | (17 - parts.Count), FileIdentifier / 254 + 1, FileIdentifier % 254 + 1 });
			}
			codewords.AddRange(parts[StructureNumber]);
			symbol = SymbolInfo.lookup(codewords.Count, shape, size, size, true);
			// Padding: 129, then 129 scrambled by the position (253-state randomising).
			if (codewords.Count < DataCapacity(symbol))
				codewords.Add(129);
			while (codewords.Count < DataCapacity(symbol))
			{
				int pad = 129 + 149 * (codewords.Count + 1) % 253 + 1;
				codewords.Add(pad <= 254 ? pad : pad - 254);
			}
			StringBuilder sb = new StringBuilder();
			foreach (int codeword in codewords)
				sb.Append((char)codeword);
			Place(sb.ToString(), symbol);
		}

		/// <summary>
		/// Adds the error correction to the data codewords and places them in the symbol. The
		/// 144 x 144 symbol's 10 blocks hold 156 data codewords in the first 8 and 155 in the last
		/// 2; interleaved, its check codewords go on in the round of blocks where the data ends,
		/// with those of blocks 9 and 10 first. ZXing.Net sets them from block 1 on: each round
		/// of ten is turned by two.
		/// </summary>
		private void Place(string data, SymbolInfo symbol)
		{
			char[] codewords = ErrorCorrection.encodeECC200(data, symbol).ToCharArray();
			if (symbol.getSymbolWidth() == 144)
			{
				char[] check = new char[codewords.Length - data.Length];
				for (int i = 0; i < check.Length; i++)
					check[i - i % 10 + (i + 2) % 10] = codewords[data.Length + i];
				check.CopyTo(codewords, data.Length);
			}
			DefaultPlacement placement = new DefaultPlacement(new string(codewords), symbol.getSymbolDataWidth(), symbol.getSymbolDataHeight());
			placement.place();
			SetModules(placement, symbol);
		}

		private static int DataCapacity(SymbolInfo symbol)
		{
			return symbol.getCodewordCount() - symbol.getInterleavedBlockCount() * symbol.getErrorLengthForInterleavedBlock(1);
		}

		/// <summary>
		/// Lays the placed bits into the data regions, each bounded by its solid left and bottom
		/// edges and its alternating top and right edges.
		/// </summary>
		private void SetModules(DefaultPlacement placement, SymbolInfo symbol)
		{
			int regionWidth = symbol.matrixWidth;
			int regionHeight = symbol.matrixHeight;
			m_Modules = new bool[symbol.getSymbolHeight(), symbol.getSymbolWidth()];
			for (int y = 0; y < m_Modules.GetLength(0); y++)
			{
				int r = y % (regionHeight + 2);
				for (int x = 0; x < m_Modules.GetLength(1); x++)
				{
					int c = x % (regionWidth + 2);
					if (c == 0 || r == regionHeight + 1)
						m_Modules[y, x] = true;
					else if (r == 0)
						m_Modules[y, x] = c % 2 == 0;
					else if (c == regionWidth + 1)
						m_Modules[y, x] = r % 2 == 1;
					else
						m_Modules[y, x] = placement.getBit(x / (regionWidth + 2) * regionWidth + c - 1, y / (regionHeight + 2) * regionHeight + r - 1);
				}
			}
		}

		protected override void CalculateAutoModuleSize()
		{
			CalculateGridModuleSize();
		}

		protected override C1.Win.Interop.Size OnCalculateSize()
		{
			return GridSize();
		}

		protected override void OnRender(IDrawingDevice dc, System.Drawing.Color fillColor)
		{
			RenderGrid(dc, fillColor);
		}
	}
}
