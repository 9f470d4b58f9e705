/*
 * Stores the fill settings of one FilledShape, which creates it lazily through its Fill property;
 * IsFilled there reads Color and Image from here.
 */
using System;
using System.Drawing;

namespace C1.ElbeLio.Canvas
{
	internal class DrawingFill
	{
		private DrawingShape _shape;

		private string _title;
		private Image _image;
		private Color _color;
		private int _opacity;
		private FillType _fillType;
		private bool _recolorFillAsPicture;

		internal DrawingFill(DrawingShape shape)
		{
			// Alpha 0 makes the default color fully transparent, so a new fill counts as unfilled
			// until a visible color or an image is set.
			_color = Color.FromArgb(0, 255, 255, 255);
			_opacity = 65536;
			_shape = shape;
		}

		public string Title
		{
			get { return _title ?? string.Empty; }
			set { _title = value; }
		}
		public Image Image
		{
			get { return _image; }
			set { _image = value; }
		}
		public FillType FillType
		{
			get { return _fillType; }
			set { _fillType = value; }
		}
		public Color Color
		{
			get { return _color; }
			set { _color = value; }
		}
		public int Opacity
		{
			get { return _opacity; }
			// Clamps to the range 0 through 65536, the constructor's default: 70000 stores 65536
			// and -5 stores 0.
			set { _opacity = Math.Max(0, Math.Min(value, 65536)); }
		}
		public bool RecolorFillAsPicture
		{
			get { return _recolorFillAsPicture; }
			set { _recolorFillAsPicture = value; }
		}

		internal DrawingShape Shape
		{
			get { return _shape; }
		}

		/// <summary>
		/// The copy shares the same Image object with the original; only the owning shape is
		/// swapped.
		/// </summary>
		internal DrawingFill Clone(DrawingShape shape)
		{
			DrawingFill clone = (DrawingFill)MemberwiseClone();
			clone._shape = shape;
			return clone;
		}
	}
}
