/*
 * Describes a numeric input for a tag: the minimum, maximum, increment and decimal places of a
 * NumericUpDown. NS_Serialize and NS_DeserializeProp save and load these settings, AssignFrom
 * copies them, and CreateControl applies them. TagValueToControl loads a number clamped to the
 * control's range. CheckValue tests the control's value against the stored range, and
 * ControlValueToTag converts the decimal back to a numeric type chosen from the tag.
 */
#region Using

using System;
using System.ComponentModel;
using System.Reflection;
using C1.FenleVel.Localization;
using C1.FenleVel.NativeSerialization;
using System.Windows.Forms;
using System.Xml.Serialization;

#endregion Using

namespace C1.FenleVel
{
    public class TagNumericInputParams : TagInputParams
    {
        /// <summary>
        /// The default bounds have all 96 magnitude bits set with scale 0. These are the most
        /// negative and the most positive decimal values, so by default the range is the whole
        /// decimal range.
        /// </summary>
        internal static readonly decimal c_DefMinimum = new decimal(-1, -1, -1, true, 0);
        internal static readonly decimal c_DefMaximum = new decimal(-1, -1, -1, false, 0);
        internal static readonly decimal c_DefIncrement = decimal.One;
        /// <summary>
        /// By default the control shows whole numbers and steps by one.
        /// </summary>
        internal const int c_DefDecimalPlaces = 0;

        [XmlAttribute("MinValue")]
        private decimal _minimum = c_DefMinimum;
        [XmlAttribute("MaxValue")]
        private decimal _maximum = c_DefMaximum;
        [XmlAttribute("Increment")]
        private decimal _increment = c_DefIncrement;
        [XmlAttribute("DecimalPlaces")]
        [DefaultValue(c_DefDecimalPlaces)]
        private int _decimalPlaces = c_DefDecimalPlaces;

        #region Native Serialization

        /// <summary>
        /// Hides the base constant. This class's ids count up from it, and unknown ids go to the
        /// base NS_DeserializeProp.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal new const int c_pidFirst = 1001;
        private const int c_pidMinimum = c_pidFirst + 0;
        private const int c_pidMaximum = c_pidFirst + 1;
        private const int c_pidIncrement = c_pidFirst + 2;
        private const int c_pidDecimalPlaces = c_pidFirst + 3;

