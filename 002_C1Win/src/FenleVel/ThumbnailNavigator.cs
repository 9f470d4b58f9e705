/*
 * Draws a box with a small resize handle over a host control to show a view's visible area, and
 * turns mouse drags on it into zoom and pan requests. The box's rectangle is asked for through the
 * UpdateVisibleArea delegate, and the Zoom and Pan delegates ask the owner to change the view.
 * Drawing uses XOR, so drawing a region twice removes it; _region records what is currently on
 * screen so the next erase undoes exactly that. A drag runs as BeginMouseOp, any number of
 * UpdateMouseOp calls, then EndMouseOp.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Util.Win;
using System.ComponentModel;

namespace C1.Win.FenleVel
{
	/// <summary>
	/// Helper class for implementing thumbnail-like UI element.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ThumbnailNavigator
	{
		[EditorBrowsable(EditorBrowsableState.Never)]
		public delegate void UpdateVisibleAreaEventHandler(object sender, UpdateVisibleAreaEventArgs e);
		[EditorBrowsable(EditorBrowsableState.Never)]
		public UpdateVisibleAreaEventHandler UpdateVisibleArea;

		[EditorBrowsable(EditorBrowsableState.Never)]
		public class UpdateVisibleAreaEventArgs : EventArgs
		{
			[EditorBrowsable(EditorBrowsableState.Never)]
			public Rectangle VisibleArea = Rectangle.Empty;

			public UpdateVisibleAreaEventArgs()
			{
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
        public delegate void ZoomEventHandler(object sender, ZoomEventArgs e);
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ZoomEventHandler Zoom;
        
        [EditorBrowsable(EditorBrowsableState.Never)]
        public class ZoomEventArgs : EventArgs
        {
            [EditorBrowsable(EditorBrowsableState.Never)]
            public double ZoomQ = 1;

            [EditorBrowsable(EditorBrowsableState.Never)]
            public ZoomEventArgs(double zoomQ)
            {
                ZoomQ = zoomQ;
            }
        }

		[EditorBrowsable(EditorBrowsableState.Never)]
		public delegate void PanEventHandler(object sender, PanEventArgs e);
		[EditorBrowsable(EditorBrowsableState.Never)]
		public PanEventHandler Pan;
		
		[EditorBrowsable(EditorBrowsableState.Never)]
		public class PanEventArgs : EventArgs
		{
			[EditorBrowsable(EditorBrowsableState.Never)]
			public Point Offset = Point.Empty;

			[EditorBrowsable(EditorBrowsableState.Never)]
			public PanEventArgs(Point offset)
			{
				Offset = offset;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public enum Op
		{
			None,
			Zoom,
			Pan
		}
        private Control _host;
		private Rectangle _viewbox = Rectangle.Empty;
		/// <summary>
		/// Area currently XOR-drawn on the host. It must match the screen, or the next erase leaves
		/// or adds stray pixels.
		/// </summary>
		private Region _region = new Region(Rectangle.Empty);
		private Point _clientLocation = Point.Empty;
		private Op _op;
		private Point _panOrigin = Point.Empty;
		private Color _boxColor = Color.SpringGreen;
		private const int c_resizerSide = 6;
		private const int c_r2XorPen = 7;
		/// <summary>
		/// Clamp bounds for pan drags. They tighten when the view stops following the mouse and are
		/// reset to the full int range at the start and end of each drag.
		/// </summary>
		private int _panMinX = int.MinValue, _panMinY = int.MinValue, _panMaxX = int.MaxValue, _panMaxY = int.MaxValue;
		private bool _immediateZoom;

		[EditorBrowsable(EditorBrowsableState.Never)]
		public Op OpInProgress
		{
			get
			{
				return _op; 
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public Color BoxColor
		{
			get 
			{ 
				return _boxColor;
			}
			set 
			{
				_boxColor = value;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ImmediateZoom
		{
			get
			{
				return _immediateZoom;
			}
			set
			{
				_immediateZoom = value;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public ThumbnailNavigator(Control host)
		{
			_host = host;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Clear()
		{
			_viewbox = Rectangle.Empty;
			// Forgets the drawn region without touching the screen, so anything still drawn is not
			// erased later.
			_region.MakeEmpty();
			_clientLocation = Point.Empty;
			_op = Op.None;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Refresh(Point location)
		{
			using (Graphics g = _host.CreateGraphics())
			{
				_erase(g);
				_update(_recalcViewbox(), location);
				_draw(g);
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void UpdateClientLocation(Point newLocation)
		{
			// Shifts the stored box and region by the change in location without redrawing,
			// keeping them aligned with what was drawn.
			int dx = newLocation.X - _clientLocation.X;
			int dy = newLocation.Y - _clientLocation.Y;
			if (dx != 0 || dy != 0)
			{
				_viewbox.Offset(dx, dy);
				_region.Translate(dx, dy);
				_clientLocation.Offset(dx, dy);
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ClientPaint(Graphics g, Point location)
		{
			// During a drag the dragged box is kept instead of asking the owner again; the box is
			// drawn after the paint either way.
			if (_op == Op.None)
				_update(_recalcViewbox(), location);
			_draw(g);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ClientInvalidated(InvalidateEventArgs e)
		{
			// Invalidated parts are repainted without the box, so they leave the record; otherwise
			// the next XOR erase would draw a fragment there.
			_region.Exclude(e.InvalidRect);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public Op HitTest(Point clientPt)
		{
			// The handle is tested first because it overlaps the box's bottom-right corner, so a
			// point there starts a zoom rather than a pan.
			if (_isPointOverResizer(clientPt))
				return Op.Zoom;
			else if (_isPointOverViewBox(clientPt))
				return Op.Pan;
			else
				return Op.None;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void BeginMouseOp(int x, int y)
		{
			Point a = new Point(x, y);
			_op = HitTest(a);
			if (_op == Op.Pan)
				_panOrigin = a;
			_resetPanLimits();
		}

		private void _resetPanLimits()
		{
			_panMinX = int.MinValue;
			_panMinY = int.MinValue;
			_panMaxX = int.MaxValue;
			_panMaxY = int.MaxValue;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void UpdateMouseOp(int x, int y, Rectangle thumbnail, Control host)
		{
			if (_op == Op.None)
				return;
			Rectangle newViewBox = Rectangle.Empty;
			if (_op == Op.Zoom)
			{
				// Keeps the dragged corner inside the thumbnail and at least 12 pixels from the
				// box's top-left corner, so the box never collapses to zero or negative size.
				x = Math.Max(x, this._viewbox.X + 12);
				x = Math.Min(x, thumbnail.Right);
				y = Math.Max(y, this._viewbox.Y + 12);
				y = Math.Min(y, thumbnail.Bottom);

				Size     viewSize = new Size(x - this._viewbox.X, y - this._viewbox.Y);
				
				// Provide both "immediate" zooming, as well as
				// "pending" zoom (until the mouse operation ends).
				if (this.ImmediateZoom)
				{
					// Immediate mode zooms the owner on every move, using the ratio of its current
					// visible size to the dragged size, and then re-reads the box. Otherwise only
					// a pending box is drawn until EndMouseOp.
					if (this.Zoom != null)
						this.Zoom(this, new ZoomEventArgs(s_calcZoom(this._recalcViewbox().Size, viewSize)));
					newViewBox = this._recalcViewbox();
				}
				else
				{
					newViewBox = new Rectangle(this._viewbox.Location, viewSize);
				}
			}
			else if (_op == Op.Pan)
			{
				// Applies limits learned earlier in this drag. The origin then advances by the
				// delta, so each Pan event carries only the movement since the previous call.
				x = Math.Max(Math.Min(x, _panMaxX), _panMinX); 
				y = Math.Max(Math.Min(y, _panMaxY), _panMinY);
				int dx = x - _panOrigin.X;
				int dy = y - _panOrigin.Y;
				_panOrigin.Offset(dx, dy);
				if (Pan != null)
				{
					Pan(this, new PanEventArgs(new Point(dx, dy)));
				}
				// If the re-read box is narrower or shorter, it was clipped at an edge, so the
				// current coordinate becomes the limit in the direction of travel. For example,
				// dragging right with a shrinking width sets _panMaxX to x.
				newViewBox = _recalcViewbox();

				// restrict movement along invisible axis
				if (newViewBox.Width < _viewbox.Width)
				{
					if (dx < 0)
						_panMinX = x;
					else
						_panMaxX = x;
				}
				if (newViewBox.Height < _viewbox.Height)
				{
					if (dy < 0)
						_panMinY = y;
					else
						_panMaxY = y;
				}
			}
			using (Graphics g = host.CreateGraphics())
			{
				_redraw(g, newViewBox, _clientLocation);
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void EndMouseOp(int x, int y, bool cancel, Control host)
		{
			if (!cancel)
			{
				switch (_op)
				{
					case Op.Zoom:
						// A pending zoom is applied once, using the owner's visible size against
						// the box left by the drag. Cancelling skips it but still ends the drag
						// and redraws.
						if (this.Zoom != null && !this.ImmediateZoom)
						{
							this.Zoom(this, new ZoomEventArgs(s_calcZoom(this._recalcViewbox().Size, this._viewbox.Size)));
						}
						break;
					case Op.Pan:
						break;
				}
			}
			_resetPanLimits();
			_op = Op.None;
			using (Graphics g = host.CreateGraphics())
			{
				_redraw(g, _recalcViewbox(), _clientLocation);
			}
		}

        
		private static double s_calcZoom(Size orig, Size current)
		{
            // Takes the smaller axis ratio: original 100x80 dragged to 50x20 gives 2 and 4, so 2.
            double zoomW    = Math.Abs(((double)orig.Width)  / current.Width);
            double zoomH    = Math.Abs(((double)orig.Height) / current.Height);
            
            return Math.Min(zoomW, zoomH);
        }

		private void _erase(Graphics g)
		{
			if (!_region.IsEmpty(g))
			{
				s_drawReversibleRgn(g, _region, _boxColor);
				_region.MakeEmpty();
			}
		}

		private void _redraw(Graphics g, Rectangle newViewBox, Point location)
		{
			_erase(g);
			_update(newViewBox, location);
			_draw(g);
		}

		private void _update(Rectangle newViewBox, Point location)
		{
			_viewbox = newViewBox;
			_clientLocation = location;
		}

		private void _draw(Graphics g)
		{
			// Builds a 2-pixel ring straddling the box edge plus a 6-pixel square at the outer
			// bottom-right. For example, box (10,10,100,50) gives outer (9,9,102,52) and handle
			// (105,55,6,6). It is one region, so overlaps are XOR-drawn only once.
			Rectangle outer = _viewbox;
			outer.Inflate(1, 1);
			Rectangle inner = _viewbox;
			inner.Inflate(-1, -1);
			_region.MakeEmpty();
			_region.Union(outer);
			_region.Exclude(inner);
			_region.Union(_calcResizerRect(outer));
			if (!_region.IsEmpty(g))
				s_drawReversibleRgn(g, _region, _boxColor);
		}

		private Rectangle  _recalcViewbox()
		{
            if (this.UpdateVisibleArea != null)
            {
                UpdateVisibleAreaEventArgs a = new UpdateVisibleAreaEventArgs();
                this.UpdateVisibleArea(this, a);
                return a.VisibleArea;
            }
            else
                return Rectangle.Empty;
		}

		private Rectangle _calcResizerRect(Rectangle viewBox)
		{
			return new Rectangle(viewBox.Right - c_resizerSide, viewBox.Bottom - c_resizerSide, c_resizerSide, c_resizerSide);
		}

		private bool _isPointOverResizer(Point pt)
		{
			Rectangle r = _calcResizerRect(_viewbox);
			// Enlarges the 6-pixel handle to a 10-pixel hit area.
			r.Inflate(2, 2);
			return r.Contains(pt);
		}

		private bool _isPointOverViewBox(Point pt)
		{
			return _viewbox.Contains(pt);
		}

		private static void s_drawReversibleRgn(Graphics g, Region rgn, Color c)
		{
            // Fills through raw GDI with the XOR mix, restores the previous mix mode before
            // releasing the device context, and deletes the brush and releases both handles.
            IntPtr hRgn = rgn.GetHrgn(g);
            IntPtr hdc = g.GetHdc();
			int r2 = Win32.SetROP2(hdc, c_r2XorPen);
            IntPtr hbrush = Win32.CreateSolidBrush(Win32.ColorToWin32(c));
            Win32.FillRgn(hdc, hRgn, hbrush);
			Win32.DeleteObject(hbrush);
			Win32.SetROP2(hdc, r2);
			g.ReleaseHdc(hdc);
			rgn.ReleaseHrgn(hRgn);
		}
	}
}
