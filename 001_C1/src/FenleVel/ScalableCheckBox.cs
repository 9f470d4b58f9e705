/*
 * A WinForms check box that draws itself through a painter chosen by FormsStyle and scaled by a
 * zoom factor that is set together with its bounds. Checking is toggled in OnClick rather than by
 * AutoCheck, so ReadOnly can block it. Every CheckedChanged is republished as ValueChanged for
 * IValueProvider users. Key and mouse handlers track a pushed state, which joins the enabled,
 * focus, hover, default and check states in the flags handed to the painter.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace C1.FenleVel
{
	#region ScalableCheckBox
	[ToolboxItem(false)]
	internal class ScalableCheckBox : CheckBox, IValueProvider, IScalableControl
	{
		#region fields
		private int _updateLockCount;
		private bool _pushed;
		private FormsStyleEnum _formsStyle;
		private CheckMarkStyleEnum _checkMarkStyle;
		private double _zoomFactor = 1;
		private bool _readOnly = false;
		private EventHandler _valueChanged;
		#endregion

		#region ctor
		public ScalableCheckBox()
		{
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			// The built-in toggle is turned off because OnClick performs the toggle itself while
			// honouring ReadOnly.
			AutoCheck = false;
		}
		#endregion

		#region BeginUpdate, EndUpdate
		protected void BeginUpdate()
		{
			_updateLockCount++;
		}

		protected void EndUpdate()
		{
			_updateLockCount--;
		}
		#endregion

		#region handling input events
		protected override void OnKeyDown(KeyEventArgs kevent)
		{
			// Space shows the pushed look until the key is released; the base handlers still run
			// afterwards.
			if (kevent.KeyData == Keys.Space && kevent.Modifiers == Keys.None)
			{
				_pushed = true;
				Invalidate();
			}
			base.OnKeyDown(kevent);
		}

		protected override void OnKeyUp(KeyEventArgs kevent)
		{
			if (kevent.KeyData == Keys.Space && kevent.Modifiers == Keys.None)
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
		#endregion

		#region change formsstyle
		protected void SetFormsStyle(FormsStyleEnum value)
		{
			_formsStyle = value;
			Invalidate();
			Update();
		}
		#endregion

		#region painting
		protected override void OnPaint(PaintEventArgs pevent)
		{
			// Default back and fore colours are passed as Color.Empty so the painter uses its
			// style colours. The parent's back colour is read, so the control must have a parent
			// when it paints.
			Painter.DrawCheckBox(Handle, pevent.Graphics, ClientRectangle, 
								State, 
								BackColor == DefaultBackColor ? Color.Empty : BackColor, //DefaultBackColor means default
								ForeColor == DefaultForeColor ? Color.Empty : ForeColor,
								Text, 
								Font, 
								Parent.BackColor,
								TextAlign, 
								CheckAlign, 
								this.CheckMarkStyle, 
								this.ZoomFactor);
		}
		#endregion

		#region events
		public event EventHandler ValueChanged
		{
			add { _valueChanged += value; }
			remove { _valueChanged -= value; }
		}

		protected virtual void OnValueChanged()
		{
			if (_valueChanged != null)
			{
				_valueChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// ValueChanged follows the base notification, so any change of Checked, whether by click
		/// or through IValueProvider.Value, raises it.
		/// </summary>
		protected override void OnCheckedChanged(EventArgs e)
		{
			base.OnCheckedChanged(e);
			OnValueChanged();
		}

		protected override void OnClick(EventArgs e)
		{
			// ReadOnly blocks only the toggle; the Click event is still raised.
			if (!this.ReadOnly)
			{
				this.Checked = !this.Checked;
			}
			base.OnClick(e);
		}
		#endregion
		
		#region misc

		protected PainterBase Painter
		{
			get { return PainterBase.GetPainter(_formsStyle); }
		}
		
		protected ControlStateEnum State
		{
			get
			{
				ControlStateEnum state = ControlStateEnum.Normal;
				if (!Enabled)
					state |= ControlStateEnum.Disabled;
				if (Focused)
					state |= ControlStateEnum.Focused;
				if (ScalableControlsUtils.IsControlUnderMouse(this))
					state |= ControlStateEnum.Hot;
				if (_pushed)
					state |= ControlStateEnum.Pushed;
				if (IsDefault)
					state |= ControlStateEnum.Default;
				// Exactly one of the Checked, Unchecked or Indeterminate flags is added, according
				// to CheckState.
				switch (CheckState)
				{
					case CheckState.Checked:
						state |= ControlStateEnum.Checked;
						break;
					case CheckState.Unchecked:
						state |= ControlStateEnum.Unchecked;
						break;
					case CheckState.Indeterminate:
						state |= ControlStateEnum.Indeterminate;
						break;
				}
				return state;
			}
		}
		#endregion

		#region IScalableControl Members
		public virtual void SetBounds(int x, int y, int width, int height, double zoomFactor)
		{
			Rectangle rc = Bounds;
			// Returns early when both bounds and zoom are unchanged, with zoom compared within
			// 1e-6. The zoom is stored before base.SetBounds so the handlers that call raises
			// already see the new value.
			if (x == rc.X && y == rc.Y && width == rc.Width && height == rc.Height && Math.Abs(zoomFactor - ZoomFactor) < 1e-6)
				return;

			_zoomFactor = zoomFactor;

			base.SetBounds(x, y, width, height); // raises OnSizeChanged, OnForeColorChanged etc.
		}

		public static Size GetAutoSize(string text, Font font, ContentAlignment textAlign, ContentAlignment checkAlign)
		{
			// Measures with a temporary standard CheckBox, disposed afterwards, so the size takes
			// no account of zoom or the custom painter.
			using (CheckBox scb = new CheckBox())
			{
				scb.Text = text;
				scb.Font = font;
				scb.TextAlign = textAlign;
				scb.CheckAlign = checkAlign;
				return scb.PreferredSize;
			}
		}
		#endregion		
		
		#region IScalableControl  props
		public bool ReadOnly
		{
			get { return _readOnly; }
			set { _readOnly = value; }
		}

		public double ZoomFactor
		{
			get { return _zoomFactor; }
		}

		public CheckMarkStyleEnum CheckMarkStyle
		{
			get { return _checkMarkStyle; }
			set 
			{ 
				// Repaints synchronously, through Invalidate followed by Update, only when the
				// style actually changes; FormsStyle does the same through SetFormsStyle.
				if (_checkMarkStyle != value)
				{
					_checkMarkStyle = value;
					Invalidate();
					Update();
				}
			}
		}

		public FormsStyleEnum FormsStyle
		{
			get { return _formsStyle; }
			set 
			{
				if (_formsStyle != value)
				{
					SetFormsStyle(value);
				}
			}
		}
		#endregion

		#region IValueProvider Members

		object IValueProvider.Value
		{
			get { return this.Checked; }
			// Unboxes to bool, so a value of another type throws InvalidCastException and null
			// throws NullReferenceException.
			set { this.Checked = (bool)value; }
		}

		event EventHandler IValueProvider.ValueChanged
		{
			add { ValueChanged += value; }
			remove { ValueChanged -= value; }
		}

		#endregion
	}
	#endregion
}
