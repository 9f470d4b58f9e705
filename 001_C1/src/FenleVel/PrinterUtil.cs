using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Runtime.InteropServices;

using C1.FenleVel;
using C1.Util.Win;

namespace C1.FenleVel
{
#pragma warning disable 1591 // Missing XML comment for publicly visible type or member
	/// <summary>
	/// Contains helper methods for printer selection.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public static partial class PrinterUtil
	{
		#region Printer helper methods

		private static List<string> GetPrinters(int mask)
		{
			uint structSize;
			int flags;
			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
			{
				// Level 4 on NT and level 5 on older platforms. In both layouts the first field is
				// the printer name pointer, which is the only field read below.
				flags = 4;
				if (IntPtr.Size == 8)
				{
					// sizeof(PRINTER_INFO_4) = 2 * 8 + 4 + 4 (padding)
					structSize = (uint)IntPtr.Size * 2 + (uint)Marshal.SizeOf(typeof(int)) + 4;
				}
				else
				{
					// sizeof(PRINTER_INFO_4) = 2 * 4 + 4
					structSize = (uint)IntPtr.Size * 2 + (uint)Marshal.SizeOf(typeof(int));
				}
			}
			else
			{
				flags = 5;
				// sizeof(PRINTER_INFO_5) = 2 * 4 + 3 * 4
				structSize = (uint)IntPtr.Size * 2 + (uint)Marshal.SizeOf(typeof(int)) * 3;
			}

			IntPtr ptr = IntPtr.Zero;
			try
			{
				int needed, returned;
				// The first call only asks for the required buffer size. When nothing matches the
				// mask, the method returns null, not an empty list.
				Win32.EnumPrinters(mask, null, flags, IntPtr.Zero, 0, out needed, out returned);
				if (needed <= 0)
					return null;

				ptr = Marshal.AllocCoTaskMem(needed);

				if (!Win32.EnumPrinters(mask, null, flags, ptr, needed, out needed, out returned))
					return null;

				if (returned <= 0)
					return null;

				List<string> printers = new List<string>();

				for (int i = 0; i < returned; i++)
				{
					// Reads the printer name pointer at the start of element i, using the computed
					// stride.
					IntPtr pPtr = Marshal.ReadIntPtr((IntPtr)((long)ptr + i * (long)structSize));
					printers.Add(Marshal.PtrToStringAuto(pPtr));
				}
				return printers;
			}
			finally
			{
				// Runs on every early return too. FreeCoTaskMem is a no-op for IntPtr.Zero, which
				// covers the paths that return before allocating.
				Marshal.FreeCoTaskMem(ptr);
			}
		}

		/// <summary>
		/// On success the caller owns printerDc and must delete it. On any failure the DC is
		/// deleted here and printerDc is IntPtr.Zero.
		/// </summary>
		private static bool CheckPrinter(string printerName, float dpi, out IntPtr printerDc)
		{
			printerDc = CreatePrinterIC(printerName);
			if (printerDc == IntPtr.Zero)
				return false;

			// Printers without BitBlt support in their raster capabilities are rejected.
			if ((Win32.GetDeviceCaps(printerDc, 38 /* RASTERCAPS */) & Win32.RC_BITBLT) == 0)
			{
				Win32.DeleteDC(printerDc);
				printerDc = IntPtr.Zero;
				return false;
			}

			PointF printerDpi = GetDcDpi(printerDc);
			// Both axes must be equal and must match the requested dpi after truncation to int.
			// With dpi 600.5, a 600x600 printer passes and a 600x1200 one fails.
			if (((int)printerDpi.X != (int)printerDpi.Y) || ((int)dpi != (int)printerDpi.X))
			{
				Win32.DeleteDC(printerDc);
				printerDc = IntPtr.Zero;
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns the first printer that passes CheckPrinter. If none passes, or anything throws,
		/// both outputs are IntPtr.Zero and null. A null list from GetPrinters throws in foreach
		/// and ends in that catch.
		/// </summary>
		private static void FindPrinter(IEnumerable<string> printers, float dpi, out IntPtr printerDc, out string printerName)
		{
			try
			{
				foreach (string name in printers)
				{
					if (CheckPrinter(name, dpi, out printerDc))
					{
						printerName = name;
						return;
					}
				}
				printerDc = IntPtr.Zero;
				printerName = null;
				return;
			}
			catch
			{
				printerDc = IntPtr.Zero;
				printerName = null;
				return;
			}
		}

		private static bool GetPrinterPaperSize(string printerName, IntPtr printerHandle, IntPtr devMode, int paperSize, ref PaperKind paperKind, ref int paperHeight, ref int paperWidth)
		{
			int bytesNeeded = 0;

			// Get printer info to get the port name
			Win32.GetPrinter(printerHandle, 2, IntPtr.Zero, 0, ref bytesNeeded);
			if (bytesNeeded == 0)
				return false;

			IntPtr printerInfo = Marshal.AllocCoTaskMem(bytesNeeded);
			try
			{
				if (!Win32.GetPrinter(printerHandle, 2, printerInfo, bytesNeeded, ref bytesNeeded))
					return false;

				Win32.PRINTER_INFO_2 info = new Win32.PRINTER_INFO_2();
				Marshal.PtrToStructure(printerInfo, info);
				string portName = info.pPortName;

				int papersCount = Win32.DeviceCapabilities(printerName, portName, 2 /* DC_PAPERS */, IntPtr.Zero, devMode);
				if (papersCount <= 0)
					return false;

				// DC_PAPERS returns one 16-bit paper id per entry (2 bytes). DC_PAPERSIZE returns
				// one POINT per entry (two 32-bit ints, 8 bytes) in tenths of a millimetre, in the
				// same order.
				IntPtr papersBuf = Marshal.AllocCoTaskMem(papersCount * 2);
				IntPtr papersSizeBuf = Marshal.AllocCoTaskMem(papersCount * 8);

				try
				{
					Win32.DeviceCapabilities(printerName, portName, 2 /* DC_PAPERS */, papersBuf, devMode);
					Win32.DeviceCapabilities(printerName, portName, 3 /* DC_PAPERSIZE */, papersSizeBuf, devMode);

					for (int i = 0; i < papersCount; i++)
					{
						// The same index i links a paper id to its size. Only width and height are
						// set on a match; paperKind is not written here.
						if (Marshal.ReadInt16(papersBuf, i * 2) == paperSize)
						{
							paperWidth = Marshal.ReadInt32(papersSizeBuf, i * 8);
							paperHeight = Marshal.ReadInt32(papersSizeBuf, i * 8 + 4);
							return true;
						}
					}
				}
				finally
				{
					Marshal.FreeCoTaskMem(papersBuf);
					Marshal.FreeCoTaskMem(papersSizeBuf);
				}
			}
			finally
			{
				Marshal.FreeCoTaskMem(printerInfo);
			}
			// Also reached when no entry has the requested paperSize; the ref values are then left
			// untouched.
			return false;
		}
		#endregion

		#region Printer helper methods

		/// <summary>
		/// Create a printer device context (DC).
		/// </summary>
		/// <param name="printerName">Name of the printer.</param>
		/// <returns>Handle to printer DC.</returns>
		public static IntPtr CreatePrinterIC(string printerName)
		{
			// The CreateIC call is made inside a FixFpu scope.
			using (new Win32.FixFpu())
				return Win32.CreateIC("WINSPOOL", printerName, IntPtr.Zero, IntPtr.Zero);
		}

		/// <summary>
		/// Retrieves printer DPI.
		/// </summary>
		/// <param name="printerName">Name of the printer.</param>
		/// <returns>Printer DPI.</returns>
		public static PointF GetPrinterDpi(string printerName)
		{
			PointF dpi = PointF.Empty;
			IntPtr printerDC = CreatePrinterIC(printerName);
			// PointF.Empty means the information context could not be created.
			if (printerDC == IntPtr.Zero)
				return PointF.Empty;
			try
			{
				dpi.X = Win32.GetDeviceCaps(printerDC, Win32.LOGPIXELSX);
				dpi.Y = Win32.GetDeviceCaps(printerDC, Win32.LOGPIXELSY);
			}
			finally
			{
				Win32.DeleteDC(printerDC);
			}
			return dpi;
		}

		/// <summary>
		/// Retrieves DC DPI.
		/// </summary>
		/// <param name="dc">Device context handle.</param>
		/// <returns>DC DPI.</returns>
		public static PointF GetDcDpi(IntPtr dc)
		{
			return new PointF(Win32.GetDeviceCaps(dc, Win32.LOGPIXELSX), Win32.GetDeviceCaps(dc, Win32.LOGPIXELSY));
		}

		/// <summary>
		/// Checks whether the printer name is a name of valid printer.
		/// </summary>
		/// <param name="printerName">Name of the printer.</param>
		/// <returns>True if printer name is valid.</returns>
		public static bool IsPrinterValid(string printerName)
		{
			// A printer counts as valid exactly when an information context can be created for it;
			// that context is deleted at once.
			IntPtr printerDc = CreatePrinterIC(printerName);
			if (printerDc == IntPtr.Zero)
				return false;
			Win32.DeleteDC(printerDc);
			return true;
		}

		/// <summary>
		/// Finds a printer device context (DC) for a given printer.
		/// </summary>
		/// <param name="dpi">DPI which should be supported by the printer.</param>
		/// <param name="printerDc">Output parameter : printer DC.</param>
		/// <param name="printerName">Output parameter : printer name.</param>
		public static void FindPrinterDc(float dpi, out IntPtr printerDc, out string printerName)
		{
			// On pre-NT platforms the default printer is found through enumeration; only local
			// printers are tried after it.
			if (Environment.OSVersion.Platform < PlatformID.Win32NT)
			{
				FindPrinter(GetPrinters(Win32.PRINTER_ENUM_DEFAULT), dpi, out printerDc, out printerName);
				if (printerDc == IntPtr.Zero)
					FindPrinter(GetPrinters(Win32.PRINTER_ENUM_LOCAL), dpi, out printerDc, out printerName);
				return;
			}

			// first !check! the default printer
			printerName = Win32.GetDefaultPrinter();
			// On NT the default printer is tried first, then local printers, then network
			// connections. The first one passing CheckPrinter wins, and the caller owns the
			// returned DC.
			if (printerName != null && CheckPrinter(printerName, dpi, out printerDc))
				return;
			FindPrinter(GetPrinters(Win32.PRINTER_ENUM_LOCAL), dpi, out printerDc, out printerName);
			if (printerDc == IntPtr.Zero)
				FindPrinter(GetPrinters(Win32.PRINTER_ENUM_CONNECTIONS), dpi, out printerDc, out printerName);
		}

		/// <summary>
		/// Finds a printer device context (DC) for a best printer supporting minimal DPI.
		/// </summary>
		/// <param name="minDpi">Minimal DPI which should be supported by the printer.</param>
		/// <param name="printerDpi">Output parameter : printer DPI.</param>
		/// <param name="printerDc">Output parameter : printer DC.</param>
		/// <param name="printerName">Output parameter : printer name.</param>
		public static void FindBestPrinter(float minDpi, out float printerDpi, out IntPtr printerDc, out string printerName)
		{
			if (Environment.OSVersion.Platform < PlatformID.Win32NT)
			{
				FindBestPrinter(GetPrinters(Win32.PRINTER_ENUM_DEFAULT), minDpi, out printerDpi, out printerDc, out printerName);
				if (printerDc == IntPtr.Zero)
					FindBestPrinter(GetPrinters(Win32.PRINTER_ENUM_LOCAL), minDpi, out printerDpi, out printerDc, out printerName);
				return;
			}

			// first !check! the default printer
			printerDpi = 0;
			printerDc = IntPtr.Zero;
			printerName = Win32.GetDefaultPrinter();
			if (printerName != null && CheckBestPrinter(printerName, minDpi, ref printerDpi, ref printerDc))
				return;

			FindBestPrinter(GetPrinters(Win32.PRINTER_ENUM_LOCAL), minDpi, out printerDpi, out printerDc, out printerName);
			// Falls back to network connections only when no local printer name was found.
			if (printerName == null)
				FindBestPrinter(GetPrinters(Win32.PRINTER_ENUM_CONNECTIONS), minDpi, out printerDpi, out printerDc, out printerName);
		}

		/// <summary>
		/// Finds a printer device context (DC) for a best printer supporting minimal DPI.
		/// </summary>
		/// <param name="minDpi">Minimal DPI which should be supported by the printer.</param>
		/// <returns>Best supported printer name.</returns>
		public static string FindBestPrinter(float minDpi)
		{
			float printerDpi;
			return FindBestPrinter(minDpi, out printerDpi);
		}
		#endregion
	}
	#pragma warning restore 1591
}
#pragma warning restore 1591 // Missing XML comment for publicly visible type or member
