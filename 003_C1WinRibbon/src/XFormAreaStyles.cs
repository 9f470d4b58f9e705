/*
 * Names five form caption area style parts, numbered implicitly from FormIcon=0 to WindowButton=4.
 */
namespace C1.Win.Ribbon
{
    internal enum XFormAreaStyles
    {
        FormIcon,
        FormIconArea,
        WindowCaptionArea,
		WindowButtonArea,
        WindowButton
    }
}
