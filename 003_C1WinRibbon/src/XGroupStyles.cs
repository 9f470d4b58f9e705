/*
 * Names sixteen group style parts, numbered implicitly from GroupButtonOuter=0 to
 * LauncherInner=15. In each outer and inner pair, the outer part comes first.
 */
namespace C1.Win.Ribbon
{
    internal enum XGroupStyles
    {
        GroupButtonOuter,
		GroupButtonInner,
		GroupImageBox,
        GroupImage,
        GroupButtonText,
        GroupSeparator,
        CenterGroupPane,
        GroupContentArea,
        GroupItemSeparator,
        HiddenItemSeparator,
		GroupCaptionArea,
		GroupLabelArea,
		TrimmedLabelArea,
		GroupLabelText,
		LauncherOuter,
		LauncherInner
    }
}
