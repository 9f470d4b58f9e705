using System;

namespace C1.Win.FenleVel
{
	/// <summary>
	/// Specifies a user action of the preview: each value names one tool of the toolbars
	/// (the names also form the tags "FenleVelActionEnum.Name" and the toolbar image resource names).
	/// </summary>
	public enum FenleVelActionEnum
	{
		/// <summary>No action.</summary>
		None,
		/// <summary>Open a document file.</summary>
		FileOpen,
		/// <summary>Save the document to a file (native format or export).</summary>
		FileSave,
		/// <summary>Show the page setup dialog.</summary>
		PageSetup,
		/// <summary>Print the document.</summary>
		Print,
		/// <summary>Reflow the document to the current page settings.</summary>
		Reflow,
		/// <summary>Go to the first page.</summary>
		GoFirst,
		/// <summary>Go to the previous page.</summary>
		GoPrev,
		/// <summary>Go to the next page.</summary>
		GoNext,
		/// <summary>Go to the last page.</summary>
		GoLast,
		/// <summary>The text box with the current page number.</summary>
		GoPageNumber,
		/// <summary>The label with the page count.</summary>
		GoPageCount,
		/// <summary>The label before the page number.</summary>
		GoPageLabel,
		/// <summary>Go back in the view history.</summary>
		HistoryPrev,
		/// <summary>Go forward in the view history.</summary>
		HistoryNext,
		/// <summary>Show one page at a time.</summary>
		PageSingle,
		/// <summary>Show pages continuously.</summary>
		PageContinuous,
		/// <summary>Show two facing pages.</summary>
		PageFacing,
		/// <summary>Show facing pages continuously.</summary>
		PageFacingContinuous,
		/// <summary>Zoom in.</summary>
		ZoomIn,
		/// <summary>Zoom out.</summary>
		ZoomOut,
		/// <summary>The zoom factor box.</summary>
		ZoomFactor,
		/// <summary>The zoom-in mouse tool.</summary>
		ZoomInTool,
		/// <summary>The zoom-out mouse tool.</summary>
		ZoomOutTool,
		/// <summary>The hand (pan) mouse tool.</summary>
		HandTool,
		/// <summary>The text selection mouse tool.</summary>
		SelectTextTool,
		/// <summary>Find text.</summary>
		Find,
		/// <summary>The label of the search text box.</summary>
		SearchLabel,
		/// <summary>The search text box.</summary>
		SearchText,
		/// <summary>Find the next match.</summary>
		SearchNext,
		/// <summary>Find the previous match.</summary>
		SearchPrevious,
		/// <summary>Match case when searching.</summary>
		MatchCase,
		/// <summary>Match whole words when searching.</summary>
		MatchWholeWord,
		/// <summary>Close the search bar.</summary>
		CloseSearch,
		/// <summary>Stop the current long operation.</summary>
		Stop,
	}

