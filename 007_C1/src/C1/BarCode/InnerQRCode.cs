using System;
using System.Collections.Generic;
using ZXing;
using ZXing.QrCode.Internal;

namespace C1.BarCode
{
	/// <summary>
	/// QR Code symbol; the model classes below make the module grid.
	/// </summary>
	internal abstract class InnerQRCode : InnerGridBarCode
	{
		public QRCodeErrorLevel ErrorLevel = QRCodeErrorLevel.Medium;
		/// <summary>-1 takes the smallest version that holds the data.</summary>
		public int Version = -1;
		public QRCodeMask Mask = QRCodeMask.Auto;
		public bool Connection;
		public int ConnectionNo;

		protected static ErrorCorrectionLevel ToZXing(QRCodeErrorLevel level)
		{
			switch (level)
			{
				case QRCodeErrorLevel.Low: return ErrorCorrectionLevel.L;
				case QRCodeErrorLevel.Quality: return ErrorCorrectionLevel.Q;
				case QRCodeErrorLevel.High: return ErrorCorrectionLevel.H;
				default: return ErrorCorrectionLevel.M;
			}
		}
	}

	/// <summary>
	/// QR Code Model 2, encoded by ZXing.Net (mode selection, Reed-Solomon, placement, masking).
	/// </summary>
	internal class InnerQRCodeMode2 : InnerQRCode
	{
		protected override void OnConvertCode()
		{
			base.OnConvertCode();
			if (Version != -1 && (Version < 1 || Version > 40))
			{
				throw new BarCodeException(BarCodeException.EnumErrorCode.QRCodeModel2Version);
			}
			Dictionary<EncodeHintType, object> hints = new Dictionary<EncodeHintType, object>();
			hints[EncodeHintType.CHARACTER_SET] = Encoding.WebName;
			if (Version > 0)
			{
				hints[EncodeHintType.QR_VERSION] = Version;
			}
			if (Mask != QRCodeMask.Auto)
			{
				hints[EncodeHintType.QR_MASK_PATTERN] = (int)Mask;
			}
			ZXing.QrCode.Internal.QRCode code;
			try
			{
				code = Encoder.encode(Value, ToZXing(ErrorLevel), hints);
			}
			catch (WriterException)
			{
				throw new BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);
			}
			ByteMatrix matrix = code.Matrix;
			m_Modules = new bool[matrix.Height, matrix.Width];
			for (int r = 0; r < matrix.Height; r++)
			{
				for (int c = 0; c < matrix.Width; c++)
				{
					m_Modules[r, c] = matrix[c, r] == 1;
				}
			}
		}
	}

	/// <summary>
	/// QR Code Model 1. Its symbol layout (extension patterns, its own capacity tables) is not
	/// written in this build, so encoding refuses.
	/// </summary>
	internal class InnerQRCodeMode1 : InnerQRCode
	{
		protected override void OnConvertCode()
		{
			base.OnConvertCode();
			if (Version != -1 && (Version < 1 || Version > 14))
			{
				throw new BarCodeException(BarCodeException.EnumErrorCode.QRCodeModel1Version);
			}
			throw new BarCodeException("QR Code Model 1 is not encoded in this build.");
		}
	}
}
