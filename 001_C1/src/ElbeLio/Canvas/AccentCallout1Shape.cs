/*
 * Filled shape that only names its ShapeType as AccentCallout1 and uses the default anchor; its
 * geometry, line, fill and inner content all come from FilledShape and DrawingShape.
 */
using System.Drawing;

namespace C1.ElbeLio.Canvas
{
	internal class AccentCallout1Shape : FilledShape
	{
		/// <summary>
		/// Start (0,0) and end (-1,-1) make a 1-by-1 box whose Left and Top are both -1.
		/// </summary>
		public AccentCallout1Shape()
			: this(null, 0, 0, -1, -1)
		{
		}
		public AccentCallout1Shape(Point pt1, Point pt2)
			: this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
		{
		}
		public AccentCallout1Shape(int x1, int y1, int x2, int y2)
			: this(null, x1, y1, x2, y2)
		{
		}
		public AccentCallout1Shape(IShapeContainer container, int x1, int y1, int x2, int y2)
			: base(container)
		{
			StartPoint = new Point(x1, y1);
			EndPoint = new Point(x2, y2);
		}
		internal override ShapeType ShapeType
		{
			get
			{
				return ShapeType.AccentCallout1;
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
