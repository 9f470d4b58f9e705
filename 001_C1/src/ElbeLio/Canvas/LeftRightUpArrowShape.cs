/*
 * Filled shape reporting ShapeType.LeftRightUpArrow with the default anchor; its data comes from
 * FilledShape and DrawingShape.
 */
using System.Drawing;

namespace C1.ElbeLio.Canvas
{
	internal class LeftRightUpArrowShape : FilledShape
	{
		public LeftRightUpArrowShape()
			: this(null, 0, 0, -1, -1)
		{
		}
		public LeftRightUpArrowShape(Point pt1, Point pt2)
			: this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
		{
		}
		public LeftRightUpArrowShape(int x1, int y1, int x2, int y2)
			: this(null, x1, y1, x2, y2)
		{
		}
		/// <summary>
		/// Owner is assigned before the points are set, so an RtfShape owner with a Canvas has its
		/// bounds widened to fit them.
		/// </summary>
		public LeftRightUpArrowShape(IShapeContainer container, int x1, int y1, int x2, int y2)
			: base(container)
		{
			StartPoint = new Point(x1, y1);
			EndPoint = new Point(x2, y2);
		}
		internal override ShapeType ShapeType
		{
			get
			{
				return ShapeType.LeftRightUpArrow;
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
