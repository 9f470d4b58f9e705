using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Text;
using System.ComponentModel;
using System.Windows.Forms;

using C1.Zip;
using C1.FenleVel.Localization;
using System.Reflection;
using SmartAssembly.Attributes;
using System.Net;

namespace C1.FenleVel
{
	/// <summary>
	/// Utility methods and constants for C1.FenleVel namespace.
	/// </summary>
	public static class Utils
	{
		#region Const

		/// <summary>
		/// MmPerInch
		/// </summary>
		public const double MmPerInch = 25.4;
		/// <summary>
		/// DocumentUnitsPerInch
		/// </summary>
		public const double DocumentUnitsPerInch = 300;
		/// <summary>
		/// PointsPerInch
		/// </summary>
		public const double PointsPerInch = 72;
		/// <summary>
		/// TwipsPerInch
		/// </summary>
		public const double TwipsPerInch = 1440;
		/// <summary>
		/// PicaPerInch
		/// </summary>
		public const double PicaPerInch = TwipsPerInch / 240;

		/// <summary>
		/// CmPerInch
		/// </summary>
		public const double CmPerInch = 2.54;
		/// <summary>
		/// DisplayPerInch
		/// </summary>
		public const double DisplayPerInch = 75;
		/// <summary>
		/// DipPerInch
		/// </summary>
		public const double DipPerInch = 96;

		/// <summary>
		/// MmPerInchF
		/// </summary>
		public const float MmPerInchF = (float)MmPerInch;
		/// <summary>
		/// DocumentUnitsPerInchF
		/// </summary>
		public const float DocumentUnitsPerInchF = (float)DocumentUnitsPerInch;
		/// <summary>
		/// PointsPerInchF
		/// </summary>
		public const float PointsPerInchF = (float)PointsPerInch;
		/// <summary>
		/// TwipsPerInchF
		/// </summary>
		public const float TwipsPerInchF = (float)TwipsPerInch;
		/// <summary>
		/// PicaPerInchF
		/// </summary>
		public const float PicaPerInchF = (float)PicaPerInch;
		/// <summary>
		/// CmPerInchF
		/// </summary>
		public const float CmPerInchF = (float)CmPerInch;
		/// <summary>
		/// DisplayPerInch
		/// </summary>
		public const float DisplayPerInchF = (float)DisplayPerInch;

		internal const double c_InHsComparePrecision = 0.000694;
		internal const double c_DocComparePrecision = 0.02;
		internal const double c_TwipsComparePrecision = 0.01; 
		internal const double c_CmComparePrecision = 1.76e-05;
		internal const double c_MmComparePrecision = 0.00018;
		internal const double c_InComparePrecision = 6.94e-06;
		internal const double c_PtComparePrecision = 0.0005;

		/// <summary>
		/// Indexed by (int)UnitTypeEnum, so the order of entries must follow the enum's declaration
		/// order; adding a unit to the enum needs a matching entry here or
		/// GetComparePrecisionForUnit throws IndexOutOfRangeException.
		/// </summary>
		internal static double[] s_comparePrecisions = 
			{	c_InComparePrecision,
				c_DocComparePrecision,
				c_InComparePrecision,
				c_MmComparePrecision,
				4.16e-05,
				0.000666,
				c_PtComparePrecision,
				c_TwipsComparePrecision,
				c_InHsComparePrecision,
				0.000521,
				c_CmComparePrecision,
				c_PtComparePrecision,
				c_PtComparePrecision,
				c_PtComparePrecision };

		internal static TypeConverter s_ColorTypeConverter = null;
		internal static NumberFormatInfo FloatFormatInfo;
		internal static Type[] EmptyTypeArray = new Type[0];
		internal static object[] EmptyObjectArray = new object[0];

		/// <summary>
		/// FloatFormatInfo pins the decimal separator to "." so numbers written by the *ToString
		/// helpers read back the same under any current culture.
		/// </summary>
		static Utils()
		{
			s_ColorTypeConverter = TypeDescriptor.GetConverter(typeof(Color));
			FloatFormatInfo = new NumberFormatInfo();
			FloatFormatInfo.NumberDecimalSeparator = ".";
			FloatFormatInfo.CurrencyDecimalSeparator = ".";
		}

		internal static double GetComparePrecisionForUnit(UnitTypeEnum unit)
		{
			return s_comparePrecisions[(int)unit];
		}

		/// <summary>
		/// Converts value from one unit to another.
		/// </summary>
		/// <param name="value">A value to convert.</param>
		/// <param name="from">Units of the value to convert.</param>
		/// <param name="to">Units to which to convert the value.</param>
		/// <param name="fromDpi">Dots per inch for Pixel units of from.</param>
		/// <param name="toDpi">Dots per inch for Pixel units of to.</param>
		/// <returns>The value converted to new units.</returns>
		public static double ConvertUnits(double value, UnitTypeEnum from, UnitTypeEnum to, float fromDpi, float toDpi)
		{
			// Every conversion goes through inches, so only one factor per unit is needed. For
			// example, 72 points is 1 inch, which becomes 25.4 mm.
			double inches = 0.0;

			switch (from)
			{
				case UnitTypeEnum.Document:
					inches = value / DocumentUnitsPerInch;
					break;
				case UnitTypeEnum.Inch:
					inches = value;
					break;
				case UnitTypeEnum.InHs:
					inches = value / 100.0;
					break;
				case UnitTypeEnum.Mm:
					inches = value / MmPerInch;
					break;
				case UnitTypeEnum.Pica:
					// PicaPerInch is 1440 / 240 = 6, so 12 pica is 2 inches.
					inches = value / PicaPerInch;
					break;
				// Pixel is the only unit that depends on the caller's dpi. A zero dpi yields
				// infinity or NaN rather than an exception.
				case UnitTypeEnum.Pixel:
					inches = value / fromDpi;
					break;
				case UnitTypeEnum.Point:
					inches = value / PointsPerInch;
					break;
				case UnitTypeEnum.Twip:
					inches = value / TwipsPerInch;
					break;
				case UnitTypeEnum.Display:
					inches = value / DisplayPerInch;
					break;
				case UnitTypeEnum.Cm:
					inches = value / CmPerInch;
					break;
				default:
					throw new Exception(String.Format(Strings.Utils.Errors.UnsupportedUnits, from.ToString()));
			}

			switch (to)
			{
				case UnitTypeEnum.Document:
					return inches * DocumentUnitsPerInch;
				case UnitTypeEnum.Inch:
					return inches;
				case UnitTypeEnum.InHs:
					return inches * 100.0;
				case UnitTypeEnum.Mm:
					return inches * MmPerInch;
				case UnitTypeEnum.Pica:
					return inches * PicaPerInch;
				case UnitTypeEnum.Pixel:
					return inches * toDpi;
				case UnitTypeEnum.Point:
					return inches * PointsPerInch;
				case UnitTypeEnum.Twip:
					return inches * TwipsPerInch;
				case UnitTypeEnum.Display:
					return inches * DisplayPerInch;
				case UnitTypeEnum.Cm:
					return inches * CmPerInch;
				default:
					throw new Exception(String.Format(Strings.Utils.Errors.UnsupportedUnits, to.ToString()));
			}
		}

		[Obfuscation(Exclude = true)]
		[DoNotObfuscate]
		internal static void CopyStream(Stream source, Stream dest)
		{
			// Copies until Read returns 0. Both streams are left open and positioned at their
			// ends.
			byte[] copyBuf = new byte[16384];
			int size;
			while ((size = source.Read(copyBuf, 0, copyBuf.Length)) != 0)
			{
				dest.Write(copyBuf, 0, size);
			}
		}

