/*
 * Supplies the TIFF image export choice: GetImageFormat gives ImageFormat.Tiff, which is also
 * ImageExporter's starting format, and the provider reports ordinal 101.
 */
using System.Drawing.Imaging;
using C1.FenleVel;

namespace C1.FenleVel.Export
{
	public class TiffExportProvider : ImageExportProvider
	{
		/// <summary>
		/// (Internal) Constructor
		/// </summary>
		internal TiffExportProvider()
		{
		}

		protected override ImageFormat GetImageFormat()
		{
			return ImageFormat.Tiff;
		}

		public override int PreferredOrdinal
		{
			get { return 101; }
		}

		public override string FormatName
		{
			get { return Localization.Strings.Export.TiffFormatName; }
		}
	}
}
