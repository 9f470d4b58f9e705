using System;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using C1.FenleVel;
using C1.FenleVel.Forms;

namespace C1.Win.FenleVel
{
	/// <summary>
	/// Represents the barebones control showing the preview of the associated document.
	/// To add functionality, other FenleVel components can be connected to this control.
	/// </summary>
	public partial class FenleVelPane : System.Windows.Forms.Panel, C1.Win.Themes.Shared.IC1ThemeControl, INotifyPropertyChanged, ISupportInitialize, C1.FenleVel.ICollectionOwner
	{
		#region Printing

		/// <summary>
		/// Prints the document, specified printer name and pages to be printed by showing the Print Dialog.
		/// </summary>
		/// <param name="printerName">The name of the printer to use (if specified, is pre-selected inside the Print Dialog).</param>
		/// <param name="selectedPageNumbers">Pages' indexes that are chosen by the user to be printed.</param>
		/// <returns>True if printing was successfully completed.</returns>
		private bool _print(string printerName, int[] selectedPageNumbers)
		{
			if (BusyInternal)
				return false;

			if (Document == null)
				return false;

			if (_getPrinterSettings(true) == null)	// if no printer or "Settings..." was pressed when none are available
				return false;

			PrintDocument pdoc = null;
			PrintDialog printDialog = null;
			// Snapshot of the page settings taken before the dialog runs, so that after OK the
			// returned settings can be compared against it to decide whether the document layout
			// must be updated.
			C1PageSettings oldPageSettings = new C1PageSettings(PageSettings);

			PrintRange printRange;
			int fromPage;
			int toPage;

			// The pane is marked busy only while the PreviewPrint event and the Print Dialog run.
			// It is released before the returned settings are applied to the pane, and marked busy
			// again at the print step.
			BusySection busySection = new BusySection(this);
			try
			{
				// Allow to preset PrinterSettings in the design-time
				// or from client code (e.g. in the FenleVelPane.PreviewPrint event)
				pdoc = new PrintDocument();
				// A clone is given to the print document, so edits made in the dialog reach the
				// pane's PrinterSettings only after OK, through the assignments below. On Cancel
				// the pane's settings stay untouched.
				pdoc.PrinterSettings = (PrinterSettings)PrinterSettings.Clone();

				pdoc.DefaultPageSettings = PageSettings;
				printDialog = new PrintDialog();
				printDialog.Document = pdoc;

				if (!string.IsNullOrEmpty(printerName))
					printDialog.PrinterSettings.PrinterName = printerName;

				printDialog.PrinterSettings.MinimumPage = 1;
				// The dialog's page numbers are 1-based, so the full range is 1 to Pages.Count.
				// FromPage and ToPage read back later use the same numbering.
				printDialog.PrinterSettings.MaximumPage = Pages.Count;
				printDialog.PrinterSettings.FromPage = printDialog.PrinterSettings.MinimumPage;
				printDialog.PrinterSettings.ToPage = printDialog.PrinterSettings.MaximumPage;
				printDialog.AllowPrintToFile = true;
				// The Selection option is offered only when the caller passed at least one page
				// index. This keeps selectedPageNumbers non-empty when the Selection case builds
				// its range.
				printDialog.AllowSelection = (selectedPageNumbers != null && selectedPageNumbers.Length > 0);
				printDialog.AllowSomePages = true;
				// The extended dialog is requested only in a 64-bit process, where IntPtr.Size is
				// 8. A 32-bit process keeps the default dialog.
				if (IntPtr.Size == 8)
					printDialog.UseEXDialog = true;

				// Allow to handle the PreviewPane.PreviewPrint event prior to
				// showing the Print Dialog, apply the dialog settings and print options
				PreviewPrintEventArgs ppea = new PreviewPrintEventArgs(printDialog);
				// Handlers can still change the dialog's settings here, or set Cancel to stop
				// before anything is shown. The finally block still releases the busy state on
				// that early return.
				OnPreviewPrint(ppea);
				if (ppea.Cancel)
					return false;

				// Show the Print Dialog
				if (printDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
					return false;

				// Attach the print document to the chosen printer
				printDialog.Document.DefaultPageSettings.PrinterSettings.PrinterName = printDialog.PrinterSettings.PrinterName;
			}
			finally
			{
				if (busySection != null)
					busySection.Dispose();
			}

			// Apply the page range contol
			printRange = printDialog.PrinterSettings.PrintRange;
			fromPage =
			printDialog.PrinterSettings.FromPage;
			toPage =
			printDialog.PrinterSettings.ToPage;

			// Check if the PageSettings have changed, print using the updated settings
			// that are returned from the print dialog
			PageSettings ps = printDialog.Document.DefaultPageSettings;
			C1PageSettings cps = new C1PageSettings(ps);
			// Compare returning false means the user changed paper, orientation or similar in the
			// dialog. Only then is the layout rebuilt with the new page settings.
			if (!cps.Compare(oldPageSettings))
			{
				// if PageSettings have changed, print using the updated settings
				PointF oldPos = PreviewScrollPosition;
				// Changing PageSettings and PrinterSettings while preventing history modifications,
				// (before metafiles are reloaded)
				using (new LayoutSection(this, HistorySavedActionsEnum.DocumentChangePageSettings))
				{
					// PrinterSettings is set before the document's PageSettings inside the same
					// section. Both changes are then handled as one DocumentChangePageSettings
					// layout change.
					PrinterSettings =
						printDialog.PrinterSettings;
					_docHandler.PageSettings =
						printDialog.Document.DefaultPageSettings;
				}
				PreviewScrollPosition = oldPos;
			} else
				PrinterSettings =
					printDialog.PrinterSettings;

			busySection = new BusySection(this);
			try
			{
				C1PrintManager printManager = new C1PrintManager();
				// Documents the print manager cannot take directly are printed from copies of the
				// preview page images instead.
				if (C1PrintManager.IsSupportedDocument(Document))
					printManager.Document = Document;
				else
					printManager.Document = Pages.ClonePageImages();

				// Any PrintRange other than these three returns false without printing. The
				// finally block still clears the busy state.
				switch (printRange)
				{
					case PrintRange.AllPages:
						printManager.Range = new OutputRange(Pages.Count);
						break;

					case PrintRange.Selection:
						// selectedPageNumbers can only reach this case when it was non-empty,
						// because Selection is offered only then.
						printManager.Range = new OutputRange(selectedPageNumbers);
						break;

					case PrintRange.SomePages:
						// fromPage and toPage are the 1-based values the user entered in the
						// dialog.
						printManager.Range = new OutputRange(fromPage, toPage);
						break;

					default:
						return false;
				}

				printManager.PrintOptions = PrintOptions;
				// The handlers are attached only for this call and detached in the finally block,
				// so the manager carries no pane handlers after printing, even if printing throws.
				// Removing with a new delegate works because delegates compare equal by target and
				// method.
				printManager.LongOperation += new LongOperationEventHandler(_longOperationHandler);
				printManager.Error += new System.IO.ErrorEventHandler(_errorHandler);
				printManager.AdjustPrintPage += new AdjustPrintPageEventHandler(_adjustPrintPageHandler);
				printManager.QueryPageSettings += new PrintQueryPageSettingsEventHandler(_queryPageSettingsHandler);
				try
				{
					// Both paths receive the dialog's printer settings and the pane's current
					// PageSettings. PageSettings already includes any change applied above.
					if (ShowPrintProgressDialog)
						ProgressForm.DoPrint(printManager, printDialog.PrinterSettings, PageSettings);
					else
						// pass selected PrinterSettings and PageSettings to the document
						printManager.Print(printDialog.PrinterSettings, PageSettings);
				}
				finally
				{
					printManager.LongOperation -= new LongOperationEventHandler(_longOperationHandler);
					printManager.Error -= new System.IO.ErrorEventHandler(_errorHandler);
					printManager.AdjustPrintPage -= new AdjustPrintPageEventHandler(_adjustPrintPageHandler);
					printManager.QueryPageSettings -= new PrintQueryPageSettingsEventHandler(_queryPageSettingsHandler);
				}

				// True means the print call returned without throwing, not that every page reached
				// the printer.
				return true;
			}
			finally
			{
				if (busySection != null)
					busySection.Dispose();
			}
		}
		#endregion
	}


