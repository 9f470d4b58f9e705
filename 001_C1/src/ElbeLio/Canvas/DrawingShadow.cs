/*
 * Keeps the shadow settings of one DrawingShape, which creates it when IsShadow becomes true and
 * drops it when false; a second shadow object is available only while the type is Double.
 */
using System;
using System.Drawing;

namespace C1.ElbeLio.Canvas
{
	internal class DrawingShadow
	{
		private DrawingShape _shape;

		private ShadowType _shadowType;
		private float _shadowOpacity;
		private Point _shadowOrigin;
		private Size _shadowOffset;
		private Color _shadowColor;
		private int _shadowHighlight;
		private DrawingShadow _twoShadow;

		internal DrawingShadow(DrawingShape shape)
		{
			_shadowColor = Color.FromArgb(0, 255, 255, 255);
			_shadowOpacity = 0.5f;
			_shape = shape;
		}

		public ShadowType ShadowType
		{
			get { return _shadowType; }
			set { _shadowType = value; }
		}
		public float Opacity
		{
			get { return _shadowOpacity; }
			set
			{
				// Accepts 0 through 1 inclusive; 1.5 or -0.1 throws and leaves the stored value
				// unchanged.
				if ((value < 0) || (value > 1))
				{
					throw new ArgumentOutOfRangeException();
				}
				_shadowOpacity = value;
			}
		}
		public Point Origin
		{
			get { return _shadowOrigin; }
			set { _shadowOrigin = value; }
		}
		public Size Offset
		{
			get { return _shadowOffset; }
			set { _shadowOffset = value; }
		}
		public Color Color
		{
			get { return _shadowColor; }
			set { _shadowColor = value; }
		}
		public int Highlight
		{
			get { return _shadowHighlight; }
			set { _shadowHighlight = value; }
		}
		public DrawingShadow TwoShadow
		{
			get
			{
				// Any other type returns null even if a second shadow was built earlier; switching
				// back to Double returns that same object, which points at the same shape as this
				// one.
				if (_shadowType != ShadowType.Double)
				{
					return null;
				}
				if (_twoShadow == null)
				{
					_twoShadow = new DrawingShadow(Shape);
				}
				return _twoShadow;
			}
		}

		internal DrawingShape Shape
		{
			get { return _shape; }
		}

		/// <summary>
		/// The copy is shallow, so the clone shares any second shadow already built, and that
		/// object's Shape stays the original shape.
		/// </summary>
		internal DrawingShadow Clone(DrawingShape shape)
		{
			DrawingShadow clone = (DrawingShadow)MemberwiseClone();
			clone._shape = shape;
			return clone;
		}
		internal void Read(RtfReader reader)
		{
		}
		internal void Write(RtfWriter writer)
		{
		}
	}
}
