using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace C1.Framework
{
	/// <summary>
	/// Base of the visual element tree that an <see cref="XView"/> hosts. An element has a style,
	/// a parent and children, a rectangle relative to its parent, and a set of state flags.
	/// Layout is one pass: <see cref="Layout(Graphics)"/> sizes the element (and its children),
	/// the parent then places it with <see cref="SetBounds(Graphics, Rectangle)"/>.
	/// Painting goes Render → RenderContent → RenderChildren; input comes from the host control
	/// through HitTest and the On* methods.
	/// </summary>
	public class Element
	{
		/// <summary>
		/// State and behaviour bits.
		/// </summary>
		[Flags]
		public enum ElementFlags
		{
			None = 0,
			Hot = 1 << 0,
			Pressed = 1 << 1,
			Visible = 1 << 2,
			Disabled = 1 << 3,
			Dirty = 1 << 4,
			HotHitTest = 1 << 5,
			Selectable = 1 << 6,
			Selected = 1 << 7,
			TabStop = 1 << 8,
			NoHotTracking = 1 << 9,
			Autosized = 1 << 10,
			AlwaysShowContent = 1 << 11,
			Hidden = 1 << 12,
			HasRightToLeftDependentPadding = 1 << 13,
			HasRightToLeftDependentMargin = 1 << 14,
			IsInDesignMode = 1 << 15,
			RightToLeft = 1 << 16,
			Flip = 1 << 17,
			KeepAspectRatio = 1 << 18,
			Scaling = 1 << 19,
			DoNotStretch = 1 << 20,
			Shared = 1 << 21,
			Static = 1 << 22,
			// bits left to subclasses for their own state
			Dirty4 = 1 << 23,
			Dirty5 = 1 << 24,
			Dirty6 = 1 << 25,
			PressedLayout = 1 << 26,
			HotLayout = 1 << 27,
			AppMenuIconState = 1 << 28,
			SmallIconState = 1 << 29,
			Visual = 1 << 30,
			State = unchecked((int)(1u << 31)),
		}

		// flags that make the element repaint when they change
		private const ElementFlags StateFlags = ElementFlags.Hot | ElementFlags.Pressed | ElementFlags.Disabled | ElementFlags.Selected;

		#region fields
		private Style _style;
		private Element _parent;
		private ElementList _children;
		private Rectangle _bounds;
		private int _fixedWidth = -1, _fixedHeight = -1;
		private Size? _ownFixed;
		private ElementFlags _flags = ElementFlags.Visible | ElementFlags.HotHitTest | ElementFlags.Dirty;
		private string _text = string.Empty;
		private XView _host;
		#endregion

		#region ctors
		public Element()
		{
		}

		public Element(Style style)
		{
			_style = style;
		}
		#endregion

		#region tree
		/// <summary>The child elements (created on first use).</summary>
		public ElementList Children
		{
			get
			{
				if (_children == null)
					_children = new ElementList(this);
				return _children;
			}
		}

		public bool HasChildren
		{
			get { return _children != null && _children.Count > 0; }
		}

		public Element Parent
		{
			get { return _parent; }
		}

		/// <summary>Links the element to a parent (ElementList calls this when children change).</summary>
		public virtual void SetParent(Element parent)
		{
			if (_parent != parent)
			{
				_parent = parent;
				SetDirty();
				if (parent == null)
					OnRemoved();
			}
		}

		/// <summary>The nearest ancestor (or the element itself) that is of the given type.</summary>
		public Element GetParentOfType(Type type)
		{
			for (Element e = this; e != null; e = e._parent)
				if (type.IsInstanceOfType(e))
					return e;
			return null;
		}

		/// <summary>The control that hosts the tree this element belongs to.</summary>
		public XView HostControl
		{
			get
			{
				Element e = this;
				while (e._parent != null)
					e = e._parent;
				return e._host;
			}
		}

		internal void SetHost(XView host)
		{
			_host = host;
		}
		#endregion

		#region style
		public virtual Style Style
		{
			get { return _style; }
			set
			{
				if (_style != value)
				{
					_style = value;
					SetDirty();
				}
			}
		}

		/// <summary>
		/// The style in effect for the current state: the Disabled, HotPressed, Pressed or Hot
		/// sub-style when the element is in that state and the style has one; an element without
		/// a style uses <see cref="Style.Default"/>.
		/// </summary>
		public virtual Style RenderStyle
		{
			get
			{
				Style s = _style ?? Style.Default;
				return s.GetStateStyle(!IsEnabled, IsHot, IsPressed);
			}
		}

		/// <summary>
		/// Called for the element being painted (te) and then for each of its parents in turn
		/// until one returns true: sets the state-dependent values (colors, brushes, border,
		/// back image) of the dynamic style that the element's style was frozen with.
		/// </summary>
		protected virtual bool UpdateStyle(DynamicStyle ds, Element te)
		{
			return false;
		}

		/// <summary>
		/// The dynamic part of the render style for the current state, or null. A style frozen
		/// with DynamicStyle.Empty is static; one of a style sheet (it has an owner) that was never
		/// frozen is updated by the elements from scratch each time it paints.
		/// </summary>
		internal DynamicStyle GetDynamicStyle(Style s)
		{
			DynamicStyle frozen = s.Dynamic ?? (s.Owner != null ? new DynamicStyle(s) : null);
			if (frozen == null || frozen.IsEmpty)
				return null;
			DynamicStyle ds = frozen.Clone();
			ds.RightToLeft = RightToLeft;
			for (Element e = this; e != null; e = e._parent)
				if (e.UpdateStyle(ds, this))
					break;
			return ds;
		}

		public static Color GetForeColor(Element e, bool disabled)
		{
			Style s = e.RenderStyle;
			DynamicStyle ds = e.GetDynamicStyle(s);
			Color c = ds != null && !ds.ForeColor.IsEmpty ? ds.ForeColor : s.ForeColor;
			if (c.IsEmpty)
			{
				Control host = e.HostControl;
				c = host != null ? host.ForeColor : SystemColors.ControlText;
			}
			if (disabled || !e.IsEnabled)
				c = SystemColors.GrayText;
			return c;
		}

		public static Color GetBackColor(Element e)
		{
			for (; e != null; e = e._parent)
			{
				Style s = e.RenderStyle;
				DynamicStyle ds = e.GetDynamicStyle(s);
				if (ds != null && ds.BackBrushProvider != null)
					return ds.BackBrushProvider.GetBrushColor();
				if (s.BackBrush is SolidBrush)
					return ((SolidBrush)s.BackBrush).Color;
				if (!s.BackColor.IsEmpty && s.BackColor.A > 0)
					return s.BackColor;
				if (e._parent == null && e._host != null)
					return e._host.BackColor;
			}
			return SystemColors.Control;
		}

		/// <summary>The element's font: its style's, else its parent's, else the host control's.</summary>
		public static Font GetFont(Element e)
		{
			for (Element p = e; p != null; p = p._parent)
			{
				Style s = p._style;
				if (s != null && s.Font != null)
					return s.Font;
				if (p._parent == null && p._host != null)
					return p._host.Font;
			}
			return Control.DefaultFont;
		}
		#endregion

		#region flags
		public bool GetFlags(ElementFlags flags)
		{
			return (_flags & flags) == flags;
		}

		/// <summary>
		/// Sets or clears flags. Returns true when the flags changed; when notify is true (the
		/// default) a change calls OnStateChanged with the old flags.
		/// </summary>
		public bool SetFlags(ElementFlags flags, bool value, bool notify = true)
		{
			ElementFlags old = _flags;
			ElementFlags now = value ? (old | flags) : (old & ~flags);
			if (now == old)
				return false;
			_flags = now;
			if (notify)
				OnStateChanged(old);
			return true;
		}

		/// <summary>Called after flags change. Repaints the element when its visual state changed.</summary>
		protected virtual void OnStateChanged(ElementFlags oldFlags)
		{
			if (((oldFlags ^ _flags) & StateFlags) != 0)
				Invalidate();
		}

		public bool IsHot
		{
			get { return GetFlags(ElementFlags.Hot); }
			set { SetFlags(ElementFlags.Hot, value); }
		}

		public bool IsPressed
		{
			get { return GetFlags(ElementFlags.Pressed); }
			set { SetFlags(ElementFlags.Pressed, value); }
		}

		/// <summary>Own visibility flag.</summary>
		public virtual bool Visible
		{
			get { return GetFlags(ElementFlags.Visible); }
			set
			{
				if (SetFlags(ElementFlags.Visible, value))
				{
					SetDirty(false, true);
					// the controls hosted under a hidden element leave the screen as a removed one's do
					if (!value)
						OnRemoved();
				}
			}
		}

		/// <summary>True when the element and all its parents are visible.</summary>
		public bool IsVisible
		{
			get
			{
				for (Element e = this; e != null; e = e._parent)
					if (!e.Visible)
						return false;
				return true;
			}
		}

		/// <summary>Own enabled flag.</summary>
		public virtual bool Enabled
		{
			get { return !GetFlags(ElementFlags.Disabled); }
			set { SetFlags(ElementFlags.Disabled, !value); }
		}

		/// <summary>True when the element and all its parents are enabled.</summary>
		public virtual bool IsEnabled
		{
			get { return Enabled && (_parent == null || _parent.IsEnabled); }
			set { Enabled = value; }
		}

		/// <summary>Whether HitTest can return this element.</summary>
		public bool HitTestable
		{
			get { return GetFlags(ElementFlags.HotHitTest); }
			set { SetFlags(ElementFlags.HotHitTest, value, false); }
		}

		public bool Focusable
		{
			get { return GetFlags(ElementFlags.TabStop); }
			set { SetFlags(ElementFlags.TabStop, value, false); }
		}

		public virtual bool IsFocusable
		{
			get { return Focusable && IsVisible && IsEnabled; }
		}

		public bool RightToLeft
		{
			get { return GetFlags(ElementFlags.RightToLeft); }
			set
			{
				if (SetFlags(ElementFlags.RightToLeft, value, false))
				{
					SetDirty();
					OnRightToLeftChanged();
				}
				if (_children != null)
					foreach (Element child in _children)
						child.RightToLeft = value;
			}
		}

		protected virtual void OnRightToLeftChanged()
		{
		}

		public virtual string Text
		{
			get { return _text; }
			set
			{
				if (value == null)
					value = string.Empty;
				if (_text != value)
				{
					_text = value;
					SetDirty();
				}
			}
		}
		#endregion

		#region dirty / invalidation
		public bool IsDirty
		{
			get { return GetFlags(ElementFlags.Dirty); }
		}

		/// <summary>Marks the element (and its parents) for layout.</summary>
		public void SetDirty()
		{
			SetDirty(false, true);
		}

		/// <summary>Marks the element for layout (true) or clears its mark after a layout (false).</summary>
		public void SetDirty(bool dirty)
		{
			if (dirty)
				SetDirty(false, true);
			else
				_flags &= ~ElementFlags.Dirty;
		}

		/// <summary>
		/// Marks the element for layout, its children too when inChildren, its parents when
		/// inParents, and asks the host to repaint.
		/// </summary>
		public void SetDirty(bool inChildren, bool inParents)
		{
			_flags |= ElementFlags.Dirty;
			if (inChildren && _children != null)
				foreach (Element child in _children)
					child.SetDirty(true, false);
			if (inParents)
			{
				for (Element p = _parent; p != null; p = p._parent)
					p._flags |= ElementFlags.Dirty;
				XView host = HostControl;
				if (host != null)
					host.OnElementDirty();
			}
		}

		/// <summary>Asks the host control to repaint this element's rectangle.</summary>
		public void Invalidate()
		{
			XView host = HostControl;
			if (host != null)
				host.Invalidate(host.GetBounds(this));
		}
		#endregion

		#region size and position
		/// <summary>Rectangle relative to the parent's top-left corner.</summary>
		public Rectangle Bounds
		{
			get { return _bounds; }
		}

		public Point Location
		{
			get { return _bounds.Location; }
			set { _bounds.Location = value; }
		}

		/// <summary>Rectangle inside padding, border and margins, relative to the element itself.</summary>
		public Rectangle ContentBounds
		{
			get { return RenderStyle.Deflate(new Rectangle(Point.Empty, _bounds.Size)); }
		}

		public Rectangle GetBounds()
		{
			return _bounds;
		}

		/// <summary>The element's rectangle relative to the given ancestor (null = the root).</summary>
		public Rectangle GetBounds(Element ancestor)
		{
			Rectangle r = _bounds;
			for (Element p = _parent; p != null && p != ancestor; p = p._parent)
			{
				r.Offset(p._bounds.Location);
				r.Offset(p.GetScrollOffset());
			}
			return r;
		}

		/// <summary>Offset that a scrolling parent applies to its children.</summary>
		internal virtual Point GetScrollOffset()
		{
			return Point.Empty;
		}

		/// <summary>Point up to which the content stays fixed while the rest scrolls.</summary>
		public virtual Point GetScrollOrigin()
		{
			return Point.Empty;
		}

		/// <summary>The width set (-1 while the element sizes itself), read as the laid-out width.</summary>
		public int Width
		{
			get { return _bounds.Width; }
			set
			{
				if (value < 0)
				{
					if (_fixedWidth >= 0) { _fixedWidth = -1; SetDirty(); }
					return;
				}
				if (_fixedWidth != value || _bounds.Width != value)
				{
					_fixedWidth = value;
					_bounds.Width = value;
					SetDirty();
				}
			}
		}

		public int Height
		{
			get { return _bounds.Height; }
			set
			{
				if (value < 0)
				{
					if (_fixedHeight >= 0) { _fixedHeight = -1; SetDirty(); }
					return;
				}
				if (_fixedHeight != value || _bounds.Height != value)
				{
					_fixedHeight = value;
					_bounds.Height = value;
					SetDirty();
				}
			}
		}

		public Size Size
		{
			get { return _bounds.Size; }
			set { Width = value.Width; Height = value.Height; }
		}

		public bool AutoWidth
		{
			get { return _fixedWidth < 0; }
			set { if (value) Width = -1; else Width = _bounds.Width; }
		}

		public bool AutoHeight
		{
			get { return _fixedHeight < 0; }
			set { if (value) Height = -1; else Height = _bounds.Height; }
		}

		/// <summary>Whether the element sizes itself in a dimension (setting it sets both).</summary>
		public bool AutoSize
		{
			get { return AutoWidth || AutoHeight; }
			set { AutoWidth = value; AutoHeight = value; }
		}

		/// <summary>Sets the laid-out size without fixing it; a fixed width or height stays.</summary>
		public void SetSize(Size size)
		{
			SetSize(size.Width, size.Height);
		}

		public void SetSize(int width, int height)
		{
			_bounds.Size = new Size(_fixedWidth >= 0 ? _fixedWidth : width, _fixedHeight >= 0 ? _fixedHeight : height);
		}

		public void SetWidth(int width)
		{
			_bounds.Width = width;
		}

		public void SetHeight(int height)
		{
			_bounds.Height = height;
		}

		/// <summary>
		/// Places the element in the rectangle its parent gives (relative to the parent) and lays
		/// it out again when it is dirty or its size changed.
		/// </summary>
		public virtual void SetBounds(Graphics g, Rectangle rc)
		{
			bool resized = rc.Size != _bounds.Size;
			_bounds = rc;
			if (resized || IsDirty)
			{
				_flags |= ElementFlags.Dirty;
				int fw = _fixedWidth, fh = _fixedHeight;
				_ownFixed = new Size(fw, fh);
				_fixedWidth = rc.Width;
				_fixedHeight = rc.Height;
				try
				{
					Layout(g);
				}
				finally
				{
					_fixedWidth = fw;
					_fixedHeight = fh;
					_ownFixed = null;
				}
				_bounds = rc;
			}
		}

		/// <summary>
		/// Whether the width (horizontal) or height is fixed by the element's own setting, not only
		/// while its parent places it.
		/// </summary>
		internal bool IsSizeFixed(bool horizontal)
		{
			Size own = _ownFixed ?? new Size(_fixedWidth, _fixedHeight);
			return (horizontal ? own.Width : own.Height) >= 0;
		}

		/// <summary>Lays the element out with a screen graphics.</summary>
		public virtual void Layout()
		{
			using (Bitmap bmp = new Bitmap(1, 1))
			using (Graphics g = Graphics.FromImage(bmp))
			{
				XView host = HostControl;
				if (host != null)
					g.TextRenderingHint = host.TextRenderingHint;
				Layout(g);
			}
		}

		/// <summary>
		/// Sizes the element: a fixed width or height stays, an auto one comes from the content
		/// size plus padding, border and margins.
		/// </summary>
		public virtual void Layout(Graphics g)
		{
			Style s = RenderStyle;
			Size size = _bounds.Size;
			if (_fixedWidth >= 0)
				size.Width = _fixedWidth;
			if (_fixedHeight >= 0)
				size.Height = _fixedHeight;
			if (_fixedWidth < 0 || _fixedHeight < 0)
			{
				int maxWidth = _fixedWidth >= 0 ? s.Deflate(new Size(_fixedWidth, 0)).Width : -1;
				Size content = s.Inflate(MeasureContent(g, s, maxWidth));
				if (_fixedWidth < 0)
					size.Width = content.Width;
				if (_fixedHeight < 0)
					size.Height = content.Height;
			}
			_bounds.Size = size;
			_flags &= ~ElementFlags.Dirty;
		}

		/// <summary>Size of the content without padding, border and margins.</summary>
		protected virtual Size MeasureContent(Graphics g, Style s, int maxWidth)
		{
			return Size.Empty;
		}
		#endregion

		#region rendering
		/// <summary>
		/// Paints the element into rect (its rectangle on the graphics): background, border and
		/// back image of the render style, then the content.
		/// </summary>
		public virtual void Render(Graphics g, Rectangle rect)
		{
			if (!Visible || rect.Width <= 0 || rect.Height <= 0)
				return;
			if (!g.IsVisible(rect))
				return;
			Style s = RenderStyle;
			DynamicStyle ds = GetDynamicStyle(s);
			Rectangle r = s.RenderBackground(g, rect, ds, RightToLeft);
			RenderContent(g, r);
			if (HasChildren)
				RenderChildren(g, rect);
		}

		/// <summary>Paints what is inside the padding (r is that rectangle).</summary>
		public virtual void RenderContent(Graphics g, Rectangle r)
		{
		}

		/// <summary>
		/// Paints the background, border and back image of style s (in its state for this
		/// element) into r; an element has no value of its own to draw.
		/// </summary>
		public void RenderContent(Style s, Graphics g, object value, Rectangle r)
		{
			if (s != null && r.Width > 0 && r.Height > 0)
				s.RenderBackground(g, r, GetDynamicStyle(s), RightToLeft);
		}

		/// <summary>Paints the children, offset by the element's own rectangle (rect).</summary>
		public virtual void RenderChildren(Graphics g, Rectangle rect)
		{
			if (_children == null)
				return;
			Point offset = rect.Location;
			Point scroll = GetScrollOffset();
			foreach (Element child in _children)
			{
				if (!child.Visible)
					continue;
				Rectangle cr = child._bounds;
				cr.Offset(offset);
				cr.Offset(scroll);
				child.Render(g, cr);
			}
		}
		#endregion

		#region hit testing and input
		/// <summary>
		/// The deepest visible, hit-testable element at pt (given relative to the parent), or
		/// null.
		/// </summary>
		public virtual Element HitTest(Point pt)
		{
			if (!Visible || !_bounds.Contains(pt))
				return null;
			if (_children != null)
			{
				pt.Offset(-_bounds.X, -_bounds.Y);
				Point scroll = GetScrollOffset();
				pt.Offset(-scroll.X, -scroll.Y);
				for (int i = _children.Count - 1; i >= 0; i--)
				{
					Element e = _children[i].HitTest(pt);
					if (e != null)
						return e;
				}
			}
			return HitTestable ? this : null;
		}

		public event EventHandler MouseEnter;
		public event EventHandler MouseLeave;
		public event EventHandler LostFocus;

		public virtual void OnMouseEnter(EventArgs e)
		{
			if (!GetFlags(ElementFlags.NoHotTracking))
				IsHot = true;
			MouseEnter?.Invoke(this, e);
		}

		public virtual void OnMouseLeave(EventArgs e)
		{
			IsHot = false;
			MouseLeave?.Invoke(this, e);
		}

		/// <summary>The mouse rested on the element and left it after a hover.</summary>
		public virtual void OnMouseLeaveHover(EventArgs e)
		{
		}

		/// <summary>Mouse input is routed to the element under the cursor, then to its parents.</summary>
		public virtual void OnMouseDown(MouseEventArgs e)
		{
			if (_parent != null)
				_parent.OnMouseDown(e);
		}

		public virtual void OnMouseUp(MouseEventArgs e)
		{
			if (_parent != null)
				_parent.OnMouseUp(e);
		}

		public virtual void OnMouseMove(MouseEventArgs e)
		{
			if (_parent != null)
				_parent.OnMouseMove(e);
		}

		/// <summary>Returns true when the wheel was handled.</summary>
		public virtual bool OnMouseWheel(MouseEventArgs e)
		{
			return _parent != null && _parent.OnMouseWheel(e);
		}

		/// <summary>The element lost the mouse capture it had since OnMouseDown.</summary>
		public virtual void OnMouseLostCapture(MouseEventArgs e)
		{
			IsPressed = false;
		}

		public virtual void OnClick(EventArgs e)
		{
			if (_parent != null)
				_parent.OnClick(e);
		}

		public virtual void OnDoubleClick(EventArgs e)
		{
			if (_parent != null)
				_parent.OnDoubleClick(e);
		}

		public virtual void OnKeyDown(KeyEventArgs e)
		{
			if (_parent != null)
				_parent.OnKeyDown(e);
		}

		public virtual void OnKeyPress(KeyPressEventArgs e)
		{
			if (_parent != null)
				_parent.OnKeyPress(e);
		}

		public virtual void OnKeyUp(KeyEventArgs e)
		{
			if (_parent != null)
				_parent.OnKeyUp(e);
		}

		public virtual bool IsInputKey(Keys keyData)
		{
			return false;
		}

		public virtual void OnGotFocus(EventArgs e)
		{
			Invalidate();
		}

		public virtual void OnLostFocus(EventArgs e)
		{
			Invalidate();
			LostFocus?.Invoke(this, e);
		}

		/// <summary>Makes this element the focused element of its host.</summary>
		public bool Focus()
		{
			XView host = HostControl;
			if (host == null || !IsFocusable)
				return false;
			host.FocusedElement = this;
			return true;
		}

		public bool Focused
		{
			get
			{
				XView host = HostControl;
				return host != null && host.FocusedElement == this;
			}
		}

		/// <summary>
		/// Whether the application is active (one of its forms is); with checkFocus, also whether
		/// the active form holds the keyboard focus.
		/// </summary>
		public static bool ApplicationHasFocus(bool checkFocus)
		{
			Form active = Form.ActiveForm;
			if (active == null)
				return false;
			return !checkFocus || active.ContainsFocus;
		}

		/// <summary>
		/// The first visible, enabled element under root whose text has the mnemonic c, given as
		/// the nearest IMnemonicElement around that text.
		/// </summary>
		public static IMnemonicElement FindMnemonic(Element root, char c)
		{
			if (root == null || !root.IsVisible || !root.IsEnabled)
				return null;
			ContentElement content = root as ContentElement;
			if (content != null && content.RenderStyle.HotkeyPrefix != HotkeyPrefix.None)
			{
				string text = content.GetValue() as string;
				if (text != null && Control.IsMnemonic(c, text))
				{
					IMnemonicElement m = content.GetParentOfType(typeof(IMnemonicElement)) as IMnemonicElement;
					if (m != null)
						return m;
				}
			}
			if (root._children != null)
				foreach (Element child in root._children)
				{
					IMnemonicElement m = FindMnemonic(child, c);
					if (m != null)
						return m;
				}
			return null;
		}
		#endregion

		#region lifetime
		/// <summary>Called when the host leaves the UI (handle destroyed, popup closed).</summary>
		protected virtual void FinalizeUI()
		{
			if (_children != null)
				foreach (Element child in _children)
					child.FinalizeUI();
		}

		/// <summary>Called on an element taken out of its parent or hidden, and on each of its children.</summary>
		protected virtual void OnRemoved()
		{
			if (_children != null)
				foreach (Element child in _children)
					child.OnRemoved();
		}

		internal void FinalizeUIInternal()
		{
			FinalizeUI();
		}

		internal virtual void Dispose()
		{
			if (_children != null)
				foreach (Element child in _children.ToArray())
					child.Dispose();
		}
		#endregion
	}

	/// <summary>
	/// The children of an element. Adding links the child to the owner; removing unlinks it.
	/// </summary>
	public class ElementList : ArrayList
	{
		private Element _owner;

		public ElementList(Element owner)
		{
			_owner = owner;
		}

		public Element Owner
		{
			get { return _owner; }
		}

		public new Element this[int index]
		{
			get { return (Element)base[index]; }
			set
			{
				Element old = (Element)base[index];
				if (old != null && old.Parent == _owner)
					old.SetParent(null);
				base[index] = value;
				Link(value);
			}
		}

		private void Link(Element e)
		{
			if (e == null)
				return;
			if (e.Parent != null && e.Parent != _owner && e.Parent.HasChildren)
				e.Parent.Children.Remove(e);
			e.SetParent(_owner);
			if (_owner.RightToLeft != e.RightToLeft)
				e.RightToLeft = _owner.RightToLeft;
			_owner.SetDirty();
		}

		public override int Add(object value)
		{
			int i = base.Add(value);
			Link((Element)value);
			return i;
		}

		public override void AddRange(ICollection c)
		{
			foreach (object o in c)
				Add(o);
		}

		public override void Insert(int index, object value)
		{
			base.Insert(index, value);
			Link((Element)value);
		}

		public override void Remove(object obj)
		{
			int i = IndexOf(obj);
			if (i >= 0)
				RemoveAt(i);
		}

		public override void RemoveAt(int index)
		{
			Element e = (Element)base[index];
			base.RemoveAt(index);
			if (e != null && e.Parent == _owner)
				e.SetParent(null);
			_owner.SetDirty();
		}

		public override void Clear()
		{
			foreach (Element e in this)
				if (e != null && e.Parent == _owner)
					e.SetParent(null);
			base.Clear();
			_owner.SetDirty();
		}

		/// <summary>The last element (null when the list is empty).</summary>
		public Element Last
		{
			get { return Count > 0 ? this[Count - 1] : null; }
		}

		public new Element[] ToArray()
		{
			return (Element[])ToArray(typeof(Element));
		}
	}
}
