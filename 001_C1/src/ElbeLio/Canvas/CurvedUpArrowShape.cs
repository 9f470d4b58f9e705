/*
 * Filled shape that names itself CurvedUpArrow and uses AnchorType.Default; the rest is inherited.
 */
using System.Drawing;

namespace C1.ElbeLio.Canvas
{
	internal class CurvedUpArrowShape : FilledShape
	{
		/// <summary>
		/// Without a container the points are only stored, giving a 1-by-1 box from (-1,-1) to
		/// (0,0).
		/// </summary>
		public CurvedUpArrowShape()
			: this(null, 0, 0, -1, -1)
		{
		}
		public CurvedUpArrowShape(Point pt1, Point pt2)
			: this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
		{
		}
		public CurvedUpArrowShape(int x1, int y1, int x2, int y2)
			: this(null, x1, y1, x2, y2)
		{
		}
		public CurvedUpArrowShape(IShapeContainer container, int x1, int y1, int x2, int y2)
			: base(container)
		{
			StartPoint = new Point(x1, y1);
			EndPoint = new Point(x2, y2);
		}
		internal override ShapeType ShapeType
		{
			get
			{
				return ShapeType.CurvedUpArrow;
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
