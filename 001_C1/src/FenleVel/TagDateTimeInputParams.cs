/*
 * Describes a date-time input for a tag: an allowed range, a display format and an optional custom
 * format string. NS_Serialize and NS_DeserializeProp save and load these settings, AssignFrom
 * copies them, and CreateControl uses them to build a DateTimePicker. TagValueToControl loads the
 * tag's value into that picker. CheckValue tests the picker's value against the stored range, and
 * ControlValueToTag writes it back to the tag as a DateTime.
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
    public class TagDateTimeInputParams : TagInputParams
    {
        /// <summary>
        /// The default range is the full DateTime range, so by default CheckValue rejects no date.
        /// </summary>
        internal static readonly DateTime c_DefMinDate = DateTime.MinValue;
        internal static readonly DateTime c_DefMaxDate = DateTime.MaxValue;
        internal const DateTimePickerFormat c_DefFormat = DateTimePickerFormat.Long;

        [XmlAttribute("MinDate")]
        private DateTime _minDate = c_DefMinDate;
        [XmlAttribute("MaxDate")]
        private DateTime _maxDate = c_DefMaxDate;
        [XmlAttribute("Format")]
        [DefaultValue(c_DefFormat)]
        private DateTimePickerFormat _format = c_DefFormat;
        [XmlAttribute("CustomFormat")]
        private string _customFormat;

        #region Native Serialization

        /// <summary>
        /// Hides the base constant. This class's property ids are counted up from it, and
        /// NS_DeserializeProp hands any id it does not match to the base class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal new const int c_pidFirst = 1001;
        private const int c_pidMinDate = c_pidFirst + 0;
        private const int c_pidMaxDate = c_pidFirst + 1;
        private const int c_pidFormat = c_pidFirst + 2;
        private const int c_pidCustomFormat = c_pidFirst + 3;

        /// <summary>
        /// Reports whether the minimum differs from its default constant; the method below does the
        /// same for the maximum.
        /// </summary>
        [Obfuscation(Exclude = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        private bool ShouldSerializeMinDate() { return _minDate != c_DefMinDate; }
        [Obfuscation(Exclude = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        private bool ShouldSerializeMaxDate() { return _maxDate != c_DefMaxDate; }

        internal override void NS_Serialize(C1WriterBase writer)
        {
            base.NS_Serialize(writer);
            // Each date and the format are passed together with the default constant their field
            // starts with, and the custom format is written only when it is not empty.
            writer.WriteDateTimeProp(c_pidMinDate, _minDate, c_DefMinDate);
            writer.WriteDateTimeProp(c_pidMaxDate, _maxDate, c_DefMaxDate);
            writer.WriteEnumProp(c_pidFormat, (int)_format, (int)c_DefFormat);
            writer.WriteStringPropIfNotEmpty(c_pidCustomFormat, _customFormat);
        }

        internal override void NS_DeserializeProp(C1ReaderBase reader)
        {
            switch (reader.PropId)
            {
                case c_pidMinDate:
                    _minDate = reader.ReadDateTime();
                    break;

                case c_pidMaxDate:
                    _maxDate = reader.ReadDateTime();
                    break;

                case c_pidFormat:
                    _format = (DateTimePickerFormat)reader.ReadEnum();
                    break;

                case c_pidCustomFormat:
                    _customFormat = reader.ReadString();
                    break;

                default:
                    base.NS_DeserializeProp(reader);
                    break;
            }
        }

        #endregion Native Serialization

        public TagDateTimeInputParams() { }

        public TagDateTimeInputParams(DateTime minDate, DateTime maxDate, DateTimePickerFormat format, string customFormat) : this(format, customFormat)
        {
            _minDate = minDate;
            _maxDate = maxDate;
        }

        public TagDateTimeInputParams(DateTimePickerFormat format, string customFormat)
        {
            _format = format;
            _customFormat = customFormat;
        }

        /// <summary>
        /// A source of another TagInputParams type has only its base settings copied, and the
        /// date-specific fields keep their current values.
        /// </summary>
        public override void AssignFrom(TagInputParams source)
        {
            base.AssignFrom(source);
            TagDateTimeInputParams src = source as TagDateTimeInputParams;
            if (src != null)
            {
                _minDate = src._minDate;
                _maxDate = src._maxDate;
                _format = src._format;
                _customFormat = src._customFormat;
            }
        }

        public string CustomFormat
        {
            // A null custom format reads back as an empty string, so callers of the getter never
            // see null, although the field itself may still hold null.
            get { return _customFormat == null ? string.Empty : _customFormat; }
            set { _customFormat = value; }
        }

        public DateTime MinDate
        {
            get { return _minDate; }
            set { _minDate = value; }
        }

        public DateTime MaxDate
        {
            get { return _maxDate; }
            set { _maxDate = value; }
        }

        public DateTimePickerFormat Format
        {
            get { return _format; }
            set { _format = value; }
        }

        public override Control CreateControl(Tag tag, int maxWidth)
        {
            // it's hardly feasible to support item list for date-times, so just create empty control
            DateTimePicker dp = new DateTimePicker();
            // The stored range is clamped to what the picker allows. The defaults lie outside it,
            // so a MinDate of DateTime.MinValue becomes DateTimePicker.MinimumDateTime and the
            // default MaxDate becomes DateTimePicker.MaximumDateTime.
            dp.MinDate = _minDate < DateTimePicker.MinimumDateTime ? DateTimePicker.MinimumDateTime : _minDate;
            dp.MaxDate = _maxDate > DateTimePicker.MaximumDateTime ? DateTimePicker.MaximumDateTime : _maxDate;
            dp.Format = _format;
            // The picker applies CustomFormat only when Format is Custom, so a custom string
            // stored with any other format has no visible effect.
            dp.CustomFormat = _customFormat;
            // Time-only pickers get up-down buttons instead of a drop-down calendar.
            if (_format == DateTimePickerFormat.Time)
            {
                dp.ShowUpDown = true;
            }
            return dp;
        }

        public override bool CheckValue(Control control, Tag tag, ref string errorMessage)
        {
            // The check uses the stored range, not the picker's clamped bounds, so with the
            // default range every picker value passes.
            DateTime val = ((DateTimePicker)control).Value;
            if (val < _minDate || val > _maxDate)
            {
                errorMessage = string.Format(Strings.TagInputParams.InvalidValueRange, tag.LabelText, _minDate, _maxDate);
                return false;
            }
            return true;
        }

        public override void ControlValueToTag(Control control, Tag tag)
        {
            // The picker's value is stored as a DateTime, whatever type the tag declares.
            tag.Value = ((DateTimePicker)control).Value;
        }

        /// <summary>
        /// A tag value that is not a DateTime falls back to the current time, kept within the
        /// picker's range. A stored date outside the picker's range could throw here.
        /// </summary>
        public override void TagValueToControl(Control control, Tag tag)
        {
            if (tag.Value is DateTime)
            {
                ((DateTimePicker)control).Value = (DateTime)tag.Value;
            }
            else
            {
                DateTimePicker dp = (DateTimePicker)control;
                DateTime now = DateTime.Now;
                // Example: with a range that ended yesterday, now is above MaxDate, so the picker
                // is set to MaxDate instead.
                dp.Value = now < dp.MinDate ? dp.MinDate : (now > dp.MaxDate ? dp.MaxDate : now);
            }
        }
    }
}
