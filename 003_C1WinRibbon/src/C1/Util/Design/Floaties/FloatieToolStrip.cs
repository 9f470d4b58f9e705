#pragma warning disable 1591
using System.Windows.Forms;

namespace C1.Util.Design.Floaties
{
	/// <summary>
	/// The tool strip of a floatie. The floatie is never activated, so a click on the strip acts
	/// at once (as on an active window) instead of being spent on activation.
	/// </summary>
	internal class FloatieToolStrip : ToolStrip
	{
		private const int WM_MOUSEACTIVATE = 0x0021;
		private const int MA_ACTIVATE = 1;

		protected override void WndProc(ref Message m)
		{
			base.WndProc(ref m);
			if (m.Msg == WM_MOUSEACTIVATE && m.Result == (System.IntPtr)2 /* MA_ACTIVATEANDEAT */)
				m.Result = (System.IntPtr)MA_ACTIVATE;
		}
	}
}
