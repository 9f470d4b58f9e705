/*
 * Translates a Windows metafile into calls on abstract drawing methods that a derived class
 * implements, and uses a reference device context to reproduce GDI coordinate mapping. Render
 * picks that DC and normalises the input through ConvertToEmf: EMF is kept as is, EMF+ is kept
 * when parsing is on, and anything else is re-recorded as EMF-only. It then switches the DC to
 * advanced graphics mode and enumerates the records into MetafileCallback. Handlers read each
 * record body with a BinaryReader, look objects up in _table (EMF+ ids), _gdiHandles or the shared
 * stock table, swap m_pen and m_brush around one output call, and invoke the Emf* methods. Every
 * coordinate passes through ConvertPoint: EMF+ world transform, page unit, the DC's LPtoDP
 * mapping, then pixels to 1/72-inch points scaled by XFactor and YFactor. The nested ClipRegion
 * tracks clipping, and MetaFont turns LOGFONT or EMF+ font data into GDI+ fonts.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace C1.Util
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public  abstract partial class MetafileConverterBase : IDisposable
	{
		#region Win API Extern

        /// <summary>
        /// These GDI32 imports all act on _hdcXform, the reference DC that replays the metafile's
        /// mapping records. SaveDC and RestoreDC let the DC itself hold the text state that
        /// EmfPlusSaveRestoreDC pushes into it before saving.
        /// </summary>
        [DllImport("GDI32.DLL", EntryPoint = "SaveDC")]
        static extern IntPtr SaveDC(IntPtr hdc);

        [DllImport("GDI32.DLL", EntryPoint = "RestoreDC")]
        static extern IntPtr RestoreDC(IntPtr hdc, int nSavedDC);

        /// <summary>
        /// After RestoreDC these getters read back the alignment and colours the DC restored, so
        /// m_textAlign, m_textBrush and m_bkBrush follow the GDI save stack.
        /// </summary>
        [DllImport("GDI32.DLL", EntryPoint = "GetTextAlign")]
        static extern int GetTextAlign(IntPtr hdc);
        [DllImport("GDI32.DLL", EntryPoint = "GetTextColor")]
        static extern int GetTextColor(IntPtr hdc);
        [DllImport("GDI32.DLL", EntryPoint = "GetBkColor")]
        static extern int GetBkColor(IntPtr hdc);

        [DllImport("GDI32.DLL", EntryPoint = "SetTextAlign")]
        static extern int SetTextAlign(IntPtr hdc, int ta);
        [DllImport("GDI32.DLL", EntryPoint = "SetTextColor")]
        static extern int SetTextColor(IntPtr hdc, int color);
        [DllImport("GDI32.DLL", EntryPoint = "SetBkColor")]
        static extern int SetBkColor(IntPtr hdc, int color);

        /// <summary>
        /// The six floats are the GDI XFORM fields in order eM11, eM12, eM21, eM22, eDx, eDy, which
        /// is the same order ReadTransform fills and ConvertPoint indexes.
        /// </summary>
        [DllImport("GDI32.DLL", EntryPoint = "SetWorldTransform")]
        static extern IntPtr SetWorldTransform(IntPtr hdc, [MarshalAs(UnmanagedType.LPArray,SizeConst=6)] float[] xform);
        [DllImport("GDI32.DLL", EntryPoint = "ModifyWorldTransform")]
        static extern IntPtr ModifyWorldTransform(IntPtr hdc, [MarshalAs(UnmanagedType.LPArray, SizeConst = 6)] 
           float[] xform, int iMode);

        /// <summary>
        /// World transforms on the DC only take effect in GM_ADVANCED, which Render sets before
        /// enumeration. ConvertPoint queries the mode to decide whether it applies _xform itself.
        /// </summary>
        [DllImport("GDI32.DLL", EntryPoint = "SetGraphicsMode")]
        static extern IntPtr SetGraphicsMode(IntPtr hdc, int iMode);
        [DllImport("GDI32.DLL", EntryPoint = "GetGraphicsMode")]
        static extern int GetGraphicsMode(IntPtr hdc);

        /// <summary>
        /// The trailing IntPtr.Zero is passed where GDI would return the previous extents or
        /// origin, so the old values are not retrieved.
        /// </summary>
        [DllImport("GDI32.DLL", EntryPoint = "ScaleViewportExtEx")]
        static extern IntPtr ScaleViewportExtEx(IntPtr hdc, int nXnum, int nXdenom, int nYnum, int nYdenom, IntPtr lpZero);
        [DllImport("GDI32.DLL", EntryPoint = "ScaleWindowExtEx")]
        static extern IntPtr ScaleWindowExtEx(IntPtr hdc, int nXnum, int nXdenom, int nYnum, int nYdenom, IntPtr lpZero);

        [DllImport("GDI32.DLL", EntryPoint = "SetViewportExtEx")]
        static extern IntPtr SetViewportExtEx(IntPtr hdc, int nX, int nY, IntPtr lpZero);
        [DllImport("GDI32.DLL", EntryPoint = "SetWindowExtEx")]
        static extern IntPtr SetWindowExtEx(IntPtr hdc, int nX, int nY, IntPtr lpZero);
        [DllImport("GDI32.DLL", EntryPoint = "SetViewportOrgEx")]
        static extern IntPtr SetViewportOrgEx(IntPtr hdc, int nX, int nY, IntPtr lpZero);
        [DllImport("GDI32.DLL", EntryPoint = "SetWindowOrgEx")]
        static extern IntPtr SetWindowOrgEx(IntPtr hdc, int nX, int nY, IntPtr lpZero);
        [DllImport("GDI32.DLL", EntryPoint = "SetMapMode")]
        static extern IntPtr SetMapMode(IntPtr hdc, int nMapMode);

        /// <summary>
        /// Converts one logical point to device units in place, using the DC's current map mode,
        /// window, viewport and (in advanced mode) world transform.
        /// </summary>
        [DllImport("GDI32.DLL", EntryPoint = "LPtoDP")]
        static extern IntPtr LPtoDP(IntPtr hdc, ref Point lpPoint, int nCount);

        /// <summary>
        /// Managed copy of the GDI LOGFONT layout. MetaFont fills it from an EMF font record and
        /// hands it to Font.FromLogFont, so field order and sizes must match the native struct.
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

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=32)]
            internal string lfFaceName;

            /// <summary>
            /// Face names hold at most 32 UTF-16 characters, so MetaFont reads LF_FACESIZE * 2
            /// bytes for the name.
            /// </summary>
            internal const int LF_FACESIZE = 32;
        }

		#endregion
		#region Constants, etc.
		#region Used Windos API constants

		/// <summary>
		/// ExtTextOut option bits. The text handlers test and set ETO_OPAQUE and ETO_CLIPPED in
		/// fopt, and EmfSmallTextOut also reads ETO_NO_RECT and ETO_SMALL_CHARS to decide what
		/// follows in the record.
		/// </summary>
		protected const int ETO_OPAQUE = 0x0002;
		protected const int ETO_CLIPPED = 0x0004;
		protected const int ETO_NO_RECT = 0x0100;
		protected const int ETO_SMALL_CHARS = 0x0200;
		protected const int ETO_PDY = 0x2000;
		protected const int ETO_GLYPH_INDEX = 0x0010;
		protected const int ETO_RTLREADING = 0x0080;
		protected const int ETO_NUMERICSLOCAL = 0x0400;
		protected const int ETO_NUMERICSLATIN = 0x0800;
		protected const int ETO_IGNORELANGUAGE = 0x1000;

		protected const int TRANSPARENT = 1;
		protected const int OPAQUE = 2;

		/// <summary>
		/// TA_LEFT and TA_TOP share the value 0, so only the non-zero bits can be tested.
		/// EmfExtTextOut checks TA_UPDATECP to draw from the current position.
		/// </summary>
		protected const int TA_LEFT = 0;
		protected const int TA_TOP = 0;
		protected const int TA_RIGHT = 2;
		protected const int TA_CENTER = 6;
		protected const int TA_BOTTOM = 8;
		protected const int TA_BASELINE = 24;
		protected const int TA_UPDATECP = 1;

        /// <summary>
        /// The low four bits of a GDI pen style select the dash pattern; CreatePen masks them with
        /// PS_STYLE_MASK.
        /// </summary>
        protected const int PS_SOLID = 0;
        protected const int PS_DASH = 1;
        protected const int PS_DOT = 2;
        protected const int PS_DASHDOT = 3;
        protected const int PS_DASHDOTDOT = 4;
        protected const int PS_NULL = 5;
        protected const int PS_USERSTYLE = 7;
        protected const int PS_STYLE_MASK = 15;

        /// <summary>
        /// ReadBrush turns a brush of this style into a transparent SolidBrush.
        /// </summary>
        protected const int BS_NULL = 1;

        /// <summary>
        /// End-cap bits of a pen style. The EMF+ clip handlers also reuse PS_ENDCAP_MASK (0x0F00)
        /// to pull the CombineMode out of bits 8 to 11 of the record flags.
        /// </summary>
        protected const int PS_ENDCAP_ROUND = 0x00000000;
        protected const int PS_ENDCAP_SQUARE = 0x00000100;
        protected const int PS_ENDCAP_FLAT = 0x00000200;
        protected const int PS_ENDCAP_MASK = 0x00000F00;

        /// <summary>
        /// Join bits; PS_JOIN_ROUND is 0, so a style with no join bits gets a round join in
        /// CreatePen.
        /// </summary>
        protected const int PS_JOIN_ROUND = 0x00000000;
        protected const int PS_JOIN_BEVEL = 0x00001000;
        protected const int PS_JOIN_MITER = 0x00002000;
        protected const int PS_JOIN_MASK =  0x0000F000;

        protected const int PS_COSMETIC = 0x00000000;
        protected const int PS_GEOMETRIC = 0x00010000;
        protected const int PS_TYPE_MASK = 0x000F0000;

		/// <summary>
		/// MetaFont treats any lfWeight at or above this value as bold.
		/// </summary>
		protected const int FW_BOLD = 700;

        /// <summary>
        /// Graphics mode values; the text handlers branch on the mode stored in each text record,
        /// and ConvertPoint compares the DC's mode with GM_ADVANCED.
        /// </summary>
        protected const int GM_COMPATIBLE = 1;
        protected const int GM_ADVANCED = 2;

        protected const int AD_COUNTERCLOCKWISE = 1;
        protected const int AD_CLOCKWISE = 2;

        protected const int ALTERNATE = 1;
        protected const int WINDING = 2;

        /// <summary>
        /// Raster operation codes; a handled StretchDIBits record passes its code through to
        /// EmfStretchDIBBits as dwRop.
        /// </summary>
        protected const int SRCCOPY = 0x00CC0020;
        protected const int SRCPAINT = 0x00EE0086;
        protected const int SRCAND = 0x008800C6;
        protected const int SRCINVERT = 0x00660046;
        protected const int SRCERASE = 0x00440328;
        protected const int NOTSRCCOPY = 0x00330008;
        protected const int NOTSRCERASE = 0x001100A6;
        protected const int MERGECOPY = 0x00C000CA;
        protected const int MERGEPAINT = 0x00BB0226;
        protected const int PATCOPY = 0x00F00021;
        protected const int PATPAINT = 0x00FB0A09;
        protected const int PATINVERT = 0x005A0049;
        protected const int DSTINVERT = 0x00550009;
        protected const int BLACKNESS = 0x00000042;
        protected const int WHITENESS = 0x00FF0062;

        //стандартные объекты GDI
        const int WHITE_BRUSH =      0;
        /// <summary>
        /// Stock object indices. GetStockObject keys the shared _sysObjects table by these after
        /// clearing the handle's high bit, so 0x80000004 resolves to index 4.
        /// </summary>
        const int LTGRAY_BRUSH =     1;
        const int GRAY_BRUSH =       2;
        const int DKGRAY_BRUSH =     3 ;
        const int BLACK_BRUSH =      4;
        const int NULL_BRUSH =       5;
        const int HOLLOW_BRUSH =     NULL_BRUSH;
        const int WHITE_PEN =        6;
        const int BLACK_PEN =        7;
        const int NULL_PEN =         8;
        const int OEM_FIXED_FONT =   10;
        const int ANSI_FIXED_FONT =  11;
        const int ANSI_VAR_FONT =    12;
        const int SYSTEM_FONT =      13;
        const int DEVICE_DEFAULT_FONT =   14;
        const int DEFAULT_PALETTE =       15;
        const int SYSTEM_FIXED_FONT =     16;
        const int DEFAULT_GUI_FONT = 17 ;
        const int DC_BRUSH =         18;
        const int DC_PEN =           19;

		#endregion
		#endregion

		#region Private vars

		/// <summary>
		/// GDI object table keyed by handle index. It is created anew at the start of each Render
		/// and cleared at the end, and EmfFillRgn reads brushes from it.
		/// </summary>
		private Dictionary<int, object> _gdiHandles;
		/// <summary>
		/// Stock objects shared by every converter instance; GetStockObject builds the table once
		/// under _sysObjectsLock.
		/// </summary>
		private static Dictionary<int, object> _sysObjects;
		/// <summary>
		/// Created on first use. SaveDC pushes the current clip rectangle here, and the EMF+ image
		/// handlers push and pop around each image so the clip box only lasts for one draw.
		/// </summary>
		private Stack<RectangleF> _clipStack;
		/// <summary>
		/// Pixels per inch used to turn device units into points. Render takes it from the metafile
		/// (0 becomes 96), and an EMF+ header replaces it with the header's logical DPI.
		/// </summary>
		private PointF _dpi;
        private Metafile _meta;
        /// <summary>
        /// Last GDI world transform, as six floats. ConvertPoint applies it by hand only when the
        /// DC is not in advanced mode; otherwise LPtoDP already includes it.
        /// </summary>
        private float[] _xform;
		/// <summary>
		/// Saved copies of _xform, pushed on SaveDC and popped on RestoreDC in step with
		/// _clipStack.
		/// </summary>
		private Stack<float[]> _xformStack;
		private EmfPlusRecordType _previousRecord;
		/// <summary>
		/// EMF+ object table keyed by the 8-bit object id from record flags. EmfPlusObject replaces
		/// an id's entry, and draw records look their pens, brushes, paths, images and fonts up
		/// here.
		/// </summary>
		private Dictionary<int, object> _table;
		private uint _plusSignature;
		private bool _videoContext;
		private bool _dualMode;
		/// <summary>
		/// EMF+ world transform; null stands for identity, so ConvertPoint skips it. Multiply,
		/// rotate, scale and translate records create it on demand.
		/// </summary>
		private Matrix _transform;
		private float _pageScale;
		/// <summary>
		/// Page unit that ConvertUnits scales by; Pixel means no scaling. The EMF+ header switches
		/// it to World, and SetPageTransform records can change it.
		/// </summary>
		private GraphicsUnit _pageUnit;
		/// <summary>
		/// Font selected by the last EMF+ driver-string record whose id was in _table; DrawString
		/// falls back to it when its own id is unknown.
		/// </summary>
		private Font _font;
		/// <summary>
		/// EMF+ Save pushes a clone (or null) of _transform, and Restore pops it back.
		/// </summary>
		private Stack<Matrix> _transformStack;
		private int _textContrast;
		private PointF _renderingOrigin;
		private PixelOffsetMode _pixelOffsetMode;
		private TextRenderingHint _textRenderingHint;
		private InterpolationMode _interpolationMode;
		private CompositingMode _compositingMode;
		private CompositingQuality _compositingQuality;
		private SmoothingMode _smoothingMode;
		private bool _antiAlias;
		private static object _sysObjectsLock = new object();
        /// <summary>
        /// Borrowed handle of the reference DC, valid only while Render runs and reset to
        /// IntPtr.Zero afterwards. Point conversion, font creation and the GDI state records all
        /// depend on it.
        /// </summary>
        private IntPtr _hdcXform;

        #endregion

		#region Protected vars (available in derived class)
		
		/// <summary>
		/// Both text handlers only consult this flag when the record's graphics mode is
		/// GM_ADVANCED.
		/// </summary>
		protected bool m_clipAllStrings = false;
			//Если устанавливается в true,
			//то будет проверяться область m_clipRect на попадание в нее
			//при выводе строки и, если оказывается, что строка лежит полностью
			//за этой областью, то строка не будет прорисована.

		protected ClipRegion m_clipRegion = new ClipRegion();
		/// <summary>
		/// Optional reference DC set by a derived class. When null, Render and ConvertToEmf each
		/// create a temporary ReferenceDC and dispose it when done.
		/// </summary>
		protected ReferenceDC m_refDC;
		/// <summary>
		/// Current GDI font. The text handlers only pass a string to EmfExtTextOut when this is
		/// non-null, and DrawDriverString creates it from _font if still unset.
		/// </summary>
		protected MetaFont m_metaFont;
		/// <summary>
		/// Current pen and brush that the abstract Emf* methods draw with. EMF+ handlers assign
		/// them around a single call and put the old values back afterwards.
		/// </summary>
		protected System.Drawing.Pen m_pen;
		protected Brush m_brush;
		protected int m_textAlign;
		/// <summary>
		/// Text and background brushes; opaque text rectangles are filled with m_bkBrush, and
		/// SaveDC copies both colours into the DC.
		/// </summary>
		protected  SolidBrush m_textBrush;
		protected  SolidBrush m_bkBrush;
		/// <summary>
		/// Current position. Relative EMF+ point lists add their byte offsets to it, and the
		/// poly-to EMF records start from it and move it to their last point.
		/// </summary>
		protected PointF m_currPoint;
		protected int m_stretchBltMode;
		protected bool m_clockWiseArcs;

		#endregion

		/// <summary>
		/// Multipliers applied after the pixel-to-point step in ConvertPoint and ReadDeviceRect, so
		/// a derived class can scale the whole output.
		/// </summary>
		abstract protected float XFactor {get; set;}
		abstract protected float YFactor {get; set;}

		abstract protected void EmfSetFillMode(FillMode mode);
		abstract protected void EmfPathCommand(EmfPlusRecordType recordType);

		abstract protected void EmfGdiComment(RectangleF rc, string comment);
		/// <summary>
		/// pt is the reference point, rc the bounds, rcl the clip or opaque rectangle, lpdx
		/// optional per-character advances, and pscl an optional clip outline taken from
		/// m_clipRegion.
		/// </summary>
		abstract protected void EmfExtTextOut(PointF pt, RectangleF rc, 
			RectangleF rcl, string text, int fOptions, int[]  lpdx, PointF[]  pscl);

		abstract protected void EmfStretchDIBBits(BinaryReader br, IntPtr data,
			RectangleF rcImage, RectangleF rcClip,
			int dwRop, int offBmiSrc, int cbBmiSrc, int offBitsSrc, int cbBitsSrc);

		abstract protected void EmfFillRectangle(RectangleF rc);
		abstract protected void EmfDrawLine(PointF pt1, PointF pt2);
		abstract protected void EmfDrawRectangle(RectangleF rc);
		abstract protected void EmfDrawEllipse(RectangleF rc);
		abstract protected void EmfDrawRoundRectangle(RectangleF rc, SizeF corner);

		/// <summary>
		/// Two forms: EMF+ records give start and sweep angles in degrees, while GDI Arc/Pie/Chord
		/// records give radial end points, routed through EmfPieArc(BinaryReader, ...).
		/// </summary>
		abstract protected void EmfPieArc(RectangleF rc, float startAngle, float sweepAngle, bool pie, bool fill);
		abstract protected void EmfPieArc(RectangleF rc, PointF ptlStart, PointF ptlEnd, bool pie, bool fill);

		/// <summary>
		/// close is true for filled polygons and for DrawLines records whose 0x2000 flag bit is
		/// set.
		/// </summary>
		abstract protected void EmfPolygon(PointF[] points, bool close);
		abstract protected void EmfPolyPolygon(PointF[][] points, bool close);
		abstract protected void EmfPolyBezier(PointF[] points);

		abstract protected void EmfPath(System.Drawing.Drawing2D.GraphicsPath path, bool close);

		abstract protected void EmfDrawImage(RectangleF rc, Image img, GraphicsUnit unit);
		/// <summary>
		/// widthCoeff carries the font scale that EmfPlusDrawString derives from the world
		/// transform (1 when there is none).
		/// </summary>
		abstract protected void EmfDrawString(string text, Font font, Brush brush, RectangleF rc, StringFormat sf, float widthCoeff);

		/// <summary>
		/// Sets the initial EMF+ rendering state; header, page-transform and setting records
		/// overwrite these fields during enumeration.
		/// </summary>
		protected MetafileConverterBase()
		{
			_textContrast = 1000;
			_renderingOrigin = new Point(0, 0);
			_pixelOffsetMode = PixelOffsetMode.None;
			_textRenderingHint = TextRenderingHint.SystemDefault;
			_interpolationMode = InterpolationMode.Default;
			_compositingMode = CompositingMode.SourceCopy;
			_compositingQuality = CompositingQuality.Default;
			_smoothingMode = SmoothingMode.Default;
			_pageUnit = GraphicsUnit.Pixel;
			_pageScale = 1.0f;
		}

		void IDisposable.Dispose()
		{
		}

        #region Rendering

        /// <summary>
        /// Перекодировать metafile
        /// </summary>
        /// <param name="meta">Входной metafile</param>
		public void Render(Metafile meta)
		{
			// Parses EMF+ records by default, so EMF+ metafiles are enumerated as they are instead
			// of being re-recorded as EMF.
			Render(meta, true);
		}

        /// <summary>
        /// Перекодировать metafile
        /// </summary>
        /// <param name="meta">Входной metafile</param>
        /// <param name="parseEmfPlus">Обрабатывать ли EMF+</param>
		public void Render(Metafile meta, bool parseEmfPlus)
		{
			// A derived class's m_refDC is used as it is and not disposed here; otherwise a
			// temporary ReferenceDC lives only for this call.
			if (m_refDC != null)
			{
				this.Render(meta, m_refDC, parseEmfPlus);
				return;
			}
			using (ReferenceDC refDC = new ReferenceDC(false))
			{
				this.Render(meta, refDC, parseEmfPlus);
			}
		}

        /// <summary>
        /// Перекодировать metafile
        /// </summary>
        /// <param name="meta">Входной metafile</param>
        /// <param name="refDC">Reference dc</param>
        /// <param name="parseEmfPlus">Обрабатывать ли EMF+</param>
        private void Render(Metafile meta, ReferenceDC refDC, bool parseEmfPlus)
        {
            // Locking on the type lets only one Render run at a time across all instances in the
            // process, since the P/Invoke state and the shared stock table sit outside any single
            // call.
            lock (typeof(MetafileConverterBase))
            {
                // Per-render state is rebuilt here: black text, transparent background, brush and
                // pen, empty object tables and clockwise arcs.
                _gdiHandles = new Dictionary<int, object>();
                m_textBrush = (SolidBrush)Brushes.Black;
                m_bkBrush = (SolidBrush)Brushes.Transparent;
                m_clockWiseArcs = true;
                _transformStack = new Stack<Matrix>();
                _table = new Dictionary<int, object>();
                m_brush = (SolidBrush)Brushes.Transparent;
                m_pen = Pens.Transparent;
                _dpi = PointF.Empty;

                //Считываем разрешение метафайла
                try
                {
                    // Reading the resolution can throw for an unusable metafile; the error is
                    // rethrown as ApplicationException with the original message.
                    _dpi = new PointF(meta.HorizontalResolution, meta.VerticalResolution);
                }
                catch (Exception e)
                {
                    throw new ApplicationException("Cannot get metafile resolution: " + e.Message);
                }

                // A zero resolution would divide by zero in every conversion, so 96 dpi is assumed
                // instead.
                if (_dpi.X == 0)
                    _dpi.X = 96;
                if (_dpi.Y == 0)
                    _dpi.Y = 96;

                //Преобразуем metafile
                _meta = ConvertToEmf(meta, parseEmfPlus);

                _hdcXform = refDC.Hdc;
                // Advanced mode is needed so world-transform records replayed onto the DC change
                // what LPtoDP returns in ConvertPoint.
                SetGraphicsMode(_hdcXform, GM_ADVANCED);
                //При обработке метафайла будет вызываться метод MetafileCallback
                //для каждой записи (рекорда)
                using (Bitmap b = new Bitmap(1, 1))
                using (Graphics g = Graphics.FromImage(b))
                {
                    // The 1x1 bitmap only supplies a Graphics for EnumerateMetafile; no drawing
                    // reaches it. All output comes from MetafileCallback calling the Emf* methods
                    // record by record.
                    g.EnumerateMetafile(_meta, PointF.Empty,
                        new Graphics.EnumerateMetafileProc(this.MetafileCallback));
                }
                // The handle belongs to refDC, which may be disposed after this method, so it is
                // cleared to stop later conversions from using it.
                _hdcXform = IntPtr.Zero;


                //Очищаем всю кучу GDI.
                _gdiHandles.Clear();
                // Object tables are emptied so nothing from this metafile leaks into the next
                // Render.
                _table.Clear();
            }
        }

        /// <summary>
        /// Конвертитует Metafile в Metafile с форматом Emf для дальнейшей обработки.
        /// </summary>
        /// <param name="meta">Входной файл</param>
        /// <returns>Выходной файл типа Emf</returns>
        private Metafile ConvertToEmf(Metafile meta)
        {
            // Convenience overload that always keeps EMF+ input unconverted.
            return ConvertToEmf(meta, true);
        }

        /// <summary>
        /// Конвертитует Metafile в Metafile с форматом Emf для дальнейшей обработки.
        /// </summary>
        /// <param name="meta">Входной файл</param>
        /// <param name="parseEmfPlus">Распознавать ли emf+</param>
        /// <returns></returns>
        private Metafile ConvertToEmf(Metafile meta, bool parseEmfPlus)
        {
            MetafileType mt = meta.GetMetafileHeader().Type;

            // Plain EMF is already in the form the record handlers expect and is enumerated
            // directly.
            if (mt == MetafileType.Emf)
                return meta;

            //Если входной файл в формате EmfPlus, не распознается и используется дальше
            if (parseEmfPlus)
                if (mt == MetafileType.EmfPlusOnly || mt == MetafileType.EmfPlusDual)
                    return meta;

            // WMF input, or EMF+ when parsing is off, is re-recorded into EMF through a reference
            // DC.
            if (m_refDC != null)
                return ConvertToEmf(meta, m_refDC);

            using (ReferenceDC refDC = new ReferenceDC(false))
            {
                return ConvertToEmf(meta, refDC);
            }
        }

        /// <summary>
        /// Конвертитует Metafile в Metafile с форматом Emf для дальнейшей обработки.
        /// </summary>
        /// <param name="meta">Входной файл</param>
        /// <param name="refDC">Reference DC</param>
        /// <returns></returns>
        private Metafile ConvertToEmf(Metafile meta, ReferenceDC refDC)
        {
            // Re-records a non-EMF metafile by drawing it into a new EMF-only metafile whose frame
            // is the source's size in points. For example 960 x 480 pixels at 96 dpi gives a 720 x
            // 360 point frame.
            if (meta.GetMetafileHeader().Type != MetafileType.Emf)
            {
                SizeF szf = GetImageSizeInPoints(meta);
                RectangleF rc = new RectangleF(PointF.Empty, szf);
                // EmfType.EmfOnly makes GDI+ write plain GDI records, so no EMF+ records reach the
                // handlers.
                Metafile m = new Metafile(refDC.Hdc, rc, MetafileFrameUnit.Point,
                    EmfType.EmfOnly);
                using (Graphics tmp = Graphics.FromImage(m))
                {
                    // The drawing rectangle uses the source's Size in the temporary Graphics'
                    // default units.
                    rc = new RectangleF(PointF.Empty, meta.Size);
                    tmp.DrawImage(meta, rc);
                }
                meta = m;
            }
            return meta;
        }
        #endregion

        #region Common

        /// <summary>
        /// Returns the clip only when the region is a single rectangle. A region made of two
        /// separate rectangles gives RectangleF.Empty here, although m_clipRegion is still not
        /// empty. Setting it replaces the whole region, and Empty clears it.
        /// </summary>
        protected RectangleF m_clipRect
        {
            get { return m_clipRegion.Rectangle; }
            set { m_clipRegion.Replace(value); }
        }

        public void SetKnownFont(Font font)
		{
		}

        /// <summary>
        /// Lets a caller choose the unit ConvertUnits assumes; an EMF+ header or page-transform
        /// record later overwrites it.
        /// </summary>
        public void SetPageUnit(GraphicsUnit unit)
        {
            _pageUnit = unit;
        }

        /// <summary>
        /// Конвертирует размер изображения в точки
        /// </summary>
        /// <param name="img"></param>
        /// <returns></returns>
        static internal SizeF GetImageSizeInPoints(Image img)
		{
			// Converts pixel size to points at the image's own resolution, falling back to 96 dpi.
			// For example a 2480-pixel width at 300 dpi gives 2480 * 72 / 300 = 595.2 points;
			// results are rounded to four decimals.
			float dpiX, dpiY;
			dpiX = img.HorizontalResolution;
			dpiY = img.VerticalResolution;
			if (dpiX == 0)
				dpiX = 96;
			if (dpiY == 0)
				dpiY = 96;
			float width = (float)Math.Round(img.Width * 72f / dpiX, 4);
			float height = (float)Math.Round(img.Height * 72f / dpiY, 4);

			return new SizeF(width, height);
		}

		#endregion
		#region CustomCallback and EmfMoveTo methods 

        /// <summary>
        /// Пользовательская обработка записи
        /// </summary>
        /// <param name="br"></param>
        /// <returns>true, если запись была обработана</returns>
		virtual protected bool CustomCallback(BinaryReader br, EmfPlusRecordType recordType, int flags)
		{
			// The base returns false for every record, which tells the caller the record was not
			// consumed.
			return false;
		}

        /// <summary>
        /// Передвигает курсор в новую позицию
        /// </summary>
        /// <param name="pt"></param>
        virtual protected void EmfMoveTo(PointF pt)
		{

		}

		#endregion
		#region EmfPlus methods

        /// <summary>
        /// Moves the clip region by the two raw floats in the record; an empty clip stays empty.
        /// </summary>
        private void EmfPlusOffsetClip(BinaryReader br)
        {
            float dx, dy;
            dx = br.ReadSingle();
            dy = br.ReadSingle();
            m_clipRegion.Translate(dx, dy);
        }

        /// <summary>
        /// Disposes the current region; afterwards m_clipRegion.IsEmpty is true and nothing is
        /// clipped.
        /// </summary>
        private void EmfPlusResetClip()
        {
            m_clipRegion.Reset();
        }

		/// <summary>
		/// Bits 8 to 11 hold the CombineMode and the low byte the path id. For flags 0x0103:
		/// (0x0103 &amp; 0x0F00) &gt;&gt; 8 = 1 (Intersect) with path 3. An id missing from _table
		/// leaves the clip unchanged.
		/// </summary>
		private void EmfPlusSetClipPath(int flags)
		{
			CombineMode cm = (CombineMode)((flags & PS_ENDCAP_MASK) >> 8);
			int objectId = flags & 0xFF;

			if (_table.ContainsKey(objectId))
			{
				GraphicsPath path = _table[objectId] as GraphicsPath;
				switch (cm)
				{
					case CombineMode.Replace:
						m_clipRegion.Replace(path);
						break;
					case CombineMode.Union:
						m_clipRegion.Union(path);
						break;
					case CombineMode.Intersect:
						m_clipRegion.Intersect(path);
						break;
					case CombineMode.Exclude:
						m_clipRegion.Exclude(path);
						break;
					case CombineMode.Complement:
						m_clipRegion.Complement(path);
						break;
					case CombineMode.Xor:
						m_clipRegion.Xor(path);
						break;
				}
			}
		}
        
        /// <summary>
        /// The rectangle passes through ConvertPoint via ReadRectangleF before it is combined;
        /// combine values 0 to 5 map to the six ClipRegion operations.
        /// </summary>
        private void EmfPlusSetClipRect(int flags, BinaryReader br)
		{
			CombineMode cm = (CombineMode)((flags & PS_ENDCAP_MASK) >> 8);
			RectangleF rc = ReadRectangleF(br);
			var path = new GraphicsPath();
			switch (cm)
			{
				case CombineMode.Replace:
					m_clipRegion.Replace(rc);
					break;
				case CombineMode.Union:
					m_clipRegion.Union(rc);
					break;
				case CombineMode.Intersect:
					m_clipRegion.Intersect(rc);
					break;
				case CombineMode.Exclude:
					m_clipRegion.Exclude(rc);
					break;
				case CombineMode.Complement:
					m_clipRegion.Complement(rc);
					break;
				case CombineMode.Xor:
					m_clipRegion.Xor(rc);
					break;
			}
		}

		/// <summary>
		/// Same flag layout as SetClipPath, but the table entry is used as a Region.
		/// </summary>
		private void EmfPlusSetClipRegion(int flags)
		{
			CombineMode cm = (CombineMode)((flags & PS_ENDCAP_MASK) >> 8);
			int objectId = flags & 0xFF;

			if (_table.ContainsKey(objectId))
			{
				Region region = _table[objectId] as Region;
				switch (cm)
				{
					case CombineMode.Replace:
						m_clipRegion.Replace(region);
						break;
					case CombineMode.Union:
						m_clipRegion.Union(region);
						break;
					case CombineMode.Intersect:
						m_clipRegion.Intersect(region);
						break;
					case CombineMode.Exclude:
						m_clipRegion.Exclude(region);
						break;
					case CombineMode.Complement:
						m_clipRegion.Complement(region);
						break;
					case CombineMode.Xor:
						m_clipRegion.Xor(region);
						break;
				}
			}
		}

		private void EmfPlusComment(BinaryReader br)
		{

		}

		private void EmfPlusGetDC()
		{
		}

		/// <summary>
		/// Bit 15 of the flags marks a dual EMF+ metafile, and the top bit of the version word
		/// marks a video-context recording; both are stored.
		/// </summary>
		private void EmfPlusHeader(int flags, BinaryReader br)
		{
			_dualMode = (flags & 0x8000) != 0;

			_plusSignature = br.ReadUInt32();
			uint version = br.ReadUInt32();
			_videoContext = (version & 0x80000000) != 0;

			// Graphics Metafile Header Object Data, whose structure is defined in GraphicsMetaFile Header Object Data section.
			int logicAppDpiX = br.ReadInt32();
			int logicAppDpiY = br.ReadInt32();
			// The logical DPI from the header replaces the metafile resolution, so every later
			// conversion divides by it.
			_dpi = new PointF(logicAppDpiX, logicAppDpiY);

			// With World units ConvertUnits scales by dpi / 96 and ConvertPoint then by 72 / dpi.
			// With an identity DC mapping 100 world units become 100 * 72 / 96 = 75 points before
			// XFactor.
			_pageUnit = GraphicsUnit.World;
		}

		/// <summary>
		/// Stroke-only handler: the brush becomes transparent, the pen comes from the table id in
		/// the low byte (or stays as it is when the id is unknown), and both are restored after the
		/// call. Flag 0x4000 selects 16-bit rectangle coordinates.
		/// </summary>
		private void EmfPlusDrawArc(int flags, BinaryReader br)
		{
			bool compressed = ((flags & 0x4000) != 0);
			Brush fake = m_brush;
			m_brush = new SolidBrush(Color.Transparent);
			Pen brush = m_pen;
			int objectId = flags & 0xFF;
			if (_table.ContainsKey(objectId))
			{
				m_pen = _table[objectId] as System.Drawing.Pen;
			}

			float startAngle = br.ReadSingle();
			float sweepAngle = br.ReadSingle();

			RectangleF rect = RectangleF.Empty;
			if (compressed)
			{
				rect = ReadRectangleS(br);
			}
			else
			{
				rect = ReadRectangleF(br);
			}

			EmfPieArc(rect, startAngle, sweepAngle, false, false);
			m_brush = fake;
			m_pen = brush;
		}

		/// <summary>
		/// Flag 0x0100 means each point is a signed-byte offset added to m_currPoint; otherwise
		/// 0x4000 chooses 16-bit points over floats. The points go to EmfPolyBezier as they are.
		/// </summary>
		private void EmfPlusDrawBeziers(int flags, BinaryReader br)
		{
			bool compressed = ((flags & 0x4000) != 0);
			bool relative = (flags & 0x0100) != 0;

			Brush fake = m_brush;
			m_brush = new SolidBrush(Color.Transparent);
			Pen brush = m_pen;
			int objectId = flags & 0xFF;
			if (_table.ContainsKey(objectId))
			{
				m_pen = _table[objectId] as Pen;
			}

			int count = br.ReadInt32();

			List<PointF> pts = new List<PointF>();
			for (int i = 0; i < count; ++i)
			{
				if (relative)
				{
					pts.Add(PointF.Add(m_currPoint, ReadSizeByte(br)));
				}
				else if (compressed)
					pts.Add(ReadPointShort(br));
				else
					pts.Add(ReadPointF(br));
			}
			PointF[] points = pts.ToArray();

			EmfPolyBezier(points);
			m_brush = fake;
			m_pen = brush;
		}

		/// <summary>
		/// A closed cardinal curve is approximated. The first point is appended to close it, then
		/// zero tension or a count that is not 3n+1 draws a polygon, and otherwise the points are
		/// used as Bezier control points. Three points become four (4 % 3 == 1), giving a Bezier;
		/// four points become five, giving a polygon.
		/// </summary>
		private void EmfPlusDrawClosedCurve(int flags, BinaryReader br)
		{
			bool compressed = ((flags & 0x4000) != 0);
			bool relative = (flags & 0x0100) != 0;

			Brush fake = m_brush;
			m_brush = new SolidBrush(Color.Transparent);
			Pen brush = m_pen;
			int objectId = flags & 0xFF;
			if (_table.ContainsKey(objectId))
			{
				m_pen = _table[objectId] as Pen;
			}

			float tension = br.ReadSingle();
			int count = br.ReadInt32();
			List<PointF> pts = new List<PointF>();
			for (int i = 0; i < count; ++i)
			{
				if (relative)
				{
					pts.Add(PointF.Add(m_currPoint, ReadSizeByte(br)));
				}
				else if (compressed)
					pts.Add(ReadPointShort(br));
				else
					pts.Add(ReadPointF(br));
			}
			if (pts.Count > 0)
				pts.Add(pts[0]);
			PointF[] points = pts.ToArray();

			if (tension == 0f || pts.Count < 4 || pts.Count % 3 != 1)
				EmfPolygon(points, false);
			else
				EmfPolyBezier(points);
			m_brush = fake;
			m_pen = brush;
		}

        /// <summary>
        /// All points are read, then a run is copied from offset and stops once list.Count + 1
        /// reaches numSegs. With offset 1, numSegs 3 and 5 points, it copies points 1 and 2 and
        /// stops, so two points go to EmfPolygon.
        /// </summary>
        private void EmfPlusDrawCurve(int flags, BinaryReader br)
        {

            bool compressed = ((flags & 16384) != 0);
            Brush fake = m_brush;
            m_brush = new SolidBrush(Color.Transparent);
            Pen brush = m_pen;
            int objectId = flags & 0xFF;

            if (_table.ContainsKey(objectId))
            {
                m_pen = _table[objectId] as Pen;
            }
            
            float tension = br.ReadSingle();
            int offset = br.ReadInt32();
            int numSegs = br.ReadInt32();
            int count = br.ReadInt32();

            List<PointF> pts_total = new List<PointF>();
            for (int i = 0; i < count; ++i)
            {
                 
                if (compressed)
                    pts_total.Add(ReadPointShort(br));
                else
                    pts_total.Add(ReadPointF(br));

            }

            List<PointF> list = new List<PointF>();
            // The same tension and 3n+1 test as the closed curve picks polygon or Bezier; no
            // closing point is added here.
            for (int i = offset; i < count; i++)
            {
                 
                list.Add(pts_total[i]);
                if (list.Count + 1 >= numSegs)
                    break;
            }
            PointF[] points = list.ToArray();


            if (tension == 0f || points.Length < 4 || points.Length % 3 != 1)
                EmfPolygon(points, false);
            else
                EmfPolyBezier(points);
            m_brush = fake;
            m_pen = brush;
        }

		/// <summary>
		/// Bit 15 means the brush is an inline ARGB colour, otherwise a brush id follows. The low
		/// byte selects the font, which is also kept in _font for later string records. Option bit
		/// 1 marks real characters rather than glyph indices, and option value 4 means one position
		/// is stored for the whole string.
		/// </summary>
		private void EmfPlusDrawDriverString(int flags, BinaryReader br)
		{
			bool usepaintVal = ((flags & 32768) != 0);
			int objectid = flags & 255;
			if (_table.ContainsKey(objectid))
			{
				_font = _table[objectid] as Font;
			}

			Brush b = m_brush;

			if (usepaintVal)
			{
				m_brush = new SolidBrush(ReadColorPlus(br));
			}
			else
			{
				int idx = br.ReadInt32();
				if (_table.ContainsKey(idx))
				{
					m_brush = _table[idx] as Brush;
				}
			}

			int optFlags = br.ReadInt32();
			bool useMatrix = (br.ReadInt32() == 1);
			int length = br.ReadInt32();

			List<UInt16> text = new List<UInt16>();

			for (int i = 0; i < length; ++i)
			{
				text.Add(br.ReadUInt16());
			}

			// With option 4 set only one position follows the text; otherwise there is one
			// position per character, e.g. 5 characters give 5 position pairs.
			uint charsCount = (uint)((((optFlags & 4) != 0)) ? 1 : length);

			List<PointF> pos = new List<PointF>();
			for (int i = 0; i < charsCount; ++i)
			{
				pos.Add(new PointF(br.ReadSingle(), br.ReadSingle()));
			}

			Matrix glyphMatrix = null;
			if (useMatrix)
			{
				glyphMatrix = new Matrix(
					br.ReadSingle(),
					br.ReadSingle(),
					br.ReadSingle(),
					br.ReadSingle(),
					br.ReadSingle(),
					br.ReadSingle());
			}

			// Positions are first transformed by the optional glyph matrix and then by
			// ConvertPoint, so both the record matrix and the world/page mapping apply.
			PointF[] rawPos = pos.ToArray();
			if (glyphMatrix != null)
				glyphMatrix.TransformPoints(rawPos);
			for (int i = 0; i < rawPos.Length; ++i)
				pos[i] = ConvertPoint(rawPos[i]);

			PointF basePoint = PointF.Empty;
			// The string is drawn from the first glyph position, or from the rendering origin when
			// no positions were read.
			PointF lu = pos.Count > 0 ? pos[0] : this._renderingOrigin;
			RectangleF clip = RectangleF.Empty;

			StringBuilder builder = new StringBuilder();

			int fuOptions = 0;

			List<List<int>> lpDx = new List<List<int>>();

			// When option bit 1 is clear the UTF-16 values are glyph indices, so ETO_GLYPH_INDEX
			// is passed on to EmfExtTextOut.
			if ((optFlags & 1) == 0)
				fuOptions |= ETO_GLYPH_INDEX;

			for (int i = 0; i < text.Count; ++i)
			{
				builder.Append((char)text[i]);
			}

			for (int i = 0; i < charsCount; ++i)
			{
				if (basePoint.IsEmpty)
				{
					lpDx.Add(new List<int>());
					basePoint = pos[i];
				}
			}

			if (m_metaFont == null)
				m_metaFont = new MetaFont(this, _font);
			string drawString = builder.ToString();

			// The clip box is measured in points with tabs widened to four spaces and non-breaking
			// spaces made plain, then enlarged by 10%: a 50 x 12 measurement becomes 55 x 13.2.
			// The unmodified string is what gets drawn.
			using (Bitmap b2 = new Bitmap(1, 1))
			using (Graphics g = Graphics.FromImage(b2))
			{
				builder.Replace("\t", "    ");
				builder.Replace('\u00a0', ' ');
				g.PageUnit = GraphicsUnit.Point;
				SizeF sz = g.MeasureString(builder.ToString(), _font);
				clip = new RectangleF(lu.X, lu.Y, sz.Width * 1.1f, sz.Height * 1.1f);
			}

			EmfExtTextOut(lu, clip, clip, drawString, fuOptions, null, null);
			// Only the brush was replaced for this record, so only the brush is put back.
			m_brush = b;
		}

		/// <summary>
		/// An ellipse is a 0 to 360 degree arc with no pie lines and no fill, drawn with the
		/// record's pen.
		/// </summary>
		private void EmfPlusDrawEllipse(int flags, BinaryReader br)
		{
			bool compressed = ((flags & 0x4000) != 0);
			Brush fake = m_brush;
			m_brush = new SolidBrush(Color.Transparent);
			Pen brush = m_pen;
			int objectId = flags & 0xFF;
			if (_table.ContainsKey(objectId))
			{
				m_pen = _table[objectId] as Pen;
			}
			RectangleF rect = RectangleF.Empty;
			if (compressed)
			{
				rect = ReadRectangleS(br);
			}
			else
			{
				rect = ReadRectangleF(br);
			}

			EmfPieArc(rect, 0, 360, false, false);
			m_brush = fake;
			m_pen = brush;
		}

        /// <summary>
        /// The low byte is the image id. The source rectangle is read as floats and the destination
        /// as floats or 16-bit values depending on flag 0x4000; both pass through ConvertPoint.
        /// </summary>
        private void EmfPlusDrawImage(int flags, BinaryReader br)
        {
            bool compressed = ((flags & 16384) != 0);
            int objectId = flags & 255;

            int imageAttributesId = br.ReadInt32();

            GraphicsUnit us = (GraphicsUnit)br.ReadInt32();
            RectangleF rf = ReadRectangleF(br);
            RectangleF destRect = RectangleF.Empty;
            if (compressed)
            {
                destRect = ReadRectangleS(br);
            }
            else
            {
                destRect = ReadRectangleF(br);
            }
            if (_table.ContainsKey(objectId))
            {
                Image image = _table[objectId] as Image;
                if (image != null)
                {
                    RectangleF final = destRect;
                    // An empty destination falls back to the source size placed at the destination
                    // location.
                    if (final.IsEmpty)
                    {
                        final = new RectangleF(destRect.Location, rf.Size);
                    }
                    if (_clipStack == null)
                        _clipStack = new Stack<RectangleF>();

                    // The clip is set to the destination box for the draw and then restored from
                    // the stack, so the image cannot spill outside its rectangle; if the stack is
                    // empty the clip is cleared.
                    _clipStack.Push(m_clipRect);

                    m_clipRect = final;

                    EmfDrawImage(final, image, us);

                    if (_clipStack != null && _clipStack.Count > 0)
                        m_clipRect = _clipStack.Pop();
                    else
                        m_clipRect = RectangleF.Empty;
                }
            }
        }

        /// <summary>
        /// The three points are the destination's upper-left, upper-right and lower-left corners.
        /// The rectangle keeps only their axis-aligned extent: (10,20), (110,20), (10,70) give x
        /// 10, y 20, width 100, height 50. Skew is dropped.
        /// </summary>
        private void EmfPlusDrawImagePoints(int flags, BinaryReader br)
        {
            bool compressed = ((flags & 16384) != 0);
            bool relative = ((flags & 0x0100) != 0);
            int objectId = flags & 255;
            ImageAttributes ia = null;

            int imageAttributesId = br.ReadInt32();
            if (_table.ContainsKey(imageAttributesId))
            {
                ia = _table[imageAttributesId] as ImageAttributes;
            }

            GraphicsUnit us = (GraphicsUnit)br.ReadInt32();
            RectangleF rf = ReadRectangleF(br);
            int count = br.ReadInt32();
            List<PointF> list = new List<PointF>();
            for (int i = 0; i < count; ++i)
            {
                if (relative)
                {
                    list.Add(PointF.Add(m_currPoint, ReadSizeByte(br)));
                }
                else if (compressed)
                {
                    list.Add(ReadPointShort(br));
                }
                else
                {
                    list.Add(ReadPointF(br));
                }
            }
            if (_table.ContainsKey(objectId) && list.Count >= 3)
            {
                Image image = _table[objectId] as Image;
                if (image != null)
                {
                    PointF[] arr = list.ToArray();
                    PointF a = arr[0];
                    PointF b = arr[1];
                    PointF c = arr[2];
                    RectangleF final = new RectangleF(a.X, a.Y, b.X - a.X, c.Y - a.Y);
                    if (final.IsEmpty)
                    {
                        final = new RectangleF(a, rf.Size);
                    }
                    // With attributes a new bitmap is drawn through them by ApplyAttributes;
                    // without them the image object from the table is the one flipped below.
                    if (ia != null)
                        image = ApplyAttributes(image, ia);

                    // Rotate180FlipX equals a vertical flip and Rotate180FlipY a horizontal
                    // mirror, so a negative height or width mirrors the picture along that axis.
                    if (final.Height < 0)
                        image.RotateFlip(RotateFlipType.Rotate180FlipX);

                    if (final.Width < 0)
                        image.RotateFlip(RotateFlipType.Rotate180FlipY);

                    if (_clipStack == null)
                        _clipStack = new Stack<RectangleF>();

                    _clipStack.Push(m_clipRect);

                    m_clipRect = final;

                    EmfDrawImage(final, image, us);

                    if (_clipStack != null && _clipStack.Count > 0)
                        m_clipRect = _clipStack.Pop();
                    else
                        m_clipRect = RectangleF.Empty;
                }

            } 
        }

		/// <summary>
		/// The points form an open polyline unless flag bit 0x2000 is set, which is passed as
		/// EmfPolygon's close argument; the brush is transparent so nothing is filled.
		/// </summary>
		private void EmfPlusDrawLines(int flags, BinaryReader br)
		{
			bool compressed = ((flags & 0x4000) != 0);
			bool markersPoints = ((flags & 0x2000) != 0);
			bool relative = (flags & 0x0100) != 0;
			Brush fake = m_brush;
			m_brush = new SolidBrush(Color.Transparent);
			Pen brush = m_pen;
			int objectId = flags & 0xFF;
			if (_table.ContainsKey(objectId))
			{
				m_pen = _table[objectId] as System.Drawing.Pen;
			}
			int count = br.ReadInt32();

			List<PointF> apoints = new List<PointF>();
			for (int i = 0; i < count; ++i)
			{
				if (relative)
				{
					apoints.Add(PointF.Add(m_currPoint, ReadSizeByte(br)));
				}
				else if (compressed)
				{
					apoints.Add(ReadPointShort(br));
				}
				else
				{
					apoints.Add(ReadPointF(br));
				}
			}
			PointF[] points = apoints.ToArray();
			EmfPolygon(points, markersPoints);
			m_brush = fake;
			m_pen = brush;
		}

        /// <summary>
        /// The low byte is the path id and the pen id follows in the record body; the path is drawn
        /// as closed with a transparent brush.
        /// </summary>
        private void EmfPlusDrawPath(int flags, BinaryReader br)
        {
            int pathId = flags & 255;

            Brush fake = m_brush;
            m_brush = new SolidBrush(Color.Transparent);
            Pen fake2 = m_pen;
            int penId = br.ReadInt32();
            if (_table.ContainsKey(penId))
            {
                m_pen = _table[penId] as Pen;
            }
            if (_table.ContainsKey(pathId))
            {
                GraphicsPath path = _table[pathId] as GraphicsPath;
                if (path != null)
                {
                    EmfPath(path, true);
                }
            }
            m_brush = fake;
            m_pen = fake2;
        }

		/// <summary>
		/// Pie outline: pie=true adds the radial lines, fill=false keeps the brush transparent.
		/// </summary>
		private void EmfPlusDrawPie(int flags, BinaryReader br)
		{
			bool compress = ((flags & 0x4000) != 0);
			Brush fake = m_brush;
			m_brush = new SolidBrush(Color.Transparent);
			Pen brush = m_pen;
			int brushid = flags & 0xFF;
			if (_table.ContainsKey(brushid))
			{
				m_pen = _table[brushid] as System.Drawing.Pen;
			}

			float startAngle = br.ReadSingle();
			float sweepAngle = br.ReadSingle();
			RectangleF rect = RectangleF.Empty;
			if (compress)
			{
				rect = ReadRectangleS(br);
			}
			else
			{
				rect = ReadRectangleF(br);
			}
			EmfPieArc(rect, startAngle, sweepAngle, true, false);
			m_brush = fake;
			m_pen = brush;
		}

		/// <summary>
		/// Each rectangle is stroked by its own EmfDrawRectangle call with the pen named by the low
		/// byte.
		/// </summary>
		private void EmfPlusDrawRects(int flags, BinaryReader br)
		{
			bool compressed = ((flags & 0x4000) != 0);
			Brush fake = m_brush;
			m_brush = new SolidBrush(Color.Transparent);
			Pen brush = m_pen;
			int pimapId = flags & 0xFF;
			if (_table.ContainsKey(pimapId))
			{
				m_pen = _table[pimapId] as System.Drawing.Pen;
			}
			int rectNum = br.ReadInt32();
			List<RectangleF> list = new List<RectangleF>();
			for (int i = 0; i < rectNum; ++i)
			{
				if (compressed)
				{
					list.Add(ReadRectangleS(br));
				}
				else
				{
					list.Add(ReadRectangleF(br));
				}
			}
			for (int i = 0; i < list.Count; ++i)
			{
				EmfDrawRectangle(list[i]);
			}
			m_brush = fake;
			m_pen = brush;
		}

		/// <summary>
		/// Bit 15 marks an inline ARGB brush. The low byte names the font, and when it is unknown
		/// the font of the last driver-string record is used.
		/// </summary>
		private void EmfPlusDrawString(int flags, BinaryReader br)
		{
			bool opDraw = ((flags & 32768) != 0);
			Font currentFont = this._font;
			float scale = 1.0f;
			int objectId = flags & 0xFF;
			if (_table.ContainsKey(objectId))
			{
				currentFont = _table[objectId] as Font;
			}
			// When a transform with zero vertical offset is set, the font height is mapped through
			// it. For size 10 and a y scale of 2 the mapped height is 20, so a 20-unit font is
			// created and scale = 10 / 20 = 0.5 is passed on as widthCoeff.
			if (this._transform != null && this._transform.OffsetY == 0f)
			{
				PointF[] pts = new PointF[]{new PointF(0, currentFont.Size)};
				_transform.TransformPoints(pts);
				float similarHeight = (float)Math.Abs(pts[0].Y);
				if (currentFont.Size != similarHeight)
				{
					scale = currentFont.Size / similarHeight;
					currentFont = new Font(currentFont.FontFamily, similarHeight, currentFont.Style);
				}
			}
			Brush str = m_brush;
			if (opDraw)
			{
				str = new SolidBrush(ReadColorPlus(br));
			}
			else
			{
				int sourceColor = br.ReadInt32();
				if (_table.ContainsKey(sourceColor))
				{
					str = _table[sourceColor] as Brush;
				}
			}

			// The string format comes from the table when its id exists; otherwise
			// StringFormat.GenericDefault is used.
			StringFormat stringFormat = StringFormat.GenericDefault;
			int stringIdend = br.ReadInt32();
			if (_table.ContainsKey(stringIdend))
			{
				stringFormat = _table[stringIdend] as StringFormat;
			}

			int charAmount = br.ReadInt32();
			RectangleF rf = ReadRectangleF(br);
			StringBuilder sb = new StringBuilder(charAmount);
			for (int i = 0; i < charAmount; ++i)
			{
				sb.Append((char)br.ReadUInt16());
			}

			// FitBlackBox formats also get NoWrap, and an empty layout rectangle gets NoClip so
			// the text is not clipped to a zero-size box.
			if (((stringFormat.FormatFlags & StringFormatFlags.FitBlackBox) != 0))
			{
				stringFormat.FormatFlags |= StringFormatFlags.NoWrap;
			}
			if (rf.IsEmpty)
			{
				stringFormat.FormatFlags |= StringFormatFlags.NoClip;
			}
			EmfDrawString(sb.ToString(), currentFont, str, rf, stringFormat, scale);
			m_brush = str;
		}

		/// <summary>
		/// Fill-only handler: the pen is null while drawing, and the brush is either an inline ARGB
		/// colour (bit 15) or a table id. The first point is appended to close the figure; zero
		/// tension draws a closed polygon, any other tension hands the points to EmfPolyBezier.
		/// </summary>
		private void EmfPlusFillClosedCurve(int flags, BinaryReader br)
		{
			bool brushidcolor = ((flags & 32768) != 0);
			bool compress = ((flags & 0x4000) != 0);
			bool relative = (flags & 0x0100) != 0;
			Pen rgbMask = m_pen;
			m_pen = null;
			Brush rgbRed = m_brush;
			if (brushidcolor)
			{
				m_brush = new SolidBrush(ReadColorPlus(br));
			}
			else
			{
				int idx = br.ReadInt32();
				if (_table.ContainsKey(idx))
				{
					this.m_brush = _table[idx] as Brush;
				}
			}
			float tension = br.ReadSingle();
			int count = br.ReadInt32();
			List<PointF> aPoints = new List<PointF>();
			for (int i = 0; i < count; ++i)
			{
				if (relative)
				{
					aPoints.Add(PointF.Add(m_currPoint, ReadSizeByte(br)));
				}
				else if (compress)
				{
					aPoints.Add(ReadPointShort(br));
				}
				else
				{
					aPoints.Add(ReadPointF(br));
				}
			}
			if (aPoints.Count > 0)
			{
				aPoints.Add(aPoints[0]);
			}
			PointF[] points = aPoints.ToArray();
			if (tension == 0.0f)
				EmfPolygon(points, true);
			else
				EmfPolyBezier(points);
			m_brush = rgbRed;
			m_pen = rgbMask;
		}

		/// <summary>
		/// A filled ellipse is a 0 to 360 degree arc with fill=true and no pen.
		/// </summary>
		private void EmfPlusFillEllipse(int flags, BinaryReader b)
		{
			bool useARGB = ((flags & 32768) != 0);
			bool compress = ((flags & 16384) != 0);
			Pen penOrigin = m_pen;
			m_pen = null;
			Brush brushOrigin = m_brush;
			if (useARGB)
			{
				m_brush = new SolidBrush(ReadColorPlus(b));
			}
			else
			{
				int idx = b.ReadInt32();
				if (_table.ContainsKey(idx))
				{
					this.m_brush = _table[idx] as Brush;
				}
			}
			RectangleF rf = RectangleF.Empty;
			if (compress)
			{
				rf = ReadRectangleS(b);
			}
			else
			{
				rf = ReadRectangleF(b);
			}

			EmfPieArc(rf, 0, 360, false, true);
			m_brush = brushOrigin;
			m_pen = penOrigin;
		}

		/// <summary>
		/// The low byte is the path id. The brush is chosen before the path lookup, and both pen
		/// and brush are restored whether or not the path exists.
		/// </summary>
		private void EmfPlusFillPath(int flags, BinaryReader b)
		{
			bool useARGB = ((flags & 32768) != 0);
			int objectId = flags & 0xFF;
			Pen penOrigin = m_pen;
			m_pen = null;
			Brush brushOrigin = m_brush;
			if (useARGB)
			{
				m_brush = new SolidBrush(ReadColorPlus(b));
			}
			else
			{
				int idx = b.ReadInt32();
				if (_table.ContainsKey(idx))
				{
					this.m_brush = _table[idx] as Brush;
				}
			}
			if (_table.ContainsKey(objectId))
			{
				GraphicsPath path = _table[objectId] as GraphicsPath;
				EmfPath(path, true);
			}
			m_brush = brushOrigin;
			m_pen = penOrigin;
		}

		/// <summary>
		/// Filled pie: start and sweep are in degrees, and the rectangle is 16-bit when flag 0x4000
		/// is set.
		/// </summary>
		private void EmfPlusFillPie(int flags, BinaryReader b)
		{
			bool useARGB = ((flags & 32768) != 0);
			bool compress = ((flags & 16384) != 0);
			Pen penOrigin = m_pen;
			m_pen = null;
			Brush brushOrigin = m_brush;
			if (useARGB)
			{
				m_brush = new SolidBrush(ReadColorPlus(b));
			}
			else
			{
				int idx = b.ReadInt32();
				if (_table.ContainsKey(idx))
				{
					this.m_brush = _table[idx] as Brush;
				}
			}

			float startAngle = b.ReadSingle();
			float sweepAngle = b.ReadSingle();
			RectangleF rf = RectangleF.Empty;
			if (compress)
			{
				rf = ReadRectangleS(b);
			}
			else
			{
				rf = ReadRectangleF(b);
			}
			EmfPieArc(rf, startAngle, sweepAngle, true, true);
			m_brush = brushOrigin;
			m_pen = penOrigin;
		}

		/// <summary>
		/// The first point is appended so the polygon passed with close=true is explicitly closed;
		/// an empty list stays empty.
		/// </summary>
		private void EmfPlusFillPolygon(int flags, BinaryReader br)
		{
			bool useARGB = ((flags & 32768) != 0);
			bool compress = ((flags & 16384) != 0);
			bool relative = (flags & 0x0100) != 0;
			Pen penOrigin = m_pen;
			m_pen = null;
			Brush brushOrigin = m_brush;
			if (useARGB)
			{
				m_brush = new SolidBrush(ReadColorPlus(br));
			}
			else
			{
				int idx = br.ReadInt32();
				if (_table.ContainsKey(idx))
				{
					this.m_brush = _table[idx] as Brush;
				}
			}
			int count = br.ReadInt32();

			List<PointF> aPoints = new List<PointF>();
			for (int i = 0; i < count; ++i)
			{
				if (relative)
				{
					aPoints.Add(PointF.Add(m_currPoint, ReadSizeByte(br)));
				}
				else if (compress)
				{
					aPoints.Add(ReadPointShort(br));
				}
				else
				{
					aPoints.Add(ReadPointF(br));
				}
			}
			if (aPoints.Count > 0)
			{
				aPoints.Add(aPoints[0]);
			}
			PointF[] points = aPoints.ToArray();
			EmfPolygon(points, true);
			m_brush = brushOrigin;
			m_pen = penOrigin;
		}

		/// <summary>
		/// Rectangles are filled one by one with the chosen brush and no pen.
		/// </summary>
		private void EmfPlusFillRects(int flags, BinaryReader b)
		{
			bool useARGB = ((flags & 32768) != 0);
			bool compress = ((flags & 16384) != 0);
			Pen penOrigin = m_pen;
			m_pen = null;
			Brush brushOrigin = m_brush;
			if (useARGB)
			{
				m_brush = new SolidBrush(ReadColorPlus(b));
			}
			else
			{
				int idx = b.ReadInt32();
				if (_table.ContainsKey(idx))
				{
					this.m_brush = _table[idx] as Brush;
				}
			}
			int rectCount = b.ReadInt32();
			List<RectangleF> list = new List<RectangleF>();
			for (int i = 0; i < rectCount; ++i)
			{
				if (compress)
				{
					list.Add(ReadRectangleS(b));
				}
				else
				{
					list.Add(ReadRectangleF(b));
				}
			}
			for (int i = 0; i < list.Count; ++i)
			{
				EmfFillRectangle(list[i]);
			}
			m_brush = brushOrigin;
			m_pen = penOrigin;
		}

		private void EmfPlusFillRegion(int flags, BinaryReader b)
		{
			bool useARGB = ((flags & 32768) != 0);
			int objectId = flags & 0xFF;
			Pen penOrigin = m_pen;
			m_pen = null;
			Brush brushOrigin = m_brush;
			if (useARGB)
			{
				m_brush = new SolidBrush(ReadColorPlus(b));
			}
			else
			{
				int idx = b.ReadInt32();
				if (_table.ContainsKey(idx))
				{
					this.m_brush = _table[idx] as Brush;
				}
			}
			if (_table.ContainsKey(objectId))
			{
				Region region = _table[objectId] as Region;
				//графический контекст требуется только для
				//создания регионов с бесконечными координатами
				//а в данном случае мы регионы такого рода не создаем
				//поэтому графический контекст не нужен
				Matrix m = new Matrix();
				RectangleF[] rects = region.GetRegionScans(m);
			}
			m_brush = brushOrigin;
			m_pen = penOrigin;
		}

		/// <summary>
		/// Bits 8 to 14 give the object type and the low byte the id. An existing id is removed
		/// first, so each definition replaces the old one. Types 1 to 9 are brush, pen, path,
		/// region, image, font, string format, image attributes and custom line cap; type 0 or any
		/// other value only removes the id.
		/// </summary>
		private void EmfPlusObject(int flags, BinaryReader br)
		{
			byte flags1 = (byte)((flags & 0x7F00) >> 8);
			byte id = (byte)(flags & 0xFF);

			if (_table.ContainsKey(id))
			{
				_table.Remove(id);
			}

			switch (flags1)
			{
				case 0x00:
					break;
				case 0x01:
					Brush b = ReadBrushPlus(br);
					_table.Add((int)id, b);
					break;
				case 0x02:
					// A pen's fill brush is read inside ReadPenPlus, and the pen starts from
					// whatever m_brush is current while the record is read.
					Pen p = ReadPenPlus(br);
					_table.Add((int)id, p);
					break;
				case 0x03:
					GraphicsPath path = ReadPathPlus(br);
                    _table.Add((int)id, path);
					break;
				case 0x04:
					Region region = ReadRegionPlus(br);
					_table.Add((int)id, region);
					
					break;
				case 0x05:
					var img = ReadImagePlus(br);
					_table.Add((int)id, img);

					break;
				case 0x06:
						Font font = ReadFontPlus(br);

						_table.Add((int)id, font);
					break;
				case 0x07:

						StringFormat sf = ReadStringFormatPlus(br);
						_table.Add((int)id, sf);
					break;
				case 0x08:
						ImageAttributes attr = ReadImageAttributePlus(br);

						_table.Add((int)id, attr);
					break;
				case 0x09:
						var cap = ReadCustomLineCapPlus(br);

						_table.Add((int)id, cap);
					break;
			}
		}

		/// <summary>
		/// The GUID, the length and the data are consumed from the record and discarded.
		/// </summary>
		private void EmfPlusSerializableObject(int flags, int size, BinaryReader br)
		{
			var guid = new Guid(br.ReadBytes(16));
			int length = br.ReadInt32();
			var data = br.ReadBytes(length);
		}

		/// <summary>
		/// Reads a 32-bit ARGB value: 0xFF0000FF is opaque blue, stored in the stream as the bytes
		/// FF 00 00 FF in B, G, R, A order.
		/// </summary>
		private Color ReadColorPlus(BinaryReader br)
		{
			return Color.FromArgb(br.ReadInt32());
		}

		/// <summary>
		/// Brush types 0 solid, 1 hatch, 2 texture, 3 path gradient and 4 linear gradient are
		/// handled; any other case, including a path gradient that could not be built, returns a
		/// black SolidBrush.
		/// </summary>
		private Brush ReadBrushPlus(BinaryReader br)
		{
			var version = br.ReadUInt32();
			int type = br.ReadInt32();
			switch (type)
			{
				case 0:
					return new SolidBrush(ReadColorPlus(br));
				case 1:
					// C# evaluates arguments left to right, so the hatch style, the foreground
					// colour and then the background colour are read in stream order.
					return new HatchBrush((HatchStyle)(int)br.ReadUInt32(), ReadColorPlus(br), ReadColorPlus(br));
				case 2:
					{
						int brushDataFlags = br.ReadInt32();
						WrapMode mode = (WrapMode)br.ReadInt32();
						Matrix m = null;
						// Brush-data bit 0x2 means a 3x2 transform (m11, m12, m21, m22, dx, dy)
						// follows; for textures it comes before the image.
						if ((brushDataFlags & 0x2) != 0)
						{
							m = new Matrix(
									br.ReadSingle(),
									br.ReadSingle(),
									br.ReadSingle(),
									br.ReadSingle(),
									br.ReadSingle(),
									br.ReadSingle());
						}
						var texture = new TextureBrush(new Bitmap(ReadImagePlus(br)), mode);

						if (m != null)
						{
							texture.MultiplyTransform(m);
						}
						return texture;
					}
				case 3:
					{
						int brushDataFlags = br.ReadInt32();
						WrapMode mode;
						Color center;
						PointF centerPoint;

						// The path gradient is only built when brush-data bit 0x1 is set; then
						// wrap mode, centre colour, centre point and colour/point pairs are read
						// before the boundary points.
						if ((brushDataFlags & 0x1) != 0)
						{
							mode = (WrapMode)br.ReadInt32();
							center = this.ReadColorPlus(br);
							centerPoint = this.ReadPointF(br);
							int count = br.ReadInt32();
							var colors = new Color[count];
							var points = new PointF[count];
							for (int i = 0; i < count; ++i)
							{
								colors[i] = this.ReadColorPlus(br);
								points[i] = this.ReadPointF(br);
							}

							var objectPath = this.ReadPath(br);
							// A boundary with no points builds no brush, and the method falls
							// through to the black default.
							if (objectPath.Length != 0)
							{

								var path = new PathGradientBrush(objectPath, mode);

								if (count > 0)
								{
									var positions = new float[count];
									ColorBlend blend = new ColorBlend();
									blend.Colors = colors;
									blend.Positions = positions;
								}

								path.CenterColor = center;
								path.CenterPoint = centerPoint;

								if ((brushDataFlags & 0x2) != 0)
								{
									var m = new Matrix(
										br.ReadSingle(),
										br.ReadSingle(),
										br.ReadSingle(),
										br.ReadSingle(),
										br.ReadSingle(),
										br.ReadSingle());

									path.MultiplyTransform(m);
								}
								return path;
							}
						}
					}
					break;
				case 4:
					{
						var brushDataFlags = br.ReadInt32();
						var wrapMode = (WrapMode)br.ReadInt32();
						RectangleF rect = this.ReadRectangleF(br);
						Color startColor = this.ReadColorPlus(br);
						Color endColor = this.ReadColorPlus(br);
						// Eight bytes after the two colours are read and not used, which keeps the
						// stream aligned on the next field.
						br.ReadInt64();	// skip reserved
						LinearGradientMode mode = LinearGradientMode.Horizontal;
						// The gradient runs horizontally across the rectangle whatever the
						// record's other flags say; only the wrap mode is copied over.
						return new LinearGradientBrush(rect, startColor, endColor, mode)
						{ 
							WrapMode = wrapMode
						};
					}
			}
			return new SolidBrush(Color.Black);
		}

		/// <summary>
		/// After version, type, flags and unit comes the width, then optional fields in the order
		/// of pen-flag bits 0x1 to 0x1000, then the fill brush. The flag tests must stay in this
		/// order because each one consumes bytes.
		/// </summary>
		private Pen ReadPenPlus(BinaryReader br)
		{
			var version = br.ReadUInt32();
			var type = br.ReadUInt32();
			var penFlags = br.ReadUInt32();
			var unit = br.ReadInt32();

			// The width is scaled like a vertical distance. At 96 dpi with World units, a width of
			// 2 becomes 2 * 96 / 96 = 2 pixels, then 2 * 72 / 96 = 1.5 points before YFactor.
			var width = ConvertSize(br.ReadSingle());

			var pen = new Pen(this.m_brush, width);

			if ((penFlags & 0x00000001) != 0)
			{
				var m = new Matrix(
					br.ReadSingle(),
					br.ReadSingle(),
					br.ReadSingle(),
					br.ReadSingle(),
					br.ReadSingle(),
					br.ReadSingle());

				pen.MultiplyTransform(m);
			}

			if ((penFlags & 0x00000002) != 0)
			{	// start cap
				pen.StartCap = (LineCap)br.ReadInt32();
			}

			if ((penFlags & 0x00000004) != 0)
			{	// end cap
				pen.EndCap = (LineCap)br.ReadInt32();
			}

			if ((penFlags & 0x00000008) != 0)
			{	// line join
				pen.LineJoin = (LineJoin)br.ReadInt32();
			}

			if ((penFlags & 0x00000010) != 0)
			{	// miter limit
				pen.MiterLimit = br.ReadSingle();
			}

			if ((penFlags & 0x00000020) != 0)
			{	// pen style
				pen.DashStyle = (DashStyle)br.ReadInt32();
			}

			if ((penFlags & 0x00000040) != 0)
			{	// dash cap
				pen.DashCap = (DashCap)br.ReadInt32();
			}

			if ((penFlags & 0x00000080) != 0)
			{	// dash offset
				pen.DashOffset = br.ReadSingle();
			}

			if ((penFlags & 0x00000100) != 0)
			{	// dash pattern
				uint dlen = br.ReadUInt32();

				var list = new List<float>();

				for (int j = 0; j < dlen; ++j)
				{
					list.Add(br.ReadSingle());
				}
				pen.DashPattern = list.ToArray();
			}

			if ((penFlags & 0x00000200) != 0)
			{	// alignment
				pen.Alignment = (PenAlignment)br.ReadInt32();
			}

			if ((penFlags & 0x00000400) != 0)
			{	// compound array
				uint clen = br.ReadUInt32();

				var list = new List<float>();
				for (int j = 0; j < clen; ++j)
				{
					list.Add(br.ReadSingle());
				}
				pen.CompoundArray = list.ToArray();
			}

			if ((penFlags & 0x00000800) != 0)
			{	// custom start cap
				// A 4-byte size precedes each custom cap and is skipped before the cap itself is
				// read.
				br.ReadUInt32();

				pen.CustomStartCap = ReadCustomLineCapPlus(br);
			}

			if ((penFlags & 0x00001000) != 0)
			{	// custom end cap
				br.ReadUInt32();
				pen.CustomEndCap = ReadCustomLineCapPlus(br);
			}

			// The fill brush decides the pen's look: a solid brush's colour, the first colour of a
			// linear gradient, or the brush itself for other types.
			Brush fillBrush = ReadBrushPlus(br);

			if (fillBrush is SolidBrush)
			{	// standard brush
				pen.Color = ((SolidBrush)fillBrush).Color;
			}

			if (fillBrush is LinearGradientBrush)
			{	// gradient brush
				pen.Color = ((LinearGradientBrush)fillBrush).LinearColors[0];
			}
			else
			{
				pen.Brush = fillBrush;
			}
			return pen;
		}

		/// <summary>
		/// Layout: version, point count, a 16-bit flag word and 2 padding bytes, the points, then
		/// (when flag 0x1000 is set) one type byte per point. Flag 0x0100 makes points byte offsets
		/// from m_currPoint and 0x4000 makes them 16-bit.
		/// </summary>
		private GraphicsPath ReadPathPlus(BinaryReader br)
		{
			br.ReadUInt32();

			GraphicsPath path = new GraphicsPath();
			int numberOfPoints = br.ReadInt32();
			ushort flags = br.ReadUInt16();
			br.ReadUInt16();
			bool compressedPoints = ((flags & 0x4000) != 0);
			bool pathTypeMissing = ((flags & 0x1000) != 0);
			bool relativeOffsetForm = ((flags & 0x0100) != 0);
			var list = new List<PointF>((int)numberOfPoints);
			for (int i = 0; i < numberOfPoints; ++i)
			{
				if (relativeOffsetForm)
				{
					list.Add(PointF.Add(m_currPoint, ReadSizeByte(br)));
				}
				else if (compressedPoints)
					list.Add(ReadPointShort(br));
				else
					list.Add(ReadPointF(br));
			}

			PointF[] points = list.ToArray();
			var types = new byte[(int)numberOfPoints];
			if (pathTypeMissing)
			{
				for (int i = 0; i < points.Length; ++i)
				{
					types[i] = br.ReadByte();
				}

				// Points are grouped while their type stays the same, allowing the close bit to be
				// added. With types Start, Line, Line, Line|Close, the Start point is kept (Start
				// never clears the list), the three Line points join it, and the final flush sees
				// Line with the close bit, so four points are added as lines and the figure is
				// closed.
				byte previousType = (byte)0x00;
				var pointsList = new List<PointF>();
				for (int i = 0; i < points.Length; ++i)
				{
					if (previousType == types[i] || types[i] == (previousType | (byte)PathPointType.CloseSubpath))
					{
						pointsList.Add(points[i]);
						previousType = types[i];
						continue;
					}
					switch (previousType)
					{
						case (byte)PathPointType.Start:
							break;
						case (byte)PathPointType.Line:
							path.AddLines(pointsList.ToArray());
							pointsList.Clear();
							break;
						case (byte)PathPointType.Bezier:
							path.AddBeziers(pointsList.ToArray());
							pointsList.Clear();
							break;
						case (byte)(PathPointType.Line | PathPointType.CloseSubpath):
							path.AddLines(pointsList.ToArray());
							path.CloseFigure();
							pointsList.Clear();
							break;
						case (byte)PathPointType.Bezier | (byte)PathPointType.CloseSubpath:
							path.AddBeziers(pointsList.ToArray());
							path.CloseFigure();
							pointsList.Clear();
							break;
						case (byte)(PathPointType.DashMode):
							break;
						case (byte)(PathPointType.PathMarker):
							break;
						default:
							break;
					}
					previousType = types[i];
					pointsList.Add(points[i]);
				}
				if (pointsList.Count > 0)
				{
					// PathTypeMask keeps the low three type bits, so a trailing group ending in
					// Bezier|Close is still added as Beziers before CloseFigure.
					if ((previousType & (byte)PathPointType.PathTypeMask) == (byte)PathPointType.Bezier)
						path.AddBeziers(pointsList.ToArray());
					else
						path.AddLines(pointsList.ToArray());
					if ((previousType & (byte)PathPointType.CloseSubpath) != 0)
						path.CloseFigure();
				}
			}
			else
			{
				// Without type bytes all points become one closed polyline.
				path.AddLines(points);
				path.CloseFigure();
			}
			return path;
		}

		/// <summary>
		/// A new Region starts out infinite. Rectangle and path nodes only remember an operand; a
		/// later combine node (1 to 5) applies that operand to the region and clears it. A combine
		/// node with nothing pending changes nothing. For nodes [rect R, Intersect] the result is
		/// R. The loop runs the read count plus one times.
		/// </summary>
		private Region ReadRegionPlus(BinaryReader br)
		{
			uint version = br.ReadUInt32();

			var region = new Region();
			GraphicsPath path = null;
			var rf = RectangleF.Empty;
			int number = 1 + br.ReadInt32();

			for (int j = 0; j < number; ++j)
			{
				switch (br.ReadInt32())
				{
					case 0x00000001:
						if (path != null)
						{
							region.Intersect(path);
							path = null;
						}
						else if (rf != RectangleF.Empty)
						{
							region.Intersect(rf);
							rf = RectangleF.Empty;
						}
						continue;
					case 0x00000002:
						if (path != null)
						{
							region.Union(path);
							path = null;
						}
						else if (rf != RectangleF.Empty)
						{
							region.Union(rf);
							rf = RectangleF.Empty;
						}
						continue;
					case 0x00000003:
						if (path != null)
						{
							region.Xor(path);
							path = null;
						}
						else if (rf != RectangleF.Empty)
						{
							region.Xor(rf);
							rf = RectangleF.Empty;
						}
						continue;
					case 0x00000004:
						if (path != null)
						{
							region.Exclude(path);
							path = null;
						}
						else if (rf != RectangleF.Empty)
						{
							region.Exclude(rf);
							rf = RectangleF.Empty;
						}
						continue;
					case 0x00000005:
						if (path != null)
						{
							region.Complement(path);
							path = null;
						}
						else if (rf != RectangleF.Empty)
						{
							region.Complement(rf);
							rf = RectangleF.Empty;
						}
						continue;
					case 0x10000000:
						rf = ReadRectangleF(br);
						continue;
					case 0x10000001:
						// A 4-byte size precedes path data and is skipped.
						br.ReadInt32();
						path = ReadPathPlus(br);
						continue;
					case 0x10000002:
						region.MakeEmpty();
						continue;
					case 0x10000003:
						region.MakeInfinite();
						continue;
				}
			}
			return region;
		}

		/// <summary>
		/// Reads em size, unit and style, skips one 32-bit field, then a name length in UTF-16
		/// characters: a length of 5 reads 10 bytes. The size is used in the record's own unit
		/// without ConvertSize.
		/// </summary>
		private Font ReadFontPlus(BinaryReader br)
		{
			var version = br.ReadUInt32();
			// grab font attributes
			float emSize = br.ReadSingle();
			GraphicsUnit unit = (GraphicsUnit)br.ReadInt32();
			FontStyle style = (FontStyle)br.ReadInt32();

			var sfVersion = br.ReadUInt32();
			int length = br.ReadInt32();

			return new Font(Encoding.Unicode.GetString(br.ReadBytes((int)length * 2)), emSize, style, unit);
		}

		/// <summary>
		/// Checks that raw pixels fit the buffer. Row bytes are rounded up to whole bytes: width 10
		/// at 24 bpp is 240 bits, so 30 bytes. The stride must be at least that and stride * height
		/// must fit the buffer. Long arithmetic keeps large sizes from overflowing.
		/// </summary>
		private static bool FitsPixelBuffer(int width, int height, int stride, PixelFormat pf, int bufferLength)
		{
			if (width <= 0 || height <= 0 || stride <= 0)
				return false;
			long rowBytes = ((long)width * Image.GetPixelFormatSize(pf) + 7) / 8;
			return stride >= rowBytes && (long)stride * height <= bufferLength;
		}

		private Image ReadImagePlus1(BinaryReader br)
		{
			uint imgVersion = br.ReadUInt32();

			// The byte count for pixel data is the whole stream length less 24; ReadBytes stops at
			// the end of the stream, so scan can be shorter than that.
			int imagelen = (int)br.BaseStream.Length;

			int type = br.ReadInt32();
			Image obj = null;

			if (type == 0x00000001)
			{	// bitmap
				int width = br.ReadInt32();
				int height = br.ReadInt32();
				int stride = br.ReadInt32();
				uint pixelFormat = br.ReadUInt32();
				// A value of 1 means the data is an encoded image that Image.FromStream can
				// decode; anything else is raw pixels described by width, height, stride and pixel
				// format.
				bool usedType = br.ReadInt32() == 1;
				byte[] scan = br.ReadBytes(imagelen - 24);
				if (usedType)
				{
					using (MemoryStream ms = new MemoryStream(scan))
						obj = Image.FromStream(ms);
				}
				else if (FitsPixelBuffer(width, height, stride, (PixelFormat)pixelFormat, scan.Length))
				{
					PixelFormat pf = (PixelFormat)pixelFormat;
					GCHandle pinnedArray = GCHandle.Alloc(scan, GCHandleType.Pinned);
					try
					{
						obj = new Bitmap(width, height, stride, pf, pinnedArray.AddrOfPinnedObject());
					}
					finally
					{
						pinnedArray.Free();
					}
				}
			}
			else if (type == 0x00000002)
			{	// standard
				// Type 2 data is preceded by its own type and byte length; if decoding throws,
				// null is returned.
				int imgtl = br.ReadInt32();
				int length = br.ReadInt32();

				using (MemoryStream ms = new MemoryStream(br.ReadBytes(length)))
				{
					try
					{
						obj = Image.FromStream(ms);

					}
					catch (Exception e)
					{
						obj = null;
					}
				}
			}
			return obj;
		}


		/// <summary>
		/// Same layout as ReadImagePlus1, but raw pixels are copied into a Bitmap that owns its
		/// memory before the pinned handle is freed, so the result does not depend on the scan
		/// array.
		/// </summary>
		private Image ReadImagePlus(BinaryReader br)
		{
			uint imgVersion = br.ReadUInt32();

			int imagelen = (int)br.BaseStream.Length;

			int type = br.ReadInt32();
			Image obj = null;

			if (type == 0x00000001)
			{	// bitmap
				int width = br.ReadInt32();
				int height = br.ReadInt32();
				int stride = br.ReadInt32();
				uint pixelFormat = br.ReadUInt32();
				bool usedType = br.ReadInt32() == 1;
				byte[] scan = br.ReadBytes(imagelen - 24);
				if (usedType)
				{
					// The MemoryStream is left open because an Image made by Image.FromStream
					// needs its stream for as long as the image is used.
					obj = Image.FromStream(new MemoryStream(scan));
				}
				else if (FitsPixelBuffer(width, height, stride, (PixelFormat)pixelFormat, scan.Length))
				{
					PixelFormat pf = (PixelFormat)pixelFormat;
					GCHandle pinnedArray = GCHandle.Alloc(scan, GCHandleType.Pinned);
					try
					{
						using (Bitmap tmp = new Bitmap(width, height, stride, pf, pinnedArray.AddrOfPinnedObject()))
							obj = new Bitmap(tmp);
					}
					finally
					{
						pinnedArray.Free();
					}
				}
			}
			else if (type == 0x00000002)
			{	// standard
				int imgtl = br.ReadInt32();
				int length = br.ReadInt32();

				// Not disposed here for the same reason: the decoded image keeps reading from this
				// stream.
				MemoryStream ms = new MemoryStream(br.ReadBytes(length));
				{
					try
					{
						obj = Image.FromStream(ms);

					}
					catch (Exception e)
					{
						obj = null;
					}
				}
			}
			return obj;
		}

		/// <summary>
		/// Fields are read in record order. The tab and range counts come before both arrays, so
		/// tab stops are read first and then first/length range pairs. List size and margins are
		/// read to advance the stream.
		/// </summary>
		private StringFormat ReadStringFormatPlus(BinaryReader br)
		{
			var sfVersion = br.ReadUInt32();
			var sfFlags = (StringFormatFlags)br.ReadInt32();
			var language = br.ReadInt32();
			var halign = (StringAlignment)br.ReadInt32();
			var valign = (StringAlignment)br.ReadInt32();
			var digitsubstition = (StringDigitSubstitute)br.ReadInt32();
			var substlang = br.ReadInt32();
			float firstTab = br.ReadSingle();
			HotkeyPrefix hkp = (HotkeyPrefix)br.ReadInt32();
			var listSize = br.ReadSingle();
			var tmargin = br.ReadSingle();
			var bmargin = br.ReadSingle();
			StringTrimming trimming = (StringTrimming)br.ReadInt32();
			int tabCount = br.ReadInt32();
			float[] tabAry = new float[tabCount];
			int rangeCount = br.ReadInt32();
			CharacterRange[] rgCharRange = new CharacterRange[rangeCount];

			for (int i = 0; i < tabCount; ++i)
			{
				tabAry[i] = br.ReadSingle();
			}

			for (int i = 0; i < rangeCount; ++i)
			{
				rgCharRange[i].First = br.ReadInt32();
				rgCharRange[i].Length = br.ReadInt32();
			}

			StringFormat stringFormat = new StringFormat(sfFlags, language);
			stringFormat.Trimming = trimming;
			stringFormat.Alignment = halign;
			stringFormat.LineAlignment = valign;
			stringFormat.HotkeyPrefix = hkp;
			// Tab stops are set even when the count is 0 (an empty array), and measurable ranges
			// only when at least one was read.
			stringFormat.SetTabStops(firstTab, tabAry);
			stringFormat.SetDigitSubstitution(substlang, digitsubstition);

			if (rangeCount > 0)
			{
				stringFormat.SetMeasurableCharacterRanges(rgCharRange);
			}

			return stringFormat;
		}

		/// <summary>
		/// After version and a reserved int come the wrap mode and clamp colour, which are applied.
		/// The two ints that follow are read only to consume them.
		/// </summary>
		private ImageAttributes ReadImageAttributePlus(BinaryReader br)
		{
			br.ReadUInt32();
			br.ReadInt32();

			WrapMode mode = (WrapMode)br.ReadInt32();
			Color clampColor = ReadColorPlus(br);
			br.ReadInt32();
			br.ReadInt32();

			var ia = new ImageAttributes();
			ia.SetWrapMode(mode, clampColor);
			return ia;
		}

		/// <summary>
		/// Type 1 is an adjustable arrow cap built from height, width, inset, fill state and stroke
		/// settings; any other type is read as a custom cap whose flag bits 0x01 and 0x02 announce
		/// a fill path and a stroke path, each preceded by a size.
		/// </summary>
		private CustomLineCap ReadCustomLineCapPlus(BinaryReader br)
		{

			br.ReadUInt32();

			int type = br.ReadInt32();
			if (type == 0x00000001)
			{   //adjustable arrow cap
				var height = br.ReadSingle();
				var width = br.ReadSingle();
				var middleInset = br.ReadSingle();
				var fillState = br.ReadInt32() == 1;
				var baseCap = (LineCap)br.ReadInt32();
				var strokeCap = (LineCap)br.ReadInt32();
				var strokeJoin = (LineJoin)br.ReadInt32();
				var miterLimit = br.ReadSingle();
				var widthScale = br.ReadSingle();
				var fillHs = ReadPointF(br);
				var strokeHS = ReadPointF(br);

				var result = new AdjustableArrowCap(height, width)
				{
					MiddleInset = middleInset,
					Filled = fillState,
					WidthScale = widthScale,
					StrokeJoin = strokeJoin
				};

				result.SetStrokeCaps(baseCap, strokeCap);
				return result;
			}

			// custom line cap 
			var flags = br.ReadInt32();
			var linecap = (LineCap)br.ReadInt32();
			var callInset = br.ReadSingle();
			var strokeStart = (LineCap)br.ReadInt32();
			var strokeEnd = (LineCap)br.ReadInt32();
			var lineJoinCustom = (LineJoin)br.ReadInt32();
			var lineMiter = br.ReadSingle();
			var scale = br.ReadSingle();
			var f = ReadPointF(br);
			var s = ReadPointF(br);

			GraphicsPath fillPath = null;
			GraphicsPath strokePath = null;

			if ((flags & 0x01) != 0)
			{	// contain fill path
				var fillPathSize = br.ReadInt32();
				fillPath = ReadPathPlus(br);
			}

			if ((flags & 0x02) != 0)
			{	// contain stroke path
				var strokePathSize = br.ReadInt32();
				strokePath = ReadPathPlus(br);
			}


			var res = new CustomLineCap(fillPath, strokePath, linecap)
			{
				BaseInset = callInset,
				StrokeJoin = lineJoinCustom,
				WidthScale = scale
			};
			res.SetStrokeCaps(strokeStart, strokeEnd);
			return res;
		}

		/// <summary>
		/// Bits 8 to 14 hold the smoothing mode and bit 15 the anti-alias switch.
		/// </summary>
		private void EmfPlusSetAntiAliasMode(int flags)
		{
			this._smoothingMode = (SmoothingMode)((flags & 0x7F00) >> 8);
			this._antiAlias = (flags & 0x8000) != 0;
		}

		/// <summary>
		/// The mode is taken from bits 8 to 15 of the flags; the following setters use the same
		/// layout.
		/// </summary>
		private void EmfPlusSetCompositingMode(int flags)
		{
			this._compositingMode = (CompositingMode)((flags & 0xFF00) >> 8);
		}

		private void EmfPlusSetCompositingQuality(int flags)
		{
			this._compositingQuality = (CompositingQuality)((flags & 0xFF00) >> 8);
		}

		private void EmfPlusSetInterpolationMode(int flags)
		{
			this._interpolationMode = (InterpolationMode)((flags & 0xFF00) >> 8);
		}

		private void EmfPlusSetPixelOffsetMode(int flags)
		{
			this._pixelOffsetMode = (PixelOffsetMode)((flags & 0xFF00) >> 8);
		}

		/// <summary>
		/// The origin is a pair of 32-bit integers and goes through ConvertPoint like any other
		/// coordinate.
		/// </summary>
		private void EmfPlusSetRenderingOrigin(BinaryReader br)
		{
			this._renderingOrigin = ReadPoint(br);
		}

		/// <summary>
		/// Contrast sits in bits 4 to 15: flags 0x3E80 give 0x3E8, which is 1000.
		/// </summary>
		private void EmfPlusSetTextContrast(int flags)
		{
			this._textContrast = (flags & 0xFFF0) >> 4;
		}

		private void EmfPlusSetTextRenderingHint(int flags)
		{
			this._textRenderingHint = (TextRenderingHint)((flags & 0xFF00) >> 8);
		}

		/// <summary>
		/// The stack index in the record is read but not matched; each Save pushes one clone of the
		/// transform (or null for identity).
		/// </summary>
		private void EmfPlusSave(int flags, BinaryReader br)
		{
			var stackindex = br.ReadInt32();
			this._transformStack.Push(this._transform != null ? this._transform.Clone() : null);
		}

		private void EmfPlusBeginContainer(BinaryReader br)
		{
			br.ReadInt32();
			br.ReadInt32();
		}

		private void EmfPlusBeginContainerNoParams(int flags)
		{
		}

		private void EmfPlusEndContainer(int flags)
		{
		}

		/// <summary>
		/// Pops the most recent save regardless of the index, so each Restore must follow a Save;
		/// on an empty stack Pop throws InvalidOperationException.
		/// </summary>
		private void EmfPlusRestore(BinaryReader br)
		{
			var stackindex = br.ReadInt32();
			this._transform = _transformStack.Pop();
		}

		private void EmfPlusSave(BinaryReader br)
		{
			var stackindex = br.ReadInt32();
		}

		/// <summary>
		/// Bit 0 selects 16-bit rectangles and bits 1 to 15 give their count; the rectangles are
		/// read from the stream.
		/// </summary>
		private void EmfPlusSetTSClip(int flags, BinaryReader br)
		{
			var compressed = (flags & 0x01) != 0;
			var arg = (flags & 0xFFFE) >> 1;
			var rects = new List<RectangleF>();
			for (int i = 0; i < arg; ++i)
			{
				if (compressed)
				{
					rects.Add(this.ReadRectangleS(br));
				}
				else
				{
					rects.Add(this.ReadRectangleF(br));
				}
			}
		}

		private void EmfPlusSetTSGraphics(int flags, BinaryReader br)
		{
			var reservedSize = br.ReadByte();

			var version = br.ReadByte();
			var state = br.ReadByte();
			var reservedAlign = br.ReadByte();
			var compositingMode = br.ReadUInt16();
			var interpolationMode = br.ReadUInt16();
			var pixelOffsetMode = br.ReadUInt16();

			var renderingOriginX = br.ReadByte();
			var renderingOriginY = br.ReadByte();

			var matrix = new Matrix(
				br.ReadSingle(),
				br.ReadSingle(),
				br.ReadSingle(),
				br.ReadSingle(),
				br.ReadSingle(),
				br.ReadSingle());
		}

		/// <summary>
		/// Flag bit 0x2000 appends the new matrix instead of prepending it; with no transform yet,
		/// the matrix simply becomes the transform.
		/// </summary>
		private void EmfPlusMultiplyWorldTransform(int flags, BinaryReader br)
		{
			var m = new Matrix(
				br.ReadSingle(),
				br.ReadSingle(),
				br.ReadSingle(),
				br.ReadSingle(),
				br.ReadSingle(),
				br.ReadSingle());
			if (this._transform == null)
				this._transform = m;
			else
				this._transform.Multiply(m, (flags & 0x2000) != 0 ? MatrixOrder.Append : MatrixOrder.Prepend);
		}

		/// <summary>
		/// Disposing and nulling the matrix makes ConvertPoint skip the world transform, which is
		/// the identity.
		/// </summary>
		private void EmfPlusResetWorldTransform()
		{
			if (this._transform != null) this._transform.Dispose();
			this._transform = null;
		}

		private void EmfPlusRotateWorldTransform(int flags, BinaryReader br)
		{
			var angle = br.ReadSingle();
			if (this._transform == null)
			{
				this._transform = new Matrix();
			}
			// Rotation is always appended, while the scale and translate handlers below use
			// Matrix's default prepend order.
			this._transform.Rotate(angle, MatrixOrder.Append);
		}

		private void EmfPlusScaleWorldTransform(int flags, BinaryReader br)
		{
			var scaleX = br.ReadSingle();
			var scaleY = br.ReadSingle();
			if (this._transform == null)
			{
				this._transform = new Matrix();
			}
			this._transform.Scale(scaleX, scaleY);
		}

		/// <summary>
		/// The low byte of the flags is the new page unit; the scale float is stored alongside it.
		/// </summary>
		private void EmfPlusSetPageTransform(int flags, BinaryReader br)
		{
			this._pageUnit = (GraphicsUnit)(flags & 0xFF);
			this._pageScale = br.ReadSingle();
		}

		/// <summary>
		/// Replaces any previous transform outright, without disposing the old matrix.
		/// </summary>
		private void EmfPlusSetWorldTransform(BinaryReader br)
		{
			this._transform = new Matrix(
				br.ReadSingle(),
				br.ReadSingle(),
				br.ReadSingle(),
				br.ReadSingle(),
				br.ReadSingle(),
				br.ReadSingle());
		}

		private void EmfPlusTranslateWorldTransform(int flags, BinaryReader br)
		{
			var dx = br.ReadSingle();
			var dy = br.ReadSingle();

			if (this._transform == null)
			{
				this._transform = new Matrix();
			}
			this._transform.Translate(dx, dy);
		}
        #endregion
        #region Helper functions

        /// <summary>
        /// Применяет изменения к изображению
        /// </summary>
        /// <param name="img"></param>
        /// <param name="ia"></param>
        /// <returns></returns>
        static internal Image ApplyAttributes(Image img, ImageAttributes ia)
		{
			if ((ia == null) || (img is System.Drawing.Imaging.Metafile))
				return img;
			int width = img.Width;
			int height = img.Height;
			Bitmap final = new Bitmap(width, height);			

			using (Graphics g = Graphics.FromImage(final))
			{
				g.DrawImage(img, new Rectangle(0, 0, width, height), 0,0, width, height, 
					GraphicsUnit.Pixel, ia);
			}
			return final;
		}

		internal float GetAngleFromTrasform()
		{
			

			return (GetAngleFromMatrix(this._transform));
		}

		/// <summary>
		/// Reads the rotation as atan2(m12, m22) in degrees, shifted into 0 to 360. A 30 degree
		/// rotation has m12 = sin 30 and m22 = cos 30, giving 30; a -90 degree rotation gives
		/// atan2(-1, 0) = -90, shifted to 270. Null or malformed matrices give 0.
		/// </summary>
		static internal float GetAngleFromMatrix(Matrix matrix)
		{
			if (matrix == null || matrix.Elements == null || matrix.Elements.Length != 6)
				return 0f;
			var elements = matrix.Elements;
			float angle = (float)(Math.Atan2(elements[1], elements[3]) * 180 / Math.PI);
			for (; angle < 0; angle = 360 + angle) { }
			return angle;
		}
        #endregion

        #region Record handlers

        /// <summary>
        /// Обработка записи GdiComment
        /// </summary>
        /// <param name="br"></param>
        private void EmfGdiComment(BinaryReader br) 
		{
			// Comments shorter than 20 bytes, or whose first 32-bit value differs from the one
			// expected, are skipped.
			int commentLength = br.ReadInt32();

			if (commentLength < 20)
				return;

			if (br.ReadUInt32() != 0x88880001)
				return;

			// The rectangle is two 32-bit corners converted through ConvertPoint, followed by a
			// character count and that many UTF-16 characters.
			RectangleF rect = ReadRectangle(br);

			int strlen = br.ReadInt32();
			byte[] newBinary = br.ReadBytes(2 * strlen);
			string value = Encoding.Unicode.GetString(newBinary);

			EmfGdiComment(rect, value);
		}

		/// <summary>
		/// Small text records put flags before the optional rectangle. ETO_NO_RECT means no
		/// rectangle follows, and ETO_SMALL_CHARS means one byte per character decoded with
		/// Encoding.Default instead of UTF-16.
		/// </summary>
		private void EmfSmallTextOut(BinaryReader br)
		{
			PointF ptlRef = ReadPoint(br);	// reference point
			int strLen = br.ReadInt32();	// number of characters in string, cch
			int fopt = br.ReadInt32();	// flags
			int iGraphicsMode = br.ReadInt32();	// graphics mode
			br.ReadSingle();	// horizontal scaling
			br.ReadSingle();	// vertical scaling

			bool fHasRect = !((fopt & (ETO_NO_RECT)) == (ETO_NO_RECT));
			bool fUnicode = !((fopt & (ETO_SMALL_CHARS)) == ETO_SMALL_CHARS);
			RectangleF rcl = RectangleF.Empty;
			if (fHasRect)
			{
				rcl = ReadRectangle(br);
				// Once the record brings its own rectangle, ETO_CLIPPED is cleared so that the
				// clipping rules below decide whether it clips.
				fopt &= ~(ETO_CLIPPED);
			}

			// Opaque text fills the rectangle with the background brush first; this happens even
			// when the string is empty.
			if ((fopt & ETO_OPAQUE) != 0)
			{
				Brush brOrigin = this.m_brush;
				this.m_brush = this.m_bkBrush;
				EmfFillRectangle(rcl);
				this.m_brush = brOrigin;
			}

			if (strLen == 0)
				return;

			PointF[] pscl = null;
			bool fGetBoundingRect = rcl.IsEmpty;

			// Without clipping, advanced-mode records (when m_clipAllStrings is set) clip to
			// m_clipRect, intersected with any record rectangle, or else to the clip region's
			// outline. Compatible-mode records with no options and no rectangle use m_clipRect, or
			// else the region outline, or else the top of _clipStack.
			if ((fopt & ETO_CLIPPED) != ETO_CLIPPED)
			{
				if (iGraphicsMode == GM_ADVANCED && m_clipAllStrings)
				{
					if (m_clipRect != RectangleF.Empty)
					{
						rcl = fGetBoundingRect ? m_clipRect : RectangleF.Intersect(rcl, m_clipRect);
						fopt |= ETO_CLIPPED;
					}

					if (rcl.IsEmpty && this.m_clipRegion != null && !m_clipRegion.IsEmpty)
					{
						pscl = m_clipRegion.Points;
						fopt |= ETO_CLIPPED;
					}
				}
				else if (iGraphicsMode == GM_COMPATIBLE && fopt == 0 && fGetBoundingRect)
				{
					if (!m_clipRect.IsEmpty)
					{
						rcl = m_clipRect;
						fopt |= ETO_CLIPPED;
					}
					else if (m_clipRegion != null && !m_clipRegion.IsEmpty)
					{
						pscl = m_clipRegion.Points;
						fopt |= ETO_CLIPPED;
						if (pscl.Length == 0 && _clipStack != null && _clipStack.Count > 0)
						{
							pscl = null;
							rcl = _clipStack.Peek();
						}
					}
				}
				else if (iGraphicsMode == GM_COMPATIBLE && fGetBoundingRect && ptlRef.IsEmpty && !m_currPoint.IsEmpty)
				{
					ptlRef = m_currPoint;
				}
			}

			// When no clip rectangle or outline was chosen, the clip flag is dropped so the output
			// method does not clip to an empty box.
			if (rcl.IsEmpty && pscl == null)
			{
				fopt &= ~(ETO_CLIPPED);
			}	

			string unstr = string.Empty;
			if (fUnicode)
			{
				var newBinary = br.ReadBytes(2 * strLen);
				unstr = Encoding.Unicode.GetString(newBinary);
			}
			else
			{
				var newBinary = br.ReadBytes(strLen);
				unstr = Encoding.Default.GetString(newBinary);
			}

			// Strings of only whitespace and text with no font selected produce no output.
			if (unstr.Trim().Length != 0 && m_metaFont != null)
				EmfExtTextOut(ptlRef, RectangleF.Empty, rcl, unstr, fopt, null, pscl);
		}

        /// <summary>
        /// The record offsets count the 8 bytes before the reader's data, so 8 is subtracted before
        /// seeking. The spacing array is read only when it fits the stream: offDx 76 with 5
        /// characters seeks to 68 and needs 68 + 20 &lt;= length.
        /// </summary>
        private void EmfExtTextOut(BinaryReader br, bool unicode)
        {
            RectangleF rcBounds = ReadDeviceRect(br);	// bounds
            int iGraphicsMode = br.ReadInt32(); // iGraphicsMode - graphics mode
            float exScale = br.ReadSingle(); // exScale - X and Y scales
            float eyScale = br.ReadSingle();
            PointF ptlRef = ReadPoint(br);	// reference point
            int strLen = br.ReadInt32();	// number of characters in string, cch
            int offString = br.ReadInt32();	// offset to string
            int fopt = br.ReadInt32();	// flags
            RectangleF rcl = ReadRectangle(br);	// clipping and/or opaquing rectangle
            int offDx = br.ReadInt32();

            // Высчитываем ptlRef, взяв текущую позицию
            if ((m_textAlign & TA_UPDATECP) == TA_UPDATECP)
            {
                ptlRef = m_currPoint;
            }


            int[] lpDx = null;
            if (offDx > 8 && ((offDx - 8 + 4 * strLen) <= br.BaseStream.Length))
            {
                lpDx = new int[strLen];
                br.BaseStream.Position = offDx - 8;
                for (int i = 0; i < strLen; ++i)
                {
                    lpDx[i] = br.ReadInt32();
                }
            }

            // Opaque text fills its rectangle with the background brush first, even when there is
            // no text.
            if ((fopt & ETO_OPAQUE) != 0)
            {
                Brush brSave = this.m_brush;
                this.m_brush = this.m_bkBrush;

                EmfFillRectangle(rcl);
                this.m_brush = brSave;
            }

            if (strLen == 0)
                return;

            PointF[] pscl = null;
            bool fGetBoundingRect = rcl.IsEmpty;

            if ((fopt & ETO_CLIPPED) != ETO_CLIPPED)
            {
                //Обрабатываем строку, что она начинается за пределами рабочей области
                if (iGraphicsMode == GM_ADVANCED && m_clipAllStrings)
                {
                    // In advanced mode with m_clipAllStrings, a record with no options is clipped
                    // to its own bounds before m_clipRect is considered.
                    if (fopt == 0)
                    {
                        rcl = rcBounds;
                        fopt |= ETO_CLIPPED;
                    }
                    //Используем m_clipRect, если свойство m_clipAllStrings установлено
                    if (m_clipRect != RectangleF.Empty)
                    {
                        rcl = fGetBoundingRect ? m_clipRect : RectangleF.Intersect(rcl, m_clipRect);
                        // When the clip corner lies within one unit of the bounds corner, the clip
                        // is stretched to start at the smaller coordinates. Bounds at (10.4, 20.3)
                        // and a clip at (10.9, 20.8, 100, 30) give (10.4, 20.3, 100.5, 30.5).
                        if (Math.Abs(rcBounds.X - rcl.X) < 1 && Math.Abs(rcBounds.Y - rcl.Y) < 1)
                        {
                            float x = Math.Min(rcBounds.X, rcl.X);
                            float y = Math.Min(rcBounds.Y, rcl.Y);
                            rcl = new RectangleF(x, y, rcl.Width + rcl.X - x, rcl.Height + rcl.Y - y);
                        }
                        fopt |= ETO_CLIPPED;
                    }

                    if (rcl.IsEmpty && this.m_clipRegion != null && !m_clipRegion.IsEmpty)
                    {
                        pscl = m_clipRegion.Points;
                        fopt |= ETO_CLIPPED;
                    }
                }
                else if ((iGraphicsMode == GM_COMPATIBLE &&
                    (fopt == 0 || fopt == ETO_IGNORELANGUAGE)) &&
                    fGetBoundingRect)
                {
                    if (!m_clipRect.IsEmpty)
                    {
                        // Compatible-mode text with no rectangle: empty bounds take m_clipRect;
                        // bounds under 0.2 units in width or height skip the text; otherwise
                        // m_clipRect is used only if its overlap with the bounds matches them in
                        // corner or size to within one unit.
                        if (rcBounds.IsEmpty)
                        {
                            rcl = m_clipRect;
                            fopt |= ETO_CLIPPED;
                        }
                        else if (!m_clipRect.IsEmpty && (rcBounds.Width < 0.2 || rcBounds.Height < 0.2))
                        {
                            return;
                        }
                        else
                        {
                            RectangleF rcIntersect = RectangleF.Intersect(m_clipRect, rcBounds);

                            if (!rcIntersect.IsEmpty && 
                                ((Math.Abs(rcIntersect.X - rcBounds.X) < 1 && 
                                  Math.Abs(rcIntersect.Y - rcBounds.Y) < 1) ||
                                 (Math.Abs(rcIntersect.Width - rcBounds.Width) < 1 && 
                                 Math.Abs(rcIntersect.Height - rcBounds.Height) < 1)))
                            {
                                rcl = m_clipRect;
                                fopt |= ETO_CLIPPED;
                            }
                        }
                    }
                    else if (m_clipRegion != null && !m_clipRegion.IsEmpty)
                    {
                        // With no clip rectangle the region outline clips. An empty outline falls
                        // back to the top of _clipStack, then to the bounds, and the text is
                        // dropped when none of these exist.
                        pscl = m_clipRegion.Points;
                        fopt |= ETO_CLIPPED;

                        if (pscl.Length == 0)
                        {
                            if (_clipStack != null && _clipStack.Count > 0)
                            {
                                pscl = null;
                                RectangleF rectClip = _clipStack.Peek();
                                rcl = rectClip;
                                if (rcl.IsEmpty)
                                {
                                    if (!rcBounds.IsEmpty)
                                        rcl = rcBounds;
                                    else
                                        return;
                                }
                            }
                            else
                            {
                                return;
                            }
                        }
                    }
                }
            }
            else
            {
                // For an already clipped record, a clip rectangle lying inside the bounds is
                // widened to the bounds.
                if (rcBounds.Contains(rcl))
                {
                    rcl = rcBounds;
                }
                else if (!rcBounds.IsEmpty && rcl.IsEmpty)
                {
                    rcl = RectangleF.Intersect(rcl, rcBounds);
                }
            }
            
            if (rcl.IsEmpty && pscl == null)
            {
                fopt &= ~(ETO_CLIPPED);
            }

            // Seeks to the string using the same 8-byte adjustment as the spacing array.
            br.BaseStream.Position = offString - 8;
            string unstr = string.Empty;
            if (unicode)
            {
                var newBinary = br.ReadBytes(2 * strLen);
                unstr = Encoding.Unicode.GetString(newBinary);
            }
            else
            {
                var newBinary = br.ReadBytes(strLen);
                unstr = Encoding.Default.GetString(newBinary);
            }
            if (unstr.Trim().Length != 0 && m_metaFont != null)
            {
                //Отрисовываем строку
                EmfExtTextOut(ptlRef, rcBounds, rcl, unstr, fopt, lpDx, pscl);
            }
        }

        /// <summary>
        /// GDI arc-type records give the bounding box and then the start and end radial points, all
        /// as 32-bit coordinates.
        /// </summary>
        private void EmfPieArc(BinaryReader br, bool pie, bool fill)
		{
			RectangleF rect = ReadRectangle(br);
			PointF start = ReadPoint(br);
			PointF end = ReadPoint(br);
			EmfPieArc(rect, start, end, pie, fill);
		}

		/// <summary>
		/// The bounds are read and ignored. With useCurrent the current position is prepended: 3
		/// points in the record become 4, and afterwards the current position moves to the last
		/// point.
		/// </summary>
		private void EmfPolygon(BinaryReader br, bool shortPoints, bool close, bool useCurrent)
		{
			RectangleF rect = ReadRectangle(br);
			int count = br.ReadInt32();
			if (useCurrent)
			{
				++count;
			}
			PointF[] points = new PointF[count];
			int j = 0;
			if (useCurrent)
			{
				points[j++] = m_currPoint;
			}
			for (int i = j; i < count; ++i)
			{
				if (shortPoints)
				{
					points[i] = ReadPointShort(br);
				}
				else points[i] = ReadPoint(br);

			}

			EmfPolygon(points, close);

			if (useCurrent)
			{
				this.m_currPoint = points[count - 1];
			}
		}
		
		/// <summary>
		/// All polygon sizes come first, then every polygon's points in order; the total count is
		/// read only to advance past it.
		/// </summary>
		private void EmfPolyPolygon(BinaryReader br, bool shortPoints, bool close) 
		{
			RectangleF bounds = ReadRectangle(br);
			int count = br.ReadInt32();
			int total = br.ReadInt32();
			PointF[][] points = new PointF[count][];
			for (int i = 0; i < count; ++i)
			{
				points[i] = new PointF[br.ReadInt32()];
			}
			for (int i = 0; i < count; ++i)
			{
				for (int j = 0; j < points[i].Length; ++j)
				{
					points[i][j] = shortPoints ? ReadPointShort(br) : ReadPoint(br);
				}
			}
			EmfPolyPolygon(points, close);
		}

		/// <summary>
		/// Bezier-to records start from the current position: 3 control points become 4 with
		/// m_currPoint first, and the last one becomes the new current position.
		/// </summary>
		private void EmfPolyBezier(BinaryReader br, bool shortPoints, bool useCurrent)
		{
			RectangleF bounds = ReadRectangle(br);
			int count = br.ReadInt32();
			if (useCurrent)
			{
				++count;
			}
			PointF[] points = new PointF[count];
			int j = 0;
			if (useCurrent)
			{
				points[j++] = this.m_currPoint;
			}
			for (int i = j; i < points.Length; ++i)
			{
				points[i] = shortPoints ? ReadPointShort(br) : ReadPoint(br);
			}
			EmfPolyBezier(points);
			if (useCurrent)
			{
				this.m_currPoint = points[points.Length - 1];
			}
		}
 
        /// <summary>
        /// The bounds are read in device units. A brush index with the high bit clear comes from
        /// _gdiHandles, and one with it set is a stock brush. Only SolidBrush fills are drawn,
        /// rectangle by rectangle, with 8-byte entries read as 16-bit corners and 16-byte entries
        /// as 32-bit corners.
        /// </summary>
        private void EmfFillRgn(BinaryReader br)
        {

            RectangleF rect = ReadDeviceRect(br);
            int crgn = br.ReadInt32();
            int iBrush = br.ReadInt32();

            int mask = 1 << 31;
            object gdiObject;

            //если отрицательное - стандартный брэш
            if ((iBrush & mask) == 0) 
            {
                gdiObject = _gdiHandles[iBrush]; //брэш
            }
            else
            {
                gdiObject = GetStockObject(iBrush);
            }

            int x = br.ReadInt32();
            int y = br.ReadInt32();
            int nrgnHeaderSize = br.ReadInt32();

            Brush brush = (Brush)gdiObject;
            if (brush != null && brush is SolidBrush)
            {
                
                Brush fb = this.m_brush;
                m_brush = brush;
                for (int i = 0; i < nrgnHeaderSize; ++i)
                {
                    int recordLength = br.ReadInt32();
                    
                        if (recordLength == 8)
                        {
                            RectangleF region = ReadRectShort(br);
                            EmfFillRectangle(region);
                        }
                        else if (recordLength == 16)
                        {
                            RectangleF region = ReadRectangle(br);
                            EmfFillRectangle(region);
                        }
                }
                this.m_brush = fb;
            }
        }

        /// <summary>
        /// Device rectangles skip LPtoDP and the transforms and treat right and bottom as
        /// inclusive. At 96 dpi with XFactor 1, left 0 and right 95 give a width of 96 * 72 / 96 =
        /// 72 points.
        /// </summary>
        public RectangleF ReadDeviceRect(BinaryReader br)
        {
            float left = br.ReadInt32() * 72f / _dpi.X * XFactor;
            float top = br.ReadInt32() * 72f / _dpi.Y * YFactor;
            float right = ((float)(br.ReadInt32() + 1)) * 72f / _dpi.X * XFactor;
            float bottom = ((float)(br.ReadInt32() + 1)) * 72f / _dpi.Y * YFactor;
            return new RectangleF(left, top, right - left, bottom - top);
        }

		/// <summary>
		/// The size is measured as the converted end point minus the converted origin, so
		/// translation cancels. With a world translation of (50, 0), a width of 100 maps 0 to 50
		/// and 100 to 150, giving 100.
		/// </summary>
		public RectangleF ReadRectangleF(BinaryReader br)
		{
			PointF topleft = ReadPointF(br);
			SizeF size = ReadSizeF(br);
			return new RectangleF(topleft.X, topleft.Y, size.Width, size.Height);
		}

		public RectangleF ReadRectangleS(BinaryReader br)
		{
			PointF topleft = ReadPointShort(br);
			SizeF size = ReadSizeShort(br);
			return new RectangleF(topleft.X, topleft.Y, size.Width, size.Height);
		}

		/// <summary>
		/// Float point variant used by EMF+ records; it goes through the full ConvertPoint chain.
		/// </summary>
		public PointF ReadPointF(BinaryReader br)
		{
			PointF ptf = PointF.Empty;
			ptf.X = br.ReadSingle();
			ptf.Y = br.ReadSingle();
			return ConvertPoint(ptf);
		}

		public SizeF ReadSizeF(BinaryReader br)
		{
			PointF size1 = ConvertPoint(PointF.Empty);
			PointF size2 = ReadPointF(br);
			return new SizeF(size2.X - size1.X, size2.Y - size1.Y);
		}

		/// <summary>
		/// Unlike ReadRectangleS, this reads two 16-bit corners and takes their difference as the
		/// size.
		/// </summary>
		public RectangleF ReadRectShort(BinaryReader br)
		{
			PointF topleft = ReadPointShort(br);
			PointF bottomright = ReadPointShort(br);
			return new RectangleF(topleft.X, topleft.Y, bottomright.X - topleft.X, bottomright.Y - topleft.Y);
		}

		public RectangleF ReadRectangle(BinaryReader br)
		{
			PointF topleft = ReadPoint(br);
			PointF bottomright = ReadPoint(br);
			return new RectangleF(topleft.X, topleft.Y, bottomright.X - topleft.X, bottomright.Y - topleft.Y);
		}

		/// <summary>
		/// Reads a 32-bit pair as a Point; the implicit conversion to PointF feeds ConvertPoint.
		/// </summary>
		public PointF ReadPoint(BinaryReader br)
		{
			Point pt = Point.Empty;
			pt.X = br.ReadInt32();
			pt.Y = br.ReadInt32();
			return ConvertPoint(pt);
		}

		public PointF ReadPointShort(BinaryReader br)
		{
			Point pt = Point.Empty;
			pt.X = br.ReadInt16();
			pt.Y = br.ReadInt16();
			return ConvertPoint(pt);
		}

		/// <summary>
		/// Offsets are signed bytes, so each axis ranges from -128 to 127; the pair is converted
		/// through ConvertPoint as a point.
		/// </summary>
		public SizeF ReadSizeByte(BinaryReader br)
		{
			Point pt = Point.Empty;
			pt.X = br.ReadSByte();
			pt.Y = br.ReadSByte();
			PointF point = ConvertPoint(pt);
			return new SizeF(point.X, point.Y);
		}
		
		public SizeF ReadSizeShort(BinaryReader br)
		{
			PointF size1 = ConvertPoint(PointF.Empty);
			PointF size2 = ReadPointShort(br);
			return new SizeF(size2.X - size1.X, size2.Y - size1.Y);
		}

		/// <summary>
		/// Used for LOGPEN widths, which are stored as a point whose x is the width.
		/// </summary>
		public SizeF ReadSize(BinaryReader br)
		{
			PointF size1 = ConvertPoint(PointF.Empty);
			PointF size2 = ReadPoint(br);
			return new SizeF(size2.X - size1.X, size2.Y - size1.Y);
		}

		/// <summary>
		/// A count followed by that many float points, each converted; the path gradient brush uses
		/// it for its boundary.
		/// </summary>
		public System.Drawing.PointF[] ReadPath(BinaryReader br)
		{
			var list = new List<PointF>();
			int numberOfPoints = br.ReadInt32();
			for (int j = 0; j < numberOfPoints; ++j)
			{
				list.Add(ReadPointF(br));
			}
			return list.ToArray();
		}

		/// <summary>
		/// LOGBRUSH layout: style, COLORREF, hatch. Every brush becomes solid, transparent when the
		/// style is BS_NULL.
		/// </summary>
		private Brush ReadBrush(BinaryReader br)
		{
			int style = br.ReadInt32();
			int color = br.ReadInt32();
			int hatch = br.ReadInt32();
			return new SolidBrush(style == BS_NULL ? Color.Transparent : ColorTranslator.FromWin32(color));
		}

		/// <summary>
		/// LOGPEN: style, width stored as a point, COLORREF. Only the dash bits of the style are
		/// passed on, so cap and join bits do not reach CreatePen.
		/// </summary>
		private Pen ReadPen(BinaryReader br)
		{
			int style = br.ReadInt32(); // pen style
			SizeF size = ReadSize(br); // pen size
			int color = br.ReadInt32(); // colorref value
			return CreatePen(color, size.Width, style & PS_STYLE_MASK, new float[0]);
		}

		/// <summary>
		/// The four bitmap offset and size fields and the brush style and hatch are skipped. The
		/// width and each dash entry are scaled with ConvertSize, and the full style goes to
		/// CreatePen.
		/// </summary>
		protected Pen ReadExtPen(BinaryReader br)
		{
			br.ReadInt32(); // offset to bitmap info
			br.ReadInt32(); // size of bitmap info
			br.ReadInt32(); // offset to bits
			br.ReadInt32(); // size of bits
			int penstyle = br.ReadInt32(); // pen style
			int penwidth = br.ReadInt32(); // pen width
			br.ReadInt32(); // brush style
			int color = br.ReadInt32();
			br.ReadInt32(); // hatch
			int d = br.ReadInt32();
			float[] pattern = new float[d];

			for (int i = 0; i < d; ++i)
			{
				pattern[i] = ConvertSize((float)br.ReadInt32());
			}
			return CreatePen(color, ConvertSize((float)penwidth), penstyle, pattern);
		}

		/// <summary>
		/// Splits a GDI pen style into dash, cap and join parts. Style 0x2201 gives 0x2201 &amp; 15
		/// = 1 (dash), &amp; 0xF00 = 0x200 (flat caps) and &amp; 0xF000 = 0x2000 (miter join). The
		/// colour is transparent only when the whole style equals PS_NULL.
		/// </summary>
		protected System.Drawing.Pen CreatePen(int color, float width, int style, float[] pattern)
		{
			Pen pen = new Pen(style == PS_NULL ? Color.Transparent : ColorTranslator.FromWin32(color), width);
			int ps = style & PS_STYLE_MASK;
			switch (ps)
			{
				case PS_SOLID:
					break;
				case PS_DASH:
					pen.DashStyle = DashStyle.Dash;
					break;
				case PS_DOT:
					pen.DashStyle = DashStyle.Dot;
					break;
				case PS_DASHDOT:
					pen.DashStyle = DashStyle.DashDot;
					break;
				case PS_DASHDOTDOT:
					pen.DashStyle = DashStyle.DashDotDot;
					break;
				case PS_USERSTYLE:
					for (int j = 0; j < pattern.Length; ++j)
					{
						// Zero-length dash entries become 1e-8 because GDI+ dash patterns accept
						// only positive values.
						if (pattern[j] == 0)
							pattern[j] = 1e-08f;
					}
					pen.DashStyle = DashStyle.Custom;
					pen.DashPattern = pattern;
					break;
			}

			ps = style & PS_ENDCAP_MASK;
			switch (ps)
			{
				// PS_ENDCAP_ROUND is 0, so any style without cap bits gets round caps and round
				// dash caps.
				case PS_ENDCAP_ROUND:
					pen.StartCap = pen.EndCap = LineCap.Round;
					pen.DashCap = DashCap.Round;
					break;
				case PS_ENDCAP_SQUARE:
					pen.StartCap = pen.EndCap = LineCap.Square;
					pen.DashCap = DashCap.Flat;
					break;
				case PS_ENDCAP_FLAT:
					pen.StartCap = pen.EndCap = LineCap.Flat;
					pen.DashCap = DashCap.Flat;
					break;
			}

			ps = style & PS_JOIN_MASK;
			switch (ps)
			{
				case PS_JOIN_ROUND:
					pen.LineJoin = LineJoin.Round;
					break;
				case PS_JOIN_BEVEL:
					pen.LineJoin = LineJoin.Bevel;
					break;
				case PS_JOIN_MITER:
					pen.LineJoin = LineJoin.Miter;
					break;
			}

			return pen;
		}

		/// <summary>
		/// The record body is parsed by the MetaFont constructor, which needs this converter for
		/// size and angle conversion.
		/// </summary>
		protected MetaFont ReadFont(BinaryReader br)
		{
			return new MetaFont(this, br);
		}

		/// <summary>
		/// Six floats in XFORM order, as used by the world-transform records and kept in _xform.
		/// </summary>
		protected float[] ReadTransform(BinaryReader br)
		{
			float[] data = new float[6];
			for (int j = 0; j < data.Length; ++j)
			{
				data[j] = br.ReadSingle();
			}
			return data;
		}

		/// <summary>
		/// Builds the shared stock table once under the lock. Handles with the high bit set are
		/// looked up after clearing it, so 0x80000004 returns the black brush. Handles without that
		/// bit return null, and an unknown stock index throws KeyNotFoundException.
		/// </summary>
		private object GetStockObject(int handle)
		{
			lock (_sysObjectsLock)
			{
				if (_sysObjects == null)
				{
					Font fnFixed = new Font(FontFamily.GenericMonospace, 12);
					Font fnNormal = new Font(FontFamily.GenericSansSerif, 12);

					_sysObjects = new Dictionary<int, object>();
					_sysObjects.Add(WHITE_BRUSH, Brushes.White);
					_sysObjects.Add(LTGRAY_BRUSH, Brushes.LightGray);
					_sysObjects.Add(GRAY_BRUSH, Brushes.Gray);
					_sysObjects.Add(DKGRAY_BRUSH, Brushes.DarkGray);
					_sysObjects.Add(BLACK_BRUSH, Brushes.Black);
					_sysObjects.Add(NULL_BRUSH, Brushes.Transparent);

					_sysObjects.Add(WHITE_PEN, Pens.White);
					_sysObjects.Add(BLACK_PEN, Pens.Black);
					_sysObjects.Add(NULL_PEN, Pens.Transparent);

					_sysObjects.Add(OEM_FIXED_FONT, fnFixed);
					_sysObjects.Add(ANSI_FIXED_FONT, fnFixed);
					_sysObjects.Add(ANSI_VAR_FONT, fnNormal);
					_sysObjects.Add(SYSTEM_FONT, fnNormal);
					_sysObjects.Add(DEVICE_DEFAULT_FONT, fnNormal);
					_sysObjects.Add(DEFAULT_PALETTE, fnNormal);
					_sysObjects.Add(SYSTEM_FIXED_FONT, fnFixed);
					_sysObjects.Add(DEFAULT_GUI_FONT, fnNormal);

					_sysObjects.Add(DC_BRUSH, Brushes.White);
					_sysObjects.Add(DC_PEN, Pens.White);
				}
			}

			if ((handle & 0x80000000) != 0)
			{
				handle = handle & 0x7FFFFFFF;
				return _sysObjects[handle];
			}
			return null;
		}

		/// <summary>
		/// Exposes the reference DC while Render is running; outside Render it is IntPtr.Zero.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public IntPtr HdcXform
		{
			get
			{
				return _hdcXform;
			}
		}
        /// <summary>
        /// Обработка записей SAVEDC, RESTOREDC
        /// </summary>
        /// <param name="recordType"></param>
        /// <param name="br"></param>
        virtual protected void EmfPlusSaveRestoreDC(EmfPlusRecordType recordType, BinaryReader br)
		{
            // On SaveDC the converter's text alignment and colours are written into the DC first,
            // so RestoreDC can bring them back. The clip rectangle and _xform are pushed onto
            // their own stacks alongside the DC save.
            IntPtr hdc = _hdcXform;

			switch (recordType)
			{
				case EmfPlusRecordType.EmfSaveDC:
                    SetTextAlign(hdc, m_textAlign);
                    SetTextColor(hdc, ColorTranslator.ToWin32(m_textBrush.Color));
                    SetBkColor(hdc, ColorTranslator.ToWin32(m_bkBrush.Color));
                    
                    SaveDC(hdc);

					//Отодвигаем прямоугольник отсечения
					if (this._clipStack == null)
						this._clipStack = new Stack<RectangleF>();

					this._clipStack.Push(this.m_clipRect);
                
                    //Отодвигаем матрицу поворота-отражения(трансформации)
					if (this._xformStack == null)
						this._xformStack = new Stack<float[]>();

					this._xformStack.Push(this._xform);

					break;
				case EmfPlusRecordType.EmfRestoreDC:
                    // The record's saved-state argument goes straight to RestoreDC, while the clip
                    // and transform stacks each give back one level; empty stacks clear the clip
                    // and _xform.
                    RestoreDC(hdc, br.ReadInt32());
            
                    m_textAlign = GetTextAlign(hdc);
                    m_textBrush = new SolidBrush(ColorTranslator.FromWin32(GetTextColor(hdc)));
                    m_bkBrush = new SolidBrush(ColorTranslator.FromWin32(GetBkColor(hdc)));

                    //Восстанавливаем, или отменяем установку прямоугольника отсечения
                    //извлекаем из стека (если отодвигали там что-то)
                    if (this._clipStack != null && this._clipStack.Count > 0)
                        this.m_clipRect = this._clipStack.Pop();
                    else
                        this.m_clipRect = RectangleF.Empty;

                    //Восстанавливаем, или отменяем установку матрицы поворота-отражения
                    //извлекаем из стека (если отодвигали текущую там что-то)
                    if (this._xformStack != null && this._xformStack.Count > 0)
                        this._xform = this._xformStack.Pop();
                    else 
                        this._xform = null;

					break;
			}
		}
        /// <summary>
        /// Set records replace the DC's world transform and are remembered in _xform. Modify
        /// records pass their mode to the DC and leave _xform as it was.
        /// </summary>
        private void EmfPlusWorldTransform(EmfPlusRecordType recordType, BinaryReader br)
        {
            IntPtr hdc = _hdcXform;

			float[] xform = ReadTransform(br);
			switch (recordType)
			{
				case EmfPlusRecordType.EmfSetWorldTransform:
                    SetWorldTransform(hdc, xform);
                    
                    //сохраняем новую матрицу трансформации
					this._xform = xform;
					break;
				case EmfPlusRecordType.EmfModifyWorldTransform:
					//применяем к существующей
                    ModifyWorldTransform(hdc, xform, br.ReadInt32());
                    
					break;
			}
		}

        /// <summary>
        /// Window and viewport records are replayed on the reference DC, so LPtoDP in ConvertPoint
        /// maps coordinates exactly as GDI would under the current map mode.
        /// </summary>
        private void EmfPlusSetWindowViewPort(EmfPlusRecordType recordType, BinaryReader br)
        {
            IntPtr hdc = _hdcXform;

			switch (recordType)
			{
				case EmfPlusRecordType.EmfScaleViewportExtEx:
				case EmfPlusRecordType.EmfScaleWindowExtEx:
					int xN = br.ReadInt32(); // x numerator
					int xD = br.ReadInt32(); // x denominator
					int yN = br.ReadInt32(); // y numerator
					int yD = br.ReadInt32(); // y denominator
                    
                    if (recordType == EmfPlusRecordType.EmfScaleViewportExtEx)
                    {
                        ScaleViewportExtEx(hdc, xN, xD, yN, yD, IntPtr.Zero);
                    }
                    else 
                    {
                        ScaleWindowExtEx(hdc, xN, xD, yN, yD, IntPtr.Zero);
                    }

					break;
				case EmfPlusRecordType.EmfSetViewportExtEx:
				case EmfPlusRecordType.EmfSetWindowExtEx:
					int x = br.ReadInt32(); // x-extent
					int y = br.ReadInt32(); // y-extent

                    if (recordType == EmfPlusRecordType.EmfSetViewportExtEx)
                    {
                        SetViewportExtEx(hdc, x, y, IntPtr.Zero);
                    }
                    else
                    {
                        SetWindowExtEx(hdc, x, y, IntPtr.Zero);
                    }
					break;
				case EmfPlusRecordType.EmfSetViewportOrgEx:
				case EmfPlusRecordType.EmfSetWindowOrgEx:
					int xPosition = br.ReadInt32(); // x-coordinate of the origin
					int yPosition = br.ReadInt32(); // y-coordinate of the origin

                    if (recordType == EmfPlusRecordType.EmfSetViewportOrgEx)
                    {
                        SetViewportOrgEx(hdc, xPosition, yPosition, IntPtr.Zero);    
                    }
                    else
                    {
                        SetWindowOrgEx(hdc, xPosition, yPosition, IntPtr.Zero); 
                    }
					break;
			}
			
		}

        /// <summary>
        /// The map mode is applied to the reference DC; extents set afterwards only matter in the
        /// modes where GDI uses them.
        /// </summary>
        private void EmfSetMapMode(BinaryReader br)
        {
            int mapMode = br.ReadInt32();

            SetMapMode(_hdcXform, mapMode);
        }
        #endregion

        #region UNITS CONVERT

        /// <summary>
        /// Приводит точку из GDI-координат к текущим координатам
        /// учитывая преобразования окна и мировых координат.
        /// </summary>
        /// <param name="ptf"></param>
        /// <returns></returns>
        public PointF ConvertPoint(PointF ptf)
		{
			if (this._transform != null)
			{
				PointF[] pts = new PointF[]{ptf};
				_transform.TransformPoints(pts);
				ptf = pts[0];
			}


            //преобразуем значения координат из единиц страницы
            ptf.X = ConvertUnits(ptf.X, _dpi.X);
            ptf.Y = ConvertUnits(ptf.Y, _dpi.Y);

            //переводим логические координаты в координаты устройства
            Point pt = Point.Round(ptf);
            LPtoDP(_hdcXform, ref pt, 1);
            ptf.X = pt.X;
            ptf.Y = pt.Y;
			// In advanced mode LPtoDP already includes the DC's world transform, so _xform is only
			// applied by hand in compatible mode.
			if (_xform != null && GetGraphicsMode(_hdcXform) != GM_ADVANCED)
			{
				ptf.X = ptf.X * _xform[0] + ptf.X * _xform[1] + _xform[4];
				ptf.Y = ptf.X * _xform[2] + ptf.Y * _xform[3] + _xform[5];
			}

			// перевод из пикселей в точки размером 1/72 дюйма
			ptf.X = ptf.X * 72f / _dpi.X * XFactor;
			ptf.Y = ptf.Y * 72f / _dpi.Y * YFactor;
			return ptf;
		}

		/// <summary>
		/// Sizes are distances from the converted origin, so translation drops out; Math.Abs keeps
		/// flipped axes positive.
		/// </summary>
		public SizeF ConvertSize(SizeF szf)
		{
            PointF po = ConvertPoint(PointF.Empty);
            PointF pc = ConvertPoint(new PointF(szf.Width, szf.Height));
			return new SizeF(Math.Abs(pc.X - po.X), Math.Abs(pc.Y - po.Y));
		}

		/// <summary>
		/// A single length is measured along y: (size, size) and the origin are converted and the
		/// vertical distance is returned.
		/// </summary>
		public float ConvertSize(float size)
		{
            PointF po = ConvertPoint(PointF.Empty);
            return (float)Math.Abs(ConvertPoint(new PointF(size, size)).Y - po.Y);
		}

        /// <summary>
        /// Turns page units into pixels at the given dpi. At 96 dpi, 25.4 mm becomes 96 px, 72
        /// points become 96 px and 75 display units become 96 px. Pixel and any unlisted unit pass
        /// through unchanged.
        /// </summary>
        private float ConvertUnits(float value, float dpi)
        {
            switch (_pageUnit)
            {
                case GraphicsUnit.Display:
                	return value * dpi /75;
                case GraphicsUnit.Document:
                	return value * dpi /300;
                case GraphicsUnit.Inch:
                	return value * dpi;
                case GraphicsUnit.Millimeter:
                	return value * dpi /25.4F;
                case GraphicsUnit.Point:
                	return value * dpi /72;
            
                case GraphicsUnit.World:
                	return value * dpi /96;
            }
            return value;
        }

		#endregion

		#region Internal classes
		
		/// <summary>
		/// Обертка для регионов с усправлением отдельными прямоугольниками и контурами
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public class ClipRegion
		{
			/// <summary>
			/// A null region means no clipping at all; IsEmpty reports exactly that, not a
			/// zero-area area.
			/// </summary>
			private Region _region;

			public ClipRegion()
			{
				this._region = null;
			}

			#region Replace methods

			/// <summary>
			/// Copies go through region data, so later changes to the source do not reach this
			/// region.
			/// </summary>
			public void Replace(ClipRegion other)
			{
				if ((other != null) && (!other.IsEmpty))
					this._region = new Region(other._region.GetRegionData());
				else
					this._region = null;
			}

			public void Replace(RectangleF rect)
			{
				if (rect != RectangleF.Empty)
					this._region = new Region(rect);
				else
					this._region = null;
			}

			/// <summary>
			/// Fewer than three points cannot enclose an area and clear the region instead.
			/// </summary>
			public void Replace(PointF[] points)
			{
				if (points != null && points.Length > 2)
					this._region = GetRegion(points);
				else
					this._region = null;
			}

			public void Replace(GraphicsPath path)
			{
				if (path != null)
					this._region = new Region(path);
				else
					this._region = null;
			}

			public void Replace(Region region)
			{
				if (region != null)
					this._region = new Region(region.GetRegionData());
				else
					this._region = null;
			}
			#endregion
			#region Intersect methods

			/// <summary>
			/// Every combining method, including Exclude, Complement and Xor, adopts the operand as
			/// the new region when no region exists yet; only an existing region is actually
			/// combined.
			/// </summary>
			public void Intersect(ClipRegion other)
			{
				if (this._region != null)
					this._region.Intersect(other._region);
				else
					this.Replace(other);
			}

			public void Intersect(RectangleF rect)
			{
				if (this._region != null)
					this._region.Intersect(rect);
				else
					this.Replace(rect);
			}

			public void Intersect(PointF[] points)
			{
				if (this._region != null)
					this._region.Intersect(GetRegion(points));
				else
					this.Replace(points);
			}

			public void Intersect(GraphicsPath path)
			{
				if (this._region != null)
					this._region.Intersect(path);
				else
					this.Replace(path);
			}

			public void Intersect(Region region)
			{
				if (this._region != null)
					this._region.Intersect(region);
				else
					this.Replace(region);
			}
			#endregion
			#region Complement methods

			public void Complement(ClipRegion other)
			{
				if (this._region != null)
					this._region.Complement(other._region);
				else
					this.Replace(other);
			}

			public void Complement(RectangleF rect)
			{
				if (this._region != null)
					this._region.Complement(rect);
				else
					this.Replace(rect);
			}

			public void Complement(PointF[] points)
			{
				if (this._region != null)
					this._region.Complement(GetRegion(points));
				else
					this.Replace(points);
			}

			public void Complement(GraphicsPath path)
			{
				if (this._region != null)
					this._region.Complement(path);
				else
					this.Replace(path);
			}

			public void Complement(Region region)
			{
				if (this._region != null)
					this._region.Complement(region);
				else
					this.Replace(region);
			}
			#endregion
			#region Exclude methods

			public void Exclude(ClipRegion other)
			{
				if (this._region != null)
					this._region.Exclude(other._region);
				else
					this.Replace(other);
			}

			public void Exclude(RectangleF rect)
			{
				if (this._region != null)
					this._region.Exclude(rect);
				else
					this.Replace(rect);
			}

			public void Exclude(PointF[] points)
			{
				if (this._region != null)
					this._region.Exclude(GetRegion(points));
				else
					this.Replace(points);
			}

			public void Exclude(GraphicsPath path)
			{
				if (this._region != null)
					this._region.Exclude(path);
				else
					this.Replace(path);
			}

			public void Exclude(Region region)
			{
				if (this._region != null)
					this._region.Exclude(region);
				else
					this.Replace(region);
			}
			#endregion
			#region Union methods

			public void Union(ClipRegion other)
			{
				if (this._region != null)
					this._region.Union(other._region);
				else
					this.Replace(other);
			}

			public void Union(RectangleF rect)
			{
				if (this._region != null)
					this._region.Union(rect);
				else
					this.Replace(rect);
			}

			public void Union(PointF[] points)
			{
				if (this._region != null)
					this._region.Union(GetRegion(points));
				else
					this.Replace(points);
			}

			public void Union(GraphicsPath path)
			{
				if (this._region != null)
					this._region.Union(path);
				else
					this.Replace(path);
			}

			public void Union(Region region)
			{
				if (this._region != null)
					this._region.Union(region);
				else
					this.Replace(region);
			}
			#endregion
			#region Xor methods

			public void Xor(ClipRegion other)
			{
				if (this._region != null)
					this._region.Xor(other._region);
				else
					this.Replace(other);
			}

			public void Xor(RectangleF rect)
			{
				if (this._region != null)
					this._region.Xor(rect);
				else
					this.Replace(rect);
			}

			public void Xor(PointF[] points)
			{
				if (this._region != null)
					this._region.Xor(GetRegion(points));
				else
					this.Replace(points);
			}

			public void Xor(GraphicsPath path)
			{
				if (this._region != null)
					this._region.Xor(path);
				else
					this.Replace(path);
			}

			public void Xor(Region region)
			{
				if (this._region != null)
					this._region.Xor(region);
				else
					this.Replace(region);
			}
			#endregion
			#region Transform methods

			public void Transform(Matrix matrix)
			{
				if (this._region != null)
					this._region.Transform(matrix);

			}

			public void Translate(float dx, float dy)
			{
				if (this._region != null)
					this._region.Translate(dx, dy);

			}

			/// <summary>
			/// Releases the native region; the clip then reads as empty.
			/// </summary>
			public void Reset()
			{
				if (this._region != null)
				{
					this._region.Dispose();
					this._region = null;
				}
			}
			#endregion
			#region Properties

			public bool IsEmpty
			{
				get{ return this._region == null;}
			}

			/// <summary>
			/// Only a region made of a single scan rectangle reports a Rectangle; anything more
			/// complex reads as RectangleF.Empty.
			/// </summary>
			public RectangleF Rectangle
			{
				get
				{
					if (this._region != null)
					{
						var tmp = new Matrix();
						RectangleF[] rects = this._region.GetRegionScans(tmp);
						if (rects.Length == 1) return rects[0];
					}
					return RectangleF.Empty;
				}
				set
				{
					this._region = value != RectangleF.Empty ? new Region(value) : null;
				}
			}

			/// <summary>
			/// Builds an outline from the region's scan rectangles with GetRectPoints; an empty
			/// clip gives an empty array.
			/// </summary>
			public PointF[] Points
			{
				get
				{
					if (this._region != null)
					{
						Matrix tmm = new Matrix();
						RectangleF[] rcs = this._region.GetRegionScans(tmm);
						return ClipRegion.GetRectPoints(rcs);
					}
					return new PointF[0];
				}
				set
				{
					this._region = value != null && value.Length > 2 ? GetRegion(value) : null;
				}
			}

			#endregion
			#region Private functions

			internal static bool IsRectangle(PointF[] pts)
			{
				RectangleF rf;
				return IsRectangle(pts, out rf);
			}

			/// <summary>
			/// Compares the bounding boxes of the diagonals pts[0] to pts[2] and pts[1] to pts[3];
			/// equal, non-empty boxes mean an axis-aligned rectangle. Only the first four points
			/// are examined, and the count must be a multiple of 4.
			/// </summary>
			internal static bool IsRectangle(PointF[] pts, out RectangleF rc)
			{
				rc = RectangleF.Empty;
				if (pts.Length % 4 != 0) return false;

				var rc1 = new RectangleF(
					Math.Min(pts[0].X, pts[2].X),
					Math.Min(pts[0].Y, pts[2].Y),
					Math.Abs(pts[0].X - pts[2].X),
					Math.Abs(pts[0].Y - pts[2].Y));

				var rc2 = new RectangleF(
					Math.Min(pts[1].X, pts[3].X),
					Math.Min(pts[1].Y, pts[3].Y),
					Math.Abs(pts[1].X - pts[3].X),
					Math.Abs(pts[1].Y - pts[3].Y));

				if(rc1.IsEmpty || !rc1.Equals(rc2)) return false;
				rc = rc1;
				
				return true;
			}

			/// <summary>
			/// Corners in order top-left, top-right, bottom-right, bottom-left.
			/// </summary>
			internal static PointF[] GetRectPoints(RectangleF rc)
			{
				return new PointF[]
				{
					new PointF(rc.Left, rc.Top),
					new PointF(rc.Right, rc.Top),
					new PointF(rc.Right, rc.Bottom),
					new PointF(rc.Left, rc.Bottom)
				};
			}

			/// <summary>
			/// Keeps top corners of scans in the upper half and bottom corners of scans in the
			/// lower half, then walks to the nearest remaining point and drops points within 1 of
			/// the line through the last two. For one scan (0,0,10,10) the walk gives (0,0),
			/// (10,0), (10,10), (0,10).
			/// </summary>
			internal static PointF[] GetRectPoints(RectangleF[] rcs)
			{
				var points = new List<PointF>();
				var lu = new List<PointF>();

				float minY = float.MaxValue, maxY = float.MinValue;
				foreach (var r in rcs)
				{
					minY = Math.Min(minY, r.Top);
					maxY = Math.Max(maxY, r.Bottom);
				}

				float centerY = (minY + maxY) / 2;

				foreach (var rc in rcs)
				{
					if (rc.Top <= centerY)
					{
						points.Add(new PointF(rc.Left, rc.Top));
						points.Add(new PointF(rc.Right, rc.Top));
					}

					if (rc.Bottom > centerY)
					{
						points.Add(new PointF(rc.Left, rc.Bottom));
						points.Add(new PointF(rc.Right, rc.Bottom));
					}
				}

				int start = 0;
				
				while (points.Count > 0)
				{
					PointF pt = points[start];
					while (lu.Count > 1)
					{
						var p1 = lu[lu.Count - 2];
						var p2 = lu[lu.Count - 1];
						// This is twice the area of the triangle p1, p2, pt; at 1 or less p2 is
						// treated as lying on the line and removed.
						double mult = Math.Abs((p2.X - p1.X) * (pt.Y - p1.Y) - (pt.X - p1.X) * (p2.Y - p1.Y));
						if (mult > 1) break;
						lu.RemoveAt(lu.Count - 1);
					}
					lu.Add(pt);
					
					points.RemoveAt(start);

					double dist = double.MaxValue;
					int next = 0;
					for (int i = 0; i < points.Count; ++i)
					{
						var d = Math.Sqrt(Math.Pow(pt.X - points[i].X, 2) +	Math.Pow(pt.Y - points[i].Y, 2));
						if (d < dist)
						{
							dist = d;
							next = i;
						}
					}
					start = next;
				}
				return lu.ToArray(); 
			}

			/// <summary>
			/// The points form a polyline path, and the region fills it as a closed shape.
			/// </summary>
			static private Region GetRegion(PointF[] points)
			{
				var gp = new GraphicsPath();
				gp.AddLines(points);
				return new Region(gp);
			}
			#endregion
		}

		/// <summary>
		/// Helper-class
		/// Для определения встретился ли метафайлу Win-шрифт
		/// или нам стоит определить экранный (GDI) шрифт, который ближе
		/// всего соответствует указанному.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public class MetaFont
		{
			/// <summary>
			/// Shared cache of the face name GDI+ resolves for the "System" font; it is reused for
			/// later System fonts in any converter.
			/// </summary>
			static string _systemFaceName = null;
			static object _systemFaceNameLock = new object();

			private Font _font;
			private float _angle;
			float _widthCoeff = 1;
			internal MetaFont(MetafileConverterBase mf, Font font)
			{
				_font = font;
			}

			/// <summary>
			/// Reads a LOGFONT in native field order, including a 64-byte UTF-16 face name that is
			/// cut at its first null character.
			/// </summary>
			internal MetaFont(MetafileConverterBase mf, BinaryReader br)
			{
				LOGFONT lf = new LOGFONT();
				lf.lfHeight = br.ReadInt32(); // height of font
				lf.lfWidth = br.ReadInt32(); // Specifies the average width, in logical units, of characters in the font.

				lf.lfEscapement = br.ReadInt32(); // angle of escapement
				lf.lfOrientation = br.ReadInt32(); // orientation angle
				lf.lfWeight = br.ReadInt32(); // font weight
				lf.lfItalic = br.ReadByte(); // italic
				lf.lfUnderline = br.ReadByte(); // underline
				lf.lfStrikeOut = br.ReadByte(); // strikeout
				lf.lfCharSet = br.ReadByte(); // charset
				lf.lfOutPrecision = br.ReadByte(); // output precision
				lf.lfClipPrecision = br.ReadByte(); // clipping precision
				lf.lfQuality = br.ReadByte(); // output quality
				lf.lfPitchAndFamily = br.ReadByte(); // pitch and family
				byte[] faceName = br.ReadBytes(LOGFONT.LF_FACESIZE * 2);
				lf.lfFaceName = Encoding.Unicode.GetString(faceName, 0, faceName.Length); // typeface name

				// Weight 700 or more sets bold; any non-zero italic, underline or strikeout byte
				// sets that style.
				FontStyle style = FontStyle.Regular;
				if (lf.lfWeight >= FW_BOLD)
					style |= FontStyle.Bold;
				if (lf.lfItalic != 0)
					style |= FontStyle.Italic;
				if (lf.lfUnderline != 0)
					style |= FontStyle.Underline;
				if (lf.lfStrikeOut != 0)
					style |= FontStyle.Strikeout;


				int nullIndex = lf.lfFaceName.IndexOf('\0');

				if (nullIndex > -1)
				{
					lf.lfFaceName = lf.lfFaceName.Substring(0, nullIndex);
				}

				try
				{
					// GDI resolves the LOGFONT against the reference DC, and its size is then
					// converted into output points with ConvertSize.
					using (Font gdi = Font.FromLogFont(lf, mf._hdcXform))
					{
						bool needSystemFontName = lf.lfFaceName == "System";

						if (needSystemFontName)
						{
							//специальная обработка для системного шрифта
							lock (_systemFaceNameLock)
							{
								if (_systemFaceName != null)
									lf.lfFaceName = _systemFaceName;
							}
						}

						float size = mf.ConvertSize(gdi.Size);

						// for GREEK_CHARSET with a substituted typeface, size is taken from lfHeight
						if (lf.lfCharSet == 161 && !gdi.Name.Equals(lf.lfFaceName))
						{
							size = mf.ConvertSize(Math.Abs(lf.lfHeight));
						}
						
						// The new font keeps the face name from the record, the converted size and
						// style, and GDI's unit, charset and vertical setting.
						_font = new Font(
							lf.lfFaceName.TrimEnd(new char[] { '\0', ' ' }), //trim names
							size, //size
							style, //style
							gdi.Unit, //unit
							gdi.GdiCharSet, //charset
							gdi.GdiVerticalFont); //isVertical

						//если выбрано системное имя шрифта, то сохраняем его
						if (needSystemFontName && _font != null)
						{
							lock (_systemFaceNameLock)
							{
								_systemFaceName = _font.Name;
							}
						}
					}
				}
				catch { }

				// если шрифт создать не получилось
				if (_font == null)
				{
					// The fallback uses |lfHeight| through ConvertSize with a floor of 0.5 points,
					// so an lfHeight of 0 still makes a usable font.
					float size = mf.ConvertSize(Math.Abs(lf.lfHeight));

					// ограничиваем минимальный размер шрифта
					if (size <= 0.5f)
						size = 0.5f;

					_font = new Font(
						lf.lfFaceName,
						size,
						style);

					
				}

				// If converting (0, 100) yields a smaller y than the origin, the mapping flips the
				// y axis, so the escapement is negated to keep the drawn angle's direction.
				if (lf.lfEscapement != 0)
				{
					PointF orig = mf.ConvertPoint(PointF.Empty);
					PointF shifted = mf.ConvertPoint(new PointF(0, 100));

					if (shifted.Y < orig.Y)
					{
						lf.lfEscapement = -lf.lfEscapement;
					}
				}

				this._widthCoeff = 1;

				// Width is given relative to height: lfWidth 6 with lfHeight 12 gives 0.5. A zero
				// in either field keeps 1.
				if (lf.lfWidth != 0 && lf.lfHeight != 0)
				{
					this._widthCoeff = (float)lf.lfWidth / lf.lfHeight;
				}

				// Both operands are integers, so tenths are truncated: 455 gives 45 degrees.
				this._angle = lf.lfEscapement / 10; // from 0.1 degree units to degrees
			}

			public Font Font { get { return _font; } }

			public float FontAngle
			{
				get
				{
					return _angle;
				}
			}

			public float WidthCoeff
			{
				get { return _widthCoeff; }
			}

			/// <summary>
			/// Lets a MetaFont be passed wherever a Font is expected by returning its wrapped font.
			/// </summary>
			public static implicit operator Font(MetaFont mf)
			{
				return mf.Font;
			}
		}

		#endregion
	}
}
