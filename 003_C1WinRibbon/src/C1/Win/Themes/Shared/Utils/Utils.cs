/*
 * Helpers shared by theme code for comparing gradients and for turning colors, booleans, blends,
 * color blends and points into strings and back. Each text form is built with the invariant
 * culture, so text written on one machine parses the same way on another. Every Try parser reports
 * bad input by returning false and does not throw. The single exception is TryColorFromString,
 * which catches converter exceptions itself. Gradient angles and gradient modes map to each other
 * in both directions for the four standard modes.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;

namespace C1.Win.Themes.Shared.Utils
{
	internal static class Utils
	{
		#region Static variables
		private static TypeConverter s_ColorConverter;
		#endregion // Static variables

		static Utils()
		{
			// One color converter, created once, serves both directions of color-to-string
			// conversion.
			s_ColorConverter = TypeDescriptor.GetConverter(typeof(Color));
		}

		public static Color EmptyIfTransparent(Color color)
		{
			// Uses Color equality, which also compares the named state, so only Color.Transparent
			// itself becomes Color.Empty.
			return color == Color.Transparent ? Color.Empty : color;
		}

		public static bool IsBlendEqual(Blend b1, Blend b2)
		{
			// A null blend or a null array counts as length zero, so a null blend equals one whose
			// arrays are empty: all four counts are 0 and the loop never runs.
			int f1 = 0, p1 = 0, f2 = 0, p2 = 0;
			if (b1 != null)
			{
				if (b1.Factors != null)
					f1 = b1.Factors.Length;
				if (b1.Positions != null)
					p1 = b1.Positions.Length;
			}
			if (b2 != null)
			{
				if (b2.Factors != null)
					f2 = b2.Factors.Length;
				if (b2.Positions != null)
					p2 = b2.Positions.Length;
			}
			if (f1 != p1 && f2 != p2)
				return true;
			if ((f1 == p1 && f2 != p2) || (f1 != p1 && f2 == p2))
				return false;

			if (f1 != f2)
				return false;

			// Reached only when the counts agree, so indexing both blends by f1 stays in range.
			for (int i = 0; i < f1; i++)
			{
				if (b1.Positions[i] != b2.Positions[i] ||
					b1.Factors[i] != b2.Factors[i])
					return false;
			}
			return true;
		}

		public static bool IsColorBlendEqual(ColorBlend cb1, ColorBlend cb2)
		{
			int c1 = 0, p1 = 0, c2 = 0, p2 = 0;
			if (cb1 != null)
			{
				if (cb1.Colors != null)
					c1 = cb1.Colors.Length;
				if (cb1.Positions != null)
					p1 = cb1.Positions.Length;
			}
			if (cb2 != null)
			{
				if (cb2.Colors != null)
					c2 = cb2.Colors.Length;
				if (cb2.Positions != null)
					p2 = cb2.Positions.Length;
			}
			if (c1 != p1 && c2 != p2)
				return true;
			if ((c1 == p1 && c2 != p2) || (c1 != p1 && c2 == p2))
				return false;

			if (c1 != c2)
				return false;

			for (int i = 0; i < c1; i++)
			{
				if (cb1.Positions[i] != cb2.Positions[i] ||
					cb1.Colors[i].ToArgb() != cb2.Colors[i].ToArgb())
					return false;
			}
			return true;
		}

		public static float GradientModeToAngle(GradientMode gradientMode)
		{
			switch (gradientMode)
			{
				case GradientMode.Horizontal: return .0f;
				case GradientMode.Vertical: return 90.0f;
				case GradientMode.DiagonalUp: return 135.0f;
				case GradientMode.DiagonalDown: return 45.0f;
				default: return .0f;
			}
		}

		public static GradientMode AngleToGradientMode(float angle)
		{
			// Exact float comparison: 90, 135 and 45 map back to their modes; any other angle,
			// such as 30, becomes Horizontal, so it round-trips to 0.
			if (angle == 90)
				return GradientMode.Vertical;
			if (angle == 135)
				return GradientMode.DiagonalUp;
			if (angle == 45)
				return GradientMode.DiagonalDown;
			return GradientMode.Horizontal;
		}

		public static string ColorToString(Color value)
		{
			return s_ColorConverter.ConvertTo(null, CultureInfo.InvariantCulture, value, typeof(string)) as string;
		}

		public static Color ColorFromString(string s)
		{
			return (Color)s_ColorConverter.ConvertFrom(null, CultureInfo.InvariantCulture, s);
		}

		public static bool TryColorFromString(string s, out Color value)
		{
			try
			{
				// Any exception from the converter, for example on unknown color text, becomes a
				// false result with Color.Empty.
				value = ColorFromString(s);
				return true;
			}
			catch
			{
				value = Color.Empty;
				return false;
			}
		}

		public static string BoolToString(bool value)
		{
			return value ? "true" : "false";
		}

		public static bool TryBoolFromString(string s, out bool value)
		{
			// Case-sensitive: only lowercase "true" and "false" parse, so "True" returns false.
			switch(s)
			{
				case "true":
					value = true;
					return true;
				case "false":
					value = false;
					return true;
				default:
					value = false;
					return false;
			}
		}

		public static string BlendToString(Blend blend)
		{
			if (blend == null)
				return null;
			// Returns null for mismatched or empty arrays, so such blends are not written at all.
			if (blend.Positions.Length != blend.Factors.Length || blend.Positions.Length == 0)
				return null;

			StringBuilder sb = new StringBuilder();
			// Produces "position,factor" pairs joined by semicolons, for example positions {0, 1}
			// with factors {1, 0.5} give "0,1;1,0.5".
			for(int i=0; i<blend.Positions.Length; i++)
			{
				sb.Append(blend.Positions[i].ToString(CultureInfo.InvariantCulture));
				sb.Append(",");
				sb.Append(blend.Factors[i].ToString(CultureInfo.InvariantCulture));
				if (i != blend.Positions.Length-1)
					sb.Append(";");
			}
			return sb.ToString();
		}

		public static bool TryBlendFromString(string s, out Blend value)
		{
			value = null;
			// Null or empty text succeeds with a null blend, the counterpart of BlendToString
			// returning null.
			if (string.IsNullOrEmpty(s))
				return true;

			string[] ss = s.Split(';');
			float[] a1 = new float[ss.Length];
			float[] a2 = new float[ss.Length];
			for(int i=0; i<ss.Length; i++)
			{
				int pos = ss[i].IndexOf(',');
				// Rejects a part with no comma (-1), a comma in first place (0) or a comma in last
				// place, so both numbers are always present.
				if (pos <= 0 || pos == ss[i].Length-1)
					return false;
				if (!float.TryParse(ss[i].Substring(0, pos), NumberStyles.Any, CultureInfo.InvariantCulture, out a1[i]))
					return false;
				if (!float.TryParse(ss[i].Substring(pos+1), NumberStyles.Any, CultureInfo.InvariantCulture, out a2[i]))
					return false;
			}
			value = new Blend();
			value.Positions = a1;
			value.Factors = a2;
			return true;
		}

		public static string ColorBlendToString(ColorBlend blend)
		{
			if (blend == null)
				return null;
			if (blend.Positions.Length != blend.Colors.Length || blend.Positions.Length == 0)
				return null;

			StringBuilder sb = new StringBuilder();
			for(int i=0; i<blend.Positions.Length; i++)
			{
				sb.Append(blend.Positions[i].ToString(CultureInfo.InvariantCulture));
				// The color is separated by '#' rather than ',' so color text that contains
				// commas, such as "255, 0, 0", still splits correctly.
				sb.Append("#");
				sb.Append(ColorToString(blend.Colors[i]));
				if (i != blend.Positions.Length-1)
					sb.Append(";");
			}
			return sb.ToString();
		}

		public static bool TryColorBlendFromString(string s, out ColorBlend value)
		{
			value = null;
			if (string.IsNullOrEmpty(s))
				return true;

			string[] ss = s.Split(';');
			float[] a1 = new float[ss.Length];
			Color[] a2 = new Color[ss.Length];
			for(int i=0; i<ss.Length; i++)
			{
				int pos = ss[i].IndexOf('#');
				if (pos <= 0 || pos == ss[i].Length-1)
					return false;

				if (!float.TryParse(ss[i].Substring(0, pos), NumberStyles.Any, CultureInfo.InvariantCulture, out a1[i]))
					return false;

				if (!TryColorFromString(ss[i].Substring(pos+1), out a2[i]))
					return false;
			}
			value = new ColorBlend();
			value.Positions = a1;
			value.Colors = a2;
			return true;
		}

		public static string PointToString(Point value)
		{
			// Equal coordinates are written as one number: (5, 5) gives "5" and (3, 7) gives
			// "3,7".
			if (value.X == value.Y)
				return value.X.ToString(CultureInfo.InvariantCulture);
			return string.Format("{0},{1}", value.X.ToString(CultureInfo.InvariantCulture),value.Y.ToString(CultureInfo.InvariantCulture));
		}

		public static bool TryPointFromString(string s, out Point value)
		{
			value = Point.Empty;
			// Unlike the blend parsers, empty text is a failure here and not a null value.
			if (string.IsNullOrEmpty(s))
				return false;
			string[] ss = s.Split(',');
			int x, y, val;
			switch (ss.Length)
			{
				// One part sets both coordinates, mirroring PointToString: "5" gives (5, 5). More
				// than two parts fail.
				case 1:
					if (!int.TryParse(ss[0], NumberStyles.Any, CultureInfo.InvariantCulture, out val))
						return false;
					value.X = value.Y = val;
					return true;
				case 2:
					if (!int.TryParse(ss[0], NumberStyles.Any, CultureInfo.InvariantCulture, out x))
						return false;
					if (!int.TryParse(ss[1], NumberStyles.Any, CultureInfo.InvariantCulture, out y))
						return false;
					value.X = x;
					value.Y = y;
					return true;
				default:
					return false;
			}
		}
	}
}
