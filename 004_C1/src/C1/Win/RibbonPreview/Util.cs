/*
 * Shared helpers for the preview control: DPI scaling computed once from the display,
 * invariant-culture conversion of colors and fonts, and designer serialization checks. It also
 * holds two property-grid converters that label an object with its short type name, one of which
 * keeps properties in their descriptor order.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Drawing;

namespace C1.Win.RibbonPreview
{
	internal static class Util
	{
		static Util()
		{
			_scaleFactor = 1.0f;
			// The two device-cap readings are averaged and divided by 96, so 120 and 120 give 240
			// / 192 = 1.25. DefaultDpi is true only when both readings equal 96.
			IntPtr dc = C1.Util.Win.Win32.CreateIC("DISPLAY", IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
			int lpx = C1.Util.Win.Win32.GetDeviceCaps(dc, 88);
			int lpy = C1.Util.Win.Win32.GetDeviceCaps(dc, 90);
			C1.Util.Win.Win32.DeleteDC(dc);
			_defaultDpi = lpx == 96 && lpy == 96;
			_scaleFactor = (lpx + lpy) / (2.0f * 96);
			_tc = TypeDescriptor.GetConverter(typeof(Color));
			_tf = TypeDescriptor.GetConverter(typeof(Font));
		}

		internal static bool DefaultDpi
		{
			get { return _defaultDpi; }
		}

		/// <summary>
		/// Rounds with an offset just under one half, taken away from zero for negatives. At a
		/// factor of 1.25, 3 gives 3.75 + 0.4995, truncated to 4, while 10 gives 12.9995, truncated
		/// to 12.
		/// </summary>
		internal static int Scale(int n)
		{
			return (int)(_scaleFactor * n + (n > 0 ? 0.4995f : -0.4995f));
		}

		internal static Size SizeScale(int width, int height)
		{
			return new Size(Scale(width), Scale(height));
		}

		internal static Rectangle RectScale(int left, int top, int width, int height)
		{
			return new Rectangle(Scale(left), Scale(top), Scale(width), Scale(height));
		}

		internal static string FormatColor(Color color)
		{
			return _tc.ConvertToString(null, CultureInfo.InvariantCulture, color);
		}

		internal static Color ParseColor(string s)
		{
			return (Color)_tc.ConvertFromString(null, CultureInfo.InvariantCulture, s);
		}

		internal static string FormatFont(Font font)
		{
			return _tf.ConvertToString(null, CultureInfo.InvariantCulture, font);
		}

		internal static Font ParseFont(string s)
		{
			return (Font)_tf.ConvertFromString(null, CultureInfo.InvariantCulture, s);
		}

		internal static Color MakeOpaque(Color color)
		{
			if (color.A < 255) color = Color.FromArgb(255, color);
			return color;
		}

		/// <summary>
		/// Returns true as soon as any property not marked hidden reports a value that differs from
		/// its default. This lets a parent skip serializing a sub-object left at its defaults.
		/// </summary>
		internal static bool ShouldSerializeObject(object obj)
		{
			PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(obj);
			foreach (PropertyDescriptor pd in pdc)
				if (pd.SerializationVisibility != DesignerSerializationVisibility.Hidden && pd.ShouldSerializeValue(obj))
					return true;
			return false;
		}

		/// <summary>
		/// Returns false at once when the lengths differ. The loop reads eight bytes per step, so
		/// it expects a length that is a multiple of eight.
		/// </summary>
		internal static bool SameSignature(byte[] arr, byte[] src)
		{
			const int INC = 8;

			if (arr.Length != src.Length) return false;
			for (int i = 0; i < arr.Length; i += INC)
			{
				if (arr[i] != src[i] || arr[i + 1] != src[i + 1] || arr[i + 2] != src[i + 2]
					|| arr[i + 3] != src[i + 3] || arr[i + 4] != src[i + 4] || arr[i + 5] != src[i + 5]
					|| arr[i + 6] != src[i + 6] || arr[i + 7] != src[i + 7])
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Always throws, whatever the arguments; the bound check is left to the caller, and the
		/// message is built from the value, the property name and the bound.
		/// </summary>
		internal static void ConstraintGE(string propertyName, int value, int minValue)
		{
			throw new ArgumentException(string.Format(Win.RibbonPreview.Localization.Strings.MiscStrings.MustBeGreaterOrEqual, value, propertyName, minValue), propertyName);
		}

		internal static void ConstraintLE(string propertyName, int value, int maxValue)
		{
			throw new ArgumentException(string.Format(Win.RibbonPreview.Localization.Strings.MiscStrings.MustBeLessOrEqual, value, propertyName, maxValue), propertyName);
		}

		static float _scaleFactor;
		static bool _defaultDpi;
		static TypeConverter _tc;
		static TypeConverter _tf;
	}

	[SmartAssembly.Attributes.DoNotObfuscateType]
	[System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
	internal class GenericExpandableConverter : ExpandableObjectConverter
	{
		/// <summary>
		/// For string conversion of a non-null value, returns the text after the last dot of the
		/// type name, so a ButtonPreviewElement shows without its namespace.
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == null)
				throw new ArgumentNullException("destinationType");
			if (destinationType.Equals(typeof(string)) && value != null)
			{
				string v = value.GetType().ToString();
				return v.Substring(v.LastIndexOf('.') + 1);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	[System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
	internal class UnsortedExpandableConverter : TypeConverter
	{
		/// <summary>
		/// Sorting by the names in the order they were returned keeps that order, instead of the
		/// alphabetical order a property grid would otherwise show.
		/// </summary>
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			PropertyDescriptorCollection res = TypeDescriptor.GetProperties(value, attributes);
			int cnt = res.Count;
			string[] names = new string[cnt];
			for (int i = 0; i < cnt; names[i] = res[i].Name, i++) ;
			return res.Sort(names);
		}

		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == null)
				throw new ArgumentNullException("destinationType");
			if (destinationType.Equals(typeof(string)) && value != null)
			{
				string v = value.GetType().ToString();
				return v.Substring(v.LastIndexOf('.') + 1);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
