/*
 * Builds Code49 barcodes whose options report changes back to them. Each rebuild copies the
 * current grouping and group number into a fresh inner encoder and fixes ASCII encoding.
 */
using System.Text;

namespace C1.BarCode
{
	internal class Code49 : BarCodeBase
	{
		public Code49()
		{
			Code49Options options = new Code49Options();
			options.SetNotify(this);
			m_Options = options;
		}

		protected override InnerBarCodeBase OnCreateBarCode()
		{
			InnerCode49 code = new InnerCode49();
			Code49Options options = (Code49Options)this.Options;
			code.Grouping = options.Grouping;
			code.GroupNo = options.Group;
			code.Encoding = Encoding.ASCII;
			return code;
		}
	}
}
