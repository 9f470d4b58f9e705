using System;
using System.Drawing;
using System.Resources;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Collections;
using System.IO;

using Microsoft.Win32;

using SmartAssembly.Attributes;

namespace C1.Util.Win
{
	#region XPTheme
	/// <summary>
	/// Provides support for Windows xp themed rendering.
	/// </summary>
	internal class XPTheme : IDisposable
	{
		#region Unmanaged Methods

		/// <summary>
		/// Determines whether a visual style for the current application is active.
		/// </summary>
		[DllImport("UxTheme.dll", ExactSpelling=true, CharSet=CharSet.Unicode)]
		internal extern static bool IsThemeActive();

		/// <summary>
		/// True when the application itself uses visual styles, which Available requires in
		/// addition to the theme being active.
		/// </summary>
		[DllImport("UxTheme.dll", ExactSpelling=true, CharSet=CharSet.Unicode)]
		internal extern static bool IsAppThemed();

		[DllImport("UxTheme.dll",ExactSpelling = true, CharSet=CharSet.Unicode)]
		public static extern int GetCurrentThemeName(StringBuilder pszThemeFileName, int dwMaxNameChars, StringBuilder pszColorBuff, int dwMaxColorChars, StringBuilder pszSizeBuff, int cchMaxSizeChars);


		/// <summary>
		/// Opens the theme data for a window and its associated class.
		/// </summary>
		/// <param name="hWnd">The handle to the window for which theme data is 
		/// needed.</param>
		/// <param name="pszClassList">A string, that contains a list of 
		/// semicolon-separated classes.</param>
		/// <returns>If the function succeeds, it returns an HTHEME handle to an
		/// open theme data.</returns>
		[DllImport("UxTheme.dll", ExactSpelling=true, CharSet=CharSet.Unicode)]
		internal extern static IntPtr OpenThemeData(IntPtr hwnd,
			string pszClassList);

		/// <summary>
		/// Closes the theme data handle.
		/// </summary>
		/// <param name="hTheme">Theme data handle.</param>
		/// <returns>If the function succeeds, it returns 0. Otherwise, it returns
		/// an HRESULT error code.</returns>
		[DllImport("UxTheme.dll", ExactSpelling=true, CharSet=CharSet.Unicode)]
		internal extern static IntPtr CloseThemeData(IntPtr hTheme);

		/// <summary>
		/// Indicates whether a visual style defines a specified visual element.
		/// </summary>
		/// <param name="hTheme">Theme data handle.</param>
		/// <param name="iPartId">Specifies the part number of the object whose part 
		/// number is being requested.</param>
		/// <param name="iStateId">Specifies the state number of the part whose part number is 
		/// being requested.</param>
		/// <returns>true if the element is defined; otherwise, false.</returns>
		[DllImport("UxTheme.dll", ExactSpelling=true, CharSet=CharSet.Unicode)]
		internal extern static bool IsThemePartDefined(IntPtr hTheme, int iPartId, 
			int iStateId);

		/// <summary>
		/// Draw the background image defined by the visual style for the specified 
		/// control part.
		/// </summary>
		/// <param name="hTheme">Theme data handle.</param>
		/// <param name="hdc">Handle to the device context for drawing.</param>
		/// <param name="iPartId">Specifies the part number of the object whose part 
		/// number is being requested.</param>
		/// <param name="iStateId">Specifies the state number of the part whose part number is 
		/// being requested.</param>
		/// <param name="pRect">Specifies the size of the area in which the background 
		/// image is drawn.</param>
		/// <param name="pClipRect">A pointer to a RECT structure that specifies 
		/// the clipping rectangle to be used when drawing the background image.</param>
		[DllImport("UxTheme.dll", ExactSpelling=true, CharSet=CharSet.Unicode)]
		internal extern static IntPtr DrawThemeBackground(
			IntPtr hTheme, 
			IntPtr hdc,
			int iPartId, 
			int iStateId, 
			ref Win32.RECT pRect,
			ref Win32.RECT pClipRect);
		
