using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.IO;
using C1.FenleVel;
using C1.FenleVel.Export;
using C1.FenleVel.Util;

namespace C1.Win.FenleVel
{
	/// <summary>
	/// Provides facility for file open/save and print actions for <see cref="FenleVelPane"/> components.
	/// </summary>
	public class FenleVelFileActions
	{
		/// <summary>
		/// This is typed as object so that any document can be held. Only TelviLor and
		/// C1MultiDocument can be saved by type, and export depends on each provider's
		/// CanExportObject.
		/// </summary>
		object _document;
		ExportOptions _exportOptions;
		LongOperationEventHandler _longOperation;

		/// <summary>
		/// Occurs before and after long operations.
		/// </summary>
		public event LongOperationEventHandler LongOperation
		{
			add { _longOperation += value; }
			remove { _longOperation -= value; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FenleVelFileActions"/> class.
		/// </summary>
		public FenleVelFileActions()
		{
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="FenleVelFileActions"/> class.
		/// </summary>
		/// <param name="document">Document object that implements <see cref="IC1Document"/> interface.</param>
		/// <param name="exportOptions">An <see cref="ExportOptions"/> class with settings for exporting documents.</param>
		public FenleVelFileActions(object document, ExportOptions exportOptions)
		{
			_exportOptions = exportOptions;
			_document = document;
		}

		/// <summary> 
		/// Gets or sets document object that implements <see cref="IC1Document"/> interface.
		/// </summary>
		public object Document
		{
			get { return _document; }
			set { _document = value; }
		}

		/// <summary> 
		/// Gets or sets an <see cref="ExportOptions"/> class with settings for exporting documents.
		/// </summary>
		public ExportOptions ExportOptions
		{
			get { return _exportOptions; }
			set { _exportOptions = value; }
		}

		/// <summary> 
		/// Gets a value indicating whether document can be saved to a file.
		/// </summary>
		public bool CanSaveFile
		{
			get
			{
				return (_document is TelviLor || _document is C1.FenleVel.C1MultiDocument);
			}
		}

		/// <summary>
		/// Opens a document from the specified file.
		/// </summary>
		/// <param name="fileName">Name of file to open.</param>
		/// <param name="showErrorMessage"><strong>True</strong> if error message is shown when file cannot be open, <strong>false</strong> otherwise.</param>
		/// <returns>An instance of object loaded from the file, or <strong>null</strong> if no file is loaded.</returns>
		public object FileOpen(string fileName, bool showErrorMessage)
		{
			object doc;
			Exception error1;
			Exception error2;

			bool isFirstC1mdx;
			// A missing, empty or nonexistent file name falls back to the open dialog. An existing
			// directory becomes the dialog's starting folder. Otherwise the folder part of the
			// path is used.
			if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
			{
				OpenFileDialog dlg = new OpenFileDialog();
				if (!string.IsNullOrEmpty(fileName))
				{
					if (Directory.Exists(fileName))
					{
						dlg.InitialDirectory = fileName;
					}
					else
					{
						dlg.InitialDirectory = Path.GetDirectoryName(fileName);
					}
				}
				dlg.Filter = Strings.PreviewFileActions.C1dFileFilter;
				// A cancelled dialog returns null without changing Document.
				if (dlg.ShowDialog() != DialogResult.OK)
					return (null);
				fileName = dlg.FileName;
			}

			// first we suppose that document type (C1Document or C1Documents) is reflected in the file extension
			doc = null;
			error1 = null;
			error2 = null;
			isFirstC1mdx = false;
			// For example, "Report.C1MDX" is tried as a multi-document first, then as a single
			// document, and the second multi-document attempt is skipped. Any other extension
			// tries the single document first, then the multi-document.
			if (Path.GetExtension(fileName).ToLowerInvariant() == Strings.Global.DotC1mdx)
			{
				// load C1Documents (note: last save operation can be in c1d format anyway, so use try...catch)
				doc = TryLoadC1MultiDoc(fileName, out error1);
				isFirstC1mdx = true;
			}

			if (doc == null)
			{
				// load C1Document (c1d file) (note: last save operation can be in c1b format anyway, so use try...catch)
				doc = TryLoadC1Doc(fileName, out error2);
				// error1 keeps the first failure, so the reported error comes from the format the
				// extension suggested.
				if (error1 == null)
				{
					error1 = error2;
				}
			}

			if (doc == null && !isFirstC1mdx)
			{
				// load C1Documents (note: last save operation can be in c1d format anyway, so use try...catch)
				doc = TryLoadC1MultiDoc(fileName, out error2);
				if (error1 == null)
				{
					error1 = error2;
				}
			}

			if (doc != null)
			{
				// Document is replaced only when a load succeeds.
				_document = doc;
				return doc;
			}

			// wasn't able to load from the file
			if (showErrorMessage)
			{
				ShowMessage.Show(error1);
				return null;
			}

			// Without the error dialog, the first recorded load error is thrown to the caller.
			throw error1;
		}

		static C1MultiDocument TryLoadC1MultiDoc(string fileName, out Exception error)
		{
			try
			{
				error = null;

				C1MultiDocument multiDoc = FenleVelPane.NewC1MultiDocument();
				multiDoc.Load(fileName);
				return multiDoc;
			}
			catch (Exception ex)
			{
				error = ex;
				return null;
			}
		}

		static TelviLor TryLoadC1Doc(string fileName, out Exception error)
		{
			// The same instance is reused for each format attempt. The reported error is the one
			// from the default-format load, because the later failures are discarded.
			TelviLor doc = FenleVelPane.NewTelviLor();
			try
			{
				error = null;
				doc.Load(fileName);
				return doc;
			}
			catch (Exception ex)
			{
				error = ex;
				try
				{
					// The explicit c1d format is tried next, then the binary format.
					doc.Load(fileName, C1DocumentFormatEnum.C1d);
					error = null;
					return doc;
				}
				catch
				{
					try
					{
						doc.Load(fileName, C1DocumentFormatEnum.C1db);
						error = null;
						return doc;
					}
					catch
					{
						return null;
					}
				}
			}
		}

		/// <summary>
		/// Opens a document from the specified file.
		/// </summary>
		/// <param name="fileName">Name of file to open.</param>
		/// <returns>An instance of object loaded from the file, or <strong>null</strong> if no file is loaded.</returns>
		public object FileOpen(string fileName)
		{
			return FileOpen(fileName, true);
		}

		/// <summary>
		/// Opens a document using OpenFileDialog.
		/// </summary>
		/// <returns>An instance of object loaded from the file, or <strong>null</strong> if no file is loaded.</returns>
		public object FileOpen()
		{
			return FileOpen(null);
		}

		/// <summary>
		/// Saves a document to the specified file of the specified export format.
		/// </summary>
		/// <param name="fileName">File name to save to.</param>
		/// <param name="exportProvider"><see cref="ExportProvider"/> that could export <see cref="IC1Document"/>.</param>
		/// <param name="showErrorMessage"><strong>True</strong> if error message is shown when file cannot be saved, <strong>false</strong> otherwise.</param>
		/// <returns><strong>True</strong> if file is saved, <strong>false</strong> otherwise.</returns>
		/// <remarks>
		/// If <paramref name="fileName"/> has <strong>null</strong> or empty reference, <see cref="SaveFileDialog"/>
		/// is shown. If <paramref name="exportProvider"/> is <strong>null</strong>, provider that corresponds
		/// to the file extension specified is used.
		/// </remarks>
		public bool FileSave(string fileName, ExportProvider exportProvider, bool showErrorMessage)
		{
			ExportProviders provs = ExportProviders.RegisteredProviders;
			List<ExportProvider> list = new List<ExportProvider>();
			for (int i = 0; i < provs.Count; i++)
			{
				ExportProvider prov = provs[i];
				// Providers with a negative PreferredOrdinal are never offered. A provider whose
				// options are present but disabled is excluded as well.
				if (prov.PreferredOrdinal >= 0 && prov.CanExportObject(_document))
				{
					ExporterOptions optionsFromExportOptions = _exportOptions != null ? _exportOptions[prov.GetType()] : null;
					if (_exportOptions == null || optionsFromExportOptions == null || optionsFromExportOptions.Enabled)
						list.Add(prov);
				}
			}

			// sort list of the providers
			ExportProvider defaultProvider = _exportOptions != null ? _exportOptions.DefaultProvider : null;
			// The default provider sorts first, and the rest follow in ascending PreferredOrdinal.
			// The order of this list fixes the dialog's filter order.
			list.Sort(delegate(ExportProvider a, ExportProvider b)
				{
					if (a == b)
						return 0;
					if (a == defaultProvider)
						return -1;
					if (b == defaultProvider)
						return 1;
					return Comparer<int>.Default.Compare(a.PreferredOrdinal, b.PreferredOrdinal);
				});

			// if needed and no file name specified get provider by the file name extension
			if (exportProvider == null && !string.IsNullOrEmpty(fileName))
			{
				string ext = Path.GetExtension(fileName).TrimStart('.').ToLower();
				foreach (ExportProvider prov in list)
				{
					if (prov.DefaultExtension.ToLower() == ext)
					{
						exportProvider = prov;
						break;
					}
				}
			}

			// ask filename from the user otherwise
			if (string.IsNullOrEmpty(fileName) || exportProvider == null)
			{
				StringBuilder sb = new StringBuilder();
				// For example, providers named PDF and RTF produce "PDF (*.pdf)|*.pdf|RTF
				// (*.rtf)|*.rtf" once the trailing '|' is trimmed.
				foreach (ExportProvider prov in list)
					sb.AppendFormat("{0} (*.{1})|*.{1}|", prov.FormatName, prov.DefaultExtension);

				string filter = sb.ToString().TrimEnd('|');

				// allow user select filename
				SaveFileDialog dlg = new SaveFileDialog();
				if (fileName != null)
					dlg.FileName = fileName;
				// FilterIndex is 1-based, so the position in the list is shifted by one. It maps
				// back through list[FilterIndex - 1] below.
				if (exportProvider != null)
					dlg.FilterIndex = list.IndexOf(exportProvider) + 1;
				dlg.Filter = filter;
				// A cancelled dialog returns false without exporting.
				if (dlg.ShowDialog() != DialogResult.OK)
					return (false);
				fileName = dlg.FileName;
				exportProvider = list[dlg.FilterIndex - 1];
			}

			try
			{
				Exporter exporter = exportProvider.NewExporter();
				exporter.Document = Document;
				// Progress events are raised again from this object, so subscribers see this
				// object as the sender rather than the exporter.
				exporter.LongOperation += new LongOperationEventHandler(_onLongOperation);
				if (_exportOptions != null)
				{
					// Options are looked up by the provider type of the exporter that was created.
					// When none are set, the exporter keeps its own defaults.
					ExporterOptions options = _exportOptions[exporter.ExportProvider.GetType()];
					if (options != null)
					{
						exporter.OptionsFormClassName = options.OptionsDialogClassName;
						exporter.ShowOptions = options.ShowOptions;
						exporter.Preview = options.Preview;
					}
				}
				exporter.Export(fileName);
				return true;
			}
			catch (Exception ex)
			{
				if (showErrorMessage)
				{
					ShowMessage.Show(ex);
					return false;
				}
				// Without the error dialog, the original exception propagates with its stack
				// intact.
				throw;
			}
		}

		/// <summary>
		/// Saves a document to the specified file of the specified export format.
		/// </summary>
		/// <param name="fileName">File name to save to.</param>
		/// <param name="exportProvider"><see cref="ExportProvider"/> that could export <see cref="IC1Document"/>.</param>
		/// <returns><strong>True</strong> if file is saved, <strong>false</strong> otherwise.</returns>
		/// <remarks>
		/// If <paramref name="fileName"/> has <strong>null</strong> or empty reference, <see cref="SaveFileDialog"/>
		/// is shown. If <paramref name="exportProvider"/> is <strong>null</strong>, provider that corresponds
		/// to the file extension specified is used.
		/// </remarks>
		public bool FileSave(string fileName, ExportProvider exportProvider)
		{
			return FileSave(fileName, exportProvider, true);
		}

		/// <summary>
		/// Saves a document using SaveFileDialog.
		/// </summary>
		/// <returns><strong>True</strong> if file is saved, <strong>false</strong> otherwise.</returns>
		public bool FileSave()
		{
			return FileSave(null, null);
		}

		/// <summary>
		/// Prints the document (with no dialog).
		/// </summary>
		/// <param name="showErrorMessage"><strong>True</strong> if error message is shown when document cannot be printed, <strong>false</strong> otherwise.</param>
		/// <returns><strong>True</strong> if document is printed, <strong>false</strong> otherwise.</returns>
		/// <remarks>
		/// This member is now hidden due to security considerations.
		/// </remarks>
		[EditorBrowsable(EditorBrowsableState.Never), Obsolete("Use FenleVelPane.Print() instead.", true)]
		public bool Print()
		{
			return false;
		}

		void _onLongOperation(object sender, LongOperationEventArgs e)
		{
			// The event is raised only when it has subscribers.
			if (_longOperation != null)
				_longOperation(this, e);
		}
	}
}
