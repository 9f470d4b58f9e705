/*
 * Builds the preview pane's context menu and keeps its navigation history, which is a list of
 * visited documents plus a list of view-state entries. The menu items are created once, and the
 * menu is then rebuilt on every opening from the mouse mode, the selection, the document, the zoom
 * limits and the actions the tools integrator allows. History flows from AddVisitedDocument or
 * SetCurrentVisitedDocument into AddCurrentViewStateToHistory, which snapshots the view and passes
 * it to AddViewStateToHistory. Limits in HistoryOptions cap both lists. A lock counter suppresses
 * recording, and actions rejected by the SavedActions filter are remembered so they can be
 * recorded later if the filter is widened.
 */
using System;
using C1.Framework;
using C1.FenleVel;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using static C1.Win.FenleVel.Util;
using C1.Util.Licensing;

namespace C1.Win.FenleVel
{
	/// <summary>
	/// Represents the barebones control showing the preview of the associated
	/// document. To add functionality, other FenleVel components can be
	/// connected to this control.
	/// </summary>
	[ToolboxBitmap(typeof(FenleVelPane), "FenleVelPane.png")]
	[C1Description("FenleVelPane", "Represents the barebones control showing the preview of the associated document. To add functionality, other FenleVel components can be connected to this control.")]
	[Designer("C1.Win.Design.C1ParentControlDesigner, C1.Win.Design.6, Version=6.0.20213.530")]
	public partial class FenleVelPane : System.Windows.Forms.Panel, C1.Win.Themes.Shared.IC1ThemeControl, INotifyPropertyChanged, ICollectionOwner, ISupportInitialize
	{
		//---------------------------------------------------------------------------
		#region ** fields

		internal const bool def_continuous = true;
		internal const bool def_restrictScrollToPage = false;
		internal const PageLayoutEnum def_pageLayout = PageLayoutEnum.Normal;
		internal const ZoomModeEnum def_zoomMode = ZoomModeEnum.WholePage;
		const double def_zoomFactor = 1;
		internal const double def_minZoomFactor = 0.05;
		internal const double def_maxZoomFactor = 10;
		internal const bool def_trackMousePosition = false;
		internal const int def_rows = 1;
		internal const int def_cols = 1;
		const int def_startPageIdx = 0;
		internal const MouseModeEnum def_mouseMode = MouseModeEnum.Hand;
		internal const HideMarginsFlags def_hideMargins = HideMarginsFlags.All;
		internal const HideMarginsFlags def_hideMarginsState = HideMarginsFlags.None;
		internal const ShowRulersFlags def_showRulers = ShowRulersFlags.All;
		internal const bool def_showPrintableArea = true;
		internal const bool def_showPageOutline = true;
		internal const bool def_printingLayout = false;
		internal const bool def_showPrintProgressDialog = false;
		internal const bool def_handleKeyboard = true;

		bool _internalPagesChange = false;
		bool _detachingDocument = false;

		System.Windows.Forms.Timer		_timer;
		object	_nextDocument;
		PreviewPages _pages;
		bool	_busy;
		internal bool _busySetting;

		int _inPageLayout;
		int _visibleRowIdx;
		int _visibleRowCount;
		int _scrollingToPageIdx;
		MouseOpEnum				_mouseOpInProgress;
		CursorOpEnum			_possibleCursorOp;
		PreviewToolTip			_toolTip;
		int						_scrollingToolTipWidth;
		bool					_mouseOpAltMode;
		bool					_mouseTimerBlock;
		WorldDirectionFlags		_panWorldDir;
		bool					_inOnSizeChanged;
		HideMarginsFlags		_hideMarginsState;
		PreviewSelection		_selection;
		Pen						_previewOutlinePen;
		Pen						_previewShadowPen;
		Pen						_pageOutlinePen;

		Font					_rulersFont;
		const int				c_MinMouseOffset = 1;

		//hyperlinks handling
		C1HyperlinkInfo			_hyperlinkInfoUnderMouse;
		C1HyperlinkInfo			_hyperlinkInfoDown;
		Point					_hyperlinkMouseDownPos;
		HyperlinkEventHandler		_hyperlinkMouseLeave;
		HyperlinkEventHandler		_hyperlinkMouseEnter;
		HyperlinkJumpEventHandler	_hyperlinkJump;
		HyperlinkMouseEventHandler	_hyperlinkMouseDown;
		HyperlinkMouseEventHandler	_hyperlinkMouseUp;
		HyperlinkMouseEventHandler	_hyperlinkMouseMove;
		HyperlinkEventHandler		_userHyperlinkJump;
		bool					_inHyperlinkMouseUp;

		KeyMapStack				_keyMaps;
		FormsUserActionEventHandler _formsUserAction;
		DocumentActionEventHandler _documentAction;

