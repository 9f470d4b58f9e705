/*
 * Builds a gallery's filter drop-down: a button showing the current group name above a down arrow,
 * whose pane is refilled each time it opens. ClickDropDown rebuilds the pane with an "all" entry
 * plus one check-box button per visible group of the owning RibbonGallery. UpdateSelectedGroup
 * then sets the caption and presses the button whose Tag equals the gallery's SelectedGroupName.
 * Clicking a filter button writes its Tag back to SelectedGroupName, refreshes the caption and
 * pressed state, and has the gallery popup recompute its bounds. The pane is stored by
 * CreateDropDownPane, and both ClickDropDown and UpdateSelectedGroup read it.
 */
using System;
using System.Windows.Forms;
using C1.Framework;
using System.Drawing;
using System.Linq;

namespace C1.Win.Ribbon 
{
    /// <summary>
    /// Represents the drop-down button element displaying the current filter and containing the filter buttons.
    /// </summary>
    internal class XRibbonGalleryFilter : XRibbonDropDownBase
    {
        /// <summary>
        /// The main content of the drop-down button.
        /// </summary>
        private RibbonTextElement _textElement;

        /// <summary>
        /// Pane created in CreateDropDownPane; its Items are rebuilt on each ClickDropDown and read
        /// by UpdateSelectedGroup.
        /// </summary>
        private XRibbonMenuPane _pane;

        /// <summary>
        /// The arrow on the right side of the drodown button.
        /// </summary>
        protected ImageElement _arrowElement;

        /// <summary>
        /// Cell of the row panel showing the drop-down arrow.
        /// </summary>
        protected RowPanel _bottomCell;

        internal XRibbonGalleryFilter(IRibbonItem ribbonItem)
            : base(ribbonItem)
        {
        }

        /// <summary>
        /// 初始化 C1.Win.Ribbon.XRibbonGalleryFilter 类的新实例。
        /// </summary>       
        protected override void Initialize()
        {
            base.Initialize();

            _textElement = new RibbonTextElement(null);

            _arrowElement = new ImageElement();
            _bottomCell = new RowPanel();
            // The text and the arrow cell go inside DropDownButton, which is the child added to
            // this element and is also what ContentElement returns.
            DropDownButton.Children.Add(_textElement);
            DropDownButton.Children.Add(_bottomCell);
            Children.Add(DropDownButton);

            _bottomCell.Children.Add(_arrowElement);
        }

        /// <summary>
        /// Текст кнопки.
        /// </summary>
        internal string Text
        {
            get { return _textElement.Text; }
            set { _textElement.Text = value; }
        }

        /// <summary>
        /// 处理 Hot 状态更改。
        /// </summary>
        internal override void OnHotChanged()
        {
            ProcessHotChanged();
        }

        internal override Element ContentElement
        {
            get
            {
                return DropDownButton;
            }
        }

        internal override XRibbonDropDownPane CreateDropDownPane()
        {
            _pane = new XRibbonMenuPane(this);
            return _pane;
        }

        internal override BasePopupForm CreatePopupForm()
        {
            return new MenuPopupForm(this);
        }

        protected override bool UpdateStyle(DynamicStyle ds, Element te)
        {
            // The style owner must be an XStyleSet, or the cast throws.
            RibbonStyle rs = ((XStyleSet)ds.Owner).RibbonStyle;
            StyleColorSet cs = rs.ColorSet;
            
            switch (ds.Name)
            {
                case "SmallButton":
                    {
                        // Dropped-down takes precedence over hot; with neither state,
                        // BackBrushProvider is left as it is.
                        if (IsDroppedDown)
                        {
                            ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Pressed);
                        }
                        else if (DropDownButton.IsHot)
                        {
                            ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Hot);
                        }
                        
                        break;
                    }

