/*
 * Serves as the base for medium-size ribbon elements with an icon. Initialize creates a hidden
 * IconElementWithStates; SwitchToSmallImage and SwitchToMediumImage resize it to 16 or 20 scaled
 * pixels and then run UpdateIconElement, which sets visibility from whether a real image is
 * present and where the element is hosted. UpdateImages applies palette tint, loads the icon set
 * and refreshes visibility.
 */
using System.Windows.Forms;

using C1.Framework;
using mog = System.Drawing;

namespace C1.Win.Ribbon
{
    internal abstract class XRibbonMediumElement : XRibbonElement 
    {
        #region Constructor
        internal XRibbonMediumElement(IRibbonItem ribbonItem)
            : base(ribbonItem)
        {
        }
        #endregion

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

        #region Image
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

        internal override mog.Image GetActualImage()
        {
            // Unlike the drop-down variant there is no null check, so this needs Initialize to
            // have run.
            return IconElement.GetActualImage();
        }

        protected virtual void UpdateIconElement()
        {
            // Combo box and app menu hosts keep the icon slot even without an image; a menu host
            // without an image still hides it, because the second check runs last.
            IconElement.Visible = HasImage || IsHostedInComboBox || IsHostedInAppMenu;

            if (IsHostedInMenu && !HasImage) IconElement.Visible = false;
        }
        #endregion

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

        protected virtual void UpdateImages(RibbonStyle rs, StyleImagePalette pal = StyleImagePalette.RibbonItem)
        {
            // QAT items go monochrome on dark themes and skip palette tint.
            if (IsHostedInQAT)
            {
                IconElement.ShowAsMonochrome = ShowAsMonochrome.OnDarkTheme;
            }
            else
            {
                mog.Color tintColor = System.Drawing.Color.Transparent;

                if (rs != null) tintColor = rs.GetPaletteColor(pal);

                // Alpha 0, which includes Transparent when rs is null, leaves ForeColor unchanged.
                if (tintColor.A != 0) IconElement.Style.ForeColor = tintColor;

                IconElement.ShowAsMonochrome = ShowAsMonochrome.OnMatchedControlColor;
            }
            var icons = GetIconSet();
            // The icon set fills the Normal state, and visibility is refreshed only when there is
            // a set.
            if (icons != null)
            {
                IconElement.AddVisualStateGroup(IconVisualState.Normal, icons);
                UpdateIconElement();
            }
            IconElement.AllowImageScaling = this.AllowImageScaling;
        }
    }
}
