using System.Drawing;

namespace C1.Win.Interop
{
	/// <summary>
	/// A point with double coordinates.
	/// </summary>
	public struct Point
	{
		/// <summary>Gets or sets the X coordinate.</summary>
		public double X;
		/// <summary>Gets or sets the Y coordinate.</summary>
		public double Y;

		/// <summary>Creates a point.</summary>
		public Point(double x, double y)
		{
			X = x;
			Y = y;
		}

		/// <summary>Converts to a System.Drawing.PointF.</summary>
		public PointF ToPointF()
		{
			return new PointF((float)X, (float)Y);
		}
	}

	/// <summary>
	/// A size with double dimensions. Negative values are allowed; engines compute sizes that can
	/// go negative before they are clamped.
	/// </summary>
	public struct Size
	{
		/// <summary>Gets or sets the width.</summary>
		public double Width;
		/// <summary>Gets or sets the height.</summary>
		public double Height;

		/// <summary>Creates a size.</summary>
		public Size(double width, double height)
		{
			Width = width;
			Height = height;
		}

		/// <summary>Gets a value indicating whether both dimensions are zero.</summary>
		public bool IsEmpty
		{
			get { return Width == 0 && Height == 0; }
		}

		/// <summary>Converts a System.Drawing.SizeF.</summary>
		public static explicit operator Size(SizeF size)
		{
			return new Size(size.Width, size.Height);
		}
	}

	/// <summary>
	/// A rectangle with double coordinates.
	/// </summary>
	public struct Rect
	{
		/// <summary>Gets or sets the left edge.</summary>
		public double X;
		/// <summary>Gets or sets the top edge.</summary>
		public double Y;
		/// <summary>Gets or sets the width.</summary>
		public double Width;
		/// <summary>Gets or sets the height.</summary>
		public double Height;

		/// <summary>A rectangle at the origin with no size.</summary>
		public static readonly Rect Empty = new Rect();

		/// <summary>Creates a rectangle.</summary>
		public Rect(double x, double y, double width, double height)
		{
			X = x;
			Y = y;
			Width = width;
			Height = height;
		}

		/// <summary>Creates a rectangle from its location and size.</summary>
		public Rect(Point location, Size size)
			: this(location.X, location.Y, size.Width, size.Height)
		{
		}

		/// <summary>Gets the left edge.</summary>
		public double Left { get { return X; } }
		/// <summary>Gets the top edge.</summary>
		public double Top { get { return Y; } }
		/// <summary>Gets the right edge.</summary>
		public double Right { get { return X + Width; } }
		/// <summary>Gets the bottom edge.</summary>
		public double Bottom { get { return Y + Height; } }
		/// <summary>Gets the top-left corner.</summary>
		public Point TopLeft { get { return new Point(X, Y); } }
		/// <summary>Gets the top-left corner.</summary>
		public Point Location { get { return new Point(X, Y); } }
		/// <summary>Gets the size.</summary>
		public Size Size { get { return new Size(Width, Height); } }
		/// <summary>Gets a value indicating whether the rectangle has no size.</summary>
		public bool IsEmpty { get { return Width == 0 && Height == 0; } }

		/// <summary>Converts to a System.Drawing.RectangleF.</summary>
		public RectangleF ToRectangleF()
		{
			return new RectangleF((float)X, (float)Y, (float)Width, (float)Height);
		}
	}
}