	/// <summary>
	/// Flags of the preview actions, used to tell which tools are available;
	/// the group values cover the tools of one toolbar.
	/// </summary>
	[Flags]
	public enum FenleVelActionFlags
	{
		/// <summary>No action.</summary>
		None = 0,
		/// <summary>Open a document file.</summary>
		FileOpen = 1 << 0,
		/// <summary>Save the document to a file.</summary>
		FileSave = 1 << 1,
		/// <summary>Page setup.</summary>
		PageSetup = 1 << 2,
		/// <summary>Print.</summary>
		Print = 1 << 3,
		/// <summary>Reflow.</summary>
		Reflow = 1 << 4,
		/// <summary>Go to the first page.</summary>
		GoFirst = 1 << 5,
		/// <summary>Go to the previous page.</summary>
		GoPrev = 1 << 6,
		/// <summary>Go to the next page.</summary>
		GoNext = 1 << 7,
		/// <summary>Go to the last page.</summary>
		GoLast = 1 << 8,
		/// <summary>The page number box and its labels.</summary>
		GoPage = 1 << 9,
		/// <summary>Go back in the view history.</summary>
		HistoryPrev = 1 << 10,
		/// <summary>Go forward in the view history.</summary>
		HistoryNext = 1 << 11,
		/// <summary>Single page view.</summary>
		PageSingle = 1 << 12,
		/// <summary>Continuous view.</summary>
		PageContinuous = 1 << 13,
		/// <summary>Facing pages view.</summary>
		PageFacing = 1 << 14,
		/// <summary>Continuous facing pages view.</summary>
		PageFacingContinuous = 1 << 15,
		/// <summary>Zoom in.</summary>
		ZoomIn = 1 << 16,
		/// <summary>Zoom out.</summary>
		ZoomOut = 1 << 17,
		/// <summary>The zoom factor box.</summary>
		ZoomFactor = 1 << 18,
		/// <summary>The zoom-in mouse tool.</summary>
		ZoomInTool = 1 << 19,
		/// <summary>The zoom-out mouse tool.</summary>
		ZoomOutTool = 1 << 20,
		/// <summary>The hand mouse tool.</summary>
		HandTool = 1 << 21,
		/// <summary>The text selection mouse tool.</summary>
		SelectTextTool = 1 << 22,
		/// <summary>Find text.</summary>
		Find = 1 << 23,
		/// <summary>The search text box and its label.</summary>
		SearchText = 1 << 24,
		/// <summary>Find the next match.</summary>
		SearchNext = 1 << 25,
		/// <summary>Find the previous match.</summary>
		SearchPrevious = 1 << 26,
		/// <summary>Match case.</summary>
		MatchCase = 1 << 27,
		/// <summary>Match whole words.</summary>
		MatchWholeWord = 1 << 28,
		/// <summary>Close the search bar.</summary>
		CloseSearch = 1 << 29,

		/// <summary>The tools of the file toolbar.</summary>
		File = FileOpen | FileSave | PageSetup | Print | Reflow,
		/// <summary>The tools of the navigation toolbar.</summary>
		Navigation = GoFirst | GoPrev | GoPage | GoNext | GoLast | HistoryPrev | HistoryNext,
		/// <summary>The tools of the page view toolbar.</summary>
		PageView = PageSingle | PageContinuous | PageFacing | PageFacingContinuous,
		/// <summary>The tools of the zoom toolbar.</summary>
		Zoom = ZoomIn | ZoomOut | ZoomFactor | ZoomInTool | ZoomOutTool,
		/// <summary>The tools of the text toolbar.</summary>
		Text = HandTool | SelectTextTool | Find,
		/// <summary>The tools of the search toolbar.</summary>
		Search = SearchText | SearchNext | SearchPrevious | MatchCase | MatchWholeWord | CloseSearch,
		/// <summary>All tools.</summary>
		All = File | Navigation | PageView | Zoom | Text | Search,
	}

	/// <summary>
	/// The kinds of user actions that are saved in the view history
	/// (see <see cref="HistoryOptions.SavedActions"/>).
	/// </summary>
	[Flags]
	public enum HistorySavedActionsEnum
	{
		/// <summary>No action.</summary>
		None = 0,
		/// <summary>Scrolling.</summary>
		Scroll = 1 << 0,
		/// <summary>A change of the start page.</summary>
		StartPageChange = 1 << 1,
		/// <summary>A change of the zoom factor.</summary>
		ZoomFactor = 1 << 2,
		/// <summary>A change of the zoom mode.</summary>
		ZoomMode = 1 << 3,
		/// <summary>A change of the page layout.</summary>
		PageLayout = 1 << 4,
		/// <summary>A change of the number of page rows.</summary>
		Rows = 1 << 5,
		/// <summary>A change of the number of page columns.</summary>
		Cols = 1 << 6,
		/// <summary>Switching continuous view.</summary>
		Continuous = 1 << 7,
		/// <summary>Showing or hiding the rulers.</summary>
		ShowRulers = 1 << 8,
		/// <summary>Collapsing or expanding the margins.</summary>
		HideMarginsState = 1 << 9,
		/// <summary>Showing or hiding the printable area.</summary>
		ShowPrintableArea = 1 << 10,
		/// <summary>A change of the printer settings.</summary>
		PrinterSettings = 1 << 11,
		/// <summary>Switching the printing layout.</summary>
		PrintingLayout = 1 << 12,
		/// <summary>A jump through a hyperlink.</summary>
		HyperlinkJump = 1 << 13,
		/// <summary>Opening a document.</summary>
		DocumentOpen = 1 << 14,
		/// <summary>Reflowing the document.</summary>
		DocumentReflow = 1 << 15,
		/// <summary>Changing the document's margins.</summary>
		DocumentChangeMargins = 1 << 16,
		/// <summary>Changing the document's page settings.</summary>
		DocumentChangePageSettings = 1 << 17,

