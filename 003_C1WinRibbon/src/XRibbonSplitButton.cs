/*
 * Builds a split button as a tree of elements: a main button part holding the icon and label, and
 * a drop-down part holding the arrow and an optional second text line. Depending on where the item
 * is hosted, the tree is rebuilt into one of five layouts: default (ribbon group, toolbars, QAT),
 * status bar, menu, application menu or application submenu. ApplyStyleSet picks the layout and
 * assigns styles and sizes, and UpdateGroupSizing picks a large, medium or small look for items
 * hosted in a group. UpdateStyle resolves each named dynamic style from the hot, pressed,
 * dropped-down and checked state. Label wrapping is deferred: setters only raise NeedWrapText, and
 * the next Layout or Render splits the text using a Graphics.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// XRibbon split button class.
    /// </summary>
    /// <remarks>
    /// Each instance represents a split button in an Office 2007 ribbon.
    /// </remarks>
    internal class XRibbonSplitButton : XRibbonDropDownBase
    {
        /// <summary>
        /// The main dock panel that separates the button and the arrow.
        /// </summary>
        protected DockPanel _dockPanel;

        /// <summary>
        /// This dock is only used in the fourth submenu item mode.
        /// </summary>
        protected DockPanel _buttonDockPanel;

        /// <summary>
        /// The icon cell.
        /// </summary>
        protected RowPanel _imageCell;

        /// <summary>
        /// The cell containing the first line of text.
        /// </summary>
        protected RowPanel _textCell;

        /// <summary>
        /// The cell containing the description.
        /// This cell is only used in the fourth submenu item mode.
        /// </summary>
        protected RowPanel _descriptionCell;

        /// <summary>
        /// The text element of the description.
        /// This cell is only used in the fourth submenu item mode.
        /// </summary>
        protected ParagraphElement _descriptionElement;

        /// <summary>
        /// The arrow cell.
        /// This element is only used in 3 submenu item modes.
        /// </summary>
        protected RowPanel _arrowCell;

        /// <summary>
        /// The image element.
        /// </summary>
        protected IconElementWithStates _iconElement;

        /// <summary>
        /// The text element.
        /// </summary>
        protected RibbonTextElement _textElement;

        /// <summary>
        /// Second line for auto sizing mode.
        /// </summary>
        protected TextElement _text2Element;

        /// <summary>
        /// The arrow element.
        /// </summary>
        protected ImageElement _arrowElement;

        /// <summary>
        /// The cell containing the text and the arrows.
        /// </summary>
        protected RowPanel _bottomCell;

        /// <summary>
        /// Remembers the description last written into _descriptionElement, so ApplyStyleSet
        /// rebuilds the paragraph only when Description changes. Because it starts empty, an empty
        /// description adds no text on the first pass.
        /// </summary>
        private string _lastDescription = string.Empty;
        /// <summary>
        /// Holds the full, unsplit label. After wrapping, _textElement may hold only part of it, so
        /// rewrapping, unwrapping, the accessible name and the label-in-tooltip path all read this
        /// field instead.
        /// </summary>
        private string _text = string.Empty;

        /// <summary>
        /// Assigned only by CreateDropDownPane. EnumerateKeyTipElements reads it directly, so key
        /// tips can only be enumerated after the pane has been created.
        /// </summary>
        private XRibbonMenuPane _pane;
        private int _largeItemDropDownWidth;
        private int _maxDropDownItems;
        /// <summary>
        /// Starts at the enum's zero value. UpdateGroupSizing treats any nonzero value as a request
        /// for its image-and-text branch.
        /// </summary>
        private TextImageRelation _textImageRelation;
        /// <summary>
        /// True only while the label element sits in the drop-down part, which is the stacked large
        /// layout. Only the VerticalLayout setter changes it.
        /// </summary>
        private bool _verticalLayout = false;

        #region Ctor & init

        /// <summary>
        /// ShowInMore is switched on for every instance at construction, which matches
        /// AllowShowInMore always returning true.
        /// </summary>
        internal XRibbonSplitButton(IRibbonItem ribbonItem) : base(ribbonItem)
        {
            this.ShowInMore = true;
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        protected override void Initialize()
        {
            // The base class is initialized first, so base-created parts such as DropDownButton
            // exist before the trees below are built from them.
            base.Initialize();

            // MainButton must exist before SetupDefaultMode runs, because every layout mode adds
            // children to it.
            this.MainButton = new RibbonSplitButtonElement(this);

            this._iconElement = new IconElementWithStates(this.RibbonItem);
            // The icon starts hidden. UpdateIconElement shows it later, once an image is known or
            // the host requires an icon slot.
            this._iconElement.Visible = false;

            this._textElement = new RibbonTextElement(this);

            this._arrowElement = new ImageElement();

            this._text2Element = new TextElement();

            // The icon, label, second line, arrow and bottom cell are created once and reused by
            // every layout mode. Only the container panels are recreated when the mode changes.
            this._bottomCell = new RowPanel();

            // This must run last, because the default tree is built from all the elements created
            // above.
            this.SetupDefaultMode();
         }

        /// <summary>
        /// Disposes this item.
        /// </summary>
        internal override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// Implements can be added to QAT member.
        /// </summary>
        internal override bool CanBeAddedToQat
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Implements <see cref="XRibbonButton.AllowShowInMore" />.
        /// </summary>
        internal override bool AllowShowInMore
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Returns true in each of the three menu-style layouts (menu, application menu and
        /// application submenu), where the arrow is docked at the item's right edge.
        /// </summary>
        internal override bool StickPopupToSideBorder
        {
            get
            {
                return this.IsMenuItem || this.IsAppMenuItem || this.IsAppSubMenuItem;
            }
        }
        #endregion

        #region Support Image
        internal override bool SupportsImageProperty()
        {
            return true;
        }

        internal override bool SupportsLargeImage()
        {
            // Color pickers never get a large image, so SwitchToLargeImage returns early for them
            // and the icon keeps its current size.
            return !this.IsColorPicker;
        }

        internal override bool SupportsMediumImage()
        {
            return true;
        }
        #endregion

        internal override void EnumerateKeyTipElements(List<IKeyTipOwner> list)
        {
            // Key tips are taken from the items of the drop-down pane, not from the button itself.
            // This requires _pane to have been created.
            RibbonUtil.EnumKeyTipElements(list, this._pane.GetElements(ItemListType.Items));
        }

        protected override AccessibleRole AccRole
        {
            get
            {
                return AccessibleRole.Grouping;
            }
        }

        protected override string AccName
        {
            get
            {
                string name = this.Text;
                // Uses the label with its hotkey prefix removed. An empty label falls back to the
                // inherited accessible name.
                name = name.Length > 0 ? Util.RemoveHotKeyPrefix(name) : base.AccName;
                return name;
            }
        }

        protected override AccessibleStates AccState
        {
            get
            {
                // Removes HasPopup from the inherited state. The item is exposed as a Grouping
                // whose two children, the main button and the drop-down part, are the actionable
                // parts.
                return base.AccState & ~AccessibleStates.HasPopup;
            }
        }

        protected override ArrayList AccChildren
        {
            get
            {
                // The children are listed in a fixed order: the main button first, then the
                // drop-down part.
                return new ArrayList { this.MainButton, this.DropDownButton };
            }
        }

        protected override string AccDefaultAction
        {
            get
            {
                // An empty default action, together with the no-op DoAccDefaultAction below, means
                // accessibility clients act on the two child parts rather than on the item.
                return string.Empty;
            }
        }

        protected override void DoAccDefaultAction()
        {
            // the instance does not have default action
        }

        #region Public Members

        /// <summary>
        /// When true, DoClick flips the Pressed property of the underlying RibbonSplitButton. The
        /// menu-style setups also copy the pressed state into the image cell so it can show as
        /// toggled.
        /// </summary>
        internal bool ToggleOnClick { get; set; }

        internal bool IsColorPicker
        {
            get
            {
                // Color pickers get special handling in two places: large images are refused, and
                // in the application submenu the icon box uses a 16-unit size with the small
                // image.
                return this.RibbonItem.TypeCode == RibbonItemTypeCode.ColorPicker;
            }
        }

        internal RibbonSplitButtonElement MainButton { get; private set; }

        internal bool Checked
        {
            get
            {
                return this.MainButton.Checked;
            }
            set
            {
                // The state is written only when it changes. The icon's visual state follows it,
                // so a pressed icon set added by UpdateImages appears while the button is checked.
                if (this.MainButton.Checked != value)
                {
                    this.MainButton.Checked = value;
                    this._iconElement.State = value ? IconVisualState.Pressed : IconVisualState.Normal;
                }
            }
        }

        /// <summary>
        /// Stays null until one of the menu, application-menu or application-submenu setups creates
        /// it. The default and status-bar layouts never create it.
        /// </summary>
        internal RowPanel ImageCell
        {
            get
            {
                return this._imageCell;
            }
        }

        internal string Text
        {
            get
            {
                return this._text;
            }
            set
            {
                // Setting the same text again does nothing. Otherwise the whole text goes into the
                // first element and the second line is cleared. A split is then requested only in
                // vertical layout, and it is applied at the next Layout or Render through
                // Util.WrapText.
                if (this._text != value)
                {
                    this._text = value;
                    this._textElement.Text = value;
                    this._text2Element.Text = string.Empty;
                    this.RewrapText();
                    this.UpdateControlLayout();
                }
            }
        }

        internal bool HasImage
        {
            get
            {
                // True whenever the icon element holds something other than its default image,
                // meaning an image was actually supplied.
                return !this._iconElement.IsDefaultImage;
            }
        }

        private void UpdateIconElement()
        {
            // The icon is shown when a real image exists, and also when the item is hosted in a
            // combo box or the application menu even without one. Every SwitchTo*Image method and
            // UpdateImages finish by calling this.
            this._iconElement.Visible = this.HasImage || this.IsHostedInComboBox || this.IsHostedInAppMenu;
        }

        internal override TextImageRelation TextImageRelation
        {
            get
            {
                return this._textImageRelation;
            }
            set
            {
                // The new value is always stored, but the layout is recomputed at once only for
                // group-hosted items. In other hosts it takes effect at the next
                // UpdateGroupSizing.
                if (this._textImageRelation != value)
                {
                    this._textImageRelation = value;
                    if (this.IsHostedInGroup)
                    {
                        this.UpdateGroupSizing(this.GroupSizing);
                        this.UpdateControlLayout();
                    }
                }
            }
        }

        internal override bool VerticalLayout
        {
            get
            {
                return this._verticalLayout;
            }
            set
            {
                // This setter moves _textElement between MainButton index 1 (just after the icon)
                // and DropDownButton index 0 (just before the bottom cell). It therefore relies on
                // the default-mode tree built by SetupDefaultMode.
                if (this.VerticalLayout != value)
                {
                    if (!value)
                    {
                        // Switching off first undoes any split. The element at the front of the
                        // drop-down part is then taken out and put back after the icon, giving the
                        // tree MainButton [icon, text], DropDownButton [bottomCell].
                        this.UnwrapText();
                        this.DropDownButton.Children.RemoveAt(0);
                        this.MainButton.Children.Insert(1, this._textElement);
                        this.DropDownButton.Orientation = Orientation.Horizontal;
                        this.Orientation = Orientation.Horizontal;
                        this._verticalLayout = false;
                    }
                    else if (!this.RibbonItem.Initializing && this.IsHostedInGroup)
                    {
                        // After the move, the result is MainButton [icon] and DropDownButton
                        // [text, bottomCell [text2, arrow]]. The label's first line sits above the
                        // second line and the arrow, and the split is requested for the next
                        // Layout or Render.
                        this.NeedWrapText = true;
                        this.MainButton.Children.RemoveAt(1);
                        this.DropDownButton.Children.Insert(0, this._textElement);
                        this.DropDownButton.Orientation = Orientation.Vertical;
                        this.Orientation = Orientation.Vertical;
                        this._verticalLayout = true;
                    }
                }
            }
        }

        /// <summary>
        /// Only vertical layout splits the label. In horizontal layout the full text stays on one
        /// element.
        /// </summary>
        internal void RewrapText()
        {
            if (this.VerticalLayout)
            {
                this.NeedWrapText = true;
            }
        }

        internal void UnwrapText()
        {
            // If a split is still pending, clearing the flag is enough, because it has not yet
            // been applied to the elements.
            if (this.NeedWrapText)
            {
                this.NeedWrapText = false;
            }
            else if (this.VerticalLayout)
            {
                this._textElement.Text = this._text;
                this._text2Element.Text = string.Empty;
            }
        }

        internal ItemSize PreferredItemSize { get; set; }

        internal int LargeItemDropDownWidth
        {
            get
            {
                return this._largeItemDropDownWidth;
            }
            set
            {
                this._largeItemDropDownWidth = value;
            }
        }

        internal int MaxDropDownItems
        {
            get
            {
                return this._maxDropDownItems;
            }
            set
            {
                this._maxDropDownItems = value;
            }
        }

        internal void UpdateStyles()
        {
            IRibbonControl ribbonControl = this.RibbonItem.RibbonControl;
            // Nothing happens until the item belongs to a ribbon control. The style set of that
            // control is the one that gets applied.
            if (ribbonControl != null)
            {
                // The shared RibbonLock is held while group sizing is recomputed. The id 14 is
                // reported to RibbonUtil on request, on entry and on release, and the release is
                // reported after the lock block has exited.
                RibbonUtil.LockRequested(14);
                lock (RibbonUtil.RibbonLock)
                {
                    RibbonUtil.LockEntered(14);
                    this.UpdateStyles(ribbonControl.XStyleSet);
                }

                RibbonUtil.LockReleased(14);
            }
        }
        #endregion

        #region Overrides
        internal override Image GetActualImage()
        {
            // The image comes from the icon element, so it reflects the icon sets added by
            // UpdateImages.
            return this._iconElement.GetActualImage();
        }

        internal override string GetItemKeyLabel()
        {
            return this.Text;
        }

        internal override XRibbonDropDownPane CreateDropDownPane()
        {
            // A menu pane is always used for the drop-down. It is kept in _pane because key-tip
            // enumeration needs its items.
            this._pane = new XRibbonMenuPane(this);
            return this._pane;
        }

        internal override BasePopupForm CreatePopupForm()
        {
            BasePopupForm popup;

            // Items hosted in the application menu open their submenu in the application-submenu
            // popup. Every other host uses the ordinary menu popup.
            if (this.IsHostedInAppMenu)
            {
                popup = new AppSubMenuPopupForm(this);
            }
            else
            {
                popup = new MenuPopupForm(this);
            }

            return popup;
        }

        internal override void SwitchToSmallImage()
        {
            // The visual state is refreshed from Checked before resizing, so a checked item keeps
            // its pressed icon set. Unlike the larger sizes, this method has no support check and
            // always applies the 16-unit size passed through Util.Scale.
            this._iconElement.State = this.Checked ? IconVisualState.Pressed : IconVisualState.Normal;
            int iconSize = Util.Scale(16);
            this._iconElement.ChangeSize(new Size(iconSize, iconSize));
            this.UpdateIconElement();
        }

        internal void SwitchToMediumImage()
        {
            // only for simplified view
            if (!this.SupportsMediumImage())
            {
                return;
            }
            this._iconElement.State = this.Checked ? IconVisualState.Pressed : IconVisualState.Normal;
            int iconSize = Util.Scale(20);
            this._iconElement.ChangeSize(new Size(iconSize, iconSize));
            this.UpdateIconElement();
        }

        internal void SwitchToLargeImage()
        {
            // Color pickers return here, so they keep whatever icon size they already had.
            if (!this.SupportsLargeImage())
            {
                return;
            }

            this._iconElement.State = this.Checked ? IconVisualState.Pressed : IconVisualState.Normal;
            // The 32-unit size passed through Util.Scale. It matches the imageHeight used in
            // UpdateGroupSizing when the drop-down padding is computed.
            int iconSize = Util.Scale(32);
            this._iconElement.ChangeSize(new Size(iconSize, iconSize));
            this.UpdateIconElement();
        }

        internal override bool UpdateGroupSizing(GroupSizing sizing, XStyleSet xss)
        {
            // The four branches below are tried in order: simplified view (medium, horizontal);
            // image-and-text relation with an image (large icon, horizontal or vertical); large
            // image that cannot collapse (large, stacked); and everything else (small, possibly
            // icon-only). The method always returns true. canCg is true when the sizing includes
            // MediumToCG.
            bool canCg = (sizing & GroupSizing.MediumToCG) != 0;
            bool hasLargeImage = false;

            // When only large images are supported, collapsing is ruled out. A large image counts
            // as present when the Normal icon's maximum size reaches Ribbon_LargeImageSize in both
            // width and height, so an icon smaller in either dimension does not count.
            if (this.SupportedGroupSizing == SupportedGroupSizing.LargeImageOnly)
            {
                canCg = false;
                Size iconSize = this._iconElement.GetMaxSize(IconVisualState.Normal);
                hasLargeImage = iconSize.Width >= RibbonConst.Ribbon_LargeImageSize.Width && iconSize.Height >= RibbonConst.Ribbon_LargeImageSize.Height;

            }

            // A label copied into the tooltip by the small icon-only branch is removed on every
            // pass. It therefore does not linger if this pass shows the label, and the small
            // branch refills it if needed.
            if (this.LabelInToolTip)
            {
                this.ToolTip = string.Empty;
                this.LabelInToolTip = false;
            }

            RibbonStyle rs = xss.RibbonStyle;

            // If the LargeImageOnly check did not already find one, the icon element's own
            // large-image test decides.
            if (!hasLargeImage)
            {
                hasLargeImage = this._iconElement.HasLargeImage(IconVisualState.Normal);
            }

            bool hasSmallImage = this._iconElement.HasSmallImage(IconVisualState.Normal);

            // The simplified view always uses a horizontal medium layout. The height comes from
            // the style set, and the label is a single centered line in the main button.
            if (this.IsHostedInSimplifiedView)
            {
                // Clearing vertical layout here puts the label back into the main button if an
                // earlier pass had stacked it.
                this.VerticalLayout = false;
                this.Orientation = Orientation.Horizontal;
                this.Height = xss.SimplifiedInnerContentAreaHeight;

                this._iconElement.Style = xss[this.FlipImageRtl ? XCommonStyles.LargeImageFlip : XCommonStyles.LargeImage];
                this.SwitchToMediumImage();

                this.Style = xss[XElementStyles.MediumSplit];
                this.MainButton.Style = xss[XElementStyles.MediumSplitButton];
                this.DropDownButton.Style = xss[XElementStyles.MediumSplitDropDown];

                this._textElement.Style = xss[XCommonStyles.CenteredText];
                this._textElement.Height = this._textElement.Style.InflateHeight(xss.TextFontHeight);
                this._textElement.Visible = true;
                this._text2Element.Visible = false;
            }
            else if (this.TextImageRelation != 0 && this.HasImage &&
                        (!hasSmallImage || (sizing & GroupSizing.SmallToCG) == 0 || this.SupportedGroupSizing != 0))
            {
                this.VerticalLayout = false;
                this.SetFlags(ElementFlags.AppMenuIconState, true, false);
                this.SetDirty(true, true);

                // ImageBeforeText gives a horizontal row with the small split styles and the label
                // in the main button. Any other nonzero relation gives a vertical arrangement.
                if (this.TextImageRelation == TextImageRelation.ImageBeforeText)
                {
                    this.Orientation = Orientation.Horizontal;

                    this._textElement.Style = xss[XCommonStyles.NormalText];
                    this._textElement.Height = this._textElement.Style.InflateHeight(xss.TextFontHeight);
                    this._textElement.Visible = true;
                    this._text2Element.Visible = false;

                    this.Style = xss[XElementStyles.SmallSplit];
                    this.MainButton.Style = xss[XElementStyles.SmallSplitButton];
                    this.DropDownButton.Style = xss[XElementStyles.SmallSplitDropDown];
                }
                else
                {
                    this.Orientation = Orientation.Vertical;

                    // In the vertical arrangement the label is shown through the second line in
                    // the drop-down's bottom cell, beside the arrow, and the first line is hidden.
                    // Vertical layout is off, so no split is applied to it.
                    this._text2Element.Text = this._text;
                    this._text2Element.Style = xss[XCommonStyles.NormalText];
                    this._text2Element.Height = this._text2Element.Style.InflateHeight(xss.TextFontHeight);
                    this._text2Element.Visible = true;
                    this._textElement.Visible = false;

                    this.Style = xss[XElementStyles.LargeSplit];
                    this.MainButton.Style = xss[XElementStyles.VerticalSplitButton];
                    this.DropDownButton.Style = xss[XElementStyles.VerticalSplitDropDown];
                }

                // In this branch the icon always uses the large image style, whichever way the
                // label is arranged.
                this._iconElement.Style = xss[this.FlipImageRtl ? XCommonStyles.LargeImageFlip : XCommonStyles.LargeImage];

                if (this.HasImage || !canCg)
                {
                    this.SwitchToLargeImage();
                }
                else
                {
                    this.SwitchToSmallImage();
                }
            }
            else if (hasLargeImage && (!hasSmallImage || !canCg))
            {
                this.VerticalLayout = true;
                // Because vertical layout was requested just above, the text element now sits in
                // the drop-down part and the whole item takes the fixed large-item height.
                this.Height = rs.ConstSet[StyleConst.LargeItemHeight];

                this._iconElement.Style = xss[this.FlipImageRtl ? XCommonStyles.LargeImageFlip : XCommonStyles.LargeImage];
                int imageHeight = Util.Scale(32);
                this.SwitchToLargeImage();

                this.Style = xss[XElementStyles.LargeSplit];
                this.MainButton.Style = xss[XElementStyles.LargeSplitButton];
                // The drop-down style is cloned, and only the clone's bottom padding is changed
                // before it is assigned.
                Style dds = xss[XElementStyles.LargeSplitDropDown].Clone();
                int ddsh = this._iconElement.Style.InflateHeight(imageHeight);
                ddsh = this.MainButton.Style.InflateHeight(ddsh);
                // The bottom padding is whatever height remains after the icon area and two text
                // lines, minus one. The icon area is the 32-unit icon inflated by the icon style
                // and then by the main button style. For example, with a large-item height of 66,
                // a text font height of 13 and an inflated icon area of 36, the padding is 66 - 26
                // - 36 - 1 = 3.
                ddsh = rs.ConstSet[StyleConst.LargeItemHeight] - (xss.TextFontHeight * 2) - ddsh - 1;
                dds.Padding = new Thickness(dds.Padding.Left, dds.Padding.Top, dds.Padding.Right, ddsh);
                this.DropDownButton.Style = dds;

                this._textElement.Style = xss[XCommonStyles.CenteredText];
                this._textElement.Height = this._textElement.Style.InflateHeight(xss.TextFontHeight);
                this._text2Element.Style = xss[XCommonStyles.CenteredText];
                this._text2Element.Height = this._text2Element.Style.InflateHeight(xss.TextFontHeight);
                // Both lines are visible here, because the pending split spreads the label across
                // the two elements.
                this._textElement.Visible = true;
                this._text2Element.Visible = true;
            }
            else
            {
                // The fallback branch is a single small row: small height and small split styles,
                // with the label kept in the main button.
                this.VerticalLayout = false;
                this.Height = rs.ConstSet[StyleConst.SmallItemHeight];
                this.Style = xss[XElementStyles.SmallSplit];
                this.MainButton.Style = xss[XElementStyles.SmallSplitButton];
                this.DropDownButton.Style = xss[XElementStyles.SmallSplitDropDown];

                // The label stays visible unless all of these hold: SmallToCG is set, an image
                // exists, and SupportedGroupSizing is zero.
                if ((sizing & GroupSizing.SmallToCG) == 0 || !this.HasImage || this.SupportedGroupSizing != 0)
                {
                    this._textElement.Style = xss[XCommonStyles.NormalText];
                    this._textElement.Height = this._textElement.Style.InflateHeight(xss.TextFontHeight);
                    this._textElement.Visible = true;
                }
                else
                {
                    // In the icon-only case, the label moves into an empty tooltip with its hotkey
                    // prefix removed. LabelInToolTip marks the tooltip so the next pass can clear
                    // it.
                    this._textElement.Visible = false;
                    if (this.ToolTip.Length == 0)
                    {
                        this.ToolTip = Util.RemoveHotKeyPrefix(this.Text);
                        this.LabelInToolTip = true;
                    }
                }
                this._text2Element.Visible = false;

                this._iconElement.Style = xss[this.FlipImageRtl ? XCommonStyles.SmallImageFlip : XCommonStyles.SmallImage];
                this.SwitchToSmallImage();
            }

            return true;
        }

        protected override bool UpdateStyle(DynamicStyle ds, Element te)
        {
            // The event args are built on every call, but only the text cases raise
            // UpdatingItemStyle. Those cases read e.ForeColor back, so handlers can replace the
            // computed color.
            UpdatingItemStyleEventArgs e = new UpdatingItemStyleEventArgs(this.RibbonItem as RibbonItem);
            e.IsEnabled = this.IsEnabled;
            e.IsHot = this.IsHot;
            e.IsDroppedDown = this.IsDroppedDown;

            var xss = (XStyleSet)ds.Owner;
            RibbonStyle rs = xss.RibbonStyle;
            StyleColorSet cs = rs.ColorSet;

            // Each recognised style name gets its color, brush, border or glyph set here and
            // returns true. Any other name returns false and leaves the style untouched.
            string name = ds.Name;
            switch (name)
            {
                case "ButtonImage":
                case "ButtonImageFlip":
                case "InnerButtonImage":
                case "InnerButtonImageFlip":
                    // The chevron host is checked before the top bar, so an item in the overflow
                    // chevron uses drop-down colors even though it also belongs to the top bar.
                    if (this.IsHostedInShevron)
                    {
                        ds.ForeColor = cs[StyleColor.DropDownText];
                    }
                    else if (this.IsHostedInTopBar)
                    {
                        ds.ForeColor = cs[StyleColor.FormActiveTitleText];
                    }
                    else
                    {
                        ds.ForeColor = cs[StyleColor.Text];
                    }
                    return true;
                case "MenuButtonImage":
                case "MenuButtonImageFlip":
                    if (this.IsHostedInBackstageView)
                    {
                        ds.ForeColor = cs[StyleColor.AppMenuItemText];
                    }
                    else
                    {
                        ds.ForeColor = cs[StyleColor.DropDownText];
                    }
                    return true;
                case "AppSubButtonImage":
                case "AppSubButtonImageFlip":
                    ds.ForeColor = cs[StyleColor.MenuBoldText];
                    return true;
                case "ConfigButtonImage":
                case "ConfigButtonImageFlip":
                    if (this.IsHostedInTopBar && !this.IsHostedInShevron)
                    {
                        ds.ForeColor = cs[StyleColor.FormActiveTitleText];
                    }
                    else
                    {
                        ds.ForeColor = cs[StyleColor.ToolBarText];
                    }
                    return true;
                case "QatButtonImage":
                case "QatButtonImageFlip":
                    if (this.IsHostedInShevron)
                    {
                        ds.ForeColor = cs[StyleColor.DropDownText];
                    }
                    else if (this.IsHostedInTopBar)
                    {
                        ds.ForeColor = cs[StyleColor.FormActiveTitleText];
                    }
                    else
                    {
                        ds.ForeColor = cs[StyleColor.FormItemText];
                    }
                    return true;
                case "OuterButtonImage":
                case "OuterButtonImageFlip":
                    ds.ForeColor = cs[StyleColor.StatusBarText];
                    return true;
                case "LargeSplit":
                case "MediumSplit":
                case "SmallSplit":
                    // On the top bar (outside the chevron), dropped or checked gives the pressed
                    // form brush and hot gives the hot form brush. Elsewhere the priority is
                    // dropped, then checked (the toggled-hot brush when the main part is hot),
                    // then hot. If none apply, no background brush is assigned.
                    if (this.IsHostedInTopBar && !this.IsHostedInShevron)
                    {
                        if (this.IsDroppedDown || this.Checked)
                        {
                            ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.FormPressedButton);
                        }
                        else if (this.IsHot)
                        {
                            ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.FormHotButton);
                        }
                    }
                    else if (this.IsDroppedDown)
                    {
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Pressed);
                    }
                    else if (this.Checked)
                    {
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(this.MainButton.IsHot ? StyleBrush.ToggledHot : StyleBrush.Toggled);
                    }
                    else if (this.IsHot)
                    {
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Hot);
                    }
                    return true;
                case "ToolBarSplit":
                    if (this.IsHostedInTopBar && !this.IsHostedInShevron)
                    {
                        if (this.IsDroppedDown || this.Checked)
                        {
                            ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.FormPressedButton);
                        }
                        else if (this.IsHot)
                        {
                            ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.FormHotButton);
                        }
                    }
                    else if (this.IsDroppedDown)
                    {
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.ToolBarPressed);
                    }
                    else if (this.Checked)
                    {
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(this.MainButton.IsHot ? StyleBrush.ToolBarToggledHot : StyleBrush.ToolBarToggled);
                    }
                    else if (this.IsHot)
                    {
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.ToolBarHot);
                    }
                    return true;
                case "StatusSplit":
                    // A status-bar split gets a background only while dropped down.
                    if (this.IsDroppedDown)
                    {
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.StatusBarPressedItem);
                    }
                    return true;
                case "LargeSplitButton":
                case "VerticalSplitButton":
                    // Borders and backgrounds for the main part apply only when it is enabled and
                    // not dropped. The bottom edge, which faces the drop-down part below, is left
                    // open, and pressing clears the border entirely.
                    if (!this.IsDroppedDown && this.IsEnabled)
                    {
                        ds.Border = Util.ThickScale(1, 1, 1, 0);
                        if (this.IsHostedInTopBar && !this.IsHostedInShevron)
                        {
                            if (this.MainButton.IsPressed)
                            {
                                ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.FormPressedButton);
                                ds.Border = Thickness.Empty;
                            }
                            else if (this.MainButton.IsHot)
                            {
                                ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.FormHotButton);
                            }
                            else if (this.Checked)
                            {
                                ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.FormPressedButton);
                            }
                            else if (this.IsHot)
                            {
                                ds.BackBrushProvider = cs.GetBrushProvider(StyleColor.FormBackground);
                            }
                        }
                        else if (this.MainButton.IsPressed)
                        {
                            ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Pressed);
                            ds.Border = Thickness.Empty;
                        }
                        else if (this.MainButton.IsHot)
                        {
                            ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Hot);
                        }
                        else if (this.Checked)
                        {
                            ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Toggled);
                        }
                        else if (this.IsHot)
                        {
                            // The whole item is hot while the main part is not: the pointer is on
                            // the drop-down part. The main part then takes the tab background
                            // inside a group and the form background elsewhere.
                            if (this.HostedInGroup())
                            {
                                ds.BackBrushProvider = cs.GetBrushProvider(StyleColor.TabBackground);
                            }
                            else
                            {
                                ds.BackBrushProvider = cs.GetBrushProvider(StyleColor.FormBackground);
                            }
                        }
                    }
                    return true;
                case "MediumSplitButton":
                case "SmallSplitButton":
                    if (!this.IsDroppedDown && this.IsEnabled)
                    {
                        // In the horizontal medium and small layouts, the right edge, which faces
                        // the drop-down part, is left open. The priority order is the same as for
                        // the large main part: pressed, main hot, checked, item hot.
                        ds.Border = Util.ThickScale(1, 1, 0, 1);
                        if (this.IsHostedInTopBar && !this.IsHostedInShevron)
                        {
                            if (this.MainButton.IsPressed)
                            {
                                ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.FormPressedButton);
                                ds.Border = Thickness.Empty;
                            }
                            else if (this.MainButton.IsHot)
                            {
                                ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.FormHotButton);
                            }
                            else if (this.Checked)
                            {
                                ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.FormPressedButton);
                            }
                            else if (this.IsHot)
                            {
                                ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.FormBackground2);
                            }
                        }
                        else if (this.MainButton.IsPressed)
                        {
                            ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Pressed);
                            ds.Border = Thickness.Empty;
                        }
                        else if (this.MainButton.IsHot)
                        {
                            ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Hot);
                        }
                        else if (this.Checked)
                        {
                            ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Toggled);
                        }
                        else if (this.IsHot)
                        {
                            if (this.HostedInGroup())
                            {
                                ds.BackBrushProvider = cs.GetBrushProvider(StyleColor.TabBackground);
                            }
                            else
                            {
                                ds.BackBrushProvider = cs.GetBrushProvider(StyleColor.FormBackground);
                            }
                        }
                    }
                    return true;
                case "ToolBarSplitButton":
                    if (!this.IsDroppedDown && this.IsEnabled)
                    {
                        ds.Border = Util.ThickScale(1, 1, 0, 1);
                        // Toolbar main parts use the toolbar brushes with the same priority,
                        // without the top-bar and group distinctions.
                        if (this.MainButton.IsPressed)
                        {
                            ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.ToolBarPressed);
                            ds.Border = Thickness.Empty;
                        }
                        else if (this.MainButton.IsHot)
                        {
                            ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.ToolBarHot);
                        }
                        else if (this.Checked)
                        {
                            ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.ToolBarToggled);
                        }
                        else if (this.IsHot)
                        {
                            ds.BackBrushProvider = cs.GetBrushProvider(StyleColor.FormBackground);
                        }
                    }
                    return true;
                case "StatusSplitButton":
                    if (!this.IsDroppedDown && this.IsEnabled)
                    {
                        // In the status bar, pressed or checked share one brush, and hot uses
                        // another.
                        if (this.MainButton.IsPressed || this.Checked)
                        {
                            ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.StatusBarPressedItem);
                        }
                        else if (this.MainButton.IsHot)
                        {
                            ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.StatusBarHotItem);
                        }
                    }
                    return true;
                case "LargeSplitDropDown":
                case "VerticalSplitDropDown":
                    if (!this.IsDroppedDown && this.IsEnabled)
                    {
                        // The large drop-down part leaves its top edge open toward the main part.
                        // Its own hot state comes first; otherwise a hot or checked item gives it
                        // a plain background so the two parts look separate.
                        ds.Border = Util.ThickScale(1, 0, 1, 1);
                        if (this.IsHostedInTopBar && !this.IsHostedInShevron)
                        {
                            if (this.DropDownButton.IsHot)
                            {
                                ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.FormHotButton);
                            }
                            else if (this.IsHot || this.Checked)
                            {
                                ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.FormBackground2);
                            }
                        }
                        else if (this.DropDownButton.IsHot)
                        {
                            ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Hot);
                        }
                        else if (this.IsHot || this.Checked)
                        {
                            if (this.HostedInGroup())
                            {
                                ds.BackBrushProvider = cs.GetBrushProvider(StyleColor.TabBackground);
                            }
                            else
                            {
                                ds.BackBrushProvider = cs.GetBrushProvider(StyleColor.FormBackground);
                            }
                        }
                    }
                    return true;
                case "ToolBarSplitDropDown":
                    if (!this.IsDroppedDown && this.IsEnabled)
                    {
                        // Toolbar drop-down parts leave the left edge open toward the main part.
                        ds.Border = Util.ThickScale(0, 1, 1, 1);
                        if (this.DropDownButton.IsHot)
                        {
                            ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.ToolBarHot);
                        }
                        else if (this.IsHot || this.Checked)
                        {
                            ds.BackBrushProvider = cs.GetBrushProvider(StyleColor.FormBackground);
                        }
                    }
                    return true;
                case "MediumSplitDropDown":
                case "SmallSplitDropDown":
                    if (!this.IsDroppedDown && this.IsEnabled)
                    {
                        ds.Border = Util.ThickScale(0, 1, 1, 1);
                        if (this.IsHostedInTopBar && !this.IsHostedInShevron)
                        {
                            if (this.DropDownButton.IsHot)
                            {
                                ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.FormHotButton);
                            }
                            else if (this.IsHot || this.Checked)
                            {
                                ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.FormBackground2);
                            }
                        }
                        else if (this.DropDownButton.IsHot)
                        {
                            ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Hot);
                        }
                        else if (this.IsHot || this.Checked)
                        {
                            if (this.HostedInGroup())
                            {
                                ds.BackBrushProvider = cs.GetBrushProvider(StyleColor.TabBackground);
                            }
                            else
                            {
                                ds.BackBrushProvider = cs.GetBrushProvider(StyleColor.FormBackground);
                            }
                        }
                    }
                    return true;
                case "StatusSplitDropDown":
                    // The status-bar drop-down part gets a brush only while it alone is hot,
                    // enabled and not dropped.
                    if (!this.IsDroppedDown && this.IsEnabled && this.DropDownButton.IsHot)
                    {
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.StatusBarHotItem);
                    }
                    return true;
                case "MenuSplit":
                    if (this.IsDroppedDown)
                    {
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.DropDownPressedItem);
                    }
                    else if (this.IsHot)
                    {
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.DropDownHotItem);
                    }
                    return true;
                case "MenuToggleImageCell":
                    // A checked menu item without an image shows a check-mark glyph as its cell
                    // background. With an image, a bordered check box is drawn behind the icon
                    // instead.
                    if (this.Checked)
                    {
                        if (!this.HasImage)
                        {
                            ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.MenuCheckMark, cs[StyleColor.MenuCheckMark], false);
                        }
                        else
                        {
                            ds.Border = Util.ThickScale(1);
                            ds.BorderBrush = cs.GetBrush(StyleColor.MenuCheckBoxBorder);
                            ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.MenuCheckBox);
                        }
                    }
                    return true;
                case "MenuSplitDropDown":
                    if (!this.IsDroppedDown && this.IsEnabled)
                    {
                        ds.Border = Util.ThickScale(0, 1, 1, 1);
                        if (this.DropDownButton.IsHot)
                        {
                            ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.DropDownHotItem);
                        }
                        else
                        {
                            ds.BackBrushProvider = cs.GetBrushProvider(StyleColor.DropDownBackground);
                        }
                    }
                    return true;
                case "SubmenuArrowElement":
                    StyleColor sc;
                    // The arrow color priority is disabled, then dropped, then drop-down hot, then
                    // normal. The glyph is mirrored when the style is right-to-left.
                    if (!this.IsEnabled)
                    {
                        sc = StyleColor.DisabledSubmenuArrow;
                    }
                    else if (this.IsDroppedDown)
                    {
                        sc = StyleColor.PressedSubmenuArrow;
                    }
                    else if (this.DropDownButton.IsHot)
                    {
                        sc = StyleColor.HotSubmenuArrow;
                    }
                    else
                    {
                        sc = StyleColor.SubmenuArrow;
                    }
                    ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.SubmenuArrow, cs[sc], ds.RightToLeft);
                    return true;
                case "BoldText":
                    // The hot color follows the drop-down part, because in submenu items the arrow
                    // side is the part that opens on hover. The result is passed through
                    // UpdatingItemStyle before it is applied.
                    if (!this.IsEnabled)
                    {
                        e.ForeColor = cs[StyleColor.DropDownDisabledText];
                    }
                    else if (this.IsDroppedDown)
                    {
                        e.ForeColor = cs[StyleColor.DropDownPressedText];
                    }
                    else if (this.DropDownButton.IsHot)
                    {
                        e.ForeColor = cs[StyleColor.DropDownHotText];
                    }
                    else
                    {
                        e.ForeColor = cs[StyleColor.MenuBoldText];
                    }
                    this.RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
                    ds.ForeColor = e.ForeColor;
                    return true;
                case "LabelText":
                case "DescriptionElement":
                    if (!this.IsEnabled)
                    {
                        e.ForeColor = cs[StyleColor.DropDownDisabledText];
                    }
                    else if (this.IsDroppedDown)
                    {
                        e.ForeColor = cs[StyleColor.DropDownPressedText];
                    }
                    else if (this.DropDownButton.IsHot)
                    {
                        e.ForeColor = cs[StyleColor.DropDownHotText];
                    }
                    else
                    {
                        e.ForeColor = cs[StyleColor.DropDownText];
                    }
                    // Handlers of UpdatingItemStyle may change e.ForeColor, and the style takes
                    // whatever value they leave.
                    this.RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
                    ds.ForeColor = e.ForeColor;
                    return true;
                case "OuterText":
                case "OuterTextWithHotKey":
                    if (!this.IsEnabled)
                    {
                        e.ForeColor = cs[StyleColor.StatusBarDisabledText];
                    }
                    else if (this.IsDroppedDown || this.MainButton.IsPressed || this.Checked)
                    {
                        e.ForeColor = cs[StyleColor.StatusBarPressedText];
                    }
                    else if (this.MainButton.IsHot)
                    {
                        e.ForeColor = cs[StyleColor.StatusBarHotText];
                    }
                    else
                    {
                        e.ForeColor = cs[StyleColor.StatusBarText];
                    }
                    this.RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
                    ds.ForeColor = e.ForeColor;
                    return true;
                case "CenteredText":
                case "NormalText":
                    // The local flag vertical is true when Orientation is Horizontal, meaning the
                    // label sits in the main button, so the main part's pressed, hot and checked
                    // states drive the color. Otherwise the label sits in the drop-down part, and
                    // only its hot state matters. For example, hovering the main part of a stacked
                    // item leaves the label in the plain text color.
                    bool vertical = this.Orientation == Orientation.Horizontal;
                    if (!this.IsEnabled)
                    {
                        e.ForeColor = cs[StyleColor.DisabledText];
                    }
                    else if (this.IsDroppedDown || (vertical && this.MainButton.IsPressed))
                    {
                        e.ForeColor = cs[StyleColor.PressedText];
                    }
                    else if ((vertical && this.MainButton.IsHot) || (!vertical && this.DropDownButton.IsHot))
                    {
                        e.ForeColor = cs[StyleColor.HotText];
                    }
                    else if (vertical && this.Checked)
                    {
                        e.ForeColor = cs[StyleColor.ToggledText];
                    }
                    else
                    {
                        e.ForeColor = cs[StyleColor.Text];
                    }
                    this.RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
                    ds.ForeColor = e.ForeColor;
                    return true;
                case "ConfigText":
                    // On the top bar only the enabled state matters; all other states keep the
                    // title color.
                    if (this.IsHostedInTopBar)
                    {
                        e.ForeColor = cs[this.IsEnabled ? StyleColor.FormActiveTitleText : StyleColor.FormDisabledGlyph];
                    }
                    else if (!this.IsEnabled)
                    {
                        e.ForeColor = cs[StyleColor.ToolBarDisabledText];
                    }
                    else if (this.IsDroppedDown || this.MainButton.IsPressed)
                    {
                        e.ForeColor = cs[StyleColor.ToolBarPressedText];
                    }
                    else if (this.MainButton.IsHot)
                    {
                        e.ForeColor = cs[StyleColor.ToolBarHotText];
                    }
                    else if (this.Checked)
                    {
                        e.ForeColor = cs[StyleColor.ToolBarToggledText];
                    }
                    else
                    {
                        e.ForeColor = cs[StyleColor.ToolBarText];
                    }
                    this.RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
                    ds.ForeColor = e.ForeColor;
                    return true;
                case "QatText":
                    // In the chevron, the normal color is the drop-down text color. On the top
                    // bar, only enabled versus disabled matters. Elsewhere, the form item colors
                    // are used with pressed, hot and toggled variants.
                    if (this.IsHostedInShevron)
                    {
                        if (!this.IsEnabled)
                        {
                            e.ForeColor = cs[StyleColor.DropDownDisabledText];
                        }
                        else if (this.IsDroppedDown || this.MainButton.IsPressed)
                        {
                            e.ForeColor = cs[StyleColor.PressedText];
                        }
                        else if (this.MainButton.IsHot)
                        {
                            e.ForeColor = cs[StyleColor.HotText];
                        }
                        else if (this.Checked)
                        {
                            e.ForeColor = cs[StyleColor.ToggledText];
                        }
                        else
                        {
                            e.ForeColor = cs[StyleColor.DropDownText];
                        }
                    }
                    else if (this.IsHostedInTopBar)
                    {
                        if (this.IsEnabled)
                        {
                            e.ForeColor = cs[StyleColor.FormActiveTitleText];
                        }
                        else
                        {
                            e.ForeColor = cs[StyleColor.FormDisabledGlyph];
                        }
                    }
                    else if (!this.IsEnabled)
                    {
                        e.ForeColor = cs[StyleColor.FormItemDisabledText];
                    }
                    else if (this.IsDroppedDown || this.MainButton.IsPressed)
                    {
                        e.ForeColor = cs[StyleColor.PressedText];
                    }
                    else if (this.MainButton.IsHot)
                    {
                        e.ForeColor = cs[StyleColor.HotText];
                    }
                    else if (this.Checked)
                    {
                        e.ForeColor = cs[StyleColor.ToggledText];
                    }
                    else
                    {
                        e.ForeColor = cs[StyleColor.FormItemText];
                    }
                    this.RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
                    ds.ForeColor = e.ForeColor;
                    return true;
                case "DropDownArrow":
                    // A top-bar arrow outside the chevron only distinguishes enabled from
                    // disabled. Elsewhere the priority is dropped, then hot, then chevron colors,
                    // then in-ribbon colors.
                    if (this.IsHostedInTopBar && !this.IsHostedInShevron)
                    {
                        ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.SmallArrowDown, cs[this.IsEnabled ? StyleColor.FormDropDownArrow : StyleColor.FormDropDownArrowDisabled], false);
                    }
                    else
                    {
                        StyleColor sc2;
                        if (this.IsDroppedDown)
                        {
                            sc2 = StyleColor.DropDownArrowPressed;
                        }
                        else if (this.DropDownButton.IsHot)
                        {
                            sc2 = StyleColor.DropDownArrowHot;
                        }
                        else if (this.IsHostedInShevron)
                        {
                            sc2 = this.IsEnabled ? StyleColor.DropDownArrow : StyleColor.DropDownArrowDisabled;
                        }
                        else
                        {
                            sc2 = this.IsEnabled ? StyleColor.DropDownArrowInRibbon : StyleColor.DropDownArrowDisabledInRibbon;
                        }
                        ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.SmallArrowDown, cs[sc2], false);
                    }
                    return true;
                case "ToolBarArrow":
                    // Unlike DropDownArrow, this test has no chevron exclusion, so any top-bar
                    // toolbar arrow uses the form glyph colors.
                    if (this.IsHostedInTopBar)
                    {
                        ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.SmallArrowDown, cs[this.IsEnabled ? StyleColor.FormActiveGlyph : StyleColor.FormDisabledGlyph], false);
                    }
                    else
                    {
                        StyleColor scToolBar;
                        if (this.IsDroppedDown)
                        {
                            scToolBar = StyleColor.ToolBarArrowPressed;
                        }
                        else if (this.DropDownButton.IsHot)
                        {
                            scToolBar = StyleColor.ToolBarArrowHot;
                        }
                        else
                        {
                            scToolBar = this.IsEnabled ? StyleColor.ToolBarArrow : StyleColor.ToolBarArrowDisabled;
                        }
                        ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.SmallArrowDown, cs[scToolBar], false);
                    }
                    return true;
                case "OuterDropDownArrow":
                    StyleColor scStatus;
                    if (!this.IsEnabled)
                    {
                        scStatus = StyleColor.StatusDropDownArrowDisabled;
                    }
                    else if (this.IsDroppedDown)
                    {
                        scStatus = StyleColor.StatusDropDownArrowPressed;
                    }
                    else if (this.DropDownButton.IsHot)
                    {
                        scStatus = StyleColor.StatusDropDownArrowHot;
                    }
                    else
                    {
                        scStatus = StyleColor.StatusDropDownArrow;
                    }
                    ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.SmallArrowDown, cs[scStatus], false);
                    return true;
            }

            return false;
        }

        /// <summary>
        /// True when the owner is a ribbon group, or a toolbar whose own owner is a group. Only the
        /// item-hot background choices above use it, to pick the tab background over the form
        /// background.
        /// </summary>
        private bool HostedInGroup()
        {
            IRibbonItem owner = this.RibbonItem.Owner;
            if (owner is RibbonGroup)
            {
                return true;
            }
            else if (owner is RibbonToolBar && owner.Owner is RibbonGroup)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region Other
        protected virtual void UpdateImages(RibbonStyle rs, StyleImagePalette pal = StyleImagePalette.RibbonItem)
        {
            // QAT icons turn monochrome on dark themes. Elsewhere, the palette color for the given
            // palette becomes the icon's foreground only when its alpha is nonzero. With a null
            // style, or a transparent palette color, the existing foreground is kept.
            if (this.IsHostedInQAT)
            {
                this._iconElement.ShowAsMonochrome = ShowAsMonochrome.OnDarkTheme;
            }
            else
            {
                Color forecolor = Color.Transparent;
                if (rs != null)
                {
                    forecolor = rs.GetPaletteColor(pal);
                }
                if (forecolor.A != 0)
                {
                    this._iconElement.Style.ForeColor = forecolor;
                }
                this._iconElement.ShowAsMonochrome = ShowAsMonochrome.OnMatchedControlColor;
            }

            // The item's icon set fills the Normal state. A shared split button with a pressed
            // icon set also fills the Pressed state, which Checked and the SwitchTo*Image methods
            // select.
            IconSet icons = this.GetIconSet();
            if (icons != null)
            {
                this._iconElement.AddVisualStateGroup(IconVisualState.Normal, icons);
            }

            SharedSplitButton split = null;
            if (this.RibbonItem is RibbonItem)
            {
                split = ((RibbonItem)this.RibbonItem).SharedItem as SharedSplitButton;
            }
            if (split != null)
            {
                IconSet icons2 = split.PressedIconSet;
                if (icons2 != null)
                {
                    this._iconElement.AddVisualStateGroup(IconVisualState.Pressed, icons2);
                }
            }

            this._iconElement.AllowImageScaling = this.AllowImageScaling;
            // Visibility is recomputed last, after the icon sets are loaded, because it depends on
            // HasImage.
            this.UpdateIconElement();
        }

        internal override void ApplyStyleSet(XStyleSet xss)
        {
            RibbonStyle rs = xss.RibbonStyle;
            // Each pass starts by clearing the main part's pressed flag and the arrow image.
            // Glyph-based arrows are drawn from style background images instead.
            this.MainButton.IsPressed = false;
            this._arrowElement.Image = null;
            this._bottomCell.Style = xss[XElementStyles.Text2ArrowCell];

            // This style is a default. Most branches below overwrite it with a split-specific
            // style.
            this.Style = xss[this.IsHostedInMoreSimplifiedPanel ? XCommonStyles.SmallItem : XCommonStyles.GroupItem];

            // Hosts are tested in a fixed priority: the more-simplified panel, group, top or
            // bottom bar, simplified tool bar, tool or config bar, application menu, application
            // submenu, menu, QAT and status bar. Each branch rebuilds the tree only if it is not
            // already in the needed mode.
            if (this.IsHostedInMoreSimplifiedPanel)
            {
                if (!this.IsMenuItem)
                {
                    this.SetupMenuItemMode();
                }

                this.UpdateImages(rs, StyleImagePalette.DropDown);
                this.Style = xss[XMenuStyles.MenuSplit];
                this.MainButton.Style = xss[XMenuStyles.MenuSplitButton];
                this.DropDownButton.Style = xss[XMenuStyles.MenuSplitDropDown];
                this.Height = rs.ConstSet[StyleConst.SmallItemHeight];
                // The height is the small item height plus the menu split style's padding and
                // margins. For example, 22 + 4 + 2 gives 28.
                this.Height += this.Style.Padding.Height + this.Style.Margins.Height;

                this._dockPanel.Style = xss[XCommonStyles.SpreadContents];

                this._imageCell.Style = xss[XMenuStyles.MenuToggleImageCell];
                int imageBoxSize = Util.Scale(16);
                // The image cell is a 16-unit box passed through Util.Scale, grown by the cell
                // style's own spacing.
                this._imageCell.Size = this._imageCell.Style.Inflate(imageBoxSize, imageBoxSize);

                this._iconElement.Style = xss[this.FlipImageRtl ? XMenuStyles.SmallMenuSplitImageFlip : XMenuStyles.SmallMenuSplitImage];
                this.SwitchToSmallImage();

                this._text2Element.Visible = false;

                this._textCell.Style = xss[XMenuStyles.MenuLabelCell];
                this._textElement.Style = xss[XMenuStyles.LabelText];
                this._textElement.Height = this._textElement.Style.InflateHeight(xss.TextFontHeight);

                this._arrowCell.Style = xss[XMenuStyles.SubmenuArrowCell];
                this._arrowCell.Size = new Size(-1, -1);
                this._arrowElement.Style = xss[XMenuStyles.SubmenuArrowElement];
                this._arrowElement.Size = rs.GlyphSet.GetSize(StyleGlyph.SubmenuArrow);
            }
            else if (this.IsHostedInGroup)
            {
                if (this.IsMenuItem)
                {
                    // Only the menu mode is switched back to the default tree when the item moves
                    // into a group.
                    this.SetupDefaultMode();
                }

                this.UpdateImages(rs);

                this._arrowElement.Style = xss[XCommonStyles.DropDownArrow];
                this._arrowElement.Width = this._arrowElement.Style.InflateWidth(rs.GlyphSet.GetSize(StyleGlyph.SmallArrowDown).Width);
                // Group sizing runs before the arrow height is set, because it decides which text
                // element is visible and how tall it is.
                this.UpdateStyles(xss);

                // The arrow is made exactly as tall as the visible text line it sits beside.
                if (this._text2Element.Visible)
                {
                    this._arrowElement.Height = this._text2Element.Height;
                }
                else
                {
                    this._arrowElement.Height = this._textElement.Height;
                }
            }
            else
            {
                // Outside groups the second line is never shown, since no branch below splits the
                // label.
                this._text2Element.Visible = false;

                if (this.IsHostedInTopBottomBar)
                {
                    if (this.IsMenuItem)
                    {
                        this.SetupDefaultMode();
                    }

                    this.UpdateImages(rs, StyleImagePalette.FormItem);
                    this.Height = rs.ConstSet[StyleConst.QatItemHeight];
                    // Outer bars use the toolbar styles and arrow. Other top or bottom bars use
                    // the small split and QAT styles.
                    if (this.IsHostedInOuterBar)
                    {
                        this.Style = xss[XElementStyles.ToolBarSplit];
                        this.MainButton.Style = xss[XElementStyles.ToolBarSplitButton];
                        this.DropDownButton.Style = xss[XElementStyles.ToolBarSplitDropDown];

                        this._textElement.Style = xss[XCommonStyles.ConfigText];
                        this._arrowElement.Style = xss[XCommonStyles.ToolBarArrow];

                        this._iconElement.Style = xss[this.FlipImageRtl ? XCommonStyles.ConfigSplitImageFlip : XCommonStyles.ConfigSplitImage];
                    }
                    else
                    {
                        this.Style = xss[XElementStyles.SmallSplit];
                        this.MainButton.Style = xss[XElementStyles.SmallSplitButton];
                        this.DropDownButton.Style = xss[XElementStyles.SmallSplitDropDown];

                        this._textElement.Style = xss[XQatStyles.QatText];
                        this._arrowElement.Style = xss[XCommonStyles.DropDownArrow];

                        this._iconElement.Style = xss[this.FlipImageRtl ? XQatStyles.QatImageFlip : XQatStyles.QatImage];
                    }

                    this._textElement.Height = this._textElement.Style.InflateHeight(xss.TextFontHeight);
                    this._arrowElement.Width = this._arrowElement.Style.InflateWidth(rs.GlyphSet.GetSize(StyleGlyph.SmallArrowDown).Width);
                    this._arrowElement.Height = this._textElement.Height;

                    this.SwitchToSmallImage();
                }
                else if (this.IsHostedInToolConfigBar && !this.IsHostedInConfigBar &&
                                            this.IsHostedInSimplifiedView)
                {
                    if (this.IsMenuItem)
                    {
                        this.SetupDefaultMode();
                    }

                    this.UpdateImages(rs);

                    this._textElement.Style = xss[XCommonStyles.NormalText];

                    this.Style = xss[XElementStyles.MediumSplit];
                    this.MainButton.Style = xss[XElementStyles.MediumSplitButton];
                    this.DropDownButton.Style = xss[XElementStyles.MediumSplitDropDown];

                    this._arrowElement.Style = xss[XCommonStyles.DropDownArrow];

                    this.Height = this.IsHostedInSimplifiedView ? xss.SimplifiedInnerContentAreaHeight : rs.ConstSet[StyleConst.MediumItemHeight];
                    this._iconElement.Style = xss[this.FlipImageRtl ? XCommonStyles.SmallImageFlip : XCommonStyles.SmallImage];

                    this._textElement.Height = this._textElement.Style.InflateHeight(xss.TextFontHeight);
                    this._arrowElement.Width = this._arrowElement.Style.InflateWidth(rs.GlyphSet.GetSize(StyleGlyph.SmallArrowDown).Width);
                    this._arrowElement.Height = this._textElement.Height;

                    this.SwitchToMediumImage();
                }
                else if (this.IsHostedInToolConfigBar)
                {
                    if (this.IsMenuItem)
                    {
                        this.SetupDefaultMode();
                    }

                    // The config bar uses form palette colors and toolbar styles. Other tool bars
                    // use the ordinary ribbon small split styles.
                    if (this.IsHostedInConfigBar)
                    {
                        this.UpdateImages(rs, StyleImagePalette.FormItem);
                        this._textElement.Style = xss[XCommonStyles.ConfigText];

                        this.Style = xss[XElementStyles.ToolBarSplit];
                        this.MainButton.Style = xss[XElementStyles.ToolBarSplitButton];
                        this.DropDownButton.Style = xss[XElementStyles.ToolBarSplitDropDown];

                        this._arrowElement.Style = xss[XCommonStyles.ToolBarArrow];
                    }
                    else
                    {
                        this.UpdateImages(rs);
                        this._textElement.Style = xss[XCommonStyles.NormalText];

                        this.Style = xss[XElementStyles.SmallSplit];
                        this.MainButton.Style = xss[XElementStyles.SmallSplitButton];
                        this.DropDownButton.Style = xss[XElementStyles.SmallSplitDropDown];

                        this._arrowElement.Style = xss[XCommonStyles.DropDownArrow];
                    }

                    this.Height = rs.ConstSet[StyleConst.SmallItemHeight];
                    this._iconElement.Style = xss[this.FlipImageRtl ? XCommonStyles.SmallImageFlip : XCommonStyles.SmallImage];

                    this._textElement.Height = this._textElement.Style.InflateHeight(xss.TextFontHeight);
                    this._arrowElement.Width = this._arrowElement.Style.InflateWidth(rs.GlyphSet.GetSize(StyleGlyph.SmallArrowDown).Width);
                    this._arrowElement.Height = this._textElement.Height;

                    this.SwitchToSmallImage();
                }
                else if (this.IsHostedInAppMenu)
                {
                    if (!this.IsAppMenuItem)
                    {
                        this.SetupAppMenuItemMode();
                    }

                    this.UpdateImages(rs, StyleImagePalette.DropDown);
                    // Both icon flags are set the same way for the application menu and the
                    // application submenu.
                    this._iconElement.SetFlags(ElementFlags.SmallIconState, true, false);
                    this._iconElement.SetFlags(ElementFlags.AppMenuIconState, true, false);

                    this.Style = xss[XMenuStyles.MenuSplit];
                    this.MainButton.Style = xss[XMenuStyles.MenuSplitButton];
                    this.DropDownButton.Style = xss[XMenuStyles.MenuSplitDropDown];

                    this._dockPanel.Style = xss[XCommonStyles.SpreadContents];

                    this._imageCell.Style = xss[XMenuStyles.MenuToggleImageCell];
                    int imageBoxSize = Util.Scale(32);
                    // Application-menu items use a 32-unit image box passed through Util.Scale,
                    // twice the ordinary menu's box. The icon itself is sized to the same inflated
                    // box.
                    this._imageCell.Size = this._imageCell.Style.Inflate(imageBoxSize, imageBoxSize);

                    this._iconElement.Style = xss[this.FlipImageRtl ? XMenuStyles.AppMenuSplitImageFlip : XMenuStyles.AppMenuSplitImage];
                    this._iconElement.Size = this._iconElement.Style.Inflate(imageBoxSize, imageBoxSize);

                    this._textCell.Style = xss[XMenuStyles.MenuLabelCell];
                    this._textElement.Style = xss[XMenuStyles.LabelText];
                    this._textElement.Height = this._textElement.Style.InflateHeight(xss.TextFontHeight);

                    this._arrowCell.Style = xss[XMenuStyles.SubmenuArrowCell];
                    this._arrowCell.Size = new Size(-1, -1);
                    this._arrowElement.Style = xss[XMenuStyles.SubmenuArrowElement];
                    this._arrowElement.Size = rs.GlyphSet.GetSize(StyleGlyph.SubmenuArrow);
                }
                else if (this.IsHostedInAppSubMenu)
                {
                    if (!this.IsAppSubMenuItem)
                    {
                        this.SetupAppSubMenuItemMode();
                    }

                    this.UpdateImages(rs, StyleImagePalette.DropDown);
                    this._iconElement.SetFlags(ElementFlags.SmallIconState, true, false);
                    this._iconElement.SetFlags(ElementFlags.AppMenuIconState, true, false);

                    this.Style = xss[XMenuStyles.MenuSplit];
                    this.MainButton.Style = xss[XMenuStyles.MenuSplitButton];
                    this.DropDownButton.Style = xss[XMenuStyles.MenuSplitDropDown];

                    if (this.Description != this._lastDescription)
                    {
                        this._descriptionElement.Children.Clear();
                        this._descriptionElement.AddText(this.Description);
                        this._lastDescription = this.Description;
                    }
                    // The label cell is docked Fill when Description is null or empty, and Top
                    // otherwise.
                    this._buttonDockPanel.SetDock(this._textCell, string.IsNullOrEmpty(this.Description) ? DockStyle.Fill : DockStyle.Top);

                    ILargeDropDownItems owner = this.RibbonItem.Owner as ILargeDropDownItems;
                    // The owner counts as width-fitting only when it implements
                    // ILargeDropDownItems with a LargeItemDropDownWidth below 100. Otherwise an
                    // item inside a ColumnPanel is stretched to the panel's width. For example, an
                    // owner width of 80 keeps the item's width, while 250 or a non-implementing
                    // owner stretches it.
                    bool widthFit = owner != null && owner.LargeItemDropDownWidth < 100;
                    if (this.Parent is ColumnPanel && !widthFit)
                    {
                        this.Width = this.Parent.Width;
                    }

                    this._dockPanel.Style = xss[XCommonStyles.SpreadContents];
                    this._buttonDockPanel.Style = xss[XCommonStyles.SpreadContents];

                    this._imageCell.Style = xss[XMenuStyles.MenuToggleImageCell];
                    int imageBoxSize = Util.Scale(32);
                    this._imageCell.Size = this._imageCell.Style.Inflate(imageBoxSize, imageBoxSize);

                    this._iconElement.Style = xss[this.FlipImageRtl ? XMenuStyles.AppSubMenuSplitImageFlip : XMenuStyles.AppSubMenuSplitImage];

                    if (this.IsColorPicker)
                    {
                        // Color pickers inflate a literal 16 by 16 box, not scaled, and use the
                        // small image. All other items use the scaled 32-unit box and the large
                        // image.
                        this._iconElement.Size = this._iconElement.Style.Inflate(16,16);
                        this.SwitchToSmallImage();
                    }
                    else
                    {
                        this._iconElement.Size = this._iconElement.Style.Inflate(imageBoxSize, imageBoxSize);
                        this.SwitchToLargeImage();
                    }

                    this._textCell.Style = xss[XMenuStyles.LargeLabelCell];
                    this._textElement.Style = xss[XMenuStyles.BoldText];
                    // The bold label is sized from the menu bold font height, not the ordinary
                    // text font height.
                    this._textElement.Height = this._textElement.Style.InflateHeight(xss.MenuBoldFontHeight);

                    this._descriptionCell.Style = xss[XMenuStyles.DescriptionCell];
                    this._descriptionElement.Style = xss[XMenuStyles.DescriptionElement];

                    this._arrowCell.Style = xss[XMenuStyles.SubmenuArrowCell];
                    this._arrowCell.Size = new Size(-1, -1);
                    this._arrowElement.Style = xss[XMenuStyles.SubmenuArrowElement];
                    this._arrowElement.Size = rs.GlyphSet.GetSize(StyleGlyph.SubmenuArrow);
                }
                else if (this.IsHostedInMenu)
                {
                    if (!this.IsMenuItem)
                    {
                        this.SetupMenuItemMode();
                    }

                    this.UpdateImages(rs, StyleImagePalette.DropDown);
                    this.Style = xss[XMenuStyles.MenuSplit];
                    this.MainButton.Style = xss[XMenuStyles.MenuSplitButton];
                    this.DropDownButton.Style = xss[XMenuStyles.MenuSplitDropDown];

                    this._dockPanel.Style = xss[XCommonStyles.SpreadContents];

                    this._imageCell.Style = xss[XMenuStyles.MenuToggleImageCell];
                    int imageBoxSize = Util.Scale(16);
                    this._imageCell.Size = this._imageCell.Style.Inflate(imageBoxSize, imageBoxSize);

                    this._iconElement.Style = xss[this.FlipImageRtl ? XMenuStyles.SmallMenuSplitImageFlip : XMenuStyles.SmallMenuSplitImage];
                    this.SwitchToSmallImage();

                    this._textCell.Style = xss[XMenuStyles.MenuLabelCell];
                    this._textElement.Style = xss[XMenuStyles.LabelText];
                    this._textElement.Height = this._textElement.Style.InflateHeight(xss.TextFontHeight);

                    this._arrowCell.Style = xss[XMenuStyles.SubmenuArrowCell];
                    this._arrowCell.Size = new Size(-1, -1);
                    this._arrowElement.Style = xss[XMenuStyles.SubmenuArrowElement];
                    this._arrowElement.Size = rs.GlyphSet.GetSize(StyleGlyph.SubmenuArrow);
                }
                else if (this.IsHostedInQAT)
                {
                    if (this.IsMenuItem)
                    {
                        this.SetupDefaultMode();
                    }

                    this.UpdateImages(rs, StyleImagePalette.FormItem);

                    this.Height = rs.ConstSet[StyleConst.QatItemHeight];
                    this.Style = xss[XElementStyles.SmallSplit];
                    this.MainButton.Style = xss[XElementStyles.SmallSplitButton];
                    this.DropDownButton.Style = xss[XElementStyles.SmallSplitDropDown];
                    this._iconElement.Style = xss[this.FlipImageRtl ? XQatStyles.QatImageFlip : XQatStyles.QatImage];
                    this.SwitchToSmallImage();

                    this._textElement.Style = xss[XQatStyles.QatText];
                    this._textElement.Height = this._textElement.Style.InflateHeight(xss.TextFontHeight);
                    // In the QAT the label is shown only when there is no image.
                    this._textElement.Visible = !this.HasImage;

                    this._arrowElement.Style = xss[XCommonStyles.DropDownArrow];
                    this._arrowElement.Width = this._arrowElement.Style.InflateWidth(rs.GlyphSet.GetSize(StyleGlyph.SmallArrowDown).Width);
                    this._arrowElement.Height = this._textElement.Height;

                    // The tooltip is refilled from the label when it is empty or was filled from
                    // the label before, so it keeps following later Text changes.
                    if (this.LabelInToolTip || this.ToolTip.Length == 0)
                    {
                        this.ToolTip = Util.RemoveHotKeyPrefix(this.Text);
                        this.LabelInToolTip = true;
                    }
                }
                else if (this.IsHostedInStatusBar)
                {
                    if (!this.IsStatusBarItem)
                    {
                        this.SetupStatusBarItemMode();
                    }

                    this.UpdateImages(rs, StyleImagePalette.StatusBar);

                    this.Height = rs.ConstSet[StyleConst.StatusBarHeight];
                    this.Style = xss[XStatusBarStyles.StatusSplit];
                    this.MainButton.Style = xss[XStatusBarStyles.StatusSplitButton];
                    this.DropDownButton.Style = xss[XStatusBarStyles.StatusSplitDropDown];

                    this._iconElement.Style = xss[this.FlipImageRtl ? XCommonStyles.SmallImageFlip : XCommonStyles.SmallImage];

                    this._textCell.Style = xss[XCommonStyles.SpreadContents];

                    this._bottomCell.Style = xss[XCommonStyles.SpreadContents];

                    var xsb = this.RibbonItem.RibbonControl as C1StatusBar;

                    // In the status bar's AltMode the label switches to the hotkey-marking text
                    // style.
                    if (xsb != null && xsb.AltMode)
                    {
                        this._textElement.Style = xss[XCommonStyles.OuterTextWithHotKey];
                    }
                    else
                    {
                        this._textElement.Style = xss[XCommonStyles.OuterText];
                    }
                    this._textElement.Height = this._textElement.Style.InflateHeight(xss.TextFontHeight);

                    this._arrowElement.Style = xss[XCommonStyles.OuterDropDownArrow];
                    this._arrowElement.Width = this._arrowElement.Style.InflateWidth(rs.GlyphSet.GetSize(StyleGlyph.SmallArrowDown).Width);
                    this._arrowElement.Height = this._textElement.Height;

                    this.SwitchToSmallImage();
                }
            }
        }

        public override void Layout(Graphics g)
        {
            // A pending split is applied before layout, using this Graphics, so the measured sizes
            // reflect the final text in both elements.
            if (this.NeedWrapText)
            {
                this.NeedWrapText = false;
                Util.WrapText(g, this._text, this._textElement, this._text2Element);
            }

            if (!this.IsAppSubMenuItem)
            {
                base.Layout(g);
            }
            else
            {
                int oldWidth = this._descriptionElement.Width;
                base.Layout(g);
                // In the application submenu, the description paragraph is marked dirty when
                // layout changes its width, so it reflows. A previous width of zero, as on first
                // layout, is skipped.
                if (oldWidth != 0 && oldWidth != this._descriptionElement.Width)
                {
                    this._descriptionElement.SetDirty();
                }
            }
        }

        public override void Render(Graphics g, Rectangle r)
        {
            // The same pending split is also applied here, for the case where the flag was raised
            // but no Layout ran before painting.
            if (this.NeedWrapText)
            {
                this.NeedWrapText = false;
                Util.WrapText(g, this._text, this._textElement, this._text2Element);
            }

            base.Render(g, r);
        }

        internal override Rectangle GetTextRect(XView xView)
        {
            Rectangle rect = Rectangle.Empty;
            // The result is empty whenever the first text element is hidden, as in the small
            // icon-only and image-above-text layouts.
            if (this._textElement.Visible)
            {
                rect = xView.GetBounds(this._textElement);
            }
            return rect;
        }

        internal override Element GetDropDownSpot()
        {
            // The arrow element is the drop-down spot in every layout mode, because each setup
            // places it inside the drop-down part.
            return this._arrowElement;
        }

        protected override void ProcessHotChanged()
        {
            // In the menu-style layouts, the main part's hot and pressed states are copied to the
            // image cell, so the cell's own style reacts along with it.
            if (this.IsAppMenuItem || this.IsAppSubMenuItem || this.IsMenuItem)
            {
                this._imageCell.IsHot = this.MainButton.IsHot;
            }
        }

        protected override void ProcessPressedChanged()
        {
            if (this.IsAppMenuItem || this.IsAppSubMenuItem || this.IsMenuItem)
            {
                this._imageCell.IsPressed = this.MainButton.IsPressed;
            }
        }


        internal override void OnHotChanged()
        {
            base.OnHotChanged();
            // A change in hot state restyles the item, because group sizing and UpdateStyle both
            // read hot flags.
            this.UpdateStyles();
        }

        internal override void DoClick()
        {
            this.ClickElement();

            // b/c IsPressed = true after click in mouse handler we have to change property here
            if (this.ToggleOnClick)
            {
                var item = this.RibbonItem as RibbonSplitButton;
                if (item != null)
                {
                    // The underlying item's Pressed value is flipped before styles are refreshed
                    // and Click is raised, so handlers already see the new state.
                    item.Pressed = !item.Pressed;
                }
            }

            this.UpdateStyles();
            this.RaiseClick();
        }

        internal override void OnDroppedDown()
        {
            // need immitate hot state before drop down for correct painting of elements
            this.MainButton.IsHot = RibbonUtil.IsElementHot(this.MainButton);
            base.OnDroppedDown();
            // Styles are refreshed after the base drop-down logic, so the dropped-down state is
            // already in effect when colors are chosen.
            this.UpdateStyles();
        }

        internal override void OnCloseUp()
        {
            base.OnCloseUp();
            this.UpdateStyles();
            this.UpdateStayMoment();
        }

        internal virtual void RaiseClick()
        {
            // Only RibbonSplitButton items raise a Click event. Any other item kind raises nothing
            // here.
            var item = this.RibbonItem as RibbonSplitButton;
            if (item != null)
            {
                item.RaiseClick();
            }
        }

        private void UpdateStyles(XStyleSet xss)
        {
            // Only group-hosted items are restyled. Other hosts get their styles from
            // ApplyStyleSet alone.
            if (this.IsHostedInGroup)
            {
                this.UpdateGroupSizing(this.GroupSizing, xss);
            }
        }

        private void ClearOldLayout()
        {
            // Every container is emptied and every mode flag is reset, but the element fields
            // themselves are kept so the next setup can re-parent them. The null checks are needed
            // because the panels are only created by the setups that use them.
            this.Children.Clear();
            this.MainButton.Children.Clear();
            this.DropDownButton.Children.Clear();
            this._bottomCell.Children.Clear();
            if (this._textCell != null)
            {
                this._textCell.Children.Clear();
            }
            if (this._dockPanel != null)
            {
                this._dockPanel.Children.Clear();
            }
            if (this._buttonDockPanel != null)
            {
                this._buttonDockPanel.Children.Clear();
            }
            if (this._imageCell != null)
            {
                this._imageCell.Children.Clear();
            }
            if (this._descriptionCell != null)
            {
                this._descriptionCell.Children.Clear();
            }
            if (this._arrowCell != null)
            {
                this._arrowCell.Children.Clear();
            }
            this.IsStatusBarItem = false;
            this.IsAppMenuItem = false;
            this.IsAppSubMenuItem = false;
            this.IsMenuItem = false;
        }

        private void SetupDefaultMode()
        {
            // In the default mode no mode flag is set. The tree is this [MainButton [icon, text],
            // DropDownButton [bottomCell [text2, arrow]]], which is the index layout the
            // VerticalLayout setter expects.
            this.ClearOldLayout();

            this.DropDownButton.Children.Add(this._bottomCell);

            this.MainButton.Children.Add(this._iconElement);
            this.MainButton.Children.Add(this._textElement);

            this.Children.Add(this.MainButton);
            this.Children.Add(this.DropDownButton);

            this._bottomCell.Children.Add(this._text2Element);
            this._bottomCell.Children.Add(this._arrowElement);
        }

        private void SetupStatusBarItemMode()
        {
            this.ClearOldLayout();
            // A new label cell is created so the label can take the status bar's spread-contents
            // style. The icon stays hidden until SwitchToSmallImage shows it because an image
            // exists.
            this._textCell = new RowPanel();

            this.Children.Add(this.MainButton);
            this.Children.Add(this.DropDownButton);

            this.DropDownButton.Children.Add(this._bottomCell);

            this._textCell.Children.Add(this._textElement);

            this._bottomCell.Children.Add(this._text2Element);
            this._bottomCell.Children.Add(this._arrowElement);

            this.MainButton.Children.Add(this._iconElement);
            this.MainButton.Children.Add(this._textCell);

            this._iconElement.Visible = false;

            this.IsStatusBarItem = true;
        }

        private void SetupAppMenuItemMode()
        {
            this.ClearOldLayout();

            // The application-menu tree is a dock panel with the drop-down part docked Right,
            // added before the main part is docked Fill. The main part holds the image cell and
            // the label cell side by side.
            this._dockPanel = new DockPanel();

            this._imageCell = new RowPanel();
            this._textCell = new RowPanel();
            this._arrowCell = new RowPanel();

            this._imageCell.Children.Add(this._iconElement);
            this._textCell.Children.Add(this._textElement);
            this.MainButton.Children.Add(this._imageCell);
            this.MainButton.Children.Add(this._textCell);

            this._arrowCell.Children.Add(this._arrowElement);
            this.DropDownButton.Children.Add(this._arrowCell);

            this.Children.Add(this._dockPanel);
            this._dockPanel.AddChild(this.DropDownButton, DockStyle.Right);
            this._dockPanel.AddChild(this.MainButton, DockStyle.Fill);

            this._iconElement.Visible = true;

            // Toggle-on-click and checked items copy the current pressed state into the image
            // cell, so the check style appears at once.
            if (this.ToggleOnClick || this.Checked)
            {
                this._imageCell.IsPressed = this.IsPressed;
            }

            this.IsAppMenuItem = true;
        }

        private void SetupAppSubMenuItemMode()
        {
            this.ClearOldLayout();

            this._dockPanel = new DockPanel();

            this._imageCell = new RowPanel();
            this._textCell = new RowPanel();
            this._arrowCell = new RowPanel();
            this._descriptionCell = new RowPanel();
            this._descriptionElement = new ParagraphElement();
            // The application-submenu main part uses its own dock panel: image on the left, label
            // at the top and description filling the rest. ApplyStyleSet later redocks the label
            // to Fill when there is no description.
            this._buttonDockPanel = new DockPanel();

            this._imageCell.Children.Add(this._iconElement);
            this._textCell.Children.Add(this._textElement);
            this._descriptionCell.Children.Add(this._descriptionElement);
            this._buttonDockPanel.AddChild(this._imageCell, DockStyle.Left);
            this._buttonDockPanel.AddChild(this._textCell, DockStyle.Top);
            this._buttonDockPanel.AddChild(this._descriptionCell, DockStyle.Fill);
            this.MainButton.Children.Add(this._buttonDockPanel);

            this._arrowCell.Children.Add(this._arrowElement);
            this.DropDownButton.Children.Add(this._arrowCell);

            this.Children.Add(this._dockPanel);
            this._dockPanel.AddChild(this.DropDownButton, DockStyle.Right);
            this._dockPanel.AddChild(this.MainButton, DockStyle.Fill);

            this._iconElement.Visible = true;

            if (this.ToggleOnClick || this.Checked)
            {
                this._imageCell.IsPressed = this.IsPressed;
            }

            this.IsAppSubMenuItem = true;
        }

        private void SetupMenuItemMode()
        {
            this.ClearOldLayout();

            // This builds the same tree as the application-menu mode. Only the mode flag differs,
            // and the flag decides which styles ApplyStyleSet assigns.
            this._dockPanel = new DockPanel();

            this._imageCell = new RowPanel();
            this._textCell = new RowPanel();
            this._arrowCell = new RowPanel();

            this._imageCell.Children.Add(this._iconElement);
            this._textCell.Children.Add(this._textElement);
            this.MainButton.Children.Add(this._imageCell);
            this.MainButton.Children.Add(this._textCell);

            this._arrowCell.Children.Add(this._arrowElement);
            this.DropDownButton.Children.Add(this._arrowCell);

            this.Children.Add(this._dockPanel);
            this._dockPanel.AddChild(this.DropDownButton, DockStyle.Right);
            this._dockPanel.AddChild(this.MainButton, DockStyle.Fill);

            this._iconElement.Visible = true;

            if (this.ToggleOnClick || this.Checked)
            {
                this._imageCell.IsPressed = this.IsPressed;
            }

            this.IsMenuItem = true;
        }
        #endregion
    }
}
