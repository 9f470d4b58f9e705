/*
 * Builds a print preview control around a FenleVelPane and keeps a ribbon, a toolbar, a search
 * bar, a status bar, a context menu and a side bar in step with it. Each ribbon button is made
 * through InitButton with a RibbonPreviewAction. A click calls DoAction, which raises UserAction,
 * applies the action to the pane unless a handler cancels it, and then calls UpdateState. Preview
 * elements registered by AddActionElement are chained per action in _elements. UpdateState walks
 * each chain to set enabled, pressed and text states from IsActionAvailable, IsActionPressed and
 * the user-enabled bit mask, while UpdateAllVisible sets visibility and swaps the toolbar items
 * for the groups when the ribbon is minimized. The _updating flag is shared by all these paths:
 * while it is set, DoAction, the navigation in CommitPageNumber and UpdateState do nothing, so
 * item changes made by the code are not taken as user input.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using C1.Win.Ribbon;
using C1.Win.FenleVel;
using C1.Win.SplitContainer;
using C1.Win.RibbonPreview.Localization;
using C1DescriptionAttribute = C1.Win.RibbonPreview.Localization.C1DescriptionAttribute;
using Strings = C1.Win.RibbonPreview.Localization.Strings;

namespace C1.Win.RibbonPreview
{
	/// <summary>
	/// A print preview with a ribbon toolbar: a <see cref="FenleVelPane"/> under a <see cref="C1Ribbon"/>
	/// (document, page, navigation, zoom and tools groups, and a toolbar), a search bar,
	/// a status bar, a context menu and side bars with page thumbnails, outline and text search.
	/// </summary>
	[ToolboxItem(true)]
	public class C1RibbonPreview : Control
	{
		#region static action ids

		/// <summary>The action that copies the selected text.</summary>
		public const RibbonPreviewAction CopyTextAction = RibbonPreviewAction.CopyText;
		/// <summary>The action that turns on the text select tool.</summary>
		public const RibbonPreviewAction SelectTextToolAction = RibbonPreviewAction.SelectTextTool;
		/// <summary>The action that zooms in.</summary>
		public const RibbonPreviewAction ZoomInAction = RibbonPreviewAction.ZoomIn;
		/// <summary>The action that zooms out.</summary>
		public const RibbonPreviewAction ZoomOutAction = RibbonPreviewAction.ZoomOut;
		/// <summary>The action that opens the search bar.</summary>
		public const RibbonPreviewAction SearchTextAction = RibbonPreviewAction.SearchText;
		/// <summary>The action that clears the selection.</summary>
		public const RibbonPreviewAction DeselectAllAction = RibbonPreviewAction.DeselectAll;
		/// <summary>The action that selects all text.</summary>
		public const RibbonPreviewAction SelectAllAction = RibbonPreviewAction.SelectAll;

		#endregion

		#region fields read by the element classes

		/// <summary>
		/// These fields are internal so the element classes can reach the items, and each is set by
		/// the Create methods that Init calls.
		/// </summary>
		internal C1Ribbon _rpcRibbon;
		/// <summary>
		/// The five groups of the single ribbon tab, in the order NewGroup adds them to it.
		/// </summary>
		internal RibbonGroup _documentGroup, _pageGroup, _navigationGroup, _zoomGroup, _toolsGroup;

		/// <summary>
		/// Toolbar copies of group buttons; they carry the same actions as the group buttons, so a
		/// click on either runs the same DoAction case.
		/// </summary>
		internal RibbonButton _tbExportButton, _tbPrintButton, _tbFirstPageButton, _tbPrevPageButton,
			_tbNextPageButton, _tbLastPageButton, _tbMinimizeRibbonButton, _tbExpandRibbonButton;
		internal RibbonToggleButton _tbThumbnailsButton, _tbOutlineButton, _tbTextSearchButton;
		internal RibbonSeparator _tbSeparator1, _tbSeparator2;
		/// <summary>
		/// The toolbar's page box; its ChangeCommitted goes to CommitPageNumber just like the
		/// group's box.
		/// </summary>
		internal RibbonTextBox _tbPageNumberBox;
		internal RibbonLabel _tbPageCountLabel;

		/// <summary>
		/// Items of the search bar, a C1StatusBar docked at the top that stays hidden until the
		/// SearchText action runs.
		/// </summary>
		internal RibbonTextBox _searchTextBox;
		internal RibbonButton _searchNextButton, _searchPrevButton, _closeSearchButton;
		internal RibbonToggleButton _matchCaseButton, _matchWholeWordButton;
		internal RibbonSeparator _sbSearchSeparator1, _sbSearchSeparator2, _sbSearchSeparator3;

		/// <summary>
		/// Status bar items; UpdateState writes the status text, the zoom percentage and the track
		/// bar position into them.
		/// </summary>
		internal RibbonLabel _statusLabel;
		internal RibbonProgressBar _sbProgressBar;
		/// <summary>
		/// View mode toggles; IsActionPressed presses the one that matches the pane's Continuous
		/// and PageLayout pair.
		/// </summary>
		internal RibbonToggleButton _singlePageButton, _continuousViewButton, _twoPagesButton, _twoPagesContinuousButton;
		internal RibbonTrackBar _zoomTrackBar;
		internal RibbonButton _sbZoomLevelButton;

		/// <summary>
		/// Context menu items, added to the ribbon's ContextMenuItems and shown by _pane_MouseUp on
		/// a right click.
		/// </summary>
		internal RibbonButton _ctxCopyButton, _ctxZoomInButton, _ctxZoomOutButton, _ctxTextSearchButton,
			_ctxDeselectAllButton, _ctxSelectAllButton;
		internal RibbonToggleButton _ctxSelectToolButton;

		/// <summary>
		/// Side bar panels, each hidden until SetSideBarCommand presses its command.
		/// </summary>
		internal C1SplitterPanel _pagesPanel, _outlinePanel, _searchPanel;
		internal FenleVelThumbnailView _previewPages;

		#endregion

		#region private fields

		private C1StatusBar _searchBar, _statusBar;
		private C1SplitContainer _splitContainer;
		private C1SplitterPanel _previewPanel;
		private FenleVelPane _pane;
		private FenleVelOutlineView _previewOutline;
		private FenleVelTextSearchPanel _previewTextSearch;
		/// <summary>
		/// Three side bar buttons, one per command, laid out by CreateSideBars, then hit-tested and
		/// drawn by SideBarStrip.
		/// </summary>
		private SideBarStrip _sideBar;
		private SideBarButton[] _sideBarButtons;

		// the head of each action's chain of elements (the rest linked by NextElement)
		private readonly BasePreviewElement[] _elements = new BasePreviewElement[Enum.GetValues(typeof(RibbonPreviewAction)).Length];
		// elements of the group items, which no public collection holds
		private readonly List<BasePreviewElement> _groupElements = new List<BasePreviewElement>();
		/// <summary>
		/// One bit per action, bit n for the action with value n, tested by GetUserEnabledState; it
		/// starts as Const.AllActionMask. A long has 64 bits and C# uses only the low six bits of a
		/// long shift count, so action values are taken to stay below 64.
		/// </summary>
		private long _userEnabled = Const.AllActionMask;
		/// <summary>
		/// Flags of the open side bar panels (pressed) and of the side bar button under the mouse
		/// (hot); several panels may be pressed at once.
		/// </summary>
		private SideBarCommands _pressedSideBarCommands, _hotSideBarCommands;
		/// <summary>
		/// _matchCase and _matchWholeWord feed the text search arguments; _updating is the re-entry
		/// guard set during construction and inside UpdateState.
		/// </summary>
		private bool _matchCase, _matchWholeWord, _updating;
		/// <summary>
		/// Kept apart from the ribbon's own state because the Minimized mode maps to the ribbon's
		/// Full view plus its Minimized flag.
		/// </summary>
		private ViewMode _viewMode = ViewMode.Full;

		private ToolBarElements _toolBar;
		private SearchBarElements _searchBarElements;
		private StatusBarElements _statusBarElements;
		private ContextMenuElements _contextMenu;
		private RibbonGroups _groups;
		private SideBarStrings _sideBarStrings;
		private TextSearchPanelStrings _textSearchPanelStrings;
		private ZoomDialogStrings _zoomDialogStrings;

		#endregion

		#region ctor

		/// <summary>
		/// Initializes a new instance of the <see cref="C1RibbonPreview"/> control.
		/// </summary>
		public C1RibbonPreview()
		{
			C1.Util.Licensing.ProviderInfo.Validate(typeof(C1RibbonPreview), this);
			Init();
		}

		private void Init()
		{
			// Held true for the whole build, so events raised while items are set up, such as the
			// zoom track bar's ValueChanged, reach DoAction or UpdateState and return at once.
			_updating = true;
			_pane = new FenleVelPane { Dock = DockStyle.Fill };
			// the ribbon's context menu replaces the pane's own
			_pane.ContextMenuStrip = null;

			// CreateContextMenu adds to _rpcRibbon, so it must follow CreateRibbon.
			CreateSideBars();
			CreateRibbon();
			CreateSearchBar();
			CreateStatusBar();
			CreateContextMenu();

			// docking is laid out from the last control added to the first
			Controls.Add(_splitContainer);
			// The split container was added first, so it is laid out last, and its Fill docking
			// takes the space that the side bar, search bar, ribbon and status bar leave.
			Controls.Add(_sideBar);
			Controls.Add(_searchBar);
			Controls.Add(_rpcRibbon);
			Controls.Add(_statusBar);

			// the elements wrap the items built above and register themselves by AddActionElement
			_toolBar = new ToolBarElements(this);
			_searchBarElements = new SearchBarElements(this);
			_statusBarElements = new StatusBarElements(this);
			_contextMenu = new ContextMenuElements(this);
			_groups = new RibbonGroups(this);
			_sideBarStrings = new SideBarStrings(this);
			_textSearchPanelStrings = new TextSearchPanelStrings(this);
			// The zoom dialog strings are not tied to any item, so this set is built without a
			// reference to the control.
			_zoomDialogStrings = new ZoomDialogStrings();

			// Any change to a pane property refreshes the state of all items.
			_pane.PropertyChanged += (s, e) => UpdateState();
			_pane.LongOperation += _pane_LongOperation;
			_pane.MouseUp += _pane_MouseUp;
			// Minimizing the ribbon from its own UI also swaps the toolbar and group items, not
			// only a change made through the ViewMode setter.
			_rpcRibbon.MinimizedChanged += (s, e) => UpdateAllVisible();
			// When the text search panel asks to be shown or hidden by itself, the Search command
			// follows it, so the side bar button and the toggles stay in step.
			_previewTextSearch.DesiredVisibleChanged += (s, e) =>
				SetSideBarCommand(SideBarCommands.Search, _previewTextSearch.DesiredVisible);

			// Cleared before the first refresh, because UpdateState returns at once while the flag
			// is set.
			_updating = false;
			UpdateAllVisible();
			UpdateState();
		}

		private void CreateSideBars()
		{
			// The three side views all show _pane, so Init creates it before this runs.
			_previewPages = new FenleVelThumbnailView { Dock = DockStyle.Fill, PreviewPane = _pane };
			_previewOutline = new FenleVelOutlineView { Dock = DockStyle.Fill, PreviewPane = _pane };
			_previewTextSearch = new FenleVelTextSearchPanel { Dock = DockStyle.Fill, PreviewPane = _pane };

			_splitContainer = new C1SplitContainer { Dock = DockStyle.Fill };
			_pagesPanel = NewSideBarPanel(_previewPages, Strings.SideBar.ThumbnailPanelCaption);
			_outlinePanel = NewSideBarPanel(_previewOutline, Strings.SideBar.OutlinePanelCaption);
			_searchPanel = NewSideBarPanel(_previewTextSearch, Strings.SideBar.TextSearchPanelCaption);
			_previewPanel = new C1SplitterPanel();
			_previewPanel.Controls.Add(_pane);
			// The preview panel is added after the three side panels that NewSideBarPanel adds, so
			// it comes last in the Panels collection.
			_splitContainer.Panels.Add(_previewPanel);

			// Each button ties a panel to its side bar command and to the action that DoAction
			// runs when the button is clicked.
			_sideBarButtons = new SideBarButton[]
			{
				new SideBarButton(this, _pagesPanel, SideBarCommands.Pages, RibbonPreviewAction.ThumbnailPanel),
				new SideBarButton(this, _outlinePanel, SideBarCommands.Outline, RibbonPreviewAction.OutlinePanel),
				new SideBarButton(this, _searchPanel, SideBarCommands.Search, RibbonPreviewAction.TextSearchPanel),
			};
			// Buttons are stacked from the top in unscaled units and then scaled: button i gets x
			// 2 and y 2 + i × Const.SideBarButtonOffset, so before scaling the third sits at y 2 +
			// 2 × that offset.
			for (int i = 0; i < _sideBarButtons.Length; i++)
				_sideBarButtons[i].Bounds = Util.RectScale(2, 2 + i * Const.SideBarButtonOffset, Const.SideBarButtonSize, Const.SideBarButtonSize);
			// The strip docks left and paints the buttons from _sideBarButtons, so it is built
			// after that array.
			_sideBar = new SideBarStrip(this) { Dock = DockStyle.Left, Width = Util.Scale(Const.SideBarWidth) };
		}

		private C1SplitterPanel NewSideBarPanel(Control content, string caption)
		{
			// Each panel docks left in the split container, is 200 units wide scaled for the
			// screen, and has a close button.
			var panel = new C1SplitterPanel { Dock = PanelDockStyle.Left, Width = Util.Scale(200), Text = caption, ShowCloseButton = true };
			panel.Controls.Add(content);
			// Closing a panel by its own button unpresses its command through SetSideBarCommand.
			// The handler reads the panel's Tag as its SideBarButton, so the Tag must hold one
			// before that button can be clicked.
			panel.CloseButtonClick += (s, e) => SetSideBarCommand(((SideBarButton)((C1SplitterPanel)s).Tag).Command, false);
			_splitContainer.Panels.Add(panel);
			// Panels start hidden; SetSideBarCommand shows a panel when its command is pressed.
			panel.Visible = false;
			return panel;
		}

		private void CreateRibbon()
		{
			_rpcRibbon = new C1Ribbon();
			// Only one tab is made, and the application menu is hidden.
			_rpcRibbon.ApplicationMenu.Visible = false;
			var tab = new RibbonTab();
			_rpcRibbon.Tabs.Add(tab);

			// NewGroup adds each item and registers a preview element for it. Items made with null
			// text, such as the navigation arrows, keep only their image and tooltip.
			_documentGroup = NewGroup(tab, Strings.RibbonItems.DocumentGroupText,
				NewButton(RibbonPreviewAction.FileOpen, Strings.RibbonItems.FileOpenButtonText, Strings.RibbonItems.FileOpenButtonToolTip, FenleVelActionEnum.FileOpen),
				NewButton(RibbonPreviewAction.Export, Strings.RibbonItems.ExportButtonText, Strings.RibbonItems.ExportButtonToolTip, FenleVelActionEnum.FileSave),
				NewButton(RibbonPreviewAction.Print, Strings.RibbonItems.PrintButtonText, Strings.RibbonItems.PrintButtonToolTip, FenleVelActionEnum.Print));
			// Portrait and Landscape pass None, so InitButton gives them no image.
			_pageGroup = NewGroup(tab, Strings.RibbonItems.PageGroupText,
				NewButton(RibbonPreviewAction.PageSetup, Strings.RibbonItems.PageSetupButtonText, Strings.RibbonItems.PageSetupButtonToolTip, FenleVelActionEnum.PageSetup),
				NewToggle(RibbonPreviewAction.Portrait, Strings.RibbonItems.PortraitButtonText, Strings.RibbonItems.PortraitButtonToolTip, FenleVelActionEnum.None),
				NewToggle(RibbonPreviewAction.Landscape, Strings.RibbonItems.LandscapeButtonText, Strings.RibbonItems.LandscapeButtonToolTip, FenleVelActionEnum.None),
				NewButton(RibbonPreviewAction.Reflow, Strings.RibbonItems.ReflowButtonText, Strings.RibbonItems.ReflowButtonToolTip, FenleVelActionEnum.Reflow));
			// The page box and the page count label get elements with the fixed actions
			// PageNumberBox and PageCountLabel, because NewGroup picks their element type from the
			// item type.
			_navigationGroup = NewGroup(tab, Strings.RibbonItems.NavigationGroupText,
				NewButton(RibbonPreviewAction.FirstPage, null, Strings.RibbonItems.FirstPageButtonToolTip, FenleVelActionEnum.GoFirst),
				NewButton(RibbonPreviewAction.PrevPage, null, Strings.RibbonItems.PrevPageButtonToolTip, FenleVelActionEnum.GoPrev),
				NewPageNumberBox(Strings.RibbonItems.PageNumberBoxLabel, Strings.RibbonItems.PageNumberBoxToolTip),
				NewLabel(RibbonPreviewAction.PageCountLabel, Strings.RibbonItems.PageCountLabelText, Strings.RibbonItems.PageCountLabelToolTip),
				NewButton(RibbonPreviewAction.NextPage, null, Strings.RibbonItems.NextPageButtonToolTip, FenleVelActionEnum.GoNext),
				NewButton(RibbonPreviewAction.LastPage, null, Strings.RibbonItems.LastPageButtonToolTip, FenleVelActionEnum.GoLast),
				NewButton(RibbonPreviewAction.HistoryPrev, Strings.RibbonItems.HistoryPrevButtonText, Strings.RibbonItems.HistoryPrevButtonToolTip, FenleVelActionEnum.HistoryPrev),
				NewButton(RibbonPreviewAction.HistoryNext, Strings.RibbonItems.HistoryNextButtonText, Strings.RibbonItems.HistoryNextButtonToolTip, FenleVelActionEnum.HistoryNext));
			// UpdateState replaces the ZoomLevel button's text with the zoom percentage, formatted
			// by its element.
			_zoomGroup = NewGroup(tab, Strings.RibbonItems.ZoomGroupText,
				NewButton(RibbonPreviewAction.ZoomLevel, Strings.RibbonItems.ZoomLevelButtonText, Strings.RibbonItems.ZoomLevelButtonToolTip, FenleVelActionEnum.ZoomFactor),
				NewToggle(RibbonPreviewAction.PageWidth, Strings.RibbonItems.PageWidthButtonText, Strings.RibbonItems.PageWidthButtonToolTip, FenleVelActionEnum.None),
				NewToggle(RibbonPreviewAction.WholePage, Strings.RibbonItems.WholePageButtonText, Strings.RibbonItems.WholePageButtonToolTip, FenleVelActionEnum.None),
				NewToggle(RibbonPreviewAction.Zoom100, Strings.RibbonItems.Zoom100ButtonText, Strings.RibbonItems.Zoom100ButtonToolTip, FenleVelActionEnum.None),
				NewToggle(RibbonPreviewAction.ZoomInTool, Strings.RibbonItems.QatZoomInToolButtonText, Strings.RibbonItems.QatZoomInToolButtonToolTip, FenleVelActionEnum.ZoomInTool),
				NewToggle(RibbonPreviewAction.ZoomOutTool, Strings.RibbonItems.QatZoomOutToolButtonText, Strings.RibbonItems.QatZoomOutToolButtonToolTip, FenleVelActionEnum.ZoomOutTool));
			// TextSearchPanel is the only panel toggle here with an image; ThumbnailPanel and
			// OutlinePanel get none.
			_toolsGroup = NewGroup(tab, Strings.RibbonItems.ToolsGroupText,
				NewToggle(RibbonPreviewAction.HandTool, Strings.RibbonItems.HandToolButtonText, Strings.RibbonItems.HandToolButtonToolTip, FenleVelActionEnum.HandTool),
				NewToggle(RibbonPreviewAction.SelectTextTool, Strings.RibbonItems.SelectToolButtonText, Strings.RibbonItems.SelectToolButtonToolTip, FenleVelActionEnum.SelectTextTool),
				NewToggle(RibbonPreviewAction.ThumbnailPanel, Strings.RibbonItems.ThumbnailsButtonText, Strings.RibbonItems.ThumbnailsButtonToolTip, FenleVelActionEnum.None),
				NewToggle(RibbonPreviewAction.OutlinePanel, Strings.RibbonItems.OutlineButtonText, Strings.RibbonItems.OutlineButtonToolTip, FenleVelActionEnum.None),
				NewToggle(RibbonPreviewAction.TextSearchPanel, Strings.RibbonItems.TextSearchButtonText, Strings.RibbonItems.TextSearchButtonToolTip, FenleVelActionEnum.Find),
				NewButton(RibbonPreviewAction.CopyText, Strings.RibbonItems.CopyTextButtonText, Strings.RibbonItems.CopyTextButtonToolTip, FenleVelActionEnum.None));

			// the toolbar at the top right of the ribbon: export, print, page navigation and the side bars
			_tbExportButton = NewButton(RibbonPreviewAction.Export, null, Strings.RibbonItems.TbExportButtonToolTip, FenleVelActionEnum.FileSave);
			// These toolbar items are not passed to NewGroup, so no element is made for them here.
			_tbPrintButton = NewButton(RibbonPreviewAction.Print, null, Strings.RibbonItems.TbPrintButtonToolTip, FenleVelActionEnum.Print);
			_tbSeparator1 = new RibbonSeparator();
			_tbFirstPageButton = NewButton(RibbonPreviewAction.FirstPage, null, Strings.RibbonItems.TbFirstPageButtonToolTip, FenleVelActionEnum.GoFirst);
			_tbPrevPageButton = NewButton(RibbonPreviewAction.PrevPage, null, Strings.RibbonItems.TbPrevPageButtonToolTip, FenleVelActionEnum.GoPrev);
			// A second page box with its own ChangeCommitted hook; both boxes commit through
			// CommitPageNumber.
			_tbPageNumberBox = NewTextBox(Strings.RibbonItems.TbPageNumberBoxLabel, Strings.RibbonItems.TbPageNumberBoxToolTip, 30);
			_tbPageNumberBox.ChangeCommitted += (s, e) => CommitPageNumber(_tbPageNumberBox);
			_tbPageCountLabel = new RibbonLabel(Strings.RibbonItems.TbPageCountLabelText) { ToolTip = Strings.RibbonItems.TbPageCountLabelToolTip };
			_tbNextPageButton = NewButton(RibbonPreviewAction.NextPage, null, Strings.RibbonItems.TbNextPageButtonToolTip, FenleVelActionEnum.GoNext);
			_tbLastPageButton = NewButton(RibbonPreviewAction.LastPage, null, Strings.RibbonItems.TbLastPageButtonToolTip, FenleVelActionEnum.GoLast);
			_tbSeparator2 = new RibbonSeparator();
			_tbThumbnailsButton = NewToggle(RibbonPreviewAction.ThumbnailPanel, null, Strings.RibbonItems.TbThumbnailsButtonToolTip, FenleVelActionEnum.None);
			_tbOutlineButton = NewToggle(RibbonPreviewAction.OutlinePanel, null, Strings.RibbonItems.TbOutlineButtonToolTip, FenleVelActionEnum.None);
			_tbTextSearchButton = NewToggle(RibbonPreviewAction.TextSearchPanel, null, Strings.RibbonItems.TbTextSearchButtonToolTip, FenleVelActionEnum.Find);
			// Minimize and Expand both sit in the toolbar; UpdateAllVisible shows Minimize only
			// while the ribbon is expanded and Expand only while it is minimized.
			_tbMinimizeRibbonButton = NewButton(RibbonPreviewAction.MinimizeRibbon, null, Strings.RibbonItems.TbMinimizeRibbonButtonToolTip, FenleVelActionEnum.None);
			_tbExpandRibbonButton = NewButton(RibbonPreviewAction.ExpandRibbon, null, Strings.RibbonItems.TbExpandRibbonButtonToolTip, FenleVelActionEnum.None);
			AddItems(_rpcRibbon.TopToolBar.Items, _tbExportButton, _tbPrintButton, _tbSeparator1,
				_tbFirstPageButton, _tbPrevPageButton, _tbPageNumberBox, _tbPageCountLabel, _tbNextPageButton, _tbLastPageButton,
				_tbSeparator2, _tbThumbnailsButton, _tbOutlineButton, _tbTextSearchButton, _tbMinimizeRibbonButton, _tbExpandRibbonButton);
		}

		/// <summary>
		/// Adds the items in argument order, which is the order in which they show.
		/// </summary>
		private static void AddItems(RibbonItemCollection items, params RibbonItem[] add)
		{
			foreach (RibbonItem item in add)
				items.Add(item);
		}

		/// <summary>
		/// Adds the group to the tab and each item to the group in order, then builds an element
		/// for each item by its type. A text box or a label gets the fixed page box or page count
		/// action; any other item is cast to RibbonIconItem, with its action read from Tag.
		/// </summary>
		private RibbonGroup NewGroup(RibbonTab tab, string text, params RibbonItem[] items)
		{
			var group = new RibbonGroup(text);
			tab.Groups.Add(group);
			foreach (RibbonItem item in items)
			{
				group.Items.Add(item);
				// the group items get elements too, so they take part in the actions' state
				if (item is RibbonTextBox)
					_groupElements.Add(new TextBoxPreviewElement(this, (RibbonTextBox)item, RibbonPreviewAction.PageNumberBox));
				else if (item is RibbonLabel)
					_groupElements.Add(new LabelPreviewElement(this, (RibbonLabel)item, RibbonPreviewAction.PageCountLabel));
				else
					_groupElements.Add(new ButtonPreviewElement(this, (RibbonIconItem)item, (RibbonPreviewAction)item.Tag));
			}
			return group;
		}

		private RibbonButton NewButton(RibbonPreviewAction action, string text, string toolTip, FenleVelActionEnum image)
		{
			return InitButton(new RibbonButton(), action, text, toolTip, image);
		}

		private RibbonToggleButton NewToggle(RibbonPreviewAction action, string text, string toolTip, FenleVelActionEnum image)
		{
			return InitButton(new RibbonToggleButton(), action, text, toolTip, image);
		}

		/// <summary>
		/// Shared set-up for plain and toggle buttons; it is generic so each caller gets back the
		/// type it passed in.
		/// </summary>
		private T InitButton<T>(T button, RibbonPreviewAction action, string text, string toolTip, FenleVelActionEnum image) where T : RibbonButton
		{
			// A null text keeps the button's default text, for items that show only an image.
			if (text != null)
				button.Text = text;
			button.ToolTip = toolTip;
			// None means no image.
			if (image != FenleVelActionEnum.None)
				button.SmallImage = FenleVelAction.GetImage(ImageSetEnum.Flat, image);
			// the action until an element takes the Tag over
			button.Tag = action;
			// The click runs the captured action, not Tag, so an element taking over the Tag does
			// not change what the click does.
			button.Click += (s, e) => DoAction(action);
			return button;
		}

		private RibbonTextBox NewTextBox(string label, string toolTip, int width)
		{
			// The width is given in unscaled units and scaled for the screen.
			return new RibbonTextBox { Label = label, ToolTip = toolTip, TextAreaWidth = Util.Scale(width) };
		}

		private RibbonTextBox NewPageNumberBox(string label, string toolTip)
		{
			RibbonTextBox box = NewTextBox(label, toolTip, 30);
			// A commit in this box goes to CommitPageNumber with this box, which reads its text.
			box.ChangeCommitted += (s, e) => CommitPageNumber(box);
			return box;
		}

		private static RibbonLabel NewLabel(RibbonPreviewAction action, string text, string toolTip)
		{
			// The Tag holds the action as it does for buttons, though NewGroup gives the element
			// the PageCountLabel action by item type.
			return new RibbonLabel(text) { ToolTip = toolTip, Tag = action };
		}

		private void CreateSearchBar()
		{
			_searchTextBox = NewTextBox(Strings.RibbonItems.SearchTextBoxLabel, Strings.RibbonItems.SearchTextBoxToolTip, 150);
			// Committing the search text searches forward, as the Next button does.
			_searchTextBox.ChangeCommitted += (s, e) => DoAction(RibbonPreviewAction.SearchNext);
			_searchNextButton = NewButton(RibbonPreviewAction.SearchNext, Strings.RibbonItems.SearchNextButtonText, Strings.RibbonItems.SearchNextButtonToolTip, FenleVelActionEnum.SearchNext);
			_searchPrevButton = NewButton(RibbonPreviewAction.SearchPrev, Strings.RibbonItems.SearchPrevButtonText, Strings.RibbonItems.SearchPrevButtonToolTip, FenleVelActionEnum.SearchPrevious);
			_matchCaseButton = NewToggle(RibbonPreviewAction.MatchCase, Strings.RibbonItems.MatchCaseButtonText, Strings.RibbonItems.MatchCaseButtonToolTip, FenleVelActionEnum.MatchCase);
			_matchWholeWordButton = NewToggle(RibbonPreviewAction.MatchWholeWord, Strings.RibbonItems.MatchWholeWordButtonText, Strings.RibbonItems.MatchWholeWordButtonToolTip, FenleVelActionEnum.MatchWholeWord);
			_closeSearchButton = NewButton(RibbonPreviewAction.CloseSearch, null, Strings.RibbonItems.CloseSearchButtonToolTip, FenleVelActionEnum.CloseSearch);
			_sbSearchSeparator1 = new RibbonSeparator();
			_sbSearchSeparator2 = new RibbonSeparator();
			_sbSearchSeparator3 = new RibbonSeparator();

			// The search bar starts hidden; SearchText shows it and CloseSearch hides it.
			_searchBar = new C1StatusBar { Dock = DockStyle.Top, SizingGrip = false, Visible = false };
			AddItems(_searchBar.LeftPaneItems, _searchTextBox, _sbSearchSeparator1, _searchNextButton,
				_searchPrevButton, _sbSearchSeparator2, _matchCaseButton, _matchWholeWordButton, _sbSearchSeparator3);
			_searchBar.RightPaneItems.Add(_closeSearchButton);
		}

		private void CreateStatusBar()
		{
			// The label starts with the ready text; UpdateState later shows the pane's status
			// text, or the ready text when that is empty.
			_statusLabel = new RibbonLabel(Strings.RibbonItems.ReadyStatus);
			// Hidden until UpdateState finds the pane busy.
			_sbProgressBar = new RibbonProgressBar { Visible = false };
			_singlePageButton = NewToggle(RibbonPreviewAction.PageViewSingle, null, Strings.RibbonItems.SinglePageButtonToolTip, FenleVelActionEnum.PageSingle);
			_continuousViewButton = NewToggle(RibbonPreviewAction.PageViewContinuous, null, Strings.RibbonItems.ContinuousViewButtonToolTip, FenleVelActionEnum.PageContinuous);
			_twoPagesButton = NewToggle(RibbonPreviewAction.PageViewTwoUp, null, Strings.RibbonItems.TwoPagesButtonToolTip, FenleVelActionEnum.PageFacing);
			_twoPagesContinuousButton = NewToggle(RibbonPreviewAction.PageViewTwoUpContinuous, null, Strings.RibbonItems.TwoPagesContinuousButtonToolTip, FenleVelActionEnum.PageFacingContinuous);
			// The status bar's zoom button shares the ZoomLevel action with the group button, so
			// both open the zoom dialog.
			_sbZoomLevelButton = NewButton(RibbonPreviewAction.ZoomLevel, Strings.RibbonItems.SbZoomLevelButtonText, Strings.RibbonItems.SbZoomLevelButtonToolTip, FenleVelActionEnum.None);
			_zoomTrackBar = new RibbonTrackBar { ToolTip = Strings.RibbonItems.ZoomTrackBarToolTip };
			// Moving the track bar zooms the pane, but not while UpdateState sets its range and
			// value, because _updating is set then.
			_zoomTrackBar.ValueChanged += (s, e) =>
			{
				if (!_updating)
					DoAction(RibbonPreviewAction.ZoomTrack);
			};

			_statusBar = new C1StatusBar();
			AddItems(_statusBar.LeftPaneItems, _statusLabel, _sbProgressBar);
			AddItems(_statusBar.RightPaneItems, _singlePageButton, _continuousViewButton, _twoPagesButton,
				_twoPagesContinuousButton, _sbZoomLevelButton, _zoomTrackBar);
		}

		private void CreateContextMenu()
		{
			// Context menu items have text but no tooltip.
			_ctxCopyButton = NewButton(RibbonPreviewAction.CopyText, Strings.RibbonItems.CtxCopyButtonText, null, FenleVelActionEnum.None);
			_ctxSelectToolButton = NewToggle(RibbonPreviewAction.SelectTextTool, Strings.RibbonItems.CtxSelectToolButtonText, null, FenleVelActionEnum.SelectTextTool);
			_ctxZoomInButton = NewButton(RibbonPreviewAction.ZoomIn, Strings.RibbonItems.CtxZoomInButtonText, null, FenleVelActionEnum.ZoomIn);
			_ctxZoomOutButton = NewButton(RibbonPreviewAction.ZoomOut, Strings.RibbonItems.CtxZoomOutButtonText, null, FenleVelActionEnum.ZoomOut);
			_ctxTextSearchButton = NewButton(RibbonPreviewAction.SearchText, Strings.RibbonItems.CtxTextSearchButtonText, null, FenleVelActionEnum.Find);
			_ctxDeselectAllButton = NewButton(RibbonPreviewAction.DeselectAll, Strings.RibbonItems.CtxDeselectAllButtonText, null, FenleVelActionEnum.None);
			_ctxSelectAllButton = NewButton(RibbonPreviewAction.SelectAll, Strings.RibbonItems.CtxSelectAllButtonText, null, FenleVelActionEnum.None);
			AddItems(_rpcRibbon.ContextMenuItems, _ctxCopyButton, _ctxSelectToolButton, _ctxZoomInButton,
				_ctxZoomOutButton, _ctxTextSearchButton, _ctxDeselectAllButton, _ctxSelectAllButton);
		}

		#endregion

		#region public properties

		/// <summary>
		/// Gets or sets the document shown by the preview.
		/// </summary>
		[C1Description("C1RibbonPreview.Document", "Gets or sets the document shown by the preview.")]
		[DefaultValue(null)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object Document
		{
			get { return _pane.Document; }
			set { _pane.Document = value; }
		}

		/// <summary>
		/// Gets the preview pane.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public FenleVelPane PreviewPane
		{
			get { return _pane; }
		}

		/// <summary>
		/// Gets the text search panel of the side bar.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public FenleVelTextSearchPanel PreviewTextSearchPanel
		{
			get { return _previewTextSearch; }
		}

		/// <summary>
		/// Gets or sets how the ribbon is displayed.
		/// </summary>
		[C1Description("C1RibbonPreview.ViewMode", "Gets or sets how the ribbon is displayed.")]
		[DefaultValue(ViewMode.Full)]
		public ViewMode ViewMode
		{
			get { return _viewMode; }
			// Simplified turns on AllowSimplifiedView before the ribbon's view mode is set; other
			// modes leave that flag as it is. Minimized maps to the ribbon's Full view with
			// Minimized set, so going from Minimized to Full also expands the ribbon.
			set
			{
				_viewMode = value;
				if (value == ViewMode.Simplified)
					_rpcRibbon.AllowSimplifiedView = true;
				_rpcRibbon.ViewMode = value == ViewMode.Simplified ? C1.Win.Ribbon.ViewMode.Simplified : C1.Win.Ribbon.ViewMode.Full;
				_rpcRibbon.Minimized = value == ViewMode.Minimized;
				// Swaps the toolbar and group items for the new minimized state.
				UpdateAllVisible();
			}
		}

		/// <summary>Gets the elements of the toolbar.</summary>
		[C1Description("C1RibbonPreview.ToolBar", "Gets the elements of the toolbar.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ToolBarElements ToolBar { get { return _toolBar; } }

		/// <summary>Gets the elements of the search bar.</summary>
		[C1Description("C1RibbonPreview.SearchBar", "Gets the elements of the search bar.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public SearchBarElements SearchBar { get { return _searchBarElements; } }

		/// <summary>Gets the elements of the status bar.</summary>
		[C1Description("C1RibbonPreview.StatusBar", "Gets the elements of the status bar.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public StatusBarElements StatusBar { get { return _statusBarElements; } }

		/// <summary>Gets the elements of the context menu.</summary>
		[C1Description("C1RibbonPreview.ContextMenu", "Gets the elements of the context menu.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public new ContextMenuElements ContextMenu { get { return _contextMenu; } }

		/// <summary>Gets the groups of the ribbon.</summary>
		[C1Description("C1RibbonPreview.Groups", "Gets the groups of the ribbon.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public RibbonGroups Groups { get { return _groups; } }

		/// <summary>Gets the strings of the side bar.</summary>
		[C1Description("C1RibbonPreview.SideBarStrings", "Gets the strings of the side bar.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public SideBarStrings SideBarStrings { get { return _sideBarStrings; } }

		/// <summary>Gets the strings of the side bar search panel.</summary>
		[C1Description("C1RibbonPreview.TextSearchPanelStrings", "Gets the strings of the side bar search panel.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public TextSearchPanelStrings TextSearchPanelStrings { get { return _textSearchPanelStrings; } }

		/// <summary>Gets the strings of the zoom dialog.</summary>
		[C1Description("C1RibbonPreview.ZoomDialogStrings", "Gets the strings of the zoom dialog.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ZoomDialogStrings ZoomDialogStrings { get { return _zoomDialogStrings; } }

		/// <summary>
		/// Occurs before an action of the preview is done; set Cancel to skip the built-in action.
		/// </summary>
		public event EventHandler<UserRibbonPreviewActionEventArgs> UserAction;

		#endregion

		#region elements

		/// <summary>
		/// Registers an element: the first element of an action heads the chain, later ones are
		/// linked after it by NextElement.
		/// </summary>
		internal void AddActionElement(BasePreviewElement element)
		{
			// The action's integer value is the array index, so every action value must lie
			// between 0 and the number of enum values minus one.
			int i = (int)element.Action;
			if (_elements[i] == null)
			{
				_elements[i] = element;
				return;
			}
			// Later elements go to the end of the chain, so elements are visited in the order they
			// registered.
			BasePreviewElement last = _elements[i];
			while (last.NextElement != null)
				last = last.NextElement;
			last.NextElement = element;
		}

		internal bool GetUserEnabledState(RibbonPreviewAction action)
		{
			// Bit n stands for the action with value n; for example, value 3 tests 1L << 3, which
			// is 8.
			return (_userEnabled & (1L << (int)action)) != 0;
		}

		/// <summary>
		/// Sets or clears the action's bit, then refreshes so the items' Enabled state follows at
		/// once.
		/// </summary>
		internal void SetUserEnabledState(RibbonPreviewAction action, bool value)
		{
			if (value)
				_userEnabled |= 1L << (int)action;
			else
				_userEnabled &= ~(1L << (int)action);
			UpdateState();
		}

		/// <summary>
		/// Shows each item as its element says; the toolbar buttons stand in for the groups while
		/// the ribbon is minimized.
		/// </summary>
		internal void UpdateAllVisible()
		{
			// The ribbon counts as minimized through either its own Minimized flag or the
			// Minimized view mode.
			bool minimized = _rpcRibbon.Minimized || _viewMode == ViewMode.Minimized;
			foreach (BasePreviewElement head in _elements)
				for (BasePreviewElement e = head; e != null; e = e.NextElement)
				{
					// The user's Visible choice is the upper bound: the checks below can only hide
					// an item, never show one the user hid. Elements for the minimized ribbon are
					// tested first, so their rule wins over the Minimize and Expand rules.
					bool visible = e.Visible;
					if (e.ForMinimizedRibbon)
						visible &= minimized;
					else if (e.Action == RibbonPreviewAction.MinimizeRibbon)
						visible &= !minimized;
					else if (e.Action == RibbonPreviewAction.ExpandRibbon)
						visible &= minimized;
					e.RibbonItem.Visible = visible;
				}
			// the progress bar shows only while the pane is busy
			_sbProgressBar.Visible &= _pane.Busy;
		}

		#endregion

		#region actions

		/// <summary>
		/// Does what the action says to the pane, unless a UserAction handler cancels it.
		/// </summary>
		internal void DoAction(RibbonPreviewAction action)
		{
			// Returns while the code itself is setting items, so changes made in Init or
			// UpdateState never run actions.
			if (_updating)
				return;
			// Handlers see every action before it runs; a cancelled action returns before
			// UpdateState, so the items are not refreshed for it.
			var ea = new UserRibbonPreviewActionEventArgs(action);
			UserAction?.Invoke(this, ea);
			if (ea.Cancel)
				return;
			FenleVelPane pane = _pane;
			switch (action)
			{
				case RibbonPreviewAction.FileOpen: pane.FileOpen(); break;
				case RibbonPreviewAction.Export: pane.FileSave(); break;
				case RibbonPreviewAction.Print: pane.Print(); break;
				case RibbonPreviewAction.PageSetup: pane.PageSetup(); break;
				// The settings are read, changed and assigned back through the pane's setter, so
				// the pane is told of the new orientation.
				case RibbonPreviewAction.Portrait:
				case RibbonPreviewAction.Landscape:
					PageSettings ps = pane.PageSettings;
					ps.Landscape = action == RibbonPreviewAction.Landscape;
					pane.PageSettings = ps;
					break;
				case RibbonPreviewAction.Reflow: pane.Reflow(); break;
				case RibbonPreviewAction.FirstPage: pane.StartPageIdx = 0; break;
				// No bounds check is made here: IsActionAvailable disables PrevPage at index 0 and
				// NextPage at the last index.
				case RibbonPreviewAction.PrevPage: pane.StartPageIdx--; break;
				case RibbonPreviewAction.NextPage: pane.StartPageIdx++; break;
				// With 5 pages this goes to index 4. With no pages it would be -1, but LastPage is
				// disabled then, because StartPageIdx < -1 is false.
				case RibbonPreviewAction.LastPage: pane.StartPageIdx = pane.Pages.Count - 1; break;
				case RibbonPreviewAction.HistoryPrev: pane.HistoryBack(); break;
				case RibbonPreviewAction.HistoryNext: pane.HistoryForward(); break;
				case RibbonPreviewAction.PageWidth: pane.ZoomMode = ZoomModeEnum.PageWidth; break;
				case RibbonPreviewAction.WholePage: pane.ZoomMode = ZoomModeEnum.WholePage; break;
				case RibbonPreviewAction.Zoom100: pane.ZoomMode = ZoomModeEnum.ActualSize; break;
				case RibbonPreviewAction.ZoomLevel:
					// The dialog is modal over the form that holds the control and is disposed
					// when it closes.
					using (var dialog = new ZoomDialog(pane, _zoomDialogStrings))
						dialog.ShowDialog(FindForm());
					break;
				case RibbonPreviewAction.ZoomIn: pane.DoZoomIn(); break;
				case RibbonPreviewAction.ZoomOut: pane.DoZoomOut(); break;
				// The track bar works in percent: a value of 150 sets ZoomFactor to 1.5.
				case RibbonPreviewAction.ZoomTrack: pane.ZoomFactor = _zoomTrackBar.Value / 100.0; break;
				case RibbonPreviewAction.HandTool: pane.MouseMode = MouseModeEnum.Hand; break;
				case RibbonPreviewAction.SelectTextTool: pane.MouseMode = MouseModeEnum.Select; break;
				case RibbonPreviewAction.ZoomInTool: pane.MouseMode = MouseModeEnum.Zoom; break;
				case RibbonPreviewAction.ZoomOutTool: pane.MouseMode = MouseModeEnum.ZoomOut; break;
				case RibbonPreviewAction.CopyText: pane.CopySelectionToClipboard(); break;
				case RibbonPreviewAction.SelectAll: pane.SelectAll(); break;
				case RibbonPreviewAction.DeselectAll: pane.SelectionClear(); break;
				// The panel actions flip the pressed state of their side bar command.
				case RibbonPreviewAction.ThumbnailPanel: ToggleSideBarCommand(SideBarCommands.Pages); break;
				case RibbonPreviewAction.OutlinePanel: ToggleSideBarCommand(SideBarCommands.Outline); break;
				case RibbonPreviewAction.TextSearchPanel: ToggleSideBarCommand(SideBarCommands.Search); break;
				case RibbonPreviewAction.SearchText:
					_searchBar.Visible = true;
					break;
				// Closing the search bar also clears the pane's selection.
				case RibbonPreviewAction.CloseSearch:
					_searchBar.Visible = false;
					pane.SelectionClear();
					break;
				case RibbonPreviewAction.SearchNext:
				case RibbonPreviewAction.SearchPrev:
					// Empty text skips the search. IgnoreCase is the inverse of the match case
					// toggle, and the direction comes from the action that ran. A miss puts the
					// no-instances text in the pane's status; a hit clears it, so the status label
					// shows the ready text.
					if (!string.IsNullOrEmpty(_searchTextBox.Text))
					{
						var tsa = new C1TextSearchArgs { Text = _searchTextBox.Text, IgnoreCase = !_matchCase, WholeWord = _matchWholeWord, Forward = action == RibbonPreviewAction.SearchNext };
						pane.StatusText = pane.TextSearch(tsa) ? string.Empty : Strings.TextSearch.NoInstancesFound;
					}
					break;
				// These only flip the flags; the next search reads them, and IsActionPressed shows
				// them on the toggles.
				case RibbonPreviewAction.MatchCase: _matchCase = !_matchCase; break;
				case RibbonPreviewAction.MatchWholeWord: _matchWholeWord = !_matchWholeWord; break;
				case RibbonPreviewAction.PageViewSingle: SetPageView(false, PageLayoutEnum.Normal); break;
				case RibbonPreviewAction.PageViewContinuous: SetPageView(true, PageLayoutEnum.Normal); break;
				case RibbonPreviewAction.PageViewTwoUp: SetPageView(false, PageLayoutEnum.Facing); break;
				case RibbonPreviewAction.PageViewTwoUpContinuous: SetPageView(true, PageLayoutEnum.Facing); break;
				// Goes through the ViewMode setter, so the ribbon and the item visibility change
				// with it.
				case RibbonPreviewAction.MinimizeRibbon: ViewMode = ViewMode.Minimized; break;
				case RibbonPreviewAction.ExpandRibbon: ViewMode = ViewMode.Full; break;
			}
			// Every action that was not cancelled ends with a refresh of all items.
			UpdateState();
		}

		private void SetPageView(bool continuous, PageLayoutEnum layout)
		{
			// Both settings change inside one LayoutSection, which is disposed after the second
			// one is set.
			using (new FenleVelPane.LayoutSection(_pane, HistorySavedActionsEnum.PageLayout))
			{
				_pane.Continuous = continuous;
				_pane.PageLayout = layout;
			}
		}

		/// <summary>
		/// Goes to the page typed in a page number box (1-based); the box then shows the page the
		/// pane went to.
		/// </summary>
		internal void CommitPageNumber(RibbonTextBox box)
		{
			int pageNo;
			// Text that is not an integer, or a commit while _updating is set, leaves the page
			// alone; the refresh below then puts the current page number back in the box.
			if (!_updating && int.TryParse(box.Text, out pageNo))
			{
				var ea = new UserRibbonPreviewActionEventArgs(RibbonPreviewAction.PageNumberBox);
				UserAction?.Invoke(this, ea);
				if (!ea.Cancel)
					_pane.StartPageIdx = Math.Max(0, Math.Min(pageNo, _pane.Pages.Count) - 1);
			}
			UpdateState();
		}

		/// <summary>
		/// The pane's page settings are made for its printer, so they are read only when the
		/// printer is there.
		/// </summary>
		private bool HasPageSettings
		{
			get { return _pane.Document != null && _pane.CanSetPageSettings && _pane.PrinterSettings != null && _pane.PrinterSettings.IsValid; }
		}

		/// <summary>
		/// Gives an action's enabled state before the user bit is applied; most document actions
		/// also need the pane to be idle.
		/// </summary>
		private bool IsActionAvailable(RibbonPreviewAction action)
		{
			FenleVelPane pane = _pane;
			bool idle = !pane.Busy;
			bool hasDoc = pane.Document != null;
			int count = pane.Pages.Count;
			// Printer access is read from a static member of FenleVelPane, so it is the same for
			// every pane.
			bool printer = FenleVelPane.PrinterAccess != PrinterAccessEnum.None;
			switch (action)
			{
				case RibbonPreviewAction.Export:
					return idle && hasDoc;
				case RibbonPreviewAction.Print:
					return idle && hasDoc && printer;
				case RibbonPreviewAction.PageSetup:
					return idle && hasDoc && printer && pane.Reflowable && pane.CanSetPageSettings;
				case RibbonPreviewAction.Portrait:
				case RibbonPreviewAction.Landscape:
					return idle && printer && pane.Reflowable && HasPageSettings;
				case RibbonPreviewAction.Reflow:
					return idle && hasDoc && pane.Reflowable;
				case RibbonPreviewAction.FirstPage:
				case RibbonPreviewAction.PrevPage:
					// Navigation ignores Busy and depends only on the start page index and the
					// page count.
					return pane.StartPageIdx > 0;
				case RibbonPreviewAction.NextPage:
				case RibbonPreviewAction.LastPage:
					return pane.StartPageIdx < count - 1;
				case RibbonPreviewAction.PageNumberBox:
				case RibbonPreviewAction.PageCountLabel:
					// The page box and the count label are enabled only when there are pages.
					return count > 0;
				case RibbonPreviewAction.HistoryPrev:
					return idle && pane.CurrentHistoryEntryIndex > 0;
				case RibbonPreviewAction.HistoryNext:
					return idle && pane.CurrentHistoryEntryIndex < pane.ViewHistory.Count - 1;
				case RibbonPreviewAction.ZoomIn:
					// Both factors are rounded to two decimals first. A factor of 3.999 against a
					// maximum of 4.0 counts as reached, because 4.00 is not below 4.00, so ZoomIn
					// is disabled.
					return Math.Round(pane.ZoomFactor, 2) < Math.Round(pane.MaxZoomFactor, 2);
				case RibbonPreviewAction.ZoomOut:
					return Math.Round(pane.ZoomFactor, 2) > Math.Round(pane.MinZoomFactor, 2);
				case RibbonPreviewAction.CopyText:
				case RibbonPreviewAction.DeselectAll:
					return pane.HasSelection;
				case RibbonPreviewAction.SearchNext:
				case RibbonPreviewAction.SearchPrev:
					return idle && !string.IsNullOrEmpty(_searchTextBox.Text);
				case RibbonPreviewAction.FileOpen:
				case RibbonPreviewAction.ZoomLevel:
				case RibbonPreviewAction.PageWidth:
				case RibbonPreviewAction.WholePage:
				case RibbonPreviewAction.Zoom100:
				case RibbonPreviewAction.ZoomTrack:
				case RibbonPreviewAction.HandTool:
				case RibbonPreviewAction.SelectTextTool:
				case RibbonPreviewAction.ZoomInTool:
				case RibbonPreviewAction.ZoomOutTool:
				case RibbonPreviewAction.PageViewSingle:
				case RibbonPreviewAction.PageViewContinuous:
				case RibbonPreviewAction.PageViewTwoUp:
				case RibbonPreviewAction.PageViewTwoUpContinuous:
				case RibbonPreviewAction.SelectAll:
				case RibbonPreviewAction.SearchText:
				case RibbonPreviewAction.MatchCase:
				case RibbonPreviewAction.MatchWholeWord:
					return idle;
				// Actions not listed, such as the side bar panels, MinimizeRibbon, ExpandRibbon,
				// CloseSearch and the status label, stay available even while the pane is busy.
				default:
					return true;
			}
		}

		/// <summary>
		/// Gives the pressed state for toggle items, read back from the pane or from the control's
		/// own flags; any action not listed is never pressed.
		/// </summary>
		private bool IsActionPressed(RibbonPreviewAction action)
		{
			FenleVelPane pane = _pane;
			switch (action)
			{
				case RibbonPreviewAction.Portrait:
				case RibbonPreviewAction.Landscape:
					// Without page settings neither Portrait nor Landscape is pressed; with them,
					// the Landscape flag presses exactly one.
					return HasPageSettings && pane.PageSettings.Landscape == (action == RibbonPreviewAction.Landscape);
				case RibbonPreviewAction.PageWidth: return pane.ZoomMode == ZoomModeEnum.PageWidth;
				case RibbonPreviewAction.WholePage: return pane.ZoomMode == ZoomModeEnum.WholePage;
				case RibbonPreviewAction.Zoom100: return pane.ZoomMode == ZoomModeEnum.ActualSize;
				case RibbonPreviewAction.HandTool: return pane.MouseMode == MouseModeEnum.Hand;
				case RibbonPreviewAction.SelectTextTool: return pane.MouseMode == MouseModeEnum.Select;
				case RibbonPreviewAction.ZoomInTool: return pane.MouseMode == MouseModeEnum.Zoom;
				case RibbonPreviewAction.ZoomOutTool: return pane.MouseMode == MouseModeEnum.ZoomOut;
				case RibbonPreviewAction.ThumbnailPanel: return (_pressedSideBarCommands & SideBarCommands.Pages) != 0;
				case RibbonPreviewAction.OutlinePanel: return (_pressedSideBarCommands & SideBarCommands.Outline) != 0;
				case RibbonPreviewAction.TextSearchPanel: return (_pressedSideBarCommands & SideBarCommands.Search) != 0;
				case RibbonPreviewAction.MatchCase: return _matchCase;
				case RibbonPreviewAction.MatchWholeWord: return _matchWholeWord;
				// Each of the four view toggles matches one Continuous and PageLayout pair, so at
				// most one of them is pressed.
				case RibbonPreviewAction.PageViewSingle: return !pane.Continuous && pane.PageLayout == PageLayoutEnum.Normal;
				case RibbonPreviewAction.PageViewContinuous: return pane.Continuous && pane.PageLayout == PageLayoutEnum.Normal;
				case RibbonPreviewAction.PageViewTwoUp: return !pane.Continuous && pane.PageLayout == PageLayoutEnum.Facing;
				case RibbonPreviewAction.PageViewTwoUpContinuous: return pane.Continuous && pane.PageLayout == PageLayoutEnum.Facing;
				default: return false;
			}
		}

		/// <summary>
		/// Shows the pane's state in the items: enabled and pressed states, the page number and
		/// count, the zoom level and track bar, the status text and the progress bar.
		/// </summary>
		internal void UpdateState()
		{
			// Returns when a refresh is already running or when the control or the pane is being
			// torn down; setting the items below can raise events that would call back in here.
			if (_updating || Disposing || IsDisposed || _pane.IsDisposed)
				return;
			_updating = true;
			try
			{
				FenleVelPane pane = _pane;
				int count = pane.Pages.Count;
				// Zoom in whole percent: a ZoomFactor of 1.254 gives 125.
				int zoom = (int)Math.Round(pane.ZoomFactor * 100);
				// Each index is cast back to the action it stands for, the same index
				// AddActionElement used. Every action is visited, including those with no element.
				for (int i = 0; i < _elements.Length; i++)
				{
					var action = (RibbonPreviewAction)i;
					// An item is enabled only if the user allows the action and the pane can do it
					// now; every element in the chain gets the same Enabled and Pressed values.
					bool enabled = GetUserEnabledState(action) && IsActionAvailable(action);
					bool pressed = IsActionPressed(action);
					for (BasePreviewElement e = _elements[i]; e != null; e = e.NextElement)
					{
						e.RibbonItem.Enabled = enabled;
						var toggle = e.RibbonItem as RibbonToggleButton;
						if (toggle != null)
							toggle.Pressed = pressed;
						// Some actions also carry text. The page box shows StartPageIdx + 1, so
						// index 0 shows 1, and it is empty when there are no pages. The count
						// label and the zoom button format their element's text with the page
						// count or the percentage. The status label falls back to the ready text.
						if (action == RibbonPreviewAction.PageNumberBox)
							((RibbonTextBox)e.RibbonItem).Text = count > 0 ? (pane.StartPageIdx + 1).ToString() : string.Empty;
						else if (action == RibbonPreviewAction.PageCountLabel)
							((RibbonLabel)e.RibbonItem).Text = string.Format(((LabelPreviewElement)e).GetTextFormat(), count);
						else if (action == RibbonPreviewAction.ZoomLevel)
							((RibbonButton)e.RibbonItem).Text = string.Format(((ButtonPreviewElement)e).GetTextFormat(), zoom);
						else if (action == RibbonPreviewAction.StatusLabel)
							((RibbonLabel)e.RibbonItem).Text = string.IsNullOrEmpty(pane.StatusText) ? Strings.RibbonItems.ReadyStatus : pane.StatusText;
					}
				}
				// The track bar range follows the pane's zoom limits in percent, and its value is
				// clamped into that range: a zoom of 5 with a minimum of 10 shows 10.
				_zoomTrackBar.Minimum = (int)Math.Round(pane.MinZoomFactor * 100);
				_zoomTrackBar.Maximum = (int)Math.Round(pane.MaxZoomFactor * 100);
				_zoomTrackBar.Value = Math.Max(_zoomTrackBar.Minimum, Math.Min(_zoomTrackBar.Maximum, zoom));
				// The progress bar shows only if the pane is busy and the status bar's progress
				// bar element is visible. On a change it is reset to Minimum when shown and to
				// Maximum when hidden, and _pane_LongOperation moves it in between.
				bool busy = pane.Busy && _statusBarElements.ProgressBar.Visible;
				if (_sbProgressBar.Visible != busy)
				{
					_sbProgressBar.Value = busy ? _sbProgressBar.Minimum : _sbProgressBar.Maximum;
					_sbProgressBar.Visible = busy;
				}
			}
			finally
			{
				// Cleared in finally, so a failure while setting items does not leave every later
				// action and refresh blocked.
				_updating = false;
			}
			// The side bar is repainted after each refresh to show the pressed commands; this line
			// runs only when the try block completes.
			_sideBar.Invalidate();
		}

		private void _pane_LongOperation(object sender, LongOperationEventArgs e)
		{
			// Complete is scaled from a fraction to percent: 0.37 sets the value to 37.
			_sbProgressBar.Value = (int)Math.Round(e.Complete * 100);
		}

		private void _pane_MouseUp(object sender, MouseEventArgs e)
		{
			// A right click opens the ribbon's context menu at the mouse; the point is converted
			// from pane coordinates to screen coordinates, then to ribbon coordinates.
			if (e.Button == MouseButtons.Right)
				_rpcRibbon.ShowContextMenu(_rpcRibbon.PointToClient(_pane.PointToScreen(e.Location)));
		}

		#endregion

		#region side bar

		internal SideBarCommands HotSideBarCommands
		{
			get { return _hotSideBarCommands; }
		}

		internal SideBarCommands PressedSideBarCommands
		{
			get { return _pressedSideBarCommands; }
		}

		/// <summary>
		/// Border and fill colours for the side bar button states come from the system colours; the
		/// normal state uses Color.Empty for both.
		/// </summary>
		internal Color SbcNormalBorder { get { return Color.Empty; } }
		internal Color SbcNormalFilling { get { return Color.Empty; } }
		internal Color SbcHotBorder { get { return SystemColors.Highlight; } }
		internal Color SbcHotFilling { get { return SystemColors.ControlLightLight; } }
		internal Color SbcPressedBorder { get { return SystemColors.Highlight; } }
		internal Color SbcPressedFilling { get { return SystemColors.ControlLight; } }
		internal Color SbcHotPressedBorder { get { return SystemColors.HotTrack; } }
		internal Color SbcHotPressedFilling { get { return SystemColors.ControlLight; } }

		/// <summary>
		/// The side bar image of a command in the smallest size that covers the given size.
		/// </summary>
		internal Image GetSideBarButtonImage(SideBarCommands command, Size size)
		{
			// The larger side decides. A 20×12 request gives n = 20, which is over 16 and within
			// 32, so the 32 image is returned. Search is the default case, so any command other
			// than Pages and Outline gets the search image.
			int n = Math.Max(size.Width, size.Height);
			switch (command)
			{
				case SideBarCommands.Pages:
					return n <= 16 ? Resources.SideBarPages_DefaultImage16 : n <= 32 ? Resources.SideBarPages_DefaultImage32 : Resources.SideBarPages_DefaultImage64;
				case SideBarCommands.Outline:
					return n <= 16 ? Resources.SideBarOutline_DefaultImage16 : n <= 32 ? Resources.SideBarOutline_DefaultImage32 : Resources.SideBarOutline_DefaultImage64;
				default:
					return n <= 16 ? Resources.SideBarSearch_DefaultImage16 : n <= 32 ? Resources.SideBarSearch_DefaultImage32 : Resources.SideBarSearch_DefaultImage64;
			}
		}

		private void ToggleSideBarCommand(SideBarCommands command)
		{
			// Presses the command when its flag is clear and releases it when the flag is set.
			SetSideBarCommand(command, (_pressedSideBarCommands & command) == 0);
		}

		/// <summary>
		/// Opens or closes the side bar panel of a command.
		/// </summary>
		private void SetSideBarCommand(SideBarCommands command, bool pressed)
		{
			// Does nothing when the command is already in the wanted state. This also ends the
			// round trip when setting DesiredVisible below raises DesiredVisibleChanged, whose
			// handler calls back here with the same value.
			if (((_pressedSideBarCommands & command) != 0) == pressed)
				return;
			if (pressed)
				_pressedSideBarCommands |= command;
			else
				_pressedSideBarCommands &= ~command;
			// Every button with this command shows or hides its panel. Flags of other commands are
			// left as they are, so several panels can be open together.
			foreach (SideBarButton sbb in _sideBarButtons)
				if (sbb.Command == command)
					sbb.Panel.Visible = pressed;
			// Only the search panel has a DesiredVisible flag to keep in step.
			if (command == SideBarCommands.Search)
				_previewTextSearch.DesiredVisible = pressed;
			UpdateState();
		}

		/// <summary>
		/// The strip left of the side bar panels with a button for each of them.
		/// </summary>
		private class SideBarStrip : Control
		{
			private readonly C1RibbonPreview _rpc;
			private readonly ToolTip _toolTip = new ToolTip();

			internal SideBarStrip(C1RibbonPreview rpc)
			{
				_rpc = rpc;
				// OnPaint draws the whole strip into a double buffer, so the repaints on hover are
				// buffered.
				SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
			}

			/// <summary>
			/// Returns the first button whose bounds hold the point, or null for empty strip space.
			/// </summary>
			private SideBarButton HitTest(Point pt)
			{
				foreach (SideBarButton sbb in _rpc._sideBarButtons)
					if (sbb.Bounds.Contains(pt))
						return sbb;
				return null;
			}

			protected override void OnPaint(PaintEventArgs e)
			{
				base.OnPaint(e);
				foreach (SideBarButton sbb in _rpc._sideBarButtons)
					sbb.Draw(e.Graphics);
			}

			protected override void OnMouseMove(MouseEventArgs e)
			{
				base.OnMouseMove(e);
				SideBarButton sbb = HitTest(e.Location);
				SideBarCommands hot = sbb == null ? SideBarCommands.None : sbb.Command;
				// The tooltip and the repaint are redone only when the hot button changes, not on
				// every mouse move; with no button under the mouse the tooltip is set to null.
				if (hot != _rpc._hotSideBarCommands)
				{
					_rpc._hotSideBarCommands = hot;
					SideBarStrings s = _rpc._sideBarStrings;
					_toolTip.SetToolTip(this, hot == SideBarCommands.Pages ? s.ThumbnailButtonToolTip :
						hot == SideBarCommands.Outline ? s.OutlineButtonToolTip : hot == SideBarCommands.Search ? s.TextSearchButtonToolTip : null);
					Invalidate();
				}
			}

			protected override void OnMouseLeave(EventArgs e)
			{
				base.OnMouseLeave(e);
				// Leaving the strip clears the hot command and repaints the buttons.
				_rpc._hotSideBarCommands = SideBarCommands.None;
				Invalidate();
			}

			protected override void OnMouseClick(MouseEventArgs e)
			{
				base.OnMouseClick(e);
				SideBarButton sbb = HitTest(e.Location);
				// Only a left click on a button runs its action. It goes through DoAction, so
				// UserAction handlers see it like a ribbon click.
				if (sbb != null && e.Button == MouseButtons.Left)
					_rpc.DoAction(sbb.Action);
			}

			protected override void Dispose(bool disposing)
			{
				// The strip owns the tooltip and disposes it along with itself.
				if (disposing)
					_toolTip.Dispose();
				base.Dispose(disposing);
			}
		}

		#endregion
	}
}
