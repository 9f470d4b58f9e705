using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.Text;
using C1.FenleVel.NativeSerialization;
using C1.FenleVel.Localization;
using C1.Util.Win;


namespace C1.FenleVel
{
	///<summary>
	/// Line definition.
	/// Sample of line string format: "2pt;Red;Transparent;Solid". Defines the
	/// component for setting and saving/restoring the format of line
	/// </summary>
	[TypeConverter(typeof(LineDef.TypeConverter))]
	public class LineDef : IC1NativeSerializable
	{
		#region fields
		private Color _color = Color.Black;
		private Color _backColor = Color.Transparent;
		private Unit _width = Unit.LineWidth;
		private DashStyle _dashStyle;
		private float[] _dashPattern;
		#endregion

		#region object model

		#region public
		///<summary>
		///Gets an empty LineDef object.
		///</summary>        
		public static LineDef Empty
		{
			get { return s_Empty; }
		}
		///<summary>
		///Gets the default LineDef object.
		///</summary>        
		public static LineDef Default
		{
			get { return s_Default; }
		}
		///<summary>
		///Gets the bold LineDef object.
		///</summary>        
		public static LineDef DefaultBold
		{
			get { return s_DefaultBold; }
		}
		///<summary>
		/// Creates new object with default values.
		///</summary>
		public LineDef() { }
		///<summary>
		/// Creates new object with user specif color.
		///</summary>
		public LineDef(Color color) { _color = color; }
		///<summary>
		/// Creates new object with user specified width and color.
		///</summary>
		public LineDef(Unit width, Color color)
			: this(width, color, Color.Transparent, DashStyle.Solid) { }
		///<summary>
		/// Creates new object with user specified width, color, dash pattern.
		///</summary>
		public LineDef(Unit width, Color color, DashStyle style)
			: this(width, color, Color.Transparent, style) { }
		///<summary>
		/// Creates new object with user specified values.
		///</summary>
		public LineDef(Unit width, Color color, float[] dashPattern)
			: this(width, color, Color.Transparent, dashPattern) { }
		///<summary>
		/// Creates new object with user specified values.
		///</summary>
		public LineDef(Unit width, Color color, Color backColor, DashStyle style)
		{
			CheckWidth(width);
			_width = width;
			_color = color;
			_backColor = backColor;
			_dashStyle = style;
		}

		///<summary>
		/// Creates new object with user specified values.
		///</summary>
		public LineDef(Unit width, Color color, Color backColor, float[] dashPattern)
		{
			CheckWidth(width);
			_width = width;
			_color = color;
			_backColor = backColor;
			_dashStyle = DashStyle.Custom;
			_dashPattern = dashPattern;
		}
		///<summary>
		/// The outline width can be set in Unit format, for example Unit.Inch(0.1), Unit.Point(5).
		///</summary>        
		public Unit Width
		{
			get { return _width; }
		}
		///<summary>
		/// Specifies the color of the selected line's contents.
		///</summary>        
		public Color Color
		{
			get { return _color; }
		}
		///<summary>
		/// Specifies the back color of the selected line's contents.
		///</summary>        
		public Color BackColor
		{
			get { return _backColor; }
		}
		///<summary>
		/// Specifies the format of the selected line's contents.
		///</summary>        
		public DashStyle DashStyle
		{
			get { return _dashStyle; }
		}
		///<summary>
		/// Specifies the list of the selected line's contents.
		///</summary>        
		public float[] DashPattern
		{
			get { return _dashPattern; }
		}
		#endregion