                case "CenteredText":
                    {
                        // The disabled color wins over every other state, so a disabled filter
                        // that is dropped down still uses DisabledText.
                        if (IsEnabled)
                        {
                            if (IsDroppedDown)
                            {
                                ds.ForeColor = cs[StyleColor.PressedText];
                            }
                            else if (DropDownButton.IsHot)
                            {
                                ds.ForeColor = cs[StyleColor.HotText];
                            }
                            else
                            {
                                ds.ForeColor = cs[StyleColor.Text];
                            }
                        }
                        else
                        {
                            ds.ForeColor = cs[StyleColor.DisabledText];
                        }

                        break;
                    }
                case "DropDownArrow":
                    {
                        StyleColor sc;

                        // Unlike the text, the dropped-down and hot states are checked before
                        // enabled, so the disabled arrow color applies only when the button is
                        // neither.
                        if (IsDroppedDown)
                        {
                            sc = StyleColor.DropDownArrowPressed;
                        }
                        else if (DropDownButton.IsHot)
                        {
                            sc = StyleColor.DropDownArrowHot;
                        }
                        else
                        {
                            sc = IsEnabled ? StyleColor.DropDownArrow : StyleColor.DropDownArrowDisabled;
                        }

                        ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.SmallArrowDown,
                            cs[sc], false);

                        break;
                    }

