/*
 * Builds truncated RSS-14 barcodes without options. Each rebuild fixes ASCII and passes the
 * composite type, which turns on Linkage when it is not None.
 */
using System.Text;

namespace C1.BarCode
{
	internal class RSS14Truncated : BarCodeBase
	{
		protected override InnerBarCodeBase OnCreateBarCode()
		{
			return new InnerRSS14Truncated()
			{
				GS1CompositeType = this.GS1CompositeType,
                Encoding = System.Text.Encoding.ASCII
			};
		}
	}
}