	#region Drawing

	public partial class FenleVelPane
	{
		internal static PrinterAccessEnum PrinterAccess
		{
			get
			{
				return s_printerAccess;
			}
			set
			{
				s_printerAccess = value;
			}
		}

		/// <summary>
		/// Don't use: always false, use the <see cref="Continuous"/> property instead.
		/// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new bool AutoScroll
		{
			get { return false; }
			// Assignments are ignored, and the getter always returns false, so the base scrolling
			// is never enabled.
			set { }
		}

		/// <summary>
		/// For debugging use only.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
		[DefaultValue(true)]
		public bool DoEvents
		{
			get { return _doEvents; }
			set { _doEvents = value; }
		}

		/// <summary>
		/// Indicates whether the user can initiate any actions (scrolling etc.) with the control.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public bool Busy
		{
			get { return _busy; }
			set
			{
				// Setting Busy to true while it is already set, or while a set is still in
				// progress, throws. Setting it to false is always accepted. _busySetting covers
				// re-entry from PropertyChanged handlers during the set.
				if (value && (_busy || _busySetting))
					throw new WinPreviewException(Strings.PreviewPane.PaneIsBusy);
				_busySetting = true;
				try
				{
					_busy = value;
					// On a disposed control the flag still changes, but no notification is raised
					// and the cursor is not touched.
					if (!this.IsDisposed)
					{
						OnPropertyChanged("Busy");
						// The cursor is refreshed only when the busy state is cleared.
						if (!value)
							_setCursor();
					}
				} finally
				{
					_busySetting = false;
				}
			}
		}

		private bool BusyInternal
		{
			// This also counts a Busy set that is still in progress, so printing refuses to start
			// from inside a Busy change notification.
			get { return _busy || _busySetting; }
		}

