/*
 * Builds RSS-14 barcodes without options. Each rebuild fixes ASCII and passes the composite type,
 * which turns on Linkage during encoding when it is not None.
 */
using System.Text;

namespace C1.BarCode
{
	internal class RSS14 : BarCodeBase
	{
		protected override InnerBarCodeBase OnCreateBarCode()
		{
			return new InnerRSS14()
			{
                GS1CompositeType = this.GS1CompositeType,
                Encoding = System.Text.Encoding.ASCII
			};
		}
	}
}
