/*
 * Turns Value into a Micro QR Code module grid: the error level, version, mask and code page go
 * into a hint table, which MicroQRCodeWriter encodes with the value, and SetModules takes its
 * result.
 */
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
			// Version and Mask are passed as their enum integers, Auto included.
			hints[EncodeHintType.MICROQRCODE_VERSION] = (int)Version;
			hints[EncodeHintType.MASK] = (int)Mask;
			hints[EncodeHintType.CHARACTER_SET] = EncodingCodePage;
			SetModules(new MicroQRCodeWriter().encode(Value, hints));
		}
	}
}
