/*
 * Filled shape marked CurvedLeftArrow with default anchoring; all of its state is inherited from
 * FilledShape.
 */
using System.Drawing;

namespace C1.ElbeLio.Canvas
{
	internal class CurvedLeftArrowShape : FilledShape
	{
		public CurvedLeftArrowShape()
			: this(null, 0, 0, -1, -1)
		{
		}
		/// <summary>
		/// Points are split into coordinates; for example (30,5) and (10,25) give Left 10, Top 5,
		/// Width 20 and Height 20.
		/// </summary>
		public CurvedLeftArrowShape(Point pt1, Point pt2)
			: this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
		{
		}
		public CurvedLeftArrowShape(int x1, int y1, int x2, int y2)
			: this(null, x1, y1, x2, y2)
		{
		}
		public CurvedLeftArrowShape(IShapeContainer container, int x1, int y1, int x2, int y2)
			: base(container)
		{
			StartPoint = new Point(x1, y1);
			EndPoint = new Point(x2, y2);
		}
		internal override ShapeType ShapeType
		{
			get
			{
				return ShapeType.CurvedLeftArrow;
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
