/*
 * Builds stacked RSS-14 barcodes without options. Each rebuild fixes ASCII and passes the
 * composite type, which turns on Linkage when it is not None.
 */
using System.Text;

namespace C1.BarCode
{
	internal class RSS14Stacked : BarCodeBase
	{
		protected override InnerBarCodeBase OnCreateBarCode()
		{
			return new InnerRSS14Stacked()
			{
				GS1CompositeType = this.GS1CompositeType,
                Encoding = System.Text.Encoding.ASCII
			};
		}
	}
}
