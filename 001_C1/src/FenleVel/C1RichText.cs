/*
 * Hosts a windowless-use Win32 RichEdit control to load, hold, measure and render rich text
 * off-screen. Content moves in and out only through EM_STREAMIN and EM_STREAMOUT, whose callbacks
 * read from or write to the shared _readWriteStream field, so every streaming call must point that
 * field at a stream first. Measure and Draw convert the caller's bounds to twips, run
 * PerformDrawOrMeasure, which issues EM_FORMATRANGE, and convert the resulting rectangle back to
 * the caller's units. _textLength is refreshed after each load by reading the plain text back, and
 * PerformDrawOrMeasure compares against it to decide whether all characters fitted. The
 * constructor reads static state that is shared by every instance: the version index and table,
 * the default character format and the OLE callback.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

using System.Drawing;
using System.Windows.Forms;
using C1.Util.Win;
using System.Text;

namespace C1.FenleVel
{
	internal partial class C1RichText : IDisposable
	{
		/// <summary>
		/// Pairs a version with its DLL and window class names; the constructor takes
		/// WindowClassName from s_RtfVersions at index s_RtfVersion.
		/// </summary>
		public struct RtfVersionInfo
		{
			public RtfVersionEnum Version;
			public string DllName;
			public string WindowClassName;

			public RtfVersionInfo( RtfVersionEnum version, string dllName, string windowClassName )
			{
				Version = version;
				DllName = dllName;
				WindowClassName = windowClassName;
			}
		}

		public enum RtfVersionEnum
		{
			Rtf3_09x = 0,
			Rtf3_0 = 1,
			Rtf4_1 = 2,
			Rtf6_0 = 3
		}

		/// <summary>
		/// SetParagraphAlignment casts these numbers unchanged into PARAFORMAT.wAlignment, so the
		/// values themselves are what the control receives.
		/// </summary>
		public enum ParagraphAlignment
		{
			Left = 1,
			Right = 2,
			Center = 3,
			Justify = 4
		}

		/// <summary>
		/// Measure and Draw both return this. BoundsRect is in the caller's unit type, and
		/// FittedCharsCount is counted from the requested start index.
		/// </summary>
		public struct MeasureInfo
		{
			public RectangleD BoundsRect;
			public int FittedCharsCount;
			public bool AllCharsFitted;
		}

		/// <summary>
		/// RichEdit OLE callback. Methods returning 0 (S_OK) accept the request, and those
		/// returning E_NOTIMPL report that the feature is not provided.
		/// </summary>
		private class RichEditOleCallback : IRichEditOleCallback
		{
			/// <summary>
			/// Builds the storage for an inserted object in memory: first an HGlobal-backed
			/// ILockBytes, released on release (true), then a compound file on top of it. The
			/// compound file keeps its own reference, so the local ILockBytes reference is released
			/// straight away.
			/// </summary>
			public int GetNewStorage( out IntPtr stg )
			{
				IntPtr iLock = IntPtr.Zero;
				stg = IntPtr.Zero;
				Win32.CreateILockBytesOnHGlobal( IntPtr.Zero, true, ref iLock );
				Win32.StgCreateDocfileOnILockBytes( 
					iLock, Win32.STGM_STGM_SHARE_EXCLUSIVE | Win32.STGM_STGM_CREATE | Win32.STGM_STGM_READWRITE|Win32.STGM_STGM_DIRECT,
					0, ref stg );
				Marshal.Release( iLock );
				return 0;
			}

			public int GetInPlaceContext( IntPtr frame, IntPtr doc, IntPtr lpFrameInfo )
			{
				return Win32.E_NOTIMPL;
			}

			public int ShowContainerUI( int fShow )
			{
				return Win32.E_NOTIMPL;
			}

			public int QueryInsertObject( ref Guid lpclsid, IntPtr lpstg, int cp )
			{
				return 0;
			}

			public int DeleteObject( IntPtr lpoleobj )
			{
				return 0;
			}

			public int QueryAcceptData( IntPtr lpdataobj, IntPtr lpcfFormat, int reco, int fReally, IntPtr hMetaPict )
			{
				return 0;
			}

			public int ContextSensitiveHelp( int fEnterMode )
			{
				return 0;
			}

			public int GetClipboardData( IntPtr lpchrg, int reco, IntPtr lplpdataobj )
			{
				return Win32.E_NOTIMPL;
			}

			public int GetDragDropEffect( bool fDrag, int grfKeyState, ref int pdwEffect )
			{
				return Win32.E_NOTIMPL;
			}

			public int GetContextMenu( short seltype, IntPtr lpoleobj, IntPtr lpchrg, out IntPtr hmenu )
			{
				hmenu = IntPtr.Zero;
				return Win32.E_NOTIMPL;
			}
		}

		/// <summary>
		/// PreserveSig makes each method return its HRESULT as an int instead of throwing. The
		/// members must stay in this order because COM calls them by vtable position.
		/// </summary>
		[ComImport,
		Guid( "00020D03-0000-0000-C000-000000000046" ),
		InterfaceType( ComInterfaceType.InterfaceIsIUnknown )]
		private interface IRichEditOleCallback
		{
			[PreserveSig]
			int GetNewStorage( out IntPtr stg );
			[PreserveSig]
			int GetInPlaceContext( IntPtr frame, IntPtr doc, IntPtr lpFrameInfo );
			[PreserveSig]
			int ShowContainerUI( int fShow );
			[PreserveSig]
			int QueryInsertObject( ref Guid lpclsid, IntPtr lpstg, int cp );
			[PreserveSig]
			int DeleteObject( IntPtr lpoleobj );
			[PreserveSig]
			int QueryAcceptData( IntPtr lpdataobj, IntPtr lpcfFormat, int reco, int fReally, IntPtr hMetaPict );
			[PreserveSig]
			int ContextSensitiveHelp( int fEnterMode );
			[PreserveSig]
			int GetClipboardData( IntPtr lpchrg, int reco, IntPtr lplpdataobj );
			[PreserveSig]
			int GetDragDropEffect( bool fDrag, int grfKeyState, ref int pdwEffect );
			[PreserveSig]
			int GetContextMenu( short seltype, IntPtr lpoleobj, IntPtr lpchrg, out IntPtr hmenu );
		}

		private const string	cDefWindowClass = "RICHEDIT";
		/// <summary>
		/// Size in pixels of the created window; the window is created without WS_VISIBLE and is
		/// used only for formatting.
		/// </summary>
		private const int cDefWindowWidth = 5000;
		private const int cDefWindowHeight = 5000;

		/// <summary>
		/// Used as the bound when Measure gets a negative width or height. A measured side that
		/// comes back equal to it is reported as 0.
		/// </summary>
		public const int InfiniteHeightTw = 1000000;
		public const int InfiniteWidthTw = 1000000;

		static C1.Util.Win.Win32.CHARFORMAT s_DefaultCharFormat;
		static object s_OleCallback;
		static IntPtr s_RtfDllHandle = IntPtr.Zero;
		static int s_RtfVersion;
		static RtfVersionInfo[] s_RtfVersions;

		IntPtr	_rtfHwnd;
		Stream	_readWriteStream;
		int		_textLength;

		public C1RichText()
		{
			_rtfHwnd = IntPtr.Zero;
			string rtfName = string.Empty;
			// A version index of -1 selects the plain "RICHEDIT" class; any other value indexes
			// s_RtfVersions.
			if ( s_RtfVersion == -1 ) // system dll
				_rtfHwnd = CreateWindow( cDefWindowClass );
			else
				_rtfHwnd = CreateWindow( s_RtfVersions[s_RtfVersion].WindowClassName );

			if ( _rtfHwnd == IntPtr.Zero )
				throw new Exception( string.Format( "Error while create the RichEdit window, WindowClass = [{0}], GetLastError = [{1}]",
					rtfName, Win32.GetLastError() ) );

			// wParam 0 applies s_DefaultCharFormat as the control's default format, not just to a
			// selection.
			Win32.SendMessageSetCharFormat( _rtfHwnd, Win32.EM_SETCHARFORMAT, 0, ref s_DefaultCharFormat );

			if ( s_OleCallback != null )
			{
				// The control needs the IRichEditOleCallback interface pointer, not IUnknown, so
				// the code queries for that IID. The control keeps its own reference, so both
				// local references are released afterwards.
				IntPtr ptr1 = Marshal.GetIUnknownForObject( s_OleCallback );
				Guid iid = new Guid( "00020D03-0000-0000-C000-000000000046" );
				IntPtr ptr2;
				Marshal.QueryInterface( ptr1, ref iid, out ptr2 );
				Win32.SendMessage( _rtfHwnd, Win32.EM_SETOLECALLBACK, IntPtr.Zero, ptr2 );
				Marshal.Release( ptr2 );
				Marshal.Release( ptr1 );
			}

			Win32.SendMessage( _rtfHwnd, Win32.EM_SETBKGNDCOLOR, IntPtr.Zero,
				(IntPtr) ColorTranslator.ToWin32( Color.White ) );

			Win32.SendMessage( _rtfHwnd, Win32.EM_SETTYPOGRAPHYOPTIONS, (IntPtr)0x0001, (IntPtr)0x0001 );

			// URL detection starts off; the DetectUrls property turns it on again.
			Win32.SendMessage( _rtfHwnd, Win32.EM_AUTOURLDETECT, (IntPtr)0, IntPtr.Zero );

			// Raises the text limit so that large streamed-in content is not cut off at the
			// control's default limit.
			Win32.SendMessage( _rtfHwnd, Win32.EM_EXLIMITTEXT, (IntPtr)0, (IntPtr)int.MaxValue );

		}

		~C1RichText()
		{
			Dispose();
		}

		/// <summary>
		/// Reads the error field back out of the raw 64-bit EDITSTREAM layout after the control has
		/// written it, taking the byte at offset 8 of contents.
		/// </summary>
		private static int GetErrorValue64( C1.Util.Win.Win32.EDITSTREAM64 es64 )
		{
			unsafe
			{
				fixed ( byte *b = es64.contents )
					return b[8];
			}
		}

		/// <summary>
		/// Creates the window with no parent. A zero return makes the constructor throw.
		/// </summary>
		static IntPtr CreateWindow( string windowClassName )
		{
			return Win32.CreateWindowEx( 0, windowClassName, string.Empty, Win32.WS_VSCROLL | Win32.WS_HSCROLL |
				Win32.ES_SAVESEL | Win32.ES_NOHIDESEL | Win32.ES_AUTOVSCROLL | Win32.ES_MULTILINE,
				0, 0, cDefWindowWidth, cDefWindowHeight,
				IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero );
		}

		static void DeleteWindow( IntPtr window )
		{
			Win32.SendMessage( window, Win32.WM_CLOSE, IntPtr.Zero, IntPtr.Zero );
		}

		/// <summary>
		/// Skips trailing characters at or below ' ' before checking the last character. Example:
		/// "hello" becomes "{\rtf1 hello}", while "{\rtf1 x}\r\n" is left as is. An empty string
		/// gives index -1 and becomes "{\rtf1 }".
		/// </summary>
		internal static void CheckRtf( ref string rtf )
		{
			int index = rtf.Length - 1;

			for ( ; index >= 0 && rtf[index] <= ' '; index-- )
				;

			if ( !rtf.StartsWith( @"{\rtf" ) || index < 0 || rtf[index] != '}' )
				rtf = @"{\rtf1 " + rtf + "}";
		}

		/// <summary>
		/// The control pulls input through this callback, up to cb bytes per call. pcb reports how
		/// many bytes were actually read, and 0 marks the end of input. Returning 0 tells the
		/// control to continue.
		/// </summary>
		uint SetRtfCallback( IntPtr dwCookie, IntPtr buf, int cb, ref int pcb )
		{
			byte[] buffer = new byte[cb];
			pcb = _readWriteStream.Read( buffer, 0, cb );
			Marshal.Copy( buffer, 0, buf, pcb );
			return 0;
		}

		/// <summary>
		/// The control pushes cb bytes of output per call. All of them are appended to
		/// _readWriteStream and reported as consumed.
		/// </summary>
		uint GetRtfCallback( IntPtr dwCookie, IntPtr buf, int cb, ref int pcb )
		{
			byte[] buffer = new byte[cb];
			Marshal.Copy( buf, buffer, 0, buffer.Length );
			pcb = cb;
			_readWriteStream.Write( buffer, 0, buffer.Length );
			return 0;
		}

		/// <summary>
		/// The callback delegate is held in es for the whole synchronous SendMessage, so it cannot
		/// be collected while the control is calling it. On 64-bit the struct is converted to the
		/// EDITSTREAM64 layout before sending.
		/// </summary>
		private void StreamIn( IntPtr handle, uint flags )
		{
			Win32.EDITSTREAM es = new Win32.EDITSTREAM();
			es.callback = new Win32.EditStreamCallbackProc( this.SetRtfCallback );

			if ( IntPtr.Size == 8 )
			{
				Win32.EDITSTREAM64 es64 = ConvertToEDITSTREAM64( es );
				Win32.SendMessage( handle, Win32.EM_STREAMIN, (IntPtr)flags, es64 );
				es.dwError = GetErrorValue64( es64 );
			}
			else
			{
				Win32.SendMessage( handle, Win32.EM_STREAMIN, (IntPtr)flags, es );
			}
		}

		private void StreamOut( IntPtr handle, uint flags )
		{
			Win32.EDITSTREAM es = new Win32.EDITSTREAM();
			es.callback = new Win32.EditStreamCallbackProc( this.GetRtfCallback );

			if ( IntPtr.Size == 8 )
			{
				Win32.EDITSTREAM64 es64 = ConvertToEDITSTREAM64( es );
				Win32.SendMessage( handle, Win32.EM_STREAMOUT, (IntPtr)flags, es64 );
				es.dwError = GetErrorValue64( es64 );
			}
			else
			{
				Win32.SendMessage( handle, Win32.EM_STREAMOUT, (IntPtr)flags, es );
			}
		}

		/// <summary>
		/// When measureDc is zero, the screen DC is used as the target device and is released at
		/// the end. wParam 1 renders into drawDc, and 0 only measures.
		/// </summary>
		protected void PerformDrawOrMeasure( IntPtr drawDc, IntPtr measureDc, Rectangle boundsRectTwips,
			int startIndex, int length, bool performDrawing,
			ref Rectangle measuredRectTwips, ref int fittedCharsCount, ref bool allCharsFitted )
		{
			IntPtr measureDcIsDrawDc;
			if ( measureDc != IntPtr.Zero )
				measureDcIsDrawDc = measureDc;
			else
				measureDcIsDrawDc = Win32.GetDC( IntPtr.Zero );

			Win32.FORMATRANGE fr = new Win32.FORMATRANGE();
			fr.hdc = drawDc;
			fr.hdcTarget = measureDcIsDrawDc;
			fr.rc.CopyFrom( boundsRectTwips );
			fr.rcPage = fr.rc;
			fr.chrg.cpMin = startIndex;
			// A length of 0 or less sends cpMax -1, which means up to the end of the text.
			// Example: startIndex 10 with length 5 sends the range 10 to 15.
			fr.chrg.cpMax = length <= 0 ? -1 : (startIndex + length);

			// The return value is the index of the first character that did not fit. fr.rc is
			// shrunk by the control to the area actually used.
			int last = Win32.SendMessageFormatRange( _rtfHwnd, Win32.EM_FORMATRANGE,
				(IntPtr)(performDrawing ? 1 : 0), ref fr ).ToInt32();
			fr.rc.AssignTo( ref measuredRectTwips );
			if ( measuredRectTwips.Width == InfiniteWidthTw )
			{
				measuredRectTwips.Width = 0;
			}
			if ( measuredRectTwips.Height == InfiniteHeightTw )
			{
				measuredRectTwips.Height = 0;
			}

			// Example: startIndex 10, last 40 and _textLength 100 give 30 fitted characters with
			// allCharsFitted false.
			if ( last <= 0 )
			{
				allCharsFitted = true;
				fittedCharsCount = 0;
			}
			else if ( last < _textLength )
			{
				// there are more characters
				allCharsFitted = false;
				fittedCharsCount = ( last - startIndex );
			}
			else
			{
				// all characters have just fitted, but is there more space ahead?
				fr.rc.CopyFrom( boundsRectTwips );
				// Everything up to the text length fitted, so a second, measure-only pass starts
				// at last in a 1,000,000-twip-tall area. If that pass advances past last, content
				// remains that did not fit, and allCharsFitted becomes false.
				fr.rc.bottom = fr.rc.top + 1000000;
				fr.chrg.cpMin = last;
				fr.chrg.cpMax = -1;
				int last2 = Win32.SendMessageFormatRange( _rtfHwnd, Win32.EM_FORMATRANGE, (IntPtr)0, ref fr ).ToInt32();
				allCharsFitted = last2 > 0 ? last2 <= last : true;
				fittedCharsCount = ( last - startIndex );
			}

			// A null FORMATRANGE frees the formatting information the control cached during the
			// EM_FORMATRANGE calls above.
			Win32.SendMessage( _rtfHwnd, Win32.EM_FORMATRANGE, IntPtr.Zero, IntPtr.Zero );
			if ( measureDc == IntPtr.Zero )
				Win32.ReleaseDC( IntPtr.Zero, measureDcIsDrawDc );
		}

		/// <summary>
		/// A null measureGraphics measures against the screen. A separate draw HDC is taken only
		/// when drawing to a different Graphics; otherwise the measure HDC is used for both. Both
		/// HDCs are released in finally, because a Graphics cannot be used while its HDC is held.
		/// </summary>
		protected void PerformDrawOrMeasure( Graphics drawGraphics, Graphics measureGraphics,
			Rectangle boundsRectTwips, int startIndex, int length, bool performDrawing,
			ref Rectangle measuredRectTwips, ref int fittedCharsCount, ref bool allCharsFitted )
		{
			IntPtr drawDc, measureDc;
			using ( GraphicsHolder gh = measureGraphics == null ? GraphicsHolder.FromScreen() : GraphicsHolder.FromGraphics( measureGraphics ) )
			{
				measureDc = gh.Graphics.GetHdc();
				if ( performDrawing && measureGraphics != drawGraphics )
					drawDc = drawGraphics.GetHdc();
				else
					drawDc = measureDc;

				try
				{
					PerformDrawOrMeasure( drawDc, measureDc, boundsRectTwips, startIndex, length, performDrawing,
						ref measuredRectTwips, ref fittedCharsCount, ref allCharsFitted );
				}
				finally
				{
					gh.Graphics.ReleaseHdc( measureDc );
					if ( performDrawing && measureGraphics != drawGraphics )
						drawGraphics.ReleaseHdc( drawDc );
				}
			}
		}

		/// <summary>
		/// Encoding.Default decodes the output with the system ANSI code page, which matches how
		/// SetRtf encodes input. With includeCrLf false, each CRLF becomes one LF, so line breaks
		/// count as a single character in lengths.
		/// </summary>
		protected string GetContent( uint flags, bool includeCrLf )
		{
			string rtf = string.Empty;
			Stream stream = _readWriteStream = new MemoryStream();
			try
			{
				StreamOut( _rtfHwnd, flags );
				byte[] buf = new byte[_readWriteStream.Length];
				_readWriteStream.Position = 0;
				_readWriteStream.Read( buf, 0, buf.Length );
				rtf = Encoding.Default.GetString( buf );
				if ( !includeCrLf )
					rtf = rtf.Replace( "\r\n", "\n" );
			}
			finally
			{
				if ( stream != null )
					stream.Dispose();
			}

			return rtf;
		}

		/// <summary>
		/// The control's content is replaced. _textLength is then recomputed from the plain text,
		/// because PerformDrawOrMeasure compares character indexes against it.
		/// </summary>
		public void SetRtf( string rtf )
		{
			Stream stream = _readWriteStream = new MemoryStream();
			try
			{
				byte[] bytes = Encoding.Default.GetBytes( rtf );
				_readWriteStream.Write( bytes, 0, bytes.Length );
				_readWriteStream.Position = 0;

				StreamIn( _rtfHwnd, Win32.SF_RTF );
			}
			finally
			{
				if ( stream != null )
					stream.Dispose();
			}

			// set counters
			string text = GetText();
			_textLength = text.Length;
		}

		public string GetRtf()
		{
			return GetContent( Win32.SF_RTF, true );
		}


		public string GetSelectedRtf()
		{
            return GetContent(Win32.SFF_SELECTION | Win32.SF_RTF, true);
		}

		public string GetText()
		{
			return GetContent( Win32.SF_TEXT, false );
		}


		/// <summary>
		/// DPI comes from measureGraphics, or from the screen when it is null. A measured height
		/// within c_MeasureDelta of the requested height is reported as exactly that height.
		/// Example: a request of 1440 twips measured at 1430 returns 1440. Drawing is off, so the
		/// Graphics overload measures using only the measure HDC.
		/// </summary>
		public MeasureInfo Measure( Graphics measureGraphics, RectangleD boundsRect, UnitTypeEnum unitType, int startIndex, int length )
		{
			float screenDpiX = measureGraphics == null ? GraphicsUtils.ScreenDpiX : measureGraphics.DpiX;
			float screenDpiY = measureGraphics == null ? GraphicsUtils.ScreenDpiY : measureGraphics.DpiY;
			int height = Utils.Round( Utils.ConvertUnits( boundsRect.Height, unitType, UnitTypeEnum.Twip, screenDpiY, screenDpiY ) );
			Rectangle boundsRectTwips = new Rectangle(
				Utils.Round( Utils.ConvertUnits( boundsRect.Left, unitType, UnitTypeEnum.Twip, screenDpiX, screenDpiX ) ),
				Utils.Round( Utils.ConvertUnits( boundsRect.Top, unitType, UnitTypeEnum.Twip, screenDpiY, screenDpiY ) ),
				boundsRect.Width < 0 ? InfiniteWidthTw : Utils.Round( Utils.ConvertUnits( boundsRect.Width, unitType, UnitTypeEnum.Twip, screenDpiX, screenDpiX ) ),
				boundsRect.Height < 0 ? InfiniteHeightTw : height );
			Rectangle measuredRectTwips = Rectangle.Empty;
			int fittedCharsCount = 0;
			bool allCharsFitted = false;
			PerformDrawOrMeasure( null, measureGraphics, boundsRectTwips, startIndex, length, false,
				ref measuredRectTwips, ref fittedCharsCount, ref allCharsFitted );
			MeasureInfo mInfo = new MeasureInfo();
			if ( boundsRectTwips.Height != InfiniteHeightTw && Math.Abs( height - measuredRectTwips.Height ) < c_MeasureDelta )
				measuredRectTwips = new Rectangle( measuredRectTwips.X, measuredRectTwips.Y, measuredRectTwips.Width, height );
			mInfo.BoundsRect = new RectangleD(
				Utils.ConvertUnits( measuredRectTwips.X, UnitTypeEnum.Twip, unitType, screenDpiX, screenDpiX ),
				Utils.ConvertUnits( measuredRectTwips.Y, UnitTypeEnum.Twip, unitType, screenDpiY, screenDpiY ),
				Utils.ConvertUnits( measuredRectTwips.Width, UnitTypeEnum.Twip, unitType, screenDpiX, screenDpiX ),
				Utils.ConvertUnits( measuredRectTwips.Height, UnitTypeEnum.Twip, unitType, screenDpiY, screenDpiY ) );
			mInfo.FittedCharsCount = fittedCharsCount;
			mInfo.AllCharsFitted = allCharsFitted;

			return mInfo;
		}

		/// <summary>
		/// Unlike Measure, negative sizes are not turned into the unbounded sizes, and the measured
		/// height is not snapped.
		/// </summary>
		public MeasureInfo Draw( Graphics drawGraphics, Graphics measureGraphics, RectangleD boundsRect, UnitTypeEnum unitType, int startIndex, int length )
		{
			float screenDpiX = measureGraphics == null ? GraphicsUtils.ScreenDpiX : measureGraphics.DpiX;
			float screenDpiY = measureGraphics == null ? GraphicsUtils.ScreenDpiY : measureGraphics.DpiY;
			Rectangle boundsRectTwips = new Rectangle(
				Utils.Round( Utils.ConvertUnits( boundsRect.Left, unitType, UnitTypeEnum.Twip, screenDpiX, screenDpiX ) ),
				Utils.Round( Utils.ConvertUnits( boundsRect.Top, unitType, UnitTypeEnum.Twip, screenDpiY, screenDpiY ) ),
				Utils.Round( Utils.ConvertUnits( boundsRect.Width, unitType, UnitTypeEnum.Twip, screenDpiX, screenDpiX ) ),
				Utils.Round( Utils.ConvertUnits( boundsRect.Height, unitType, UnitTypeEnum.Twip, screenDpiY, screenDpiY ) ) );

			Rectangle measuredRectTwips = Rectangle.Empty;
			int fittedCharsCount = 0;
			bool allCharsFitted = false;
			PerformDrawOrMeasure( drawGraphics, measureGraphics, boundsRectTwips, startIndex, length, true,
				ref measuredRectTwips, ref fittedCharsCount, ref allCharsFitted );

			MeasureInfo mInfo = new MeasureInfo();
			mInfo.BoundsRect = new RectangleD(
				Utils.ConvertUnits( measuredRectTwips.X, UnitTypeEnum.Twip, unitType, screenDpiX, screenDpiX ),
				Utils.ConvertUnits( measuredRectTwips.Y, UnitTypeEnum.Twip, unitType, screenDpiY, screenDpiY ),
				Utils.ConvertUnits( measuredRectTwips.Width, UnitTypeEnum.Twip, unitType, screenDpiX, screenDpiX ),
				Utils.ConvertUnits( measuredRectTwips.Height, UnitTypeEnum.Twip, unitType, screenDpiY, screenDpiY ) );
			mInfo.FittedCharsCount = fittedCharsCount;
			mInfo.AllCharsFitted = allCharsFitted;

			return mInfo;
		}

		/// <summary>
		/// Tolerance in twips. Measure uses it to snap heights, and the HDC-based Draw adds it to
		/// the bounds.
		/// </summary>
		internal const int c_MeasureDelta = 15;

		public MeasureInfo Draw( IntPtr drawDc, IntPtr measureDc, Rectangle boundsRect, UnitTypeEnum unitType, int startIndex, int length )
		{
			float screenDpiX = measureDc == IntPtr.Zero ? GraphicsUtils.ScreenDpiX : GraphicsUtils.GetDcDpiX( measureDc );
			float screenDpiY = measureDc == IntPtr.Zero ? GraphicsUtils.ScreenDpiY : GraphicsUtils.GetDcDpiY( measureDc );
			Rectangle boundsRectTwips = new Rectangle(
				Utils.Round( Utils.ConvertUnits( boundsRect.Left, unitType, UnitTypeEnum.Twip, screenDpiX, screenDpiX ) ),
				Utils.Round( Utils.ConvertUnits( boundsRect.Top, unitType, UnitTypeEnum.Twip, screenDpiY, screenDpiY ) ),
				Utils.Round( Utils.ConvertUnits( boundsRect.Width, unitType, UnitTypeEnum.Twip, screenDpiX, screenDpiX ) ),
				Utils.Round( Utils.ConvertUnits( boundsRect.Height, unitType, UnitTypeEnum.Twip, screenDpiY, screenDpiY ) ) );

			// Widening the bottom by the same tolerance Measure snaps with keeps a last line that
			// Measure reported as fitting from being dropped when drawn.
			boundsRectTwips.Height += c_MeasureDelta;

			Rectangle measuredRectTwips = Rectangle.Empty;
			int fittedCharsCount = 0;
			bool allCharsFitted = false;
			PerformDrawOrMeasure( drawDc, measureDc, boundsRectTwips, startIndex, length, true,
				ref measuredRectTwips, ref fittedCharsCount, ref allCharsFitted );

			MeasureInfo mInfo = new MeasureInfo();
			mInfo.BoundsRect = new RectangleD(
				Utils.ConvertUnits( measuredRectTwips.X, UnitTypeEnum.Twip, unitType, screenDpiX, screenDpiX ),
				Utils.ConvertUnits( measuredRectTwips.Y, UnitTypeEnum.Twip, unitType, screenDpiY, screenDpiY ),
				Utils.ConvertUnits( measuredRectTwips.Width, UnitTypeEnum.Twip, unitType, screenDpiX, screenDpiX ),
				Utils.ConvertUnits( measuredRectTwips.Height, UnitTypeEnum.Twip, unitType, screenDpiY, screenDpiY ) );
			mInfo.FittedCharsCount = fittedCharsCount;
			mInfo.AllCharsFitted = allCharsFitted;

			return mInfo;
		}

		public void Load( string fileName, RichTextBoxStreamType streamType )
		{
			using ( FileStream fileStream = new FileStream( fileName, FileMode.Open, FileAccess.Read, FileShare.Read ) )
				Load( fileStream, streamType );
		}

		/// <summary>
		/// Any stream type not listed here, such as TextTextOleObjs, is loaded as plain text.
		/// Reading starts at the stream's current position. The caller keeps ownership of the
		/// stream, and only the field is cleared afterwards.
		/// </summary>
		public void Load( Stream stream, RichTextBoxStreamType streamType )
		{
			uint flags = 0;
			switch ( streamType )
			{
				case RichTextBoxStreamType.PlainText: flags = Win32.SF_TEXT; break;
				case RichTextBoxStreamType.RichNoOleObjs: flags = Win32.SF_RTFNOOBJS; break;
				case RichTextBoxStreamType.RichText: flags = Win32.SF_RTF; break;
				case RichTextBoxStreamType.UnicodePlainText: flags = Win32.SF_TEXT | Win32.SF_UNICODE; break;
				default: flags = Win32.SF_TEXT; break;
			}

			_readWriteStream = stream;
			try
			{
				StreamIn( _rtfHwnd, flags );
			}
			finally
			{
				_readWriteStream = null;
			}

            // set counters
			string text = GetText();
			_textLength = text.Length;
		}


		/// <summary>
		/// StreamOut is sent to the source window, but its callback is this instance's
		/// GetRtfCallback, so the source's RTF lands in this object's stream. That stream is then
		/// rewound and streamed into this object's own window.
		/// </summary>
		public void CopyFrom( C1RichText source )
		{
			Stream stream = _readWriteStream = new System.IO.MemoryStream();
			try
			{
				StreamOut( source.Handle, Win32.SF_RTF );
				_readWriteStream.Position = 0;
				StreamIn( _rtfHwnd, Win32.SF_RTF );
			}
			finally
			{
				if ( stream != null )
					stream.Dispose();
			}
			_textLength = GetText().Length;
			DetectUrls = source.DetectUrls;
		}


		/// <summary>
		/// A length of -1 selects from selectionStart to the end of the text. Example: start 3 with
		/// length 4 selects characters 3 to 7.
		/// </summary>
		public void SetSelection( int selectionStart, int selectionLength )
		{
			if ( selectionLength == -1 )
				Win32.SendMessage( _rtfHwnd, Win32.EM_SETSEL, (IntPtr) selectionStart, (IntPtr) (-1) );
			else
				Win32.SendMessage( _rtfHwnd, Win32.EM_SETSEL, (IntPtr) selectionStart, (IntPtr) ( selectionStart + selectionLength ) );
		}

		/// <summary>
		/// Every CFM flag in the mask is applied. A style bit left out of dwEffects therefore turns
		/// that style off for the selection rather than leaving it unchanged.
		/// </summary>
		public void SetFont( Font font )
		{
			Win32.LOGFONT lf = new Win32.LOGFONT();
			GraphicsUtils.ToLogFont( font, lf );

			Win32.CHARFORMAT charFormat = new Win32.CHARFORMAT();
			charFormat.bCharSet = lf.lfCharSet;
			charFormat.bPitchAndFamily = lf.lfPitchAndFamily;
			if ( ( font.Style & FontStyle.Bold ) != 0 )
				charFormat.dwEffects |= C1.Util.Win.Win32.CFE_BOLD;
			if ( ( font.Style & FontStyle.Italic ) != 0 )
				charFormat.dwEffects |= C1.Util.Win.Win32.CFE_ITALIC;
			if ( ( font.Style & FontStyle.Strikeout ) != 0 )
				charFormat.dwEffects |= C1.Util.Win.Win32.CFE_STRIKEOUT;
			if ( ( font.Style & FontStyle.Underline ) != 0 )
				charFormat.dwEffects |= C1.Util.Win.Win32.CFE_UNDERLINE;
			charFormat.szFaceName = lf.lfFaceName;
			charFormat.yOffset = 0;
			// Converts the LOGFONT pixel height to twips at screen DPI. Example: an lfHeight of
			// -16 at 96 DPI gives 16 * 1440 / 96 = 240 twips.
			charFormat.yHeight = -Utils.Round( ( lf.lfHeight * 1440d ) / GraphicsUtils.ScreenDpiY );
			charFormat.dwMask = (uint) ( Win32.CFM_ITALIC | Win32.CFM_BOLD |
				Win32.CFM_STRIKEOUT | Win32.CFM_UNDERLINE |
				Win32.CFM_SIZE | Win32.CFM_OFFSET | Win32.CFM_CHARSET | Win32.CFM_FACE );
			charFormat.cbSize = (uint) Marshal.SizeOf( typeof( Win32.CHARFORMAT ) );
			Win32.SendMessageSetCharFormat( _rtfHwnd, Win32.EM_SETCHARFORMAT, (IntPtr) Win32.SCF_SELECTION, ref charFormat );
		}

		/// <summary>
		/// Only CFM_COLOR is in the mask, so the selection's other character attributes are left
		/// unchanged.
		/// </summary>
		public void SetForeColor( Color color )
		{
			Win32.CHARFORMAT charFormat = new Win32.CHARFORMAT();
			charFormat.crTextColor = (uint) ColorTranslator.ToWin32( color );
			charFormat.dwMask = Win32.CFM_COLOR;
			charFormat.cbSize = (uint) Marshal.SizeOf( typeof( Win32.CHARFORMAT ) );
			Win32.SendMessageSetCharFormat( _rtfHwnd, Win32.EM_SETCHARFORMAT, (IntPtr) Win32.SCF_SELECTION, ref charFormat );
		}

		public void SetParagraphAlignment( ParagraphAlignment paragraphAlignment )
		{
			Win32.PARAFORMAT paraFormat = new Win32.PARAFORMAT();
			paraFormat.cbSize = (uint) Marshal.SizeOf( paraFormat );
			paraFormat.wAlignment = (short) paragraphAlignment;
			paraFormat.dwMask = Win32.PFM_ALIGNMENT;
			Win32.SendMessageSetParaFormat( _rtfHwnd, Win32.EM_SETPARAFORMAT, (IntPtr) Win32.SCF_SELECTION, ref paraFormat );
		}

		/// <summary>
		/// The setter reads the current extended styles and changes only the WS_EX_TRANSPARENT bit.
		/// </summary>
		public bool Transparent
		{
			get { return ( Win32.GetWindowLong( _rtfHwnd, (int) Win32.GWL_EXSTYLE ) & Win32.WS_EX_TRANSPARENT ) != 0; }
			set 
			{
				int exStyles = Win32.GetWindowLong( _rtfHwnd, (int) Win32.GWL_EXSTYLE );
				if ( value )
					Win32.SetWindowLong( _rtfHwnd, (int) Win32.GWL_EXSTYLE, exStyles | Win32.WS_EX_TRANSPARENT );
				else
					Win32.SetWindowLong( _rtfHwnd, (int) Win32.GWL_EXSTYLE, exStyles & ~Win32.WS_EX_TRANSPARENT );
			}
		}

		public int TextLength
		{
			get { return _textLength; }
		}

		/// <summary>
		/// The setter stores the flag and also sends it to the control. CopyFrom reads it from the
		/// source instance.
		/// </summary>
		public bool DetectUrls
		{
			get { return _detectUrls; }
			set { _detectUrls = value; Win32.SendMessage( _rtfHwnd, Win32.EM_AUTOURLDETECT, value ? (IntPtr) 1 : IntPtr.Zero, IntPtr.Zero ); }
		}

		/// <summary>
		/// CopyFrom uses this to stream RTF out of another instance.
		/// </summary>
		public IntPtr Handle
		{
			get { return _rtfHwnd; }
		}
	}
}
