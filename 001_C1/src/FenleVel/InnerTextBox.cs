/*
 * A single-line, borderless RichTextBox used as an edit control. It keeps its own password
 * character and pushes it to the native control with EM_SETPASSWORDCHAR. It draws its own text
 * when asked to print itself, and clamps the zoom it passes to the rich edit control.
 */
using C1.Util.Win;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace C1.FenleVel
{
    [ToolboxItem(false)]
    internal class InnerTextBox : RichTextBox
    {
        private const float
            c_Delta = 0.0015625f,
            c_MinRichEditZoom = 0.015625f,
            c_MaxRichEditZoom = 64f;

        /// <summary>
        /// The Windows WM_PRINT message, which asks a window to draw itself into a supplied device
        /// context.
        /// </summary>
        private const int WM_PRINT = 0x0317;

        /// <summary>
        /// Incremented by BeginUpdate and decremented by EndUpdate; UpdateLocked is true while the
        /// count is not zero, so the two calls must be balanced.
        /// </summary>
        int _updateLockCount;

        /// <summary>
        /// The value is held here rather than on the native control, so it can be set before a
        /// handle exists.
        /// </summary>
        char _passwordChar;

        double _zoomFactor = 1.0;

        public InnerTextBox()
        {
            this.Multiline = false;
            this.BorderStyle = BorderStyle.None;
        }
        void SetPasswordChar()
        {
            Win32.SendMessage(Handle, Win32.EM_SETPASSWORDCHAR, new IntPtr(_passwordChar), IntPtr.Zero);
        }

        protected void BeginUpdate()
        {
            _updateLockCount++;
        }

        protected void EndUpdate()
        {
            _updateLockCount--;
        }

        /// <summary>
        /// Reapplies the stored password character each time a handle is created, because the
        /// native control only learns it through a message that needs the handle.
        /// </summary>
        protected override void CreateHandle()
        {
            base.CreateHandle();
            this.SetPasswordChar();
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
        }

        protected override void WndProc(ref Message m)
        {
            // The text is drawn directly into the DC passed in WParam; the GdiDc is created with
            // false, presumably so it does not release a DC it does not own. Any password
            // character masks every character, and empty text leaves the DC untouched.
            if (m.Msg == WM_PRINT)
            {
                // draw text without visual styles (they sometimes impede text printing)
                string s = this.Text;
                if (s != null && s.Length > 0)
                {
                    if (this.PasswordChar != '\0')
                        s = new string(this.PasswordChar, s.Length);

                    using (var dc = new GraphicsUtils.GdiDc(m.WParam, false))
                    {
                        dc.FillRect(ClientRectangle, Parent == null ? BackColor : Parent.BackColor);
                        dc.DrawText(s, ClientRectangle, Font, Enabled ? ForeColor : SystemColors.GrayText, Win32.DT_NOPREFIX | Win32.DT_SINGLELINE | Win32.DT_VCENTER);
                    }
                }
            }
            else
                base.WndProc(ref m);
        }

        protected bool UpdateLocked
        {
            get { return _updateLockCount != 0; }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= Win32.WS_EX_TRANSPARENT;
                return cp;
            }
        }

        public void SetBounds(Rectangle bounds, double zoomFactor)
        {
            SetBounds(bounds.X, bounds.Y, bounds.Width, bounds.Height, zoomFactor);
        }

        /// <summary>
        /// RichTextBox only accepts zoom values strictly inside its 1/64 to 64 range, so the value
        /// is clamped inward by c_Delta. Example: a zoom factor of 100 becomes 63.9984375. The
        /// unclamped value is still kept and returned by ZoomFactor.
        /// </summary>
        public void SetBounds(int x, int y, int width, int height, double zoomFactor)
        {
            _zoomFactor = zoomFactor;
            SetBounds(x, y, width, height);
            var zf = (float)_zoomFactor;
            if (zf < c_MinRichEditZoom + c_Delta) zf = c_MinRichEditZoom + c_Delta;
            else if (zf > c_MaxRichEditZoom - c_Delta) zf = c_MaxRichEditZoom - c_Delta;
            base.ZoomFactor = zf;
        }

        /// <summary>
        /// Gets zoom factor applied to the text.
        /// </summary>
        public double ZoomFactor
        {
            get { return _zoomFactor; }
        }

        public char PasswordChar
        {
            get
            {
                return _passwordChar;
            }
            set
            {
                if (_passwordChar == value)
                    return;
                _passwordChar = value;
                if (IsHandleCreated)
                    SetPasswordChar();
            }
        }
    }
}
