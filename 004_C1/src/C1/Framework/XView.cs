using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using C1.Win.SuperTooltip;

namespace C1.Framework
{
	/// <summary>
	/// The control that hosts a tree of elements: it lays the root element out in its client
	/// area, paints it, and sends mouse and keyboard input to the elements (hot tracking along
	/// the element under the cursor and its parents, capture while a button is held, a focused
	/// element for keys), and shows the tooltips of the elements.
	/// </summary>
	[ToolboxItem(false)]
	public class XView : Control
	{
		private Element _root;
		private readonly XViewElement _rootHost;
		private Element _hovered;
		private Element _captured;
		private Element _focused;
		private Element _mouseDownElement;
		private bool _viewCaptured;
		private List<Element> _hotChain = new List<Element>();
		private AutoSizeElement _autoSizeElement;
		private TextRenderingHint _textRenderingHint = TextRenderingHint.SystemDefault;
		private SmoothingMode _smoothingMode = SmoothingMode.Default;
		private BorderStyle _borderStyle = BorderStyle.None;
		private ScrollBars _scrollBars = ScrollBars.None;
		private Point _scrollPosition;
		private Size _scrollSize;
		private bool _scrollTrack = true;
		private int _updating;
		private bool _inLayout;
		private bool _showToolTips;
		private C1SuperTooltipBase _innerTooltip;
		private C1SuperTooltipBase _superTooltip;
		private string _toolTipText;
		private readonly List<ControlHostElement> _removedControlHosts = new List<ControlHostElement>();

		public XView()
		{
			_rootHost = new XViewElement(this);
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
		}

		#region element tree
		/// <summary>The root element.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Element Element
		{
			get { return _root; }
			set
			{
				if (_root == value)
					return;
				if (_root != null)
				{
					_root.SetHost(null);
					_rootHost.Children.Remove(_root);
				}
				ClearHot();
				_captured = null;
				_focused = null;
				_root = value;
				if (_root != null)
				{
					_rootHost.Children.Add(_root);
					_root.SetHost(this);
					_root.RightToLeft = RightToLeft == RightToLeft.Yes;
					_root.SetDirty(true, false);
				}
				PerformElementLayout();
				Invalidate();
			}
		}

		/// <summary>The dimensions in which an AutoSize control takes the size of its root element.</summary>
		[Browsable(false)]
		[DefaultValue(AutoSizeElement.None)]
		public AutoSizeElement AutoSizeElement
		{
			get { return _autoSizeElement; }
			set
			{
				if (_autoSizeElement != value)
				{
					_autoSizeElement = value;
					OnElementDirty();
				}
			}
		}

		/// <summary>The element under the mouse.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Element HoveredElement
		{
			get { return _hovered; }
		}

		/// <summary>The element that receives the mouse input while a button is held.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Element CapturedElement
		{
			get { return _captured; }
			set
			{
				if (_captured == value)
					return;
				Element old = _captured;
				_captured = value;
				Capture = value != null;
				if (old != null)
					old.OnMouseLostCapture(new MouseEventArgs(MouseButtons.None, 0, 0, 0, 0));
			}
		}

		/// <summary>The element that receives the keyboard input.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Element FocusedElement
		{
			get { return _focused; }
			set
			{
				if (_focused == value)
					return;
				Element old = _focused;
				_focused = value;
				if (old != null)
					old.OnLostFocus(EventArgs.Empty);
				if (value != null)
				{
					if (!Focused && CanFocus)
						Focus();
					value.OnGotFocus(EventArgs.Empty);
				}
			}
		}

		/// <summary>The element's rectangle in client coordinates.</summary>
		public Rectangle GetBounds(Element e)
		{
			if (e == null)
				return Rectangle.Empty;
			return e.GetBounds(null);
		}

		/// <summary>Elements that left the tree while their controls are on the view (see ControlHostElement).</summary>
		internal List<ControlHostElement> RemovedControlHosts
		{
			get { return _removedControlHosts; }
		}

