using System;

namespace C1.Util
{
    public partial class ReferenceDC
    {
        /// <summary>
        /// Deletes the device context created by this instance, if any; it is created again on
        /// the next use of Hdc or Dpi.
        /// </summary>
        private void DisposeReferenceDC()
        {
            if (_hdc != IntPtr.Zero)
            {
                DeleteDC(_hdc);
                _hdc = IntPtr.Zero;
                _dpi = System.Drawing.PointF.Empty;
            }
        }
    }
}
