/*
 * Names fifteen calendar style parts, numbered implicitly from PaneGrid=0 to TodayDemoText=14.
 */
namespace C1.Win.Ribbon
{
	internal enum XCalendarStyles
	{
		PaneGrid,
		Header,
		HeaderText,
		PrevButton,
		NextButton,
		PrevNextArrow,
		DayHeader,
		Day,
		DayToday,
		DayTrail,
		DayCell,
		DayCellFocused,
		BottomCell,
		TodayDemo,
		TodayDemoText
	}
}
