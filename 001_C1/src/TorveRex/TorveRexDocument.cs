using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Win32;

namespace C1.TorveRex
{
	/// <summary>
	/// A PDF document drawn with GDI-style calls. Coordinates are points from the top-left corner
	/// of the current page; ConvertCoordinates turns them into PDF coordinates (bottom-left).
	/// Between BeginPath and EndPath the drawing calls only build a path, which FillStroke then
	/// paints or makes the clip.
	/// </summary>
	internal partial class TorveRexDocument : TorveRexDocumentBase
	{
		internal string _cmdFont;
		internal RectangleF _clipRectPath;
		internal bool _stopPathClip;
		internal bool _oldTextMeasure;

		int _currentPage;
		StreamWriter _pathSW;
		MemoryStream _pathData;
		string _pendingPath;
		FillMode _fillMode;
		// where the path being built ends, as written; null when the next figure starts anew
		string _pathPoint;
		// the points of the figure that FillPicture fills
		List<PointF> _figurePoints;

		public TorveRexDocument()
		{
			ParseEmfPlus = true;
			Pages.Add(new PdfPage(this, new SizeF(612f, 792f)));
			CurrentPage = 0;
		}

		#region pages
		internal int CurrentPage
		{
			get { return _currentPage; }
			set
			{
				_currentPage = Math.Max(0, Math.Min(value, Pages.Count - 1));
				_sw = Pages[_currentPage]._sw;
			}
		}

		PdfPage Page
		{
			get { return Pages[_currentPage]; }
		}

		/// <summary>
		/// Size of the current page in points.
		/// </summary>
		internal SizeF PageSize
		{
			get { return Page._size; }
			set { Page._size = value; }
		}

		internal override RectangleF PageRectangle
		{
			get { return new RectangleF(PointF.Empty, Page._size); }
		}

		internal PdfDocumentPathState PathState { get; private set; }

		/// <summary>
		/// Whether DrawMetafile reads the EMF+ records of dual metafiles.
		/// </summary>
		internal bool ParseEmfPlus { get; set; }

		/// <summary>
		/// Adds a page of the current page's size and makes it current.
		/// </summary>
		internal void NewPage()
		{
			Pages.Add(new PdfPage(this, PageSize));
			CurrentPage = Pages.Count - 1;
		}

		internal void Save(Stream stream)
		{
			FillStrokeInternal(false, false, false, _fillMode, false);
			WriteDocument(stream);
		}

		internal void Save(string fileName)
		{
			using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
				Save(fs);
		}

		internal PointF ConvertCoordinates(PointF pt)
		{
			return new PointF(pt.X, PageSize.Height - pt.Y);
		}

		/// <summary>
		/// The same rectangle in the other coordinate system; applying it twice gives rc back.
		/// </summary>
		internal RectangleF ConvertCoordinates(RectangleF rc)
		{
			return Flip(rc, PageSize.Height);
		}

		static RectangleF Flip(RectangleF rc, float height)
		{
			return new RectangleF(rc.X, height - rc.Y - rc.Height, rc.Width, rc.Height);
		}
		#endregion

		#region navigation and fields
		internal void AddBookmark(string text, int level, float y)
		{
			AddBookmark(text, level, CurrentPage, y);
		}

		internal void AddBookmark(string text, int level, int pageNo, float y)
		{
			PdfPage page = Pages[pageNo];
			Bookmarks.Add(new PdfBookmark(text, level, page, page._size.Height - y, false));
		}

		internal void AddTarget(string name, RectangleF rc)
		{
			AddTarget(name, CurrentPage, rc);
		}

		internal void AddTarget(string name, int page, RectangleF rc)
		{
			PdfPage target = Pages[page];
			_targets.Add(new PdfTarget(name, target, Flip(rc, target._size.Height)));
		}

		internal void AddLink(string url, RectangleF rc)
		{
			_links.Add(new PdfLink(url, Page, ConvertCoordinates(rc)));
		}

