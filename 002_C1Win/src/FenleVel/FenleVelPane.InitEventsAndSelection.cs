using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using C1.FenleVel;
using C1.FenleVel.Export;
using C1.Win.Themes.Shared;
using System.Xml;
using System.ComponentModel;
using C1.Util.Licensing;
using C1.Win.FenleVel.Design;

namespace C1.Win.FenleVel
{
	/// <summary>
	/// Provides the base class from which the classes that define a preview pane are derived. 
	/// <para>A preview pane represents a user interface area within which documents derived from the TelviLor class are displayed prior to printing them out.</para>
	/// </summary>
	public partial class FenleVelPane : Panel, IC1ThemeControl, INotifyPropertyChanged, ISupportInitialize, ICollectionOwner
	{
		private int _unnamedDocumentNo = 1;

		/// <summary>
		/// Initializes a new instance of the preview pane.
		/// </summary>
		public FenleVelPane()
		{
			ProviderInfo.Validate(typeof(FenleVelPane), this);
			Init();
		}

		/// <summary>
		/// Initializes a new instance of the preview pane.
		/// </summary>
		/// <param name="info"></param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public FenleVelPane(string info)
		{
			ProviderInfo.Validate(typeof(FenleVelPane), this);
			Init();
		}

		private static bool SameSignature(byte[] arr, byte[] src)
		{
			if (arr.Length != src.Length)
				return false;
			// Compares eight bytes per pass, so both arrays must have the same length, a multiple
			// of eight.
			for (int i = 0; i < arr.Length; i += 8)
			{
				if (arr[i] != src[i] || arr[i + 1] != src[i + 1] || arr[i + 2] != src[i + 2] || arr[i + 3] != src[i + 3] ||
					arr[i + 4] != src[i + 4] || arr[i + 5] != src[i + 5] || arr[i + 6] != src[i + 6] || arr[i + 7] != src[i + 7])
					return false;
			}
			return true;
		}

		private void Init()
		{
			// Raising the layout counter while the components are created keeps intermediate
			// property changes from each triggering a layout; the single layout runs just before
			// it is lowered.
			_inPageLayout++;
			InitializeComponent();
			_init();
			_updatePreviewLayout();
			_inPageLayout--;
		}

		/// <summary>
		/// Inherited
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			// Managed resources are released only when disposing; the optional pens may never have
			// been created.
			if (disposing)
			{
				_docHandler.Dispose();
				if (components != null)
				{
					components.Dispose();
				}
				_rulersFont.Dispose();
				if (_previewOutlinePen != null)
					_previewOutlinePen.Dispose();
				if (_previewShadowPen != null)
					_previewShadowPen.Dispose();
				if (_pageOutlinePen != null)
					_pageOutlinePen.Dispose();
				// Images the pane took ownership of are disposed here, and the list is emptied.
				foreach (Image image in _imagesToDispose)
					image.Dispose();
				_imagesToDispose.Clear();
			}
			base.Dispose(disposing);
		}

		internal static C1MultiDocument NewC1MultiDocument()
		{
			return new C1MultiDocument("LICENSE_KEY_PLACEHOLDER");
		}

		internal static TelviLor NewTelviLor()
		{
			return new TelviLor("LICENSE_KEY_PLACEHOLDER");
		}

		internal static TelviLor NewTelviLor(string fileName)
		{
			// A missing, locked or unreadable file is swallowed and gives an empty document, so
			// callers never receive null.
			try
			{
				using (FileStream fs = new FileStream(fileName, FileMode.Open))
				{
					return NewTelviLor(fs);
				}
			} catch
			{
			}
			return NewTelviLor();
		}

