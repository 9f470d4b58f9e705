/*
 * Supplies the GIF image export choice: GetImageFormat gives ImageFormat.Gif to the shared image
 * exporter, and the provider reports ordinal 104.
 */
using System.Drawing.Imaging;
using C1.FenleVel;

namespace C1.FenleVel.Export
{
	public class GifExportProvider : ImageExportProvider
	{
		internal GifExportProvider()
		{
		}

		protected override System.Drawing.Imaging.ImageFormat GetImageFormat()
		{
			return ImageFormat.Gif;
		}

		public override int PreferredOrdinal
		{
			get { return 104; }
		}

		public override string FormatName
		{
			get { return Localization.Strings.Export.GifFormatName; }
		}
	}
}