		/// <summary>
		/// Places a form field on the current page. Fields that share a name must be of one type
		/// (radio buttons of one name make a group).
		/// </summary>
		internal void AddField(PdfFieldBase field, RectangleF rc)
		{
			int index = field.Name.Length > 0 ? _acrofields.IndexOf(field.Name) : -1;
			if (index >= 0 && _acrofields[index]._field.FieldType != field.FieldType)
				throw new ArgumentException(Strings.Errors.DuplicateAcroFieldName);
			_acrofields.Add(new PdfAcrofield(field, Page, ConvertCoordinates(rc)));
		}
		#endregion

		#region resources
		internal void SetResources(Pen pen)
		{
			if (pen == null)
				return;
			Color color = GetColor(pen.Brush) ?? Color.Black;
			SetGraphicsState(color);
			Write(color, true);
			Write("{0} w\r\n", FmtDouble(pen.Width));
			float w = Math.Max(pen.Width, 0.1f);
			float[] dash = null;
			switch (pen.DashStyle)
			{
				case DashStyle.Dash: dash = new float[] { 3, 1 }; break;
				case DashStyle.Dot: dash = new float[] { 1, 1 }; break;
				case DashStyle.DashDot: dash = new float[] { 3, 1, 1, 1 }; break;
				case DashStyle.DashDotDot: dash = new float[] { 3, 1, 1, 1, 1, 1 }; break;
				case DashStyle.Custom: dash = pen.DashPattern; break;
			}
			if (dash != null)
			{
				StringBuilder sb = new StringBuilder("[");
				foreach (float d in dash)
					sb.Append(FmtDouble(d * w)).Append(' ');
				Write("{0}] 0 d\r\n", sb.ToString().TrimEnd());
			}
			else
				Write("[] 0 d\r\n");
			Write("{0} J {1} j\r\n", pen.StartCap == LineCap.Round ? 1 : pen.StartCap == LineCap.Square ? 2 : 0,
				pen.LineJoin == LineJoin.Round ? 1 : pen.LineJoin == LineJoin.Bevel ? 2 : 0);
		}

		internal void SetResources(Brush brush)
		{
			Color? color = GetColor(brush);
			if (color == null)
				return;
			SetGraphicsState(color.Value);
			Write(color.Value, false);
		}

		internal void SetResources(Pen pen, Brush brush)
		{
			SetResources(pen);
			SetResources(brush);
		}

		/// <summary>
		/// The colour a brush paints with; gradients and hatches by their first colour, textures
		/// gray. (Paint fills figures with a picture of such brushes.)
		/// </summary>
		static Color? GetColor(Brush brush)
		{
			if (brush is SolidBrush)
				return ((SolidBrush)brush).Color;
			if (brush is HatchBrush)
				return ((HatchBrush)brush).ForegroundColor;
			if (brush is LinearGradientBrush)
				return ((LinearGradientBrush)brush).LinearColors[0];
			if (brush is PathGradientBrush)
				return ((PathGradientBrush)brush).CenterColor;
			if (brush is TextureBrush)
				return Color.Gray;
			return null;
		}
		#endregion

		#region paths
		internal void BeginPath()
		{
			FillStrokeInternal(false, false, false, _fillMode, false);
			_pathData = new MemoryStream();
			_pathSW = _sw;
			_sw = new StreamWriter(_pathData, Encoding.GetEncoding(28591));
			_pathPoint = null;
			PathState = PdfDocumentPathState.Construct;
		}

		internal void EndPath()
		{
			if (PathState != PdfDocumentPathState.Construct)
				return;
			_sw.Flush();
			_pendingPath = Encoding.GetEncoding(28591).GetString(_pathData.ToArray());
			_sw = _pathSW;
			PathState = PdfDocumentPathState.Ended;
		}

		internal void CloseFigure()
		{
			Write("h\r\n");
			_pathPoint = null;
		}

		/// <summary>
		/// A move starts a new subpath: the next figure begins with "m" even where the path ends.
		/// </summary>
		internal void RestartPathInternal()
		{
			_pathPoint = null;
		}

		internal void SetFillMode(FillMode mode)
		{
			_fillMode = mode;
		}

		internal void FillStroke(bool close, bool fill, bool stroke, bool clip = false)
		{
			FillStrokeInternal(close, fill, stroke, _fillMode, clip);
		}