		/// <summary>
		/// Creates a document of the type stored in the stream.
		/// </summary>
		/// <param name="stream"></param>
		/// <returns></returns>
		internal static TelviLor NewTelviLor(Stream stream)
		{
			// Any failure while sniffing the type or constructing the document yields an empty
			// TelviLor instead of an exception.
			try
			{
				long offset = stream.Position;
				XmlTextReader rdr = new XmlTextReader(stream);
				string typeId;
				try
				{
					// Disables resolving of external entities and DTDs, so peeking at the root
					// element opens no other resource.
					rdr.XmlResolver = null;
					rdr.WhitespaceHandling = WhitespaceHandling.Significant;

					// Skips the XML declaration, comments and whitespace to reach the root
					// element, whose name identifies the document type.
					rdr.MoveToContent();
					if (rdr.NodeType != XmlNodeType.Element)
						return NewTelviLor();
					typeId = Utils.DecodeTypeName(rdr.Name);
				} catch
				{
					return NewTelviLor();
				} finally
				{
					rdr = null;
					// Rewinds to the position saved on entry, so the caller can read the whole
					// document from its start after the root element name has been peeked; this
					// runs on every exit, including the early returns.
					stream.Seek(offset, SeekOrigin.Begin);
				}

				Type type = Utils.FindType(typeId);
				// The plain document type and the sample type are created through the licensed
				// factory below rather than by reflection, as is any type that cannot be found or
				// does not derive from TelviLor.
				if (type == null || type == typeof(TelviLor) || type == typeof(SampleTelviLor) ||
					 !typeof(TelviLor).IsAssignableFrom(type))
					return NewTelviLor();
				// Only a public parameterless constructor is accepted; a type without one falls
				// back to a plain TelviLor.
				ConstructorInfo ci = type.GetConstructor(new Type[] { });
				if (ci == null)
					return NewTelviLor();
				return (TelviLor)ci.Invoke(null);
			} catch
			{
			}
			return NewTelviLor();
		}

		#region ** persisting printer settings
		private bool _initializing;
		internal bool Initializing { get { return _initializing; } }

		void System.ComponentModel.ISupportInitialize.BeginInit()
		{
			_initializing = true;
			// Layout and history recording stay suspended while designer or serialised properties
			// are applied; EndInit lowers both counters again.
			_inPageLayout++;
			_historyLockCount++;
		}

		void System.ComponentModel.ISupportInitialize.EndInit()
		{
			_initializing = false;
			// Tooltip texts and layout are refreshed once, after all properties are in place.
			_toolTip.RefetchTexts();
			_updatePreviewLayout();
			_inPageLayout--;
			_historyLockCount--;
			// Records the document in the visited list only after the history lock is released, so
			// it is not suppressed.
			if (Document != null)
				AddVisitedDocument(HistorySavedActionsEnum.DocumentOpen);
			FenleVelToolsIntegrator tools = ToolsIntegrator;
			if (tools != null)
			{
				tools.AttachTools(this);
				tools.StateUpdate();
				if (tools.PreviewProgressBar != null)
					tools.PreviewProgressBar.Visible = IsDesignMode;
			}
		}

		#endregion