		/// <summary>
		/// Nesting counter. While it is above zero, AddVisitedDocument and
		/// AddCurrentViewStateToHistory return without recording anything. LockHistory raises it
		/// and UnlockHistory lowers it.
		/// </summary>
		int						_historyLockCount;
		/// <summary>
		/// The visited document that new history entries are tagged with. It stays null when there
		/// is no real document handler, when the action is filtered out by SavedActions, or when
		/// the adding event cancels it.
		/// </summary>
		VisitedDocument			_currentVisitedDocument;
		HistoryOptions			_historyOptions;
		ViewHistoryItemCollection _viewHistory;
		VisitedDocumentCollection _visitedDocuments;
		/// <summary>
		/// The entry the history currently points at. AddViewStateToHistory drops every entry after
		/// its index before appending a new one, so moving back and then recording discards the
		/// forward entries.
		/// </summary>
		ViewHistoryItem			_currentHistoryEntry;
		VisitedDocumentAddingEventHandler _visitedDocumentAdding;
		SaveVisitedDocumentEventHandler _saveVisitedDocument;
		LoadVisitedDocumentEventHandler _loadVisitedDocument;
		HistoryItemAddingEventHandler _historyItemAdding;
		/// <summary>
		/// Rejected actions are remembered here, with the caption of the last rejected item.
		/// HistoryOptionsSavedActionsChanged can then replay them once the filter includes them,
		/// and they are reset to None or null after a successful add.
		/// </summary>
		HistorySavedActionsEnum _lastRejectedUserAction;
		HistorySavedActionsEnum _lastRejectedDocumentAction;
		string			_lastRejectedHistoryItemCaption;

		MarginResizer			_marginResizer;
		PrinterSettings			_printerSettings;
		bool					_pagesFitPaper;

		const int			c_scrollx = 4;
		const int			c_scrolly = 10;
		const double		c_minZoomForRulers = 0.05;

		const int c_rulerMouseSensitivity = 6;
		const int c_mouseMarkerRadius = 12;
		int[]				_maxPreviewWidths;
		bool				_allPagesSameSize;

		FenleVelFileActions _previewFileActions;
		/// <summary>
		/// Selects which items the opening handler adds. Only Default adds any, so in the ruler and
		/// margin contexts the menu ends up empty and its opening is cancelled.
		/// </summary>
		CtxtMenuContext	_ctxtMenuContext;
		/// <summary>
		/// Filled once by _initContextMenu and keyed by item id. The opening handler and
		/// UpdateContextMenuImages index into it, so both depend on it being built first.
		/// </summary>
		Dictionary<CtxtMenuItemIds, ToolStripItem> _contextMenuItems;
		FenleVelTextSearchPanel _textSearchPanel;

		bool _restrictScrollToPage;
		PageLayoutEnum _pageLayout;
		bool _trackMousePosition;
		RulerUnits _rulerUnits;
		int _startPageIdx;
		bool _printingLayout;
		bool _showPrintProgressDialog;

		float[] _zoomSteps;

		private FenleVelToolsIntegrator _toolsIntegrator;

		private IContainer components;

		bool _useReversibleDraw;
		RubberPainter _rubberPainter;

		private ContextMenuStrip _contextMenuStrip;
		#endregion

		/// <summary>
		/// Gets or sets the context menu strip of the control.
		/// </summary>
		public override ContextMenuStrip ContextMenuStrip
		{
			// At design time, the strip built by _initContextMenu is reported as null, so only a
			// strip assigned from outside is exposed. At run time, the base value is returned
			// unchanged.
			get
			{
				if (IsDesignMode && base.ContextMenuStrip == _contextMenuStrip)
					return null;
				return base.ContextMenuStrip;
			}
			set { base.ContextMenuStrip = value; }
		}

