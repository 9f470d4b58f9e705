using System;
using System.Collections.Generic;
using System.Linq;
using ZXing;
using ZXing.PDF417;
using ZXing.PDF417.Internal;

namespace C1.BarCode
{
	/// <summary>
	/// PDF417 and its truncated (Simple) form, encoded by ZXing.Net; each row is three modules
	/// high.
	/// </summary>
	internal class InnerPDF417 : InnerGridBarCode
	{
		/// <summary>-1 chooses the level from the data length; otherwise 0-8.</summary>
		public int ErrorLevel = -1;
		/// <summary>Data columns, -1 or 1-30.</summary>
		public int Col = -1;
		/// <summary>Rows, -1 or 3-90.</summary>
		public int Row = -1;
		public PDF417Type Type = PDF417Type.Normal;

		protected override void OnConvertCode()
		{
			base.OnConvertCode();
			if (ErrorLevel < -1 || ErrorLevel > 8)
				throw new BarCodeException(BarCodeException.EnumErrorCode.PDF417ErrorLevel);
			if (Col != -1 && (Col < 1 || Col > 30))
				throw new BarCodeException(BarCodeException.EnumErrorCode.PDF417Col);
			if (Row != -1 && (Row < 3 || Row > 90))
				throw new BarCodeException(BarCodeException.EnumErrorCode.PDF417Row);

			Dictionary<EncodeHintType, object> hints = new Dictionary<EncodeHintType, object>();
			hints[EncodeHintType.MARGIN] = 0;
			hints[EncodeHintType.CHARACTER_SET] = Encoding.WebName;
			// ASCII text is the same in every encoding and needs no ECI codeword.
			hints[EncodeHintType.DISABLE_ECI] = Value.All(ch => ch < 128);
			hints[EncodeHintType.PDF417_COMPACT] = Type == PDF417Type.Simple;
			if (ErrorLevel >= 0)
			{
				hints[EncodeHintType.ERROR_CORRECTION] = (PDF417ErrorCorrectionLevel)ErrorLevel;
			}
			if (Col > 0 || Row > 0)
			{
				hints[EncodeHintType.PDF417_DIMENSIONS] = new Dimensions(Col > 0 ? Col : 1, Col > 0 ? Col : 30, Row > 0 ? Row : 3, Row > 0 ? Row : 90);
			}
			ZXing.Common.BitMatrix matrix;
			try
			{
				// The writer turns a symbol that is taller than wide unless the requested height
				// exceeds the width; the unturned one starts each row with the start pattern, whose
				// ninth module is light.
				PDF417Writer writer = new PDF417Writer();
				matrix = writer.encode(Value, BarcodeFormat.PDF_417, 0, 0, hints);
				if (matrix[8, 0])
				{
					matrix = writer.encode(Value, BarcodeFormat.PDF_417, 0, 1, hints);
				}
			}
			catch (WriterException)
			{
				throw new BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);
			}
			SetModules(matrix);
			// Pixel rows repeat per symbol row; keep one of each and draw them three modules high.
			List<int> rows = new List<int>();
			for (int r = 0; r < matrix.Height; r++)
			{
				if (r == 0 || !SameRow(r, r - 1))
					rows.Add(r);
			}
			bool[,] grid = new bool[rows.Count, matrix.Width];
			for (int r = 0; r < rows.Count; r++)
				for (int c = 0; c < matrix.Width; c++)
					grid[r, c] = m_Modules[rows[r], c];
			m_Modules = grid;
			m_RowHeight = 3;
		}

		private bool SameRow(int a, int b)
		{
			for (int c = 0; c < m_Modules.GetLength(1); c++)
				if (m_Modules[a, c] != m_Modules[b, c])
					return false;
			return true;
		}
	}
}