		#region internal
		internal void DrawLine(GraphicsUtils.GdiDc dc, float penWidth, Color penColor, Color backColor, int x1, int y1, int x2, int y2)
		{
			if (!Utils.IsColorEmpty(backColor))
			{
				IntPtr backPen = CreateBackgroundPenGdi(penWidth, backColor, true, true);
				IntPtr bruShape = Win32.SelectObject(dc.Dc, backPen);
				Win32.MoveTo(dc.Dc, x1, y1);
				Win32.LineTo(dc.Dc, x2, y2);
				Win32.SelectObject(dc.Dc, bruShape);
				Win32.DeleteObject(backPen);
			}
			if (!Utils.IsColorEmpty(penColor))
			{
				IntPtr pen = CreatePenGdi(penWidth, penColor, true, true);
				IntPtr bruShape = Win32.SelectObject(dc.Dc, pen);
				Win32.MoveTo(dc.Dc, x1, y1);
				Win32.LineTo(dc.Dc, x2, y2);
				Win32.SelectObject(dc.Dc, bruShape);
				Win32.DeleteObject(pen);
			}
		}
		internal void DrawLine(GraphicsUtils.GdiDc dc, float penWidth, int x1, int y1, int x2, int y2)
		{
			DrawLine(dc, penWidth, _color, _backColor, x1, y1, x2, y2);
		}
		internal void DrawLine(Graphics g, float penWidth, Color penColor, Color backColor, int x1, int y1, int x2, int y2)
		{
			if (!Utils.IsColorEmpty(backColor))
			{
				using (Pen backPen = CreateBackgroundPen(penWidth, backColor, true, true))
					g.DrawLine(backPen, x1, y1, x2, y2);
			}
			if (!Utils.IsColorEmpty(penColor))
			{
				using (Pen pen = CreatePen(penWidth, penColor, true, true))
					g.DrawLine(pen, x1, y1, x2, y2);
			}
		}
		internal void DrawLine(Graphics g, float penWidth, int x1, int y1, int x2, int y2)
		{
			DrawLine(g, penWidth, _color, _backColor, x1, y1, x2, y2);
		}

		internal void DrawRectangle(GraphicsUtils.GdiDc dc, float penWidth, Color penColor, Color backColor, int x, int y, int width, int height)
		{
			IntPtr brush = Win32.SelectObject(dc.Dc, Win32.GetStockObject(Win32.NULL_BRUSH));
			if (!Utils.IsColorEmpty(backColor))
			{
				IntPtr backPen = CreateBackgroundPenGdi(penWidth, backColor, true, true);
				IntPtr bruShape = Win32.SelectObject(dc.Dc, backPen);
				Win32.Rectangle(dc.Dc, x, y, x + width, y + height);
				Win32.SelectObject(dc.Dc, bruShape);
				Win32.DeleteObject(backPen);
			}
			if (!Utils.IsColorEmpty(penColor))
			{
				IntPtr pen = CreatePenGdi(penWidth, penColor, true, true);
				IntPtr bruShape = Win32.SelectObject(dc.Dc, pen);
				Win32.Rectangle(dc.Dc, x, y, x + width, y + height);
				Win32.SelectObject(dc.Dc, bruShape);
				Win32.DeleteObject(pen);
			}
			Win32.SelectObject(dc.Dc, brush);
		}
		internal void DrawRectangle(GraphicsUtils.GdiDc dc, float penWidth, int x, int y, int width, int height)
		{
			DrawRectangle(dc, penWidth, _color, _backColor, x, y, width, height);
		}
		internal void DrawRectangle(Graphics g, float penWidth, Color penColor, Color backColor, int x, int y, int width, int height)
		{
			if (!Utils.IsColorEmpty(backColor))
			{
				using (Pen backPen = CreateBackgroundPen(penWidth, backColor, true, true))
					g.DrawRectangle(backPen, x, y, width, height);
			}
			if (!Utils.IsColorEmpty(penColor))
			{
				using (Pen pen = CreatePen(penWidth, penColor, true, true))
					g.DrawRectangle(pen, x, y, width, height);
			}
		}
		internal void DrawRectangle(Graphics g, float penWidth, int x, int y, int width, int height)
		{
			DrawRectangle(g, penWidth, _color, _backColor, x, y, width, height);
		}

