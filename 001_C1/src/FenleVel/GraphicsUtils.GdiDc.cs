using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using C1.Util.Win;

namespace C1.FenleVel
{
	public static partial class GraphicsUtils
	{
		/// <summary>
		/// Gets the size of an image in the given units, pixels counted at the screen resolution.
		/// </summary>
		public static SizeF GetImageSize(Image image, UnitTypeEnum destType)
		{
			return GetImageSize(image, destType, ScreenDpiX, ScreenDpiY);
		}

		/// <summary>
		/// Gets the handles of the child windows of a window, top of the z-order first.
		/// </summary>
		private static ArrayList GetChildHwnds(IntPtr hWnd)
		{
			ArrayList result = new ArrayList();
			Control control = Control.FromHandle(hWnd);
			if (control != null)
			{
				foreach (Control child in control.Controls)
					result.Add(child.Handle);
			}
			return result;
		}

		public partial class GdiDc
		{
			/// <summary>
			/// How a new clip region combines with the current one (the RGN_* modes of
			/// ExtSelectClipRgn).
			/// </summary>
			public enum ClipData
			{
				And = 1,
				Or = 2,
				Xor = 3,
				Diff = 4,
				Copy = 5,
			}

			public void SetClipRegion(Rectangle rect, ClipData mode)
			{
				SetClipRegion(rect.Left, rect.Top, rect.Width, rect.Height, (int)mode);
			}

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
