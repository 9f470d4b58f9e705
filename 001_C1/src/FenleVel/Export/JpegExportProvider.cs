using System.Drawing.Imaging;
using C1.FenleVel;

namespace C1.FenleVel.Export
{
	/// <summary>
	/// Exports pages as JPEG files; the ordinal 103 places it between PNG and GIF.
	/// </summary>
	public class JpegExportProvider : ImageExportProvider
	{
		internal JpegExportProvider()
		{
		}

		protected override System.Drawing.Imaging.ImageFormat GetImageFormat()
		{
			return ImageFormat.Jpeg;
		}

		public override int PreferredOrdinal
		{
			get { return 103; }
		}

		public override string FormatName
		{
			get { return Localization.Strings.Export.JpegFormatName; }
		}
	}
}
