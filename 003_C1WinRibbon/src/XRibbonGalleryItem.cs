/*
 * Represents one gallery entry as a ribbon element whose only child is a nested button element
 * holding an icon and a text element. The button handles mouse input and copies its hot and
 * pressed state up to the item. The item then picks brushes and colors for that state, reports
 * highlight changes and clicks to the owning gallery, and hands painting to the gallery's DrawItem
 * event when owner drawing is on. A shared flag stops the item and button from echoing hot-state
 * changes back to each other.
 */
using C1.Framework;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.Ribbon
{
    internal class XRibbonGalleryItem : XRibbonElement
    {
        /// <summary>
        /// Set by the nested button while it pushes its hot state into this item, so OnStateChanged
        /// here does not copy the same change back to the button and start a loop.
        /// </summary>
        internal bool _inButtonStateChanged;

        /// <summary>
        /// Changed only through SetSelected; read by the accessibility state and by UpdateStyle
        /// when choosing toggled brushes.
        /// </summary>
        private bool _selected;

        private RibbonGalleryButtonElement _button;

        
        internal XRibbonGalleryItem(IRibbonItem ribbonItem)
            : base(ribbonItem)
        {
        }
        
        /// <summary>
        /// Icon and text start hidden; the Text setter and UpdateIconElement show them later. Both
        /// become children of the button, not of the item, so layout and hit testing go through the
        /// button. The vertical orientation set here is the default until
        /// GalleryItemTextImageRelation is assigned.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            TextElement = new TextElement();
            TextElement.Visible = false;

            IconElement = new IconElementWithStates(RibbonItem);
            IconElement.Visible = false;

            _button = new RibbonGalleryButtonElement(IconElement, TextElement);
            Children.Add(Button);
            Button.Orientation = Orientation.Vertical;
        }

        internal override bool SupportsLargeImage()
        {
            return true;
        }

        internal override bool SupportsImageProperty()
        {
            return true;
        }

        #region Accessibility

        protected override AccessibleRole AccRole
        {
            get
            {
                return AccessibleRole.ListItem;
            }
        }

        protected override string AccName
        {
            get
            {
                string name = this.Text;
                // Hotkey prefix markers are stripped so screen readers get plain text; empty text
                // falls back to the base accessible name.
                name = name.Length > 0 ? Util.RemoveHotKeyPrefix(name) : base.AccName;
                return name;
            }
        }

        protected override AccessibleStates AccState
        {
            get
            {
                AccessibleStates state = base.AccState;
                if (_selected)
                {
                    state |= AccessibleStates.Selected;
                }
                return state;
            }
        }

        protected override string AccDefaultAction
        {
            get
            {
                return "Click";
            }
        }

        protected override void DoAccDefaultAction()
        {
            // Runs the same click path as the mouse, but only for an enabled, visible item.
            if (IsEnabled && IsVisible)
            {
                DoClick();
            }
        }

        #endregion Accessibility

        protected RibbonGalleryItem GalleryItem
        {
            get
            {
                return RibbonItem as RibbonGalleryItem;
            }
        }

        protected RibbonGallery Gallery
        {
            get
            {
                // Null when the ribbon item is not a RibbonGalleryItem or its owner is not a
                // RibbonGallery; callers using the null-conditional form then skip gallery
                // notifications.
                return GalleryItem?.ItemOwner as RibbonGallery;
            }
        }

        protected bool HasImage
        {
            get
            {
                return !this.IconElement.IsDefaultImage;
            }
        }
        
        protected IconElementWithStates IconElement { get; private set; }

        protected TextElement TextElement { get; private set; }

        internal ButtonElement Button
        {
            get { return this._button; }
        }

        /// <summary>
        /// Write-only; the button reorders its icon and text children and sets its orientation to
        /// match the relation.
        /// </summary>
        internal GalleryItemTextImageRelation GalleryItemTextImageRelation
        {
            set
            {
                _button.SetTextImageRelation(value);
            }
        }

        internal string GroupName
        {
            get;
            set;
        }

        internal string Text
        {
            get
            {
                return TextElement.Text;
            }

            set
            {
                TextElement.Text = value;
                // Visibility follows the length, so assigning an empty string hides the text
                // element.
                TextElement.Visible = value.Length > 0;
            }
        }

        internal override Image GetActualImage()
        {
            return IconElement?.GetActualImage();
        }

        /// <summary>
        /// Chooses the icon size via GetSmallerSize for the Normal state and the gallery's
        /// ItemSize, scales it with Util.SizeScale, and shows the icon only when a non-default
        /// image exists. It reads Gallery.ItemSize, so it needs the item to belong to a
        /// RibbonGallery.
        /// </summary>
        protected virtual void UpdateIconElement()
        {
            var bestSize = IconElement.GetSmallerSize(IconVisualState.Normal, Gallery.ItemSize);
            var actualSize = Util.SizeScale(bestSize);
            IconElement.ChangeSize(actualSize);
            IconElement.Visible = HasImage;
        }

        internal override Rectangle GetTextRect(XView xView)
        {
            return xView.GetBounds(TextElement);
        }

        /// <summary>
        /// Order: element-level click handling, then the item's own Click event, then the
        /// gallery-level click.
        /// </summary>
        internal override void DoClick()
        {
            this.ClickElement();
            this.RaiseClick();
            Gallery?.XRibbonGallery.DoClick();
        }

        /// <summary>
        /// Invalidates only on a real change, so repeated calls with the same value cause no
        /// repaint.
        /// </summary>
        internal void SetSelected(bool selected)
        {
            if (_selected != selected)
            {
                _selected = selected;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Maps each dynamic style name to brushes and colors from the current state, returning
        /// true for the three names handled and false for any other. Example: selected, hot and not
        /// pressed gives ItemOuter the GalleryItemHot brush plus a scaled one-unit
        /// HotToggledBorder, ItemInner the GalleryItemHot brush, and CenteredText the
        /// GalleryItemHotText color.
        /// </summary>
        protected override bool UpdateStyle(DynamicStyle ds, Element te)
        {
            RibbonStyle rs = ((XStyleSet)ds.Owner).RibbonStyle;
            StyleColorSet csi = rs.ColorSet;

            switch (ds.Name)
            {
                // Pressed wins over hot in both branches; only the selected-and-hot case adds a
                // border.
                case "ItemOuter":
                    if (this.IsEnabled)
                    {
                        if (_selected)
                        {
                            if (IsPressed)
                            {
                                ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.GalleryItemPressed);
                            }
                            else if (IsHot)
                            {
                                ds.Border = Util.ThickScale(1);
                                ds.BorderBrush = csi.GetBrush(StyleColor.HotToggledBorder);
                                ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.GalleryItemHot);
                            }
                            else
                            {
                                ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.GalleryItemToggled);
                            }
                        }
                        else
                        {
                            if (IsPressed)
                            {
                                ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.GalleryItemPressed);
                            }
                            else if (IsHot)
                            {
                                ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.GalleryItemHot);
                            }
                            else
                            {
                                ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.GalleryItem);
                            }
                        }
                    }
                    break;
                // Unlike the outer style, hot is checked before selected here, and a disabled item
                // keeps whatever background the style already had.
                case "ItemInner":
                    if (this.IsEnabled)
                    {
                        if (IsPressed)
                        {
                            ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.GalleryItemPressed);
                        }
                        else
                        {
                            if (IsHot)
                            {
                                ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.GalleryItemHot);
                            }
                            else if (_selected)
                            {
                                ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.GalleryItemToggled);
                            }
                            else
                            {
                                ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.GalleryItem);
                            }
                        }
                    }
                    // Foreground ignores selection: disabled items use the drop-down disabled text
                    // color.
                    if (IsEnabled)
                    {
                        if (IsPressed)
                        {
                            ds.ForeColor = csi[StyleColor.GalleryItemPressedText];
                        }
                        else if (IsHot)
                        {
                            ds.ForeColor = csi[StyleColor.GalleryItemHotText];
                        }
                        else
                        {
                            ds.ForeColor = csi[StyleColor.GalleryItemText];
                        }
                    }
                    else
                    {
                        ds.ForeColor = csi[StyleColor.DropDownDisabledText];
                    }
                    break;
                case "CenteredText":
                    if (this.IsEnabled)
                    {
                        if (IsPressed)
                        {
                            ds.ForeColor = csi[StyleColor.GalleryItemPressedText];
                        }
                        else if (IsHot)
                        {
                            ds.ForeColor = csi[StyleColor.GalleryItemHotText];
                        }
                        else
                        {
                            ds.ForeColor = csi[StyleColor.GalleryItemText];
                        }
                    }
                    else
                    {
                        ds.ForeColor = csi[StyleColor.DropDownDisabledText];
                    }
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Applies the palette color to the icon only when it has a non-zero alpha; a null style
        /// leaves it Transparent, so the icon's color is not changed. The Normal icon-state group
        /// is added only when GetIconSet returns an icon set, and sizing is refreshed at the end.
        /// </summary>
        internal void UpdateImages(RibbonStyle rs, StyleImagePalette pal = StyleImagePalette.RibbonItem)
        {
            Color palColor = Color.Transparent;
            if (rs != null)
            {
                palColor = rs.GetPaletteColor(pal);
            }
            if (palColor.A != 0)
            {
                IconElement.Style.ForeColor = palColor;
            }
            IconElement.ShowAsMonochrome = ShowAsMonochrome.OnMatchedControlColor;
            IconSet iconSet = GetIconSet();
            if (iconSet != null)
            {
                IconElement.AddVisualStateGroup(IconVisualState.Normal, iconSet);
            }
            IconElement.AllowImageScaling = AllowImageScaling;

            UpdateIconElement();
        }

        /// <summary>
        /// Uses the GalleryItem palette rather than the default RibbonItem one, then gives the
        /// outer style to the item, the inner style to the button and the centered-text style to
        /// the label.
        /// </summary>
        internal override void ApplyStyleSet(XStyleSet xss)
        {
            var rs = xss.RibbonStyle;
            UpdateImages(rs, StyleImagePalette.GalleryItem);
            this.Style = xss[XGalleryStyles.ItemOuter];
            Button.Style = xss[XGalleryStyles.ItemInner];
            TextElement.Style = xss[XCommonStyles.CenteredText];
            UpdateIconElement();
        }

        /// <summary>
        /// When hot changes from outside the button, such as through keyboard navigation, the new
        /// value is copied to the button so both agree. The guard skips this while the button
        /// itself is driving the change.
        /// </summary>
        protected override void OnStateChanged(ElementFlags oldFlags)
        {
            base.OnStateChanged(oldFlags);
            if (!_inButtonStateChanged && IsHot != ((oldFlags & ElementFlags.Hot) == ElementFlags.Hot))
            {
                Button.IsHot = IsHot;
            }
        }

        /// <summary>
        /// Tells the gallery which item is now highlighted, passing the ribbon item rather than
        /// this element.
        /// </summary>
        internal override void RaiseHotChanged()
        {
            base.RaiseHotChanged();
            Gallery?.XRibbonGallery.RaiseHighlightedItemChanged(this.GalleryItem);
        }

        internal override void OnShowContextMenu(MouseEventArgs e)
        {
            this.RaiseShowContextMenu(e);
        }

        /// <summary>
        /// In owner-draw mode, HotLight is set when hot and Selected when pressed; the _selected
        /// flag is not passed. Font and color come from the text element, and the gallery's
        /// DrawItem handler paints instead of the default renderer.
        /// </summary>
        public override void Render(Graphics g, Rectangle r)
        {
            if(Gallery.OwnerDraw)
            {
                DrawItemState state = DrawItemState.None;
                if (IsHot)
                {
                    state |= DrawItemState.HotLight;
                }
                if (IsPressed)
                {
                    state |= DrawItemState.Selected;
                }
                var drawItemEvent = new DrawItemEventArgs(g, r, GetFont(TextElement), GetForeColor(TextElement, false), GalleryItem, state);
                Gallery.RaiseDrawItem(drawItemEvent);
            }
            else
            {
                base.Render(g, r);
            }
        }

        private void RaiseClick()
        {
            GalleryItem?.RaiseClick();
        }

        private void RaiseShowContextMenu(MouseEventArgs e)
        {
            GalleryItem?.RaiseShowContextMenu(e);
        }

        /// <summary>
        /// Button that owns the icon and text children and forwards its input and state to the
        /// parent XRibbonGalleryItem; it assumes its Parent is always that type.
        /// </summary>
        internal class RibbonGalleryButtonElement : ButtonElement
        {
            public RibbonGalleryButtonElement(IconElementWithStates iconElement, TextElement textElement)
            {
                this._iconElement = iconElement;
                this._textElement = textElement;
                Children.Add(iconElement);
                Children.Add(textElement);
            }

            /// <summary>
            /// Hot is cleared before the click runs, then set again only if RibbonUtil.IsElementHot
            /// still reports this element as hot once the click has been handled.
            /// </summary>
            protected override void OnClick()
            {
                this.IsHot = false;
                ((XRibbonGalleryItem)Parent).DoClick();
                if (RibbonUtil.IsElementHot(this))
                    this.IsHot = true;
            }

            /// <summary>
            /// Copies pressed and hot changes up to the parent item. When the button becomes hot
            /// and the parent is visible, every sibling gallery item's button is un-hot, so one
            /// item is highlighted at a time. The parent's guard flag is raised around the update
            /// so the parent's own OnStateChanged does not write back.
            /// </summary>
            protected override void OnStateChanged(ElementFlags oldFlags)
            {
                base.OnStateChanged(oldFlags);
                var parent = (XRibbonGalleryItem)this.Parent;
                if (this.IsPressed != ((oldFlags & ElementFlags.Pressed) == ElementFlags.Pressed))
                {
                    parent.IsPressed = this.IsPressed;
                }
                if (this.IsHot != ((oldFlags & ElementFlags.Hot) == ElementFlags.Hot))
                {
                    parent._inButtonStateChanged = true;
                    parent.IsHot = this.IsHot;
                    if (this.IsHot && parent.Visible)
                    {
                        foreach (Element i in parent.Parent.Children)
                        {
                            if (i is XRibbonGalleryItem && i != parent)
                            {
                                ((XRibbonGalleryItem)i).Button.IsHot = false;
                            }
                        }
                    }
                    parent.OnHotChanged();
                    parent._inButtonStateChanged = false;
                }
            }

            /// <summary>
            /// A left press focuses the item only when it is enabled and hot, and base handling
            /// also needs both. Right-click preparation runs even on disabled or non-hot items.
            /// </summary>
            public override void OnMouseDown(MouseEventArgs e)
            {
                var p = (XRibbonGalleryItem)Parent;
                if (this.IsEnabled && IsHot)
                {
                    if (e.Button == MouseButtons.Left)
                    {
                        p.CheckFocus();
                    }
                    base.OnMouseDown(e);
                }
                if (e.Button == MouseButtons.Right)
                {
                    p.PrepareRightClick(e);
                }
            }

            /// <summary>
            /// While the left button is held, hot and pressed both track whether the pointer is
            /// over the element, so dragging off clears the pressed look. The zoom preview is
            /// checked on every move.
            /// </summary>
            public override void OnMouseMove(MouseEventArgs e)
            {
                base.OnMouseMove(e);
                if (e.Button == MouseButtons.Left && this.IsEnabled)
                    this.IsHot = this.IsPressed = RibbonUtil.IsElementHot(this);
                this.ShowZoomForm();
            }

            /// <summary>
            /// Zooming needs a dropped-down gallery with zooming allowed and an item that has an
            /// image. The current zoom form is closed before being moved to this item, and it is
            /// shown again only when IsNeedZooming reports that zooming is needed.
            /// </summary>
            private void ShowZoomForm()
            {
                var xItem = (XRibbonGalleryItem)Parent;
                RibbonGallery ro = xItem.Gallery;
                if (ro != null && ro.DroppedDown && ro.AllowZooming && xItem.HasImage)
                {
                    var x = ro.XRibbonGallery;
                    if (IsHot)
                    {
                        var zoomForm = x.ZoomForm;

                        zoomForm.Close();
                        var point = zoomForm.SetCurrentItem(xItem);
                        if (zoomForm.IsNeedZooming)
                        {
                            zoomForm.Show(point);
                        }
                    }
                }
            }

            /// <summary>
            /// Base mouse-up handling, and with it the click, runs only for an enabled button that
            /// is already hot. A disabled button instead passes hot to its nearest enabled parent,
            /// and an enabled non-hot one just becomes hot. The right-click action then runs on the
            /// parent in every case.
            /// </summary>
            public override void OnMouseUp(MouseEventArgs e)
            {
                if (!this.IsEnabled)
                {
                    Element el = RibbonUtil.FindEnabledParent(this);
                    if (el != null)
                        el.IsHot = true;
                }
                else if (!this.IsHot)
                {
                    this.IsHot = true;
                }
                else
                {
                    base.OnMouseUp(e);
                }
                if (e.Button == MouseButtons.Right)
                {
                    ((XRibbonElement)Parent).PerformRightClick(e);
                }
            }
            
            /// <summary>
            /// Children start as icon then text. Example: ImageAfterText sets horizontal and moves
            /// the icon to the end, giving text then icon; ImageBeforeText moves text to the end,
            /// giving icon then text. Any other relation just switches to horizontal without
            /// reordering. Each move happens only when the element to move is first, so repeated
            /// calls leave the order unchanged.
            /// </summary>
            public void SetTextImageRelation(GalleryItemTextImageRelation relation)
            {
                // For ImageAboveText the text element is moved to the end of the list so it comes after
                // the icon in the vertical stack.
                if (relation == GalleryItemTextImageRelation.ImageAboveText)
                {
                    this.Orientation = Orientation.Vertical;
                    if (this.Children[0] == _textElement)
                    {
                        this.Children.Remove(_textElement);
                        this.Children.Add(_textElement);
                    }
                }
                else
                {
                    this.Orientation = Orientation.Horizontal;
                }
                // Reordering only makes sense with at least two children.
                if (this.Children.Count > 1)
                {
                    if (relation == GalleryItemTextImageRelation.ImageAfterText &&
                        this.Children[0] == _iconElement)
                    {
                        this.Children.Remove(_iconElement);
                        this.Children.Add(_iconElement);
                    }
                    
                    if (relation == GalleryItemTextImageRelation.ImageBeforeText &&
                        this.Children[0] == _textElement)
                    {
                        this.Children.Remove(_textElement);
                        this.Children.Add(_textElement);
                    }
                }
            }

            /// <summary>
            /// References kept so reordering can find the icon and text among Children whatever
            /// their current order.
            /// </summary>
            private IconElementWithStates _iconElement;
            private C1.Framework.TextElement _textElement;
        }
    }
}