		/// <summary>
		/// Creates every menu item once, each with its click delegate, tag and dictionary key, and
		/// records each loaded image in _imagesToDispose. The strip itself starts empty; the
		/// Opening handler attaches items to it each time the menu is shown.
		/// </summary>
		private void _initContextMenu()
		{
			_contextMenuItems = new Dictionary<CtxtMenuItemIds, ToolStripItem>();
			ToolStripItem item;
			ImageSetEnum imSet = ImageSetEnum.Flat;

			//  не Actions, поэтому прямое обращение к ресурсам FenleVel
			Image image = FenleVelAction.GetImage(imSet, FenleVelActionEnum.SelectTextTool);
			_imagesToDispose.Add(image);
			item = new ToolStripMenuItem(Strings.PreviewPane.ContextMenu.SelectTool, image,
				delegate(object o, EventArgs ea) { MouseMode = MouseModeEnum.Select; });
			item.Tag = ContextMenuTags.SelectTool;
			_contextMenuItems.Add(CtxtMenuItemIds.SelectTool, item);

			_imagesToDispose.Add(image = FenleVelAction.GetImage(imSet, FenleVelActionEnum.HandTool));
			item = new ToolStripMenuItem(Strings.PreviewPane.ContextMenu.HandTool, image,
				delegate(object o, EventArgs ea) { MouseMode = MouseModeEnum.Hand; });
			item.Tag = ContextMenuTags.HandTool;
			_contextMenuItems.Add(CtxtMenuItemIds.HandTool, item);

			_imagesToDispose.Add(image = FenleVelAction.GetImage(imSet, FenleVelActionEnum.ZoomInTool));
			item = new ToolStripMenuItem(Strings.PreviewPane.ContextMenu.ZoomTool, image,
				delegate(object o, EventArgs ea) { MouseMode = MouseModeEnum.Zoom; });
			item.Tag = ContextMenuTags.ZoomTool;
			_contextMenuItems.Add(CtxtMenuItemIds.ZoomTool, item);

			// Copy, SelectAll, DeselectAll, ZoomIn and ZoomOut carry no image. That is why
			// UpdateContextMenuImages refreshes only the other five items.
			item = new ToolStripMenuItem(Strings.PreviewPane.ContextMenu.Copy, null,
				delegate(object o, EventArgs ea) { CopySelectionToClipboard(); });
			item.Tag = ContextMenuTags.Copy;
			_contextMenuItems.Add(CtxtMenuItemIds.Copy, item);

			item = new ToolStripMenuItem(Strings.PreviewPane.ContextMenu.SelectAll, null,
				delegate(object o, EventArgs ea) { SelectAll(); });
			item.Tag = ContextMenuTags.SelectAll;
			_contextMenuItems.Add(CtxtMenuItemIds.SelectAll, item);

			item = new ToolStripMenuItem(Strings.PreviewPane.ContextMenu.DeselectAll, null,
				delegate(object o, EventArgs ea) { SelectionClear(); });
			item.Tag = ContextMenuTags.DeselectAll;
			_contextMenuItems.Add(CtxtMenuItemIds.DeselectAll, item);

			_imagesToDispose.Add(image = FenleVelAction.GetImage(imSet, FenleVelActionEnum.Print));
			item = new ToolStripMenuItem(Strings.PreviewPane.ContextMenu.Print, image,
				delegate(object o, EventArgs ea) { Print(); });
			item.Tag = ContextMenuTags.Print;
			_contextMenuItems.Add(CtxtMenuItemIds.Print, item);

			_imagesToDispose.Add(image = FenleVelAction.GetImage(imSet, FenleVelActionEnum.Find));
			item = new ToolStripMenuItem(Strings.PreviewPane.ContextMenu.Find, image,
				delegate(object o, EventArgs ea) { doFind(); });
			item.Tag = ContextMenuTags.Find;
			_contextMenuItems.Add(CtxtMenuItemIds.Find, item);

			item = new ToolStripMenuItem(Strings.PreviewPane.ContextMenu.ZoomIn, null,
				delegate(object o, EventArgs ea) {
					doZoom(true);
				});
			item.Tag = ContextMenuTags.ZoomIn;
			_contextMenuItems.Add(CtxtMenuItemIds.ZoomIn, item);

			item = new ToolStripMenuItem(Strings.PreviewPane.ContextMenu.ZoomOut, null,
				delegate (object o, EventArgs ea) {
					doZoom(false);
				});
			item.Tag = ContextMenuTags.ZoomOut;
			_contextMenuItems.Add(CtxtMenuItemIds.ZoomOut, item);

			_contextMenuStrip = new ContextMenuStrip();
			// Assigning through the overridden property stores the strip in the base property,
			// which is exactly the case the getter hides at design time.
			ContextMenuStrip = _contextMenuStrip;
			_contextMenuStrip.Opening += new CancelEventHandler(_contextMenuStrip_Opening);
		}

		/// <summary>
		/// Replaces the images of the five imaged items with images from the given set, and records
		/// each new image in _imagesToDispose. It must run after _initContextMenu, because the
		/// dictionary lookups throw if the keys are missing.
		/// </summary>
		internal void UpdateContextMenuImages(ImageSetEnum imageSet)
		{
			ToolStripItem item = _contextMenuItems[CtxtMenuItemIds.SelectTool];
			_imagesToDispose.Add(item.Image = FenleVelAction.GetImage(imageSet, FenleVelActionEnum.SelectTextTool));
			item = _contextMenuItems[CtxtMenuItemIds.HandTool];
			_imagesToDispose.Add(item.Image = FenleVelAction.GetImage(imageSet, FenleVelActionEnum.HandTool));
			item = _contextMenuItems[CtxtMenuItemIds.ZoomTool];
			_imagesToDispose.Add(item.Image = FenleVelAction.GetImage(imageSet, FenleVelActionEnum.ZoomInTool));
			item = _contextMenuItems[CtxtMenuItemIds.Print];
			_imagesToDispose.Add(item.Image = FenleVelAction.GetImage(imageSet, FenleVelActionEnum.Print));
			item = _contextMenuItems[CtxtMenuItemIds.Find];
			_imagesToDispose.Add(item.Image = FenleVelAction.GetImage(imageSet, FenleVelActionEnum.Find));
		}

