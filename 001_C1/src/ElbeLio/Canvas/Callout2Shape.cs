/*
 * Filled shape that identifies itself as Callout2 with default anchoring; every other member is
 * inherited.
 */
using System.Drawing;

namespace C1.ElbeLio.Canvas
{
	internal class Callout2Shape : FilledShape
	{
		public Callout2Shape()
			: this(null, 0, 0, -1, -1)
		{
		}
		public Callout2Shape(Point pt1, Point pt2)
			: this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
		{
		}
		public Callout2Shape(int x1, int y1, int x2, int y2)
			: this(null, x1, y1, x2, y2)
		{
		}
		/// <summary>
		/// Owner is set by the base before the points, which lets the canvas of an RtfShape owner
		/// grow to include them.
		/// </summary>
		public Callout2Shape(IShapeContainer container, int x1, int y1, int x2, int y2)
			: base(container)
		{
			StartPoint = new Point(x1, y1);
			EndPoint = new Point(x2, y2);
		}
		internal override ShapeType ShapeType
		{
			get
			{
				return ShapeType.Callout2;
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
