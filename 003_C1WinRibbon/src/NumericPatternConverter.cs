/*
 * Turns a pattern property, stored as an int index, into display text and back, using the array a
 * subclass returns for the edited instance. -1 or any out-of-range index means "not set". The grid
 * gets a closed list made of -1 followed by every valid index. Conversion only happens when a
 * context is supplied, because the patterns depend on context.Instance.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Converter for numeric patterns like: "+n.n", "n", "-(n.n)" etc.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal abstract class NumericPatternConverter : TypeConverter
	{
		/// <summary>
		/// The returned array defines the codes: index i is code i.
		/// </summary>
		internal abstract string[] GetPatterns(ITypeDescriptorContext context);

		/// <summary>
		/// Converts string to pattern code (uses current formatting patterns).
		/// </summary>
		private static int StringToCode(string patternText, string[] patterns)
		{
			// The comparison ignores case and the first match wins, so "N$" gives the index of
			// "n$". Text that matches nothing gives -1, which is "not set".
			int result = -1;
			for (int i = 0; i < patterns.Length; i++)
			{
				if (String.Compare(patterns[i], patternText, StringComparison.OrdinalIgnoreCase) == 0)
				{
					result = i;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Converts pattern code to string (uses current formatting patterns).
		/// </summary>
		private static string CodeToString(int patternCode, string[] patterns)
		{
			// Both -1 and stale indexes, left over after the format changed to a shorter list,
			// display as PatternNotSetText.
			if ((patternCode < 0) || (patternCode >= patterns.Length))
			{
				return RibbonConst.PatternNotSetText;
			}
			return patterns[patternCode];
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type type)
		{
			if (type.Equals(typeof(string)))
			{
				return true;
			}
			return base.CanConvertFrom(context, type);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// Without a context the patterns cannot be chosen, so the base converter handles the
			// value.
			if ((context != null) && (value is string))
			{
				return StringToCode((string)value, GetPatterns(context));
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == null)
			{
				throw new ArgumentNullException("destinationType");
			}
			// The value must be a boxed int; other values go to the base converter.
			if ((destinationType == typeof(string)) && (context != null) && (value is int))
			{
				return CodeToString((int)value, GetPatterns(context));
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			// An exclusive list means only listed codes can be picked.
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			if (context != null)
			{
				string[] patterns = GetPatterns(context);
				// One extra slot holds -1 first; for example, 4 patterns give {-1, 0, 1, 2, 3}.
				int[] values = new int[patterns.Length + 1];
				values[0] = -1; // "not set"
				for (int i = 0; i < patterns.Length; i++)
				{
					values[i + 1] = i;
				}
				return new StandardValuesCollection(values);
			}
			return base.GetStandardValues(context);
		}
	}
}
