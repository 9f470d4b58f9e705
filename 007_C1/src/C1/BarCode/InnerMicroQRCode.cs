using System.Collections;
using com.google.zxing;
using com.google.zxing.microqrcode;

namespace C1.BarCode
{
	/// <summary>
	/// Micro QR Code symbol, encoded by MicroQRCodeWriter.
	/// </summary>
	internal class MicroQrCode : InnerGridBarCode
	{
		public MicroQRCodeErrorLevel ErrorLevel = MicroQRCodeErrorLevel.L;
		public MicroQRVersion Version = MicroQRVersion.Auto;
		public MicroQRCodeMask Mask = MicroQRCodeMask.Auto;
		public int EncodingCodePage = BarCodeOptionsBase.DEFAULT_ENCODING.CodePage;

		protected override void OnConvertCode()
		{
			base.OnConvertCode();
			Hashtable hints = new Hashtable();
			hints[EncodeHintType.ERROR_CORRECTION] = ErrorLevel;
			hints[EncodeHintType.MICROQRCODE_VERSION] = (int)Version;
			hints[EncodeHintType.MASK] = (int)Mask;
			hints[EncodeHintType.CHARACTER_SET] = EncodingCodePage;
			ZXing.QrCode.Internal.ByteMatrix matrix = new MicroQRCodeWriter().encode(Value, hints);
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
}