        /// <summary>
        /// These three methods report whether a field differs from its default constant; the
        /// decimal places field carries a DefaultValue attribute instead.
        /// </summary>
        [Obfuscation(Exclude = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        private bool ShouldSerializeMinimum() { return _minimum != c_DefMinimum; }
        [Obfuscation(Exclude = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        private bool ShouldSerializeMaximum() { return _maximum != c_DefMaximum; }
        [Obfuscation(Exclude = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        private bool ShouldSerializeIncrement() { return _increment != c_DefIncrement; }

        internal override void NS_Serialize(C1WriterBase writer)
        {
            base.NS_Serialize(writer);
            // Each value is passed to the writer together with its default constant.
            writer.WriteDecimalProp(c_pidMinimum, _minimum, c_DefMinimum);
            writer.WriteDecimalProp(c_pidMaximum, _maximum, c_DefMaximum);
            writer.WriteDecimalProp(c_pidIncrement, _increment, c_DefIncrement);
            writer.WriteIntProp(c_pidDecimalPlaces, _decimalPlaces, c_DefDecimalPlaces);
        }

        internal override void NS_DeserializeProp(C1ReaderBase reader)
        {
            switch (reader.PropId)
            {
                case c_pidMinimum:
                    _minimum = reader.ReadDecimal();
                    break;

                case c_pidMaximum:
                    _maximum = reader.ReadDecimal();
                    break;

                case c_pidIncrement:
                    _increment = reader.ReadDecimal();
                    break;

                case c_pidDecimalPlaces:
                    _decimalPlaces = reader.ReadInt();
                    break;

                default:
                    base.NS_DeserializeProp(reader);
                    break;
            }
        }

        #endregion Native Serialization

        public TagNumericInputParams() { }

        /// <summary>
        /// Values are stored as given, with no checks on their order or sign.
        /// </summary>
        public TagNumericInputParams(decimal minimum, decimal maximum, decimal increment, int decimalPlaces)
        {
            _minimum = minimum;
            _maximum = maximum;
            _increment = increment;
            _decimalPlaces = decimalPlaces;
        }

        public override void AssignFrom(TagInputParams source)
        {
            base.AssignFrom(source);
            // A source of another type copies only the base settings.
            TagNumericInputParams src = source as TagNumericInputParams;
            if (src != null)
            {
                _minimum = src._minimum;
                _maximum = src._maximum;
                _increment = src._increment;
                _decimalPlaces = src._decimalPlaces;
            }
        }

        public decimal Minimum
        {
            get { return _minimum; }
            set { _minimum = value; }
        }

        public decimal Maximum
        {
            get { return _maximum; }
            set { _maximum = value; }
        }

        public decimal Increment
        {
            get { return _increment; }
            set { _increment = value; }
        }

        public int DecimalPlaces
        {
            get { return _decimalPlaces; }
            set { _decimalPlaces = value; }
        }

        public override Control CreateControl(Tag tag, int maxWidth)
        {
            // it's hardly feasible to support item list for numbers, so just create empty control
            NumericUpDown nd = new NumericUpDown();
            nd.Minimum = _minimum;
            nd.Maximum = _maximum;
            nd.Increment = _increment;
            nd.DecimalPlaces = _decimalPlaces;
            return nd;
        }

        public override bool CheckValue(Control control, Tag tag, ref string errorMessage)
        {
            // The value is compared with the stored bounds. For example, with Minimum 0 and
            // Maximum 10, a value of 12 fails, and the message names the label and both bounds.
            decimal val = ((NumericUpDown)control).Value;
            if (val < _minimum || val > _maximum)
            {
                errorMessage = string.Format(Strings.TagInputParams.InvalidValueRange, tag.LabelText, _minimum, _maximum);
                return false;
            }
            return true;
        }

        /// <summary>
        /// For an untyped tag the target type is inferred: null gives decimal, integral values give
        /// long, and floating values give decimal, so the tag's own type is never kept. Any other
        /// value type falls through to the decimal branch. A typed tag is converted to its declared
        /// type.
        /// </summary>
        public override void ControlValueToTag(Control control, Tag tag)
        {
            // The target type is settled first, from the declared Type or else from the current
            // value, and the conversion chain below then runs on it.
            Type type = null;
            if (tag.Type == null)
            {
                if (tag.Value == null)
                {
                    type = typeof(decimal);
                }
                else
                {
                    // keep integral types as long and all floating point in decimal
                    type = tag.Value.GetType();
                    // Integral values of any size, ulong included, are mapped to long, so an
                    // untyped tag holding an int or a ulong is stored back as a long.
                    if (type == typeof(byte) || type == typeof(sbyte) ||
                        type == typeof(short) || type == typeof(ushort) ||
                        type == typeof(int) || type == typeof(uint) ||
                        type == typeof(long) || type == typeof(ulong))
                    {
                        type = typeof(long);
                    }
                    else if (type == typeof(float) || type == typeof(double) || type == typeof(decimal))
                    {
                        type = typeof(decimal);
                    }
                }
            }
            else
            {
                type = tag.Type;
            }
            // The decimal is converted explicitly. Integral targets drop the fraction toward zero,
            // so 7.9 in an int tag becomes 7, and a value outside the target's range throws
            // OverflowException.
            decimal val = ((NumericUpDown)control).Value;
            if (type == typeof(byte))
            {
                tag.Value = (byte)val;
            }
            else if (type == typeof(sbyte))
            {
                tag.Value = (sbyte)val;
            }
            else if (type == typeof(short))
            {
                tag.Value = (short)val;
            }
            else if (type == typeof(ushort))
            {
                tag.Value = (ushort)val;
            }
            else if (type == typeof(int))
            {
                tag.Value = (int)val;
            }
            else if (type == typeof(uint))
            {
                tag.Value = (uint)val;
            }
            else if (type == typeof(long))
            {
                // Untyped tags that held an integral value arrive here. For example, an int 5
                // edited to 8 comes back as the long 8.
                tag.Value = (long)val;
            }
            else if (type == typeof(ulong))
            {
                tag.Value = (ulong)val;
            }
            else if (type == typeof(float))
            {
                // float and double may not hold the decimal exactly, so they keep the nearest
                // value they can represent.
                tag.Value = (float)val;
            }
            else if (type == typeof(double))
            {
                tag.Value = (double)val;
            }
            else
            {
                // decimal, and any type not listed above, stores the decimal itself.
                tag.Value = val;
            }
        }

        /// <summary>
        /// Anything that is not a number shows Minimum. A value outside the control's range is
        /// clamped to it.
        /// </summary>
        public override void TagValueToControl(Control control, Tag tag)
        {
            // Example: with a control range of 0 to 100, a stored 250 shows as 100 and a stored -5
            // shows as 0.
            if (Utils.IsNumber(tag.Value))
            {
                ((NumericUpDown)control).Value = Math.Min(Math.Max((decimal)Utils.AsNumber(tag.Value), ((NumericUpDown)control).Minimum), ((NumericUpDown)control).Maximum);
            }
            else
            {
                ((NumericUpDown)control).Value = _minimum;
            }
        }
    }
}
