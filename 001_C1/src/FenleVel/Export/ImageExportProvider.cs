using System;
using System.Drawing.Printing;
using System.Drawing.Imaging;

namespace C1.FenleVel.Export
{
	/// <summary>
	/// This is an abstract class to be used in Export Providers for image formats.
	/// </summary>
	public abstract class ImageExportProvider : PagesExportProvider
	{
		#region Constructor
		/// <summary>
		/// (Internal) Constructor.
		/// </summary>
		internal ImageExportProvider()
		{
		}
		#endregion

		#region Internal Properties

		/// <summary>
		/// Returns structure describing specific image format that is used by this export provider.
		/// </summary>
		internal ExportProviders.ImageFormatDesc ImageFormatDesc
		{
			get
			{
				// The indexer throws if the format returned by the subclass is not registered in
				// SupportedImageFormats.
				return ExportProviders.SupportedImageFormats[GetImageFormat()];
			}
		}
		#endregion

		#region Overrides
		/// <summary>
		/// Returns a new ImageExporter object
		/// </summary>
		/// <returns></returns>
		public override Exporter NewExporter()
		{
			// The exporter takes the provider's format, so one ImageExporter class serves all five
			// image providers.
			return new ImageExporter { ImageFormat = GetImageFormat() };
		}

		/// <summary>
		/// Overrides the <see cref="ExportProvider.CanExportToStream"/>: one page is written to a stream.
		/// </summary>
		public override bool CanExportToStream
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets a value that indicates if this export provider can show options form.
		/// </summary>
		public override bool CanShowOptions
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets the type of the options form used for image formats.
		/// </summary>
		public override Type DefaultOptionsFormClass
		{
			get
			{
				return typeof(ImagesOptionsForm);
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Returns the format of ImageFormatDesc to be used by the provider.
		/// </summary>
		/// <returns></returns>
		protected abstract ImageFormat GetImageFormat();


		/// <summary>
		/// Gets the image format to be exported as.
		/// </summary>
		public ImageFormat ImageFormat
		{
			get
			{
				return GetImageFormat();
			}
		}
		/// <summary>
		/// Returns the default extension of current format.
		/// </summary>
		public override string DefaultExtension
		{
			get
			{
				// The extension comes from the shared format table rather than from each subclass,
				// so a format must be registered there to have one.
				return this.ImageFormatDesc.Extension;
			}
		}
		#endregion
	}
}
