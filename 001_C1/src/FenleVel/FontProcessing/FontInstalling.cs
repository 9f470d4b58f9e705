/*
 * Keeps a static cache of GdiFont entries keyed by FontKey, each holding font bytes, a native
 * handle and a file name.
 */
using C1.Util;
using System;

namespace C1.FenleVel.FontProcessing
{
	static partial class FontInstalling
	{
		static System.Collections.Generic.Dictionary<FontKey, GdiFont> s_GdiFonts;

		partial class GdiFont : IDisposable
		{
			public FontKey FontKey;
			public byte[] FontData;
			public IntPtr FontHandle;
			public string FontFileName;

			/// <summary>
			/// The finalizer calls Dispose, so an entry not disposed explicitly still gets its
			/// cleanup when collected.
			/// </summary>
			~GdiFont()
			{
				Dispose();
			}
		}
	}
}