		/// <summary>
		/// Indicates whether to show document pages continuously.
		/// </summary>
		[
		C1Description("FenleVelPane.Continuous", "Indicates whether to show document pages continuously."),
		C1Category("Preview"),
		RefreshProperties(RefreshProperties.All),
		DefaultValue(true)
		]
		public bool Continuous
		{
			get { return _continuous; }
			set
			{
				using (new LayoutSection(this, HistorySavedActionsEnum.Continuous))
				{
					_continuous = value;
				}
				OnPropertyChanged("Continuous");
			}
		}

		/// <summary>
		/// Restricts scrolling with the scrollbar or mouse wheel to the current page (for non-continuous mode only).
		/// </summary>
		[
		C1Description("FenleVelPane.RestrictScrollToPage", "Restricts scrolling with the scrollbar or mouse wheel to the current page (for non-continuous mode only)."),
		C1Category("Preview"),
		RefreshProperties(RefreshProperties.All),
		DefaultValue(false)
		]
		public bool RestrictScrollToPage
		{
			get { return _restrictScrollToPage; }
			set
			{
				using (new LayoutSection(this, HistorySavedActionsEnum.Continuous))
				{
					_restrictScrollToPage = value;
				}
				OnPropertyChanged("RestrictScrollToPage");
			}
		}

		/// <summary>
		/// The preview layout (normal, 1x2 etc.).
		/// </summary>
		[
		C1Description("FenleVelPane.PageLayout", "The preview layout."),
		C1Category("Preview"),
		RefreshProperties(RefreshProperties.All),
		DefaultValue(PageLayoutEnum.Normal)
		]
		public PageLayoutEnum PageLayout
		{
			get { return _pageLayout; }
			set
			{
				using (new LayoutSection(this, HistorySavedActionsEnum.PageLayout))
				{
					_pageLayout = value;
				}
				OnPropertyChanged("PageLayout");
			}
		}

		/// <summary>
		/// The preview zoom mode.
		/// </summary>
		[
		C1Description("FenleVelPane.ZoomMode", "The preview zoom mode."),
		C1Category("Preview"),
		RefreshProperties(RefreshProperties.All),
		DefaultValue(ZoomModeEnum.WholePage)
		]
		public ZoomModeEnum ZoomMode
		{
			get { return _zoomMode; }
			set
			{
				using (new LayoutSection(this, HistorySavedActionsEnum.ZoomMode))
				{
					_zoomMode = value;
				}
				OnPropertyChanged("ZoomMode");
			}
		}

		/// <summary>
		/// The current zoom factor (1 is actual size).
		/// </summary>
		[
		C1Description("FenleVelPane.ZoomFactor", "The current zoom factor (1 is actual size)."),
		C1Category("Preview"),
		RefreshProperties(RefreshProperties.All)
		]
		public double ZoomFactor
		{
			get { return _zoomFactor; }
			set
			{
				using (new LayoutSection(this, HistorySavedActionsEnum.ZoomFactor))
				{
					// The value is clamped to the allowed range. With the defaults 0.05 and 10,
					// setting 20 gives 10 and setting 0.01 gives 0.05.
					_zoomFactor = Math.Min(MaxZoomFactor, Math.Max(MinZoomFactor, value));

					// update current history entry
					if (CurrentHistoryEntry != null && _inPageLayout > 1 && _inOnSizeChanged)
						CurrentHistoryEntry.UpdateCurrentZoomFactor(_zoomFactor);

					_refreshPens();

					// When _inPageLayout is 1, a zoom factor of exactly 1 switches ZoomMode to
					// ActualSize and any other value switches it to Custom. The mode then reflects
					// the explicit factor.
					if (_inPageLayout == 1)
						ZoomMode = (_zoomFactor != 1) ? ZoomModeEnum.Custom : ZoomModeEnum.ActualSize;
				}
				OnPropertyChanged("ZoomFactor");
			}
		}

		/// <summary>
		/// For design-tine serialization. Don't use.
		/// </summary>
		protected internal bool ShouldSerializeZoomFactor()
		{
			// A zoom factor is persisted only in Custom mode. The other modes derive the factor
			// from the layout.
			return ZoomMode == ZoomModeEnum.Custom;
		}
		/// <summary>
		/// For design-tine serialization. Don't use.
		/// </summary>
		protected internal void ResetZoomFactor()
		{
			if (ShouldSerializeZoomFactor())
				ZoomFactor = 1D;
		}

		/// <summary>
		/// The minimum allowed zoom factor.
		/// </summary>
		[
		C1Description("FenleVelPane.MinZoomFactor", "The minimum allowed zoom factor."),
		C1Category("Preview"),
		DefaultValue(0.05)
		]
		public double MinZoomFactor
		{
			get { return _minZoomFactor; }
			set
			{
				using (new LayoutSection(this, HistorySavedActionsEnum.Zoom))
				{
					_minZoomFactor = value;
					// Raising the minimum pulls the current zoom up to it. The new minimum is not
					// checked against MaxZoomFactor.
					if (ZoomFactor < _minZoomFactor)
						ZoomFactor = _minZoomFactor;
				}
				OnPropertyChanged("MinZoomFactor");
			}
		}

