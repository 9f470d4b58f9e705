using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Framework
{
	/// <summary>
	/// An element that lays out children. Layout measures the children, sizes the panel to them
	/// where it sizes itself, then places them with <see cref="LayoutChildren"/>.
	/// </summary>
	public class BasePanel : Element
	{
		private Element _content;

		public BasePanel()
		{
		}

		public BasePanel(Style style) : base(style)
		{
		}

		public BasePanel(Style style, bool hitTestable) : base(style)
		{
			HitTestable = hitTestable;
		}

		/// <summary>
		/// The main child of the panel (for panels that wrap one element); a panel that wraps
		/// none is its own content.
		/// </summary>
		internal virtual Element ContentElement
		{
			get { return _content ?? this; }
			set
			{
				if (_content == value)
					return;
				if (_content != null)
					Children.Remove(_content);
				_content = value;
				if (value != null)
					Children.Add(value);
			}
		}

		public override void Layout(Graphics g)
		{
			Style s = RenderStyle;
			int maxWidth = AutoWidth ? -1 : s.DeflateWidth(Width);
			Size content = MeasureContent(g, s, maxWidth);
			SizeToContent(g, false, content);
			LayoutChildren(g);
			SetFlags(ElementFlags.Dirty, false, false);
		}

		/// <summary>Sets the auto-sized dimensions to the content size plus the style frame.</summary>
		protected void SizeToContent(Graphics g, bool force, Size contentSize)
		{
			Size size = RenderStyle.Inflate(contentSize);
			SetSizeToContent(size.Width, size.Height, force);
		}

		/// <summary>Sets the auto-sized dimensions (all of them when force) to the given size.</summary>
		protected void SetSizeToContent(int width, int height, bool force)
		{
			if (force || AutoWidth)
				SetWidth(width);
			if (force || AutoHeight)
				SetHeight(height);
		}

		/// <summary>Takes the size of the parent's content area (or of the host's client area).</summary>
		protected void SizeToParent()
		{
			if (Parent != null)
				SetSize(Parent.ContentBounds.Size);
			else if (HostControl != null)
				SetSize(HostControl.ClientSize);
		}

		/// <summary>Size of the children laid out by this panel.</summary>
		protected override Size MeasureContent(Graphics g, Style s, int maxWidth)
		{
			Size size = Size.Empty;
			if (!HasChildren)
				return size;
			foreach (Element child in Children)
			{
				if (!child.Visible)
					continue;
				child.Layout(g);
				size.Width = Math.Max(size.Width, child.Width);
				size.Height = Math.Max(size.Height, child.Height);
			}
			return size;
		}

		/// <summary>Places the children inside the content bounds, each by its own alignment.</summary>
		protected virtual void LayoutChildren(Graphics g)
		{
			if (!HasChildren)
				return;
			Rectangle cb = ContentBounds;
			foreach (Element child in Children)
				if (child.Visible)
					child.SetBounds(g, Align(child, cb, child.Size));
		}

		/// <summary>The rectangle of a child of the given size inside area, by the child's alignment.</summary>
		internal static Rectangle Align(Element child, Rectangle area, Size size)
		{
			Style cs = child.RenderStyle;
			int x = 0, y = 0, w = size.Width, h = size.Height;
			AlignAxis(cs.HorizontalAlignment, area.X, area.Width, ref x, ref w, child.AutoWidth);
			AlignAxis(cs.VerticalAlignment, area.Y, area.Height, ref y, ref h, child.AutoHeight);
			return new Rectangle(x, y, w, h);
		}

		internal static void AlignAxis(Alignment a, int start, int length, ref int pos, ref int size, bool auto)
		{
			switch (a)
			{
				case Alignment.Stretch:
					pos = start; size = length;
					return;
				case Alignment.StretchNear:
				case Alignment.StretchFar:
					if (auto)
					{
						pos = start; size = length;
						return;
					}
					pos = a == Alignment.StretchNear ? start : start + length - size;
					return;
				case Alignment.Center:
					pos = start + (length - size) / 2;
					return;
				case Alignment.Far:
					pos = start + length - size;
					return;
				default:
					pos = start;
					return;
			}
		}

	}

	/// <summary>
	/// Lays its children one after another, in a row (Horizontal) or a column (Vertical), with
	/// the style's ChildSpacing between them. A child that stretches along the stack takes the
	/// space left over.
	/// </summary>
	public class StackPanel : BasePanel
	{
		private Orientation _orientation;

		public StackPanel()
		{
		}

		public StackPanel(Style style) : base(style)
		{
		}

		public StackPanel(Style style, bool vertical) : base(style)
		{
			_orientation = vertical ? Orientation.Vertical : Orientation.Horizontal;
		}

		public Orientation Orientation
		{
			get { return _orientation; }
			set
			{
				if (_orientation != value)
				{
					_orientation = value;
					SetDirty();
				}
			}
		}

		private bool Horizontal
		{
			get { return _orientation == Orientation.Horizontal; }
		}

		protected override Size MeasureContent(Graphics g, Style s, int maxWidth)
		{
			int main = 0, cross = 0, n = 0;
			Size spacing = s.ChildSpacing;
			if (HasChildren)
				foreach (Element child in Children)
				{
					if (!child.Visible)
						continue;
					child.Layout(g);
					if (n++ > 0)
						main += Horizontal ? spacing.Width : spacing.Height;
					main += Horizontal ? child.Width : child.Height;
					cross = Math.Max(cross, Horizontal ? child.Height : child.Width);
				}
			return Horizontal ? new Size(main, cross) : new Size(cross, main);
		}

		protected override void LayoutChildren(Graphics g)
		{
			if (!HasChildren)
				return;
			Rectangle cb = ContentBounds;
			Style s = RenderStyle;
			int spacing = Horizontal ? s.ChildSpacing.Width : s.ChildSpacing.Height;
			int length = Horizontal ? cb.Width : cb.Height;

			// fixed lengths, and the children that share what is left
			int used = 0, stretched = 0, count = 0;
			foreach (Element child in Children)
			{
				if (!child.Visible)
					continue;
				if (count++ > 0)
					used += spacing;
				if (IsStretched(child))
					stretched++;
				else
					used += Horizontal ? child.Width : child.Height;
			}
			int free = Math.Max(0, length - used);
			int pos = 0;
			Alignment a = Horizontal ? s.HorizontalAlignment : s.VerticalAlignment;
			// a panel that stretches along the stack itself spreads its contents: its only child
			// takes the whole length (a combo box entry's button, a trimmed group caption)
			bool spread = count == 1 && stretched == 0 && (a == Alignment.Stretch || a == Alignment.StretchNear || a == Alignment.StretchFar);
			if (spread)
			{
				free = length;
				stretched = 1;
			}
			if (stretched == 0)
			{
				if (a == Alignment.Center)
					pos = free / 2;
				else if (a == Alignment.Far)
					pos = free;
			}
			// a panel that does not centre or push its children itself leaves the free length to
			// their own alignment: a centred child moves by half of it, a far one by what is left
			bool byChild = stretched == 0 && a != Alignment.Center && a != Alignment.Far;
			bool reverse = Horizontal && RightToLeft;
			foreach (Element child in Children)
			{
				if (!child.Visible)
					continue;
				if (byChild)
				{
					Alignment ca = Horizontal ? child.RenderStyle.HorizontalAlignment : child.RenderStyle.VerticalAlignment;
					int shift = ca == Alignment.Center ? free / 2 : ca == Alignment.Far ? free : 0;
					pos += shift;
					free -= shift;
				}
				int size = Horizontal ? child.Width : child.Height;
				if (spread || IsStretched(child))
				{
					size = free / stretched;
					free -= size;
					stretched--;
				}
				Rectangle r;
				if (Horizontal)
				{
					r = BasePanel.Align(child, new Rectangle(cb.X + pos, cb.Y, size, cb.Height), new Size(size, child.Height));
					r.X = reverse ? cb.Right - pos - size : cb.X + pos;
					r.Width = size;
				}
				else
				{
					r = BasePanel.Align(child, new Rectangle(cb.X, cb.Y + pos, cb.Width, size), new Size(child.Width, size));
					r.Y = cb.Y + pos;
					r.Height = size;
				}
				child.SetBounds(g, r);
				pos += size + spacing;
			}
		}

		private bool IsStretched(Element child)
		{
			Style cs = child.RenderStyle;
			Alignment a = Horizontal ? cs.HorizontalAlignment : cs.VerticalAlignment;
			// StretchNear and StretchFar fill the space too where the panel's size is fixed
			return a == Alignment.Stretch || ((a == Alignment.StretchNear || a == Alignment.StretchFar) && IsSizeFixed(Horizontal));
		}
	}

	/// <summary>A horizontal stack panel.</summary>
	public class RowPanel : StackPanel
	{
		public RowPanel()
		{
		}

		public RowPanel(Style style) : base(style, false)
		{
		}
	}

	/// <summary>A vertical stack panel.</summary>
	public class ColumnPanel : StackPanel
	{
		public ColumnPanel()
		{
			Orientation = Orientation.Vertical;
		}

		public ColumnPanel(Style style) : base(style, true)
		{
		}
	}

	/// <summary>
	/// Docks its children to its sides in the order they were added; Fill children take what is
	/// left.
	/// </summary>
	public class DockPanel : BasePanel
	{
		private Hashtable _docks = new Hashtable();

		public DockPanel()
		{
		}

		public DockPanel(Style style) : base(style)
		{
		}

		public void AddChild(Element child, DockStyle dock)
		{
			_docks[child] = dock;
			Children.Add(child);
		}

		public void SetDock(Element child, DockStyle dock)
		{
			_docks[child] = dock;
			SetDirty();
		}

		public DockStyle GetDock(Element child)
		{
			object d = _docks[child];
			return d == null ? DockStyle.Fill : (DockStyle)d;
		}

		private DockStyle EffectiveDock(Element child)
		{
			DockStyle d = GetDock(child);
			if (RightToLeft)
			{
				if (d == DockStyle.Left) return DockStyle.Right;
				if (d == DockStyle.Right) return DockStyle.Left;
			}
			return d;
		}

		protected override Size MeasureContent(Graphics g, Style s, int maxWidth)
		{
			// measured from the last child outwards: each docked child adds to one axis and
			// takes the maximum of the other
			Size size = Size.Empty;
			if (!HasChildren)
				return size;
			for (int i = Children.Count - 1; i >= 0; i--)
			{
				Element child = Children[i];
				if (!child.Visible)
					continue;
				child.Layout(g);
				switch (GetDock(child))
				{
					case DockStyle.Left:
					case DockStyle.Right:
						size.Width += child.Width;
						size.Height = Math.Max(size.Height, child.Height);
						break;
					case DockStyle.Top:
					case DockStyle.Bottom:
						size.Height += child.Height;
						size.Width = Math.Max(size.Width, child.Width);
						break;
					default:
						size.Width = Math.Max(size.Width, child.Width);
						size.Height = Math.Max(size.Height, child.Height);
						break;
				}
			}
			return size;
		}

		protected override void LayoutChildren(Graphics g)
		{
			if (!HasChildren)
				return;
			Rectangle rest = ContentBounds;
			foreach (Element child in Children)
			{
				if (!child.Visible)
					continue;
				Rectangle r = rest;
				switch (EffectiveDock(child))
				{
					case DockStyle.Left:
						r.Width = Math.Min(child.Width, rest.Width);
						rest.X += r.Width; rest.Width -= r.Width;
						break;
					case DockStyle.Right:
						r.Width = Math.Min(child.Width, rest.Width);
						r.X = rest.Right - r.Width;
						rest.Width -= r.Width;
						break;
					case DockStyle.Top:
						r.Height = Math.Min(child.Height, rest.Height);
						rest.Y += r.Height; rest.Height -= r.Height;
						break;
					case DockStyle.Bottom:
						r.Height = Math.Min(child.Height, rest.Height);
						r.Y = rest.Bottom - r.Height;
						rest.Height -= r.Height;
						break;
				}
				child.SetBounds(g, r);
			}
		}
	}

	/// <summary>
	/// Lays its children in rows (Horizontal) or columns (Vertical), starting a new row or
	/// column when one is full.
	/// </summary>
	public class FlowPanel : BasePanel
	{
		private Orientation _orientation = Orientation.Horizontal;

		public FlowPanel()
		{
		}

		public FlowPanel(Style style) : base(style)
		{
		}

		public Orientation Orientation
		{
			get { return _orientation; }
			set
			{
				if (_orientation != value)
				{
					_orientation = value;
					SetDirty();
				}
			}
		}

		protected override Size MeasureContent(Graphics g, Style s, int maxWidth)
		{
			if (HasChildren)
				foreach (Element child in Children)
					if (child.Visible)
						child.Layout(g);
			return Flow(g, s, _orientation == Orientation.Horizontal ? maxWidth : (AutoHeight ? -1 : s.DeflateHeight(Height)), false);
		}

		protected override void LayoutChildren(Graphics g)
		{
			Rectangle cb = ContentBounds;
			Flow(g, RenderStyle, _orientation == Orientation.Horizontal ? cb.Width : cb.Height, true);
		}

		/// <summary>
		/// Places the children along the flow until length (-1: no limit) is used up, then starts
		/// the next line; returns the size taken.
		/// </summary>
		private Size Flow(Graphics g, Style s, int length, bool place)
		{
			bool horizontal = _orientation == Orientation.Horizontal;
			Rectangle cb = ContentBounds;
			int spaceMain = horizontal ? s.ChildSpacing.Width : s.ChildSpacing.Height;
			int spaceCross = horizontal ? s.ChildSpacing.Height : s.ChildSpacing.Width;
			int main = 0, cross = 0, lineCross = 0, maxMain = 0;
			if (HasChildren)
				foreach (Element child in Children)
				{
					if (!child.Visible)
						continue;
					int cm = horizontal ? child.Width : child.Height;
					int cc = horizontal ? child.Height : child.Width;
					if (main > 0 && length > 0 && main + cm > length)
					{
						main = 0;
						cross += lineCross + spaceCross;
						lineCross = 0;
					}
					if (place)
					{
						Rectangle r;
						if (horizontal)
							r = new Rectangle(RightToLeft ? cb.Right - main - cm : cb.X + main, cb.Y + cross, cm, cc);
						else
							r = new Rectangle(RightToLeft ? cb.Right - cross - cc : cb.X + cross, cb.Y + main, cc, cm);
						child.SetBounds(g, r);
					}
					main += cm;
					maxMain = Math.Max(maxMain, main);
					main += spaceMain;
					lineCross = Math.Max(lineCross, cc);
				}
			return horizontal ? new Size(maxMain, cross + lineCross) : new Size(cross + lineCross, maxMain);
		}
	}
}
