using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace C1.Framework
{
	/// <summary>
	/// A clickable stack of an image and a text. Pressing the left button captures the mouse;
	/// releasing it over the element raises Click.
	/// </summary>
	public class ButtonElement : StackPanel
	{
		private string _toolTipText;

		public ButtonElement()
		{
			HitTestable = true;
		}

		public ButtonElement(Style style) : base(style)
		{
			HitTestable = true;
		}

		public ButtonElement(Style style, string text) : this(style)
		{
			if (!string.IsNullOrEmpty(text))
				Children.Add(new TextElement(text));
		}


		public event EventHandler Click;

		public virtual string ToolTipText
		{
			get { return _toolTipText; }
			set { _toolTipText = value; }
		}

		/// <summary>The text is shown by the first text child.</summary>
		public override string Text
		{
			get
			{
				TextElement te = FindChild<TextElement>();
				return te != null ? te.Text : base.Text;
			}
			set
			{
				TextElement te = FindChild<TextElement>();
				if (te == null && !string.IsNullOrEmpty(value))
				{
					te = new TextElement();
					Children.Add(te);
				}
				if (te != null)
					te.Text = value;
				base.Text = value;
			}
		}

		private T FindChild<T>() where T : Element
		{
			if (HasChildren)
				foreach (Element e in Children)
					if (e is T)
						return (T)e;
			return null;
		}

		/// <summary>The image shown by the image child.</summary>
		public Image Image
		{
			get
			{
				ImageElement ie = GetImageElement(false);
				return ie != null ? ie.Image : null;
			}
			set
			{
				ImageElement ie = GetImageElement(value != null);
				if (ie != null)
					ie.Image = value;
			}
		}

		/// <summary>The image child; created (in front of the text) when create is true.</summary>
		public ImageElement GetImageElement(bool create)
		{
			ImageElement ie = FindChild<ImageElement>();
			if (ie == null && create)
			{
				ie = new ImageElement();
				Children.Insert(0, ie);
			}
			return ie;
		}

		public override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left && IsEnabled)
			{
				IsPressed = true;
				XView host = HostControl;
				if (host != null)
					host.CapturedElement = this;
			}
		}

		public override void OnMouseUp(MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
				return;
			bool click = IsPressed && IsHot && IsEnabled;
			IsPressed = false;
			XView host = HostControl;
			if (host != null && host.CapturedElement == this)
				host.CapturedElement = null;
			if (click)
				OnClick();
		}

		public override void OnMouseMove(MouseEventArgs e)
		{
		}

		/// <summary>The button was clicked (by the mouse, a key or PerformClick): raises Click.</summary>
		protected virtual void OnClick()
		{
			RaiseClick();
		}

		internal void RaiseClick()
		{
			Click?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>Acts as if the button were clicked.</summary>
		public void PerformClick()
		{
			if (IsEnabled)
				OnClick();
		}

		public override void OnKeyDown(KeyEventArgs e)
		{
			if ((e.KeyCode == Keys.Enter || e.KeyCode == Keys.Space) && IsEnabled)
			{
				e.Handled = true;
				OnClick();
				return;
			}
			base.OnKeyDown(e);
		}
	}

	/// <summary>A button that toggles its Checked state when clicked.</summary>
	public class CheckButtonElement : ButtonElement
	{
		private CheckState _checkState;
		private ImageElement _checkbox;
		protected string _toolTipText;

		public CheckButtonElement()
		{
		}

		public CheckButtonElement(Style style) : base(style)
		{
		}

		public CheckButtonElement(Style style, string text) : base(style, text)
		{
		}

		public event EventHandler CheckedChanged;

		public bool Checked
		{
			get { return _checkState != CheckState.Unchecked; }
			set { CheckState = value ? CheckState.Checked : CheckState.Unchecked; }
		}

		public CheckState CheckState
		{
			get { return _checkState; }
			set
			{
				if (_checkState != value)
				{
					_checkState = value;
					SetFlags(ElementFlags.Selected, value != CheckState.Unchecked);
					UpdateCheckboxImage();
					OnCheckedChanged();
				}
			}
		}

		protected virtual void OnCheckedChanged()
		{
			Invalidate();
			CheckedChanged?.Invoke(this, EventArgs.Empty);
		}

		protected override void OnClick()
		{
			Checked = !Checked;
			base.OnClick();
		}

		/// <summary>
		/// Position of the check box image among the children (-1 = no check box).
		/// </summary>
		public int CheckBoxIndex
		{
			get { return _checkbox != null && HasChildren ? Children.IndexOf(_checkbox) : -1; }
			set
			{
				if (_checkbox != null)
					Children.Remove(_checkbox);
				if (value < 0)
				{
					_checkbox = null;
					return;
				}
				if (_checkbox == null)
					_checkbox = new ImageElement();
				Children.Insert(Math.Min(value, Children.Count), _checkbox);
				UpdateCheckboxImage();
			}
		}

		public ImageElement CheckboxImageElement
		{
			get { return _checkbox; }
		}

		private void UpdateCheckboxImage()
		{
			if (_checkbox != null)
				_checkbox.Image = GetCheckboxImage();
		}

		/// <summary>The check box glyph for the current state.</summary>
		protected virtual Image GetCheckboxImage()
		{
			return GetCheckboxImage(GetCheckBoxState());
		}

		protected override void OnStateChanged(ElementFlags oldFlags)
		{
			base.OnStateChanged(oldFlags);
			if (_checkbox != null)
				UpdateCheckboxImage();
		}

		private CheckBoxState GetCheckBoxState()
		{
			int s = _checkState == CheckState.Checked ? 4 : _checkState == CheckState.Indeterminate ? 8 : 0;
			if (!IsEnabled) s += 4;
			else if (IsPressed) s += 3;
			else if (IsHot) s += 2;
			else s += 1;
			return (CheckBoxState)s;
		}

		/// <summary>The check box glyph for a state, drawn by the system renderer.</summary>
		public virtual Image GetCheckboxImage(CheckBoxState state)
		{
			Size size;
			using (Bitmap probe = new Bitmap(1, 1))
			using (Graphics pg = Graphics.FromImage(probe))
				size = CheckBoxRenderer.GetGlyphSize(pg, state);
			if (size.Width <= 0 || size.Height <= 0)
				size = new Size(13, 13);
			Bitmap bmp = new Bitmap(size.Width, size.Height);
			using (Graphics g = Graphics.FromImage(bmp))
				CheckBoxRenderer.DrawCheckBox(g, Point.Empty, state);
			return bmp;
		}
	}

	/// <summary>A check button that unchecks its checked siblings of the same kind when checked.</summary>
	public class RadioButtonElement : CheckButtonElement
	{
		public RadioButtonElement()
		{
		}

		public RadioButtonElement(Style style) : base(style)
		{
		}

		/// <summary>Checks the button (a checked radio button stays checked) and raises Click.</summary>
		protected override void OnClick()
		{
			if (Checked)
			{
				Invalidate();
				RaiseClick();
			}
			else
				base.OnClick();
		}

		protected override void OnCheckedChanged()
		{
			if (Checked && Parent != null)
				foreach (Element e in Parent.Children)
				{
					RadioButtonElement rb = e as RadioButtonElement;
					if (rb != null && rb != this && rb.Checked)
						rb.Checked = false;
				}
			base.OnCheckedChanged();
		}
	}

	/// <summary>A button that repeats Click while it is held down.</summary>
	public class RepeatButtonElement : ButtonElement
	{
		private Timer _timer;

		public RepeatButtonElement()
		{
			Delay = SystemInformation.KeyboardDelay * 250 + 250;
			Interval = 50;
		}

		public RepeatButtonElement(Style style) : base(style)
		{
			Delay = SystemInformation.KeyboardDelay * 250 + 250;
			Interval = 50;
		}

		/// <summary>Milliseconds before the first repeat.</summary>
		public int Delay { get; set; }
		/// <summary>Milliseconds between repeats.</summary>
		public int Interval { get; set; }

		public override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (IsPressed)
			{
				OnClick();
				StartTimer();
			}
		}

		public override void OnMouseUp(MouseEventArgs e)
		{
			StopTimer();
			// the click was raised on mouse down and by the timer
			IsPressed = false;
			XView host = HostControl;
			if (host != null && host.CapturedElement == this)
				host.CapturedElement = null;
		}

		public override void OnMouseLostCapture(MouseEventArgs e)
		{
			StopTimer();
			base.OnMouseLostCapture(e);
		}

		private void StartTimer()
		{
			if (_timer == null)
			{
				_timer = new Timer();
				_timer.Tick += Timer_Tick;
			}
			_timer.Interval = Math.Max(1, Delay);
			_timer.Start();
		}

		private void StopTimer()
		{
			if (_timer != null)
				_timer.Stop();
		}

		private void Timer_Tick(object sender, EventArgs e)
		{
			_timer.Interval = Math.Max(1, Interval);
			if (IsPressed && IsHot)
				OnClick();
		}

		internal override void Dispose()
		{
			if (_timer != null)
			{
				_timer.Dispose();
				_timer = null;
			}
			base.Dispose();
		}
	}
}
