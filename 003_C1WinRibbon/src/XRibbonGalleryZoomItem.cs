/*
 * Draws the enlarged copy of a gallery item shown in a zoom popup: a vertical button with an icon
 * above centered text, taken from the RibbonGalleryItem at initialization. A click on the button,
 * or a call to DoClick, is forwarded to the popup's CurrentItem, so the host control's parent must
 * be a ZoomGalleryItemPopup. ApplyStyleSet loads icons with the gallery-item palette, sizes the
 * icon and shows it only when a non-default image exists, then applies the outer and text styles.
 * Context-menu requests are passed on to the gallery item.
 */
using C1.Framework;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.Ribbon
{
    internal class XRibbonGalleryZoomItem : XRibbonElement
    {
        private IconElementWithStates _iconElement;
        private TextElement _textElement;
        private ButtonElement _button;

        internal XRibbonGalleryZoomItem(IRibbonItem ribbonItem)
            : base(ribbonItem)
        {

        }

        protected override void Initialize()
        {
            base.Initialize();

            _textElement = new TextElement();
            _iconElement = new IconElementWithStates(RibbonItem);

            // Both start hidden. The Text setter and UpdateIconElement make them visible once
            // there is text or an image.
            _textElement.Visible = false;
            _iconElement.Visible = false;

            _button = new RibbonGalleryZoomButtonElement();
            _button.Children.Add(_iconElement);
            _button.Children.Add(_textElement);
            Children.Add(_button);

            _button.Orientation = Orientation.Vertical;

            // RibbonItem must be a RibbonGalleryItem with non-null Text, since the Text setter
            // reads its Length.
            RibbonGalleryItem item = RibbonItem as RibbonGalleryItem;
            this.Text = item.Text;
        }

        internal override bool SupportsLargeImage()
        {
            return true;
        }

        internal override bool SupportsImageProperty()
        {
            return true;
        }

        /// <summary>
        /// Текст на кнопке.
        /// </summary>
        internal string Text
        {
            get
            {
                return _textElement.Text;
            }
            set
            {
                _textElement.Text = value;
                _textElement.Visible = value.Length > 0;
            }
        }

        /// <summary>
        /// Признак того, установлена ли картинка для этого элемента.
        /// </summary>
        protected bool HasImage
        {
            get { return !_iconElement.IsDefaultImage; }
        }

        /// <summary>
        /// Размер изображения.
        /// </summary>
        internal Size ImageSize
        {
            get
            {
                // Returns Size.Empty when only the default image is present; otherwise the largest
                // normal-state icon size.
                if (!HasImage)
                    return Size.Empty;

                return _iconElement.GetMaxSize(IconVisualState.Normal);
            }
        }

        internal override Rectangle GetTextRect(XView xView)
        {
            return xView.GetBounds(_textElement);
        }

        internal override void DoClick()
        {
            // This element does not handle the click itself; it replays the click on the gallery
            // item the popup currently shows.
            ZoomGalleryItemPopup zoomPopup = HostControl.Parent as ZoomGalleryItemPopup;
            zoomPopup.CurrentItem.DoClick();
        }


        protected override bool UpdateStyle(DynamicStyle ds, Element te)
        {
            RibbonStyle rs = ((XStyleSet)ds.Owner).RibbonStyle;
            StyleColorSet cs = rs.ColorSet;
            switch (ds.Name)
            {
                case "ItemOuter":
                    {
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.GalleryItem);
                        break;
                    }
                case "CenteredText":
                    {
                        ds.ForeColor = cs[StyleColor.GalleryItemText];
                        break;
                    }
                default:
                    {
                        return false;
                    }
            }
            return true;
        }

        protected virtual void UpdateIconElement()
        {
            // Scales the largest normal-state size with Util.SizeScale, then shows the icon only
            // when it is not the default image.
            Size imageSize = Util.SizeScale(_iconElement.GetMaxSize(IconVisualState.Normal));
            _iconElement.ChangeSize(imageSize);
            _iconElement.Visible = HasImage;
        }

        internal void UpdateImages(RibbonStyle rs, StyleImagePalette pal = StyleImagePalette.RibbonItem)
        {
            Color color = Color.Transparent;
            // Transparent is the fallback. With no style, or with a palette color whose alpha is
            // zero, the icon's ForeColor is left unchanged.
            if (rs != null)
            {
                color = rs.GetPaletteColor(pal);
            }

            if (color.A != 0)
            {
                _iconElement.Style.ForeColor = color;
            }

            _iconElement.ShowAsMonochrome = ShowAsMonochrome.OnMatchedControlColor;

            IconSet iconSet = GetIconSet();
            _iconElement.AllowImageScaling = this.AllowImageScaling;

            // With no icon set, no visual state group is added, but the icon is still resized and
            // its visibility updated.
            if (iconSet != null)
            {
                _iconElement.AddVisualStateGroup(IconVisualState.Normal, iconSet);
            }

            UpdateIconElement();
        }

        internal override void ApplyStyleSet(XStyleSet xss)
        {
            RibbonStyle rs = xss.RibbonStyle;
            // Images use the gallery-item palette rather than the default ribbon-item palette.
            UpdateImages(rs, StyleImagePalette.GalleryItem);

            Style = xss[XGalleryStyles.ItemOuter];
            _textElement.Style = xss[XCommonStyles.CenteredText];
        }

        internal override void OnShowContextMenu(MouseEventArgs e)
        {
            RaiseShowContextMenu(e);
        }

        private void RaiseShowContextMenu(MouseEventArgs e)
        {
            (RibbonItem as RibbonGalleryItem)?.RaiseShowContextMenu(e);
        }

        /// <summary>
        /// Routes button clicks to the owning zoom item's DoClick; its Parent must be an
        /// XRibbonGalleryZoomItem.
        /// </summary>
        class RibbonGalleryZoomButtonElement : ButtonElement
        {
            protected override void OnClick()
            {
                (Parent as XRibbonGalleryZoomItem).DoClick();
            }
        }
    }
}