		/// <summary>
		/// The maximum allowed zoom factor.
		/// </summary>
		[
		C1Description("FenleVelPane.MaxZoomFactor", "The maximum allowed zoom factor."),
		C1Category("Preview"),
		DefaultValue(10D)
		]
		public double MaxZoomFactor
		{
			get { return _maxZoomFactor; }
			set
			{
				using (new LayoutSection(this, HistorySavedActionsEnum.Zoom))
				{
					_maxZoomFactor = value;
					// Lowering the maximum pulls the current zoom down to it.
					if (ZoomFactor > _maxZoomFactor)
						ZoomFactor = _maxZoomFactor;
				}
				OnPropertyChanged("MaxZoomFactor");
			}
		}

		/// <summary>
		/// Indicates whether the rulers should display marks showing the current cursor position.
		/// </summary>
		[
		C1Description("FenleVelPane.TrackMousePosition", "Indicates whether the rulers should display marks showing the current cursor position."),
		C1Category("Preview"),
		DefaultValue(false)
		]
		public bool TrackMousePosition
		{
			get { return _trackMousePosition; }
			set
			{
				_trackMousePosition = value;

				// Turning tracking off repaints both ruler marker areas, which erases any cursor
				// marks left on the rulers.
				if (!_trackMousePosition)
				{
					Invalidate(HorzPageRulerRectangle);
					Invalidate(VertPageRulerRectangle);
				}
				OnPropertyChanged("TrackMousePosition");
			}
		}

		/// <summary>
		/// Specifies what measurement units should be used by the rulers.
		/// </summary>
		[
		C1Description("FenleVelPane.RulerUnits", "Specifies what measurement units should be used by the rulers."),
		C1Category("Preview"),
		DefaultValue(RulerUnits.Default)
		]
		public RulerUnits RulerUnits
		{
			get { return _rulerUnits; }
			set
			{
				_rulerUnits = value;
				Invalidate(true);
				OnPropertyChanged("RulerUnits");
			}
		}

		/// <summary>
		/// The number of page rows shown in non-continuous mode.
		/// </summary>
		[
		C1Description("FenleVelPane.Rows", "The number of page rows shown in non-continuous mode."),
		C1Category("Preview"),
		DefaultValue(1)
		]
		public int Rows
		{
			get { return _rows; }
			set
			{
				using (new LayoutSection(this, HistorySavedActionsEnum.Rows))
				{
					_rows = value;
				}
				OnPropertyChanged("Rows");
			}
		}

		/// <summary>
		/// The number of page columns shown.
		/// </summary>
		[
		C1Description("FenleVelPane.Cols", "The number of page columns shown."),
		C1Category("Preview"),
		RefreshProperties(RefreshProperties.All),
		DefaultValue(1)
		]
		public int Cols
		{
			get { return _cols; }
			set
			{
				// At least one column is required. Zero or a negative value throws before any
				// layout work starts.
				if (value < 1)
					throw new ArgumentOutOfRangeException();
				using (new LayoutSection(this, HistorySavedActionsEnum.Cols))
				{
					_cols = value;
					// When _inPageLayout is 1, an explicit column count switches PageLayout to
					// Custom.
					if (_inPageLayout == 1)
						PageLayout = PageLayoutEnum.Custom;
				}
				OnPropertyChanged("Cols");
			}
		}

		/// <summary>
		/// The 0-based page index that is shown first (in the upper left corner) in any layout.
		/// </summary>
		[
		RefreshProperties(RefreshProperties.All),
		DefaultValue(0),
		Browsable(false)
		]
		public int StartPageIdx
		{
			get { return _startPageIdx; }
			set
			{
				// The page is scrolled into place only when the clamped index actually changed.
				if (_setStartPageIdx(value))
				{
					// move startpageindex to the upper left corner
					PageDesc pageDesc = _pageDescByPageIdx(_startPageIdx);
					if (pageDesc != null)
					{
						// History is locked during the scroll, so the move is recorded as one
						// StartPageChange entry. That entry shows the 1-based page number, so
						// index 4 appears as page 5.
						LockHistory();
						// The scroll offset is the negative of the page's position plus the
						// smaller of the side padding and the current page padding. The page
						// therefore sits at the upper left corner, leaving that gap.
						_updateScrollPosition(
							-pageDesc.PreviewRect.X - _pagesOffset.X + Math.Min(SidesPadding.Width, PagesPaddingCurr.Width),
							-pageDesc.PreviewRect.Y - _pagesOffset.Y + Math.Min(SidesPadding.Height, PagesPaddingCurr.Height),
							true);
						UnlockHistory(HistorySavedActionsEnum.StartPageChange, string.Format(Strings.History.StartPageChange, _startPageIdx + 1));
					}
				}
			}
		}
		private bool _setStartPageIdx(int value)
		{
			// The index is clamped to 0 through Pages.Count - 1. With 10 pages, 15 becomes 9 and
			// -3 becomes 0. With no pages, Min yields -1 and Max then yields 0.
			value = Math.Max(0, Math.Min(Pages.Count - 1, value));
			if (_startPageIdx != value)
			{
				_startPageIdx = value;
				OnPropertyChanged("StartPageIdx");					
				return true;
			}
			return false;
		}

