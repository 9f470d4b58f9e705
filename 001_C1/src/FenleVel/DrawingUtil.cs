using System;
using System.Drawing;
using System.ComponentModel;

namespace C1.FenleVel
{
	/// <summary>
	///  Contains familiar utility procedures related with drawing on canvas.
	/// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
    public static class DrawingUtil
	{

		#region rectangle operations

		/// <summary>
		/// Calculte rectangle of 'inner' rectangee centered over the 'outer' rectangle. 
		/// </summary>
		/// <param name="inner">the rectangle that is to be centered</param>
		/// <param name="outer">the rectangle in which the 'inner' is to be enclosed</param>
		/// <returns>calculated 'inner' rectangle</returns>
		public static Rectangle CenterRect(Size inner, Rectangle outer)
		{
			// Integer division truncates toward zero; for example inner width 5 in outer width 10
			// at X 0 gives X 2. An inner larger than the outer yields a negative offset, so it
			// overhangs on both sides.
			return new Rectangle(
				outer.X + (outer.Width - inner.Width)/2,
				outer.Y + (outer.Height - inner.Height)/2,
				inner.Width, inner.Height);
		}

		/// <summary>
		/// Calculte rectangle of 'inner' rectangee centered over the 'outer' rectangle. 
		/// The same as CenterRect(Size inner, Rectangle outer) but with float-points arguments and result
		/// </summary>
		/// <param name="inner">the rectangle that is to be centered</param>
		/// <param name="outer">the rectangle this one is to be enclosed</param>
		/// <returns>calculated 'inner' rectangle</returns>
		public static RectangleF CenterRect(SizeF inner, RectangleF outer)
		{
			return new RectangleF(
				outer.X + (outer.Width - inner.Width)/2f,
				outer.Y + (outer.Height - inner.Height)/2f,
				inner.Width, inner.Height);
		}

		/// <summary>
		/// Returns given rectangle corner.
		/// </summary>
		/// <param name="r">the rectangle</param>
		/// <param name="corner">corner index: 0 - left-top, 1 - right-top, 2 - rigth-bottom, 3 - left-bottom</param>
		/// <returns></returns>
		public static Point RectCorner(Rectangle r, int corner)
		{
			// Corners run clockwise from top-left; any index outside 0 to 3 throws
			// ArgumentException.
			if (corner == 0) return r.Location;
			else if (corner == 1) return new Point(r.X + r.Width, r.Y);
			else if (corner == 2) return new Point(r.X + r.Width, r.Y + r.Height);
			else if (corner == 3) return new Point(r.X, r.Y + r.Height);
			else throw new ArgumentException();
		}

		/// <summary>
		/// Converts given Rectangle to floating point rectangle.
		/// </summary>
		/// <param name="r">the rectangle</param>
		public static RectangleF RectangleToRectangleF(Rectangle r)
		{
			return new RectangleF(r.X, r.Y, r.Width, r.Height);
		}

		/// <summary>
		/// Zooms given rectangle and returns resized version.
		/// </summary>
		/// <param name="r">the rectangle</param>
		/// <param name="zoomFactor">screen-zoom-factor</param>
		/// <returns></returns>
		public static RectangleF ZoomRect(Rectangle r, double zoomFactor)
		{
			// Location is scaled too, so the rectangle moves with the zoom rather than growing
			// about its own origin.
			return new RectangleF(
				(float)(r.X * zoomFactor),
				(float)(r.Y * zoomFactor),
				(float)(r.Width * zoomFactor),
				(float)(r.Height * zoomFactor)
			);
		}

		/// <summary>
		/// Zooms given rectangle and returns resized version.
		/// </summary>
		/// <param name="r">the rectangle</param>
		/// <param name="zoomFactor">screen-zoom-factor</param>
		/// <returns></returns>
		public static RectangleF ZoomRect(RectangleF r, double zoomFactor)
		{
			return new RectangleF(
				(float)(r.X * zoomFactor),
				(float)(r.Y * zoomFactor),
				(float)(r.Width * zoomFactor),
				(float)(r.Height * zoomFactor)
				);
		}


