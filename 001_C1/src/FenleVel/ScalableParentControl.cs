/*
 * Base for the zoomable form controls: it merges the mouse events of registered child controls
 * into its own and keeps a zoom factor and a forms style that choose the painter. It calls the
 * UpdateLayout hook when bounds, zoom, style or system preferences change. A nesting counter lets
 * derived classes suppress reactions while they change several things. _fireMouseEnter is shared
 * by this control's enter and leave overrides and the child handlers, so moving among children
 * does not repeat enter or leave.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace C1.FenleVel
{
    #region ScalableParentControl
	[ToolboxItem(false)]
	internal class ScalableParentControl : Control
	{
        #region Fields

        internal const FormsStyleEnum c_DefFormsStyle = FormsStyleEnum.Acrobat;

        int _updateLockCount;
        FormsStyleEnum _formsStyle;
        private bool _fireMouseEnter = true;
        double _zoomFactor = 1;

        #endregion

        #region Construction/Destruction

        /// <summary>
        /// SystemEvents.UserPreferenceChanged is a static event, which keeps a reference to this
        /// control until Dispose removes the handler.
        /// </summary>
        public ScalableParentControl()
		{
            SystemEvents.UserPreferenceChanged += new UserPreferenceChangedEventHandler(OnUserPreferenceChanged);
        }

        protected override void Dispose( bool disposing )
        {
            base.Dispose (disposing);
            SystemEvents.UserPreferenceChanged -= new UserPreferenceChangedEventHandler(OnUserPreferenceChanged);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Relayout happens only once a window handle exists.
        /// </summary>
        protected virtual void OnUserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e)
        {
            if (IsHandleCreated)
            {
                UpdateLayout();
            }
        }

        #endregion

        #region Locking the update

        /// <summary>
        /// Calls nest: UpdateLocked stays true until each BeginUpdate has been matched by an
        /// EndUpdate.
        /// </summary>
        protected void BeginUpdate()
        {
            _updateLockCount++;
        }

        protected void EndUpdate()
        {
            _updateLockCount--;
        }

        #endregion

        #region Registering and handling the controls events

        /// <summary>
        /// Registered children report their mouse events as if they happened on this control.
        /// UnregisterControl must remove the same handlers when the child is released.
        /// </summary>
        protected void RegisterControl(Control control)
        {
            control.MouseDown += OnChildControlMouseDown;
            control.MouseUp += OnChildControlMouseUp;
            control.Click += OnChildControlClick;
            control.MouseEnter += OnChildControlMouseEnter;
            control.MouseLeave += OnChildControlMouseLeave;
        }

        protected void UnregisterControl(Control control)
        {
            control.MouseDown -= OnChildControlMouseDown;
            control.MouseUp -= OnChildControlMouseUp;
            control.Click -= OnChildControlClick;
            control.MouseEnter -= OnChildControlMouseEnter;
            control.MouseLeave -= OnChildControlMouseLeave;
        }

        /// <summary>
        /// Child coordinates are moved into this control's client space by adding the child's Left
        /// and Top. A press at (3, 4) in a child placed at (10, 5) is reported at (13, 9).
        /// </summary>
        protected virtual void OnChildControlMouseDown(object sender, MouseEventArgs e)
        {
            Control control = sender as Control;
            if (control != null)
            {
                OnMouseDown(new MouseEventArgs(e.Button, e.Clicks, e.X + control.Left, e.Y + control.Top, e.Delta));
            }
        }

        protected virtual void OnChildControlMouseUp(object sender, MouseEventArgs e)
        {
            Control control = sender as Control;
            if (control != null)
            {
                OnMouseUp(new MouseEventArgs(e.Button, e.Clicks, e.X + control.Left, e.Y + control.Top, e.Delta));
            }
        }

        protected virtual void OnChildControlClick(object sender, EventArgs e)
        {
            OnClick(e);
        }

        /// <summary>
        /// OnMouseEnter here is the override below, which checks and clears the flag itself. So
        /// entering a child from the parent, or moving from one child to another, raises MouseEnter
        /// only once.
        /// </summary>
        protected void OnChildControlMouseEnter(object sender, EventArgs e)
        {
            if (_fireMouseEnter)
            {
                OnMouseEnter(e);
                _fireMouseEnter = false;
            }
        }

        /// <summary>
        /// Moving from a child onto this control or another child is ignored. Only when the pointer
        /// is outside this control is MouseLeave raised and the flag reset for the next enter.
        /// </summary>
        protected void OnChildControlMouseLeave(object sender, EventArgs e)
        {
            if (!ScalableControlsUtils.IsControlUnderMouse(this))
            {
                _fireMouseEnter = true;
                OnMouseLeave(e);
            }
        }

        protected virtual void ProcessKeyDown(KeyEventArgs e)
        {
        }

        #endregion

        #region Controls interaction

        protected virtual void UpdateLayout()
        {
        }

        #endregion

        #region Overridden members

        protected override void OnMouseEnter(EventArgs e)
        {
            if (_fireMouseEnter)
            {
                _fireMouseEnter = false;
                base.OnMouseEnter(e);
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            if (!ScalableControlsUtils.IsControlUnderMouse(this))
            {
                _fireMouseEnter = true;
                base.OnMouseLeave(e);
            }
        }

        /// <summary>
        /// Repaints on focus gain and loss because State includes the Focused flag.
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
            Refresh();
            base.OnEnter(e);
        }

        protected override void OnLeave(EventArgs e)
        {
            Refresh();
            base.OnLeave(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            ProcessKeyDown(e);
        }

        #endregion

        #region Public Properties

        protected bool UpdateLocked
        {
            get
            {
                return _updateLockCount != 0;
            }
        }

        protected PainterBase Painter
        {
            get
            {
                return PainterBase.GetPainter(_formsStyle);
            }
        }

        /// <summary>
        /// Flags are ORed together, so a focused control under the mouse reports Focused | Hot.
        /// </summary>
        protected virtual ControlStateEnum State
        {
            get
            {
                ControlStateEnum state = ControlStateEnum.Normal;

                if (Focused)
                {
                    state |= ControlStateEnum.Focused;
                }

                if (!Enabled)
                {
                    state |= ControlStateEnum.Disabled;
                }

                if (ScalableControlsUtils.IsControlUnderMouse(this))
                {
                    state |= ControlStateEnum.Hot;
                }

                return state;
            }
        }

        /// <summary>
        /// Does nothing when position, size and zoom (within 1e-6) are unchanged. The zoom is
        /// stored before the base SetBounds, so handlers running during the resize already see it;
        /// UpdateLayout runs afterwards.
        /// </summary>
        public virtual void SetBounds(int x, int y, int width, int height, double zoomFactor)
        {
            Rectangle bounds = Bounds;

            if (x == bounds.X && y == bounds.Y && width == bounds.Width && height == bounds.Height && Math.Abs(zoomFactor - ZoomFactor) < 1e-6)
            {
                return;
            }

            _zoomFactor = zoomFactor;
            SetBounds(x, y, width, height);
            UpdateLayout();
        }

        public double ZoomFactor
        {
            get
            {
                return _zoomFactor;
            }
        }

        /// <summary>
        /// Setting the same style is ignored. A new style changes the painter returned by Painter
        /// and triggers UpdateLayout.
        /// </summary>
        public FormsStyleEnum FormsStyle
        {
            get
            {
                return _formsStyle;
            }
            set
            {
                if (_formsStyle == value)
                {
                    return;
                }

                _formsStyle = value;
                UpdateLayout();
            }
        }

        #endregion
	}
    #endregion
}
