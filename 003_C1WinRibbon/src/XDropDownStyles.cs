/*
 * Names fifteen drop-down style parts numbered implicitly. The scroll parts come first, starting
 * at ScrollArrow=0, and PanelSeparator=14 comes last.
 */
namespace C1.Win.Ribbon
{
    internal enum XDropDownStyles
    {
        ScrollArrow,
        ScrollBar,
		ScrollBarButton,
		ScrollBarThumb,
		ScrollBarPage,
        ComboGripPanel,
		ComboGripTopPanel,
        ComboGripHandle,
        ComboItem,
        ComboItemText,
        OptionalImageCell,
        ComboLabelCell,
        ComboLabel2Cell,
		Panel,
		PanelSeparator,
    }
}
