using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using C1.Util.Win;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// The glow around a C1RibbonForm in its normal state: four thin topmost windows along the
	/// form's edges, painted in the ribbon style's glow colour (active or inactive) fading
	/// outwards. They follow the form's position and are shown and hidden with its state.
	/// </summary>
	internal class GlowManager : IDisposable
	{
		private readonly C1RibbonForm _form;
		private readonly GlowWindow[] _windows = new GlowWindow[4];
		private bool _visible;
		private bool _active = true;

		internal GlowManager(C1RibbonForm form)
		{
			_form = form;
		}

		/// <summary>Whether the glow windows are shown.</summary>
		internal bool Visible
		{
			get { return _visible; }
		}

		/// <summary>A show that waits for the form to become visible.</summary>
		internal bool PendingShow { get; set; }

		private static int GlowSize
		{
			get { return Util.Scale(8); }
		}

		internal void Show(bool active)
		{
			PendingShow = false;
			if (_form.IsDisposed)
				return;
			if (_windows[0] == null)
				for (int i = 0; i < _windows.Length; i++)
					_windows[i] = new GlowWindow((DockStyle)(i + 1));
			_visible = true;
			UpdatePosition();
			UpdateWindows(active);
			foreach (GlowWindow w in _windows)
				w.ShowBeside(_form);
		}

		internal void Hide()
		{
			PendingShow = false;
			if (!_visible)
				return;
			_visible = false;
			foreach (GlowWindow w in _windows)
				if (w != null)
					w.Hide();
		}

		/// <summary>Repaints the glow in the colour for the active or inactive form.</summary>
		internal void UpdateWindows(bool active)
		{
			_active = active;
			if (!_visible)
				return;
			Color color = _form.GetGlowColor(active);
			foreach (GlowWindow w in _windows)
				w.SetColor(color);
		}

		/// <summary>Places the four windows along the form's edges.</summary>
		internal void UpdatePosition()
		{
			if (!_visible)
				return;
			Rectangle b = _form.Bounds;
			int s = GlowSize;
			_windows[0].Bounds = new Rectangle(b.X - s, b.Y - s, b.Width + 2 * s, s);           // top
			_windows[1].Bounds = new Rectangle(b.X - s, b.Bottom, b.Width + 2 * s, s);          // bottom
			_windows[2].Bounds = new Rectangle(b.X - s, b.Y, s, b.Height);                      // left
			_windows[3].Bounds = new Rectangle(b.Right, b.Y, s, b.Height);                      // right
		}

		/// <summary>Puts the glow windows back right behind the form.</summary>
		internal void BringToFront()
		{
			if (!_visible)
				return;
			foreach (GlowWindow w in _windows)
				Win32.SetWindowPos(w.Handle, _form.Handle, 0, 0, 0, 0, Win32.SWP_NOMOVE | Win32.SWP_NOSIZE | Win32.SWP_NOACTIVATE);
		}

		public void Dispose()
		{
			for (int i = 0; i < _windows.Length; i++)
			{
				if (_windows[i] != null)
				{
					_windows[i].Dispose();
					_windows[i] = null;
				}
			}
			_visible = false;
		}

		/// <summary>One edge of the glow: fades from the colour at the form's side to the background outside.</summary>
		private class GlowWindow : Form
		{
			private readonly DockStyle _side;
			private Color _color;

			internal GlowWindow(DockStyle side)
			{
				_side = side == DockStyle.Fill ? DockStyle.Right : side;
				FormBorderStyle = FormBorderStyle.None;
				ShowInTaskbar = false;
				StartPosition = FormStartPosition.Manual;
				SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
			}

			protected override bool ShowWithoutActivation
			{
				get { return true; }
			}

			protected override CreateParams CreateParams
			{
				get
				{
					CreateParams cp = base.CreateParams;
					cp.ExStyle |= (int)(Win32.WS_EX_TOOLWINDOW | Win32.WS_EX_NOACTIVATE);
					return cp;
				}
			}

			internal void ShowBeside(Form form)
			{
				if (Owner != form)
					Owner = form;
				Rectangle b = Bounds;
				Win32.SetWindowPos(Handle, form.Handle, b.X, b.Y, b.Width, b.Height, Win32.SWP_NOACTIVATE | Win32.SWP_SHOWWINDOW);
				if (!Visible)
					Visible = true;
			}

			internal void SetColor(Color color)
			{
				if (_color != color)
				{
					_color = color;
					Invalidate();
				}
			}

			protected override void OnPaint(PaintEventArgs e)
			{
				Rectangle r = ClientRectangle;
				if (r.Width <= 0 || r.Height <= 0)
					return;
				Color outside = BackColor;
				// The gradient runs from the form's edge (full colour) outwards.
				float angle = _side == DockStyle.Top ? 270f : _side == DockStyle.Bottom ? 90f : _side == DockStyle.Left ? 180f : 0f;
				using (LinearGradientBrush brush = new LinearGradientBrush(r, Color.FromArgb(255, _color), outside, angle))
					e.Graphics.FillRectangle(brush, r);
			}
		}
	}
}
