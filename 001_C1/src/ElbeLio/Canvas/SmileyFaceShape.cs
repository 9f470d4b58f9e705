/*
 * A filled canvas shape tagged ShapeType.SmileyFace with the default anchor type; it adds no state
 * of its own beyond FilledShape.
 */
#region • Using Directives
using System.Drawing;
#endregion

namespace C1.ElbeLio.Canvas
{
	internal class SmileyFaceShape : FilledShape
	{
		#region • Constructor

		public SmileyFaceShape()
			: this(null, 0, 0, -1, -1)
		{
		}

		public SmileyFaceShape(Point pt1, Point pt2)
			: this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
		{
		}

		public SmileyFaceShape(int x1, int y1, int x2, int y2)
			: this(null, x1, y1, x2, y2)
		{
		}

		/// <summary>
		/// The other constructors chain here; the parameterless one passes a null container, (0,0)
		/// as StartPoint and (-1,-1) as EndPoint.
		/// </summary>
		public SmileyFaceShape(IShapeContainer container, int x1, int y1, int x2, int y2)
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
				return ShapeType.SmileyFace;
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
