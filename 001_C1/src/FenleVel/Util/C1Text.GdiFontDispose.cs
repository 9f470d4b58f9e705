using System;
using C1.Util.Win;

namespace C1.FenleVel.Util
{
	internal partial class C1Text
	{
		internal partial struct GdiFont
		{
			/// <summary>
			/// Deletes the font when it was created for this use (CreateFontIndirect); a font from
			/// the handle cache stays in the cache.
			/// </summary>
			public void Dispose()
			{
				if (_hFont != IntPtr.Zero)
				{
					Win32.DeleteObject(_hFont);
					_hFont = IntPtr.Zero;
				}
				_fontHandle = null;
			}
		}
	}
}