		internal static TelviLor CloneTelviLor(TelviLor original)
		{
			TelviLor cloned;
			using (MemoryStream ms = new MemoryStream())
			{
				original.Save(ms, C1DocumentFormatEnum.C1db);
				ms.Seek(0, SeekOrigin.Begin);
				cloned = new TelviLor("LICENSE_KEY_PLACEHOLDER");
				cloned.Load(ms, C1DocumentFormatEnum.C1db);
			}
			return cloned;
		}

		/// <summary>
		/// Converts value from one unit to another.
		/// </summary>
		/// <param name="value">A rectangle to convert.</param>
		/// <param name="from">Units of the rectangle to convert.</param>
		/// <param name="to">Units to which to convert the rectangle.</param>
		/// <param name="fromDpiX">Horizontal dots per inch for Pixel unit of from.</param>
		/// <param name="fromDpiY">Vertical dots per inch for Pixel unit of from.</param>
		/// <param name="toDpiX">Horizontal dots per inch for Pixel unit of to.</param>
		/// <param name="toDpiY">Vertical dots per inch for Pixel unit of to.</param>
		/// <returns>The rectangle converted to new units.</returns>
		internal static RectangleD ConvertUnits(RectangleD value, UnitTypeEnum from, UnitTypeEnum to,
			float fromDpiX, float fromDpiY, float toDpiX, float toDpiY)
		{
			// X and Width use the horizontal dpi, and Y and Height use the vertical dpi, so
			// non-square pixels convert correctly.
			return new RectangleD()
			{
				X = ConvertUnits(value.X, from, to, fromDpiX, toDpiX),
				Y = ConvertUnits(value.Y, from, to, fromDpiY, toDpiY),
				Width = ConvertUnits(value.Width, from, to, fromDpiX, toDpiX),
				Height = ConvertUnits(value.Height, from, to, fromDpiY, toDpiY)
			};
		}

		/// <summary>
		/// Converts value from one unit to another.
		/// </summary>
		/// <param name="value">A point to convert.</param>
		/// <param name="from">Units of the point to convert.</param>
		/// <param name="to">Units to which to convert the point.</param>
		/// <param name="fromDpiX">Horizontal dots per inch for Pixel unit of from.</param>
		/// <param name="fromDpiY">Vertical dots per inch for Pixel unit of from.</param>
		/// <param name="toDpiX">Horizontal dots per inch for Pixel unit of to.</param>
		/// <param name="toDpiY">Vertical dots per inch for Pixel unit of to.</param>
		/// <returns>The point converted to new units.</returns>
		internal static PointD ConvertUnits(PointD value, UnitTypeEnum from, UnitTypeEnum to,
			float fromDpiX, float fromDpiY, float toDpiX, float toDpiY)
		{
			return new PointD(
				ConvertUnits(value.X, from, to, fromDpiX, toDpiX),
				ConvertUnits(value.Y, from, to, fromDpiY, toDpiY));
		}

		/// <summary>
		/// Builds rectangle from diagonal points.
		/// </summary>
		/// <param name="left">X coordinate of the first point.</param>
		/// <param name="top">Y coordinate of the first point.</param>
		/// <param name="right">X coordinate of the second point.</param>
		/// <param name="bottom">Y coordinate of the second point.</param>
		/// <returns>Rectangle between two points.</returns>
		internal static Rectangle BuildNormalRectangleFromLTRB(int left, int top, int right, int bottom)
		{
			return Rectangle.FromLTRB(Math.Min(left, right), Math.Min(top, bottom),
				Math.Max(left, right), Math.Max(top, bottom));
		}

		/// <summary>
		/// Builds rectangle from diagonal points.
		/// </summary>
		/// <param name="left">X coordinate of the first point.</param>
		/// <param name="top">Y coordinate of the first point.</param>
		/// <param name="right">X coordinate of the second point.</param>
		/// <param name="bottom">Y coordinate of the second point.</param>
		/// <returns>Rectangle between two points.</returns>
		internal static RectangleD BuildNormalRectangleFromLTRB(double left, double top, double right, double bottom)
		{
			return RectangleD.FromLTRB(Math.Min(left, right), Math.Min(top, bottom),
				Math.Max(left, right), Math.Max(top, bottom));
		}

		/// <summary>
		/// Cuts element out from the array.
		/// </summary>
		/// <param name="a">Input array.</param>
		/// <param name="from">Position of element to cut.</param>
		/// <param name="length">Count of elements to cut.</param>
		/// <returns>A new array without cutted element.</returns>
		internal static int[] CutArray(int[] a, int from, int length)
		{
			// Removes length elements starting at from. For example, [1,2,3,4,5] with from 1 and
			// length 2 gives [1,4,5]. The caller must keep from + length within a.Length.
			int[] result = new int[a.Length - length];

			if (from > 0)
			{
				Array.Copy(a, result, from);
			}

			if (from + length < a.Length)
			{
				Array.Copy(a, from + length, result, from, a.Length - length - from);
			}

			return result;
		}

		/// <summary>
		/// Cuts element out from the array.
		/// </summary>
		/// <param name="a">Input array.</param>
		/// <param name="from">Position of element to cut.</param>
		/// <param name="length">Count of elements to cut.</param>
		/// <returns>A new array without cutted element.</returns>
		internal static double[] CutArray(double[] a, int from, int length)
		{
			double[] result = new double[a.Length - length];

			if (from > 0)
			{
				Array.Copy(a, result, from);
			}

			if (from + length < a.Length)
			{
				Array.Copy(a, from + length, result, from, a.Length - length - from);
			}

			return result;
		}
		internal static MemoryStream Decompress(C1ZipEntry zipEntry)
		{
			MemoryStream result = new MemoryStream();
			Decompress(zipEntry, result);
			return result;
		}

		internal static Stream Decompress(C1ZipEntry zipEntry, Stream dest)
		{
			using (Stream s = zipEntry.OpenReader())
			{
				CopyStream(s, dest);
			}
			// The destination is rewound so callers can read the decompressed data immediately.
			dest.Seek(0, SeekOrigin.Begin);
			return dest;
		}

		internal static MemoryStream Decompress(MemoryStream ms)
		{
			MemoryStream result = new MemoryStream();
			using (C1ZStreamReader s = new C1ZStreamReader(ms))
			{
				CopyStream(s, result);
			}
			result.Seek(0, SeekOrigin.Begin);
			return result;
		}

		internal static void Compress(MemoryStream dest, MemoryStream src, CompressionLevelEnum compressionLevel)
		{
			using (C1ZStreamWriter w = new C1ZStreamWriter(dest, compressionLevel))
			{
				// GetBuffer can be longer than the data, so only the first Length bytes are
				// written. Disposing the writer completes the compressed stream in dest.
				w.Write(src.GetBuffer(), 0, (int)src.Length);
				w.Flush();
			}
		}

		internal static MemoryStream Compress(MemoryStream ms, CompressionLevelEnum compressionLevel)
		{
			MemoryStream result = new MemoryStream();
			Compress(result, ms, compressionLevel);
			return result;
		}

		internal static bool IsUrlString(string s)
		{
			s = s.ToLower();
			int i = 0;
			for (; i < s.Length && s[i] != ':'; i++)
			{
				if (s[i] < 'a' || s[i] > 'z')
				{
					if (s[i] != '-')
					{
						return false;
					}
				}
			}
			if (i + 3 >= s.Length)
			{
				return false;
			}
			return ((s[i + 1] == '/') && (s[i + 2] == '/'));
		}

		#endregion

