/*
 * Names nine backstage view style parts, numbered implicitly from BackstageView=0 to
 * AppButtonImage=8.
 */
namespace C1.Win.Ribbon
{
    internal enum XBackStageViewStyles
    {
        BackstageView,
        TopArea,
        LeftPane,
        RightPane,
        ItemSeparator,
        AppButton,
        AppPaneButton,
        AppButtonText,
        AppButtonImage
    }
}
