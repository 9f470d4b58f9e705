using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using C1.Util.Win;

namespace C1.FenleVel
{
	internal partial class C1RichText
	{
		// The value last given to DetectUrls (the control is created with it off).
		bool _detectUrls;
		// The stream callback handed to the control as a raw pointer; kept here so it is not
		// collected while the control streams.
		Win32.EditStreamCallbackProc _streamCallback;

		/// <summary>
		/// Loads the newest RichEdit library whose window class can be made; s_RtfVersion is its
		/// index in s_RtfVersions, or -1 (the system RICHEDIT class) when none loads. The default
		/// character format is the WinForms default font.
		/// </summary>
		static C1RichText()
		{
			s_RtfVersions = new RtfVersionInfo[]
			{
				new RtfVersionInfo( RtfVersionEnum.Rtf3_09x, "riched20.dll", "RichEdit20A" ),
				new RtfVersionInfo( RtfVersionEnum.Rtf3_0, "riched20.dll", "RichEdit20W" ),
				new RtfVersionInfo( RtfVersionEnum.Rtf4_1, "msftedit.dll", "RICHEDIT50W" ),
				new RtfVersionInfo( RtfVersionEnum.Rtf6_0, "riched20.dll", "RichEdit60W" ),
			};
			s_RtfVersion = -1;
			for ( int i = s_RtfVersions.Length - 1; i >= 0 && s_RtfVersion == -1; i-- )
			{
				IntPtr dll = Win32.LoadLibrary( s_RtfVersions[i].DllName );
				IntPtr hwnd = dll == IntPtr.Zero ? IntPtr.Zero : CreateWindow( s_RtfVersions[i].WindowClassName );
				if ( hwnd != IntPtr.Zero )
				{
					DeleteWindow( hwnd );
					s_RtfDllHandle = dll;
					s_RtfVersion = i;
				}
			}
			s_OleCallback = new RichEditOleCallback();
			s_DefaultCharFormat.cbSize = (uint) Marshal.SizeOf( typeof( Win32.CHARFORMAT ) );
			s_DefaultCharFormat.dwMask = Win32.CFM_FACE | Win32.CFM_SIZE;
			s_DefaultCharFormat.szFaceName = Control.DefaultFont.Name;
			s_DefaultCharFormat.yHeight = Utils.Round( Control.DefaultFont.SizeInPoints * 20 );
		}

		/// <summary>
		/// Lays an EDITSTREAM out as the 64-bit control reads it: the cookie at 0 (8 bytes), the
		/// error at 8 (4 bytes) and the callback pointer at 12 (8 bytes).
		/// </summary>
		Win32.EDITSTREAM64 ConvertToEDITSTREAM64( Win32.EDITSTREAM es )
		{
			Win32.EDITSTREAM64 es64 = new Win32.EDITSTREAM64();
			_streamCallback = es.callback;
			byte[] cookie = BitConverter.GetBytes( es.dwCookie.ToInt64() );
			byte[] error = BitConverter.GetBytes( es.dwError );
			byte[] callback = BitConverter.GetBytes( Marshal.GetFunctionPointerForDelegate( es.callback ).ToInt64() );
			Array.Copy( cookie, 0, es64.contents, 0, 8 );
			Array.Copy( error, 0, es64.contents, 8, 4 );
			Array.Copy( callback, 0, es64.contents, 12, 8 );
			return es64;
		}

		/// <summary>
		/// Closes the hidden rich edit window. The finalizer calls this too, so a second call does
		/// nothing.
		/// </summary>
		public void Dispose()
		{
			if ( _rtfHwnd != IntPtr.Zero )
			{
				DeleteWindow( _rtfHwnd );
				_rtfHwnd = IntPtr.Zero;
			}
			GC.SuppressFinalize( this );
		}
	}
}
