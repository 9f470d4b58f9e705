/*
 * Gives a ribbon toggle button its press, hover and click behaviour, and passes each state change
 * on to the parent XRibbonToggleButton. A left press on an enabled, hot element sets a tracking
 * flag. While the flag is set, mouse moves make the element look pressed or released depending on
 * whether the pointer is still over it. A left release fires a click only if the pointer is still
 * over the element. OnStateChanged copies the pressed and hot flags to the parent and removes the
 * hot state from the other items in the same container.
 */
using C1.Framework;
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace C1.Win.Ribbon
{
    internal class RibbonToggleButtonElement : CheckButtonElement
    {
        /// <summary>
        /// Set by a left press on an enabled, hot element. Cleared by a left release or by lost
        /// capture. It gates the drag tracking in OnMouseMove and the click in OnMouseUp.
        /// </summary>
        private bool _mouseDownOccured;

        /// <summary>
        /// Both overloads return null, so this element supplies no checkbox image for any state.
        /// </summary>
        public override Image GetCheckboxImage(CheckBoxState state)
        {
            return null;
        }

        protected override Image GetCheckboxImage()
        {
            return null;
        }

        /// <summary>
        /// Parent must be an XRibbonToggleButton, or the cast throws InvalidCastException. The same
        /// holds for the other casts of Parent in this class.
        /// </summary>
        protected override void OnClick()
        {
            ((XRibbonToggleButton)Parent).DoClick();
        }

        protected override void OnCheckedChanged()
        {
            ((XRibbonToggleButton)Parent).OnCheckedChanged();
        }

        /// <summary>
        /// Only the pressed state is dropped here; IsHot is left as it is.
        /// </summary>
        public override void OnMouseLeaveHover(EventArgs e)
        {
            IsPressed = false;
        }

        public override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // While a left press is active, pressed and hot both follow the pointer. Dragging off
            // the element shows it released, and dragging back shows it pressed again.
            if (_mouseDownOccured)
            {
                var hot = RibbonUtil.IsElementHot(this);
                IsHot = IsPressed = hot;
            }
        }

        protected override void OnStateChanged(ElementFlags oldFlags)
        {
            base.OnStateChanged(oldFlags);

            XRibbonToggleButton xButton = (XRibbonToggleButton)Parent;

            // IsPressed
            if (IsPressed ^ ((oldFlags & ElementFlags.Pressed) == ElementFlags.Pressed))
            {
                // The XOR is true only when the pressed flag actually flipped. The new value is
                // stored on the parent before OnPressedChanged, so that handler sees the current
                // state.
                xButton.IsPressed = this.IsPressed;
                xButton.OnPressedChanged();
            }

            // IsHot
            if (this.IsHot ^ ((oldFlags & ElementFlags.Hot) == ElementFlags.Hot))
            {
                xButton.IsHot = this.IsHot;
                xButton.OnHotChanged();

                if (this.IsHot)
                {
                    // Clear IsHot of other buttons in the same container.
                    var owner = xButton.Parent;
                    // For a button inside a toggle group, the search climbs one level to the
                    // group's container. The group's own buttons are then reached through the
                    // nested loop below.
                    if (owner is XRibbonToggleGroup)
                        owner = owner.Parent;

                    foreach (Element subElement in owner.Children as ArrayList)
                    {
                        if (subElement is XRibbonButton)
                        {
                            if (subElement != xButton)
                                ((XRibbonButton)subElement).Button.IsHot = false;
                        }
                        else if (subElement is XRibbonDropDownBase)
                        {
                            ((XRibbonDropDownBase)subElement).DropDownButton.IsHot = false;
                            // A split button has a separate main part, which is cleared in
                            // addition to its drop-down button.
                            if (subElement is XRibbonSplitButton)
                                ((XRibbonSplitButton)subElement).MainButton.IsHot = false;
                        }
                        else if (subElement is XRibbonToggleGroup)
                        {
                            // The foreach casts every group child to XRibbonToggleButton, so this
                            // relies on the group holding only toggle buttons.
                            foreach (XRibbonToggleButton xSubButton in (subElement as XRibbonToggleGroup).Children as ArrayList)
                            {
                                if (xSubButton != xButton)
                                    xSubButton.Button.IsHot = false;
                            }
                        }
                    }
                }
            }
        }

        public override void OnMouseDown(MouseEventArgs e)
        {
            XRibbonToggleButton xButton = (XRibbonToggleButton)Parent;
            // A right click is still prepared when the element is disabled or not hot, because
            // that check sits outside this block.
            if (IsEnabled && this.IsHot)
            {
                if (e.Button == MouseButtons.Left)
                {
                    xButton.CheckFocus();
                    _mouseDownOccured = true;
                }

                base.OnMouseDown(e);
            }

            if (e.Button == MouseButtons.Right)
                xButton.PrepareRightClick(e);
        }

        public override void OnMouseUp(MouseEventArgs e)
        {
            if (!IsEnabled)
            {
                var elm = RibbonUtil.FindEnabledParent(this);
                if (elm != null)
                    elm.IsHot = true;
            }
            else if (IsHot && e.Button == MouseButtons.Left && _mouseDownOccured)
            {
                // The pointer is checked again at release, so releasing off the element cancels
                // the click. The pressed state is cleared either way.
                if (RibbonUtil.IsElementHot(this))
                    OnClick();

                IsPressed = false;
            }

            // A left release always ends press tracking. A right release performs the right click
            // that OnMouseDown prepared.
            if (e.Button == MouseButtons.Left)
            {
                _mouseDownOccured = false;
            }
            else if (e.Button == MouseButtons.Right)
            {
                ((XRibbonElement)Parent).PerformRightClick(e);
            }
        }

        public override void OnMouseLostCapture(MouseEventArgs e)
        {
            // Losing capture in the middle of a press cancels it without a click.
            if (_mouseDownOccured)
            {
                IsPressed = false;
                _mouseDownOccured = false;
            }
        }
    }
}
