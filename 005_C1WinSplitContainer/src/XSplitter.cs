/*
 * Base for the draggable bars between panels. A left press asks the subclass whether resizing is
 * possible and, if so, enters resize mode. Moves with the left button held then call UpdatePos. A
 * left release, or a move after the button was let go, calls StopResizeMode. When the panel does
 * not resize while dragging, a SplitterWindow placed in screen coordinates shows where the bar is
 * going, and RcX and RcY shift it.
 */
using System.Windows.Forms;
using System.Drawing;
using C1.Util.Win;

namespace C1.Win.SplitContainer
{
	internal abstract class XSplitter : C1.Framework.RowPanel
	{
		private Rectangle _rc;
		private C1SplitterPanel _panel;
		private SplitterWindow _sw;
		private bool _resizeMode;
		internal Point _startPt;

		internal XSplitter(C1SplitterPanel panel)
		{
			_panel = panel;
			HitTestable = true;
		}

        internal C1SplitterPanel Panel
		{
			get
			{
				return _panel;
			}
		}
		protected C1SplitContainer SplitContainer
		{
			get
			{
				return _panel.SplitContainer;
			}
		}
		internal bool ResizeMode
		{
			get
			{
				return _resizeMode;
			}
		}
		internal int RcX
		{
			get
			{
				return _rc.X;
			}
			set
			{
				// The window moves only when it exists and the coordinate actually changes, so
				// without feedback these setters do nothing.
				if (_sw != null && _rc.X != value)
				{
					_rc.X = value;
					_sw.Bounds = _rc;
				}
			}
		}
		internal int RcY
		{
			get
			{
				return _rc.Y;
			}
			set
			{
				if (_sw != null && _rc.Y != value)
				{
					_rc.Y = value;
					_sw.Bounds = _rc;
				}
			}
		}
		internal abstract void ApplyTheme(ScTheme theme);

		public override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button == MouseButtons.Left)
			{ // left button only
				if (this.PrepareResizeMode())
				{
					this.StartResizeMode(e.Location);
				}
			}
		}
		public override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (_resizeMode)
			{
				if (e.Button != MouseButtons.Left)
				{ // the mouse button might be pressed outside the container
					this.StopResizeMode(e.Location);
					return;
				}
				this.UpdatePos(e.Location);
			}
		}
		public override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (_resizeMode && e.Button == MouseButtons.Left)
			{ // left button only
				this.StopResizeMode(e.Location);
			}
		}
		public override void RenderContent(Graphics g, Rectangle r)
		{
			base.RenderContent(g, r);

			// clip
			Region oldClip = g.Clip;
			g.IntersectClip(r);

			// Painting of the bar is handed to the panel's DrawSplitter event, with the clip
			// narrowed to r. The flag passed in tells handlers whether the panel is left or right
			// docked.
			_panel.RaiseDrawSplitter(new DrawSplitterEventArgs(g, r, _panel.LeftRightDocked));

			g.Clip = oldClip;
		}
		protected virtual void StartResizeMode(Point pt)
		{
			_resizeMode = true;
			_startPt = pt;
			if (!_panel.ResizeWhileDragging)
			{
				C1SplitContainer sc = SplitContainer;
				// The feedback rectangle is the bar's bounds converted to screen coordinates. It
				// is kept in _rc so that RcX and RcY can move it later.
				_rc = sc.GetBounds(this);
				_rc = sc.RectangleToScreen(_rc);
				_sw = new SplitterWindow(sc.SplitterMovingColor, sc.SplitterMovingOpacity);
				_sw.Bounds = _rc;
				_sw.Parent = sc;
				_sw.Visible = true;
			}
		}
		/// <summary>
		/// Disposes any feedback window and leaves resize mode. The subclasses call this first and
		/// then apply the final size.
		/// </summary>
		protected virtual void StopResizeMode(Point pt)
		{
			if (_sw != null)
			{
				_sw.Dispose();
				_sw = null;
			}
			_resizeMode = false;
		}
		protected abstract void UpdatePos(Point pt);
		protected abstract bool PrepareResizeMode();
	}
} // C1.Win.SplitContainer
