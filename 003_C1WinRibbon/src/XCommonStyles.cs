namespace C1.Win.Ribbon
{
    /// <summary>
    /// Layout styles shared across item kinds. Each image style has a Flip partner for mirrored
    /// drawing.
    /// </summary>
    internal enum XCommonStyles
    {
        FarHContents,
        SpreadContents,
        SpreadContentsIndent,
        CenteredText,
        NormalText,
		ConfigText,
		OuterText,
		OuterTextWithHotKey,
		InnerButtonImage,
		InnerButtonImageFlip,
		ButtonImage,
		ButtonImageFlip,
		ConfigButtonImage,
		ConfigButtonImageFlip,
		OuterButtonImage,
		OuterButtonImageFlip,
		DropDownToggleGroup,
		DropDownArrow,
        OuterDropDownArrow,
        ToolBar,
        ToolBarSeparator,
		ToolBarArrow,
        MoreSpreadContents,
    }
}
