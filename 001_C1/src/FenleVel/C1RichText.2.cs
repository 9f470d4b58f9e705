using System;
using System.Runtime.InteropServices;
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
