/*
 * Holds an image placed on the canvas, together with its view type, brightness, contrast, edge
 * clip amounts and file name, and reports ShapeType.PictureFrame with picture anchoring. Sizes are
 * worked out in twips: GetImageSizeInTwips converts the bitmap's pixel size through its
 * resolution. The constructors use it either to fill in a missing width or height, or to scale,
 * align and clip the picture inside a table cell. Each constructor reaches the internal
 * (container, img) one first, which sets brightness and contrast to 0.5.
 */
#region • Using Directives
using System;
using System.Drawing;
#endregion

namespace C1.ElbeLio.Canvas
{
	internal class PictureShape : FilledShape
	{
		private Image _img;
		private PictureViewType _view;
		private float _brightness;
		private float _contrast;
		private float _leftClip;
		private float _topClip;
		private float _rightClip;
		private float _bottomClip;
		private string _fileName;

		//**************************************
		// ctors
		//**************************************

		public PictureShape()
			: this(null, null, 0, 0, -1, -1)
		{
		}

		public PictureShape(Image img)
			: this(null, img, 0, 0, -1, -1)
		{
		}

		public PictureShape(Image img, int x, int y)
			: this(null, img, x, y, -1, -1)
		{
		}

		public PictureShape(Image img, int x, int y, int width, int height)
			: this(null, img, x, y, width, height)
		{
		}

		public PictureShape(Image img, Rectangle rc)
			: this(null, img, rc.X, rc.Y, rc.Width, rc.Height)
		{
		}

		/// <summary>
		/// Lays the image out inside a cell; the chained call first sizes the shape from the image,
		/// then this body replaces Rectangle. Example with Scale and MiddleCenter, a 2353x1000 cell
		/// and a 1440x1440 image: padding gives a width of 2000, factor = min(1.389, 0.694), the
		/// size becomes 1000x1000, the X offset is (2000-1000)/2 = 500 and the Y offset is 0.
		/// </summary>
		public PictureShape(Image img, Size cellSize, ContentAlignment align, ImageScaling scale)
			: this(null, img, 0, 0, -1, -1)
		{
			Size size = GetImageSizeInTwips(img);

			// Adjust cell size to take into account 15% horizontal padding.
			cellSize.Width = (int)(cellSize.Width * 0.85f + 0.5f);

			// Resize image according to scaling setting.
			switch (scale)
			{
				case ImageScaling.Stretch:
					size = cellSize;
					break;
				case ImageScaling.Scale:
					float factor = Math.Min((float)cellSize.Width / size.Width, (float)cellSize.Height / size.Height);
					size.Width = (int)(size.Width * factor);
					size.Height = (int)(size.Height * factor);
					break;
				case ImageScaling.Clip:
					break;
			}

			// Now, position image within cell.
			RectangleF rc = new RectangleF(Point.Empty, (SizeF)size);
			// Top rows and Left columns match no case and keep an offset of 0; the centering
			// offsets use integer division, so an odd gap drops its half unit.
			switch (align)
			{
				case ContentAlignment.MiddleLeft:
				case ContentAlignment.MiddleCenter:
				case ContentAlignment.MiddleRight:
					rc.Y += (cellSize.Height - size.Height) / 2;
					break;

				case ContentAlignment.BottomLeft:
				case ContentAlignment.BottomCenter:
				case ContentAlignment.BottomRight:
					rc.Y += cellSize.Height - size.Height;
					break;
			}
			switch (align)
			{
				case ContentAlignment.TopCenter:
				case ContentAlignment.MiddleCenter:
				case ContentAlignment.BottomCenter:
					rc.X += (cellSize.Width - size.Width) / 2;
					break;

				case ContentAlignment.TopRight:
				case ContentAlignment.MiddleRight:
				case ContentAlignment.BottomRight:
					rc.X += cellSize.Width - size.Width;
					break;
			}
			// In Clip mode an image larger than the cell gives negative offsets; each overhang
			// moves into a clip value and the rectangle is cut to the cell. Example: a 1440x1440
			// image centered in a 1000x1000 cell gives X = Y = -220, so all four clips become 220
			// and the rectangle ends as 0,0,1000,1000.
			if (scale == ImageScaling.Clip)
			{
				if (rc.Y < 0)
				{
					TopClip = -rc.Y;
					rc.Height += rc.Y;
					rc.Y = 0;
				}
				if (rc.X < 0)
				{
					LeftClip = -rc.X;
					rc.Width += rc.X;
					rc.X = 0;
				}
				if (rc.Right > cellSize.Width)
				{
					RightClip = (float)(rc.Right - cellSize.Width);
					rc.Width = cellSize.Width - rc.X;
				}
				if (rc.Bottom > cellSize.Height)
				{
					BottomClip = (float)(rc.Bottom - cellSize.Height);
					rc.Height = cellSize.Height - rc.Y;
				}
			}
			Rectangle = Rectangle.Round(rc);
		}

