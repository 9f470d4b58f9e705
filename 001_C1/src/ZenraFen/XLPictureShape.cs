/*
 * Describes a picture placed on a sheet: a rectangle in twips, per-side clipping stored as
 * fractions of the image size, a transparent color, brightness, contrast and a view mode.
 * Constructors set the rectangle in one of three ways: from explicit values, from the image's own
 * size, or by fitting and aligning the image in a cell. ParseProperties consumes the picture
 * properties after the base class has taken its own and returns the rest. CreateProperties encodes
 * the members back in the same units and then lets the base class add its own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace C1.ZenraFen
{
	internal class XLPictureShape : XLShape
	{
		private XLPictureViewType _view;
		private string _fileName;
		private Color _transparent;
		private float _brightness;
		private float _contrast;
		internal Image _img;
		internal float _leftClip;
		internal float _topClip;
		internal float _rightClip;
		internal float _bottomClip;

		public XLPictureShape(Image img, int x, int y)
			: this(null, img, x, y, -1, -1)
		{
		}

		public XLPictureShape(Image img, int x, int y, int width, int height)
			: this(null, img, x, y, width, height)
		{
		}

		public XLPictureShape(Image img, Rectangle rc)
			: this(null, img, rc.X, rc.Y, rc.Width, rc.Height)
		{
		}

		public XLPictureShape(Image img)
			: this(null, img, 0, 0, -1, -1)
		{
		}

		public XLPictureShape(Image img, Size cellSize, ContentAlignment align, ImageScaling scale)
			: this(null, img, 0, 0, -1, -1)
		{
			// Scale example: a 2000x1000 twip image in a 1000x1000 cell gives ratio min(0.5, 1) =
			// 0.5, so the size becomes 1000x500. Stretch takes the cell size outright, and any
			// other scaling keeps the image size.
			var imageSize = GetImageSizeInTwips(img);
			switch (scale)
			{
				case ImageScaling.Stretch:
					imageSize = cellSize;
					break;
				case ImageScaling.Scale:
					var ratio = Math.Min((float)cellSize.Width / imageSize.Width,
						(float)cellSize.Height / imageSize.Height);
					imageSize.Width = (int)Math.Round(imageSize.Width * ratio);
					imageSize.Height = (int)Math.Round(imageSize.Height * ratio);
					break;
			}

			Rectangle 	rc = new Rectangle(Point.Empty, imageSize);
			// Vertical and horizontal alignment are applied in two separate switches, and offsets
			// use integer division. With MiddleCenter, the 1000x500 image above moves down (1000 -
			// 500) / 2 = 250.
			switch (align)
			{
				case ContentAlignment.MiddleLeft:
				case ContentAlignment.MiddleCenter:
				case ContentAlignment.MiddleRight:
					rc.Offset(0, (cellSize.Height - imageSize.Height) / 2);
					break;
				case ContentAlignment.BottomLeft:
				case ContentAlignment.BottomCenter:
				case ContentAlignment.BottomRight:
					rc.Offset(0, cellSize.Height - imageSize.Height);
					break;
			}
			switch (align)
			{
				case ContentAlignment.TopCenter:
				case ContentAlignment.MiddleCenter:
				case ContentAlignment.BottomCenter:
					rc.Offset((cellSize.Width - imageSize.Width) / 2, 0);
					break;
				case ContentAlignment.TopRight:
				case ContentAlignment.MiddleRight:
				case ContentAlignment.BottomRight:
					rc.Offset(cellSize.Width - imageSize.Width, 0);
					break;
			}

			// Only Clip trims an oversized image to the cell. A 2000x1000 image centered in a
			// 1000x1000 cell starts at x = -500. The left step sets LeftClip 500 and width 1500 at
			// x 0, then the right step sets RightClip 500 and width 1000. LeftClip stores 500 /
			// 2000 = 0.25, because ImageSize comes from the image set by the chained constructor.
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
					RightClip = rc.Right - cellSize.Width;
					rc.Width = cellSize.Width - rc.X;
				}
				if (rc.Bottom > cellSize.Height)
				{
					BottomClip = rc.Bottom - cellSize.Height;
					rc.Height = cellSize.Height - rc.Y;
				}
			}
			Rectangle = rc;
		}

		public XLPictureShape(XLSheet sheet, Image img, int x, int y, int width, int height)
			: this(sheet, img)
		{
			// A negative width or height is replaced by the image's size in twips. With no image,
			// a negative value stays in the rectangle as given.
			if (img != null)
			{
				if (width < 0 || height < 0)
				{
					var imageSize = GetImageSizeInTwips(img);
					if (width < 0) width = imageSize.Width;
					if (height < 0) height = imageSize.Height;
				}
			}
			Rectangle = new Rectangle(x, y, width, height);
		}

		internal XLPictureShape(XLSheet sheet)
			: base(sheet)
		{
			_transparent = Color.Empty;
			// 0.5 is the neutral point for both values and matches 0 in the percent properties.
			// CreateProperties omits either value while it equals 0.5.
			_brightness = 0.5f; // same default value as in MSExcel
			_contrast = 0.5f;
		}

		internal XLPictureShape(XLSheet sheet, Image img)
			: this(sheet)
		{
			// in this constructor Rectangle property shouldn't be set because
			// x, y and width, height will be read later
			_img = img;
		}

		public override bool IsEmpty
		{
			get { return _img == null; }
		}

		public Image Image
		{
			get { return _img; }
		}

		public XLPictureViewType ViewType
		{
			get { return _view; }
			set { _view = value; }
		}

		public float Brightness
		{
			get { return _brightness; }
			set { _brightness = Math.Max(0, Math.Min(1, value)); }
		}

		public float Contrast
		{
			get { return _contrast; }
			set { _contrast = Math.Max(0, Math.Min(1, value)); }
		}

		public float BrightnessInPercents
		{
			// Maps 0.5 to 0 and each 0.005 step to one percent. Setting 25 gives 0.625, while
			// setting 200 gives 1.5, which Brightness clamps to 1.
			get { return (_brightness - 0.5f) * 200; }
			set { Brightness = value / 200 + 0.5f; }
		}

		public float ContrastInPercents
		{
			get { return (_contrast - 0.5f) * 200; }
			set { Contrast = value / 200 + 0.5f; }
		}

		public Color Transparent
		{
			get { return _transparent; }
			set { _transparent = value; }
		}

		public int LeftClip
		{
			get { return (int)Math.Round(_leftClip * ImageSize.Width); }
			// Stored as a fraction of ImageSize.Width, capped at 1, so a clip wider than the image
			// reads back as the full width. For example, 500 on a 2000-twip image stores 0.25 and
			// reads back as 500.
			set { _leftClip = (float)Math.Min(1, (float)value / ImageSize.Width); }
		}

		public int RightClip
		{
			get { return (int)Math.Round(_rightClip * ImageSize.Width); }
			set { _rightClip = (float)Math.Min(1, (float)value / ImageSize.Width); }
		}

		public int TopClip
		{
			get { return (int)Math.Round(_topClip * ImageSize.Height); }
			set { _topClip = (float)Math.Min(1, (float)value / ImageSize.Height); }
		}

		public int BottomClip
		{
			get { return (int)Math.Round(_bottomClip * ImageSize.Height); }
			set { _bottomClip = (float)Math.Min(1, (float)value / ImageSize.Height); }
		}

		public Size ImageSize
		{
			get
			{
				// Without an image, the current rectangle size is used, so clip values then scale
				// with the shape's own size.
				return (_img == null)
					? Rectangle.Size
					: GetImageSizeInTwips(_img);
			}
		}

		public string FileName
		{
			get { return _fileName == null ? string.Empty : _fileName; }
			set { _fileName = value; }
		}

		// return the object type

		internal override ShapeType ShapeType
		{
			get { return ShapeType.PictureFrame; }
		}

		internal override AnchorType AnchorType
		{
			get { return AnchorType.Picture; }
		}

		internal override bool IsClientTextbox
		{
			get { return false; }
		}

		// parse the properties
		protected internal override IDictionary ParseProperties(IDictionary properties)
		{
			var acceptedProps = new Dictionary<ushort, int>();
			properties = base.ParseProperties(properties);

			foreach (ushort key in properties.Keys)
			{
				var val = (int)properties[key];
				// Masking with 0x3FFF drops the top two bits of the key, so keys that differ only
				// in those bits reach the same case. Unhandled keys are returned with those bits
				// intact.
				var propTyp = key & 0x3FFF;

				switch (propTyp)
				{
					case 0x100: // top clip:
						// Clip values are scaled by 0xFFFF into fractions, so 0x7FFF reads as just
						// under 0.5.
						_topClip = (float)Math.Min(1, (float)val / 0xFFFF);
						break;

					case 0x101: // bottom clip
						_bottomClip = (float)Math.Min(1, (float)val / 0xFFFF);
						break;

					case 0x102: // left clip
						_leftClip = (float)Math.Min(1, (float)val / 0xFFFF);
						break;

					case 0x103: // right clip
						_rightClip = (float)Math.Min(1, (float)val / 0xFFFF);
						break;

					case 0x104:
						// The index is 1-based. Zero, a negative value or a value past the count
						// leaves the image unset.
						if (val > 0 && val <= Workbook._images.Count)
						{
							_img = Workbook._images[val - 1];
						}
						break;

					case 0x107: // transparent color
						_transparent = Color.FromArgb(val);
						break;

					case 0x108: // contrast
						_contrast = GetContrast(val);
						break;

					case 0x109: // brightness:
						// Example: 0x4000 gives 0.5 + 0.25 = 0.75. Negative values give a
						// brightness below 0.5, and the result is not clamped here.
						_brightness = 0.5f + (float)val / 0x10000;
						break;

					case 0x13F: // properties flag
						// Only the low byte selects the view, and any higher bits are ignored on
						// read.
						switch (val & 0xFF)
						{
							case 0x04:
								_view = XLPictureViewType.GrayScale;
								break;
							case 0x06:
								_view = XLPictureViewType.BlackAndWhite; // inverted
								break;
							default:
								_view = XLPictureViewType.Auto;
								break;
						}
						break;

					default: // accept the rest
						acceptedProps.Add(key, val);
						break;
				}
			}

			return acceptedProps;
		}

		// build properties from members

		protected internal override void CreateProperties(IDictionary properties)
		{
			// IndexOf returns -1 for an image not in the workbook list, so 0 is written in that
			// case.
			properties.Add((ushort)(0x0104), (1 + Workbook._images.IndexOf(_img)));

			// clip properties
			if (_topClip > 0) properties.Add((ushort)(0x0100), (int)Math.Round(_topClip * 0xFFFF));
			if (_bottomClip > 0) properties.Add((ushort)(0x0101), (int)Math.Round(_bottomClip * 0xFFFF));
			if (_leftClip > 0) properties.Add((ushort)(0x0102), (int)Math.Round(_leftClip * 0xFFFF));
			if (_rightClip > 0) properties.Add((ushort)(0x0103), (int)Math.Round(_rightClip * 0xFFFF));

			// color properties
			if (_transparent != Color.Empty) properties.Add((ushort)(0x0107), _transparent.ToArgb());
			if (_contrast != 0.5f) properties.Add((ushort)(0x0108), GetContrast(_contrast));
			// Inverse of the parse step: a brightness of 0.75 writes round(0.25 x 0x10000) =
			// 16384.
			if (_brightness != 0.5f) properties.Add((ushort)(0x0109), (int)Math.Round((_brightness - 0.5f) * 0x10000, 0));

			if (_view != XLPictureViewType.Auto)
			{
				// The view is written only when it is not Auto, and ParseProperties reads back
				// only the low byte.
				var mode = 0x60000;
				if (_view == XLPictureViewType.GrayScale)
					mode |= 0x04;
				else if (_view == XLPictureViewType.BlackAndWhite)
					mode |= 0x06;
				properties.Add((ushort)(0x013F), mode);
			}

			// encode the rest of the simple properties
			base.CreateProperties(properties);
		}

		// get image size in twentieths of a point
		internal static Size GetImageSizeInTwips(Image img)
		{
			// A resolution of 0 falls back to 96. For example, a 96-pixel-wide image at 96 DPI
			// measures 1440 twips.
			float hres = img.HorizontalResolution;
			float vres = img.VerticalResolution;

			// use 96 DPI if Image.Flags not set
			if (hres == 0)
				hres = 96;
			if (vres == 0)
				vres = 96;

			// 1 inch = 1440/96 TWIPS
			int nWidth = (int)Math.Round(img.Width * 1440 / hres);
			int nHeight = (int)Math.Round(img.Height * 1440 / vres);
			return new Size(nWidth, nHeight);
		}

		internal static float GetContrast(int value)
		{
			if (value == int.MaxValue)
				return 1;

			// The stored value is a multiplier in 1/65536 units, and int.MaxValue is taken as
			// exactly 1. 65536 maps to 0.5, and below it the mapping is linear, so 32768 gives
			// 0.25. Above it the result approaches 1, so 131072 gives 1 - 1/4 = 0.75.
			float contrast = value / 65536f;
			if (contrast == 1)
				contrast = 0.5f;
			else if (contrast > 1)
				contrast = 1 - 1 / (contrast * 2);
			else if (contrast < 1)
				contrast = contrast / 2;
			return contrast;
		}

		// Convert float in the [0..1] range (Excel UI works with [0..100]%)
		// to the strange format that Excel uses
		// see http://support.microsoft.com/kb/254285
		internal static int GetContrast(float value)
		{
			// Inverse of GetContrast(int), with the input clamped to 0..1 and 1 written as
			// int.MaxValue. For example, 0.75 gives 1 / 0.5 = 2, written as 131072, and 0.25 gives
			// 0.5, written as 32768.
			double contrast = Math.Max(0.0f, Math.Min(value, 1f));
			if (contrast == 1)
				return int.MaxValue;
			if (contrast == 0.5f)
				contrast = 1;
			else if (contrast > 0.5f)
				contrast = 1 / (2 - contrast * 2);
			else if (contrast < 0.5f)
				contrast = contrast * 2;
			return (int)Math.Round(contrast * 0x10000);
		}
	}
}
