namespace C1.Win.Ribbon
{
    /// <summary>
    /// Style identifiers for the top and bottom QAT, its overflow chevron and drop-down.
    /// </summary>
    internal enum XQatStyles
    {
        TopQatArea,
        QatRowPanel,
        QatDropDownRowPanel,
		QatDropDownOuter,
		QatDropDown,
		QatShevron,
		QatDropDownArrow,
        BottomQat,
        QatOuter,
        QatLeftRightCell,
        ShevronPane,
        ShevronScrollableStack,
        Separator, 
        QatText,
		QatButtonImage,
		QatButtonImageFlip
    }
}
