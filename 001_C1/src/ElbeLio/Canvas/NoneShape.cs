/*
 * Shape reported as ShapeType.None that also carries a vertex table and segment data, both stored
 * as given without checks.
 */
using System.Drawing;

namespace C1.ElbeLio.Canvas
{
	internal class NoneShape : FilledShape
	{
		private int[,] _verticies;
		private int[] _segmentInfo;

		/// <summary>
		/// All four coordinates are -1, which gives a box of zero width and zero height at (-1,-1).
		/// </summary>
		public NoneShape()
			: this(null, -1, -1, -1, -1)
		{
		}
		public NoneShape(Point pt1, Point pt2)
			: this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
		{
		}
		public NoneShape(int x1, int y1, int x2, int y2)
			: this(null, x1, y1, x2, y2)
		{
		}
		public NoneShape(IShapeContainer container, int x1, int y1, int x2, int y2)
			: base(container)
		{
			StartPoint = new Point(x1, y1);
			EndPoint = new Point(x2, y2);
		}

		/// <summary>
		/// The arrays are kept by reference, so later edits made by the caller show up here.
		/// </summary>
		public int[,] Verticies
		{
			get { return _verticies; }
			set { _verticies = value; }
		}
		public int[] SegmentInfo
		{
			get { return _segmentInfo; }
			set { _segmentInfo = value; }
		}
		internal override ShapeType ShapeType
		{
			get
			{
				return ShapeType.None;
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
