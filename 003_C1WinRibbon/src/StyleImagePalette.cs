/*
 * Names five image palette areas, numbered implicitly from FormItem=0 to StatusBar=4.
 */
namespace C1.Win.Ribbon
{
    internal enum StyleImagePalette
    {
        FormItem,
        RibbonItem,
        GalleryItem,
        DropDown,
        StatusBar
    }
}
