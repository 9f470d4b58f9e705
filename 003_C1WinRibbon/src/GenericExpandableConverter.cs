/*
 * Shows an object in the property grid as the short name of its runtime type and lets the grid
 * expand it into sub-properties, while refusing to create an object from typed text.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Generic expandable converter.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal class GenericExpandableConverter : ExpandableObjectConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			// Strings are excluded here, so a name the grid displays cannot be typed back in to
			// build an object.
			return (sourceType != typeof(string)) && base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == null)
			{
				throw new ArgumentNullException("destinationType");
			}
			if (destinationType.Equals(typeof(string)) && (value != null))
			{
				string fullName = value.GetType().ToString();
				// Everything after the last '.' is kept, so "A.B.Foo" shows as "Foo"; a name with
				// no dot is returned whole.
				int length = fullName.LastIndexOf('.');
				if (length != -1)
				{
					return fullName.Substring(length + 1);
				}
				return fullName;
			}
			// A null value ends up here even when the target type is string.
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
