/*
 * A WinForms button that paints itself through a painter chosen by its forms style, scaling the
 * drawing by a zoom factor that is set together with its bounds. Mouse and space-key handlers keep
 * a pushed flag, which joins enabled, focus, hover and default status in the state passed to the
 * painter on each paint. It subscribes to system user-preference changes on construction and
 * unsubscribes in Dispose; the handler is a virtual no-op for subclasses.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;

namespace C1.FenleVel
{
	/// <summary>
	/// Represents the Windows button control with <see cref="FormsStyle"/> property.
	/// </summary>
	[ToolboxItem(false)]
	internal class ScalableButton : Button, IScalableControl
	{
		/// <summary>
		/// Nesting counter raised by BeginUpdate and lowered by EndUpdate, so calls must be paired.
		/// </summary>
		private int _updateLockCount = 0;
		private bool _pushed = false;
		private FormsStyleEnum _formsStyle;
		private double _zoomFactor = 1.0;
		
		#region Constructors and Destructor
		/// <summary>
		/// Initializes a new instance of the <see cref="ScalableButton"/> class.
		/// </summary>
		public ScalableButton() : base()
		{
			// The static system event keeps a reference to this button until it is removed in
			// Dispose. A new delegate for the same instance method removes it, because delegates
			// compare by target and method.
			SystemEvents.UserPreferenceChanged += new UserPreferenceChangedEventHandler(OnUserPreferenceChanged);
			// With UserPaint and AllPaintingInWmPaint, the whole control, background included, is
			// drawn by OnPaint.
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
		}

		/// <summary>
		/// Releases the unmanaged resources used by the control and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			SystemEvents.UserPreferenceChanged -= new UserPreferenceChangedEventHandler(OnUserPreferenceChanged);
		}
		#endregion Constructors and Destructor

		#region Virtual Methods
		protected virtual void OnUserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e)
		{
		}
		#endregion Virtual Methods

		#region Methods
		/// <summary>
		/// Notifies control that it should not be updated.
		/// </summary>
		protected void BeginUpdate()
		{
			_updateLockCount++;
		}

		/// <summary>
		/// Notifies control that it may be updated.
		/// </summary>
		protected void EndUpdate()
		{
			_updateLockCount--;
		}

		protected override void OnKeyDown(KeyEventArgs kevent)
		{
			// Only a bare space press sets the pushed look, matching keyboard activation; the
			// key-up handler clears it with the same test.
			if (kevent.KeyData == Keys.Space && kevent.Modifiers == 0)
			{
				_pushed = true;
				Invalidate();
			}
			base.OnKeyDown(kevent);
		}

		protected override void OnKeyUp(KeyEventArgs kevent)
		{
			if (kevent.KeyData == Keys.Space && kevent.Modifiers == 0)
			{
				_pushed = false;
				Invalidate();
			}
			base.OnKeyUp(kevent);
		}

		protected override void OnMouseDown(MouseEventArgs mevent)
		{
			_pushed = true;
			Invalidate();
			base.OnMouseDown(mevent);
		}

		protected override void OnMouseUp(MouseEventArgs mevent)
		{
			_pushed = false;
			Invalidate();
			base.OnMouseUp(mevent);
		}

		protected override void OnPaint(PaintEventArgs pevent)
		{
			// Colours left at their defaults go to the painter as Color.Empty, so only colours set
			// explicitly on the button override the style.
			this.Painter.DrawButton(
                Handle,
                pevent.Graphics,
                ClientRectangle, 
				this.State,
				this.BackColor == DefaultBackColor ? Color.Empty : this.BackColor,
				this.ForeColor == DefaultForeColor ? Color.Empty : this.ForeColor,
                this.Text, 
                this.Font, this.TextAlign,
                 ZoomFactor);
		}

		protected void SetFormsStyle(FormsStyleEnum value)
		{
			_formsStyle = value;
			// Invalidate followed by Update repaints at once in the new style instead of waiting
			// for the next paint message.
			Invalidate();
			Update();
		}
		#endregion Methods

		#region Properties
		protected PainterBase Painter
		{
			// The painter is looked up from the current style on every access, so a style change
			// takes effect on the next paint.
			get { return PainterBase.GetPainter(_formsStyle); }
		}

		protected ControlStateEnum State
		{
			get
			{
				ControlStateEnum state = ControlStateEnum.Normal;
				if (!Enabled) state |= ControlStateEnum.Disabled;
				if (Focused) state |= ControlStateEnum.Focused;
                if (ScalableControlsUtils.IsControlUnderMouse(this)) state |= ControlStateEnum.Hot;
                if (_pushed) state |= ControlStateEnum.Pushed;
                if (IsDefault) state |= ControlStateEnum.Default;
				return state;
			}
		}
		#endregion Properties
        #region Implementation of IScalableControl
        public virtual void SetBounds(int x, int y, int width, int height, double zoomFactor)
        {
            System.Drawing.Rectangle r = Bounds;
            // Returns early when position, size and zoom are unchanged, with zoom compared within
            // 1e-6. Otherwise the zoom is stored before SetBounds, so work triggered by the resize
            // already sees the new factor.
            if (x == r.X && y == r.Y && width == r.Width && height == r.Height
                && Math.Abs(zoomFactor - ZoomFactor) < 1e-06)
                return;
            _zoomFactor = zoomFactor;
            SetBounds(x, y, width, height);
        }

        public double ZoomFactor
        {
            get { return _zoomFactor; }
        }
        #endregion Implementation of IScalableControl

        #region Public properties
        /// <summary>
		/// Gets or sets a value indicating a style of the control.
		/// </summary>
		public FormsStyleEnum FormsStyle
		{
			get { return _formsStyle; }
			set
			{
				if (_formsStyle == value) return;
				SetFormsStyle(value);
			}
		}
		#endregion Public properties

        #region public static functions
        public static Size GetAutoSize(string text, Font font)
        {
            // Size is measured with a temporary standard Button holding the same text and font,
            // and that button is disposed once PreferredSize is read.
            using (Button b = new Button())
            {
                b.Text = text;
                b.Font = font;
                return b.PreferredSize;
            }
        }
        #endregion
    }
}
