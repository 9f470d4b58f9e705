/*
 * A filled canvas shape tagged ShapeType.RightBracket with the default anchor type; it adds no
 * state of its own beyond FilledShape.
 */
#region • Using Directives
using System.Drawing;
#endregion

namespace C1.ElbeLio.Canvas
{
	internal class RightBracketShape : FilledShape
	{
		#region • Constructor

		public RightBracketShape()
			: this(null, 0, 0, -1, -1)
		{
		}

		public RightBracketShape(Point pt1, Point pt2)
			: this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
		{
		}

		public RightBracketShape(int x1, int y1, int x2, int y2)
			: this(null, x1, y1, x2, y2)
		{
		}

		/// <summary>
		/// The other constructors chain here; the parameterless one passes a null container, (0,0)
		/// as StartPoint and (-1,-1) as EndPoint.
		/// </summary>
		public RightBracketShape(IShapeContainer container, int x1, int y1, int x2, int y2)
			: base(container)
		{
			this.StartPoint = new Point(x1, y1);
			this.EndPoint = new Point(x2, y2);
		}

		#endregion

		#region • IShape

		internal override ShapeType ShapeType
		{
			get
			{
				return ShapeType.RightBracket;
			}
		}

		internal override AnchorType AnchorType
		{
			get
			{
				return AnchorType.Default;
			}
		}

		#endregion
	}
}
