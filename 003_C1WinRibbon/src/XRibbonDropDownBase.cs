/*
 * Implements a ribbon element that opens a popup pane of sub-items, with an inner check-button
 * element that toggles it. Initialize builds that button and the pane, and derived classes supply
 * both the pane and the popup form through the abstract factory methods. Mouse clicks, mnemonics,
 * key tips and accessibility default actions all reach ClickDropDown, which flips IsDroppedDown.
 * Opening creates the popup form on first use, raises the DropDown event and either abandons the
 * open or copies tooltip settings, wires click handlers into the pane's items and shows the form.
 * OnCloseUp reverses that wiring, restores the host tooltip and stamps the close time that
 * ClickDropDown uses to ignore a too-quick reopen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using C1.Framework;
using C1.Win.SuperTooltip;


namespace C1.Win.Ribbon
{
    /// <summary>
    /// Also serves as its own key tip generator: PerformKeyTipAction returns this object, so
    /// EnumerateKeyTipElements supplies the next level of key tips.
    /// </summary>
    internal abstract class XRibbonDropDownBase : XRibbonElement, IMnemonicElement, IKeyTipOwner, IKeyTipGenerator
    {
        /// <summary>
        /// Created in Initialize and exposed as DropDownButton; its Checked state is set while the
        /// popup is opening or open and cleared when it closes or the open is abandoned.
        /// </summary>
        RibbonDropDownButtonElement _dropDownButton;
        /// <summary>
        /// UTC ticks of the last OnCloseUp. It stays 0 until the first close, so the first
        /// ClickDropDown always passes the reopen delay check.
        /// </summary>
        long _closeUpTick;

        /// <summary>
        /// Host tooltip Active value saved by OnDroppedDown and put back by OnCloseUp.
        /// </summary>
        bool _prevToolTipActive;

        internal XRibbonDropDownBase(IRibbonItem ribbonItem) : base(ribbonItem)
        {
        }
        /// <summary>
        /// Runs base initialization first, then builds the button and the pane. CreateDropDownPane
        /// overrides therefore run after base setup and before any IsDroppedDown or DropDownIsEmpty
        /// call, both of which dereference DropDownPane.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            _dropDownButton = new RibbonDropDownButtonElement(this);
            DropDownPane = CreateDropDownPane();
        }
        /// <summary>
        /// Tears down the popup form before base disposal, so the form is closed and disposed while
        /// this element still exists.
        /// </summary>
        internal override void Dispose()
        {
            DestroyPopupForm();
            base.Dispose();
        }

        #region Properties
        /// <summary>
        /// Defaults to false; derived classes override to change it.
        /// </summary>
        internal virtual bool StickPopupToSideBorder
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// When true, OnDroppedDown deactivates the host XView's tooltip and OnCloseUp restores its
        /// earlier Active value.
        /// </summary>
        internal virtual bool DisableOwnerTooltips
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// A mnemonic toggles the popup open or closed and always reports the key as handled.
        /// </summary>
        bool IMnemonicElement.HandleMnemonic()
        {
            this.ClickDropDown();
            return true;
        }
        #endregion

        #region IKeyTipOwner

        string IKeyTipOwner.GetKeyTip()
        {
            return this.GetFinalKeyTip();
        }
        Point IKeyTipOwner.GetLocation(Size size, Rectangle rc)
        {
            return this.GetKeyTipLocation(size, rc);
        }

        IKeyTipGenerator IKeyTipOwner.PerformAction()
        {
            return this.PerformKeyTipAction();
        }

        void IKeyTipGenerator.EnumerateElements(List<IKeyTipOwner> list)
        {
            this.EnumerateKeyTipElements(list);
        }

        /// <summary>
        /// Closes through the IsDroppedDown setter, so the same child-form and ClosingUp checks
        /// apply as for any other close.
        /// </summary>
        void IKeyTipGenerator.ClosePopup()
        {
            this.IsDroppedDown = false;
        }
        #endregion

        #region KeyTips
        /// <summary>
        /// Never null by default, so GetItemKeyTip returns an empty string when no key tip was
        /// assigned.
        /// </summary>
        internal string KeyTip { get; set; } = string.Empty;

        internal override string GetItemKeyTip()
        {
            return this.KeyTip;
        }

        /// <summary>
        /// Focuses the derived class's control, if it supplies one, before toggling.
        /// Application.DoEvents then runs pending window messages before this element is returned
        /// as the generator for the next key tip level.
        /// </summary>
        internal virtual IKeyTipGenerator PerformKeyTipAction()
        {
            Control control = GetFocusableControl();
            if (control != null)
                control.Focus();

            ClickDropDown();
            Application.DoEvents();
            return this;
        }

        /// <summary>
        /// Adds no elements by default, so an override is needed for key tips to reach items inside
        /// the popup.
        /// </summary>
        internal virtual void EnumerateKeyTipElements(List<IKeyTipOwner> list)
        {
        }
        #endregion

        #region Accessibility
        protected override AccessibleRole AccRole
        {
            get
            {
                return AccessibleRole.ButtonDropDown;
            }
        }
        protected override AccessibleStates AccState
        {
            get
            {
                return base.AccState | AccessibleStates.HasPopup;
            }
        }
        /// <summary>
        /// While open, accessibility clients see the pane's items as children; otherwise they see
        /// the base element's children.
        /// </summary>
        protected override ArrayList AccChildren
        {
            get
            {
                if (IsDroppedDown)
                    return DropDownPane.GetAccChildren();
                return base.AccChildren;
            }
        }
        protected override string AccDefaultAction
        {
            get
            {
                return "Open";
            }
        }
        /// <summary>
        /// Ignored when the element is disabled or hidden.
        /// </summary>
        protected override void DoAccDefaultAction()
        {
            if (IsEnabled && IsVisible)
                ClickDropDown();
        }
        #endregion

        internal bool GripHandleVisible { get; set; }

        internal CheckButtonElement DropDownButton
        {
            get
            {
                return this._dropDownButton;
            }
        }

        /// <summary>
        /// UTC ticks stamped by OnDroppingDown at the start of each open attempt.
        /// </summary>
        protected long DropDownTick { get; private set; }

        internal XRibbonDropDownPane DropDownPane { get; private set; }
        internal BasePopupForm PopupForm { get; set; }
        /// <summary>
        /// True only while the IsDroppedDown setter is running an open attempt, including
        /// OnDroppingDown and the open or abandon step.
        /// </summary>
        internal bool DroppingDown { get; private set; }
        internal bool ClosingUp { get; set; }
        /// <summary>
        /// Returns null unless a derived class overrides it.
        /// </summary>
        internal virtual Element GetDropDownSpot()
        {
            return null;
        }
        internal DropDownAlignment DropDownAlign { get; set; }
        /// <summary>
        /// Checks Items, then ExtraItems, then RightPaneItems, and reports empty only when every
        /// list is null or has no visible element. For example, Items with two hidden elements,
        /// ExtraItems null and RightPaneItems with one visible element gives false.
        /// </summary>
        internal virtual bool DropDownIsEmpty
        {
            get
            {
                ElementList el = DropDownPane.GetElements(ItemListType.Items);
                if (el == null || !HasVisibleItems(el))
                {
                    el = DropDownPane.GetElements(ItemListType.ExtraItems);
                    if (el == null || !HasVisibleItems(el))
                    {
                        el = DropDownPane.GetElements(ItemListType.RightPaneItems);
                        if (el == null || !HasVisibleItems(el))
                            return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Open means a popup form exists and is visible, so a created but hidden form reads as
        /// closed.
        /// </summary>
        internal bool IsDroppedDown
        {
            get
            {
                return PopupForm != null && PopupForm.Visible;
            }
            set
            {
                // Setting the current state again does nothing.
                if (value != IsDroppedDown)
                {
                    if (value)
                    {
                        // Opening needs a visible XView host; otherwise the request is dropped
                        // silently and the popup stays closed.
                        XView xv = HostControl as XView;
                        if (xv == null || !xv.Visible)
                            return;
                        if (xv.ShowToolTips)
                            xv.HideToolTip();
                        // The form is built lazily on the first open and then reused. If the
                        // factory returns null or the kept form was disposed, the open is dropped
                        // before any event is raised.
                        if (PopupForm == null)
                        {
                            PopupForm = CreatePopupForm();
                            if (PopupForm == null)
                                return;
                        }
                        else if (PopupForm.IsDisposed)
                            return;

                        DroppingDown = true;
                        // Taken before OnDroppingDown runs, so handlers of the DropDown event that
                        // change whether this element sits inside a drop-down form cause the open
                        // to be abandoned.
                        bool prevHostIsForm = HostDropDownForm != null;
                        OnDroppingDown();
                        // Abandons the open: unchecks the button, restyles a split button, and
                        // raises DropDownClosed to pair with the DropDown event already raised by
                        // OnDroppingDown.
                        if (DropDownIsEmpty || prevHostIsForm != (HostDropDownForm != null))
                        {
                            DropDownButton.Checked = false;
                            if (this is XRibbonSplitButton)
                            {
                                (this as XRibbonSplitButton).UpdateStyles();
                            }
                            RaiseDropDownClosed();
                        }
                        else
                        {
                            // Tooltips are copied and click handlers attached before the theme is
                            // applied and the form is shown, so the popup's items are ready when
                            // it appears.
                            UpdateToolTipSettings();
                            HookupDropDown();
                            PopupForm.ApplyTheme();
                            PopupForm.OpenPopup();
                        }

                        DroppingDown = false;
                        // If PopupForm was cleared during the open, for example through
                        // DestroyPopupForm, OnCloseUp still runs so the handlers are unhooked and
                        // the button state is reset.
                        if (PopupForm == null)
                        {
                            OnCloseUp();
                            return;
                        }
                    }
                    else
                    {
                        if (PopupForm != null)
                        {
                            // A form already closing up is left alone unless it is a child form,
                            // whose ClosingUp flag is reset so ClosePopup runs again.
                            if (!PopupForm.ClosingUp || PopupForm.IsChildForm)
                            {
                                if (PopupForm.IsChildForm)
                                    PopupForm.ClosingUp = false;
                                PopupForm.ClosePopup();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears the property before closing, so IsDroppedDown reads false and the form cannot be
        /// reused by code that runs during Close or Dispose.
        /// </summary>
        internal void DestroyPopupForm()
        {
            BasePopupForm pf = PopupForm;
            if (pf != null)
            {
                PopupForm = null;
                pf.Close();
                pf.Dispose();
            }
        }

        /// <summary>
        /// When open, menus, galleries and split buttons hosted in a menu or application menu
        /// ignore the click instead of closing. When closed, the click opens the popup only if more
        /// than 1,000,000 ticks (0.1 s) have passed since the last close-up. A close at tick T
        /// followed by a click at T+500,000 is ignored, while a click at T+1,200,000 opens it.
        /// </summary>
        internal virtual void ClickDropDown()
        {
            if (IsDroppedDown)
            {
                if ((this is XRibbonMenu || this is XRibbonGallery || this is XRibbonSplitButton) &&
                    (IsHostedInMenu || IsHostedInAppMenu))
                    return;
                IsDroppedDown = false;
            }
            else
            {
                if (Math.Abs(DateTime.UtcNow.Ticks - _closeUpTick) > 1000000L)
                {
                    CheckFocus();
                    IsDroppedDown = true;
                }
            }
        }

        /// <summary>
        /// Virtual so derived classes can prepare the pane. The base checks the button, stamps
        /// DropDownTick and raises the DropDown event, all before the emptiness check that may
        /// abandon the open.
        /// </summary>
        internal virtual void OnDroppingDown()
        {
            DropDownButton.Checked = true;
            DropDownTick = DateTime.UtcNow.Ticks;
            RaiseDropDown();
        }

        /// <summary>
        /// Saves the host tooltip's Active value before turning it off, so OnCloseUp can put it
        /// back.
        /// </summary>
        internal virtual void OnDroppedDown()
        {
            if (DisableOwnerTooltips)
            {
                XView xv = HostControl as XView;
                if (xv != null && xv.ShowToolTips)
                {
                    C1SuperTooltipBase tt = xv.EffectiveTooltip;
                    _prevToolTipActive = tt.Active;
                    tt.Active = false;
                }
            }
        }

        internal virtual void OnPostChanges(Element clickedElement)
        {
        }

        internal virtual void OnCancelChanges()
        {
        }

        /// <summary>
        /// Undoes the open in reverse: removes click handlers, restores the host tooltip, unchecks
        /// the button, records the close time for ClickDropDown and raises DropDownClosed.
        /// </summary>
        internal virtual void OnCloseUp()
        {
            UnhookDropDown();
            if (DisableOwnerTooltips)
            {
                XView xv = HostControl as XView;
                if (xv != null && xv.ShowToolTips)
                {
                    xv.EffectiveTooltip.Active = _prevToolTipActive;
                }
            }
            DropDownButton.Checked = false;
            _closeUpTick = DateTime.UtcNow.Ticks;
            RaiseDropDownClosed();
        }

        internal virtual Control GetFocusableControl()
        {
            return null;
        }

        /// <summary>
        /// Wires the pane's three item lists in the order Items, RightPaneItems, ExtraItems;
        /// UnhookDropDown walks them in the same order.
        /// </summary>
        protected virtual void HookupDropDown()
        {
            ElementList items = DropDownPane.GetElements(ItemListType.Items);
            if (items != null)
                HookupDropDown(items);
            items = DropDownPane.GetElements(ItemListType.RightPaneItems);
            if (items != null)
                HookupDropDown(items);
            items = DropDownPane.GetElements(ItemListType.ExtraItems);
            if (items != null)
                HookupDropDown(items);
        }

        protected virtual void UnhookDropDown()
        {
            ElementList items = DropDownPane.GetElements(ItemListType.Items);
            if (items != null)
                UnhookDropDown(items);
            items = DropDownPane.GetElements(ItemListType.RightPaneItems);
            if (items != null)
                UnhookDropDown(items);
            items = DropDownPane.GetElements(ItemListType.ExtraItems);
            if (items != null)
                UnhookDropDown(items);
        }

        internal void OnPressedChanged()
        {
            ProcessPressedChanged();
        }

        /// <summary>
        /// The derived class reacts before the base hot-change handling runs.
        /// </summary>
        internal override void OnHotChanged()
        {
            ProcessHotChanged();
            base.OnHotChanged();
        }

        protected virtual void ProcessHotChanged()
        {
        }

        protected virtual void ProcessPressedChanged()
        {
        }

        #region Events

        /// <summary>
        /// Forwards only when the owning ribbon item is a RibbonDropDownBase; other items raise
        /// nothing.
        /// </summary>
        internal void RaiseDropDown()
        {
            RibbonDropDownBase ribbonItem = this.RibbonItem as RibbonDropDownBase;
            if (ribbonItem != null)
                ribbonItem.RaiseDropDown();
        }
        internal void RaiseDropDownClosed()
        {
            RibbonDropDownBase ribbonItem = this.RibbonItem as RibbonDropDownBase;
            if (ribbonItem != null)
                ribbonItem.RaiseDropDownClosed();
        }

        internal abstract XRibbonDropDownPane CreateDropDownPane();
        internal abstract BasePopupForm CreatePopupForm();
        #endregion


        #region Implementation

        /// <summary>
        /// Click handler attached to pane items; a click is passed to the popup form only while
        /// that form is visible.
        /// </summary>
        void SubItem_Click(object sender, EventArgs e)
        {
            if (this.PopupForm != null && this.PopupForm.Visible)
                this.PopupForm.ItemClicked((Element)sender);
        }

        static bool HasVisibleItems(ElementList el)
        {
            for (int i = 0; i < el.Count; i++)
            {
                if (el[i].Visible)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Copies the host XView tooltip's timing, look and image list onto the popup's own XView
        /// tooltip, forcing ShowAlways on. The popup's images are cleared first, so only the host's
        /// images remain. If the host has no XView or shows no tooltips, the popup's tooltips are
        /// turned off.
        /// </summary>
        void UpdateToolTipSettings()
        {
            XView xv = HostControl as XView;
            XView poformXv = PopupForm.XView;
            if (xv != null && xv.ShowToolTips)
            {
                poformXv.ShowToolTips = true;
                C1SuperTooltipBase tt1 = xv.EffectiveTooltip;
                C1SuperTooltipBase tt2 = poformXv.EffectiveTooltip;
                tt2.ShowAlways = true;
                tt2.Active = tt1.Active;
                tt2.AutomaticDelay = tt1.AutomaticDelay;
                tt2.AutoPopDelay = tt1.AutoPopDelay;
                tt2.InitialDelay = tt1.InitialDelay;
                tt2.ReshowDelay = tt1.ReshowDelay;
                tt2.BackColor = tt1.BackColor;
                tt2.BackgroundGradient = tt1.BackgroundGradient;
                tt2.BackgroundImage = tt1.BackgroundImage;
                tt2.BackgroundImageLayout = tt1.BackgroundImageLayout;
                tt2.Border = tt1.Border;
                tt2.BorderColor = tt1.BorderColor;
                tt2.Font = tt1.Font;
                tt2.ForeColor = tt1.ForeColor;
                tt2.IsBalloon = tt1.IsBalloon;
                tt2.MaximumWidth = tt1.MaximumWidth;
                tt2.RoundedCorners = tt1.RoundedCorners;
                tt2.Shadow = tt1.Shadow;
                tt2.StripAmpersands = tt1.StripAmpersands;
                tt2.UseFading = tt1.UseFading;
                tt2.Opacity = tt1.Opacity;
                tt2.HitTestVisible = tt1.HitTestVisible;
                tt2.Images.Clear();
                for (int i = 0; i < tt1.Images.Count; i++)
                    tt2.Images.Add(tt1.Images[i]);
            }
            else
            {
                poformXv.ShowToolTips = false;
            }
        }

        /// <summary>
        /// Walks the items recursively, pointing each ribbon element at this popup form. Autosized
        /// elements get the form reference but no click handler, and their children are not
        /// visited. Groups have their content walked and their launcher hooked.
        /// </summary>
        void HookupDropDown(ElementList list)
        {
            foreach (Element subItem in list)
            {
                XRibbonElement subItemEl = subItem as XRibbonElement;
                if (subItemEl != null)
                {
                    subItemEl.HostDropDownForm = PopupForm;
                    if (!subItem.GetFlags(ElementFlags.Autosized))
                    {
                        subItemEl.ElementClicked += new EventHandler(SubItem_Click);
                        if (subItemEl.Children != null)
                            HookupDropDown(subItemEl.Children);
                    }
                }
                else
                {
                    XRibbonGroup g = subItem as XRibbonGroup;
                    if (g != null && g.ContentArea.Children != null)
                    {
                        HookupDropDown(g.ContentArea.Children);
                        g.Launcher.ElementClicked += new EventHandler(SubItem_Click);
                    }
                }
            }
        }
        /// <summary>
        /// Mirrors HookupDropDown by clearing HostDropDownForm and removing the same handlers. List
        /// items that are not ribbon elements also have their children walked here.
        /// </summary>
        void UnhookDropDown(ElementList list)
        {
            foreach (Element subItem in list)
            {
                XRibbonElement subItemEl = subItem as XRibbonElement;
                if (subItemEl != null)
                {
                    subItemEl.HostDropDownForm = null;
                    if (!subItem.GetFlags(ElementFlags.Autosized))
                    {
                        // A freshly built delegate removes the earlier one because delegates
                        // compare equal by target and method.
                        subItemEl.ElementClicked -= new EventHandler(SubItem_Click);
                        if (subItemEl.Children != null)
                            UnhookDropDown(subItemEl.Children);
                    }
                }
                else
                {
                    XRibbonListItem li = subItem as XRibbonListItem;
                    if (li != null && li.Children != null)
                        UnhookDropDown(li.Children);
                    else
                    {
                        XRibbonGroup g = subItem as XRibbonGroup;
                        if (g != null && g.ContentArea.Children != null)
                        {
                            UnhookDropDown(g.ContentArea.Children);
                            g.Launcher.ElementClicked -= new EventHandler(SubItem_Click);
                        }
                    }
                }
            }
        }


        #endregion

        #region Create Children        
        /// <summary>
        /// The clickable arrow part of the drop-down. It forwards clicks to its owner and keeps the
        /// owner's hot and pressed state in step with its own.
        /// </summary>
        private class RibbonDropDownButtonElement : CheckButtonElement, IRibbonAccessibleElement
        {
            XRibbonDropDownBase _dropDown;

            ElementAccessibleObject _accObject;

            bool _allowDoubleClick;

            internal RibbonDropDownButtonElement(XRibbonDropDownBase dropDown)
                : base()
            {
                this._dropDown = dropDown;
            }

            #region IRibbonAccessibleElement
            Element IRibbonAccessibleElement.Element
            {
                get
                {
                    return this;
                }
            }

            /// <summary>
            /// Created on first request and cached for later calls.
            /// </summary>
            AccessibleObject IRibbonAccessibleElement.AccessibleObject
            {
                get
                {
                    if (_accObject == null)
                        _accObject = new ElementAccessibleObject(this);
                    return _accObject;
                }
            }
            /// <summary>
            /// Reports a grid-style drop-down role for galleries and a plain drop-down button role
            /// otherwise.
            /// </summary>
            AccessibleRole IRibbonAccessibleElement.Role
            {
                get
                {
                    return (_dropDown is XRibbonGallery) ? AccessibleRole.ButtonDropDownGrid : AccessibleRole.ButtonDropDown;
                }
            }
            string IRibbonAccessibleElement.Name
            {
                get
                {
                    return "Open";
                }
            }
            string IRibbonAccessibleElement.Value
            {
                get
                {
                    return string.Empty;
                }
                set
                {
                }
            }
            /// <summary>
            /// Always reports HasPopup, and adds Unavailable when the button is disabled.
            /// </summary>
            AccessibleStates IRibbonAccessibleElement.State
            {
                get
                {
                    AccessibleStates state = AccessibleStates.HasPopup;
                    if (!IsEnabled)
                        state |= AccessibleStates.Unavailable;
                    return state;
                }
            }
            /// <summary>
            /// Null while closed; while open, the owner pane's accessible children.
            /// </summary>
            ArrayList IRibbonAccessibleElement.Children
            {
                get
                {
                    if (_dropDown.IsDroppedDown)
                        return this._dropDown.DropDownPane.GetAccChildren();
                    return null;
                }
            }
            string IRibbonAccessibleElement.DefaultAction
            {
                get
                {
                    return "Open";
                }
            }
            void IRibbonAccessibleElement.DoDefaultAction()
            {
                if (IsEnabled && IsVisible)
                    _dropDown.ClickDropDown();
            }
            void IRibbonAccessibleElement.Focus()
            {
            }
            #endregion

            #region Change dropdown state
            /// <summary>
            /// Every click toggles the owner's popup through ClickDropDown.
            /// </summary>
            override protected void OnClick()
            {
                _dropDown.ClickDropDown();
            }
            #endregion

            #region Mouse override

            /// <summary>
            /// Passed on only when the preceding mouse-down was an enabled left press that toggled
            /// the popup.
            /// </summary>
            public override void OnDoubleClick(EventArgs e)
            {
                if (_allowDoubleClick)
                    _dropDown.DoubleClickElement();
            }

            /// <summary>
            /// A left press toggles on mouse-down rather than on release, and only when the button
            /// is enabled and hot. Under an application menu it toggles even when not hot. A right
            /// press is prepared here and performed on mouse-up.
            /// </summary>
            public override void OnMouseDown(MouseEventArgs e)
            {
                if (e.Button == MouseButtons.Right)
                    _dropDown.PrepareRightClick(e);
                _allowDoubleClick = false;
                if (IsEnabled && (IsHot || _dropDown is XRibbonAppMenu) && e.Button == MouseButtons.Left)
                {
                    _allowDoubleClick = true;
                    OnClick();
                }
            }

            /// <summary>
            /// On release, a disabled button passes hot state to its nearest enabled parent, and an
            /// enabled one makes itself hot.
            /// </summary>
            public override void OnMouseUp(MouseEventArgs e)
            {
                if (!IsEnabled)
                {
                    Element parent = RibbonUtil.FindEnabledParent(this);
                    if (parent != null)
                        parent.IsHot = true;
                }
                else if (!IsHot)
                    IsHot = true;
                if (e.Button == MouseButtons.Right)
                    _dropDown.PerformRightClick(e);
            }
            #endregion

            /// <summary>
            /// In a split button hosted in the status bar, AlwaysShowContent is off while children
            /// are laid out and is left set afterwards, whatever its earlier value.
            /// </summary>
            protected override void LayoutChildren(Graphics g)
            {
                XRibbonSplitButton sb = this._dropDown as XRibbonSplitButton;
                if (sb != null && sb.IsHostedInStatusBar)
                {
                    this.SetFlags(ElementFlags.AlwaysShowContent, false);
                    base.LayoutChildren(g);
                    this.SetFlags(ElementFlags.AlwaysShowContent, true);
                }
                else
                {
                    base.LayoutChildren(g);
                }
            }

            /// <summary>
            /// Compares the new flags with oldFlags and acts only on actual changes. A pressed
            /// change is copied to the owner. Gaining hot makes the owner hot. Losing hot clears
            /// the owner's hot state unless it is a split button whose main button is still hot.
            /// </summary>
            protected override void OnStateChanged(ElementFlags oldFlags)
            {
                base.OnStateChanged(oldFlags);
                if (IsPressed != ((oldFlags & ElementFlags.Pressed) == ElementFlags.Pressed))
                {
                    _dropDown.IsPressed = IsPressed;
                    _dropDown.OnPressedChanged();
                }
                if (IsHot != ((oldFlags & ElementFlags.Hot) == ElementFlags.Hot))
                {
                    if (IsHot)
                        _dropDown.IsHot = true;
                    else if (_dropDown.IsHot)
                    {
                        XRibbonSplitButton sb = _dropDown as XRibbonSplitButton;
                        if (sb == null || !RibbonUtil.IsElementHot(sb.MainButton))
                            _dropDown.IsHot = false;
                    }
                    _dropDown.OnHotChanged();
                    if (IsHot)
                    {
                        ///
                        /// Set other item's hot status to false
                        /// 
                        foreach (Element el in _dropDown.Parent.Children)
                        {
                            // Among the owner's siblings, this clears hot on plain buttons, on the
                            // drop-down button and split main button of every other drop-down, and
                            // on each toggle group's buttons; the owner itself is skipped.
                            XRibbonButton btn = el as XRibbonButton;
                            if (btn != null)
                                btn.Button.IsHot = false;
                            else
                            {
                                XRibbonDropDownBase drop = el as XRibbonDropDownBase;
                                if (drop != null)
                                {
                                    if (drop != _dropDown)
                                    {
                                        drop.DropDownButton.IsHot = false;

                                        XRibbonSplitButton ssb = drop as XRibbonSplitButton;
                                        if (ssb != null)
                                            ssb.MainButton.IsHot = false;
                                    }
                                }
                                else
                                {
                                    XRibbonToggleGroup gp = el as XRibbonToggleGroup;
                                    if (gp != null)
                                    {
                                        foreach (XRibbonToggleButton compo in gp.Children)
                                        {
                                            compo.Button.IsHot = false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion
    }
}
