using System;

namespace C1.FenleVel
{
	internal partial class C1RichText
	{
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
