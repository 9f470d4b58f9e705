/*
 * Builds a ribbon drop-down menu item whose element tree, styles and image size change with where
 * the item is hosted: a ribbon group, the simplified overflow panel, the QAT, toolbars, the
 * application menu and its submenus, ordinary menus or the status bar. ApplyStyleSet is the entry
 * point. It picks the host branch, rebuilds the children through a Setup*Mode method when the
 * matching mode flag is not yet set, then assigns styles and sizes and calls UpdateImages and one
 * of the Switch*Image methods. In a ribbon group it hands off to UpdateGroupSizing, which chooses
 * between a large vertical, a text-under-image strip and a small horizontal layout. In the large
 * layout the label is split over two text elements; setting NeedWrapText defers that split to the
 * next Layout or Render, where a Graphics exists to measure it. UpdateStyle fills the named
 * dynamic styles with state-dependent colours, brushes and arrow glyphs, and passes text colours
 * through the control's UpdatingItemStyle event.
 */
using System.Collections.Generic;
using System.Drawing;
using C1.Framework;
using System.Windows.Forms;
using C1.Win.Ribbon;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Menu-style drop-down item; its pane comes from CreateDropDownPane and its popup form from
    /// CreatePopupForm, which differs for the application menu.
    /// </summary>
    internal class XRibbonMenu : XRibbonDropDownBase
    {
        #region declaration

        /// <summary>
        /// Created only by SetupMenuItemMode, SetupAppMenuItemMode and SetupAppSubMenuItemMode and
        /// null before that, so only the menu-style branches of ApplyStyleSet touch it.
        /// </summary>
        protected DockPanel _dockPanel;
        /// <summary>
        /// Holds the icon in the menu-style modes; when IsMenuItem is set, ProcessHotChanged and
        /// ProcessPressedChanged copy hot and pressed state onto it.
        /// </summary>
        protected RowPanel _imageCell;
        /// <summary>
        /// Created by the menu-style setups and by SetupStatusBarItemMode, where it wraps the text
        /// element so the text content can grow vertically.
        /// </summary>
        protected RowPanel _textCell;
        /// <summary>
        /// Exists only after SetupAppSubMenuItemMode, which docks it below or beside the text cell
        /// to hold the description paragraph.
        /// </summary>
        protected RowPanel _descriptionCell;
        /// <summary>
        /// Paragraph filled from Description in the app-submenu branch of ApplyStyleSet; Layout
        /// marks it dirty when its width changes so it reflows.
        /// </summary>
        protected ParagraphElement _descriptionElement;
        /// <summary>
        /// Holds the submenu arrow in the menu-style modes, docked to the right of the dock panel.
        /// </summary>
        protected RowPanel _arrowCell;
        /// <summary>
        /// Description text last written into _descriptionElement; ApplyStyleSet compares against
        /// it so the paragraph is cleared and refilled only when Description differs.
        /// </summary>
        private string _lastDescription = string.Empty;

        /// <summary>
        /// Created in Initialize from RibbonItem and hidden there; UpdateIconElement or a
        /// menu-style setup makes it visible.
        /// </summary>
        private IconElementWithStates _iconElement;
        /// <summary>
        /// First line of the label, or the whole label in flat layouts; Layout and Render split
        /// _text into it and _text2Element when a wrap is pending.
        /// </summary>
        protected RibbonTextElement _textElement;
        /// <summary>
        /// Second label line in the large vertical layout, or the full label in the strip layout of
        /// UpdateGroupSizing; it is hidden in every non-group host.
        /// </summary>
        protected TextElement _text2Element;
        /// <summary>
        /// Drop-down arrow; GetDropDownSpot returns it, and its glyph comes from the style
        /// BackImage that UpdateStyle sets.
        /// </summary>
        protected ImageElement _arrowElement;
        /// <summary>
        /// Row placing the arrow after the second text line, so in the large layout the arrow sits
        /// beside the bottom half of the label.
        /// </summary>
        protected RowPanel _bottomCell;
        /// <summary>
        /// Set by CreateDropDownPane; EnumerateKeyTipElements reads its items, so the pane has to
        /// be created before key tips are enumerated.
        /// </summary>
        protected XRibbonMenuPane _pane;
        /// <summary>
        /// Full unsplit label, kept apart from the text elements because wrapping overwrites their
        /// Text.
        /// </summary>
        private string _text = string.Empty;
        /// <summary>
        /// Stored value; it takes effect only through UpdateGroupSizing, which reads it when the
        /// item is in a group.
        /// </summary>
        private TextImageRelation _textImageRelation;
        /// <summary>
        /// Backing flag for VerticalLayout; it becomes true only through that setter's guarded
        /// branch.
        /// </summary>
        private bool _verticalLayout;
        #endregion declaration

        internal XRibbonMenu(IRibbonItem ribbonItem)
            : base(ribbonItem)
        {
            // Opts into the overflow list from construction; AllowShowInMore below also returns
            // true.
            ShowInMore = true;
        }

        /// <summary>
        /// Builds the default group layout: icon, first text and a bottom row holding the second
        /// text and arrow, the same tree SetupDefaultMode restores.
        /// </summary>
        protected override void Initialize()
        {
            // Runs first because the children are added to DropDownButton, which has to exist by
            // the time the lines below use it.
            base.Initialize();
            _iconElement = new IconElementWithStates(RibbonItem);
            _iconElement.Visible = false;
            _textElement = new RibbonTextElement(null);
            _arrowElement = new ImageElement();
            _text2Element = new TextElement();
            _bottomCell = new RowPanel();

            // The order icon, text, bottom row sets the visual stacking and matches
            // SetupDefaultMode, so both paths give the same tree.
            DropDownButton.Children.Add(_iconElement);
            DropDownButton.Children.Add(_textElement);
            DropDownButton.Children.Add(_bottomCell);
            Children.Add(DropDownButton);

            _bottomCell.Children.Add(_text2Element);
            _bottomCell.Children.Add(_arrowElement);
        }

        internal override void Dispose()
        {
            base.Dispose();
        }

        internal override bool CanBeAddedToQat
        {
            get { return true; }
        }

        internal override bool AllowShowInMore
        {
            get { return true; }
        }

        /// <summary>
        /// True only while one of the menu-style setup methods has set its mode flag; group, bar
        /// and status-bar modes give false.
        /// </summary>
        internal override bool StickPopupToSideBorder
        {
            get { return (IsMenuItem || IsAppMenuItem || IsAppSubMenuItem); }
        }

        internal override bool SupportsImageProperty()
        {
            return true;
        }

        internal override bool SupportsLargeImage()
        {
            return true;
        }

        internal override bool SupportsMediumImage()
        {
            return true;
        }

        internal override void EnumerateKeyTipElements(List<IKeyTipOwner> list)
        {
            // Collects key tips from the pane's item list, which depends on _pane being set by
            // CreateDropDownPane.
            RibbonUtil.EnumKeyTipElements(list, _pane.GetElements(ItemListType.Items));
        }

        protected override string AccName
        {
            get
            {
                string s = Text;
                // Empty text falls back to the base accessible name; otherwise the hot-key prefix
                // is stripped from the label.
                s = (s.Length > 0) ? Util.RemoveHotKeyPrefix(s) : base.AccName;
                return s;
            }
        }

        internal string Text
        {
            get
            {
                return _text;
            }
            set
            {
                // Assigning the same string does nothing, so no relayout is triggered.
                if (_text != value)
                {
                    _text = value;
                    // The whole label goes into the first element and the second is emptied, so no
                    // stale half from an earlier split survives; if the layout is vertical,
                    // RewrapText then schedules a fresh split.
                    _textElement.Text = value;
                    _text2Element.Text = string.Empty;
                    RewrapText();
                    // Layout is requested after the text elements change, so the new label size is
                    // measured.
                    UpdateControlLayout();
                }
            }
        }
        internal bool HasImage
        {
            get
            {
                // True once the icon element holds something other than its default image.
                return !_iconElement.IsDefaultImage;
            }
        }
        private void UpdateIconElement()
        {
            // Menu and application-menu hosts keep the icon slot visible even without an image;
            // elsewhere an imageless item hides it.
            _iconElement.Visible = HasImage || IsHostedInMenu || IsHostedInAppMenu;
        }
        /// <summary>
        /// Null until a menu-style setup has run.
        /// </summary>
        internal RowPanel ImageCell
        {
            get
            {
                return _imageCell;
            }
        }
        internal override TextImageRelation TextImageRelation
        {
            get
            {
                return _textImageRelation;
            }
            set
            {
                if (_textImageRelation != value)
                {
                    _textImageRelation = value;
                    // Only a group host recomputes sizing and layout right away; elsewhere the new
                    // value waits for the next UpdateGroupSizing pass.
                    if (IsHostedInGroup)
                    {
                        UpdateGroupSizing(GroupSizing);
                        UpdateControlLayout();
                    }
                }
            }
        }
        internal override bool VerticalLayout
        {
            get
            {
                return _verticalLayout;
            }
            set
            {
                // The setter is asymmetric: turning vertical layout off always applies, but
                // turning it on happens only when the item is hosted in a group and not
                // initializing, otherwise the flag stays false.
                if (VerticalLayout != value)
                {
                    // Vertical (two texts & image) to flat
                    if (!value)
                    {
                        // The label is joined back before the orientation changes, so the flat
                        // layout shows the whole text in one element.
                        UnwrapText();
                        DropDownButton.Orientation = Orientation.Horizontal;
                        _verticalLayout = false;
                    }
                    // Flat to vertical (two texts & image)
                    else if (!RibbonItem.Initializing && IsHostedInGroup)
                    {
                        // The split is deferred because it needs a Graphics to measure; Layout or
                        // Render performs it and clears the flag.
                        NeedWrapText = true;
                        DropDownButton.Orientation = Orientation.Vertical;
                        _verticalLayout = true;
                    }
                }
            }
        }
        internal bool ArrowVisible
        {
            get
            {
                return _arrowElement.Visible;
            }
            set
            {
                _arrowElement.Visible = value;
            }
        }
        /// <summary>
        /// In a flat layout the whole text already sits in the first element, so only a vertical
        /// layout needs a new split.
        /// </summary>
        internal void RewrapText()
        {
            if (VerticalLayout)
            {
                NeedWrapText = true;
            }
        }
        internal void UnwrapText()
        {
            // A pending split has not touched the elements yet, so cancelling it is enough.
            if (NeedWrapText)
            {
                NeedWrapText = false;
            }
            else if (VerticalLayout)
            {
                // A split already applied is undone: the first element gets the full label back
                // and the second is emptied.
                _textElement.Text = _text;
                _text2Element.Text = string.Empty;
            }
        }
        internal ItemSize PreferredItemSize
        {
            get;
            set;
        }
        internal int LargeItemDropDownWidth
        {
            get;
            set;
        }
        internal int MaxDropDownItems
        {
            get;
            set;
        }
        internal override Image GetActualImage()
        {
            // Defers to the icon element, which picks the image for its current size and state.
            return _iconElement.GetActualImage();
        }

        internal override string GetItemKeyLabel()
        {
            return Text;
        }
        /// <summary>
        /// The pane reference is kept for key-tip enumeration.
        /// </summary>
        internal override XRibbonDropDownPane CreateDropDownPane()
        {
            _pane = new XRibbonMenuPane(this);
            return _pane;
        }

        internal override BasePopupForm CreatePopupForm()
        {
            BasePopupForm form;
            // Items inside the application menu get the app submenu popup; every other host gets
            // the plain menu popup.
            if (IsHostedInAppMenu)
            {
                form = new AppSubMenuPopupForm(this);
            }
            else
            {
                form = new MenuPopupForm(this);
            }
            return form;
        }

        internal override void SwitchToSmallImage()
        {
            // The sizes used are 16 for small, 20 for medium and 32 for large logical pixels, each
            // passed through Util.Scale; each switch also recomputes icon visibility, because host
            // changes reach the icon through these methods.
            int imageSize = Util.Scale(16);
            _iconElement.ChangeSize(new Size(imageSize, imageSize));
            UpdateIconElement();
        }
        internal void SwitchToMediumImage()
        {
            int imageSize = Util.Scale(20);
            _iconElement.ChangeSize(new Size(imageSize, imageSize));
            UpdateIconElement();
        }
        internal void SwitchToLargeImage()
        {
            int imageSize = Util.Scale(32);
            _iconElement.ChangeSize(new Size(imageSize, imageSize));
            UpdateIconElement();
        }
        /// <summary>
        /// Chooses one of three group layouts. The strip layout puts the full label under or beside
        /// a large image. The large layout is vertical with the label wrapped over two lines. The
        /// small layout is horizontal, with the label possibly moved into the tooltip. Always
        /// returns true.
        /// </summary>
        internal override bool UpdateGroupSizing(GroupSizing sizing, XStyleSet xss)
        {
            // Set when the sizing flags ask this group to collapse medium items.
            bool mediumToCG = (sizing & GroupSizing.MediumToCG) != 0;
            bool forceLargeIcon = false;
            // With LargeImageOnly the medium collapse is ignored, and an icon whose largest
            // normal-state size meets RibbonConst.Ribbon_LargeImageSize in both width and height
            // forces the large layout.
            if (this.SupportedGroupSizing == C1.Win.Ribbon.SupportedGroupSizing.LargeImageOnly)
            {
                mediumToCG = false;
                Size s = _iconElement.GetMaxSize(IconVisualState.Normal);
                forceLargeIcon = s.Width >= RibbonConst.Ribbon_LargeImageSize.Width && s.Height >= RibbonConst.Ribbon_LargeImageSize.Height;
            }
            // reset tooltip 
            if (LabelInToolTip)
            {
                ToolTip = string.Empty;
                LabelInToolTip = false;
            }
            RibbonStyle rs = xss.RibbonStyle;
            if (!forceLargeIcon)
            {
                // If not already forced, any large normal-state image forces the large layout.
                forceLargeIcon = _iconElement.HasLargeImage(IconVisualState.Normal);
            }
            bool hasSmallImage = _iconElement.HasSmallImage(IconVisualState.Normal);
            // The simplified ribbon view always gets one horizontal line: medium icon, centred
            // first text and hidden second text, at the simplified content height.
            if (IsHostedInSimplifiedView)
            {
                VerticalLayout = false;
                Height = xss.SimplifiedInnerContentAreaHeight;
                DropDownButton.Style = xss[XElementStyles.MediumButton];
                DropDownButton.Orientation = Orientation.Horizontal;
                _textElement.Style = xss[XCommonStyles.CenteredText];
                _textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);
                _text2Element.Style = xss[XCommonStyles.CenteredText];
                _text2Element.Height = _text2Element.Style.InflateHeight(xss.TextFontHeight);
                _textElement.Visible = true;
                _text2Element.Visible = false;
                _iconElement.Style = xss[FlipImageRtl ? XCommonStyles.SmallImageFlip : XCommonStyles.SmallImage];
                SwitchToMediumImage();
            }
            else
            {
                // strip single text & image?
                if (TextImageRelation != C1.Win.Ribbon.TextImageRelation.Automatic && HasImage
                    && !(hasSmallImage && (sizing & GroupSizing.SmallToCG) != 0  && SupportedGroupSizing == SupportedGroupSizing.Any)
                    )
                {
                    VerticalLayout = false;
                    // The third argument is false, as in the calls in ApplyStyleSet marked as not
                    // reported with an event.
                    SetFlags(ElementFlags.PressedLayout, true, false);
                    SetDirty(true, true);
                    // ImageBeforeText lays the image and label out horizontally with small-button
                    // styling; any other explicit relation stacks them vertically.
                    if (TextImageRelation == C1.Win.Ribbon.TextImageRelation.ImageBeforeText)
                    {
                        DropDownButton.Orientation = Orientation.Horizontal;
                        DropDownButton.Style = xss[XElementStyles.SmallButton];
                    }
                    else
                    {
                        DropDownButton.Orientation = Orientation.Vertical;
                        DropDownButton.Style = xss[XElementStyles.VerticalButton];
                    }
                    // The strip layout shows the whole label in the second element and hides the
                    // first; VerticalLayout was set false above, so no split happens.
                    _text2Element.Text = _text;
                    _text2Element.Style = xss[XCommonStyles.NormalText];
                    _text2Element.Height = _text2Element.Style.InflateHeight(xss.TextFontHeight);
                    _text2Element.Visible = true;
                    _textElement.Visible = false;
                    _iconElement.Style = xss[FlipImageRtl ? XCommonStyles.LargeImageFlip : XCommonStyles.LargeImage];
                    if (HasImage || !mediumToCG)
                    {
                        SwitchToLargeImage();
                    }
                    else
                    {
                        SwitchToSmallImage();
                    }
                }
                else if (forceLargeIcon && !(hasSmallImage && mediumToCG))
                {
                    // This turns wrapping on only if the item is in a group and not initializing,
                    // per the VerticalLayout setter.
                    VerticalLayout = true;
                    Height = rs.ConstSet[StyleConst.LargeItemHeight];
                    DropDownButton.Style = xss[XElementStyles.LargeButton];
                    _textElement.Style = xss[XCommonStyles.CenteredText];
                    _textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);
                    _text2Element.Style = xss[XCommonStyles.CenteredText];
                    _text2Element.Height = _text2Element.Style.InflateHeight(xss.TextFontHeight);
                    _textElement.Visible = true;
                    _text2Element.Visible = true;
                    _iconElement.Style = xss[FlipImageRtl ? XCommonStyles.LargeImageFlip : XCommonStyles.LargeImage];
                    SwitchToLargeImage();
                }
                else
                {
                    // Fallback small layout: one horizontal row at the small item height with a
                    // small icon.
                    VerticalLayout = false;
                    Height = rs.ConstSet[StyleConst.SmallItemHeight];
                    DropDownButton.Style = xss[XElementStyles.SmallButton];
                    DropDownButton.Orientation = Orientation.Horizontal;
                    // Collapsing to small with an image in a group that supports any sizing hides
                    // the label. The label becomes the tooltip only when no tooltip exists, and
                    // LabelInToolTip records that it was generated so the next pass can reset it.
                    if ((sizing & GroupSizing.SmallToCG) != 0 && HasImage && SupportedGroupSizing == SupportedGroupSizing.Any)
                    {
                        _textElement.Visible = false;
                        if (ToolTip.Length == 0)
                        {
                            ToolTip = Util.RemoveHotKeyPrefix(Text);
                            LabelInToolTip = true;
                        }
                    }
                    else
                    {
                        // Otherwise the label stays visible in normal text style with its height
                        // derived from the font height.
                        _textElement.Style = xss[XCommonStyles.NormalText];
                        _textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);
                        _textElement.Visible = true;
                    }
                    _text2Element.Visible = false;
                    _iconElement.Style = xss[FlipImageRtl ? XCommonStyles.SmallImageFlip : XCommonStyles.SmallImage];
                    SwitchToSmallImage();
                }
            }
            return true;
        }
        /// <summary>
        /// Supplies colours, brushes or glyphs for the dynamic style named ds.Name and returns true
        /// when it handled that name. Most state cases test disabled first, then dropped down, then
        /// hot, then the resting state.
        /// </summary>
        protected override bool UpdateStyle(DynamicStyle ds, Element te)
        {
            // Built once with the current state; only the text cases raise the event with it,
            // letting handlers replace the chosen ForeColor.
            UpdatingItemStyleEventArgs uie = new UpdatingItemStyleEventArgs(RibbonItem as RibbonItem);
            uie.IsEnabled = IsEnabled;
            uie.IsHot = IsHot;
            uie.IsDroppedDown = IsDroppedDown;
            // The style's owner is cast to the style set to reach the ribbon style and its colour
            // set.
            XStyleSet xss = ds.Owner as XStyleSet;
            RibbonStyle rs = xss.RibbonStyle;
            C1.Win.Ribbon.StyleColorSet sc = rs.ColorSet;
            switch (ds.Name)
            {
                case "ButtonImage":
                case "ButtonImageFlip":
                case "InnerButtonImage":
                case "InnerButtonImageFlip":
                    {
                        // The overflow chevron is tested before the top bar, so an item in both
                        // takes drop-down colours.
                        if (IsHostedInShevron)
                        {
                            ds.ForeColor = sc[StyleColor.DropDownText];
                        }
                        else if (IsHostedInTopBar)
                        {
                            ds.ForeColor = sc[StyleColor.FormActiveTitleText];
                        }
                        else
                        {
                            ds.ForeColor = sc[StyleColor.Text];
                        }
                        return true;
                    }
                case "MenuButtonImage":
                case "MenuButtonImageFlip":
                    // fore color is not depended on pressed/hot.
                    if (IsHostedInBackstageView)
                    {
                        ds.ForeColor = sc[StyleColor.AppMenuItemText];
                    }
                    else
                    {
                        ds.ForeColor = sc[StyleColor.DropDownText];
                    }
                    return true;
                case "AppSubButtonImage":
                case "AppSubButtonImageFlip":
                    // fore color is not depended on pressed/hot.
                    ds.ForeColor = sc[StyleColor.MenuBoldText];
                    return true;
                case "ConfigButtonImage":
                case "ConfigButtonImageFlip":
                    {
                        if (IsHostedInTopBar)
                        {
                            ds.ForeColor = sc[StyleColor.FormActiveTitleText];
                        }
                        else
                        {
                            ds.ForeColor = sc[StyleColor.ToolBarText];
                        }
                        return true;
                    }
                case "QatButtonImage":
                case "QatButtonImageFlip":
                    {
                        if (IsHostedInShevron)
                        {
                            ds.ForeColor = sc[StyleColor.DropDownText];
                        }
                        else if (IsHostedInTopBar)
                        {
                            ds.ForeColor = sc[StyleColor.FormActiveTitleText];
                        }
                        else
                        {
                            ds.ForeColor = sc[StyleColor.FormItemText];
                        }
                        return true;
                    }
                case "OuterButtonImage":
                case "OuterButtonImageFlip":
                    ds.ForeColor = sc[StyleColor.StatusBarText];
                    return true;
                case "LargeButton":
                case "MediumButton":
                case "SmallButton":
                case "VerticalButton":
                    {
                        // shevron strip under shadow :( 
                        if (IsHostedInShevron)
                        {
                            if (IsDroppedDown)
                            {
                                ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.DropDownPressedItem);
                            }
                            else if (IsHot)
                            {
                                ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.DropDownHotItem);
                            }
                        }
                        else if (IsHostedInTopBar)
                        {
                            if (IsDroppedDown)
                            {
                                ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.FormPressedButton);
                            }
                            else if (IsHot)
                            {
                                ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.FormHotButton);
                            }
                        }
                        else
                        {
                            if (IsDroppedDown)
                            {
                                ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Pressed);
                            }
                            else if (IsHot)
                            {
                                ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Hot);
                            }
                        }
                        return true;
                    }
                case "ToolBarButton":
                    if (IsDroppedDown)
                    {
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.ToolBarPressed);
                    }
                    else if (IsHot)
                    {
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.ToolBarHot);
                    }
                    return true;
                case "MenuItem":
                    if (IsDroppedDown)
                    {
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.DropDownPressedItem);
                    }
                    else if (IsHot)
                    {
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.DropDownHotItem);
                    }
                    return true;
                case "SubmenuArrowElement":
                    {
                        StyleColor sc1;
                        // The arrow colour follows state, and the glyph is mirrored according to
                        // the style's RightToLeft setting.
                        if (!IsEnabled)
                        {
                            sc1 = StyleColor.DisabledSubmenuArrow;
                        }
                        else if (IsDroppedDown)
                        {
                            sc1 = StyleColor.PressedSubmenuArrow;
                        }
                        else if (IsHot)
                        {
                            sc1 = StyleColor.HotSubmenuArrow;
                        }
                        else
                        {
                            sc1 = StyleColor.SubmenuArrow;
                        }
                        ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.SubmenuArrow,
                            sc[sc1], ds.RightToLeft);
                        return true;
                    }
                case "StatusButton":
                    if (IsDroppedDown)
                    {
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.StatusBarPressedItem);
                    }
                    else if (IsHot)
                    {
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.StatusBarHotItem);
                    }
                    return true;
                case "BoldText":
                    {
                        if (!IsEnabled)
                        {
                            uie.ForeColor = sc[StyleColor.DropDownDisabledText];
                        }
                        else if (IsDroppedDown)
                        {
                            uie.ForeColor = sc[StyleColor.DropDownPressedText];
                        }
                        else if (IsHot)
                        {
                            uie.ForeColor = sc[StyleColor.DropDownHotText];
                        }
                        else
                        {
                            uie.ForeColor = sc[StyleColor.MenuBoldText];
                        }
                        // Handlers of UpdatingItemStyle may change uie.ForeColor; the possibly
                        // changed value is what the style receives.
                        RibbonItem.RibbonControl.RaiseUpdatingItemStyle(uie);
                        ds.ForeColor = uie.ForeColor;
                        return true;
                    }
                case "LabelText":
                case "DescriptionElement":
                    {
                        if (!IsEnabled)
                        {
                            uie.ForeColor = sc[StyleColor.DropDownDisabledText];
                        }
                        else if (IsDroppedDown)
                        {
                            uie.ForeColor = sc[StyleColor.DropDownPressedText];
                        }
                        else if (IsHot)
                        {
                            uie.ForeColor = sc[StyleColor.DropDownHotText];
                        }
                        else
                        {
                            uie.ForeColor = sc[StyleColor.DropDownText];
                        }
                        RibbonItem.RibbonControl.RaiseUpdatingItemStyle(uie);
                        ds.ForeColor = uie.ForeColor;
                        return true;
                    }
                case "CenteredText":
                case "NormalText":
                    {
                        if (!IsEnabled)
                        {
                            uie.ForeColor = sc[StyleColor.DisabledText];
                        }
                        else if (IsDroppedDown)
                        {
                            uie.ForeColor = sc[StyleColor.PressedText];
                        }
                        else if (IsHot)
                        {
                            uie.ForeColor = sc[StyleColor.HotText];
                        }
                        else
                        {
                            uie.ForeColor = sc[StyleColor.Text];
                        }
                        RibbonItem.RibbonControl.RaiseUpdatingItemStyle(uie);
                        ds.ForeColor = uie.ForeColor;
                        return true;
                    }
                case "ConfigText":
                    {
                        // In the top bar only the enabled state matters, through the active or
                        // inactive title colour; hot and pressed are not distinguished there.
                        if (IsHostedInTopBar)
                        {
                            uie.ForeColor = sc[IsEnabled ? StyleColor.FormActiveTitleText : StyleColor.FormInactiveTitleText];
                        }
                        else if (!IsEnabled)
                        {
                            uie.ForeColor = sc[StyleColor.ToolBarDisabledText];
                        }
                        else if (IsDroppedDown)
                        {
                            uie.ForeColor = sc[StyleColor.ToolBarPressedText];
                        }
                        else if (IsHot)
                        {
                            uie.ForeColor = sc[StyleColor.ToolBarHotText];
                        }
                        else
                        {
                            uie.ForeColor = sc[StyleColor.ToolBarText];
                        }
                        RibbonItem.RibbonControl.RaiseUpdatingItemStyle(uie);
                        ds.ForeColor = uie.ForeColor;
                        return true;
                    }
                case "QatText":
                    {
                        // QAT text uses drop-down colours inside the chevron, title colours in the
                        // top bar and form-item colours otherwise, with state precedence inside
                        // each.
                        if (IsHostedInShevron)
                        {
                            if (!IsEnabled)
                            {
                                uie.ForeColor = sc[StyleColor.DropDownDisabledText];
                            }
                            else if (IsDroppedDown)
                            {
                                uie.ForeColor = sc[StyleColor.DropDownPressedText];
                            }
                            else if (IsHot)
                            {
                                uie.ForeColor = sc[StyleColor.DropDownHotText];
                            }
                            else
                            {
                                uie.ForeColor = sc[StyleColor.DropDownText];
                            }
                        }
                        else if (IsHostedInTopBar)
                        {
                            uie.ForeColor = sc[IsEnabled ? StyleColor.FormActiveTitleText : StyleColor.FormInactiveTitleText];
                        }
                        else
                        {
                            if (!IsEnabled)
                            {
                                uie.ForeColor = sc[StyleColor.FormItemDisabledText];
                            }
                            else if (IsDroppedDown)
                            {
                                uie.ForeColor = sc[StyleColor.PressedText];
                            }
                            else if (IsHot)
                            {
                                uie.ForeColor = sc[StyleColor.HotText];
                            }
                            else
                            {
                                uie.ForeColor = sc[StyleColor.FormItemText];
                            }
                        }
                        RibbonItem.RibbonControl.RaiseUpdatingItemStyle(uie);
                        ds.ForeColor = uie.ForeColor;
                        return true;
                    }
                case "OuterText":
                case "OuterTextWithHotKey":
                    {
                        if (!IsEnabled)
                        {
                            uie.ForeColor = sc[StyleColor.StatusBarDisabledText];
                        }
                        else if (IsDroppedDown)
                        {
                            uie.ForeColor = sc[StyleColor.StatusBarPressedText];
                        }
                        else if (IsHot)
                        {
                            uie.ForeColor = sc[StyleColor.StatusBarHotText];
                        }
                        else
                        {
                            uie.ForeColor = sc[StyleColor.StatusBarText];
                        }
                        RibbonItem.RibbonControl.RaiseUpdatingItemStyle(uie);
                        ds.ForeColor = uie.ForeColor;
                        return true;
                    }
                case "DropDownArrow":
                    {
                        StyleColor sc1;
                        // Outside the chevron the top bar wins over all states. Elsewhere
                        // dropped-down and hot are tested before enabled, so enabled only picks
                        // the colour in the resting state.
                        if (IsHostedInTopBar && !IsHostedInShevron)
                        {
                            sc1 = IsEnabled ? StyleColor.FormActiveSplitArrow : StyleColor.FormInactiveSplitArrow;
                        }
                        else if (IsDroppedDown)
                        {
                            sc1 = StyleColor.DropDownArrowPressed;
                        }
                        else if (IsHot)
                        {
                            sc1 = StyleColor.DropDownArrowHot;
                        }
                        else if (IsHostedInShevron)
                        {
                            sc1 = IsEnabled ? StyleColor.DropDownArrow : StyleColor.DropDownArrowDisabled;
                        }
                        else
                        {
                            sc1 = IsEnabled ? StyleColor.SmallArrow : StyleColor.SmallArrowDisabled;
                        }
                        // The down arrow glyph is never mirrored for right-to-left.
                        ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.SmallArrowDown, sc[sc1], false);
                        return true;
                    }
                case "ToolBarArrow":
                    // In the top bar the disabled colour is the inactive title text colour rather
                    // than an arrow colour.
                    if (IsHostedInTopBar)
                    {
                        ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.SmallArrowDown,
                            sc[IsEnabled ? StyleColor.FormActiveArrow : StyleColor.FormInactiveTitleText],
                            false);
                    }
                    else
                    {
                        StyleColor sc1;
                        if (IsDroppedDown)
                        {
                            sc1 = StyleColor.ToolBarArrowPressed;
                        }
                        else if (IsHot)
                        {
                            sc1 = StyleColor.ToolBarArrowHot;
                        }
                        else
                        {
                            sc1 = IsEnabled ? StyleColor.ToolBarArrow : StyleColor.ToolBarArrowDisabled;
                        }
                        ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.SmallArrowDown,
                            sc[sc1], false);
                    }
                    return true;
                case "OuterDropDownArrow":
                    {
                        StyleColor sc1;
                        if (!IsEnabled)
                        {
                            sc1 = StyleColor.StatusDropDownArrowDisabled;
                        }
                        else if (IsDroppedDown)
                        {
                            sc1 = StyleColor.StatusDropDownArrowPressed;
                        }
                        else if (IsHot)
                        {
                            sc1 = StyleColor.StatusDropDownArrowHot;
                        }
                        else
                        {
                            sc1 = StyleColor.StatusDropDownArrow;
                        }
                        ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.SmallArrowDown, sc[sc1], false);
                        return true;
                    }
                default:
                    // Unknown style names are reported unhandled so the caller can apply its own
                    // handling.
                    return false;
            }
        }
        /// <summary>
        /// Sets how the icon is tinted for the host and registers the item's icon set as the normal
        /// visual state.
        /// </summary>
        private void UpdateImages(RibbonStyle rs, StyleImagePalette pal = StyleImagePalette.RibbonItem)
        {
            // update foreground color of icon element
            if (IsHostedInQAT)
            {
                // QAT icons are drawn monochrome only on a dark theme, and the palette colour is
                // not applied.
                _iconElement.ShowAsMonochrome = ShowAsMonochrome.OnDarkTheme;
            }
            else
            {
                Color fg = Color.Transparent;
                if (rs != null)
                {
                    fg = rs.GetPaletteColor(pal);
                }
                // Color.Transparent has alpha 0, so with no ribbon style, or a palette entry with
                // zero alpha, the icon keeps its current fore colour.
                if (fg.A != 0)
                {
                    _iconElement.Style.ForeColor = fg;
                }
                _iconElement.ShowAsMonochrome = ShowAsMonochrome.OnMatchedControlColor;
            }
            IconSet iconSet = GetIconSet();
            // With no icon set, the icon's images and visibility are left as they were.
            if (iconSet != null)
            {
                _iconElement.AddVisualStateGroup(IconVisualState.Normal, iconSet);
                UpdateIconElement();
            }
            _iconElement.AllowImageScaling = AllowImageScaling;
        }
        /// <summary>
        /// Branch order matters: the simplified overflow panel is tested before the group, so an
        /// item there gets menu layout. Each branch rebuilds the element tree only when its mode
        /// flag does not match, so repeated calls just restyle.
        /// </summary>
        internal override void ApplyStyleSet(XStyleSet xss)
        {
            RibbonStyle rs = xss.RibbonStyle;
            // The arrow's own image is cleared so its glyph comes from the style BackImage that
            // UpdateStyle assigns.
            _arrowElement.Image = null;
            Style = xss[IsHostedInMoreSimplifiedPanel ? XCommonStyles.ButtonInPanel : XCommonStyles.SimpleButton];
            if (IsHostedInMoreSimplifiedPanel)
            {
                // menu item mode
                if (!IsMenuItem)
                {
                    // In the overflow panel the item is drawn as a menu entry, reusing the
                    // ordinary menu tree.
                    SetupMenuItemMode();
                }
                UpdateImages(rs, StyleImagePalette.DropDown);
                SwitchToSmallImage();
                DropDownButton.Style = xss[XMenuStyles.MenuItem];
                _dockPanel.Style = xss[XCommonStyles.SpreadContents];
                Height = rs.ConstSet[StyleConst.SmallItemHeight];
                // Height adds the button style's padding and margins to the small item height; for
                // example 22 plus 2 padding plus 2 margins gives 26.
                Height += Style.Padding.Height + Style.Margins.Height;
                _imageCell.Style = xss[XMenuStyles.MenuImageCell];
                int size = Util.Scale(16);
                // The cell is the scaled 16-pixel image inflated by the cell style, so the padding
                // is added around the icon.
                _imageCell.Size = _imageCell.Style.Inflate(size, size);
                _iconElement.Style = xss[FlipImageRtl ? XMenuStyles.MenuImageFlip : XMenuStyles.MenuImage];
                _iconElement.Size = _iconElement.Style.Inflate(size, size);
                _textCell.Style = xss[XMenuStyles.MenuLabelCell];
                _textElement.Style = xss[XMenuStyles.LabelText];
                _textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);
                _text2Element.Visible = false;
                _arrowCell.Style = xss[XMenuStyles.SubmenuArrowCell];
                _arrowElement.Style = xss[XMenuStyles.SubmenuArrowElement];
                _arrowElement.Size = rs.GlyphSet.GetSize(StyleGlyph.SubmenuArrow);
            }
            else if (IsHostedInGroup)
            {
                // Normal mode
                if (IsMenuItem)
                {
                    // Coming back from a menu host, the flat group tree is restored before
                    // styling.
                    SetupDefaultMode();
                }
                UpdateImages(rs, StyleImagePalette.RibbonItem);
                _bottomCell.Style = xss[XElementStyles.Text2ArrowCell];
                _arrowElement.Style = xss[XCommonStyles.DropDownArrow];
                _arrowElement.Width = _arrowElement.Style.InflateWidth(rs.GlyphSet.GetSize(StyleGlyph.SmallArrowDown).Width);
                // Group sizing runs after the arrow width is set, and the arrow height is taken
                // afterwards because sizing decides which text element is visible.
                UpdateGroupSizing(GroupSizing, xss);
                if (_text2Element.Visible)
                {
                    _arrowElement.Height = _text2Element.Height;
                }
                else
                {
                    _arrowElement.Height = _textElement.Height;
                }
            }
            else
            {
                // Outside groups the second text line is never shown.
                _text2Element.Visible = false;
                if (IsHostedInTopBottomBar)
                {
                    if (IsMenuItem)
                    {
                        SetupDefaultMode();
                    }
                    UpdateImages(rs, StyleImagePalette.FormItem);
                    Height = rs.ConstSet[StyleConst.QatItemHeight];
                    // The outer toolbar uses toolbar button, text and arrow styles; other top or
                    // bottom bars use small-button and QAT styles.
                    if (IsHostedInOuterBar)
                    {
                        DropDownButton.Style = xss[XElementStyles.ToolBarButton];
                        _textElement.Style = xss[XCommonStyles.ConfigText];
                        _arrowElement.Style = xss[XCommonStyles.ToolBarArrow];
                        _iconElement.Style = xss[FlipImageRtl ? XQatStyles.ConfigButtonFlip : XQatStyles.ConfigButton];
                    }
                    else
                    {
                        DropDownButton.Style = xss[XElementStyles.SmallButton];
                        _textElement.Style = xss[XQatStyles.QatText];
                        _arrowElement.Style = xss[XCommonStyles.DropDownArrow];
                        _iconElement.Style = xss[FlipImageRtl ? XQatStyles.QatButtonFlip : XQatStyles.QatButton];
                    }
                    _bottomCell.Style = xss[XElementStyles.Text2ArrowCell];
                    _textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);
                    _arrowElement.Width = _arrowElement.Style.InflateWidth(rs.GlyphSet.GetSize(StyleGlyph.SmallArrowDown).Width);
                    _arrowElement.Height = _textElement.Height;
                    SwitchToSmallImage();
                }
                else if (IsHostedInToolConfigBar)
                {
                    if (IsMenuItem)
                    {
                        SetupDefaultMode();
                    }
                    // The config bar uses form-item colours and toolbar styling; other tool bars
                    // use ribbon-item colours and small-button styling.
                    if (IsHostedInConfigBar)
                    {
                        UpdateImages(rs, StyleImagePalette.FormItem);
                        _textElement.Style = xss[XCommonStyles.ConfigText];
                        DropDownButton.Style = xss[XElementStyles.ToolBarButton];
                        _arrowElement.Style = xss[XCommonStyles.ToolBarArrow];
                    }
                    else
                    {
                        UpdateImages(rs, StyleImagePalette.RibbonItem);
                        _textElement.Style = xss[XCommonStyles.NormalText];
                        DropDownButton.Style = xss[XElementStyles.SmallButton];
                        _arrowElement.Style = xss[XCommonStyles.DropDownArrow];
                    }
                    Height = rs.ConstSet[StyleConst.SmallItemHeight];
                    _iconElement.Style = xss[FlipImageRtl ? XCommonStyles.SmallImageFlip : XCommonStyles.SmallImage];
                    _bottomCell.Style = xss[XElementStyles.Text2ArrowCell];
                    _textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);
                    _arrowElement.Width = _arrowElement.Style.InflateWidth(rs.GlyphSet.GetSize(StyleGlyph.SmallArrowDown).Width);
                    _arrowElement.Height = _textElement.Height;
                    SwitchToSmallImage();
                }
                else if (IsHostedInAppMenu)
                {
                    // AppMenu mode
                    if (!IsAppMenuItem)
                    {
                        SetupAppMenuItemMode();
                    }
                    UpdateImages(rs, StyleImagePalette.DropDown);
                    // Hot and pressed layout flags are set on the icon without raising an event,
                    // in both app menu branches.
                    _iconElement.SetFlags(ElementFlags.HotLayout, true, false);   // don't report with event
                    _iconElement.SetFlags(ElementFlags.PressedLayout, true, false);   // don't report with event
                    DropDownButton.Style = xss[XMenuStyles.MenuItem];
                    _dockPanel.Style = xss[XCommonStyles.SpreadContents];
                    _imageCell.Style = xss[XMenuStyles.MenuImageCell];
                    int size = Util.Scale(32);
                    _imageCell.Size = _imageCell.Style.Inflate(size, size);
                    _iconElement.Style = xss[FlipImageRtl ? XMenuStyles.MenuImageFlip : XMenuStyles.MenuImage];
                    _iconElement.Size = _iconElement.Style.Inflate(size, size);
                    _textCell.Style = xss[XMenuStyles.MenuLabelCell];
                    _textElement.Style = xss[XMenuStyles.LabelText];
                    _textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);
                    _arrowCell.Style = xss[XMenuStyles.SubmenuArrowCell];
                    _arrowElement.Style = xss[XMenuStyles.SubmenuArrowElement];
                    _arrowElement.Size = rs.GlyphSet.GetSize(StyleGlyph.SubmenuArrow);
                }
                else if (IsHostedInAppSubMenu)
                {
                    // AppSubMenu mode
                    if (!IsAppSubMenuItem)
                    {
                        SetupAppSubMenuItemMode();
                    }
                    UpdateImages(rs, StyleImagePalette.DropDown);
                    _iconElement.SetFlags(ElementFlags.HotLayout, true, false);   // don't report with event
                    _iconElement.SetFlags(ElementFlags.PressedLayout, true, false);   // don't report with event
                    // update description
                    if (Description != _lastDescription)
                    {
                        _descriptionElement.Children.Clear();
                        _descriptionElement.AddText(Description);
                        _lastDescription = Description;
                    }
                    // With no description the label fills the middle; with one, the label docks at
                    // the top and the description cell fills below it.
                    _dockPanel.SetDock(_textCell, string.IsNullOrEmpty(Description) ? DockStyle.Fill : DockStyle.Top);
                    DropDownButton.Style = xss[XMenuStyles.MenuItem];
                    ILargeDropDownItems loweritem = RibbonItem.Owner as ILargeDropDownItems;
                    // Owners whose large-item drop-down width is under 100 leave the button at its
                    // laid-out width; for example 80 gives shrinkdown true, so the button is not
                    // stretched.
                    bool shrinkdown = loweritem != null && loweritem.LargeItemDropDownWidth < 100;
                    if (Parent is ColumnPanel && !shrinkdown)
                    {
                        // In a column panel the button is stretched to the parent's full width, so
                        // the items line up.
                        DropDownButton.Width = base.Parent.Width;
                    }
                    _dockPanel.Style = xss[XCommonStyles.SpreadContents];
                    _imageCell.Style = xss[XMenuStyles.MenuImageCell];
                    int size = Util.Scale(32);
                    _imageCell.Size = _imageCell.Style.Inflate(size, size);
                    _iconElement.Style = xss[FlipImageRtl ? XMenuStyles.LargeMenuImageFlip : XMenuStyles.LargeMenuImage];
                    _iconElement.Size = _iconElement.Style.Inflate(size, size);
                    _textCell.Style = xss[XMenuStyles.LargeLabelCell];
                    _textElement.Style = xss[XMenuStyles.BoldText];
                    // The bold label height comes from the menu bold font height, scaled before
                    // the style adds its padding.
                    _textElement.Height = _textElement.Style.InflateHeight(Util.Scale(xss.MenuBoldFontHeight));
                    _descriptionCell.Style = xss[XMenuStyles.DescriptionCell];
                    _descriptionElement.Style = xss[XMenuStyles.DescriptionElement];
                    _arrowCell.Style = xss[XMenuStyles.SubmenuArrowCell];
                    _arrowElement.Style = xss[XMenuStyles.SubmenuArrowElement];
                    _arrowElement.Size = Util.SizeScale(rs.GlyphSet.GetSize(StyleGlyph.SubmenuArrow));
                    SwitchToLargeImage();
                }
                else if (IsHostedInMenu)
                {
                    // menu item mode
                    if (!IsMenuItem)
                    {
                        SetupMenuItemMode();
                    }
                    UpdateImages(rs, StyleImagePalette.DropDown);
                    SwitchToSmallImage();
                    DropDownButton.Style = xss[XMenuStyles.MenuItem];
                    _dockPanel.Style = xss[XCommonStyles.SpreadContents];
                    _imageCell.Style = xss[XMenuStyles.MenuImageCell];
                    int size = Util.Scale(16);
                    _imageCell.Size = _imageCell.Style.Inflate(size, size);
                    _iconElement.Style = xss[FlipImageRtl ? XMenuStyles.MenuImageFlip : XMenuStyles.MenuImage];
                    _iconElement.Size = _iconElement.Style.Inflate(size, size);
                    _textCell.Style = xss[XMenuStyles.MenuLabelCell];
                    _textElement.Style = xss[XMenuStyles.LabelText];
                    _textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);
                    _arrowCell.Style = xss[XMenuStyles.SubmenuArrowCell];
                    _arrowElement.Style = xss[XMenuStyles.SubmenuArrowElement];
                    _arrowElement.Size = rs.GlyphSet.GetSize(StyleGlyph.SubmenuArrow);
                }
                else if (IsHostedInQAT)
                {
                    // qat mode
                    if (IsMenuItem)
                    {
                        SetupDefaultMode();
                    }
                    UpdateImages(rs, StyleImagePalette.FormItem);
                    Height = rs.ConstSet[StyleConst.QatItemHeight];
                    DropDownButton.Style = xss[XElementStyles.SmallButton];
                    _iconElement.Style = xss[FlipImageRtl ? XQatStyles.QatButtonFlip : XQatStyles.QatButton];
                    _bottomCell.Style = xss[XElementStyles.Text2ArrowCell];
                    SwitchToSmallImage();
                    _textElement.Style = xss[XQatStyles.QatText];
                    _textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);
                    // On the QAT the label shows only for imageless items.
                    _textElement.Visible = !HasImage;
                    _arrowElement.Style = xss[XCommonStyles.DropDownArrow];
                    _arrowElement.Width = _arrowElement.Style.InflateWidth(rs.GlyphSet.GetSize(StyleGlyph.SmallArrowDown).Width);
                    _arrowElement.Height = _textElement.Height;
                    // add tooltip
                    if (LabelInToolTip || ToolTip.Length == 0)
                    {
                        ToolTip = Util.RemoveHotKeyPrefix(Text);
                        LabelInToolTip = true;
                    }
                }
                else if (IsHostedInStatusBar)
                {
                    if (!IsStatusBarItem)
                    {
                        SetupStatusBarItemMode();
                    }
                    UpdateImages(rs, StyleImagePalette.StatusBar);
                    Height = rs.ConstSet[StyleConst.StatusBarHeight];
                    DropDownButton.Style = xss[XStatusBarStyles.StatusButton];
                    _iconElement.Style = xss[FlipImageRtl ? XQatStyles.QatButtonFlip : XQatStyles.QatButton];
                    _textCell.Style = xss[XCommonStyles.SpreadContents];    // don't allow text cell to vertically grow
                    _bottomCell.Style = xss[XCommonStyles.SpreadContents];  // same
                    C1StatusBar bar = RibbonItem.RibbonControl as C1StatusBar;
                    // A status bar in AltMode uses the text style that shows hot keys.
                    if (bar != null && bar.AltMode)
                    {
                        _textElement.Style = xss[XCommonStyles.OuterTextWithHotKey];
                    }
                    else
                    {
                        _textElement.Style = xss[XCommonStyles.OuterText];
                    }
                    _textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);
                    _arrowElement.Style = xss[XCommonStyles.OuterDropDownArrow];
                    _arrowElement.Width = _arrowElement.Style.InflateWidth(rs.GlyphSet.GetSize(StyleGlyph.SmallArrowDown).Width);
                    _arrowElement.Height = _textElement.Height;
                    SwitchToSmallImage();
                }
            }
        }
        public override void Layout(Graphics g)
        {
            // The pending split is done before base layout, so the text elements are measured with
            // their final content.
            if (NeedWrapText)
            {
                NeedWrapText = false;
                Util.WrapText(g, _text, _textElement, _text2Element);
            }
            if (!IsAppSubMenuItem)
            {
                base.Layout(g);
            }
            else
            {
                // special handle: parent & description
                int oldWidth = _descriptionElement.Width;
                base.Layout(g);
                if (oldWidth != 0 && oldWidth != _descriptionElement.Width)
                {
                    _descriptionElement.SetDirty();
                }
            }
        }
        public override void Render(Graphics g, Rectangle r)
        {
            // The same deferred split runs here in case rendering happens while a wrap is still
            // pending.
            if (NeedWrapText)
            {
                NeedWrapText = false;
                Util.WrapText(g, _text, _textElement, _text2Element);
            }
            base.Render(g, r);
        }
        internal override Rectangle GetTextRect(XView xView)
        {
            // A hidden label reports an empty rectangle, for example a QAT item with an image.
            Rectangle r = Rectangle.Empty;
            if (_textElement.Visible)
            {
                r = xView.GetBounds(_textElement);
            }
            return r;
        }
        internal override Element GetDropDownSpot()
        {
            return _arrowElement;
        }
        protected override void ProcessHotChanged()
        {
            // Only ordinary menu mode mirrors hot state onto the image cell; app menu modes also
            // have the cell but leave it unmirrored.
            if (IsMenuItem)
            {
                _imageCell.IsHot = IsHot;
            }
        }
        protected override void ProcessPressedChanged()
        {
            if (IsMenuItem)
            {
                _imageCell.IsPressed = IsPressed;
            }
        }
        internal override void OnCloseUp()
        {
            base.OnCloseUp();
            // Runs after the base close-up handling.
            UpdateStayMoment();
        }
        #region private member
        /// <summary>
        /// Detaches every element from its container and resets all mode flags, so the setup that
        /// follows sets the one flag for its mode; default mode sets none. The icon, text, arrow
        /// and bottom row objects are reused across modes.
        /// </summary>
        private void ClearOldLayout()
        {
            DropDownButton.Children.Clear();
            // The bottom row is emptied too, because every setup re-adds its children where that
            // mode uses it.
            _bottomCell.Children.Clear();
            if (_textCell != null)
            {
                _textCell.Children.Clear();
            }
            if (_dockPanel != null)
            {
                _dockPanel.Children.Clear();
            }
            if (_imageCell != null)
            {
                _imageCell.Children.Clear();
            }
            if (_textCell != null)
            {
                _textCell.Children.Clear();
            }
            if (_descriptionCell != null)
            {
                _descriptionCell.Children.Clear();
            }
            if (_arrowCell != null)
            {
                _arrowCell.Children.Clear();
            }
            IsStatusBarItem = false;
            IsAppMenuItem = false;
            IsAppSubMenuItem = false;
            IsMenuItem = false;
        }
        private void SetupDefaultMode()
        {
            // differences:
            // menu item mode doesn't have bottom row
            // normal mode doesn't have cell rows
            ClearOldLayout();
            DropDownButton.Children.Add(_iconElement);
            DropDownButton.Children.Add(_textElement);
            DropDownButton.Children.Add(_bottomCell);
            _bottomCell.Children.Add(_text2Element);
            _bottomCell.Children.Add(_arrowElement);
        }
        private void SetupStatusBarItemMode()
        {
            // status bar mode: text content always can grow vertically, so we must use extra cell
            ClearOldLayout();
            // A fresh text cell wraps the label so the status bar can grow the text vertically
            // without stretching the other children.
            _textCell = new RowPanel();
            DropDownButton.Children.Add(_iconElement);
            DropDownButton.Children.Add(_textCell);
            DropDownButton.Children.Add(_bottomCell);
            _bottomCell.Children.Add(_text2Element);
            _bottomCell.Children.Add(_arrowElement);
            _textCell.Children.Add(_textElement);
            // The icon starts hidden; UpdateImages calls UpdateIconElement, which shows it once
            // the item has an image.
            _iconElement.Visible = false;
            IsStatusBarItem = true;
        }

        private void SetupAppMenuItemMode()
        {
            ClearOldLayout();
            // New panels are created on every switch into this mode, replacing any left from an
            // earlier menu-style setup.
            _dockPanel = new DockPanel();
            _imageCell = new RowPanel();
            _textCell = new RowPanel();
            _arrowCell = new RowPanel();
            DropDownButton.Children.Add(_dockPanel);
            _imageCell.Children.Add(_iconElement);
            _textCell.Children.Add(_textElement);
            _arrowCell.Children.Add(_arrowElement);
            // Image docks left and arrow right before the text cell is added with Fill, so the
            // label sits between them.
            _dockPanel.AddChild(_imageCell, DockStyle.Left);
            _dockPanel.AddChild(_arrowCell, DockStyle.Right);
            _dockPanel.AddChild(_textCell, DockStyle.Fill);
            _iconElement.Visible = true;
            IsAppMenuItem = true;
        }
        private void SetupAppSubMenuItemMode()
        {
            ClearOldLayout();
            _dockPanel = new DockPanel();
            _imageCell = new RowPanel();
            _textCell = new RowPanel();
            _arrowCell = new RowPanel();
            // This mode alone adds a description cell and paragraph below the label.
            _descriptionCell = new RowPanel();
            _descriptionElement = new ParagraphElement();
            DropDownButton.Children.Add(_dockPanel);
            _imageCell.Children.Add(_iconElement);
            _textCell.Children.Add(_textElement);
            _descriptionCell.Children.Add(_descriptionElement);
            _arrowCell.Children.Add(_arrowElement);
            _dockPanel.AddChild(_imageCell, DockStyle.Left);
            _dockPanel.AddChild(_arrowCell, DockStyle.Right);
            // initial value
            _dockPanel.AddChild(_textCell, DockStyle.Top);
            _dockPanel.AddChild(_descriptionCell, DockStyle.Fill);
            _iconElement.Visible = true;
            IsAppSubMenuItem = true;
        }
        private void SetupMenuItemMode()
        {
            // menu item mode doesn't have bottom row
            // normal mode doesn't have cell rows
            ClearOldLayout();
            _dockPanel = new DockPanel();
            _imageCell = new RowPanel();
            _textCell = new RowPanel();
            _arrowCell = new RowPanel();

            DropDownButton.Children.Add(_dockPanel);
            _imageCell.Children.Add(_iconElement);
            _textCell.Children.Add(_textElement);
            _arrowCell.Children.Add(_arrowElement);
            _dockPanel.AddChild(_imageCell, DockStyle.Left);
            _dockPanel.AddChild(_arrowCell, DockStyle.Right);
            _dockPanel.AddChild(_textCell, DockStyle.Fill);
            // Menu modes always show the icon slot so entries align; IsMenuItem then enables hot
            // and pressed mirroring onto _imageCell.
            _iconElement.Visible = true;
            IsMenuItem = true;
        }
        #endregion private member
    }
}