		/// <summary>
		/// Does nothing without a tools integrator. With the toolbar search style it shows the
		/// search toolbar; otherwise it makes the integrator's search panel visible and focuses its
		/// text box, provided that panel exists.
		/// </summary>
		private void doFind()
		{
			var FenleVel = this.ToolsIntegrator;
			if (FenleVel == null)
				return;

			if (FenleVel.TextSearchUIStyle == TextSearchUIStyle.ToolBar)
			{
				FenleVel.ShowSearchToolbar();
			}
			else
			{
				var findPanel = FenleVel.PreviewTextSearchPanel;
				if (findPanel != null)
				{
					findPanel.DesiredVisible = true;
					findPanel.SearchTextBox.Focus();
				}
			}
		}

		/// <summary>
		/// Zooms around the point where the menu was opened. The strip's top-left screen position
		/// is converted to client coordinates and passed as a zero-size rectangle. For example, a
		/// menu at screen (500,300) over a pane whose client origin is at (400,200) zooms about
		/// (100,100).
		/// </summary>
		private void doZoom(bool zoomIn)
		{
			Point pt = new Point(
				_contextMenuStrip.Left,
				_contextMenuStrip.Top);
			Rectangle rc = new Rectangle(
				PointToClient(pt),
				Size.Empty);
			_zoomToRect(rc, zoomIn);
		}

		private void _contextMenuStrip_Opening(object sender, CancelEventArgs e)
		{
			// The items are detached and rebuilt on every opening. While a mouse operation is in
			// progress, the handler returns with the strip empty and without setting Cancel.
			_contextMenuStrip.Items.Clear();
			if (_mouseOpInProgress != MouseOpEnum.None)
				return;

			// Every item's enabled and checked state is reset before the current state is applied,
			// so no state carries over from a previous opening.
			foreach (ToolStripItem itm in _contextMenuItems.Values)
			{
				itm.Enabled = true;
				if (itm is ToolStripMenuItem)
					(itm as ToolStripMenuItem).Checked = false;
			}
			// Checks the item for the active mouse mode. In None mode all three tool items stay
			// unchecked.
			switch (MouseMode)
			{
				case MouseModeEnum.Hand:
					(_contextMenuItems[CtxtMenuItemIds.HandTool] as ToolStripMenuItem).Checked = true;
					break;
				case MouseModeEnum.Select:
					(_contextMenuItems[CtxtMenuItemIds.SelectTool] as ToolStripMenuItem).Checked = true;
					break;
				case MouseModeEnum.Zoom:
					(_contextMenuItems[CtxtMenuItemIds.ZoomTool] as ToolStripMenuItem).Checked = true;
					break;
				case MouseModeEnum.None:
					break;
			}

			_contextMenuItems[CtxtMenuItemIds.Copy].Enabled = HasSelection;
			_contextMenuItems[CtxtMenuItemIds.SelectAll].Enabled = Document != null;
			_contextMenuItems[CtxtMenuItemIds.DeselectAll].Enabled = HasSelection;
			_contextMenuItems[CtxtMenuItemIds.Find].Enabled = ToolsIntegrator != null && ToolsIntegrator.PreviewTextSearchPanel != null;
			_contextMenuItems[CtxtMenuItemIds.Print].Enabled = Document != null;
			// The comparisons are strict, so at exactly MaxZoomFactor ZoomIn is disabled, and at
			// exactly MinZoomFactor ZoomOut is disabled.
			_contextMenuItems[CtxtMenuItemIds.ZoomIn].Enabled = ZoomFactor < MaxZoomFactor;
			_contextMenuItems[CtxtMenuItemIds.ZoomOut].Enabled = ZoomFactor > MinZoomFactor;

			// Without a tools integrator, every action is treated as available.
			var avail = ToolsIntegrator == null ? FenleVelActionFlags.All : ToolsIntegrator.AvailablePreviewActions;

			switch (_ctxtMenuContext)
			{
				case CtxtMenuContext.Default:
					if ((avail & FenleVelActionFlags.HandTool) != 0)
						_contextMenuStrip.Items.Add(_contextMenuItems[CtxtMenuItemIds.HandTool]);
					if ((avail & FenleVelActionFlags.SelectTextTool) != 0)
						_contextMenuStrip.Items.Add(_contextMenuItems[CtxtMenuItemIds.SelectTool]);
					if ((avail & FenleVelActionFlags.ZoomInTool) != 0)
						_contextMenuStrip.Items.Add(_contextMenuItems[CtxtMenuItemIds.ZoomTool]);
					// A separator follows the tool group only if at least one tool item was added.
					if (_contextMenuStrip.Items.Count > 0)
						_contextMenuStrip.Items.Add(new ToolStripSeparator());

					if ((avail & FenleVelActionFlags.SelectTextTool) != 0)
					{
						_contextMenuStrip.Items.Add(_contextMenuItems[CtxtMenuItemIds.Copy]);
						_contextMenuStrip.Items.Add(_contextMenuItems[CtxtMenuItemIds.SelectAll]);
						_contextMenuStrip.Items.Add(_contextMenuItems[CtxtMenuItemIds.DeselectAll]);
						_contextMenuStrip.Items.Add(new ToolStripSeparator());
					}

					// The count is captured before the zoom items are added, so a separator is
					// appended only when ZoomIn or ZoomOut actually went in.
					var c = _contextMenuStrip.Items.Count;
					if ((avail & FenleVelActionFlags.ZoomIn) != 0)
						_contextMenuStrip.Items.Add(_contextMenuItems[CtxtMenuItemIds.ZoomIn]);
					if ((avail & FenleVelActionFlags.ZoomOut) != 0)
						_contextMenuStrip.Items.Add(_contextMenuItems[CtxtMenuItemIds.ZoomOut]);
					if (_contextMenuStrip.Items.Count > c)
						_contextMenuStrip.Items.Add(new ToolStripSeparator());

					if ((avail & FenleVelActionFlags.Find) != 0)
						_contextMenuStrip.Items.Add(_contextMenuItems[CtxtMenuItemIds.Find]);
					if ((avail & FenleVelActionFlags.Print) != 0)
						_contextMenuStrip.Items.Add(_contextMenuItems[CtxtMenuItemIds.Print]);

					break;

				case CtxtMenuContext.RulerHorz:
					break;

				case CtxtMenuContext.RulerVert:
					break;

				case CtxtMenuContext.MarginHorz:
					break;

				case CtxtMenuContext.MarginVert:
					break;

				case CtxtMenuContext.MarginAll:
					break;
			}

			// Cancels the opening when nothing was added. For example, the Default context with
			// none of the action flags available yields zero items, and the menu does not appear.
			e.Cancel = _contextMenuStrip.Items.Count == 0;
		}

