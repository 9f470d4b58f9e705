using System;

using System.Drawing.Imaging;

namespace C1.FenleVel.Export
{
	/// <summary>
	/// An ExportProvider class for exporting document to EMF format.
	/// </summary>
	public class EmfExportProvider : PagesExportProvider
	{
		/// <summary>
		/// Internal, so code outside this assembly cannot create more instances; the instance used
		/// is ExportProviders.EmfExportProvider.
		/// </summary>
		internal EmfExportProvider()
		{

		}

		///<summary>
		///Returns an instance of EmfExporter class.
		///</summary>
		public override Exporter NewExporter()
		{
			// Each call returns a new exporter, so settings on one exporter do not carry over to
			// the next.
			return new EmfExporter();
		}

		/// <summary>
		/// Overrides the <see cref="ExportProvider.PreferredOrdinal"/>.
		/// </summary>
		public override int PreferredOrdinal { get { return 100; } }

		/// <summary>
		/// Overrides the <see cref="ExportProvider.FormatName"/>
		/// </summary>
		public override string FormatName { get { return Localization.Strings.Export.EmfFormatName; } }

		/// <summary>
		/// Overrides the <see cref="ExportProvider.DefaultExtension"/>
		/// </summary>
		public override string DefaultExtension { get { return "emf"; } }
		
		/// <summary>
		/// Overrides the <see cref="ExportProvider.CanExportToStream"/>.
		/// </summary>
		public override bool CanExportToStream { get { return true; } }

		/// <summary>
		/// Overrides the <see cref="ExportProvider.CanShowOptions"/> property.
		/// </summary>
		public override bool CanShowOptions{ get { return true; } }
		
		/// <summary>
		/// Overrides the <see cref="ExportProvider.DefaultOptionsFormClass"/>.
		/// </summary>
		public override Type DefaultOptionsFormClass { get { return typeof(EmfOptionsForm); } }

	}

	/// <summary>
	/// An Exporter class for exporting document to EMF format.
	/// </summary>
	public class EmfExporter : PagesExporter
	{
		/// <summary>
		/// Defaults to false; it is set directly or from the options dialog.
		/// </summary>
		private bool _emfPlusToEmfOnly = false;

		/// <summary>
		/// Initializes a new instance of the <see cref="EmfExporter"/> class.
		/// </summary>
		public EmfExporter()
		{
		}

		/// <summary>
		/// Overrides the <see cref="Exporter.ExportProvider"/> property.
		/// </summary>
		public override ExportProvider ExportProvider
		{
			// Returns the shared provider instance rather than a new one, so the exporter and the
			// provider list refer to the same object.
			get { return ExportProviders.EmfExportProvider; }
		}
		/// <summary>
		/// A helper method for processing a page on <see cref="PagesExporter"/>.
		/// </summary>
		/// <param name="pageImage">The Metafile of the page.</param>
		/// <param name="metafileInfo">The Metafile info of the page.</param>
		/// <param name="pageNo">The index of the page.</param>
		/// <param name="firstPage">indicates whether the page is the first page.</param>
		protected override void ProcessPage(Metafile pageImage,
			C1MetafileInfo metafileInfo, int pageNo, bool firstPage)
		{
            // With an output stream every page goes into that one stream and no per-page files are
            // created or added to OutputFiles.
            if (OutputStream != null)
            {
                // The page count is written once, ahead of the first page, so a reader learns how
                // many length-prefixed pages follow.
                if (firstPage)
                {
                    Utils.WriteInt(OutputStream, this.Range.PageCount);
                }

                // Each page is written as its byte length followed by its bytes, so the pages can
                // be split apart again when the stream is read back.
                byte[] data = GraphicsUtils.WriteMetafileToMemory(pageImage);
                Utils.WriteInt(OutputStream, data.Length);
                OutputStream.Write(data, 0, data.Length);
            }
            else
            {				
				// Without a stream each page goes to its own file, and the name is recorded in
				// OutputFiles before the file is written.
				string fn = GetPageFileName(pageNo);
				OutputFiles.Add(fn);
				GraphicsUtils.WriteMetafileToFile(pageImage, fn);
			}
			
		}

		/// <summary>
		/// Returns the value of EmfPlusToEmfOnly, which defaults to false, so EMF+ records are kept
		/// unless the option is set.
		/// </summary>
		protected override bool ConvertEmfPlusToEmfOnly()
		{
			return _emfPlusToEmfOnly;
		}

		/// <summary>
		/// The base options are copied first, then the EMF setting; the form must be an
		/// EmfOptionsForm or the cast throws.
		/// </summary>
		protected override void CopyPropertiesToOptionsForm(ExportOptionsFormBase f)
		{
			base.CopyPropertiesToOptionsForm(f);
			((EmfOptionsForm)f).EmfPlusToEmfOnly = this._emfPlusToEmfOnly;
		}

		/// <summary>
		/// Reads the EMF setting back after the base options; the form must be an EmfOptionsForm,
		/// as DefaultOptionsFormClass names.
		/// </summary>
		protected override void CopyPropertiesFromOptionsForm(ExportOptionsFormBase f)
		{
			base.CopyPropertiesFromOptionsForm(f);
			EmfOptionsForm form = (EmfOptionsForm)f;
			this._emfPlusToEmfOnly = form.EmfPlusToEmfOnly;
		}

		/// <summary>
		/// Indicates whether to convert the EMF+ to pure EMF metafile when exporting. 
		/// </summary>
		/// <remarks>
		/// This property only affects when the <see cref="Exporter.DocumentRange"/> is <see cref="OutputRangeTypeEnum.All"/> and the exporter is exporting the source document.
		/// In all other situations, this property is ignored and all pages are converted to EMF pure even EMF+ pages.
		/// </remarks>
		public bool EmfPlusToEmfOnly
		{
			get { return _emfPlusToEmfOnly; }
			set { _emfPlusToEmfOnly = value; }
		}
	}
}
