using System;
using System.Collections.Generic;
using ZXing;
using ZXing.Datamatrix;
using ZXing.Datamatrix.Encoder;

namespace C1.BarCode
{
	/// <summary>
	/// Data Matrix ECC 200, encoded by ZXing.Net; the symbol size and the first encodation come
	/// from the options.
	/// </summary>
	internal class InnerDataMatrix200 : InnerDataMatrix
	{
		protected override void Encode()
		{
			base.Encode();
			if (StructuredAppend)
			{
				throw InnerNotEncoded.NotEncoded("Data Matrix structured append");
			}
			Dictionary<EncodeHintType, object> hints = new Dictionary<EncodeHintType, object>();
			hints[EncodeHintType.CHARACTER_SET] = Encoding.WebName;
			string name = Ecc200SymbolSize.ToString();
			if (Ecc200SymbolSize == DataMatrixEcc200SymbolSize.SquareAuto)
			{
				hints[EncodeHintType.DATA_MATRIX_SHAPE] = SymbolShapeHint.FORCE_SQUARE;
			}
			else if (Ecc200SymbolSize == DataMatrixEcc200SymbolSize.RectangularAuto)
			{
				hints[EncodeHintType.DATA_MATRIX_SHAPE] = SymbolShapeHint.FORCE_RECTANGLE;
			}
			else
			{
				// "Square24" is 24 x 24 modules, "Rectangular12x36" is 12 rows by 36 columns.
				bool square = name.StartsWith("Square");
				string[] parts = name.Substring(square ? 6 : 11).Split('x');
				int rows = int.Parse(parts[0]);
				int columns = square ? rows : int.Parse(parts[1]);
				hints[EncodeHintType.DATA_MATRIX_SHAPE] = square ? SymbolShapeHint.FORCE_SQUARE : SymbolShapeHint.FORCE_RECTANGLE;
				hints[EncodeHintType.MIN_SIZE] = new Dimension(columns, rows);
				hints[EncodeHintType.MAX_SIZE] = new Dimension(columns, rows);
			}
			if (Ecc200EncodingMode != DataMatrixEcc200EncodingMode.Auto)
			{
				hints[EncodeHintType.DATA_MATRIX_DEFAULT_ENCODATION] = (int)Ecc200EncodingMode;
			}
			try
			{
				SetModules(new DataMatrixWriter().encode(Value, BarcodeFormat.DATA_MATRIX, 0, 0, hints));
			}
			catch (ArgumentException)
			{
				// ZXing reports data that does not fit the chosen size this way.
				throw new BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);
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