		/// <summary>The element at a client point, or null.</summary>
		public Element HitTest(Point pt)
		{
			return _root != null ? _root.HitTest(pt) : null;
		}
		#endregion

		#region appearance
		[DefaultValue(TextRenderingHint.SystemDefault)]
		public TextRenderingHint TextRenderingHint
		{
			get { return _textRenderingHint; }
			set
			{
				if (_textRenderingHint != value)
				{
					_textRenderingHint = value;
					OnElementDirty();
				}
			}
		}

		[DefaultValue(SmoothingMode.Default)]
		public SmoothingMode SmoothingMode
		{
			get { return _smoothingMode; }
			set { _smoothingMode = value; Invalidate(); }
		}

		[DefaultValue(BorderStyle.None)]
		public virtual BorderStyle BorderStyle
		{
			get { return _borderStyle; }
			set
			{
				if (_borderStyle != value)
				{
					_borderStyle = value;
					OnElementDirty();
				}
			}
		}

		private int BorderWidth
		{
			get { return _borderStyle == BorderStyle.None ? 0 : _borderStyle == BorderStyle.FixedSingle ? 1 : 2; }
		}

		/// <summary>The client area inside the border, where the root element is laid out.</summary>
		private Size AreaSize
		{
			get { Size client = ClientSize; int bw = BorderWidth; return new Size(Math.Max(0, client.Width - 2 * bw), Math.Max(0, client.Height - 2 * bw)); }
		}
		#endregion

		#region scrolling
		[DefaultValue(ScrollBars.None)]
		public virtual ScrollBars ScrollBars
		{
			get { return _scrollBars; }
			set { _scrollBars = value; }
		}

		/// <summary>Offset of the root element's content from the top-left of the client area.</summary>
		public virtual Point ScrollPosition
		{
			get { return _scrollPosition; }
			set
			{
				Point p = new Point(Math.Max(0, Math.Min(value.X, MaxScroll.Width)), Math.Max(0, Math.Min(value.Y, MaxScroll.Height)));
				if (_scrollPosition != p)
				{
					_scrollPosition = p;
					OnElementDirty();
				}
			}
		}

		/// <summary>Size of the scrolled content (empty: the root element's size).</summary>
		public virtual Size ScrollSize
		{
			get { return _scrollSize; }
			set { _scrollSize = value; }
		}

		/// <summary>Whether the content follows the scroll bar thumb while it is dragged.</summary>
		public virtual bool ScrollTrack
		{
			get { return _scrollTrack; }
			set { _scrollTrack = value; }
		}

		/// <summary>Distance the content moves for one wheel notch or arrow.</summary>
		public Size SmallChange { get; set; } = new Size(16, 16);

		private Size MaxScroll
		{
			get
			{
				Size content = _scrollSize.IsEmpty && _root != null ? _root.Size : _scrollSize;
				Size client = ClientSize;
				return new Size(Math.Max(0, content.Width - client.Width), Math.Max(0, content.Height - client.Height));
			}
		}
		#endregion

		#region layout and painting
		/// <summary>Suspends layout and painting until the matching EndUpdate.</summary>
		public void BeginUpdate()
		{
			_updating++;
		}

		public void EndUpdate()
		{
			if (_updating > 0 && --_updating == 0)
			{
				OnElementDirty();
			}
		}

		/// <summary>Called by the elements when they need a new layout.</summary>
		internal void OnElementDirty()
		{
			// sizes set while the tree is laid out must not ask for another paint
			if (_updating == 0 && !_inLayout)
				Invalidate();
		}

		/// <summary>Lays the root element out in the client area.</summary>
		public void PerformElementLayout()
		{
			if (_root == null || _updating > 0 || IsDisposed)
				return;
			using (Bitmap bmp = new Bitmap(1, 1))
			using (Graphics g = Graphics.FromImage(bmp))
			{
				g.TextRenderingHint = _textRenderingHint;
				PerformElementLayout(g);
			}
		}