		#region Colors
		/// <summary>
		/// Transparent color.
		/// </summary>
		public static readonly Color TransparentColor = Color.Transparent;
		/// <summary>
		/// White color.
		/// </summary>
		public static readonly Color WhiteColor = Color.White;
		/// <summary>
		/// Black color.
		/// </summary>
		public static readonly Color BlackColor = Color.Black;

		/// <summary>
		/// Checks the color on Color.Empty/Color.Transparent.
		/// </summary>
		/// <param name="color">Checked color.</param>
		/// <returns>True if color is Empty or Transparent.</returns>
		public static bool IsColorEmpty(Color color)
		{
			// Compares ARGB values, so any color with the same channels as Empty or Transparent
			// counts, whatever its name.
			return color.ToArgb() == Color.Empty.ToArgb()
				|| color.ToArgb() == Color.Transparent.ToArgb();
		}

		/// <summary>
		/// Checks that two colors are equal.
		/// </summary>
		/// <param name="color1">Fist color to check.</param>
		/// <param name="color2">Second color to check.</param>
		/// <returns>True if both colors are equal.</returns>
		public static bool IsColorEquals(Color color1, Color color2)
		{
			return color1.ToArgb() == color2.ToArgb();
		}

		/// <summary>
		/// Checks that color equals White.
		/// </summary>
		/// <param name="color">Checked color.</param>
		/// <returns>True if checked color equals Color.White.</returns>
		public static bool IsColorWhite(Color color)
		{
			return color.ToArgb() == Color.White.ToArgb();
		}

		/// <summary>
		/// Checks that color equals Black.
		/// </summary>
		/// <param name="color">Checked color.</param>
		/// <returns>True if checked color equals Color.Black.</returns>
		public static bool IsColorBlack(Color color)
		{
			return color.ToArgb() == Color.Black.ToArgb();
		}

		/// <summary>
		/// Checks that color equals Transparent.
		/// </summary>
		/// <param name="color">Checked color.</param>
		/// <returns>True if checked color equals Color.Transparent.</returns>
		public static bool IsColorTransparent(Color color)
		{
			return color.ToArgb() == Color.Transparent.ToArgb();
		}

		/// <summary>
		/// Converts Color.Transparent to Color.White for WPF. It doesn't do any conversion in WinForms.
		/// </summary>
		/// <param name="c"> Transferred color. </param>
		/// <returns>Result color for WPF.</returns>
		public static Color ToWpfColor(Color c)
		{
			return c;
		}

		/// <summary>
		/// Converts Color.White to Color.Transparent for WPF. It doesn't do any conversion in WinForms.
		/// </summary>
		/// <param name="c"> Transferred color. </param>
		/// <returns>Result color for WinForms.</returns>
		public static Color FromWpfColor(Color c)
		{
			return c;
		}

		internal static Color[] ColorArrayFromString(string s)
		{
			return ColorArrayFromString(s, null);
		}
		internal static Color[] ColorArrayFromString(string s, ITypeDescriptorContext context)
		{
			if (s == null)
			{
				return null;
			}
			// Format is the count first, then one entry per color, separated by ';', e.g.
			// "2;1|1|0|0;1|0|0|1". The ';' separator keeps entries apart from the '|' used inside
			// a color. Fewer entries than the count throws.
			string[] values = s.Split(';');
			Color[] result = new Color[int.Parse(values[0])];
			for (int i = 0; i < result.Length; i++)
			{
				result[i] = ColorFromString(values[i + 1], context);
			}
			return result;
		}

		internal static string ColorArrayToString(Color[] a)
		{
			return ColorArrayToString(a, null);
		}
		internal static string ColorArrayToString(Color[] a, ITypeDescriptorContext context)
		{
			if (a == null) 
			{
				return null;
			}
			StringBuilder sb = new StringBuilder();
			sb.Append(a.Length.ToString());
			for (int i = 0; i < a.Length; i++) 
			{
				sb.Append(';');
				sb.Append(ColorToString(a[i],context));
			}
			return sb.ToString();
		}

		internal static string FloatArrayToString(float[] a)
		{
			return FloatArrayToString(a, ',');
		}
		internal static string FloatArrayToString(float[] a, char delimiter)
		{
			// Both null and an empty array produce null, so an empty array does not round-trip; it
			// reads back as null.
			if (a == null || a.Length == 0)
			{
				return null;
			}
			StringBuilder sb = new StringBuilder();
			// Format is the count, then the values, e.g. {1.5f, 2f} gives "2,1.5,2".
			// FloatArrayFromString reads the same layout.
			sb.Append(a.Length.ToString());
			for (int i = 0; i < a.Length; i++)
			{
				sb.Append(delimiter);
				sb.Append(a[i].ToString(FloatFormatInfo));
			}
			return sb.ToString();
		}

		internal static float[] FloatArrayFromString(string s)
		{
			return FloatArrayFromString(s, ',');
		}
		internal static float[] FloatArrayFromString(string s, char delimiter)
		{
			if (s == null || s.Length == 0)
			{
				return null;
			}
			string[] values = s.Split(delimiter);
			float[] result = new float[int.Parse(values[0])];
			for (int i = 0; i < result.Length; i++)
			{
				result[i] = float.Parse(values[i + 1], FloatFormatInfo);
			}
			return result;
		}

		internal static bool IsArraysEqual(float[] a1, float[] a2)
		{
			if (a1 == null && a2 == null)
			{
				return true;
			}

			if (a1 == null || a2 == null)
			{
				return false;
			}

			if (a1.Length != a2.Length)
			{
				return false;
			}

			for (int i = 0; i < a1.Length; i++)
			{
				if (a1[i] != a2[i])
				{
					return false;
				}
			}
			return true;
		}

		internal static string RectangleFToString(RectangleF r)
		{
			return String.Format(FloatFormatInfo, "{0},{1},{2},{3}", r.X, r.Y, r.Width, r.Height);
		}

		internal static bool IsNumber(object obj)
		{
			return (obj is byte || obj is int || obj is short || obj is int || obj is long ||
				obj is uint || obj is ushort || obj is uint || obj is ulong || obj is decimal || obj is float || obj is double);
		}

		internal static double AsNumber(object obj)
		{
			if (obj is byte)
			{
				return (byte)obj;
			}
			if (obj is int)
			{
				return (int)obj;
			}
			if (obj is short)
			{
				return (short)obj;
			}
			if (obj is int)
			{
				return (int)obj;
			}
			if (obj is long)
			{
				return (long)obj;
			}
			if (obj is uint)
			{
				return (uint)obj;
			}
			if (obj is ushort)
			{
				return (ushort)obj;
			}
			if (obj is uint)
			{
				return (uint)obj;
			}
			if (obj is ulong)
			{
				return (ulong)obj;
			}
			if (obj is decimal)
			{
				return (double)(decimal)obj;
			}
			if (obj is float)
			{
				return (float)obj;
			}
			if (obj is double)
			{
				return (double)obj;
			}
			throw new System.InvalidCastException();
		}


		internal static string ColorToString(Color color)
		{
			return ColorToString(color, null);
		}
		internal static string ColorToString(Color color, ITypeDescriptorContext context)
		{
			// Each channel is written as a fraction of 255 with invariant formatting. For example,
			// opaque red gives "1|1|0|0".
			return string.Format("{0}|{1}|{2}|{3}", (color.A / 255.0).ToString(CultureInfo.InvariantCulture), (color.R / 255.0).ToString(CultureInfo.InvariantCulture), (color.G / 255.0).ToString(CultureInfo.InvariantCulture), (color.B / 255.0).ToString(CultureInfo.InvariantCulture));
		}

