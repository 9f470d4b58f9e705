/*
 * Serves as the base for medium-size drop-down ribbon items that carry an icon. Initialize creates
 * a hidden IconElementWithStates, and the SwitchTo methods resize it to 16, 20 or 32 scaled
 * pixels, each ending in UpdateIconElement. UpdateImages tints the icon, loads the icon set and
 * re-runs UpdateIconElement, which decides visibility from the image and the hosting context.
 */
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon
{
    internal abstract class XRibbonDropDownMedium : XRibbonDropDownBase
    {
        internal XRibbonDropDownMedium(IRibbonItem ribbonItem) : base(ribbonItem) { }

        protected override void Initialize()
        {
            base.Initialize();

            IconElement = new IconElementWithStates(RibbonItem);
            IconElement.Visible = false;
        }

        internal override void Dispose()
        {
            base.Dispose();
        }

        internal override bool SupportsImageProperty()
        {
            return true;
        }

        internal override bool SupportsMediumImage()
        {
            return true;
        }

        protected bool HasImage
        {
            get
            {
                // By default we get s_defaultImage
                return (IconElement.IsDefaultImage == false);
            }
        }

        protected IconElementWithStates IconElement
        {
            get;
            private set;
        }

        internal override System.Drawing.Image GetActualImage()
        {
            // Returns null if Initialize has not yet created the icon element.
            return IconElement?.GetActualImage();
        }

        protected virtual void UpdateIconElement()
        {
            // A combo box or app menu host shows the icon slot even without an image, but a menu
            // host without an image hides it; for example, no image in a combo box gives true,
            // then false if it is also in a menu.
            IconElement.Visible = HasImage || IsHostedInComboBox || IsHostedInAppMenu;

            if (IsHostedInMenu && !HasImage) IconElement.Visible = false;
        }

        internal override void SwitchToSmallImage()
        {
            int size = 16.Scale();
            IconElement.ChangeSize(new System.Drawing.Size(size, size));
            UpdateIconElement();
        }

        internal virtual void SwitchToMediumImage()
        {
            int size = 20.Scale();
            IconElement.ChangeSize(new System.Drawing.Size(size, size));
            UpdateIconElement();
        }

        internal virtual void SwitchToLargeImage()
        {
            int size = 32.Scale();
            IconElement.ChangeSize(new System.Drawing.Size(size, size));
            UpdateIconElement();
        }

        protected virtual void UpdateImages(RibbonStyle rs, StyleImagePalette pal = StyleImagePalette.RibbonItem)
        {
            // In the quick access toolbar the icon turns monochrome on dark themes and takes no
            // palette tint.
            if (IsHostedInQAT)
            {
                IconElement.ShowAsMonochrome = ShowAsMonochrome.OnDarkTheme;
            }
            else
            {
                System.Drawing.Color tintColor = System.Drawing.Color.Transparent;

                if (rs != null)
                    tintColor = rs.GetPaletteColor(pal);

                // An alpha of 0, as with Transparent or no style, keeps the icon's existing
                // ForeColor.
                if (tintColor.A != 0)
                    IconElement.Style.ForeColor = tintColor;

                IconElement.ShowAsMonochrome = ShowAsMonochrome.OnMatchedControlColor;
            }
            var icons = GetIconSet();
            if (icons != null)
            {
                IconElement.AddVisualStateGroup(IconVisualState.Normal, icons);
                UpdateIconElement();
            }
            IconElement.AllowImageScaling = this.AllowImageScaling;
        }
    }
}
