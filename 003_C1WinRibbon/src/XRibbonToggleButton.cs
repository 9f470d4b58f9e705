/*
 * Provides a ribbon button with an on/off state, kept in the check element made by CreateButton
 * and read through Pressed. DoClick flips that state, either on the owning RibbonToggleButton or
 * on the element itself, and then runs the click. The Pressed setter keeps the icon's visual state
 * in step. ApplyStyleSet picks styles, sizes and image palettes from where the item is hosted,
 * taking only the first host test that matches. UpdateStyle is then asked for each named dynamic
 * style and sets colors, brushes and borders from the toggle state (Pressed), the inherited
 * IsPressed and IsHot flags, and enabled state. The image overrides set the icon state from
 * Pressed before the base class switches image size.
 */
#region Using
using System.Windows.Forms;
using System.ComponentModel;

using C1.Framework;
using System.Drawing;
#endregion

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Represents a toggle button ribbon item.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    class XRibbonToggleButton : XRibbonButton
    {
        #region Internal constructor declaration below

        /// <summary>
        /// Passes the item to the base class and adds no fields of its own. All toggle state lives
        /// in the element that CreateButton supplies.
        /// </summary>
        internal XRibbonToggleButton(IRibbonItem ribbonItem)
            : base(ribbonItem)
        {

        }

        #endregion

        #region Internal override methods definition below

        /// <summary>
        /// Adds no cleanup of its own and only delegates to the base disposal.
        /// </summary>
        internal override void Dispose()
        {
            base.Dispose();
        }

        #endregion // XRibbonToggleButton

        #region Protected override methods and properties

        #region Protected override AccRole

        /// <summary>
        /// Gets the role of the element.
        /// </summary>
        protected override AccessibleRole AccRole
        {
            get
            {
                // Inside a menu or the application menu the item is reported as a menu item,
                // elsewhere as a push button. The on/off state is exposed separately through
                // AccState.
                if (IsHostedInMenu || IsHostedInAppMenu)
                    return System.Windows.Forms.AccessibleRole.MenuItem;
                return System.Windows.Forms.AccessibleRole.PushButton;
            }
        }

        #endregion // AccRole

        #region Protected override AccState

        /// <summary>
        /// Gets the accessible state for the element.
        /// </summary>
        protected override AccessibleStates AccState
        {
            get
            {
                // Starts from the base states and adds the Pressed flag only while the toggle is
                // on. This lets accessibility clients read the toggle state whatever role AccRole
                // reports.
                AccessibleStates state = base.AccState;
                if (Pressed)
                    state |= System.Windows.Forms.AccessibleStates.Pressed;
                return state;
            }
        }

        #endregion // AccState

        #region Protected override AccDefaultAction

        /// <summary>
        /// Gets the default action of the accessible element.
        /// </summary>
        protected override string AccDefaultAction
        {
            get
            {
                // In menus the default action names what a click would do next, which is the
                // opposite of the current state: an item that is on reports "Uncheck". Outside
                // menus the action is always "Press", whatever the state.
                if (IsHostedInMenu || IsHostedInAppMenu)
                {
                    if (!Pressed)
                        return "Check";
                    else
                        return "Uncheck";
                }
                else
                    return "Press";
            }
        }

        #endregion // AccDefaultAction

        #endregion // Protected override methods and properties

        #region Internal properties declarations below

        /// <summary>
        /// Casts the base button element to CheckButtonElement. This assumes CreateButton's element
        /// is of that type; an element of any other type would make the cast throw
        /// InvalidCastException on every Pressed access.
        /// </summary>
        internal C1.Framework.CheckButtonElement CheckButton
        {
            get { return (C1.Framework.CheckButtonElement)_button; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the button is pressed.
        /// </summary>
        internal bool Pressed
        {
            // Only CheckState.Checked counts as on, so an Indeterminate check state reads as not
            // pressed.
            get { return CheckButton.CheckState == CheckState.Checked; }
            set
            {
                // Writes only when the value actually changes, so setting the same value again
                // leaves both the check element and the icon state untouched.
                if (CheckButton.Checked != value)
                {
                    CheckButton.Checked = value;
                    // Keeps the icon in step with the toggle. Once UpdateImages has registered a
                    // pressed icon set, that image shows while the button is on and the normal
                    // image shows while it is off.
                    _iconElement.State = value ? IconVisualState.Pressed : IconVisualState.Normal;
                }
            }
        }

        #endregion

        #region Protected override CreateButton() override
        /// <summary>
        /// Supplies the element that holds the check state. CheckButton casts _button to
        /// CheckButtonElement, so this type has to work with that cast.
        /// </summary>
        protected override ButtonElement CreateButton()
        {
            return new RibbonToggleButtonElement();
        }

        #endregion        

        #region Protected override ApplyStyle() override method and properties

        /// <summary>
        /// Starts updating the specified style
        /// </summary>
        protected override bool UpdateStyle(DynamicStyle ds, Element te)
        {
            // The event args capture enabled, hot and pressed state up front. Only the text cases
            // below raise UpdatingItemStyle with them, so a handler can replace the proposed
            // ForeColor before it is copied back into the style.
            UpdatingItemStyleEventArgs e = new UpdatingItemStyleEventArgs(RibbonItem as RibbonItem);
            e.IsEnabled = this.IsEnabled;
            e.IsHot = this.IsHot;
            e.IsPressed = this.IsPressed;
            // The dynamic style's owner must be an XStyleSet; any other owner makes this cast
            // throw.
            RibbonStyle rs = ((XStyleSet)ds.Owner).RibbonStyle;
            StyleColorSet colorSet = rs.ColorSet;
            // Returns true for each style name handled here and false for any other name (the
            // final line), leaving unknown names to the caller.
            switch (ds.Name)
            {

                // Image foreground color depends only on the host. The chevron test comes first,
                // so an item in a chevron drop-down gets drop-down text color even when it also
                // counts as hosted in the top bar.
                case "ButtonImage":
                case "ButtonImageFlip":
                case "InnerButtonImage":
                case "InnerButtonImageFlip":
                    if (IsHostedInShevron)
                        ds.ForeColor = colorSet[StyleColor.DropDownText];
                    else if (IsHostedInTopBar)
                        ds.ForeColor = colorSet[StyleColor.FormActiveTitleText];
                    else
                        ds.ForeColor = colorSet[StyleColor.Text];
                    return true;

                case "MenuButtonImage":
                case "MenuButtonImageFlip":
                    // In the backstage view the checks run in priority order disabled, pressed,
                    // hot, normal. A disabled item never shows pressed or hot colors.
                    if (IsHostedInBackstageView)
                    {
                        if (!IsEnabled)
                            ds.ForeColor = colorSet[StyleColor.AppMenuItemDisabledText];
                        else if (IsPressed)
                            ds.ForeColor = colorSet[StyleColor.AppMenuItemPressedText];
                        else if (IsHot)
                            ds.ForeColor = colorSet[StyleColor.AppMenuItemHotText];
                        else
                            ds.ForeColor = colorSet[StyleColor.AppMenuItemText];
                    }
                    else
                    {
                        // Outside the backstage view the menu image uses drop-down text color
                        // regardless of state.
                        ds.ForeColor = colorSet[StyleColor.DropDownText];
                    }
                    return true;

                case "AppSubButtonImage":
                case "AppSubButtonImageFlip":
                    ds.ForeColor = colorSet[StyleColor.MenuBoldText];
                    return true;

                case "ConfigButtonImage":
                case "ConfigButtonImageFlip":
                    // In the top bar the config image takes the title-bar text color; elsewhere it
                    // takes the toolbar text color.
                    if (IsHostedInTopBar)
                        ds.ForeColor = colorSet[StyleColor.FormActiveTitleText];
                    else
                        ds.ForeColor = colorSet[StyleColor.ToolBarText];
                    return true;

                case "QatButtonImage":
                case "QatButtonImageFlip":
                    // Uses the same host priority as the plain button images, but with the form
                    // item color as the fallback.
                    if (IsHostedInShevron) ds.ForeColor = colorSet[StyleColor.DropDownText];
                    else if (IsHostedInTopBar)
                        ds.ForeColor = colorSet[StyleColor.FormActiveTitleText];
                    else
                        ds.ForeColor = colorSet[StyleColor.FormItemText];
                    return true;

                case "OuterButtonImage":
                case "OuterButtonImageFlip":
                    ds.ForeColor = colorSet[StyleColor.StatusBarText];
                    return true;

                case "LargeButton":
                case "MediumButton":
                case "SmallButton":
                case "VerticalButton":
                    // Two brush families are used: form brushes in the top bar (unless inside a
                    // chevron), general ones elsewhere. Within each family a button that is on is
                    // always filled, while a button that is off is filled only when pressed or
                    // hot. For example, a group button that is on and hovered gets a scaled
                    // 1-pixel HotToggledBorder border over the Hot brush.
                    if (IsHostedInTopBar && !IsHostedInShevron)
                    {
                        // Toggle on: a mouse press uses the pressed brush, hover adds a border
                        // over the hot brush, and at rest the button keeps a fill so it still
                        // looks on.
                        if (Pressed)
                        {
                            if (IsPressed)
                            {
                                ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.FormPressedButton);
                            }
                            else if (IsHot)
                            {
                                ds.Border = Util.ThickScale(1);
                                ds.BorderBrush = colorSet.GetBrush(StyleColor.FormInactiveGlyph);
                                ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.FormHotButton);
                            }
                            else
                            {
                                // In the top bar a button that is on and at rest uses the same
                                // FormPressedButton brush as a mouse press. No separate toggled
                                // form brush is used here.
                                ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.FormPressedButton);
                            }
                        }
                        else
                        {
                            // Toggle off and neither pressed nor hot leaves the background
                            // unchanged.
                            if (IsPressed)
                            {
                                ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.FormPressedButton);
                            }
                            else if (IsHot)
                            {
                                ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.FormHotButton);
                            }
                        }
                    }
                    else
                    {
                        // Outside the top bar a button that is on and at rest uses the Toggled
                        // brush. This keeps it apart from a button being pressed by the mouse.
                        if (Pressed)
                        {
                            if (IsPressed)
                            {
                                ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Pressed);
                            }
                            else if (IsHot)
                            {
                                ds.Border = Util.ThickScale(1);
                                ds.BorderBrush = colorSet.GetBrush(StyleColor.HotToggledBorder);
                                ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Hot);
                            }
                            else
                            {
                                ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Toggled);
                            }
                        }
                        else
                        {
                            if (IsPressed)
                            {
                                ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Pressed);
                            }
                            else if (IsHot)
                            {
                                ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Hot);
                            }
                        }
                    }
                    return true;

                case "ToolBarButton":
                    // Follows the same three-way pattern as the ribbon buttons, using toolbar
                    // brushes. For example, a toolbar button that is on and not hovered gets
                    // ToolBarToggled.
                    if (Pressed)
                    {
                        if (IsPressed)
                        {
                            ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.ToolBarPressed);
                        }
                        else if (IsHot)
                        {
                            ds.Border = Util.ThickScale(1);
                            ds.BorderBrush = colorSet.GetBrush(StyleColor.ToolBarHotToggledBorder);
                            ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.ToolBarHot);
                        }
                        else
                        {
                            ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.ToolBarToggled);
                        }
                    }
                    else
                    {
                        if (IsPressed)
                        {
                            ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.ToolBarPressed);
                        }
                        else if (IsHot)
                        {
                            ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.ToolBarHot);
                        }
                    }
                    return true;

                case "ListItemButton":
                    // List item buttons are filled only while the element has the Dirty6 flag set;
                    // otherwise this case changes nothing but still returns true.
                    if (GetFlags(C1.Framework.Element.ElementFlags.Dirty6))
                    {
                        if (IsPressed)
                        {
                            ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.DropDownPressedItem);
                        }
                        else if (IsHot)
                        {
                            ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.DropDownHotItem);
                            // The border marking the on state is drawn only together with the
                            // hover fill, never on a list item at rest.
                            if (Pressed)
                            {
                                ds.Border = Util.ThickScale(1);
                                ds.BorderBrush = colorSet.GetBrush(StyleColor.HotToggledBorder);
                            }
                        }
                    }
                    return true;

                case "MenuItem":
                    // The menu item row gets only a hover fill. The on state is shown by the image
                    // cell styled in the next case.
                    if (IsHot)
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.DropDownHotItem);
                    return true;

                case "MenuToggleImageCell":
                    // The cell is decorated while the toggle is on or while the mouse is pressing
                    // it. An item without its own image gets the check-mark glyph as a back image.
                    if (Pressed || IsPressed)
                    {
                        bool doBorder = true;
                        if (!HasImage)
                        {
                            ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.MenuCheckMark, colorSet[StyleColor.MenuCheckMark], false);
                            RibbonToggleButton toggleButton = RibbonItem as RibbonToggleButton;
                            // Without an image the box border and background are drawn only for an
                            // item in a toggle group, found through GetToggleGroup or a non-empty
                            // ToggleGroupName. A lone item without an image shows just the check
                            // mark. Items with images always get the box.
                            if (toggleButton == null
                                || (!(toggleButton.GetToggleGroup() != null || toggleButton.SharedToggleButton.ToggleGroupName.Length > 0)))
                                doBorder = false;
                        }
                        if (doBorder)
                        {
                            ds.Border = Util.ThickScale(1);
                            ds.BorderBrush = colorSet.GetBrush(StyleColor.MenuCheckBoxBorder);
                            ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.MenuCheckBox);
                        }
                    }
                    return true;

                case "StatusButton":
                    // In the status bar the on state and a mouse press share one brush, so a
                    // button that is on looks the same as one being pressed.
                    if (IsPressed || Pressed)
                    {
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.StatusBarPressedItem);
                    }
                    else if (IsHot)
                    {
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.StatusBarHotItem);
                    }
                    return true;

                case "BoldText":
                    // Bold text follows the priority disabled, hot, normal and ignores the toggle
                    // state.
                    if (!IsEnabled)
                    {
                        e.ForeColor = colorSet[StyleColor.DropDownDisabledText];
                    }
                    else if (IsHot)
                    {
                        e.ForeColor = colorSet[StyleColor.DropDownHotText];
                    }
                    else
                    {
                        e.ForeColor = colorSet[StyleColor.MenuBoldText];
                    }
                    // The handler may change e.ForeColor, so the style takes the color from the
                    // args after the event, not the one proposed above.
                    this.RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
                    ds.ForeColor = e.ForeColor;
                    return true;

                case "MenuText":
                case "LabelText":
                case "DescriptionElement":
                    // Menu, label and description text use drop-down colors and ignore both the
                    // toggle state and a mouse press.
                    if (!IsEnabled)
                    {
                        e.ForeColor = colorSet[StyleColor.DropDownDisabledText];
                    }
                    else if (IsHot)
                    {
                        e.ForeColor = colorSet[StyleColor.DropDownHotText];
                    }
                    else
                    {
                        e.ForeColor = colorSet[StyleColor.DropDownText];
                    }
                    this.RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
                    ds.ForeColor = e.ForeColor;
                    return true;

                case "CenteredText":
                case "NormalText":
                    // The priority is disabled, pressed, hot, toggled, normal. The toggled color
                    // shows only when the button is on and the mouse is neither pressing nor
                    // hovering it.
                    if (!IsEnabled)
                    {
                        e.ForeColor = colorSet[StyleColor.DisabledText];
                    }
                    else if (IsPressed)
                    {
                        e.ForeColor = colorSet[StyleColor.PressedText];
                    }
                    else if (IsHot)
                    {
                        e.ForeColor = colorSet[StyleColor.HotText];
                    }
                    else if (Pressed)
                    {
                        e.ForeColor = colorSet[StyleColor.ToggledText];
                    }
                    else
                    {
                        e.ForeColor = colorSet[StyleColor.Text];
                    }
                    this.RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
                    ds.ForeColor = e.ForeColor;
                    return true;

                case "ConfigText":
                    // Same priority as normal text, using the toolbar color family.
                    if (!IsEnabled)
                    {
                        e.ForeColor = colorSet[StyleColor.ToolBarDisabledText];
                    }
                    else if (IsPressed)
                    {
                        e.ForeColor = colorSet[StyleColor.ToolBarPressedText];
                    }
                    else if (IsHot)
                    {
                        e.ForeColor = colorSet[StyleColor.ToolBarHotText];
                    }
                    else if (Pressed)
                    {
                        e.ForeColor = colorSet[StyleColor.ToolBarToggledText];
                    }
                    else
                    {
                        e.ForeColor = colorSet[StyleColor.ToolBarText];
                    }
                    this.RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
                    ds.ForeColor = e.ForeColor;
                    return true;

                case "QatText":
                    // Quick access text has three host cases, with the chevron tested first. In
                    // the top bar only enabled state matters: pressed, hot and toggle state are
                    // ignored there.
                    if (IsHostedInShevron)
                    {
                        if (!IsEnabled)
                        {
                            e.ForeColor = colorSet[StyleColor.DropDownDisabledText];
                        }
                        else if (IsPressed)
                        {
                            e.ForeColor = colorSet[StyleColor.DropDownPressedText];
                        }
                        else if (IsHot)
                        {
                            e.ForeColor = colorSet[StyleColor.DropDownHotText];
                        }
                        else if (Pressed)
                        {
                            e.ForeColor = colorSet[StyleColor.ToggledText];
                        }
                        else
                        {
                            e.ForeColor = colorSet[StyleColor.DropDownText];
                        }
                    }
                    else if (IsHostedInTopBar)
                    {
                        // A disabled item in the top bar borrows the disabled glyph color for its
                        // text.
                        if (!IsEnabled)
                            e.ForeColor = colorSet[StyleColor.FormDisabledGlyph];
                        else
                            e.ForeColor = colorSet[StyleColor.FormActiveTitleText];
                    }
                    else
                    {
                        if (!IsEnabled)
                        {
                            e.ForeColor = colorSet[StyleColor.DisabledText];
                        }
                        else if (IsPressed)
                        {
                            e.ForeColor = colorSet[StyleColor.PressedText];
                        }
                        else if (IsHot)
                        {
                            e.ForeColor = colorSet[StyleColor.HotText];
                        }
                        else if (Pressed)
                        {
                            e.ForeColor = colorSet[StyleColor.ToggledText];
                        }
                        else
                        {
                            e.ForeColor = colorSet[StyleColor.FormItemText];
                        }
                    }
                    this.RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
                    ds.ForeColor = e.ForeColor;
                    return true;

                case "OuterText":
                case "OuterTextWithHotKey":
                    // The top bar is tested before enabled state, so a disabled top-bar item gets
                    // FormDisabledGlyph and never the status bar's disabled color.
                    if (IsHostedInTopBar)
                        e.ForeColor = colorSet[IsEnabled ? StyleColor.FormItemText : StyleColor.FormDisabledGlyph];
                    else if (!IsEnabled)
                    {
                        e.ForeColor = colorSet[StyleColor.StatusBarDisabledText];
                    }
                    else if (IsPressed || Pressed)
                    {
                        // In the status bar the on state and a mouse press share the pressed text
                        // color.
                        e.ForeColor = colorSet[StyleColor.StatusBarPressedText];
                    }
                    else if (IsHot)
                    {
                        e.ForeColor = colorSet[StyleColor.StatusBarHotText];
                    }
                    else
                    {
                        e.ForeColor = colorSet[StyleColor.StatusBarText];
                    }
                    this.RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
                    ds.ForeColor = e.ForeColor;
                    return true;
            }
            // Style names not listed above are not changed here.
            return false;
        }
        #endregion

        #region Internal override methods declaration below

        /// <summary>
        /// Apply style set to ribbon item elements based on its location
        /// </summary>
        internal override void ApplyStyleSet(XStyleSet xss)
        {
            // Each call resets the element's pressed flag and base style, then runs only the first
            // host branch that matches. Order matters where host flags can overlap: the simplified
            // panel comes before the group, and the simplified tool bar case comes before the
            // general one. If no branch matches, only these two reset steps take effect.
            RibbonStyle rs = xss.RibbonStyle;

            // Clears the element's pressed flag so each restyle starts without a press carried
            // over from before.
            _button.IsPressed = false;
            Style = xss[XCommonStyles.SimpleContent];

            // Menu mode
            if (IsHostedInMoreSimplifiedPanel)
            {
                // Each branch switches layout mode only when the item is not already in the needed
                // mode, then loads images with the palette that fits the host.
                if (!IsMenuItem)
                    SetupMenuItemMode();

                UpdateImages(rs, StyleImagePalette.DropDown);

                Button.Style = xss[XMenuStyles.MenuItem];
                _dockPanel.Style = xss[XCommonStyles.SpreadContents];
                _rightPanel.Style = xss[XCommonStyles.SpreadContents];

                // Height is the small item height plus the vertical padding and margins of the
                // SimpleContent style set just above.
                Height = xss.RibbonStyle.ConstSet[StyleConst.SmallItemHeight] + Style.Padding.Height + Style.Margins.Height;

                _imageCell.Style = xss[XMenuStyles.MenuToggleImageCell];
                // The image cell is sized from a 16-pixel glyph scaled by Util.Scale, then passed
                // through the cell style's Inflate.
                int glyphSize = Util.Scale(16);
                _imageCell.Size = _imageCell.Style.Inflate(glyphSize, glyphSize);
                // FlipImageRtl picks the right-side image style instead of the left-side one.
                _iconElement.Style = xss[FlipImageRtl ? XMenuStyles.RightImageStyle : XMenuStyles.LeftImageStyle];
                SwitchToSmallImage();

                _textCell.Style = xss[XMenuStyles.MenuLabelCell];
                _textElement.Style = xss[XMenuStyles.LabelText];
                _textElement.Size = _textElement.Style.Inflate(xss.TextFontHeight, 0);

                _shortcutCell.Style = xss[XMenuStyles.MenuShortcutCell];
                _shortcutElement.Style = xss[XMenuStyles.MenuText];
                _shortcutElement.Size = _shortcutElement.Style.Inflate(xss.TextFontHeight, 0);

                _arrowCell.Style = xss[XMenuStyles.SubmenuArrowCell];
                _arrowCell.Size = _arrowCell.Style.Inflate(rs.GlyphSet.GetSize(StyleGlyph.SubmenuArrow));
                return;
            }

            if (IsHostedInGroup)
            {
                if (IsMenuItem)
                    SetupDefaultMode();

                UpdateImages(rs, StyleImagePalette.RibbonItem);

                // Only the secondary text element is styled here. The rest of the group layout
                // depends on the current GroupSizing and is set by UpdateGroupSizing.
                _text2Element.Style = xss[XCommonStyles.CenteredText];
                _text2Element.Size = _text2Element.Style.Inflate(xss.TextFontHeight, 0);

                UpdateGroupSizing(GroupSizing, xss);
                return;
            }

            if (IsHostedInTopBottomBar)
            {
                if (IsMenuItem)
                    SetupDefaultMode();

                UpdateImages(rs, StyleImagePalette.FormItem);

                Height = rs.ConstSet[StyleConst.QatItemHeight];
                // The outer bar uses toolbar button and config text styles, while other top or
                // bottom bars use quick access styles. Both use the quick access item height.
                if (IsHostedInOuterBar)
                {
                    Button.Style = xss[XElementStyles.ToolBarButton];
                    _textElement.Style = xss[XCommonStyles.ConfigText];
                    _iconElement.Style = xss[XCommonStyles.LeftImageStyle];
                }
                else
                {
                    Button.Style = xss[XElementStyles.SmallButton];
                    _textElement.Style = xss[XQatStyles.QatText];
                    _iconElement.Style = xss[XQatStyles.LeftImageStyle];
                }
                _textElement.Size = _textElement.Style.Inflate(xss.TextFontHeight, 0);
                SwitchToSmallImage();
                return;
            }

            // A simplified view of the tool bar, not the config bar, gets medium images and the
            // simplified content height. This differs from the general tool bar case below.
            if (IsHostedInToolConfigBar && !IsHostedInConfigBar && IsHostedInSimplifiedView)
            {
                if (IsMenuItem)
                    SetupDefaultMode();

                UpdateImages(rs, StyleImagePalette.RibbonItem);
                _textElement.Style = xss[XCommonStyles.NormalText];
                Button.Style = xss[XElementStyles.MediumButton];
                Height = xss.SimplifiedInnerContentAreaHeight;
                _iconElement.Style = xss[FlipImageRtl ? XCommonStyles.RightImageStyle : XCommonStyles.LeftImageStyle];
                _textElement.Size = _textElement.Style.Inflate(xss.TextFontHeight, 0);
                SwitchToMediumImage();
                return;
            }

            if (IsHostedInToolConfigBar)
            {
                if (IsMenuItem)
                    SetupDefaultMode();

                // The config bar uses form item images with toolbar button and text styles. The
                // rest of the tool bar uses ribbon item images with small button and normal text
                // styles.
                if (IsHostedInConfigBar)
                {
                    UpdateImages(rs, StyleImagePalette.FormItem);
                    _textElement.Style = xss[XCommonStyles.ConfigText];
                    Button.Style = xss[XElementStyles.ToolBarButton];

                }
                else
                {
                    UpdateImages(rs, StyleImagePalette.RibbonItem);
                    _textElement.Style = xss[XCommonStyles.NormalText];
                    Button.Style = xss[XElementStyles.SmallButton];
                }
                Height = rs.ConstSet[StyleConst.SmallItemHeight];
                _iconElement.Style = xss[FlipImageRtl ? XCommonStyles.RightImageStyle : XCommonStyles.LeftImageStyle];
                _textElement.Size = _textElement.Style.Inflate(xss.TextFontHeight, 0);
                SwitchToSmallImage();
                return;
            }

            if (IsHostedInAppMenu)
            {
                if (!IsAppMenuItem)
                    SetupAppMenuItemMode();

                UpdateImages(rs, StyleImagePalette.DropDown);
                // Sets the Dirty4 and Dirty5 flags on the icon before styling; the submenu branch
                // below does the same.
                _iconElement.SetFlags(Element.ElementFlags.Dirty4, true);
                _iconElement.SetFlags(Element.ElementFlags.Dirty5, true);

                Button.Style = xss[XMenuStyles.MenuItem];
                _dockPanel.Style = xss[XCommonStyles.SpreadContents];

                _imageCell.Style = xss[XMenuStyles.MenuToggleImageCell];
                // Application menu items use a 32-pixel scaled glyph. Unlike other branches, both
                // the cell and the icon are sized from it.
                int glyphSize = Util.Scale(32);
                _imageCell.Size = _imageCell.Style.Inflate(glyphSize, glyphSize);
                // The side mapping here is the reverse of other menus: FlipImageRtl selects
                // LeftImageStyle.
                _iconElement.Style = xss[FlipImageRtl ? XMenuStyles.LeftImageStyle : XMenuStyles.RightImageStyle];
                _iconElement.Size = _iconElement.Style.Inflate(glyphSize, glyphSize);

                _textCell.Style = xss[XMenuStyles.MenuLabelCell];
                _textElement.Style = xss[XMenuStyles.LabelText];
                _textElement.Size = _textElement.Style.Inflate(xss.TextFontHeight, 0);

                _arrowCell.Style = xss[XMenuStyles.SubmenuArrowCell];
                _arrowCell.Size = _arrowCell.Style.Inflate(rs.GlyphSet.GetSize(StyleGlyph.SubmenuArrow));
                return;
            }

            if (IsHostedInAppSubMenu)
            {
                if (!IsAppSubMenuItem)
                    SetupAppSubMenuItemMode();

                UpdateImages(rs, StyleImagePalette.DropDown);
                _iconElement.SetFlags(Element.ElementFlags.Dirty4, true);
                _iconElement.SetFlags(Element.ElementFlags.Dirty5, true);

                // The description children are rebuilt only when the text differs from the cached
                // _lastDescription, so repeated restyles do not rebuild them.
                if (Description != _lastDescription)
                {
                    _descriptionElement.Children.Clear();
                    _descriptionElement.AddText(Description);
                    _lastDescription = Description;
                }                
                // The text cell fills the dock panel when there is no description and is docked to
                // the top when there is one.
                _dockPanel.SetDock(_textCell,
                    string.IsNullOrEmpty(Description) ? DockStyle.Fill : DockStyle.Top);

                Button.Style = xss[XMenuStyles.MenuItem];
                ILargeDropDownItems owner = RibbonItem.Owner as ILargeDropDownItems;
                // Snapping applies when the owner's LargeItemDropDownWidth is under 100.
                // Otherwise, inside a ColumnPanel, the button stretches to the parent width. For
                // example, a width of 80 leaves the button width unchanged, and a width of 200
                // stretches it.
                bool snapToWidth = owner != null && owner.LargeItemDropDownWidth < 100;
                if (Parent is ColumnPanel && !snapToWidth)
                {
                    Button.Width = Parent.Width;
                }
                _dockPanel.Style = xss[XCommonStyles.SpreadContents];
                _imagePanel.Style = xss[XMenuStyles.LargeImagePanel];

                _imageCell.Style = xss[XMenuStyles.MenuToggleImageCell];
                int glyphSize = Util.Scale(32);
                _imageCell.Size = _imageCell.Style.Inflate(glyphSize, glyphSize);
                _iconElement.Style = xss[FlipImageRtl ? XMenuStyles.LargeImageRightStyle : XMenuStyles.LargeImageLeftStyle];
                _iconElement.Size = _iconElement.Style.Inflate(glyphSize, glyphSize);

                _textCell.Style = xss[XMenuStyles.LargeLabelCell];
                _textElement.Style = xss[XMenuStyles.BoldText];
                // The bold label height comes from the bold menu font height instead of the normal
                // text font height.
                _textElement.Size = _textElement.Style.Inflate(xss.MenuBoldFontHeight, 0);

                _descriptionCell.Style = xss[XMenuStyles.DescriptionCell];
                _descriptionElement.Style = xss[XMenuStyles.DescriptionElement];

                _arrowCell.Style = xss[XMenuStyles.SubmenuArrowCell];
                _arrowCell.Size = _arrowCell.Style.Inflate(rs.GlyphSet.GetSize(StyleGlyph.SubmenuArrow));
                SwitchToLargeImage();

                return;
            }


            if (IsHostedInMenu)
            {
                if (!IsMenuItem)
                    SetupMenuItemMode();

                UpdateImages(rs, StyleImagePalette.DropDown);

                Button.Style = xss[XMenuStyles.MenuItem];
                _dockPanel.Style = xss[XCommonStyles.SpreadContents];
                _rightPanel.Style = xss[XCommonStyles.SpreadContents];

                // Menu items use a 16-pixel scaled image cell, as in the simplified panel branch,
                // but without that branch's height calculation.
                _imageCell.Style = xss[XMenuStyles.MenuToggleImageCell];
                int glyphSize = Util.Scale(16);
                _imageCell.Size = _imageCell.Style.Inflate(glyphSize, glyphSize);
                _iconElement.Style = xss[FlipImageRtl ? XMenuStyles.RightImageStyle : XMenuStyles.LeftImageStyle];
                SwitchToSmallImage();

                _textCell.Style = xss[XMenuStyles.MenuLabelCell];
                _textElement.Style = xss[XMenuStyles.LabelText];
                _textElement.Size = _textElement.Style.Inflate(xss.TextFontHeight, 0);

                _shortcutCell.Style = xss[XMenuStyles.MenuShortcutCell];
                _shortcutElement.Style = xss[XMenuStyles.MenuText];
                _shortcutElement.Size = _shortcutElement.Style.Inflate(xss.TextFontHeight, 0);

                _arrowCell.Style = xss[XMenuStyles.SubmenuArrowCell];
                _arrowCell.Size = _arrowCell.Style.Inflate(rs.GlyphSet.GetSize(StyleGlyph.SubmenuArrow));
                return;
            }
            if (IsHostedInQAT)
            {
                if (IsMenuItem)
                    SetupDefaultMode();

                UpdateImages(rs, StyleImagePalette.FormItem);

                Height = rs.ConstSet[StyleConst.QatItemHeight];
                Button.Style = xss[XElementStyles.SmallButton];
                SwitchToSmallImage();

                // In the quick access toolbar an item with an image shows only its icon and hides
                // its text; an item without an image shows its text.
                if (HasImage)
                {
                    _iconElement.Style = xss[FlipImageRtl ? XQatStyles.RightImageStyle : XQatStyles.LeftImageStyle];
                    _textElement.Visible = false;
                }
                else
                {
                    _textElement.Style = xss[XQatStyles.QatText];
                    _textElement.Size = _textElement.Style.Inflate(xss.TextFontHeight, 0);
                    _textElement.Visible = true;
                }
                // The tooltip is filled from Text with its hot-key prefix removed when it is empty
                // or was filled this way before, which LabelInToolTip records. For example, Text
                // "&Bold" with an empty tooltip gives a tooltip without the prefix, and later
                // restyles refresh it from Text.
                if (LabelInToolTip || ToolTip.Length == 0)
                {
                    ToolTip = Util.RemoveHotKeyPrefix(Text);
                    LabelInToolTip = true;
                }
                return;
            }

            if (IsHostedInStatusBar)
            {
                if (!IsStatusBarItem)
                    SetupStatusBarItemMode();

                UpdateImages(rs, StyleImagePalette.StatusBar);
                Height = rs.ConstSet[StyleConst.StatusBarHeight];
                Button.Style = xss[XStatusBarStyles.StatusButton];

                _iconElement.Style = xss[FlipImageRtl ? XStatusBarStyles.RightImageStyle : XStatusBarStyles.LeftImageStyle];
                _textCell.Style = xss[XCommonStyles.SpreadContents];
                // When the owning control is a C1StatusBar in AltMode, the text style that shows
                // hot keys is used.
                C1StatusBar owner = this.RibbonItem.RibbonControl as C1StatusBar;
                if (owner != null && owner.AltMode)
                    _textElement.Style = xss[XCommonStyles.OuterTextWithHotKey];
                else
                    _textElement.Style = xss[XCommonStyles.OuterText];

                _textElement.Size = _textElement.Style.Inflate(xss.TextFontHeight, 0);
                SwitchToSmallImage();
                return;
            }

            if (IsHostedInListItem)
            {
                if (IsMenuItem)
                    SetupDefaultMode();

                UpdateImages(rs, StyleImagePalette.DropDown);
                // List items use the application menu list button style. The icon side mapping
                // matches the application menu, with FlipImageRtl selecting LeftImageStyle.
                Button.Style = xss[XAppMenuStyles.ListItemButton];
                _iconElement.Style = xss[FlipImageRtl ? XMenuStyles.LeftImageStyle : XMenuStyles.RightImageStyle];
                _textElement.Style = xss[XMenuStyles.LabelText];
                _textElement.Size = _textElement.Style.Inflate(xss.TextFontHeight, 0);

                SwitchToSmallImage();
                return;
            }
        }

        #endregion

        #region DoClick()

        /// <summary>
        /// Executes the Click code.
        /// </summary>
        internal override void DoClick()
        {
            // The element click runs first, then the state flips, then PerformClick, so anything
            // PerformClick starts runs after the new state is set. An item that is not a
            // RibbonToggleButton flips its own Pressed. A RibbonToggleButton is always turned on
            // from off, but is turned off only when CanDepress is true. For example, with Pressed
            // true and CanDepress false it stays on, yet PerformClick still runs.
            ClickElement();
            RibbonToggleButton toggleButton = RibbonItem as RibbonToggleButton;
            if (toggleButton == null)
                Pressed = !Pressed;
            else if (!toggleButton.Pressed || toggleButton.CanDepress)
                toggleButton.Pressed = !toggleButton.Pressed;

            PerformClick();
        }

        #endregion

        #region Internal override methods declaration below
        internal virtual void OnCheckedChanged()
        {
            // Only asks for a redraw; the new visual comes from the styles applied in UpdateStyle.
            Invalidate();
        }
        internal override void UpdateImages(RibbonStyle rs, StyleImagePalette pal = StyleImagePalette.RibbonItem)
        {
            // A pressed icon set is registered only when the item is a RibbonItem whose shared
            // item is a SharedToggleButton with a non-null PressedIconSet. Otherwise no pressed
            // visual state group is added.
            SharedToggleButton item = null;
            if (RibbonItem is RibbonItem)
                item = ((RibbonItem)RibbonItem).SharedItem as SharedToggleButton;
            if (item != null)
            {
                Framework.IconSet enabledIcon = item.PressedIconSet;
                if (enabledIcon != null)
                    _iconElement.AddVisualStateGroup(IconVisualState.Pressed, enabledIcon);
            }
            // The pressed group is added before the base class loads the palette images.
            base.UpdateImages(rs, pal);
        }

        internal override void SwitchToSmallImage()
        {
            // Sets the icon state from the toggle before the base class switches size, so a
            // re-layout does not bring back the normal image on a button that is on. The medium
            // and large overrides below do the same.
            _iconElement.State = Pressed ? IconVisualState.Pressed : IconVisualState.Normal;
            base.SwitchToSmallImage();
        }

        internal override void SwitchToMediumImage()
        {
            _iconElement.State = Pressed ? IconVisualState.Pressed : IconVisualState.Normal;
            base.SwitchToMediumImage();
        }

        internal override void SwitchToLargeImage()
        {
            _iconElement.State = Pressed ? IconVisualState.Pressed : IconVisualState.Normal;
            base.SwitchToLargeImage();
        }



        #endregion Internal override methods declaration below
    }
}
