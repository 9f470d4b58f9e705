/*
 * Adds default-color tinting to the split button's image update. After the base update, the second
 * icon of the small-size composite icon takes the color picker's DefaultColor, and a matching path
 * icon also gets a 24 by 24 view box.
 */
using System;
using System.Runtime.CompilerServices;

using System.ComponentModel.Design;

using C1.Framework;

namespace C1.Win.Ribbon
{
    internal class XRibbonColorPicker : XRibbonSplitButton
    {
        internal XRibbonColorPicker(IRibbonItem ribbonItem) : base(ribbonItem) { }

        protected override void UpdateImages(RibbonStyle rs, StyleImagePalette pal = StyleImagePalette.RibbonItem)
        {
            base.UpdateImages(rs, pal);

            var icons = GetIconSet();
            var item = RibbonItem as RibbonColorPicker;
            if (item != null && icons != null && icons.Contains(RibbonConst.Ribbon_SmallImageSize))
            {
                var composite = icons[RibbonConst.Ribbon_SmallImageSize] as C1.Framework.C1CompositeIcon;

                // Index 1 is read only when the composite holds at least two icons and the entry
                // is a vector icon.
                if (composite != null && composite.Icons.Count > 1)
                {
                    var icon = composite.Icons[1] as C1.Framework.C1VectorIcon;

                    if (icon != null)
                    {
                        icon.Color = item.DefaultColor;
                        if (IsColoredPoligon(icon))
                        {
                            icon.ViewBox = new System.Drawing.Rectangle(0,0,24,24);
                        }
                    }
                }
            }
        }

        bool IsColoredPoligon(C1.Framework.C1VectorIcon icon)
        {
            var pathIcon = icon as C1.Framework.C1PathIcon;

            // True only for a path icon with no view box whose path data equals this exact literal
            // string.
            return pathIcon != null && icon.ViewBox.IsEmpty && pathIcon.Data == "M-2.7755575615628892e-17,18.89795939167988 h24 v5.142857098579968 h-24 z";
        }
    }
}