		private void PerformElementLayout(Graphics g)
		{
			bool inLayout = _inLayout;
			_inLayout = true;
			try
			{
				LayoutRoot(g);
			}
			finally
			{
				_inLayout = inLayout;
			}
		}

		private void LayoutRoot(Graphics g)
		{
			int bw = BorderWidth;
			Rectangle area = new Rectangle(new Point(bw - _scrollPosition.X, bw - _scrollPosition.Y), AreaSize);
			// with AutoSize the control follows the root element in the AutoSizeElement dimensions
			// its Dock leaves free (a docked bar keeps its parent's width or height: following the
			// element there would resize it against the dock on every layout);
			// in the others (and without AutoSize) the root element takes the client size
			bool dockW = Dock == DockStyle.Top || Dock == DockStyle.Bottom || Dock == DockStyle.Fill;
			bool dockH = Dock == DockStyle.Left || Dock == DockStyle.Right || Dock == DockStyle.Fill;
			bool autoW = AutoSize && !dockW && (_autoSizeElement == AutoSizeElement.Width || _autoSizeElement == AutoSizeElement.Both);
			bool autoH = AutoSize && !dockH && (_autoSizeElement == AutoSizeElement.Height || _autoSizeElement == AutoSizeElement.Both);
			// the root's parent holds the client area, which a root that sizes to its parent takes;
			// the root of a view that does not follow it is laid out in it without being fixed to it
			// (a popup measures the root's own size before the view has one)
			_rootHost.SetSize(area.Size);
			if (autoW || autoH)
			{
				_root.Width = autoW ? -1 : area.Width;
				_root.Height = autoH ? -1 : area.Height;
				_root.Layout(g);
			}
			Size size = new Size(autoW ? _root.Width : area.Width, autoH ? _root.Height : area.Height);
			_root.SetBounds(g, new Rectangle(area.Location, size));
			if (autoW || autoH)
			{
				Size want = new Size(autoW ? size.Width + 2 * bw : Width, autoH ? size.Height + 2 * bw : Height);
				if (want != Size)
					Size = want;
			}
		}

		public override Size GetPreferredSize(Size proposedSize)
		{
			if (_root == null)
				return base.GetPreferredSize(proposedSize);
			if (_root.IsDirty)
				PerformElementLayout();
			int bw = BorderWidth;
			return new Size(_root.Width + 2 * bw, _root.Height + 2 * bw);
		}