		/// <summary>
		/// Zooms given rectangle (in floating points) and returns resized version.
		/// </summary>
		/// <param name="r">the rectangle</param>
		/// <param name="zoomX">horizontal screen-zoom-factor</param>
        /// <param name="zoomY">vertical screen-zoom-factor</param>
		/// <returns></returns>
		public static RectangleF ZoomRect(RectangleF r, double zoomX, double zoomY)
		{
			return new RectangleF(
				(float)(r.X * zoomX),
				(float)(r.Y * zoomY),
				(float)(r.Width * zoomX),
				(float)(r.Height * zoomY)
				);
		}
		/// <summary>
		/// Zoom the size.
		/// </summary>
		/// <param name="s">the source size.</param>
		/// <param name="zoomFactor">the zoom factor.</param>
		/// <returns>zoomed size.</returns>
		public static SizeF ZoomSize(SizeF s, double zoomFactor)
		{
			return new SizeF(
				(float)(s.Width * zoomFactor),
				(float)(s.Height * zoomFactor)
				);
		}
		/// <summary>
		/// Zoom the size.
		/// </summary>
		/// <param name="s">the source size.</param>
		/// <param name="zoomX">the zoom factor by X.</param>
        /// <param name="zoomY">the zoom factor by Y.</param>
		/// <returns>zoomed size.</returns>
		public static SizeF ZoomSize(SizeF s, double zoomX, double zoomY)
		{
			return new SizeF(
				(float)(s.Width * zoomX),
				(float)(s.Height * zoomY)
				);
		}

		#endregion

		#region sorting

		/// <summary>
		/// Returns integer point representation of the float point point (rounded)
		/// </summary>
		/// <param name="p">the floating point point</param>
		/// <returns>integer with roundings</returns>
		public static Point PointFToPoint(PointF p)
		{
			// Math.Round uses banker's rounding, so 2.5 becomes 2 and 3.5 becomes 4.
			return new Point((int)Math.Round(p.X), (int)Math.Round(p.Y));
		}

		/// <summary>
		/// Calclulates Rectangle with two coordinate points as corners
		/// </summary>
		/// <param name="p1">first coordinate</param>
		/// <param name="p2">second coordinate</param>
		/// <returns>constructed rectangle</returns>
		public static Rectangle RectFromCorners(Point p1, Point p2)
		{
			// The points may be any two opposite corners in any order; for example (5,1) and (2,4)
			// give location (2,1) and size 3 by 3.
			return new Rectangle(
				new Point(Math.Min(p1.X, p2.X), Math.Min(p1.Y, p2.Y)),
				new Size(Math.Abs(p2.X - p1.X), Math.Abs(p2.Y - p1.Y))
			);
		}

		/// <summary>
		/// Calclulates Float-Point Rectangle with two coordinate points as corners
		/// </summary>
		/// <param name="p1">first coordinate</param>
		/// <param name="p2">second coordinate</param>
		/// <returns>constructed rectangle</returns>
		public static RectangleF RectFromCorners(PointF p1, PointF p2)
		{
			return new RectangleF(
				new PointF(Math.Min(p1.X, p2.X), Math.Min(p1.Y, p2.Y)),
				new SizeF(Math.Abs(p2.X - p1.X), Math.Abs(p2.Y - p1.Y))
			);
		}

		#endregion

		#region misc

		/// <summary>
		/// Rotates a size by swapping width and height
		/// </summary>
		/// <param name="s">size to rotate</param>
		/// <returns>rotated size</returns>
		public static SizeF RotateSize(SizeF s)
		{
			// SizeF is a struct passed by value, so the caller's size is not changed.
			float t = s.Width;
			s.Width = s.Height;
			s.Height = t;

			return s;
		}
		#endregion
	}   // \class DrawingUtil
}
