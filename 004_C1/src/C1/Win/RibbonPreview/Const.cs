/*
 * Shared ribbon preview constants; AllActionMask sets all 63 non-sign bits of a long.
 */
namespace C1.Win.RibbonPreview
{
	internal static class Const
	{
		internal const long AllActionMask = long.MaxValue;
		internal const int SideBarButtonSize = 36;
		internal const int SideBarButtonOffset = 40;
		internal const int SideBarWidth = 40;
	}
}
