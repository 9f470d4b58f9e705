/*
 * Form that appears and takes mouse clicks without becoming the active window, while the owner's
 * caption is kept drawn as active.
 */
using System;
using System.Windows.Forms;
using C1.Util.Win;

namespace C1.Win.FenleVel
{
    /// <summary>
    /// A form that is shown without being activated.
    /// </summary>
    internal class InactiveBaseForm : Form
    {
        private const int WM_ACTIVATE = 0x0006;
        private const int WM_MOUSEACTIVATE = 0x0021;
        private const int WM_NCACTIVATE = 0x0086;
        private const int WM_NCLBUTTONDOWN = 0x00A1;
        private const int MA_NOACTIVATE = 3;
        private const int SW_SHOWNOACTIVATE = 4;

        /// <summary>
        /// Control whose form's caption is kept active; when null, activation messages go straight
        /// to the base handler.
        /// </summary>
        private Control _owner;

        public InactiveBaseForm()
        {
            _owner = null;
        }

        public InactiveBaseForm(Control owner)
        {
            _owner = owner;
        }

        /// <summary>
        /// Hides Form.Show to show the window without activating it; calls made through a Form
        /// reference still reach Form.Show.
        /// </summary>
        public new void Show()
        {
            Win32.ShowWindow(Handle, SW_SHOWNOACTIVATE);
        }

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_ACTIVATE:
                    {
                        Form ownerForm = _owner != null ? _owner.FindForm() : null;
                        if (ownerForm != null)
                        {
                            // For a non-zero masked wParam, WM_NCACTIVATE with wParam 1 goes to
                            // the MDI parent when the owner is an MDI child, otherwise to the
                            // owner form.
                            if (((int)m.WParam & 0x1111) != 0)
                            {
                                // keep the owner's caption painted as active
                                if (ownerForm.IsMdiChild && ownerForm.MdiParent != null)
                                {
                                    Win32.SendMessage(ownerForm.MdiParent.Handle, WM_NCACTIVATE, (IntPtr)1, (IntPtr)0);
                                }
                                else
                                {
                                    Win32.SendMessage(ownerForm.Handle, WM_NCACTIVATE, (IntPtr)1, (IntPtr)0);
                                }
                            }
                            else if (ownerForm.IsMdiChild && ownerForm.MdiParent != null)
                            {
                                // For an MDI child owner, the parent gets WM_NCLBUTTONDOWN and the
                                // base handler is skipped.
                                Win32.SendMessage(ownerForm.MdiParent.Handle, WM_NCLBUTTONDOWN, (IntPtr)1, (IntPtr)0);
                                return;
                            }
                        }
                        base.WndProc(ref m);
                        return;
                    }
                case WM_MOUSEACTIVATE:
                    // Clicking the form does not activate it.
                    m.Result = (IntPtr)MA_NOACTIVATE;
                    return;
                default:
                    base.WndProc(ref m);
                    return;
            }
        }
    }
}
