/*
 * Filled shape whose only specific members are ShapeType.CurvedDownArrow and the default anchor.
 */
using System.Drawing;

namespace C1.ElbeLio.Canvas
{
	internal class CurvedDownArrowShape : FilledShape
	{
		public CurvedDownArrowShape()
			: this(null, 0, 0, -1, -1)
		{
		}
		public CurvedDownArrowShape(Point pt1, Point pt2)
			: this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
		{
		}
		public CurvedDownArrowShape(int x1, int y1, int x2, int y2)
			: this(null, x1, y1, x2, y2)
		{
		}
		/// <summary>
		/// The container goes to the base first; with an RtfShape owner that has a Canvas, the
		/// StartPoint setter may lower Left and Top and EndPoint may raise Right and Bottom.
		/// </summary>
		public CurvedDownArrowShape(IShapeContainer container, int x1, int y1, int x2, int y2)
			: base(container)
		{
			StartPoint = new Point(x1, y1);
			EndPoint = new Point(x2, y2);
		}
		internal override ShapeType ShapeType
		{
			get
			{
				return ShapeType.CurvedDownArrow;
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