		/// <summary>
		/// A negative width or height means the size should come from the image; with no image, or
		/// for any dimension still negative after that, the value is forced to 0.
		/// </summary>
		public PictureShape(IShapeContainer container, Image img, int x, int y, int width, int height)
			: this(container, img)
		{
			if (img != null)
			{
				if (width < 0 || height < 0)
				{
					Size size = GetImageSizeInTwips(img);
					if (width < 0)
					{
						width = size.Width;
					}
					if (height < 0)
					{
						height = size.Height;
					}
				}
			}
			if (width < 0)
			{
				width = 0;
			}
			if (height < 0)
			{
				height = 0;
			}
			Rectangle = new Rectangle(x, y, width, height);
		}

		internal PictureShape(IShapeContainer container, Image img)
			: base(container)
		{
			_brightness = 0.5f;
			_contrast = 0.5f;
			_img = img;
		}

		//**************************************
		// properties
		//**************************************

		public bool IsEmpty
		{
			get
			{
				return (_img == null);
			}
		}

		public Image Image
		{
			get
			{
				return _img;
			}
			internal set
			{
				_img = value;
			}
		}

		public PictureViewType ViewType
		{
			get
			{
				return _view;
			}
			set
			{
				_view = value;
			}
		}

		public float Brightness
		{
			get
			{
				return _brightness;
			}
			set
			{
				// Values outside 0..1 are clamped, so 1.5 stores 1 and -0.2 stores 0.
				_brightness = Math.Max(0, Math.Min(1, value));
			}
		}

		public float Contrast
		{
			get
			{
				return _contrast;
			}
			set
			{
				// Clamped to 0..1 in the same way as Brightness.
				_contrast = Math.Max(0, Math.Min(1, value));
			}
		}

		public float LeftClip
		{
			get
			{
				return _leftClip;
			}
			set
			{
				_leftClip = value;
			}
		}

		public float RightClip
		{
			get
			{
				return _rightClip;
			}
			set
			{
				_rightClip = value;
			}
		}

		public float TopClip
		{
			get
			{
				return _topClip;
			}
			set
			{
				_topClip = value;
			}
		}

		public float BottomClip
		{
			get
			{
				return _bottomClip;
			}
			set
			{
				_bottomClip = value;
			}
		}

		public string FileName
		{
			get
			{
				// An unset or null name reads back as an empty string.
				return _fileName == null ? String.Empty : _fileName;
			}
			set
			{
				_fileName = value;
			}
		}

		internal override ShapeType ShapeType
		{
			get
			{
				return ShapeType.PictureFrame;
			}
		}

		internal override AnchorType AnchorType
		{
			get
			{
				return AnchorType.Picture;
			}
		}

		//**************************************
		// statics
		//**************************************

		internal static Size GetImageSizeInTwips(Image img)
		{
			// Converts pixels to twips at 1440 per inch, falling back to 96 DPI where a resolution
			// reads zero. Example: 192 px at 96 DPI gives 192*1440/96 = 2880 twips.
			float xRes = img.HorizontalResolution;
			float yRes = img.VerticalResolution;
			if (xRes == 0f)
			{
				xRes = 96;
			}
			if (yRes == 0f)
			{
				yRes = 96;
			}
			int cx = (int)Math.Round(img.Width * 1440 / xRes);
			int cy = (int)Math.Round(img.Height * 1440 / yRes);
			
			return new Size(cx, cy);
		}
	}
}
