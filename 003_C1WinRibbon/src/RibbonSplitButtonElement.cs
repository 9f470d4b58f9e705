/*
 * Acts as a clickable button element inside a ribbon split button. It turns mouse input into hot,
 * pressed and click changes and copies them to its owning XRibbonSplitButton. A left press
 * recorded in OnMouseDown makes OnMouseMove track the pointer. The click fires in OnMouseUp only
 * if that press is still pending and the pointer is still over the element. Capture loss or the
 * left release clears the pending press. Accessibility queries are answered here, with the name
 * and state taken from the owner.
 */
namespace C1.Win.Ribbon
{
    using System;
    using System.Windows.Forms;
    using System.Collections;

    internal class RibbonSplitButtonElement : C1.Framework.ButtonElement, IRibbonAccessibleElement
    {
        /// <summary>
        /// Owner that receives clicks, hot and pressed changes, repaint requests and right-click
        /// handling from this element.
        /// </summary>
        private XRibbonSplitButton _splitButton;
        private ElementAccessibleObject _accObject;
        /// <summary>
        /// True only between a left press accepted by OnMouseDown and the next left release or
        /// capture loss; it gates both pointer tracking and the click.
        /// </summary>
        private bool _mouseDownOccurred;
        /// <summary>
        /// Repainting happens through the owner, because the setter calls _splitButton.Invalidate.
        /// </summary>
        private bool _checked;

        internal RibbonSplitButtonElement(XRibbonSplitButton splitButton)
        {
            _splitButton = splitButton;
        }

        #region IRibbonAccessibleElement Members

        C1.Framework.Element IRibbonAccessibleElement.Element
        {
            get
            {
                return this;
            }
        }

        AccessibleObject IRibbonAccessibleElement.AccessibleObject
        {
            get
            {
                // Created on first request and cached, so callers get the same accessible object
                // each time.
                if (_accObject == null) _accObject = new ElementAccessibleObject(this);
                return _accObject;
            }
        }

        AccessibleRole IRibbonAccessibleElement.Role
        {
            get
            {
                return AccessibleRole.SplitButton;
            }
        }

