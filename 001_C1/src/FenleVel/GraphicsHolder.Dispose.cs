using System;

namespace C1.FenleVel {
  public partial class GraphicsHolder
  {
    /// <summary>
    /// Releases the Graphics (and the bitmap it draws on) when the holder created them; a holder
    /// made from a caller's Graphics leaves it alone.
    /// </summary>
    public void Dispose()
    {
      if (Disposable) {
        if (Graphics != null)
          Graphics.Dispose();
        if (Bitmap != null)
          Bitmap.Dispose();
        Disposable = false;
      }
      Graphics = null;
      Bitmap = null;
      DC = IntPtr.Zero;
    }
  }
}
