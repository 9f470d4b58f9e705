/*
 * Names ten gallery style parts, numbered implicitly from Gallery=0 to ItemInner=9, with ItemOuter
 * placed before ItemInner.
 */
namespace C1.Win.Ribbon
{
    internal enum XGalleryStyles
    {
		Gallery,
        OuterPanel,
        UpScrollButton,
        DownScrollButton,
        DropDownButton,
        GripHandle,
        GripPanel,
        TopGripPanel,
        ItemOuter,
        ItemInner
    }
}
