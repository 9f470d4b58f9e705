using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Util.Win;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// A small topmost window that shows the key tip of one element while key tips are on. The
	/// KeyTipService keeps a pool of them: PrepareTip sets one up for an element, ShowNoActivate
	/// shows it without taking the activation from the form.
	/// </summary>
	internal class KeyTipWindow : Form
	{
		private readonly IKeyTipControl _keyTipControl;
		private IKeyTipOwner _owner;
		private string _keyTip = string.Empty;
		private bool _keyTipEnabled;
		private Color _textColor;

		internal KeyTipWindow(IKeyTipControl keyTipControl)
		{
			_keyTipControl = keyTipControl;
			FormBorderStyle = FormBorderStyle.None;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			TopMost = true;
			// A tip takes no input: disabled, it can never take the focus (and the activation)
			// from the form whose keys it shows, where the platform ignores ShowWithoutActivation.
			Enabled = false;
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
		}

		/// <summary>The element whose key tip this window shows.</summary>
		internal new IKeyTipOwner Owner
		{
			get { return _owner; }
		}

		internal string KeyTip
		{
			get { return _keyTip; }
		}

		/// <summary>False for a disabled element: its tip is shown dimmed and does not act.</summary>
		internal bool KeyTipEnabled
		{
			get { return _keyTipEnabled; }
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
				cp.ExStyle |= (int)(Win32.WS_EX_TOOLWINDOW | Win32.WS_EX_NOACTIVATE | Win32.WS_EX_TOPMOST);
				return cp;
			}
		}

		/// <summary>
		/// Sizes the window for the tip text and places it where the element wants it (in screen
		/// coordinates). Returns false when the element is not on screen.
		/// </summary>
		internal bool PrepareTip(IKeyTipOwner owner, string keyTip, bool enabled)
		{
			Element element = owner as Element;
			XView host = element != null ? element.HostControl : null;
			if (host == null || !element.IsVisible || !host.Visible || !host.IsHandleCreated)
				return false;

			_owner = owner;
			_keyTip = keyTip;
			_keyTipEnabled = enabled;

			RibbonStyle rs = _keyTipControl.RibbonStyle;
			Font = rs.FontSet[StyleFont.Text].GetFont(((Control)_keyTipControl).Font);
			BackColor = rs.ColorSet[StyleColor.KeyTipBackground].MakeOpaque();
			_textColor = rs.ColorSet[StyleColor.KeyTipText];
			if (!enabled)
				_textColor = ControlPaint.Light(_textColor, 0.5f);

			Size text = TextRenderer.MeasureText(keyTip, Font, Size.Empty, TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding);
			Size size = new Size(Math.Max(text.Width + Util.Scale(6), text.Height + Util.Scale(2)), text.Height + Util.Scale(2));
			Rectangle rc = host.RectangleToScreen(host.GetBounds(element));
			Point location = owner.GetLocation(size, rc);
			Bounds = new Rectangle(location, size);
			Invalidate();
			return true;
		}

		/// <summary>Shows the window on top without activating it.</summary>
		internal void ShowNoActivate()
		{
			Rectangle b = Bounds;
			Win32.SetWindowPos(Handle, Win32.HWND_TOPMOST, b.X, b.Y, b.Width, b.Height,
				Win32.SWP_NOACTIVATE | Win32.SWP_SHOWWINDOW);
			if (!Visible)
				Visible = true;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			Rectangle r = ClientRectangle;
			using (Pen pen = new Pen(_textColor))
				g.DrawRectangle(pen, 0, 0, r.Width - 1, r.Height - 1);
			TextRenderer.DrawText(g, _keyTip, Font, r, _textColor,
				TextFormatFlags.NoPrefix | TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
		}
	}
}
