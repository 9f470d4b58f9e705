/*
 * Filled shape reporting ShapeType.AccentCallout2 with the default anchor; all of its state and
 * behavior lives in FilledShape and DrawingShape.
 */
using System.Drawing;

namespace C1.ElbeLio.Canvas
{
	internal class AccentCallout2Shape : FilledShape
	{
		public AccentCallout2Shape()
			: this(null, 0, 0, -1, -1)
		{
		}
		public AccentCallout2Shape(Point pt1, Point pt2)
			: this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
		{
		}
		public AccentCallout2Shape(int x1, int y1, int x2, int y2)
			: this(null, x1, y1, x2, y2)
		{
		}
		/// <summary>
		/// base(container) runs first, so if the container is an RtfShape with a Canvas, the point
		/// setters below widen that canvas to cover both corners.
		/// </summary>
		public AccentCallout2Shape(IShapeContainer container, int x1, int y1, int x2, int y2)
			: base(container)
		{
			StartPoint = new Point(x1, y1);
			EndPoint = new Point(x2, y2);
		}
		internal override ShapeType ShapeType
		{
			get
			{
				return ShapeType.AccentCallout2;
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
