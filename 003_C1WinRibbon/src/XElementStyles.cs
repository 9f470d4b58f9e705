/*
 * Names the style parts for track bars, progress bars, buttons and split buttons: thirty members
 * numbered implicitly from TrackBarOuter=0 to ToolBarSplitDropDown=29.
 */
namespace C1.Win.Ribbon
{
    internal enum XElementStyles
    {
        TrackBarOuter,
		TrackBarInner,
		TrackBarButton,
		TrackBarSlider,
		TrackBarThumb,
		ProgressBarOuter,
		ProgressBarInner,
		ProgressBarProgress,
        LargeButton,
        MediumButton,
        SmallButton,
        VerticalButton,
        MoreButton,
        Text2ArrowCell,
        CheckBoxImage,
		/// <summary>
		/// Most split sizes have a base entry followed by its Button and DropDown parts, for
		/// example LargeSplit=15, LargeSplitButton=16 and LargeSplitDropDown=17. The vertical split
		/// has no base entry.
		/// </summary>
		LargeSplit,
        LargeSplitButton,
        LargeSplitDropDown,
        VerticalSplitButton,
		VerticalSplitDropDown,
        MediumSplit,
		MediumSplitButton,
        MediumSplitDropDown,
        SmallSplit,
        SmallSplitButton,
		SmallSplitDropDown,
		ToolBarSplit,
		ToolBarButton,
		ToolBarSplitButton,
		ToolBarSplitDropDown
    }
}