		internal static void ColorFromString(string s, out Color color)
		{
			ColorFromString(s, out color, null);
		}
		internal static void ColorFromString(string s, out Color color, ITypeDescriptorContext context)
		{
			string[] t = s.Split('|');
			float alpha, red, green, blue;
			// The fraction form is tried first. Each part is scaled by 255 and rounded, so 0.5
			// becomes 128.
			if (t.Length == 4 && float.TryParse(t[0], NumberStyles.Any, CultureInfo.InvariantCulture, out alpha) && float.TryParse(t[1], NumberStyles.Any, CultureInfo.InvariantCulture, out red) && float.TryParse(t[2], NumberStyles.Any, CultureInfo.InvariantCulture, out green) && float.TryParse(t[3], NumberStyles.Any, CultureInfo.InvariantCulture, out blue))
			{
				color = Color.FromArgb(Utils.Round(alpha * 255), Utils.Round(red * 255), Utils.Round(green * 255), Utils.Round(blue * 255));
				return;
			}
			// For other text, the color converter is tried with the invariant culture first, then
			// with the current culture. If both fail, the exception propagates.
			try
			{
				color = (Color)s_ColorTypeConverter.ConvertFromString(null, CultureInfo.InvariantCulture, s);
			}
			catch
			{
				color = (Color)s_ColorTypeConverter.ConvertFromString(s);
			}
		}

		internal static Color ColorFromString(string s)
		{
			return ColorFromString(s, null);
		}
		internal static Color ColorFromString(string s, ITypeDescriptorContext context)
		{
			Color color;
			ColorFromString(s, out color, context);
			return color;
		}
		#endregion Colors

		#region Flags

		/// <summary>
		/// True if any bit of the mask is set, not necessarily all of them.
		/// </summary>
		internal static bool GetFlag(int flags, int flagMask)
		{
			return (flags & flagMask) != 0;
		}

		internal static void SetFlag(ref int flags, int flagMask, bool value)
		{
			if (value)
			{
				flags = flags | flagMask;
			}
			else
			{
				flags = flags & ~flagMask;
			} 
		}

		internal static bool GetFlag(byte flags, byte flagMask)
		{
			return (flags & flagMask) != 0;
		}

		internal static void SetFlag(ref byte flags, byte flagMask, bool value)
		{
			if (value)
			{
				flags = (byte)(flags | flagMask);
			}
			else
			{
				flags = (byte)(flags & (~flagMask));
			} 
		}

		#endregion

		#region Rectangle


		internal static RectangleF RectangleFFromString(string s)
		{
			if (s == null)
			{
				return RectangleF.Empty;
			}
			string[] t = s.Split(',');
			return new RectangleF(float.Parse(t[0], FloatFormatInfo), float.Parse(t[1], FloatFormatInfo),
				float.Parse(t[2], FloatFormatInfo), float.Parse(t[3], FloatFormatInfo));
		}

		/// <summary>
		/// Removes the horizontal band [left, left + width) and the vertical band [top, top +
		/// height) from rect, shifting the parts beyond each band back by the band size. For
		/// example, X 0 and Width 100 with left 20 and width 30 give Width 70. Returns false when
		/// rect lies wholly inside a band on either axis. rect may already be changed on X when Y
		/// returns false.
		/// </summary>
		internal static bool CutPartOfRect(ref Rectangle rect, int left, int width, int top, int height)
		{
			int right = left + width;
			int bottom = top + height;
			if (rect.Left < left)
			{
				if (rect.Right > left)
				{
					if (rect.Right <= right)
					{
						rect.Width = left - rect.Left;
					}
					else
					{
						rect.Width -= width;
					}
				}
			}
			else if (rect.Left < right)
			{
				if (rect.Right > right)
				{
					rect.Width = rect.Right - right;
					rect.X = left;
				}
				else
				{
					return false;
				}
			}
			else
			{
				rect.X -= width;
			}
			if (rect.Top < top)
			{
				if (rect.Bottom > top)
				{
					if (rect.Bottom <= bottom)
					{
						rect.Height = top - rect.Top;
					}
					else
					{
						rect.Height -= height;
					}
				}
			}
			else if (rect.Top < bottom)
			{
				if (rect.Bottom > bottom)
				{
					rect.Height = rect.Bottom - bottom;
					rect.Y = top;
				}
				else
				{
					return false;
				}
			}
			else
			{
				rect.Y -= height;
			}
			return true;
		}

		#endregion

		internal static GraphicsUnit UnitTypeEnumToGraphicsUnit(UnitTypeEnum units)
		{
			// World in the table marks a unit with no GraphicsUnit counterpart, and such units
			// throw here.
			GraphicsUnit gu = c_UnitTypeEnumToGraphicsUnit[(int)units];
			if (gu == GraphicsUnit.World)
			{
				throw new Exception(string.Format(Strings.Utils.Errors.UnitTypeEnumToGraphicsUnit, units));
			}
			return gu;
		}

		internal static UnitTypeEnum GraphicsUnitToUnitTypeEnum(GraphicsUnit units)
		{
			// Default in the table marks World, which has no unit counterpart. Display and Pixel
			// both map to Pixel, so the mapping does not round-trip.
			UnitTypeEnum u = c_GraphicsUnitToUnitTypeEnum[(int)units];
			if (u == UnitTypeEnum.Default)
			{
				throw new Exception(string.Format(Strings.Utils.Errors.GraphicsUnitToUnitTypeEnum, units));
			}
			return u;
		}

		internal static string PointFToString(PointF p)
		{
			return String.Format(FloatFormatInfo, "{0},{1}", p.X, p.Y);
		}

		internal static PointF PointFFromString(string s)
		{
			if (s == null)
			{
				return PointF.Empty;
			}
			string[] t = s.Split(',');
			return new PointF(float.Parse(t[0], FloatFormatInfo), float.Parse(t[1], FloatFormatInfo));
		}

		#region Fuzzy compare

		/// <summary>
		/// Returns 0 when the values are within precision of each other, otherwise the sign of v1 -
		/// v2.
		/// </summary>
		internal static int Compare(double v1, double v2, double precision)
		{
			if (Math.Abs(v1 - v2) <= precision)
			{
				return 0;
			}
			return Math.Sign(v1 - v2);
		}

