/*
 * Builds Japanese postal barcodes with no options object, so Options stays null; each rebuild
 * makes an ASCII inner encoder.
 */
using System.Text;

namespace C1.BarCode
{
	internal class JapanesePostal : BarCodeBase
	{
		protected override InnerBarCodeBase OnCreateBarCode()
		{
			var barcode = new InnerYubin();
			barcode.Encoding = System.Text.Encoding.ASCII;
			return barcode;
		}
	}
}