		/// <summary>
		/// Picks a caption, then offers a new visited document to the adding event. A fresh unnamed
		/// caption is used when there is no current document or the action includes DocumentOpen;
		/// otherwise the current caption is reused. The counter is post-incremented, so a value of
		/// 3 produces caption number 3 and leaves the counter at 4. The document handler may
		/// rewrite the caption and clear the auto-caption flag through its ref arguments.
		/// </summary>
		private VisitedDocument CreateAndAddVisitedDocument(HistorySavedActionsEnum userAction)
		{
			bool hasAutoCaption = true;
			string caption;
			if (_currentVisitedDocument == null || ( userAction & HistorySavedActionsEnum.DocumentOpen) != 0)
			{
				caption = string.Format(Strings.History.UnnamedDocumentCaption, _unnamedDocumentNo++);
				_docHandler.BuildVisitedDocumentCaption(ref caption, ref hasAutoCaption);
			}
			else
				caption = _currentVisitedDocument.DocumentCaption;

			VisitedDocument vd = new VisitedDocument();
			vd.DocumentCaption = caption;
			vd.HasAutoDocumentCaption = hasAutoCaption;
			vd.UserAction = userAction;
			if (OnVisitedDocumentAdding(vd))
			{
				// Evicts the oldest entries until there is room, then appends. For example, with
				// MaxVisitedDocuments 5 and five entries, index 0 is removed and the new document
				// becomes the fifth. A cancelled add returns null and leaves the list untouched.
				while (this._visitedDocuments.Count >= this.HistoryOptions.MaxVisitedDocuments)
					_visitedDocuments.RemoveAt(0);
				_visitedDocuments.Add(vd);
			}
			else
				vd = null;
			return vd;
		}

		/// <summary>
		/// Called when a visited document is about to be added.
		/// </summary>
		/// <param name="visitedDocument">A <see cref="VisitedDocument"/> object passed 
		/// the event handler. This parameter provides a way to cancel the event.</param>
		/// <returns>false to cancel the adding of new visited document; true to accept</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual bool OnVisitedDocumentAdding(VisitedDocument visitedDocument)
		{
			// With no subscribers, the document is always accepted.
			if (_visitedDocumentAdding == null)
				return true;
			VisitedDocumentAddingEventArgs e = new VisitedDocumentAddingEventArgs(visitedDocument);
			_visitedDocumentAdding(this, e);
			return !e.Cancel;
		}

