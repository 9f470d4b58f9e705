using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

namespace C1.Framework
{
	/// <summary>
	/// Appearance and layout values of an element: alignment, spacing, font, colors, background,
	/// border and images. A style can hold sub-styles for the Hot, Pressed, HotPressed and
	/// Disabled states. <see cref="Freeze"/> attaches the <see cref="DynamicStyle"/> whose values
	/// the elements set per state when they paint.
	/// </summary>
	public class Style : ICloneable
	{
		/// <summary>The style of elements that have none.</summary>
		public static readonly Style Default = new Style();

		private Thickness _padding, _margins, _border;
		private BorderEdges _borderEdges;
		private DynamicStyle _dynamic;

		public Style()
		{
			WordWrap = true;
			FontPadding = true;
			HotkeyPrefix = HotkeyPrefix.Show;
			Trimming = StringTrimming.None;
			GradientCenter = new Point(50, 50);
			GammaCorrection = true;
			ImageAllowFlip = true;
		}

		/// <summary>A style that belongs to owner (a style set; handed on to its dynamic style).</summary>
		public Style(object owner) : this()
		{
			Owner = owner;
		}

		public object Owner { get; private set; }
		public string Name { get; set; }

		#region layout
		public Alignment HorizontalAlignment { get; set; }
		public Alignment VerticalAlignment { get; set; }
		public Thickness Padding { get { return _padding; } set { _padding = value; } }
		public Thickness Margins { get { return _margins; } set { _margins = value; } }
		public Thickness Border { get { return _border; } set { _border = value; } }
		/// <summary>Space between children of a panel.</summary>
		public Size ChildSpacing { get; set; }
		/// <summary>
		/// Margins as laid out for the owner's direction; a style that is used in right-to-left
		/// elements mirrors them through <see cref="Mirror"/>.
		/// </summary>
		public Thickness MarginsRtl { get { return _margins; } }
		public Corners Corners { get; set; }
		public bool Shadow { get; set; }
		public Cursor Cursor { get; set; }
		#endregion

		#region text
		public Font Font { get; set; }
		/// <summary>Whether text is measured and drawn with the usual GDI+ padding around it.</summary>
		public bool FontPadding { get; set; }
		public bool WordWrap { get; set; }
		public StringTrimming Trimming { get; set; }
		public HotkeyPrefix HotkeyPrefix { get; set; }
		/// <summary>Format string for values that are not text.</summary>
		public string Format { get; set; }
		#endregion

		#region colors and background
		public Color ForeColor { get; set; }
		public Color BackColor { get; set; }
		public Color BackColor2 { get; set; }
		public GradientMode GradientMode { get; set; }
		public ColorBlend GradientInterpolationColors { get; set; }
		public Blend GradientBlend { get; set; }
		/// <summary>Center of a FromCenter gradient, in percent of the rectangle.</summary>
		public Point GradientCenter { get; set; }
		public bool GammaCorrection { get; set; }
		public Color BorderColor { get; set; }
		/// <summary>Brush of the background (takes the place of the back colors).</summary>
		public Brush BackBrush { get; set; }
		/// <summary>Brush of the text (takes the place of ForeColor).</summary>
		public Brush ForeBrush { get; set; }
		/// <summary>Brush of the border (takes the place of BorderColor).</summary>
		public Brush BorderBrush { get; set; }
		public BorderEdges BorderEdges
		{
			get
			{
				if (_borderEdges == null)
					_borderEdges = new BorderEdges();
				return _borderEdges;
			}
		}
		public Image BackImage { get; set; }
		public ImageAlignment BackImageAlignment { get; set; }
		public ImageScaling BackImageScaling { get; set; }
		#endregion

		#region content images
		public ImageAlignment ImageAlignment { get; set; }
		public ImageScaling ImageScaling { get; set; }
		/// <summary>Whether images are mirrored in right-to-left elements.</summary>
		public bool ImageAllowFlip { get; set; }
		#endregion

		#region state styles
		public Style Hot { get; set; }
		public Style Pressed { get; set; }
		public Style HotPressed { get; set; }
		public Style Disabled { get; set; }

		/// <summary>The sub-style for a state, or this style when it has none.</summary>
		public Style GetStateStyle(bool disabled, bool hot, bool pressed)
		{
			if (disabled)
				return Disabled ?? this;
			if (hot && pressed && HotPressed != null)
				return HotPressed;
			if (pressed && Pressed != null)
				return Pressed;
			if (hot && Hot != null)
				return Hot;
			return this;
		}
		#endregion

		#region dynamic part
		/// <summary>The dynamic style attached by Freeze (null before).</summary>
		public DynamicStyle Dynamic
		{
			get { return _dynamic; }
		}

