using System;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Drawing;
using C1.Util.Win;

namespace C1.Win.SplitContainer
{
  /// <summary>
  /// Topmost, non-activating layered popup filled with one colour; it is created hidden and is
  /// shown over the container while the splitter is dragged.
  /// </summary>
  internal class SplitterWindow : Control
	{
    private Color _color;
    private byte _alpha;
    private static readonly bool s_popup = Environment.OSVersion.Platform == PlatformID.Win32NT;

    public SplitterWindow(Color color, double opacity)
    {
      _color = color;
      // Opacity is expected in 0..1; for example 0.5 gives an alpha of 128 for the whole window.
      _alpha = (byte)Math.Round(opacity * 255);

      SetStyle(ControlStyles.Selectable, false);
      SetStyle(ControlStyles.AllPaintingInWmPaint, true);
      SetStyle(ControlStyles.UserPaint, true);
      // With Opaque and AllPaintingInWmPaint set, the background is never erased separately, so
      // OnPaint's Clear is the only drawing and the overlay does not flicker.
      SetStyle(ControlStyles.Opaque, true);

      Visible = false;
		}

    protected override void OnPaint(PaintEventArgs e)
    {
      e.Graphics.Clear(_color);
    }

    /// <summary>
    /// The screen bounds of the window. Without user32 (Mono) the popup style is not honoured and
    /// the window is a child of the container, so they are set in the container's coordinates.
    /// </summary>
    public new Rectangle Bounds
    {
      get { return base.Bounds; }
      set { base.Bounds = s_popup || Parent == null ? value : Parent.RectangleToClient(value); }
    }

    protected override void OnParentChanged(EventArgs e)
    {
      base.OnParentChanged(e);
      if (!s_popup && Parent != null)
      {
        // The bounds set before the parent are screen bounds; as a child it goes in front of the
        // panels.
        base.Bounds = Parent.RectangleToClient(base.Bounds);
        BringToFront();
      }
    }

		#region Win32 Code

    protected override CreateParams CreateParams
    {
      [SecurityPermission(SecurityAction.LinkDemand)]
      get
      {
        CreateParams cp = base.CreateParams;

        // WS_POPUP
        cp.Style = unchecked((int)0x80000000);
        // extended styles
        // WS_EX_NOACTIVATE | WS_EX_LAYERED | WS_EX_TOPMOST
        cp.ExStyle = 0x08080008;
        cp.ClassStyle = Win32.CS_SAVEBITS;

        return cp;
      }
    }

    protected override void OnHandleCreated(EventArgs e)
    {
      base.OnHandleCreated(e);

      // Layered attributes need a window handle, so they are applied here; they must be applied
      // again whenever the handle is recreated.
      Win32.SetLayeredWindowAttributes(Handle, 0, _alpha, Win32.LWA_ALPHA);
    }

    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
    protected override void WndProc(ref Message m)
    {
      if (m.Msg == Win32.WM_ERASEBKGND)
      {
        // Report the background as erased so that Windows skips its own erase; OnPaint fills the
        // whole client area anyway.
        m.Result = new IntPtr(1);
      }
      else
      {
        base.WndProc(ref m);
      }
    }

		#endregion
	}
}
