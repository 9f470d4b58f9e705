/*
 * A radio button that paints itself with the painter picked by FormsStyle, scaled by a zoom factor
 * set through SetBounds. Checking is handled by the control itself: AutoCheck is forced off, and a
 * click sets Checked only when ReadOnly is false. A click never clears Checked, and nothing here
 * unchecks other buttons. Every Checked change raises ValueChanged, and IValueProvider exposes
 * Checked as a boxed bool that shares the same event.
 */
namespace C1.FenleVel
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	
	[ToolboxItem(false)]
	internal class ScalableRadioButton : RadioButton, IValueProvider, IScalableControl
	{
		#region Fields

		private int _updateLockCount;
		/// <summary>
		/// Starts at 1 and changes only through the zoom-aware SetBounds overload.
		/// </summary>
		private double _zoomFactor = 1;
		bool _pushed;
		FormsStyleEnum _formsStyle;
		bool _readOnly;
		EventHandler _valueChanged;
		int _groupIndex = -1;

		#endregion

		#region Constructors/Disposing

		public ScalableRadioButton()
		{
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			base.TabStop = true;
			// With base auto-checking off, OnClick alone decides checking.
			base.AutoCheck = false;
		}

		#endregion

		#region Methods

		protected void BeginUpdate()
		{
			_updateLockCount++;
		}

		protected void EndUpdate()
		{
			_updateLockCount--;
		}

		protected virtual void OnValueChanged()
		{
			if (_valueChanged != null)
				_valueChanged(this, EventArgs.Empty);
		}

		#region ** base override

		protected override void OnCheckedChanged(EventArgs e)
		{
			base.OnCheckedChanged(e);
			// Runs for every Checked change, including ones made through IValueProvider.Value.
			OnValueChanged();
		}

		protected override void OnKeyDown(KeyEventArgs kevent)
		{
			// Space press and release set the pushed look, as a mouse press does.
			if (kevent.KeyData == Keys.Space &&
				kevent.Modifiers == Keys.None)
			{
				_pushed = true;
				Invalidate();
			}

			base.OnKeyDown(kevent);
		}

		protected override void OnKeyUp(KeyEventArgs kevent)
		{
			if (kevent.KeyData == Keys.Space &&
				kevent.Modifiers == Keys.None)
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

		protected override void OnClick(EventArgs e)
		{
			// ReadOnly blocks checking, but Click is still raised; clicking a checked button
			// leaves it checked.
			if (!ReadOnly)
				base.Checked = true;

			base.OnClick(e);
		}

		protected override void OnPaint(PaintEventArgs pevent)
		{
			this.Painter.DrawRadioButton(this.Handle, pevent.Graphics,
				this.ClientRectangle, this.State,
				BackColor == SystemColors.Control
				? System.Drawing.Color.Empty
				: BackColor, ForeColor == SystemColors.ControlText
				? System.Drawing.Color.Empty
				: ForeColor,
				this.Text, this.Font,
				this.Parent.BackColor,
				this.TextAlign, this.CheckAlign, this.ZoomFactor);
		}

		#endregion

		protected void SetFormsStyle(FormsStyleEnum value)
		{
			_formsStyle = value;
			Invalidate();
			// Update forces the repaint to happen now instead of waiting for the next paint
			// message.
			Update();
		}

		protected PainterBase Painter
		{
			get
			{
				return PainterBase.GetPainter(_formsStyle);
			}
		}
		protected ControlStateEnum State
		{
			get
			{
				ControlStateEnum retValue = ControlStateEnum.Normal;
				
				if (!Enabled)
					retValue |= ControlStateEnum.Disabled;
				if (Focused)
					retValue |= ControlStateEnum.Focused;

				if (ScalableControlsUtils.IsControlUnderMouse(this))
					retValue |= ControlStateEnum.Hot;
				if (_pushed)
					retValue |= ControlStateEnum.Pushed;
				if (IsDefault)
					retValue |= ControlStateEnum.Default;

				// Exactly one of Checked and Unchecked is always added to the other flags.
				if (base.Checked)
					retValue |= ControlStateEnum.Checked;
				else
					retValue |= ControlStateEnum.Unchecked;

				return retValue;
			}
		}

		public virtual void SetBounds(int x, int y, int width, int height, double zoomFactor)
		{
			Rectangle bounds = Bounds;
			// Returns early only when the bounds are the same and the zoom differs by less than
			// 0.000001; the zoom is stored before the base SetBounds so a repaint sees it.
			if ((x == bounds.X) &&
				(y == bounds.Y) &&
				(width == bounds.Width) &&
				(height == bounds.Height))
			{
				if (Math.Abs(zoomFactor - ZoomFactor) < 0.000001)
					return;
			}

			_zoomFactor = zoomFactor;
			SetBounds(x, y, width, height);
		}

		public static Size GetAutoSize(string text, Font font,
			ContentAlignment textAlign, ContentAlignment checkAlign)
		{
			using (RadioButton dummyRadioButton = new RadioButton())
			{
				dummyRadioButton.Text = text;
				dummyRadioButton.Font = font;
				dummyRadioButton.TextAlign = textAlign;
				dummyRadioButton.CheckAlign = checkAlign;

				// Measures unscaled with a temporary standard RadioButton.
				return dummyRadioButton.PreferredSize;
			}
		}

		#endregion

		#region Properties
		
		public bool ReadOnly
		{
			get
			{
				return _readOnly;
			}
			set
			{
				_readOnly = value;
			}
		}

		public double ZoomFactor
		{
			get
			{
				return _zoomFactor;
			}
		}

		public FormsStyleEnum FormsStyle
		{
			get
			{
				return _formsStyle;
			}
			set
			{
				if (_formsStyle == value)
					return;

				SetFormsStyle(value);
			}
		}

		#region Auto Check
		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new bool AutoCheck
		{
			get
			{
				// Always reports false, and the setter ignores its value.
				return false;
			}
			set
			{
			}
		}

		#endregion

		#region Group Index
		
		public int GroupIndex
		{
			get
			{
				return _groupIndex;
			}
			set
			{
				if (_groupIndex != value)
				{
					_groupIndex = value;
					Invalidate();
				}
			}
		}

		#endregion

		#region Value Changed Event
		public event EventHandler ValueChanged
		{
			add
			{
				_valueChanged += value;
			}
			remove
			{
				_valueChanged -= value;
			}
		}

		#endregion

		#endregion

		#region IValueProvider

		object IValueProvider.Value
		{
			get
			{
				return base.Checked;
			}
			set
			{
				// Unboxes to bool: a value that is not a bool throws InvalidCastException, and
				// null throws NullReferenceException.
				base.Checked = (bool)value;
			}
		}

		event EventHandler IValueProvider.ValueChanged
		{
			add
			{
				_valueChanged += value;
			}
			remove
			{
				_valueChanged -= value;
			}
		}

		#endregion IValueProvider
	}
}
