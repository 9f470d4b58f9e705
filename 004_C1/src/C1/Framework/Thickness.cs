/*
 * Thickness stores four integer sides, rounded from the float arguments, and sums them into Width
 * and Height. Deflate shrinks a rectangle or size by those sums and clamps the result at zero,
 * while Inflate grows it without clamping. The + operator adds side by side, which is how Style
 * combines padding, border and margins into one frame. Corners holds four radii, and BorderEdges
 * holds four per-side colors that Style clones along with itself.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace C1.Framework
{
	/// <summary>
	/// Widths of the four sides of a padding, margin or border.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public struct Thickness
	{
		public static readonly Thickness Empty = new Thickness();

		private int _left, _top, _right, _bottom;

		public Thickness(float all) : this(all, all, all, all) { }
		/// <summary>
		/// Sides go in left, top, right, bottom order, so Thickness(4, 2) gives 4, 2, 4, 2.
		/// </summary>
		public Thickness(float horizontal, float vertical) : this(horizontal, vertical, horizontal, vertical) { }
		/// <summary>Sides given in (scaled) pixels; fractions are rounded.</summary>
		public Thickness(float left, float top, float right, float bottom)
		{
			// Math.Round rounds midpoints to even by default: 2.5 becomes 2 and 3.5 becomes 4.
			_left = (int)Math.Round(left); _top = (int)Math.Round(top); _right = (int)Math.Round(right); _bottom = (int)Math.Round(bottom);
		}

		public int Left { get { return _left; } set { _left = value; } }
		public int Top { get { return _top; } set { _top = value; } }
		public int Right { get { return _right; } set { _right = value; } }
		public int Bottom { get { return _bottom; } set { _bottom = value; } }

		/// <summary>Left plus right.</summary>
		[Browsable(false)]
		public int Width { get { return _left + _right; } }
		/// <summary>Top plus bottom.</summary>
		[Browsable(false)]
		public int Height { get { return _top + _bottom; } }
		[Browsable(false)]
		public bool IsEmpty { get { return _left == 0 && _top == 0 && _right == 0 && _bottom == 0; } }

		/// <summary>The same thickness with left and right swapped, for right-to-left layout.</summary>
		public Thickness Mirror() { return new Thickness(_right, _top, _left, _bottom); }

		public Rectangle Deflate(Rectangle r)
		{
			// With sides 3, 2, 4, 1, the rectangle (0, 0, 10, 8) becomes (3, 2, 3, 5); a width of
			// 5 would clamp to 0, yet X still moves by 3.
			return new Rectangle(r.X + _left, r.Y + _top, Math.Max(0, r.Width - Width), Math.Max(0, r.Height - Height));
		}
		public Rectangle Inflate(Rectangle r)
		{
			// Inflate undoes Deflate only when Deflate did not clamp.
			return new Rectangle(r.X - _left, r.Y - _top, r.Width + Width, r.Height + Height);
		}
		public Size Deflate(Size s) { return new Size(Math.Max(0, s.Width - Width), Math.Max(0, s.Height - Height)); }
		public Size Inflate(Size s) { return new Size(s.Width + Width, s.Height + Height); }

		public static Thickness operator +(Thickness a, Thickness b)
		{
			return new Thickness(a._left + b._left, a._top + b._top, a._right + b._right, a._bottom + b._bottom);
		}
		public static bool operator ==(Thickness a, Thickness b)
		{
			return a._left == b._left && a._top == b._top && a._right == b._right && a._bottom == b._bottom;
		}
		public static bool operator !=(Thickness a, Thickness b) { return !(a == b); }
		/// <summary>
		/// A null or non-Thickness argument gives false.
		/// </summary>
		public override bool Equals(object obj) { return obj is Thickness && this == (Thickness)obj; }
		/// <summary>
		/// The shifts spread the sides over the bits; equal thicknesses give equal hashes, as ==
		/// requires.
		/// </summary>
		public override int GetHashCode() { return _left ^ (_top << 8) ^ (_right << 16) ^ (_bottom << 24); }
		public override string ToString() { return string.Format("{0}, {1}, {2}, {3}", _left, _top, _right, _bottom); }
	}

	/// <summary>
	/// Radii of the four corners of a rounded border.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public struct Corners
	{
		public static readonly Corners Empty = new Corners();

		public Corners(int leftTop, int rightTop, int leftBottom, int rightBottom)
		{
			LeftTop = leftTop; RightTop = rightTop; LeftBottom = leftBottom; RightBottom = rightBottom;
		}

		public int LeftTop { get; set; }
		public int RightTop { get; set; }
		public int LeftBottom { get; set; }
		public int RightBottom { get; set; }

		[Browsable(false)]
		public bool IsEmpty { get { return LeftTop == 0 && RightTop == 0 && LeftBottom == 0 && RightBottom == 0; } }
	}

	/// <summary>
	/// Colors of the four border sides; an empty color uses the style's BorderColor.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class BorderEdges
	{
		public Color Left { get; set; }
		public Color Top { get; set; }
		public Color Right { get; set; }
		public Color Bottom { get; set; }

		/// <summary>
		/// A memberwise copy is enough because Color is a value type, so the clone shares no state
		/// with the original.
		/// </summary>
		public BorderEdges Clone() { return (BorderEdges)MemberwiseClone(); }
	}
}