		protected override void OnResize(EventArgs e)
		{
			if (_root != null)
				_root.SetDirty(false, false);
			base.OnResize(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			g.TextRenderingHint = _textRenderingHint;
			g.SmoothingMode = _smoothingMode;
			// an opaque control gets no OnPaintBackground from WinForms: the parts its elements
			// leave unpainted would show what was on the screen before
			if (GetStyle(ControlStyles.Opaque))
				OnPaintBackground(e);
			if (_root != null && _updating == 0)
			{
				// the host may have laid the root out at another size (the ribbon measures a tab at
				// its natural width): it is laid out again in the client area
				if (_root.IsDirty || _root.Bounds.Size.IsEmpty || _root.Bounds.Size != AreaSize)
					PerformElementLayout(g);
				_root.Render(g, _root.Bounds);
			}
			// the controls of elements that left the tree and were not put back leave the screen
			if (_removedControlHosts.Count > 0 && _updating == 0)
			{
				ControlHostElement[] removed = _removedControlHosts.ToArray();
				_removedControlHosts.Clear();
				foreach (ControlHostElement h in removed)
					h.HideIfRemoved(this);
			}
			if (_borderStyle != BorderStyle.None)
				ControlPaint.DrawBorder(g, ClientRectangle, SystemColors.ControlDark, _borderStyle == BorderStyle.FixedSingle ? ButtonBorderStyle.Solid : ButtonBorderStyle.Inset);
			base.OnPaint(e);
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			using (SolidBrush b = new SolidBrush(BackColor))
				e.Graphics.FillRectangle(b, ClientRectangle);
		}

		protected override void OnRightToLeftChanged(EventArgs e)
		{
			base.OnRightToLeftChanged(e);
			if (_root != null)
				_root.RightToLeft = RightToLeft == RightToLeft.Yes;
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			if (_root != null)
				_root.SetDirty(true, true);
		}

		/// <summary>DPI of the device the control is shown on.</summary>
		protected virtual int GetDeviceDpi()
		{
			if (!IsHandleCreated)
				return 96;
			using (Graphics g = CreateGraphics())
				return (int)Math.Round(g.DpiX);
		}
		#endregion

		#region mouse
		/// <summary>Whether the mouse pointer is over the control.</summary>
		protected virtual bool IsMouseInsideXView()
		{
			return ClientRectangle.Contains(PointToClient(Control.MousePosition));
		}

		/// <summary>Updates the hot elements for the current mouse position.</summary>
		public void CheckHover()
		{
			if (IsMouseInsideXView())
				UpdateHover(HitTest(PointToClient(Control.MousePosition)));
			else
				UpdateHover(null);
		}

		private void UpdateHover(Element e)
		{
			if (e == _hovered)
				return;
			_hovered = e;
			List<Element> chain = new List<Element>();
			for (Element p = e; p != null; p = p.Parent)
				chain.Add(p);
			foreach (Element old in _hotChain)
				if (!chain.Contains(old))
					old.OnMouseLeave(EventArgs.Empty);
			foreach (Element p in chain)
				if (!_hotChain.Contains(p) && p.IsEnabled)
					p.OnMouseEnter(EventArgs.Empty);
			_hotChain = chain;
			UpdateToolTip();
		}

		private void ClearHot()
		{
			foreach (Element old in _hotChain)
				old.OnMouseLeave(EventArgs.Empty);
			_hotChain.Clear();
			_hovered = null;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (_captured != null)
			{
				// the captured element stays hot only while the mouse is over it
				Rectangle r = GetBounds(_captured);
				_captured.IsHot = r.Contains(e.Location);
				_captured.OnMouseMove(e);
				return;
			}
			Element el = HitTest(e.Location);
			UpdateHover(el);
			if (el != null)
				el.OnMouseMove(e);
			Cursor c = null;
			for (Element p = el; p != null && c == null; p = p.Parent)
				c = p.RenderStyle.Cursor;
			Cursor = c ?? Cursors.Default;
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			if (_captured == null)
			{
				Element old = _hovered;
				UpdateHover(null);
				if (old != null)
					old.OnMouseLeaveHover(e);
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			HideToolTip();
			Element el = HitTest(e.Location);
			UpdateHover(el);
			if (el == null)
				return;
			for (Element p = el; p != null; p = p.Parent)
				if (p.IsFocusable)
				{
					FocusedElement = p;
					break;
				}
			_mouseDownElement = el;
			el.OnMouseDown(e);
			// the pressed element keeps the mouse until the button is released (a drag goes on
			// outside it), unless it took the capture itself
			_viewCaptured = _captured == null && e.Button == MouseButtons.Left;
			if (_viewCaptured)
				CapturedElement = el;
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			Element el = HitTest(e.Location);
			Element down = _mouseDownElement;
			_mouseDownElement = null;
			if (_captured != null)
			{
				Element c = _captured;
				c.OnMouseUp(e);
				if (_captured == c)
					CapturedElement = null;
				// a press and release on the same element that the view captured for it is a
				// click (a button that captured the mouse itself clicks in its own OnMouseUp)
				if (_viewCaptured && c == down && c == el)
					c.OnClick(e);
				// a pick in a drop-down closes (disposes) the popup that this view is in
				if (!IsDisposed)
					CheckHover();
				return;
			}
			if (el != null)
			{
				el.OnMouseUp(e);
				// a press and release on the same element that did not capture the mouse is a click
				if (el == down)
					el.OnClick(e);
			}
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			Element el = HitTest(e.Location);
			if (el != null)
				el.OnDoubleClick(e);
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			Element el = _captured ?? HitTest(e.Location);
			if (el != null && el.OnMouseWheel(e))
				return;
			if (_scrollBars == ScrollBars.Vertical || _scrollBars == ScrollBars.Both)
				ScrollPosition = new Point(_scrollPosition.X, _scrollPosition.Y - Math.Sign(e.Delta) * SmallChange.Height);
		}

		protected override void OnMouseCaptureChanged(EventArgs e)
		{
			base.OnMouseCaptureChanged(e);
			if (!Capture && _captured != null)
				CapturedElement = null;
		}
		#endregion

		#region keyboard
		protected override bool IsInputKey(Keys keyData)
		{
			if (_focused != null && _focused.IsInputKey(keyData))
				return true;
			return base.IsInputKey(keyData);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (!e.Handled && _focused != null)
				_focused.OnKeyDown(e);
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);
			if (!e.Handled && _focused != null)
				_focused.OnKeyPress(e);
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);
			if (!e.Handled && _focused != null)
				_focused.OnKeyUp(e);
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			if (_focused != null)
				_focused.OnLostFocus(e);
		}
		#endregion