		/// <summary>
		/// Fuzzy comparer.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public class FC
		{
			private double _comparePrecision;

			internal FC()
			{
			}

			internal FC(double comparePrecision)
			{
				_comparePrecision = comparePrecision;
			}

			/// <summary>
			/// Check that two rectangle intersect.
			/// </summary>
			/// <param name="r1">First rectangle.</param>
			/// <param name="r2">Second rectangle.</param>
			/// <returns>True if rectangles intersect with some precision.</returns>
			public bool IsIntersect(RectangleD r1, RectangleD r2)
			{
				return IsPiecesIntersect(r1.Left, r1.Right, r2.Left, r2.Right)
					&& IsPiecesIntersect(r1.Top, r1.Bottom, r2.Top, r2.Bottom);
			}

			/// <summary>
			/// Check that two segments are intersects.
			/// </summary>
			/// <param name="p11">Begin of first segment.</param>
			/// <param name="p12">End of first segment.</param>
			/// <param name="p21">Begin of second segment.</param>
			/// <param name="p22">End of second segment.</param>
			public bool IsPiecesIntersect(double p11, double p12, double p21, double p22)
			{
				// Uses strict L, so segments that only touch, or overlap by no more than the
				// precision, do not count as intersecting.
				return L(p11, p22) && L(p21, p12);
			}

			/// <summary>
			/// Equal comparison of two rectangles with specified precision.
			/// </summary>
			/// <param name="r1">First rectangle.</param>
			/// <param name="r2">Second rectangle.</param>
			/// <returns>True if rectangles are equal (whitin precision).</returns>
			[EditorBrowsable(EditorBrowsableState.Never)]
			public bool EQ(RectangleD r1, RectangleD r2)
			{
				return EQ(r1.X, r2.X)
					&& EQ(r1.Y, r2.Y)
					&& EQ(r1.Width, r2.Width)
					&& EQ(r1.Height, r2.Height);
			}

			/// <summary>
			/// Equal comparison of two values with specified precision. 
			/// </summary>
			/// <param name="v1">First value.</param>
			/// <param name="v2">Second value.</param>
			/// <returns>True if values are equal (whitin precision).</returns>
			[EditorBrowsable(EditorBrowsableState.Never)]
			public bool EQ(float v1, float v2)
			{
				return Math.Abs(v1 - v2) <= _comparePrecision;
			}

			/// <summary>
			/// Equal comparison of two values with specified precision. 
			/// </summary>
			/// <param name="v1">First value.</param>
			/// <param name="v2">Second value.</param>
			/// <returns>True if values are equal (whitin precision).</returns>
			[EditorBrowsable(EditorBrowsableState.Never)]
			public bool EQ(double v1, double v2)
			{
				return Math.Abs(v1 - v2) <= _comparePrecision;
			}

			/// <summary>
			/// Less or equal comparison of two values with specified precision.
			/// </summary>
			/// <param name="v1">First value.</param>
			/// <param name="v2">Second value.</param>
			/// <returns>True if first value less or equal to second (whitin precision).</returns>
			[EditorBrowsable(EditorBrowsableState.Never)]
			public bool LEQ(float v1, float v2)
			{
				return v1 < v2 || Math.Abs(v1 - v2) <= _comparePrecision;
			}

			/// <summary>
			/// Less or equal comparison of two values with specified precision.
			/// </summary>
			/// <param name="v1">First value.</param>
			/// <param name="v2">Second value.</param>
			/// <returns>True if first value less or equl to second (whitin precision).</returns>
			[EditorBrowsable(EditorBrowsableState.Never)]
			public bool LEQ(double v1, double v2)
			{
				return v1 < v2 || Math.Abs(v1 - v2) <= _comparePrecision;
			}

			/// <summary>
			/// Greater or equal comparison of two values with specified precision.
			/// </summary>
			/// <param name="v1">First value.</param>
			/// <param name="v2">Second value.</param>
			/// <returns>True if first value greater or equal to second (whitin precision).</returns>
			[EditorBrowsable(EditorBrowsableState.Never)]
			public bool GEQ(float v1, float v2)
			{
				return v1 > v2 || Math.Abs(v1 - v2) <= _comparePrecision;
			}

			/// <summary>
			/// Greater or equal comparison of two values with specified precision.
			/// </summary>
			/// <param name="v1">First value.</param>
			/// <param name="v2">Second value.</param>
			/// <returns>True if first value greater or equal to second (whitin precision).</returns>
			[EditorBrowsable(EditorBrowsableState.Never)]
			public bool GEQ(double v1, double v2)
			{
				return v1 > v2 || Math.Abs(v1 - v2) <= _comparePrecision;
			}

			/// <summary>
			/// Less comparison of two values with specified precision.
			/// </summary>
			/// <param name="v1">First value.</param>
			/// <param name="v2">Second value.</param>
			/// <returns>True if first value less to second (whitin precision).</returns>
			[EditorBrowsable(EditorBrowsableState.Never)]
			public bool L(float v1, float v2)
			{
				// True only when v1 is below v2 by more than the precision, the negation of GEQ.
				return v1 < v2 && Math.Abs(v1 - v2) > _comparePrecision;
			}

			/// <summary>
			/// Less comparison of two values with specified precision.
			/// </summary>
			/// <param name="v1">First value.</param>
			/// <param name="v2">Second value.</param>
			/// <returns>True if first value less to second (whitin precision).</returns>
			[EditorBrowsable(EditorBrowsableState.Never)]
			public bool L(double v1, double v2)
			{
				return v1 < v2 && Math.Abs(v1 - v2) > _comparePrecision;
			}

			/// <summary>
			/// Greater comparison of two values with specified precision.
			/// </summary>
			/// <param name="v1">First value.</param>
			/// <param name="v2">Second value.</param>
			/// <returns>True if first value greater to second (whitin precision).</returns>
			[EditorBrowsable(EditorBrowsableState.Never)]
			public bool G(float v1, float v2)
			{
				return v1 > v2 && Math.Abs(v1 - v2) > _comparePrecision;
			}

			/// <summary>
			/// Greater comparison of two values with specified precision.
			/// </summary>
			/// <param name="v1">First value.</param>
			/// <param name="v2">Second value.</param>
			/// <returns>True if first value greater to second (whitin precision).</returns>
			[EditorBrowsable(EditorBrowsableState.Never)]
			public bool G(double v1, double v2)
			{
				return v1 > v2 && Math.Abs(v1 - v2) > _comparePrecision;
			}

			/// <summary>
			/// Gets comparison precision.
			/// </summary>
			[EditorBrowsable(EditorBrowsableState.Never)]
			public double ComparePrecision
			{
				get
				{
					return _comparePrecision;
				}
				set
				{
					_comparePrecision = value;
				}
			}
		}

		/// <summary>
		/// Fuzzy comparer for Twips units.
		/// </summary>
		public static readonly FC TwipsFC = new FC(c_TwipsComparePrecision);

		#endregion

		#region Type

		internal static bool IsTypeDerivedFromC1Type(Type type)
		{
			// True only for a type outside the marked assemblies whose base chain reaches one of
			// them.
			if (IsC1Assembly(type.Assembly))
			{
				return false;
			}
			Type baseType = type;
			do
			{
				baseType = baseType.BaseType;
				if (IsC1Assembly(baseType.Assembly))
				{
					return true;
				}
			}
			while (baseType != typeof(object));
			return false;
		}

		internal static bool IsC1Assembly(Assembly assembly)
		{
			foreach (object attr in assembly.GetCustomAttributes(false))
			{
				// Matched by attribute type name rather than type, so any assembly carrying an
				// attribute with this name qualifies.
				if (attr != null && attr.GetType().Name == "C1ProductInfoAttribute")
				{
					return true;
				}
			}
			return false;
		}

		internal static Type FindSingleType(string typeName)
		{
			Type type = Type.GetType(typeName);
			if (type != null)
			{
				return type;
			}
			// Search order is Type.GetType, then the entry assembly, then every loaded assembly;
			// the first match wins.
			Assembly a = Assembly.GetEntryAssembly();
			if (a != null)
			{
				type = GetType(a, typeName);
				if (type != null)
				{
					return type;
				}
			}
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				type = GetType(asm, typeName);
				if (type != null)
				{
					return type;
				}
			}
			return null;
		}

		internal static Type GetType(Assembly assembly, string typeName)
		{
			Type type = assembly.GetType(typeName);
			if (type != null)
			{
				return type;
			}
			// Retries with the assembly qualifier after the first comma removed, since
			// Assembly.GetType expects a bare type name.
			int idx = typeName.IndexOf(',');
			if (idx >= 0)
			{
				type = assembly.GetType(typeName.Substring(0, idx));
			}
			return type;
		}

		/// <summary>
		/// Encodes type name replacing special characters with other character sequences.
		/// </summary>
		/// <param name="typeName">Type name to encode.</param>
		/// <returns>Encoded type name.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static string EncodeTypeName(string typeName)
		{
			// DecodeTypeName reverses this, so any ".." or "-A-"-style sequence already in a name
			// is also turned back into a special character.
			return typeName.Replace("+", "..").
				Replace("`", "-A-").Replace("[", "-B-").Replace("]", "-C-").Replace(",", "-D-");
		}

