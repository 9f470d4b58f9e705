using System;
using System.Windows.Forms;

namespace C1.Win.SplitContainer
{
	internal static partial class ScUtil
	{
		/// <summary>
		/// Tells whether the mouse pointer is over the client area of the window with the given handle.
		/// </summary>
		internal static bool IsMouseInWindow(IntPtr hWnd)
		{
			Control c = Control.FromHandle(hWnd);
			return c != null && c.RectangleToScreen(c.ClientRectangle).Contains(Control.MousePosition);
		}
	}
}
