namespace C1.Win.Ribbon
{
	/// <summary>
	/// Represents the C1.Win.Ribbon color.
	/// </summary>
	public enum StyleColor
	{
		/// <summary>
		/// Not set.
		/// </summary>
		None,
		/// <summary>
		/// Form background brush.
		/// </summary>
		FormBackground,
		/// <summary>
		/// Form's border color when form is active.
		/// </summary>
		FormActiveBorder,
		/// <summary>
		/// Form's border color when form is inactive.
		/// </summary>
		FormInactiveBorder,
		/// <summary>
		/// Form's title text color when form is active.
		/// </summary>
		FormActiveTitleText,
		/// <summary>
		/// Form's title text color when form is inactive.
		/// </summary>
		FormInactiveTitleText,
		/// <summary>
		/// Form's title line's color.
		/// </summary>
		FormTitleLine,
		/// <summary>
		/// App panel title text color when form is active.
		/// </summary>
		FormActiveAppMenuTitleText,
		/// <summary>
		/// App panel title text color when form is inactive.
		/// </summary>
		FormInactiveAppMenuTitleText,
		/// <summary>
		/// Active title glyphs' color.
		/// </summary>
		FormActiveGlyph,
		/// <summary>
		/// Inactive title glyphs' color.
		/// </summary>
		FormInactiveGlyph,
		/// <summary>
		/// Disabled title glyphs' color.
		/// </summary>
		FormDisabledGlyph,
		/// <summary>
		/// Title hot glyph color.
		/// </summary>
		FormHotGlyph,
		/// <summary>
		/// Title pressed glyph color.
		/// </summary>
		FormPressedGlyph,
		/// <summary>
		/// Active app panel title glyphs' color.
		/// </summary>
		FormAppMenuActiveGlyph,
		/// <summary>
		/// Inactive app menu title glyphs' color.
		/// </summary>
		FormAppMenuInactiveGlyph,
		/// <summary>
		/// Disabled app menu title glyphs' color
		/// </summary>
		FormAppMenuDisabledGlyph,
		/// <summary>
		/// Hot app menu title glyph' color.
		/// </summary>
		FormAppMenuHotGlyph,
		/// <summary>
		/// Pressed app menu title glyph' color.
		/// </summary>
		FormAppMenuPressedGlyph,
		/// <summary>
		/// Hot close buttonr's border color.
		/// </summary>
		FormHotCloseButton,
		/// <summary>
		/// Pressed close button's border color.
		/// </summary>
		FormPressedCloseButton,
		/// <summary>
		/// General item's text color (tabs, buttons, etc.)
		/// </summary>
		FormItemText,
		/// <summary>
		/// General disabled item's text color (tabs, buttons, etc.)
		/// </summary>
		FormItemDisabledText,
		/// <summary>
		/// Form item's image recolor.
		/// </summary>
		FormItemImageRecolor,
		/// <summary>
		/// Status bar text color.
		/// </summary>
		StatusBarText,
		/// <summary>
		/// Status bar disabled text color.
		/// </summary>
		StatusBarDisabledText,
		/// <summary>
		/// Status bar item's text color when hot.
		/// </summary>
		StatusBarHotText,
		/// <summary>
		/// Status bar item's text color when pressed.
		/// </summary>
		StatusBarPressedText,
		/// <summary>
		/// Status bar's item image recolor.
		/// </summary>
		StatusBarImageRecolor,
		/// <summary>
		/// Status bar's border color.
		/// </summary>
		StatusBarBorder,
		/// <summary>
		/// App panel tab's indicator color.
		/// </summary>
		AppMenuTabLine,
		/// <summary>
		/// AppMenu tab glyph color.
		/// </summary>
		AppMenuTabGlyph,
		/// <summary>
		/// App button's text color.
		/// </summary>
		AppButtonText,
		/// <summary>
		/// Disabled app button's text color.
		/// </summary>
		AppButtonDisabledText,
		/// <summary>
		/// App button's text color when hot.
		/// </summary>
		AppButtonHotText,
		/// <summary>
		/// App button's text color when pressed.
		/// </summary>
		AppButtonPressedText,
		/// <summary>
		/// Tab's background color.
		/// </summary>
		TabBackground,
		/// <summary>
		/// Tab's background color when hot.
		/// </summary>
		HotTabBackground,
		/// <summary>
		/// Tab's border color.
		/// </summary>
		TabBorder,
		/// <summary>
		/// Tab part of the caption border color.
		/// </summary>
		TabCaptionBorder,
		/// <summary>
		/// Text color for not active tabs.
		/// </summary>
		TabText,
		/// <summary>
		/// Text color for disabled tabs.
		/// </summary>
		DisabledTabText,
		/// <summary>
		/// Selected tab's text color.
		/// </summary>
		SelectedTabText,
		/// <summary>
		/// Hot tab's text color.
		/// </summary>
		HotTabText,
		/// <summary>
		/// Tool bar item's text color.
		/// </summary>
		ToolBarText,
		/// <summary>
		/// Disabled tool bar item's text color.
		/// </summary>
		ToolBarDisabledText,
		/// <summary>
		/// Hot tool bar item's text color.
		/// </summary>
		ToolBarHotText,
		/// <summary>
		/// Pressed tool bar item's text color.
		/// </summary>
		ToolBarPressedText,
		/// <summary>
		/// Tool bar item's drop down arrow color.
		/// </summary>
		ToolBarArrow,
		/// <summary>
		/// Disabled tool bar item's drop down arrow color.
		/// </summary>
		ToolBarArrowDisabled,
		/// <summary>
		/// Hot tool bar item's drop down arrow color.
		/// </summary>
		ToolBarArrowHot,
		/// <summary>
		/// Pressed tool bar item's drop down arrow color.
		/// </summary>
		ToolBarArrowPressed,
		/// <summary>
		/// Toggled border color.
		/// </summary>
		ToolBarHotToggledBorder,
		/// <summary>
		/// Toggled tool bar item's text color.
		/// </summary>
		ToolBarToggledText,
		/// <summary>
		/// General control's text color.
		/// </summary>
		Text,
		/// <summary>
		/// General control's disabled text color.
		/// </summary>
		DisabledText,
		/// <summary>
		/// General control's text color when hot.
		/// </summary>
		HotText,
		/// <summary>
		/// General control's text color when pressed.
		/// </summary>
		PressedText,
		/// <summary>
		/// General control's text color when toggled.
		/// </summary>
		ToggledText,
		/// <summary>
		/// General item's image recolor.
		/// </summary>
		RibbonItemImageRecolor,
		/// <summary>
		/// Text color of gallery items.
		/// </summary>
		GalleryItemText,
		/// <summary>
		/// Text color of gallery items when hot.
		/// </summary>
		GalleryItemHotText,
		/// <summary>
		/// Text color of gallery items when pressed.
		/// </summary>
		GalleryItemPressedText,
		/// <summary>
		/// Image recolor of gallery items.
		/// </summary>
		GalleryItemImageRecolor,
		/// <summary>
		/// Border color of group box button.
		/// </summary>
		GroupButtonBoxBorder,
		/// <summary>
		/// Border color of popup panel for groups.
		/// </summary>
		GroupPopupBorder,
		/// <summary>
		/// Separator's color between groups.
		/// </summary>
		GroupSeparator,
		/// <summary>
		/// Text color of group captions.
		/// </summary>
		GroupCaptionText,
		/// <summary>
		/// Disabled text color of group captions.
		/// </summary>
		GroupCaptionDisabledText,
		/// <summary>
		/// Separator's color between items.
		/// </summary>
		ItemSeparator,
		/// <summary>
		/// Separator's color between items (status bar).
		/// </summary>
		StatusBarSeparator,
		/// <summary>
		/// Border color of button box buttons.
		/// </summary>
		ButtonBoxBorder,
		/// <summary>
		/// Border color of button box disabled buttons.
		/// </summary>
		ButtonBoxDisabledBorder,
		/// <summary>
		/// Border color of button box hot buttons.
		/// </summary>
		ButtonBoxHotBorder,
		/// <summary>
		/// Border color of button box pressed buttons.
		/// </summary>
		ButtonBoxPressedBorder,
		/// <summary>
		/// Border color of toggled buttons.
		/// </summary>
		HotToggledBorder,
		/// <summary>
		/// Box's background color.
		/// </summary>
		BoxBackground,
		/// <summary>
		/// Disabled box's background color.
		/// </summary>
		BoxDisabledBackground,
		/// <summary>
		/// Box's border color.
		/// </summary>
		BoxBorder,
		/// <summary>
		/// Disabled box's border color.
		/// </summary>
		BoxDisabledBorder,
		/// <summary>
		/// Hot box's border color.
		/// </summary>
		BoxHotBorder,
		/// <summary>
		/// Box's text color.
		/// </summary>
		BoxText,
		/// <summary>
		/// Suggested box's text color.
		/// </summary>
		BoxSuggestedText,
		/// <summary>
		/// Disabled box's border color.
		/// </summary>
		BoxDisabledText,
		/// <summary>
		/// Border color of checkboxes.
		/// </summary>
		CheckBoxBorder,
		/// <summary>
		/// Disabled border color of checkboxes.
		/// </summary>
		CheckBoxDisabledBorder,
		/// <summary>
		/// Hot border color of checkboxes.
		/// </summary>
		CheckBoxHotBorder,
		/// <summary>
		/// Check mark color.
		/// </summary>
		CheckMark,
		/// <summary>
		/// Check check mark color.
		/// </summary>
		CheckMarkDisabled,
		/// <summary>
		/// Hot  check mark color.
		/// </summary>
		CheckMarkHot,
		/// <summary>
		/// Pressed check mark color.
		/// </summary>
		CheckMarkPressed,
		/// <summary>
		/// Drop down arrow's color.
		/// </summary>
		DropDownArrow,
		/// <summary>
		/// Disabled drop down arrow's color.
		/// </summary>
		DropDownArrowDisabled,
		/// <summary>
		/// Hot drop down arrow's color.
		/// </summary>
		DropDownArrowHot,
		/// <summary>
		/// Pressed drop down arrow's color.
		/// </summary>
		DropDownArrowPressed,
		/// <summary>
		/// Box drop down arrow's color.
		/// </summary>
		BoxDropDownArrow,
		/// <summary>
		/// Disabled box drop down arrow's color.
		/// </summary>
		BoxDropDownArrowDisabled,
		/// <summary>
		/// Form drop down arrow's color.
		/// </summary>
		FormDropDownArrow,
		/// <summary>
		/// Disabled form drop down arrow's color.
		/// </summary>
		FormDropDownArrowDisabled,
		/// <summary>
		/// Menu drop down arrow's color.
		/// </summary>
		MenuDropDownArrow,
		/// <summary>
		/// Disabled menu drop down arrow's color.
		/// </summary>
		MenuDropDownArrowDisabled,
		/// <summary>
		/// Status box drop down arrow's color.
		/// </summary>
		StatusDropDownArrow,
		/// <summary>
		/// Disabled status box drop down arrow's color.
		/// </summary>
		StatusDropDownArrowDisabled,
		/// <summary>
		/// Status box drop down arrow's color when hot.
		/// </summary>
		StatusDropDownArrowHot,
		/// <summary>
		/// Status box drop down arrow's color when pressed.
		/// </summary>
		StatusDropDownArrowPressed,
		/// <summary>
		/// Glyph's color when hot.
		/// </summary>
		GlyphHot,
		/// <summary>
		/// Glyph's color when pressed.
		/// </summary>
		GlyphPressed,
		/// <summary>
		/// Glyph's color when disabled.
		/// </summary>
		GlyphDisabled,
		/// <summary>
		/// Glyph's color.
		/// </summary>
		Glyph,
		/// <summary>
		/// Ribbon progress value border color.
		/// </summary>
		RibbonProgressBorder,
		/// <summary>
		/// Ribbon disabled progress value border color.
		/// </summary>
		RibbonProgressDisabledBorder,
		/// <summary>
		/// Status bar progress value border color.
		/// </summary>
		StatusProgressBorder,
		/// <summary>
		/// Status bar disabled progress value border color.
		/// </summary>
		StatusProgressDisabledBorder,
		/// <summary>
		/// Ribbon track bar's color.
		/// </summary>
		RibbonTrackBar,
		/// <summary>
		/// Disabled ribbon track bar's color.
		/// </summary>
		RibbonTrackBarDisabled,
		/// <summary>
		/// Ribbon track bar's glyph color.
		/// </summary>
		RibbonTrackBarGlyph,
		/// <summary>
		/// Disabled ribbon track bar's glyph color.
		/// </summary>
		RibbonTrackBarDisabledGlyph,
		/// <summary>
		/// Ribbon track bar's glyph color when hot.
		/// </summary>
		RibbonTrackBarHotGlyph,
		/// <summary>
		/// Ribbon track bar's glyph color when pressed.
		/// </summary>
		RibbonTrackBarPressedGlyph,
		/// <summary>
		/// Status bar track bar's color.
		/// </summary>
		StatusTrackBar,
		/// <summary>
		/// Disabled status bar track bar's color.
		/// </summary>
		StatusTrackBarDisabled,
		/// <summary>
		/// Status bar track bar's glyph color.
		/// </summary>
		StatusTrackBarGlyph,
		/// <summary>
		/// Disabled status bar track bar's glyph color.
		/// </summary>
		StatusTrackBarDisabledGlyph,
		/// <summary>
		/// Status bar track bar's glyph color when hot.
		/// </summary>
		StatusTrackBarHotGlyph,
		/// <summary>
		/// Status bar track bar's glyph color when pressed.
		/// </summary>
		StatusTrackBarPressedGlyph,
		/// <summary>
		/// Key tip's background color.
		/// </summary>
		KeyTipBackground,
		/// <summary>
		/// Key tip's text color.
		/// </summary>
		KeyTipText,
		/// <summary>
		/// Tool tip's background color.
		/// </summary>
		TooltipBackground,
		/// <summary>
		/// Tool tip's border color.
		/// </summary>
		TooltipBorder,
		/// <summary>
		/// Tool tip's text color.
		/// </summary>
		TooltipText,
		/// <summary>
		/// Calendar's arrow glyph's color.
		/// </summary>
		CalendarArrowGlyph,
		/// <summary>
		/// Calendar's arrow glyph's color when hot.
		/// </summary>
		CalendarArrowGlyphHot,
		/// <summary>
		/// Calendar's arrow glyph's color when pressed.
		/// </summary>
		CalendarArrowGlyphPressed,
		/// <summary>
		/// Calendar's header text's color.
		/// </summary>
		CalendarHeaderText,
		/// <summary>
		/// Calendar's text color.
		/// </summary>
		CalendarText,
		/// <summary>
		/// Calendar's text color when date is inactive.
		/// </summary>
		CalendarTextInactive,
		/// <summary>
		/// Date's border color when toggled.
		/// </summary>
		CalendarHotToggledBorder,
		/// <summary>
		/// Today's border color.
		/// </summary>
		DayTodayBorder,
		/// <summary>
		/// Color's border color.
		/// </summary>
		ColorBorder,
		/// <summary>
		/// Color's border color when hot.
		/// </summary>
		ColorHotBorder,
		/// <summary>
		/// Pressed color's border color.
		/// </summary>
		ColorPressedBorder,
		/// <summary>
		/// Palette colors border color when hot.
		/// </summary>
		ColorInnerHotBorder,
		/// <summary>
		/// Gallery resize gripper's color.
		/// </summary>
		GalleryResizeGripper,
		/// <summary>
		/// Menu resize gripper's color.
		/// </summary>
		MenuResizeGripper,
		/// <summary>
		/// Drop down's background color.
		/// </summary>
		DropDownBackground,
		/// <summary>
		/// Drop down's border color.
		/// </summary>
		DropDownBorder,
		/// <summary>
		/// Separator color between drop down's items.
		/// </summary>
		DropDownItemSeparator,
		/// <summary>
		/// Drop down's text color.
		/// </summary>
		DropDownText,
		/// <summary>
		/// Drop down's disabled text color.
		/// </summary>
		DropDownDisabledText,
		/// <summary>
		/// Drop down's text color when hot.
		/// </summary>
		DropDownHotText,
		/// <summary>
		/// Drop down's text color when pressed.
		/// </summary>
		DropDownPressedText,
		/// <summary>
		/// App menu items' text color.
		/// </summary>
		AppMenuItemText,
		/// <summary>
		/// App menu items' disabled text color.
		/// </summary>
		AppMenuItemDisabledText,
		/// <summary>
		/// App menu items' text color when hot.
		/// </summary>
		AppMenuItemHotText,
		/// <summary>
		/// App menu items' text color when pressed.
		/// </summary>
		AppMenuItemPressedText,
		/// <summary>
		/// Drop down's image recolor.
		/// </summary>
		DropDownImageRecolor,
		/// <summary>
		/// Menu header's text color.
		/// </summary>
		MenuHeaderText,
		/// <summary>
		/// Bold fonted menu's text color.
		/// </summary>
		MenuBoldText,
		/// <summary>
		/// Menu's check box border color.
		/// </summary>
		MenuCheckBoxBorder,
		/// <summary>
		/// Menu's check mark color.
		/// </summary>
		MenuCheckMark,
		/// <summary>
		/// Sub menu's arrow color.
		/// </summary>
		SubmenuArrow,
		/// <summary>
		/// Disabled sub menu's arrow color.
		/// </summary>
		DisabledSubmenuArrow,
		/// <summary>
		/// Hot sub menu's arrow color.
		/// </summary>
		HotSubmenuArrow,
		/// <summary>
		/// Pressed sub menu's arrow color.
		/// </summary>
		PressedSubmenuArrow,
		/// <summary>
		/// App menu's items sub menu's arrow color.
		/// </summary>
		AppMenuSubmenuArrow,
		/// <summary>
		/// App menu's items disabled sub menu's arrow color.
		/// </summary>
		AppMenuDisabledSubmenuArrow,
		/// <summary>
		/// App menu's items hot sub menu's arrow color.
		/// </summary>
		AppMenuHotSubmenuArrow,
		/// <summary>
		/// App menu's items pressed sub menu's arrow color.
		/// </summary>
		AppMenuPressedSubmenuArrow,
		/// <summary>
		/// Stack scroll arrow's color.
		/// </summary>
		StackScrollArrow,
		/// <summary>
		/// Stack scroll arrow's color when hot.
		/// </summary>
		StackScrollHotArrow,
		/// <summary>
		/// Scroll bar's thumb border color when hot.
		/// </summary>
		ScrollBarThumbHotBorder,
		/// <summary>
		/// Scroll bar's button border color when hot.
		/// </summary>
		ScrollBarButtonHotBorder,
		/// <summary>
		/// Scroll bar's thumb border color when pressed.
		/// </summary>
		ScrollBarThumbPressedBorder,
		/// <summary>
		/// Scroll bar's button border color when pressed.
		/// </summary>
		ScrollBarButtonPressedBorder,
		/// <summary>
		/// Scroll bar's thumb border color.
		/// </summary>
		ScrollBarThumbBorder,
		/// <summary>
		/// Scroll bar's button border color.
		/// </summary>
		ScrollBarButtonBorder,
		/// <summary>
		/// Scroll bar's arrow color.
		/// </summary>
		ScrollBarArrow,
		/// <summary>
		/// Blue contextual tab's text color.
		/// </summary>
		TabText_Blue,
		/// <summary>
		/// Cyan contextual tab's text color.
		/// </summary>
		TabText_Cyan,
		/// <summary>
		/// Green contextual tab's text color.
		/// </summary>
		TabText_Green,
		/// <summary>
		/// Orange contextual tab's text color.
		/// </summary>
		TabText_Orange,
		/// <summary>
		/// Red contextual tab's text color.
		/// </summary>
		TabText_Red,
		/// <summary>
		/// Violet contextual tab's text color.
		/// </summary>
		TabText_Violet,
		/// <summary>
		/// Yellow contextual tab's text color.
		/// </summary>
		TabText_Yellow,
		/// <summary>
		/// Blue contextual tab's text color when hot.
		/// </summary>
		HotTabText_Blue,
		/// <summary>
		/// Cyan contextual tab's text color when hot.
		/// </summary>
		HotTabText_Cyan,
		/// <summary>
		/// Green contextual tab's text color when hot.
		/// </summary>
		HotTabText_Green,
		/// <summary>
		/// Orange contextual tab's text color when hot.
		/// </summary>
		HotTabText_Orange,
		/// <summary>
		/// Red contextual tab's text color when hot.
		/// </summary>
		HotTabText_Red,
		/// <summary>
		/// Violet contextual tab's text color when hot.
		/// </summary>
		HotTabText_Violet,
		/// <summary>
		/// Yellow contextual tab's text color when hot.
		/// </summary>
		HotTabText_Yellow,
		/// <summary>
		/// Blue contextual tab group's caption text color.
		/// </summary>
		TabGroupText_Blue,
		/// <summary>
		/// Cyan contextual tab group's caption text color.
		/// </summary>
		TabGroupText_Cyan,
		/// <summary>
		/// Green contextual tab group's caption text color.
		/// </summary>
		TabGroupText_Green,
		/// <summary>
		/// Orange contextual tab group's caption text color.
		/// </summary>
		TabGroupText_Orange,
		/// <summary>
		/// Red contextual tab group's caption text color.
		/// </summary>
		TabGroupText_Red,
		/// <summary>
		/// Violet contextual tab group's caption text color.
		/// </summary>
		TabGroupText_Violet,
		/// <summary>
		/// Yellow contextual tab group's caption text color.
		/// </summary>
		TabGroupText_Yellow,
		/// <summary>
		/// Blue contextual tab group's line color.
		/// </summary>
		TabGroupLine_Blue,
		/// <summary>
		/// Cyan contextual tab group's line color.
		/// </summary>
		TabGroupLine_Cyan,
		/// <summary>
		/// Green contextual tab group's line color.
		/// </summary>
		TabGroupLine_Green,
		/// <summary>
		/// Orange contextual tab group's line color.
		/// </summary>
		TabGroupLine_Orange,
		/// <summary>
		/// Red contextual tab group's line color.
		/// </summary>
		TabGroupLine_Red,
		/// <summary>
		/// Violet contextual tab group's line color.
		/// </summary>
		TabGroupLine_Violet,
		/// <summary>
		/// Yellow contextual tab group's line color.
		/// </summary>
		TabGroupLine_Yellow,
		// used by the elements; not set by the themes, so a colour stays empty
		AppMenuHeader,
		BoxArrow,
		BoxArrowHot,
		BoxHot,
		BoxHotBackground,
		BoxHotText,
		BoxPressedText,
		ButtonActiveText,
		ButtonDisabledText,
		ButtonText,
		ChromeGlowText,
		ConfigBarText,
		DisabledArrow,
		DisabledConfigBarText,
		DisabledFormInactiveGlyph,
		DisabledShevronText,
		DropDownArrowDisabledInRibbon,
		DropDownArrowInRibbon,
		EnabledArrow,
		FormActiveArrow,
		FormActiveSplitArrow,
		FormActiveTitleDisabledText,
		FormInactiveDisabledGlyph,
		FormInactiveSplitArrow,
		FormPopupText,
		FormPressedTitleText,
		FormTitleDisabledText,
		FormTitleGlyph,
		FormToolBarText,
		HotCheckedTabText,
		HotTabBack,
		MenuDisabledText,
		MenuText,
		OverflowButtonText,
		ShevronArrow,
		ShevronArrowDisabled,
		ShevronText,
		SmallArrow,
		SmallArrowDisabled,
		SmallArrowDown,
		SmallArrowDownDisabled,
		SmallArrowDownHigh,
		SmallArrowDownHot,
		SystemButtonFrameNormalText,
		TabBack,
		TabTextInactive,
		TitleText,
	}
}