		/// <summary>
		/// Paints the path built between BeginPath and EndPath: fills, strokes, both, or makes it
		/// the clip (inside a marked section and a saved state that RestoreDC closes).
		/// </summary>
		internal void FillStrokeInternal(bool close, bool fill, bool stroke, FillMode mode, bool clip)
		{
			if (PathState == PdfDocumentPathState.Construct)
				EndPath();
			if (_pendingPath == null)
				return;
			string even = mode == FillMode.Alternate ? "*" : string.Empty;
			if (clip)
			{
				if (_stopPathClip)
					Write("Q EMC\r\n");
				Write("/Clip BMC q\r\n");
				_stopPathClip = true;
			}
			Write(_pendingPath);
			if (close)
				Write("h\r\n");
			if (clip)
				Write("W{0} n\r\n", even);
			else if (fill && stroke)
				Write("B{0}\r\n", even);
			else if (fill)
				Write("f{0}\r\n", even);
			else if (stroke)
				Write("S\r\n");
			else
				Write("n\r\n");
			_pendingPath = null;
			PathState = PdfDocumentPathState.None;
		}

		bool Building
		{
			get { return PathState == PdfDocumentPathState.Construct; }
		}

		/// <summary>
		/// Paints the figure that draw writes, with the pen or the brush, in its own graphics
		/// state; while a path is built only the figure is written.
		/// </summary>
		void Paint(Pen pen, Brush brush, FillMode mode, Action draw)
		{
			if (Building)
			{
				draw();
				return;
			}
			bool picture = pen == null && brush != null && !(brush is SolidBrush);
			Color? color = pen != null ? GetColor(pen.Brush) : GetColor(brush);
			if (!picture && (color == null || color.Value.A == 0))
				return;
			Write("q\r\n");
			if (picture)
			{
				FillPicture(brush, mode, draw);
				Write("Q\r\n");
				return;
			}
			if (pen != null)
				SetResources(pen);
			else
				SetResources(brush);
			draw();
			Write(pen != null ? "S\r\n" : mode == FillMode.Alternate ? "f*\r\n" : "f\r\n");
			Write("Q\r\n");
		}

		/// <summary>
		/// Fills the figure that draw writes with a brush that is not one colour (texture,
		/// gradient, hatch): the figure clips a picture of the brush over its bounds, painted in
		/// page coordinates (a pixel a point) so that the brush lies where it does on the page.
		/// </summary>
		void FillPicture(Brush brush, FillMode mode, Action draw)
		{
			_figurePoints = new List<PointF>();
			draw();
			PointF[] points = _figurePoints.ToArray();
			_figurePoints = null;
			if (points.Length == 0)
				return;
			Write(mode == FillMode.Alternate ? "W* n\r\n" : "W n\r\n");
			RectangleF bounds = RectangleF.FromLTRB(points.Min(p => p.X), points.Min(p => p.Y), points.Max(p => p.X), points.Max(p => p.Y));
			Bitmap bmp = new Bitmap(Math.Max(1, (int)Math.Ceiling(bounds.Width)), Math.Max(1, (int)Math.Ceiling(bounds.Height)));
			using (Graphics g = Graphics.FromImage(bmp))
			{
				g.PageUnit = GraphicsUnit.Pixel;
				g.TranslateTransform(-bounds.X, -bounds.Y);
				g.FillRectangle(brush, bounds);
			}
			DrawImage(bmp, new RectangleF(bounds.Location, bmp.Size), RectangleF.Empty);
		}

		/// <summary>
		/// While a path is built, a figure that starts where the path ends goes on with it (lines
		/// drawn one after the other make one figure).
		/// </summary>
		void MoveTo(PointF pt)
		{
			string xy = FmtPoint(pt);
			if (Building && xy == _pathPoint)
				return;
			_pathPoint = xy;
			Write("{0} m\r\n", xy);
		}

		void LineTo(PointF pt)
		{
			_pathPoint = FmtPoint(pt);
			Write("{0} l\r\n", _pathPoint);
		}

		string FmtPoint(PointF pt)
		{
			if (_figurePoints != null)
				_figurePoints.Add(pt);
			pt = ConvertCoordinates(pt);
			return FmtDouble(pt.X) + " " + FmtDouble(pt.Y);
		}

