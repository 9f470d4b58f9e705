/*
 * Implements the application button that opens the backstage view. It is a drop-down element whose
 * button holds an icon, a text and an arrow child, all hidden at first, and whose popup is an
 * XBackstageViewPane inside a BackstageViewPopupForm. Initialize builds the children.
 * ApplyStyleSet sizes the button from the current style set, measures the text and drops the icon
 * to small size, while the Text setter and UpdateContent keep child visibility in step with
 * content. The pane made by CreateDropDownPane is kept in XBackstageViewPane and serves key tips
 * and LeftWidth, so those members need the pane to exist first. UpdateStyle picks brushes and text
 * colors from the enabled, dropped-down and hot state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;

using C1.Framework;

namespace C1.Win.Ribbon
{
    internal class XBackstageView : XRibbonDropDownBase
    {
        IconElementWithStates _iconElement;
        RibbonTextElement _textElement;
        ImageElement _arrowElement;

        internal XBackstageView(IRibbonItem ribbonItem) : base(ribbonItem)
        {
        }

        protected override void Initialize()
        {
            base.Initialize();

            // The three children are added to DropDownButton in icon, text, arrow order and start
            // hidden; UpdateContent, UpdateIconElement and the Text setter later decide which of
            // them show.
            _iconElement = new IconElementWithStates(RibbonItem);
            DropDownButton.Children.Add(_iconElement);
            _iconElement.Visible = false;

            _textElement = new RibbonTextElement(null);
            DropDownButton.Children.Add(_textElement);
            _textElement.Visible = false;

            _arrowElement = new ImageElement();
            DropDownButton.Children.Add(_arrowElement);
            _arrowElement.Visible = false;

            // DropDownButton joins this element only after its own children are in place.
            this.Children.Add(DropDownButton);
        }

        internal override void Dispose()
        {
            base.Dispose();
        }

        internal override bool IsDraggable
        {
            get
            {
                return false;
            }
        }

        internal override bool SupportsImageProperty()
        {
            return true;
        }

        internal override bool SupportsLargeImage()
        {
            return true;
        }

        internal override System.Drawing.Point GetKeyTipLocation(System.Drawing.Size size, System.Drawing.Rectangle rc)
        {
            // Centers the key tip horizontally in rc; for example rc at X 0, width 40 and a key
            // tip 20 wide gives x = (40 - 20) / 2 + 0 = 10.
            var x = (rc.Width - size.Width) / 2 + rc.X;
            int y;
            XRibbon r = this.XRibbon;
            // With no ribbon or outside TopAppMenuMode the tip sits at three quarters of the
            // height plus one pixel, so for a height of 30 at Y 0, y = 90 / 4 + 1 = 23 (integer
            // division); in TopAppMenuMode it sits at two thirds, 20, less one scaled pixel.
            if (r == null || !r.TopAppMenuMode)
                y = rc.Height * 3 / 4 + rc.Y + 1;
            else
                y = rc.Height * 2 / 3 + rc.Y - 1.Scale();
            return new System.Drawing.Point(x, y);
        }

        internal override void EnumerateKeyTipElements(List<IKeyTipOwner> list)
        {
            // Items are listed before ExtraItems, so key tips keep that order; this needs the pane
            // from CreateDropDownPane, or XBackstageViewPane is null here.
            RibbonUtil.EnumKeyTipElements(list, this.XBackstageViewPane.GetElements(ItemListType.Items));
            RibbonUtil.EnumKeyTipElements(list, this.XBackstageViewPane.GetElements(ItemListType.ExtraItems));
        }

        protected override System.Windows.Forms.AccessibleRole AccRole
        {
            get { return System.Windows.Forms.AccessibleRole.ButtonDropDownGrid; }
        }

        protected override string AccName
        {
            get
            {
                // An empty text falls back to a fixed accessible name; otherwise the hot-key
                // prefix is stripped from the display text.
                if (this.Text.Length <= 0)
                    return "Application Button";

                return Util.RemoveHotKeyPrefix(this.Text);
            }
        }

        protected override string AccDefaultAction
        {
            get
            {
                return "Press";
            }
        }

        /// <summary>
        /// Set only by CreateDropDownPane, and null until that has run.
        /// </summary>
        internal XBackstageViewPane XBackstageViewPane
        {
            get;
            private set;
        }

        #region Image, text, and arrow

        internal void UpdateContent()
        {
            // The text child shows only for non-empty text, while the arrow child is made visible;
            // ApplyStyleSet hides the arrow again, so the later of the two calls decides.
            _textElement.Visible = _textElement.Text.Length > 0;
            _arrowElement.Visible = true;
            SwitchToSmallImage();
        }

        internal bool HasImage
        {
            get
            {
                // By default we get s_defaultImage
                return _iconElement.IsDefaultImage == false;
            }
        }

        protected void UpdateIconElement()
        {
            _iconElement.Visible = HasImage;
        }

        internal string Text
        {
            get
            {
                return _textElement.Text;
            }
            set
            {
                // Null is stored as an empty string, and nothing changes when the value equals the
                // current text, which avoids measuring the text again.
                if (value == null)
                    value = string.Empty;
                if(this.Text != value)
                {
                    _textElement.Text = value;
                    _textElement.Visible = value.Length > 0;
                    SetPreferredTextWidth();
                }
            }
        }

        #endregion

        #region LeftWidth
        internal int LeftWidth
        {
            get
            {
                // Reads and writes go straight through to the pane, so it must already exist.
                return this.XBackstageViewPane.LeftWidth;
            }
            set
            {
                this.XBackstageViewPane.LeftWidth = value;
            }
        }
        #endregion

        internal void TestForDoubleClick()
        {
            // Ticks are 100 ns units and DoubleClickTime is in milliseconds, so 10000 ticks make
            // one millisecond; with a 500 ms setting the window is 5,000,000 ticks. DropDownTick
            // must hold a UTC tick count for this comparison to hold.
            if (DateTime.UtcNow.Ticks - this.DropDownTick <
                10000L * System.Windows.Forms.SystemInformation.DoubleClickTime)
                DoubleClickElement();
        }

        internal override System.Drawing.Image GetActualImage()
        {
            return _iconElement.GetActualImage();
        }

        #region Key tip
        internal override string GetItemKeyLabel()
        {
            // The key tip label is the button's display text.
            return Text;
        }
        #endregion

        #region Popup
        internal override XRibbonDropDownPane CreateDropDownPane()
        {
            // The pane is kept here as well as returned so that key tips and LeftWidth can reach
            // it later.
            this.XBackstageViewPane = new XBackstageViewPane(this);
            return this.XBackstageViewPane;
        }

        internal override BasePopupForm CreatePopupForm()
        {
            return new BackstageViewPopupForm(this);
        }
        #endregion

        #region Events

        internal override void DoubleClickElement()
        {
            base.DoubleClickElement();
            RaiseDoubleClick();
        }
        #endregion

        #region Style
        protected override bool UpdateStyle(DynamicStyle ds, Element te)
        {
            // Returns true only for the three app-button style names it handles; any other name
            // returns false and leaves ds unchanged.
            XStyleSet xss = (XStyleSet)ds.Owner;
            RibbonStyle rs = xss.RibbonStyle;
            StyleColorSet cs = rs.ColorSet;
            StyleBrushSet bs = rs.BrushSet;
            switch (ds.Name)
            {
                case nameof(XAppMenuStyles.AppButton):
                    // Order of checks gives precedence: disabled, then dropped down, then hot,
                    // then the normal brush.
                    if (IsEnabled == false)
                    {
                        ds.BackBrushProvider = bs.GetBrushProvider(StyleBrush.AppButtonDisabled);
                    }
                    else if (IsDroppedDown)
                        ds.BackBrushProvider = bs.GetBrushProvider(StyleBrush.AppButtonPressed);
                    else if (IsHot)
                        ds.BackBrushProvider = bs.GetBrushProvider(StyleBrush.AppButtonHot);
                    else
                        ds.BackBrushProvider = bs.GetBrushProvider(StyleBrush.AppButton);
                    break;
                case nameof(XAppMenuStyles.AppButtonText):
                    if (IsEnabled == false)
                        ds.ForeColor = cs[StyleColor.AppButtonDisabledText];
                    else if (IsDroppedDown)
                        ds.ForeColor = cs[StyleColor.AppButtonPressedText];
                    else if (IsHot)
                        ds.ForeColor = cs[StyleColor.AppButtonHotText];
                    else
                        ds.ForeColor = cs[StyleColor.AppButtonText];
                    break;
                case nameof(XAppMenuStyles.AppButtonImage):
                    // The image style always takes the normal text color, whatever the button
                    // state.
                    ds.ForeColor = cs[StyleColor.AppButtonText];
                    break;
                default:
                    return false;
            }
            return true;
        }
        #endregion

        #region Change size
        internal override void SwitchToSmallImage()
        {
            // 16 is scaled for the current display before resizing, and visibility is refreshed
            // afterwards because the image may have changed.
            int size = 16.Scale();
            _iconElement.ChangeSize(new System.Drawing.Size(size, size));
            UpdateIconElement();
        }

        /// <summary>
        /// Empty: this element has no medium size, so only the small 16 and large 32 sizes apply.
        /// </summary>
        internal virtual void SwitchToMediumImage()
        {
        }

        internal virtual void SwitchToLargeImage()
        {
            int size = 32.Scale();
            _iconElement.ChangeSize(new System.Drawing.Size(size, size));
            UpdateIconElement();
        }
        #endregion

        protected void UpdateImages(RibbonStyle rs, StyleImagePalette pal = StyleImagePalette.RibbonItem)
        {
            System.Drawing.Color c = System.Drawing.Color.Transparent;
            // Transparent has alpha 0, so without a style, or with a transparent palette color,
            // the icon keeps its current ForeColor.
            if (rs != null)
                c = rs.GetPaletteColor(pal);
            if (c.A != 0) _iconElement.Style.ForeColor = c;
            _iconElement.ShowAsMonochrome = ShowAsMonochrome.OnMatchedControlColor;
            var icons = GetIconSet();
            // The icon set is registered for the Normal visual state, and visibility is refreshed
            // only when a set exists.
            if (icons != null)
            {
                _iconElement.AddVisualStateGroup(IconVisualState.Normal, icons);
                UpdateIconElement();
            }
            _iconElement.AllowImageScaling = this.AllowImageScaling;
        }


        private void SetPreferredTextWidth()
        {
            // Without a ribbon control no style set is reachable, so the width stays as it was.
            if (RibbonItem.RibbonControl != null)
            {
                XStyleSet xss = ((C1Ribbon)RibbonItem.RibbonControl).XRibbon.XStyleSet;
                Style s = xss[XAppMenuStyles.AppButtonText];
                System.Drawing.Size sz = System.Windows.Forms.TextRenderer.MeasureText(Text, s.Font);
                Style s2 = xss[XAppMenuStyles.AppButtonHotText];
                System.Drawing.Size sz2 = System.Windows.Forms.TextRenderer.MeasureText(Text, s2.Font);
                // The text is measured in both the normal and the hot font and the wider result is
                // kept, so the width fits the text in either state; the winning style's Inflate
                // adds its spacing before scaling.
                if (sz2.Width > sz.Width)
                {
                    s = s2;
                    sz = sz2;
                }

                sz = s.Inflate(sz);
                _textElement.Width = sz.Width.Scale();
            }
        }

        #region ApplyStyleSet
        internal override void ApplyStyleSet(XStyleSet xss)
        {
            RibbonStyle rs = xss.RibbonStyle;
            UpdateImages(rs);

            C1Ribbon ribbon = (C1Ribbon)RibbonItem.RibbonControl;
            // The button height comes from one of two style constants, chosen by whether the tab
            // header row is hidden.
            Height = rs.ConstSet[ribbon.HideTabHeaderRow ? StyleConst.AppButtonTabConnectedHeight : StyleConst.AppButtonTabHeight];
            Style = xss[XCommonStyles.SpreadContents];
            _iconElement.Style = xss[XAppMenuStyles.AppButtonImage];
            _textElement.Height = -1;
            _textElement.Style = xss[XAppMenuStyles.AppButtonText];
            SetPreferredTextWidth();

            // The arrow is hidden here whatever UpdateContent set earlier.
            _arrowElement.Visible = false;
            DropDownButton.Style = xss[XAppMenuStyles.AppButton];
            DropDownButton.Height = -1;
            DropDownButton.Width = -1;
            // The popup is restyled only while open; its back color is made fully opaque and the
            // window buttons, if any, take the new style set.
            if (IsDroppedDown)
            {
                PopupForm.BackColor = Util.MakeOpaque(rs.ColorSet[StyleColor.DropDownBackground]);
                this.XBackstageViewPane?.WindowButtons?.ApplyStyleSet(xss);
            }
            SwitchToSmallImage();
        }
        #endregion

        protected override void OnStateChanged(Element.ElementFlags oldFlags)
        {
            base.OnStateChanged(oldFlags);

            // The XOR is true only when the design-mode state now differs from the flag in
            // oldFlags, so the ribbon control is updated only on a design-mode switch.
            if (RibbonItem != null && ((IsDesignMode() ^ ((oldFlags & Element.ElementFlags.IsInDesignMode) == Element.ElementFlags.IsInDesignMode) ? true : false)))
            {
                var xrc = RibbonItem.RibbonControl;
                if (xrc != null)
                    xrc.Update(true, true);
            }
        }

        internal virtual void RaiseDoubleClick()
        {
            // The double click reaches the public item only when RibbonItem is a C1BackstageView;
            // otherwise nothing is raised.
            C1BackstageView backstage = RibbonItem as C1BackstageView;

            if (backstage != null)
                backstage.RaiseDoubleClick();
        }
        internal void RefreshBounds()
        {
            // Bounds are refreshed only while the popup is open.
            if (IsDroppedDown)
            {
                this.PopupForm?.RefreshBounds();
            }
        }
    }
}
