/*
 * A text-box shape that overrides just two TextBoxShape members: ShapeType returns TextInflate and
 * AnchorType returns Default. The other constructors chain into the container overload, which
 * assigns StartPoint and then EndPoint.
 */
using System.Drawing;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.Drawing.Drawing2D;

namespace C1.ElbeLio.Canvas
{
	internal class TextInflateShape : TextBoxShape
	{
		#region Constructor

		/// <summary>
		/// With no arguments: null container, start (0, 0), end (-1, -1).
		/// </summary>
		public TextInflateShape()
			: this(null, 0, 0, -1, -1)
		{
		}

		public TextInflateShape(Point pt1, Point pt2)
			: this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
		{
		}

		public TextInflateShape(int x1, int y1, int x2, int y2)
			: this(null, x1, y1, x2, y2)
		{
		}

		public TextInflateShape(IShapeContainer container, int x1, int y1, int x2, int y2)
			: base(container)
		{
			StartPoint = new Point(x1, y1);			
			EndPoint = new Point(x2, y2);			
		}		

		#endregion

		#region BaseShape

		internal override ShapeType ShapeType
		{
			get { return ShapeType.TextInflate; }
		}

		internal override AnchorType AnchorType
		{
			get { return AnchorType.Default; }
		}
		#endregion
	}
}
