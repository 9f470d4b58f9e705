/*
 * Filled shape tagged as Callout3 with the default anchor and no members beyond the shared
 * constructors.
 */
using System.Drawing;

namespace C1.ElbeLio.Canvas
{
	internal class Callout3Shape : FilledShape
	{
		/// <summary>
		/// The parameterless form has no container, so setting its points only stores them and
		/// leaves every canvas untouched.
		/// </summary>
		public Callout3Shape()
			: this(null, 0, 0, -1, -1)
		{
		}
		public Callout3Shape(Point pt1, Point pt2)
			: this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
		{
		}
		public Callout3Shape(int x1, int y1, int x2, int y2)
			: this(null, x1, y1, x2, y2)
		{
		}
		public Callout3Shape(IShapeContainer container, int x1, int y1, int x2, int y2)
			: base(container)
		{
			StartPoint = new Point(x1, y1);
			EndPoint = new Point(x2, y2);
		}
		internal override ShapeType ShapeType
		{
			get
			{
				return ShapeType.Callout3;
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