		internal void DrawEllipse(GraphicsUtils.GdiDc dc, float penWidth, Color penColor, Color backColor, int x, int y, int width, int height)
		{
			IntPtr brush = Win32.SelectObject(dc.Dc, Win32.GetStockObject(Win32.NULL_BRUSH));
			if (!Utils.IsColorEmpty(backColor))
			{
				IntPtr backPen = CreateBackgroundPenGdi(penWidth, backColor, true, true);
				IntPtr bruShape = Win32.SelectObject(dc.Dc, backPen);
				Win32.Ellipse(dc.Dc, x, y, x + width, y + height);
				Win32.SelectObject(dc.Dc, bruShape);
				Win32.DeleteObject(backPen);
			}
			if (!Utils.IsColorEmpty(penColor))
			{
				IntPtr pen = CreatePenGdi(penWidth, penColor, true, true);
				IntPtr bruShape = Win32.SelectObject(dc.Dc, pen);
				Win32.Ellipse(dc.Dc, x, y, x + width, y + height);
				Win32.SelectObject(dc.Dc, bruShape);
				Win32.DeleteObject(pen);
			}
			Win32.SelectObject(dc.Dc, brush);
		}
		internal void DrawEllipse(GraphicsUtils.GdiDc dc, float penWidth, int x, int y, int width, int height)
		{
			DrawEllipse(dc, penWidth, _color, _backColor, x, y, width, height);
		}
		internal void DrawEllipse(Graphics g, float penWidth, Color penColor, Color backColor, int x, int y, int width, int height)
		{
			if (!Utils.IsColorEmpty(backColor))
			{
				using (Pen backPen = CreateBackgroundPen(penWidth, backColor, true, true))
					g.DrawEllipse(backPen, x, y, width, height);
			}
			if (!Utils.IsColorEmpty(penColor))
			{
				using (Pen pen = CreatePen(penWidth, penColor, true, true))
					g.DrawEllipse(pen, x, y, width, height);
			}
		}
		internal void DrawEllipse(Graphics g, float penWidth, int x, int y, int width, int height)
		{
			DrawEllipse(g, penWidth, _color, _backColor, x, y, width, height);
		}

		internal void DrawPath(GraphicsUtils.GdiDc dc, float penWidth, Color penColor, Color backColor, bool flatStart, bool flatEnd)
		{
			if (!Utils.IsColorEmpty(backColor))
			{
				IntPtr backPen = CreateBackgroundPenGdi(penWidth, backColor, true, true);
				IntPtr bruShape = Win32.SelectObject(dc.Dc, backPen);
				Win32.StrokePath(dc.Dc);
				Win32.SelectObject(dc.Dc, bruShape);
				Win32.DeleteObject(backPen);
			}
			if (!Utils.IsColorEmpty(penColor))
			{
				IntPtr pen = CreatePenGdi(penWidth, penColor, true, true);
				IntPtr bruShape = Win32.SelectObject(dc.Dc, pen);
				Win32.StrokePath(dc.Dc);
				Win32.SelectObject(dc.Dc, bruShape);
				Win32.DeleteObject(pen);
			}
		}
		internal void DrawPath(GraphicsUtils.GdiDc dc, float penWidth, bool flatStart, bool flatEnd)
		{
			DrawPath(dc, penWidth, _color, _backColor, flatStart, flatEnd);
		}
		internal void DrawPath(GraphicsUtils.GdiDc dc, float penWidth)
		{
			DrawPath(dc, penWidth, _color, _backColor, true, true);
		}
		internal void DrawPath(Graphics g, float penWidth, Color penColor, Color backColor, GraphicsPath path, bool flatStart, bool flatEnd)
		{
			if (!Utils.IsColorEmpty(backColor))
			{
				using (Pen backPen = CreateBackgroundPen(penWidth, backColor, flatStart, flatEnd))
					g.DrawPath(backPen, path);
			}
			if (!Utils.IsColorEmpty(penColor))
			{
				using (Pen pen = CreatePen(penWidth, penColor, flatStart, flatEnd))
					g.DrawPath(pen, path);
			}
		}
		internal void DrawPath(Graphics g, float penWidth, GraphicsPath path, bool flatStart, bool flatEnd)
		{
			DrawPath(g, penWidth, _color, _backColor, path, flatStart, flatEnd);
		}
		internal void DrawPath(Graphics g, float penWidth, GraphicsPath path)
		{
			DrawPath(g, penWidth, path, true, true);
		}

