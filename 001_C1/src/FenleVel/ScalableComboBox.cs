/*
 * An owner-drawn combo box built on ScalableTextControl, made of a drop-down button and a
 * borderless topmost form that holds an owner-drawn list box, all sized by ZoomFactor. The list
 * box holds the selection state, and Text, SelectedIndex and the drop-down all read and write
 * through it. Its lock counter (BeginUpdateSelectedIndex/EndUpdateSelectedIndex) stops
 * OnSelectedIndexChanged from calling UpdateValue, so changes made by code or by hovering do not
 * commit; only unlocked changes, Enter/Space and mouse-up commit. _dropDownStartIndex holds the
 * index that was current when the list opened, and CloseDropDownForm goes back to it unless
 * UpdateValue has committed a new one.
 */
namespace C1.FenleVel
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using C1.Util.Win;
	using System.ComponentModel;

	#region ScalableComboBox

	[ToolboxItem(false)]
	internal class ScalableComboBox : ScalableTextControl
	{
		#region Fields

		private DropDownButton _button;
		private DropDownForm _dropDownForm;
		/// <summary>
		/// int.MinValue means no explicit width has been set, so the drop-down takes the control's
		/// current width. An explicit value is stored unscaled and multiplied by ZoomFactor when
		/// the list opens.
		/// </summary>
		private int _dropDownWidth = int.MinValue;
		/// <summary>
		/// Caps the rows the drop-down shows at once; with 20 items and the default 8, the list is
		/// 8 rows tall and scrolls.
		/// </summary>
		private int _maxDropDownItem = 8;
		private ComboBoxStyle _dropDownStyle = ComboBoxStyle.DropDown;
		/// <summary>
		/// Index to go back to when the drop-down closes without a commit; -1 means no selection.
		/// It is set when the list opens and by each UpdateValue.
		/// </summary>
		private int _dropDownStartIndex = -1;

		#endregion

		#region Constructors/Initializing

		public ScalableComboBox()
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// Reads through _dropDownForm, which Init creates and Dispose sets to null.
		/// </summary>
		private DropDownForm.DropDownListBox ListBox
		{
			get
			{
				return _dropDownForm.ListBox;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// The button is a scroll bar width times ZoomFactor wide, as tall as the available area
		/// and flush with its right edge; the text box gets the rest. Example: available area
		/// 0,0,120x20, scroll bar width 17, zoom 2 gives a 34-wide button at X 86 and a text box 86
		/// wide.
		/// </summary>
		protected void GetRectangles(out Rectangle textBoxBouns, out Rectangle buttonBounds)
		{
			Rectangle availableRect;

			// Layout
			if (BorderVisible)
			{
				availableRect = this.Painter.GetTextBoxContentAreaBounds(
					this.ClientRectangle, ZoomFactor);
			}
			else
			{
				availableRect = this.ClientRectangle;
			}

			buttonBounds = new Rectangle();
			buttonBounds.Width = Utils.Round(
				SystemInformation.VerticalScrollBarWidth * ZoomFactor);
			buttonBounds.Height = availableRect.Height;
			buttonBounds.X = availableRect.Right - buttonBounds.Width;
			buttonBounds.Y = availableRect.Top;

			textBoxBouns = availableRect;
			textBoxBouns.Width -= buttonBounds.Width;
		}

		#region ** overrides

		protected override void Init()
		{
			// The button and form are created before base.Init so they already exist if it lays
			// out or paints; UpdateLayout and OnPaint use both.
			BeginUpdate();
			try
			{
				_button = new DropDownButton(this);
				_button.Parent = this;
				RegisterControl(_button);

				_dropDownForm = new DropDownForm(this);

				base.Init();
			}
			finally
			{
				EndUpdate();
			}
		}

		protected override void Dispose(bool disposing)
		{
			// The fields are set to null after disposal because Focused checks _button for null.
			base.Dispose(disposing);
			if (_button != null)
			{
				UnregisterControl(_button);
				_button.Dispose();
				_button = null;
			}

			if (_dropDownForm != null)
			{
				_dropDownForm.Dispose();
				_dropDownForm = null;
			}
		}

		protected override void UpdateLayout()
		{
			Rectangle buttonBounds, textBoxBouns;

			// Layout
			GetRectangles(out textBoxBouns, out buttonBounds);
			
			_button.SetBounds(
				buttonBounds.X, buttonBounds.Y, buttonBounds.Width, buttonBounds.Height);


			TextBox.SetBounds(textBoxBouns, ZoomFactor);

			// Update DropDownListBox.ItemHeight
			ListBox.ItemHeight = ListBox.GetHeightOfItem();
			
			// Redraw
			Refresh();
		}

		protected override void ProcessKeyDown(KeyEventArgs e)
		{
			// Only Alt+Up and Alt+Down are handled here; either one toggles the drop-down, and all
			// other keys pass through untouched.
			if (e.Handled)
				return;

			if (e.Modifiers == Keys.Alt)
			{
				switch (e.KeyCode)
				{
					case Keys.Up:
					case Keys.Down:
						e.Handled = true;
						if (_dropDownForm == null || !_dropDownForm.Visible)
							ShowDropDownForm();
						else
							CloseDropDownForm();
						break;
				}
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Rectangle buttonBounds, textBoxBouns;

			// Layout
			GetRectangles(out textBoxBouns, out buttonBounds);

			// Colors equal to the system defaults are passed as Color.Empty. The text drawn is the
			// selected item's text, and the last flags tell the painter whether the style is
			// DropDownList and whether a border shows.
			this.Painter.DrawComboBox(this.Handle, e.Graphics,
				this.ClientRectangle,
				State,
				BackColor == SystemColors.Control
				? System.Drawing.Color.Empty
				: BackColor, ForeColor == SystemColors.ControlText
				? System.Drawing.Color.Empty
				: ForeColor,
				this.SelectedIndexText,
				this.Font,
				textBoxBouns,
				_dropDownStyle == ComboBoxStyle.DropDownList,
				ZoomFactor, BorderVisible);
		}

		protected override void OnBackColorChanged(EventArgs e)
		{
			base.OnBackColorChanged(e);
			if (ListBox != null)
				ListBox.BackColor = BackColor;
		}

		protected override void OnForeColorChanged(EventArgs e)
		{
			base.OnForeColorChanged(e);
			if (ListBox != null)
				ListBox.ForeColor = ForeColor;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// In DropDownList style there is no visible text box, so any press on the control
			// opens the list.
			if (_dropDownStyle == ComboBoxStyle.DropDownList)
			{
				Focus();
				ShowDropDownForm();
			}

			base.OnMouseDown(e);
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			_button.Enabled = Enabled;
			base.OnEnabledChanged(e);
		}

		/// <summary>
		/// Both directions go through Text, so a value that matches no item clears the selection.
		/// </summary>
		protected override string GetValue()
		{
			return Text;
		}

		protected override void SetValue(Object value)
		{
			Text = value as string;
		}

		#endregion

		internal void ShowDropDownForm()
		{
			if (ReadOnly)
				return;

			// Height is visible rows times item height plus 2. Example: 3 items, max 8, item
			// height 20 gives 3*20+2 = 62; an empty list still gets one row from Math.Max.
			int formWidth = _dropDownWidth == int.MinValue
				? Size.Width
				: Utils.Round(_dropDownWidth * ZoomFactor);

			int visibleItemCount = Math.Max(1, Math.Min(MaxDropDownItem, Items.Count));
			int formHeight = visibleItemCount * ListBox.GetHeightOfItem() + 2;

			Rectangle screenRect;
			// With several monitors the whole virtual screen bounds the placement; otherwise the
			// primary working area does.
			if (SystemInformation.MonitorCount > 1)
				screenRect = SystemInformation.VirtualScreen;
			else
				screenRect = SystemInformation.WorkingArea;

			Point formLocation = new Point(Location.X, Bottom);
			// Location is relative to the parent, so the point below the control is turned into
			// screen coordinates through Parent.
			formLocation = Parent.PointToScreen(formLocation);

			// Right overflow; move left
			if ((formLocation.X + formWidth) > screenRect.Right)
				formLocation.X -= formLocation.X + formWidth - screenRect.Right;

			// Bottom overflow; move up
			if ((formLocation.Y + formHeight) > screenRect.Bottom)
				formLocation.Y = formLocation.Y - Height - formHeight;

			// The lock keeps this preselection from running UpdateValue. In DropDown style the
			// first item whose ToString equals the typed text is selected; if none matches, the
			// list keeps its previous index.
			ListBox.BeginUpdateSelectedIndex();
			try
			{
				if (_dropDownStyle == ComboBoxStyle.DropDown)
				{
					for (int i = 0; i < Items.Count; i++)
					{
						if (Items[i].ToString() == TextBox.Text)
						{
							ListBox.SelectedIndex = i;
							break;
						}
					}
				}
			}
			finally
			{
				ListBox.EndUpdateSelectedIndex();
			}
			_dropDownStartIndex = ListBox.SelectedIndex;

			_dropDownForm.SetBounds(formLocation.X, formLocation.Y, formWidth, formHeight);
			_dropDownForm.Show();
			_dropDownForm.SetBounds(formLocation.X, formLocation.Y, formWidth, formHeight);

			// Scrolls so the selected row is the last visible one when it would fall below the
			// first page: index 10 with 8 visible rows gives TopIndex 3, showing rows 3 to 10.
			if (ListBox.SelectedIndex >= 0
				&& ListBox.SelectedIndex >= visibleItemCount)
			{
				ListBox.TopIndex = ListBox.SelectedIndex - visibleItemCount + 1;
			}
			if (_dropDownStyle == ComboBoxStyle.DropDownList)
				Refresh();
		}

		internal void CloseDropDownForm()
		{
			if (_dropDownForm == null)
				return;

			// Hovering moves the selection under the lock, so closing without a commit puts the
			// start index back, again under the lock so it does not commit.
			if (_dropDownForm.Visible && ListBox.SelectedIndex != _dropDownStartIndex)
			{
				ListBox.BeginUpdateSelectedIndex();
				try
				{
					ListBox.SelectedIndex = _dropDownStartIndex;
				}
				finally
				{
					ListBox.EndUpdateSelectedIndex();
				}
			}

			_dropDownForm.Hide();
			TextBox.Focus();
			Refresh();
		}

		/// <summary>
		/// Commits the list selection: copies the item text into the text box and makes it the new
		/// start index, so the next CloseDropDownForm keeps it. An out-of-range index does nothing.
		/// Only DropDownList style raises OnValueChanged here.
		/// </summary>
		internal void UpdateValue()
		{
			if (ListBox.SelectedIndex >= 0
				&& ListBox.SelectedIndex < Items.Count)
			{
				_dropDownStartIndex = ListBox.SelectedIndex;
				TextBox.Text = Items[ListBox.SelectedIndex].ToString();
				if (_dropDownStyle == ComboBoxStyle.DropDownList)
					this.OnValueChanged();
				Refresh();
			}
		}

		/// <summary>
		/// Measures through a temporary TextBox. Height is at least the scroll bar thumb height,
		/// and width adds room for the button; empty or null text uses a base width of 24.
		/// </summary>
		public static Size GetAutoSize(string text, Font font, bool borderVisible)
		{
			Size size = new Size();

			using (TextBox dummyTextBox = new TextBox())
			{
				dummyTextBox.Text = text;
				dummyTextBox.Font = font;
				if (borderVisible)
					dummyTextBox.BorderStyle = BorderStyle.Fixed3D;
				else
					dummyTextBox.BorderStyle = BorderStyle.None;
				
				size.Height = Math.Max(
					dummyTextBox.PreferredSize.Height,
					SystemInformation.VerticalScrollBarThumbHeight);

				if (text == null || text.Length <= 0)
				{
					size.Width = 24+SystemInformation.VerticalScrollBarWidth;
				}
				else
				{
					size.Width = dummyTextBox.PreferredSize.Width
						+ SystemInformation.VerticalScrollBarWidth;
				}
			}

			return size;
		}

		#endregion

		#region Properties

		/// <summary>
		/// The composite counts as focused when the control or any of its parts (text box, list,
		/// button) has focus.
		/// </summary>
		public override bool Focused
		{
			get
			{
				if (base.Focused)
					return true;

				if (TextBox != null && TextBox.Focused)
					return true;

				if (ListBox != null && ListBox.Focused)
					return true;

				if (_button != null && _button.Focused)
					return true;

				return false;
			}
		}

		#region Public properties

		public int DropDownWidth
		{
			get
			{
				// Returns the explicit unscaled width if one is set, otherwise the control's
				// current width.
				if (_dropDownWidth != int.MinValue)
					return _dropDownWidth;
				
				return this.Size.Width;
			}
			set
			{
				_dropDownWidth = value;
			}
		}

		public int MaxDropDownItem
		{
			get
			{
				return _maxDropDownItem;
			}
			set
			{
				_maxDropDownItem = value;
			}
		}

		public ComboBoxStyle DropDownStyle
		{
			get
			{
				return _dropDownStyle;
			}
			set
			{
				// Simple style is not supported.
				if (value == ComboBoxStyle.Simple)
					value = ComboBoxStyle.DropDown;

				if (_dropDownStyle == value)
					return;

				_dropDownStyle = value;
				SetStyle(ControlStyles.Selectable, _dropDownStyle == ComboBoxStyle.DropDownList);
				TextBox.Visible = _dropDownStyle == ComboBoxStyle.DropDown;

				if (TextBox.Visible && Focused)
					TextBox.Focus();

				Refresh();
			}
		}

		public ListBox.ObjectCollection Items
		{
			get
			{
				return ListBox.Items;
			}
		}

		public int SelectedIndex
		{
			get
			{
				return ListBox.SelectedIndex;
			}
			set
			{
				// Setting the same index does nothing; other values must lie in -1..Count-1 or
				// ArgumentOutOfRangeException is thrown. The lock keeps UpdateValue from running,
				// so OnValueChanged is raised once here in both styles.
				if (ListBox.SelectedIndex == value)
					return;

				if (value < -1 || value >= Items.Count)
					throw new ArgumentOutOfRangeException("SelectedIndex");

				ListBox.BeginUpdateSelectedIndex();
				try
				{
					ListBox.SelectedIndex = value;
				}
				finally
				{
					ListBox.EndUpdateSelectedIndex();
				}

				if (_dropDownStyle == ComboBoxStyle.DropDown)
					TextBox.Text = SelectedIndexText;
				Refresh();

				this.OnValueChanged();
			}
		}

		public string SelectedIndexText
		{
			get
			{
				if (SelectedIndex >= 0 && SelectedIndex < Items.Count)
					return Items[SelectedIndex].ToString();

				return string.Empty;
			}
		}

		public new string Text
		{
			get
			{
				// DropDown style returns the typed text, which may match no item; DropDownList
				// returns the selected item's text.
				if (_dropDownStyle == ComboBoxStyle.DropDown)
					return TextBox.Text;

				return SelectedIndexText;
			}
			set
			{
				// Selects the first item whose ToString equals the value, or -1 if none does; the
				// text box always takes the value and OnValueChanged is raised even when nothing
				// changed.
				int selectedIndex = -1;
				for (int index = 0; index < Items.Count; index++)
				{
					if (Items[index].ToString() == value)
					{
						selectedIndex = index;
						break;
					}
				}

				ListBox.BeginUpdateSelectedIndex();
				try
				{
					ListBox.SelectedIndex = selectedIndex;
				}
				finally
				{
					ListBox.EndUpdateSelectedIndex();
				}

				TextBox.Text = value;
				OnValueChanged();
			}
		}

		#endregion

		#endregion

		#region DropDownButton

		/// <summary>
		/// Not selectable and not a tab stop, so focus stays with the combo; mouse-down focuses the
		/// combo, and a click opens the drop-down.
		/// </summary>
		private class DropDownButton : Button
		{
			#region Fields

			ScalableComboBox _comboBox;
			bool _pushed;

			#endregion

			public DropDownButton(ScalableComboBox comboBox)
			{
				_comboBox = comboBox;

				base.TabStop = false;

				SetStyle(ControlStyles.Selectable, false);
				SetStyle(ControlStyles.UserPaint, true);
				SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			}

			protected override void OnPaint(PaintEventArgs e)
			{
				_comboBox.Painter.DrawComboBoxButton(
					this.Handle, e.Graphics,
					this.ClientRectangle, State,
					_comboBox.ZoomFactor);
			}

			protected override void OnClick(EventArgs e)
			{
				_comboBox.ShowDropDownForm();

				base.OnClick(e);
			}

			protected override void OnMouseDown(MouseEventArgs mevent)
			{
				_pushed = true;
				_comboBox.Focus();

				base.OnMouseDown(mevent);
			}

			protected override void OnMouseUp(MouseEventArgs mevent)
			{
				_pushed = false;

				base.OnMouseUp(mevent);
			}

			#region Protected

			protected new ControlStateEnum State
			{
				get
				{
					// Before the handle exists the state is Normal; otherwise it adds Pushed
					// between mouse-down and mouse-up, Hot while the cursor is inside and
					// Disabled.
					if (!IsHandleCreated)
						return ControlStateEnum.Normal;

					ControlStateEnum retValue = ControlStateEnum.Normal;
					if (_pushed)
						retValue |= ControlStateEnum.Pushed;
					if (ScalableControlsUtils.IsControlUnderMouse(this))
						retValue |= ControlStateEnum.Hot;
					if (!Enabled)
						retValue |= ControlStateEnum.Disabled;
					return retValue;
				}
			}

			#endregion
		}

		#endregion

		#region DropDownForm

		/// <summary>
		/// Borderless topmost popup, kept out of the taskbar and placed by hand. KeyPreview lets it
		/// handle keys before the list box does.
		/// </summary>
		private class DropDownForm : Form
		{
			#region Fields

			private ScalableComboBox _comboBox;
			private DropDownListBox _listBox;

			#endregion

			public DropDownForm(ScalableComboBox comboBox)
			{
				_comboBox = comboBox;

				TopMost = true;
				FormBorderStyle = FormBorderStyle.None;
				ShowInTaskbar = false;
				StartPosition = FormStartPosition.Manual;
				KeyPreview = true;

				_listBox = new DropDownListBox(this);
				_listBox.Parent = this;
			}

			protected override void Dispose(bool disposing)
			{
				base.Dispose(disposing);
				
				if (_listBox != null)
				{
					_listBox.Dispose();
					_listBox = null;
				}
			}
			protected override void OnActivated(EventArgs e)
			{
				if (_comboBox != null)
					Win32.SendMessage(_comboBox.FindForm().Handle, Win32.WM_NCACTIVATE, (IntPtr)1, IntPtr.Zero);

				base.OnActivated(e);
			}

			protected override void OnDeactivate(EventArgs e)
			{
				// Losing activation, for example by clicking elsewhere, closes the list and
				// reverts any uncommitted selection.
				if (_comboBox != null)
					_comboBox.CloseDropDownForm();

				base.OnDeactivate(e);
			}

			protected override void OnKeyDown(KeyEventArgs e)
			{
				base.OnKeyDown (e);

				// Alt+Up, Alt+Down and Escape close without a commit; Enter and Space commit
				// through UpdateValue first, then close.
				if (e.Modifiers == Keys.Alt)
				{
					switch (e.KeyCode)
					{
						case Keys.Up:
						case Keys.Down:
							e.Handled = true;

							if (_comboBox != null)
								_comboBox.CloseDropDownForm();
							break;
					}
				}
				
				if (e.Modifiers == Keys.None)
				{
					switch (e.KeyCode)
					{
						case Keys.Enter:
						case Keys.Space:
							e.Handled = true;

							if (_comboBox != null)
							{
								_comboBox.UpdateValue();
								_comboBox.CloseDropDownForm();
							}
							break;
					}
				}
				
				if (e.Modifiers == Keys.None && e.KeyCode == Keys.Escape)
				{
					e.Handled = true;

					if (_comboBox != null)
						_comboBox.CloseDropDownForm();
				}
			}

			#region Public

			public ScalableComboBox ComboBox
			{
				get
				{
					return _comboBox;
				}
			}
			public DropDownListBox ListBox
			{
				get
				{
					return this._listBox;
				}
			}

			#region DropDownListBox

			[ToolboxItem(false)]
			public class DropDownListBox : ListBox
			{
				#region Fields

				DropDownForm _owner;
				/// <summary>
				/// Nesting counter; while it is nonzero, OnSelectedIndexChanged does nothing. Each
				/// Begin needs a matching End, which is why every caller pairs them in try/finally.
				/// </summary>
				int _updateSelectedIndexLockCount;

				#endregion

				public DropDownListBox(DropDownForm owner)
				{
					_owner = owner;
					this.BackColor = ComboBox.BackColor;
					this.ForeColor = ComboBox.ForeColor;
					BorderStyle = BorderStyle.FixedSingle;
					this.Dock = DockStyle.Fill;
					IntegralHeight = false;
					DrawMode = DrawMode.OwnerDrawFixed;

					ItemHeight = GetHeightOfItem();
				}

				#region Protected

				protected override void OnSelectedIndexChanged(EventArgs e)
				{
					// Only unlocked changes, such as the user moving through the list, commit the
					// value.
					if (UpdateSelectedItemLocked)
						return;

					ComboBox.UpdateValue();

					base.OnSelectedIndexChanged(e);
				}

				protected override void OnMouseUp(MouseEventArgs e)
				{
					// Commits only if the row differs from the start index, then closes; because a
					// commit moves the start index, the close does not revert it.
					if (SelectedIndex != ComboBox._dropDownStartIndex)
						ComboBox.UpdateValue();
					ComboBox.CloseDropDownForm();

					base.OnMouseUp(e);
				}

				/// <summary>
				/// Hover highlights the row under the mouse without committing; the commit happens
				/// on mouse-up.
				/// </summary>
				protected override void OnMouseMove(MouseEventArgs e)
				{
					// Row = Y / item height + TopIndex using integer division: Y 45, height 20,
					// TopIndex 3 gives row 5. Points below the last item are ignored.
					int index = e.Y / GetHeightOfItem() + TopIndex;
					if (index < 0 || index >= Items.Count)
						return;

					BeginUpdateSelectedIndex();
					try
					{
						SelectedIndex = index;
					}
					finally
					{
						EndUpdateSelectedIndex();
					}

					base.OnMouseMove(e);
				}

				protected override void OnDrawItem(DrawItemEventArgs e)
				{
					e.DrawBackground();
					// The font is rebuilt on each draw at the combo font size times ZoomFactor;
					// the text is centered vertically with a 3-pixel left inset, and index -1
					// draws only the background.
					using (SolidBrush foreBrush = new SolidBrush(e.ForeColor))
					using (Font font = new Font(
						   e.Font.FontFamily,
						   (float)(ComboBox.Font.Size * ComboBox.ZoomFactor), e.Font.Style, e.Font.Unit,
						   e.Font.GdiCharSet)
					)
					{
						if (e.Index >= 0 && e.Index < Items.Count)
						{
							string text = Items[e.Index].ToString();
							SizeF size = e.Graphics.MeasureString(text, font, PointF.Empty, StringFormat.GenericTypographic);
							PointF p = new PointF(
								e.Bounds.Left + 3,
								e.Bounds.Top + (e.Bounds.Height - size.Height) / 2);
							e.Graphics.DrawString(text, font, foreBrush, p);
						}
					}
					base.OnDrawItem(e);
				}

				#endregion

				#region Protected

				protected bool UpdateSelectedItemLocked
				{
					get
					{
						return _updateSelectedIndexLockCount != 0;
					}
				}

				#endregion

				#region Internal

				internal int GetHeightOfItem()
				{
					using (Graphics graphics = CreateGraphics())
					{
						// Item height is the sample text's height times ZoomFactor, plus 4 pixels
						// of padding.
						SizeF textSize = graphics.MeasureString("Wg", ComboBox.Font, PointF.Empty, StringFormat.GenericTypographic);
						return Utils.Round(textSize.Height * ComboBox.ZoomFactor) + 4;
					}
				}
				internal void BeginUpdateSelectedIndex()
				{
					_updateSelectedIndexLockCount++;
				}
				internal void EndUpdateSelectedIndex()
				{
					_updateSelectedIndexLockCount--;
				}

				#endregion

				#region Public

				public DropDownForm Owner
				{
					get
					{
						return _owner;
					}
				}
				public ScalableComboBox ComboBox
				{
					get
					{
						return _owner.ComboBox;
					}
				}

				#endregion
			}

			#endregion

			#endregion
		}

		#endregion
	}

	#endregion

	#region ScalableControlsUtils

	internal static class ScalableControlsUtils
	{
		public static bool IsControlUnderMouse(Control control)
		{
			if (control.Parent == null)
				return false;

			// Compares the cursor with the control's bounds turned into screen coordinates; a
			// control with no parent is never under the mouse.
			Point pointOnScreen = Cursor.Position;
			return control.Parent.RectangleToScreen(control.Bounds).Contains(pointOnScreen);
		}
		public static Point ScalePoint(Point point, float zoomFactor)
		{
			return new Point(
				(int)Math.Round(point.X * zoomFactor),
				(int)Math.Round(point.Y * zoomFactor));
		}
		public static Size ScaleSize(Size size, float zoomFactor)
		{
			return new Size(
				(int)Math.Round(size.Width * zoomFactor),
				(int)Math.Round(size.Height * zoomFactor));
		}

		/// <summary>
		/// Draws a one-pixel frame inside the given rectangle by filling four one-pixel-wide
		/// strips.
		/// </summary>
		public static void DrawBorder(Graphics graphics, int x, int y, int width, int height, Color color)
		{
			using (Brush brush = new SolidBrush(color))
			{
				// Left thin line
				graphics.FillRectangle(brush, x, y, 1, height);

				// Top thin line
				graphics.FillRectangle(brush, x, y, width, 1);

				// Right thin line
				graphics.FillRectangle(brush, x + width - 1, y, 1, height);

				// Bottom thin line
				graphics.FillRectangle(brush, x, y + height - 1, width, 1);
			}
		}
	}

	#endregion
}
