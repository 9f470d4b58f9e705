using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;

using C1.Util.Win;

namespace C1.FenleVel
{
	public static partial class PrinterUtil
	{
		#region Best printer

		/// <summary>
		/// Checks the printer for the search of the best printer: its DC must support BitBlt and
		/// have equal horizontal and vertical dpi, at least <paramref name="minDpi"/> and more
		/// than <paramref name="printerDpi"/>. If so, the DC held in <paramref name="printerDc"/>
		/// is replaced by the printer's one; else the printer's DC is deleted.
		/// </summary>
		private static bool CheckBestPrinter(string printerName, float minDpi, ref float printerDpi, ref IntPtr printerDc)
		{
			IntPtr dc = CreatePrinterIC(printerName);
			if (dc == IntPtr.Zero)
				return false;
			PointF dpi = GetDcDpi(dc);
			if ((Win32.GetDeviceCaps(dc, 38 /* RASTERCAPS */) & Win32.RC_BITBLT) == 0
				|| dpi.X != dpi.Y || dpi.X < minDpi || dpi.X <= printerDpi)
			{
				Win32.DeleteDC(dc);
				return false;
			}
			if (printerDc != IntPtr.Zero)
				Win32.DeleteDC(printerDc);
			printerDc = dc;
			printerDpi = dpi.X;
			return true;
		}

		/// <summary>
		/// Returns the printer of the list with the highest dpi at or above <paramref name="minDpi"/>;
		/// if none, the outputs are 0, IntPtr.Zero and null.
		/// </summary>
		private static void FindBestPrinter(IEnumerable<string> printers, float minDpi, out float printerDpi, out IntPtr printerDc, out string printerName)
		{
			printerDpi = 0;
			printerDc = IntPtr.Zero;
			printerName = null;
			if (printers == null)
				return;
			foreach (string name in printers)
			{
				if (CheckBestPrinter(name, minDpi, ref printerDpi, ref printerDc))
					printerName = name;
			}
		}

		/// <summary>
		/// Finds the best printer supporting minimal DPI.
		/// </summary>
		/// <param name="minDpi">Minimal DPI which should be supported by the printer.</param>
		/// <param name="printerDpi">Output parameter : printer DPI.</param>
		/// <returns>Best supported printer name, or null.</returns>
		public static string FindBestPrinter(float minDpi, out float printerDpi)
		{
			IntPtr printerDc;
			string printerName;
			FindBestPrinter(minDpi, out printerDpi, out printerDc, out printerName);
			if (printerDc != IntPtr.Zero)
				Win32.DeleteDC(printerDc);
			return printerName;
		}

		#endregion

		#region Printer parameters

		/// <summary>
		/// Gets the default page settings of a printer. Paper sizes are in tenths of a millimetre:
		/// <paramref name="paperWidth"/> gets the length of the paper (its vertical side in
		/// portrait) and <paramref name="paperHeight"/> its width, the order in which the callers
		/// read them (they swap the two for portrait). Returns false if the printer is not valid.
		/// </summary>
		internal static bool GetPrinterParams(string printerName, ref bool color, ref PaperKind paperKind, ref int paperWidth, ref int paperHeight,
			ref bool landscape, ref PrinterResolutionKind quality, ref int resolutionX, ref int resolutionY,
			ref PaperSourceKind paperSourceKind, ref int paperSourceRawKind)
		{
			try
			{
				PrinterSettings ps = new PrinterSettings();
				ps.PrinterName = printerName;
				if (!ps.IsValid)
					return false;
				PageSettings pgs = ps.DefaultPageSettings;
				color = pgs.Color;
				landscape = pgs.Landscape;
				// PaperSize is in hundredths of an inch.
				paperKind = pgs.PaperSize.Kind;
				paperWidth = (int)Math.Round(pgs.PaperSize.Height * 2.54);
				paperHeight = (int)Math.Round(pgs.PaperSize.Width * 2.54);
				quality = pgs.PrinterResolution.Kind;
				resolutionX = pgs.PrinterResolution.X;
				resolutionY = pgs.PrinterResolution.Y;
				paperSourceKind = pgs.PaperSource.Kind;
				paperSourceRawKind = pgs.PaperSource.RawKind;
				return true;
			}
			catch (Exception)
			{
				// the printer can't be queried (e.g. no print system)
				return false;
			}
		}

		#endregion
	}
}
