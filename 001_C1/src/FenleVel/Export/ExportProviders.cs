namespace C1.FenleVel.Export
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Drawing.Imaging;

	/// <summary>
	/// The registered export providers, one shared instance of each, ordered by
	/// <see cref="ExportProvider.PreferredOrdinal"/>.
	/// </summary>
	public class ExportProviders : IEnumerable
	{
		/// <summary>
		/// Describes a supported image format: its provider and default file extension.
		/// </summary>
		internal class ImageFormatDesc
		{
			public readonly ImageExportProvider Provider;
			public readonly string Extension;

			public ImageFormatDesc(ImageExportProvider provider, string extension)
			{
				Provider = provider;
				Extension = extension;
			}
		}

		#region Shared instances

		public static readonly C1dExportProvider C1dExportProvider = new C1dExportProvider();
		public static readonly C1dxExportProvider C1dxExportProvider = new C1dxExportProvider();
		public static readonly C1dbExportProvider C1dbExportProvider = new C1dbExportProvider();
		public static readonly C1mdxExportProvider C1mdxExportProvider = new C1mdxExportProvider();
		public static readonly PdfExportProvider PdfExportProvider = new PdfExportProvider();
		public static readonly HtmlExportProvider HtmlExportProvider = new HtmlExportProvider();
		public static readonly RtfExportProvider RtfExportProvider = new RtfExportProvider();
		public static readonly DocxExportProvider DocxExportProvider = new DocxExportProvider();
		public static readonly XlsExportProvider XlsExportProvider = new XlsExportProvider();
		public static readonly XlsxExportProvider XlsxExportProvider = new XlsxExportProvider();
		public static readonly XpsExportProvider XpsExportProvider = new XpsExportProvider();
		public static readonly EmfExportProvider EmfExportProvider = new EmfExportProvider();
		public static readonly TiffExportProvider TiffExportProvider = new TiffExportProvider();
		public static readonly BmpExportProvider BmpExportProvider = new BmpExportProvider();
		public static readonly PngExportProvider PngExportProvider = new PngExportProvider();
		public static readonly JpegExportProvider JpegExportProvider = new JpegExportProvider();
		public static readonly GifExportProvider GifExportProvider = new GifExportProvider();

		private static Dictionary<ImageFormat, ImageFormatDesc> s_SupportedImageFormats;
		private static ExportProviders s_RegisteredProviders;

		/// <summary>
		/// The image formats the image exporter writes.
		/// </summary>
		internal static Dictionary<ImageFormat, ImageFormatDesc> SupportedImageFormats
		{
			get
			{
				if (s_SupportedImageFormats == null)
				{
					Dictionary<ImageFormat, ImageFormatDesc> d = new Dictionary<ImageFormat, ImageFormatDesc>();
					d.Add(ImageFormat.Tiff, new ImageFormatDesc(TiffExportProvider, "tif"));
					d.Add(ImageFormat.Bmp, new ImageFormatDesc(BmpExportProvider, "bmp"));
					d.Add(ImageFormat.Png, new ImageFormatDesc(PngExportProvider, "png"));
					d.Add(ImageFormat.Jpeg, new ImageFormatDesc(JpegExportProvider, "jpg"));
					d.Add(ImageFormat.Gif, new ImageFormatDesc(GifExportProvider, "gif"));
					s_SupportedImageFormats = d;
				}
				return s_SupportedImageFormats;
			}
		}

		/// <summary>
		/// Gets the registered providers.
		/// </summary>
		public static ExportProviders RegisteredProviders
		{
			get
			{
				if (s_RegisteredProviders == null)
				{
					ExportProviders providers = new ExportProviders();
					providers._list.AddRange(new ExportProvider[] {
						C1dExportProvider, C1dxExportProvider, C1dbExportProvider, C1mdxExportProvider,
						PdfExportProvider, HtmlExportProvider, RtfExportProvider, DocxExportProvider,
						XlsExportProvider, XlsxExportProvider, XpsExportProvider, EmfExportProvider,
						TiffExportProvider, BmpExportProvider, PngExportProvider, JpegExportProvider, GifExportProvider });
					// A stable sort keeps the order above among equal ordinals.
					List<ExportProvider> sorted = new List<ExportProvider>(providers._list);
					providers._list.Clear();
					for (int i = 0; i < sorted.Count; i++)
					{
						int j = 0;
						while (j < providers._list.Count && providers._list[j].PreferredOrdinal <= sorted[i].PreferredOrdinal)
							j++;
						providers._list.Insert(j, sorted[i]);
					}
					s_RegisteredProviders = providers;
				}
				return s_RegisteredProviders;
			}
		}

		#endregion

		private List<ExportProvider> _list = new List<ExportProvider>();

		private ExportProviders()
		{
		}

		/// <summary>
		/// Gets the number of providers.
		/// </summary>
		public int Count
		{
			get { return _list.Count; }
		}

		/// <summary>
		/// Gets the provider at the index.
		/// </summary>
		public ExportProvider this[int index]
		{
			get { return _list[index]; }
		}

		/// <summary>
		/// Gets the first provider whose default extension is the given one (without the dot,
		/// case ignored; "html", "jpeg" and "tiff" also find the providers of "htm", "jpg" and
		/// "tif", and the other way round), or null.
		/// </summary>
		public ExportProvider this[string extension]
		{
			get
			{
				if (string.IsNullOrEmpty(extension))
					return null;
				extension = extension.TrimStart('.');
				foreach (ExportProvider ep in _list)
					if (string.Compare(ep.DefaultExtension, extension, StringComparison.OrdinalIgnoreCase) == 0)
						return ep;
				// the other common spelling of an extension ("html" for "htm", "jpeg" for "jpg")
				string alias;
				switch (extension.ToLowerInvariant())
				{
					case "html": alias = "htm"; break;
					case "htm": alias = "html"; break;
					case "jpeg": alias = "jpg"; break;
					case "jpg": alias = "jpeg"; break;
					case "tiff": alias = "tif"; break;
					case "tif": alias = "tiff"; break;
					default: return null;
				}
				foreach (ExportProvider ep in _list)
					if (string.Compare(ep.DefaultExtension, alias, StringComparison.OrdinalIgnoreCase) == 0)
						return ep;
				return null;
			}
		}

		/// <summary>
		/// Finds the provider with the given <see cref="ExportProvider.FormatKey"/>, or null.
		/// </summary>
		public ExportProvider FindExportProviderByFormatKey(string formatKey)
		{
			foreach (ExportProvider ep in _list)
				if (ep.FormatKey == formatKey)
					return ep;
			return null;
		}

		public IEnumerator GetEnumerator()
		{
			return _list.GetEnumerator();
		}
	}
}