		/// <summary>
		/// Draws the parent theme background onto the specified device context. A 
		/// theme's parent background is defined by the Parent Image property.
		/// </summary>
		/// <param name="hwnd">Handle of the control to be drawn.</param>
		/// <param name="hdc">Handle of the device context to receive the drawn theme 
		/// background.</param>
		/// <param name="pRect">Specifies a structure that contains position information 
		/// (typically derived from the WM_ERASEBKGND message) indicating where the 
		/// background is to be drawn.</param>
		/// <returns>If the function succeeds, it returns S_OK. Otherwise, it displays 
		/// an error message and returns an error code.</returns>
		[DllImport("UxTheme.dll", ExactSpelling=true, CharSet=CharSet.Unicode)]
		internal extern static IntPtr DrawThemeParentBackground(IntPtr hwnd, IntPtr hdc,
			ref Win32.RECT pRect);

		/// <summary>
		/// Indicates whether the background is totally transparent.
		/// </summary>
		/// <param name="hTheme">Theme data handle.</param>
		/// <param name="iPartId">A part number indicating the control part to check against.</param>
		/// <param name="iStateId">A state number indicating the state of the iPartId control 
		/// part to check against.</param>
		/// <returns>TRUE if the background is transparent; otherwise FALSE.</returns>
		[DllImport("UxTheme.dll", ExactSpelling=true, CharSet=CharSet.Unicode)]
		internal extern static bool IsThemeBackgroundPartiallyTransparent(IntPtr hTheme,
			int iPartId, int iStateId);

		/// <summary>
		/// Retrieves the size of the specified control part.
		/// </summary>
		/// <param name="hTheme">Theme data handle.</param>
		/// <param name="hdc">Handle to the device context for drawing.</param>
		/// <param name="iPartId">Specifies the part number of the object whose part 
		/// number is being requested.</param>
		/// <param name="iStateId">Specifies the state number of the part whose part number is 
		/// being requested.</param>
		/// <param name="eSize">Specifies the THEMESIZE enumeration indicating the 
		/// type of size to return.</param>
		/// <param name="zero">Specifies a pointer to a RECT structure that specifies 
		/// the rectangle for which the size is wanted</param>
		/// <param name="size">Receives the part size.</param>
		[DllImport("UxTheme.dll", ExactSpelling=true, CharSet=CharSet.Unicode)]
		internal extern static IntPtr GetThemePartSize(IntPtr hTheme, IntPtr hdc, 
			int iPartId, int iStateId, IntPtr zero, int eSize, ref Win32.SIZE size);

		/// <summary>
		/// Draws text using the color and font defined by the visual style.
		/// </summary>
		/// <param name="hTheme">Theme data handle.</param>
		/// <param name="hdc">Handle to a device context</param>
		/// <param name="iPartId">Specifies the part number of the object whose 
		/// part number is being requested.</param>
		/// <param name="iStateId">Specifies the state number of the part whose 
		/// part number is being requested.</param>
		/// <param name="pRect">A pointer to a RECT structure that specifies 
		/// the size of the area in which the background image is drawn.</param>
		/// <param name="pClipRect">A pointer to a RECT structure that specifies 
		/// the clipping rectangle to be used when drawing the background image.</param>
		/// <returns>If the function succeeds, it returns S_OK. Otherwise, it 
		/// displays an error message and returns an error code.</returns>
		[DllImport("UxTheme.dll", ExactSpelling=true, CharSet=CharSet.Unicode)]
		internal extern static int DrawThemeText(IntPtr hTheme, IntPtr hDC, 
			int iPartId, int iStateId, string pszText, int iCharCount, int dwTextFlag,
			int dwTextFlags2, ref Win32.RECT pRect);