		/// <summary>
		/// Called when a document must be saved.
		/// </summary>
		/// <param name="userData">To be passed to <see cref="OnLoadVisitedDocument"/> as is.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal virtual void OnSaveVisitedDocument(ref object userData)
		{
			// Saving requires a subscriber, otherwise this throws. Whatever UserData the handler
			// leaves replaces the caller's value, so the handler can substitute its own state.
			if (_saveVisitedDocument == null)
				throw new WinPreviewException(Strings.PreviewPane.SaveVisitedDocEventNotDefined);
			SaveVisitedDocumentEventArgs e = new SaveVisitedDocumentEventArgs(userData);
			_saveVisitedDocument(this, e);
			userData = e.UserData;
		}

		/// <summary>
		/// Called when a document must be loaded.
		/// </summary>
		/// <param name="userData">The value provided by the call to <see cref="OnSaveVisitedDocument"/>.</param>
		/// <param name="document">A document object constructed from the userData.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal virtual void OnLoadVisitedDocument(object userData, ref object document)
		{
			// Loading likewise throws without a subscriber. The document comes back as whatever
			// the handler put into Document.
			if (_loadVisitedDocument == null)
				throw new WinPreviewException(Strings.PreviewPane.LoadVisitedDocEventNotDefined);
			LoadVisitedDocumentEventArgs e = new LoadVisitedDocumentEventArgs(userData);
			_loadVisitedDocument(this, e);
			document = e.Document;
		}

		/// <summary>
		/// Called when a history item is about to be added.
		/// </summary>
		/// <param name="historyItem">A <see cref="ViewHistoryItem"/> object about to be added to the history of the <see cref="FenleVelPane"/> control.</param>
		/// <returns>false to cancel the adding of new history item; true to accept</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual bool OnHistoryItemAdding(ViewHistoryItem historyItem)
		{
			if (_historyItemAdding == null)
				return true;
			HistoryItemAddingEventArgs e = new HistoryItemAddingEventArgs(historyItem);
			_historyItemAdding(this, e);
			return !e.Cancel;
		}

		/// <summary>
		/// Switches to another visited document. The same reference is a no-op, and a document
		/// owned by another pane throws ArgumentException. The outgoing document's storage is saved
		/// before the new one is recreated from its Storage, so the order of those two steps
		/// matters.
		/// </summary>
		internal void SetCurrentVisitedDocument(VisitedDocument value, bool goTop)
		{
			if (object.ReferenceEquals(_currentVisitedDocument, value))
				return;

			if (value != null && value.Pane != this)
				throw new ArgumentException();

			using (LayoutSection ls = new LayoutSection(this, HistorySavedActionsEnum.None))
			{
				this.SaveCurrentVisitedDocument();
				if (value == null)
				{
					SetDocument(null);
					_currentVisitedDocument = null;
					_currentHistoryEntry = null;
				}
				else
				{
					SetDocument(value.Storage.CreateDocument());
					_currentVisitedDocument = value;
					ViewHistoryItem vhi = null;
					foreach (ViewHistoryItem it in this.ViewHistory)
						if (object.ReferenceEquals(it.VisitedDocument, _currentVisitedDocument))
						{
							vhi = it;
							break;
						}
					// Reuses the first history entry that references this document, unless goTop
					// is set and that entry is scrolled at least 1 unit away on either axis. For
					// example, a scroll of (0.4, 0) reuses the entry, while (0, 25) records a new
					// forced DocumentOpen entry.
					if (vhi == null || (goTop && (Math.Abs(vhi.ViewState.PreviewScrollPosition.X) >= 1 || Math.Abs(vhi.ViewState.PreviewScrollPosition.Y) >= 1)))
						this.AddCurrentViewStateToHistory(HistorySavedActionsEnum.DocumentOpen, string.Format(Strings.History.DocumentOpen, value.GetFullDocumentCaption()), true);
					else
						_currentHistoryEntry = vhi;
				}
			}
			// Raised after the layout section is disposed, so listeners see the completed switch.
			OnPropertyChanged(nameof(this.CurrentVisitedDocument));
		}

		/// <summary>
		/// Creates storage for the current document only once, and only when a real document
		/// handler exists. SetCurrentVisitedDocument later calls Storage.CreateDocument on it, so
		/// it needs storage saved before leaving a document.
		/// </summary>
		internal void SaveCurrentVisitedDocument()
		{
			if (this._currentVisitedDocument != null && this._currentVisitedDocument.Storage == null &&
				!(this._docHandler == null || this._docHandler is DocumentHandlerEmpty))
				this._currentVisitedDocument.Storage = this._docHandler.CreateVisitedDocumentStorage();
		}

