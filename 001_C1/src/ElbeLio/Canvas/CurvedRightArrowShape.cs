/*
 * Filled shape reporting CurvedRightArrow and the default anchor, with nothing else of its own.
 */
using System.Drawing;

namespace C1.ElbeLio.Canvas
{
	internal class CurvedRightArrowShape : FilledShape
	{
		public CurvedRightArrowShape()
			: this(null, 0, 0, -1, -1)
		{
		}
		public CurvedRightArrowShape(Point pt1, Point pt2)
			: this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
		{
		}
		public CurvedRightArrowShape(int x1, int y1, int x2, int y2)
			: this(null, x1, y1, x2, y2)
		{
		}
		/// <summary>
		/// Setting the points after base(container) means the canvas of an RtfShape owner grows to
		/// cover them, after the coordinates are divided by 20.
		/// </summary>
		public CurvedRightArrowShape(IShapeContainer container, int x1, int y1, int x2, int y2)
			: base(container)
		{
			StartPoint = new Point(x1, y1);
			EndPoint = new Point(x2, y2);
		}
		internal override ShapeType ShapeType
		{
			get
			{
				return ShapeType.CurvedRightArrow;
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