		/// <summary>
		/// Decodes type name replacing special character sequences with special characters.
		/// </summary>
		/// <param name="typeName">Type name to decode.</param>
		/// <returns>Decoded type name.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static string DecodeTypeName(string typeName)
		{
			return typeName.Replace("..", "+").
				Replace("-A-", "`").Replace("-B-", "[").Replace("-C-", "]").Replace("-D-", ",");
		}

		/// <summary>
		/// Finds type by its name.
		/// </summary>
		/// <param name="typeName">Type name to find.</param>
		/// <returns>Type object if found, null overwise.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static Type FindType(string typeName)
		{
			// A name with "[]" right after the first '[' is treated as a single type. Otherwise
			// the text before '[' is the generic definition, and each top-level [...] group is
			// resolved recursively as one type argument, e.g. "List`1[[System.Int32]]".
			int pos = typeName.IndexOf('[');
			if (pos == -1)
			{
				return FindSingleType(typeName);
			}
			if (pos >= typeName.Length - 1)
			{
				return null;
			}
			if (typeName[pos + 1] == ']')
			{
				return FindSingleType(typeName);
			}
			Type t = FindSingleType(typeName.Substring(0, pos));
			if (t == null)
			{
				return null;
			}
			// template type
			int last = typeName.LastIndexOf(']');
			if (last == -1)
			{
				return null;
			}
			List<Type> args = new List<Type>();
			int bracketCount = 0;
			int braketStart = 0;
			pos++;
			for (; pos < last; pos++)
			{
				if (typeName[pos] == '[')
				{
					if (bracketCount == 0)
					{
						braketStart = pos;
					}
					bracketCount++;
				}
				else if (typeName[pos] == ']')
				{
					bracketCount--;
					if (bracketCount == 0)
					{
						Type gt = FindType(typeName.Substring(braketStart + 1, pos - braketStart - 1));
						if (gt == null)
						{
							return null;
						}
						args.Add(gt);
					}
				}
			}
			// Returns null if the argument count or constraints do not fit the definition.
			try
			{
				return t.MakeGenericType(args.ToArray());
			}
			catch
			{
			}
			return null;
		}
		#endregion

		#region Swap

		/// <summary>
		/// Swaps two values.
		/// </summary>
		/// <param name="v1">First value.</param>
		/// <param name="v2">Second value.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Swap(ref double v1, ref double v2)
		{
			double v = v2;
			v2 = v1;
			v1 = v;
		}

		/// <summary>
		/// Swaps two values.
		/// </summary>
		/// <param name="v1">First value.</param>
		/// <param name="v2">Second value.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Swap(ref int v1, ref int v2)
		{
			int v = v2;
			v2 = v1;
			v1 = v;
		}

		#endregion

		#region Translation

		internal static int IndexInArray(string[] a, string s)
		{
			for (int i = 0; i < a.Length; i++)
			{
				if (a[i] == s)
				{
					return i;
				}
			}
			return -1;
		}

		#endregion

		#region Rounding

		/// <summary>
		/// Rounds float to nearest integer value.
		/// </summary>
		/// <param name="value">Value to round.</param>
		/// <returns>Rounded value.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static int Round(float value)
		{
			// Rounds halves away from zero: 2.5 gives 3 and -2.5 gives -3. Values outside the int
			// range do not throw.
			if (value > 0)
			{
				return (int)(value + 0.5f);
			}
			return (int)(value - 0.5f);
		}

		/// <summary>
		/// Rounds double to nearest integer value.
		/// </summary>
		/// <param name="value">Value to round.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static int Round(double value)
		{

			if (value > 0)
			{
				return (int)(value + 0.5);
			}
			return (int)(value - 0.5);
		}

		#endregion Rounding

		#region PaperSize

		/// <summary>
		/// Compares page size with precision.
		/// </summary>
		/// <param name="size1">First size.</param>
		/// <param name="size2">Second size.</param>
		public static bool SamePaperSizes(SizeF size1, SizeF size2)
		{
			// Sizes are compared after truncation to tens, so 850 and 859 match but 859 and 860 do
			// not.
			return ((int)(size1.Width / 10f) == (int)(size2.Width / 10f))
				&& ((int)(size1.Height / 10f) == (int)(size2.Height / 10f));
		}

		#endregion

		#region IC1Document support routines

		/// <summary>
		/// Checks that the object supports IC1Document interface.
		/// </summary>
		/// <param name="o">Checked object.</param>
		/// <returns>True if the object supports IC1Document interface.</returns>
		public static bool IsC1Document(object o)
		{
			if (o == null)
			{
				return false;
			}
			return IsC1DocumentType(o.GetType());
		}

		/// <summary>
		/// Convert the object to IC1Document interface.
		/// </summary>
		/// <param name="o">Converted object.</param>
		/// <returns>IC1Document interface or null if the object doesn't support IC1Document interface.</returns>
		public static IC1Document AsC1Document(object o)
		{
			return o as IC1Document;
		}

		/// <summary>
		/// Checks that the type implements IC1Document interface.
		/// </summary>
		/// <param name="type">Checked type.</param>
		/// <returns>True if the type implements IC1Document interface.</returns>
		public static bool IsC1DocumentType(Type type)
		{
			return typeof(IC1Document).IsAssignableFrom(type);
		}

		#endregion

		#region ITelviLor support routines

		/// <summary>
		/// Checks that the object supports TelviLor interface.
		/// </summary>
		/// <param name="o">Checked object.</param>
		/// <returns>True if the object supports TelviLor interface.</returns>
		public static bool IsTelviLor(object o)
		{
			if (o == null)
			{
				return false;
			}
			return IsTelviLorType(o.GetType());
		}

		/// <summary>
		/// Convert the object to TelviLor interface.
		/// </summary>
		/// <param name="o">Converted object.</param>
		/// <returns>TelviLor interface or null if the object doesn't support TelviLor interface.</returns>
		public static TelviLor AsTelviLor(object o)
		{
			return o as TelviLor;
		}

		/// <summary>
		/// Checks that the type implements TelviLor interface.
		/// </summary>
		/// <param name="type">Checked type.</param>
		/// <returns>True if the type implements TelviLor interface.</returns>
		public static bool IsTelviLorType(Type type)
		{
			return typeof(TelviLor).IsAssignableFrom(type);
		}

		#endregion

		#region Resources
		/// <summary>
		/// Gets embedded resource Image.
		/// </summary>
		/// <param name="imageName">Image name.</param>
		/// <returns>Resource image.</returns>
		public static Image GetResourceImage(string imageName)
		{
			Assembly a = Assembly.GetExecutingAssembly();
			string[] names = a.GetManifestResourceNames();
			// Takes the first resource whose name ends with "Images." plus imageName, ignoring
			// case.
			string templ = string.Format("Images.{0}", imageName);
			foreach (string name in names)
			{
				if (name.EndsWith(templ, StringComparison.CurrentCultureIgnoreCase))
				{
					Stream stream = a.GetManifestResourceStream(name);
					if (stream == null)
						return null;
					return Image.FromStream(stream);
				}
			}
			return null;
		}
		#endregion

		#region Rounding with result is struct

		/// <summary>
		/// Rounds RectangleD to nearest integer values.
		/// </summary>
		/// <param name="value">Value to round.</param>
		public static Rectangle Round(RectangleD value)
		{
			return new Rectangle(Round(value.X), Round(value.Y), Round(value.Width), Round(value.Height));
		}