		/// <summary>
		/// Draws one or more edges of rectangle using the edge styles defined 
		/// by visual style of the specified control part.
		/// </summary>
		/// <param name="hTheme">Theme data handle.</param>
		/// <param name="hDC">Handle to the device context for drawing.</param>
		/// <param name="iPartId">Specifies the part number of the object whose 
		/// part number is being requested.</param>
		/// <param name="iStateId">Specifies the state number of the part whose 
		/// part number is being requested.</param>
		/// <param name="pRect">Specifies the outer rectangle for drawing an 
		/// edge using visual style.</param>
		/// <param name="edge">Specifies type of the edge style.</param>
		/// <param name="flags"> Specifies the edges of the rectangle to be drawn
		/// using the edge style and additional flags.</param>
		/// <param name="pContentRect">Pointer to a RECT to receive the content area 
		/// of the theme.</param>
		/// <returns>If the function succeeds, it returns S_OK. Otherwise,it returns 
		/// an error code.</returns>
		[DllImport("UxTheme.dll", ExactSpelling=true, CharSet=CharSet.Unicode)]
		internal extern static bool DrawThemeEdge(IntPtr hTheme, IntPtr hDC, 
			int iPartId, int iStateId, ref Win32.RECT pRect, uint edge, uint flags,
			ref Win32.RECT pContentRect);

		[DllImport("UxTheme.dll", CharSet=CharSet.Unicode)]
		internal extern static int GetThemeBackgroundContentRect(IntPtr hTheme, IntPtr hDC, int iPartId, int iStateId, 
			ref Win32.RECT pBoundingRect, ref Win32.RECT pContentRect);


		[DllImport("UxTheme.dll")]
		internal extern static int GetThemeColor(
			IntPtr hTheme, 
			int iPartId, 
			int iStateId, 
			int iPropId,
			ref int ColorRef);

		[DllImport("UxTheme.dll")]
		internal extern static int GetThemeBackgroundRegion(
			IntPtr hTheme,
			IntPtr hdc,
			int iPartId,
			int iStateId,
			ref Win32.RECT pRect,
			ref IntPtr region
			);

		#endregion
		#region State data

		/// <summary>
		/// Holds the GDI+ HDC only between GetHdc and ReleaseHdc of a single drawing call.
		/// </summary>
		private IntPtr _hdc = IntPtr.Zero;
		/// <summary>
		/// One open theme handle per control class, reused until Dispose closes them all.
		/// </summary>
		private Hashtable _themeHandles = new Hashtable();
		private static bool s_available;

		/// <summary>
		/// The theme feature check runs once; any failure just disables themed drawing.
		/// </summary>
		static XPTheme()
		{
			try
			{
				s_available = OSFeature.Feature.IsPresent(OSFeature.Themes);
			}
			catch
			{
				s_available = false;
			}
		}
		#endregion
		/// <summary>
		/// Closes all cached theme handles.
		/// </summary>
		void IDisposable.Dispose()
		{
			foreach(DictionaryEntry de in _themeHandles)
				CloseThemeData((IntPtr)de.Value);
			_themeHandles.Clear();
		}

		#region XPTheme Properties
		/// <summary>
		/// Indicates whether there are any visual style(s) available.
		/// </summary>
		internal static bool Available
		{
			// Interop failures are treated as themes being unavailable.
			get
			{
                try
                {
                    return s_available && IsAppThemed() && IsThemeActive();
                }
                catch { return false; };
			}
		}

		/// <summary>
		/// Gets a string value indicating the current theme name.
		/// </summary>
		internal static string ThemeName
		{
			get
			{
				if(Available)
				{
					StringBuilder sb = new StringBuilder(512);
					// Only the colour-scheme name is requested.
					GetCurrentThemeName(null, 0, sb, sb.Capacity, null, 0);
					return sb.ToString();
				}
				else
					return string.Empty;
			}
		}

		internal static bool IsAero()
		{
            try
            {
                if (Available)
                {
                    StringBuilder sb = new StringBuilder(512);
                    // Only the file name of the theme path is compared, case-insensitively.
                    GetCurrentThemeName(sb, sb.Capacity, null, 0, null, 0);
                    string theme = Path.GetFileName(sb.ToString());
                    if (String.Equals("aero.msstyles", theme, StringComparison.OrdinalIgnoreCase))
                        return true;
                }
            }
            catch { }
			return false;
		}

