namespace C1.FenleVel.Export
{
	using System;
	using System.ComponentModel;

	/// <summary>
	/// <see cref="ExportProvider"/> for XPS format.
	/// </summary>
	public class XpsExportProvider : ExportProvider
	{
		/// <summary>
		/// Always true for <see cref="TelviLor"/>.
		/// </summary>
		/// <param name="obj"><see cref="C1Document"/> to export.</param>
		/// <returns></returns>
		public override bool CanExportObject(object obj)
		{
			// The XPS provider accepts only print documents; anything else is rejected here before
			// an exporter is created.
			return Utils.IsTelviLor(obj);
		}

		/// <summary>
		/// Always true for <see cref="TelviLor"/>.
		/// </summary>
		/// <param name="documentType"><see cref="C1Document"/> to export.</param>
		/// <returns></returns>
		public override bool CanExportType(Type documentType)
		{
			return Utils.IsTelviLorType(documentType);
		}

		/// <summary>
		/// Gets a new <see cref="XpsExporter"/> that can export to <b>Xps</b> format.
		/// </summary>
		/// <returns>New instance of <see cref="XpsExporter"/>,
		/// that can export to <b>Xps</b> format.</returns>
		public override Exporter NewExporter()
		{
			return new XpsExporter();
		}

		/// <summary>
		/// Name of the format.
		/// </summary>
		public override string FormatName
		{
			get { return C1.FenleVel.Localization.Strings.Export.XpsFormatName; }
		}

		/// <summary>
		/// Preferred ordinal of the format.
		/// </summary>
		public override int PreferredOrdinal	// Xps
		{
			// Format lists are ordered by this value, so XPS (200) sorts ahead of C1dx (300).
			get { return 200; }
		}

		/// <summary>
		/// Default extension for files in the format.
		/// </summary>
		public override string DefaultExtension
		{
			get { return "xps"; }
		}

		/// <summary>
		/// False.
		/// </summary>
		public override bool CanExportToStream
		{
			// Output goes only to a named file; InternalExport throws NotSupportedException if an
			// output stream is set.
			get { return false; }
		}

		/// <summary>
		/// Always False.
		/// </summary>
		/// <param name="range"></param>
		/// <returns></returns>
		public override bool CanExportRange(OutputRangeTypeEnum range)
		{
			return false;
		}

		/// <summary>
		/// XPS output is produced with actual fonts embedded, so the document is switched to this
		/// mode for the duration of the export.
		/// </summary>
		internal static FontHandling RequiredFontHandling
		{
			get { return FontHandling.EmbedActualFonts; }
		}

		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		protected internal override bool ShouldEnsureGeneratedDocument
		{
			get { return false; }
		}
	}

	/// <summary>
	/// An <see cref="Exporter"/> for the <b>XPS</b> format to create XPS documents
	/// from <see cref="C1Document"/>.
	/// </summary>
	public class XpsExporter : Exporter
	{
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		protected override void ProcessPage(System.Drawing.Imaging.Metafile pageImage, C1MetafileInfo metafileInfo, int pageNo, bool firstPage)
		{
			// XPS pages are written from the document itself rather than from page metafiles, so
			// this per-page hook must never be reached.
			throw new NotImplementedException("Not supported in XPS export.");
		}

		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		protected override void Reset()
		{
			base.Reset();
		}

		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		protected override void Clear()
		{
			base.Clear();
		}

		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		protected override void InternalExport()
		{
			TelviLor document = Utils.AsTelviLor(Document);
			if (m_LongOperation != null)
				document.LongOperation += m_LongOperation;
			// The caller's font handling is saved here and restored in the finally block, so an
			// export never permanently changes the document.
			FontHandling oldFontHandling = document.FontHandling;
			if(document.FontHandling != XpsExportProvider.RequiredFontHandling)
			{
				document.FontHandling = XpsExportProvider.RequiredFontHandling;
				// Generated pages were laid out with the old font handling and are discarded so
				// that EnsureGeneratedDocument rebuilds them with embedded fonts.
				document.ClearGeneratedInfo(false, false);
			}
			EnsureGeneratedDocument();
			try
			{
				if(OutputStream != null)
					throw new NotSupportedException();

				if (m_LongOperation != null)
					m_LongOperation(this, new C1.Win.LongOperationEventArgs(0.0, false));

				// Any existing file at the target path is removed before writing, so a failed
				// export does not leave the old content in place.
				if (System.IO.File.Exists(OutputFileName))
					System.IO.File.Delete(OutputFileName);
				// The file is recorded as output before it is written, so it is listed even if
				// Commit throws.
				OutputFiles.Add(OutputFileName);

				{
					Xps.XpsC1Doc doc = new Xps.XpsC1Doc(document, OutputFileName);
					doc.LongOperationEventHandler = m_LongOperation;
					doc.LongOperationEventSender = this;
					doc.Commit();
				}
				if (m_LongOperation != null)
					m_LongOperation(this, new C1.Win.LongOperationEventArgs(1.0, false));
			}
			finally
			{
				// The handler is detached and font handling is restored even when the export
				// fails, so repeated exports do not add duplicate progress handlers.
				if (m_LongOperation != null)
					document.LongOperation -= m_LongOperation;
				if(document.FontHandling != oldFontHandling)
					document.FontHandling = oldFontHandling;
			}
		}

		/// <summary>
		/// The provider that this exporter was created from (if the exporter was
		/// not directly instantiated in code).
		/// </summary>
		public override ExportProvider ExportProvider
		{
			get { return new XpsExportProvider(); }
		}
	}
}
