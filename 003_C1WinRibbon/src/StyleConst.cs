namespace C1.Win.Ribbon
{
	/// <summary>
	/// Represents the C1.Win.Ribbon constant.
	/// </summary>
	public enum StyleConst
	{
		/// <summary>
		/// Not set.
		/// </summary>
		None,
		/// <summary>
		/// Form item's icon offset by X.
		/// </summary>
		FormIconOffsetX,
		/// <summary>
		/// Form item's icon offset by Y.
		/// </summary>
		FormIconOffsetY,
		/// <summary>
		/// Form item's text offset by X.
		/// </summary>
		FormTextOffsetX,
		/// <summary>
		/// Form item's text offset by Y.
		/// </summary>
		FormTextOffsetY,
		/// <summary>
		/// Form item's button's offset by Y.
		/// </summary>
		FormButtonOffsetY,
		/// <summary>
		/// Form buttons' width.
		/// </summary>
		FormButtonWidth,
		/// <summary>
		/// Form buttons' height.
		/// </summary>
		FormButtonHeight,
		/// <summary>
		/// MDI child buttons' width.
		/// </summary>
		MdiChildButtonWidth,
		/// <summary>
		/// Form title height.
		/// </summary>
		FormTitleHeight,
		/// <summary>
		/// MDI form title height.
		/// </summary>
		MdiFormTitleHeight,
		/// <summary>
		/// Watermarks' opacity.
		/// </summary>
		WatermarkOpacity,
		/// <summary>
		/// Status bar's height.
		/// </summary>
		StatusBarHeight,
		/// <summary>
		/// Status bar's gripper's width.
		/// </summary>
		StatusBarAreaSeparatorWidth,
		/// <summary>
		/// Separator's width of status bar's items. 
		/// </summary>
		StatusBarSeparatorWidth,
		/// <summary>
		/// Vertical padding of status bar's separator items. 
		/// </summary>
		StatusBarSeparatorVerticalPadding,
		/// <summary>
		/// Horizontal padding of status bar's separator items.
		/// </summary>
		StatusBarSeparatorHorizontalPadding,
		/// <summary>
		/// Status bar fixed sizing grip area width.
		/// </summary>
		SizingGripAreaWidth,
		/// <summary>
		/// Top line of context tab group's height.
		/// </summary>
		TabGroupTopLineHeight,
		/// <summary>
		/// Bottom padding of tab group.
		/// </summary>
		TabGroupBottomPadding,
		/// <summary>
		/// Ribbon tab area height.
		/// </summary>
		TabAreaHeight,
		/// <summary>
		/// Ribbon content area height.
		/// </summary>
		ContentAreaHeight,
		/// <summary>
		/// Ribbon simplified content area height.
		/// </summary>
		SimplifiedContentAreaHeight,
		/// <summary>
		/// Simplified item edit's padding.
		/// </summary>
		SimplifiedEditPadding,
		/// <summary>
		/// Group button box's size.
		/// </summary>
		GroupButtonBoxSize,
		/// <summary>
		/// Ribbon item's height in the small size group.
		/// </summary>
		SmallItemHeight,
		/// <summary>
		/// Ribbon item's height in the large size group.
		/// </summary>
		LargeItemHeight,
		/// <summary>
		/// Ribbon item's height in the medium size group.
		/// </summary>
		MediumItemHeight,
		/// <summary>
		/// Checkbox's size.
		/// </summary>
		CheckBoxSize,
		/// <summary>
		/// Separator's width between ribbon items.
		/// </summary>
		ItemSeparatorWidth,
		/// <summary>
		/// QAT item's height.
		/// </summary>
		QatItemHeight,
		/// <summary>
		/// Ribbon's progress bar thumb's padding.
		/// </summary>
		ProgressBarPadding,
		/// <summary>
		/// Ribbon track bar's thumb width.
		/// </summary>
		TrackBarThumbWidth,
		/// <summary>
		/// Ribbon track bar's thumb height.
		/// </summary>
		TrackBarThumbHeight,
		/// <summary>
		/// Ribbon track bar's width.
		/// </summary>
		TrackBarTickWidth,
		/// <summary>
		/// Ribbon track bar's height.
		/// </summary>
		TrackBarTickHeight,
		/// <summary>
		/// Ribbon's grip panel's height.
		/// </summary>
		GripPanelHeight,
		/// <summary>
		/// Stack scroll button's height.
		/// </summary>
		StackScrollButtonHeight,
		/// <summary>
		/// Gallery's expanded height.
		/// </summary>
		ExpandedGalleryHeight,
		/// <summary>
		/// Gallery's expanded height in the medium size group.
		/// </summary>
		ExpandedMediumGalleryHeight,
		/// <summary>
		/// Gallery's expanded padding.
		/// </summary>
		ExpandedGalleryPadding,
		/// <summary>
		/// Gallery button's width.
		/// </summary>
		GalleryButtonWidth,
		/// <summary>
		/// Menu's separator's left padding.
		/// </summary>
		MenuSeparatorLeftPadding,
		/// <summary>
		/// Menu's separator's left padding in the large size.
		/// </summary>
		LargeMenuSeparatorLeftPadding,
		/// <summary>
		/// QAT's indent.
		/// </summary>
		QatIndent,
		/// <summary>
		/// Tool tip's gradient.
		/// </summary>
		TooltipGradient,
		AppButtonTabConnectedHeight,
		AppButtonTabHeight,
		TabSectionHeight,
		TabSectionHeightQat,
		ToolBarHeight,
	}
}