		internal void DrawPie(GraphicsUtils.GdiDc dc, float penWidth, Color penColor, Color backColor, Rectangle bounds, float startAngle, float sweepAngle)
		{
			// The angles run clockwise as in GDI+, while GDI draws arcs counterclockwise, so the arc
			// goes from the radial of the greater angle to that of the lesser one. The radials only
			// give directions, so their points lie outside the bounds.
			double a1 = Math.Min(startAngle, startAngle + sweepAngle) * Math.PI / 180, a2 = Math.Max(startAngle, startAngle + sweepAngle) * Math.PI / 180;
			int cx = bounds.Left + bounds.Width / 2, cy = bounds.Top + bounds.Height / 2, r = bounds.Width + bounds.Height;
			int x1 = cx + (int)(r * Math.Cos(a1)), y1 = cy + (int)(r * Math.Sin(a1)), x2 = cx + (int)(r * Math.Cos(a2)), y2 = cy + (int)(r * Math.Sin(a2));
			if (!Utils.IsColorEmpty(backColor))
			{
				IntPtr backPen = CreateBackgroundPenGdi(penWidth, backColor, true, true);
				IntPtr bruShape = Win32.SelectObject(dc.Dc, backPen);
				Win32.MoveTo(dc.Dc, cx, cy);
				Win32.ArcTo(dc.Dc, bounds.Left, bounds.Top, bounds.Right, bounds.Bottom, x2, y2, x1, y1);
				Win32.LineTo(dc.Dc, cx, cy);
				Win32.SelectObject(dc.Dc, bruShape);
				Win32.DeleteObject(backPen);
			}
			if (!Utils.IsColorEmpty(penColor))
			{
				IntPtr pen = CreatePenGdi(penWidth, penColor, true, true);
				IntPtr bruShape = Win32.SelectObject(dc.Dc, pen);
				Win32.MoveTo(dc.Dc, cx, cy);
				Win32.ArcTo(dc.Dc, bounds.Left, bounds.Top, bounds.Right, bounds.Bottom, x2, y2, x1, y1);
				Win32.LineTo(dc.Dc, cx, cy);
				Win32.SelectObject(dc.Dc, bruShape);
				Win32.DeleteObject(pen);
			}
		}
		internal void DrawPie(GraphicsUtils.GdiDc dc, float penWidth, Rectangle bounds, float startAngle, float sweepAngle)
		{
			DrawPie(dc, penWidth, _color, _backColor, bounds, startAngle, sweepAngle);
		}
		internal void DrawPie(Graphics g, float penWidth, Color penColor, Color backColor, Rectangle bounds, float startAngle, float sweepAngle)
		{
			if (!Utils.IsColorEmpty(backColor))
			{
				using (Pen backPen = CreateBackgroundPen(penWidth, backColor, true, true))
					g.DrawPie(backPen, bounds, startAngle, sweepAngle);
			}
			if (!Utils.IsColorEmpty(penColor))
			{
				using (Pen pen = CreatePen(penWidth, penColor, true, true))
					g.DrawPie(pen, bounds, startAngle, sweepAngle);
			}
		}
		internal void DrawPie(Graphics g, float penWidth, Rectangle bounds, float startAngle, float sweepAngle)
		{
			DrawPie(g, penWidth, _color, _backColor, bounds, startAngle, sweepAngle);
		}
		internal void DrawArc(Graphics g, float penWidth, Color penColor, Color backColor, Rectangle bounds, float startAngle, float sweepAngle)
		{
			if (!Utils.IsColorEmpty(backColor))
			{
				using (Pen backPen = CreateBackgroundPen(penWidth, backColor, true, true))
					g.DrawArc(backPen, bounds, startAngle, sweepAngle);
			}
			if (!Utils.IsColorEmpty(penColor))
			{
				using (Pen pen = CreatePen(penWidth, penColor, true, true))
					g.DrawArc(pen, bounds, startAngle, sweepAngle);
			}
		}
		internal void DrawArc(Graphics g, float penWidth, Rectangle bounds, float startAngle, float sweepAngle)
		{
			DrawArc(g, penWidth, _color, _backColor, bounds, startAngle, sweepAngle);
		}
		#endregion

		#endregion

