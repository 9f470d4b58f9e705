/*
 * Names the app menu's style parts: twenty members numbered implicitly from AppMenu=0 to
 * ListItemButton=19. The five ListItem entries sit together at the end, taking values 15 to 19.
 */
namespace C1.Win.Ribbon
{
    internal enum XAppMenuStyles
    {
        AppMenu,
        AppMenuArea,
        AppButton,
        AppPaneButton,
        AppButtonText,
        AppButtonHotText,
        AppButtonImage,
        AppMenuTopArea,
        AppMenuMiddleArea,
        AppMenuLeftRightPane,
        AppMenuVerticalBorder,
        AppMenuItemSeparator,
        AppMenuBottomArea,
        AppMenuBottomPane,
        BottomButton,
        ListItem,
        ListItemSeparator,
        ListItemHeaderLabel,
        ListItemLabel,
        ListItemButton
    }
}