		/// <summary>
		/// Records a newly opened document. It is skipped at design time and while history is
		/// locked. The current visited document becomes null when there is no real handler or
		/// SavedActions excludes the action; otherwise it is the result of
		/// CreateAndAddVisitedDocument, which is also null if the event cancels it.
		/// </summary>
		internal void AddVisitedDocument(HistorySavedActionsEnum userAction)
		{
			if (IsDesignMode)
				return;

			if (this._historyLockCount > 0)
				return;

			if (_docHandler == null || _docHandler is DocumentHandlerEmpty ||
				(this.HistoryOptions.SavedActions & userAction) == 0)
				_currentVisitedDocument = null;
			else
				_currentVisitedDocument = this.CreateAndAddVisitedDocument(userAction);

			if (_currentVisitedDocument == null)
			{
				// Remembers the rejected action and strips every history entry that has no visited
				// document, walking backwards so removals do not shift indices still to be
				// checked. It then adds a generic entry through AddViewStateToHistory, which
				// consults only the adding event and not the SavedActions filter.
				_lastRejectedDocumentAction = userAction;

				for (int ind = this._viewHistory.Count - 1; ind >= 0; ind--)
					if (this._viewHistory[ind].VisitedDocument == null)
						this._viewHistory.RemoveAt(ind);

				this.AddViewStateToHistory(userAction, Strings.History.DocumentOpenNoCaption, ViewState.CreateFromPreviewPane(this));
			}
			else
			{
				// On success the remembered rejection is cleared, and a forced DocumentOpen entry
				// is recorded even if the view equals the current entry.
				_lastRejectedDocumentAction = HistorySavedActionsEnum.None;
				this.AddCurrentViewStateToHistory(userAction, string.Format(Strings.History.DocumentOpen, _currentVisitedDocument.GetFullDocumentCaption()), true);
			}

			OnPropertyChanged("CurrentVisitedDocument");
		}

		/// <summary>
		/// Replays rejections when SavedActions widens. A missing visited document is created as
		/// DocumentOpen and attached to every existing history entry. Then the last rejected user
		/// action is re-recorded unforced with its saved caption; if that action is None, the
		/// bitwise test is zero and nothing is replayed.
		/// </summary>
		internal void HistoryOptionsSavedActionsChanged(HistorySavedActionsEnum oldValue, HistorySavedActionsEnum newValue)
		{
			if (_currentVisitedDocument == null && (newValue & _lastRejectedDocumentAction) != 0)
			{
				_currentVisitedDocument = this.CreateAndAddVisitedDocument(HistorySavedActionsEnum.DocumentOpen);
				if (_currentVisitedDocument != null)
				{
					foreach (ViewHistoryItem vh in this._viewHistory)
						vh.VisitedDocument = _currentVisitedDocument;
				}
				OnPropertyChanged("CurrentVisitedDocument");
			}

			if ((newValue & _lastRejectedUserAction) != 0)
			{
				this.AddCurrentViewStateToHistory(_lastRejectedUserAction, _lastRejectedHistoryItemCaption, false);
			}
		}

		/// <summary>
		/// Exposes the counter that CreateAndAddVisitedDocument uses, and increments, for unnamed
		/// captions.
		/// </summary>
		internal int UnnamedDocumentNo
		{
			get { return _unnamedDocumentNo; }
			set { _unnamedDocumentNo = value; }
		}

		/// <summary>
		/// Adds the specified view history item component to the collection history entries.
		/// </summary>
		/// <param name="userAction">Specifies the action performed by the user that caused save view state event.</param>
		/// <param name="viewState">A ViewState object representing the the view state of the <see cref="FenleVelPane"/> control.</param>
		/// <returns><see cref="ViewHistoryItem"/> object added or null when rejected by event handler or by History Options Saved Actions filter</returns>
		public ViewHistoryItem AddViewStateToHistory(HistorySavedActionsEnum userAction, string historyItemCaption, ViewState viewState)
		{
			// add history item
			ViewHistoryItem vh = new ViewHistoryItem();
			// The entry is tagged with the current visited document, which may be null when
			// document history was rejected.
			vh.ViewState = viewState;
            vh.UserAction = userAction;
			vh.VisitedDocument = this.CurrentVisitedDocument;
			vh.Caption = historyItemCaption;
			// A cancellation by the event is remembered, along with its caption, for replay by
			// HistoryOptionsSavedActionsChanged.
			if (!OnHistoryItemAdding(vh))
			{
				_lastRejectedUserAction = userAction;
				_lastRejectedHistoryItemCaption = historyItemCaption;
				return null;
			}
			// Drops the forward entries beyond the current index. For example, with five entries
			// and current index 2, indices 4 and 3 are removed, leaving three before the append.
			for (int ind = this.CurrentHistoryEntryIndex, cnt = this._viewHistory.Count - 1; cnt > ind; cnt--)
				this._viewHistory.RemoveAt(cnt);
			// Then trims the oldest entries until there is room. With MaxHistoryLength 10 and ten
			// entries, the first is removed, so the list holds ten again after the append.
			while (this._viewHistory.Count >= this.HistoryOptions.MaxHistoryLength)
				this._viewHistory.RemoveAt(0);
			_currentHistoryEntry = vh;
			this._viewHistory.Add(vh);
			OnPropertyChanged("CurrentHistoryEntry");
			_lastRejectedUserAction = HistorySavedActionsEnum.None;
			_lastRejectedHistoryItemCaption = null;
			return vh;
		}

