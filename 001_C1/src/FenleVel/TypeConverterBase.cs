/*
 * A base for type converters that turn objects to and from strings. Subclasses supply
 * ObjFromString and StringFromObj, and this class routes string conversions to them while other
 * types go to TypeConverter's own handling.
 */
#region Using

using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;
using System.Globalization;
using C1.FenleVel.Localization;
using System.Xml.Serialization;

#endregion Using

namespace C1.FenleVel
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class TypeConverterBase : TypeConverter
    {
        protected abstract object ObjFromString(ITypeDescriptorContext context, string str);

        protected abstract string StringFromObj(ITypeDescriptorContext context, object o);

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // String is always accepted as a source, in addition to whatever the base converter
            // allows.
            return (sourceType == typeof(string) || base.CanConvertFrom(context, sourceType));
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool CanConvertTo(ITypeDescriptorContext context, Type type)
        {
            return (type == typeof(string) || base.CanConvertTo(context, type));
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Only string input reaches ObjFromString, and the culture is not passed to it.
            if (value is string)
                return ObjFromString(context, (string)value);
            else
                return base.ConvertFrom(context, culture, value);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type type)
        {
            // A null value goes to the base converter even when the target is string, so
            // StringFromObj never receives null.
            if (type == typeof(string) && value != null)
                return StringFromObj(context, value);
            else
                return base.ConvertTo(context, culture, value, type);
        }
    }
}
