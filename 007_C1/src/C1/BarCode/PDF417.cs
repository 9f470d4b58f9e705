/*
 * Builds PDF417 barcodes whose options report changes back to them. Each rebuild copies error
 * level, column and row counts, type and encoding into a new inner encoder.
 */
using System;
using System.Text;

namespace C1.BarCode
{
	internal class PDF417 : BarCodeBase
	{
		public PDF417()
		{
			PDF417Options options = new PDF417Options();
			options.SetNotify(this);
			m_Options = options;
		}

		protected override InnerBarCodeBase OnCreateBarCode()
		{
			InnerPDF417 code = new InnerPDF417();
			PDF417Options options = (PDF417Options)this.Options;
			code.ErrorLevel = options.ErrorLevel;
			code.Col = options.Column;
			code.Row = options.Row;
			code.Type = options.Type;
			code.Encoding = options.Encoding;
			return code;
		}
	}
}
