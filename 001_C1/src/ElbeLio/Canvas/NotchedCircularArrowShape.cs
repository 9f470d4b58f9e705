/*
 * Filled shape marked NotchedCircularArrow with default anchoring; its geometry, line, fill and
 * inner content are all inherited.
 */
using System.Drawing;

namespace C1.ElbeLio.Canvas
{
	internal class NotchedCircularArrowShape : FilledShape
	{
		/// <summary>
		/// Corners (0,0) and (-1,-1) give Left and Top of -1, with Width and Height of 1.
		/// </summary>
		public NotchedCircularArrowShape()
			: this(null, 0, 0, -1, -1)
		{
		}
		public NotchedCircularArrowShape(Point pt1, Point pt2)
			: this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
		{
		}
		public NotchedCircularArrowShape(int x1, int y1, int x2, int y2)
			: this(null, x1, y1, x2, y2)
		{
		}
		public NotchedCircularArrowShape(IShapeContainer container, int x1, int y1, int x2, int y2)
			: base(container)
		{
			StartPoint = new Point(x1, y1);
			EndPoint = new Point(x2, y2);
		}
		internal override ShapeType ShapeType
		{
			get
			{
				return ShapeType.NotchedCircularArrow;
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