		#region tooltips
		/// <summary>Whether the elements' tooltips are shown.</summary>
		[DefaultValue(false)]
		public bool ShowToolTips
		{
			get { return _showToolTips; }
			set
			{
				_showToolTips = value;
				if (!value)
					HideToolTip();
			}
		}

		/// <summary>The tooltip component of the control (created on first use).</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public C1SuperTooltipBase InnerTooltip
		{
			get
			{
				if (_innerTooltip == null)
					_innerTooltip = new XViewToolTip();
				return _innerTooltip;
			}
		}

		/// <summary>
		/// A tooltip component of the program that shows the elements' tooltips instead of the
		/// control's own (null: the control's own).
		/// </summary>
		[DefaultValue(null)]
		public C1SuperTooltipBase SuperTooltip
		{
			get { return _superTooltip; }
			set
			{
				if (_superTooltip != value)
				{
					C1SuperTooltipBase old = EffectiveTooltip;
					old.Hide();
					_superTooltip = value;
					_toolTipText = null;
					ResubscribeTooltip(old, EffectiveTooltip);
				}
			}
		}

		/// <summary>The tooltip that shows the elements' texts: SuperTooltip, else the control's own.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public C1SuperTooltipBase EffectiveTooltip
		{
			get { return _superTooltip ?? InnerTooltip; }
		}

		/// <summary>Moves event handlers when the effective tooltip changes.</summary>
		protected virtual void ResubscribeTooltip(C1SuperTooltipBase oldTooltip, C1SuperTooltipBase newTooltip)
		{
		}

		/// <summary>The tooltip text of the element under the mouse (or of its nearest parent that has one).</summary>
		private string GetToolTipText(Element e)
		{
			for (; e != null; e = e.Parent)
			{
				IToolTipElement te = e as IToolTipElement;
				string text = te != null ? te.ToolTipText : e is ButtonElement ? ((ButtonElement)e).ToolTipText : null;
				if (!string.IsNullOrEmpty(text))
					return text;
			}
			return null;
		}

		private void UpdateToolTip()
		{
			if (!_showToolTips)
				return;
			string text = GetToolTipText(_hovered);
			if (text == _toolTipText)
				return;
			_toolTipText = text;
			EffectiveTooltip.SetToolTipInt(this, text);
			if (!string.IsNullOrEmpty(text))
				EffectiveTooltip.RestartHover(this);
		}

		public void HideToolTip()
		{
			if (_superTooltip != null)
				_superTooltip.Hide();
			else if (_innerTooltip != null)
				_innerTooltip.Hide();
		}

		/// <summary>The tooltip component an XView creates for itself.</summary>
		private class XViewToolTip : C1SuperTooltipBase
		{
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_innerTooltip != null)
				{
					_innerTooltip.Dispose();
					_innerTooltip = null;
				}
				if (_root != null)
				{
					_root.FinalizeUIInternal();
					_root.SetHost(null);
				}
			}
			base.Dispose(disposing);
		}
	}
}