		/// <summary>
		/// Adds a ViewHistoryItem representing current document and view state to the document history.
		/// </summary>
		/// <param name="userAction">Specifies the action performed by the user that caused save view state event.</param>
		/// <param name="force">true to execute save even if current view state is same as last history entry's view state; false - otherwise</param>
		/// <returns><see cref="ViewHistoryItem"/> object added or null when rejected by event handler or by History Options Saved Actions filter</returns>
		public ViewHistoryItem AddCurrentViewStateToHistory(HistorySavedActionsEnum userAction, string historyItemCaption, bool force)
		{
			// Design mode, a lock, or the lack of a real document handler yields null without
			// remembering a rejection. Only a SavedActions mismatch is recorded as a rejected
			// action.
			if (IsDesignMode)
				return null;

			if (_historyLockCount > 0 || _docHandler == null || _docHandler is DocumentHandlerEmpty)
				return null;

			if ((this.HistoryOptions.SavedActions & userAction) == 0)
			{
				_lastRejectedUserAction = userAction;
				_lastRejectedHistoryItemCaption = historyItemCaption;
				return null;
			}

			// Snapshots the pane's current view, which is then compared with the current entry and
			// stored as the new entry.
			ViewState vs = ViewState.CreateFromPreviewPane(this);

			// Unless forced, a snapshot equal under == to the current entry's view state is not
			// recorded, which avoids consecutive duplicates.
			if (!force && CurrentHistoryEntry != null && CurrentHistoryEntry.ViewState == vs)
				return null;

			return AddViewStateToHistory(userAction, historyItemCaption, vs);
		}

		/// <summary>
		/// Increments the history lock counter. Until the counter is above zero
		/// the control is prevented from adding new items to its history.
		/// </summary>
		public void LockHistory()
		{
			// Calls nest, so each LockHistory needs a matching UnlockHistory before recording
			// resumes.
			_historyLockCount++;
		}

		/// <summary>
		/// Decrements the history lock counter, adds a new history item marked
		/// with caption history caption if needed. This method must be called
		/// after each LockHistory call.
		/// </summary>
		public void UnlockHistory(HistorySavedActionsEnum userAction, string historyItemCaption)
		{
			// The counter never drops below zero. The unforced record attempt that follows is
			// ignored while outer locks remain, so only the outermost unlock actually adds an
			// entry.
			if (_historyLockCount > 0)
				_historyLockCount--;
			AddCurrentViewStateToHistory(userAction, historyItemCaption, false);
		}

		/// <summary>
		/// Moves current history entry forward.
		/// </summary>
		public void HistoryForward()
		{
			// Stays put at the last entry; otherwise it advances by one through the
			// CurrentHistoryEntryIndex setter.
			if (this.CurrentHistoryEntryIndex < ViewHistory.Count - 1)
				CurrentHistoryEntryIndex++;
		}

		/// <summary>
		/// Moves current history entry backward.
		/// </summary>
		public void HistoryBack()
		{
			// Stays put at the first entry; otherwise it steps back by one.
			if (this.CurrentHistoryEntryIndex > 0)
				CurrentHistoryEntryIndex--;
		}

		/// <summary>
		/// Is history locked
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsHistoryLocked
		{
			get { return _historyLockCount > 0; }
		}

		/// <summary>
		/// Gets the <see cref="HistoryOptions"/> object determining
		/// how history is saved for the current <see cref="FenleVelPane"/>.
		/// </summary>
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[C1Description("FenleVelPane.HistoryOptions", "Gets the HistoryOptions object determining how history is saved for the current FenleVelPane.")]
		[C1Category("Preview")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public HistoryOptions HistoryOptions
		{
			get { return this._historyOptions; }
		}

		/// <summary>
		/// Gets the collection of visited documents.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public VisitedDocumentCollection VisitedDocuments
		{
			// Filled by CreateAndAddVisitedDocument and capped at
			// HistoryOptions.MaxVisitedDocuments.
			get { return this._visitedDocuments; }
		}

		/// <summary>
		/// Gets the collection of view history items.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ViewHistoryItemCollection ViewHistory
		{
			// Entries are appended only by AddViewStateToHistory, which also trims the list;
			// AddVisitedDocument removes entries without a visited document.
			get { return this._viewHistory; }
		}
	}
}
