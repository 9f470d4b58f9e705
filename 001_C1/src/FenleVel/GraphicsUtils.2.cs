using System;
using C1.Util.Win;

namespace C1.FenleVel
{
	public static partial class GraphicsUtils
	{
		public partial class GdiDc
		{
			/// <summary>
			/// Puts back the clip region the DC had when it was wrapped (if it was saved) and gives
			/// the DC back to its Graphics. The finalizer calls this too, so a second call does nothing.
			/// </summary>
			public void Dispose()
			{
				if (Disposed)
					return;
				Disposed = true;

				if (SaveClipRegion)
				{
					SetClipRegion(_initialClipRegion, Win32.RGN_COPY);
					if (_initialClipRegion != IntPtr.Zero)
						Win32.DeleteObject(_initialClipRegion);
					_initialClipRegion = IntPtr.Zero;
				}

				if (_graphics != null)
				{
					_graphics.ReleaseHdc(_dc);
					_graphics = null;
				}
				_dc = IntPtr.Zero;
				GC.SuppressFinalize(this);
			}
		}
	}
}
