/*
 * Two styles: DropDown is 0 and the default; DropDownList is 1.
 */
namespace C1.Win.Ribbon
{
    public enum RibbonComboBoxStyle {
        DropDown,
        DropDownList,
    }
}