		/// <summary>
		/// Attaches the dynamic part (DynamicStyle.Empty for none); after this the elements
		/// update it for their state each time they paint.
		/// </summary>
		public void Freeze(DynamicStyle ds)
		{
			_dynamic = ds;
		}
		#endregion

		#region sizes
		/// <summary>Padding, border and margins together.</summary>
		private Thickness Frame
		{
			get { return _padding + _border + _margins; }
		}

		public Size Inflate(Size size)
		{
			return Frame.Inflate(size);
		}

		public Size Inflate(int width, int height)
		{
			return Frame.Inflate(new Size(width, height));
		}

		public Rectangle Inflate(Rectangle r)
		{
			return Frame.Inflate(r);
		}

		public int InflateWidth(int width)
		{
			return width + Frame.Width;
		}

		public int InflateHeight(int height)
		{
			return height + Frame.Height;
		}

		public Size Deflate(Size size)
		{
			return Frame.Deflate(size);
		}

		public Rectangle Deflate(Rectangle r)
		{
			return Frame.Deflate(r);
		}

		public int DeflateWidth(int width)
		{
			return Math.Max(0, width - Frame.Width);
		}

		public int DeflateHeight(int height)
		{
			return Math.Max(0, height - Frame.Height);
		}
		#endregion

		public Style Clone()
		{
			Style s = (Style)MemberwiseClone();
			if (_borderEdges != null)
				s._borderEdges = _borderEdges.Clone();
			return s;
		}

		object ICloneable.Clone()
		{
			return Clone();
		}

		#region painting
		/// <summary>
		/// Paints the background, back image and border of rect (margins excluded) with the values
		/// of the dynamic style ds where it has them, and returns the rectangle inside the padding.
		/// </summary>
		internal Rectangle RenderBackground(Graphics g, Rectangle rect, DynamicStyle ds, bool rtl)
		{
			Rectangle r = _margins.Deflate(rect);
			if (r.Width <= 0 || r.Height <= 0)
				return r;

			// background
			if (ds != null && ds.BackBrushProvider != null)
			{
				IBrushProvider bp = ds.BackBrushProvider;
				Brush b = bp.GetBrush(r);
				if (b != null)
				{
					g.FillRectangle(b, r);
					if (bp.DisposeBrushAfterUse)
						b.Dispose();
				}
			}
			else
				FillBackground(g, r);

			Image backImage = ds != null && ds.BackImage != null ? ds.BackImage : BackImage;
			if (backImage != null)
				ImageRenderer.Draw(g, backImage, r, BackImageAlignment, BackImageScaling, rtl && ImageAllowFlip);

			// border
			Thickness border = ds != null && !ds.Border.IsEmpty ? ds.Border : _border;
			if (!border.IsEmpty)
			{
				Brush bb = ds != null && ds.BorderBrush != null ? ds.BorderBrush : BorderBrush;
				if (bb != null)
					DrawBorder(g, r, border, bb, bb, bb, bb);
				else
				{
					Color c = BorderColor.IsEmpty ? SystemColors.ControlDark : BorderColor;
					BorderEdges e = _borderEdges;
					using (SolidBrush l = new SolidBrush(e != null && !e.Left.IsEmpty ? e.Left : c))
					using (SolidBrush t = new SolidBrush(e != null && !e.Top.IsEmpty ? e.Top : c))
					using (SolidBrush rb = new SolidBrush(e != null && !e.Right.IsEmpty ? e.Right : c))
					using (SolidBrush bt = new SolidBrush(e != null && !e.Bottom.IsEmpty ? e.Bottom : c))
						DrawBorder(g, r, border, l, t, rb, bt);
				}
			}
			return (_border + _padding).Deflate(r);
		}

		private static void DrawBorder(Graphics g, Rectangle r, Thickness t, Brush left, Brush top, Brush right, Brush bottom)
		{
			if (t.Top > 0) g.FillRectangle(top, r.X, r.Y, r.Width, t.Top);
			if (t.Bottom > 0) g.FillRectangle(bottom, r.X, r.Bottom - t.Bottom, r.Width, t.Bottom);
			if (t.Left > 0) g.FillRectangle(left, r.X, r.Y + t.Top, t.Left, r.Height - t.Height);
			if (t.Right > 0) g.FillRectangle(right, r.Right - t.Right, r.Y + t.Top, t.Right, r.Height - t.Height);
		}

