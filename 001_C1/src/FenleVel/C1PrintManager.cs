/*
 * Prints a supported document by driving a System.Drawing.Printing PrintDocument. Print attaches
 * four handlers to that PrintDocument, runs the job, and detaches them in a finally block.
 * BeginPrint loads the pages and picks the first page from Range. Before each page,
 * QueryPageSettings renders the current page to a metafile and works out where and at what size to
 * draw it on the paper. PrintPage then draws that metafile, advances the page number through Range
 * and reports whether more pages remain. The handlers share the current page number, metafile,
 * draw rectangle and printable area, so each one relies on the one before it having run.
 * AdjustPrintPageEventArgs carries each page's data to AdjustPrintPage subscribers, which can take
 * over drawing or change the printable area.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using C1.Win;
using C1.FenleVel.Export;
using C1.FenleVel.Localization;
using System.IO;

namespace C1.FenleVel
{
	/// <summary>
	/// <see cref="C1PrintManager"/> provides facilities to print various types of documents.
	/// </summary>
	public class C1PrintManager
	{
		/// <summary>
		/// Holds a TelviLor, C1MultiDocument, PrintDocument or IEnumerable of pages; the
		/// Document setter refuses anything else, but the constructor leaves it null until set.
		/// </summary>
		private object _document;

		/// <summary>
		/// Read while laying out each page (paper size, scaling, rotation) and while drawing it
		/// (bitmap mode, bounds outline).
		/// </summary>
		private C1PrintOptions _printOptions;

		/// <summary>
		/// One PrintDocument is reused by every Print call, so printer and page settings assigned
		/// in one call stay in effect for later calls that pass null.
		/// </summary>
		private PrintDocument _printDocument;

		/// <summary>
		/// 1-based number of the page being prepared. BeginPrint sets it from Range and PrintPage
		/// advances it.
		/// </summary>
		private int _currPageNo;

		private OutputRange _range = OutputRange.All;

		private IList _pages;

		/// <summary>
		/// Denominator of the progress fraction. BeginPrint sets it to the smaller of the range
		/// size and the document's maximum page number.
		/// </summary>
		private int _totalPageCount = Int32.MaxValue;

		private RectangleF _currPageRect = RectangleF.Empty;
		private RectangleF _currPrintableArea = RectangleF.Empty;

		/// <summary>
		/// Upper bound returned by ExportUtil.GetPages. It stops the page-skipping loop in
		/// _validatePage.
		/// </summary>
		private int _maxPageNumber;

		/// <summary>
		/// Zero-based count of pages already drawn in this job, used only to report progress.
		/// </summary>
		private int _currPageIdx;

		/// <summary>
		/// Rendered in QueryPageSettings and consumed by the PrintPage that follows, then cleared.
		/// </summary>
		private Metafile _currPageMetafile;

		private LongOperationEventHandler _longOperation;
		private ErrorEventHandler _error;
		private AdjustPrintPageEventHandler _adjustPrintPage;
		private PrintQueryPageSettingsEventHandler _queryPageSettings;
	
		/// <summary>
		/// Constructs default instance of <see cref="C1PrintManager"/>.
		/// </summary>
		public C1PrintManager()
		{
			_document = null;
			_printOptions = new C1PrintOptions();
			_printDocument = new PrintDocument();
		}
		/// <summary>
		/// Tests if specified docuemnt supported by C1PrintManager.
		/// </summary>
		/// <param name="document"></param>
		/// <returns></returns>
		public static bool IsSupportedDocument(object document)
		{
			return (document is TelviLor ||
				document is C1MultiDocument ||
				document is PrintDocument	||
				document is IEnumerable);
		}
		/// <summary>
		/// Sets or gets the document to print.
		/// </summary>
		public object Document
		{
			get
			{
				return _document;
			}
			set
			{
				// A null value fails every `is` test, so null reaches the null branch and gets its
				// own message.
				if (!IsSupportedDocument(value))
				{
					if (value == null)
						throw new ArgumentException(Strings.PrintErrorNullDocument);
					else
						throw new ArgumentException(string.Format(Strings.PrintErrorUnsupportedDocumentTypeFmt, value.GetType()));
				}

				_document = value;
			}

		}
		/// <summary>
		/// Gets printing options.
		/// </summary>
		public C1PrintOptions PrintOptions
		{
			get { return _printOptions; }
			set { _printOptions = value; }
		}
		/// <summary>
		/// Sets or gets range of documet pages to be printed.
		/// </summary>
		public OutputRange Range
		{
			get { return _range; }
			set { _range = value; }
		}
		/// <summary>
		/// Gets the name of the printer.
		/// </summary>
		public string PrinterName
		{
			get { return _printDocument.PrinterSettings.PrinterName; }
		}
		/// <summary>
		/// Prints docuemnt specifying printer settings.
		/// </summary>
		/// <param name="printerSettings">Represents printer settings.</param>
		public void Print(PrinterSettings printerSettings)
		{
			Print(printerSettings, null);
		}

		/// <summary>
		/// Prints the TelviLor, C1MultiDocument or PrintDocument with the specified printer and page settings.
		/// </summary>
		/// <param name="printerSettings">Represents printer settings.</param>
		/// <param name="defaultPageSettings">Represents page settings.</param>
		public void Print(PrinterSettings printerSettings, PageSettings defaultPageSettings)
		{
			if (printerSettings != null)
			{
				if (defaultPageSettings != null)
				{
					// Page settings bound to another printer are rebound so that page settings and
					// printer agree before printing.
					if (defaultPageSettings.PrinterSettings.PrinterName != printerSettings.PrinterName)
						defaultPageSettings.PrinterSettings = printerSettings;
				}
				else if(printerSettings.DefaultPageSettings.PrinterSettings.PrinterName != printerSettings.PrinterName)
					printerSettings.DefaultPageSettings.PrinterSettings = printerSettings;
				_printDocument.PrinterSettings = printerSettings;
				if(defaultPageSettings != null) 
					_printDocument.DefaultPageSettings = defaultPageSettings;
			}

			// StandardPrintController prints without showing a status dialog.
			_printDocument.PrintController = new StandardPrintController();

			if (this._document is TelviLor)
				_printDocument.DocumentName = ((TelviLor)this._document).DocumentInfo.Title;	
			else if (this._document is C1MultiDocument)
				_printDocument.DocumentName = ((C1MultiDocument)this._document).DocumentName;

			// Used when the document supplies no title, or is not a TelviLor or C1MultiDocument.
			if(string.IsNullOrEmpty(_printDocument.DocumentName))
				_printDocument.DocumentName = Strings.DefaultPrintJobName;

			// The handlers are added per call and removed in finally so that repeated Print calls
			// do not stack duplicate handlers.
			_printDocument.BeginPrint += new PrintEventHandler(_printDocument_BeginPrint);
			_printDocument.EndPrint += new PrintEventHandler(_printDocument_EndPrint);
			_printDocument.QueryPageSettings += new QueryPageSettingsEventHandler(_printDocument_QueryPageSettings);
			_printDocument.PrintPage += new PrintPageEventHandler(_printDocument_PrintPage);

			try
			{
				UsageInfo usageInfo = null;
				if (_document is TelviLor)
					usageInfo = ((TelviLor)_document).UsageInfo;
				if (usageInfo != null)
				{
					// Usage info is stamped before printing starts, so it is updated even if the
					// job later fails.
					usageInfo.PrintedDateTime = DateTime.Now;
					usageInfo.LastPrinterName = _printDocument.PrinterSettings.PrinterName;
				}
				_printDocument.Print();
			}
			catch (Exception e)
			{
				// When Error has subscribers, the exception is reported to them and swallowed.
				// Otherwise `throw;` rethrows it with its original stack.
				if(_error != null)
					_error(this, new ErrorEventArgs(e));
				else
					throw;
			}
			finally
			{
				_printDocument.BeginPrint -= new PrintEventHandler(_printDocument_BeginPrint);
				_printDocument.EndPrint -= new PrintEventHandler(_printDocument_EndPrint);
				_printDocument.QueryPageSettings -= new QueryPageSettingsEventHandler(_printDocument_QueryPageSettings);
				_printDocument.PrintPage -= new PrintPageEventHandler(_printDocument_PrintPage);
			}
		}

		/// <summary>
		/// Occurs while long printing operation is in progress.
		/// </summary>
		public event LongOperationEventHandler LongOperation
		{
			add { _longOperation += value; }
			remove { _longOperation -= value; }
		}
		/// <summary>
		/// Occurs when an error happend on printing.
		/// </summary>
		public event System.IO.ErrorEventHandler Error
		{
			add { _error += value; }
			remove { _error -= value; }
		}
		/// <summary>
		/// Occurs when Query of page settings.
		/// </summary>
		public event PrintQueryPageSettingsEventHandler QueryPageSettings
		{
			add { _queryPageSettings += value; }
			remove { _queryPageSettings -= value; }
		}
		/// <summary>
		/// Occurs when a page is being printed.
		/// </summary>
		public event AdjustPrintPageEventHandler AdjustPrintPage
		{
			add { _adjustPrintPage += value; }
			remove { _adjustPrintPage -= value; }
		}

		private bool _validatePage()
		{
			// Skips forward through Range until an existing page is found, the maximum page number
			// is reached, or GetNextPage yields 0. Page 0 never exists, so reaching 0 makes this
			// return false.
			while(!_pageExists(_currPageNo) && _currPageNo < _maxPageNumber && _currPageNo != 0) 
				_currPageNo = Range.GetNextPage(_currPageNo);
			return _pageExists(_currPageNo);
		}

		private bool _pageExists(int pageNo)
		{
			// Page numbers are 1-based. With 3 pages, numbers 1 to 3 exist and 4 does not. Without
			// a page list, the count comes from the IC1Document view, and other document types
			// throw.
			if (this._pages != null)
				return pageNo > 0 && pageNo - 1 < this._pages.Count;
			else
			{
				IC1Document document = Utils.AsC1Document(this._document);
				if (document != null)
					return pageNo > 0 && pageNo - 1 < document.PageCount;				
				else
					throw new Exception(Strings.Export.ErrorUnknownDocType);
			}
		}

		private void _printDocument_BeginPrint(object sender, PrintEventArgs e)
		{
			// Also sets _maxPageNumber through the out parameter. The returned list may be null,
			// and _pageExists then falls back to the document itself.
			_pages = ExportUtil.GetPages(this._document, out _maxPageNumber);

			_currPageNo = Range.GetFirstPage();
			// For example, a 10-page range over a 4-page document gives 4.
			_totalPageCount = Math.Min(Range.PageCount, _maxPageNumber);
			_currPageIdx = 0;
			// If no page in the range exists, the job is cancelled and nothing is printed.
			if (!_validatePage())
			{
				e.Cancel = true;
				return;
			}

			if (_longOperation != null)
			{
				// Reports 0% progress. A subscriber setting Cancel cancels the whole job.
				LongOperationEventArgs args = new LongOperationEventArgs(0.0, true);
				_longOperation(this, args);
				e.Cancel = args.Cancel;
			}
		}

		private void _printDocument_EndPrint(object sender, PrintEventArgs e)
		{
			// Cleared so that nothing from this job carries into the next Print call.
			_pages = null;
			_maxPageNumber = 0;

			if (_longOperation != null)
			{
				// Reports 100% progress when the job ends.
				LongOperationEventArgs args = new LongOperationEventArgs(1.0, true);
				_longOperation(this, args);
				e.Cancel = args.Cancel;
			}
		}

		private void _printDocument_QueryPageSettings(object sender, QueryPageSettingsEventArgs e)
		{
			if (_queryPageSettings != null)
			{
				// The user handler runs before validation and layout, so its PageSettings changes
				// feed into the layout below. AutoPaperSize can still override the paper size.
				_queryPageSettings(this, e);
			}
			if (!_validatePage())
			{
				e.Cancel = true;
				return;
			}

			PageDrawParams drawParams = new PageDrawParams();
			drawParams.RenderInputControls = true;
			drawParams.SmoothingMode = SmoothingMode.Default;
			drawParams.UseGdiToDrawLinesWhenPossible = false;
			drawParams.Whiten = false;
			drawParams.WriteMetafileComments = false;
			// Renders the current page with input controls drawn and no whitening. PrintPage draws
			// it later.
			_currPageMetafile = ExportUtil.GetPageMetafile(_currPageNo, this._pages, this._document, drawParams);
			
			// get page size and layout
			SizeF pageSize;
			RectangleF imgRect;
			// The page size and image rectangle come from the resolved page for TelviLor and
			// C1MultiDocument, and from the metafile measured against the page settings otherwise.
			// Index _currPageNo - 1 converts the 1-based page number.
			if (Utils.IsTelviLor(_document))
			{
				C1.FenleVel.ResolvedPage page = Utils.AsTelviLor(_document).Pages[(int)(_currPageNo - 1)].ResolvedPage;
				PrintingUtil.LayoutPage(page, UnitTypeEnum.InHs, 0, 0, out pageSize, out imgRect);

				// auto-select paper size
				if (this.PrintOptions.AutoPaperSize)
				{
					// Picks the first printer paper whose Kind matches the page's PaperKind. If
					// none matches, the paper is left unchanged.
					foreach (PaperSize paperSize in e.PageSettings.PrinterSettings.PaperSizes)
					{
						if (paperSize.Kind == page.PageSettings.PaperKind)
						{
							e.PageSettings.PaperSize = paperSize;
							break;
						}
					}
				}
			}
			else if (_document is C1MultiDocument)
			{				
				PrintingUtil.LayoutPage(((C1MultiDocument)_document).GetResolvedPage((int)_currPageNo - 1), UnitTypeEnum.InHs, 0, 0, out pageSize, out imgRect);
			}
			else
			{
				PrintingUtil.LayoutPage(_currPageMetafile, e.PageSettings, UnitTypeEnum.InHs, 0, 0, out pageSize, out imgRect);
			}

			SizeF paper = new SizeF(e.PageSettings.PaperSize.Width, e.PageSettings.PaperSize.Height);

			// calculate printable area
			_currPrintableArea = e.PageSettings.PrintableArea;
			// rotate the printable area if necessary
			if (e.PageSettings.Landscape)
			{
				// In landscape, paper and printable area are rotated together by an angle derived
				// from the printer's LandscapeAngle, keeping them in the same orientation.
				PrintingUtil.RotatePaper(PrintingUtil.PaperRotationAngle(e.PageSettings.PrinterSettings.LandscapeAngle), 
					ref paper, ref _currPrintableArea);
			}

			// auto-scale and auto-rotate page
			PointF pt; double scaleFactor;
			bool pageRotated;
			// Produces the drawing origin, the scale factor and whether the page should be turned,
			// based on the scaling, centering and auto-rotate options.
			PrintingUtil.LayoutPrintPage(paper, _currPrintableArea, e.PageSettings.PrinterSettings.LandscapeAngle,
				pageSize, imgRect, this.PrintOptions, out pt, out scaleFactor, out pageRotated);

			// set draw rect
			_currPageRect = new RectangleF(pt, DrawingUtil.ZoomSize(pageSize, scaleFactor));

			// Flipping Landscape here changes the orientation the printer uses for this page only.
			if (pageRotated)
			{
				// swap landscape mode
				e.PageSettings.Landscape = !e.PageSettings.Landscape;
			}
		}

		private void _printDocument_PrintPage(object sender, PrintPageEventArgs e)
		{
			if (_longOperation != null)
			{
				// The fraction is pages drawn over the total. For example, 2 done of 4 gives 0.5.
				// Cancel is passed to e.Cancel, but this page is still drawn.
				LongOperationEventArgs args = new LongOperationEventArgs(_currPageIdx/(double)_totalPageCount, true);
				_longOperation(this, args);
				e.Cancel = args.Cancel;
			}

			// draw current page
			bool handled = false;
			if (_adjustPrintPage != null)
			{
				// Subscribers receive the metafile, the printable area and the raw event args. A
				// PrintableArea they set is used by all drawing below, and Handled skips the
				// default drawing.
				AdjustPrintPageEventArgs args = new AdjustPrintPageEventArgs(this, _currPageMetafile, _currPrintableArea, e);
				_adjustPrintPage(this, args);
				_currPrintableArea = (RectangleF)args.PrintableArea;
				handled = args.Handled;
			}

			if (!handled)
			{
				if (!this.PrintOptions.PrintAsBitmap)
				{
					// The PrintPage graphics origin is the printable area's top-left by default,
					// so the paper-based rectangle is shifted by it. A page at X=50 with a
					// printable-area X of 25 is drawn at 25. This mutates _currPageRect, which
					// QueryPageSettings recomputes for each page.
					_currPageRect.Offset(-_currPrintableArea.X, -_currPrintableArea.Y);
					e.Graphics.DrawImage(_currPageMetafile, _currPageRect);
				}
				else
				{
					// The bitmap is already cropped to the printable area, so it is drawn from the
					// graphics origin at the printable area's size.
					RectangleF printableArea = new RectangleF(0, 0, _currPrintableArea.Width, _currPrintableArea.Height);
					using(Image im = ScaleClipMetafile(e.Graphics))
						e.Graphics.DrawImage(im, printableArea);
				}
			}

			if (this.PrintOptions.DrawPrintableAreaBounds)
			{
				// Outlines the printable area from the graphics origin, with its size rounded to
				// whole units.
				Rectangle paRect = new Rectangle(0, 0, (int)Math.Round(_currPrintableArea.Width), (int)Math.Round(_currPrintableArea.Height));
				e.Graphics.DrawRectangle(this.PrintOptions.PrintableAreaBoundsPen != null ? this.PrintOptions.PrintableAreaBoundsPen : Pens.Black, paRect);
			}

			_currPageMetafile = null;

			// The next page is chosen from Range and then validated. A false result ends the job.
			_currPageNo = this.Range.GetNextPage(_currPageNo);

			e.HasMorePages = this._validatePage();

			_currPageIdx++;
		}

		// Scale clip metafile
		Image ScaleClipMetafile(Graphics targetGraphics)
		{
			// Converts hundredths of an inch to device pixels. For example, a width of 850 at 600
			// dpi gives 5100 pixels.
			Size size = new Size(
				(int)Math.Round(_currPageRect.Width * targetGraphics.DpiX / 100),
				(int)Math.Round(_currPageRect.Height * targetGraphics.DpiY / 100)				
				);
			Bitmap bmp = new Bitmap(size.Width, size.Height);
			bmp.SetResolution(targetGraphics.DpiX, targetGraphics.DpiY);
			using (Graphics g = Graphics.FromImage(bmp))
			{
				g.PageUnit = GraphicsUnit.Pixel;
				g.DrawImage(_currPageMetafile, new Rectangle(0, 0, size.Width, size.Height));
			}

			// The printable area, converted to the same pixel scale, is the crop window copied out
			// of the full-page bitmap.
			RectangleF bounds = new RectangleF(
				_currPrintableArea.X * targetGraphics.DpiX / 100,
				_currPrintableArea.Y * targetGraphics.DpiY / 100,
				_currPrintableArea.Width * targetGraphics.DpiX / 100,
				_currPrintableArea.Height * targetGraphics.DpiY / 100				
				);
			Bitmap bmpCliped = new Bitmap((int)Math.Round(bounds.Width), (int)Math.Round(bounds.Height));
			bmpCliped.SetResolution(targetGraphics.DpiX, targetGraphics.DpiY);
			using (Graphics g = Graphics.FromImage(bmpCliped))
			{
				g.PageUnit = GraphicsUnit.Pixel;
				g.DrawImage(bmp, 
					new RectangleF(0, 0, bounds.Width, bounds.Height),
					bounds, 
					GraphicsUnit.Pixel);
			}
			// Only the intermediate bitmap is disposed here. The caller disposes the returned one,
			// as the using block in PrintPage does.
			bmp.Dispose();
			return bmpCliped;
		}
	}

	/// <summary>
	/// Provides data for <see cref="C1.FenleVel.AdjustPrintPageEventHandler"/> event.
	/// </summary>
	public class AdjustPrintPageEventArgs
	{
		/// <summary>
		/// When a subscriber sets this to true, PrintPage skips its own drawing but still draws the
		/// bounds outline and advances the page.
		/// </summary>
		private bool _handled;

		private C1PrintManager _printManager;
		private Image _pageImage;
		private PrintPageEventArgs _printPageEventArgs;
		/// <summary>
		/// PrintPage reads this back after the handlers run and uses it for drawing and the bounds
		/// outline.
		/// </summary>
		private RectangleF _printableArea = RectangleF.Empty;
	
		/// <summary>
		/// Constructs default instance of <see cref="AdjustPrintPageEventArgs"/>.
		/// </summary>
		public AdjustPrintPageEventArgs()
		{
		}

		/// <summary>
		/// Constructs an instance of <see cref="AdjustPrintPageEventArgs"/> with specified parameters.
		/// </summary>
		/// <param name="printManager"></param>
		/// <param name="pageImage"></param>
		/// <param name="printableArea"></param>
		/// <param name="printPageEventArgs"></param>
		public AdjustPrintPageEventArgs(C1PrintManager printManager, Image pageImage, RectangleF printableArea, PrintPageEventArgs printPageEventArgs)
		{
			_printManager = printManager;
			_pageImage = pageImage;
			_printPageEventArgs = printPageEventArgs;
			_printableArea = printableArea;
		}
		/// <summary>
		/// Gets C1PrintManager.
		/// </summary>
		public C1PrintManager PrintManager
		{
			get { return _printManager; }		
		}
		/// <summary>
		/// Gets the Page image.
		/// </summary>
		public Image PageImage
		{
			get { return _pageImage; }		
		}
		/// <summary>
		/// Gets PrintPageEventArgs.
		/// </summary>
		public PrintPageEventArgs PrintPageEventArgs
		{
			get { return _printPageEventArgs; }		
		}
		/// <summary>
		/// Printable area of the page image on printing device.
		/// </summary>
		public RectangleF PrintableArea
		{
			get { return _printableArea; }
			set { _printableArea = value; }
		}
		/// <summary>
		/// Determines if page printing processed in event hander.
		/// </summary>
		public bool Handled
		{
			get { return _handled; }
			set { _handled = value; }
		}
	}
}