		private void _init()
		{
			_historyOptions = new HistoryOptions(this);
			_historyOptions.PropertyChanged += _historyOptions_PropertyChanged;
			_initPages();
			_viewHistory = new ViewHistoryItemCollection(this);
			_visitedDocuments = new VisitedDocumentCollection(this);
			_selection = new PreviewSelection(this);

			SetStyle(ControlStyles.Selectable, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			AutoScroll = false;

			_toolTip = new PreviewToolTip(this);
			_toolTip.GetToolTips += _toolTip_GetToolTips;

			// scrollbars
			_hscrollbar.Parent = this;
			_vscrollbar.Parent = this;
			_hscrollbar.TabStop = false;
			_vscrollbar.TabStop = false;
			_hscrollbar.Cursor = Cursors.Default;
			_vscrollbar.Cursor = Cursors.Default;
			_hscrollbar.Scroll += _hscrollbar_Scroll;
			_vscrollbar.Scroll += _vscrollbar_Scroll;

			// rulers
			_horzRuler.Size = _toolsArea;
			_horzRuler.Dock = DockStyle.Top;
			Controls.Add(_horzRuler);
			_vertRuler.Size = _toolsArea;
			_vertRuler.Dock = DockStyle.Left;
			Controls.Add(_vertRuler);

			_rulersFmt.Alignment = StringAlignment.Center;
			_rulersFmt.LineAlignment = StringAlignment.Center;
			// Only the family of the menu font is used; the ruler text is always 7 points.
			using (Font menuFont = SystemFonts.MenuFont)
			{
				_rulersFont = new Font(menuFont.FontFamily.Name, 7f, FontStyle.Regular);
			}
			_refreshPens();
			_resetToolsAreaSize();
			// Versions of Windows before 6 use reversible drawing for mouse feedback.
			_useReversibleDraw = Environment.OSVersion.Version.Major < 6;

			_mouseTimer.Interval = 100;
			_mouseTimer.Enabled = false;
			_mouseTimer.Tick += _mouseTimer_Tick;

			ResetZoomSteps();
			_printOptions.PropertyChanged += _printOptions_PropertyChanged;
			_setPrinterSettings(null);

			// Created after the printer settings, since it is given the current document and
			// export options.
			_previewFileActions = new FenleVelFileActions(Document, ExportOptions);
			_previewFileActions.LongOperation += _longOperationHandler;

			_setCursor();
			_initKeyHandlers();
			_initContextMenu();
		}

		/// <summary>
		/// Gets the object integrating external tools with the preview pane.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(false)]
		public FenleVelToolsIntegrator ToolsIntegrator
		{
			get { return _toolsIntegrator; }
		}

		/// <summary>
		/// Gets or sets whether external tools are integrated with the preview pane.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(false)]
		[DefaultValue(false)]
		public bool IntegrateExternalTools
		{
			get { return _toolsIntegrator != null; }
			set
			{
				// Does nothing when the requested state already holds, so tools are never attached
				// twice.
				if (value == (_toolsIntegrator != null))
					return;
				if (value)
				{
					_toolsIntegrator = new FenleVelToolsIntegrator();
					_toolsIntegrator.AttachTools(this);
				}
				else
				{
					// Tools are detached and unlinked from the pane before the integrator is
					// dropped.
					_toolsIntegrator.DetachTools();
					_toolsIntegrator.PreviewPane = null;
					_toolsIntegrator = null;
				}
			}
		}

		internal bool IsDesignMode
		{
			get { return DesignMode; }
		}

		#region ** private event stuff
		private event PropertyChangedEventHandler _propertyChanged;
		private event LongOperationEventHandler _longOperation;
		private event ErrorEventHandler _error;
		private event PreviewPrintEventHandler _previewPrintEvent;
		private event UserActionEventHandler _userActionEvent;

		/// <summary>
		/// Occurs whenever the user clicks one of the predefined preview toolbar buttons such as print or file open.
		/// </summary>
		[C1Description("FenleVelPane.UserAction", "Occurs whenever the user clicks one of the predefined preview toolbar buttons such as print or file open.")]
		[C1Category("Preview")]
		public event UserActionEventHandler UserAction
		{
			add { _userActionEvent = (UserActionEventHandler)Delegate.Combine(_userActionEvent, value); }
			remove { _userActionEvent = (UserActionEventHandler)Delegate.Remove(_userActionEvent, value); }
		}

		internal void OnUserAction(UserActionEventArgs e)
		{
			if (_userActionEvent != null)
				_userActionEvent(this, e);
		}

		private event AdjustPrintPageEventHandler _adjustPrintPage;
		private event PrintQueryPageSettingsEventHandler _queryPageSettings;
		/// <summary>
		/// Fired from within the QueryPageSettings event handler of the C1PrintManager
		/// used to change page settings
		/// </summary>
		[C1Description("FenleVelPane.QueryPageSettings", "Fired from within the QueryPageSettings event handler of the C1PrintManager used to change page settings.")]
		[C1Category("Preview")]
		public event PrintQueryPageSettingsEventHandler QueryPageSettings
		{
			add { _queryPageSettings = (PrintQueryPageSettingsEventHandler)Delegate.Combine(_queryPageSettings, value); }
			remove { _queryPageSettings = (PrintQueryPageSettingsEventHandler)Delegate.Remove(_queryPageSettings, value); }
		}
		/// <summary>
		/// Fired from within the PrintPage event handler of the C1PrintManager
		/// used to print the document
		/// </summary>
		[C1Description("FenleVelPane.AdjustPrintPage", "Fired from within the PrintPage event handler of the C1PrintManager used to print the document.")]
		[C1Category("Preview")]
		public event AdjustPrintPageEventHandler AdjustPrintPage
		{
			add { _adjustPrintPage = (AdjustPrintPageEventHandler)Delegate.Combine(_adjustPrintPage, value); }
			remove { _adjustPrintPage = (AdjustPrintPageEventHandler)Delegate.Remove(_adjustPrintPage, value); }
		}

		/// <summary>
		/// Occurs periodically when a long operation is in progress.
		/// </summary>
		[C1Description("FenleVelPane.LongOperation", "Occurs periodically when a long operation is in progress.")]
		[C1Category("Preview")]
		public event LongOperationEventHandler LongOperation
		{
			add { _longOperation = (LongOperationEventHandler)Delegate.Combine(_longOperation, value); }
			remove { _longOperation = (LongOperationEventHandler)Delegate.Remove(_longOperation, value); }
		}

		/// <summary>
		/// Occurs when an external exception is thrown (e.g. while printing).
		/// </summary>
		[C1Description("FenleVelPane.Error", "Occurs when an external exception is thrown (e.g. while printing).")]
		[C1Category("Preview")]
		public event ErrorEventHandler Error
		{
			add { _error = (ErrorEventHandler)Delegate.Combine(_error, value); }
			remove { _error = (ErrorEventHandler)Delegate.Remove(_error, value); }
		}
		/// <summary>
		/// Occurs immediately before print dialog is shown by the preview with the user action
		/// </summary>
		[C1Description("FenleVelPane.PreviewPrint", "Occurs immediately before a print dialog is shown by the preview in response to user action.")]
		[C1Category("Preview")]
		public event PreviewPrintEventHandler PreviewPrint
		{
			add { _previewPrintEvent = (PreviewPrintEventHandler)Delegate.Combine(_previewPrintEvent, value); }
			remove { _previewPrintEvent = (PreviewPrintEventHandler)Delegate.Remove(_previewPrintEvent, value); }
		}

		/// <summary>
		/// Called if PreviewPrint event raised
		/// </summary>
		protected virtual void OnPreviewPrint(PreviewPrintEventArgs e)
		{
			if (_previewPrintEvent != null)
			{
				_previewPrintEvent(this, e);
			}
		}
		/// <summary>
		/// Occurs when a property of the preview pane that is not inherited from the base class changes.
		/// </summary>
		[C1Description("FenleVelPane.PropertyChanged", "Occurs when a property of the preview pane that is not inherited from the base class changes.")]
		[C1Category("PropertyChanged")]
		public event PropertyChangedEventHandler PropertyChanged
		{
			add { _propertyChanged = (PropertyChangedEventHandler)Delegate.Combine(_propertyChanged, value); }
			remove { _propertyChanged = (PropertyChangedEventHandler)Delegate.Remove(_propertyChanged, value); }
		}

		/// <summary>
		/// Raises the PropertyChanged event. 
		/// </summary>
		/// <param name="propertyName">Property name.</param>
		protected virtual void OnPropertyChanged(string propertyName)
		{
			// Skips raising events once the control is disposed, since handlers may touch the
			// pane.
			if (!IsDisposed && _propertyChanged != null)
			{
				_propertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		/// <summary>
		/// Called if LongOperation event raised
		/// </summary>
		protected virtual void OnLongOperation(LongOperationEventArgs e)
		{
			if (!IsDisposed && _longOperation != null)
			{
				_longOperation(this, e);
			}
		}
		private void _longOperationHandler(object sender, LongOperationEventArgs e)
		{
			OnLongOperation(e);
		}

		private void _errorHandler(object sender, ErrorEventArgs e)
		{
			if (_error != null)
			{
				_error(this, e);
			}
			else
			{
				// With no Error handler attached the exception is rethrown, so errors are never
				// silently lost.
				throw e.GetException();
			}
		}
		private void _queryPageSettingsHandler(object sender, QueryPageSettingsEventArgs e)
		{
			if (_queryPageSettings != null) _queryPageSettings(sender, e);
		}
		private void _adjustPrintPageHandler(object sender, AdjustPrintPageEventArgs e)
		{
			if (_adjustPrintPage != null) _adjustPrintPage(sender, e);
		}
		/// <summary>
		/// Fires LongOperation event
		/// </summary>
		/// <param name="complete">%</param>
		/// <param name="canCancel">allow cancel</param>
		/// <returns>true = cancel</returns>
		public bool OnLongOperation(double complete, bool canCancel)
		{
			// Returns true when a handler asked to cancel the operation.
			LongOperationEventArgs args = new LongOperationEventArgs(complete, canCancel);
			OnLongOperation(args);
			return args.Cancel;
		}
		#endregion

		private DocumentHandlerBase _docHandler = DocumentHandlerEmpty.Empty;

		// controls
		private HScrollBar _hscrollbar = new HScrollBar();
		private VScrollBar _vscrollbar = new VScrollBar();
		private HRuler _horzRuler = new HRuler();
		private VRuler _vertRuler = new VRuler();

		// arrays and variables used to map page index to the rows & cols of the _pageDescs
		private PageDesc[,] _pageDescs = new PageDesc[0, 0];

		private Point _pagesOffset = Point.Empty;
		private PointF _scrollPosition = PointF.Empty;

		private Size _maxSize = Size.Empty;

		private Cursor _lastCursor = Cursors.Default;
		private Point _mouseOpStartPos = Point.Empty;
		private Point _mouseOpCurrPos = Point.Empty;
		private Timer _mouseTimer = new System.Windows.Forms.Timer();

		private Point _lastTrackPos = Point.Empty;

		private Rectangle _panMarkerRect = Rectangle.Empty;

		private C1PrintOptions _printOptions = new C1PrintOptions();

		private Size _toolsArea = Size.Empty;
		private Brush _printerMarginsBrush = new SolidBrush(Color.FromArgb(44, Color.Black));
		private StringFormat _rulersFmt = StringFormat.GenericDefault.Clone() as StringFormat;
		private SizeF _printerPageSize = SizeF.Empty;
		private RectangleF _printableArea = RectangleF.Empty;
		private Hashtable _printableAreas = new Hashtable();
		private FenleVelCursors _cursors = new FenleVelCursors();
		private ExportOptions _exportOptions = new ExportOptions();
		private List<Image> _imagesToDispose = new List<Image>();

		#region ** public properties

		/// <summary>
		/// Whether pages should be laid out in the continuous rows (scrollable)
		/// or as the single columns-rows block 
		/// </summary>
		private bool _continuous = true;

		/// <summary>
		/// Zoom mode.
		/// </summary>
		private ZoomModeEnum _zoomMode = ZoomModeEnum.WholePage;

		/// <summary>
		/// Current zoom factor with 1 = 100% zoom, 0.5 = 50% zoom, etc.
		/// </summary>
		private double _zoomFactor = 1.0;

		/// <summary>
		/// Minimum zoom factor allowed.
		/// </summary>
		private double _minZoomFactor = 0.05;

		/// <summary>
		/// Maximum zoom factor allowed.
		/// </summary>
		private double _maxZoomFactor = 10.0;

		/// <summary>
		/// How many rows of pages should be shown within non-continuous mode.
		/// </summary>
		private int _rows = 1;

		/// <summary>
		/// How many columns of pages should be shown within non-continuous mode.
		/// </summary>
		private int _cols = 1;

		/// <summary>
		/// Mouse mode.
		/// </summary>
		private MouseModeEnum _mouseMode = MouseModeEnum.Hand;
		/// <summary>
		/// Options defining when margin area drawing should be suppressed
		/// </summary>
		private HideMarginsFlags _hideMargins = HideMarginsFlags.All;
		/// <summary>
		/// Options defining whether rulers should be shown
		/// </summary>
		private ShowRulersFlags _showRulers = ShowRulersFlags.All;
		/// <summary>
		/// Whether printable area rectangle should be shown
		/// </summary>
		private bool _showPrintableArea = true;

		/// <summary>
		/// Whether page outline should be shown
		/// </summary>
		private bool _showPageOutline = true;

		/// <summary>
		/// Background color of the page in the pane.
		/// Set to transparent color to use environment color.
		/// </summary>
		private Color _pagesFillColor = def_pagesFillColor;

		/// <summary>
		/// Empty space between pages in the pane.
		/// </summary>
		private Size _pagesPadding = def_pagesPadding;

		/// <summary>
		/// Empty space around the pane in all directions.
		/// </summary>
		private Size _pagesPaddingSmall = def_pagesPaddingSmall;

		/// <summary>
		/// Empty space between a the most left and right lying page or
		/// most top and bottum lying page and pane sides.
		/// </summary>
		private Size _sidesPadding = def_sidesPadding;

		private bool _handleKeyboard = true;

		private string _statusText = string.Empty;

		private CompatibilityOptions _compatibilityOptions = new CompatibilityOptions();

		private bool _doEvents = true;

		#endregion

		private void ResetTheme()
		{
			ResetFont();
			ResetBackColor();
			ResetPagesFillColor();
			_horzRuler.ResetBackColor();
			_vertRuler.ResetBackColor();
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ThemeChanged(object theme)
		{
			// A null theme restores the default font and colours.
			if (theme == null)
			{
				ResetTheme();
			}
			else
			{
				C1ThemeProxy ctl = new C1ThemeProxy(theme);
				Font = ctl.GetFont(@"FenleVel\FenleVelPane\Font", Control.DefaultFont);
				BackColor = EmptyIfTransparent(ctl.GetColor(@"FenleVel\FenleVelPane\BackColor", SystemColors.ControlDark));
				var rulerColor = EmptyIfTransparent(ctl.GetColor(@"FenleVel\FenleVelPane\RulersBackColor", SystemColors.ControlDark));
				_horzRuler.BackColor = rulerColor;
				_vertRuler.BackColor = rulerColor;
				PagesFillColor = ctl.GetColor(@"FenleVel\FenleVelPane\PagesFillColor", Color.White);
			}
		}

		internal static Color EmptyIfTransparent(Color color)
		{
			// Transparent theme colours become Color.Empty, so the property falls back to its
			// ambient or default value.
			return color == Color.Transparent ? Color.Empty : color;
		}

		#region ** selection
		/// <summary>
		/// Selects the whole document.
		/// </summary>
		public void SelectAll()
		{
			// The region selected before the change is XORed with the region after it, so only
			// areas whose selection state changed are repainted.
			using (Region invalid = _selectedVisibleRegion())
			{
				_selection.SelectAll();
				invalid.Xor(_selectedVisibleRegion());
				Invalidate(invalid, false);
			}
		}

		/// <summary>
		/// Selects the specified page.
		/// </summary>
		/// <param name="pageIdx">Page index.</param>
		public void SelectPage(int pageIdx)
		{
			using (Region invalid = _selectedVisibleRegion())
			{
				_selection.SelectPage(pageIdx);
				invalid.Xor(_selectedVisibleRegion());
				Invalidate(invalid, false);
			}
		}

		/// <summary>
		/// Clears the selection.
		/// </summary>
		public void SelectionClear()
		{
			using (Region invalid = _selectedVisibleRegion())
			{
				_selection.Clear();
				// The region after clearing is a separate disposable object, so it is held in its
				// own using block.
				using (Region current = _selectedVisibleRegion())
				{
					invalid.Xor(current);
					Invalidate(invalid, false);
				}
			}
		}

		/// <summary>
		/// Selects the word at the specified client point.
		/// </summary>
		/// <param name="ptClient">Point in client coordinates.</param>
		public void SelectWord(Point ptClient)
		{
			using (Region invalid = _selectedVisibleRegion())
			{
				_selection.SelectWord(ptClient);
				invalid.Xor(_selectedVisibleRegion());
				Invalidate(invalid, false);
			}
		}

		/// <summary>
		/// Copies the selected text to the clipboard.
		/// </summary>
		public void CopySelectionToClipboard()
		{
			// Leaves the clipboard untouched when nothing is selected.
			if (_selection.IsEmpty)
				return;

			SelectionToCopy toCopy = new SelectionToCopy(_selection);
			DataObject data = new DataObject();
			data.SetData(DataFormats.UnicodeText, toCopy.GetText());
			// HTML is added next to plain text only when the compatibility option asks for it; the
			// text form is always present.
			if (CompatibilityOptions.ClipboardHtmlSupport)
			{
				using (MemoryStream ms = new MemoryStream())
				{
					new EmfTextToHtmlExporter(toCopy.GetPages()).Export(ms);
					// Rewinds the stream that the exporter has just written before reading it
					// back.
					ms.Seek(0, SeekOrigin.Begin);
					string html = ClipboardFormatter.HtmlToClipboard(new StreamReader(ms).ReadToEnd());
					data.SetData(DataFormats.Html, html);
				}
			}
			// The second argument keeps the data on the clipboard after the application exits.
			Clipboard.SetDataObject(data, true);
		}

		/// <summary>
		/// Gets the selected text.
		/// </summary>
		/// <returns>The selected text, or an empty string.</returns>
		public string GetSelectedText()
		{
			if (_selection.IsEmpty)
				return string.Empty;
			return new SelectionToCopy(_selection).GetText();
		}
		#endregion

		#region ** layout helpers
		private void _resetToolsAreaSize()
		{
			int height = 0;
			int width = 0;
			// Each ruler takes a fixed 22 pixel band; a hidden ruler gives that dimension zero.
			if ((ShowRulers & ShowRulersFlags.Horizontal) != 0)
				height = 22;
			if ((ShowRulers & ShowRulersFlags.Vertical) != 0)
				width = 22;
			_toolsArea = new Size(width, height);
			_horzRuler.Size = _toolsArea;
			_vertRuler.Size = _toolsArea;
		}

		private void _calcPagesOffset()
		{
			_pagesOffset = Point.Empty;
			Rectangle previewRect = PreviewRectangle;
			// Centres narrow content horizontally. The offset is in unzoomed page-view units, so
			// the pane width is divided by the zoom first: a 1000 px pane at zoom 2 with content
			// 300 wide gives (500 - 300) / 2 = 100.
			if (_maxSize.Width * ZoomFactor < previewRect.Width)
				_pagesOffset.X = (int)Math.Round((previewRect.Width / ZoomFactor - _maxSize.Width) / 2);
			// Vertical centring applies only to the fixed rows-by-columns mode; continuous layout
			// scrolls instead.
			if (!Continuous)
			{
				int top, height;
				_calcShowableRowsTopHeight(out top, out height);
				// Free height in page-view units, less the padding above and below; centring
				// happens only when it is positive.
				double freeSpace = previewRect.Height / ZoomFactor - height - SidesPadding.Height * 2;
				if (freeSpace > 0)
					_pagesOffset.Y = (int)Math.Round(freeSpace / 2);
			}
		}

		private bool _isPageShowable(int pageIdx)
		{
			// In continuous mode every page in range can be shown; otherwise only pages in the
			// rows that start at StartPageIdx.
			if (Continuous)
				return pageIdx >= 0 && pageIdx < Pages.Count;

			int fromRow, nRows;
			_getNonContShowableRows(out fromRow, out nRows);
			for (int row = fromRow; row < fromRow + nRows; row++)
			{
				for (int col = 0; col < _pageDescs.GetLength(1); col++)
				{
					PageDesc pd = _pageDescs[row, col];
					if (pd != null && pd.PageIdx == pageIdx)
						return true;
				}
			}
			return false;
		}

		private void _getShowableRows(out int from, out int n)
		{
			if (Continuous)
			{
				from = 0;
				n = _pageDescs.GetLength(0);
			}
			else
				_getNonContShowableRows(out from, out n);
		}

		private void _getNonContShowableRows(out int fromrow, out int nrows)
		{
			// -1 marks that StartPageIdx has not been found; both loops stop as soon as it is.
			fromrow = -1;
			nrows = _pageDescs.GetLength(0);
			int ncols = _pageDescs.GetLength(1);
			for (int row = 0; row < nrows && fromrow == -1; row++)
			{
				for (int col = 0; col < ncols && fromrow == -1; col++)
				{
					PageDesc pd = _pageDescs[row, col];
					if (pd != null && pd.PageIdx == StartPageIdx)
						fromrow = row;
				}
			}
			// Shows at most Rows rows, fewer near the end of the grid; zero when the start page is
			// not laid out.
			if (fromrow != -1)
				nrows = Math.Min(Rows, _pageDescs.GetLength(0) - fromrow);
			else
				nrows = 0;
		}

		private bool _pageDescByPageIdx(int pageIdx, out int row, out int col)
		{
			int nrows = _pageDescs.GetLength(0);
			int ncols = _pageDescs.GetLength(1);
			if (nrows != 0 && ncols != 0)
			{
				// Estimates the row from the page index, assuming roughly one page per cell;
				// clamped so a short last row or a large index still starts inside the grid. For
				// example, page 7 with 3 columns gives row 2.
				int guessRow = Math.Min(pageIdx / ncols, nrows - 1);

				// search forward starting at the estimated row
				bool stop = false;
				for (row = guessRow; row < nrows && !stop; row++)
				{
					for (col = 0; col < ncols; col++)
					{
						PageDesc pd = _pageDescs[row, col];
						if (pd == null)
							continue;
						if (pd.PageIdx == pageIdx)
							return true;
						// Pages are laid out in ascending order, so meeting a higher index means
						// the page cannot be further forward.
						if (pd.PageIdx > pageIdx)
						{
							stop = true;
							break;
						}
					}
				}

				// then search backward from the row before it
				stop = false;
				// The forward pass started at the estimated row, so the backward pass starts one
				// row above it and stops once it sees a lower index.
				for (row = guessRow - 1; row >= 0 && !stop; row--)
				{
					for (col = ncols - 1; col >= 0; col--)
					{
						PageDesc pd = _pageDescs[row, col];
						if (pd == null)
							continue;
						if (pd.PageIdx == pageIdx)
							return true;
						if (pd.PageIdx < pageIdx)
						{
							stop = true;
							break;
						}
					}
				}
			}
			// Both outputs are -1 when the page is not in the grid or the grid is empty.
			row = col = -1;
			return false;
		}

		private PageDesc _pageDescByPageIdx(int pageIdx)
		{
			int row, col;
			if (_pageDescByPageIdx(pageIdx, out row, out col))
				return _pageDescs[row, col];
			return null;
		}

		private PageDesc _pageDescOfVisiblePage(int pageIdx)
		{
			// Searches only the rows currently visible; returns null for pages outside them.
			for (int row = _visibleRowIdx; row < _visibleRowIdx + _visibleRowCount; row++)
			{
				for (int col = 0; col < _pageDescs.GetLength(1); col++)
				{
					if (_pageDescs[row, col] != null && _pageDescs[row, col].PageIdx == pageIdx)
						return _pageDescs[row, col];
				}
			}
			return null;
		}

		private PointF _clientToPageView(PointF p)
		{
			p.X -= PreviewRectangle.X;
			p.Y -= PreviewRectangle.Y;
			// Divides by the zoom before removing scroll and offset, because those two are stored
			// in unzoomed page-view units; _pageViewToClient applies the same steps in reverse.
			p.X = (float)(p.X / ZoomFactor - _scrollPosition.X - _pagesOffset.X);
			p.Y = (float)(p.Y / ZoomFactor - _scrollPosition.Y - _pagesOffset.Y);
			return p;
		}

		private Point _clientToPageView(Point p)
		{
			return Point.Round(_clientToPageView(new PointF(p.X, p.Y)));
		}

		private Point _pageViewToClient(PointF pv)
		{
			Point result = Point.Empty;
			// Adds the offsets in page-view units, then zooms and rounds to whole pixels.
			result.X = (int)Math.Round(ZoomFactor * (pv.X + _pagesOffset.X + _scrollPosition.X));
			result.Y = (int)Math.Round(ZoomFactor * (pv.Y + _pagesOffset.Y + _scrollPosition.Y));
			result.X += PreviewRectangle.X;
			result.Y += PreviewRectangle.Y;
			return result;
		}

		private Rectangle _pageViewToClient(RectangleF rv)
		{
			Point topLeft = _pageViewToClient(rv.Location);
			Point bottomRight = _pageViewToClient(new PointF(rv.Right, rv.Bottom));
			return Rectangle.FromLTRB(topLeft.X, topLeft.Y, bottomRight.X, bottomRight.Y);
		}

		private bool _pageDescByClientCoords(Point clientPt, out int row, out int col)
		{
			row = col = -1;
			if (_pageDescs.GetLength(0) == 0 || _pageDescs.GetLength(1) == 0)
				return false;

			clientPt = _clientToPageView(clientPt);
			int lastRow = 0;
			int lastCol = -1;
			int rowTop = 0;
			int firstRow = _visibleRowIdx;
			int rowCount = _visibleRowCount;
			for (row = firstRow; row < firstRow + rowCount; row++)
			{
				for (col = 0; col < _pageDescs.GetLength(1); col++)
				{
					PageDesc pd = _pageDescs[row, col];
					if (pd == null)
						continue;
					if (pd.PreviewRect.Contains(clientPt))
						return true;
					if (clientPt.Y > pd.PreviewRect.Y)
					{
						lastRow = row;
						lastCol = col;
					}
					// Tracks the top of the current row across columns; the first column's value
					// is ignored, and rowTop is reset to 0 after each row.
					rowTop = col == 0 ? rowTop : (int)Math.Min((float)rowTop, pd.PreviewRect.Y);
				}
				// Rows lie top to bottom, so once the point is above this row no later row can
				// contain it.
				if (clientPt.Y < rowTop)
					break;
				rowTop = 0;
			}
			// On a miss, reports the last page whose top lies above the point, which lets callers
			// find the nearest page; col stays -1 when no such page was seen.
			row = lastRow;
			col = lastCol;
			return false;
		}

		private PointF _documentToClient(PageDesc pd, PointF ptPage)
		{
			ptPage.X = (float)(ptPage.X * pd.PageZoom);
			ptPage.Y = (float)(ptPage.Y * pd.PageZoom);
			ptPage.X += pd.PreviewRect.X;
			ptPage.Y += pd.PreviewRect.Y;
			ptPage.X += pd.LocInPreview.X;
			ptPage.Y += pd.LocInPreview.Y;
			ptPage.X += _scrollPosition.X + _pagesOffset.X;
			ptPage.Y += _scrollPosition.Y + _pagesOffset.Y;
			// Page coordinates are first scaled by the page's own zoom into preview units, then by
			// the pane zoom into client pixels.
			return new PointF((float)(ptPage.X * ZoomFactor) + PreviewRectangle.X, (float)(ptPage.Y * ZoomFactor) + PreviewRectangle.Y);
		}
		#endregion
	}
}