		#region common code
		#region pens and brushes

		
		#region gdi
		internal IntPtr CreatePenGdi(float width, Color penColor, bool flatStart, bool flatEnd)
		{
			Win32.LOGBRUSH logbrush = new Win32.LOGBRUSH();
			logbrush.lbColor = Win32.ColorToWin32(GraphicsUtils.ConvertColor(penColor));
			int flags = 0x12000; // PS_GEOMETRIC | PS_JOIN_MITER
			if (flatStart || flatEnd)
				flags |= Win32.PS_ENDCAP_FLAT;
			else
				flags |= 0x100; // PS_ENDCAP_SQUARE
			if (_dashStyle == DashStyle.Custom && _dashPattern != null && _dashPattern.Length > 0)
			{
				flags |= Win32.PS_USERSTYLE;
				int[] dashpattern = new int[_dashPattern.Length];
				for (int i = 0; i < _dashPattern.Length; i++)
					dashpattern[i] = Utils.Round(_dashPattern[i] * width);
				return Win32.ExtCreatePen(flags, Utils.Round(width), ref logbrush, dashpattern.Length, dashpattern);
			}
			else
			{
				switch (_dashStyle)
				{
					case DashStyle.Dash:
						flags |= Win32.PS_DASH;
						break;
					case DashStyle.DashDot:
						flags |= Win32.PS_DASHDOT;
						break;
					case DashStyle.DashDotDot:
						flags |= Win32.PS_DASHDOTDOT;
						break;
					case DashStyle.Dot:
						flags |= Win32.PS_DOT;
						break;
					default:
						flags |= Win32.PS_SOLID;
						break;
				}
				return Win32.ExtCreatePen(flags, Utils.Round(width), ref logbrush, 0, IntPtr.Zero);
			}
		}

		internal Pen CreatePenGdi(float width, bool flatStart, bool flatEnd)
		{
			return CreatePen(width, _color, flatStart, flatEnd);
		}

		internal Pen CreatePenGdi(float width)
		{
			return CreatePen(width, _color, true, true);
		}

		internal IntPtr CreateBackgroundPenGdi(float width, Color backColor, bool flatStart, bool flatEnd)
		{
			uint flags = 0x10000; // PS_GEOMETRIC
			if (flatStart || flatEnd)
				flags |= Win32.PS_ENDCAP_FLAT;
			else
				flags |= 0x100; // PS_ENDCAP_SQUARE
			return Win32.CreatePen(
				(int)flags,
				Utils.Round(width),
				Win32.ColorToWin32(GraphicsUtils.ConvertColor(backColor)));
		}

		internal IntPtr CreateBackgroundPenGdi(float width, bool flatStart, bool flatEnd)
		{
			return CreateBackgroundPenGdi(width, _backColor, flatStart, flatEnd);
		}

		internal IntPtr CreateBackgroundPenGdi(float width)
		{
			return CreateBackgroundPenGdi(width, true, true);
		}
		#endregion
		#region GDI+
		internal Pen CreatePen(float width, Color penColor, bool flatStart, bool flatEnd)
		{
			Pen pen = new Pen(GraphicsUtils.ConvertColor(penColor), width);
			pen.StartCap = flatStart ? LineCap.Flat : LineCap.Round;
			pen.EndCap = flatEnd ? LineCap.Flat : LineCap.Round;
			switch (_dashStyle)
			{
				case DashStyle.Solid:
					break;
				case DashStyle.Custom:
					if (_dashPattern != null)
						pen.DashPattern = _dashPattern;
					break;
				default:
					pen.DashStyle = _dashStyle;
					break;
			}
			return pen;
		}

		internal Pen CreatePen(float width, bool flatStart, bool flatEnd)
		{
			return CreatePen(width, _color, flatStart, flatEnd);
		}

		internal Pen CreatePen(float width)
		{
			return CreatePen(width, true, true);
		}

		internal Pen CreateBackgroundPen(float width, Color backColor, bool flatStart, bool flatEnd)
		{
			Pen backPen = new Pen(GraphicsUtils.ConvertColor(backColor), width);
			backPen.StartCap = flatStart ? LineCap.Flat : LineCap.Round;
			backPen.EndCap = flatEnd ? LineCap.Flat : LineCap.Round;
			return backPen;
		}
		internal Pen CreateBackgroundPen(float width, bool flatStart, bool flatEnd)
		{
			return CreateBackgroundPen(width, _backColor, flatStart, flatEnd);
		}
		internal Pen CreateBackgroundPen(float width)
		{
			return CreateBackgroundPen(width, true, true);
		}
		#endregion
		#endregion

		internal bool IsEmpty()
		{
			return Utils.IsColorEmpty(_color) && Utils.IsColorEmpty(_backColor);
		}

