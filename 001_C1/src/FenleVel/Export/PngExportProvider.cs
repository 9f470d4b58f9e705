using System.Drawing.Imaging;
using C1.FenleVel;

namespace C1.FenleVel.Export
{
	/// <summary>
	/// Exports pages as PNG files; the ordinal 102 places it right after TIFF.
	/// </summary>
	public class PngExportProvider : ImageExportProvider
	{
		internal PngExportProvider()
		{
		}

		protected override System.Drawing.Imaging.ImageFormat GetImageFormat()
		{
			return ImageFormat.Png;
		}

		public override int PreferredOrdinal
		{
			get { return 102; }
		}

		public override string FormatName
		{
			get { return Localization.Strings.Export.PngFormatName; }
		}
	}
}
