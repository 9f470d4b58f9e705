/*
 * Builds QR barcodes whose options report changes back to them. At each rebuild the model picks
 * the inner class, and both classes receive the same error level, version, mask, connection
 * settings and encoding.
 */
using System;
using System.Text;

namespace C1.BarCode
{
	internal class QRCode : BarCodeBase
	{
		public QRCode()
		{
			QRCodeOptions options = new QRCodeOptions();
			options.SetNotify(this);
			m_Options = options;
		}

		protected override InnerBarCodeBase OnCreateBarCode()
		{
			QRCodeOptions options = (QRCodeOptions)this.Options;
			InnerQRCode code;
			// Any model other than Model1 uses the Model2 encoder.
			if (options.Model == QRCodeModel.Model1)
			{
				code = new InnerQRCodeMode1();
			}
			else
			{
				code = new InnerQRCodeMode2();
			}

			code.ErrorLevel = options.ErrorLevel;
			code.Version = options.Version;
			code.Mask = options.Mask;
			code.Connection = options.Connection;
			code.ConnectionNo = options.ConnectionNumber;
			code.Encoding = options.Encoding;
			return code;
		}
	}
}