		///<summary>
		/// Checks if two style have the same properties.
		///</summary>
		///<remarks>
		/// Does not check width.
		///</remarks>
		public bool IsSameStyle(LineDef line)
		{
			return this.Color == line.Color && this.BackColor == line.BackColor &&
				this.DashStyle == line.DashStyle &&
				Utils.IsArraysEqual(this.DashPattern, line.DashPattern);
		}
		#region standard overrides
		///<summary>
		/// Serves as a hash function for a particular type, suitable for
		/// use in hashing algorithms and data structures like a hash table.
		///</summary>
		///<returns>A hash code for the current Object.</returns>
		public override int GetHashCode()
		{
			return _color.GetHashCode() ^
				_width.GetHashCode() ^
				_backColor.GetHashCode() ^
				(int)_dashStyle ^
				(_dashPattern == null ? 0 : _dashPattern.GetHashCode());
		}
		///<summary>
		/// Determines whether the specified Object is equal to the current Object.
		///</summary>
		///<param name="obj">The Object to compare with the current Object.</param>
		///<returns>true if the specified Object is equal to the current Object; otherwise, false.</returns>
		public override bool Equals(object obj)
		{
			LineDef other = obj as LineDef;
			if (other != null)
				return Width.Equals(other.Width) && IsSameStyle(other);
			else
				return base.Equals(obj);
		}
		/// <summary>
		/// Converts to string.
		/// </summary>
		/// <returns>Returns the string representation of the object.</returns>
		public override string ToString()
		{
			return ToString(null);
		}
		#endregion
		#region string conversion
		internal string ToString(ITypeDescriptorContext context)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(_width.ToString());
			sb.Append(';');
			sb.Append(Utils.ColorToString(_color, context));
			sb.Append(';');
			sb.Append(Utils.ColorToString(_backColor, context));
			sb.Append(';');
			sb.Append(_dashStyle.ToString());
			sb.Append(';');
			sb.Append(Utils.FloatArrayToString(_dashPattern, ','));
			return sb.ToString();
		}

		/// <summary>
		/// Converts the specified string to an object of LineDef  type.
		/// </summary>
		/// <param name="s">String to convert to.</param>
		/// <param name="throwOnError">Indicates if exception is to be thrown on error.</param>
		/// <returns>Object as a result of parsing.</returns>
		public static LineDef Parse(string s, bool throwOnError)
		{
			return Parse(s, throwOnError, null);
		}
		/// <summary>
		/// Converts the specified string to an object of LineDef  type.
		/// </summary>
		/// <param name="s">String to convert to.</param>
		/// <param name="throwOnError">Indicates if exception is to be thrown on error.</param>
		/// <param name="context">Parsing context.</param>
		/// <returns>Object as a result of parsing.</returns>
		public static LineDef Parse(string s, bool throwOnError, ITypeDescriptorContext context)
		{
			string[] tokens;
			LengthBase width = null;
			// support for backward compatibility
			tokens = s.Split(',');
			if (tokens.Length == 2 || tokens.Length == 5)
			{
				double value = 0;
				UnitTypeEnum type = UnitTypeEnum.Default;
				if (LengthBase.ParseLengthAbs(tokens[0], false, ref value, ref type))
					width = new LengthAbs(value, type);
			}
			if (width == null)
			{
				tokens = s.Split(';');
				if (tokens.Length < 2)
				{
					if (throwOnError)
						throw new Exception(string.Format(Strings.InvalidString, s, typeof(LineDef).Name));
					else
						return null;
				}
				width = LengthBase.Parse(tokens[0], false);
				if (width == null)
				{
					if (throwOnError)
						throw new Exception(string.Format(Strings.InvalidString, s, typeof(LineDef).Name));
					else
						return null;
				}
			}
			Color color = Color.Empty;
			try
			{
				Utils.ColorFromString(tokens[1], out color);
			}
			catch
			{
				if (throwOnError)
					throw new Exception(string.Format(Strings.InvalidString, s, typeof(LineDef).Name));
				else
					return null;
			}
			Color backColor = Color.Transparent;
			if (tokens.Length > 2)
			{
				try
				{
					Utils.ColorFromString(tokens[2], out backColor);
				}
				catch
				{
					if (throwOnError)
						throw new Exception(string.Format(Strings.InvalidString, s, typeof(LineDef).Name));
					else
						return null;
				}
			}
			DashStyle style = DashStyle.Solid;
			if (tokens.Length > 3)
			{
				try
				{
					style = (DashStyle)Enum.Parse(typeof(DashStyle), tokens[3]);
				}
				catch
				{
					if (throwOnError)
						throw new Exception(string.Format(Strings.InvalidString, s, typeof(LineDef).Name));
					else
						return null;
				}
			}
			float[] dashPattern = null;
			if (tokens.Length > 4)
				dashPattern = Utils.FloatArrayFromString(tokens[4], ',');
			return new LineDef(new Unit(width), color)
			{
				_backColor = backColor,
				_dashStyle = style,
				_dashPattern = dashPattern
			};
		}
		#endregion

