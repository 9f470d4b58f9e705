/*
 * Names the style parts for edit, combo, calendar drop-down and spin boxes: eighteen members
 * numbered implicitly from ComboEdit=0 to UpDownOuterPanelSpecial=17.
 */
namespace C1.Win.Ribbon
{
	internal enum XComboEditStyles
    {
        ComboEdit,
        TextBoxPanel,
        ComboPanel,
		ComboTextPanel,
		ComboDropDown,
		CalendarDropDown,
        UpDownOuterPanel,
        UpDownTextPanel,
        SpinPanel,
        SpinUpButton,
        SpinDownButton,
		BoxText,
		SpinUpArrow,
		SpinDownArrow,
		MenuComboBox,
		MorePaneComboBox,
        SmallComboEdit,
        UpDownOuterPanelSpecial,
       }
}