                default:
                    return false;
            }

            // True only for the three style names handled above.
            return true;
        }

        internal override void ApplyStyleSet(XStyleSet xss)
        {
            RibbonStyle rs = xss.RibbonStyle;
            // Any direct Image is cleared, because the arrow glyph is supplied as BackImage in the
            // DropDownArrow case of UpdateStyle.
            _arrowElement.Image = null;
            Style = xss[XCommonStyles.FarHContents];
            DropDownButton.Style = xss[XElementStyles.SmallButton];
            _textElement.Style = xss[XCommonStyles.CenteredText];
            _arrowElement.Style = xss[XCommonStyles.DropDownArrow];
            _bottomCell.Style = xss[XElementStyles.Text2ArrowCell];

            // The text height is the font height inflated by the text style. The arrow takes that
            // same height, and its width is the small down-arrow glyph width inflated by the arrow
            // style.
            _textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);
            _arrowElement.Width = _arrowElement.Style.InflateWidth(
                rs.GlyphSet.GetSize(StyleGlyph.SmallArrowDown).Width);
            _arrowElement.Height = _textElement.Height;

        }
        internal override void ClickDropDown()
        {
            // Handlers are detached from the previous buttons before Clear, so discarded buttons
            // no longer change the gallery's group. Every pane item must be a FilterButton for
            // this cast.
            foreach (object item in _pane.Items)
            {
                ((FilterButton)item).ElementClicked -= Button_ElementClicked;
            }
            _pane.Items.Clear();

            RibbonGallery gallery = (RibbonGallery)RibbonItem;
            FilterButton val;

            // The first entry means "all". Its Tag is string.Empty, which matches
            // SelectedGroupName when SelectedGroupName is string.Empty.
            val = new FilterButton(RibbonItem)
            {
                Visible = false,
                Text = Localization.Strings.MiscStrings.GalleryFilterAll,
                Tag = string.Empty
            };
            val.Visible = true;
            val.ElementClicked += Button_ElementClicked;
            _pane.Items.Add(val);

            // There is one button per distinct GroupName among visible items with a non-empty
            // group, in order of first appearance. Each gallery item is cast to RibbonGalleryItem.
            // Example: items grouped Shapes, Lines and Shapes, plus a hidden Arrows item and an
            // ungrouped item, give the entries All, Shapes and Lines.
            foreach (var group in from RibbonGalleryItem item in gallery.Items
                                  where item.Visible && !string.IsNullOrEmpty(item.GroupName)
                                  group item by item.GroupName)
            {
                val = new FilterButton(RibbonItem)
                {
                    Visible = false,
                    Text = group.Key,
                    Tag = group.Key
                };
                val.Visible = true;
                val.ElementClicked += Button_ElementClicked;
                _pane.Items.Add(val);
            }

            // The caption and pressed state are set before the base class opens the drop-down.
            UpdateSelectedGroup();

            base.ClickDropDown();
        }

        private void Button_ElementClicked(object sender, EventArgs e)
        {
            var gallery = (RibbonGallery)RibbonItem;
            // The Tag is the group name, or empty for the "all" entry; a null Tag is treated the
            // same as empty.
            var filter = (sender as XRibbonToggleButton).Tag?.ToString();

            // A null or empty filter stores string.Empty, so the "all" button's empty Tag matches
            // afterwards.
            if (!string.IsNullOrEmpty(filter))
            {
                gallery.XRibbonGallery.SelectedGroupName = filter;
            }
            else
            {
                gallery.XRibbonGallery.SelectedGroupName = string.Empty;
            }

            UpdateSelectedGroup();
            // The gallery popup bounds are recomputed after each filter change.
            RefreshPopupHeight();
        }

        private void RefreshPopupHeight()
        {
            // This is the gallery's own drop-down popup, which must be a GalleryPopupForm.
            // IgnoreWidth is set before RefreshBounds is called.
            GalleryPopupForm popupForm = (((RibbonGallery)RibbonItem).XRibbonDropDownBase.PopupForm) as GalleryPopupForm;
            popupForm.IgnoreWidth = true;
            popupForm.RefreshBounds();
        }

        internal void UpdateSelectedGroup()
        {
            // A null or empty group shows the localized "all" caption; otherwise the caption is
            // the group name itself.
            string group = ((RibbonGallery)RibbonItem).XRibbonGallery.SelectedGroupName;
            if (!string.IsNullOrEmpty(group))
            {
                Text = group;
            }
            else
            {
                Text = Localization.Strings.MiscStrings.GalleryFilterAll;
            }

            // Only buttons whose Tag equals the group are pressed here. For example, after the
            // "all" entry is clicked, SelectedGroupName is string.Empty and the "all" button's
            // empty Tag matches.
            foreach (FilterButton item in _pane.Items)
            {
                if (item.Tag?.ToString() == group)
                {
                    item.Pressed = true;
                }
            }
        }

        /// <summary>
        /// A check-box pane entry whose Tag carries the group name. It keeps the gallery so it can
        /// reach the gallery popup during clicks.
        /// </summary>
        private class FilterButton : XRibbonCheckBox
        {
            private RibbonGallery _gallery;

            internal FilterButton(IRibbonItem ribbonItem) :
                base(ribbonItem)
            {
                _gallery = ribbonItem as RibbonGallery;
            }

            internal override void DoClick()
            {
                // NoHideOnItemClick is held true only while base.DoClick runs, and is then set
                // back to false.
                _gallery.XRibbonGallery.PopupForm.NoHideOnItemClick = true;
                base.DoClick();
                _gallery.XRibbonGallery.PopupForm.NoHideOnItemClick = false;
            }

            protected override bool UpdateStyle(DynamicStyle ds, Element te)
            {
                RibbonStyle rs = ((XStyleSet)ds.Owner).RibbonStyle;
                StyleColorSet cs = rs.ColorSet;
                switch (ds.Name)
                {
                    case "SmallButton":
                        {
                            // Only the hot state gets a brush; otherwise the SmallButton
                            // background is left unchanged.
                            if (IsHot)
                            {
                                ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Hot);
                            }

                            break;
                        }

                    case "CheckBoxImage":
                        {
                            // The scaled one-pixel border is set in every state. The border brush,
                            // background and check-mark glyph are applied only when Pressed.
                            ds.Border = Util.ThickScale(1);
                            if (Pressed)
                            {
                                ds.BorderBrush = cs.GetBrush(StyleColor.CheckBoxBorder);
                                ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.CheckBox);
                                ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.CheckMark,
                                    cs[StyleColor.CheckMark], false);
                            }

                            break;
                        }

                    default:
                        {
                            // Other style names are passed to XRibbonCheckBox.UpdateStyle instead
                            // of returning false.
                            return base.UpdateStyle(ds, te);
                        }
                }

                return true;
            }

            internal override void ApplyStyleSet(XStyleSet xss)
            {
                RibbonStyle rs = xss.RibbonStyle;

                Style = xss[XCommonStyles.SpreadContents];

                // Clears the inner button's pressed flag each time a style set is applied.
                _button.IsPressed = false;

                Element checkboxImage = CheckButton.CheckboxImageElement;
                checkboxImage.Style = xss[XElementStyles.CheckBoxImage];

                // The box size is the style constant plus the margins. For example, a CheckBoxSize
                // of 16 with margins totalling 4 gives a width of 20.
                checkboxImage.Width = rs.ConstSet[StyleConst.CheckBoxSize] +
                    checkboxImage.Style.Margins.Width;
                checkboxImage.Height = rs.ConstSet[StyleConst.CheckBoxSize] +
                    checkboxImage.Style.Margins.Height;

                _textElement.Style = xss[XCommonStyles.NormalText];
                // The icon is hidden, so each entry shows only the check box and its text.
                _iconElement.Visible = false;

                Height = rs.ConstSet[StyleConst.SmallItemHeight];
                _textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);
                Button.Style = xss[XElementStyles.SmallButton];
            }
        }
    }
}
