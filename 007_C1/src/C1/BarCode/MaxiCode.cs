/*
 * Builds MaxiCode barcodes whose options report changes back to them. Each rebuild copies only the
 * current Mode into a new inner encoder and sets no encoding.
 */
namespace C1.BarCode
{
	internal class MaxiCode : BarCodeBase
	{
		public MaxiCode()
		{
			MaxiCodeOptions options = new MaxiCodeOptions();
			options.SetNotify(this);
			m_Options = options;
		}

		protected override InnerBarCodeBase OnCreateBarCode()
		{
			MaxiCodeOptions options = (MaxiCodeOptions)this.Options;
			return new InnerMaxiCode()
			{
				Mode = options.Mode,
			};
		}
	}
}