		/// <summary>Fills r with the back color(s) and gradient of the style.</summary>
		internal void FillBackground(Graphics g, Rectangle r)
		{
			if (BackBrush != null)
			{
				g.FillRectangle(BackBrush, r);
				return;
			}
			bool hasBack = !BackColor.IsEmpty && BackColor.A > 0;
			bool hasBack2 = !BackColor2.IsEmpty && BackColor2.A > 0;
			if (GradientMode == GradientMode.Solid || (!hasBack2 && GradientInterpolationColors == null))
			{
				if (hasBack)
					using (SolidBrush b = new SolidBrush(BackColor))
						g.FillRectangle(b, r);
				return;
			}
			if (GradientMode == GradientMode.FromCenter)
			{
				using (GraphicsPath path = new GraphicsPath())
				{
					path.AddEllipse(r.X - r.Width / 2, r.Y - r.Height / 2, r.Width * 2, r.Height * 2);
					using (PathGradientBrush b = new PathGradientBrush(path))
					{
						b.CenterPoint = new PointF(r.X + r.Width * GradientCenter.X / 100f, r.Y + r.Height * GradientCenter.Y / 100f);
						if (GradientInterpolationColors != null)
							b.InterpolationColors = GradientInterpolationColors;
						else
						{
							b.CenterColor = BackColor;
							b.SurroundColors = new Color[] { BackColor2 };
							if (GradientBlend != null)
								b.Blend = GradientBlend;
						}
						g.FillRectangle(b, r);
					}
				}
				return;
			}
			LinearGradientMode mode;
			switch (GradientMode)
			{
				case GradientMode.Vertical: mode = LinearGradientMode.Vertical; break;
				case GradientMode.DiagonalDown: mode = LinearGradientMode.ForwardDiagonal; break;
				case GradientMode.DiagonalUp: mode = LinearGradientMode.BackwardDiagonal; break;
				default: mode = LinearGradientMode.Horizontal; break;
			}
			Rectangle br = r;
			br.Inflate(1, 1);
			using (LinearGradientBrush b = new LinearGradientBrush(br, BackColor, BackColor2, mode))
			{
				b.GammaCorrection = GammaCorrection;
				if (GradientInterpolationColors != null)
					b.InterpolationColors = GradientInterpolationColors;
				else if (GradientBlend != null)
					b.Blend = GradientBlend;
				g.FillRectangle(b, r);
			}
		}

		/// <summary>String format for the text values of the style.</summary>
		internal StringFormat CreateStringFormat(bool rtl)
		{
			StringFormat sf = FontPadding ? new StringFormat() : (StringFormat)StringFormat.GenericTypographic.Clone();
			sf.HotkeyPrefix = HotkeyPrefix;
			sf.Trimming = Trimming;
			if (!WordWrap)
				sf.FormatFlags |= StringFormatFlags.NoWrap;
			if (rtl)
				sf.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
			sf.Alignment = ToStringAlignment(HorizontalAlignment);
			sf.LineAlignment = ToStringAlignment(VerticalAlignment);
			return sf;
		}

		private static StringAlignment ToStringAlignment(Alignment a)
		{
			switch (a)
			{
				case Alignment.Center: return StringAlignment.Center;
				case Alignment.Far:
				case Alignment.StretchFar: return StringAlignment.Far;
				default: return StringAlignment.Near;
			}
		}
		#endregion
	}

	/// <summary>
	/// The state-dependent part of a style: the values an element's UpdateStyle sets each time
	/// it paints (brushes, fore color, border, back image). Name and Owner come from the style it
	/// was made for, so an element can tell which of its parts it is styling.
	/// </summary>
	public class DynamicStyle
	{
		/// <summary>No dynamic values: the style paints with its own.</summary>
		public static readonly DynamicStyle Empty = new DynamicStyle(null);

		private Style _style;

		public DynamicStyle(Style style)
		{
			_style = style;
		}

		internal bool IsEmpty
		{
			get { return _style == null; }
		}

		public string Name
		{
			get { return _style != null ? _style.Name : null; }
		}

		public object Owner
		{
			get { return _style != null ? _style.Owner : null; }
		}

		/// <summary>Direction of the element being painted.</summary>
		public bool RightToLeft { get; internal set; }

		public IBrushProvider BackBrushProvider { get; set; }
		public Color ForeColor { get; set; }
		public Brush BorderBrush { get; set; }
		public Thickness Border { get; set; }
		public Image BackImage { get; set; }

		internal DynamicStyle Clone()
		{
			return (DynamicStyle)MemberwiseClone();
		}
	}

	/// <summary>Supplies the background brush of a dynamic style.</summary>
	public interface IBrushProvider
	{
		/// <summary>Whether the caller disposes the brush that GetBrush returned.</summary>
		bool DisposeBrushAfterUse { get; }
		Brush GetBrush(Rectangle brushRect);
		/// <summary>The main color of the brush (for code that needs one color).</summary>
		Color GetBrushColor();
	}
}
