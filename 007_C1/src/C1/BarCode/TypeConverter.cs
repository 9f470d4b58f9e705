/*
 * Type converters for the barcode option classes, used when those options are edited or persisted
 * as text. Each ConvertFromStringImpl turns a string back into an options object: most hand the
 * whole text to the options class's string constructor, while the GS1 composite converter parses
 * its two keys here. PDF417, MicroPDF417, QRCode, MicroQRCode and DataMatrix also return true from
 * GetCreateInstanceSupported and rebuild a whole new options object from a property dictionary in
 * CreateInstance. GetProperties exposes sub-properties through TypeDescriptor, some in a fixed
 * display order.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;

namespace C1.BarCode
{
    // PDF417.
    internal class PDF417Converter : TypeConverterBase
    {
        protected override object ConvertFromStringImpl(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // The text is expected in the "Key=value, Key=value" form that the options class's
            // ToString writes.
            return new PDF417Options(value.ToString());
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context,
                                                                     object value, Attribute[] attributes)
        {
            // Sort with a name list puts these four properties first, in this order, and the
            // remaining ones after them sorted by name.
            return TypeDescriptor.GetProperties(value).Sort(new string[] {
                "Column",
                "Row",
                "ErrorLevel",
                "Type" });
        }

        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            // Returning true makes a property grid build a fresh object through CreateInstance
            // whenever a sub-property changes, instead of changing the existing one in place.
            return true;
        }

        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            // Each dictionary entry is cast directly to the property's type, so an entry holding
            // another type throws here. A missing value-type entry (a null unboxed to int) throws
            // as well.
            return new PDF417Options()
            {
                ErrorLevel = (int)propertyValues["ErrorLevel"],
                Column = (int)propertyValues["Column"],
                Row = (int)propertyValues["Row"],
                Type = (PDF417Type)propertyValues["Type"],
                Encoding = (System.Text.Encoding)propertyValues["Encoding"],
            };
        }
    }

    // MicroPDF417
    internal class MicroPDF417OptionsConverter : TypeConverterBase
    {
        protected override object ConvertFromStringImpl(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // The string constructor splits on commas and reads the text after "Key=" for each
            // piece. For " FileID=5", FileID is found at index 1, so parsing starts at 1 + 6 + 1 =
            // 8 and yields 5.
            return new MicroPDF417Options(value.ToString());
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context,
                                                                     object value,
                                                                     Attribute[] attributes)
        {
            // No order is imposed here, so the properties appear in the order TypeDescriptor
            // returns them.
            return TypeDescriptor.GetProperties(value);
        }

        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            // Values go through the public setters, which check ranges: FileID 0 to 899,
            // SegmentCount 0 to 99999 and SegmentIndex 0 to 99998. An out-of-range entry therefore
            // throws BarCodeException while the new instance is being built.
            return new MicroPDF417Options()
            {
                CompactionMode = (MicroPDF417SymbolCompactionMode)propertyValues["CompactionMode"],
                FileID = (int)propertyValues["FileID"],
                SegmentCount = (int)propertyValues["SegmentCount"],
                SegmentIndex = (int)propertyValues["SegmentIndex"],
                Version = (MicroPDF417SymbolVersion)propertyValues["Version"],
                Encoding = (System.Text.Encoding)propertyValues["Encoding"],
            };
        }
    }

    // QRCode
    internal class QRCodeConverter : TypeConverterBase
    {
        protected override object ConvertFromStringImpl(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return new QRCodeOptions(value.ToString());
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context,
                                                                     object value,
                                                                     Attribute[] attributes)
        {
            return TypeDescriptor.GetProperties(value).Sort(new string[] {
                "Model",
                "ErrorLevel",
                "Version",
                "Mask",
                "Connection",
                "ConnectionNumber" });
        }

        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            // All six values are copied through the setters in this order, each one unboxed to its
            // property type.
            return new QRCodeOptions()
            {
                Model = (QRCodeModel) propertyValues["Model"],
                ErrorLevel = (QRCodeErrorLevel) propertyValues["ErrorLevel"],
                Version = (int) propertyValues["Version"],
                Mask = (QRCodeMask) propertyValues["Mask"],
                Connection = (bool) propertyValues["Connection"],
                ConnectionNumber = (int) propertyValues["ConnectionNumber"],
            };
        }
    }

    // MicroQRCode
    internal class MicroQRCodeConverter : TypeConverterBase
    {
        protected override object ConvertFromStringImpl(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return new MicroQRCodeOptions(value.ToString());
        }

        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            // The requested error level is adjusted against the version by comparing enum names as
            // text. Every test reads the original dictionary entry, not errlevel, so the three
            // rules below don't feed into each other.
            var errlevel = (MicroQRCodeErrorLevel)propertyValues["ErrorLevel"];
            // if version==m1, errorlevel = none, 
            if (propertyValues["Version"].ToString() == "M1")
            {
                // For example, Version M1 with ErrorLevel L ends as None.
                errlevel = MicroQRCodeErrorLevel.None;
            }
            // if version == m2 or m3 and errorlevel==Q, errorlevel = L
            if (propertyValues["Version"].ToString() == "M2" || propertyValues["Version"].ToString() == "M3")
            {
                // For example, M3 with Q becomes L, while a version not named here, such as M4,
                // keeps Q.
                if (propertyValues["ErrorLevel"].ToString() == "Q")
                {
                    errlevel = MicroQRCodeErrorLevel.L;
                }
            }
            // if version != m1, if it is none,it should be L
            if (propertyValues["Version"].ToString() != "M1" && propertyValues["ErrorLevel"].ToString() == "None")
            {
                // This also catches M2 or M3 with None, which the Q rule above leaves untouched.
                errlevel = MicroQRCodeErrorLevel.L;
            }

            // The adjusted level is passed in rather than the dictionary's value, so the new
            // object never receives a pairing that these three rules replace.
            return new MicroQRCodeOptions()
            {
                ErrorLevel = errlevel,
                Version = (MicroQRVersion)propertyValues["Version"],
                Mask = (MicroQRCodeMask)propertyValues["Mask"],
                EncodingCodePage = (int)propertyValues["EncodingCodePage"]
            };
        }
    }

    // DataMatrix
    internal class DataMatrixConverter : TypeConverterBase
    {
        protected override object ConvertFromStringImpl(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return new DataMatrixOptions(value.ToString());
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context,
                                                                     object value,
                                                                     Attribute[] attributes)
        {
            // Seven properties are ordered first, so ECC settings come before the
            // structured-append settings.
            return TypeDescriptor.GetProperties(value).Sort(new string[] {
                "EccMode",
                "Ecc200SymbolSize",
                "Ecc200EncodingMode",
                "Ecc000_140SymbolSize",
                "StructuredAppend",
                "StructureNumber",
                "FileIdentifier" });
        }

        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            // FileIdentifier must be boxed as a byte, because unboxing a boxed int straight to
            // byte throws InvalidCastException.
            return new DataMatrixOptions()
            {
                EccMode = (DataMatrixEccMode)propertyValues["EccMode"],
                Ecc200SymbolSize = (DataMatrixEcc200SymbolSize)propertyValues["Ecc200SymbolSize"],
                Ecc200EncodingMode = (DataMatrixEcc200EncodingMode)propertyValues["Ecc200EncodingMode"],
                Ecc000_140SymbolSize = (DataMatrixEcc000_140SymbolSize)propertyValues["Ecc000_140SymbolSize"],
                StructuredAppend = (bool)propertyValues["StructuredAppend"],
                StructureNumber = (int)propertyValues["StructureNumber"],
                FileIdentifier = (byte)propertyValues["FileIdentifier"],
                Encoding = (System.Text.Encoding)propertyValues["Encoding"],
            };
        }
    }
}

namespace C1.BarCode
{
    // Code49
    internal class Code49Converter : TypeConverterBase
    {
        protected override object ConvertFromStringImpl(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // These four converters handle only string conversion; each passes the text to its
            // options class's string constructor.
            return new Code49Options(value.ToString());
        }
    }

    // EAN128FNC1
    internal class Code128Converter : TypeConverterBase
    {
        protected override object ConvertFromStringImpl(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Despite the converter's name, it builds Ean128Fnc1Options.
            return new Ean128Fnc1Options(value.ToString());
        }
    }

    // MaxiCode
    internal class MaxiCodeConverter : TypeConverterBase
    {
        protected override object ConvertFromStringImpl(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return new MaxiCodeOptions(value.ToString());
        }
    }

    // RSS Expanded Stacked
    internal class RssExpandedStackedConverter : TypeConverterBase
    {
        protected override object ConvertFromStringImpl(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return new RssExpandedStackedOptions(value.ToString());
        }
    }

    // GS1 Composite: reads the "Type=..., Value=..." text that GS1CompositeOptions.ToString writes.
    internal class GS1CompositeOptionsConverter : TypeConverterBase
    {
        /// <summary>
        /// For example, with "Type=T, Value=abc" the first comma is at 6, so name is
        /// text.Substring(5, 1) = "T". The remainder is ", Value=abc", which gives data "abc".
        /// </summary>
        protected override object ConvertFromStringImpl(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            GS1CompositeType type = GS1CompositeType.None;
            string data = string.Empty;
            string text = value.ToString();
            string typeKey = "Type=";
            string valueKey = ", Value=";
            // The match is case-sensitive, and Type must come first, as ToString writes it.
            if (text.StartsWith(typeKey))
            {
                int end = text.IndexOf(',');
                // Only the first comma ends the type name, so commas later in the data stay part
                // of Value.
                string name = end < 0 ? text.Substring(typeKey.Length) : text.Substring(typeKey.Length, end - typeKey.Length);
                // Enum.Parse throws ArgumentException for a name that is not a GS1CompositeType
                // member.
                type = (GS1CompositeType)Enum.Parse(typeof(GS1CompositeType), name.Trim());
                // With "Type=T" and no comma, the rest is empty, so Value stays empty.
                text = end < 0 ? string.Empty : text.Substring(end);
            }
            else
            {
                // Text without a leading Type gets ", " prepended, so "Value=abc" still matches
                // valueKey and yields "abc". An empty string becomes ", ", which matches nothing,
                // and both parts keep their defaults.
                text = ", " + text;
            }
            if (text.StartsWith(valueKey))
            {
                data = text.Substring(valueKey.Length);
            }
            // The internal constructor sets the fields directly and raises no change notification.
            return new GS1CompositeOptions(type, data);
        }
    }
}
