using System;
using System.Drawing;

namespace C1.FenleVel.Util
{
	internal partial class C1GdiPlusText
	{
		#region Text measures where GDI+ ignores the page unit

		private static readonly object s_measureLock = new object();
		private static int s_textMeasureIgnoresPageUnit = -1;

		/// <summary>
		/// True where Graphics.MeasureString and MeasureCharacterRanges give device pixels
		/// whatever the page unit of the Graphics (libgdiplus does so; GDI+ on Windows gives page
		/// units). Found once, by measuring the same string in Pixel and in Document units.
		/// </summary>
		private static bool TextMeasureIgnoresPageUnit
		{
			get
			{
				if (s_textMeasureIgnoresPageUnit < 0)
				{
					lock (s_measureLock)
					{
						if (s_textMeasureIgnoresPageUnit < 0)
							s_textMeasureIgnoresPageUnit = ProbeTextMeasureIgnoresPageUnit() ? 1 : 0;
					}
				}
				return s_textMeasureIgnoresPageUnit == 1;
			}
		}

		private static bool ProbeTextMeasureIgnoresPageUnit()
		{
			try
			{
				using (Bitmap bmp = new Bitmap(1, 1))
				using (Graphics g = Graphics.FromImage(bmp))
				using (Font font = new Font(FontFamily.GenericSansSerif, 10f, FontStyle.Regular, GraphicsUnit.Point))
				{
					const string probe = "MMMMMMMMMM";
					g.PageUnit = GraphicsUnit.Pixel;
					float pixels = g.MeasureString(probe, font, int.MaxValue, StringFormat.GenericTypographic).Width;
					g.PageUnit = GraphicsUnit.Document;
					float document = g.MeasureString(probe, font, int.MaxValue, StringFormat.GenericTypographic).Width;
					// Document units are 1/300 inch, so at any screen resolution below 300 dpi a
					// measure that honours the unit is clearly larger than the one in pixels.
					return pixels > 0 && Math.Abs(document - pixels) < pixels * 0.01f;
				}
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Page units of <paramref name="g"/> in one device pixel, horizontally or vertically.
		/// </summary>
		private static float PageUnitsPerPixel(Graphics g, bool vertical)
		{
			float dpi = vertical ? g.DpiY : g.DpiX;
			if (dpi <= 0)
				return 1f;
			float perInch;
			switch (g.PageUnit)
			{
				case GraphicsUnit.Document: perInch = 300f; break;
				case GraphicsUnit.Point: perInch = 72f; break;
				case GraphicsUnit.Inch: perInch = 1f; break;
				case GraphicsUnit.Millimeter: perInch = 25.4f; break;
				default: return g.PageScale > 0 ? 1f / g.PageScale : 1f;
			}
			float scale = g.PageScale > 0 ? g.PageScale : 1f;
			return perInch / dpi / scale;
		}

		/// <summary>
		/// A size measured by Graphics.MeasureString on <paramref name="g"/>, in the page units of
		/// <paramref name="g"/>.
		/// </summary>
		private static SizeF ToPageUnits(Graphics g, SizeF measured)
		{
			if (!TextMeasureIgnoresPageUnit)
				return measured;
			return new SizeF(measured.Width * PageUnitsPerPixel(g, false), measured.Height * PageUnitsPerPixel(g, true));
		}

		/// <summary>
		/// Bounds measured by Graphics.MeasureCharacterRanges on <paramref name="g"/>, in the page
		/// units of <paramref name="g"/>.
		/// </summary>
		private static RectangleF ToPageUnits(Graphics g, RectangleF measured)
		{
			if (!TextMeasureIgnoresPageUnit)
				return measured;
			float sx = PageUnitsPerPixel(g, false), sy = PageUnitsPerPixel(g, true);
			return new RectangleF(measured.X * sx, measured.Y * sy, measured.Width * sx, measured.Height * sy);
		}

		/// <summary>
		/// The origin to pass to Graphics.DrawString for the point (<paramref name="x"/>,
		/// <paramref name="y"/>) in the page units of <paramref name="g"/>: where text measures
		/// ignore the page unit, text drawing takes its origin in device pixels too (after the
		/// world transform).
		/// </summary>
		private static PointF ToTextOrigin(Graphics g, float x, float y)
		{
			if (!TextMeasureIgnoresPageUnit)
				return new PointF(x, y);
			return new PointF(x / PageUnitsPerPixel(g, false), y / PageUnitsPerPixel(g, true));
		}

		#endregion
	}
}
