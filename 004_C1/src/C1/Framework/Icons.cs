using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace C1.Framework
{
	/// <summary>How a bitmap icon is monochromed (drawn in one color).</summary>
	public enum ShowAsMonochrome
	{
		/// <summary>Drawn in its own colors.</summary>
		Never,
		/// <summary>Drawn in the foreground color when the theme is dark.</summary>
		OnDarkTheme,
		/// <summary>Drawn in the foreground color when the control color matches a dark theme.</summary>
		OnMatchedControlColor,
	}

	/// <summary>How an icon image fills the icon size.</summary>
	public enum Stretch
	{
		None,
		Fill,
		Uniform,
	}

	/// <summary>An icon of a given size (bitmap, vector path, or several icons drawn over each other).</summary>
	public abstract class C1Icon : ICloneable
	{
		public Size Size { get; set; }
		/// <summary>Color of a monochrome or vector icon.</summary>
		public Color Color { get; set; }

		/// <summary>Whether the icon draws well at any size (vector icons do).</summary>
		public virtual bool IsFreeScale
		{
			get { return false; }
		}

		public virtual object Clone()
		{
			return MemberwiseClone();
		}
	}

	/// <summary>An icon made of a bitmap: its own Source or an image of an ImageList.</summary>
	public class C1BitmapIcon : C1Icon
	{
		public C1BitmapIcon()
		{
			ImageIndex = -1;
			ImageKey = string.Empty;
			Stretch = Stretch.Uniform;
		}

		public Image Source { get; set; }
		/// <summary>The ImageList the icon's image is in (or the name of a list of preset images).</summary>
		public object ImageList { get; set; }
		public int ImageIndex { get; set; }
		public string ImageKey { get; set; }
		/// <summary>Name of the icon (for example of a preset image).</summary>
		public string Key { get; set; }
		public ShowAsMonochrome ShowAsMonochrome { get; set; }
		public Thickness Padding { get; set; }
		public Stretch Stretch { get; set; }

		/// <summary>The bitmap: Source, else the ImageList image by key or index.</summary>
		public Image GetImage()
		{
			if (Source != null)
				return Source;
			ImageList il = ImageList as ImageList;
			if (il == null)
				return null;
			if (!string.IsNullOrEmpty(ImageKey) && il.Images.ContainsKey(ImageKey))
				return il.Images[ImageKey];
			if (ImageIndex >= 0 && ImageIndex < il.Images.Count)
				return il.Images[ImageIndex];
			return null;
		}
	}

	/// <summary>An icon drawn from vector data inside a view box.</summary>
	public abstract class C1VectorIcon : C1Icon
	{
		/// <summary>The part of the data coordinates that maps onto the icon (empty: the data bounds).</summary>
		public Rectangle ViewBox { get; set; }

		public override bool IsFreeScale
		{
			get { return true; }
		}
	}

	/// <summary>An icon drawn from SVG path data.</summary>
	public class C1PathIcon : C1VectorIcon
	{
		public C1PathIcon()
		{
			AllowSmoothing = true;
		}

		/// <summary>SVG path data (M, L, H, V, C, Q, Z and their relative forms).</summary>
		public string Data { get; set; }
		public bool AllowSmoothing { get; set; }
	}

	/// <summary>Icons drawn over each other.</summary>
	public class C1CompositeIcon : C1Icon
	{
		private List<C1Icon> _icons = new List<C1Icon>();

		public List<C1Icon> Icons
		{
			get { return _icons; }
		}

		public override object Clone()
		{
			C1CompositeIcon c = (C1CompositeIcon)base.Clone();
			c._icons = _icons.Select(i => (C1Icon)i.Clone()).ToList();
			return c;
		}
	}

	/// <summary>Path data of the caption button glyphs.</summary>
	public static class C1IconTemplate
	{
		public const string CloseButton = "M1,1 L9,9 M9,1 L1,9";
		public const string MinimizeButton = "M0,5 L10,5";
		public const string MaximizeButton = "M0.5,0.5 H9.5 V9.5 H0.5 Z";
		public const string RestoreButton = "M2.5,0.5 H9.5 V7.5 M0.5,2.5 H7.5 V9.5 H0.5 Z";
		public const string HelpButton = "M8,9 C8,5 18,5 18,9 C18,13 13,12 13,17 M13,20 L13,22";
	}

	/// <summary>
	/// The icons of one image in several sizes; an element picks the one that fits best.
	/// </summary>
	public class IconSet : ObservableCollection<C1Icon>, ICloneable
	{
		/// <summary>The icon of the given size (null when there is none).</summary>
		public C1Icon this[Size size]
		{
			get { return this.FirstOrDefault(i => i.Size == size); }
		}

		public bool Contains(Size size)
		{
			return this[size] != null;
		}

		/// <summary>Removes the icons of the given size.</summary>
		public void Remove(Size size)
		{
			foreach (C1Icon icon in this.Where(i => i.Size == size).ToList())
				Remove(icon);
		}

		/// <summary>A set with copies of the icons.</summary>
		public object Clone()
		{
			IconSet set = new IconSet();
			foreach (C1Icon icon in this)
				set.Add((C1Icon)icon.Clone());
			return set;
		}

		/// <summary>The largest icon not larger than size (else the smallest icon).</summary>
		public C1Icon GetNextAvailableIcon(Size size)
		{
			C1Icon best = this.Where(i => i.Size.Width <= size.Width && i.Size.Height <= size.Height)
				.OrderByDescending(i => i.Size.Height).FirstOrDefault();
			return best ?? this.OrderBy(i => i.Size.Height).FirstOrDefault();
		}

		/// <summary>Writes the icons as an "iconSet" element (prefix goes before the element names).</summary>
		public void WriteXml(XmlWriter writer, string prefix)
		{
			if (Count == 0)
				return;
			writer.WriteStartElement(prefix + "iconSet");
			foreach (C1Icon icon in this)
			{
				C1BitmapIcon bmp = icon as C1BitmapIcon;
				C1PathIcon path = icon as C1PathIcon;
				if (bmp == null && path == null)
					continue;
				writer.WriteStartElement(prefix + (bmp != null ? "bitmapIcon" : "pathIcon"));
				writer.WriteAttributeString("size", string.Format(CultureInfo.InvariantCulture, "{0},{1}", icon.Size.Width, icon.Size.Height));
				if (!icon.Color.IsEmpty)
					writer.WriteAttributeString("color", ColorTranslator.ToHtml(icon.Color));
				if (bmp != null)
				{
					if (!string.IsNullOrEmpty(bmp.Key)) writer.WriteAttributeString("key", bmp.Key);
					if (bmp.ImageIndex >= 0) writer.WriteAttributeString("imageIndex", bmp.ImageIndex.ToString(CultureInfo.InvariantCulture));
					if (!string.IsNullOrEmpty(bmp.ImageKey)) writer.WriteAttributeString("imageKey", bmp.ImageKey);
					if (bmp.Source != null)
						using (MemoryStream ms = new MemoryStream())
						{
							bmp.Source.Save(ms, ImageFormat.Png);
							writer.WriteAttributeString("image", Convert.ToBase64String(ms.ToArray()));
						}
				}
				else
				{
					writer.WriteAttributeString("data", path.Data ?? string.Empty);
					if (!path.ViewBox.IsEmpty)
						writer.WriteAttributeString("viewBox", string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", path.ViewBox.X, path.ViewBox.Y, path.ViewBox.Width, path.ViewBox.Height));
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		/// <summary>Adds the icons of an "iconSet" element written by WriteXml.</summary>
		public void ReadXml(XmlNode node)
		{
			foreach (XmlNode child in node.ChildNodes)
			{
				if (child.NodeType != XmlNodeType.Element)
					continue;
				C1Icon icon;
				if (child.LocalName == "bitmapIcon")
				{
					C1BitmapIcon bmp = new C1BitmapIcon();
					bmp.Key = Attr(child, "key");
					int index;
					if (int.TryParse(Attr(child, "imageIndex"), NumberStyles.Integer, CultureInfo.InvariantCulture, out index))
						bmp.ImageIndex = index;
					bmp.ImageKey = Attr(child, "imageKey") ?? string.Empty;
					string image = Attr(child, "image");
					if (!string.IsNullOrEmpty(image))
						bmp.Source = Image.FromStream(new MemoryStream(Convert.FromBase64String(image)));
					icon = bmp;
				}
				else if (child.LocalName == "pathIcon")
				{
					C1PathIcon path = new C1PathIcon();
					path.Data = Attr(child, "data");
					int[] vb = Ints(Attr(child, "viewBox"));
					if (vb.Length == 4)
						path.ViewBox = new Rectangle(vb[0], vb[1], vb[2], vb[3]);
					icon = path;
				}
				else
					continue;
				int[] size = Ints(Attr(child, "size"));
				if (size.Length == 2)
					icon.Size = new Size(size[0], size[1]);
				string color = Attr(child, "color");
				if (!string.IsNullOrEmpty(color))
					icon.Color = ColorTranslator.FromHtml(color);
				Add(icon);
			}
		}

		private static string Attr(XmlNode node, string name)
		{
			XmlAttribute a = node.Attributes[name];
			return a != null ? a.Value : null;
		}

		private static int[] Ints(string s)
		{
			if (string.IsNullOrEmpty(s))
				return new int[0];
			return s.Split(',').Select(p => int.Parse(p.Trim(), CultureInfo.InvariantCulture)).ToArray();
		}
	}

	/// <summary>Draws a path icon into a bitmap of the icon size at a DPI.</summary>
	public class PathIconRenderer : IDisposable
	{
		private C1PathIcon _icon;
		private Bitmap _image;

		public PathIconRenderer(C1PathIcon icon, int deviceDpi)
		{
			_icon = icon;
			DeviceDpi = deviceDpi;
			Color = icon.Color.IsEmpty ? SystemColors.ControlText : icon.Color;
		}

		public Color Color { get; set; }
		public int DeviceDpi { get; set; }
		public bool RightToLeft { get; set; }

		/// <summary>The icon drawn with the current color, size scaled by DeviceDpi / 96.</summary>
		public Image GetImage()
		{
			if (_image != null)
			{
				_image.Dispose();
				_image = null;
			}
			Size size = _icon.Size;
			int w = Math.Max(1, size.Width * DeviceDpi / 96), h = Math.Max(1, size.Height * DeviceDpi / 96);
			_image = new Bitmap(w, h, PixelFormat.Format32bppArgb);
			using (Graphics g = Graphics.FromImage(_image))
			using (GraphicsPath path = SvgPath.Parse(_icon.Data))
			{
				if (path.PointCount == 0)
					return _image;
				RectangleF vb = _icon.ViewBox.IsEmpty ? RectangleF.Inflate(path.GetBounds(), 0.5f, 0.5f) : _icon.ViewBox;
				if (vb.Width <= 0 || vb.Height <= 0)
					return _image;
				g.SmoothingMode = _icon.AllowSmoothing ? SmoothingMode.AntiAlias : SmoothingMode.None;
				if (RightToLeft)
				{
					g.TranslateTransform(w, 0);
					g.ScaleTransform(-1, 1);
				}
				g.ScaleTransform(w / vb.Width, h / vb.Height);
				g.TranslateTransform(-vb.X, -vb.Y);
				using (Pen pen = new Pen(Color, vb.Width / w))
					g.DrawPath(pen, path);
			}
			return _image;
		}

		public void Dispose()
		{
			if (_image != null)
			{
				_image.Dispose();
				_image = null;
			}
		}
	}

	/// <summary>Reads SVG path data into a GraphicsPath.</summary>
	internal static class SvgPath
	{
		public static GraphicsPath Parse(string data)
		{
			GraphicsPath path = new GraphicsPath();
			if (string.IsNullOrEmpty(data))
				return path;
			int i = 0;
			char cmd = 'M';
			PointF cur = PointF.Empty, start = PointF.Empty;
			while (true)
			{
				SkipSeparators(data, ref i);
				if (i >= data.Length)
					break;
				if (char.IsLetter(data[i]))
					cmd = data[i++];
				bool rel = char.IsLower(cmd);
				PointF o = rel ? cur : PointF.Empty;
				switch (char.ToUpperInvariant(cmd))
				{
					case 'M':
						cur = Add(o, Number(data, ref i), Number(data, ref i));
						path.StartFigure();
						start = cur;
						cmd = rel ? 'l' : 'L';
						break;
					case 'L':
						{
							PointF p = Add(o, Number(data, ref i), Number(data, ref i));
							path.AddLine(cur, p);
							cur = p;
							break;
						}
					case 'H':
						{
							float x = Number(data, ref i) + (rel ? cur.X : 0);
							PointF p = new PointF(x, cur.Y);
							path.AddLine(cur, p);
							cur = p;
							break;
						}
					case 'V':
						{
							float y = Number(data, ref i) + (rel ? cur.Y : 0);
							PointF p = new PointF(cur.X, y);
							path.AddLine(cur, p);
							cur = p;
							break;
						}
					case 'C':
						{
							PointF c1 = Add(o, Number(data, ref i), Number(data, ref i));
							PointF c2 = Add(o, Number(data, ref i), Number(data, ref i));
							PointF p = Add(o, Number(data, ref i), Number(data, ref i));
							path.AddBezier(cur, c1, c2, p);
							cur = p;
							break;
						}
					case 'Q':
						{
							PointF c = Add(o, Number(data, ref i), Number(data, ref i));
							PointF p = Add(o, Number(data, ref i), Number(data, ref i));
							PointF c1 = new PointF(cur.X + 2f / 3 * (c.X - cur.X), cur.Y + 2f / 3 * (c.Y - cur.Y));
							PointF c2 = new PointF(p.X + 2f / 3 * (c.X - p.X), p.Y + 2f / 3 * (c.Y - p.Y));
							path.AddBezier(cur, c1, c2, p);
							cur = p;
							break;
						}
					case 'Z':
						path.CloseFigure();
						cur = start;
						break;
					default:
						// an unknown command ends the path
						return path;
				}
			}
			return path;
		}

		private static PointF Add(PointF o, float x, float y)
		{
			return new PointF(o.X + x, o.Y + y);
		}

		private static void SkipSeparators(string s, ref int i)
		{
			while (i < s.Length && (char.IsWhiteSpace(s[i]) || s[i] == ','))
				i++;
		}

		private static float Number(string s, ref int i)
		{
			SkipSeparators(s, ref i);
			int start = i;
			if (i < s.Length && (s[i] == '-' || s[i] == '+'))
				i++;
			while (i < s.Length && (char.IsDigit(s[i]) || s[i] == '.'))
				i++;
			float f;
			float.TryParse(s.Substring(start, i - start), NumberStyles.Float, CultureInfo.InvariantCulture, out f);
			return f;
		}
	}

	/// <summary>An element that shows an icon.</summary>
	public class IconElement : Element
	{
		public IconElement()
			: base(new Style())
		{
		}

		/// <summary>The element that shows icon: a bitmap or path icon element, or a panel of them for a composite icon.</summary>
		public static IconElement CreateElement(C1Icon icon)
		{
			C1CompositeIcon composite = icon as C1CompositeIcon;
			if (composite != null)
			{
				IconElement e = new IconElement();
				foreach (C1Icon part in composite.Icons)
					e.Children.Add(CreateElement(part));
				e.Size = icon.Size;
				return e;
			}
			C1BitmapIcon bmp = icon as C1BitmapIcon;
			if (bmp != null)
				return new BitmapIconElement(bmp);
			C1PathIcon path = icon as C1PathIcon;
			if (path != null)
				return new PathIconElement(path);
			return new IconElement();
		}

		public override void Layout(Graphics g)
		{
			base.Layout(g);
			if (HasChildren)
				foreach (Element child in Children)
					child.SetBounds(g, new Rectangle(Point.Empty, Size));
		}
	}

	/// <summary>Shows a bitmap icon, in one color when ShowAsMonochrome.</summary>
	public class BitmapIconElement : IconElement
	{
		private C1BitmapIcon _icon;

		public BitmapIconElement(C1BitmapIcon icon)
		{
			_icon = icon;
			Stretch = icon.Stretch;
			Size = icon.Size;
		}

		/// <summary>The bitmap shown (set for icons whose image is looked up by name).</summary>
		public Image Source { get; set; }
		public bool ShowAsMonochrome { get; set; }
		public Stretch Stretch { get; set; }

		public override void RenderContent(Graphics g, Rectangle r)
		{
			Image img = Source ?? _icon.GetImage();
			if (img == null)
				return;
			r = _icon.Padding.Deflate(r);
			Style s = RenderStyle;
			ImageScaling scaling = Stretch == Stretch.None ? ImageScaling.None : Stretch == Stretch.Fill ? ImageScaling.Stretch : ImageScaling.Scale;
			bool flip = RightToLeft && s.ImageAllowFlip && GetFlags(ElementFlags.Flip);
			if (!ShowAsMonochrome && IsEnabled)
			{
				ImageRenderer.Draw(g, img, r, s.ImageAlignment, scaling, flip);
				return;
			}
			// monochrome: every pixel takes the fore color, keeping its alpha; disabled: gray
			Color c = ShowAsMonochrome ? (!_icon.Color.IsEmpty ? _icon.Color : GetForeColor(this, false)) : SystemColors.GrayText;
			using (ImageAttributes ia = new ImageAttributes())
			using (Bitmap tmp = new Bitmap(img))
			{
				ColorMatrix m = new ColorMatrix(new float[][]
				{
					new float[] { 0, 0, 0, 0, 0 },
					new float[] { 0, 0, 0, 0, 0 },
					new float[] { 0, 0, 0, 0, 0 },
					new float[] { 0, 0, 0, c.A / 255f, 0 },
					new float[] { c.R / 255f, c.G / 255f, c.B / 255f, 0, 1 },
				});
				ia.SetColorMatrix(m);
				Size size = ImageRenderer.GetSize(tmp, r.Size, scaling, true);
				Rectangle dst = new Rectangle(r.X + (r.Width - size.Width) / 2, r.Y + (r.Height - size.Height) / 2, size.Width, size.Height);
				g.DrawImage(tmp, dst, 0, 0, tmp.Width, tmp.Height, GraphicsUnit.Pixel, ia);
			}
		}
	}

	/// <summary>Shows a path icon in the element's fore color.</summary>
	public class PathIconElement : IconElement
	{
		private C1PathIcon _icon;

		public PathIconElement(C1PathIcon icon)
		{
			_icon = icon;
			Size = icon.Size;
		}

		public override void RenderContent(Graphics g, Rectangle r)
		{
			using (PathIconRenderer renderer = new PathIconRenderer(_icon, 96))
			{
				renderer.Color = !_icon.Color.IsEmpty ? _icon.Color : GetForeColor(this, false);
				renderer.RightToLeft = RightToLeft && RenderStyle.ImageAllowFlip;
				Image img = renderer.GetImage();
				g.DrawImage(img, r.X + (r.Width - img.Width) / 2, r.Y + (r.Height - img.Height) / 2, img.Width, img.Height);
			}
		}
	}
}
