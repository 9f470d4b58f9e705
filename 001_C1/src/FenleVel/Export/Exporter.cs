namespace C1.FenleVel.Export
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Drawing.Imaging;
	using System.IO;
	using System.Windows.Forms;
	using C1.FenleVel.Forms;

	/// <summary>
	/// The base class of the exporters. An exporter writes a document (a <see cref="TelviLor"/>,
	/// a <see cref="C1MultiDocument"/>, a PrintDocument or a list of metafiles, as its
	/// <see cref="ExportProvider"/> accepts) to a file or a stream. Exporters are created by
	/// <see cref="C1.FenleVel.Export.ExportProvider.NewExporter"/>.
	/// </summary>
	public abstract class Exporter
	{
		#region Fields

		/// <summary>
		/// Handlers of the <see cref="LongOperation"/> event.
		/// </summary>
		protected C1.Win.LongOperationEventHandler m_LongOperation;

		/// <summary>
		/// The document when it is a <see cref="TelviLor"/>, else null.
		/// </summary>
		internal TelviLor _printDocument;

		private object _document;
		private OutputRange _range = OutputRange.All;
		private bool _showOptions;
		private bool _preview;
		private string _optionsFormClassName;
		private Type _documentInfoFormClass;
		private Type _rangeFormClass;
		private DocumentInfo _documentInfo;
		private string _outputFileName;
		private Stream _outputStream;
		private List<string> _outputFiles = new List<string>();

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="Exporter"/> class.
		/// </summary>
		protected Exporter()
		{
		}

		#region Public properties

		/// <summary>
		/// Occurs while the export goes on.
		/// </summary>
		public event C1.Win.LongOperationEventHandler LongOperation
		{
			add { m_LongOperation += value; }
			remove { m_LongOperation -= value; }
		}

		/// <summary>
		/// Gets or sets the document to export.
		/// </summary>
		[Browsable(false)]
		public object Document
		{
			get { return _document; }
			set
			{
				_document = value;
				_printDocument = Utils.AsTelviLor(value);
			}
		}

		/// <summary>
		/// Gets the provider of the format this exporter writes.
		/// </summary>
		public abstract ExportProvider ExportProvider { get; }

		/// <summary>
		/// Gets or sets the pages to export (all pages by default).
		/// </summary>
		public OutputRange Range
		{
			get { return _range; }
			set { _range = value == null ? OutputRange.All : value; }
		}

		/// <summary>
		/// Gets or sets whether the options dialog is shown before the export.
		/// </summary>
		[DefaultValue(false)]
		public bool ShowOptions
		{
			get { return _showOptions; }
			set { _showOptions = value; }
		}

		/// <summary>
		/// Gets or sets whether the output file is opened after the export.
		/// </summary>
		[DefaultValue(false)]
		public bool Preview
		{
			get { return _preview; }
			set { _preview = value; }
		}

		/// <summary>
		/// Gets whether the output can be opened after the export.
		/// </summary>
		[Browsable(false)]
		public bool CanPreview
		{
			get { return CanPreviewOutputFile(); }
		}

		/// <summary>
		/// Gets or sets the name of the options form class (derived from <see cref="ExportOptionsFormBase"/>);
		/// null or empty selects the default form of the provider.
		/// </summary>
		public string OptionsFormClassName
		{
			get { return _optionsFormClassName; }
			set { _optionsFormClassName = value; }
		}

		/// <summary>
		/// Gets or sets the class of the form that edits the document info; null selects the default.
		/// </summary>
		[Browsable(false)]
		public Type DocumentInfoFormClass
		{
			get { return _documentInfoFormClass; }
			set
			{
				if (value != null && !typeof(DocumentInfoForm).IsAssignableFrom(value))
					throw new Exception(string.Format(Localization.Strings.InvalidClass, value, typeof(DocumentInfoForm)));
				_documentInfoFormClass = value;
			}
		}

		/// <summary>
		/// Gets or sets the class of the form that edits the output range; null selects the default.
		/// </summary>
		[Browsable(false)]
		public Type RangeFormClass
		{
			get { return _rangeFormClass; }
			set
			{
				if (value != null && !typeof(OutputRangeForm).IsAssignableFrom(value))
					throw new Exception(string.Format(Localization.Strings.InvalidClass, value, typeof(OutputRangeForm)));
				_rangeFormClass = value;
			}
		}

		/// <summary>
		/// Gets or sets the document info written to the output; by default it is taken from the document.
		/// </summary>
		[Browsable(false)]
		public DocumentInfo DocumentInfo
		{
			get { return _documentInfo; }
			set { _documentInfo = value; }
		}

		/// <summary>
		/// Gets the name of the output file (null when exporting to a stream).
		/// </summary>
		[Browsable(false)]
		public string OutputFileName
		{
			get { return _outputFileName; }
		}

		/// <summary>
		/// Gets the output stream (null when exporting to a file).
		/// </summary>
		[Browsable(false)]
		public Stream OutputStream
		{
			get { return _outputStream; }
		}

		/// <summary>
		/// Gets the files written by the last export, the main file first.
		/// </summary>
		[Browsable(false)]
		public List<string> OutputFiles
		{
			get { return _outputFiles; }
		}

		#endregion

		#region Export

		/// <summary>
		/// Exports the document to a file.
		/// </summary>
		/// <param name="fileName">The name of the output file.</param>
		/// <returns>False if the user cancelled the options dialog.</returns>
		public bool Export(string fileName)
		{
			_outputFileName = fileName;
			_outputStream = null;
			return DoExport();
		}

		/// <summary>
		/// Exports the document to a stream; the provider must support streams.
		/// </summary>
		/// <param name="stream">The output stream.</param>
		/// <returns>False if the user cancelled the options dialog.</returns>
		public bool Export(Stream stream)
		{
			if (!ExportProvider.CanExportToStream)
				throw new NotSupportedException();
			_outputFileName = null;
			_outputStream = stream;
			return DoExport();
		}

		private bool DoExport()
		{
			if (_document == null || !ExportProvider.CanExportObject(_document))
				throw new Exception(Localization.Strings.Export.ErrorUnknownDocType);
			Reset();
			if (_documentInfo == null && _printDocument != null && _printDocument.DocumentInfo != null)
				_documentInfo = _printDocument.DocumentInfo.Clone();
			if (_showOptions && ExportProvider.CanShowOptions && !ShowOptionsForm())
				return false;
			if (ExportProvider.ShouldEnsureGeneratedDocument)
				EnsureGeneratedDocument();
			InternalExport();
			if (_preview && CanPreviewOutputFile())
				PreviewOutputFile();
			return true;
		}

		private bool ShowOptionsForm()
		{
			Type customType = null;
			if (!string.IsNullOrEmpty(_optionsFormClassName))
				customType = Utils.FindType(_optionsFormClassName);
			using (ExportOptionsFormBase f = ExportOptionsFormBase.CreateForm(this, customType, ExportProvider.DefaultOptionsFormClass))
			{
				CopyPropertiesToOptionsForm(f);
				if (f.ShowDialog() != DialogResult.OK)
					return false;
				CopyPropertiesFromOptionsForm(f);
			}
			return true;
		}

		/// <summary>
		/// Writes the document to <see cref="OutputFileName"/> or <see cref="OutputStream"/>,
		/// adding the files written to <see cref="OutputFiles"/>.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected abstract void InternalExport();

		/// <summary>
		/// Resets the properties of the exporter to their defaults.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void Clear()
		{
			_range = OutputRange.All;
			_documentInfo = null;
			_preview = false;
			_optionsFormClassName = null;
		}

		/// <summary>
		/// Prepares the state of an export; called at the start of each export.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void Reset()
		{
			_outputFiles.Clear();
		}

		/// <summary>
		/// Makes sure the pages of the document are built.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected void EnsureGeneratedDocument()
		{
			if (_printDocument != null)
			{
				if (_printDocument.Pages.Count == 0)
					_printDocument.Reflow();
				return;
			}
			C1MultiDocument multiDocument = _document as C1MultiDocument;
			if (multiDocument != null && multiDocument.PageCount == 0 && !multiDocument.IsEmpty)
				multiDocument.Generate();
		}

		#endregion

		#region Pages

		/// <summary>
		/// Makes the metafile of each page of <see cref="Range"/> and hands it to <see cref="ProcessPage"/>.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected void EnumeratePages()
		{
			int pageCount;
			IList pages = ExportUtil.GetPages(_document, out pageCount);
			// The range is bounded by the pages there are, so that Range.PageCount is known to the
			// pages being processed.
			OutputRange range = _range.Clone();
			if (range.MaxPageNumber > pageCount)
				range.MaxPageNumber = pageCount;
			_range = range;
			int total = Math.Max(1, range.PageCount);

			PageDrawParams pdp = new PageDrawParams(null, true, true, false, true, null);
			PreparePageDrawParams(ref pdp);

			bool firstPage = true;
			int done = 0;
			foreach (int pageNo in range)
			{
				if (!ExportUtil.PageExists(pageNo, pages, _document))
					continue;
				Metafile mf = ExportUtil.GetPageMetafile(pageNo, pages, _document, pdp);
				if (mf == null)
					continue;
				try
				{
					C1MetafileInfo metafileInfo;
					using (C1MetafileInfoReader reader = new C1MetafileInfoReader())
						metafileInfo = reader.ReadMetafileInfo(mf);
					ProcessPage(mf, metafileInfo, pageNo, firstPage);
					firstPage = false;
				}
				finally
				{
					// Pages handed in as a list belong to the caller.
					if (pages == null)
						mf.Dispose();
				}
				done++;
				if (m_LongOperation != null)
					m_LongOperation(this, new C1.Win.LongOperationEventArgs((double)done / total, false));
			}
		}

		/// <summary>
		/// Processes the metafile of one page.
		/// </summary>
		/// <param name="pageImage">The page.</param>
		/// <param name="metafileInfo">The info the library stored in the metafile, or null.</param>
		/// <param name="pageNo">The number of the page (from 1).</param>
		/// <param name="firstPage">True for the first page exported.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void ProcessPage(Metafile pageImage, C1MetafileInfo metafileInfo, int pageNo, bool firstPage)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Sets up how the pages are drawn into metafiles.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void PreparePageDrawParams(ref PageDrawParams pdp)
		{
			if (ConvertEmfPlusToEmfOnly())
				pdp.EmfType = EmfType.EmfOnly;
		}

		/// <summary>
		/// Returns true if the pages must be drawn as plain EMF (no EMF+ records).
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual bool ConvertEmfPlusToEmfOnly()
		{
			return false;
		}

		#endregion

		#region Options form and preview

		/// <summary>
		/// Copies the properties of the exporter to the options form.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void CopyPropertiesToOptionsForm(ExportOptionsFormBase f)
		{
			f.DocumentInfo = _documentInfo == null ? null : _documentInfo.Clone();
			f.Range = _range;
			f.Preview = (_preview || ExportProvider.PreviewOutputFileByDefault) && CanPreviewOutputFile();
		}

		/// <summary>
		/// Copies the properties set in the options form to the exporter.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void CopyPropertiesFromOptionsForm(ExportOptionsFormBase f)
		{
			_documentInfo = f.DocumentInfo;
			Range = f.Range;
			_preview = f.Preview;
		}

		/// <summary>
		/// Returns true if the output can be opened: it goes to a file.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual bool CanPreviewOutputFile()
		{
			return _outputStream == null;
		}

		/// <summary>
		/// Opens the output file with the program the system associates with it.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void PreviewOutputFile()
		{
			string fileName = _outputFiles.Count > 0 ? _outputFiles[0] : _outputFileName;
			if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
				return;
			ProcessStartInfo psi = new ProcessStartInfo(fileName);
			psi.UseShellExecute = true;
			Process.Start(psi);
		}

		#endregion
	}
}
