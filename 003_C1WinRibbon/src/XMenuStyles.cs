namespace C1.Win.Ribbon
{
    /// <summary>
    /// Style identifiers for menu items, cells, split parts and stack scroll arrows. Image styles
    /// come in plain and Flip pairs.
    /// </summary>
    internal enum XMenuStyles
    {
		MenuItem,
        MenuImageCell,
        MenuToggleImageCell,
        MenuLabelCell,
		MenuShortcutCell,
        SubmenuArrowCell,
		SubmenuArrowElement,
		MenuSplit,
		MenuSplitButton,
		MenuSplitDropDown,
        LabelText,
        MenuText,
        BoldText,
        HeaderText,
        HeaderPanel,
		ScrollableStack,
		StackScrollButton,
		StackScrollArrowHPrev,
		StackScrollArrowHNext,
		StackScrollArrowVPrev,
		StackScrollArrowVNext,
        LargeImagePanel,
        LargeLabelCell,
        DescriptionCell,
		DescriptionElement,
		ItemSeparator,
		LargeItemSeparator,
		AppSubButtonImage,
		AppSubButtonImageFlip,
		MenuButtonImage,
		MenuButtonImageFlip
    }
}