		/// <summary>Zoom changes.</summary>
		Zoom = ZoomFactor | ZoomMode,
		/// <summary>Actions that change the document itself; each adds a visited document.</summary>
		DocumentAction = DocumentOpen | DocumentReflow | DocumentChangeMargins | DocumentChangePageSettings,
	}

	/// <summary>
	/// Identifies a page margin.
	/// </summary>
	internal enum MarginIndexEnum
	{
		None,
		Left,
		Top,
		Right,
		Bottom,
		Vertical,
	}

	/// <summary>
	/// Specifies which margins (gaps between pages) are collapsed.
	/// </summary>
	[Flags]
	public enum HideMarginsFlags
	{
		/// <summary>No margins are collapsed.</summary>
		None = 0,
		/// <summary>Horizontal margins are collapsed.</summary>
		Horizontal = 1,
		/// <summary>Vertical margins are collapsed.</summary>
		Vertical = 2,
		/// <summary>All margins are collapsed.</summary>
		All = Horizontal | Vertical,
	}

	/// <summary>
	/// Specifies which rulers are shown.
	/// </summary>
	[Flags]
	public enum ShowRulersFlags
	{
		/// <summary>The horizontal ruler.</summary>
		Horizontal = 1,
		/// <summary>The vertical ruler.</summary>
		Vertical = 2,
		/// <summary>Both rulers.</summary>
		All = Horizontal | Vertical,
	}

	/// <summary>
	/// Specifies how the zoom factor is set.
	/// </summary>
	public enum ZoomModeEnum
	{
		/// <summary>Pages are shown at their actual size.</summary>
		ActualSize,
		/// <summary>The page width fits the window.</summary>
		PageWidth,
		/// <summary>The text width fits the window.</summary>
		TextWidth,
		/// <summary>Whole pages fit the window.</summary>
		WholePage,
		/// <summary>The zoom factor is set explicitly.</summary>
		Custom,
	}

	/// <summary>
	/// Specifies how pages are laid out in the preview.
	/// </summary>
	public enum PageLayoutEnum
	{
		/// <summary>The layout is taken from the document.</summary>
		AsSpecifiedInDocument,
		/// <summary>Pages in rows and columns.</summary>
		Normal,
		/// <summary>Two facing pages, the first page on the right.</summary>
		Facing,
		/// <summary>Pages in one continuous column.</summary>
		Continuous,
		/// <summary>The rows and columns are set explicitly.</summary>
		Custom,
	}

	/// <summary>
	/// Specifies what the mouse does in the preview.
	/// </summary>
	public enum MouseModeEnum
	{
		/// <summary>No mouse tool.</summary>
		None,
		/// <summary>The hand tool pans the pages.</summary>
		Hand,
		/// <summary>The mouse selects text.</summary>
		Select,
		/// <summary>The mouse zooms in.</summary>
		Zoom,
		/// <summary>The mouse zooms out.</summary>
		ZoomOut,
	}

