namespace C1.Win.Ribbon
{
	/// <summary>
	/// Represents ribbon brush.
	/// </summary>
	public enum StyleBrush
	{
		/// <summary>
		/// Not set.
		/// </summary>
		None,
		/// <summary>
		/// Form background brush.
		/// </summary>
		FormBackground2,
		/// <summary>
		/// Form background brush.
		/// </summary>
		FormBackground3,
		/// <summary>
		/// FormTitle background brush.
		/// </summary>
		FormTitle,
		/// <summary>
		/// Hot item background brush.
		/// </summary>
		FormHotButton,
		/// <summary>
		/// Hot item background in the app panel brush.
		/// </summary>
		FormAppMenuHotButton,
		/// <summary>
		/// Pressed button background brush.
		/// </summary>
		FormPressedButton,
		/// <summary>
		/// Pressed button background brush in the app panel.
		/// </summary>
		FormAppMenuPressedButton,
		/// <summary>
		/// Hot close button background brush.
		/// </summary>
		FormHotCloseButton,
		/// <summary>
		/// Pressed close button background brush.
		/// </summary>
		FormPressedCloseButton,
		/// <summary>
		/// Status bar background brush.
		/// </summary>
		StatusBar,
		/// <summary>
		/// Status bar hot items background brush.
		/// </summary>
		StatusBarHotItem,
		/// <summary>
		/// Status bar pressed items background brush.
		/// </summary>
		StatusBarPressedItem,
		/// <summary>
		/// App button background brush.
		/// </summary>
		AppButton,
		/// <summary>
		/// Disabled app button background brush.
		/// </summary>
		AppButtonDisabled,
		/// <summary>
		/// Pressed app button background brush.
		/// </summary>
		AppButtonPressed,
		/// <summary>
		/// Hot app button background brush.
		/// </summary>
		AppButtonHot,
		/// <summary>
		/// Not selected tab background brush.
		/// </summary>
		TabBackground2,
		/// <summary>
		/// Popup groups background brush.
		/// </summary>
		GroupPopupBackground,
		/// <summary>
		/// Group button background brush.
		/// </summary>
		GroupButton,
		/// <summary>
		/// Group button in hot state background brush.
		/// </summary>
		GroupButtonHot,
		/// <summary>
		/// Group button in pressed state background brush.
		/// </summary>
		GroupButtonPressed,
		/// <summary>
		/// Background brush for the hot group button box.
		/// </summary>
		GroupButtonBox,
		/// <summary>
		/// Hot tool bar items background brush.
		/// </summary>
		ToolBarHot,
		/// <summary>
		/// Pressed tool bar items background brush.
		/// </summary>
		ToolBarPressed,
		/// <summary>
		/// Toggled tool bar items background brush.
		/// </summary>
		ToolBarToggled,
		/// <summary>
		/// Hot item background brush.
		/// </summary>
		Hot,
		/// <summary>
		/// Pressed item background brush.
		/// </summary>
		Pressed,
		/// <summary>
		/// Toggled item background brush.
		/// </summary>
		Toggled,
		/// <summary>
		/// Check box background brush.
		/// </summary>
		CheckBox,
		/// <summary>
		/// Check box background brush when hot.
		/// </summary>
		CheckBoxHot,
		/// <summary>
		/// Check box background brush when pressed.
		/// </summary>
		CheckBoxPressed,
		/// <summary>
		/// Check box background brush when disabled.
		/// </summary>
		CheckBoxDisabled,
		/// <summary>
		/// Ribbon progress value brush.
		/// </summary>
		RibbonProgress,
		/// <summary>
		/// Disabled ribbon progress value brush.
		/// </summary>
		RibbonDisabledProgress,
		/// <summary>
		/// Status bar progress value brush.
		/// </summary>
		StatusProgress,
		/// <summary>
		/// Disabled status progress value brush.
		/// </summary>
		StatusDisabledProgress,
		/// <summary>
		/// Calendar header background brush.
		/// </summary>
		CalendarHeader,
		/// <summary>
		/// Date bar item's background brush when hot.
		/// </summary>
		CalendarHotDay,
		/// <summary>
		/// Date bar item's background brush when pressed.
		/// </summary>
		CalendarPressedDay,
		/// <summary>
		/// Date bar item's background brush when toggled.
		/// </summary>
		CalendarToggledDay,
		/// <summary>
		/// Gallery item's background brush.
		/// </summary>
		GalleryItem,
		/// <summary>
		/// Gallery item's background brush when hot.
		/// </summary>
		GalleryItemHot,
		/// <summary>
		/// Gallery item's background brush when pressed.
		/// </summary>
		GalleryItemPressed,
		/// <summary>
		/// Gallery item's background brush when toggled.
		/// </summary>
		GalleryItemToggled,
		/// <summary>
		/// Drop down items background brush when selected.
		/// </summary>
		DropDownHotItem,
		/// <summary>
		/// Drop down items background brush when pressed.
		/// </summary>
		DropDownPressedItem,
		/// <summary>
		/// App menu background brush.
		/// </summary>
		AppMenuBackground,
		/// <summary>
		/// App menu items background brush when hot.
		/// </summary>
		AppMenuHotItem,
		/// <summary>
		/// App menu items background brush when pressed.
		/// </summary>
		AppMenuPressedItem,
		/// <summary>
		/// Menu header background brush.
		/// </summary>
		MenuHeader,
		/// <summary>
		/// Menu check box's background brush.
		/// </summary>
		MenuCheckBox,
		/// <summary>
		/// Scroll bar thumb background brush.
		/// </summary>
		ScrollBarThumb,
		/// <summary>
		/// Scroll bar thumb background brush when hot.
		/// </summary>
		ScrollBarThumbHot,
		/// <summary>
		/// Scroll bar thumb background brush when pressed.
		/// </summary>
		ScrollBarThumbPressed,
		/// <summary>
		/// Scroll bar button background brush.
		/// </summary>
		ScrollBarButton,
		/// <summary>
		/// Scroll bar button background brush when hot.
		/// </summary>
		ScrollBarButtonHot,
		/// <summary>
		/// Scroll bar button background brush when pressed.
		/// </summary>
		ScrollBarButtonPressed,
		/// <summary>
		/// Scroll bar track background brush.
		/// </summary>
		ScrollBarTrack,
		/// <summary>
		/// Blue contextual tab group color
		/// </summary>
		TabGroup_Blue,
		/// <summary>
		/// Cyan contextual tab group color
		/// </summary>
		TabGroup_Cyan,
		/// <summary>
		/// Green contextual tab group color
		/// </summary>
		TabGroup_Green,
		/// <summary>
		/// Orange contextual tab group color
		/// </summary>
		TabGroup_Orange,
		/// <summary>
		/// Red contextual tab group color
		/// </summary>
		TabGroup_Red,
		/// <summary>
		/// Violet contextual tab group color
		/// </summary>
		TabGroup_Violet,
		/// <summary>
		/// Yellow contextual tab group color
		/// </summary>
		TabGroup_Yellow,
		BackstageCurtain,
		DropDownHeader,
		ToggledHot,
		ToolBarToggledHot,
	}
}
