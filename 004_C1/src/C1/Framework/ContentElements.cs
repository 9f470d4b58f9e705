/*
 * Measures and draws the single value an element shows. ImageRenderer sizes images for each
 * scaling mode and draws them tiled, split into three horizontal slices, or centred, optionally
 * left-aligned and mirrored for right-to-left. ContentElement asks GetValue for the value. An
 * image is measured by its natural size and drawn through ImageRenderer; any other value becomes
 * text, formatted with the style's Format when it is IFormattable. TextElement, ImageElement and
 * ValueElement differ only in where the value comes from. ImageElement and ValueElement mark
 * themselves for layout when it changes.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace C1.Framework
{
	/// <summary>Draws an image into a rectangle with an alignment and a scaling.</summary>
	internal static class ImageRenderer
	{
		public static Size GetSize(Image img, Size box, ImageScaling scaling, bool keepAspect)
		{
			Size s = img.Size;
			switch (scaling)
			{
				case ImageScaling.Stretch:
				case ImageScaling.Tile:
				case ImageScaling.LeftRightSplit:
					// These modes fill the whole box.
					return box;
				case ImageScaling.Scale:
				case ImageScaling.ScaleV:
					if (s.Width <= 0 || s.Height <= 0 || box.Width <= 0 || box.Height <= 0)
						return s;
					if (scaling == ImageScaling.ScaleV)
						return new Size(s.Width * box.Height / s.Height, box.Height);
					double f = Math.Min((double)box.Width / s.Width, (double)box.Height / s.Height);
					if (!keepAspect)
						return box;
					// Scale fits the image inside the box by the smaller ratio. For example, 40x20
					// in 30x30 gives f = 0.75 and 30x15.
					return new Size((int)(s.Width * f), (int)(s.Height * f));
				default:
					return s;
			}
		}

		public static void Draw(Graphics g, Image img, Rectangle r, ImageAlignment align, ImageScaling scaling, bool flip)
		{
			if (img == null || r.Width <= 0 || r.Height <= 0)
				return;
			if (scaling == ImageScaling.Tile)
			{
				using (TextureBrush b = new TextureBrush(img, WrapMode.Tile))
				{
					// The texture is translated to r's origin so the tiling starts at r's top-left
					// corner.
					b.TranslateTransform(r.X, r.Y);
					g.FillRectangle(b, r);
				}
				return;
			}
			if (scaling == ImageScaling.LeftRightSplit)
			{
				// both ends keep their width, the middle column is stretched
				int w = img.Width, h = img.Height;
				// Each end is half the smaller of the image width and the target width. For
				// example, a 21-wide image in 100 pixels gives edge 10: the two ends are 10 pixels
				// each, and the single source column 10 is stretched over 80 pixels. Math.Max
				// keeps the middle source at least one column wide.
				int edge = Math.Min(w / 2, r.Width / 2);
				GraphicsState state = g.Save();
				// Nearest-neighbour interpolation with a half pixel offset copies the stretched
				// pixels without smoothing. The saved state is restored afterwards.
				g.InterpolationMode = InterpolationMode.NearestNeighbor;
				g.PixelOffsetMode = PixelOffsetMode.Half;
				g.DrawImage(img, new Rectangle(r.X, r.Y, edge, r.Height), new Rectangle(0, 0, edge, h), GraphicsUnit.Pixel);
				g.DrawImage(img, new Rectangle(r.X + edge, r.Y, r.Width - 2 * edge, r.Height), new Rectangle(edge, 0, Math.Max(1, w - 2 * edge), h), GraphicsUnit.Pixel);
				g.DrawImage(img, new Rectangle(r.Right - edge, r.Y, edge, r.Height), new Rectangle(w - edge, 0, edge, h), GraphicsUnit.Pixel);
				g.Restore(state);
				return;
			}
			Size s = GetSize(img, r.Size, scaling, true);
			Rectangle dst = new Rectangle(r.X + (r.Width - s.Width) / 2, r.Y + (r.Height - s.Height) / 2, s.Width, s.Height);
			// Only Left alignment is handled; any other alignment stays centred. Left means the
			// right edge when the image is flipped.
			if (align == ImageAlignment.Left)
				dst.X = flip ? r.Right - s.Width : r.X;
			if (flip)
			{
				GraphicsState state = g.Save();
				// The translation by 2X + W and the scale by -1 map x to 2X + W - x, mirroring dst
				// onto itself. For example, with X 10 and W 20, x 10 maps to 30.
				g.TranslateTransform(dst.X * 2 + dst.Width, 0);
				g.ScaleTransform(-1, 1);
				g.DrawImage(img, dst);
				g.Restore(state);
			}
			else
				g.DrawImage(img, dst);
		}
	}

	/// <summary>
	/// An element that shows one value (text or image): measures the value with its style and
	/// draws it aligned in its content rectangle.
	/// </summary>
	public class ContentElement : Element
	{
		public ContentElement()
		{
		}

		public ContentElement(Style style) : base(style)
		{
		}

		/// <summary>The value shown.</summary>
		public virtual object GetValue()
		{
			return Text;
		}

		protected override Size MeasureContent(Graphics g, Style s, int maxWidth)
		{
			return Measure(s, g, GetValue(), maxWidth);
		}

		/// <summary>Size of value drawn with style s, wrapped at width when it is not -1.</summary>
		public Size Measure(Style s, Graphics g, object value, int width = -1)
		{
			if (value == null)
				return Size.Empty;
			Image img = value as Image;
			// An image is measured at its natural size whatever the style's scaling.
			if (img != null)
				return img.Size;
			string text = value as string ?? FormatValue(s, value);
			if (text.Length == 0)
				return Size.Empty;
			Font font = s.Font ?? GetFont(this);
			using (StringFormat sf = s.CreateStringFormat(RightToLeft))
			{
				sf.Alignment = StringAlignment.Near;
				// A positive width wraps the text at that width; otherwise the text is measured on
				// one line. Sizes are rounded up to whole pixels.
				SizeF sz = width > 0 ? g.MeasureString(text, font, width, sf) : g.MeasureString(text, font, new PointF(0, 0), sf);
				return new Size((int)Math.Ceiling(sz.Width), (int)Math.Ceiling(sz.Height));
			}
		}

		private static string FormatValue(Style s, object value)
		{
			IFormattable f = value as IFormattable;
			// Only IFormattable values with a non-empty Format use it; the null provider means the
			// current culture.
			if (f != null && !string.IsNullOrEmpty(s.Format))
				return f.ToString(s.Format, null);
			return value.ToString();
		}

		public override void RenderContent(Graphics g, Rectangle r)
		{
			RenderContent(RenderStyle, g, GetValue(), r);
		}

		/// <summary>Draws value with style s in r, aligned by the style.</summary>
		public void RenderContent(Style s, Graphics g, object value, Rectangle r)
		{
			if (value == null || r.Width <= 0 || r.Height <= 0)
				return;
			Image img = value as Image;
			if (img != null)
			{
				// The image is flipped only when the element is right-to-left, the style allows
				// flipping and the element carries the Flip flag.
				ImageRenderer.Draw(g, img, r, s.ImageAlignment, s.ImageScaling, RightToLeft && s.ImageAllowFlip && GetFlags(ElementFlags.Flip));
				return;
			}
			string text = value as string ?? FormatValue(s, value);
			if (text.Length == 0)
				return;
			Font font = s.Font ?? GetFont(this);
			DynamicStyle ds = GetDynamicStyle(s);
			// The colour comes from the dynamic style's ForeColor, else the style's ForeColor,
			// else the element's GetForeColor. GrayText replaces a style colour when the element
			// is disabled and has no dynamic style.
			Color color = ds != null && !ds.ForeColor.IsEmpty ? ds.ForeColor : s.ForeColor;
			if (color.IsEmpty)
				color = GetForeColor(this, false);
			else if (!IsEnabled && ds == null)
				color = SystemColors.GrayText;
			// A brush is created when a dynamic colour applies or the style has no ForeBrush. Only
			// that created brush is disposed; the style's own brush is not.
			bool own = (ds != null && !ds.ForeColor.IsEmpty) || s.ForeBrush == null;
			Brush b = own ? new SolidBrush(color) : s.ForeBrush;
			using (StringFormat sf = s.CreateStringFormat(RightToLeft))
				g.DrawString(text, font, b, r, sf);
			if (own)
				b.Dispose();
		}
	}

	/// <summary>An element that shows a text.</summary>
	public class TextElement : ContentElement
	{
		public TextElement()
		{
		}

		public TextElement(Style style) : base(style)
		{
		}

		public TextElement(string text)
		{
			Text = text;
		}

		public TextElement(Style style, string text) : base(style)
		{
			Text = text;
		}

		/// <summary>Distance from the text baseline to the bottom of its line.</summary>
		public int LineDescent
		{
			get
			{
				Font f = RenderStyle.Font ?? GetFont(this);
				FontFamily ff = f.FontFamily;
				// The cell descent is scaled from font units to the font size, and point sizes are
				// converted by 96/72. For example, size 9 with a descent of 0.2 em gives 1.8 *
				// 1.333, which is 2.4 and rounds up to 3.
				return (int)Math.Ceiling(f.Size * ff.GetCellDescent(f.Style) / ff.GetEmHeight(f.Style) * (f.Unit == GraphicsUnit.Point ? 96f / 72f : 1f));
			}
		}
	}

	/// <summary>An element that shows an image.</summary>
	public class ImageElement : ContentElement
	{
		private Image _image;

		public ImageElement()
		{
		}

		public ImageElement(Style style) : base(style)
		{
		}

		public ImageElement(Image image)
		{
			_image = image;
		}

		public ImageElement(Style style, Image image) : base(style)
		{
			_image = image;
		}

		public virtual Image Image
		{
			get { return _image; }
			set
			{
				if (_image != value)
				{
					_image = value;
					// Only a different reference marks the element for layout.
					SetDirty();
				}
			}
		}

		public override object GetValue()
		{
			return Image;
		}

		protected override Size MeasureContent(Graphics g, Style s, int maxWidth)
		{
			Image img = Image;
			// The image is measured at its natural size, not by the style's scaling.
			return img == null ? Size.Empty : img.Size;
		}
	}

	/// <summary>An element that holds a value (for example a date) and shows it as text.</summary>
	public class ValueElement : ContentElement
	{
		private object _value;

		public ValueElement()
		{
		}

		public ValueElement(Style style) : base(style)
		{
		}

		public ValueElement(Style style, object value) : base(style)
		{
			_value = value;
		}

		public virtual object Value
		{
			get { return _value; }
			set
			{
				// Equals compares by value, so assigning an equal boxed value does not mark the
				// element for layout.
				if (!Equals(_value, value))
				{
					_value = value;
					SetDirty();
				}
			}
		}

		public override object GetValue()
		{
			return _value;
		}
	}
}
