/*
 * Draws each page metafile into a bitmap and saves it in the chosen GDI+ image format, either as
 * one file per page or as a single page to a stream. ProcessPage runs once per page with a
 * first-page flag, and when writing files it adds each page's file name to OutputFiles. Resolution
 * sets the target size: zero keeps the metafile's own pixel size, and any other value rescales the
 * pixels from the page's dpi. ImageFormat must be a key of ExportProviders.SupportedImageFormats,
 * and it also decides which provider ExportProvider returns.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace C1.FenleVel.Export
{
	/// <summary>
	/// This class takes a series of images and exports them one-by-one
	/// using the specified format.
	/// </summary>
	public class ImageExporter : PagesExporter
	{
		// Private fields
		private ImageFormat _imageFormat;
		/// <summary>
		/// Target dpi for saved images; 0 means no rescaling, and the bitmap keeps the metafile's
		/// own dpi.
		/// </summary>
		private float _resoltion;

		#region Constructor

		public ImageExporter()
		{
			// TIFF is used until ImageFormat is set.
			_imageFormat = ImageFormat.Tiff;
		}

		#endregion

		#region Protected methods

		protected override void CopyPropertiesToOptionsForm(ExportOptionsFormBase f)
		{
			base.CopyPropertiesToOptionsForm(f);
			// The dialog title is built from the provider name stored for the current format, so
			// the format must be one of the supported keys.
			f.Text = string.Format(Localization.Strings.Export.SaveAsFmt, ExportProviders.SupportedImageFormats[_imageFormat].Provider.FormatName);
		}

		#endregion

		#region Overrides

		protected override void ProcessPage(Metafile pageImage, C1MetafileInfo metafileInfo, int pageNo, bool firstPage)
		{
			string filename = null;

			if (OutputStream != null)
			{
				// Only one page can be exported to a stream
				if (!firstPage)
					throw new Exception(Localization.Strings.ImageExporter.Errors.OnlyOnePageCanBeExportedInStream);
			}
			else
			{
				// A page after the first one sent to a stream throws, while files get one name per
				// page number.
				filename = GetPageFileName(pageNo);
				OutputFiles.Add(filename);
			}

			// Scales images
			Size imgSize = new Size(pageImage.Width, pageImage.Height);
			float dpiX = pageImage.HorizontalResolution;
			float dpiY = pageImage.VerticalResolution;
			// libgdiplus (Mono) gives no valid resolution for a recorded metafile: the one stored
			// in the metafile info is taken then, else the screen's the page was laid out for.
			if (!(dpiX >= 1 && dpiX < 100000 && dpiY >= 1 && dpiY < 100000))
			{
				dpiX = metafileInfo != null ? metafileInfo.DpiX : GraphicsUtils.ScreenDpiX;
				dpiY = metafileInfo != null ? metafileInfo.DpiY : GraphicsUtils.ScreenDpiY;
			}
			int newWidth, newHeight;
			// Example: an 800-pixel-wide page at 96 dpi with Resolution 300 becomes Round(800 *
			// 300 / 96) = 2500 pixels.
			if (_resoltion == 0)
			{
				newWidth = imgSize.Width;
				newHeight = imgSize.Height;
			}
			else
			{
				newWidth = Utils.Round(imgSize.Width * _resoltion / dpiX);
				newHeight = Utils.Round(imgSize.Height * _resoltion / dpiY);
			}

			using (Bitmap postProcessedImg = new Bitmap(newWidth, newHeight))
			{
				if (_resoltion == 0)
				{
					postProcessedImg.SetResolution(dpiX, dpiY);
				}
				else
				{
					postProcessedImg.SetResolution(_resoltion, _resoltion);
				}

				using (Graphics G = Graphics.FromImage(postProcessedImg))
				{
					G.PageUnit = GraphicsUnit.Pixel;
					// The bitmap starts out transparent, so it is filled white first; any area the
					// page does not draw then stays white.
					G.FillRectangle(Brushes.White, 0, 0, newWidth, newHeight);
					G.DrawImage(pageImage, 0, 0, newWidth, newHeight);
				}

				// Saves images
				if (OutputStream == null)
					postProcessedImg.Save(filename, _imageFormat);
				else
					postProcessedImg.Save(OutputStream, _imageFormat);
			}

		}

		#endregion

		#region Public methods

		/// <summary>
		/// Gets the export provider.
		/// </summary>
		public override ExportProvider ExportProvider
		{
			get
			{
				// Each of the five supported formats maps to its own provider; any other value
				// throws.
				if (_imageFormat == ImageFormat.Bmp)
					return ExportProviders.BmpExportProvider;
				else if (_imageFormat == ImageFormat.Gif)
					return ExportProviders.GifExportProvider;
				else if (_imageFormat == ImageFormat.Jpeg)
					return ExportProviders.JpegExportProvider;
				else if (_imageFormat == ImageFormat.Png)
					return ExportProviders.PngExportProvider;
				else if (_imageFormat == ImageFormat.Tiff)
					return ExportProviders.TiffExportProvider;
				else
					throw new Exception(Localization.Strings.ImageExporter.Errors.UnknownImageFormat);
			}
		}

		public ImageFormat ImageFormat
		{
			get
			{
				return _imageFormat;
			}
			set
			{
				// An unsupported format throws and leaves the current format unchanged.
				if (ExportProviders.SupportedImageFormats.ContainsKey(value))
					_imageFormat = value;
				else
					throw new Exception(Localization.Strings.Export.ErrorUnsupportedImageFormat);
			}
		}

		/// <summary>
		/// No range check is made here, and ProcessPage treats exactly 0 as keeping the original
		/// size.
		/// </summary>
		public float Resolution
		{
			get { return _resoltion; }
			set { _resoltion = value; }
		}

		#endregion

	}
}