		void CurveTo(PointF p1, PointF p2, PointF p3)
		{
			string c1 = FmtPoint(p1), c2 = FmtPoint(p2);
			_pathPoint = FmtPoint(p3);
			Write("{0} {1} {2} c\r\n", c1, c2, _pathPoint);
		}

		void Polyline(PointF[] points, bool close)
		{
			if (points == null || points.Length == 0)
				return;
			MoveTo(points[0]);
			for (int i = 1; i < points.Length; i++)
				LineTo(points[i]);
			if (close)
				CloseFigure();
		}

		void RectanglePath(RectangleF rc, SizeF corner)
		{
			if (corner.Width <= 0 || corner.Height <= 0)
			{
				Polyline(new[] { rc.Location, new PointF(rc.Right, rc.Top), new PointF(rc.Right, rc.Bottom), new PointF(rc.Left, rc.Bottom) }, true);
				return;
			}
			float cw = Math.Min(corner.Width, rc.Width), ch = Math.Min(corner.Height, rc.Height);
			ArcPath(new RectangleF(rc.Left, rc.Top, cw, ch), 180, 90, true);
			ArcPath(new RectangleF(rc.Right - cw, rc.Top, cw, ch), 270, 90, false);
			ArcPath(new RectangleF(rc.Right - cw, rc.Bottom - ch, cw, ch), 0, 90, false);
			ArcPath(new RectangleF(rc.Left, rc.Bottom - ch, cw, ch), 90, 90, false);
			Write("h\r\n");
		}

		/// <summary>
		/// An elliptic arc (GDI angles: degrees, clockwise from the x axis) in Bezier pieces of at
		/// most 90 degrees; it starts with a move, or a line from the current point.
		/// </summary>
		void ArcPath(RectangleF rc, float startAngle, float sweepAngle, bool move)
		{
			double rx = rc.Width / 2.0, ry = rc.Height / 2.0, cx = rc.X + rx, cy = rc.Y + ry;
			int n = Math.Max(1, (int)Math.Ceiling(Math.Abs(sweepAngle) / 90.0 - 0.0001));
			double step = sweepAngle / n * Math.PI / 180.0;
			double a = startAngle * Math.PI / 180.0;
			PointF start = new PointF((float)(cx + rx * Math.Cos(a)), (float)(cy + ry * Math.Sin(a)));
			if (move)
				MoveTo(start);
			else
				LineTo(start);
			double k = 4.0 / 3.0 * Math.Tan(step / 4.0);
			for (int i = 0; i < n; i++, a += step)
			{
				double b = a + step;
				CurveTo(new PointF((float)(cx + rx * (Math.Cos(a) - k * Math.Sin(a))), (float)(cy + ry * (Math.Sin(a) + k * Math.Cos(a)))),
					new PointF((float)(cx + rx * (Math.Cos(b) + k * Math.Sin(b))), (float)(cy + ry * (Math.Sin(b) - k * Math.Cos(b)))),
					new PointF((float)(cx + rx * Math.Cos(b)), (float)(cy + ry * Math.Sin(b))));
			}
		}

		void PiePath(RectangleF rc, float startAngle, float sweepAngle)
		{
			MoveTo(new PointF(rc.X + rc.Width / 2, rc.Y + rc.Height / 2));
			ArcPath(rc, startAngle, sweepAngle, false);
			CloseFigure();
		}

		void GraphicsPathPath(GraphicsPath path)
		{
			if (path.PointCount == 0)
				return;
			PointF[] pts = path.PathPoints;
			byte[] types = path.PathTypes;
			for (int i = 0; i < pts.Length; i++)
			{
				int type = types[i] & 7;
				if (type == 0)
					MoveTo(pts[i]);
				else if (type == 3 && i + 2 < pts.Length)
				{
					CurveTo(pts[i], pts[i + 1], pts[i + 2]);
					i += 2;
				}
				else
					LineTo(pts[i]);
				if ((types[i] & 0x80) != 0)
					CloseFigure();
			}
		}
		#endregion

		#region drawing
		internal void DrawLine(Pen pen, PointF pt1, PointF pt2)
		{
			Paint(pen, null, _fillMode, () => Polyline(new[] { pt1, pt2 }, false));
		}

