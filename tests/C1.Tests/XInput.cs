using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace C1.Tests
{
    // Mouse input through the X server under Xvfb, as a real mouse gives it (XTest), and the
    // message pump that lets the windows take it.
    internal static class XInput
    {
        [DllImport("libX11.so.6")]
        private static extern IntPtr XOpenDisplay(IntPtr name);
        [DllImport("libX11.so.6")]
        private static extern int XCloseDisplay(IntPtr display);
        [DllImport("libXtst.so.6")]
        private static extern int XTestFakeMotionEvent(IntPtr display, int screen, int x, int y, ulong delay);
        [DllImport("libXtst.so.6")]
        private static extern int XTestFakeButtonEvent(IntPtr display, uint button, bool press, ulong delay);

        // moves the X server's pointer as a mouse does, so the windows under it get their
        // crossing and motion events
        public static void MovePointer(Point screen)
        {
            IntPtr display = XOpenDisplay(IntPtr.Zero);
            XTestFakeMotionEvent(display, -1, screen.X, screen.Y, 0);
            XCloseDisplay(display);
            PumpFor(200);
        }

        // a click of the left mouse button at a screen point (the pointer is warped there, the
        // button pressed and released)
        public static void Click(Point screen)
        {
            Cursor.Position = screen;
            IntPtr display = XOpenDisplay(IntPtr.Zero);
            XTestFakeButtonEvent(display, 1, true, 100);
            XTestFakeButtonEvent(display, 1, false, 100);
            XCloseDisplay(display);
            PumpFor(500);
        }

        public static void PumpFor(int milliseconds)
        {
            var sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(5);
            }
        }
    }
}
