/*
 * Enumerations for the ribbon-based preview: the commands and elements it can show, the side-bar
 * panels, a tools mode and how the ribbon is displayed.
 */
using System;

namespace C1.Win.RibbonPreview
{
	/// <summary>
	/// Specifies a command or element of the preview ribbon.
	/// </summary>
	public enum RibbonPreviewAction
	{
		/// <summary>
		/// Values run from 0 in declaration order, so inserting a member renumbers every member
		/// after it; None is 0 and is the default.
		/// </summary>
		None,
		FileOpen,
		FileClose,
		Export,
		Print,
		PageSetup,
		Portrait,
		Landscape,
		Reflow,
		FirstPage,
		PrevPage,
		PageNumberBox,
		PageCountLabel,
		NextPage,
		LastPage,
		HistoryPrev,
		HistoryNext,
		ZoomLevel,
		PageWidth,
		WholePage,
		Zoom100,
		HandTool,
		SelectTextTool,
		CopyText,
		ZoomInTool,
		ZoomOutTool,
		ThumbnailPanel,
		OutlinePanel,
		TextSearchPanel,
		SearchText,
		CloseSearch,
		SearchTextBox,
		SearchNext,
		SearchPrev,
		MatchCase,
		MatchWholeWord,
		StatusLabel,
		ProgressBar,
		PageViewSingle,
		PageViewContinuous,
		PageViewTwoUp,
		PageViewTwoUpContinuous,
		ZoomTrack,
		ZoomIn,
		ZoomOut,
		DeselectAll,
		SelectAll,
		MinimizeRibbon,
		ExpandRibbon,
		SearchBarSeparator,
	}

	[Flags]
	internal enum SideBarCommands
	{
		/// <summary>
		/// Bit values; All equals 7, the three panels combined.
		/// </summary>
		None = 0,
		Pages = 1,
		Outline = 2,
		Search = 4,
		All = Pages | Outline | Search,
	}

	internal enum ToolsMode
	{
		Undefined,
		Paginated,
	}

	/// <summary>
	/// Specifies how the ribbon is displayed.
	/// </summary>
	public enum ViewMode
	{
		Full,
		Simplified,
		Minimized,
	}
}
