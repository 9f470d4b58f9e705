/*
 * Drives a clickable ribbon item whose element tree changes shape with its host: a plain button in
 * groups, toolbars, the QAT and list items, or a docked image, label, shortcut and arrow layout in
 * menus, application menus, sub-menus, status bars and combo box drop-downs. ApplyStyleSet is the
 * entry point. It takes the first host that matches and rebuilds the child tree through a
 * Setup...Mode method when the current mode flag differs. It then assigns styles, heights and icon
 * sizes, and for groups it hands off to UpdateGroupSizing. Label wrapping is deferred: setters
 * raise NeedWrapText, and Layout(Graphics) or Render splits _text across two text elements.
 * UpdateStyle colours the named dynamic styles, and clicks reach the RibbonButton through DoClick
 * and PerformClick.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Acts as the element for a RibbonButton item. It answers mnemonics and key tips by clicking
    /// its inner button, and it can be selected through ISelectableItem in lists that track a
    /// current item.
    /// </summary>
    internal class XRibbonButton : XRibbonElement, IMnemonicElement, IKeyTipOwner, ISelectableItem
    {
        #region Instance Fields

        // Control Elements
        protected RowPanel _imagePanel;
        /// <summary>
        /// The panel and cell fields below stay null until a Setup...Mode method creates them. Each
        /// setup call replaces them with new instances, so any styles set on the old ones are lost
        /// until ApplyStyleSet assigns styles again.
        /// </summary>
        protected RowPanel _imageCell;
        protected RowPanel _textCell;
        protected RowPanel _descriptionCell;
        /// <summary>
        /// Shown only in application sub-menu mode. It is refilled from Description only when that
        /// text differs from _lastDescription.
        /// </summary>
        protected ParagraphElement _descriptionElement;
        protected RowPanel _rightPanel;
        /// <summary>
        /// Created only by SetupMenuItemMode. UpdateShortcutText checks for null, so shortcut
        /// values set earlier are stored and applied once menu mode is built.
        /// </summary>
        protected RowPanel _shortcutCell;
        protected TextElement _shortcutElement;
        protected RowPanel _arrowCell;
        /// <summary>
        /// Root of the docked layouts in menu, app-menu, sub-menu and combo option modes. The plain
        /// and status bar modes place children directly in _button.
        /// </summary>
        protected DockPanel _dockPanel;
        /// <summary>
        /// Built once in Initialize by the virtual CreateButton factory and kept for the element's
        /// lifetime; every layout mode hangs its children under it.
        /// </summary>
        protected ButtonElement _button;
        protected IconElementWithStates _iconElement;
        /// <summary>
        /// Holds the whole label, or only the first row once Util.WrapText has split _text across
        /// it and _text2Element.
        /// </summary>
        protected RibbonTextElement _textElement;
        protected TextElement _text2Element; // In the LargeButton, this element is the second row of the text.

        /// <summary>
        /// Caches the description last written into _descriptionElement, so ApplyStyleSet rebuilds
        /// the paragraph only when the text has changed.
        /// </summary>
        protected string _lastDescription = string.Empty;

        /// <summary>
        /// Stored here; changing it triggers a relayout only for buttons hosted in a group.
        /// </summary>
        private TextImageRelation _textImageRelation;
        /// <summary>
        /// Returned by VerticalLayout. It becomes true only when the setter accepts the vertical
        /// request, which needs a group host and a finished initialization.
        /// </summary>
        private bool _verticalLayout;

        /// <summary>
        /// Full unwrapped label and the only source used when wrapping or unwrapping the two text
        /// elements.
        /// </summary>
        private string _text = string.Empty;

        private string _keyTip = string.Empty;
        private string _shortcutKeyDisplayString = string.Empty;
        /// <summary>
        /// Used for the shortcut column only when _shortcutKeyDisplayString is empty; Keys.None
        /// shows no shortcut.
        /// </summary>
        private Keys _shortcutKeys;

        /// <summary>
        /// Backing value for ISelectableItem.Selected. UpdateStyle also reads it to give a selected
        /// backstage menu item its pressed-style background.
        /// </summary>
        private bool _selected;
        /// <summary>
        /// True only after SetupComboBoxOptionMode. ClearOldLayout resets it, and ClickElement
        /// reads it to ignore clicks on read-only combo boxes.
        /// </summary>
        private bool _isComboBoxOption;

        #endregion

        #region Constructors and Destructor

        /// <summary>
        /// Every button starts eligible for the More overflow; AllowShowInMore also always returns
        /// true for this type.
        /// </summary>
        internal XRibbonButton(IRibbonItem ribbonItem)
            : base(ribbonItem)
        {
            this.ShowInMore = true;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Builds the plain layout: icon, first text row and a hidden second row under the button
        /// element. This is the same child order that SetupDefaultMode rebuilds later.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            // Goes through the virtual factory so subclasses can supply another ButtonElement. The
            // repeat-press setters only take effect when the result is a RibbonButtonElement.
            _button = CreateButton();

            _iconElement = new IconElementWithStates(this.RibbonItem);
            // Kept hidden until UpdateIconElement decides from the image and the host whether the
            // icon slot should show.
            _iconElement.Visible = false;

            _textElement = new RibbonTextElement(null);
            _text2Element = new TextElement();
            // The second row only shows in the large vertical group layout, where it receives the
            // wrapped tail of the label.
            _text2Element.Visible = false;

            _button.Children.Add(_iconElement);
            _button.Children.Add(_textElement);
            _button.Children.Add(_text2Element);

            this.Children.Add(_button);

        }

        internal override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// Combo box drop-down options cannot be put on the Quick Access Toolbar; every other host
        /// allows it here.
        /// </summary>
        internal override bool CanBeAddedToQat
        {
            get
            {
                return !this.IsHostedInComboBox;
            }
        }

        internal override bool AllowShowInMore
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// This type accepts the image property and all three image sizes, so callers may assign
        /// small, medium and large images.
        /// </summary>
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
        #endregion

        // IMnemonicElement.HandleMnemonic
        bool IMnemonicElement.HandleMnemonic()
        {
            // A mnemonic always fires the inner button and reports the key as handled.
            Button.PerformClick();
            return true;
        }

        #region IKeyTipOwner interface
        /// <summary>
        /// Returns the resolved key tip from GetFinalKeyTip. GetItemKeyTip below returns the raw
        /// _keyTip value instead.
        /// </summary>
        string IKeyTipOwner.GetKeyTip()
        {
            return this.GetFinalKeyTip();
        }

        Point IKeyTipOwner.GetLocation(Size size, Rectangle rc)
        {
            return GetKeyTipLocation(size, rc);
        }

        /// <summary>
        /// Runs the button's click as if its key tip were typed.
        /// </summary>
        IKeyTipGenerator IKeyTipOwner.PerformAction()
        {
            Button.PerformClick();

            // When the button sits inside a list item of an application menu popup, that list item
            // also becomes the popup's selected item, so the keyboard path ends on the same row as
            // a mouse click would.
            XRibbonListItem li = this.Parent as XRibbonListItem;
            if (li != null && li.HostDropDownForm is AppMenuPopupForm)
                (li.HostDropDownForm as AppMenuPopupForm).SelectedItem = li;

            // Null means no further key-tip generator follows this action.
            return null;
        }
        #endregion

        #region internal members
        /// <summary>
        /// Raw key tip as set by the owning item. It is stored without any validation, and an empty
        /// string is kept as is.
        /// </summary>
        internal string KeyTip
        {
            get
            {
                return this._keyTip;
            }
            set
            {
                this._keyTip = value;
            }
        }

        internal override string GetItemKeyTip()
        {
            return this._keyTip;
        }

        /// <summary>
        /// The label text, with any hot-key prefix still in it, serves as the key label.
        /// </summary>
        internal override string GetItemKeyLabel()
        {
            return this.Text;
        }
        #endregion

        #region AccValue Overrides
        // AccValue overrides
        protected override AccessibleRole AccRole
        {
            get
            {
                // The host checks run in order, so a combo box option reports ListItem even if the
                // menu flags are also set; anything else defaults to PushButton.
                if (this.IsHostedInComboBox)
                    return AccessibleRole.ListItem;

                if (this.IsHostedInMenu || this.IsHostedInAppMenu)
                    return AccessibleRole.MenuItem;

                return AccessibleRole.PushButton;
            }
        }

        protected override string AccName
        {
            get
            {
                string accName = this.Text;

                // An empty label falls back to the base accessible name. Otherwise the label is
                // reported with its hot-key prefix removed through Util.RemoveHotKeyPrefix.
                accName = accName.Length > 0 ? Util.RemoveHotKeyPrefix(accName) : base.AccName;

                return accName;
            }
        }

        protected override AccessibleStates AccState
        {
            get
            {
                AccessibleStates state = base.AccState;

                // Inside a combo box, the Selected state is added only when the owning combo box's
                // selected item is this element. The owner is cast directly to RibbonComboBox
                // here.
                if (this.IsHostedInComboBox && ((RibbonComboBox)this.RibbonItem.Owner).XRibbonComboBox.SelectedItem == this)
                    state |= AccessibleStates.Selected;

                return state;
            }
        }

        protected override string AccDefaultAction
        {
            get
            {
                // The action verb follows the same host precedence as AccRole: combo option, then
                // menu or app menu, then a plain push button.
                if (this.IsHostedInComboBox)
                    return "Click";

                if (this.IsHostedInMenu || this.IsHostedInAppMenu)
                    return "Execute";

                return "Press";
            }
        }

        protected override void DoAccDefaultAction()
        {
            // A disabled button ignores the accessible default action.
            if (!this.IsEnabled)
                return;

            // An item that is auto-hidden still gets clicked, so accessibility tools can invoke it
            // even when it is not visible.
            if (this.IsVisible || this.AutoHidden)
            {
                this.DoClick();
            }
        }
        #endregion

        #region ISelectableItem

        bool ISelectableItem.Selected
        {
            get { return _selected; }
            set
            {
                // Assigning the current value does nothing. A real change repaints the element,
                // and ItemSelected is raised only on the transition to true.
                if (_selected != value)
                {
                    _selected = value;

                    if (_selected)
                        OnItemSelected();

                    Invalidate();
                }
            }
        }

        /// <summary>
        /// The button has no inner content, so the list never moves focus inside it and
        /// FocusToContent does nothing.
        /// </summary>
        bool ISelectableItem.HasRightContent
        {
            get { return false; }
        }

        bool ISelectableItem.ContentContainsFocus
        {
            get { return false; }
        }

        void ISelectableItem.FocusToContent()
        {
        }
        #endregion

        #region Internal Protected Properties
        /// <summary>
        /// When true, Layout and Render hand sizing and painting to the RibbonButton's MeasureItem
        /// and DrawItem handlers.
        /// </summary>
        internal bool OwnerDraw { get; set; }

        internal bool HasImage
        {
            // True whenever the icon element holds something other than its default image.
            get { return !_iconElement.IsDefaultImage; }
        }

        /// <summary>
        /// The icon slot shows for a real image, and also for combo box and app-menu hosts even
        /// without one. The menu check runs last and wins: a menu button with no image always hides
        /// the icon.
        /// </summary>
        private void UpdateIconElement()
        {
            _iconElement.Visible = (this.HasImage || IsHostedInComboBox || IsHostedInAppMenu);
            if (IsHostedInMenu && !this.HasImage)
                _iconElement.Visible = false;
        }

        /// <summary>
        /// All three SwitchTo methods resize the icon to a square base size (16, 20 or 32) passed
        /// through Util.Scale, then recompute icon visibility.
        /// </summary>
        internal override void SwitchToSmallImage()
        {
            int size = Util.Scale(16);
            _iconElement.ChangeSize(new Size(size, size));
            UpdateIconElement();
        }

        internal virtual void SwitchToMediumImage()
        {
            int size = Util.Scale(20);
            _iconElement.ChangeSize(new Size(size, size));
            UpdateIconElement();
        }

        internal virtual void SwitchToLargeImage()
        {
            int size = Util.Scale(32);
            _iconElement.ChangeSize(new Size(size, size));
            UpdateIconElement();
        }

        internal ButtonElement Button
        {
            get { return _button; }
        }

        internal RowPanel ImageCell
        {
            get { return _imageCell; }
        }

        internal int RepeatPressDelay
        {
            set
            {
                // Applies only when CreateButton produced a RibbonButtonElement; for other button
                // types the value is dropped silently.
                RibbonButtonElement rbe = _button as RibbonButtonElement;
                if (rbe != null)
                    rbe.RepeatDelay = value;
            }
        }

        internal int RepeatPressInterval
        {
            set
            {
                RibbonButtonElement rbe = _button as RibbonButtonElement;
                if (rbe != null)
                    rbe.RepeatInterval = value;
            }
        }

        /// <summary>
        /// An explicit display string takes priority over ShortcutKeys in UpdateShortcutText.
        /// Setting it refreshes the shortcut cell right away if menu mode has built one.
        /// </summary>
        internal string ShortcutKeyDisplayString
        {
            get
            {
                return _shortcutKeyDisplayString;
            }
            set
            {
                _shortcutKeyDisplayString = value;
                this.UpdateShortcutText();
            }
        }

        /// <summary>
        /// Used only when no display string is set; the text is produced by Util.FormatKeys.
        /// </summary>
        internal Keys ShortcutKeys
        {
            get
            {
                return _shortcutKeys;
            }
            set
            {
                _shortcutKeys = value;
                this.UpdateShortcutText();
            }
        }

        internal string Text
        {
            get { return _text; }
            set
            {
                // Setting the same text does nothing. A change resets the label to one full row
                // before any new wrapping.
                if (_text != value)
                {
                    _text = value;
                    _textElement.Text = value;
                    // Clearing the second row keeps stale wrapped text from showing. The actual
                    // split waits until the next Layout(Graphics) or Render.
                    _text2Element.Text = string.Empty;
                    // Requests a new wrap only in vertical layout, then refreshes the control
                    // layout for the new label.
                    this.RewrapText();
                    this.UpdateControlLayout();
                }
            }
        }
        #endregion

        #region Properties affecting image alignment
        internal override TextImageRelation TextImageRelation
        {
            get { return _textImageRelation; }
            set
            {
                if (_textImageRelation != value)
                {
                    _textImageRelation = value;

                    // Outside a group the relation is only stored. In a group, the sizing is
                    // recomputed because UpdateGroupSizing chooses between horizontal and vertical
                    // button styles from this value.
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
            get { return _verticalLayout; }
            set
            {
                // Switching to horizontal always succeeds. Switching to vertical is ignored while
                // the item is initializing or not hosted in a group, so the getter keeps returning
                // false and a later call can try again.
                if (this.VerticalLayout != value)
                {
                    if (false == value)
                    {
                        // Puts the label back on one row before the orientation turns horizontal.
                        this.UnwrapText();
                        _button.Orientation = System.Windows.Forms.Orientation.Horizontal;
                        _verticalLayout = false;
                    }
                    else
                    {
                        // Vertical layout only marks the text for wrapping; Layout(Graphics) or
                        // Render does the split later, when a Graphics is available.
                        if (false == this.RibbonItem.Initializing && this.IsHostedInGroup)
                        {
                            this.NeedWrapText = true;
                            _button.Orientation = System.Windows.Forms.Orientation.Vertical;
                            _verticalLayout = true;
                        }
                    }
                }
            }
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Forces the inner button's hot state without the normal checks. The host drop-down's
        /// InternalHotChange flag is raised during the change and then restored to its earlier
        /// value, so a surrounding change keeps its own flag.
        /// </summary>
        internal void SetHighlighted(bool highlight)
        {
            bool hotChange = false;
            if (this.HostDropDownForm != null)
            {
                hotChange = this.HostDropDownForm.InternalHotChange;
                this.HostDropDownForm.InternalHotChange = true;
            }
            if (highlight)
            {
                XRibbonElement.SetHotWithoutCheck(_button, true);
            }
            else
            {
                // Removing the highlight also clears the pressed state, so a button left pressed
                // does not stay drawn pressed once the highlight is gone.
                _button.IsPressed = false;
                XRibbonElement.SetHotWithoutCheck(_button, false);
            }
            if (this.HostDropDownForm != null)
            {
                this.HostDropDownForm.InternalHotChange = hotChange;
            }
        }

        /// <summary>
        /// Repaints only when the flag actually changes.
        /// </summary>
        internal void SetOwnerDraw(bool value)
        {
            if (this.OwnerDraw != value)
            {
                this.OwnerDraw = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Wrapping matters only for the vertical two-row layout; in horizontal layout nothing is
        /// requested.
        /// </summary>
        internal void RewrapText()
        {
            if (VerticalLayout)
                NeedWrapText = true;
        }

        /// <summary>
        /// If a wrap is still pending, the two rows were never split, so cancelling the request is
        /// enough. Otherwise the full label goes back into the first row and the second row is
        /// emptied.
        /// </summary>
        internal void UnwrapText()
        {
            if (this.NeedWrapText)
            {
                this.NeedWrapText = false;
                return;
            }
            _textElement.Text = _text;
            _text2Element.Text = string.Empty;
        }
        #endregion

        #region *** Event implementation ***
        /// <summary>
        /// Raised from the ISelectableItem.Selected setter, only when the item goes from not
        /// selected to selected.
        /// </summary>
        public event EventHandler ItemSelected;
        private void OnItemSelected()
        {
            if (ItemSelected != null)
            {
                ItemSelected(this, EventArgs.Empty);
            }
        }
        #endregion

        #region Internal Virtual Methods
        /// <summary>
        /// Factory called once from Initialize. Overrides may return any ButtonElement, but the
        /// repeat-press properties only work with RibbonButtonElement.
        /// </summary>
        protected virtual ButtonElement CreateButton()
        {
            return new RibbonButtonElement();
        }

        /// <summary>
        /// In menu, app-menu and sub-menu modes, the image cell mirrors the item's hot state so its
        /// background follows the row. Those modes always create _imageCell first.
        /// </summary>
        protected virtual void ProcessHotChanged()
        {
            if (this.IsAppMenuItem || this.IsAppSubMenuItem || this.IsMenuItem)
            {
                _imageCell.IsHot = this.IsHot;
            }
        }

        /// <summary>
        /// Called when the pressed state changes, so that the image cell's pressed background stays
        /// in step in menu-style modes.
        /// </summary>
        internal virtual void OnPressedChanged()
        {
            this.ProcessPressedChanged();
        }

        protected virtual void ProcessPressedChanged()
        {
            if (this.IsAppMenuItem || this.IsAppSubMenuItem || this.IsMenuItem)
            {
                _imageCell.IsPressed = this.IsPressed;
            }
        }
        #endregion

        #region XElement overrides
        /// <summary>
        /// Chooses the layout for a group-hosted button from the group sizing flags and the
        /// available images, then sets height, styles, orientation and icon size. Every path
        /// returns true. The checks run in this order: simplified view, explicit text-image
        /// relation, large layout, and finally the small layout.
        /// </summary>
        internal override bool UpdateGroupSizing(GroupSizing sizing, XStyleSet xss)
        {
            // A set MediumToCG bit is taken as the signal to step down from large images. Example:
            // with MediumToCG set and both large and small images present, the large branch is
            // skipped and the small layout is used.
            bool largeImageSetBeingUsed = (sizing & GroupSizing.MediumToCG) != 0;
            bool hasLargeImages = false;

            if (SupportedGroupSizing == SupportedGroupSizing.LargeImageOnly) // large image only mode
            {
                // If this button only supports LargeImageOnly, the button image height should be set to RibbonConst.Ribbon_LargeImageSize.
                // The image should not be displayed if it is smaller than that.
                largeImageSetBeingUsed = false;
                Size imageSize = _iconElement.GetMaxSize(IconVisualState.Normal);
                hasLargeImages = (imageSize.Width >= RibbonConst.Ribbon_LargeImageSize.Width && imageSize.Height >= RibbonConst.Ribbon_LargeImageSize.Height);
            }
            // A tooltip that earlier sizing copied from the label is cleared first. Each pass then
            // decides again whether the label must move into the tooltip.
            if (this.LabelInToolTip)
            {
                ToolTip = string.Empty;
                LabelInToolTip = false;
            }
            // Without the large-image-only mode, or when that check failed, the icon's own report
            // of a large image decides.
            if (false == hasLargeImages)
            {
                hasLargeImages = _iconElement.HasLargeImage(IconVisualState.Normal);
            }
            bool hasSmallImages = _iconElement.HasSmallImage(IconVisualState.Normal);

            // Simplified view always gives a horizontal medium button of the simplified content
            // height, whatever the other flags say.
            if (this.IsHostedInSimplifiedView)
            {
                this.VerticalLayout = false;
                this.Height = xss.SimplifiedInnerContentAreaHeight;
                _button.Style = xss[XElementStyles.MediumButton];
                _button.Orientation = System.Windows.Forms.Orientation.Horizontal;
                // The label stays visible unless all three hold: SmallToCG set, an image present,
                // and SupportedGroupSizing equal to 0. Only then is the button shown as an icon
                // only.
                if ((sizing & GroupSizing.SmallToCG) == 0 ||
                    false == this.HasImage || this.SupportedGroupSizing != 0)
                {
                    _textElement.Style = xss[XCommonStyles.NormalText];
                    _textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);
                    _textElement.Visible = true;
                }
                else
                {
                    _textElement.Visible = false;
                    // A hidden label moves into the tooltip only when no tooltip is set.
                    // LabelInToolTip marks the copy so the next sizing pass can take it back.
                    if (this.ToolTip.Length == 0)
                    {
                        this.ToolTip = Util.RemoveHotKeyPrefix(this.Text);
                        this.LabelInToolTip = true;
                    }
                }
                _text2Element.Visible = false;
                _iconElement.Style = xss[this.FlipImageRtl ? XCommonStyles.InnerButtonImageFlip : XCommonStyles.InnerButtonImage];
                SwitchToMediumImage();
                return true;
            }

            // This branch runs only when TextImageRelation is not Automatic and the button has an
            // image. It is skipped, and the button falls through to the large or small layouts
            // below, when small images exist, SmallToCG is set and SupportedGroupSizing is 0.
            if (this.TextImageRelation != TextImageRelation.Automatic && this.HasImage)
            {
                // Within this block, ImageBeforeText gives a horizontal small button; any other
                // explicit relation stacks image and text vertically.
                if (false == hasSmallImages || (sizing & GroupSizing.SmallToCG) == 0 ||
                    this.SupportedGroupSizing != 0)
                {
                    this.VerticalLayout = false;
                    this.SetFlags(ElementFlags.Static, true);
                    this.SetDirty();
                    // A single text row is used here, so the second row is hidden and no wrapping
                    // is involved.
                    if (this.TextImageRelation == TextImageRelation.ImageBeforeText)
                    {
                        _button.Orientation = System.Windows.Forms.Orientation.Horizontal;
                        _button.Style = xss[XElementStyles.SmallButton];
                    }
                    else
                    {
                        _button.Orientation = System.Windows.Forms.Orientation.Vertical;
                        _button.Style = xss[XElementStyles.VerticalButton];
                    }
                    _textElement.Style = xss[XCommonStyles.NormalText];
                    _textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);
                    _textElement.Visible = true;
                    _text2Element.Visible = false;
                    _iconElement.Style = xss[this.FlipImageRtl ? XCommonStyles.ButtonImageFlip : XCommonStyles.ButtonImage];
                    if (this.HasImage || !largeImageSetBeingUsed)
                        SwitchToLargeImage();
                    else
                        SwitchToSmallImage();
                    return true;
                }
            }
            // Large layout: a vertical button of the large item height, with two centered text
            // rows for the wrapped label.
            if (hasLargeImages)
            {
                // Example: an icon with only a large image stays large even when MediumToCG is
                // set, because there is no small image to fall back to.
                if (!hasSmallImages || !largeImageSetBeingUsed)
                {
                    this.VerticalLayout = true;
                    this.Height = xss.RibbonStyle.ConstSet[StyleConst.LargeItemHeight];
                    _button.Style = xss[XElementStyles.LargeButton];
                    _textElement.Style = xss[XCommonStyles.CenteredText];
                    _textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);
                    _text2Element.Style = xss[XCommonStyles.CenteredText];
                    _text2Element.Height = _text2Element.Style.InflateHeight(xss.TextFontHeight);
                    _textElement.Visible = true;
                    _text2Element.Visible = true;
                    _iconElement.Style = xss[this.FlipImageRtl ? XCommonStyles.InnerButtonImageFlip : XCommonStyles.InnerButtonImage];
                    SwitchToLargeImage();
                    return true;
                }
            }

            // Small layout is the fallback for all remaining cases: a horizontal small button with
            // small-item height and a small icon.
            this.VerticalLayout = false;
            this.Height = xss.RibbonStyle.ConstSet[StyleConst.SmallItemHeight];
            _button.Style = xss[XElementStyles.SmallButton];
            _button.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // Same icon-only rule as in simplified view: the label is hidden only when SmallToCG
            // is set, an image exists and SupportedGroupSizing is 0.
            if ((sizing & GroupSizing.SmallToCG) == 0 ||
                false == this.HasImage || this.SupportedGroupSizing != 0)
            {
                _textElement.Style = xss[XCommonStyles.NormalText];
                _textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);
                _textElement.Visible = true;
            }
            else
            {
                _textElement.Visible = false;
                if (this.ToolTip.Length == 0)
                {
                    this.ToolTip = Util.RemoveHotKeyPrefix(this.Text);
                    this.LabelInToolTip = true;
                }
            }
            _text2Element.Visible = false;
            _iconElement.Style = xss[this.FlipImageRtl ? XCommonStyles.InnerButtonImageFlip : XCommonStyles.InnerButtonImage];
            SwitchToSmallImage();

            return true;
        }

        /// <summary>
        /// Fills in colours and brushes for the dynamic style named ds.Name, using the host and the
        /// enabled, hot and pressed states. It returns false for style names it does not handle, so
        /// those stay with the caller's default handling.
        /// </summary>
        protected override bool UpdateStyle(DynamicStyle ds, Element te)
        {
            // Carries the current state to UpdatingItemStyle handlers. Only the text cases raise
            // that event and copy the handler's ForeColor back.
            UpdatingItemStyleEventArgs e = new UpdatingItemStyleEventArgs(this.RibbonItem as RibbonItem);
            e.IsEnabled = this.IsEnabled; e.IsHot = this.IsHot; e.IsPressed = this.IsPressed;
            RibbonStyle rs = (ds.Owner as XStyleSet).RibbonStyle;
            StyleColorSet cs = rs.ColorSet;
            // The cases match style names produced by nameof, so renaming a style member keeps
            // these labels in step.
            string sn = ds.Name;
            switch (sn)
            {
                //
                //Image Glyph
                //
                case nameof(XCommonStyles.ButtonImage):
                case nameof(XCommonStyles.ButtonImageFlip):
                case nameof(XCommonStyles.InnerButtonImage):
                case nameof(XCommonStyles.InnerButtonImageFlip):
                    // Icon glyph colours follow the host: chevron drop-downs, then the title bar,
                    // then the ordinary text colour. Icon cases never raise UpdatingItemStyle.
                    if (IsHostedInShevron)
                        ds.ForeColor = cs[StyleColor.DropDownText];
                    else if (IsHostedInTopBar)
                        ds.ForeColor = cs[StyleColor.FormActiveTitleText];
                    else
                        ds.ForeColor = cs[StyleColor.Text];
                    break;
                // Menu icons use the app-menu text colour in the backstage view and the drop-down
                // text colour elsewhere.
                case nameof(XMenuStyles.MenuButtonImage):
                case nameof(XMenuStyles.MenuButtonImageFlip):
                    if (this.IsHostedInBackstageView)
                        ds.ForeColor = cs[StyleColor.AppMenuItemText];
                    else
                        ds.ForeColor = cs[StyleColor.DropDownText];
                    break;
                case nameof(XMenuStyles.AppSubButtonImage):
                case nameof(XMenuStyles.AppSubButtonImageFlip):
                    ds.ForeColor = cs[StyleColor.MenuBoldText];
                    break;
                case nameof(XCommonStyles.ConfigButtonImage):
                case nameof(XCommonStyles.ConfigButtonImageFlip):
                    if (IsHostedInTopBar)
                        ds.ForeColor = cs[StyleColor.FormActiveTitleText];
                    else
                        ds.ForeColor = cs[StyleColor.ToolBarText];
                    break;
                case nameof(XQatStyles.QatButtonImage):
                case nameof(XQatStyles.QatButtonImageFlip):
                    if (IsHostedInShevron)
                        ds.ForeColor = cs[StyleColor.DropDownText];
                    else if (IsHostedInTopBar)
                        ds.ForeColor = cs[StyleColor.FormActiveTitleText];
                    else
                        ds.ForeColor = cs[StyleColor.FormItemText];
                    break;
                case nameof(XCommonStyles.OuterButtonImage):
                case nameof(XCommonStyles.OuterButtonImageFlip):
                    ds.ForeColor = cs[StyleColor.StatusBarText];
                    break;
                case nameof(XElementStyles.LargeButton):
                case nameof(XElementStyles.SmallButton):
                case nameof(XElementStyles.MediumButton):
                case nameof(XElementStyles.VerticalButton):
                    // Special case of item being hosted in title bar, since it has a gradient background
                    if (IsHostedInTopBar && !IsHostedInShevron)
                    {
                        // Pressed takes priority over hot. In the resting state BackBrushProvider
                        // is left as it was, so the base style's background shows.
                        if (this.IsPressed)
                        {
                            ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.FormPressedButton);
                        }
                        else if (this.IsHot)
                        {
                            ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.FormHotButton);
                        }
                    }
                    else
                    {
                        if (this.IsPressed)
                        {
                            ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Pressed);
                        }
                        else if (this.IsHot)
                        {
                            ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Hot);
                        }
                    }
                    break;
                // Toolbar buttons use their own pressed and hot brushes, with the same
                // pressed-before-hot order.
                case nameof(XElementStyles.ToolBarButton):
                    if (this.IsPressed)
                    {
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.ToolBarPressed);
                    }
                    else if (this.IsHot)
                    {
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.ToolBarHot);
                    }
                    break;
                case nameof(XAppMenuStyles.BottomButton):
                    // App-menu bottom buttons always get a scaled border. Its colour tracks
                    // pressed, then hot, then enabled or disabled, and a background brush is set
                    // only while pressed or hot.
                    ds.Border = Util.ThickScale(1);
                    if (this.IsPressed)
                    {
                        ds.BorderBrush = cs.GetBrush(StyleColor.ButtonBoxPressedBorder);
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Pressed);
                    }
                    else if (this.IsHot)
                    {
                        ds.BorderBrush = cs.GetBrush(StyleColor.ButtonBoxHotBorder);
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Hot);
                    }
                    else
                    {
                        ds.BorderBrush = cs.GetBrush(this.IsEnabled ? StyleColor.ButtonBoxBorder : StyleColor.ButtonBoxDisabledBorder);
                    }
                    break;
                //
                //ComboBox
                //
                case nameof(XDropDownStyles.ComboItem):
                    // When the combo box forces scroll bars, each option gets a thin scaled border
                    // on one side; hot items then get the drop-down hot background.
                    if ((this.RibbonItem.Owner.ThisElement as XRibbonComboBox).ComboBoxPane.ScrollBarPanel.ForceScrollBars)
                    {
                        ds.Border = Util.ThickScale(0, 0, 1, 0);
                    }
                    if (this.IsHot)
                    {
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.DropDownHotItem);
                    }
                    break;
                case nameof(XAppMenuStyles.ListItemButton):
                    // List item buttons show pressed or hot backgrounds only while the Selected
                    // element flag is set; unselected rows keep the default background.
                    if (this.GetFlags(ElementFlags.Selected))
                    {
                        if (this.IsPressed)
                        {
                            ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.DropDownPressedItem);
                        }
                        else if (this.IsHot)
                        {
                            ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.DropDownHotItem);
                        }
                    }
                    break;
                case nameof(XMenuStyles.MenuItem):
                    // Hot comes first. A selected backstage item that is not hot keeps the
                    // app-menu pressed background, so the current backstage page stays marked.
                    if (this.IsHot)
                    {
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(this.IsHostedInBackstageView ? StyleBrush.AppMenuHotItem : StyleBrush.DropDownHotItem);
                    }
                    else if (_selected && this.IsHostedInBackstageView)
                    {
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.AppMenuPressedItem);
                    }
                    break;
                case nameof(XStatusBarStyles.StatusButton):
                    if (this.IsPressed)
                    {
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.StatusBarPressedItem);
                    }
                    else if (this.IsHot)
                    {
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.StatusBarHotItem);
                    }
                    break;
                //
                //Label Text
                //
                case nameof(XMenuStyles.BoldText):
                    // Bold sub-menu titles use disabled, hot or bold menu colours.
                    // UpdatingItemStyle can then replace the colour before it is applied.
                    if (!this.IsEnabled)
                    {
                        e.ForeColor = cs[StyleColor.DropDownDisabledText];
                    }
                    else if (this.IsHot)
                    {
                        e.ForeColor = cs[StyleColor.DropDownHotText];
                    }
                    else
                    {
                        e.ForeColor = cs[StyleColor.MenuBoldText];
                    }
                    // Handlers may change e.ForeColor. Whatever they leave there becomes the
                    // style's colour.
                    this.RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
                    ds.ForeColor = e.ForeColor;
                    break;
                case nameof(XMenuStyles.MenuText):
                case nameof(XDropDownStyles.ComboItemText):
                case nameof(XMenuStyles.LabelText):
                case nameof(XMenuStyles.DescriptionElement):
                    // In backstage the app-menu text colour is used whatever the enabled or hot
                    // state; elsewhere the order is disabled, hot, normal.
                    if (IsHostedInBackstageView)
                        e.ForeColor = cs[StyleColor.AppMenuItemText];
                    else if (!this.IsEnabled)
                    {
                        e.ForeColor = cs[StyleColor.DropDownDisabledText];
                    }
                    else if (this.IsHot)
                    {
                        e.ForeColor = cs[StyleColor.DropDownHotText];
                    }
                    else
                    {
                        e.ForeColor = cs[StyleColor.DropDownText];
                    }
                    this.RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
                    ds.ForeColor = e.ForeColor;
                    break;
                // Group button text checks disabled, pressed, hot and normal in that order, so a
                // disabled button never shows pressed colours.
                case nameof(XCommonStyles.CenteredText):
                case nameof(XCommonStyles.NormalText):
                    if (!this.IsEnabled)
                    {
                        e.ForeColor = cs[StyleColor.DisabledText];
                    }
                    else if (this.IsPressed)
                    {
                        e.ForeColor = cs[StyleColor.PressedText];
                    }
                    else if (this.IsHot)
                    {
                        e.ForeColor = cs[StyleColor.HotText];
                    }
                    else
                    {
                        e.ForeColor = cs[StyleColor.Text];
                    }
                    this.RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
                    ds.ForeColor = e.ForeColor;
                    break;
                // In the title bar, config text shows only enabled or disabled colours; elsewhere
                // it uses the toolbar text colours for each state.
                case nameof(XCommonStyles.ConfigText):
                    if (IsHostedInTopBar)
                    {
                        e.ForeColor = cs[this.IsEnabled ? StyleColor.SystemButtonFrameNormalText : StyleColor.FormItemDisabledText];
                    }
                    else if (!this.IsEnabled)
                    {
                        e.ForeColor = cs[StyleColor.ToolBarDisabledText];
                    }
                    else if (this.IsPressed)
                    {
                        e.ForeColor = cs[StyleColor.ToolBarPressedText];
                    }
                    else if (this.IsHot)
                    {
                        e.ForeColor = cs[StyleColor.ToolBarHotText];
                    }
                    else
                    {
                        e.ForeColor = cs[StyleColor.ToolBarText];
                    }
                    this.RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
                    ds.ForeColor = e.ForeColor;
                    break;
                // QAT text has three families: chevron drop-down colours, title bar colours that
                // ignore hot and pressed, and form item colours elsewhere.
                case nameof(XQatStyles.QatText):
                    if (IsHostedInShevron)
                    {
                        if (!this.IsEnabled)
                        {
                            e.ForeColor = cs[StyleColor.DropDownDisabledText];
                        }
                        else if (this.IsPressed)
                        {
                            e.ForeColor = cs[StyleColor.PressedText];
                        }
                        else if (this.IsHot)
                        {
                            e.ForeColor = cs[StyleColor.HotText];
                        }
                        else
                        {
                            e.ForeColor = cs[StyleColor.DropDownText];
                        }
                    }
                    else if (IsHostedInTopBar)
                    {
                        e.ForeColor = cs[this.IsEnabled ? StyleColor.FormActiveTitleText : StyleColor.FormDisabledGlyph];
                    }
                    else if (!this.IsEnabled)
                    {
                        e.ForeColor = cs[StyleColor.FormItemDisabledText];
                    }
                    else if (this.IsPressed)
                    {
                        e.ForeColor = cs[StyleColor.PressedText];
                    }
                    else if (this.IsHot)
                    {
                        e.ForeColor = cs[StyleColor.HotText];
                    }
                    else
                    {
                        e.ForeColor = cs[StyleColor.FormItemText];
                    }
                    this.RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
                    ds.ForeColor = e.ForeColor;
                    break;
                // Status bar text, with or without hot-key display, uses the status bar colours in
                // disabled, pressed, hot, normal order.
                case nameof(XCommonStyles.OuterText):
                case nameof(XCommonStyles.OuterTextWithHotKey):
                    if (!this.IsEnabled)
                    {
                        e.ForeColor = cs[StyleColor.StatusBarDisabledText];
                    }
                    else if (this.IsPressed)
                    {
                        e.ForeColor = cs[StyleColor.StatusBarPressedText];
                    }
                    else if (this.IsHot)
                    {
                        e.ForeColor = cs[StyleColor.StatusBarHotText];
                    }
                    else
                    {
                        e.ForeColor = cs[StyleColor.StatusBarText];
                    }
                    this.RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
                    ds.ForeColor = e.ForeColor;
                    break;
                // Unknown style names are reported as unhandled; no colours have been changed at
                // this point.
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Sets how the icon is tinted and loads the item's icon set into the Normal visual state.
        /// The palette picks the colour family for the host; ApplyStyleSet passes a different one
        /// for each host.
        /// </summary>
        internal virtual void UpdateImages(RibbonStyle rs, StyleImagePalette pal = StyleImagePalette.RibbonItem)
        {
            // QAT icons turn monochrome only on dark themes and take no palette colour.
            if (IsHostedInQAT)
            {
                _iconElement.ShowAsMonochrome = ShowAsMonochrome.OnDarkTheme;
            }
            else
            {
                Color c = Color.Transparent;
                // A missing RibbonStyle leaves the colour transparent. A colour with zero alpha is
                // never applied, so the icon style keeps its existing fore colour.
                if (rs != null)
                {
                    c = rs.GetPaletteColor(pal);
                }
                if (c.A != 0)
                {
                    _iconElement.Style.ForeColor = c;
                }
                _iconElement.ShowAsMonochrome = ShowAsMonochrome.OnMatchedControlColor;
            }

            // Visibility is recomputed only when an icon set exists; without one, the icon element
            // keeps its earlier images and visibility.
            IconSet iconSet = this.GetIconSet();
            if (iconSet != null)
            {
                _iconElement.AddVisualStateGroup(IconVisualState.Normal, iconSet);
                this.UpdateIconElement();
            }
            
            // The scaling permission is copied on every call, so style changes also pick up a
            // changed AllowImageScaling.
            _iconElement.AllowImageScaling = AllowImageScaling;
        }

        /// <summary>
        /// Restyles the button for its current host and theme. The first matching host wins, so the
        /// order of these checks decides the mode: a button in the More panel of the simplified
        /// view gets menu-item mode before the group check is reached. Modes are rebuilt only when
        /// the matching mode flag is not already set.
        /// </summary>
        internal override void ApplyStyleSet(XStyleSet xss)
        {
            RibbonStyle rs = xss.RibbonStyle;

            // Items in the More panel use the menu-item layout style; every other host uses
            // SpreadContents.
            this.Style = xss[this.IsHostedInMoreSimplifiedPanel ? XCommonStyles.LayoutMenuItem : XCommonStyles.SpreadContents];
            if (IsHostedInMoreSimplifiedPanel)
            {
                // Setup rebuilds the child tree, so it runs only on a mode change, and always
                // before the styles below that refer to the new cells.
                if (!this.IsMenuItem)
                    this.SetupMenuItemMode();
                this.UpdateImages(rs, StyleImagePalette.DropDown);

                _button.Style = xss[XMenuStyles.MenuItem];
                _dockPanel.Style = xss[XCommonStyles.SpreadContents];
                _rightPanel.Style = xss[XCommonStyles.SpreadContents];
                this.Height = xss.RibbonStyle.ConstSet[StyleConst.SmallItemHeight];
                // The row height is the small item height plus this element's own padding and
                // margins, so the menu row's outer size includes them.
                this.Height += this.Style.Padding.Height + this.Style.Margins.Height;
                _imageCell.Style = xss[XMenuStyles.MenuImageCell];
                int size = Util.Scale(16);
                // The image cell is sized to a scaled 16-unit square inflated by its style, which
                // keeps the icons in a menu in one column.
                _imageCell.Size = _imageCell.Style.Inflate(size, size);
                _iconElement.Style = xss[this.FlipImageRtl ? XMenuStyles.MenuButtonImageFlip : XMenuStyles.MenuButtonImage];
                SwitchToSmallImage();
                _textCell.Style = xss[XMenuStyles.MenuLabelCell];
                _textElement.Style = xss[XMenuStyles.LabelText];
                _textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);

                _shortcutCell.Style = xss[XMenuStyles.MenuShortcutCell];
                _shortcutElement.Style = xss[XMenuStyles.MenuText];
                _shortcutElement.Height = _shortcutElement.Style.InflateHeight(xss.TextFontHeight);

                _arrowCell.Style = xss[XMenuStyles.SubmenuArrowCell];
                _arrowCell.Size = _arrowCell.Style.Inflate(rs.GlyphSet.GetSize(StyleGlyph.SubmenuArrow));
            }
            else if (this.IsHostedInGroup)
            {
                // Group, bar and toolbar hosts need the plain layout, so a button coming back from
                // menu mode is rebuilt into it.
                if (this.IsMenuItem)
                    this.SetupDefaultMode();
                this.UpdateImages(rs, StyleImagePalette.RibbonItem);
                _text2Element.Style = xss[XCommonStyles.CenteredText];
                _text2Element.Height = _text2Element.Style.InflateHeight(xss.TextFontHeight);
                // The group branch sets only the second text row here. Height, orientation and the
                // remaining styles come from UpdateGroupSizing.
                this.UpdateGroupSizing(this.GroupSizing, xss);
            }
            else if (this.IsHostedInTopBottomBar)
            {
                if (this.IsMenuItem)
                    this.SetupDefaultMode();
                this.UpdateImages(rs, StyleImagePalette.FormItem);
                // The outer bar and the QAT share the QAT item height; the branch below only picks
                // the toolbar or QAT styles.
                this.Height = rs.ConstSet[StyleConst.QatItemHeight];
                if (this.IsHostedInOuterBar)
                {
                    _button.Style = xss[XElementStyles.ToolBarButton];
                    _textElement.Style = xss[XCommonStyles.ConfigText];
                    _iconElement.Style = xss[this.FlipImageRtl ? XCommonStyles.ConfigButtonImageFlip : XCommonStyles.ConfigButtonImage];
                }
                else // Qat
                {
                    _button.Style = xss[XElementStyles.SmallButton];
                    _textElement.Style = xss[XQatStyles.QatText];
                    _iconElement.Style = xss[this.FlipImageRtl ? XQatStyles.QatButtonImageFlip : XQatStyles.QatButtonImage];
                }
                _textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);
                SwitchToSmallImage();
            }
            else if (this.IsHostedInToolConfigBar && false == this.IsHostedInConfigBar && this.IsHostedInSimplifiedView)
            {
                if (this.IsMenuItem)
                    this.SetupDefaultMode();
                this.UpdateImages(rs, StyleImagePalette.RibbonItem);
                _textElement.Style = xss[XCommonStyles.NormalText];
                _button.Style = xss[XElementStyles.MediumButton];
                this.Height = this.IsHostedInSimplifiedView ? xss.SimplifiedInnerContentAreaHeight : rs.ConstSet[StyleConst.MediumItemHeight];
                _iconElement.Style = xss[this.FlipImageRtl ? XCommonStyles.InnerButtonImageFlip : XCommonStyles.InnerButtonImage];
                _textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);
                SwitchToMediumImage();
            }
            else if (this.IsHostedInToolConfigBar)
            {
                if (this.IsMenuItem)
                    this.SetupDefaultMode();
                // Config bar buttons use form item images and toolbar styles; other tool bars use
                // ordinary ribbon styles. Both get the small item height and small icon.
                if (this.IsHostedInConfigBar)
                {
                    this.UpdateImages(rs, StyleImagePalette.FormItem);
                    _textElement.Style = xss[XCommonStyles.ConfigText];
                    _button.Style = xss[XElementStyles.ToolBarButton];
                }
                else
                {
                    this.UpdateImages(rs, StyleImagePalette.RibbonItem);
                    _textElement.Style = xss[XCommonStyles.NormalText];
                    _button.Style = xss[XElementStyles.SmallButton];
                }
                this.Height = rs.ConstSet[StyleConst.SmallItemHeight];
                _iconElement.Style = xss[this.FlipImageRtl ? XCommonStyles.InnerButtonImageFlip : XCommonStyles.InnerButtonImage];
                _textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);
                SwitchToSmallImage();
            }
            else if (this.IsHostedInAppMenu)
            {
                // App menu rows use a 32-unit image cell and icon, larger than the 16-unit menu
                // rows.
                if (!this.IsAppMenuItem)
                    this.SetupAppMenuItemMode();
                this.UpdateImages(rs, StyleImagePalette.DropDown);

                // HighContrast
                _iconElement.SetFlags(ElementFlags.KeepAspectRatio, true);
                // These icon flags are set on every style pass in the app-menu, backstage and
                // sub-menu branches.
                _iconElement.SetFlags(ElementFlags.Scaling, true);

                _button.Style = xss[XMenuStyles.MenuItem];
                _dockPanel.Style = xss[XCommonStyles.SpreadContents];
                _imageCell.Style = xss[XMenuStyles.MenuImageCell];
                int size = Util.Scale(32);
                _imageCell.Size = _imageCell.Style.Inflate(size, size);
                _iconElement.Style = xss[this.FlipImageRtl ? XMenuStyles.AppMenuButtonImageFlip : XMenuStyles.AppMenuButtonImage];
                _iconElement.Size = _iconElement.Style.Inflate(size, size);
                _textCell.Style = xss[XMenuStyles.MenuLabelCell];
                _textElement.Style = xss[XMenuStyles.LabelText];
                _textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);
                _arrowCell.Style = xss[XMenuStyles.SubmenuArrowCell];
                _arrowCell.Size = _arrowCell.Style.Inflate(rs.GlyphSet.GetSize(StyleGlyph.SubmenuArrow));
            }
            else if (this.IsHostedInBackstageView)
            {
                if (!this.IsAppMenuItem)
                    this.SetupAppMenuItemMode();
                this.UpdateImages(rs, StyleImagePalette.DropDown);

                // HighContrast
                _iconElement.SetFlags(ElementFlags.KeepAspectRatio, true);
                _iconElement.SetFlags(ElementFlags.Scaling, true);

                _button.Style = xss[XMenuStyles.MenuItem];
                _dockPanel.Style = xss[XCommonStyles.SpreadContents];
                _imageCell.Style = xss[XMenuStyles.BackStageMenuImageCell];
                int size = Util.Scale(32);
                _imageCell.Size = _imageCell.Style.Inflate(size, size);
                _iconElement.Style = xss[this.FlipImageRtl ? XMenuStyles.AppMenuButtonImageFlip : XMenuStyles.AppMenuButtonImage];
                _iconElement.Size = _iconElement.Style.Inflate(size, size);
                _textCell.Style = xss[XMenuStyles.MenuLabelCell];
                _textElement.Style = xss[XMenuStyles.LabelText];
                _textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);
                _arrowCell.Style = xss[XMenuStyles.SubmenuArrowCell];
                _arrowCell.Size = _arrowCell.Style.Inflate(rs.GlyphSet.GetSize(StyleGlyph.SubmenuArrow));
            }
            else if (this.IsHostedInAppSubMenu)
            {
                if (!this.IsAppSubMenuItem)
                    this.SetupAppSubMenuItemMode();
                this.UpdateImages(rs, StyleImagePalette.DropDown);

                // HighContrast
                _iconElement.SetFlags(ElementFlags.KeepAspectRatio, true);
                _iconElement.SetFlags(ElementFlags.Scaling, true);

                // The description paragraph is rebuilt only when the text has changed, which
                // avoids recreating its text children on each restyle.
                if (this.Description != _lastDescription)
                {
                    _descriptionElement.Children.Clear();
                    _descriptionElement.AddText(this.Description);
                    _lastDescription = this.Description;
                }
                // With no description the label fills the row; otherwise it docks at the top above
                // the description cell.
                _dockPanel.SetDock(_textCell, string.IsNullOrEmpty(this.Description) ? DockStyle.Fill : DockStyle.Top);
                _button.Style = xss[XMenuStyles.MenuItem];
                ILargeDropDownItems idi = this.RibbonItem.Owner as ILargeDropDownItems;
                bool ldiwa = (idi != null) && idi.LargeItemDropDownWidth < 100; // means auto width setting
                if (this.Parent is ColumnPanel && ldiwa == false) // Maximize description width in the case of large item drop down width
                    _button.Width = this.Parent.Width;
                _dockPanel.Style = xss[XCommonStyles.SpreadContents];
                _imagePanel.Style = xss[XMenuStyles.LargeImagePanel];
                _imageCell.Style = xss[XMenuStyles.MenuImageCell];
                int size = Util.Scale(32);
                _imageCell.Size = _imageCell.Style.Inflate(size, size);
                // Sub-menu icons use the second app-menu image styles and large icon switching,
                // unlike the app-menu branch, which sizes the icon directly.
                _iconElement.Style = xss[this.FlipImageRtl ? XMenuStyles.AppMenuButtonImageFlip2 : XMenuStyles.AppMenuButtonImage2];
                _iconElement.Size = _iconElement.Style.Inflate(size, size);
                _textCell.Style = xss[XMenuStyles.LargeLabelCell];
                _textElement.Style = xss[XMenuStyles.BoldText];
                // The bold title height comes from the menu bold font height rather than the
                // normal text font height.
                _textElement.Height = _textElement.Style.InflateHeight(xss.MenuBoldFontHeight);
                _descriptionCell.Style = xss[XMenuStyles.DescriptionCell];
                _descriptionElement.Style = xss[XMenuStyles.DescriptionElement];
                _arrowCell.Style = xss[XMenuStyles.SubmenuArrowCell];
                _arrowCell.Size = _arrowCell.Style.Inflate(rs.GlyphSet.GetSize(StyleGlyph.SubmenuArrow));
                SwitchToLargeImage();
            }
            else if (this.IsHostedInMenu)
            {
                // Ordinary menus get the menu-item tree with its shortcut and arrow cells; the
                // shortcut text is refreshed during setup.
                if (!this.IsMenuItem)
                    this.SetupMenuItemMode();
                this.UpdateImages(rs, StyleImagePalette.DropDown);
                _button.Style = xss[this.IsHostedInBackstageView ? XMenuStyles.AppMenuItem : XMenuStyles.MenuItem];
                _dockPanel.Style = xss[XCommonStyles.SpreadContents];
                _rightPanel.Style = xss[XCommonStyles.SpreadContents];
                _imageCell.Style = xss[XMenuStyles.MenuImageCell];
                int size = Util.Scale(16);
                _imageCell.Size = _imageCell.Style.Inflate(size, size);
                _iconElement.Style = xss[IsHostedInBackstageView ?
                    (this.FlipImageRtl ? XMenuStyles.AppMenuButtonImageFlip : XMenuStyles.AppMenuButtonImage) : 
                    (this.FlipImageRtl ? XMenuStyles.MenuButtonImageFlip : XMenuStyles.MenuButtonImage)];
                SwitchToSmallImage();
                _textCell.Style = xss[XMenuStyles.MenuLabelCell];
                _textElement.Style = xss[XMenuStyles.LabelText];
                _textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);

                _shortcutCell.Style = xss[XMenuStyles.MenuShortcutCell];
                _shortcutElement.Style = xss[XMenuStyles.MenuText];
                _shortcutElement.Height = _shortcutElement.Style.InflateHeight(xss.TextFontHeight);

                _arrowCell.Style = xss[XMenuStyles.SubmenuArrowCell];
                _arrowCell.Size = _arrowCell.Style.Inflate(rs.GlyphSet.GetSize(StyleGlyph.SubmenuArrow));
            }
            else if (this.IsHostedInQAT)
            {
                if (this.IsMenuItem)
                    this.SetupDefaultMode();
                this.UpdateImages(rs, StyleImagePalette.FormItem);

                this.Height = rs.ConstSet[StyleConst.QatItemHeight];
                _button.Style = xss[XElementStyles.SmallButton];
                SwitchToSmallImage();
                // A QAT button with an image shows the icon only; without an image it shows its
                // label in QAT text style.
                if (HasImage)
                {
                    _textElement.Visible = false;
                    _iconElement.Style = xss[this.FlipImageRtl ? XQatStyles.QatButtonImageFlip : XQatStyles.QatButtonImage];
                }
                else
                {
                    _textElement.Style = xss[XQatStyles.QatText];
                    _textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);
                    _textElement.Visible = true;
                }
                // The tooltip is rewritten from the label whenever it is empty or was itself
                // copied from the label earlier, so renaming the item updates a copied tooltip.
                if (this.LabelInToolTip || this.ToolTip.Length == 0)
                {
                    this.ToolTip = Util.RemoveHotKeyPrefix(this.Text);
                    this.LabelInToolTip = true;
                }
            }
            else if (this.IsHostedInStatusBar)
            {
                // Status bar mode wraps the label in its own cell next to the icon, without a dock
                // panel.
                if (!this.IsStatusBarItem)
                    this.SetupStatusBarItemMode();
                this.UpdateImages(rs, StyleImagePalette.StatusBar);

                this.Height = rs.ConstSet[StyleConst.StatusBarHeight];
                _button.Style = xss[XStatusBarStyles.StatusButton];

                _iconElement.Style = xss[this.FlipImageRtl ? XCommonStyles.OuterButtonImageFlip : XCommonStyles.OuterButtonImage];
                _textCell.Style = xss[XCommonStyles.SpreadContents];
                // In the status bar's Alt mode the label uses the style that shows the hot key.
                C1StatusBar sb = this.RibbonItem.RibbonControl as C1StatusBar;
                if (sb != null && sb.AltMode)
                    _textElement.Style = xss[XCommonStyles.OuterTextWithHotKey];
                else
                    _textElement.Style = xss[XCommonStyles.OuterText];
                _textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);
                SwitchToSmallImage();
            }
            else if (this.IsHostedInComboBox)
            {
                // The owner is taken to be a combo box whose element is an XRibbonComboBox; the
                // image band setting of that combo box decides whether an image column exists.
                if (!_isComboBoxOption)
                    this.SetupComboBoxOptionMode();
                this.UpdateImages(rs, StyleImagePalette.DropDown);
                _textElement.Style = xss[XDropDownStyles.ComboItemText];
                _textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);
                _button.Style = xss[XDropDownStyles.ComboItem];
                _dockPanel.Style = xss[XCommonStyles.SpreadContents];
                // Without an image band the image cell is hidden and the label uses the full-width
                // cell style.
                if (!(this.RibbonItem.Owner.ThisElement as XRibbonComboBox).HasImageBand)
                {
                    _textCell.Style = xss[XDropDownStyles.ComboLabelCell];
                    _imageCell.Visible = false;
                }
                else
                {
                    _textCell.Style = xss[XDropDownStyles.ComboLabel2Cell];
                    _imageCell.Style = xss[XDropDownStyles.OptionalImageCell];
                    int size = Util.Scale(16);
                    _imageCell.Size = _imageCell.Style.Inflate(size, size);
                    _iconElement.Style = xss[this.FlipImageRtl ? XMenuStyles.MenuButtonImageFlip : XMenuStyles.MenuButtonImage];
                    _imageCell.Visible = true;
                    SwitchToSmallImage();
                }
            }
            else if (IsInAppMenuBottomPane)
            {
                // Bottom-pane buttons of the app menu use a plain layout with the bordered
                // BottomButton style and menu label text.
                if (this.IsMenuItem)
                    this.SetupDefaultMode();
                this.UpdateImages(rs, StyleImagePalette.DropDown);
                this.Height = rs.ConstSet[StyleConst.SmallItemHeight];
                _button.Style = xss[XAppMenuStyles.BottomButton];
                _textElement.Style = xss[XMenuStyles.LabelText];
                _textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);
                _iconElement.Style = xss[this.FlipImageRtl ? XMenuStyles.MenuButtonImageFlip : XMenuStyles.MenuButtonImage];
                SwitchToSmallImage();
            }
            else if (this.IsHostedInListItem)
            {
                // List item buttons use the plain layout with the ListItemButton style, which
                // UpdateStyle highlights only while selected.
                if (this.IsMenuItem)
                    this.SetupDefaultMode();
                this.UpdateImages(rs, StyleImagePalette.DropDown);
                _button.Style = xss[XAppMenuStyles.ListItemButton];
                _iconElement.Style = xss[this.FlipImageRtl ? XMenuStyles.MenuButtonImageFlip : XMenuStyles.MenuButtonImage];
                SwitchToSmallImage();
                _textElement.Style = xss[XMenuStyles.LabelText];
                _textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);
            }
            else
            {
                // Reached only when none of the host checks match; in that case no style is
                // assigned.
                Debug.Fail("Unknown hosting control");
            }
        }
        #endregion

        #region Basic Methods
        /// <summary>
        /// When owner-drawn, the MeasureItem handler alone sets the size, using a Graphics created
        /// from the host control and disposed straight after, and base layout does not run.
        /// Otherwise the base layout runs.
        /// </summary>
        public override void Layout()
        {
            if (this.OwnerDraw)
            {
                using (Graphics g = this.HostControl.CreateGraphics())
                {
                    Size size = this.Size;
                    RibbonButton ribbonButton = this.RibbonItem as RibbonButton;
                    MeasureItemEventArgs mie = new MeasureItemEventArgs(g, ribbonButton, size.Height, size.Width);
                    // The event arguments start with the current size, so a handler that leaves
                    // them untouched causes no resize.
                    ribbonButton.RaiseMeasureItem(mie);
                    if (size.Height != mie.ItemHeight)
                    {
                        this.Height = mie.ItemHeight;
                    }
                    if (size.Width != mie.ItemWidth)
                    {
                        this.Width = mie.ItemWidth;
                    }
                }
            }
            else
            {
            base.Layout();
        }
        }

        /// <summary>
        /// Splits the label first so the measured layout sees the final two rows, then applies any
        /// owner-draw size before the base layout.
        /// </summary>
        public override void Layout(Graphics g)
        {
            // The flag is cleared before wrapping, so one request produces one split.
            if (this.NeedWrapText)
            {
                this.NeedWrapText = false;
                Util.WrapText(g, _text, _textElement, _text2Element);
            }

            // Owner-draw sizing here is the same as in the parameterless Layout, but using the
            // supplied Graphics, and the base layout still runs afterwards.
            if (this.OwnerDraw)
            {
                Size size = this.Size;
                RibbonButton ribbonButton = this.RibbonItem as RibbonButton;
                MeasureItemEventArgs mie = new MeasureItemEventArgs(g, ribbonButton, size.Height, size.Width);
                ribbonButton.RaiseMeasureItem(mie);
                if (size.Height != mie.ItemHeight)
                {
                    this.Height = mie.ItemHeight;
                }
                if (size.Width != mie.ItemWidth)
                {
                    this.Width = mie.ItemWidth;
                }
            }
            // For Arabic UI.
            if (this.IsAppSubMenuItem)
            {
                // A description paragraph is marked dirty when the layout changed its width, so
                // its text re-flows; a width of 0 means no earlier layout and is skipped.
                int old = _descriptionElement.Width;
                base.Layout(g);
                if (old != 0 && old != _descriptionElement.Width)
                    _descriptionElement.SetDirty();
            }
            else
                base.Layout(g);
        }

        /// <summary>
        /// Owner-drawn buttons are painted only by the DrawItem handler and the base rendering is
        /// skipped. Otherwise any pending wrap is done before the base render.
        /// </summary>
        public override void Render(Graphics g, Rectangle r)
        {
            if (this.OwnerDraw)
            {
                RibbonButton ribbonButton = this.RibbonItem as RibbonButton;
                // Hot maps to DrawItemState.HotLight and pressed to DrawItemState.Selected; a
                // resting button passes no flags.
                DrawItemState diState = 0;
                if (this.IsHot) diState |= DrawItemState.HotLight;
                if (this.IsPressed) diState |= DrawItemState.Selected;
                // The handler gets the first text element's resolved font and colour, so custom
                // painting can match the themed label.
                Font f = Element.GetFont(_textElement);
                Color c = Element.GetForeColor(_textElement, false);

                DrawItemEventArgs die = new DrawItemEventArgs(g, r, f, c, ribbonButton, diState);
                ribbonButton.RaiseDrawItem(die);
            }
            else
            {
                if (NeedWrapText)
                {
                    NeedWrapText = false;
                    Util.WrapText(g, _text, _textElement, _text2Element);
                }
                base.Render(g, r);
            }
        }

        /// <summary>
        /// An icon-only button reports no text rectangle, because its label element is hidden.
        /// </summary>
        internal override Rectangle GetTextRect(XView xView)
        {
            if (!this._textElement.Visible) return Rectangle.Empty;
            return xView.GetBounds(this._textElement);
        }

        /// <summary>
        /// ClickElement drives the element-level click, then PerformClick raises the item's click.
        /// </summary>
        internal override void DoClick()
        {
            ClickElement();
            PerformClick();
        }

        /// <summary>
        /// Options of a read-only combo box ignore clicks at element level.
        /// </summary>
        internal override void ClickElement()
        {
            if (this._isComboBoxOption && ((RibbonComboBox)this.RibbonItem.Owner).ReadOnly)
                return;
            base.ClickElement();
        }

        /// <summary>
        /// The element-level double click runs first, then the item's double-click action.
        /// </summary>
        internal override void DoubleClickElement()
        {
            base.DoubleClickElement();
            PerformDoubleClick();
        }

        /// <summary>
        /// Buttons inside list items skip the base focus handling.
        /// </summary>
        public override void OnGotFocus(EventArgs e)
        {
            if (this.IsHostedInListItem) return;

            base.OnGotFocus(e);
        }
        /// <summary>
        /// The image cell's hot state is synced before the base handling runs.
        /// </summary>
        internal override void OnHotChanged()
        {
            this.ProcessHotChanged();
            base.OnHotChanged();
        }
        internal override Image GetActualImage()
        {
            return _iconElement.GetActualImage();
        }
        #endregion

        #region Control Layout & Geometry
        /// <summary>
        /// Empties every container that exists and clears all mode flags, so exactly one Setup
        /// method can then define the new tree. The containers are cleared but not set to null; the
        /// setup methods replace the ones they use with new instances.
        /// </summary>
        private void ClearOldLayout()
        {
            _button.Children.Clear();
            if (_dockPanel != null)
                _dockPanel.Children.Clear();
            if (_descriptionCell != null)
                _descriptionCell.Children.Clear();
            if (_imageCell != null)
                _imageCell.Children.Clear();
            if (_textCell != null)
                _textCell.Children.Clear();
            if (_shortcutCell != null)
                _shortcutCell.Children.Clear();
            if (_rightPanel != null)
                _rightPanel.Children.Clear();

            // These flags are how ApplyStyleSet knows the current mode, so they must be reset with
            // the tree.
            this.IsStatusBarItem = false;
            this.IsAppMenuItem = false;
            this.IsAppSubMenuItem = false;
            _isComboBoxOption = false;
            this.IsMenuItem = false;
        }

        /// <summary>
        /// Puts back the initial icon, text, second-row order directly under the button.
        /// </summary>
        protected void SetupDefaultMode()
        {
            this.ClearOldLayout();
            _button.Children.Add(_iconElement);
            _button.Children.Add(_textElement);
            _button.Children.Add(_text2Element);
        }

        /// <summary>
        /// The icon sits beside a text cell directly in the button; no image cell or dock panel is
        /// made.
        /// </summary>
        protected void SetupStatusBarItemMode()
        {
            this.ClearOldLayout();
            _textCell = new RowPanel();
            _button.Children.Add(_iconElement);
            _button.Children.Add(_textCell);
            _textCell.Children.Add(_textElement);
            this.IsStatusBarItem = true;
        }

        /// <summary>
        /// Docks the image left, the arrow right and the label in the remaining space. The order of
        /// AddChild calls sets the dock order, so the fill cell is added last.
        /// </summary>
        protected void SetupAppMenuItemMode()
        {
            this.ClearOldLayout();
            _dockPanel = new DockPanel();
            _imageCell = new RowPanel();
            _textCell = new RowPanel();
            _arrowCell = new RowPanel();
            _button.Children.Add(_dockPanel);
            _dockPanel.AddChild(_imageCell, DockStyle.Left);
            _dockPanel.AddChild(_arrowCell, DockStyle.Right);
            _dockPanel.AddChild(_textCell, DockStyle.Fill);
            _imageCell.Children.Add(_iconElement);
            _textCell.Children.Add(_textElement);
            this.IsAppMenuItem = true;
            //x32266: Since the parent of _imageCell has been changed, its IsPressed attribute should be updated in order to update
            //its background accordingly.
            _imageCell.IsPressed = this.IsPressed;
            // The icon slot is shown even without an image, so that app-menu labels line up.
            _iconElement.Visible = true;
        }

        /// <summary>
        /// Like the app-menu layout, but the image sits in its own panel and the middle is split
        /// into a top label cell and a description cell that fills below it.
        /// </summary>
        protected void SetupAppSubMenuItemMode()
        {
            this.ClearOldLayout();
            _dockPanel = new DockPanel();
            _imagePanel = new RowPanel();
            _imageCell = new RowPanel();
            _textCell = new RowPanel();
            _descriptionCell = new RowPanel();
            _descriptionElement = new ParagraphElement();
            _arrowCell = new RowPanel();
            _button.Children.Add(_dockPanel);
            _dockPanel.AddChild(_imagePanel, DockStyle.Left);
            _dockPanel.AddChild(_arrowCell, DockStyle.Right);
            _dockPanel.AddChild(_textCell, DockStyle.Top);
            _dockPanel.AddChild(_descriptionCell, DockStyle.Fill);
            _imagePanel.Children.Add(_imageCell);
            _imageCell.Children.Add(_iconElement);
            _textCell.Children.Add(_textElement);
            _descriptionCell.Children.Add(_descriptionElement);
            this.IsAppSubMenuItem = true;
            //x32266: Since the parent of _imageCell has been changed, its IsPressed attribute should be updated in order to update
            //its background accordingly.
            _imageCell.IsPressed = this.IsPressed;
            _iconElement.Visible = true;
        }

        /// <summary>
        /// Combo options use only an image cell and a label cell; ApplyStyleSet hides the image
        /// cell when the combo box has no image band.
        /// </summary>
        protected void SetupComboBoxOptionMode()
        {
            //x33579. When a ComboBoxOption is pressed, the display area maybe blank. So should update it.
            this.ClearOldLayout();
            _dockPanel = new DockPanel();
            _imageCell = new RowPanel();
            _textCell = new RowPanel();
            _button.Children.Add(_dockPanel);
            _dockPanel.AddChild(_imageCell, DockStyle.Left);
            _dockPanel.AddChild(_textCell, DockStyle.Fill);
            _imageCell.Children.Add(_iconElement);
            _textCell.Children.Add(_textElement);
            _iconElement.Visible = true;
            _isComboBoxOption = true;
        }

        /// <summary>
        /// The right panel holds the shortcut cell and then the arrow cell. The shortcut element is
        /// new, so its text is set again from the stored values at the end.
        /// </summary>
        protected void SetupMenuItemMode()
        {
            this.ClearOldLayout();
            _dockPanel = new DockPanel();
            _rightPanel = new RowPanel();
            _imageCell = new RowPanel();
            _textCell = new RowPanel();
            _shortcutCell = new RowPanel();
            _shortcutElement = new TextElement();
            _arrowCell = new RowPanel();
            _button.Children.Add(_dockPanel);
            _dockPanel.AddChild(_imageCell, DockStyle.Left);
            _dockPanel.AddChild(_rightPanel, DockStyle.Right);
            _dockPanel.AddChild(_textCell, DockStyle.Fill);
            _imageCell.Children.Add(_iconElement);
            _textCell.Children.Add(_textElement);
            _rightPanel.Children.Add(_shortcutCell);
            _rightPanel.Children.Add(_arrowCell);
            _shortcutCell.Children.Add(_shortcutElement);
            this.IsMenuItem = true;
            //x32266: Since the parent of _imageCell has been changed, its IsPressed attribute should be updated in order to update
            //its background accordingly.
            _imageCell.IsPressed = this.IsPressed;
            _iconElement.Visible = true;
            // Shortcut values assigned before menu mode existed are applied here.
            this.UpdateShortcutText();
        }
        #endregion

        #region Control Action
        /// <summary>
        /// Only RibbonButton items raise a click; for any other item type this does nothing.
        /// </summary>
        internal virtual void PerformClick()
        {
            RibbonButton ribbonButton = this.RibbonItem as RibbonButton;
            if (ribbonButton != null)
            {
                // A list item button that is not selectable forwards the click to its parent list
                // item instead of raising its own click.
                if (this.IsHostedInListItem && false == ribbonButton.SelectableInListItem)
                {
                    this.Parent.OnClick(EventArgs.Empty);
                    return;
                }

                BasePopupForm form = this.HostDropDownForm;
                // The form is kept alive only for selectable buttons inside a drop-down form,
                // where the click may otherwise close it. KeepAlive is cleared again once the
                // click returns.
                if (false == ribbonButton.SelectableInListItem || form == null)
                {
                    ribbonButton.PerformClick();
                }
                else
                {
                    // TFS #34254. PerformClick can close form
                    form.KeepAlive = true;
                    ribbonButton.PerformClick();
                    form.KeepAlive = false;
                }
            }
        }
        /// <summary>
        /// Double clicks follow the same rule as clicks: non-selectable list item buttons forward
        /// them to the parent list item.
        /// </summary>
        internal virtual void PerformDoubleClick()
        {
            RibbonButton ribbonButton = this.RibbonItem as RibbonButton;
            if (ribbonButton != null)
            {
                if (this.IsHostedInListItem && false == ribbonButton.SelectableInListItem)
                {
                    this.Parent.OnDoubleClick(EventArgs.Empty);
                    return;
                }
                ribbonButton.PerformDoubleClick();
            }
        }

        /// <summary>
        /// Picks the shortcut column text: the display string if it is non-empty, otherwise the
        /// formatted keys, otherwise an empty string. Before menu mode exists, nothing is written.
        /// </summary>
        private void UpdateShortcutText()
        {
            if (_shortcutElement != null)
            {
                if (_shortcutKeyDisplayString.Length > 0)
                {
                    _shortcutElement.Text = _shortcutKeyDisplayString;
                }
                else if (_shortcutKeys != Keys.None)
                {
                    // set _shortcutElement.Text
                    _shortcutElement.Text = Util.FormatKeys(_shortcutKeys);
                }
                else
                {
                    _shortcutElement.Text = string.Empty;
                }
            }
        }
        #endregion
    }

}