		internal void DrawLines(Pen pen, PointF[] points)
		{
			Paint(pen, null, _fillMode, () => Polyline(points, false));
		}

		internal void DrawPolygon(Pen pen, PointF[] points)
		{
			Paint(pen, null, _fillMode, () => Polyline(points, true));
		}

		internal void FillPolygon(Brush brush, PointF[] points, FillMode mode)
		{
			Paint(null, brush, mode, () => Polyline(points, true));
		}

		internal void DrawRectangle(Pen pen, RectangleF rc)
		{
			DrawRectangle(pen, rc, SizeF.Empty);
		}

		internal void DrawRectangle(Pen pen, RectangleF rc, SizeF corner)
		{
			Paint(pen, null, _fillMode, () => RectanglePath(rc, corner));
		}

		internal void FillRectangle(Brush brush, RectangleF rc)
		{
			FillRectangle(brush, rc, SizeF.Empty);
		}

		internal void FillRectangle(Brush brush, RectangleF rc, SizeF corner)
		{
			Paint(null, brush, FillMode.Winding, () => RectanglePath(rc, corner));
		}

		internal void DrawEllipse(Pen pen, RectangleF rc)
		{
			Paint(pen, null, _fillMode, () => { ArcPath(rc, 0, 360, true); Write("h\r\n"); });
		}

		internal void FillEllipse(Brush brush, RectangleF rc)
		{
			Paint(null, brush, FillMode.Winding, () => { ArcPath(rc, 0, 360, true); Write("h\r\n"); });
		}

		internal void DrawArc(Pen pen, RectangleF rc, float startAngle, float sweepAngle)
		{
			Paint(pen, null, _fillMode, () => ArcPath(rc, startAngle, sweepAngle, true));
		}

		/// <summary>
		/// Fills the area between the arc and its chord.
		/// </summary>
		internal void FillArc(Brush brush, RectangleF rc, float startAngle, float sweepAngle)
		{
			Paint(null, brush, FillMode.Winding, () => { ArcPath(rc, startAngle, sweepAngle, true); CloseFigure(); });
		}

		internal void DrawPie(Pen pen, RectangleF rc, float startAngle, float sweepAngle)
		{
			Paint(pen, null, _fillMode, () => PiePath(rc, startAngle, sweepAngle));
		}

		internal void FillPie(Brush brush, RectangleF rc, float startAngle, float sweepAngle)
		{
			Paint(null, brush, FillMode.Winding, () => PiePath(rc, startAngle, sweepAngle));
		}

		internal void DrawBeziers(Pen pen, PointF[] points)
		{
			Paint(pen, null, _fillMode, () =>
			{
				MoveTo(points[0]);
				for (int i = 1; i + 2 < points.Length; i += 3)
					CurveTo(points[i], points[i + 1], points[i + 2]);
			});
		}

		internal void DrawPath(Pen pen, GraphicsPath path)
		{
			DrawPath(pen, path, false);
		}

		internal void DrawPath(Pen pen, GraphicsPath path, bool close)
		{
			Paint(pen, null, _fillMode, () => { GraphicsPathPath(path); if (close) CloseFigure(); });
		}

		internal void FillPath(Brush brush, GraphicsPath path)
		{
			Paint(null, brush, path.FillMode, () => GraphicsPathPath(path));
		}

		internal int AddImage(PdfImageDIB image)
		{
			return base.AddImage(image);
		}

		internal void DrawImage(Image image, RectangleF rc, RectangleF clip)
		{
			DrawImage(new PdfImage(image), rc, clip);
		}

		/// <summary>
		/// Draws the image into rc, clipped to clip when that is not empty.
		/// </summary>
		internal void DrawImage(PdfImage image, RectangleF rc, RectangleF clip)
		{
			int index = AddImage(image);
			Write("q\r\n");
			if (!clip.IsEmpty && clip != rc)
			{
				RectangleF c = ConvertCoordinates(clip);
				Write("{0} {1} {2} {3} re W n\r\n", FmtDouble(c.X), FmtDouble(c.Y), FmtDouble(c.Width), FmtDouble(c.Height));
			}
			RectangleF r = ConvertCoordinates(rc);
			Write("{0} 0 0 {1} {2} {3} cm /I{4} Do\r\nQ\r\n", FmtDouble(r.Width), FmtDouble(r.Height), FmtDouble(r.X), FmtDouble(r.Y), index);
		}
		#endregion