	/// <summary>
	/// The mouse operation in progress.
	/// </summary>
	internal enum MouseOpEnum
	{
		None,
		Drag,
		Pan,
		Select,
		ZoomIn,
		ZoomOut,
		MarginResize,
	}

	/// <summary>
	/// The operation offered at the mouse position; the group values cover the margin
	/// hide/show operations and the margin resize operations.
	/// </summary>
	[Flags]
	internal enum CursorOpEnum
	{
		None = 0,
		ResizeMarginLeft = 1 << 0,
		ResizeMarginRight = 1 << 1,
		ResizeMarginTop = 1 << 2,
		ResizeMarginBottom = 1 << 3,
		HideMarginsHorz = 1 << 4,
		HideMarginsVert = 1 << 5,
		HideMarginsAll = 1 << 6,
		ShowMarginsHorz = 1 << 7,
		ShowMarginsVert = 1 << 8,
		ShowMarginsAll = 1 << 9,

		// left and right margins are vertical lines
		ResizeMarginVert = ResizeMarginLeft | ResizeMarginRight,
		ResizeMargins = ResizeMarginLeft | ResizeMarginRight | ResizeMarginTop | ResizeMarginBottom,
		HideShowMargins = HideMarginsHorz | HideMarginsVert | HideMarginsAll | ShowMarginsHorz | ShowMarginsVert | ShowMarginsAll,
	}

	/// <summary>
	/// The step of drawing a rubber band (zoom rectangle, margin line).
	/// </summary>
	internal enum RubberDrawOp
	{
		Begin,
		Draw,
		Erase,
		End,
	}

	/// <summary>
	/// The direction of panning.
	/// </summary>
	[Flags]
	internal enum WorldDirectionFlags
	{
		None = 0,
		North = 1,
		East = 2,
		South = 4,
		West = 8,
		NorthEast = North | East,
		SouthEast = South | East,
		SouthWest = South | West,
		NorthWest = North | West,
	}

	/// <summary>
	/// Specifies the measurement units of the rulers.
	/// </summary>
	public enum RulerUnits
	{
		/// <summary>The units of the current locale.</summary>
		Default,
		/// <summary>Centimetres.</summary>
		Metric,
		/// <summary>Inches.</summary>
		Imperial,
	}

	/// <summary>
	/// How the preview may access printers.
	/// </summary>
	internal enum PrinterAccessEnum
	{
		/// <summary>Printer settings are created when needed.</summary>
		Default,
		/// <summary>Printer settings are never created.</summary>
		None,
		/// <summary>Printer settings are created only when printing or page setup asks for them.</summary>
		Restricted,
	}

	/// <summary>
	/// Specifies the UI used for text search.
	/// </summary>
	public enum TextSearchUIStyle
	{
		/// <summary>A panel beside the preview.</summary>
		Panel,
		/// <summary>A toolbar above the preview.</summary>
		ToolBar,
	}

	/// <summary>
	/// Specifies where visited documents are kept.
	/// </summary>
	public enum VisitedDocumentStorageEnum
	{
		/// <summary>In memory.</summary>
		Memory,
		/// <summary>In temporary files.</summary>
		File,
		/// <summary>By the user, through the SaveVisitedDocument and LoadVisitedDocument events.</summary>
		User,
	}

	/// <summary>
	/// The image sets of the preview toolbars (the names form the image resource names).
	/// </summary>
	public enum ImageSetEnum
	{
		/// <summary>Classic images.</summary>
		Classic,
		/// <summary>Flat images.</summary>
		Flat,
		/// <summary>XP images.</summary>
		XP,
		/// <summary>XP images, second set.</summary>
		XP2,
		/// <summary>XP images, third set.</summary>
		XP3,
		/// <summary>Adobe-like images.</summary>
		Adobe,
		/// <summary>OS X-like images.</summary>
		OsX,
		/// <summary>The original images.</summary>
		Original,
	}
}
