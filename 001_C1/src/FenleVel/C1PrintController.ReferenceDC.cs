using System;
using System.Drawing;

using C1.Util.Win;

namespace C1.FenleVel
{
	public partial class C1PrintController
	{
		/// <summary>
		/// Creates the reference DC against which the page metafiles are recorded: the DC of the
		/// best printer (at least 300 dpi, see <see cref="PrinterUtil.FindBestPrinter(float, out float, out IntPtr, out string)"/>)
		/// with its physical offset, else a DC compatible with the screen. The caller deletes it.
		/// </summary>
		private static IntPtr CreateBestReferenceDC(ref Point offset, ref PointF dpi)
		{
			float printerDpi;
			IntPtr dc;
			string printerName;
			PrinterUtil.FindBestPrinter(300, out printerDpi, out dc, out printerName);
			if (dc != IntPtr.Zero)
			{
				offset = new Point(Win32.GetDeviceCaps(dc, Win32.PHYSICALOFFSETX), Win32.GetDeviceCaps(dc, Win32.PHYSICALOFFSETY));
			}
			else
			{
				dc = Win32.CreateCompatibleDC(IntPtr.Zero);
				offset = Point.Empty;
			}
			dpi = PrinterUtil.GetDcDpi(dc);
			return dc;
		}
	}
}