		/// <summary>
		/// Handles are opened without a window and cached; a failed open caches a zero handle too.
		/// </summary>
		private IntPtr GetThemeHandle(CLASSES controlName)
		{
			if (_themeHandles.ContainsKey(controlName))
				return (IntPtr)_themeHandles[controlName]; //found in cache.

			IntPtr theme = OpenThemeData(IntPtr.Zero, controlName.ToString());
			_themeHandles.Add(controlName, theme);
			return theme;
		}
		#endregion
		#region XPTheme Methods


		/// <summary>
		/// Indicates whether the specified visual element is defined by the current theme.
		/// </summary>
		internal bool IsThemePartDefined(CLASSES controlName, int btnPart, int btnState)
		{
			//Check whether the specified visual element is defined by the current theme for the specified control.
			return IsThemePartDefined(this.GetThemeHandle(controlName), btnPart, btnState);
		}

		internal Rectangle GetBackgroundContentRect(CLASSES controlClass, IntPtr dc, int iPartId, int iStateId, Rectangle bounds)
		{
			IntPtr handle = this.GetThemeHandle(controlClass);
			Win32.RECT r = new Win32.RECT(bounds);

			Win32.RECT rr = new Win32.RECT();
			GetThemeBackgroundContentRect(handle, dc, iPartId, iStateId, ref r, ref rr);
			return rr.ToRectangle();
		}

		/// <summary>
		/// Draws the background image defined by the visual style for the specified control part and state.
		/// </summary>
		internal void DrawBackground(CLASSES controlClass, IntPtr dc, int iPartId, int iStateId, Rectangle bounds)
		{
			IntPtr handle = this.GetThemeHandle(controlClass);
			Win32.RECT r = new Win32.RECT(bounds);
			// The bounds are passed as both the drawing and the clip rectangle, so nothing outside
			// them is painted.
			DrawThemeBackground(handle, dc, iPartId, iStateId, ref r, ref r);
		}

		internal void DrawClipBackground(
			CLASSES controlClass,
			IntPtr dc, 
			int iPartId, 
			int iStateId, 
			Rectangle bounds, 
			Rectangle clip)
		{
			IntPtr handle = this.GetThemeHandle(controlClass);
			Win32.RECT r = new Win32.RECT(bounds);
			Win32.RECT c = new Win32.RECT(clip);
			DrawThemeBackground(handle, dc, iPartId, iStateId, ref r, ref c);
		}

		/// <summary>
		/// Draws text using the theme color, border, and shadow defined by the visual style for the specified control part and state.
		/// </summary>
		internal void DrawText(
			CLASSES controlName,
			IntPtr dc, 
			int iPartId,
			int iStateId, 
			string s, 
			int dwTextFlags, 
			Rectangle bounds)
		{
			IntPtr handle = this.GetThemeHandle(controlName);
			Win32.RECT r = new Win32.RECT(bounds);
			// The whole string is drawn; a null string throws here.
			DrawThemeText(handle, dc, iPartId, iStateId, s, s.Length, dwTextFlags, 0, ref r);
		}

		/// <summary>
		/// Draws the parent theme background onto the specified device context. A theme's parent background is defined by the Parent Image property.
		/// </summary>
		internal static void DrawParentBackground(IntPtr hwnd, IntPtr dc, Rectangle bounds)
		{
			Win32.RECT r = new Win32.RECT(bounds);
			XPTheme.DrawThemeParentBackground(hwnd, dc, ref r);
		}

