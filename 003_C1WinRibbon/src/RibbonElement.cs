/*
 * Small element classes that a ribbon item builds itself from: a read-only text element, two
 * hit-testable row panels, a repeat button and a spin panel. The text element, repeat button and
 * spin panel implement IRibbonAccessibleElement. Each creates its ElementAccessibleObject lazily
 * and takes state, or name and value, from its owner. The panels and the repeat button send mouse
 * actions to an XRibbonElement owner. Left-button down goes to HandleMouseDown or CheckFocus. For
 * the right button, PrepareRightClick runs on mouse-down before PerformRightClick on mouse-up.
 */
using System.Collections;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Ribbon;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Reports its owner's accessible name and value and adds ReadOnly to the owner's state. The
    /// owner must implement IRibbonAccessibleElement, or these casts throw.
    /// </summary>
    internal class RibbonTextElement : C1.Framework.TextElement, IRibbonAccessibleElement
    {
        object _owner;
        ElementAccessibleObject _accObject;

        internal RibbonTextElement(object owner)
        {
            _owner = owner;
        }

        C1.Framework.Element IRibbonAccessibleElement.Element { get { return this; } }

        AccessibleObject IRibbonAccessibleElement.AccessibleObject
        {
            // Built on first access and then reused, so every caller gets the same accessible
            // object.
            get{if (_accObject == null) 
                {
                    _accObject = new ElementAccessibleObject(this);
                }
                return _accObject;
            }
        }

        AccessibleRole IRibbonAccessibleElement.Role { get { return AccessibleRole.StaticText; } }

        string IRibbonAccessibleElement.Name
        {
            get { return ((IRibbonAccessibleElement)_owner).Name; }
        }

        string IRibbonAccessibleElement.Value
        {
            get { return ((IRibbonAccessibleElement)_owner).Value; }
            // Writes are discarded; the value is always read from the owner.
            set { }
        }

        AccessibleStates IRibbonAccessibleElement.State
        {
            get { return ((IRibbonAccessibleElement)_owner).State | AccessibleStates.ReadOnly; } 
        }

        ArrayList IRibbonAccessibleElement.Children { get { return null; } }

        string IRibbonAccessibleElement.DefaultAction { get { return string.Empty; } }

        void IRibbonAccessibleElement.DoDefaultAction() { }
        void IRibbonAccessibleElement.Focus() { }
    }

    internal class HitTestableOuterPanel : C1.Framework.RowPanel
    {
        XRibbonElement _owner;

        internal HitTestableOuterPanel(XRibbonElement owner)
        {
            _owner = owner;
            HitTestable = true;
        }

        protected override void OnStateChanged(ElementFlags oldFlags)
        {
            base.OnStateChanged(oldFlags);

            // C# binds == tighter than ^, so this is true only when the Hot flag changed in either
            // direction. For example, the flag was set and IsHot is now false: false ^ true is
            // true, and the background is redrawn. A state change that leaves Hot unchanged causes
            // no redraw.
            if (IsHot ^ (oldFlags & ElementFlags.Hot) == ElementFlags.Hot)
                _owner.UpdateBackground(true);
        }
    }

    internal class HitTestableTextPanel : C1.Framework.RowPanel
    {
        XRibbonElement _owner;

        internal HitTestableTextPanel(XRibbonElement owner)
        {
            _owner = owner;
            HitTestable = true;
        }

        /// <summary>
        /// The base handler is not called. Left presses go to the owner's HandleMouseDown, and
        /// right presses only prepare a right click that OnMouseUp completes.
        /// </summary>
        public override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
                _owner.HandleMouseDown();
            else if (e.Button == MouseButtons.Right)
                _owner.PrepareRightClick(e);
        }

        public override void OnMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                _owner.PerformRightClick(e);
        }
    }

    internal class RibbonRepeatButtonElement : C1.Framework.RepeatButtonElement, IRibbonAccessibleElement
    {
        XRibbonElement _owner;
        string _name;
        ElementAccessibleObject _accObject;

        /// <summary>
        /// Raised only for left-button releases, after the base mouse-up handling has run.
        /// </summary>
        public event MouseEventHandler MouseUp;

        internal RibbonRepeatButtonElement(XRibbonElement owner, string name)
        {
            _owner = owner;
            _name = name;
        }

        C1.Framework.Element IRibbonAccessibleElement.Element { get { return this; } }

        AccessibleObject IRibbonAccessibleElement.AccessibleObject
        {
            get{if (_accObject == null) 
                {
                    _accObject = new ElementAccessibleObject(this);
                }
                return _accObject;
            }
        }

        AccessibleRole IRibbonAccessibleElement.Role { get { return AccessibleRole.PushButton; } }

        string IRibbonAccessibleElement.Name { get { return _name; } }

        string IRibbonAccessibleElement.Value { get { return string.Empty; } set { } }

        AccessibleStates IRibbonAccessibleElement.State { get { return ((IRibbonAccessibleElement)_owner).State; } }

        ArrayList IRibbonAccessibleElement.Children { get { return null; } }

        string IRibbonAccessibleElement.DefaultAction { get { return "Press"; } }

        /// <summary>
        /// Does nothing when disabled. It works while hidden if the owner is auto-hidden. It calls
        /// base.OnClick directly, so the mouse-state check in the OnClick override is skipped.
        /// </summary>
        void IRibbonAccessibleElement.DoDefaultAction()
        {
            if (!IsEnabled)
                return;

            if (IsVisible || _owner.AutoHidden)
                base.OnClick();
        }

        void IRibbonAccessibleElement.Focus() { }

        /// <summary>
        /// True only while base.OnMouseDown runs, so OnClick can tell that it was raised from a
        /// mouse-down.
        /// </summary>
        bool _inMouseDown;

        public override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
                _owner.CheckFocus();

            _inMouseDown = true;
            base.OnMouseDown(e);
            _inMouseDown = false;

            if (e.Button == MouseButtons.Right)
                _owner.PrepareRightClick(e);
        }

        public override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if (e.Button == MouseButtons.Left)
            {
                if (MouseUp != null)
                    MouseUp(this, e);
            }
            else if (e.Button == MouseButtons.Right)
            {
                _owner.PerformRightClick(e);
            }
        }

        public override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            
            // While the left button is dragged, hot and pressed follow whether the pointer is
            // still over the button, so moving off it stops repeating.
            if (e.Button == MouseButtons.Left)
                IsHot = IsPressed = RibbonUtil.IsElementHot(this);
        }

        /// <summary>
        /// Clicks only count when they come from a mouse-down or while pressed. If the left button
        /// is no longer held, or the pointer has left the element, the pressed state is cleared and
        /// no click is raised.
        /// </summary>
        protected override void OnClick()
        {
            if (_inMouseDown || IsPressed)
            {
                if ((Control.MouseButtons & MouseButtons.Left) == MouseButtons.Left &&
                    RibbonUtil.IsElementHot(this))
                    base.OnClick();
                else
                    IsPressed = false;
            }
        }
    }

    internal class SpinDockPanel : C1.Framework.DockPanel, IRibbonAccessibleElement
    {
        XRibbonElement _owner;
        ElementAccessibleObject _accObject;

        internal SpinDockPanel(XRibbonElement owner)
        {
            _owner = owner;
        }

        C1.Framework.Element IRibbonAccessibleElement.Element { get { return this; } }

        AccessibleObject IRibbonAccessibleElement.AccessibleObject
        {
            get
            {
                if (_accObject == null)
                {
                    _accObject = new ElementAccessibleObject(this);
                }
                return _accObject;
            }
        }

        AccessibleRole IRibbonAccessibleElement.Role { get { return AccessibleRole.SpinButton; } }

        /// <summary>
        /// The accessible name is this fixed string, not taken from the owner.
        /// </summary>
        string IRibbonAccessibleElement.Name { get { return "Up-Down"; } }

        string IRibbonAccessibleElement.Value { get { return string.Empty; } set { } }

        AccessibleStates IRibbonAccessibleElement.State { get { return ((IRibbonAccessibleElement)_owner).State; } }

        ArrayList IRibbonAccessibleElement.Children
        {
            get
            {
                // Exposes the first two child elements as the accessible children, so the panel
                // must hold at least two children when this is read.
                return new ArrayList() { Children[0], Children[1] };
            }
        }

        string IRibbonAccessibleElement.DefaultAction { get { return string.Empty; } }

        void IRibbonAccessibleElement.DoDefaultAction() { }
        void IRibbonAccessibleElement.Focus() { }
    }
}