		#region static fields
		private static LineDef s_Empty = new LineDef(Unit.Empty, Color.Empty);
		private static LineDef s_Default = new LineDef(Unit.LineWidth, Color.Black);
		private static LineDef s_DefaultBold = new LineDef(Unit.BoldLineWidth, Color.Black);
		#endregion

		// base restrictions for width
		private static void CheckWidth(Unit width)
		{
			if (!width.IsAbs)
				throw new Exception(string.Format(Strings.LineDef.Errors.WidthNotAbs, width));
		}
		#endregion

		#region type converter
		/// <summary>
		/// Provides a type converter to convert LineDef objects to and from various other representations
		/// (string, string[], InstanceDescriptor).
		/// </summary>
		public class TypeConverter : TypeConverterBase
		{
			/// <summary>
			/// Gets an instance of LineDef object from the input string.
			/// </summary>
			/// <param name="context">ITypeDescriptorContext.</param>
			/// <param name="str">The string.</param>
			/// <returns>LineDef object.</returns>
			protected override object ObjFromString(ITypeDescriptorContext context, string str)
			{
				return LineDef.Parse(str, true, context);
			}
			/// <summary>
			/// Gets a String containing the LineDef value.
			/// </summary>
			/// <param name="context">ITypeDescriptorContext.</param>
			/// <param name="o">LineDef object.</param>
			/// <returns>An object of string type.</returns>
			protected override string StringFromObj(ITypeDescriptorContext context, object o)
			{
				LineDef area = o as LineDef;
				if (area != null)
					return area.ToString(context);
				else
					return o.ToString();
			}
		}
		#endregion

		#region Native serialization
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal const int c_pidFirst = 1;
		private const int c_pidWidth = 1;
		private const int c_pidDashStyle = 2;
		private const int c_pidDashPattern = 3;
		private const int c_pidColor = 4;
		private const int c_pidBackColor = 5;

		internal virtual void NS_Serialize(C1WriterBase writer)
		{
			writer.WriteStructProp(c_pidWidth, _width, Unit.LineWidth);
			writer.WriteEnumProp(c_pidDashStyle, (int)_dashStyle, (int)DashStyle.Solid);
			writer.WriteFloatArrayProp(c_pidDashPattern, _dashPattern);
			writer.WriteColorProp(c_pidColor, _color, Color.Black);
			writer.WriteColorProp(c_pidBackColor, _backColor, Color.Transparent);
		}

		internal virtual void NS_Deserialize(C1ReaderBase reader)
		{
			while (reader.ReadProp())
				NS_DeserializeProp(reader);
		}

		internal virtual void NS_DeserializeProp(C1ReaderBase reader)
		{
			switch (reader.PropId)
			{
				case c_pidWidth:
					reader.ReadStruct(ref _width);
					break;
				case c_pidDashStyle:
					_dashStyle = (DashStyle)reader.ReadEnum();
					break;
				case c_pidDashPattern:
					_dashPattern = reader.ReadFloatArray();
					break;
				case c_pidColor:
					_color = reader.ReadColor();
					break;
				case c_pidBackColor:
					_backColor = reader.ReadColor();
					break;
			}
		}
		void IC1NativeSerializable.Serialize(C1WriterBase writer)
		{
			NS_Serialize(writer);
		}

