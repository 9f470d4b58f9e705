/*
 * Names fourteen status bar style parts, numbered implicitly from StatusBar=0 to
 * RightImageStyle=13.
 */
namespace C1.Win.Ribbon
{
    internal enum XStatusBarStyles
    {
        StatusBar,
		NotificationsArea,
		ViewControlsArea,
		AreaSeparator,
		SizingGrip,
		SizingGripArea,
		StatusButton,
		StatusSplit,
		StatusSplitButton,
		StatusSplitDropDown,
		ItemSeparator,
		TextArea,
        LeftImageStyle,
        RightImageStyle,
       }
}