        string IRibbonAccessibleElement.Name
        {
            get
            {
                // Name and state are taken from the owner, so assistive tools see the split
                // button's values rather than separate ones.
                return ((IRibbonAccessibleElement)_splitButton).Name;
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

        AccessibleStates IRibbonAccessibleElement.State
        {
            get
            {
                return ((IRibbonAccessibleElement)_splitButton).State;
            }
        }

        ArrayList IRibbonAccessibleElement.Children
        {
            get
            {
                // A null list reports this element as having no accessible children.
                return null;
            }
        }

        string IRibbonAccessibleElement.DefaultAction
        {
            get
            {
                return "Press";
            }
        }

        void IRibbonAccessibleElement.DoDefaultAction()
        {
            // A disabled or hidden element ignores the default action instead of clicking.
            if (IsEnabled && IsVisible)
            {
                PerformClick();
            }
        }

        void IRibbonAccessibleElement.Focus()
        {
        }
        #endregion

        internal bool MouseDownOccurred
        {
            get
            {
                return _mouseDownOccurred;
            }
        }

        internal bool Checked
        {
            get
            {
                return _checked;
            }
            set
            {
                // Setting the current value again returns without invalidating, avoiding a
                // needless repaint.
                if (value != _checked)
                {
                    _checked = value;
                    _splitButton.Invalidate();
                }
            }
        }

        protected override void OnClick()
        {
            _splitButton.DoClick();
        }

        protected override void OnStateChanged(ElementFlags oldFlags)
        {
            base.OnStateChanged(oldFlags);

            // An element with no parent gets only the base handling and sends nothing to the
            // owner.
            if (Parent == null)
                return;

            // A hot change takes precedence: if hot and pressed both changed in one call, the
            // pressed change is not copied to the owner.
            if (IsHot != ((oldFlags & ElementFlags.Hot) == ElementFlags.Hot))
            {
                // The owner turns hot with this element. On leaving, it stays hot while its
                // DropDownButton is hot, so moving between the two halves keeps the control
                // highlighted.
                if (IsHot)
                {
                    _splitButton.IsHot = true;
                }
                else if (!_splitButton.DropDownButton.IsHot)
                {
                    _splitButton.IsHot = false;
                }

                _splitButton.OnHotChanged();

                // On turning hot, hot is cleared on the other buttons among the owner's siblings.
                // This covers plain buttons, drop-down buttons, the main buttons of other split
                // buttons and the buttons inside toggle groups.
                if (IsHot)
                {
                    foreach (C1.Framework.Element child in _splitButton.Parent.Children)
                    {
                        if (child is XRibbonButton)
                        {
                            ((XRibbonButton)child).Button.IsHot = false;
                        }
                        else if (child is XRibbonDropDownBase)
                        {
                            // The owner itself is skipped, so its own DropDownButton keeps its hot
                            // flag.
                            if (child != _splitButton)
                            {
                                ((XRibbonDropDownBase)child).DropDownButton.IsHot = false;

                                if (child is XRibbonSplitButton)
                                {
                                    ((XRibbonSplitButton)child).MainButton.IsHot = false;
                                }
                            }
                        }
                        else if (child is XRibbonToggleGroup)
                        {
                            foreach (XRibbonToggleButton childBtn in ((XRibbonToggleGroup)child).Children)
                            {
                                childBtn.Button.IsHot = false;
                            }
                        }
                    }
                }
            }
            else if (IsPressed != ((oldFlags & ElementFlags.Pressed) == ElementFlags.Pressed))
            {
                _splitButton.IsPressed = IsPressed;
                _splitButton.OnPressedChanged();
            }
        }

        public override void OnMouseDown(MouseEventArgs e)
        {
            if (this.IsEnabled && this.IsHot)
            {
                if (e.Button == MouseButtons.Left)
                {
                    // Only a left press on an enabled, hot element starts a pending click.
                    _splitButton.CheckFocus();
                    _mouseDownOccurred = true;
                }

                base.OnMouseDown(e);
            }

            // The right button is handled even when disabled or not hot; PrepareRightClick here
            // pairs with PerformRightClick on release.
            if (e.Button == MouseButtons.Right)
            {
                _splitButton.PrepareRightClick(e);
            }
        }

        public override void OnMouseUp(MouseEventArgs e)
        {
            if (!this.IsEnabled)
            {
                // When disabled, hot is passed to the nearest enabled parent that RibbonUtil
                // finds.
                C1.Framework.Element enabledParent = RibbonUtil.FindEnabledParent(this);
                if (enabledParent != null)
                {
                    enabledParent.IsHot = true;
                }
            }
            else
            {
                // For example, press, drag off, then release: OnMouseMove has already cleared hot
                // and pressed, so no click fires.
                if (this.IsHot && this.IsPressed && e.Button == MouseButtons.Left && _mouseDownOccurred)
                {
                    if (RibbonUtil.IsElementHot(this))
                    {
                        OnClick();
                    }
                    // Pressed is cleared whether or not the click fired.
                    this.IsPressed = false;
                }
            }

            if (e.Button == MouseButtons.Left)
            {
                _mouseDownOccurred = false;
            }
            else if (e.Button == MouseButtons.Right)
            {
                _splitButton.PerformRightClick(e);
            }
        }

        public override void OnMouseLostCapture(MouseEventArgs e)
        {
            // Losing capture cancels only a press this element started.
            if (this.IsPressed && _mouseDownOccurred)
            {
                this.IsPressed = false;
            }

            _mouseDownOccurred = false;
        }

        public override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (_mouseDownOccurred)
            {
                bool hot = RibbonUtil.IsElementHot(this);
                // During a held left press, hot and pressed both follow the pointer, so dragging
                // back onto the element shows it pressed again.
                this.IsHot = this.IsPressed = hot;
            }
        }

        public override void OnMouseLeaveHover(EventArgs e)
        {
            // Leaving cancels the pressed look but keeps hot.
            this.IsPressed = false;
        }

        public override void OnLostFocus(EventArgs e)
        {
            // Losing focus drops the hot highlight.
            this.IsHot = false;
        }
    }
}
