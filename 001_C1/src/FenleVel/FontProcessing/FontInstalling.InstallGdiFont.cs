using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using C1.Util;

namespace C1.FenleVel.FontProcessing
{
	static partial class FontInstalling
	{
		[DllImport("gdi32.dll")]
		static extern IntPtr AddFontMemResourceEx(IntPtr pbFont, uint cbFont, IntPtr pdv, out uint pcFonts);

		static readonly object s_lock = new object();

		/// <summary>
		/// Makes the font data of <paramref name="font"/> (loaded with a document) available to GDI
		/// as a private memory font, once per font key. Nothing is done when the font has no data,
		/// when a font of the same key is already installed, or where GDI can't add memory fonts.
		/// </summary>
		internal static void InstallGdiFont(EmbeddedFont font)
		{
			if (font == null || string.IsNullOrEmpty(font.FontName))
				return;
			FontKey key = new FontKey(font.FontName, font.Bold, font.Italic);
			lock (s_lock)
			{
				if (s_GdiFonts == null)
					s_GdiFonts = new Dictionary<FontKey, GdiFont>();
				if (s_GdiFonts.ContainsKey(key))
					return;
				byte[] data = font.LoadedFontData;
				if (data == null || data.Length == 0)
					return;

				GdiFont gf = new GdiFont();
				gf.FontKey = key;
				gf.FontData = data;
				IntPtr mem = Marshal.AllocCoTaskMem(data.Length);
				try
				{
					Marshal.Copy(data, 0, mem, data.Length);
					uint count;
					gf.FontHandle = AddFontMemResourceEx(mem, (uint)data.Length, IntPtr.Zero, out count);
				}
				catch (DllNotFoundException)
				{
					gf.FontHandle = IntPtr.Zero;
				}
				catch (EntryPointNotFoundException)
				{
					gf.FontHandle = IntPtr.Zero;
				}
				finally
				{
					// GDI keeps its own copy of a memory font
					Marshal.FreeCoTaskMem(mem);
				}
				s_GdiFonts.Add(key, gf);
			}
		}
	}
}