		/// <summary>
		/// The current scroll position of the preview pane.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public PointF PreviewScrollPosition
		{
			get { return _scrollPosition; }
			set { _setScrollPosition(value.X, value.Y); }
		}

		/// <summary>
		/// The mouse mode (zoom, selection etc.).
		/// </summary>
		[
		C1Description("FenleVelPane.MouseMode", "The mouse mode (zoom, selection etc.)."),
		C1Category("Preview"),
		DefaultValue(MouseModeEnum.Hand)
		]
		public MouseModeEnum MouseMode
		{
			get { return _mouseMode; }
			set
			{
				_mouseMode = value;
				_setCursor();
				OnPropertyChanged("MouseMode");
			}
		}

		/// <summary>
		/// Indicates whether the user is allowed to hide/show margins by double-clicking the mouse in the gap between pages.
		/// </summary>
		[
		C1Description("FenleVelPane.HideMargins", "Indicates whether the user is allowed to hide/show margins by double-clicking the mouse in the gap between pages."),
		C1Category("Preview"),
		DefaultValue(HideMarginsFlags.All)
		]
		public HideMarginsFlags HideMargins
		{
			get { return _hideMargins; }
			set
			{
				_hideMargins = value;
				_setCursor();
				OnPropertyChanged("HideMargins");
			}
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		[Browsable(false)]
		public HideMarginsFlags HideMarginsAvail
		{
			get
			{
				// Both margin directions can be hidden only when all pages have the same size. A
				// single column allows hiding horizontal margins only. Any other case allows none.
				if (_allPagesSameSize)
					return HideMarginsFlags.All;
				if (Cols == 1)
					return HideMarginsFlags.Horizontal;
				return HideMarginsFlags.None;
			}
		}

		/// <summary>
		/// Indicates whether horizontal and/or vertical margins are hidden.
		/// </summary>
		[
		C1Description("FenleVelPane.HideMarginsState", "Indicates whether horizontal and/or vertical margins should be hidden."),
		C1Category("Preview"),
		DefaultValue(HideMarginsFlags.None)
		]
		public HideMarginsFlags HideMarginsState
		{
			get { return _hideMarginsState; }
			set
			{
				// None is always accepted. Other values throw only when they share no flag with
				// HideMarginsAvail, so All is accepted when only Horizontal is available.
				if (value != HideMarginsFlags.None && (value & HideMarginsAvail) == 0)
					throw new InvalidOperationException();
				using (new LayoutSection(this, HistorySavedActionsEnum.HideMarginsState))
				{
					_hideMarginsState = value;
				}
				OnPropertyChanged("HideMarginsState");
			}
		}

		/// <summary>
		/// Indicates whether to show horizontal and/or vertical rulers.
		/// </summary>
		[
		C1Description("FenleVelPane.ShowRulers", "Indicates whether to show horizontal and/or vertical rulers."),
		C1Category("Preview"),
		DefaultValue(ShowRulersFlags.All)
		]
		public ShowRulersFlags ShowRulers
		{
			get { return _showRulers; }
			set
			{
				using (new LayoutSection(this, HistorySavedActionsEnum.ShowRulers))
				{
					_showRulers = value;
					_resetToolsAreaSize();
				}
				OnPropertyChanged("ShowRulers");
			}
		}

		/// <summary>
		/// Indicates whether to highlight the printable area of the current printer.
		/// </summary>
		[
		C1Description("FenleVelPane.ShowPrintableArea", "Indicates whether to highlight the printable area of the current printer."),
		C1Category("Preview"),
		DefaultValue(true)
		]
		public bool ShowPrintableArea
		{
			get { return _showPrintableArea; }
			set
			{
				using (new LayoutSection(this, HistorySavedActionsEnum.ShowPrintableArea))
				{
					_showPrintableArea = value;
					// Printer settings are fetched only when the printable area is shown together
					// with the printing layout.
					if (_showPrintableArea && PrintingLayout)
						_getPrinterSettings(false);
				}
				OnPropertyChanged("ShowPrintableArea");
			}
		}

		/// <summary>
		/// Indicates whether to show the original page outline (as a dashed line) when PrintingLayout is true and
		/// the printer paper does not match the original page size.
		/// </summary>
		[
		C1Description("FenleVelPane.ShowPageOutline", "Indicates whether to show the original page outline (as a dashed line) when PrintingLayout is true and the printer paper does not match the original page size."),
		C1Category("Preview"),
		DefaultValue(true)
		]
		public bool ShowPageOutline
		{
			get { return _showPageOutline; }
			set
			{
				_showPageOutline = value;
				Invalidate();
				OnPropertyChanged("ShowPageOutline");
			}
		}

		/// <summary>
		/// Indicates whether to show the physical printing layout (printer page size and the location
		/// of the document pages' on the paper).
		/// </summary>
		[
		C1Description("FenleVelPane.PrintingLayout", "Indicates whether to show the physical printing layout (printer page size and the location of the document pages' on the paper)."),
		C1Category("Preview"),
		DefaultValue(false)
		]
		public bool PrintingLayout
		{
			get { return _printingLayout; }
			set
			{
				using (new LayoutSection(this, HistorySavedActionsEnum.PrintingLayout))
				{
					_printingLayout = value;
				}
				if (_printingLayout && ShowPrintableArea)
					_getPrinterSettings(false);					
				OnPropertyChanged("PrintingLayout");
			}
		}

		/// <summary>
		/// Indicates whether to show a cancellable print progress dialog while printing a document.
		/// </summary>
		[
		C1Description("FenleVelPane.ShowPrintProgressDialog", "Indicates whether to show a cancellable print progress dialog while printing a document."),
		C1Category("Preview"),
		DefaultValue(false)
		]
		public bool ShowPrintProgressDialog
		{
			get { return _showPrintProgressDialog; }
			set
			{
				_showPrintProgressDialog = value;
				OnPropertyChanged("ShowPrintProgressDialog");
			}
		}

		/// <summary>
		/// The print options.
		/// </summary>
		[
		C1Description("FenleVelPane.PrintOptions", "The print options."),
		C1Category("Preview"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		TypeConverter(typeof(ExpandableObjectConverter))
		]
		public C1PrintOptions PrintOptions
		{
			get { return _printOptions; }
		}

		/// <summary>
		/// The PrinterSettings that are used when a document is printed.
		/// </summary>
		[
		Browsable(false),
		DefaultValue(null),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public PrinterSettings PrinterSettings
		{
			get { return _printerSettings; }
			set
			{
				_setPrinterSettings(value);
				OnPropertyChanged("PrinterSettings");
			}
		}

		/// <summary>
		/// The PageSettings that are used when a document is printed.
		/// </summary>
		[
		Browsable(false),
		DefaultValue(null),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public PageSettings PageSettings
		{
			get
			{ 
				PageSettings ps = _docHandler.PageSettings;
				// Each get adjusts the paper size of the returned PageSettings to the current
				// printer, so callers see paper the printer supports.
				if (ps != null && PrinterSettings != null)
					PrintingUtil.AdjustPaperSize(ps, PrinterSettings);
				return ps;
			}
			set
			{
				using (new LayoutSection(this, HistorySavedActionsEnum.DocumentChangePageSettings))
				{
					_docHandler.PageSettings = value;
					// The document's page settings are kept bound to the pane's printer name
					// whenever a PrinterSettings is present.
					if (PrinterSettings != null && _docHandler.PageSettings.PrinterSettings.PrinterName != this.PrinterSettings.PrinterName)
						_docHandler.PageSettings.PrinterSettings.PrinterName = this.PrinterSettings.PrinterName;
				}
				OnPropertyChanged("PageSettings");
			}
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		[Browsable(false)]
		public bool Reflowable
		{
			get { return _docHandler.Reflowable; }
		}

		/// <summary>
		/// The color used to fill the document pages in the preview before drawing the content.
		/// </summary>
		[
		C1Description("FenleVelPane.PagesFillColor", "The color used to fill the document pages in the preview before drawing the content."),
		C1Category("Preview")
		]
		public Color PagesFillColor
		{
			get { return _pagesFillColor; }
			set
			{
				_pagesFillColor = value;
				Invalidate();
				OnPropertyChanged("PagesFillColor");
			}
		}
		/// <summary>
		/// For design-time serialization. Don't use.
		/// </summary>
		protected internal bool ShouldSerializePagesFillColor()
		{
			// Compared against the default, so only a changed color is written by the designer.
			return _pagesFillColor != def_pagesFillColor;
		}
		/// <summary>
		/// For design-time serialization. Don't use.
		/// </summary>
		public void ResetPagesFillColor()
		{
			_pagesFillColor = def_pagesFillColor;
		}

		/// <summary>
		/// The collection of the page images in the preview pane.
		/// </summary>
		[Browsable(false)]
		public PreviewPages Pages
		{
			get { return _pages; }
		}

		/// <summary>
		/// The amount of padding between pages in the preview.
		/// </summary>
		[
		C1Description("FenleVelPane.PagesPadding", "The amount of padding between pages in the preview."),
		C1Category("Preview")
		]
		public Size PagesPadding
		{
			get { return _pagesPadding; }
			set
			{
				using (new LayoutSection(this, HistorySavedActionsEnum.None))
				{
					_pagesPadding = value;
				}
				OnPropertyChanged("PagesPadding");
			}
		}
		/// <summary>
		/// For design-time serialization. Don't use.
		/// </summary>
		protected internal bool ShouldSerializePagesPadding()
		{
			return _pagesPadding != def_pagesPadding;
		}
		/// <summary>
		/// For design-time serialization. Don't use.
		/// </summary>
		public void ResetPagesPadding()
		{
			_pagesPadding = def_pagesPadding;
		}

		/// <summary>
		/// The amount of padding between pages in the preview used when margins are hidden.
		/// </summary>
		[
		C1Description("FenleVelPane.PagesPaddingSmall", "The amount of padding between pages in the preview used when margins are hidden."),
		C1Category("Preview")
		]
		public Size PagesPaddingSmall
		{
			get { return _pagesPaddingSmall; }
			set
			{
				using (new LayoutSection(this, HistorySavedActionsEnum.None))
				{
					_pagesPaddingSmall = value;
				}
				OnPropertyChanged("PagesPaddingSmall");
			}
		}
		/// <summary>
		/// For design-time serialization. Don't use.
		/// </summary>
		protected internal bool ShouldSerializePagesPaddingSmall()
		{
			return _pagesPaddingSmall != def_pagesPaddingSmall;
		}
		/// <summary>
		/// For design-time serialization. Don't use.
		/// </summary>
		public void ResetPagesPaddingSmall()
		{
			_pagesPaddingSmall = def_pagesPaddingSmall;
		}

		/// <summary>
		/// The amount of padding between pages and the preview window edges.
		/// </summary>
		[
		C1Description("FenleVelPane.SidesPadding", "The amount of padding between pages and the preview window edges."),
		C1Category("Preview")
		]
		public Size SidesPadding
		{
			get { return _sidesPadding; }
			set
			{
				using (new LayoutSection(this, HistorySavedActionsEnum.None))
				{
					_sidesPadding = value;
				}
				OnPropertyChanged("SidesPadding");
			}
		}
		/// <summary>
		/// For design-time serialization. Don't use.
		/// </summary>
		protected internal bool ShouldSerializeSidesPadding()
		{
			return _sidesPadding != def_sidesPadding;
		}
		/// <summary>
		/// For design-time serialization. Don't use.
		/// </summary>
		public void ResetSidesPadding()
		{
			_sidesPadding = def_sidesPadding;
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		[Browsable(false)]
		public Size PagesPaddingCurr
		{
			get
			{
				// Hiding vertical margins affects the horizontal gap, which is the width. Hiding
				// horizontal margins affects the vertical gap, which is the height.
				int width  = _hidingVertMargins ? PagesPaddingSmall.Width : PagesPadding.Width;
				int height = _hidingHorzMargins ? PagesPaddingSmall.Height : PagesPadding.Height;
				return new Size(width, height);
			}
		}

		/// <summary>
		/// The actual preview rectangle (excluding scrollbars and toolsarea),
		/// measured in control coordinates.
		/// May have height or width equal to zero.
		/// </summary>
		[Browsable(false)]
		public Rectangle PreviewRectangle
		{
			get
			{
				return new Rectangle(
					_toolsArea.Width,
					_toolsArea.Height,
					Width - _toolsArea.Width - _vscrollbar.Width,
					Height - _toolsArea.Height - _hscrollbar.Height);
			}
		}

		/// <summary>
		/// The rectangle to draw the vertical ruler marker, measured in
		/// current ruler coordinates. In none of the "visible" pages belongs
		/// to this rectangle, empty rectangle is returned.
		/// </summary>
		[Browsable(false)]
		public Rectangle VertPageRulerRectangle
		{
			get
			{
				if ((ShowRulers & ShowRulersFlags.Vertical) == 0)
					return Rectangle.Empty;
				// Both ruler markers follow the page at StartPageIdx. If that page is not visible,
				// an empty rectangle is returned.
				PageDesc pageDesc = _pageDescOfVisiblePage(StartPageIdx);
				if (pageDesc == null)
					return Rectangle.Empty;
				// Preview coordinates are converted to control pixels as tools area plus (scroll +
				// pages offset + page position) times zoom. For example, a tools area height of
				// 20, scroll -100, offset 10, page Y 200 and zoom 2 give 20 + 110 × 2 = 240. The
				// marker is inset 4 pixels on each side, which is why 8 is subtracted from the
				// size.
				return new Rectangle(
					4,
					(int)Math.Round(_toolsArea.Height + (_scrollPosition.Y + _pagesOffset.Y + pageDesc.PreviewRect.Y) * ZoomFactor),
					_toolsArea.Width - 8,
					(int)Math.Round(pageDesc.PreviewRect.Height * ZoomFactor));
			}
		}

		/// <summary>
		/// The rectangle to draw the horizontal ruler marker, measured in
		/// current ruler coordinates. In none of the pages belongs
		/// to this rectangle, empty rectangle is returned.
		/// </summary>
		[Browsable(false)]
		public Rectangle HorzPageRulerRectangle
		{
			get
			{
				if ((ShowRulers & ShowRulersFlags.Horizontal) == 0)
					return Rectangle.Empty;
				PageDesc pageDesc = _pageDescOfVisiblePage(StartPageIdx);
				if (pageDesc == null)
					return Rectangle.Empty;
				return new Rectangle(
					(int)Math.Round(_toolsArea.Width + (_scrollPosition.X + _pagesOffset.X + pageDesc.PreviewRect.X) * ZoomFactor),
					4,
					(int)Math.Round(pageDesc.PreviewRect.Width * ZoomFactor),
					_toolsArea.Height - 8);
			}
		}

		/// <summary>
		/// The rectangle where the vertical ruler is drawn, measured in ruler
		/// coordinates. May have height or width equal to zero.
		/// </summary>
		[Browsable(false)]
		public Rectangle VertRulerArea
		{
			get
			{
				if ((ShowRulers & ShowRulersFlags.Vertical) == 0)
					return Rectangle.Empty;
				// The same 4-pixel inset on each side is used for the ruler strip, keeping ruler
				// and marker aligned.
				return new Rectangle(4, _toolsArea.Height, _toolsArea.Width - 8, PreviewRectangle.Height);
			}
		}

		/// <summary>
		/// The rectangle where the horizontal ruler is drawn, measured in ruler
		/// coordinates. May have height or width equal to zero.
		/// </summary>
		[Browsable(false)]
		public Rectangle HorzRulerArea
		{
			get
			{
				if ((ShowRulers & ShowRulersFlags.Horizontal) == 0)
					return Rectangle.Empty;
				return new Rectangle(_toolsArea.Width, 4, PreviewRectangle.Width, _toolsArea.Height - 8);
			}
		}

		/// <summary>
		/// Indicates whether first 4 pages do not exceed the paper area, for internal use only.
		/// </summary>
		[Browsable(false)]
		public bool PagesFitPaper
		{
			get { return _pagesFitPaper; }
		}
		#region toolTips
		/// <summary>
		/// ToolTip used to display tooltips in the preview. Change this to customize the way
		/// preview tooltips look (e.g. change colors etc.).
		/// </summary>
		[
		C1Description("FenleVelPane.ToolTip", "ToolTip used to display tooltips in the preview. Change this to customize the way preview tooltips look (e.g. change colors etc.)."),
		C1Category("Preview"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		TypeConverter(typeof(ExpandableObjectConverter))
		]
		public PreviewToolTip ToolTip
		{
			get { return _toolTip; }
		}

		/// <summary>
		/// Indicates whether to show tooltips.
		/// </summary>
		[
		C1Description("FenleVelPane.ShowToolTips", "Indicates whether to show tooltips."),
		C1Category("Preview"),
		DefaultValue(true)
		]
		public bool ShowToolTips 
		{
			get { return _toolTip.ShowToolTips; }
			set
			{
				_toolTip.ShowToolTips = value;
				OnPropertyChanged("ShowToolTips");
			}
		}

		#endregion
		/// <summary>
		/// Indicates whether the FenleVelPane should handle the common preview keys.
		/// </summary>
		[
		C1Description("FenleVelPane.HandleKeyboard", "Indicates whether the FenleVelPane should handle the common preview keys."),
		C1Category("Preview"),
		DefaultValue(true)
		]
		public bool HandleKeyboard
		{
			get { return _handleKeyboard; }
			set
			{
				// A notification is raised only on an actual change. Most other setters here
				// notify on every assignment.
				if (_handleKeyboard != value)
				{
					_handleKeyboard = value;
					OnPropertyChanged("HandleKeyboard");
				}
			}
		}

		/// <summary>
		/// The array of preset zoom factors.
		/// </summary>
		[
		C1Description("FenleVelPane.ZoomSteps", "The array of preset zoom factors."),
		C1Category("Preview")
		]
		public float[] ZoomSteps
		{
			get { return _zoomSteps; }
			set
			{
				_zoomSteps = value;
				OnPropertyChanged("ZoomSteps");
			}
		}
		/// <summary>
		/// For design-time serialization. Don't use.
		/// </summary>
		protected internal bool ShouldSerializeZoomSteps()
		{
			// The arrays are compared element by element, so a changed length or any changed step
			// makes them serializable.
			if (_zoomSteps.Length != def_zoomSteps.Length) return true;
			for (int i = 0; i < _zoomSteps.Length; i++)
				if (_zoomSteps[i] != def_zoomSteps[i])
					return true;
			return false;
		}
		/// <summary>
		/// For design-time serialization. Don't use.
		/// </summary>
		public void ResetZoomSteps()
		{
			// A copy of the defaults is used, so later edits through ZoomSteps never alter
			// def_zoomSteps.
			_zoomSteps = (float[])def_zoomSteps.Clone();
		}

		/// <summary>
		/// The string that is interpreted by attached controls as the current status string.
		/// </summary>
		[
		C1Description("FenleVelPane.StatusText", "The string that is interpreted by attached controls as the current status string."),
		C1Category("Preview"),
		DefaultValue("")
		]
		public string StatusText
		{
			get { return _statusText; }
			set
			{
				_statusText = value;
				OnPropertyChanged("StatusText");
			}
		}		
	}
	#endregion
}