		/// <summary>
		/// Returns current size of the specified control part and state.
		/// </summary>
		/// <param name="g">An instance of <see cref="Graphics"/> object.</param>
		/// <param name="btnPart">A part number indicating the specified control part.</param>
		/// <param name="btnState">A state number indicating the state of 
		/// <paramref name="btnPart"/>.</param>
		/// <param name="controlName">Name of the control (class).</param>
		/// <returns>The current size of the specified control part and state.</returns>
		/// <remarks>The returned size is equal to <see cref="Size.Empty"/> value if
		/// <see cref="XPTheme.Available"/> value is equal to <c>false</c>.</remarks>
		internal Size GetPartSize(
			Graphics g,
			int btnPart,
			int btnState,
			CLASSES controlName)
		{
			// Returns an empty size when themes are unsupported; the HDC is always released, even
			// if the call fails.
			if (!XPTheme.s_available)
				return Size.Empty;
			_hdc = g.GetHdc();

			Size size = Size.Empty;
			try
			{
				IntPtr hTheme = this.GetThemeHandle(controlName);                      
				Win32.SIZE sz;
				sz.cx = sz.cy = 0;
				XPTheme.GetThemePartSize(hTheme, _hdc, btnPart, btnState, IntPtr.Zero,
					1, ref sz);
				size = new Size(sz.cx, sz.cy);
			}
			finally
			{
				g.ReleaseHdc(_hdc);
			}
			return size;
		}

		internal void DrawPartState(
			Graphics g,
			Rectangle r,
			int btnPart,
			int btnState,
			CLASSES controlName)
		{
			// Does nothing without theme support, so callers need their own non-themed fallback.
			if (!XPTheme.s_available)
				return;
			_hdc = g.GetHdc();
			try
			{
				this.DrawBackground(controlName, _hdc, btnPart, btnState, r);
			}
			finally
			{
				g.ReleaseHdc(_hdc);
			}
		}

		internal void DrawClipPartState(
			Graphics g,
			Rectangle r,
			Rectangle clip,
			int btnPart,
			int btnState,
			CLASSES controlName)
		{
			if (!XPTheme.s_available)
				return;
			_hdc = g.GetHdc();
			try
			{
				this.DrawClipBackground(controlName, _hdc, btnPart, btnState, r, clip);
			}
			finally
			{
				g.ReleaseHdc(_hdc);
			}
		}

		internal bool IsThemeBackgroundPartiallyTransparent(
			int btnPart,
			int btnState,
			CLASSES className)
		{
			if (!XPTheme.s_available)
				return false;
			IntPtr hTheme = this.GetThemeHandle(className);
			return XPTheme.IsThemeBackgroundPartiallyTransparent(hTheme, btnPart, 
				btnState);
		}

		internal void DrawEdge(
			Graphics g,
			Rectangle r,
			int btnPart, 
			int btnState,
			uint edge, 
			uint flags,
			CLASSES controlName
			)
		{
			if (!XPTheme.s_available)
				return;
			_hdc = g.GetHdc();
			try
			{
				IntPtr theme = this.GetThemeHandle(controlName);
				Win32.RECT rr = new Win32.RECT(r);
				// The same RECT is passed as the outer rectangle and as the content output, so the
				// content area overwrites it.
				DrawThemeEdge(theme, _hdc, btnPart, btnState,
					ref rr, edge, flags, ref rr);
			}
			finally
			{
				g.ReleaseHdc(_hdc);
			}

		}

		internal static Color GetSystemColor(int index)
		{
			return ColorTranslator.FromWin32(Win32.GetSysColor(index));
		}

		internal Color GetColorFromTheme(int part, int state, int prop, CLASSES controlName)
		{
			int clr =0;
			
			GetThemeColor(this.GetThemeHandle(controlName),  part, state, prop,  ref clr);
			// The theme colour is a COLORREF, so it is translated as a Win32 colour.
			return ColorTranslator.FromWin32(clr);
		}
		
		#endregion

        #region ** color helpers

        static int Encode(int alpha, int red, int green, int blue)
        {
            // Packs ARGB into one int: alpha in the top byte, then red, green and blue.
            return red << 16 | green << 8 | blue | alpha << 24;
        }

        #endregion
	}
	#endregion
}
