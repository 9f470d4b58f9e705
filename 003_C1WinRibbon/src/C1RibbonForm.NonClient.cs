using System;
using System.Windows.Forms;
using C1.Util.Win;

namespace C1.Win.Ribbon
{
    public partial class C1RibbonForm
    {
        /// <summary>
        /// The form draws its own frame and caption (DrawNCArea) into the window DC. Without a
        /// frame, or where no window DC can be had, the system paints it.
        /// </summary>
        void WmNCPaint(ref Message m)
        {
            if (!HasBorder)
            {
                base.WndProc(ref m);
                return;
            }

            IntPtr hDC = Win32.GetWindowDC(m.HWnd);
            if (hDC == IntPtr.Zero)
            {
                base.WndProc(ref m);
                return;
            }
            try
            {
                DrawNCArea(hDC);
            }
            finally
            {
                Win32.ReleaseDC(m.HWnd, hDC);
            }
            m.Result = IntPtr.Zero;
        }

        /// <summary>
        /// The caption turns active or inactive (wParam). The custom frame is repainted in the new
        /// state instead of letting the system draw its own caption over it; while a popup keeps
        /// the caption frozen, only the frame is repainted.
        /// </summary>
        void WmNCActivate(ref Message m)
        {
            if (!HasBorder)
            {
                base.WndProc(ref m);
                return;
            }

            bool active = m.WParam != IntPtr.Zero;
            if (!CaptionActiveFrozen && CaptionActive != active)
            {
                CaptionActive = active;
                if (_ribbon != null)
                    _ribbon.OnFormStateChanged(_state, _border, CaptionActive);
                UpdateGlow();
            }
            RedrawForm();
            // TRUE lets the activation change go on without the default caption painting.
            m.Result = new IntPtr(1);
        }
    }
}
