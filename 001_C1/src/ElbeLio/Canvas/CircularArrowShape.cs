/*
 * Filled shape reporting ShapeType.CircularArrow and AnchorType.Default; its geometry and fill are
 * the inherited ones.
 */
using System.Drawing;

namespace C1.ElbeLio.Canvas
{
	internal class CircularArrowShape : FilledShape
	{
		/// <summary>
		/// Default corners (0,0) and (-1,-1) yield Width 1 and Height 1, with the box starting at
		/// (-1,-1).
		/// </summary>
		public CircularArrowShape()
			: this(null, 0, 0, -1, -1)
		{
		}
		public CircularArrowShape(Point pt1, Point pt2)
			: this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
		{
		}
		public CircularArrowShape(int x1, int y1, int x2, int y2)
			: this(null, x1, y1, x2, y2)
		{
		}
		public CircularArrowShape(IShapeContainer container, int x1, int y1, int x2, int y2)
			: base(container)
		{
			StartPoint = new Point(x1, y1);
			EndPoint = new Point(x2, y2);
		}
		internal override ShapeType ShapeType
		{
			get
			{
				return ShapeType.CircularArrow;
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
