/*
 * Builds scrolling out of elements: a scroll bar with buttons, page areas and a draggable thumb; a
 * panel that shifts and clips its content by a scroll position; and two containers that wrap that
 * panel with either previous/next buttons or scroll bars. ScrollablePanel clamps its position to
 * the content size minus its own, so the containers lay out their content and the panel before
 * reading limits. ScrollBarPanel feeds each bar's ValueChanged into the panel's position, and sets
 * each bar's Maximum and LargeChange from the content and view sizes during layout.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Framework
{
	/// <summary>
	/// A scroll bar made of elements: line buttons at both ends, page areas and a thumb that can
	/// be dragged. Value runs from Minimum to Maximum.
	/// </summary>
	public class ScrollBarElement : BasePanel
	{
		private bool _vertical;
		/// <summary>
		/// Maximum is inclusive, so the default range from 0 to 100 holds 101 values.
		/// </summary>
		private int _value, _minimum, _maximum = 100, _smallChange = 1, _largeChange = 10;
		private int _buttonSize = -1;
		private RepeatButtonElement _lineUp, _lineDown, _pageUp, _pageDown;
		private ThumbElement _thumb;

		public ScrollBarElement() : this(false)
		{
		}

		public ScrollBarElement(bool vertical)
		{
			_vertical = vertical;
			_lineUp = new RepeatButtonElement();
			_lineDown = new RepeatButtonElement();
			_pageUp = new RepeatButtonElement();
			_pageDown = new RepeatButtonElement();
			_thumb = new ThumbElement(this);
			// The four repeat buttons move Value by SmallChange or LargeChange, and Value does the
			// clamping.
			_lineUp.Click += delegate { Value -= _smallChange; };
			_lineDown.Click += delegate { Value += _smallChange; };
			_pageUp.Click += delegate { Value -= _largeChange; };
			_pageDown.Click += delegate { Value += _largeChange; };
			Children.Add(_pageUp);
			Children.Add(_pageDown);
			Children.Add(_lineUp);
			Children.Add(_lineDown);
			Children.Add(_thumb);
			ZoomFactor = 1f;
			ProportionalThumb = true;
		}

		public event EventHandler ValueChanged;

		public RepeatButtonElement LineUpButton { get { return _lineUp; } }
		public RepeatButtonElement LineDownButton { get { return _lineDown; } }
		public RepeatButtonElement PageUpButton { get { return _pageUp; } }
		public RepeatButtonElement PageDownButton { get { return _pageDown; } }
		public ImageElement Thumb { get { return _thumb; } }

		public Orientation Orientation
		{
			get { return _vertical ? Orientation.Vertical : Orientation.Horizontal; }
			set { _vertical = value == Orientation.Vertical; SetDirty(); }
		}

		public int Minimum
		{
			get { return _minimum; }
			// Minimum and Maximum keep min ≤ max by moving the other bound, then set Value again
			// so it is clamped into the new range.
			set { _minimum = value; if (_maximum < value) _maximum = value; Value = _value; SetDirty(); }
		}

		public int Maximum
		{
			get { return _maximum; }
			set { _maximum = value; if (_minimum > value) _minimum = value; Value = _value; SetDirty(); }
		}

		public int SmallChange
		{
			get { return _smallChange; }
			set { _smallChange = value; }
		}

		public int LargeChange
		{
			get { return _largeChange; }
			// LargeChange is kept at least 1.
			set { _largeChange = Math.Max(1, value); SetDirty(); }
		}

		public int Value
		{
			get { return _value; }
			set
			{
				// With a proportional thumb the top value leaves room for one page: Minimum 0,
				// Maximum 99 and LargeChange 10 allow values 0 to 90. If that top falls below
				// Minimum, Minimum is used. ValueChanged fires only when the clamped value
				// differs.
				int v = Math.Max(_minimum, Math.Min(value, Math.Max(_minimum, _maximum - (ProportionalThumb ? _largeChange - 1 : 0))));
				if (_value != v)
				{
					_value = v;
					SetDirty();
					ValueChanged?.Invoke(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>Whether the thumb length shows LargeChange against the range.</summary>
		public bool ProportionalThumb { get; set; }
		/// <summary>Scale of the bar's system width.</summary>
		public float ZoomFactor { get; set; }
		/// <summary>Whether the owner scrolls its content smoothly when the value changes.</summary>
		public bool SmoothScrolling { get; set; }

		/// <summary>Length of the line buttons (-1: the bar's thickness).</summary>
		public int ButtonSize
		{
			get { return _buttonSize; }
			set { _buttonSize = value; SetDirty(); }
		}

		protected override Size MeasureContent(Graphics g, Style s, int maxWidth)
		{
			// Thickness is the system scroll bar size times ZoomFactor, rounded; the length leaves
			// room for two buttons and a thumb.
			int thick = (int)((_vertical ? SystemInformation.VerticalScrollBarWidth : SystemInformation.HorizontalScrollBarHeight) * ZoomFactor + 0.5f);
			return _vertical ? new Size(thick, 3 * thick) : new Size(3 * thick, thick);
		}

		protected override void LayoutChildren(Graphics g)
		{
			Rectangle cb = ContentBounds;
			int length = _vertical ? cb.Height : cb.Width;
			int thick = _vertical ? cb.Width : cb.Height;
			// Each button takes at most half the length, and the track between them holds the
			// thumb and the two page areas.
			int button = Math.Min(_buttonSize >= 0 ? _buttonSize : thick, length / 2);
			int track = Math.Max(0, length - 2 * button);
			int range = Math.Max(1, _maximum - _minimum + 1);
			// A proportional thumb covers LargeChange over range of the track, but never less than
			// the thickness or the track. With length 200 and thickness 17 the track is 166; a
			// range of 0..99 gives 100 values, and LargeChange 10 gives 166 * 10 / 100 = 16,
			// raised to 17.
			int thumb = ProportionalThumb ? Math.Max(Math.Min(thick, track), track * Math.Min(_largeChange, range) / range) : Math.Min(thick, track);
			int movable = Math.Max(0, range - (ProportionalThumb ? _largeChange : 1));
			// The thumb offset scales Value over the movable values: with 90 movable values and
			// Value 45 it is (166 - 17) * 45 / 90 = 74.
			int thumbPos = movable > 0 ? (track - thumb) * (_value - _minimum) / movable : 0;
			// The thumb is hidden when the track has no room for it to move or the range is empty.
			_thumb.Visible = track > thumb && _maximum > _minimum;
			// Parts are laid end to end: line button, page area, thumb, page area, line button.
			SetPart(g, _lineUp, cb, 0, button);
			SetPart(g, _pageUp, cb, button, thumbPos);
			SetPart(g, _thumb, cb, button + thumbPos, thumb);
			SetPart(g, _pageDown, cb, button + thumbPos + thumb, track - thumbPos - thumb);
			SetPart(g, _lineDown, cb, length - button, button);
		}

		private void SetPart(Graphics g, Element e, Rectangle cb, int pos, int len)
		{
			// Negative lengths, from a bar shorter than its buttons, become zero.
			Rectangle r = _vertical ? new Rectangle(cb.X, cb.Y + pos, cb.Width, Math.Max(0, len)) : new Rectangle(cb.X + pos, cb.Y, Math.Max(0, len), cb.Height);
			e.SetBounds(g, r);
		}

		/// <summary>Sets the value from a thumb moved by delta pixels from where the drag began.</summary>
		private void DragThumb(int startValue, int delta)
		{
			// Uses the thumb and button sizes from the last layout, and track is how far the thumb
			// can travel. Scaling from the start value keeps rounding from building up: 30 pixels
			// over a track of 149 with 90 movable values moves 30 * 90 / 149 = 18.
			Rectangle cb = ContentBounds;
			int length = _vertical ? cb.Height : cb.Width;
			int thumb = _vertical ? _thumb.Height : _thumb.Width;
			int button = _vertical ? _lineUp.Height : _lineUp.Width;
			int track = length - 2 * button - thumb;
			if (track <= 0)
				return;
			int movable = Math.Max(0, _maximum - _minimum + 1 - (ProportionalThumb ? _largeChange : 1));
			Value = startValue + delta * movable / track;
		}

		private class ThumbElement : ImageElement
		{
			private ScrollBarElement _owner;
			private Point _start;
			private int _startValue;
			private bool _dragging;

			public ThumbElement(ScrollBarElement owner)
			{
				_owner = owner;
			}

			public override void OnMouseDown(MouseEventArgs e)
			{
				// Only the left button drags; the press point and the value at mouse-down are
				// kept, and the host's captured element is set to the thumb.
				if (e.Button != MouseButtons.Left)
					return;
				_dragging = true;
				_start = e.Location;
				_startValue = _owner.Value;
				IsPressed = true;
				XView host = HostControl;
				if (host != null)
					host.CapturedElement = this;
			}

			public override void OnMouseMove(MouseEventArgs e)
			{
				// Each move sets Value from the total offset along the bar since mouse-down.
				if (_dragging)
					_owner.DragThumb(_startValue, _owner._vertical ? e.Y - _start.Y : e.X - _start.X);
			}

			public override void OnMouseUp(MouseEventArgs e)
			{
				_dragging = false;
				IsPressed = false;
			}

			public override void OnMouseLostCapture(MouseEventArgs e)
			{
				// Losing capture ends the drag, so later moves do nothing.
				_dragging = false;
				base.OnMouseLostCapture(e);
			}
		}
	}

	/// <summary>
	/// A panel whose one content element can be larger than the panel: the content is shifted
	/// by ScrollPosition and clipped to the panel.
	/// </summary>
	public class ScrollablePanel : BasePanel
	{
		private Point _scrollPosition;

		public ScrollablePanel()
		{
		}

		public ScrollablePanel(Style style) : base(style)
		{
		}

		public event EventHandler ScrollPositionChanged;

		/// <summary>Whether scrolling moves the content in steps over time.</summary>
		public bool SmoothScrolling { get; set; }

		/// <summary>Size of the content (the largest child).</summary>
		public Size ScrollSize
		{
			get
			{
				Size s = Size.Empty;
				if (HasChildren)
					foreach (Element child in Children)
						if (child.Visible)
							s = new Size(Math.Max(s.Width, child.Bounds.Right), Math.Max(s.Height, child.Bounds.Bottom));
				return s;
			}
		}

		/// <summary>The largest scroll position.</summary>
		public Size ScrollLimit
		{
			get
			{
				// With ContentBounds from 5 to 105 and a child ending at 305, the horizontal limit
				// is 200; content that fits gives 0.
				Size content = ScrollSize;
				Rectangle cb = ContentBounds;
				return new Size(Math.Max(0, content.Width - cb.Right), Math.Max(0, content.Height - cb.Bottom));
			}
		}

		public Point ScrollPosition
		{
			get { return _scrollPosition; }
			set
			{
				Size limit = ScrollLimit;
				// The position is clamped to 0..ScrollLimit, and only a real change invalidates
				// and raises ScrollPositionChanged.
				Point p = new Point(Math.Max(0, Math.Min(value.X, limit.Width)), Math.Max(0, Math.Min(value.Y, limit.Height)));
				if (_scrollPosition != p)
				{
					_scrollPosition = p;
					Invalidate();
					ScrollPositionChanged?.Invoke(this, EventArgs.Empty);
				}
			}
		}

		internal override Point GetScrollOffset()
		{
			// The offset is the negated position, so the content moves up and left as the position
			// grows.
			return new Point(-_scrollPosition.X, -_scrollPosition.Y);
		}

		/// <summary>Children keep their measured size; the panel itself does not grow with them.</summary>
		protected override void LayoutChildren(Graphics g)
		{
			if (!HasChildren)
				return;
			Rectangle cb = ContentBounds;
			foreach (Element child in Children)
			{
				if (!child.Visible)
					continue;
				// Each visible child is at least as large as the view. A non-stretched child with
				// a measured width keeps that width unless AutoWidth lets it fill the view.
				Size s = child.Size;
				Rectangle r = new Rectangle(cb.Location, new Size(Math.Max(s.Width, cb.Width), Math.Max(s.Height, cb.Height)));
				if (child.RenderStyle.HorizontalAlignment != Alignment.Stretch && s.Width > 0)
					r.Width = Math.Max(s.Width, child.AutoWidth ? cb.Width : s.Width);
				child.SetBounds(g, r);
			}
			// Setting the position again clamps it to the limit of the new layout, for example
			// after the content shrank.
			ScrollPosition = _scrollPosition;
		}

		public override void RenderChildren(Graphics g, Rectangle rect)
		{
			// Clips drawing to the content area, then restores the earlier clip for whatever is
			// drawn afterwards.
			Region clip = g.Clip;
			g.IntersectClip(RenderStyle.Deflate(rect));
			base.RenderChildren(g, rect);
			g.Clip = clip;
		}

		/// <summary>Scrolls so that the element (a descendant) is in view.</summary>
		public void ScrollIntoView(Element e)
		{
			if (e == null)
				return;
			Rectangle r = e.GetBounds(this);
			// Shifts the bounds by the current position into content coordinates before moving the
			// view.
			r.Offset(_scrollPosition);
			ScrollIntoView(r);
		}

		/// <summary>Scrolls so that r (in content coordinates) is in view.</summary>
		public void ScrollIntoView(Rectangle r)
		{
			Rectangle cb = ContentBounds;
			Point p = _scrollPosition;
			// Bottom and right are checked before top and left, so when r is larger than the view,
			// its top-left edge wins.
			if (r.Bottom > p.Y + cb.Bottom) p.Y = r.Bottom - cb.Bottom;
			if (r.Top < p.Y + cb.Top) p.Y = r.Top - cb.Top;
			if (r.Right > p.X + cb.Right) p.X = r.Right - cb.Right;
			if (r.Left < p.X + cb.Left) p.X = r.Left - cb.Left;
			ScrollPosition = p;
		}

		public override bool OnMouseWheel(MouseEventArgs e)
		{
			Point old = _scrollPosition;
			// One wheel notch moves 8 pixels per configured wheel line, upward for a positive
			// delta; with 3 lines that is 24. The event goes on to the base only when the position
			// did not move.
			ScrollPosition = new Point(old.X, old.Y - Math.Sign(e.Delta) * SystemInformation.MouseWheelScrollLines * 8);
			return old != _scrollPosition || base.OnMouseWheel(e);
		}
	}

	/// <summary>
	/// A stack of elements that scrolls with two buttons (previous/next) shown at its ends when
	/// the content is longer than the panel.
	/// </summary>
	public class ScrollableStackPanel : BasePanel
	{
		private Orientation _orientation = Orientation.Vertical;
		private RepeatButtonElement _prev, _next;
		private ScrollablePanel _scroll;
		private int _buttonSize = 12;

		public ScrollableStackPanel()
		{
			// The inner ScrollablePanel holds the content, and the two buttons scroll it by
			// ScrollStep pixels per repeat.
			_scroll = new ScrollablePanel();
			_prev = new RepeatButtonElement();
			_next = new RepeatButtonElement();
			_prev.Click += delegate { Step(-1); };
			_next.Click += delegate { Step(1); };
			Children.Add(_scroll);
			Children.Add(_prev);
			Children.Add(_next);
			ScrollStep = 16;
		}

		public ScrollableStackPanel(Style style) : this()
		{
			Style = style;
		}

		public RepeatButtonElement ButtonPrevious { get { return _prev; } }
		public RepeatButtonElement ButtonNext { get { return _next; } }
		public ScrollablePanel ScrollablePanel { get { return _scroll; } }

		/// <summary>The scrolled element.</summary>
		internal override Element ContentElement
		{
			// The content is the inner panel's only child, and setting it replaces whatever was
			// there.
			get { return _scroll.HasChildren ? _scroll.Children[0] : null; }
			set
			{
				_scroll.Children.Clear();
				if (value != null)
					_scroll.Children.Add(value);
			}
		}

		public Orientation Orientation
		{
			get { return _orientation; }
			set { _orientation = value; SetDirty(); }
		}

		/// <summary>Shows the buttons even when everything fits.</summary>
		public bool ForceScrollButtons { get; set; }
		/// <summary>Pixels scrolled per button repeat.</summary>
		public int ScrollStep { get; set; }
		/// <summary>
		/// Delay and Interval are set on both buttons and read from the previous one.
		/// </summary>
		public int ScrollDelay { get { return _prev.Delay; } set { _prev.Delay = _next.Delay = value; } }
		public int ScrollInterval { get { return _prev.Interval; } set { _prev.Interval = _next.Interval = value; } }
		/// <summary>Delay before hovering a button starts scrolling (0: only clicks scroll).</summary>
		public int ScrollDelayHover { get; set; }

		/// <summary>Length of the buttons along the stack.</summary>
		public int ButtonSize
		{
			get { return _buttonSize; }
			set { _buttonSize = value; SetDirty(); }
		}

		public Point ScrollPosition
		{
			get { return _scroll.ScrollPosition; }
			// Goes through the inner panel's clamping, then enables the buttons for the new
			// position.
			set { _scroll.ScrollPosition = value; UpdateButtons(); }
		}

		private bool Vertical
		{
			get { return _orientation == Orientation.Vertical; }
		}

		private void Step(int dir)
		{
			Point p = _scroll.ScrollPosition;
			if (Vertical) p.Y += dir * ScrollStep; else p.X += dir * ScrollStep;
			ScrollPosition = p;
		}

		public void ScrollIntoView(Element e)
		{
			_scroll.ScrollIntoView(e);
			UpdateButtons();
		}

		private void UpdateButtons()
		{
			Size limit = _scroll.ScrollLimit;
			Point p = _scroll.ScrollPosition;
			// Previous is enabled away from the start and next before the limit, along the stack's
			// orientation.
			_prev.Enabled = Vertical ? p.Y > 0 : p.X > 0;
			_next.Enabled = Vertical ? p.Y < limit.Height : p.X < limit.Width;
		}

		protected override Size MeasureContent(Graphics g, Style s, int maxWidth)
		{
			// The panel asks for the size the inner panel measures for its content.
			_scroll.Layout(g);
			return _scroll.Size;
		}

		protected override void LayoutChildren(Graphics g)
		{
			Rectangle cb = ContentBounds;
			Element content = ContentElement;
			if (content != null)
				content.Layout(g);
			int need = content == null ? 0 : Vertical ? content.Height : content.Width;
			int have = Vertical ? cb.Height : cb.Width;
			// Buttons show when the content is longer than the room along the stack, or when
			// forced. Each is at most half that room, and the inner panel gets what lies between
			// them.
			bool buttons = ForceScrollButtons || need > have;
			_prev.Visible = _next.Visible = buttons;
			int bs = buttons ? Math.Min(_buttonSize, have / 2) : 0;
			if (Vertical)
			{
				_prev.SetBounds(g, new Rectangle(cb.X, cb.Y, cb.Width, bs));
				_next.SetBounds(g, new Rectangle(cb.X, cb.Bottom - bs, cb.Width, bs));
				_scroll.SetBounds(g, new Rectangle(cb.X, cb.Y + bs, cb.Width, cb.Height - 2 * bs));
			}
			else
			{
				_prev.SetBounds(g, new Rectangle(cb.X, cb.Y, bs, cb.Height));
				_next.SetBounds(g, new Rectangle(cb.Right - bs, cb.Y, bs, cb.Height));
				_scroll.SetBounds(g, new Rectangle(cb.X + bs, cb.Y, cb.Width - 2 * bs, cb.Height));
			}
			// Runs after the inner panel's bounds are set, since its scroll limit depends on them.
			UpdateButtons();
		}
	}

	/// <summary>
	/// A scrollable panel with scroll bars that appear when its content does not fit.
	/// </summary>
	public class ScrollBarPanel : BasePanel
	{
		private ScrollablePanel _scroll;
		private ScrollBarElement _vbar, _hbar;
		private ScrollBars _scrollBars = ScrollBars.Both;

		public ScrollBarPanel()
		{
			_scroll = new ScrollablePanel();
			_vbar = new ScrollBarElement(true);
			_hbar = new ScrollBarElement(false);
			// Each bar's value feeds straight into the panel's position on its axis.
			_vbar.ValueChanged += delegate { _scroll.ScrollPosition = new Point(_scroll.ScrollPosition.X, _vbar.Value); };
			_hbar.ValueChanged += delegate { _scroll.ScrollPosition = new Point(_hbar.Value, _scroll.ScrollPosition.Y); };
			Children.Add(_scroll);
			Children.Add(_vbar);
			Children.Add(_hbar);
		}

		public ScrollablePanel ScrollablePanel { get { return _scroll; } }
		public ScrollBarElement ScrollBarVertical { get { return _vbar; } }
		public ScrollBarElement ScrollBarHorizontal { get { return _hbar; } }

		/// <summary>Which scroll bars may appear.</summary>
		public ScrollBars ScrollBars
		{
			get { return _scrollBars; }
			set { _scrollBars = value; SetDirty(); }
		}

		/// <summary>Shows the allowed scroll bars even when everything fits.</summary>
		public bool ForceScrollBars { get; set; }

		internal override Element ContentElement
		{
			get { return _scroll.HasChildren ? _scroll.Children[0] : null; }
			set
			{
				_scroll.Children.Clear();
				if (value != null)
					_scroll.Children.Add(value);
			}
		}

		protected override Size MeasureContent(Graphics g, Style s, int maxWidth)
		{
			_scroll.Layout(g);
			return _scroll.Size;
		}

		protected override void LayoutChildren(Graphics g)
		{
			Rectangle cb = ContentBounds;
			Element content = ContentElement;
			Size need = Size.Empty;
			if (content != null)
			{
				content.Layout(g);
				need = content.Size;
			}
			bool allowV = _scrollBars == ScrollBars.Vertical || _scrollBars == ScrollBars.Both;
			bool allowH = _scrollBars == ScrollBars.Horizontal || _scrollBars == ScrollBars.Both;
			int vw = SystemInformation.VerticalScrollBarWidth, hh = SystemInformation.HorizontalScrollBarHeight;
			// A vertical bar is needed when the content is taller than the view, and a horizontal
			// one when it is wider than the width left beside that bar. If the horizontal bar then
			// takes height, the vertical one is checked again: view 200×100, content 210×90 and
			// bars of 17 need a horizontal bar, leaving 83 in height, so the vertical bar appears
			// too.
			bool v = allowV && (ForceScrollBars || need.Height > cb.Height);
			bool h = allowH && (ForceScrollBars || need.Width > cb.Width - (v ? vw : 0));
			if (!v && allowV && h && need.Height > cb.Height - hh)
				v = true;
			_vbar.Visible = v;
			_hbar.Visible = h;
			Rectangle inner = new Rectangle(cb.X, cb.Y, cb.Width - (v ? vw : 0), cb.Height - (h ? hh : 0));
			// Right-to-left puts the vertical bar on the left edge and moves the view right by its
			// width.
			int x = RightToLeft ? cb.X : inner.Right;
			if (RightToLeft && v)
				inner.X += vw;
			_scroll.SetBounds(g, inner);
			if (v)
			{
				// Maximum is the content size minus one and LargeChange the view size, so with the
				// proportional thumb the highest value is content minus view: 500 of content in
				// 200 of view gives 499 - 199 = 300.
				_vbar.Maximum = Math.Max(0, need.Height - 1);
				_vbar.LargeChange = Math.Max(1, inner.Height);
				_vbar.SetBounds(g, new Rectangle(x, cb.Y, vw, inner.Height));
			}
			if (h)
			{
				_hbar.Maximum = Math.Max(0, need.Width - 1);
				_hbar.LargeChange = Math.Max(1, inner.Width);
				_hbar.SetBounds(g, new Rectangle(inner.X, inner.Bottom, inner.Width, hh));
			}
		}
	}
}