		#region text
		/// <summary>
		/// Tabs become spaces up to the next multiple of eight columns.
		/// </summary>
		internal static string Tabulation(string text)
		{
			if (text == null || text.IndexOf('\t') < 0)
				return text;
			StringBuilder sb = new StringBuilder();
			foreach (char ch in text)
			{
				if (ch == '\t')
					sb.Append(' ', 8 - sb.Length % 8);
				else
					sb.Append(ch);
			}
			return sb.ToString();
		}

		internal void SetFont(Font font)
		{
			SetFont(font, null);
		}

		/// <summary>
		/// Makes the font current and sets _cmdFont, its Tf command.
		/// </summary>
		internal void SetFont(Font font, string text)
		{
			SetOneFont(font, text);
			_cmdFont = string.Format("/F{0} {1} Tf\r\n", _currentFont, FmtDouble(font.SizeInPoints));
		}

		PdfFont GetFont(Font font)
		{
			int current = _currentFont;
			Font textFont = _textFont;
			SetOneFont(font, null);
			PdfFont result = PdfFont;
			_currentFont = current;
			_textFont = textFont;
			return result;
		}

		internal SizeF MeasureString(string text, Font font)
		{
			return new SizeF(GetFont(font).MeasureWidth(text) * font.SizeInPoints / 1000f, GetLineSpacing(font));
		}

		internal float GetLineSpacing(Font font)
		{
			FontFamily ff = font.FontFamily;
			return font.SizeInPoints * ff.GetLineSpacing(font.Style) / ff.GetEmHeight(font.Style);
		}

		/// <summary>
		/// The text in blocks of one font each, at the size SetFont was given: characters of the
		/// end-user-defined range (U+E000..U+F8FF) that the current font lacks go to the EUDC font
		/// linked to its face, if there is one; in vertical text the characters that stand upright
		/// (CJK, and spaces) and the others make blocks of their own.
		/// </summary>
		internal List<PdfTextBlock> GetFontBlocks(string text, bool vertical)
		{
			List<PdfTextBlock> blocks = new List<PdfTextBlock>();
			PdfFont font = PdfFont;
			int start = 0, blockFont = _currentFont;
			bool blockUpright = false;
			for (int i = 0; i < text.Length; i++)
			{
				char ch = text[i];
				int f = ch >= '\uE000' && ch <= '\uF8FF' && (font._fss == null || font._fss.GetMetrics(ch, false).IsEmpty) ? GetEudcFont() : _currentFont;
				bool upright = vertical && (IsCJK(ch) || char.IsWhiteSpace(ch));
				if (i > start && (f != blockFont || upright != blockUpright))
				{
					blocks.Add(new PdfTextBlock(text.Substring(start, i - start), _textFont, blockFont));
					start = i;
				}
				blockFont = f;
				blockUpright = upright;
			}
			blocks.Add(new PdfTextBlock(text.Substring(start), _textFont, blockFont));
			return blocks;
		}

