/*
 * Callout shape with no state of its own: it reports ShapeType.Callout1 and AnchorType.Default
 * over the FilledShape base.
 */
using System.Drawing;

namespace C1.ElbeLio.Canvas
{
	internal class Callout1Shape : FilledShape
	{
		public Callout1Shape()
			: this(null, 0, 0, -1, -1)
		{
		}
		/// <summary>
		/// Corners may be given in either order, because the base derives Left, Top, Width and
		/// Height with Min, Max and Abs.
		/// </summary>
		public Callout1Shape(Point pt1, Point pt2)
			: this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
		{
		}
		public Callout1Shape(int x1, int y1, int x2, int y2)
			: this(null, x1, y1, x2, y2)
		{
		}
		public Callout1Shape(IShapeContainer container, int x1, int y1, int x2, int y2)
			: base(container)
		{
			StartPoint = new Point(x1, y1);
			EndPoint = new Point(x2, y2);
		}
		internal override ShapeType ShapeType
		{
			get
			{
				return ShapeType.Callout1;
			}
		}
		internal override AnchorType AnchorType
		{
			get
			{
				return AnchorType.Default;
			}
		}
	}
}