		/// <summary>
		/// Rounds PointD to nearest integer value.
		/// </summary>
		/// <param name="value">Value to round.</param>
		public static Point Round(PointD value)
		{
			return new Point(Round(value.X), Round(value.Y));
		}

		#endregion
		#region Reading/writing utils
		/// <summary>
		/// Reads int value from  stream.
		/// </summary>
		/// <param name="stream">Stream to read from.</param>
		/// <returns>Int value.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static int ReadInt(Stream stream)
		{
			byte[] t = new byte[4];
			stream.Read(t, 0, 4);
			// Little-endian, matching WriteInt. The count returned by Read is not checked, so a
			// short stream leaves zero bytes in the high positions.
			return t[0] | (t[1] << 8) | (t[2] << 16) | (t[3] << 24);
		}

		/// <summary>
		/// Writes int to stream.
		/// </summary>
		/// <param name="stream">Stream to write to.</param>
		/// <param name="value">Int value.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void WriteInt(Stream stream, int value)
		{
			stream.WriteByte((byte)value);
			stream.WriteByte((byte)(value >> 8));
			stream.WriteByte((byte)(value >> 16));
			stream.WriteByte((byte)(value >> 24));
		}
		#endregion Reading/writing utils

		#region Misc
		/// <summary>
		/// Checks that object is List of Metafile objects.
		/// </summary>
		/// <param name="obj">Checked object.</param>
		/// <param name="strict">True if we must check that all elements are Metafile objects. If this parameter is false, it's enough to test only first element of the list.</param>
		/// <returns>True if the object is List of Metafile objects.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static bool ObjectIsMetafileList(object obj, bool strict)
		{
			IEnumerable l = obj as IEnumerable;
			if (l == null)
			{
				return false;
			}
			// Strict mode returns true for an empty sequence; non-strict mode returns false for it
			// and checks only the first element.
			if (strict)
			{
				foreach (object o in l)
				{
					if (!(o is Metafile))
					{
						return false;
					}
				}
				return true;
			}
			IEnumerator enumerator = l.GetEnumerator();
			enumerator.Reset();
			if (!enumerator.MoveNext())
			{
				return false;
			}
			return enumerator.Current is Metafile;
		}
		#endregion Misc

		#region Intersections
		internal static bool IsPiecesIntersect(int p11, int p12, int p21, int p22)
		{
			return ((p11 < p22) && (p21 < p12));
		}
		#endregion Intersections

		#region RightToLeft
		internal static bool IsHebrew(char c)
		{
			if (c >= 0x590 && c <= 0x5FF)
			{
				return true;
			}
			return false;
		}

		internal static bool ContainsHebrew(string s)
		{
			if (string.IsNullOrEmpty(s))
			{
				return false;
			}
			for (int i = 0; i < s.Length; i++)
			{
				if (IsHebrew(s[i]))
				{
					return true;
				}
			}
			return false;
		}

		internal static bool IsCJK(char c)
		{
			return TorveRex.TorveRexDocumentBase.IsCJK(c);
		}

		internal static bool ContainsCJK(string s)
		{
			if (string.IsNullOrEmpty(s))
			{
				return false;
			}
			for (int i = 0; i < s.Length; i++)
			{
				if (IsCJK(s[i]))
				{
					return true;
				}
			}
			return false;
		}

		#endregion RightToLeft

		#region String

		internal static string EmptyIfNull(string s)
		{
			if (s != null)
			{
				return s;
			}
			return string.Empty;
		}

		internal static string ObjToString(object obj)
		{
			if (obj != null)
			{
				return obj.ToString();
			}
			return "null";
		}

		internal static string HtmlEncode(string s)
		{
			return WebUtility.HtmlEncode(s);
		}

		internal static string RemoveLeadingSlash(string s)
		{
			if (string.IsNullOrEmpty(s))
			{
				return s;
			}
			int i = 0;
			for (; i < s.Length && (s[i] == '/' || s[i] == '\\'); i++) ;
			return s.Substring(i);
		}

		internal static bool TryParseInt(string s, out int result)
		{
			return int.TryParse(s, NumberStyles.Any, FloatFormatInfo, out result);
		}

		internal static bool TryParseDouble(string s, out double result)
		{
			return double.TryParse(s, NumberStyles.Any, FloatFormatInfo, out result);
		}
		#endregion String

		#region Progress

		private static int[] s_VirtualProgressSteps = {
			10, 100, 300, 500, 1000, 2000, 5000, 10000, 100000};

		internal static double GetVirtualProgress(int curPos)
		{
			int i = 0;
			for (; i < s_VirtualProgressSteps.Length && curPos >= s_VirtualProgressSteps[i]; i++) ;
			// The denominator is the first step above curPos, so the result stays below 1 until
			// curPos reaches 100000. For example, 50 gives 50 / 100 = 0.5 and 150 gives 0.5.
			int finCount = i >= s_VirtualProgressSteps.Length ? int.MaxValue : s_VirtualProgressSteps[i];
			return (double)curPos / (double)finCount;
		}

		#endregion Progress

		#region Arrays

		internal static string[] StringCollectionToArray(StringCollection stringCollection)
		{
			string[] array = new string[stringCollection.Count];
			stringCollection.CopyTo(array, 0);
			return array;
		}

		internal static bool CompareStringCollectionAndArray(StringCollection stringCollection, string[] array)
		{
			if (stringCollection == null && array == null)
			{
				return true;
			}

			if (stringCollection == null || array == null)
			{
				return false;
			}

			if (stringCollection.Count != array.Length)
			{
				return false;
			}

			for (int i = 0; i < array.Length; i++)
			{
				if (stringCollection[i] != array[i])
				{
					return false;
				}
			}

			return true;
		}

		#endregion Arrays

		internal static bool IsListsEqual(IList a1, IList a2)
		{
			if (a1.Count != a2.Count)
			{
				return false;
			}
			for (int i = 0; i < a1.Count; i++)
			{
				object o1 = a1[i];
				object o2 = a2[i];
				// Two null elements count as equal. Non-null elements use Equals, so boxed 1 and
				// 1L differ.
				if ((o1 == null && o2 != null) || (o1 != null && o2 == null) || (o1 != null && !o1.Equals(o2)))
				{
					return false;
				}
			}
			return true;
		}

		internal static void SortList(ArrayList list, IComparer comparer)
		{
			for (int i = 0; i < list.Count; i++)
			{
				for (int j = i + 1; j < list.Count; j++)
				{
					if (comparer.Compare(list[i], list[j]) > 0)
					{
						object t = list[i];
						list[i] = list[j];
						list[j] = t;
					}
				}
			}
		}

		internal static Image LoadFromByteArray(byte[] picData)
		{
			if (picData == null)
			{
				return null;
			}

			int offset = 0;
			// Only data starting with the bytes 0x15 0x1C and at least 80 bytes long is scanned
			// for "BM" from offset 78. Image data is then read from the found offset, or from 135
			// if none is found.
			if (picData.Length >= 80 && picData[0] == 0x15 && picData[1] == 0x1C)
			{
				offset = 78;
				for (; offset < picData.Length - 1; offset++)
				{
					if (picData[offset] == 'B' && picData[offset + 1] == 'M')
					{
						break;
					}
				}
				if (offset >= picData.Length - 1 || picData[offset] != 'B' || picData[offset + 1] != 'M')
				{
					offset = 135;
				}
			}
			try
			{
				return Image.FromStream(new MemoryStream(picData, offset, picData.Length - offset));
			}
			catch
			{
			}
			return null;
		}

