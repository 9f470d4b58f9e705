using System;
using C1.Util.Win;

namespace C1.FenleVel.FontProcessing
{
    internal partial class FontHandle : IDisposable
    {
        /// <summary>
        /// Deletes the GDI font. The cache disposes a handle it drops, and the finalizer calls this
        /// too, so a second call does nothing.
        /// </summary>
        public void Dispose()
        {
            if (_handle != IntPtr.Zero)
            {
                Win32.DeleteObject(_handle);
                _handle = IntPtr.Zero;
            }
            GC.SuppressFinalize(this);
        }
    }
}
