using System;
using System.Reflection;
using System.ComponentModel;
using System.Globalization;
using SmartAssembly.Attributes;

namespace C1.Win.SplitContainer.Design
{
	/// <summary>
	/// Provides a type converter to convert a generic class to and from various other representations.
	/// </summary>
	[DoNotObfuscateType]
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	internal class GenericExpandableConverter : ExpandableObjectConverter
	{
		/// <summary>
		/// String input is refused, so the grid shows the value as read-only text that can only be
		/// expanded.
		/// </summary>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) 
		{
			if (sourceType == typeof(string)) 
				return false;
			else
				return base.CanConvertFrom(context, sourceType);
		}

		/// <summary>
		/// Converts the specified <paramref name="value">value</paramref> to a string representation
		/// for the specified <paramref name="destinationType">destination type</paramref>.
		/// The current <paramref name="culture">culture</paramref> can be taken into account during the conversion.
		/// </summary>
		/// <param name="context">Describes the context information of a type.</param>
		/// <param name="culture">The current culture.</param>
		/// <param name="value">The value to convert.</param>
		/// <param name="destinationType">The destination type.</param>
		/// <returns>The converted value or <b>null</b> reference.</returns>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == null)
			{
				throw new ArgumentNullException("destinationType");
			}

			// Shows the short type name; for example "A.B.Foo" becomes "Foo".
			if ((destinationType.Equals(typeof(string))) && (value != null))
			{
				string s = value.GetType().ToString();
				int i = s.LastIndexOf('.');
				if (i != -1)
					return s.Substring(i + 1);
				return s;
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
