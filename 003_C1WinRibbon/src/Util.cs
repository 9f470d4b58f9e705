/*
 * Static helpers for the ribbon, sharing one set of static fields. The static constructor reads
 * the screen DPI, frame metrics and OS version and builds the key-name table before any member is
 * used. Afterwards, UpdateDeviceDpi and UpdateSystemNtricsForDpi overwrite that state. Every
 * Scale, SizeScale, ThickScale and RectScale call reads the scale factor current at the time of
 * the call, so a DPI change must be applied before layout is rescaled. The rest are independent
 * helpers: key-combination text conversion, nine-slice image drawing and frame extraction,
 * two-line text wrapping, focus and window-state queries, and builders for argument exceptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using C1.Util.Win;
using C1.Win.SuperTooltip;
using C1.Framework;
using static C1.Win.Ribbon.Localization.Strings;

namespace C1.Win.Ribbon
{
    internal static class Util
    {
        /// <summary>
        /// OS version, set once in the static constructor and read by the Is...OrBetter properties.
        /// </summary>
        private static Version _os;
        /// <summary>
        /// Layout factor relative to 96 DPI, used by all integer and size scaling helpers; 1 means
        /// no scaling.
        /// </summary>
        private static float _scaleFactor = 1;
        /// <summary>
        /// Font factor relative to _initialDpi rather than 96, so fonts that already follow the
        /// starting DPI are not scaled twice.
        /// </summary>
        private static float _scaleFactorFont = 1;
        /// <summary>
        /// DPI seen by the most recent parameterless UpdateDeviceDpi call; it is the baseline for
        /// the font factor.
        /// </summary>
        private static int _initialDpi = 96;

        private static TypeConverter _tc;
        private static TypeConverter _tf;
        /// <summary>
        /// Fixes the order in which FormatKeys looks up names, which is why modifiers come out as
        /// Ctrl, Alt, Shift.
        /// </summary>
        private static List<string> _displayOrder;
        /// <summary>
        /// Maps display names to Keys values; Hashtable lookups here are case-sensitive and return
        /// null for unknown names.
        /// </summary>
        private static IDictionary _keyNames;

        /// <summary>
        /// Width of the sizing frame plus the padded border, in pixels at the DPI last applied.
        /// </summary>
        internal static int FrameBorderWidth;
        /// <summary>
        /// True when the system reports a nonzero padded border.
        /// </summary>
        internal static bool NewBorderMode;

        static Util()
        {
            // Runs first, so the DPI mode and scale factor are set before anything else in this
            // class reads them.
            UpdateDeviceDpi();

            int sbs = Win32.GetSystemMetrics(Win32.SM_CXFRAME);
            int pb = Win32.GetSystemMetrics(Win32.SM_CXPADDEDBORDER);
            FrameBorderWidth = sbs + pb;

            NewBorderMode = (pb > 0);

            // Windows version
            Win32.OSVERSIONINFOEX oVersion = new Win32.OSVERSIONINFOEX();
            oVersion.dwOSVersionInfoSize = 276;
            // A zero return means success; otherwise the version falls back to the one the runtime
            // reports.
            if (Win32.RtlGetVersion(ref oVersion) == 0)
                _os = new Version((int)oVersion.dwMajorVersion, (int)oVersion.dwMinorVersion, (int)oVersion.dwBuildNumber, 0);
            else
                _os = Environment.OSVersion.Version;
            
            // useful converters
            _tc = TypeDescriptor.GetConverter(typeof(Color));
            _tf = TypeDescriptor.GetConverter(typeof(Font));

            // general dictionary for key names mapping to keys
            _keyNames = new Hashtable(34);
            _displayOrder = new List<string>(34);
            // Each AddKey call also fixes the search position of the name in FormatKeys, so
            // reordering these lines changes the formatted text.
            AddKey("Enter", Keys.Enter);
            AddKey("F12", Keys.F12);
            AddKey("F11", Keys.F11);
            AddKey("F10", Keys.F10);
            AddKey("End", Keys.End);
            AddKey("Ctrl", Keys.Control);
            AddKey("F8", Keys.F8);
            AddKey("F9", Keys.F9);
            AddKey("Alt", Keys.Alt);
            AddKey("F4", Keys.F4);
            AddKey("F5", Keys.F5);
            AddKey("F6", Keys.F6);
            AddKey("F7", Keys.F7);
            AddKey("F1", Keys.F1);
            AddKey("F2", Keys.F2);
            AddKey("F3", Keys.F3);
            AddKey("PgDn", Keys.PageDown);
            AddKey("Ins", Keys.Insert);
            AddKey("Home", Keys.Home);
            AddKey("Del", Keys.Delete);
            AddKey("Shift", Keys.Shift);
            AddKey("PgUp", Keys.PageUp);
            AddKey("Back", Keys.Back);
            AddKey("0", Keys.D0);
            AddKey("1", Keys.D1);
            AddKey("2", Keys.D2);
            AddKey("3", Keys.D3);
            AddKey("4", Keys.D4);
            AddKey("5", Keys.D5);
            AddKey("6", Keys.D6);
            AddKey("7", Keys.D7);
            AddKey("8", Keys.D8);
            AddKey("9", Keys.D9);
        }

        /// <summary>
        /// Registering a name twice would overwrite its value but list it twice in the display
        /// order.
        /// </summary>
        private static void AddKey(string key, Keys value)
        {
            _keyNames[key] = value;
            _displayOrder.Add(key);
        }

        /// <summary>
        /// Only on versions that have the per-DPI metrics query does this refresh the frame values;
        /// on older systems the values from the static constructor are kept.
        /// </summary>
        internal static void UpdateSystemNtricsForDpi(int newDpi)
        {
            if (Util.IsWindows1607OrBetter)
            {
                int sbs = Win32.GetSystemMetricsForDpi(Win32.SM_CXFRAME, (uint)newDpi);
                int pb = Win32.GetSystemMetricsForDpi(Win32.SM_CXPADDEDBORDER, (uint)newDpi);
                FrameBorderWidth = sbs + pb;
                NewBorderMode = (pb > 0);
            }
        }

        internal static int DeviceDpi { get; private set; }

        internal static DpiMode DpiMode { get; private set; }

        /// <summary>
        /// Averages the horizontal and vertical DPI and also resets _initialDpi, so the font factor
        /// is reset to 1. For example, 120 x 120 gives DeviceDpi 120 and a layout factor of 240/192
        /// = 1.25, which is Dpi120.
        /// </summary>
        internal static void UpdateDeviceDpi()
        {
            var screenDC = Win32.CreateIC("DISPLAY", IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            int logpixelsx = Win32.GetDeviceCaps(screenDC, Win32.LOGPIXELSX);
            int logpixelsy = Win32.GetDeviceCaps(screenDC, Win32.LOGPIXELSY);
            Win32.DeleteDC(screenDC);

            DeviceDpi = (logpixelsx + logpixelsy) / 2;
            _initialDpi = DeviceDpi;
            UpdateDpiMode((logpixelsx + logpixelsy) / (96f * 2), 1);
        }

        /// <summary>
        /// For a per-monitor DPI change, the layout factor is taken from 96 and the font factor
        /// from _initialDpi. For example, moving from a 120 DPI start to 144 gives 1.5 (Dpi144) for
        /// layout and 1.2 for fonts.
        /// </summary>
        internal static void UpdateDeviceDpi(int deviceDpiOld, int deviceDpiNew)
        {
            var scaleFactor = (float)(deviceDpiNew / 96f);
            var scaleFactorFont = (float)deviceDpiNew / (float)_initialDpi;
            DeviceDpi = deviceDpiNew;
            UpdateDpiMode(scaleFactor, scaleFactorFont);
        }

        /// <summary>
        /// The thresholds sit halfway between the standard steps, so each factor maps to its
        /// nearest mode. For example, 1.3 is below 1.375 and gives Dpi120, and 2.5 gives Dpi240.
        /// </summary>
        private static void UpdateDpiMode(float scaleFactor, float scaleFactorFont)
        {
            _scaleFactorFont = scaleFactorFont;

            if (scaleFactor < 1.125f)
            {
                DpiMode = DpiMode.Default;
            }
            else if (scaleFactor < 1.375f)
            {
                DpiMode = DpiMode.Dpi120;
            }
            else if (scaleFactor < 1.625f)
            {
                DpiMode = DpiMode.Dpi144;
            }
            else if (scaleFactor < 1.875f)
            {
                DpiMode = DpiMode.Dpi168;
            }
            else if (scaleFactor < 2.25f)
            {
                DpiMode = DpiMode.Dpi192;
            }
            else if (scaleFactor < 2.75f)
            {
                DpiMode = DpiMode.Dpi240;
            }
            else
            {
                DpiMode = DpiMode.HighDpi;
            }

            // Must be stored before the block below, because Util.Scale(154) there reads the new
            // factor.
            _scaleFactor = scaleFactor;

            if (DpiMode != DpiMode.Default)
            {
                // Workaround for High DPI MenuItem.Height issue
                // https://github.com/dotnet/winforms/issues/5708
                Win32.MINIMIZEDMETRICS mm = new Win32.MINIMIZEDMETRICS();
                mm.cbSize = Marshal.SizeOf(typeof(Win32.MINIMIZEDMETRICS));
                // Reads the minimized-window metrics and rewrites the width only when it still
                // equals the unscaled value, so repeated DPI changes do not scale it again.
                if (Win32.SystemParametersInfo(Win32.SPI_GETMINIMIZEDMETRICS, mm.cbSize, ref mm, 0))
                {
                    if (mm.iWidth == 154)
                    {
                        mm.iWidth = Util.Scale(154); //HightDpi fix!
                        _ = Win32.SystemParametersInfo(Win32.SPI_SETMINIMIZEDMETRICS, mm.cbSize, ref mm, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Inverse of Scale with the same rounding; at factor 1.25, 25 becomes 20.4995 and
        /// truncates to 20.
        /// </summary>
        internal static int Unscale(int n)
        {
            return (int)(n / _scaleFactor + (n > 0 ? 0.4995f : -0.4995f));
        }

        /// <summary>
        /// Adds 0.4995 away from zero and then truncates, which rounds to nearest except that exact
        /// halves go toward zero. At 1.25, 3 gives 4.2495 -&gt; 4, -3 gives -4, and 10 gives
        /// 12.9995 -&gt; 12.
        /// </summary>
        internal static int Scale(this int n)
        {
            return (int)(_scaleFactor * n + (n > 0 ? 0.4995f : -0.4995f));
        }

        internal static int Scale(float n)
        {
            return (int)(_scaleFactor * n + (n > 0 ? 0.4995f : -0.4995f));
        }

        internal static SizeF SizeFScale(SizeF size)
        {
            // Not rounded, unlike the integer overloads.
            return new SizeF((float)(size.Width * _scaleFactor), (float)(size.Height * _scaleFactor));
        }

        internal static Size SizeScale(Size size)
        {
            return new Size((int)(Scale(size.Width)), (int)(Scale(size.Height)));
        }

        internal static Size SizeScale(Size size, int delta)
        {
            // The delta is padding for both sides, so it is scaled and then doubled. At 1.5, a
            // 20x10 size with delta 2 gives 3*2 = 6 and a result of 36x21.
            delta = Scale(delta) * 2;
            return new Size((int)(Scale(size.Width) + delta), (int)(Scale(size.Height) + delta));
        }

        internal static Size SizeScale(int width, int height)
        {
            return new Size((int)(Scale(width)), (int)(Scale(height)));
        }

        internal static Thickness ThickScale(int width)
        {
            return new Thickness((float)Scale(width));
        }

        internal static Thickness ThickScale(int leftRight, int topBottom)
        {
            return new Thickness((float)Scale(leftRight), (float)Scale(topBottom));
        }

        internal static Thickness ThickScale(int left, int top, int right, int bottom)
        {
            return new Thickness((float)Scale(left), (float)Scale(top), (float)Scale(right), (float)Scale(bottom));
        }

        internal static Thickness ThickScale(float left, float top, float right, float bottom)
        {
            return new Thickness((float)Scale(left), (float)Scale(top), (float)Scale(right), (float)Scale(bottom));
        }

        internal static Rectangle RectScale(int left, int top, int width, int height)
        {
            return new Rectangle(Scale(left), Scale(top), Scale(width), Scale(height));
        }

        internal static float ScaleFont(float n)
        {
            // Plain multiplication with no rounding, using the font factor rather than the layout
            // factor.
            return _scaleFactorFont * n;
        }

        //  The complete list of the Windows versions is available at:
        //  http://msdn.microsoft.com/en-us/library/ms724832(VS.85).aspx

        internal static bool IsWinXPOrBetter
        {
            get { return _os.Major > 5 || _os.Major == 5 && _os.Minor >= 1 && _os.MajorRevision >= 1; }
        }

        internal static bool IsVistaOrBetter
        {
            get { return _os.Major >= 6; }
        }

        internal static bool IsWindows7OrBetter
        {
            get { return _os.Major > 6 || _os.Major == 6 && _os.Minor >= 1; }
        }

        internal static bool IsWindows8OrBetter
        {
            get { return _os.Major > 6 || _os.Major == 6 && _os.Minor >= 2; }
        }

        internal static bool IsWindows1803OrBetter
        {
            // A major version of 10 qualifies through the build threshold or any nonzero minor;
            // every later major version qualifies as well.
            get { return (_os.Major == 10 && (_os.Build >= 17134 || _os.Minor > 0)) || _os.Major > 10; }
        }

        internal static bool IsWindows1607OrBetter
        {
            get { return (_os.Major == 10 && (_os.Build >= 14393 || _os.Minor > 0)) || _os.Major > 10; }
        }

        internal static string FormatColor(Color color)
        {
            // The invariant culture makes the stored text the same on every locale, so it
            // round-trips with ParseColor.
            return _tc.ConvertToString(null, CultureInfo.InvariantCulture, color);
        }

        internal static Color ParseColor(string s)
        {
            return (Color)_tc.ConvertFromString(null, CultureInfo.InvariantCulture, s);
        }

        internal static string FormatFont(Font font)
        {
            return _tf.ConvertToString(null, CultureInfo.InvariantCulture, font);
        }

        internal static Font ParseFont(string s)
        {
            // Culture-invariant counterpart of FormatFont.
            return (Font)_tf.ConvertFromString(null, CultureInfo.InvariantCulture, s);
        }

        /// <summary>
        /// Builds text such as "Ctrl+Shift+F5". Modifiers are written first, in the _displayOrder
        /// order, followed by the single key code. A key code missing from the table falls back to
        /// its enum name, so Keys.A gives "A".
        /// </summary>
        internal static string FormatKeys(Keys keys)
        {
            StringBuilder sb = new StringBuilder(32);
            // Clearing the key-code bits leaves only the modifier flags. Table entries for
            // ordinary keys therefore lie wholly inside the cleared mask and cannot match in the
            // first loop; only Ctrl, Alt and Shift can.
            Keys k = keys & ~Keys.KeyCode;
            bool sep = false;
            List<string> displayOrder = _displayOrder;
            for (int i = 0; i < displayOrder.Count; i++)
            {
                string key = displayOrder[i];
                if (((Keys)_keyNames[key] & k) != Keys.None)
                {
                    if (sep) sb.Append('+');
                    sb.Append(key);
                    sep = true;
                }
            }
            // Adds the separator between the modifiers and the key code.
            if (sep) sb.Append('+');
            k = keys & Keys.KeyCode;
            bool found = false;
            for (int i = 0; i < displayOrder.Count; i++)
            {
                string key = displayOrder[i];
                // Exact equality, so only a table entry equal to the bare key code matches; D5,
                // for example, is written as "5".
                if (((Keys)_keyNames[key]).Equals(k))
                {
                    sb.Append(key);
                    found = true;
                    break;
                }
            }
            // Keys.None is a defined value, so formatting no keys yields "None"; a key code that
            // is not defined adds nothing.
            if (!found && Enum.IsDefined(typeof(Keys), (int)k))
                sb.Append(k.ToString());

            return sb.ToString();
        }

        /// <summary>
        /// Inverse of FormatKeys: "Ctrl+Shift+F5" becomes Control | Shift | F5. Names are trimmed
        /// and looked up in the table first, then as case-sensitive Keys enum names, so "Control"
        /// also works but "ctrl" throws.
        /// </summary>
        internal static Keys ParseKeys(string text)
        {
            // Empty text means no shortcut.
            if (text.Length == 0)
                return Keys.None;

            string[] key = text.Split('+');
            Keys keys = Keys.None;
            bool found = false;
            for (int i = 0; i < key.Length; i++)
            {
                string name = key[i].Trim();
                object value = _keyNames[name];
                if (value == null)
                    value = Enum.Parse(typeof(Keys), name);
                if (value == null)
                    throw new FormatException("Key name is not valid.");
                Keys k = (Keys)value;
                // Only one part may carry key-code bits; "Ctrl+A+B" throws on the B, while any
                // number of modifiers is accepted.
                if ((k & Keys.KeyCode) != 0)
                {
                    if (found)
                        throw new FormatException("Key combination is not valid.");
                    found = true;
                }
                keys |= k;
            }

            return keys;
        }

        internal static Color MakeOpaque(this Color color)
        {
            // Keeps the RGB components and forces alpha to 255; an already opaque color is
            // returned unchanged.
            if (color.A < 255) color = Color.FromArgb(255, color);
            return color;
        }

        internal static DateTime TimeAsDateTime
        {
            get
            {
                // Drops the milliseconds, so 14:05:09.731 becomes 14:05:09 added to the calendar's
                // minimum date, which gives a time-only value.
                TimeSpan t = DateTime.Now.TimeOfDay;
                t = new TimeSpan(t.Hours, t.Minutes, t.Seconds);
                return Util.GetMinDate().Add(t);
            }
        }

        /// <returns>Min date in current locale calendar.</returns>
        internal static DateTime GetMinDate()
        {
            return CultureInfo.CurrentCulture.Calendar.MinSupportedDateTime;
        }

        /// <summary>
        /// True when at least one property that is not hidden from serialization reports a value
        /// that should be serialized; an object whose properties are all default or hidden gives
        /// false.
        /// </summary>
        internal static bool ShouldSerializeObject(object obj)
        {
            foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(obj))
            {
                if (pd.SerializationVisibility != DesignerSerializationVisibility.Hidden
                    && pd.ShouldSerializeValue(obj))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Nine-slice drawing. The image is cut into a 3x3 grid of border size dx by dy, and each
        /// piece is drawn into the matching part of the target. Corners keep their size, edges
        /// stretch along one axis and the center stretches both ways. For example, a 30x30 image in
        /// a 100x60 target gives dx = dy = 10, with the 10x10 center stretched to 80x40.
        /// </summary>
        internal static void TileStretchImage(Graphics g, Image image, int left, int top, int width, int height)
        {
            int imageWidth = image.Width;
            int imageHeight = image.Height;

            // When one dimension already matches, only the other needs slicing; when both match,
            // the image is drawn as it is.
            if (imageHeight == height)
            {
                if (imageWidth != width)
                {
                    TileStretchImageH(g, image, left, top, width, height);
                    return;
                }
                g.DrawImage(image, left, top);
                return;
            }

            if (imageWidth == width)
            {
                TileStretchImageV(g, image, left, top, width, height);
                return;
            }

            // The border is limited to a third of both the image and the target, so the two
            // opposite borders never overlap. It becomes 0 when either side is narrower than 3
            // pixels.
            int dx = Math.Min(imageWidth / 3, width / 3);
            int dy = Math.Min(imageHeight / 3, height / 3);
            int dx2x = dx + dx;
            int dy2x = dy + dy;

            // Drawing center
            Rectangle target = new Rectangle(left + dx, top + dy, width - dx2x, height - dy2x);
            // The center is drawn first and the borders on top of it. The target rectangle is then
            // reused, and each step changes only the fields it needs, so the order of the steps
            // below matters.
            g.DrawImage(image, target, dx, dy, imageWidth - dx2x, imageHeight - dy2x, GraphicsUnit.Pixel);

            if (dx > 0 && dy > 0)
            {
                // Left border
                target.X = left;
                target.Width = dx;
                g.DrawImage(image, target, 0, dy, dx, imageHeight - dy2x, GraphicsUnit.Pixel);

                // Right border
                target.X = left + width - dx;
                g.DrawImage(image, target, imageWidth - dx, dy, dx, imageHeight - dy2x, GraphicsUnit.Pixel);

                // Top border center
                target.X = left + dx;
                target.Width = width - dx2x;
                target.Y = top;
                target.Height = dy;
                g.DrawImage(image, target, dx, 0, imageWidth - dx2x, dy, GraphicsUnit.Pixel);

                // Bottom border center
                target.Y = top + height - dy;
                g.DrawImage(image, target, dx, imageHeight - dy, imageWidth - dx2x, dy, GraphicsUnit.Pixel);

                // Bottom left corner
                target.X = left;
                target.Width = dx;
                g.DrawImage(image, target, 0, imageHeight - dy, dx, dy, GraphicsUnit.Pixel);

                // Bottom right corner
                target.X = left + width - dx;
                g.DrawImage(image, target, imageWidth - dx, imageHeight - dy, dx, dy, GraphicsUnit.Pixel);

                // Top right corner
                target.Y = top;
                g.DrawImage(image, target, imageWidth - dx, 0, dx, dy, GraphicsUnit.Pixel);

                // Top left corner
                target.X = left;
                g.DrawImage(image, target, 0, 0, dx, dy, GraphicsUnit.Pixel);
            }
            else if (dx > 0)
            {
                // Left border
                target.X = left;
                target.Width = dx;
                g.DrawImage(image, target, 0, 0, dx, imageHeight, GraphicsUnit.Pixel);

                // Right border
                target.X = left + width - dx;
                g.DrawImage(image, target, imageWidth - dx, 0, dx, imageHeight, GraphicsUnit.Pixel);
            }
            else if (dy > 0)
            {
                // Top border
                target.Y = top;
                target.Height = dy;
                g.DrawImage(image, target, 0, 0, imageWidth, dy, GraphicsUnit.Pixel);

                // Bottom border
                target.Y = top + height - dy;
                g.DrawImage(image, target, 0, imageHeight - dy, imageWidth, dy, GraphicsUnit.Pixel);
            }
        }

        /// <summary>
        /// Horizontal-only variant of the nine-slice: the left and right columns keep their width
        /// and the middle column stretches; heights are stretched as a whole.
        /// </summary>
        internal static void TileStretchImageH(Graphics g, Image image, int left, int top, int width, int height)
        {
            int imageWidth = image.Width;
            int imageHeight = image.Height;

            int dx = Math.Min(imageWidth / 3, width / 3);

            // Drawing center
            Rectangle target = new Rectangle(left + dx, top, width - dx - dx, height);
            g.DrawImage(image, target, dx, 0, imageWidth - dx - dx, imageHeight, GraphicsUnit.Pixel);

            if (dx > 0)
            {
                // Left border
                target.X = left;
                target.Width = dx;
                g.DrawImage(image, target, 0, 0, dx, imageHeight, GraphicsUnit.Pixel);

                // Right border
                target.X = left + width - dx;
                g.DrawImage(image, target, imageWidth - dx, 0, dx, imageHeight, GraphicsUnit.Pixel);
            }
        }

        /// <summary>
        /// Vertical-only variant: the top and bottom rows keep their height and the middle row
        /// stretches.
        /// </summary>
        internal static void TileStretchImageV(Graphics g, Image image, int left, int top, int width, int height)
        {
            int imageWidth = image.Width;
            int imageHeight = image.Height;

            int dy = Math.Min(imageHeight / 3, height / 3);

            // Drawing center
            Rectangle target = new Rectangle(left, top + dy, width, height - dy - dy);
            g.DrawImage(image, target, 0, dy, imageWidth, imageHeight - dy - dy, GraphicsUnit.Pixel);

            if (dy > 0)
            {
                // Top border
                target.Y = top;
                target.Height = dy;
                g.DrawImage(image, target, 0, 0, imageWidth, dy, GraphicsUnit.Pixel);

                // Bottom border
                target.Y = top + height - dy;
                g.DrawImage(image, target, 0, imageHeight - dy, imageWidth, dy, GraphicsUnit.Pixel);
            }
        }

        /// <summary>
        /// Cuts frame index out of a horizontal strip of count equal frames. A 64x16 strip with
        /// count 4 gives 16x16 frames, and index 2 is copied from x = 32. Any width not divisible
        /// by count is ignored. It returns null for a null strip or an index at or past count. The
        /// caller owns the new bitmap.
        /// </summary>
        internal static Image ExtractImageH(this Image batchImage, int index, int count)
        {
            Bitmap image = null;
            if (batchImage != null && index < count)
            {
                int height = batchImage.Height;
                int width = batchImage.Width / count;

                image = new Bitmap(width, height, PixelFormat.Format32bppPArgb);
                Graphics g = Graphics.FromImage(image);
                g.DrawImage(batchImage, new Rectangle(0, 0, width, height), index * width, 0, width, height, GraphicsUnit.Pixel);
                g.Dispose();
            }
            return image;
        }

        /// <summary>
        /// Vertical-strip counterpart of ExtractImageH: frames are stacked top to bottom and each
        /// is batchImage.Height / count tall.
        /// </summary>
        internal static Image ExtractImageV(Image batchImage, int index, int count)
        {
            Bitmap image = null;
            if (batchImage != null && index < count)
            {
                int height = batchImage.Height / count;
                int width = batchImage.Width;

                image = new Bitmap(width, height, PixelFormat.Format32bppPArgb);
                Graphics g = Graphics.FromImage(image);
                g.DrawImage(batchImage, new Rectangle(0, 0, width, height), 0, index * height, width, height, GraphicsUnit.Pixel);
                g.Dispose();
            }
            return image;
        }

        /// <summary>
        /// Grid version: the strip is divided into xCount by yCount equal cells and the cell at
        /// (xIndex, yIndex) is copied into a new premultiplied 32-bit bitmap.
        /// </summary>
        internal static Image ExtractImageHV(Image batchImage, int xIndex, int xCount, int yIndex, int yCount)
        {
            Bitmap image = null;
            if (batchImage != null && xIndex < xCount && yIndex < yCount)
            {
                int width = batchImage.Width / xCount;
                int height = batchImage.Height / yCount;

                image = new Bitmap(width, height, PixelFormat.Format32bppPArgb);
                Graphics g = Graphics.FromImage(image);
                g.DrawImage(batchImage, new Rectangle(0, 0, width, height), xIndex * width, yIndex * height, width, height, GraphicsUnit.Pixel);
                g.Dispose();
            }
            return image;
        }

        /// <summary>
        /// Removes all whitespace, then appends the lowest number that makes the name unique among
        /// the container's component site names, compared case-insensitively. With "MyButton" and
        /// "mybutton1" present, "My Button" becomes "MyButton2". Every component in the container
        /// is expected to have a site.
        /// </summary>
        internal static string GetUniqueName(IContainer container, string proposedName)
        {
            if (proposedName == null)
            {
                return null;
            }

            // remove whitespace to compose new name
            StringBuilder sb = new StringBuilder(proposedName.Length);
            for (int i = 0; i < proposedName.Length; i++)
            {
                char ch = proposedName[i];
                if (!Char.IsWhiteSpace(ch))
                {
                    sb.Append(ch);
                }
            }
            // A name made only of whitespace yields null, just as a null name does.
            if (sb.Length == 0) return null;
            proposedName = sb.ToString();

            // get unique name
            string name = proposedName;

            int suffix = 0;
            bool isFound;

            // find matching component name by incrementing suffix
            do
            {
                // After each collision the scan restarts, so every new candidate is checked
                // against all components again.
                isFound = false;

                ComponentCollection coll = container.Components;
                foreach (IComponent comp in coll)
                {
                    if (string.Compare(comp.Site.Name, name, true) == 0)
                    {
                        suffix++;
                        name = proposedName + suffix.ToString();
                        isFound = true;
                        break;
                    }
                }
            }
            while (isFound);

            return name;
        }

        // Don't break when the next character starts with a bad character.
        private static string BadCharAtStart = "!%),.:;>?]}¢¨°·ˇˉ―‖’”„‟†‡›∶、。〃〆〈《「『〕〗〞︵︹︽︿﹃﹘﹚﹜！＂％＇），．：；？］｀｜｝～" +
            "·–— ’”•‥„‧╴ 、。〆〈《「『〕〞︰︱︲︳︵︷︹︻︽︿﹁﹃﹏﹐﹑﹒\uFE53﹔﹕﹖﹘﹚﹜！），．：；？］｜｝､｝〕〉》」』】〙〗〟’”｠»" +
            "ヽヾーァィゥェォッャュョヮヵヶぁぃぅぇぉっゃゅょゎゕゖㇰㇱㇲㇳㇴㇵㇶㇷㇸㇹㇺㇻㇼㇽㇾㇿ々〻‐゠–〜" +
            " ?!‼⁇⁈⁉・、。°’”℃〆〈《「『〕！％），．：；？］｝";

        // Don't break when the current character ends with a bad character.
        private static string BadCharAtEnd = "";

        /// <summary>
        /// A line may break between c and next only if next is not a character that must not begin
        /// a line and c is not one that must not end one.
        /// </summary>
        private static bool CanBreak(char c, char next)
        {
            return BadCharAtEnd.IndexOf(c) < 0 && BadCharAtStart.IndexOf(next) < 0;
        }

        /// <summary>
        /// Treats Hangul, CJK ideographs, kana and the fullwidth forms as CJK. Between such
        /// characters a break is allowed without a space.
        /// </summary>
        private static bool IsCJK(char c)
        {
            // Hangul Jamo
            if (c >= '\u1100' && c <= '\u11FF')
            {
                return true;
            }

            // CJK Radicals Supplement through Hangul Syllables
            if (c >= '\u2E80' && c <= '\uD7FF')
            {
                return true;
            }

            // CJK Compatibility Ideographs
            if (c >= '\uF900' && c <= '\uFAFF')
            {
                return true;
            }

            // CJK Compatibility Forms
            if (c >= '\uFE30' && c <= '\uFE4F')
            {
                return true;
            }

            // Halfwidth and Fullwidth Forms
            if (c >= '\uFF00' && c <= '\uFFEF')
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Splits a label into two lines at the candidate break that gives the smallest maximum
        /// width of the two lines, as measured with each line's style. Break candidates are after a
        /// space, after a hyphen, or at a CJK boundary allowed by CanBreak. CJK boundaries count
        /// only when the text has no spaces at all.
        /// </summary>
        internal static void WrapText(Graphics g, string s, TextElement text1, TextElement text2)
        {
            Style style1 = text1.Style;
            Style style2 = text2.Style;
            bool isTextWithSpace = s.IndexOf(' ') >= 0;

            // With a style missing or fewer than two characters, nothing is measured and the whole
            // text goes on the first line.
            if (style1 == null || style2 == null || s.Length < 2)
            {
                text1.Text = s;
                text2.Text = string.Empty;
                return;
            }

            int size = int.MaxValue;
            int space1 = -1;
            bool eatSpace1 = false;
            char prev = s[0];

            bool prevCJK = ((!isTextWithSpace && IsCJK(prev)));

            for (int i = 1; i < s.Length; ++i)
            {
                char c = s[i];

                bool cJK = ((!isTextWithSpace && IsCJK(c)));

                // A break point sits at i, just after prev. A hyphen stays at the end of the first
                // line, so "Auto-Fit" becomes "Auto-" and "Fit".
                if (prev == ' ' || prev == '-' || ((prevCJK || cJK) && CanBreak(prev, c)))
                {
                    // measure
                    int width = System.Math.Max(
                        text1.Measure(style1, g, s.Substring(0, prev == ' ' ? i - 1 : i)).Width,
                        text2.Measure(style2, g, s.Substring(i)).Width);

                    // The comparison is strict, so among breaks of equal width the earliest wins.
                    if (width < size)
                    {
                        eatSpace1 = prev == ' ';
                        size = width;
                        space1 = i;
                    }
                }

                prev = c;
                prevCJK = cJK;
            }

            if (space1 >= 0)
            {
                text1.Text = s.Substring(0, eatSpace1 ? space1 - 1 : space1);
                text2.Text = s.Substring(space1);
                return;
            }

            // No break was found; a trailing space is dropped so it does not widen the single
            // line.
            if (prev == ' ')
            {
                s = s.Substring(0, s.Length - 1);
            }
            text1.Text = s;
            text2.Text = string.Empty;
        }

        /// <summary>
        /// Removes each '&amp;' that marks a mnemonic. Resuming one past the removal point keeps
        /// the second character of a doubled pair, so "&amp;&amp;File" becomes "&amp;File" and
        /// "&amp;Save &amp;As" becomes "Save As". Null gives an empty string.
        /// </summary>
        internal static string RemoveHotKeyPrefix(string text)
        {
            if (text == null)
            {
                return string.Empty;
            }

            int startIndex = 0;
            while (startIndex < text.Length)
            {
                int pos = text.IndexOf('&', startIndex);
                if (pos < 0)
                {
                    break;
                }
                text = text.Substring(0, pos) + text.Substring(pos + 1);
                startIndex = pos + 1;
            }
            return text;
        }

        internal static string EscapeAmpersands(string text)
        {
            if (text == null || text.Length == 0)
            {
                return string.Empty;
            }

            int startIndex = 0;
            while (true)
            {
                int pos = text.IndexOf('&', startIndex);
                if (pos < 0)
                {
                    break;
                }
                text = text.Substring(0, pos) + "&&" + text.Substring(pos + 1);
                // Skips past both characters just written so the inserted '&' is not found again;
                // "A&B" becomes "A&&B".
                startIndex = pos + 2;
            }
            return text;
        }

        /// <summary>
        /// True when the mouse pointer is over the visible client area of the window.
        /// </summary>
        internal static bool IsMouseInWindow(IntPtr handle)
        {
            Control control = Control.FromHandle(handle);
            if (control == null || control.IsDisposed || !control.Visible)
                return false;
            return control.RectangleToScreen(control.ClientRectangle).Contains(Control.MousePosition);
        }

        /// <summary>
        /// Puts the visible forms on top of the z-order, in their order (owned forms after their owner).
        /// </summary>
        internal static void BringFormsToFront(Form[] forms)
        {
            // A null array is ignored; null, disposed and hidden forms are skipped.
            if (forms == null)
                return;
            foreach (Form form in forms)
                if (form != null && !form.IsDisposed && form.Visible)
                    form.BringToFront();
        }

        /// <summary>
        /// True when the application that owns the window is the active one (one of its forms is active).
        /// </summary>
        internal static bool IsAppActive(IntPtr handle)
        {
            Control control = Control.FromHandle(handle);
            // True when the handle belongs to a control of this application and some form of the
            // application is currently active.
            return control != null && Form.ActiveForm != null;
        }

        /// <summary>
        /// Focuses the control that had focus before the ribbon took it. PreviousFocus is cleared
        /// whenever it was set, even when that control is disposed, hidden or disabled and focus is
        /// not restored, so a later call does not try it again.
        /// </summary>
        internal static bool RestoreFocus(IRibbonControl rc)
        {
            Control oldControl = rc.PreviousFocus;
            if (oldControl != null)
            {
                rc.PreviousFocus = null;
                if (!oldControl.IsDisposed && oldControl.Visible && oldControl.Enabled)
                {
                    oldControl.Focus();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Follows ActiveControl down through nested container controls and returns the deepest
        /// one. A container with no active control returns itself.
        /// </summary>
        internal static Control GetFocusedControl(ContainerControl parent)
        {
            Control control = parent.ActiveControl;
            ContainerControl cc = control as ContainerControl;
            if (cc != null)
            {
                return Util.GetFocusedControl(cc);
            }
            return control ?? parent;
        }

        internal static bool IsMouseDownInControl(Control control)
        {
            bool down = false;
            // Requires exactly the left button, so left and right pressed together give false. The
            // bounds checks include the far edges.
            if (Control.MouseButtons == MouseButtons.Left && control.Visible)
            {
                Point p = control.PointToClient(Control.MousePosition);
                if (p.X >= 0 && p.Y >= 0 && p.X <= control.Width && p.Y <= control.Height)
                {
                    down = true;
                }
            }
            return down;
        }

        internal static bool IsFormMaximized(Form form)
        {
            // Before the handle exists, the WindowState property is the only source. Afterwards
            // the window's own style bits are read, so the answer follows the real window state.
            if (!form.IsHandleCreated)
            {
                return form.WindowState == FormWindowState.Maximized;
            }
            Win32.WINDOWINFO wi = Win32.WINDOWINFO.CreateInitialized();            
            Win32.GetWindowInfo(form.Handle, ref wi);
            if ((wi.dwStyle & Win32.WS_MAXIMIZE) == Win32.WS_MAXIMIZE)
            {
                return true;
            }
            return false;
        }

        internal static bool IsFormMinimized(Form form)
        {
            // Same approach as IsFormMaximized, but for the minimize style bit.
            if (!form.IsHandleCreated)
            {
                return form.WindowState == FormWindowState.Minimized;
            }
            Win32.WINDOWINFO wi = Win32.WINDOWINFO.CreateInitialized();
            Win32.GetWindowInfo(form.Handle, ref wi);
            if ((wi.dwStyle & Win32.WS_MINIMIZE) == Win32.WS_MINIMIZE)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Acts only for a tooltip in tracking mode. After hiding it, the host form's caption is
        /// told to paint as active if the form is not the active form, then the form takes focus if
        /// it can and is repainted when it uses transparency.
        /// </summary>
        internal static void HideTooltip(Control host, C1SuperTooltipBase tt)
        {
            if (tt != null && tt.TrackingMode)
            {
                tt.Hide();
                Form form = host.FindForm();
                if (form != null)
                {
                    if (form != Form.ActiveForm)
                    {
                        Win32.SendMessage(form.Handle, Win32.WM_NCACTIVATE, (IntPtr)1, IntPtr.Zero);
                    }
                    if (form.CanFocus)
                    {
                        form.Focus();
                    }
                    if (form.AllowTransparency)
                    {
                        form.Invalidate();
                    }
                }
            }
        }

        /// <summary>
        /// Always throws; the caller performs the comparison and calls this only on violation. The
        /// message is filled with the value, the property name and the bound, and ParamName is set
        /// to the property name.
        /// </summary>
        internal static void ConstraintGE(string propertyName, int value, int minValue)
        {
            throw new ArgumentException(string.Format(MiscStrings.MustBeGreaterOrEqual, value, propertyName, minValue), propertyName);
        }

        internal static void ConstraintGE(string propertyName, decimal value, decimal minValue)
        {
            throw new ArgumentException(string.Format(MiscStrings.MustBeGreaterOrEqual, value, propertyName, minValue), propertyName);
        }

        internal static void ConstraintLE(string propertyName, int value, int maxValue)
        {
            throw new ArgumentException(string.Format(MiscStrings.MustBeLessOrEqual, value, propertyName, maxValue), propertyName);
        }

        internal static void ConstraintLE(string propertyName, decimal value, decimal maxValue)
        {
            throw new ArgumentException(string.Format(MiscStrings.MustBeLessOrEqual, value, propertyName, maxValue), propertyName);
        }

        /// <summary>
        /// Always throws an ArgumentException whose ParamName is the given property name.
        /// </summary>
        internal static void ConstraintPositive(string propertyName)
        {
            throw new ArgumentException(string.Format(MiscStrings.ValueMustBePositive, propertyName), propertyName);
        }

   
        /// <summary>
        /// Get color brightness in range [0..255]
        /// </summary>
        internal static double GetColorMetric(Color color)
        {
            // Weighted sum with green weighted most. The integer division truncates, so white
            // gives 255 and pure red gives 299*255/1000 = 76.
            return (color.R * 299 + color.G * 587 + color.B * 114) / 1000;
        }

        internal static bool IsLightColor(Color color)
        {
            // Strictly above the midpoint: a gray of 128 counts as dark and 129 as light.
            return Util.GetColorMetric(color) > 128;
        }
    }
}
