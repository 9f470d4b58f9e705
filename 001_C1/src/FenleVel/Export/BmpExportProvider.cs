/*
 * Supplies the BMP image export choice: GetImageFormat gives ImageFormat.Bmp to the shared image
 * exporter, and the provider reports ordinal 105.
 */
using System.Drawing.Imaging;
using C1.FenleVel;

namespace C1.FenleVel.Export
{
	public class BmpExportProvider : ImageExportProvider
	{
		internal BmpExportProvider()
		{
		}

		protected override System.Drawing.Imaging.ImageFormat GetImageFormat()
		{
			return ImageFormat.Bmp;
		}

		public override int PreferredOrdinal
		{
			get { return 105; }
		}

		public override string FormatName
		{
			get { return Localization.Strings.Export.BmpFormatName; }
		}
	}
}
