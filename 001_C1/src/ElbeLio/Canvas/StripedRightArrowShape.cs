/*
 * Filled shape that reports StripedRightArrow and AnchorType.Default over the inherited
 * FilledShape state.
 */
using System.Drawing;

namespace C1.ElbeLio.Canvas
{
	internal class StripedRightArrowShape : FilledShape
	{
		public StripedRightArrowShape()
			: this(null, 0, 0, -1, -1)
		{
		}
		public StripedRightArrowShape(Point pt1, Point pt2)
			: this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
		{
		}
		public StripedRightArrowShape(int x1, int y1, int x2, int y2)
			: this(null, x1, y1, x2, y2)
		{
		}
		/// <summary>
		/// base(container) runs before the point setters, which lets the canvas of an RtfShape
		/// owner expand to include both corners.
		/// </summary>
		public StripedRightArrowShape(IShapeContainer container, int x1, int y1, int x2, int y2)
			: base(container)
		{
			StartPoint = new Point(x1, y1);
			EndPoint = new Point(x2, y2);
		}
		internal override ShapeType ShapeType
		{
			get
			{
				return ShapeType.StripedRightArrow;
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
