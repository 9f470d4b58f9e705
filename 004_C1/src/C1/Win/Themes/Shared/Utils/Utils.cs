/*
 * Helpers for theme brush data: content comparison of Blend and ColorBlend objects, mapping
 * between gradient modes and angles, and invariant-culture text forms of colours, booleans,
 * blends, colour blends and points. Each ToString method pairs with a Try...FromString method that
 * reports malformed text by returning false. The brush classes use these pairs to fill and read a
 * ValuesStore.
 */
using System;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Globalization;

namespace C1.Win.Themes.Shared.Utils
{
	internal static class Utils
	{
		/// <summary>
		/// One shared converter is used for all colours; every call passes the invariant culture so
		/// the text does not change with the user's locale.
		/// </summary>
		private static TypeConverter s_ColorConverter;

		static Utils()
		{
			s_ColorConverter = TypeDescriptor.GetConverter(typeof(Color));
		}

		public static Color EmptyIfTransparent(Color color)
		{
			return color == Color.Transparent ? Color.Empty : color;
		}

		/// <summary>
		/// Null blends and null arrays count as length zero, so two null blends compare equal.
		/// Otherwise the lengths must agree, and positions and factors are compared pair by pair.
		/// </summary>
		public static bool IsBlendEqual(Blend b1, Blend b2)
		{
			int count1 = 0;
			int count2 = 0;
			int count3 = 0;
			int count4 = 0;

			if (b1 != null)
			{
				if (b1.Factors != null)
				{
					count1 = b1.Factors.Length;
				}
				if (b1.Positions != null)
				{
					count2 = b1.Positions.Length;
				}
			}
			if (b2 != null)
			{
				if (b2.Factors != null)
				{
					count3 = b2.Factors.Length;
				}
				if (b2.Positions != null)
				{
					count4 = b2.Positions.Length;
				}
			}
			if (count1 != count2 && count3 != count4)
			{
				return true;
			}
			if ((count1 == count2 && count3 != count4) || (count1 != count2 && count3 == count4))
			{
				return false;
			}
			if (count1 != count3)
			{
				return false;
			}
			for (int i = 0; i < count1; ++i)
			{
				if (b1.Positions[i] != b2.Positions[i] || b1.Factors[i] != b2.Factors[i])
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Follows the same rules as IsBlendEqual, with colours compared by ARGB value so that
		/// Color.Red and a colour built from the same ARGB numbers match.
		/// </summary>
		public static bool IsColorBlendEqual(ColorBlend cb1, ColorBlend cb2)
		{
			int count1 = 0;
			int count2 = 0;
			int count3 = 0;
			int count4 = 0;

			if (cb1 != null)
			{
				if (cb1.Colors != null)
				{
					count1 = cb1.Colors.Length;
				}
				if (cb1.Positions != null)
				{
					count2 = cb1.Positions.Length;
				}
			}
			if (cb2 != null)
			{
				if (cb2.Colors != null)
				{
					count3 = cb2.Colors.Length;
				}
				if (cb2.Positions != null)
				{
					count4 = cb2.Positions.Length;
				}
			}
			if (count1 != count2 && count3 != count4)
			{
				return true;
			}
			if ((count1 == count2 && count3 != count4) || (count1 != count2 && count3 == count4))
			{
				return false;
			}
			if (count1 != count3)
			{
				return false;
			}
			for (int i = 0; i < count1; ++i)
			{
				if (cb1.Positions[i] != cb2.Positions[i] || cb1.Colors[i].ToArgb() != cb2.Colors[i].ToArgb())
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Radial, None and any other mode map to 0, the same as Horizontal.
		/// </summary>
		public static float GradientModeToAngle(GradientMode gradientMode)
		{
			switch (gradientMode)
			{
				case GradientMode.Horizontal:
					return 0;
				case GradientMode.Vertical:
					return 90;
				case GradientMode.DiagonalUp:
					return 135;
				case GradientMode.DiagonalDown:
					return 45;
				default:
					return 0;
			}
		}

		/// <summary>
		/// This is the inverse for the four linear angles; any other angle, such as 30, gives
		/// Horizontal.
		/// </summary>
		public static GradientMode AngleToGradientMode(float angle)
		{
			if (angle == 90)
			{
				return GradientMode.Vertical;
			}
			if (angle == 135)
			{
				return GradientMode.DiagonalUp;
			}
			if (angle == 45)
			{
				return GradientMode.DiagonalDown;
			}
			return GradientMode.Horizontal;
		}

		public static string ColorToString(Color value)
		{
			return (string)s_ColorConverter.ConvertTo(null, CultureInfo.InvariantCulture, value, typeof(string));
		}

		public static Color ColorFromString(string s)
		{
			return (Color)s_ColorConverter.ConvertFrom(null, CultureInfo.InvariantCulture, s);
		}

		/// <summary>
		/// Any exception from the converter becomes a false return with Color.Empty.
		/// </summary>
		public static bool TryColorFromString(string s, out Color value)
		{
			try
			{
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

		/// <summary>
		/// Only the exact lowercase forms that BoolToString writes are accepted, so "True" fails.
		/// </summary>
		public static bool TryBoolFromString(string s, out bool value)
		{
			switch (s)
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

		/// <summary>
		/// Pairs are written as position,factor and joined by ';': positions 0, 0.5, 1 with factors
		/// 0, 1, 0.5 give "0,0;0.5,1;1,0.5". Null is returned for a null blend or for arrays that
		/// are empty or unequal in length.
		/// </summary>
		public static string BlendToString(Blend blend)
		{
			if (blend == null)
			{
				return null;
			}
			if (blend.Positions.Length != blend.Factors.Length || blend.Positions.Length == 0)
			{
				return null;
			}

			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < blend.Positions.Length; ++i)
			{
				sb.Append(blend.Positions[i].ToString(CultureInfo.InvariantCulture));
				sb.Append(",");
				sb.Append(blend.Factors[i].ToString(CultureInfo.InvariantCulture));
				if (i != blend.Positions.Length - 1)
				{
					sb.Append(";");
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Null or empty text counts as "no blend" and yields true with a null value, which matches
		/// what BlendToString returns for a null blend.
		/// </summary>
		public static bool TryBlendFromString(string s, out Blend value)
		{
			value = null;
			if (string.IsNullOrEmpty(s))
			{
				return true;
			}
			string[] pairs = s.Split(';');
			float[] positions = new float[pairs.Length];
			float[] factors = new float[pairs.Length];
			for (int i = 0; i < pairs.Length; ++i)
			{
				// Each pair is split at its first comma. A missing comma, or a comma at the start
				// or end of a pair, rejects the whole string.
				int index = pairs[i].IndexOf(',');
				if (index <= 0 || index == pairs[i].Length - 1)
				{
					return false;
				}
				if (!float.TryParse(pairs[i].Substring(0, index), NumberStyles.Any, CultureInfo.InvariantCulture, out positions[i]))
				{
					return false;
				}
				if (!float.TryParse(pairs[i].Substring(index + 1), NumberStyles.Any, CultureInfo.InvariantCulture, out factors[i]))
				{
					return false;
				}
			}
			value = new Blend();
			value.Positions = positions;
			value.Factors = factors;
			return true;
		}

		/// <summary>
		/// Uses the same layout as BlendToString, but with '#' between the position and the colour
		/// text, as in "0#Red;1#Blue".
		/// </summary>
		public static string ColorBlendToString(ColorBlend blend)
		{
			if (blend == null)
			{
				return null;
			}
			if (blend.Positions.Length != blend.Colors.Length || blend.Positions.Length == 0)
			{
				return null;
			}

			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < blend.Positions.Length; ++i)
			{
				sb.Append(blend.Positions[i].ToString(CultureInfo.InvariantCulture));
				sb.Append("#");
				sb.Append(ColorToString(blend.Colors[i]));
				if (i != blend.Positions.Length - 1)
				{
					sb.Append(";");
				}
			}
			return sb.ToString();
		}

		public static bool TryColorBlendFromString(string s, out ColorBlend value)
		{
			value = null;
			if (string.IsNullOrEmpty(s))
			{
				return true;
			}
			string[] pairs = s.Split(';');
			float[] positions = new float[pairs.Length];
			Color[] colors = new Color[pairs.Length];
			for (int i = 0; i < pairs.Length; ++i)
			{
				// The pair is split at the first '#', so the colour text after it may itself
				// contain commas or further '#' characters.
				int index = pairs[i].IndexOf('#');
				if (index <= 0 || index == pairs[i].Length - 1)
				{
					return false;
				}
				if (!float.TryParse(pairs[i].Substring(0, index), NumberStyles.Any, CultureInfo.InvariantCulture, out positions[i]))
				{
					return false;
				}
				if (!TryColorFromString(pairs[i].Substring(index + 1), out colors[i]))
				{
					return false;
				}
			}
			value = new ColorBlend();
			value.Positions = positions;
			value.Colors = colors;
			return true;
		}

		/// <summary>
		/// Equal coordinates collapse to one number: (50,50) gives "50", while (30,70) gives
		/// "30,70".
		/// </summary>
		public static string PointToString(Point value)
		{
			if (value.X == value.Y)
			{
				return value.X.ToString(CultureInfo.InvariantCulture);
			}
			return string.Format("{0},{1}", value.X.ToString(CultureInfo.InvariantCulture), value.Y.ToString(CultureInfo.InvariantCulture));
		}

		public static bool TryPointFromString(string s, out Point value)
		{
			value = Point.Empty;
			// Unlike the blend parsers, empty text counts as a failure here.
			if (string.IsNullOrEmpty(s))
			{
				return false;
			}

			string[] coords = s.Split(',');
			// A single number sets both coordinates, which reverses the short form that
			// PointToString writes.
			if (coords.Length == 1)
			{
				int coord;
				if (!int.TryParse(coords[0], NumberStyles.Any, CultureInfo.InvariantCulture, out coord))
				{
					return false;
				}
				value.X = value.Y = coord;
				return true;
			}

			if (coords.Length != 2)
			{
				return false;
			}
			int x;
			int y;
			if (!int.TryParse(coords[0], NumberStyles.Any, CultureInfo.InvariantCulture, out x))
			{
				return false;
			}
			if (!int.TryParse(coords[1], NumberStyles.Any, CultureInfo.InvariantCulture, out y))
			{
				return false;
			}
			value.X = x;
			value.Y = y;
			return true;
		}
	}
}
