/*
 * Wraps a WinForms TextBox as a ribbon element with an optional icon and label, and restyles and
 * lays it out according to where it is hosted: QAT or top/bottom bar, the more-simplified panel, a
 * group or tool/config bar, or the status bar. Initialize builds the child tree and hooks the
 * inner TextBox events, so it must run before any member that touches the fields. An edit session
 * runs through those events. Gaining focus records the current text as the baseline, and typing
 * marks the text as changed, pushes it to the item's shared text box and raises TextChanged. Enter
 * or losing focus commits, while Escape restores the baseline. Tooltips are registered on the
 * inner TextBox through the hosting view's tooltip component and moved when that view or the
 * TextBox parent changes.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using C1.Framework;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// All three element fields are created in Initialize rather than the constructor.
    /// UpdateBackground is the only member here that checks one of them for null.
    /// </summary>
    internal class XRibbonTextBox : XRibbonMediumElement, IMnemonicElement, IKeyTipOwner, ITextBoxHolder
    {
        /// <summary>
        /// Hidden until Label is set to non-empty text. GetLabelRect returns Rectangle.Empty while
        /// it is hidden.
        /// </summary>
        private RibbonTextElement    _labelElement;
        private SizableTextBoxElement _textBoxElement;
        /// <summary>
        /// Row panel that holds the text box element. When the label is shown inside a group,
        /// UpdateGroupSizing puts the scaled GapBeforeTextArea in its left margin.
        /// </summary>
        private TextBoxPanel _textBoxPanel;

        /// <summary>
        /// Only Center and Right change the applied text style in ApplyStyleSet. Any other value
        /// uses the shared BoxText style unchanged.
        /// </summary>
        private HorizontalAlignment   _textAlign;
        private int _gapBeforeTextArea;

        private string _keyTip = string.Empty;

        /// <summary>
        /// The view whose tooltip component currently holds this TextBox's tooltip. It is
        /// remembered so that registration can be cleared when the host view changes or the tooltip
        /// becomes empty.
        /// </summary>
        private XView   _toolTipHolder;
        /// <summary>
        /// Baseline text, taken when focus is gained and again on each commit. OnCancelChanges
        /// restores it.
        /// </summary>
        private string _previousText;

        internal XRibbonTextBox(IRibbonItem ribbonItem) : base(ribbonItem) { }

        /// <summary>
        /// Child order is icon, label, then the panel with the text box element inside it.
        /// SetupDefaultMode rebuilds this same order. Leave and LostFocus both go to
        /// TextBox_LostFocus, which tolerates a second call: the commit is skipped once TextChanged
        /// is cleared, and the lost-focus event is raised only while HasFocus is still set.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            _labelElement   = new RibbonTextElement(null);
            _textBoxElement = new SizableTextBoxElement(this);
            _textBoxPanel = new TextBoxPanel(this);
            this.Children.Add(IconElement);
            this.Children.Add(_labelElement);
            this.Children.Add(_textBoxPanel);
            _textBoxPanel.Children.Add(_textBoxElement);

            _labelElement.Visible = false;

            Control ctrl = _textBoxElement.TextBox;
            ctrl.TextChanged  += TextBox_TextChanged;
            ctrl.GotFocus     += TextBox_GotFocus;
            ctrl.Leave        += TextBox_LostFocus;
            ctrl.LostFocus    += TextBox_LostFocus;
            ctrl.KeyDown      += TextBox_KeyDown;
            ctrl.KeyPress     += TextBox_KeyPress;
            ctrl.KeyUp        += TextBox_KeyUp;
            ctrl.MouseDown    += TextBox_MouseDown;
            ctrl.MouseUp      += TextBox_MouseUp;
            ctrl.ParentChanged += TextBox_ParentChanged;
        }

#region IMnemonicElement Members

        /// <summary>
        /// Moves focus into the text box with all text selected, and reports the mnemonic as
        /// handled.
        /// </summary>
        bool IMnemonicElement.HandleMnemonic()
        {
            _textBoxElement.FocusAndSelectAll();
            return true;
        }

#endregion

#region IKeyTipOwner Members

        string IKeyTipOwner.GetKeyTip()
        {
            return GetFinalKeyTip();
        }

        Point IKeyTipOwner.GetLocation(Size size, Rectangle rc)
        {
            return GetKeyTipLocation(size, rc);
        }

        /// <summary>
        /// Focuses the text box with all text selected, and returns no further key-tip generator.
        /// </summary>
        IKeyTipGenerator IKeyTipOwner.PerformAction()
        {
            _textBoxElement.FocusAndSelectAll();
            return null;
        }

        internal string KeyTip
        {
            get { return _keyTip; }
            set { _keyTip = value; }
        }

        internal override string GetItemKeyTip()
        {
            return _keyTip;
        }

        internal override string GetItemKeyLabel()
        {
            return Label;
        }

#endregion

#region ITextBoxHolder Members

        bool ITextBoxHolder.Focused => Focused;

        /// <summary>
        /// Cast to the concrete RibbonItem; this assumes the item passed to the constructor is one.
        /// </summary>
        RibbonItem ITextBoxHolder.RibbonItem
        {
            get { return (RibbonItem)RibbonItem; }
        }

#endregion

        protected override AccessibleRole AccRole
        {
            get { return AccessibleRole.Grouping; }
        }

        protected override string AccName
        {
            // Strips the hot-key prefix from the label. With an empty label it falls back to the
            // base name.
            get { return (Label.Length > 0) ? Util.RemoveHotKeyPrefix(Label) : base.AccName; }
        }

        protected override string AccValue
        {
            get { return ((RibbonTextBox) RibbonItem).Text; }
            // Writes to the item only when the element is enabled and either visible or
            // auto-hidden; otherwise the assignment is silently ignored.
            set
            {
                if (IsEnabled && (IsVisible || AutoHidden))
                    ((RibbonTextBox) RibbonItem).Text = value;
            }
        }

        protected override ArrayList AccChildren
        {
            // Only the text box element is exposed as an accessible child; the icon and label are
            // not.
            get { return new ArrayList {_textBoxElement}; }
        }

        internal TextBox TextBox
        {
            get { return _textBoxElement.TextBox; }
        }

        internal bool ReadOnly
        {
            get { return _textBoxElement.ReadOnly; }
            set { _textBoxElement.ReadOnly = value; }
        }

        internal override string ToolTip
        {
            get { return base.ToolTip; }
            set
            {
                // Does nothing when the value is unchanged. If the host view differs from the one
                // holding the current registration, that registration is cleared first. The new
                // text is then registered on the current host if it shows tooltips, and the holder
                // is kept only for non-empty text. For example, setting "" calls
                // SetToolTipInt(TextBox, "") and leaves _toolTipHolder null.
                if (base.ToolTip != value)
                {
                    base.ToolTip = value;

                    XView holder = HostControl as XView;
                    if (holder != _toolTipHolder && _toolTipHolder != null)
                    {
                        if (_toolTipHolder.ShowToolTips)
                            _toolTipHolder.EffectiveTooltip.SetToolTipInt(TextBox, null);

                        _toolTipHolder = null;
                    }

                    if (holder != null && holder.ShowToolTips)
                    {
                        holder.EffectiveTooltip.SetToolTipInt(TextBox, value);

                        if (!string.IsNullOrEmpty(value))
                            _toolTipHolder = holder;
                        else
                            _toolTipHolder = null;
                    }
                }
            }
        }
        
        internal string Label
        {
            get { return _labelElement.Text; }
            set 
            {
                // Label visibility follows whether the text is non-empty, and the theme is
                // reapplied so styles and heights are recomputed. A non-null string is expected,
                // since Length is read.
                if (_labelElement.Text != value)
                {
                    _labelElement.Text    = value;
                    _labelElement.Visible = value.Length > 0;
                    ReapplyTheme();
                }
            }
        }
        
        internal HorizontalAlignment TextAlign
        {
            get { return _textAlign; }
            set
            {
                if (_textAlign != value)
                {
                    _textAlign = value;
                    ReapplyTheme();
                }
            }
        }
        
        internal int LabelWidth
        {
            // -1 reports an auto-width label. The setter compares against this getter, so setting
            // -1 while AutoWidth is on is a no-op; any other change writes Width and relays out.
            get { return _labelElement.AutoWidth ? -1 : _labelElement.Width; }
            set
            {
                if (LabelWidth != value)
                {
                    _labelElement.Width = value;
                    UpdateControlLayout();
                }
            }
        }
        
        internal int GapBeforeTextArea
        {
            get { return _gapBeforeTextArea; }
            set
            {
                // A relayout happens only on a real change. The gap itself is applied as a panel
                // margin during UpdateGroupSizing.
                if (_gapBeforeTextArea != value)
                {
                    _gapBeforeTextArea = value;
                    UpdateControlLayout();
                }
            }
        }
        
        internal int TextAreaWidth
        {
            get { return _textBoxElement.TextAreaWidth; }
            set
            {
                if (_textBoxElement.TextAreaWidth != value)
                {
                    _textBoxElement.TextAreaWidth = value;
                    UpdateControlLayout();
                }
            }
        }
        
        internal string CueBanner
        {
            get { return _textBoxElement.CueBanner; }
            set
            {
                _textBoxElement.CueBanner = value;
            }
        }

        /// <summary>
        /// Raising InternalTextChange around the assignment makes TextBox_TextChanged skip its
        /// work. Programmatic text therefore does not mark the edit as changed, is not pushed back
        /// to the shared text box, and raises no TextChanged.
        /// </summary>
        internal void SetTextInternally(string text)
        {
            InternalTextChange = true;
            TextBox.Text = text;
            InternalTextChange = false;
        }

        /// <summary>
        /// Only invalidates; background colours come from UpdateStyle, which reads HasFocus and
        /// IsHot.
        /// </summary>
        internal override void UpdateBackground(bool invalidate)
        {
            if (_textBoxElement != null)
            {
                if (invalidate) Invalidate();
            }
        }

        internal override bool UpdateGroupSizing(GroupSizing sizing, XStyleSet xss)
        {
            // The label stays shown unless sizing includes SmallToCG while SupportedGroupSizing is
            // Any. Example: sizing has SmallToCG and support is Any, so enabled is false, the
            // label is hidden, and the hot-key-free label becomes the tooltip.
            bool enabled = (sizing & GroupSizing.SmallToCG) == 0 ||
                (SupportedGroupSizing != SupportedGroupSizing.Any);

            _labelElement.Visible = enabled && Label.Length > 0;
            if (enabled)
            {
                if (LabelInToolTip)
                {
                    ToolTip = string.Empty;
                    LabelInToolTip = false;
                }
            }
            else
            {
                // The label is copied into the tooltip only when the tooltip is empty or already
                // holds the label, so a tooltip set separately is not overwritten. When the label
                // becomes visible again, the tooltip is cleared only if it was the label.
                if (LabelInToolTip || ToolTip.Length == 0)
                {
                    ToolTip = Util.RemoveHotKeyPrefix(Label);
                    LabelInToolTip = true;
                }
            }

            var style = _textBoxPanel.Style;
            // The gap is used only while the label is shown. The margin is written and the panel
            // marked dirty only when its left value differs, which avoids repeated relayouts. The
            // method always returns true.
            var gap = enabled ? new Thickness(Util.Scale(_gapBeforeTextArea), 0, 0, 0) : Thickness.Empty;
            if (style != null)
            {
                if (style.Margins.Left != gap.Left)
                {
                    style.Margins = gap;
                    _textBoxPanel.SetDirty();
                }
            }
            return true;
        }

        protected override bool UpdateStyle(DynamicStyle ds, Element te)
        {
            // Text cases pass the computed colour through RaiseUpdatingItemStyle, and whatever the
            // handler leaves in args is applied. BoxText uses ForeColorEditor instead of
            // ForeColor.
            UpdatingItemStyleEventArgs args = new UpdatingItemStyleEventArgs(RibbonItem as RibbonItem)
                {IsEnabled = IsEnabled};

            StyleColorSet cs   = ((XStyleSet) ds.Owner).RibbonStyle.ColorSet;
            // Names not listed return false and leave ds unchanged.
            switch (ds.Name)
            {
                case "ButtonImage":
                case "ButtonImageFlip":
                case "InnerButtonImage":
                case "InnerButtonImageFlip":
                    ds.ForeColor = cs[StyleColor.Text];
                    return true;
                case "QatButtonImage":
                case "QatButtonImageFlip":
                    // QAT image colour depends on the host: title text in the top bar, popup text
                    // in the shevron, otherwise form item text.
                    if (IsHostedInTopBar)
                        ds.ForeColor = cs[StyleColor.FormActiveTitleText];
                    else
                        ds.ForeColor = cs[IsHostedInShevron
                                                     ? StyleColor.FormPopupText
                                                     : StyleColor.FormItemText];
                    return true;
                case "OuterButtonImage":
                case "OuterButtonImageFlip":
                    ds.ForeColor = cs[StyleColor.StatusBarText];
                    return true;
                case "ComboPanel":
                case "TextBoxPanel":
                    ds.Border = Util.ThickScale(1);
                    // The panel border is one scaled pixel. The disabled state takes priority over
                    // focus or hot, which take priority over the normal state.
                    if (!IsEnabled)
                    {
                        ds.BorderBrush       = cs.GetBrush(StyleColor.BoxDisabledBorder);
                        ds.BackBrushProvider = cs.GetBrushProvider(StyleColor.BoxDisabledBackground);
                    }
                    else if (HasFocus || IsHot)
                    {
                        ds.BorderBrush       = cs.GetBrush(StyleColor.BoxHotBorder);
                        ds.BackBrushProvider = cs.GetBrushProvider(StyleColor.BoxBackground);
                    }
                    else
                    {
                        ds.BorderBrush       = cs.GetBrush(StyleColor.BoxBorder);
                        ds.BackBrushProvider = cs.GetBrushProvider(StyleColor.BoxBackground);
                    }
                    return true;
                case "BoxText":
                    if (!IsEnabled)
                    {
                        args.ForeColorEditor = cs[StyleColor.BoxDisabledText];
                        ds.BackBrushProvider = cs.GetBrushProvider(StyleColor.BoxDisabledBackground);
                    }
                    else
                    {
                        args.ForeColorEditor = cs[StyleColor.BoxText];
                        ds.BackBrushProvider = cs.GetBrushProvider(StyleColor.BoxBackground);
                    }
                    ((RibbonItem) RibbonItem).RibbonControl.RaiseUpdatingItemStyle(args);
                    ds.ForeColor = args.ForeColorEditor;
                    return true;
                case "OuterText":
                case "OuterTextWithHotKey":
                    if (!IsEnabled)
                        args.ForeColor = cs[StyleColor.StatusBarDisabledText];
                    else
                        args.ForeColor = cs[StyleColor.StatusBarText];
                    ((RibbonItem) RibbonItem).RibbonControl.RaiseUpdatingItemStyle(args);
                    ds.ForeColor = args.ForeColor;
                    return true;
                case "NormalText":
                    if (!IsEnabled)
                        args.ForeColor = cs[StyleColor.DisabledText];
                    else
                        args.ForeColor = cs[StyleColor.Text];
                    ((RibbonItem) RibbonItem).RibbonControl.RaiseUpdatingItemStyle(args);
                    ds.ForeColor = args.ForeColor;
                    return true;
                case "ConfigText":
                    if (!IsEnabled)
                        args.ForeColor = cs[StyleColor.ToolBarDisabledText];
                    else
                        args.ForeColor = cs[StyleColor.ToolBarText];
                    ((RibbonItem) RibbonItem).RibbonControl.RaiseUpdatingItemStyle(args);
                    ds.ForeColor = args.ForeColor;
                    return true;
                case "QatText":
                    if (IsHostedInTopBar)
                        args.ForeColor = cs[IsEnabled ? StyleColor.FormActiveTitleText
                                                      : StyleColor.FormInactiveTitleText];
                    else if (!IsEnabled)
                        args.ForeColor = cs[StyleColor.FormItemDisabledText];
                    else
                        args.ForeColor = cs[StyleColor.FormItemText];
                    ((RibbonItem) RibbonItem).RibbonControl.RaiseUpdatingItemStyle(args);
                    ds.ForeColor = args.ForeColor;
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The host branches are tested in order and the first match wins, so an item in a
        /// top/bottom bar never reaches the group branch. If no branch matches, only the text style
        /// is updated. Each branch picks the child layout (menu item or default), the image
        /// palette, the element heights and styles, and the image size.
        /// </summary>
        internal override void ApplyStyleSet(XStyleSet xss)
        {
            RibbonStyle rs     = xss.RibbonStyle;

            // The shared style is cloned before its alignment is changed, so the style set's
            // BoxText style is left untouched.
            Style ts = xss[XComboEditStyles.BoxText];
            if (_textAlign == HorizontalAlignment.Center)
            {
                ts = ts.Clone();
                ts.HorizontalAlignment = Alignment.Center;
            }
            else if (_textAlign == HorizontalAlignment.Right)
            {
                ts = ts.Clone();
                ts.HorizontalAlignment = Alignment.Far;
            }
            _textBoxElement.Style = ts;

            bool hostedInGroup = IsHostedInGroup;
            Style s = null;

            // QAT and top/bottom bars use the default layout, QAT item height for the element and
            // panel, and small images.
            if (IsHostedInTopBottomBar)
            {
                // In QAT or Top/Bottom(scroll mode) StatusBarItems, configurable items are always the small par.
                if (IsMenuItem)
                    SetupDefaultMode();
                UpdateImages(rs, StyleImagePalette.FormItem);

                Height = rs.ConstSet[StyleConst.QatItemHeight];
                _labelElement.Style = xss[XQatStyles.QatText];
                _labelElement.Height = _labelElement.Style.InflateHeight(xss.TextFontHeight);

                Style = xss[XComboEditStyles.ComboEdit];
                IconElement.Style = xss[FlipImageRtl ? XQatStyles.QatButtonImageFlip
                                                             : XQatStyles.QatButtonImage];
                _textBoxPanel.Height        = rs.ConstSet[StyleConst.QatItemHeight];
                _textBoxPanel.Style         = xss[XComboEditStyles.TextBoxPanel];

                SwitchToSmallImage();
            }
            else if (IsHostedInMoreSimplifiedPanel)
            {
                if (!IsMenuItem)
                    SetupMenuItemMode();
                UpdateImages(rs, StyleImagePalette.RibbonItem);

                _labelElement.Style = xss[XCommonStyles.NormalText];
                int glyphWidth = Util.Scale(16);

                Height = rs.ConstSet[StyleConst.SmallItemHeight];
                _textBoxPanel.Height        = rs.ConstSet[StyleConst.SmallItemHeight];
                _labelElement.Height        = _labelElement.Style.InflateHeight(xss.TextFontHeight);

                Style = xss[XComboEditStyles.MorePaneComboBox];
                Height += Style.Padding.Height + Style.Margins.Height;

                ImageCell.Visible = true;
                ImageCell.Style = xss[XMenuStyles.MenuImageCell];
                ImageCell.Size  = ImageCell.Style.Inflate(glyphWidth, glyphWidth);

                IconElement.Style = xss[FlipImageRtl ? XCommonStyles.SmallImageFlip
                                                             : XCommonStyles.SmallImage];

                s = xss[XComboEditStyles.TextBoxPanel];
                _textBoxPanel.Style = s;

                SwitchToSmallImage();
            }
            else if (hostedInGroup || IsHostedInToolConfigBar)
            {
                // Simplified-view items outside config bars get medium height and medium images.
                // Other group or tool/config bar items use small height and small images.
                if (!IsHostedInConfigBar && IsHostedInSimplifiedView)
                {
                    // DEVNOTE: Simplified view hosts the items that are not defined in DockPositionables,
                    //          and the requirement of rendering is different from configurable items.
                    if (IsMenuItem)
                        SetupDefaultMode();
                    UpdateImages(rs, StyleImagePalette.RibbonItem);

                    _labelElement.Style = xss[XCommonStyles.NormalText];

                    Height = rs.ConstSet[StyleConst.MediumItemHeight];
                    _textBoxPanel.Height = rs.ConstSet[StyleConst.MediumItemHeight];

                    if (IsHostedInSimplifiedView)
                    {
                        // The panel is shrunk by the edit padding on both sides. For example, a
                        // medium height of 24 with padding 2 gives 20.
                        _textBoxPanel.Height   -= 2*rs.ConstSet[StyleConst.SimplifiedEditPadding];
                    }

                    int glyphWidth = Util.Scale(20);

                    _labelElement.Height = _labelElement.Style.InflateHeight(xss.TextFontHeight);
            
                    Style = xss[XComboEditStyles.ComboEdit];
                    IconElement.Style = xss[FlipImageRtl ? XCommonStyles.SmallImageFlip
                                                                 : XCommonStyles.SmallImage];

                    s = xss[XComboEditStyles.TextBoxPanel];
                    // In a group, UpdateGroupSizing writes margins into the panel style, so a
                    // clone keeps that write off the shared style.
                    if (hostedInGroup) s = s.Clone(); // NOTE: We need different spacing for CG.
                    _textBoxPanel.Style = s;
                    // NOTE: We need update margins for CG.
                    if (hostedInGroup)
                        UpdateGroupSizing(GroupSizing, xss);

                    SwitchToMediumImage();
                }
                else
                {
                    if (IsMenuItem)
                        SetupDefaultMode();
                    // Config-bar items use the form-item palette and config text. Other items use
                    // the ribbon palette and normal text.
                    if (IsHostedInConfigBar)
                    {
                        UpdateImages(rs, StyleImagePalette.FormItem);
                        _labelElement.Style = xss[XCommonStyles.ConfigText];
                    }
                    else
                    {
                        UpdateImages(rs, StyleImagePalette.RibbonItem);
                        _labelElement.Style = xss[XCommonStyles.NormalText];
                    }

                    int glyphWidth = Util.Scale(16);

                    Height = rs.ConstSet[StyleConst.SmallItemHeight];
                    _textBoxPanel.Height = rs.ConstSet[StyleConst.SmallItemHeight];

                    _labelElement.Height = _labelElement.Style.InflateHeight(xss.TextFontHeight);
            
                    Style = xss[XComboEditStyles.ComboEdit];
                    IconElement.Style = xss[FlipImageRtl ? XCommonStyles.SmallImageFlip
                                                                 : XCommonStyles.SmallImage];

                    s = xss[XComboEditStyles.TextBoxPanel];
                    if (hostedInGroup) s = s.Clone(); // NOTE: We need different spacing for CG.
                    _textBoxPanel.Style = s;
                    // NOTE: We need update margins for CG.
                    if (hostedInGroup)
                        UpdateGroupSizing(GroupSizing, xss);

                    SwitchToSmallImage();
                }
            }
            else if (IsHostedInStatusBar)
            {
                if (IsMenuItem)
                    SetupDefaultMode();
                UpdateImages(rs, StyleImagePalette.StatusBar);

                Height = rs.ConstSet[StyleConst.StatusBarHeight];
                // A status bar in alternate mode uses the hot-key text style for the label.
                if (RibbonItem.RibbonControl is C1StatusBar sb && sb.AltMode)
                    _labelElement.Style = xss[XCommonStyles.OuterTextWithHotKey];
                else
                    _labelElement.Style = xss[XCommonStyles.OuterText];
                _labelElement.Height        = _labelElement.Style.InflateHeight(xss.TextFontHeight);
            
                Style = xss[XComboEditStyles.ComboEdit];
                IconElement.Style = xss[FlipImageRtl ? XCommonStyles.OuterButtonImageFlip
                                                             : XCommonStyles.OuterButtonImage];
                _textBoxPanel.Height = rs.ConstSet[StyleConst.StatusBarHeight];
                _textBoxPanel.Style         = xss[XComboEditStyles.TextBoxPanel];

                SwitchToSmallImage();
            }
        }

        internal override Rectangle GetLabelRect(XView xView)
        {
            // Gives an empty rectangle while the label is hidden, so callers get no area for a
            // blank label.
            return (_labelElement.Visible) ? xView.GetBounds(_labelElement) : Rectangle.Empty;
        }
        
        internal override Rectangle GetTextRect(XView xView)
        {
            return xView.GetBounds(_textBoxElement);
        }

        protected override void OnStateChanged(ElementFlags oldFlags)
        {
            base.OnStateChanged(oldFlags);

            // OnHotChanged fires only when the Hot flag actually flipped between the old and new
            // flags.
            if (IsHot != ((oldFlags & ElementFlags.Hot) == ElementFlags.Hot))
                OnHotChanged();
        }

        /// <summary>
        /// Rebuilds the children as image cell (holding the icon), label, then panel. Each call
        /// creates a new ImageCell, and ApplyStyleSet calls this only when the element is not
        /// already a menu item.
        /// </summary>
        private void SetupMenuItemMode()
        {
            this.ImageCell = new RowPanel();
            Children.Clear();
            Children.Add(this.ImageCell);
            Children.Add(_labelElement);
            Children.Add(_textBoxPanel);
            this.ImageCell.Children.Add(IconElement);
            IsMenuItem = true;
        }

        /// <summary>
        /// Empties the old image cell first so the icon can be added directly as a child again.
        /// Also reverses IsMenuItem.
        /// </summary>
        private void SetupDefaultMode()
        {
            this.ImageCell?.Children.Clear();
            this.ImageCell = null;
            Children.Clear();
            Children.Add(IconElement);
            Children.Add(_labelElement);
            Children.Add(_textBoxPanel);
            IsMenuItem = false;
        }

        private RibbonTextBox RibbonTextBox
        {
            get { return (RibbonTextBox) RibbonItem; }
        }

        internal override void HandleMouseDown()
        {
            // JustFocused is cleared after Focus, so a flag set while focus was gained does not
            // make a later left-button mouse-up reselect. All text is then selected here.
            if (IsEnabled)
            {
                TextBox.Focus();
                JustFocused = false;
                TextBox.SelectAll();
            }
        }

        private void OnCancelChanges()
        {
            // Acts only if there were edits since the last baseline. The baseline is restored
            // through the item's shared text box, and TextChanged is raised only when the text
            // actually differs; ChangeCanceled is raised either way. Deselect runs even with no
            // edits.
            if (TextChanged)
            {
                if (TextBox.Text != _previousText)
                {
                    ((RibbonTextBox) RibbonItem).SharedTextBox.Text = _previousText;
                    RibbonTextBox.RaiseTextChanged();
                }
                TextChanged = false;
                RibbonTextBox.RaiseChangeCanceled();
            }
            Deselect(TextBox);
        }

        private void OnCommitChanges()
        {
            // The committed text becomes the new baseline, so a later Escape reverts only to this
            // point.
            if (TextChanged)
            {
                TextChanged = false;
                _previousText = TextBox.Text;
                RibbonTextBox.RaiseChangeCommitted();
            }
        }

        private void TextBox_TextChanged(object sender, EventArgs e)
        {
            // Skipped during SetTextInternally. Otherwise the typed text goes to the shared text
            // box with this element passed along, and the edit is marked as pending commit.
            if (!InternalTextChange)
            {
                ((RibbonTextBox) RibbonItem).SharedTextBox.SetText(TextBox.Text, this);
                TextChanged = true;
                RibbonTextBox.RaiseTextChanged();
            }
        }
        
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Item handlers see the key first; if they set Handled, none of the handling below
            // runs.
            RibbonTextBox.RaiseKeyDown(e);
            if (e.Handled) return;
            // Delete with no selection first selects the character after the caret. Example: text
            // "abc" with the caret at 1 selects "b". At the end of the text nothing is selected.
            if (e.KeyData == Keys.Delete)
            {
                TextBox textBox = TextBox;
                if (textBox.SelectionLength == 0 &&
                    textBox.SelectionStart < textBox.Text.Length)
                {
                    textBox.Select(textBox.SelectionStart, 1);
                }
            }
            else if (e.KeyData == Keys.Enter)
            {
                // Enter clicks the element, then commits, then deselects.
                e.Handled = true;
                ClickElement();
                OnCommitChanges();
                Deselect(TextBox);
            }
            else if (e.KeyData == Keys.Escape)
            {
                // Escape reverts and raises the cancel events before clicking the element, which
                // is the reverse of Enter's order.
                e.Handled = true;
                OnCancelChanges();
                ClickElement();
            }
        }

        private void TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            RibbonTextBox.RaiseKeyPress(e);
            if (e.Handled) return;
            int k = e.KeyChar;
            // Character codes 13 and 27 are carriage return and escape. They are marked handled so
            // the TextBox does not act on them, since KeyDown already handles Enter and Escape.
            if (k == 13 || k == 27)
                e.Handled = true;
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            RibbonTextBox.RaiseKeyUp(e);
        }

        private void TextBox_GotFocus(object sender, EventArgs e)
        {
            // InGotFocus guards against re-entry during the handler. Focus is ignored while the
            // TextBox has no parent.
            if (InGotFocus || TextBox.Parent == null) return;

            InGotFocus   = true;
            HasFocus     = true;
            
            _previousText = TextBox.Text;

            UpdateBackground(true);

            RibbonTextBox.RaiseGotFocus();

            // Focus gained without a mouse press selects everything at once. With the mouse down,
            // JustFocused defers the selection: MouseDown and MouseUp both select all, and MouseUp
            // clears the flag.
            if (!Util.IsMouseDownInControl(TextBox))
            {
                TextBox.SelectAll();
            }
            else
            {
                JustFocused = true;
            }

            InGotFocus   = false;
        }

        private void TextBox_LostFocus(object sender, EventArgs e)
        {
            // Commits before collapsing the selection. HasFocus makes the background update and
            // the lost-focus event happen once even though Leave and LostFocus both call this.
            OnCommitChanges();

            TextBox.Select(0, 0);

            if (HasFocus)
            {
                HasFocus = false;
                UpdateBackground(true);
                RibbonTextBox.RaiseLostFocus();
            }
        }

        private void TextBox_MouseDown(object sender, MouseEventArgs e)
        {
            // Only the left button reselects, and only while JustFocused is set from gaining focus
            // by mouse.
            if (e.Button == MouseButtons.Left && JustFocused)
                TextBox.SelectAll();
        }

        private void TextBox_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && JustFocused)
            {
                JustFocused = false;
                TextBox.SelectAll();
            }
        }

        private void TextBox_ParentChanged(object sender, EventArgs e)
        {
            // When the TextBox moves to a new parent, the tooltip registration on the old holder
            // is dropped and re-registered on the current host view. Nothing happens while the
            // tooltip is empty.
            if (ToolTip.Length > 0)
            {
                if (_toolTipHolder != null)
                {
                    if (_toolTipHolder.ShowToolTips)
                        _toolTipHolder.EffectiveTooltip.SetToolTipInt(TextBox, null);

                    _toolTipHolder = null;
                }

                XView holder = HostControl as XView;
                if (holder != null && holder.ShowToolTips)
                {
                    holder.EffectiveTooltip.SetToolTipInt(TextBox, ToolTip);
                    _toolTipHolder = holder;
                }
            }
        }

        private RowPanel ImageCell { get; set; }

        /// <summary>
        /// Hit-testable container for the text box element. Its OnMouseDown is empty and does not
        /// call the base, so pressing the mouse on the panel itself does nothing.
        /// </summary>
        internal class TextBoxPanel : RowPanel
        {
            private XRibbonTextBox _owner;

            internal TextBoxPanel(XRibbonTextBox owner)
            {
                _owner = owner;
                HitTestable = true;
            }

            public override void OnMouseDown(MouseEventArgs e)
            {
            }

            protected override void OnStateChanged(ElementFlags oldFlags)
            {
                base.OnStateChanged(oldFlags);
            }
        }
    }
}
