/*
 * Filled shape identified as UturnArrow with the default anchor; it adds no state of its own.
 */
using System.Drawing;

namespace C1.ElbeLio.Canvas
{
	internal class UturnArrowShape : FilledShape
	{
		/// <summary>
		/// With no container the points are only stored, and the default box spans (-1,-1) to
		/// (0,0).
		/// </summary>
		public UturnArrowShape()
			: this(null, 0, 0, -1, -1)
		{
		}
		public UturnArrowShape(Point pt1, Point pt2)
			: this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
		{
		}
		public UturnArrowShape(int x1, int y1, int x2, int y2)
			: this(null, x1, y1, x2, y2)
		{
		}
		public UturnArrowShape(IShapeContainer container, int x1, int y1, int x2, int y2)
			: base(container)
		{
			StartPoint = new Point(x1, y1);
			EndPoint = new Point(x2, y2);
		}
		internal override ShapeType ShapeType
		{
			get
			{
				return ShapeType.UturnArrow;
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
