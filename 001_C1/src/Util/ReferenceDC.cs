using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;


namespace C1.Util
{
    /// <summary>
    /// Provides an HDC which may be used as a reference device.
    /// If an HDC is obtained from a custom printer, the instance of this class must have the lifetime not shorter than the HDC, otherwise STATUS_ACCESS_VIOLATION thrown.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public partial class ReferenceDC : IDisposable
    {
		/// <summary>
		/// Set only by the constructor that takes an existing HDC; Dispose then leaves that HDC
		/// alone because this instance does not own it.
		/// </summary>
		private bool _doNotDisposeDc;
		
		[DllImport("gdi32.dll")]
		private static extern IntPtr CreateIC(
			string driverName,
			string deviceName,
			IntPtr output,
			IntPtr initData
			);

		[DllImport("gdi32.dll")]
		private static extern IntPtr DeleteDC(
			IntPtr dc
			);

		[DllImport("gdi32.dll")]
		private static extern int GetDeviceCaps(
			IntPtr dc,
			int index);

		/// <summary>
		/// The HDC is created lazily on first use of Hdc or Dpi; tryPrinter decides whether
		/// installed printers are tried before the screen.
		/// </summary>
		public ReferenceDC(bool tryPrinter)
        {
			_tryPrinter = tryPrinter;
			_hdc = IntPtr.Zero;
			_dpi = PointF.Empty;
        }
        
        public ReferenceDC()
			: this(true)
        {
        }

		/// <summary>
		/// Wraps an HDC supplied by the caller with its known DPI; no device is created and Dispose
		/// does nothing for this instance.
		/// </summary>
		public ReferenceDC(IntPtr hdc, PointF dpi)
        {
			_doNotDisposeDc = true;
			_hdc = hdc;
			_dpi = dpi;
        }

        public void Dispose()
        {
			// An HDC supplied by the caller stays the caller's to release.
			if (_doNotDisposeDc)
				return;
            // Errors during cleanup are swallowed so Dispose never throws.
            try
            {
                DisposeReferenceDC();
            }
            catch { }
        }

        /// <summary>
        /// Creates the device on first access, so reading this property can be slow and can pick a
        /// printer.
        /// </summary>
        public IntPtr Hdc
        {
            get { return _hdc == IntPtr.Zero ? CreateReferenceDC() : _hdc; }
        }

        /// <summary>
        /// Dpi is only filled in when the device is created, so it is created here if needed before
        /// the value is returned.
        /// </summary>
        public PointF Dpi
        {
            get
            {
                if (_hdc == IntPtr.Zero)
                    CreateReferenceDC();
                return _dpi;
            }
        }

        public Metafile CreateMetafile(SizeF sz)
        {
            return CreateMetafile(null, sz, MetafileFrameUnit.Point, EmfType.EmfOnly);
        }

        public Metafile CreateMetafile(SizeF sz, MetafileFrameUnit unit, EmfType type)
        {
            return CreateMetafile(null, sz, unit, type);
        }

        /// <summary>
        /// The frame starts at the origin and has the given size in the given unit; the reference
        /// HDC fixes the resolution the metafile records.
        /// </summary>
        public Metafile CreateMetafile(Stream stream, SizeF sz, MetafileFrameUnit unit, EmfType type)
        {
            RectangleF rc = new RectangleF(Point.Empty, sz);
            // A null stream gives a memory-backed metafile; otherwise the metafile is written to
            // the stream.
            return stream == null ? new Metafile(Hdc, rc, unit, type) : new Metafile(stream, Hdc, rc, unit, type);
        }


        #region Private stuff

        private const int LOGPIXELSX = 88;    // Logical pixels/inch in X
        private const int LOGPIXELSY = 90;    // Logical pixels/inch in Y
        private const int HORZSIZE = 4;       // Horizontal size in millimeters
        private const int VERTSIZE = 6;       // Vertical size in millimeters
        private const int HORZRES = 8;        // Horizontal width in pixels
        private const int VERTRES = 10;       // Vertical height in pixels
        private const int PHYSICALWIDTH = 110;   // Physical Width in device units
        private const int PHYSICALHEIGHT = 111;   // Physical Height in device units
        private const int RASTERCAPS = 38;    // Bit field describing raster capabilities
        private const int RC_BITBLT = 1;    // Capable of simple BitBlt

        IntPtr              _hdc;
        PointF              _dpi;
        bool                _tryPrinter;

        /// <summary>
        /// Printer failures of any kind are ignored and the screen is used instead, so this always
        /// ends with some device when the screen IC can be created.
        /// </summary>
        private IntPtr CreateReferenceDC()
        {
            try
            {
                // Without installed printers, or when printers are not wanted, only the screen is
                // used.
                if (_tryPrinter && PrinterSettings.InstalledPrinters.Count > 0)
                    CreatePrinterDC();
            }
            catch { }
            if (_hdc == IntPtr.Zero)
                CreateScreenDC();
            return _hdc;
        }

        private void CreateScreenDC()
        {
            // A screen information context is enough for measuring; nothing is drawn to the
            // display through it.
            _hdc = CreateIC("DISPLAY", null, IntPtr.Zero, IntPtr.Zero);
            _dpi.X = GetDeviceCaps(_hdc, LOGPIXELSX);
            _dpi.Y = GetDeviceCaps(_hdc, LOGPIXELSY);
        }

        /// <summary>
        /// The default printer is tried first, then every installed printer in order; the first
        /// that passes TryPrinter wins.
        /// </summary>
        private void CreatePrinterDC()
        {
            var printerSettings = new PrinterSettings();
            if (printerSettings != null)
            {
                if (TryPrinter(printerSettings, printerSettings.PrinterName))
                    return;
                foreach (string printer in PrinterSettings.InstalledPrinters)
                {
                    if (TryPrinter(printerSettings, printer))
                        return;
                }
            }
        }

        /// <summary>
        /// Accepts a printer only if its resolution is square and at least 300 dpi, its device
        /// reports BitBlt support, and its reported DPI equals its default resolution. For example,
        /// 600x600 dpi with matching device caps passes, while 300x600 or 200x200 is rejected.
        /// </summary>
        private bool TryPrinter(PrinterSettings ps, string printerName)
        {
            ps.PrinterName = printerName;
            if (!ps.IsValid)
                return false;
            PrinterResolution res = ps.DefaultPageSettings.PrinterResolution;
            if (res.X != res.Y || res.X < 300) // skip some crazy printers
                return false;
            // NOTE: awful bug in GetDeviceCaps(): it returns awful values if RC_BITBLT is false
            // Example: my XP PC has a local printer and terminal connections
            //  a local printer reports its device caps with RC_BITBLT == 1
            //  all terminal printers report 600 DPI and RC_BITBLT == 0
            IntPtr hdc = CreateIC("WINSPOOL", printerName, IntPtr.Zero, IntPtr.Zero);
            // DPI is read from the device itself and then checked against the driver's page
            // settings, because the two can disagree.
            PointF dpi = new PointF(GetDeviceCaps(hdc, LOGPIXELSX), GetDeviceCaps(hdc, LOGPIXELSY));
            if ((GetDeviceCaps(hdc, RASTERCAPS) & RC_BITBLT) == 0 || dpi.X != res.X || dpi.Y != res.Y)
            {
                // A rejected context is deleted here, so only the accepted one is kept and later
                // released by Dispose.
                DeleteDC(hdc);
                return false;
            }
            _dpi = dpi;
            _hdc = hdc;
            return true;
        }

        #endregion
    }
}
