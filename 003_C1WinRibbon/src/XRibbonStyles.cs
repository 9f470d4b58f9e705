/*
 * Names the style parts for the ribbon frame, tabs, popups and tool bars: twenty-three members
 * numbered implicitly from Ribbon=0 to BottomToolBar=22.
 */
namespace C1.Win.Ribbon
{
    internal enum XRibbonStyles
    {
        Ribbon,
        RibbonHeaderArea,
        RibbonBottomArea,
		ContextTabGroup,
		ContextTabPlace,
		TabGroupText,
		TabArea,
        Tab,
		TabHotText,
		TabText,
		TabImage,
		TabPagesArea,
        TabContentArea,
		TabArrowPanel,
		TabArrowButton,
		TabArrow,
		TabPopup,
		TabScrollableArea,
		GroupPopup,
        ConfigToolBar,
        ChildButtonArea,
		TopToolBar,
		BottomToolBar
    }
}
