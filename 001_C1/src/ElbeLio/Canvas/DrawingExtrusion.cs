/*
 * Holds the extrusion settings of one DrawingShape as plain properties with no validation, along
 * with the shape that owns them; DrawingShape creates one when IsExtrusion turns true and copies
 * it in Clone so that the copy points at the new shape.
 */
using System.Drawing;

namespace C1.ElbeLio.Canvas
{
	internal class DrawingExtrusion
	{
		private DrawingShape _shape;

		private Point _viewpoint;
		private Point _viewpointOrigin;
		private float _skewAngle;
		private int _lightPosition;
		private int _lightPosition2;

		internal DrawingExtrusion(DrawingShape shape)
		{
			_shape = shape;
		}
		public Point Viewpoint
		{
			get { return _viewpoint; }
			set { _viewpoint = value; }
		}
		public Point ViewpointOrigin
		{
			get { return _viewpointOrigin; }
			set { _viewpointOrigin = value; }
		}
		public float SkewAngle
		{
			get { return _skewAngle; }
			set { _skewAngle = value; }
		}
		public int LightPosition
		{
			get { return _lightPosition; }
			set { _lightPosition = value; }
		}
		public int LightPosition2
		{
			get { return _lightPosition2; }
			set { _lightPosition2 = value; }
		}

		internal DrawingShape Shape
		{
			get { return _shape; }
		}

		/// <summary>
		/// MemberwiseClone copies every value field; only the back-reference is replaced, so the
		/// copy belongs to the cloned shape.
		/// </summary>
		internal DrawingExtrusion Clone(DrawingShape shape)
		{
			DrawingExtrusion clone = (DrawingExtrusion)MemberwiseClone();
			clone._shape = shape;
			return clone;
		}
	}
}
