using System;
using System.ComponentModel;
using System.Globalization;

namespace C1.BarCode
{
	/// <summary>
	/// Base of the option converters: the options expand in the property grid and are rebuilt
	/// from the text their ToString writes.
	/// </summary>
	internal abstract class TypeConverterBase : ExpandableObjectConverter
	{
		protected abstract object ConvertFromStringImpl(ITypeDescriptorContext context, CultureInfo culture, object value);

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
			{
				return ConvertFromStringImpl(context, culture, value);
			}
			return base.ConvertFrom(context, culture, value);
		}
	}
}