		/// <summary>
		/// The EUDC font linked to the face of the current font (in the registry's EUDC key of the
		/// ANSI code page: the value named by the face, else SystemDefaultEUDCFont), added once;
		/// the current font where there is none that can be embedded.
		/// </summary>
		int GetEudcFont()
		{
			Font font = _textFont;
			for (int i = 0; i < _fonts.Count; i++)
				if (_fonts[i] is PdfFontEUDC && _fonts[i].Font.Name == font.Name && _fonts[i].Font.Bold == font.Bold && _fonts[i].Font.Italic == font.Italic)
					return i;
			string file = null;
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"EUDC\" + CultureInfo.CurrentCulture.TextInfo.ANSICodePage))
				if (key != null)
					file = (key.GetValue(font.Name) ?? key.GetValue("SystemDefaultEUDCFont")) as string;
			if (string.IsNullOrEmpty(file))
				return _currentFont;
			PdfFontEUDC eudc = new PdfFontEUDC(font, Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Fonts), file));
			if (eudc._fss == null)
				return _currentFont;
			// its codes are the glyph indices of the font file, its metrics those of the file
			eudc._dbcs = true;
			eudc.InitMetrics();
			_fonts.Add(eudc);
			return _fonts.Count - 1;
		}

		/// <summary>
		/// Lines of the text that fit rc's width, as (first index, length) pairs: broken at line
		/// feeds, and (unless NoWrap) after the last space that fits.
		/// </summary>
		internal PointF[] BreakLines(string text, Font font, RectangleF rc, StringFormat sf, float widthCoeff)
		{
			List<PointF> lines = new List<PointF>();
			bool wrap = sf == null || (sf.FormatFlags & StringFormatFlags.NoWrap) == 0;
			float scale = widthCoeff > 0 ? widthCoeff : 1f;
			int start = 0;
			while (start <= text.Length)
			{
				int end = text.IndexOf('\n', start);
				if (end < 0)
					end = text.Length;
				int lineEnd = end;
				if (wrap)
				{
					for (int i = start + 1; i <= end; i++)
						if (MeasureString(text.Substring(start, i - start), font).Width * scale > rc.Width)
						{
							int space = text.LastIndexOf(' ', i - 1, i - start);
							lineEnd = space > start ? space + 1 : Math.Max(start + 1, i - 1);
							break;
						}
				}
				int length = lineEnd - start;
				if (length > 0 && lineEnd == end && end > start && text[end - 1] == '\r')
					length--;
				lines.Add(new PointF(start, length));
				start = lineEnd == end ? end + 1 : lineEnd;
				if (end == text.Length && lineEnd == end)
					break;
			}
			return lines.ToArray();
		}

		/// <summary>
		/// The line without trailing spaces, cut to width with the ellipsis that sf's trimming asks
		/// for when it does not fit.
		/// </summary>
		internal string GetTrimmedString(string text, bool isLastLine, Font font, float width, StringFormat sf)
		{
			text = text.TrimEnd(' ', '\r', '\n');
			bool ellipsis = sf != null && (sf.Trimming == StringTrimming.EllipsisCharacter || sf.Trimming == StringTrimming.EllipsisWord || sf.Trimming == StringTrimming.EllipsisPath);
			if (MeasureString(text, font).Width <= width && (isLastLine || !ellipsis))
				return text;
			string suffix = ellipsis ? "\u2026" : string.Empty;
			while (text.Length > 0 && MeasureString(text + suffix, font).Width > width)
				text = text.Substring(0, text.Length - 1);
			return text + suffix;
		}

		internal void DrawString(string text, Font font, Brush brush, PointF pt)
		{
			DrawString(text, font, brush, pt, null, 1f);
		}

		internal void DrawString(string text, Font font, Brush brush, PointF pt, StringFormat sf, float widthCoeff)
		{
			if (string.IsNullOrEmpty(text))
				return;
			float lineSpacing = GetLineSpacing(font);
			StringAlignment align = sf != null ? sf.Alignment : StringAlignment.Near;
			foreach (string line in text.Replace("\r\n", "\n").Split('\n'))
			{
				SetFont(font, line);
				TextOut(GetFontBlocks(line, false), brush, pt, align, false, false, 0f, null, widthCoeff);
				pt.Y += lineSpacing;
			}
		}

		/// <summary>
		/// Draws the text wrapped into rc, aligned by sf, clipped to rc unless sf says NoClip.
		/// </summary>
		internal void DrawString(string text, Font font, Brush brush, RectangleF rc, StringFormat sf)
		{
			if (string.IsNullOrEmpty(text))
				return;
			if (sf == null)
				sf = StringFormat.GenericDefault;
			PointF[] lines = BreakLines(text, font, rc, sf, 0);
			float lineSpacing = GetLineSpacing(font);
			float y = rc.Top;
			float height = lines.Length * lineSpacing;
			if (sf.LineAlignment == StringAlignment.Center)
				y += (rc.Height - height) / 2;
			else if (sf.LineAlignment == StringAlignment.Far)
				y += rc.Height - height;
			float x = sf.Alignment == StringAlignment.Center ? rc.X + rc.Width / 2 : sf.Alignment == StringAlignment.Far ? rc.Right : rc.X;
			bool clip = (sf.FormatFlags & StringFormatFlags.NoClip) == 0;
			if (clip)
			{
				RectangleF c = ConvertCoordinates(rc);
				Write("q\r\n{0} {1} {2} {3} re W n\r\n", FmtDouble(c.X), FmtDouble(c.Y), FmtDouble(c.Width), FmtDouble(c.Height));
			}
			foreach (PointF line in lines)
			{
				string s = text.Substring((int)line.X, (int)line.Y).TrimEnd(' ');
				SetFont(font, s);
				TextOut(GetFontBlocks(s, false), brush, new PointF(x, y), sf.Alignment, false, false, 0f, null, 1f);
				y += lineSpacing;
			}
			if (clip)
				Write("Q\r\n");
		}

		/// <summary>
		/// Writes text blocks at pt: the top of the text (or with baseline its baseline) at pt.Y,
		/// aligned on pt.X, turned by angle degrees (counterclockwise). widths are the advances of
		/// the characters in points; widthCoeff scales the text horizontally.
		/// </summary>
		internal void TextOut(List<PdfTextBlock> blocks, Brush brush, PointF pt, StringAlignment align, bool clip, bool baseline, float angle, float[] widths, float widthCoeff)
		{
			Color? brushColor = GetColor(brush);
			if (blocks == null || blocks.Count == 0 || brushColor == null || brushColor.Value.A == 0)
				return;
			float scale = widthCoeff > 0 ? widthCoeff : 1f;
			double width = 0;
			if (widths != null)
				foreach (float w in widths)
					width += w;
			else
				foreach (PdfTextBlock block in blocks)
				{
					_currentFont = block.FontIndex;
					_textFont = block.Font;
					width += block.GetWidth(this) * scale;
				}
			PdfFont first = _fonts[blocks[0].FontIndex];
			double ascent = baseline ? 0 : first.Ascent * blocks[0].Font.SizeInPoints / 1000.0;
			double a = angle * Math.PI / 180.0, cos = Math.Cos(a), sin = Math.Sin(a);
			double shift = align == StringAlignment.Center ? width / 2 : align == StringAlignment.Far ? width : 0;
			// baseline origin in page coordinates (y down)
			PointF origin = new PointF((float)(pt.X + ascent * sin - shift * cos), (float)(pt.Y + ascent * cos + shift * sin));
			origin = ConvertCoordinates(origin);

			Color color = brushColor.Value;
			if (color.A < 255)
				Write("q\r\n");
			Write("BT\r\n");
			SetGraphicsState(color);
			Write(color, false);
			if (angle != 0)
				Write("{0} {1} {2} {3} {4} {5} Tm\r\n", FmtDouble(cos), FmtDouble(sin), FmtDouble(-sin), FmtDouble(cos), FmtDouble(origin.X), FmtDouble(origin.Y));
			else
				Write("1 0 0 1 {0} {1} Tm\r\n", FmtDouble(origin.X), FmtDouble(origin.Y));
			if (scale != 1f)
				Write("{0} Tz\r\n", FmtDouble(scale * 100));
			int index = 0;
			foreach (PdfTextBlock block in blocks)
			{
				PdfFont font = _fonts[block.FontIndex];
				float size = block.Font.SizeInPoints;
				Write("/F{0} {1} Tf\r\n", block.FontIndex, FmtDouble(size));
				if (widths == null)
					Write("{0} Tj\r\n", FmtHex(font.GetBytes(block.Text, EmbedTrueTypeFonts, font._vertical)));
				else
				{
					// each character with the gap between its own and the wanted advance
					StringBuilder sb = new StringBuilder("[");
					foreach (char ch in block.Text)
					{
						string s = ch.ToString();
						sb.Append(FmtHex(font.GetBytes(s, EmbedTrueTypeFonts, font._vertical)));
						if (index < widths.Length && size > 0)
							sb.Append(' ').Append(FmtDouble(font.MeasureWidth(s) - widths[index] * 1000.0 / (size * scale))).Append(' ');
						index++;
					}
					Write("{0}] TJ\r\n", sb.ToString().TrimEnd());
				}
			}
			Write("ET\r\n");
			if (color.A < 255)
				Write("Q\r\n");
		}
		#endregion
	}
}
