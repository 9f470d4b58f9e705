using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Framework
{
	/// <summary>
	/// An element that shows a WinForms control: the control (or the HostPanel that holds it) is
	/// parented to the host XView and kept over the element's rectangle.
	/// </summary>
	public class ControlHostElement : ContentElement
	{
		private Control _control;

		public ControlHostElement()
		{
		}

		public ControlHostElement(Style style) : base(style)
		{
		}

		public Control Control
		{
			get { return _control; }
			set
			{
				if (_control == value)
					return;
				if (_control != null && !_control.IsDisposed)
				{
					Control outer = HostPanel ?? _control;
					if (outer != _control)
						_control.Parent = null;
					outer.Parent = null;
				}
				_control = value;
				if (value != null)
					ApplyStyle();
				SetDirty();
			}
		}

		/// <summary>An optional panel that holds the control (null: the control is parented directly).</summary>
		protected virtual Control HostPanel
		{
			get { return null; }
		}

		/// <summary>Copies the element's state (enabled, colors, font) to the control.</summary>
		public virtual void ApplyStyle()
		{
			if (_control == null)
				return;
			_control.Enabled = IsEnabled;
			Style s = RenderStyle;
			if (s.Font != null)
				_control.Font = s.Font;
		}

		/// <summary>Parents the control to the host and moves it over the element's content rectangle.</summary>
		public virtual void UpdateControlBounds()
		{
			if (_control == null || _control.IsDisposed)
				return;
			XView host = HostControl;
			Control outer = HostPanel;
			if (outer != null && _control.Parent != outer)
				_control.Parent = outer;
			if (outer == null)
				outer = _control;
			bool visible = host != null && IsVisible;
			if (host != null && outer.Parent != host)
				outer.Parent = host;
			Rectangle r = host != null ? RenderStyle.Deflate(host.GetBounds(this)) : Rectangle.Empty;
			if (outer != _control)
			{
				outer.Bounds = r;
				_control.Bounds = new Rectangle(Point.Empty, r.Size);
			}
			else
				outer.Bounds = r;
			outer.Visible = visible;
		}

		protected override Size MeasureContent(Graphics g, Style s, int maxWidth)
		{
			return _control != null ? _control.PreferredSize : Size.Empty;
		}

		public override void SetBounds(Graphics g, Rectangle rc)
		{
			base.SetBounds(g, rc);
			UpdateControlBounds();
		}

		public override void RenderContent(Graphics g, Rectangle r)
		{
			// the control paints itself, in the element's state and colours of the moment
			ApplyStyle();
		}

		public override bool Visible
		{
			get { return base.Visible; }
			set
			{
				base.Visible = value;
				if (_control != null)
					UpdateControlBounds();
			}
		}

		/// <summary>
		/// The element (or a parent of it) left the tree or was hidden: the view hides the control
		/// after its next layout unless the element is back in its tree and visible by then. The
		/// element is marked for layout, which places the control again where the element is put back.
		/// </summary>
		protected override void OnRemoved()
		{
			base.OnRemoved();
			XView view = _control != null ? (HostPanel ?? _control).Parent as XView : null;
			if (view != null)
				view.RemovedControlHosts.Add(this);
			SetDirty();
		}

		/// <summary>Hides the control when it is still on the view but the element is no longer in its tree or not visible.</summary>
		internal void HideIfRemoved(XView view)
		{
			Control outer = _control != null && !_control.IsDisposed ? HostPanel ?? _control : null;
			if (outer != null && outer.Parent == view && (HostControl != view || !IsVisible))
				outer.Visible = false;
		}

		internal override void Dispose()
		{
			Control = null;
			base.Dispose();
		}
	}

	/// <summary>An element that hosts a TextBox.</summary>
	public class TextBoxElement : ControlHostElement
	{
		/// <summary>Set while the element copies its font to the TextBox (so font change events can tell).</summary>
		protected bool SettingFont;

		public TextBoxElement()
		{
			HitTestable = true;
		}

		public TextBoxElement(Style style) : base(style)
		{
			HitTestable = true;
		}

		/// <summary>The hosted TextBox (created on first use).</summary>
		public TextBox TextBox
		{
			get
			{
				if (Control == null)
				{
					TextBox tb = CreateTextBoxControl();
					tb.BorderStyle = BorderStyle.None;
					Control = tb;
				}
				return (TextBox)Control;
			}
		}

		protected virtual TextBox CreateTextBoxControl()
		{
			return new TextBox();
		}

		public override string Text
		{
			get { return Control != null ? Control.Text : base.Text; }
			set
			{
				base.Text = value;
				TextBox.Text = value;
			}
		}

		public override void ApplyStyle()
		{
			TextBox tb = TextBox;
			tb.Enabled = IsEnabled;
			tb.ForeColor = Color.FromArgb(255, GetForeColor(this, false));
			tb.BackColor = Color.FromArgb(255, GetBackColor(this));
			Font f = GetFont(this);
			if (!SettingFont && tb.Font != f)
			{
				SettingFont = true;
				tb.Font = f;
				SettingFont = false;
			}
			UpdateAlignment();
		}

		/// <summary>Aligns the text of the TextBox as the style aligns it.</summary>
		protected void UpdateAlignment()
		{
			TextBox tb = TextBox;
			Alignment a = RenderStyle.HorizontalAlignment;
			HorizontalAlignment ha = a == Alignment.Center ? HorizontalAlignment.Center : (a == Alignment.Far || a == Alignment.StretchFar) ? HorizontalAlignment.Right : HorizontalAlignment.Left;
			if (tb.TextAlign != ha)
				tb.TextAlign = ha;
		}

		protected override Size MeasureContent(Graphics g, Style s, int maxWidth)
		{
			Size size = Measure(s, g, string.IsNullOrEmpty(Text) ? "Wg" : Text, -1);
			return new Size(Math.Max(size.Width, 40), size.Height);
		}

		public override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			if (Control != null && Control.CanFocus && !Control.Focused)
				Control.Focus();
		}
	}

	/// <summary>A bar that fills the part Value takes of Minimum..Maximum with ProgressStyle.</summary>
	public class ProgressBarElement : Element
	{
		private int _minimum, _maximum = 100, _value;

		public ProgressBarElement()
		{
		}

		public ProgressBarElement(Style style) : base(style)
		{
		}

		/// <summary>Style of the filled part.</summary>
		public Style ProgressStyle { get; set; }

		public int Minimum
		{
			get { return _minimum; }
			set { _minimum = value; if (_maximum < value) _maximum = value; Value = _value; Invalidate(); }
		}

		public int Maximum
		{
			get { return _maximum; }
			set { _maximum = value; if (_minimum > value) _minimum = value; Value = _value; Invalidate(); }
		}

		public int Value
		{
			get { return _value; }
			set
			{
				int v = Math.Max(_minimum, Math.Min(_maximum, value));
				if (_value != v)
				{
					_value = v;
					Invalidate();
				}
			}
		}

		public override void RenderContent(Graphics g, Rectangle r)
		{
			if (_maximum <= _minimum || _value <= _minimum)
				return;
			Rectangle fill = r;
			fill.Width = (int)((long)r.Width * (_value - _minimum) / (_maximum - _minimum));
			if (RightToLeft)
				fill.X = r.Right - fill.Width;
			Style ps = ProgressStyle;
			if (ps == null)
			{
				using (SolidBrush b = new SolidBrush(SystemColors.Highlight))
					g.FillRectangle(b, fill);
				return;
			}
			ps.RenderBackground(g, fill, null, RightToLeft);
		}
	}

	/// <summary>A row of a GridPanel; its Height is the row height (-1: the tallest cell).</summary>
	public class GridRow : Element
	{
	}

	/// <summary>A column of a GridPanel; its Width is the column width (-1: the widest cell).</summary>
	public class GridColumn : Element
	{
	}

	/// <summary>A list of grid rows or columns.</summary>
	public class GridBandList<T> : ArrayList where T : Element, new()
	{
		public new T this[int index]
		{
			get { return (T)base[index]; }
		}

		/// <summary>Adds a band and returns its index.</summary>
		public int Add()
		{
			return base.Add(new T());
		}
	}

	/// <summary>A cell of a GridPanel: the element in it and how many columns it spans.</summary>
	public class GridCell
	{
		private GridPanel _grid;
		private Element _element;

		internal GridCell(GridPanel grid)
		{
			_grid = grid;
			ColSpan = 1;
		}

		public Element Element
		{
			get { return _element; }
			set
			{
				if (_element != null)
					_grid.Children.Remove(_element);
				_element = value;
				if (value != null)
					_grid.Children.Add(value);
			}
		}

		public int ColSpan { get; set; }
	}

	/// <summary>
	/// Lays its children out in rows and columns; each cell holds one element. Arrow keys move
	/// the focus between cells.
	/// </summary>
	public class GridPanel : BasePanel
	{
		protected GridBandList<GridRow> _rows = new GridBandList<GridRow>();
		protected GridBandList<GridColumn> _cols = new GridBandList<GridColumn>();
		private Hashtable _cells = new Hashtable();

		public GridPanel()
		{
		}

		public GridPanel(int rows, int columns)
		{
			for (int i = 0; i < rows; i++)
				_rows.Add();
			for (int i = 0; i < columns; i++)
				_cols.Add();
		}

		public GridBandList<GridRow> Rows { get { return _rows; } }
		public GridBandList<GridColumn> Columns { get { return _cols; } }

		/// <summary>All columns take the width of the widest.</summary>
		public bool UniformColumnWidths { get; set; }
		/// <summary>Whether the focused cell is outlined.</summary>
		public bool ShowFocusRectangle { get; set; }

		public GridCell this[int row, int column]
		{
			get
			{
				long key = ((long)row << 32) | (uint)column;
				GridCell cell = (GridCell)_cells[key];
				if (cell == null)
				{
					while (row >= _rows.Count) _rows.Add();
					while (column >= _cols.Count) _cols.Add();
					cell = new GridCell(this);
					_cells[key] = cell;
				}
				return cell;
			}
		}

		private GridCell Find(int row, int column)
		{
			return (GridCell)_cells[((long)row << 32) | (uint)column];
		}

		private void Measure(Graphics g, int[] widths, int[] heights)
		{
			for (int r = 0; r < heights.Length; r++)
				heights[r] = _rows[r].AutoHeight ? 0 : _rows[r].Height;
			for (int c = 0; c < widths.Length; c++)
				widths[c] = _cols[c].AutoWidth ? 0 : _cols[c].Width;
			for (int r = 0; r < heights.Length; r++)
				for (int c = 0; c < widths.Length; c++)
				{
					GridCell cell = Find(r, c);
					if (cell == null || cell.Element == null || !cell.Element.Visible)
						continue;
					Element e = cell.Element;
					e.Layout(g);
					if (_rows[r].AutoHeight)
						heights[r] = Math.Max(heights[r], e.Height);
					if (cell.ColSpan <= 1 && _cols[c].AutoWidth)
						widths[c] = Math.Max(widths[c], e.Width);
				}
			if (UniformColumnWidths && widths.Length > 0)
			{
				int max = 0;
				foreach (int w in widths) max = Math.Max(max, w);
				for (int c = 0; c < widths.Length; c++) widths[c] = max;
			}
		}

		protected override Size MeasureContent(Graphics g, Style s, int maxWidth)
		{
			int[] widths = new int[_cols.Count], heights = new int[_rows.Count];
			Measure(g, widths, heights);
			int w = 0, h = 0;
			foreach (int x in widths) w += x;
			foreach (int y in heights) h += y;
			return new Size(w, h);
		}

		protected override void LayoutChildren(Graphics g)
		{
			int[] widths = new int[_cols.Count], heights = new int[_rows.Count];
			Measure(g, widths, heights);
			Rectangle cb = ContentBounds;
			int y = cb.Y;
			for (int r = 0; r < heights.Length; r++)
			{
				int x = 0;
				for (int c = 0; c < widths.Length; c++)
				{
					GridCell cell = Find(r, c);
					if (cell != null && cell.Element != null)
					{
						int w = 0;
						for (int k = c; k < Math.Min(widths.Length, c + Math.Max(1, cell.ColSpan)); k++)
							w += widths[k];
						int left = RightToLeft ? cb.Right - x - w : cb.X + x;
						cell.Element.SetBounds(g, new Rectangle(left, y, w, heights[r]));
					}
					x += widths[c];
				}
				y += heights[r];
			}
		}

		public override void OnKeyDown(KeyEventArgs e)
		{
			XView host = HostControl;
			Element focused = host != null ? host.FocusedElement : null;
			int row = -1, col = -1;
			foreach (DictionaryEntry de in _cells)
			{
				GridCell cell = (GridCell)de.Value;
				if (cell.Element != null && focused != null && focused.GetParentOfType(cell.Element.GetType()) == cell.Element)
				{
					long key = (long)de.Key;
					row = (int)(key >> 32);
					col = (int)(key & 0xffffffff);
				}
			}
			int dr = e.KeyCode == Keys.Up ? -1 : e.KeyCode == Keys.Down ? 1 : 0;
			int dc = e.KeyCode == Keys.Left ? -1 : e.KeyCode == Keys.Right ? 1 : 0;
			if (row >= 0 && (dr != 0 || dc != 0))
			{
				GridCell next = Find(row + dr, col + dc);
				if (next != null && next.Element != null && next.Element.Focus())
				{
					e.Handled = true;
					return;
				}
			}
			base.OnKeyDown(e);
		}
	}
}
