/*
 * Receives keyboard input while key tips are shown and forwards it to the KeyTipService of the
 * IKeyTipControl it was created for. Typed characters become key tip dispatches, and Alt handling
 * decides whether the tips stay up. Navigation keys, Alt+F4, loss of focus and disposal hide the
 * tips.
 */
using System;
using System.Windows.Forms;
using C1.Framework;
using C1.Util.Win;

namespace C1.Win.Ribbon
{
    internal class KeyTipEventSink : Control
    {
        private readonly IKeyTipControl _keyTipControl;

        public KeyTipEventSink(IKeyTipControl keyTipControl)
        {
            _keyTipControl = keyTipControl;
        }

        /// <summary>
        /// When disposed while Active, the tips are hidden first, with true as the second argument
        /// when the application no longer has focus. The service is then detached in every
        /// disposing case.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (Active)
                    _keyTipControl.KeyTipService.DispatchHideKeyTips(false, !Element.ApplicationHasFocus(false));
                _keyTipControl.KeyTipService.DetachKte();
            }
            base.Dispose(disposing);
        }

        internal bool Active
        {
            get;
            set;
        }

        /// <summary>
        /// Arrow and page keys are claimed as input keys so they reach this control instead of
        /// being used for focus navigation, and each one hides the key tips.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.PageUp:
                case Keys.PageDown:
                case Keys.Left:
                case Keys.Right:
                    _keyTipControl.KeyTipService.DispatchHideKeyTips(true, false);
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            _keyTipControl.KeyTipService.DispatchFromKeyTip(e.KeyChar);
            e.Handled = true;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Pressing Alt clears the source so that OnKeyUp can tell whether another key was
            // combined with it.
            if (e.KeyCode == Keys.Menu)
            {
                _keyTipControl.KeyTipService.TipSourceKey = TipSourceKey.None;
            }
            else if (e.Alt)
            {
                if (e.KeyCode == Keys.F4)
                {
                    _keyTipControl.KeyTipService.DispatchHideKeyTips(false, true);
                    Form rf = _keyTipControl.RibbonForm as Form;
                    if (rf != null && rf.IsHandleCreated)
                    {
                        // Posted rather than sent, so the close runs after this key handler
                        // returns.
                        Win32.PostMessage(rf.Handle, (uint)Win32.WM_SYSCOMMAND, (IntPtr)Win32.SC_CLOSE, IntPtr.Zero);
                    }
                }
                else
                {
                    const uint MAPVK_VK_TO_CHAR = 2; // uMapType: The virtual-key code is translated into an unshifted character value in the low-order word of the return value. Dead keys (diacritics) are indicated by setting the top bit of the return value. If there is no translation, the function returns 0.
                    int ch = Win32.MapVirtualKey(e.KeyValue, MAPVK_VK_TO_CHAR);
                    if (ch > 0) // i.e., the translation succeeded and returned a valid unshifted character value in the low-order word of the return value.
                    {
                        // Marks the tip as Alt-sourced so that releasing Alt in OnKeyUp leaves the
                        // tips showing.
                        _keyTipControl.KeyTipService.TipSourceKey = TipSourceKey.Alt;
                        _keyTipControl.KeyTipService.DispatchFromKeyTip((char)ch);
                    }
                }
            }
            e.Handled = true;
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Menu)
            {
                // On Alt release, the tips are hidden only when no Alt+key combination has set the
                // source to Alt since Alt went down.
                TipSourceKey oldType = _keyTipControl.KeyTipService.TipSourceKey;
                _keyTipControl.KeyTipService.TipSourceKey = TipSourceKey.None;
                if (oldType != TipSourceKey.Alt)
                {
                    _keyTipControl.KeyTipService.DispatchHideKeyTips(true, true);
                }
            }
            e.Handled = true;
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            // Skips the hide when the service is already hiding key tips or this control is not
            // visible.
            if (!_keyTipControl.KeyTipService.HidingKeyTip && Visible)
                _keyTipControl.KeyTipService.DispatchHideKeyTips(false, !Element.ApplicationHasFocus(false));
        }
    }
}