		/// <summary>
		/// Once name resolution fails, every later LoadFromUrl call returns null without trying the
		/// network, for the rest of the process.
		/// </summary>
		private static bool s_Disconnected = false;
		internal static Image LoadImage(string imageSource, string defaultPath)
		{
			if (imageSource == null)
			{
				return null;
			}
			// Anything containing "//" or "\\" is tried as a URL first; if that yields nothing, it
			// falls back to the file path.
			if (imageSource.IndexOf("//") > -1 || imageSource.IndexOf("\\\\") > -1)
			{
				Image img = LoadFromUrl(imageSource);
				if (img != null)
				{
					return img;
				}
			}
			return LoadFromFile(imageSource, defaultPath);
		}

		internal static Image LoadFromUrl(string url)
		{
			if (s_Disconnected)
			{
				return null;
			}
			try
			{
				WebRequest rq = WebRequest.Create(url);
				using (WebResponse response = rq.GetResponse())
				{
					using (Stream stream = response.GetResponseStream())
					{
						return Image.FromStream(stream);
					}
				}
			}
			catch (Exception ex)
			{
				if (ex is WebException && ((WebException)ex).Status == WebExceptionStatus.NameResolutionFailure)
				{
					s_Disconnected = true;
				}
				return null;
			}
		}

		internal static Image LoadFromFile(string fileName, string defaultPath)
		{
			// A name without ':' is taken as relative and combined with defaultPath.
			if (fileName.IndexOf(":") < 0 && defaultPath != null)
			{
				fileName = Path.Combine(defaultPath, fileName);
			}
			if (!File.Exists(fileName))
			{
				return null;
			}
			if (Path.GetExtension(fileName).ToLower().Equals(".cur"))
			{
				// we want to support .CUR files - for some reason GDI+ doesn't so we convert to bitmap
				try
				{
					Cursor cur = new Cursor(fileName);
					Rectangle curRect = new Rectangle(new Point(0, 0), cur.Size);
					Bitmap bmp = new Bitmap(cur.Size.Width, cur.Size.Height);
					Graphics g = Graphics.FromImage(bmp);
					cur.Draw(g, curRect);
					cur.Dispose();
					return bmp;
				}
				catch
				{
					return null;
				}
			}
			try
			{
				using (FileStream sr = new FileStream(fileName, FileMode.Open, FileAccess.Read))
				{
					// The file is copied into memory so the file handle is released at the end of
					// the using block while the image keeps its own stream, which Image.FromStream
					// needs to stay open.
					MemoryStream ms = new MemoryStream();
					CopyStream(sr, ms);
					ms.Flush();
					ms.Position = 0;
					return Image.FromStream(ms);
				}
			}
			catch
			{
				return null;
			}
		}

		static char[] s_NeedBrackets = new char[] {' ', '.'};
		static char[] s_NoBrackets = new char[] {'[', ']', '(', ')', '+', '-', '*', '/', ','};

		/// <summary>
		/// Wraps names containing a space or '.' in [ ], unless they contain operator or bracket
		/// characters, which are returned unchanged.
		/// </summary>
		internal static string Bracket(string s)
		{
			if (s.IndexOfAny(s_NeedBrackets) < 0)
			{
				return s;
			}
			if (s.IndexOfAny(s_NoBrackets) > -1)
			{
				return s;
			}
			return "[" + s + "]";
		}

		internal static bool BracketEqual(string s1, string s2)
		{
			// When exactly one side is bracketed, the other is bracketed too, so "a b" equals "[A
			// B]". The comparison ignores case.
			bool b1 = s1 != null && s1.Length > 0 && s1[0] == '[';
			bool b2 = s2 != null && s2.Length > 0 && s2[0] == '[';
			if (b1 != b2)
			{
				if (!b1)
				{
					s1 = Bracket(s1);
				}
				if (!b2)
				{
					s2 = Bracket(s2);
				}
			}
			return string.Compare(s1, s2, true, CultureInfo.InvariantCulture) == 0;
		}

		internal static int GetApproximateCountOfFragmentsToProcess(int totalLength, int processedLength, int fragmentCount)
		{
			int length = totalLength - processedLength;
			// Estimates the remaining fragments from the average processed fragment length,
			// rounding up and never returning 0. For example, 1000 total, 300 processed and 3
			// fragments gives step 100 and 7. fragmentCount 0 throws.
			int step = processedLength / fragmentCount;
			if (step == 0)
			{
				return 1;
			}
			int t = length / step;
			if ((length % step != 0) || (t == 0))
			{
				t++;
			}
			return t;
		}

		internal static int CompareObjects(object v1, object v2)
		{
			if (v1 != null && v2 != null)
			{
				// If either value is a string, both are compared as text. Numbers are compared by
				// value across types, and null sorts before any value.
				string s = v1 as string;
				if (s != null)
				{
					return s.CompareTo(v2.ToString());
				}
				s = v2 as string;
				if (s != null)
				{
					return -s.CompareTo(v1.ToString());
				}
				if (IsNumber(v1) && IsNumber(v2))
				{
					return Math.Sign(AsNumber(v1) - AsNumber(v2));
				}
				if (v1 is DateTime && v2 is DateTime)
				{
					return ((DateTime)v1).CompareTo((DateTime)v2);
				}
				return v1.ToString().CompareTo(v2.ToString());
			}
			if (v1 == null && v2 != null)
			{
				return -1;
			}
			if (v1 != null && v2 == null)
			{
				return 1;
			}
			return 0;
		}

		internal static bool IsObjectsEquals(object v1, object v2)
		{
			if (v1 == null && v2 == null)
			{
				return true;
			}
			return (v1 != null && v2 != null && v1.Equals(v2));
		}

		private static GraphicsUnit[] c_UnitTypeEnumToGraphicsUnit = new GraphicsUnit[]
		    {
		        GraphicsUnit.World,
		        GraphicsUnit.Document,
		        GraphicsUnit.Inch,
		        GraphicsUnit.Millimeter,
		        GraphicsUnit.World,
		        GraphicsUnit.Pixel,
		        GraphicsUnit.Point,
		        GraphicsUnit.World,
		        GraphicsUnit.World,
		        GraphicsUnit.Display
		    };

		private static UnitTypeEnum[] c_GraphicsUnitToUnitTypeEnum = new UnitTypeEnum[]
		    {
		        UnitTypeEnum.Default, // World
		        UnitTypeEnum.Pixel, // Display
		        UnitTypeEnum.Pixel, // Pixel
		        UnitTypeEnum.Point, // Point
		        UnitTypeEnum.Inch, // Inch
		        UnitTypeEnum.Document, // Document
		        UnitTypeEnum.Mm // Millimeter
		    };

		#region Cm/In/Mm

		internal static double CmToIn(double value)
		{
			return value / 2.54;
		}

		internal static double MmToIn(double value)
		{
			return value / 25.4;
		}

		internal static double InToMm(double value)
		{
			return value * 25.4;
		}

		internal static double CmToMm(double value)
		{
			return value * 10;
		}

		internal static double MmToCm(double value)
		{
			return value * 0.1;
		}

		internal static double InToCm(double value)
		{
			return value * 2.54;
		}

        #endregion Cm/In/Mm

        #region Angle to PointF
        /// <summary>
        /// If angle is negative, then transfers it to positive values. Else do nothing.
        /// </summary>
        internal static float NormalizeAngle(float angle)
        {
            // Maps any angle into [0, 360): -90 gives 270 and 450 gives 90.
            float ret = angle % 360;
            if (ret < 0f) ret = ret + 360;
            return ret;
        }
        #endregion Angle to PointF

    }
}
