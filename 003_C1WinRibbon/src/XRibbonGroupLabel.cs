/*
 * Restyles a ribbon label as a menu-style group header, using the header panel and header text
 * styles and sizing the text height from the menu header font height.
 */
using C1.Framework;
using System.Windows.Forms;
using C1.Win.Ribbon.Localization;


namespace C1.Win.Ribbon
{
    internal class XRibbonGroupLabel : XRibbonLabel
    {
        internal XRibbonGroupLabel(IRibbonItem ribbonItem)
            : base(ribbonItem)
        {
        }

        internal override void ApplyStyleSet(XStyleSet xss)
        {
            RibbonStyle rs = xss.RibbonStyle;

            Style = xss[XMenuStyles.HeaderPanel];
            TextElement.Style = xss[XMenuStyles.HeaderText];
            TextElement.Height = TextElement.Style.InflateHeight(xss.MenuHeaderFontHeight);
        }

    }
}