		void IC1NativeSerializable.Deserialize(C1ReaderBase reader)
		{
			NS_Deserialize(reader);
		}
		#endregion
	}

	#region Borders
	/// <summary>
	/// Borders and corners rounding.
	/// </summary>
	public struct Borders : IBorders
	{
		private void CheckWidth(Unit width)
		{
			if (!width.IsAbs)
				throw new Exception(string.Format(Strings.Style.Errors.RadiusNotAbs, width));
		}

		#region object modele

		private LineDef _left;
		private LineDef _top;
		private LineDef _right;
		private LineDef _bottom;
		private Unit _radiusX;
		private Unit _radiusY;
		private string _leftExpr;
		private string _topExpr;
		private string _rightExpr;
		private string _bottomExpr;
		private string _radiusXExpr;
		private string _radiusYExpr;

		///<summary>
		/// Specifies the left border line.
		///</summary>        
		public LineDef Left
		{
			get { return _left; }
			set { _left = value; }
		}

		///<summary>
		/// Specifies the top border line.
		///</summary>        
		public LineDef Top
		{
			get { return _top; }
			set { _top = value; }
		}

		///<summary>
		/// Specifies the right border line.
		///</summary>        
		public LineDef Right
		{
			get { return _right; }
			set { _right = value; }
		}
		///<summary>
		/// Specifies the bottom border line.
		///</summary>        
		public LineDef Bottom
		{
			get { return _bottom; }
			set { _bottom = value; }
		}

		///<summary>
		/// Specifies LineDef for all borders.
		///</summary>        
		public LineDef All
		{
			set { _left = _top = _right = _bottom = value; }
		}

		///<summary>
		/// Corners rounding along X axis. If Unit.Empty than rounding is maximal.
		///</summary>
		public Unit RadiusX
		{
			get { return _radiusX; }
			set { CheckWidth(value); _radiusX = value; }
		}

		///<summary>
		/// Corners rounding along Y axis. If Unit.Empty than rounding is maximal.
		///</summary>
		public Unit RadiusY
		{
			get { return _radiusY; }
			set { CheckWidth(value); _radiusY = value; }
		}
		///<summary>
		/// Determines if none of size is set.
		///</summary>
		public bool IsRound
		{
			get
			{
				LengthAbs rx = _radiusX.AsUnit as LengthAbs;
				LengthAbs ry = _radiusY.AsUnit as LengthAbs;
				return (rx == null || rx.IsEmpty) && (ry == null || ry.IsEmpty);
			}
		}

		///<summary>
		/// Specifies the left border line.
		///</summary>        
		public string LeftExpr
		{
			get { return _leftExpr; }
			set { _leftExpr = value; }
		}

		///<summary>
		/// Specifies the top border line.
		///</summary>        
		public string TopExpr
		{
			get { return _topExpr; }
			set { _topExpr = value; }
		}

		///<summary>
		/// Specifies the right border line.
		///</summary>        
		public string RightExpr
		{
			get { return _rightExpr; }
			set { _rightExpr = value; }
		}
		///<summary>
		/// Specifies the bottom border line.
		///</summary>        
		public string BottomExpr
		{
			get { return _bottomExpr; }
			set { _bottomExpr = value; }
		}

		///<summary>
		/// Corners rounding along X axis. If Unit.Empty than rounding is maximal.
		///</summary>
		public string RadiusXExpr
		{
			get { return _radiusXExpr; }
			set { _radiusXExpr = value; }
		}

		///<summary>
		/// Corners rounding along Y axis. If Unit.Empty than rounding is maximal.
		///</summary>
		public string RadiusYExpr
		{
			get { return _radiusYExpr; }
			set { _radiusYExpr = value; }
		}
		#endregion

		#region unsupported IBorders members
		// for all always has line values
		void IBorders.ResetAll() { }

		// left
		void IBorders.ResetLeft() { }
		bool IBorders.HasLeft { get { return true; } }

		// top
		void IBorders.ResetTop() { }
		bool IBorders.HasTop { get { return true; } }

		// right
		void IBorders.ResetRight() { }
		bool IBorders.HasRight { get { return true; } }

		// bottom
		void IBorders.ResetBottom() { }
		bool IBorders.HasBottom { get { return true; } }

		// radiusX
		void IBorders.ResetRadiusX() { }
		bool IBorders.HasRadiusX { get { return true; } }

		// radiusY
		void IBorders.ResetRadiusY() { }
		bool IBorders.HasRadiusY { get { return true; } }
		#endregion
	}
	#endregion
}
