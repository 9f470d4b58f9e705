/*
 * Builds Micro QR barcodes whose options report changes back to them. Each rebuild copies error
 * level, version, mask and a code page number (not an Encoding object) into a new inner encoder.
 */
using System;

namespace C1.BarCode
{
	internal class MicroQRCode : BarCodeBase
	{
		public MicroQRCode()
		{
			MicroQRCodeOptions options = new MicroQRCodeOptions();
			options.SetNotify(this);
			m_Options = options;
		}

		protected override InnerBarCodeBase OnCreateBarCode()
		{
			MicroQRCodeOptions options = (MicroQRCodeOptions)this.Options;
			return new MicroQrCode()
			{
				ErrorLevel = options.ErrorLevel,
				Version = options.Version,
				Mask = options.Mask,
				EncodingCodePage = options.EncodingCodePage
			};
		}
	}
}
