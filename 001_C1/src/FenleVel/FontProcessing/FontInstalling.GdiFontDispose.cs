using System;
using System.IO;
using System.Runtime.InteropServices;

namespace C1.FenleVel.FontProcessing
{
	static partial class FontInstalling
	{
		[DllImport("gdi32.dll")]
		static extern bool RemoveFontMemResourceEx(IntPtr fh);

		[DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
		static extern bool RemoveFontResourceEx(string name, uint fl, IntPtr pdv);

		const uint FR_PRIVATE = 0x10;

		partial class GdiFont
		{
			/// <summary>
			/// Removes the font from GDI: the memory font added from FontData, or the private font
			/// loaded from FontFileName, whose temporary file is then deleted.
			/// </summary>
			public void Dispose()
			{
				if (FontHandle != IntPtr.Zero)
				{
					RemoveFontMemResourceEx(FontHandle);
					FontHandle = IntPtr.Zero;
				}
				if (FontFileName != null)
				{
					RemoveFontResourceEx(FontFileName, FR_PRIVATE, IntPtr.Zero);
					if (File.Exists(FontFileName))
						File.Delete(FontFileName);
					FontFileName = null;
				}
				FontData = null;
				GC.SuppressFinalize(this);
			}
		}
	}
}
