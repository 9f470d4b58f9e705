namespace C1.Win.Ribbon
{
	/// <summary>
	/// Represents the C1.Win.Ribbon glyph.
	/// </summary>
	public enum StyleGlyph
	{
		/// <summary>
		/// Not set.
		/// </summary>
		None,
		/// <summary>
		/// Right arrow.
		/// </summary>
		ArrowRight,
		/// <summary>
		/// Left arrow.
		/// </summary>
		ArrowLeft,
		/// <summary>
		/// Down arrow.
		/// </summary>
		ArrowDown,
		/// <summary>
		/// Up arrow.
		/// </summary>
		ArrowUp,
		/// <summary>
		/// Calendar's drop down button.
		/// </summary>
		CalendarDropDown,
		/// <summary>
		/// Check mark.
		/// </summary>
		CheckMark,
		/// <summary>
		/// Close button.
		/// </summary>
		CloseButton,
		/// <summary>
		/// QAT's customize button.
		/// </summary>
		CustomizeQatArrow,
		/// <summary>
		/// Dialog launcher.
		/// </summary>
		DialogLauncher,
		/// <summary>
		/// Gallery's bottom gripper.
		/// </summary>
		GalleryBottomGripper,
		/// <summary>
		/// Gallery's top gripper.
		/// </summary>
		GalleryTopGripper,
		/// <summary>
		/// Help button.
		/// </summary>
		HelpButton,
		/// <summary>
		/// Maximize button.
		/// </summary>
		MaximizeButton,
		/// <summary>
		/// Menu's check mark.
		/// </summary>
		MenuCheckMark,
		/// <summary>
		/// Minimize button.
		/// </summary>
		MinimizeButton,
		/// <summary>
		/// Minus button.
		/// </summary>
		MinusButton,
		/// <summary>
		/// Calendar's next month arrow.
		/// </summary>
		NextMonthArrow,
		/// <summary>
		/// Calendar's next year arrow.
		/// </summary>
		NextYearArrow,
		/// <summary>
		/// Plus button.
		/// </summary>
		PlusButton,
		/// <summary>
		/// Popup's resize gripper.
		/// </summary>
		PopupResizeGripper,
		/// <summary>
		/// Calendar's precious month arrow.
		/// </summary>
		PrevMonthArrow,
		/// <summary>
		/// Calendar's precious year arrow.
		/// </summary>
		PrevYearArrow,
		/// <summary>
		/// QAT overflow button's glyph.
		/// </summary>
		QatChevron,
		/// <summary>
		/// Restore button.
		/// </summary>
		RestoreButton,
		/// <summary>
		/// Small down arrow.
		/// </summary>
		SmallArrowDown,
		/// <summary>
		/// Small left arrow.
		/// </summary>
		SmallArrowLeft,
		/// <summary>
		/// Small right arrow.
		/// </summary>
		SmallArrowRight,
		/// <summary>
		/// Small up arrow.
		/// </summary>
		SmallArrowUp,
		/// <summary>
		/// Sub menu drop arrow.
		/// </summary>
		SubmenuArrow,
		/// <summary>
		/// Tab group's up arrow.
		/// </summary>
		TabArrowUp,
		/// <summary>
		/// Tab group's down arrow.
		/// </summary>
		TabArrowDown,
		/// <summary>
		/// Pin button's glyph.
		/// </summary>
		TabPin,
		/// <summary>
		/// Tab's more button's glyph.
		/// </summary>
		TabMore,
		MenuScrollDown,
		MenuScrollUp,
		PopupScrollDownEnabled,
		PopupScrollUpEnabled,
	}
}
