/*
 * Puts an internal method in front of each Windows API call the library makes. Most of these
 * methods call the native import when s_native is set, and otherwise fall back to WinForms,
 * System.Drawing or a fixed "failed" result. Off Windows, GDI handles are emulated.
 * CreateSolidBrush, CreatePen, CreateFontIndirect and CreateWindowEx (for RichEdit classes)
 * register objects in s_objects under handles made from a counter. SelectObject and SetTextColor
 * record per-device-context state in s_dcs, and DeleteObject or WM_CLOSE removes the object again.
 * The drawing fallbacks paint only while t_printing is set, which SendMessage sets on the current
 * thread around DrawToBitmap when it handles WM_PRINT.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using System.Windows.Forms;

namespace C1.Util.Win
{
	/// <summary>
	/// The user32, gdi32, kernel32, ole32, dwmapi, winspool and shell32 functions, structures and
	/// constants that the document engine, the preview, the ribbon and the split container call.
	/// Where the platform has no such library (Mono), each function either does its work through
	/// WinForms/System.Drawing (system metrics and colours, screen DPI, window rectangles, locale,
	/// default printer, shell open, the GDI drawing of a control that prints itself, a RichEdit
	/// window through RichEditStandIn) or returns the value that means "failed / not available".
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	internal static class Win32
	{
		/// <summary>True where the Windows libraries are there to be called.</summary>
		private static readonly bool s_native = Environment.OSVersion.Platform == PlatformID.Win32NT;

		#region Constants

		/// <summary>
		/// GetFontData returns this value off Windows, the same one it returns on a failed native
		/// call, so callers test a single value on every platform.
		/// </summary>
		internal const uint GDI_ERROR = 0xFFFFFFFF;
		/// <summary>
		/// The ole32 wrappers return this HRESULT off Windows. unchecked is needed because
		/// 0x80004001 does not fit a positive int, and the result is negative, so the usual failure
		/// test (below zero) holds.
		/// </summary>
		internal const int E_NOTIMPL = unchecked((int)0x80004001);

		/// <summary>
		/// Device-capability indexes with the same numbers as the DeviceCap members. The
		/// GetDeviceCaps fallback compares its index with LOGPIXELSX to choose between DpiX and
		/// DpiY.
		/// </summary>
		internal const int LOGPIXELSX = 88;
		internal const int LOGPIXELSY = 90;
		internal const int PHYSICALOFFSETX = 112;
		internal const int PHYSICALOFFSETY = 113;
		internal const int RC_BITBLT = 1;
		/// <summary>
		/// A GetStockObject index. Off Windows GetStockObject returns IntPtr.Zero, which the
		/// SelectObject fallback ignores.
		/// </summary>
		internal const int NULL_BRUSH = 5;
		internal const int TRANSPARENT = 1;
		/// <summary>
		/// Combine modes for ExtSelectClipRgn, whose fallback returns 0 whatever the mode is.
		/// </summary>
		internal const int RGN_AND = 1;
		internal const int RGN_COPY = 5;
		/// <summary>
		/// The BitBlt raster operation that copies the source unchanged; BitBlt returns false off
		/// Windows.
		/// </summary>
		internal const int SRCCOPY = 0x00CC0020;

		/// <summary>
		/// Pen styles for CreatePen and ExtCreatePen. The CreatePen fallback does not read the
		/// style, so every pen it makes draws solid lines.
		/// </summary>
		internal const int PS_SOLID = 0;
		internal const int PS_DASH = 1;
		internal const int PS_DOT = 2;
		internal const int PS_DASHDOT = 3;
		internal const int PS_DASHDOTDOT = 4;
		internal const int PS_USERSTYLE = 7;
		/// <summary>
		/// This end-cap flag sits above the style values 0 to 7, so style | PS_ENDCAP_FLAT keeps
		/// both parts.
		/// </summary>
		internal const int PS_ENDCAP_FLAT = 0x00000200;

		/// <summary>
		/// ExtTextOut options; off Windows ExtTextOut draws nothing and returns false.
		/// </summary>
		internal const int ETO_CLIPPED = 0x0004;
		internal const int ETO_RTLREADING = 0x0080;
		/// <summary>
		/// Bits tested against TEXTMETRIC.tmPitchAndFamily. Off Windows GetTextMetrics returns
		/// false and leaves the structure as it was passed.
		/// </summary>
		internal const byte TMPF_FIXED_PITCH = 0x01;
		internal const byte TMPF_TRUETYPE = 0x04;

		/// <summary>
		/// DT_ flags for DrawText. Off Windows they are cast unchanged to TextFormatFlags, except
		/// DT_CALCRECT, which is cleared and instead turns the call into a measurement.
		/// </summary>
		internal const int DT_LEFT = 0x0000;
		internal const int DT_VCENTER = 0x0004;
		internal const int DT_BOTTOM = 0x0008;
		internal const int DT_WORDBREAK = 0x0010;
		internal const int DT_SINGLELINE = 0x0020;
		internal const int DT_CALCRECT = 0x0400;
		internal const int DT_NOPREFIX = 0x0800;

		/// <summary>
		/// DFC_SCROLL selects the scroll-arrow branch of the DrawFrameControl fallback.
		/// DFCS_SCROLLDOWN lies in the two low bits that branch reads as the direction, and
		/// DFCS_BUTTONRADIO picks a radio button over a check box.
		/// </summary>
		internal const uint DFC_SCROLL = 3;
		internal const uint DFCS_SCROLLDOWN = 0x0001;
		internal const uint DFCS_BUTTONRADIO = 0x0004;

		/// <summary>
		/// Negative GetWindowLong/SetWindowLong indexes. Off Windows both calls return 0 and change
		/// nothing.
		/// </summary>
		internal const int GWL_WNDPROC = -4;
		internal const int GWL_STYLE = -16;
		internal const int GWL_EXSTYLE = -20;

		// window classes, styles, messages and mouse activation the ribbon's popups and form use
		internal const int CS_SAVEBITS = 0x0800;
		/// <summary>
		/// A class-style bit. Off Windows GetClassLong returns 0, so every class-style test reads
		/// as unset.
		/// </summary>
		internal const int CS_DROPSHADOW = 0x00020000;
		internal const int WS_CLIPSIBLINGS = 0x04000000;
		internal const int WS_EX_TOPMOST = 0x00000008;
		internal const int WS_EX_TOOLWINDOW = 0x00000080;
		internal const int WS_EX_NOACTIVATE = 0x08000000;
		internal const int WM_SETFOCUS = 0x0007;
		internal const int WM_PAINT = 0x000F;
		internal const int WM_MOUSEACTIVATE = 0x0021;
		internal const int WM_CONTEXTMENU = 0x007B;
		internal const int WM_RBUTTONDOWN = 0x0204;
		internal const int MA_NOACTIVATE = 3;
		internal const int SC_SIZE = 0xF000;
		/// <summary>
		/// The insertAfter value -1 of SetWindowPos. It is static readonly because an IntPtr cannot
		/// be const; the SetWindowPos fallback does not read insertAfter.
		/// </summary>
		internal static readonly IntPtr HWND_TOPMOST = new IntPtr(-1);
		internal const int GCL_STYLE = -26;
		internal const int CS_NOCLOSE = 0x0200;

		/// <summary>
		/// Style bits. The GetWindowInfo fallback fills dwStyle with WS_MAXIMIZE, WS_ICONIC or 0,
		/// taken from the form's WindowState.
		/// </summary>
		internal const int WS_MAXIMIZE = 0x01000000;
		internal const int WS_MINIMIZE = 0x20000000;
		/// <summary>
		/// The same bit as WS_MINIMIZE, so testing either one detects a minimized window.
		/// </summary>
		internal const int WS_ICONIC = WS_MINIMIZE;
		internal const int WS_VISIBLE = 0x10000000;
		internal const int WS_VSCROLL = 0x00200000;
		internal const int WS_HSCROLL = 0x00100000;
		internal const int WS_EX_TRANSPARENT = 0x00000020;
		internal const int WS_EX_LAYOUTRTL = 0x00400000;
		/// <summary>
		/// A dwWindowStatus value of WINDOWINFO, not a style bit. The fallback sets it when the
		/// form is Form.ActiveForm.
		/// </summary>
		internal const int WS_ACTIVECAPTION = 0x0001;

		/// <summary>
		/// Edit and rich-edit styles for CreateWindowEx. The fallback does not read the style.
		/// </summary>
		internal const int ES_MULTILINE = 0x0004;
		internal const int ES_AUTOVSCROLL = 0x0040;
		internal const int ES_NOHIDESEL = 0x0100;
		internal const int ES_SAVESEL = 0x8000;

		internal const int WM_SIZE = 0x0005;
		internal const int WM_SETREDRAW = 0x000B;
		internal const int WM_SETTEXT = 0x000C;
		internal const int WM_GETTEXT = 0x000D;
		internal const int WM_GETTEXTLENGTH = 0x000E;
		internal const int WM_CLOSE = 0x0010;
		internal const int WM_ERASEBKGND = 0x0014;
		internal const int WM_WININICHANGE = 0x001A;
		internal const int WM_ACTIVATEAPP = 0x001C;
		internal const int WM_SETCURSOR = 0x0020;
		internal const int WM_WINDOWPOSCHANGED = 0x0047;
		internal const int WM_GETICON = 0x007F;
		internal const int WM_SETICON = 0x0080;
		internal const int WM_NCCALCSIZE = 0x0083;
		internal const int WM_NCHITTEST = 0x0084;
		internal const int WM_NCPAINT = 0x0085;
		internal const int WM_NCACTIVATE = 0x0086;
		internal const int WM_NCUAHDRAWCAPTION = 0x00AE;
		internal const int WM_NCUAHDRAWFRAME = 0x00AF;
		internal const int WM_NCMOUSEMOVE = 0x00A0;
		internal const int WM_NCLBUTTONDOWN = 0x00A1;
		internal const int WM_NCRBUTTONUP = 0x00A5;
		internal const int WM_KEYDOWN = 0x0100;
		internal const int WM_KEYUP = 0x0101;
		internal const int WM_SYSKEYDOWN = 0x0104;
		internal const int WM_SYSKEYUP = 0x0105;
		internal const int WM_SYSCOMMAND = 0x0112;
		internal const int WM_INITMENUPOPUP = 0x0117;
		internal const int WM_UNINITMENUPOPUP = 0x0125;
		internal const int WM_MOUSEMOVE = 0x0200;
		internal const int WM_LBUTTONDOWN = 0x0201;
		internal const int WM_LBUTTONUP = 0x0202;
		internal const int WM_MDIACTIVATE = 0x0222;
		internal const int WM_ENTERSIZEMOVE = 0x0231;
		internal const int WM_EXITSIZEMOVE = 0x0232;
		internal const int WM_NCMOUSELEAVE = 0x02A2;
		internal const int WM_DPICHANGED = 0x02E0;
		internal const int WM_PRINT = 0x0317;
		internal const int WM_THEMECHANGED = 0x031A;
		internal const int WM_DWMCOMPOSITIONCHANGED = 0x031E;
		internal const int WM_GETTITLEBARINFOEX = 0x033F;
		/// <summary>
		/// The base of the rich-edit messages below: EM_EXLIMITTEXT is 0x400 + 53 = 0x435, and
		/// EM_STREAMOUT is 0x400 + 74 = 0x44A.
		/// </summary>
		internal const int WM_USER = 0x0400;

		internal const int EM_SETSEL = 0x00B1;
		internal const int EM_SETPASSWORDCHAR = 0x00CC;
		internal const int EM_SETCUEBANNER = 0x1501;
		internal const int EM_EXLIMITTEXT = WM_USER + 53;
		internal const int EM_FORMATRANGE = WM_USER + 57;
		internal const int EM_SETBKGNDCOLOR = WM_USER + 67;
		internal const int EM_SETCHARFORMAT = WM_USER + 68;
		internal const int EM_SETPARAFORMAT = WM_USER + 71;
		/// <summary>
		/// These two messages set the direction of RichEditStandIn.Stream. The EDITSTREAM overloads
		/// pass true only for EM_STREAMIN, so any other message streams out.
		/// </summary>
		internal const int EM_STREAMIN = WM_USER + 73;
		internal const int EM_STREAMOUT = WM_USER + 74;
		internal const int EM_SETOLECALLBACK = WM_USER + 70;
		internal const int EM_AUTOURLDETECT = WM_USER + 91;
		internal const int EM_SETTYPOGRAPHYOPTIONS = WM_USER + 202;

		/// <summary>
		/// Stream formats sent as wParam of the stream messages. SF_RTFNOOBJS is 3, the SF_TEXT and
		/// SF_RTF bits together; SF_UNICODE and SFF_SELECTION are OR-ed onto a format.
		/// </summary>
		internal const int SF_TEXT = 0x0001;
		internal const int SF_RTF = 0x0002;
		internal const int SF_RTFNOOBJS = 0x0003;
		internal const int SF_UNICODE = 0x0010;
		internal const int SFF_SELECTION = 0x8000;
		/// <summary>
		/// The wParam of EM_SETCHARFORMAT. The fallback passes on only whether wParam is nonzero,
		/// so any nonzero value acts like this one.
		/// </summary>
		internal const int SCF_SELECTION = 0x0001;

		/// <summary>
		/// dwMask bits of CHARFORMAT mark the fields that count. The CFE_ effect bits share the low
		/// values of CFM_BOLD to CFM_STRIKEOUT, so a mask bit without its effect bit turns that
		/// effect off.
		/// </summary>
		internal const uint CFM_BOLD = 0x00000001;
		internal const uint CFM_ITALIC = 0x00000002;
		internal const uint CFM_UNDERLINE = 0x00000004;
		internal const uint CFM_STRIKEOUT = 0x00000008;
		internal const uint CFM_SIZE = 0x80000000;
		internal const uint CFM_COLOR = 0x40000000;
		internal const uint CFM_FACE = 0x20000000;
		internal const uint CFM_OFFSET = 0x10000000;
		internal const uint CFM_CHARSET = 0x08000000;
		internal const uint CFE_BOLD = 0x0001;
		internal const uint CFE_ITALIC = 0x0002;
		internal const uint CFE_UNDERLINE = 0x0004;
		internal const uint CFE_STRIKEOUT = 0x0008;
		/// <summary>
		/// Set in PARAFORMAT.dwMask to mark wAlignment as the field to apply.
		/// </summary>
		internal const uint PFM_ALIGNMENT = 0x00000008;

		/// <summary>
		/// WM_NCHITTEST results; HTTRANSPARENT is the only negative one.
		/// </summary>
		internal const int HTTRANSPARENT = -1;
		internal const int HTNOWHERE = 0;
		internal const int HTCLIENT = 1;
		internal const int HTCAPTION = 2;
		internal const int HTSYSMENU = 3;
		internal const int HTMINBUTTON = 8;
		internal const int HTMAXBUTTON = 9;
		internal const int HTLEFT = 10;
		internal const int HTRIGHT = 11;
		internal const int HTTOP = 12;
		internal const int HTTOPLEFT = 13;
		internal const int HTTOPRIGHT = 14;
		internal const int HTBOTTOM = 15;
		internal const int HTBOTTOMLEFT = 16;
		internal const int HTBOTTOMRIGHT = 17;
		internal const int HTCLOSE = 20;
		internal const int HTHELP = 21;

		/// <summary>
		/// System commands and menu flags. Off Windows, GetSystemMenu returns IntPtr.Zero,
		/// EnableMenuItem returns -1 and TrackPopupMenu returns 0, so no command comes back from a
		/// menu.
		/// </summary>
		internal const int SC_MINIMIZE = 0xF020;
		internal const int SC_MAXIMIZE = 0xF030;
		internal const int SC_MOVE = 0xF010;
		internal const int SC_CLOSE = 0xF060;
		internal const int SC_RESTORE = 0xF120;
		internal const int SC_CONTEXTHELP = 0xF180;
		internal const int MF_ENABLED = 0x0000;
		internal const int MF_GRAYED = 0x0001;
		internal const int TPM_RETURNCMD = 0x0100;

		/// <summary>
		/// ShowWindow commands. The fallback maps SW_MINIMIZE and SW_SHOWMAXIMIZED to the matching
		/// FormWindowState and every other value to Normal.
		/// </summary>
		internal const int SW_SHOWNORMAL = 1;
		internal const int SW_SHOWMAXIMIZED = 3;
		internal const int SW_MINIMIZE = 6;

		/// <summary>
		/// SetWindowPos flags. Off Windows, only SWP_NOMOVE, SWP_NOSIZE, SWP_SHOWWINDOW and
		/// SWP_HIDEWINDOW have any effect.
		/// </summary>
		internal const uint SWP_NOSIZE = 0x0001;
		internal const uint SWP_NOMOVE = 0x0002;
		internal const uint SWP_NOZORDER = 0x0004;
		internal const uint SWP_NOREDRAW = 0x0008;
		internal const uint SWP_NOACTIVATE = 0x0010;
		internal const uint SWP_FRAMECHANGED = 0x0020;
		internal const uint SWP_SHOWWINDOW = 0x0040;
		internal const uint SWP_HIDEWINDOW = 0x0080;
		internal const uint SWP_NOSENDCHANGING = 0x0400;

		/// <summary>
		/// The RedrawWindow fallback reads only RDW_INVALIDATE and then invalidates the whole
		/// control.
		/// </summary>
		internal const uint RDW_INVALIDATE = 0x0001;
		internal const uint RDW_FRAME = 0x0400;

		/// <summary>
		/// WM_PRINT lParam flags. The fallback does not read lParam; it always asks the control for
		/// a full DrawToBitmap.
		/// </summary>
		internal const int PRF_CLIENT = 0x0004;
		internal const int PRF_ERASEBKGND = 0x0008;
		internal const int PRF_NONCLIENT = 0x0002;
		internal const int PRF_OWNED = 0x0020;

		internal const int ICON_SMALL = 0;
		internal const int ICON_BIG = 1;

		/// <summary>
		/// GetSystemMetrics indexes. Off Windows the first three come from SystemInformation, while
		/// SM_CXPADDEDBORDER, like every index not handled there, reads 0.
		/// </summary>
		internal const int SM_CXICON = 11;
		internal const int SM_CYICON = 12;
		internal const int SM_CXFRAME = 32;
		internal const int SM_CXPADDEDBORDER = 92;

		/// <summary>
		/// SystemParametersInfo actions. Both fallback overloads return false and leave the
		/// structure as it was passed.
		/// </summary>
		internal const uint SPI_GETANIMATION = 0x0048;
		internal const uint SPI_GETMINIMIZEDMETRICS = 0x002B;
		internal const uint SPI_SETMINIMIZEDMETRICS = 0x002C;

		/// <summary>
		/// TRACKMOUSEEVENT.dwFlags values. TrackMouseEvent returns false off Windows, so no leave
		/// messages are requested there.
		/// </summary>
		internal const uint TME_LEAVE = 0x00000002;
		internal const uint TME_NONCLIENT = 0x00000010;
		internal const uint TME_CANCEL = 0x80000000;

		internal const int TITLEBAR_INVISIBLE = 0x00008000;
		internal const int TITLEBAR_SYSTEM = 0x00010000;

		/// <summary>
		/// The only flag the SetLayeredWindowAttributes fallback reads; it turns alpha into
		/// Form.Opacity.
		/// </summary>
		internal const uint LWA_ALPHA = 0x00000002;

		/// <summary>
		/// EnumPrinters flags. The fallback returns false with needed and returned both 0, so no
		/// printer is listed.
		/// </summary>
		internal const int PRINTER_ENUM_DEFAULT = 0x00000001;
		internal const int PRINTER_ENUM_LOCAL = 0x00000002;
		internal const int PRINTER_ENUM_CONNECTIONS = 0x00000004;

		/// <summary>
		/// Mode bits OR-ed together for StgCreateDocfileOnILockBytes. The DIRECT value is 0 and
		/// adds nothing to a combination.
		/// </summary>
		internal const int STGM_STGM_DIRECT = 0x00000000;
		internal const int STGM_STGM_READWRITE = 0x00000002;
		internal const int STGM_STGM_SHARE_EXCLUSIVE = 0x00000010;
		internal const int STGM_STGM_CREATE = 0x00001000;

		#endregion

		#region Enums

		/// <summary>
		/// Modes for SetBkMode, whose fallback returns 0 whatever the mode is.
		/// </summary>
		internal enum BkMode
		{
			TRANSPARENT = 1,
			OPAQUE = 2,
		}

		/// <summary>
		/// The GetDeviceCaps fallback casts its int index to this type for its switch; an index
		/// with no member here reaches the default and reads 0.
		/// </summary>
		internal enum DeviceCap
		{
			HORZSIZE = 4,
			VERTSIZE = 6,
			HORZRES = 8,
			VERTRES = 10,
			LOGPIXELSX = 88,
			LOGPIXELSY = 90,
			PHYSICALWIDTH = 110,
			PHYSICALHEIGHT = 111,
			PHYSICALOFFSETX = 112,
			PHYSICALOFFSETY = 113,
			DESKTOPVERTRES = 117,
			DESKTOPHORZRES = 118,
		}

		/// <summary>
		/// The same two values as the LOGPIXELSX and LOGPIXELSY constants, as an enum.
		/// </summary>
		internal enum GetDeviceCaps_nIndex
		{
			LOGPIXELSX = 88,
			LOGPIXELSY = 90,
		}

		/// <summary>
		/// lfWeight values. The DrawText fallback treats any weight of 700 or more as bold.
		/// </summary>
		internal enum FontWeight
		{
			Normal = 400,
			Bold = 700,
		}

		/// <summary>
		/// The only type the string GetLocaleInfo overload answers off Windows.
		/// </summary>
		internal enum LOCALE_INFO_FLAGS : uint
		{
			LOCALE_IMEASURE = 0x000D,
		}

		/// <summary>
		/// Locale identifiers. Off Windows both GetLocaleInfo overloads ignore them and ask the
		/// current region.
		/// </summary>
		internal enum LOCALE
		{
			LOCALE_SYSTEM_DEFAULT = 0x0800,
			LOCALE_USER_DEFAULT = 0x0400,
		}

		/// <summary>
		/// Top and Left are both 0, so they add nothing to a combination, and ANDing a value with
		/// them always yields 0.
		/// </summary>
		[Flags]
		internal enum DrawTextFormatFlags : uint
		{
			Top = 0x0000,
			Left = 0x0000,
			Center = 0x0001,
			Right = 0x0002,
			VerticalCenter = 0x0004,
			Bottom = 0x0008,
			WordBreak = 0x0010,
			SingleLine = 0x0020,
			ExpandTabs = 0x0040,
			NoClip = 0x0100,
			CalcRect = 0x0400,
			NoPrefix = 0x0800,
			EndEllipsis = 0x00008000,
			WordEllipsis = 0x00040000,
		}

		/// <summary>
		/// Each EDGE value is an outer bit plus an inner bit, for example Raised 5 = 1 | 4 and
		/// Sunken 10 = 2 | 8. Border3DStyle uses the same numbers, which the DrawEdge fallback's
		/// cast relies on.
		/// </summary>
		internal enum DrawEdgeType : uint
		{
			Raised = 0x0005,
			Sunken = 0x000A,
			Etched = 0x0006,
			Bump = 0x0009,
		}

		/// <summary>
		/// All is 0x0F, the four side bits together.
		/// </summary>
		[Flags]
		internal enum DrawEdgeFlags : uint
		{
			Left = 0x0001,
			Top = 0x0002,
			Right = 0x0004,
			Bottom = 0x0008,
			All = 0x000F,
		}

		/// <summary>
		/// ScrollBar equals DFC_SCROLL. The fallback draws only Button and ScrollBar.
		/// </summary>
		internal enum ControlType : uint
		{
			Caption = 1,
			Menu = 2,
			ScrollBar = 3,
			Button = 4,
		}

		/// <summary>
		/// Menu and ButtonCheck are both 0, and ScrollDn equals DFCS_SCROLLDOWN. The
		/// DrawFrameControl fallback masks state with ButtonState.All, which keeps Checked,
		/// Inactive, Pushed and Flat because ButtonState uses these same values.
		/// </summary>
		[Flags]
		internal enum MenuArrowState : uint
		{
			ScrollDn = 0x0001,
			Menu = 0x0000,
			Checked = 0x0400,
			ButtonCheck = 0x0000,
			Inactive = 0x0100,
			Pushed = 0x0200,
			Flat = 0x4000,
		}

		/// <summary>
		/// The same values as the SWP_ constants, as a flags enum.
		/// </summary>
		[Flags]
		internal enum SetWindowPosFlags : uint
		{
			SWP_NOSIZE = 0x0001,
			SWP_NOMOVE = 0x0002,
			SWP_NOZORDER = 0x0004,
			SWP_NOACTIVATE = 0x0010,
			SWP_SHOWWINDOW = 0x0040,
			SWP_HIDEWINDOW = 0x0080,
		}

		#endregion

		#region Structures

		/// <summary>
		/// A Win32 RECT. The four-number constructor takes x, y, width and height.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		internal struct RECT
		{
			/// <summary>
			/// Edges rather than a size: right and bottom lie one past the last pixel, so Width and
			/// Height are plain differences.
			/// </summary>
			internal int left;
			internal int top;
			internal int right;
			internal int bottom;

			/// <summary>
			/// Takes a width and height and stores edges, so new RECT(10, 20, 30, 40) has right 40
			/// and bottom 60.
			/// </summary>
			internal RECT(int x, int y, int width, int height)
			{
				left = x;
				top = y;
				right = x + width;
				bottom = y + height;
			}

			internal RECT(System.Drawing.Rectangle r)
				: this(r.X, r.Y, r.Width, r.Height)
			{
			}

			internal int Width
			{
				get { return right - left; }
			}

			internal int Height
			{
				get { return bottom - top; }
			}

			/// <summary>
			/// FromLTRB turns the edges back into x, y, width and height, so new
			/// RECT(r).ToRectangle() equals r.
			/// </summary>
			internal System.Drawing.Rectangle ToRectangle()
			{
				return System.Drawing.Rectangle.FromLTRB(left, top, right, bottom);
			}

			/// <summary>
			/// Replaces all four fields with the edges of r.
			/// </summary>
			internal void CopyFrom(System.Drawing.Rectangle r)
			{
				this = new RECT(r);
			}

			internal void AssignTo(ref System.Drawing.Rectangle r)
			{
				r = ToRectangle();
			}

			/// <summary>
			/// Moves both edges of each axis by the same amount, so Width and Height stay the same.
			/// </summary>
			internal void Offset(int dx, int dy)
			{
				left += dx;
				right += dx;
				top += dy;
				bottom += dy;
			}

			/// <summary>
			/// Inflate(2, 3) calls Deflate(-2, -3, -2, -3). That moves left out by 2, top out by 3,
			/// right out by 2 and bottom out by 3, so the width grows by 4 and the height by 6.
			/// </summary>
			internal void Inflate(int dx, int dy)
			{
				Deflate(-dx, -dy, -dx, -dy);
			}

			/// <summary>
			/// Moves each edge inward by its own amount; a negative amount moves that edge outward.
			/// </summary>
			internal void Deflate(int l, int t, int r, int b)
			{
				left += l;
				top += t;
				right -= r;
				bottom -= b;
			}

			/// <summary>
			/// Implicit, so a Rectangle can be passed wherever a RECT is expected; the way back is
			/// an explicit cast.
			/// </summary>
			public static implicit operator RECT(System.Drawing.Rectangle r)
			{
				return new RECT(r);
			}

			public static explicit operator System.Drawing.Rectangle(RECT r)
			{
				return r.ToRectangle();
			}
		}

		[StructLayout(LayoutKind.Sequential)]
		internal struct POINT
		{
			internal int x;
			internal int y;

			internal void CopyFrom(Point p)
			{
				x = p.X;
				y = p.Y;
			}
		}

		[StructLayout(LayoutKind.Sequential)]
		internal struct SIZE
		{
			internal int cx;
			internal int cy;
		}

		/// <summary>
		/// A class, so CreateFontIndirect passes a reference, and its fallback keeps that same
		/// instance as the font object; changes made to it later show in later DrawText calls.
		/// lfFaceName marshals into a fixed buffer of 32 characters, the terminator included.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		internal class LOGFONT
		{
			internal int lfHeight;
			internal int lfWidth;
			internal int lfEscapement;
			internal int lfOrientation;
			internal int lfWeight;
			internal byte lfItalic;
			internal byte lfUnderline;
			internal byte lfStrikeOut;
			internal byte lfCharSet;
			internal byte lfOutPrecision;
			internal byte lfClipPrecision;
			internal byte lfQuality;
			internal byte lfPitchAndFamily;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			internal string lfFaceName;
		}

		/// <summary>
		/// LOGFONTW as it lies in an EMR_EXTCREATEFONTINDIRECTW record.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		internal unsafe struct LOGFONT_UNMANAGED
		{
			internal int lfHeight;
			internal int lfWidth;
			internal int lfEscapement;
			internal int lfOrientation;
			internal int lfWeight;
			internal byte lfItalic;
			internal byte lfUnderline;
			internal byte lfStrikeOut;
			internal byte lfCharSet;
			internal byte lfOutPrecision;
			internal byte lfClipPrecision;
			internal byte lfQuality;
			internal byte lfPitchAndFamily;
			/// <summary>
			/// A fixed buffer keeps the struct free of managed references, so it can be read
			/// through a pointer into record bytes; the name ends at the first null character.
			/// </summary>
			internal fixed char lfFaceName[32];
		}

		[StructLayout(LayoutKind.Sequential)]
		internal struct LOGBRUSH
		{
			/// <summary>
			/// The brush description for ExtCreatePen. lbColor is a COLORREF such as ColorToWin32
			/// returns, and lbHatch is pointer-sized.
			/// </summary>
			internal int lbStyle;
			internal int lbColor;
			internal IntPtr lbHatch;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		internal struct TEXTMETRIC
		{
			/// <summary>
			/// With CharSet.Unicode the four char fields take two bytes each, the layout of the W
			/// import that GetTextMetrics calls.
			/// </summary>
			internal int tmHeight;
			internal int tmAscent;
			internal int tmDescent;
			internal int tmInternalLeading;
			internal int tmExternalLeading;
			internal int tmAveCharWidth;
			internal int tmMaxCharWidth;
			internal int tmWeight;
			internal int tmOverhang;
			internal int tmDigitizedAspectX;
			internal int tmDigitizedAspectY;
			internal char tmFirstChar;
			internal char tmLastChar;
			internal char tmDefaultChar;
			internal char tmBreakChar;
			internal byte tmItalic;
			internal byte tmUnderlined;
			internal byte tmStruckOut;
			internal byte tmPitchAndFamily;
			internal byte tmCharSet;
		}

		[StructLayout(LayoutKind.Sequential)]
		internal struct PANOSE
		{
			/// <summary>
			/// Ten bytes embedded in OUTLINETEXTMETRIC after otmFiller.
			/// </summary>
			internal byte bFamilyType;
			internal byte bSerifStyle;
			internal byte bWeight;
			internal byte bProportion;
			internal byte bContrast;
			internal byte bStrokeVariation;
			internal byte bArmStyle;
			internal byte bLetterform;
			internal byte bMidline;
			internal byte bXHeight;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		internal struct OUTLINETEXTMETRIC
		{
			/// <summary>
			/// Must hold the structure size before the call; the two-argument GetOutlineTextMetrics
			/// sets it from Marshal.SizeOf.
			/// </summary>
			internal int otmSize;
			internal TEXTMETRIC otmTextMetrics;
			/// <summary>
			/// A padding byte that keeps the fields after TEXTMETRIC at their native offsets.
			/// </summary>
			internal byte otmFiller;
			internal PANOSE otmPanoseNumber;
			internal uint otmfsSelection;
			internal uint otmfsType;
			internal int otmsCharSlopeRise;
			internal int otmsCharSlopeRun;
			internal int otmItalicAngle;
			internal uint otmEMSquare;
			internal int otmAscent;
			internal int otmDescent;
			internal uint otmLineGap;
			internal uint otmsCapEmHeight;
			internal uint otmsXHeight;
			internal RECT otmrcFontBox;
			internal int otmMacAscent;
			internal int otmMacDescent;
			internal uint otmMacLineGap;
			internal uint otmusMinimumPPEM;
			internal POINT otmptSubscriptSize;
			internal POINT otmptSubscriptOffset;
			internal POINT otmptSuperscriptSize;
			internal POINT otmptSuperscriptOffset;
			internal uint otmsStrikeoutSize;
			internal int otmsStrikeoutPosition;
			internal int otmsUnderscoreSize;
			internal int otmsUnderscorePosition;
			internal IntPtr otmpFamilyName;
			internal IntPtr otmpFaceName;
			internal IntPtr otmpStyleName;
			internal IntPtr otmpFullName;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		internal struct CHARFORMAT
		{
			/// <summary>
			/// Must be set to Marshal.SizeOf(typeof(CHARFORMAT)) before sending. With CharSet.Auto,
			/// szFaceName marshals as 32 UTF-16 characters on Windows NT.
			/// </summary>
			internal uint cbSize;
			internal uint dwMask;
			internal uint dwEffects;
			internal int yHeight;
			internal int yOffset;
			internal uint crTextColor;
			internal byte bCharSet;
			internal byte bPitchAndFamily;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			internal string szFaceName;
		}

		[StructLayout(LayoutKind.Sequential)]
		internal struct PARAFORMAT
		{
			/// <summary>
			/// Must hold the structure size before EM_SETPARAFORMAT. rgxTabs marshals as exactly 32
			/// ints.
			/// </summary>
			internal uint cbSize;
			internal uint dwMask;
			internal short wNumbering;
			internal short wReserved;
			internal int dxStartIndent;
			internal int dxRightIndent;
			internal int dxOffset;
			internal short wAlignment;
			internal short cTabCount;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
			internal int[] rgxTabs;
		}

		[StructLayout(LayoutKind.Sequential)]
		internal struct CHARRANGE
		{
			/// <summary>
			/// Character positions bounding a range of text.
			/// </summary>
			internal int cpMin;
			internal int cpMax;
		}

		[StructLayout(LayoutKind.Sequential)]
		internal struct FORMATRANGE
		{
			/// <summary>
			/// EM_FORMATRANGE gets two device contexts (one to draw on, one to lay out for), the
			/// area to fill, the page, and the characters to format. The fallback receives the
			/// structure by ref.
			/// </summary>
			internal IntPtr hdc;
			internal IntPtr hdcTarget;
			internal RECT rc;
			internal RECT rcPage;
			internal CHARRANGE chrg;
		}

		/// <summary>
		/// The callback a rich edit calls to pass stream bytes: cb is the buffer size and pcb
		/// returns the number of bytes handled; returning 0 lets streaming continue.
		/// </summary>
		internal delegate uint EditStreamCallbackProc(IntPtr dwCookie, IntPtr pbBuff, int cb, ref int pcb);

		[StructLayout(LayoutKind.Sequential)]
		internal class EDITSTREAM
		{
			/// <summary>
			/// A class sent [In, Out], so a dwError written on the native side comes back. The
			/// delegate marshals as a function pointer and must stay reachable until SendMessage
			/// returns.
			/// </summary>
			internal IntPtr dwCookie;
			internal int dwError;
			internal EditStreamCallbackProc callback;
		}

		/// <summary>
		/// EDITSTREAM in its 64-bit layout: cookie (8), error (4, padded to 8), callback (8).
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		internal class EDITSTREAM64
		{
			/// <summary>
			/// The structure's bytes as a flat buffer. Off Windows, the SendMessage overload for
			/// this type reads the cookie from the first eight bytes.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
			internal byte[] contents = new byte[20];
		}

		[StructLayout(LayoutKind.Sequential)]
		internal struct WINDOWPOS
		{
			/// <summary>
			/// The window position that WM_WINDOWPOSCHANGED points to; flags holds SWP_ bits.
			/// </summary>
			internal IntPtr hwnd;
			internal IntPtr hwndInsertAfter;
			internal int x;
			internal int y;
			internal int cx;
			internal int cy;
			internal uint flags;
		}

		[StructLayout(LayoutKind.Sequential)]
		internal struct NCCALCSIZE_PARAMS
		{
			/// <summary>
			/// The three rectangles and the WINDOWPOS pointer that WM_NCCALCSIZE passes when its
			/// wParam is nonzero.
			/// </summary>
			internal RECT windowNewRect;
			internal RECT windowOldRect;
			internal RECT clientOldRect;
			internal IntPtr lppos;
		}

		[StructLayout(LayoutKind.Sequential)]
		internal struct WINDOWINFO
		{
			/// <summary>
			/// Must hold the structure size before GetWindowInfo; CreateInitialized sets it. The
			/// fallback does not read it.
			/// </summary>
			internal uint cbSize;
			internal RECT rcWindow;
			internal RECT rcClient;
			internal int dwStyle;
			internal int dwExStyle;
			internal uint dwWindowStatus;
			internal uint cxWindowBorders;
			internal uint cyWindowBorders;
			internal ushort atomWindowType;
			internal ushort wCreatorVersion;

			/// <summary>
			/// A WINDOWINFO with cbSize set to its marshalled size, ready to pass to GetWindowInfo.
			/// </summary>
			internal static WINDOWINFO CreateInitialized()
			{
				return new WINDOWINFO { cbSize = (uint)Marshal.SizeOf(typeof(WINDOWINFO)) };
			}
		}

		[StructLayout(LayoutKind.Sequential)]
		internal struct TRACKMOUSEEVENT
		{
			internal uint cbSize;
			internal uint dwFlags;
			internal IntPtr hwndTrack;
			internal uint dwHoverTime;

			/// <summary>
			/// A TRACKMOUSEEVENT with cbSize set; the caller still fills dwFlags and hwndTrack.
			/// </summary>
			internal static TRACKMOUSEEVENT CreateInitialized()
			{
				return new TRACKMOUSEEVENT { cbSize = (uint)Marshal.SizeOf(typeof(TRACKMOUSEEVENT)) };
			}
		}

		[StructLayout(LayoutKind.Sequential)]
		internal struct ANIMATIONINFO
		{
			/// <summary>
			/// The caller sets cbSize. iMinAnimate stays as passed off Windows, because
			/// SystemParametersInfo returns false there.
			/// </summary>
			internal uint cbSize;
			internal int iMinAnimate;
		}

		[StructLayout(LayoutKind.Sequential)]
		internal struct MINIMIZEDMETRICS
		{
			internal int cbSize;
			internal int iWidth;
			internal int iHorzGap;
			internal int iVertGap;
			internal int iArrange;
		}

		[StructLayout(LayoutKind.Sequential)]
		internal struct TITLEBARINFOEX
		{
			/// <summary>
			/// cbSize is an int, which CreateInitializedSafe can fill. rgstate and rgrect each
			/// marshal as exactly six entries.
			/// </summary>
			internal int cbSize;
			internal RECT rcTitleBar;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
			internal int[] rgstate;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
			internal RECT[] rgrect;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		internal struct OSVERSIONINFOEX
		{
			/// <summary>
			/// The caller sets dwOSVersionInfoSize. Off Windows RtlGetVersion returns -1 and leaves
			/// the structure unfilled.
			/// </summary>
			internal int dwOSVersionInfoSize;
			internal uint dwMajorVersion;
			internal uint dwMinorVersion;
			internal uint dwBuildNumber;
			internal uint dwPlatformId;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
			internal string szCSDVersion;
			internal ushort wServicePackMajor;
			internal ushort wServicePackMinor;
			internal ushort wSuiteMask;
			internal byte wProductType;
			internal byte wReserved;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		internal class PRINTER_INFO_2
		{
			/// <summary>
			/// The string fields marshal as pointers to strings, in the native layout of this
			/// structure.
			/// </summary>
			internal string pServerName;
			internal string pPrinterName;
			internal string pShareName;
			internal string pPortName;
			internal string pDriverName;
			internal string pComment;
			internal string pLocation;
			internal IntPtr pDevMode;
			internal string pSepFile;
			internal string pPrintProcessor;
			internal string pDatatype;
			internal string pParameters;
			internal IntPtr pSecurityDescriptor;
			internal uint Attributes;
			internal uint Priority;
			internal uint DefaultPriority;
			internal uint StartTime;
			internal uint UntilTime;
			internal uint Status;
			internal uint cJobs;
			internal uint AveragePPM;
		}

		/// <summary>The placeable header that precedes the bits of a WMF file (22 bytes).</summary>
		[StructLayout(LayoutKind.Sequential, Pack = 2)]
		internal struct WMF_SPECIAL_HEADER
		{
			/// <summary>
			/// The fields add up to 22 bytes. With default packing their 4-byte members would pad
			/// the struct to 24, so Marshal.SizeOf gives 22 only because of Pack = 2.
			/// </summary>
			internal uint Key;
			internal ushort Handle;
			internal short Left;
			internal short Top;
			internal short Right;
			internal short Bottom;
			internal ushort Inch;
			internal uint Reserved;
			internal ushort Checksum;
		}

		// EMF records as EnumerateMetafile passes them (after the type and size fields).

		[StructLayout(LayoutKind.Sequential)]
		internal struct EMRSETTEXTALIGN
		{
			internal uint iMode;
		}

		[StructLayout(LayoutKind.Sequential)]
		internal struct EMRSELECTOBJECT
		{
			/// <summary>
			/// An index into the metafile's handle table; EMRDELETEOBJECT has the same layout.
			/// </summary>
			internal uint ihObject;
		}

		[StructLayout(LayoutKind.Sequential)]
		internal struct EMRDELETEOBJECT
		{
			internal uint ihObject;
		}

		[StructLayout(LayoutKind.Sequential)]
		internal struct EXTLOGFONT_UNMANAGED
		{
			internal LOGFONT_UNMANAGED elfLogFont;
		}

		[StructLayout(LayoutKind.Sequential)]
		internal struct EMREXTCREATEFONTINDIRECT_UNMANAGED
		{
			/// <summary>
			/// The handle-table index of the created font, followed by the LOGFONTW.
			/// </summary>
			internal uint ihFont;
			internal EXTLOGFONT_UNMANAGED elfw;
		}

		[StructLayout(LayoutKind.Sequential)]
		internal struct EMRTEXT
		{
			/// <summary>
			/// nChars characters of text; offString and offDx are byte offsets to the text and to
			/// the array of character spacings.
			/// </summary>
			internal POINT ptlReference;
			internal uint nChars;
			internal uint offString;
			internal uint fOptions;
			internal RECT rcl;
			internal uint offDx;
		}

		[StructLayout(LayoutKind.Sequential)]
		internal struct EMREXTTEXTOUTW
		{
			internal RECT rclBounds;
			internal uint iGraphicsMode;
			internal float exScale;
			internal float eyScale;
			internal EMRTEXT emrtext;
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Red goes in the low byte and alpha is dropped, so Color.FromArgb(0x12, 0x34, 0x56)
		/// becomes 0x563412.
		/// </summary>
		internal static int ColorToWin32(Color c)
		{
			return ColorTranslator.ToWin32(c);
		}

		/// <summary>
		/// The low word as a signed 16-bit value, so a point left of the origin stays negative:
		/// lParam 0x0001FFFF gives x = -1.
		/// </summary>
		internal static int GET_X_LPARAM(IntPtr lParam)
		{
			return (short)(lParam.ToInt64() & 0xFFFF);
		}

		/// <summary>
		/// Bits 16 to 31 as a signed 16-bit value: 0x0001FFFF gives y = 1, and 0xFFFF0000 gives -1.
		/// ToInt64 lets the shift work the same in 32- and 64-bit processes.
		/// </summary>
		internal static int GET_Y_LPARAM(IntPtr lParam)
		{
			return (short)((lParam.ToInt64() >> 16) & 0xFFFF);
		}

		/// <summary>
		/// Bits 16 to 31 without a sign: 0xFFFF0000 gives 65535 rather than -1.
		/// </summary>
		internal static int HIWORDU(IntPtr n)
		{
			return (int)((n.ToInt64() >> 16) & 0xFFFF);
		}

		/// <summary>
		/// A structure whose first field, the size of the structure (cbSize), is filled in.
		/// </summary>
		internal static T CreateInitializedSafe<T>() where T : struct
		{
			// The struct is boxed so that FieldInfo.SetValue changes the box, which is then
			// unboxed; setting a field on an unboxed T would change a copy.
			object o = new T();
			// T must have an instance field named cbSize, or GetField returns null and this
			// throws. Convert.ChangeType turns the int size into that field's type, such as uint.
			typeof(T).GetField("cbSize", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public)
				.SetValue(o, Convert.ChangeType(Marshal.SizeOf(typeof(T)), typeof(T).GetField("cbSize", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).FieldType));
			return (T)o;
		}

		/// <summary>
		/// Printer drivers may leave the FPU control word changed; this resets it.
		/// </summary>
		internal static void FixFPU()
		{
			// Off Windows nothing is reset, and msvcrt is never loaded.
			if (s_native)
				_fpreset();
		}

		/// <summary>
		/// Resets the FPU control word when the scope ends.
		/// </summary>
		internal sealed class FixFpu : IDisposable
		{
			/// <summary>
			/// Used as using (new Win32.FixFpu()) { ... }, so the reset runs even when the block
			/// throws.
			/// </summary>
			public void Dispose()
			{
				FixFPU();
			}
		}

		private static Control ControlOf(IntPtr hWnd)
		{
			// A zero handle gives null without calling FromHandle. A handle that belongs to no
			// control of this process also gives null, which makes the window fallbacks return
			// false or zero.
			return hWnd == IntPtr.Zero ? null : Control.FromHandle(hWnd);
		}

		/// <summary>
		/// Off Windows: the brushes, pens (System.Drawing's) and fonts (their LOGFONT) that
		/// CreateSolidBrush, CreatePen and CreateFontIndirect give out, by handle, until DeleteObject,
		/// and the RichEdit stand-ins of CreateWindowEx until WM_CLOSE.
		/// </summary>
		private static readonly ConcurrentDictionary<IntPtr, object> s_objects = new ConcurrentDictionary<IntPtr, object>();
		/// <summary>
		/// The last handle NewObject gave out. Because Interlocked.Increment runs first, the first
		/// handle is 1, so no handle is IntPtr.Zero, and no two threads get the same number.
		/// </summary>
		private static long s_lastObject;

		/// <summary>
		/// Off Windows, true while a control prints itself (WM_PRINT) into a bitmap: the device
		/// contexts that the GDI members get meanwhile are of that bitmap's Graphics, which
		/// Graphics.FromHdc draws on; they draw nothing at other times (Graphics.FromHdc on a
		/// metafile's device context crashes libgdiplus).
		/// </summary>
		[ThreadStatic]
		private static bool t_printing;

		/// <summary>Off Windows: the objects and text colour selected into each device context.</summary>
		private static readonly ConcurrentDictionary<IntPtr, DcState> s_dcs = new ConcurrentDictionary<IntPtr, DcState>();

		/// <summary>
		/// One entry per device context handle: what SelectObject and SetTextColor last put into
		/// it.
		/// </summary>
		private sealed class DcState
		{
			/// <summary>
			/// Handles from NewObject, IntPtr.Zero until SelectObject sets one; TextColor is 0
			/// (black) until SetTextColor.
			/// </summary>
			internal IntPtr Brush, Pen, Font;
			internal int TextColor;
		}

		private static DcState DcOf(IntPtr hdc)
		{
			// Creates the state the first time a device context is seen.
			return s_dcs.GetOrAdd(hdc, h => new DcState());
		}

		private static IntPtr NewObject(object value)
		{
			// Only off Windows, so these numbers never meet native GDI handles.
			IntPtr handle = new IntPtr(Interlocked.Increment(ref s_lastObject));
			s_objects[handle] = value;
			return handle;
		}

		/// <summary>Off Windows, while a control prints itself: draws with a brush from CreateSolidBrush on the Graphics behind hdc.</summary>
		private static int DrawWithBrush(IntPtr hdc, IntPtr brush, Action<Graphics, Brush> draw)
		{
			// Returns 0, as FillRect does on failure, when the handle is unknown, deleted or not a
			// brush, or when no control is printing itself; otherwise it returns 1.
			Brush b = ObjectOf<Brush>(brush);
			if (b == null || !t_printing)
				return 0;
			// A new Graphics over hdc for each call, disposed after the draw.
			using (Graphics g = Graphics.FromHdc(hdc))
				draw(g, b);
			return 1;
		}

		/// <summary>Off Windows: the object of a handle from NewObject, if it is a T and not deleted.</summary>
		private static T ObjectOf<T>(IntPtr handle) where T : class
		{
			object value;
			return s_objects.TryGetValue(handle, out value) ? value as T : null;
		}

		/// <summary>
		/// Off Windows, while a control prints itself: fills and outlines a rectangle or ellipse
		/// (right and bottom excluded) with the brush and pen selected into hdc, on the Graphics behind it.
		/// </summary>
		private static bool DrawShape(IntPtr hdc, bool ellipse, int left, int top, int right, int bottom)
		{
			if (!t_printing)
				return false;
			DcState dc = DcOf(hdc);
			// Either one may be null; then that part is skipped, which leaves a fill alone, an
			// outline alone, or nothing.
			Brush brush = ObjectOf<Brush>(dc.Brush);
			Pen pen = ObjectOf<Pen>(dc.Pen);
			using (Graphics g = Graphics.FromHdc(hdc))
			{
				// A rectangle fill covers the full width (left 0, right 10 fills pixels 0 to 9).
				// The ellipse fill is one pixel smaller, the same size as its outline.
				if (brush != null && ellipse)
					g.FillEllipse(brush, left, top, right - left - 1, bottom - top - 1);
				else if (brush != null)
					g.FillRectangle(brush, left, top, right - left, bottom - top);
				// DrawRectangle and DrawEllipse of width w cover w + 1 pixels, hence the -1: with
				// right 10 the outline covers pixels 0 to 9, the same as the fill.
				if (pen != null && ellipse)
					g.DrawEllipse(pen, left, top, right - left - 1, bottom - top - 1);
				else if (pen != null)
					g.DrawRectangle(pen, left, top, right - left - 1, bottom - top - 1);
			}
			return true;
		}

		#endregion

		#region Functions

		/// <summary>
		/// The C runtime's FPU reset, which uses the cdecl calling convention.
		/// </summary>
		[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern void _fpreset();

		// user32: windows and messages

		[DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
		private static extern IntPtr SendMessageN(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
		internal static IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
		{
			if (s_native)
				return SendMessageN(hWnd, msg, wParam, lParam);
			// Non-null only for a handle that CreateWindowEx's fallback gave out; for a real
			// window handle the rich-edit branches are skipped.
			RichEditStandIn richEdit = ObjectOf<RichEditStandIn>(hWnd);
			if (richEdit != null && msg == EM_SETSEL)
				richEdit.Select(wParam.ToInt32(), lParam.ToInt32());
			else if (richEdit != null && msg == WM_CLOSE)
				DeleteObject(hWnd);
			// WM_PRINT: the control paints itself into the device context given in wParam
			Control c = msg == WM_PRINT ? ControlOf(hWnd) : null;
			// Controls with zero width or height are skipped, because a Bitmap of that size cannot
			// be created.
			if (c != null && c.Width > 0 && c.Height > 0)
				using (Bitmap bitmap = new Bitmap(c.Width, c.Height))
				using (Graphics g = Graphics.FromHdc(wParam))
				{
					// Saves the flag so that a WM_PRINT sent while another one is drawing restores
					// true afterwards, not false.
					bool printing = t_printing;
					t_printing = true;
					try
					{
						// While this runs, the control's painting reaches FillRect, DrawText and
						// the other fallbacks with device contexts of the bitmap's Graphics, and
						// t_printing lets them draw.
						c.DrawToBitmap(bitmap, new Rectangle(Point.Empty, c.Size));
					}
					finally
					{
						t_printing = printing;
					}
					// The finished bitmap is then copied, pixel for pixel, to the origin of the
					// device context passed in wParam.
					g.DrawImageUnscaled(bitmap, 0, 0);
				}
			return IntPtr.Zero;
		}

		[DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Unicode)]
		private static extern IntPtr SendMessageN(IntPtr hWnd, int msg, IntPtr wParam, string lParam);
		internal static IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, string lParam)
		{
			// This overload, used for text messages such as WM_SETTEXT, does nothing off Windows.
			return s_native ? SendMessageN(hWnd, msg, wParam, lParam) : IntPtr.Zero;
		}

		[DllImport("user32.dll", EntryPoint = "SendMessage")]
		private static extern IntPtr SendMessageN(IntPtr hWnd, int msg, IntPtr wParam, [In, Out] EDITSTREAM lParam);
		internal static IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, EDITSTREAM lParam)
		{
			if (s_native)
				return SendMessageN(hWnd, msg, wParam, lParam);
			RichEditStandIn richEdit = ObjectOf<RichEditStandIn>(hWnd);
			if (richEdit != null)
				richEdit.Stream(msg == EM_STREAMIN, wParam.ToInt32(), lParam.dwCookie, lParam.callback);
			return IntPtr.Zero;
		}

		[DllImport("user32.dll", EntryPoint = "SendMessage")]
		private static extern IntPtr SendMessageN(IntPtr hWnd, int msg, IntPtr wParam, [In, Out] EDITSTREAM64 lParam);
		/// <summary>Off Windows a RichEditStandIn streams, through the callback at offset 12.</summary>
		internal static IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, EDITSTREAM64 lParam)
		{
			if (s_native)
				return SendMessageN(hWnd, msg, wParam, lParam);
			RichEditStandIn richEdit = ObjectOf<RichEditStandIn>(hWnd);
			if (richEdit != null)
				richEdit.Stream(msg == EM_STREAMIN, wParam.ToInt32(), new IntPtr(BitConverter.ToInt64(lParam.contents, 0)),
					Marshal.GetDelegateForFunctionPointer<EditStreamCallbackProc>(new IntPtr(BitConverter.ToInt64(lParam.contents, 12))));
			return IntPtr.Zero;
		}

		[DllImport("user32.dll", EntryPoint = "SendMessage")]
		private static extern IntPtr SendMessageFormatRangeN(IntPtr hWnd, int msg, IntPtr wParam, ref FORMATRANGE lParam);
		/// <summary>
		/// Off Windows a RichEditStandIn lays the text out; it draws on hdc only where the GDI
		/// drawing members draw (while a control prints itself), not on a metafile's device context.
		/// </summary>
		internal static IntPtr SendMessageFormatRange(IntPtr hWnd, int msg, IntPtr wParam, ref FORMATRANGE lParam)
		{
			if (s_native)
				return SendMessageFormatRangeN(hWnd, msg, wParam, ref lParam);
			RichEditStandIn richEdit = ObjectOf<RichEditStandIn>(hWnd);
			return richEdit != null ? new IntPtr(richEdit.FormatRange(ref lParam, wParam != IntPtr.Zero && t_printing)) : IntPtr.Zero;
		}

		[DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
		private static extern IntPtr SendMessageSetCharFormatN(IntPtr hWnd, int msg, IntPtr wParam, ref CHARFORMAT lParam);
		internal static IntPtr SendMessageSetCharFormat(IntPtr hWnd, int msg, IntPtr wParam, ref CHARFORMAT lParam)
		{
			if (s_native)
				return SendMessageSetCharFormatN(hWnd, msg, wParam, ref lParam);
			RichEditStandIn richEdit = ObjectOf<RichEditStandIn>(hWnd);
			if (richEdit != null)
				richEdit.SetCharFormat(wParam != IntPtr.Zero, ref lParam);
			return IntPtr.Zero;
		}

		internal static IntPtr SendMessageSetCharFormat(IntPtr hWnd, int msg, int wParam, ref CHARFORMAT lParam)
		{
			// Widens an int wParam to an IntPtr for the main overload.
			return SendMessageSetCharFormat(hWnd, msg, new IntPtr(wParam), ref lParam);
		}

		[DllImport("user32.dll", EntryPoint = "SendMessage")]
		private static extern IntPtr SendMessageSetParaFormatN(IntPtr hWnd, int msg, IntPtr wParam, ref PARAFORMAT lParam);
		internal static IntPtr SendMessageSetParaFormat(IntPtr hWnd, int msg, IntPtr wParam, ref PARAFORMAT lParam)
		{
			if (s_native)
				return SendMessageSetParaFormatN(hWnd, msg, wParam, ref lParam);
			RichEditStandIn richEdit = ObjectOf<RichEditStandIn>(hWnd);
			if (richEdit != null)
				richEdit.SetParaFormat(ref lParam);
			return IntPtr.Zero;
		}

		[DllImport("user32.dll", EntryPoint = "PostMessage", CharSet = CharSet.Auto)]
		private static extern bool PostMessageN(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);
		internal static bool PostMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam)
		{
			// Off Windows the message is dropped and false is returned.
			return s_native && PostMessageN(hWnd, msg, wParam, lParam);
		}

		[DllImport("user32.dll", EntryPoint = "CallWindowProc")]
		private static extern IntPtr CallWindowProcN(IntPtr lpPrevWndFunc, IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
		internal static IntPtr CallWindowProc(IntPtr lpPrevWndFunc, IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
		{
			return s_native ? CallWindowProcN(lpPrevWndFunc, hWnd, msg, wParam, lParam) : IntPtr.Zero;
		}

		[DllImport("user32.dll", EntryPoint = "CreateWindowEx", CharSet = CharSet.Auto, SetLastError = true)]
		private static extern IntPtr CreateWindowExN(int exStyle, string className, string windowName, int style,
			int x, int y, int width, int height, IntPtr parent, IntPtr menu, IntPtr instance, IntPtr param);
		internal static IntPtr CreateWindowEx(int exStyle, string className, string windowName, int style,
			int x, int y, int width, int height, IntPtr parent, IntPtr menu, IntPtr instance, IntPtr param)
		{
			if (s_native)
				return CreateWindowExN(exStyle, className, windowName, style, x, y, width, height, parent, menu, instance, param);
			// the RichEdit classes: a stand-in for the control, closed by WM_CLOSE
			return className.StartsWith("RichEdit", StringComparison.OrdinalIgnoreCase) ? NewObject(new RichEditStandIn()) : IntPtr.Zero;
		}

		internal static int GetLastError()
		{
			// Meaningful only right after a native call whose import sets SetLastError = true:
			// CreateWindowEx, EnumPrinters, GetPrinter, GetDefaultPrinter and LoadLibrary.
			return Marshal.GetLastWin32Error();
		}

		[DllImport("user32.dll", EntryPoint = "GetWindowLong", CharSet = CharSet.Auto)]
		private static extern int GetWindowLongN(IntPtr hWnd, int index);
		internal static int GetWindowLong(IntPtr hWnd, int index)
		{
			// Reads 0 off Windows, so style tests through it find no bits set.
			return s_native ? GetWindowLongN(hWnd, index) : 0;
		}

		[DllImport("user32.dll", EntryPoint = "SetWindowLong", CharSet = CharSet.Auto)]
		private static extern int SetWindowLongN(IntPtr hWnd, int index, int value);
		internal static int SetWindowLong(IntPtr hWnd, int index, int value)
		{
			return s_native ? SetWindowLongN(hWnd, index, value) : 0;
		}

		[DllImport("user32.dll", EntryPoint = "SetWindowLongPtr", CharSet = CharSet.Auto)]
		private static extern IntPtr SetWindowLongPtr64(IntPtr hWnd, int index, IntPtr value);
		internal static IntPtr SetWindowLongPtr(IntPtr hWnd, int index, IntPtr value)
		{
			if (!s_native)
				return IntPtr.Zero;
			// 32-bit user32 exports no SetWindowLongPtr, so on 32 bits the call goes through
			// SetWindowLong with the value as an int, which a 32-bit pointer fits.
			return IntPtr.Size == 8 ? SetWindowLongPtr64(hWnd, index, value) : new IntPtr(SetWindowLongN(hWnd, index, value.ToInt32()));
		}

		[DllImport("user32.dll", EntryPoint = "GetClassLong", CharSet = CharSet.Auto)]
		private static extern int GetClassLongN(IntPtr hWnd, int index);
		internal static int GetClassLong(IntPtr hWnd, int index)
		{
			return s_native ? GetClassLongN(hWnd, index) : 0;
		}

		[DllImport("user32.dll", EntryPoint = "GetWindowInfo")]
		private static extern bool GetWindowInfoN(IntPtr hWnd, ref WINDOWINFO wi);
		internal static bool GetWindowInfo(IntPtr hWnd, ref WINDOWINFO wi)
		{
			if (s_native)
				return GetWindowInfoN(hWnd, ref wi);
			// the window and client rectangles, the window state and the active caption from WinForms
			Control c = ControlOf(hWnd);
			// GetWindowRect fills rcWindow first; if no control is found, false is returned and
			// the rest of wi keeps its values.
			if (c == null || !GetWindowRect(hWnd, ref wi.rcWindow))
				return false;
			// The client area, converted to screen coordinates like rcWindow.
			wi.rcClient = new RECT(c.RectangleToScreen(c.ClientRectangle));
			Form f = c as Form;
			if (f != null)
			{
				// The form's style is replaced by a single state bit or 0. For a control that is
				// not a Form, dwStyle and dwWindowStatus keep the values passed in.
				wi.dwStyle = f.WindowState == FormWindowState.Maximized ? WS_MAXIMIZE : f.WindowState == FormWindowState.Minimized ? WS_ICONIC : 0;
				wi.dwWindowStatus = Form.ActiveForm == f ? (uint)WS_ACTIVECAPTION : 0;
			}
			return true;
		}

		[DllImport("user32.dll", EntryPoint = "GetWindowRect")]
		private static extern bool GetWindowRectN(IntPtr hWnd, ref RECT rect);
		/// <summary>The window rectangle in screen coordinates.</summary>
		internal static bool GetWindowRect(IntPtr hWnd, ref RECT rect)
		{
			if (s_native)
				return GetWindowRectN(hWnd, ref rect);
			Control c = ControlOf(hWnd);
			if (c == null)
				return false;
			// A top-level control's Bounds are already in screen coordinates. A child's Bounds are
			// in its parent's client coordinates, which the parent converts.
			rect = new RECT(c.Parent == null ? c.Bounds : c.Parent.RectangleToScreen(c.Bounds));
			return true;
		}

		[DllImport("user32.dll", EntryPoint = "GetClientRect")]
		private static extern bool GetClientRectN(IntPtr hWnd, ref RECT rect);
		internal static bool GetClientRect(IntPtr hWnd, ref RECT rect)
		{
			if (s_native)
				return GetClientRectN(hWnd, ref rect);
			Control c = ControlOf(hWnd);
			if (c == null)
				return false;
			// The client area at origin 0, 0 with the client size, the same as the native result.
			rect = new RECT(c.ClientRectangle);
			return true;
		}

		[DllImport("user32.dll", EntryPoint = "ClientToScreen")]
		private static extern bool ClientToScreenN(IntPtr hWnd, ref POINT pt);
		internal static bool ClientToScreen(IntPtr hWnd, ref POINT pt)
		{
			if (s_native)
				return ClientToScreenN(hWnd, ref pt);
			Control c = ControlOf(hWnd);
			if (c == null)
				return false;
			// The control maps the point, so a control inside a moved form gets the moved screen
			// position.
			Point p = c.PointToScreen(new Point(pt.x, pt.y));
			pt.x = p.X;
			pt.y = p.Y;
			return true;
		}

		[DllImport("user32.dll", EntryPoint = "ScreenToClient")]
		private static extern bool ScreenToClientN(IntPtr hWnd, ref POINT pt);
		internal static bool ScreenToClient(IntPtr hWnd, ref POINT pt)
		{
			if (s_native)
				return ScreenToClientN(hWnd, ref pt);
			Control c = ControlOf(hWnd);
			if (c == null)
				return false;
			Point p = c.PointToClient(new Point(pt.x, pt.y));
			pt.x = p.X;
			pt.y = p.Y;
			return true;
		}

		[DllImport("user32.dll", EntryPoint = "IsWindowVisible")]
		private static extern bool IsWindowVisibleN(IntPtr hWnd);
		internal static bool IsWindowVisible(IntPtr hWnd)
		{
			if (s_native)
				return IsWindowVisibleN(hWnd);
			Control c = ControlOf(hWnd);
			// A handle with no control counts as not visible.
			return c != null && c.Visible;
		}

		[DllImport("user32.dll", EntryPoint = "IsChild")]
		private static extern bool IsChildN(IntPtr parent, IntPtr hWnd);
		internal static bool IsChild(IntPtr parent, IntPtr hWnd)
		{
			if (s_native)
				return IsChildN(parent, hWnd);
			// Checks each ancestor starting from hWnd's parent, so a control is never its own
			// child. A grandchild counts: with button B in panel Q in form P, IsChild(P, B)
			// becomes true at Q.
			for (Control c = ControlOf(hWnd); c != null; c = c.Parent)
				if (c.Parent != null && c.Parent.Handle == parent)
					return true;
			return false;
		}

		[DllImport("user32.dll", EntryPoint = "GetAncestor")]
		private static extern IntPtr GetAncestorN(IntPtr hWnd, int flags);
		internal static IntPtr GetAncestor(IntPtr hWnd, int flags)
		{
			if (s_native)
				return GetAncestorN(hWnd, flags);
			Control c = ControlOf(hWnd);
			// flags is not read; the immediate parent is returned, or IntPtr.Zero for a control
			// without one.
			return c != null && c.Parent != null ? c.Parent.Handle : IntPtr.Zero;
		}

		[DllImport("user32.dll", EntryPoint = "GetFocus")]
		private static extern IntPtr GetFocusN();
		internal static IntPtr GetFocus()
		{
			if (s_native)
				return GetFocusN();
			// the control that has the keyboard focus, found down the forms' controls that contain it
			Control focus = null;
			// The last open form that contains the focus.
			foreach (Form f in Application.OpenForms)
				if (f.ContainsFocus)
					focus = f;
			// Goes down one level at a time to a child that contains the focus and stops at a
			// control with no such child. For Form > Panel > TextBox with the TextBox focused, the
			// result is the TextBox handle.
			for (Control c = focus; c != null; )
			{
				focus = c;
				c = null;
				foreach (Control child in focus.Controls)
					if (child.ContainsFocus)
						c = child;
			}
			return focus != null ? focus.Handle : IntPtr.Zero;
		}

		[DllImport("user32.dll", EntryPoint = "SetParent")]
		private static extern IntPtr SetParentN(IntPtr hWnd, IntPtr parent);
		internal static IntPtr SetParent(IntPtr hWnd, IntPtr parent)
		{
			return s_native ? SetParentN(hWnd, parent) : IntPtr.Zero;
		}

		[DllImport("user32.dll", EntryPoint = "SetCapture")]
		private static extern IntPtr SetCaptureN(IntPtr hWnd);
		internal static IntPtr SetCapture(IntPtr hWnd)
		{
			if (s_native)
				return SetCaptureN(hWnd);
			Control c = ControlOf(hWnd);
			// Sets Control.Capture and returns IntPtr.Zero, as if no window had held the capture
			// before.
			if (c != null)
				c.Capture = true;
			return IntPtr.Zero;
		}

		[DllImport("user32.dll", EntryPoint = "ReleaseCapture")]
		private static extern bool ReleaseCaptureN();
		internal static bool ReleaseCapture()
		{
			// Returns true off Windows without touching Control.Capture.
			return !s_native || ReleaseCaptureN();
		}

		[DllImport("user32.dll", EntryPoint = "ShowWindow")]
		private static extern bool ShowWindowN(IntPtr hWnd, int cmdShow);
		internal static bool ShowWindow(IntPtr hWnd, int cmdShow)
		{
			if (s_native)
				return ShowWindowN(hWnd, cmdShow);
			Form f = ControlOf(hWnd) as Form;
			if (f == null)
				return false;
			// Off Windows only forms change state; a handle of any other control returns false.
			f.WindowState = cmdShow == SW_MINIMIZE ? FormWindowState.Minimized : cmdShow == SW_SHOWMAXIMIZED ? FormWindowState.Maximized : FormWindowState.Normal;
			return true;
		}

		[DllImport("user32.dll", EntryPoint = "SetWindowPos")]
		private static extern bool SetWindowPosN(IntPtr hWnd, IntPtr insertAfter, int x, int y, int cx, int cy, uint flags);
		internal static bool SetWindowPos(IntPtr hWnd, IntPtr insertAfter, int x, int y, int cx, int cy, uint flags)
		{
			if (s_native)
				return SetWindowPosN(hWnd, insertAfter, x, y, cx, cy, flags);
			Control c = ControlOf(hWnd);
			if (c == null)
				return false;
			// Each flag is tested on its own; when both SWP_SHOWWINDOW and SWP_HIDEWINDOW are set,
			// showing wins.
			if ((flags & SWP_NOMOVE) == 0)
				c.Location = new Point(x, y);
			if ((flags & SWP_NOSIZE) == 0)
				c.Size = new Size(cx, cy);
			if ((flags & SWP_SHOWWINDOW) != 0)
				c.Visible = true;
			else if ((flags & SWP_HIDEWINDOW) != 0)
				c.Visible = false;
			return true;
		}

		[DllImport("user32.dll", EntryPoint = "RedrawWindow")]
		private static extern bool RedrawWindowN(IntPtr hWnd, IntPtr rect, IntPtr rgn, uint flags);
		internal static bool RedrawWindow(IntPtr hWnd, IntPtr rect, IntPtr rgn, uint flags)
		{
			if (s_native)
				return RedrawWindowN(hWnd, rect, rgn, flags);
			Control c = ControlOf(hWnd);
			// rect and rgn are not read; the whole control is invalidated. The result is true
			// whenever a control is found.
			if (c != null && (flags & RDW_INVALIDATE) != 0)
				c.Invalidate();
			return c != null;
		}

		[DllImport("user32.dll", EntryPoint = "ValidateRect")]
		private static extern bool ValidateRectN(IntPtr hWnd, IntPtr rect);
		internal static bool ValidateRect(IntPtr hWnd, IntPtr rect)
		{
			return !s_native || ValidateRectN(hWnd, rect);
		}

		[DllImport("user32.dll", EntryPoint = "SetLayeredWindowAttributes")]
		private static extern bool SetLayeredWindowAttributesN(IntPtr hWnd, int crKey, byte alpha, uint flags);
		internal static bool SetLayeredWindowAttributes(IntPtr hWnd, int crKey, byte alpha, uint flags)
		{
			if (s_native)
				return SetLayeredWindowAttributesN(hWnd, crKey, alpha, flags);
			Form f = ControlOf(hWnd) as Form;
			// alpha maps linearly onto Opacity: 128 gives 128 / 255 ≈ 0.502. crKey is not read.
			if (f != null && (flags & LWA_ALPHA) != 0)
				f.Opacity = alpha / 255.0;
			return f != null;
		}

		[DllImport("user32.dll", EntryPoint = "TrackMouseEvent")]
		private static extern bool TrackMouseEventN(ref TRACKMOUSEEVENT tme);
		internal static bool TrackMouseEvent(ref TRACKMOUSEEVENT tme)
		{
			return s_native && TrackMouseEventN(ref tme);
		}

		[DllImport("user32.dll", EntryPoint = "GetSystemMenu")]
		private static extern IntPtr GetSystemMenuN(IntPtr hWnd, bool revert);
		internal static IntPtr GetSystemMenu(IntPtr hWnd, bool revert)
		{
			return s_native ? GetSystemMenuN(hWnd, revert) : IntPtr.Zero;
		}

		[DllImport("user32.dll", EntryPoint = "EnableMenuItem")]
		private static extern int EnableMenuItemN(IntPtr hMenu, int item, int enable);
		internal static int EnableMenuItem(IntPtr hMenu, int item, int enable)
		{
			// Off Windows this returns -1, the native result for a menu item that does not exist.
			return s_native ? EnableMenuItemN(hMenu, item, enable) : -1;
		}

		[DllImport("user32.dll", EntryPoint = "TrackPopupMenu")]
		private static extern int TrackPopupMenuN(IntPtr hMenu, int flags, int x, int y, int reserved, IntPtr hWnd, IntPtr rect);
		internal static int TrackPopupMenu(IntPtr hMenu, int flags, int x, int y, int reserved, IntPtr hWnd, IntPtr rect)
		{
			return s_native ? TrackPopupMenuN(hMenu, flags, x, y, reserved, hWnd, rect) : 0;
		}

		[DllImport("user32.dll", EntryPoint = "DisableProcessWindowsGhosting")]
		private static extern void DisableProcessWindowsGhostingN();
		internal static void DisableProcessWindowsGhosting()
		{
			if (s_native)
				DisableProcessWindowsGhostingN();
		}

		[DllImport("user32.dll", EntryPoint = "MapVirtualKey", CharSet = CharSet.Auto)]
		private static extern int MapVirtualKeyN(int code, uint mapType);
		/// <summary>
		/// Without user32, letters and digits map to their character (MAPVK_VK_TO_CHAR), other keys to 0.
		/// </summary>
		internal static int MapVirtualKey(int code, uint mapType)
		{
			if (s_native)
				return MapVirtualKeyN(code, mapType);
			// The virtual-key codes of letters and digits equal their upper-case character codes,
			// so 'A' (0x41) maps to 0x41. mapType is not read.
			return (code >= 'A' && code <= 'Z') || (code >= '0' && code <= '9') ? code : 0;
		}

		[DllImport("user32.dll", EntryPoint = "SystemParametersInfo", CharSet = CharSet.Auto)]
		private static extern bool SystemParametersInfoN(uint action, uint param, ref ANIMATIONINFO info, uint winIni);
		internal static bool SystemParametersInfo(uint action, uint param, ref ANIMATIONINFO info, uint winIni)
		{
			return s_native && SystemParametersInfoN(action, param, ref info, winIni);
		}

		[DllImport("user32.dll", EntryPoint = "SystemParametersInfo", CharSet = CharSet.Auto)]
		private static extern bool SystemParametersInfoN(uint action, int param, ref MINIMIZEDMETRICS info, uint winIni);
		internal static bool SystemParametersInfo(uint action, int param, ref MINIMIZEDMETRICS info, uint winIni)
		{
			return s_native && SystemParametersInfoN(action, param, ref info, winIni);
		}

		[DllImport("user32.dll", EntryPoint = "GetSystemMetrics")]
		private static extern int GetSystemMetricsN(int index);
		/// <summary>
		/// Without user32 the metrics come from SystemInformation.
		/// </summary>
		internal static int GetSystemMetrics(int index)
		{
			if (s_native)
				return GetSystemMetricsN(index);
			// Icon size and frame width come from SystemInformation; every other index reads 0.
			switch (index)
			{
				case SM_CXICON: return SystemInformation.IconSize.Width;
				case SM_CYICON: return SystemInformation.IconSize.Height;
				case SM_CXFRAME: return SystemInformation.FrameBorderSize.Width;
				default: return 0;
			}
		}

		internal static int GetSystemMetrics32(int index)
		{
			// The same result as GetSystemMetrics.
			return GetSystemMetrics(index);
		}

		[DllImport("user32.dll", EntryPoint = "GetSystemMetricsForDpi")]
		private static extern int GetSystemMetricsForDpiN(int index, uint dpi);
		internal static int GetSystemMetricsForDpi(int index, uint dpi)
		{
			// The per-DPI native function is called only from OS version 10.0.14393 on; everywhere
			// else the fallback below runs.
			if (s_native && Environment.OSVersion.Version >= new Version(10, 0, 14393))
				return GetSystemMetricsForDpiN(index, dpi);
			// Scales the 96-dpi metric with integer arithmetic: 4 at 144 dpi gives 4 * 144 / 96 =
			// 6, and 5 at 120 dpi gives 600 / 96 = 6, truncated.
			return GetSystemMetrics(index) * (int)dpi / 96;
		}

		/// <summary>The colour index order of GetSysColor (COLOR_SCROLLBAR = 0 ... COLOR_MENUBAR = 30).</summary>
		private static readonly KnownColor[] s_sysColors =
		{
			KnownColor.ScrollBar, KnownColor.Desktop, KnownColor.ActiveCaption, KnownColor.InactiveCaption,
			KnownColor.Menu, KnownColor.Window, KnownColor.WindowFrame, KnownColor.MenuText, KnownColor.WindowText,
			KnownColor.ActiveCaptionText, KnownColor.ActiveBorder, KnownColor.InactiveBorder, KnownColor.AppWorkspace,
			KnownColor.Highlight, KnownColor.HighlightText, KnownColor.Control, KnownColor.ControlDark, KnownColor.GrayText,
			KnownColor.ControlText, KnownColor.InactiveCaptionText, KnownColor.ControlLightLight, KnownColor.ControlDarkDark,
			KnownColor.ControlLight, KnownColor.InfoText, KnownColor.Info, KnownColor.Control, KnownColor.HotTrack,
			KnownColor.GradientActiveCaption, KnownColor.GradientInactiveCaption, KnownColor.MenuHighlight, KnownColor.MenuBar,
		};

		[DllImport("user32.dll", EntryPoint = "GetSysColor")]
		private static extern int GetSysColorN(int index);
		internal static int GetSysColor(int index)
		{
			if (s_native)
				return GetSysColorN(index);
			// Off Windows the index picks an entry of s_sysColors, whose 31 entries cover 0 to 30;
			// an index outside that range gives 0, black.
			return index >= 0 && index < s_sysColors.Length ? ColorTranslator.ToWin32(Color.FromKnownColor(s_sysColors[index])) : 0;
		}

		// user32: painting

		[DllImport("user32.dll", EntryPoint = "GetDC")]
		private static extern IntPtr GetDCN(IntPtr hWnd);
		internal static IntPtr GetDC(IntPtr hWnd)
		{
			// Off Windows there is no window device context, so the result is IntPtr.Zero.
			return s_native ? GetDCN(hWnd) : IntPtr.Zero;
		}

		[DllImport("user32.dll", EntryPoint = "GetWindowDC")]
		private static extern IntPtr GetWindowDCN(IntPtr hWnd);
		/// <summary>The device context of the whole window, frame included (none where there is no user32).</summary>
		internal static IntPtr GetWindowDC(IntPtr hWnd)
		{
			return s_native ? GetWindowDCN(hWnd) : IntPtr.Zero;
		}

		[DllImport("user32.dll", EntryPoint = "ReleaseDC")]
		private static extern int ReleaseDCN(IntPtr hWnd, IntPtr hdc);
		internal static int ReleaseDC(IntPtr hWnd, IntPtr hdc)
		{
			return s_native ? ReleaseDCN(hWnd, hdc) : 0;
		}

		[DllImport("user32.dll", EntryPoint = "DrawText", CharSet = CharSet.Auto)]
		private static extern int DrawTextN(IntPtr hdc, string text, int count, ref RECT rect, uint format);
		/// <summary>
		/// Without user32, while a control prints itself, the text is drawn (or measured, DT_CALCRECT)
		/// by TextRenderer, whose flags are the DT_ flags, on the Graphics behind hdc, in the font and
		/// colour selected into hdc.
		/// </summary>
		internal static int DrawText(IntPtr hdc, string text, int count, ref RECT rect, uint format)
		{
			if (s_native)
				return DrawTextN(hdc, text, count, ref rect, format);
			DcState dc = DcOf(hdc);
			// The font selected into hdc; if none is selected, or no control is printing itself,
			// nothing is drawn and 0 is returned.
			LOGFONT lf = ObjectOf<LOGFONT>(dc.Font);
			if (lf == null || !t_printing)
				return 0;
			// Bold for any weight of 700 or more; italic, underline and strikeout for any nonzero
			// byte.
			FontStyle style = (lf.lfWeight >= 700 ? FontStyle.Bold : 0) | (lf.lfItalic != 0 ? FontStyle.Italic : 0)
				| (lf.lfUnderline != 0 ? FontStyle.Underline : 0) | (lf.lfStrikeOut != 0 ? FontStyle.Strikeout : 0);
			// DT_CALCRECT is cleared because the fallback measures on its own. NoPadding is added
			// so TextRenderer adds no margin that DrawText would not.
			TextFormatFlags flags = (TextFormatFlags)(format & ~(uint)DT_CALCRECT) | TextFormatFlags.NoPadding;
			// A negative count means the whole string; otherwise only the first count characters
			// are used.
			text = count < 0 ? text : text.Substring(0, count);
			using (Graphics g = Graphics.FromHdc(hdc))
			using (Font font = new Font(lf.lfFaceName, Math.Abs(lf.lfHeight), style, GraphicsUnit.Pixel))
			{
				// Measures within the rectangle's width with unlimited height, so word-broken text
				// can grow downward.
				Size size = TextRenderer.MeasureText(g, text, font, new Size(rect.Width, int.MaxValue), flags);
				if ((format & DT_CALCRECT) == 0)
					TextRenderer.DrawText(g, text, font, rect.ToRectangle(), ColorTranslator.FromWin32(dc.TextColor), flags);
				else
				{
					// With DT_CALCRECT nothing is drawn and the rectangle takes the measured size:
					// a 57 x 15 result with left 10 and top 5 gives right 67 and bottom 20.
					rect.right = rect.left + size.Width;
					rect.bottom = rect.top + size.Height;
				}
				// Returns the text height, as the native function does on success.
				return size.Height;
			}
		}

		[DllImport("user32.dll", EntryPoint = "DrawEdge")]
		private static extern bool DrawEdgeN(IntPtr hdc, ref RECT rect, DrawEdgeType edge, DrawEdgeFlags flags);
		/// <summary>
		/// Without user32, while a control prints itself, ControlPaint draws the edge (its
		/// Border3DStyle and Border3DSide are the EDGE_ and BF_ values) on the Graphics behind hdc.
		/// </summary>
		internal static bool DrawEdge(IntPtr hdc, ref RECT rect, DrawEdgeType edge, DrawEdgeFlags flags)
		{
			if (s_native)
				return DrawEdgeN(hdc, ref rect, edge, flags);
			// Returns false without drawing when no control is printing itself.
			if (!t_printing)
				return false;
			using (Graphics g = Graphics.FromHdc(hdc))
				ControlPaint.DrawBorder3D(g, rect.ToRectangle(), (Border3DStyle)edge, (Border3DSide)flags);
			return true;
		}

		[DllImport("user32.dll", EntryPoint = "DrawFrameControl")]
		private static extern bool DrawFrameControlN(IntPtr hdc, ref RECT rect, uint type, uint state);
		/// <summary>
		/// Without user32, while a control prints itself, ControlPaint draws the check box, radio
		/// button (DFC_BUTTON) or scroll arrow (DFC_SCROLL) on the Graphics behind hdc; DFCS_CHECKED,
		/// INACTIVE, PUSHED and FLAT are the ButtonState values.
		/// </summary>
		internal static bool DrawFrameControl(IntPtr hdc, ref RECT rect, uint type, uint state)
		{
			if (s_native)
				return DrawFrameControlN(hdc, ref rect, type, state);
			// && binds tighter than ||, so the call fails for a type other than Button or
			// DFC_SCROLL, and also whenever no control is printing itself.
			if (type != (uint)ControlType.Button && type != DFC_SCROLL || !t_printing)
				return false;
			// Masking with ButtonState.All keeps only the checked, inactive, pushed and flat bits.
			ButtonState buttonState = (ButtonState)(state & (uint)ButtonState.All);
			using (Graphics g = Graphics.FromHdc(hdc))
				if (type == DFC_SCROLL)
					ControlPaint.DrawScrollButton(g, rect.ToRectangle(), (ScrollButton)(state & 3), buttonState);
				else if ((state & DFCS_BUTTONRADIO) != 0)
					ControlPaint.DrawRadioButton(g, rect.ToRectangle(), buttonState);
				else
					ControlPaint.DrawCheckBox(g, rect.ToRectangle(), buttonState);
			return true;
		}

		internal static bool DrawFrameControl(IntPtr hdc, ref RECT rect, ControlType type, MenuArrowState state)
		{
			// Casts the enum arguments to the uint overload.
			return DrawFrameControl(hdc, ref rect, (uint)type, (uint)state);
		}

		internal static bool DrawFrameControl(IntPtr hdc, ref RECT rect, ControlType type, uint state)
		{
			return DrawFrameControl(hdc, ref rect, (uint)type, state);
		}

		[DllImport("user32.dll", EntryPoint = "DrawFocusRect")]
		private static extern bool DrawFocusRectN(IntPtr hdc, ref RECT rect);
		internal static bool DrawFocusRect(IntPtr hdc, ref RECT rect)
		{
			// Off Windows no focus rectangle is drawn and false is returned.
			return s_native && DrawFocusRectN(hdc, ref rect);
		}

		[DllImport("user32.dll", EntryPoint = "FillRect")]
		private static extern int FillRectN(IntPtr hdc, ref RECT rect, IntPtr brush);
		/// <summary>Without user32, while a control prints itself, a brush from CreateSolidBrush fills on the Graphics behind hdc.</summary>
		internal static int FillRect(IntPtr hdc, ref RECT rect, IntPtr brush)
		{
			// Converted before the call so the lambda gets a Rectangle rather than the ref
			// parameter, which a lambda cannot capture.
			Rectangle r = rect.ToRectangle();
			return s_native ? FillRectN(hdc, ref rect, brush) : DrawWithBrush(hdc, brush, (g, b) => g.FillRectangle(b, r));
		}

		[DllImport("user32.dll", EntryPoint = "FrameRect")]
		private static extern int FrameRectN(IntPtr hdc, ref RECT rect, IntPtr brush);
		/// <summary>Without user32, while a control prints itself, a brush from CreateSolidBrush draws the one-pixel frame on the Graphics behind hdc.</summary>
		internal static int FrameRect(IntPtr hdc, ref RECT rect, IntPtr brush)
		{
			// One pixel narrower and shorter because DrawRectangle covers width + 1 pixels: with
			// left 0 and right 10 the frame covers pixels 0 to 9, inside the RECT.
			Rectangle r = new Rectangle(rect.left, rect.top, rect.Width - 1, rect.Height - 1);
			// The brush is wrapped in a one-pixel pen for the outline.
			return s_native ? FrameRectN(hdc, ref rect, brush) : DrawWithBrush(hdc, brush, (g, b) => { using (Pen pen = new Pen(b)) g.DrawRectangle(pen, r); });
		}

		// gdi32: device contexts

		[DllImport("gdi32.dll", EntryPoint = "CreateIC", CharSet = CharSet.Auto)]
		private static extern IntPtr CreateICN(string driver, string device, IntPtr output, IntPtr initData);
		internal static IntPtr CreateIC(string driver, string device, IntPtr output, IntPtr initData)
		{
			// Off Windows there are no information contexts; the result is IntPtr.Zero.
			return s_native ? CreateICN(driver, device, output, initData) : IntPtr.Zero;
		}

		internal static IntPtr CreateIC(string driver, IntPtr device, IntPtr output, IntPtr initData)
		{
			return CreateIC(driver, null, output, initData);
		}

		[DllImport("gdi32.dll", EntryPoint = "CreateCompatibleDC")]
		private static extern IntPtr CreateCompatibleDCN(IntPtr hdc);
		internal static IntPtr CreateCompatibleDC(IntPtr hdc)
		{
			// Off Windows no memory device context is made, so BitBlt into one is also skipped.
			return s_native ? CreateCompatibleDCN(hdc) : IntPtr.Zero;
		}

		[DllImport("gdi32.dll", EntryPoint = "DeleteDC")]
		private static extern bool DeleteDCN(IntPtr hdc);
		internal static bool DeleteDC(IntPtr hdc)
		{
			return s_native && DeleteDCN(hdc);
		}

		[DllImport("gdi32.dll", EntryPoint = "GetDeviceCaps")]
		private static extern int GetDeviceCapsN(IntPtr hdc, int index);
		/// <summary>
		/// Without gdi32 the screen's resolution and size answer LOGPIXELSX/Y, HORZRES/VERTRES
		/// (and their DESKTOP forms) and HORZSIZE/VERTSIZE (in millimetres); other capabilities are 0.
		/// </summary>
		internal static int GetDeviceCaps(IntPtr hdc, int index)
		{
			if (s_native)
				return GetDeviceCapsN(hdc, index);
			switch ((DeviceCap)index)
			{
				case DeviceCap.LOGPIXELSX:
				case DeviceCap.LOGPIXELSY:
					// The DPI of the screen Graphics, whatever hdc is.
					using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
						return (int)(index == LOGPIXELSX ? g.DpiX : g.DpiY);
				case DeviceCap.HORZRES:
				case DeviceCap.DESKTOPHORZRES:
					// The primary screen's size in pixels, for both the HORZRES and DESKTOPHORZRES
					// indexes.
					return Screen.PrimaryScreen.Bounds.Width;
				case DeviceCap.VERTRES:
				case DeviceCap.DESKTOPVERTRES:
					return Screen.PrimaryScreen.Bounds.Height;
				case DeviceCap.HORZSIZE:
					// Pixels over DPI times 25.4: 1920 pixels at 96 dpi gives 1920 * 25.4 / 96 =
					// 508 mm.
					return (int)Math.Round(Screen.PrimaryScreen.Bounds.Width * 25.4 / GetDeviceCaps(hdc, LOGPIXELSX));
				case DeviceCap.VERTSIZE:
					return (int)Math.Round(Screen.PrimaryScreen.Bounds.Height * 25.4 / GetDeviceCaps(hdc, LOGPIXELSY));
				default:
					return 0;
			}
		}

		[DllImport("gdi32.dll", EntryPoint = "SelectObject")]
		private static extern IntPtr SelectObjectN(IntPtr hdc, IntPtr obj);
		/// <summary>Without gdi32 a brush, pen or font of NewObject is kept as that of hdc, and the one it replaces is returned.</summary>
		internal static IntPtr SelectObject(IntPtr hdc, IntPtr obj)
		{
			if (s_native)
				return SelectObjectN(hdc, obj);
			object value;
			// An unknown handle, including IntPtr.Zero, changes nothing and returns IntPtr.Zero.
			if (!s_objects.TryGetValue(obj, out value))
				return IntPtr.Zero;
			DcState dc = DcOf(hdc);
			// The slot follows the object's type: a Brush, a Pen, or else the font slot, which
			// holds LOGFONTs.
			IntPtr old = value is Brush ? dc.Brush : value is Pen ? dc.Pen : dc.Font;
			if (value is Brush)
				dc.Brush = obj;
			else if (value is Pen)
				dc.Pen = obj;
			else
				dc.Font = obj;
			// The handle it replaced, or IntPtr.Zero the first time a slot is filled; passing that
			// IntPtr.Zero back changes nothing.
			return old;
		}

		[DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
		private static extern bool DeleteObjectN(IntPtr obj);
		internal static bool DeleteObject(IntPtr obj)
		{
			if (s_native)
				return DeleteObjectN(obj);
			object value;
			// Unknown or already deleted handles give false. A DcState may still hold the number,
			// but ObjectOf then finds nothing, so drawing with it does nothing.
			if (!s_objects.TryRemove(obj, out value))
				return false;
			if (value is IDisposable)
				((IDisposable)value).Dispose();
			return true;
		}

		[DllImport("gdi32.dll", EntryPoint = "GetStockObject")]
		private static extern IntPtr GetStockObjectN(int index);
		internal static IntPtr GetStockObject(int index)
		{
			// No stock objects off Windows; IntPtr.Zero comes back.
			return s_native ? GetStockObjectN(index) : IntPtr.Zero;
		}

		[DllImport("gdi32.dll", EntryPoint = "CreateFontIndirect", CharSet = CharSet.Auto)]
		private static extern IntPtr CreateFontIndirectN([In] LOGFONT lf);
		internal static IntPtr CreateFontIndirect(LOGFONT lf)
		{
			// Off Windows the LOGFONT itself becomes the font object that DrawText reads.
			return s_native ? CreateFontIndirectN(lf) : NewObject(lf);
		}

		[DllImport("gdi32.dll", EntryPoint = "CreatePen")]
		private static extern IntPtr CreatePenN(int style, int width, int color);
		internal static IntPtr CreatePen(int style, int width, int color)
		{
			// style is not read; the pen is solid, in the given width and colour.
			return s_native ? CreatePenN(style, width, color) : NewObject(new Pen(ColorTranslator.FromWin32(color), width));
		}

		[DllImport("gdi32.dll", EntryPoint = "ExtCreatePen")]
		private static extern IntPtr ExtCreatePenN(int style, int width, ref LOGBRUSH brush, int count, int[] styles);
		internal static IntPtr ExtCreatePen(int style, int width, ref LOGBRUSH brush, int count, int[] styles)
		{
			// Off Windows no extended pen exists; IntPtr.Zero comes back, which SelectObject
			// ignores.
			return s_native ? ExtCreatePenN(style, width, ref brush, count, styles) : IntPtr.Zero;
		}

		[DllImport("gdi32.dll", EntryPoint = "ExtCreatePen")]
		private static extern IntPtr ExtCreatePenN(int style, int width, ref LOGBRUSH brush, int count, IntPtr styles);
		internal static IntPtr ExtCreatePen(int style, int width, ref LOGBRUSH brush, int count, IntPtr styles)
		{
			return s_native ? ExtCreatePenN(style, width, ref brush, count, styles) : IntPtr.Zero;
		}

		[DllImport("gdi32.dll", EntryPoint = "CreateSolidBrush")]
		private static extern IntPtr CreateSolidBrushN(int color);
		internal static IntPtr CreateSolidBrush(int color)
		{
			// A SolidBrush in the COLORREF's colour, kept until DeleteObject.
			return s_native ? CreateSolidBrushN(color) : NewObject(new SolidBrush(ColorTranslator.FromWin32(color)));
		}

		[DllImport("gdi32.dll", EntryPoint = "CreateRectRgn")]
		private static extern IntPtr CreateRectRgnN(int left, int top, int right, int bottom);
		internal static IntPtr CreateRectRgn(int left, int top, int right, int bottom)
		{
			// There are no regions off Windows: the region functions return IntPtr.Zero, and the
			// clip functions below return 0 without changing anything.
			return s_native ? CreateRectRgnN(left, top, right, bottom) : IntPtr.Zero;
		}

		[DllImport("gdi32.dll", EntryPoint = "CreateRectRgnIndirect")]
		private static extern IntPtr CreateRectRgnIndirectN(ref RECT rect);
		internal static IntPtr CreateRectRgnIndirect(ref RECT rect)
		{
			return s_native ? CreateRectRgnIndirectN(ref rect) : IntPtr.Zero;
		}

		[DllImport("gdi32.dll", EntryPoint = "SelectClipRgn")]
		private static extern int SelectClipRgnN(IntPtr hdc, IntPtr rgn);
		internal static int SelectClipRgn(IntPtr hdc, IntPtr rgn)
		{
			return s_native ? SelectClipRgnN(hdc, rgn) : 0;
		}

		[DllImport("gdi32.dll", EntryPoint = "ExtSelectClipRgn")]
		private static extern int ExtSelectClipRgnN(IntPtr hdc, IntPtr rgn, int mode);
		internal static int ExtSelectClipRgn(IntPtr hdc, IntPtr rgn, int mode)
		{
			return s_native ? ExtSelectClipRgnN(hdc, rgn, mode) : 0;
		}

		[DllImport("gdi32.dll", EntryPoint = "GetClipRgn")]
		private static extern int GetClipRgnN(IntPtr hdc, IntPtr rgn);
		internal static int GetClipRgn(IntPtr hdc, IntPtr rgn)
		{
			// Off Windows this returns -1, the native error result.
			return s_native ? GetClipRgnN(hdc, rgn) : -1;
		}

		[DllImport("gdi32.dll", EntryPoint = "FillRgn")]
		private static extern bool FillRgnN(IntPtr hdc, IntPtr rgn, IntPtr brush);
		internal static bool FillRgn(IntPtr hdc, IntPtr rgn, IntPtr brush)
		{
			// Off Windows no region is filled and false is returned.
			return s_native && FillRgnN(hdc, rgn, brush);
		}

		[DllImport("gdi32.dll", EntryPoint = "SetROP2")]
		private static extern int SetROP2N(IntPtr hdc, int mode);
		internal static int SetROP2(IntPtr hdc, int mode)
		{
			return s_native ? SetROP2N(hdc, mode) : 0;
		}

		[DllImport("gdi32.dll", EntryPoint = "SetBkMode")]
		private static extern int SetBkModeN(IntPtr hdc, int mode);
		internal static int SetBkMode(IntPtr hdc, int mode)
		{
			return s_native ? SetBkModeN(hdc, mode) : 0;
		}

		[DllImport("gdi32.dll", EntryPoint = "SetTextColor")]
		private static extern int SetTextColorN(IntPtr hdc, int color);
		/// <summary>Without gdi32 the colour is kept as the text colour of hdc, for DrawText.</summary>
		internal static int SetTextColor(IntPtr hdc, int color)
		{
			// Off Windows the colour is kept for the DrawText fallback, and the previous one (0 at
			// first) is returned.
			if (s_native)
				return SetTextColorN(hdc, color);
			DcState dc = DcOf(hdc);
			int old = dc.TextColor;
			dc.TextColor = color;
			return old;
		}

		[DllImport("gdi32.dll", EntryPoint = "GetTextColor")]
		private static extern int GetTextColorN(IntPtr hdc);
		internal static int GetTextColor(IntPtr hdc)
		{
			return s_native ? GetTextColorN(hdc) : 0;
		}

		[DllImport("gdi32.dll", EntryPoint = "SetStretchBltMode")]
		private static extern int SetStretchBltModeN(IntPtr hdc, int mode);
		internal static int SetStretchBltMode(IntPtr hdc, int mode)
		{
			return s_native ? SetStretchBltModeN(hdc, mode) : 0;
		}

		[DllImport("gdi32.dll", EntryPoint = "StretchDIBits")]
		private static extern int StretchDIBitsN(IntPtr hdc, int xDest, int yDest, int wDest, int hDest,
			int xSrc, int ySrc, int wSrc, int hSrc, IntPtr bits, IntPtr bmi, int usage, int rop);
		internal static int StretchDIBits(IntPtr hdc, int xDest, int yDest, int wDest, int hDest,
			int xSrc, int ySrc, int wSrc, int hSrc, IntPtr bits, IntPtr bmi, int usage, int rop)
		{
			// Off Windows no bits are copied and 0 lines are reported.
			return s_native ? StretchDIBitsN(hdc, xDest, yDest, wDest, hDest, xSrc, ySrc, wSrc, hSrc, bits, bmi, usage, rop) : 0;
		}

		[DllImport("gdi32.dll", EntryPoint = "BitBlt")]
		private static extern bool BitBltN(IntPtr hdc, int x, int y, int w, int h, IntPtr hdcSrc, int xSrc, int ySrc, int rop);
		internal static bool BitBlt(IntPtr hdc, int x, int y, int w, int h, IntPtr hdcSrc, int xSrc, int ySrc, int rop)
		{
			return s_native && BitBltN(hdc, x, y, w, h, hdcSrc, xSrc, ySrc, rop);
		}

		// gdi32: lines, shapes and paths

		[DllImport("gdi32.dll", EntryPoint = "MoveToEx")]
		private static extern bool MoveToExN(IntPtr hdc, int x, int y, ref POINT pt);
		internal static bool MoveToEx(IntPtr hdc, int x, int y, ref POINT pt)
		{
			// Off Windows there is no current position; these line calls return false and draw
			// nothing.
			return s_native && MoveToExN(hdc, x, y, ref pt);
		}

		internal static bool MoveTo(IntPtr hdc, int x, int y)
		{
			// A MoveToEx whose previous position is discarded.
			POINT pt = new POINT();
			return MoveToEx(hdc, x, y, ref pt);
		}

		[DllImport("gdi32.dll", EntryPoint = "LineTo")]
		private static extern bool LineToN(IntPtr hdc, int x, int y);
		internal static bool LineTo(IntPtr hdc, int x, int y)
		{
			return s_native && LineToN(hdc, x, y);
		}

		[DllImport("gdi32.dll", EntryPoint = "Arc")]
		private static extern bool ArcN(IntPtr hdc, int left, int top, int right, int bottom, int xStart, int yStart, int xEnd, int yEnd);
		internal static bool Arc(IntPtr hdc, int left, int top, int right, int bottom, int xStart, int yStart, int xEnd, int yEnd)
		{
			return s_native && ArcN(hdc, left, top, right, bottom, xStart, yStart, xEnd, yEnd);
		}

		[DllImport("gdi32.dll", EntryPoint = "ArcTo")]
		private static extern bool ArcToN(IntPtr hdc, int left, int top, int right, int bottom, int xStart, int yStart, int xEnd, int yEnd);
		internal static bool ArcTo(IntPtr hdc, int left, int top, int right, int bottom, int xStart, int yStart, int xEnd, int yEnd)
		{
			return s_native && ArcToN(hdc, left, top, right, bottom, xStart, yStart, xEnd, yEnd);
		}

		[DllImport("gdi32.dll", EntryPoint = "Rectangle")]
		private static extern bool RectangleN(IntPtr hdc, int left, int top, int right, int bottom);
		internal static bool Rectangle(IntPtr hdc, int left, int top, int right, int bottom)
		{
			// Off Windows this draws only while a control prints itself, with the brush and pen
			// selected into hdc.
			return s_native ? RectangleN(hdc, left, top, right, bottom) : DrawShape(hdc, false, left, top, right, bottom);
		}

		[DllImport("gdi32.dll", EntryPoint = "Ellipse")]
		private static extern bool EllipseN(IntPtr hdc, int left, int top, int right, int bottom);
		internal static bool Ellipse(IntPtr hdc, int left, int top, int right, int bottom)
		{
			return s_native ? EllipseN(hdc, left, top, right, bottom) : DrawShape(hdc, true, left, top, right, bottom);
		}

		[DllImport("gdi32.dll", EntryPoint = "Polygon")]
		private static extern bool PolygonN(IntPtr hdc, POINT[] points, int count);
		internal static bool Polygon(IntPtr hdc, POINT[] points, int count)
		{
			// Off Windows polygons are not drawn and false is returned.
			return s_native && PolygonN(hdc, points, count);
		}

		[DllImport("gdi32.dll", EntryPoint = "BeginPath")]
		private static extern bool BeginPathN(IntPtr hdc);
		internal static bool BeginPath(IntPtr hdc)
		{
			// Paths exist only on Windows. Off Windows every path call returns false, and
			// PathToRegion returns IntPtr.Zero.
			return s_native && BeginPathN(hdc);
		}

		[DllImport("gdi32.dll", EntryPoint = "EndPath")]
		private static extern bool EndPathN(IntPtr hdc);
		internal static bool EndPath(IntPtr hdc)
		{
			return s_native && EndPathN(hdc);
		}

		[DllImport("gdi32.dll", EntryPoint = "CloseFigure")]
		private static extern bool CloseFigureN(IntPtr hdc);
		internal static bool CloseFigure(IntPtr hdc)
		{
			return s_native && CloseFigureN(hdc);
		}

		[DllImport("gdi32.dll", EntryPoint = "StrokePath")]
		private static extern bool StrokePathN(IntPtr hdc);
		internal static bool StrokePath(IntPtr hdc)
		{
			return s_native && StrokePathN(hdc);
		}

		[DllImport("gdi32.dll", EntryPoint = "PathToRegion")]
		private static extern IntPtr PathToRegionN(IntPtr hdc);
		internal static IntPtr PathToRegion(IntPtr hdc)
		{
			return s_native ? PathToRegionN(hdc) : IntPtr.Zero;
		}

		// gdi32: text and fonts

		[DllImport("gdi32.dll", EntryPoint = "ExtTextOut", CharSet = CharSet.Unicode)]
		private static extern unsafe bool ExtTextOutN(IntPtr hdc, int x, int y, uint options, RECT* rect, string text, int count, int* dx);
		internal static unsafe bool ExtTextOut(IntPtr hdc, int x, int y, uint options, RECT* rect, string text, int count, int* dx)
		{
			// Off Windows no text is drawn and false is returned.
			return s_native && ExtTextOutN(hdc, x, y, options, rect, text, count, dx);
		}

		[DllImport("gdi32.dll", EntryPoint = "GetTextExtentPoint32", CharSet = CharSet.Unicode)]
		private static extern bool GetTextExtentPoint32N(IntPtr hdc, string text, int count, ref Size size);
		internal static bool GetTextExtentPoint32(IntPtr hdc, string text, int count, ref Size size)
		{
			return s_native && GetTextExtentPoint32N(hdc, text, count, ref size);
		}

		[DllImport("gdi32.dll", EntryPoint = "GetTextExtentExPoint", CharSet = CharSet.Unicode)]
		private static extern unsafe bool GetTextExtentExPointN(IntPtr hdc, string text, int count, int maxExtent, out int fit, int* dx, ref Size size);
		internal static unsafe bool GetTextExtentExPoint(IntPtr hdc, string text, int count, int maxExtent, out int fit, int* dx, ref Size size)
		{
			if (s_native)
				return GetTextExtentExPointN(hdc, text, count, maxExtent, out fit, dx, ref size);
			// Off Windows fit is set to 0 because an out parameter must be assigned, and dx and
			// size are left unwritten.
			fit = 0;
			return false;
		}

		[DllImport("gdi32.dll", EntryPoint = "GetTextMetrics", CharSet = CharSet.Unicode)]
		private static extern bool GetTextMetricsN(IntPtr hdc, ref TEXTMETRIC tm);
		internal static bool GetTextMetrics(IntPtr hdc, ref TEXTMETRIC tm)
		{
			return s_native && GetTextMetricsN(hdc, ref tm);
		}

		[DllImport("gdi32.dll", EntryPoint = "GetOutlineTextMetrics", CharSet = CharSet.Unicode)]
		private static extern int GetOutlineTextMetricsN(IntPtr hdc, int size, ref OUTLINETEXTMETRIC otm);
		internal static int GetOutlineTextMetrics(IntPtr hdc, int size, ref OUTLINETEXTMETRIC otm)
		{
			return s_native ? GetOutlineTextMetricsN(hdc, size, ref otm) : 0;
		}

		internal static int GetOutlineTextMetrics(IntPtr hdc, ref OUTLINETEXTMETRIC otm)
		{
			// Sets the size field the native call needs, then uses that size as the buffer length.
			otm.otmSize = Marshal.SizeOf(typeof(OUTLINETEXTMETRIC));
			return GetOutlineTextMetrics(hdc, otm.otmSize, ref otm);
		}

		[DllImport("gdi32.dll", EntryPoint = "GetCharWidth32", CharSet = CharSet.Unicode)]
		private static extern bool GetCharWidth32N(IntPtr hdc, uint first, uint last, int[] widths);
		internal static bool GetCharWidth32(IntPtr hdc, uint first, uint last, int[] widths)
		{
			return s_native && GetCharWidth32N(hdc, first, last, widths);
		}

		[DllImport("gdi32.dll", EntryPoint = "GetFontData")]
		private static extern uint GetFontDataN(IntPtr hdc, int table, int offset, byte[] buffer, int length);
		internal static uint GetFontData(IntPtr hdc, int table, int offset, byte[] buffer, int length)
		{
			// Off Windows no font bytes are read and GDI_ERROR comes back.
			return s_native ? GetFontDataN(hdc, table, offset, buffer, length) : GDI_ERROR;
		}

		// gdi32: metafiles

		[DllImport("gdi32.dll", EntryPoint = "GdiComment")]
		private static extern bool GdiCommentN(IntPtr hdc, uint size, byte[] data);
		internal static bool GdiComment(IntPtr hdc, uint size, byte[] data)
		{
			// Off Windows no comment record is written and false is returned.
			return s_native && GdiCommentN(hdc, size, data);
		}

		[DllImport("gdi32.dll", EntryPoint = "GetEnhMetaFileBits")]
		private static extern uint GetEnhMetaFileBitsN(IntPtr hemf, uint size, IntPtr buffer);
		internal static uint GetEnhMetaFileBits(IntPtr hemf, uint size, IntPtr buffer)
		{
			// Off Windows no metafile bytes are returned, so the size query reads 0.
			return s_native ? GetEnhMetaFileBitsN(hemf, size, buffer) : 0;
		}

		[DllImport("gdi32.dll", EntryPoint = "GetEnhMetaFileBits")]
		private static extern uint GetEnhMetaFileBitsN(IntPtr hemf, uint size, byte[] buffer);
		internal static uint GetEnhMetaFileBits(IntPtr hemf, uint size, byte[] buffer)
		{
			return s_native ? GetEnhMetaFileBitsN(hemf, size, buffer) : 0;
		}

		[DllImport("gdi32.dll", EntryPoint = "DeleteEnhMetaFile")]
		private static extern bool DeleteEnhMetaFileN(IntPtr hemf);
		internal static bool DeleteEnhMetaFile(IntPtr hemf)
		{
			return s_native && DeleteEnhMetaFileN(hemf);
		}

		[DllImport("gdi32.dll", EntryPoint = "GetMetaFileBitsEx")]
		private static extern uint GetMetaFileBitsExN(IntPtr hmf, uint size, IntPtr buffer);
		internal static uint GetMetaFileBitsEx(IntPtr hmf, uint size, IntPtr buffer)
		{
			return s_native ? GetMetaFileBitsExN(hmf, size, buffer) : 0;
		}

		[DllImport("gdi32.dll", EntryPoint = "GetMetaFileBitsEx")]
		private static extern uint GetMetaFileBitsExN(IntPtr hmf, uint size, byte[] buffer);
		internal static uint GetMetaFileBitsEx(IntPtr hmf, uint size, byte[] buffer)
		{
			return s_native ? GetMetaFileBitsExN(hmf, size, buffer) : 0;
		}

		[DllImport("gdi32.dll", EntryPoint = "DeleteMetaFile")]
		private static extern bool DeleteMetaFileN(IntPtr hmf);
		internal static bool DeleteMetaFile(IntPtr hmf)
		{
			return s_native && DeleteMetaFileN(hmf);
		}

		// winspool: printers

		[DllImport("winspool.drv", EntryPoint = "EnumPrinters", CharSet = CharSet.Auto, SetLastError = true)]
		private static extern bool EnumPrintersN(int flags, string name, int level, IntPtr buffer, int size, out int needed, out int returned);
		internal static bool EnumPrinters(int flags, string name, int level, IntPtr buffer, int size, out int needed, out int returned)
		{
			if (s_native)
				return EnumPrintersN(flags, name, level, buffer, size, out needed, out returned);
			// Out parameters must be assigned; both are 0, so no printer is reported.
			needed = returned = 0;
			return false;
		}

		[DllImport("winspool.drv", EntryPoint = "GetPrinter", CharSet = CharSet.Auto, SetLastError = true)]
		private static extern bool GetPrinterN(IntPtr printer, int level, IntPtr buffer, int size, ref int needed);
		internal static bool GetPrinter(IntPtr printer, int level, IntPtr buffer, int size, ref int needed)
		{
			return s_native && GetPrinterN(printer, level, buffer, size, ref needed);
		}

		[DllImport("winspool.drv", EntryPoint = "DeviceCapabilities", CharSet = CharSet.Auto)]
		private static extern int DeviceCapabilitiesN(string device, string port, int capability, IntPtr output, IntPtr devMode);
		internal static int DeviceCapabilities(string device, string port, int capability, IntPtr output, IntPtr devMode)
		{
			// Off Windows this returns -1, the native failure result.
			return s_native ? DeviceCapabilitiesN(device, port, capability, output, devMode) : -1;
		}

		/// <summary>
		/// Without winspool the default printer of System.Drawing.Printing.
		/// </summary>
		[DllImport("winspool.drv", EntryPoint = "GetDefaultPrinter", CharSet = CharSet.Auto, SetLastError = true)]
		private static extern bool GetDefaultPrinterN(System.Text.StringBuilder buffer, ref int size);
		internal static string GetDefaultPrinter()
		{
			// Off Windows the name comes from System.Drawing.Printing's default PrinterSettings.
			if (!s_native)
				return new PrinterSettings().PrinterName;
			int size = 0;
			// The first call, with no buffer, fails on purpose and sets size to the number of
			// characters needed, terminator included.
			GetDefaultPrinterN(null, ref size);
			// The buffer gets one extra character of room over the reported size.
			System.Text.StringBuilder sb = new System.Text.StringBuilder(size + 1);
			// A failing second call gives null.
			return GetDefaultPrinterN(sb, ref size) ? sb.ToString() : null;
		}

		// kernel32, ntdll, ole32, dwmapi, shell32

		[DllImport("kernel32.dll", EntryPoint = "GetLocaleInfo", CharSet = CharSet.Unicode)]
		private static extern int GetLocaleInfoN(LOCALE locale, int lcType, string data, int size);
		/// <summary>
		/// Without kernel32 the current region answers LOCALE_IPAPERSIZE (4106: "9" for A4 where
		/// the region is metric, "1" for letter) and LOCALE_SABBREVCTRYNAME (7). Like the native
		/// function, it returns the length with the terminator and fills <paramref name="data"/>
		/// when <paramref name="size"/> is not 0.
		/// </summary>
		internal static unsafe int GetLocaleInfo(LOCALE locale, int lcType, string data, int size)
		{
			if (s_native)
				return GetLocaleInfoN(locale, lcType, data, size);
			RegionInfo region = RegionInfo.CurrentRegion;
			// Only these two types are answered; any other lcType returns 0, the native failure
			// value.
			string value = lcType == 4106 ? (region.IsMetric ? "9" : "1") : lcType == 7 ? region.ThreeLetterWindowsRegionName : null;
			if (value == null)
				return 0;
			// A size of 0 asks only for the length: for "9" that is 2, the terminator included.
			if (size == 0)
				return value.Length + 1;
			// A buffer that is too small gives 0: size 1 for "9" fails, and so does data shorter
			// than size.
			if (size < value.Length + 1 || data == null || data.Length < size)
				return 0;
			// Writes into the caller's string in place, so data has to be a string the caller made
			// for this purpose, such as new string('\0', n).
			fixed (char* p = data)
			{
				for (int i = 0; i < value.Length; i++)
					p[i] = value[i];
				p[value.Length] = '\0';
			}
			return value.Length + 1;
		}

		/// <summary>
		/// The locale value as a string (e.g. LOCALE_IMEASURE: "0" metric, "1" U.S.); without
		/// kernel32 LOCALE_IMEASURE comes from the current region.
		/// </summary>
		internal static string GetLocaleInfo(LOCALE locale, uint lcType)
		{
			// Off Windows LOCALE_IMEASURE is "0" for a metric region and "1" otherwise; any other
			// type gives an empty string.
			if (!s_native)
				return lcType == (uint)LOCALE_INFO_FLAGS.LOCALE_IMEASURE ? (RegionInfo.CurrentRegion.IsMetric ? "0" : "1") : string.Empty;
			// The first call, with no buffer, returns the length with the terminator, and the
			// string of nulls is built to that length.
			string data = new string('\0', GetLocaleInfoN(locale, (int)lcType, null, 0));
			// The native function writes the value into the string it was given.
			GetLocaleInfoN(locale, (int)lcType, data, data.Length);
			// Removes the terminator and any unused nulls.
			return data.TrimEnd('\0');
		}

		[DllImport("kernel32.dll", EntryPoint = "LoadLibrary", CharSet = CharSet.Auto, SetLastError = true)]
		private static extern IntPtr LoadLibraryN(string fileName);
		internal static IntPtr LoadLibrary(string fileName)
		{
			// Off Windows nothing is loaded and IntPtr.Zero comes back.
			return s_native ? LoadLibraryN(fileName) : IntPtr.Zero;
		}

		[DllImport("ntdll.dll", EntryPoint = "RtlGetVersion")]
		private static extern int RtlGetVersionN(ref OSVERSIONINFOEX info);
		internal static int RtlGetVersion(ref OSVERSIONINFOEX info)
		{
			// Off Windows this returns -1, a nonzero status that callers read as failure.
			return s_native ? RtlGetVersionN(ref info) : -1;
		}

		[DllImport("ole32.dll", EntryPoint = "CreateILockBytesOnHGlobal")]
		private static extern int CreateILockBytesOnHGlobalN(IntPtr hGlobal, bool deleteOnRelease, ref IntPtr lockBytes);
		internal static int CreateILockBytesOnHGlobal(IntPtr hGlobal, bool deleteOnRelease, ref IntPtr lockBytes)
		{
			// Off Windows there is no compound storage; E_NOTIMPL comes back and lockBytes keeps
			// its value.
			return s_native ? CreateILockBytesOnHGlobalN(hGlobal, deleteOnRelease, ref lockBytes) : E_NOTIMPL;
		}

		[DllImport("ole32.dll", EntryPoint = "StgCreateDocfileOnILockBytes")]
		private static extern int StgCreateDocfileOnILockBytesN(IntPtr lockBytes, int mode, int reserved, ref IntPtr storage);
		internal static int StgCreateDocfileOnILockBytes(IntPtr lockBytes, int mode, int reserved, ref IntPtr storage)
		{
			return s_native ? StgCreateDocfileOnILockBytesN(lockBytes, mode, reserved, ref storage) : E_NOTIMPL;
		}

		[DllImport("dwmapi.dll", EntryPoint = "DwmIsCompositionEnabled")]
		private static extern int DwmIsCompositionEnabledN(out bool enabled);
		internal static bool DwmIsCompositionEnabled()
		{
			bool enabled;
			// Before major version 6 the check stops before dwmapi is called. Composition counts
			// as enabled only when the call succeeds (returns 0) and sets enabled.
			return s_native && Environment.OSVersion.Version.Major >= 6 && DwmIsCompositionEnabledN(out enabled) == 0 && enabled;
		}

		[DllImport("shell32.dll", EntryPoint = "ShellExecute", CharSet = CharSet.Auto)]
		private static extern IntPtr ShellExecuteN(IntPtr hWnd, string operation, string file, string parameters, string directory, int showCmd);
		/// <summary>
		/// Without shell32 the file is started through Process.Start with the shell; the result is
		/// above 32 on success, as with the native function.
		/// </summary>
		internal static IntPtr ShellExecute(IntPtr hWnd, string operation, string file, string parameters, string directory, int showCmd)
		{
			if (s_native)
				return ShellExecuteN(hWnd, operation, file, parameters, directory, showCmd);
			try
			{
				// A null parameters or directory becomes an empty string; a non-empty operation
				// becomes the Verb. hWnd and showCmd are not used.
				ProcessStartInfo psi = new ProcessStartInfo(file, parameters ?? string.Empty) { UseShellExecute = true, WorkingDirectory = directory ?? string.Empty };
				if (!string.IsNullOrEmpty(operation))
					psi.Verb = operation;
				Process.Start(psi);
				// 33 is the smallest value above 32, the native success threshold.
				return new IntPtr(33);
			}
			catch (Exception)
			{
				// Any exception from starting the process gives IntPtr.Zero, which callers read as
				// failure.
				return IntPtr.Zero;
			}
		}

		#endregion
	}
}
