/*
 * Filled shape whose only specific members are ShapeType.NotchedRightArrow and the default anchor.
 */
using System.Drawing;

namespace C1.ElbeLio.Canvas
{
	internal class NotchedRightArrowShape : FilledShape
	{
		public NotchedRightArrowShape()
			: this(null, 0, 0, -1, -1)
		{
		}
		/// <summary>
		/// Either corner order works because the base normalizes the box; (5,5) and (0,0) give Left
		/// 0 and Width 5.
		/// </summary>
		public NotchedRightArrowShape(Point pt1, Point pt2)
			: this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
		{
		}
		public NotchedRightArrowShape(int x1, int y1, int x2, int y2)
			: this(null, x1, y1, x2, y2)
		{
		}
		public NotchedRightArrowShape(IShapeContainer container, int x1, int y1, int x2, int y2)
			: base(container)
		{
			StartPoint = new Point(x1, y1);
			EndPoint = new Point(x2, y2);
		}
		internal override ShapeType ShapeType
		{
			get
			{
				return ShapeType.NotchedRightArrow;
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
