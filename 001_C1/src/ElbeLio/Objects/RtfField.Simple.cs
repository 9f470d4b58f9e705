/*
 * Defines the concrete RTF field kinds. Each one reports its field keyword through UniqueName and
 * holds one default value: a number, a count, a date, a path or a page index. ValueText converts
 * that value to and from text, and Value exposes it as an object. RTF reading and writing is
 * handed to RtfSimpleField, and Reset restores each field's starting value after the base reset.
 * Date, time and word-count fields add a picture switch to the field name only when a format was
 * set explicitly. PAGEREF and TOC keep switch/value pairs in a Parameters dictionary, which the
 * static ReadParameters and WriteParameters on RtfTocField convert from and to instruction text.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Text;
using System.IO;

using System.Collections.Generic;

namespace C1.ElbeLio.Objects
{
    /// <summary>
    /// Numeric field whose value is a plain int. RtfSequenceField and RtfPageField derive from it
    /// and share its storage and text conversion.
    /// </summary>
    internal class RtfNumField : RtfSimpleField
    {
        /// <summary>
        /// Written directly by RtfPageField, which starts it at 1 instead of 0.
        /// </summary>
        internal int _value;

        public RtfNumField()
        {
        }

        internal RtfNumField(RtfObject owner)
            : base(owner)
        {
        }

        internal override void Read(RtfReader reader)
        {
            base.Read(reader);
        }

        internal override void Write(RtfWriter writer)
        {
            base.Write(writer);
        }

        internal override void Read(XmlReader reader)
        {
        }

        internal override void Write(XmlWriter writer)
        {
        }

        internal override void Read(TextReader reader)
        {
        }

        internal override void Write(TextWriter writer)
        {
        }

        internal override void Reset()
        {
            base.Reset();
            // Zero is the starting value here. RtfPageField.Reset runs this first and then
            // overwrites it with 1.
            _value = 0;
        }

        public override string UniqueName
        {
            get { return "AUTONUM"; }
        }

        public override string ValueText
        {
            get { return _value.ToString(); }
            // Convert.ToInt32 turns "12" into 12, returns 0 for null and throws FormatException
            // for non-numeric text such as "x".
            set { _value = Convert.ToInt32(value); }
        }

        public override object Value
        {
            get { return _value; }
        }
    }

    /// <summary>
    /// Differs from RtfNumField only in its keyword; it keeps the same int storage, parsing and
    /// Reset to zero.
    /// </summary>
    internal class RtfSequenceField : RtfNumField
    {
        public RtfSequenceField()
        {
        }

        internal RtfSequenceField(RtfObject owner)
            : base(owner)
        {
        }

        public override string UniqueName
        {
            get { return "SEQ"; }
        }
    }

    internal class RtfPageField : RtfNumField
    {
        public RtfPageField()
        {
            // Page numbering starts at 1, so both constructors and Reset replace the base value of
            // zero.
            _value = 1;
        }

        internal RtfPageField(RtfObject owner)
            : base(owner)
        {
            _value = 1;
        }

        /// <summary>
        /// Gets / Sets the number 
        /// (used when the field can returns negative value)
        /// </summary>
        internal int DefaultIndex
        {
            // A negative stored value reads back as 1 (-3 gives 1), while zero and positive values
            // pass through unchanged. ValueText and Value below read _value directly, so they
            // still show the raw number.
            get { return _value < 0 ? 1 : _value; }
            set { _value = value; }
        }

        internal override void Reset()
        {
            base.Reset();
            _value = 1;
        }

        public override string UniqueName
        {
            get { return "PAGE"; }
        }

        public override string ValueText
        {
            get { return _value.ToString(); }
            set { _value = Convert.ToInt32(value); }
        }

        public override object Value
        {
            get { return _value; }
        }
    }

    /// <summary>
    /// Page-count field. Unlike the page field, it derives straight from RtfSimpleField and keeps
    /// its own private counter, which starts at 1.
    /// </summary>
    internal class RtfNumPagesField : RtfSimpleField
    {
        private int _count;

        public RtfNumPagesField()
        {
            _count = 1;
        }

        internal RtfNumPagesField(RtfObject owner)
            : base(owner)
        {
            _count = 1;
        }

        internal int DefaultCount
        {
            // Clamps negatives to 1, so -2 gives 1. ValueText and Value both go through this
            // getter, so neither ever reports a negative count.
            get { return _count < 0 ? 1 : _count; }
            set { _count = value; }
        }

        internal override void Read(RtfReader reader)
        {
            base.Read(reader);
        }

        internal override void Write(RtfWriter writer)
        {
            base.Write(writer);
        }

        internal override void Read(XmlReader reader)
        {
        }

        internal override void Write(XmlWriter writer)
        {
        }

        internal override void Read(TextReader reader)
        {
        }

        internal override void Write(TextWriter writer)
        {
        }

        internal override void Reset()
        {
            base.Reset();
            _count = 1;
        }

        public override string UniqueName
        {
            get { return "NUMPAGES"; }
        }

        public override string ValueText
        {
            get { return DefaultCount.ToString(); }
            // Stores the raw parsed number, so assigning "-5" is accepted and later reads back as
            // 1.
            set { _count = Convert.ToInt32(value); }
        }

        public override object Value
        {
            get { return DefaultCount; }
        }
    }

    /// <summary>
    /// Word-count field with the same clamping and defaults as RtfNumPagesField, plus a
    /// numeric-picture switch taken from Format.
    /// </summary>
    internal class RtfNumWordsField : RtfSimpleField
    {
        private int _count;

        public RtfNumWordsField()
        {
            _count = 1;
        }

        internal RtfNumWordsField(RtfObject owner)
            : base(owner)
        {
            _count = 1;
        }

        internal int DefaultCount
        {
            get { return _count < 0 ? 1 : _count; }
            set { _count = value; }
        }

        internal override void Read(RtfReader reader)
        {
            base.Read(reader);
        }

        internal override void Write(RtfWriter writer)
        {
            base.Write(writer);
        }

        internal override void Read(XmlReader reader)
        {
        }

        internal override void Write(XmlWriter writer)
        {
        }

        internal override void Read(TextReader reader)
        {
        }

        internal override void Write(TextWriter writer)
        {
        }

        internal override void Reset()
        {
            base.Reset();
            _count = 1;
        }

        public override string UniqueName
        {
            get { return "NUMWORDS"; }
        }

        public override string ValueText
        {
            get { return DefaultCount.ToString(); }
            set { _count = Convert.ToInt32(value); }
        }

        public override object Value
        {
            get { return DefaultCount; }
        }

        internal override string Format
        {
            // The fallback "0" applies only when Format is read. AppendName tests base.Format
            // directly, so the fallback never reaches the field instruction.
            get { return (base.Format != string.Empty) ? base.Format : "0"; }
            set { base.Format = value; }
        }

        internal override string AppendName
        {
            get
            {
                // Without an explicit format, no switch is appended. With Format "#,##0" the
                // result is a space, \#, a space and "#,##0" in quotes.
                if (base.Format == string.Empty)
                    return string.Empty;

                StringBuilder sb = new StringBuilder();
                sb.Append(" \\# ").Append('\"').Append(base.Format).Append('\"');
                return sb.ToString();
            }
        }
    }

    /// <summary>
    /// Date field that stores a full DateTime but exposes only its date part through Value.
    /// </summary>
    internal class RtfDateField : RtfSimpleField
    {
        private DateTime _dt;

        public RtfDateField()
        {
            // The default is the clock reading at construction, and Reset reads the clock again,
            // so the default depends on when either runs.
            _dt = DateTime.Now;
        }

        internal RtfDateField(RtfObject owner)
            : base(owner)
        {
            _dt = DateTime.Now;
        }

        internal DateTime DefaultDate
        {
            get { return _dt; }
            set { _dt = value; }
        }

        internal override void Read(RtfReader reader)
        {
            base.Read(reader);
        }

        internal override void Write(RtfWriter writer)
        {
            base.Write(writer);
        }

        internal override void Read(XmlReader reader)
        {
        }

        internal override void Write(XmlWriter writer)
        {
        }

        internal override void Read(TextReader reader)
        {
        }

        internal override void Write(TextWriter writer)
        {
        }

        internal override void Reset()
        {
            base.Reset();
            _dt = DateTime.Now;
        }

        public override string UniqueName
        {
            get { return "DATE"; }
        }

        public override string ValueText
        {
            // Formats with the invariant culture. Under the default pattern, the output is day,
            // month and four-digit year without leading zeros, whatever the machine's locale.
            get { return DefaultDate.ToString(Format, System.Globalization.DateTimeFormatInfo.InvariantInfo); }
            set
            {
                // Parsing tries three steps in order: first the field's Format with invariant
                // rules, then the current culture's short date pattern, and finally storing the
                // current time. Invalid or null text therefore never escapes the setter as an
                // exception.
                try
                {
                    _dt = DateTime.ParseExact(value, Format, System.Globalization.DateTimeFormatInfo.InvariantInfo);
                }
                catch
                {
                    try
                    {
                        _dt = DateTime.ParseExact(value, CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern, System.Globalization.DateTimeFormatInfo.CurrentInfo);
                    }
                    catch
                    {
                        _dt = DateTime.Now;
                    }
                }
            }
        }

        public override object Value
        {
            // The Date property drops the time of day. ValueText still formats the whole stored
            // moment, which matters if a custom Format includes hours.
            get { return _dt.Date; }
        }

        internal override string Format
        {
            // The default pattern puts the day before the month and omits leading zeros.
            // AppendName ignores this default.
            get { return (base.Format != "") ? base.Format : "d/M/yyyy"; }
            set { base.Format = value; }
        }

        internal override string AppendName
        {
            get
            {
                if (base.Format == string.Empty)
                    return string.Empty;

                StringBuilder sb = new StringBuilder();
                // An explicit format becomes a quoted \@ switch after a leading space. For
                // example, Format "dd.MM.yyyy" yields \@ "dd.MM.yyyy".
                sb.Append(" \\@ ").Append('\"').Append(base.Format).Append('\"');
                return sb.ToString();
            }
        }
    }

    /// <summary>
    /// Time field with the same storage and three-step parsing as RtfDateField, but it uses the
    /// short time pattern and a default of HH:mm.
    /// </summary>
    internal class RtfTimeField : RtfSimpleField
    {
        private DateTime _dt;

        public RtfTimeField()
        {
            _dt = DateTime.Now;
        }

        internal RtfTimeField(RtfObject owner)
            : base(owner)
        {
            _dt = DateTime.Now;
        }

        internal DateTime DefaultTime
        {
            get { return _dt; }
            set { _dt = value; }
        }

        internal override void Read(RtfReader reader)
        {
            base.Read(reader);
        }

        internal override void Write(RtfWriter writer)
        {
            base.Write(writer);
        }

        internal override void Read(XmlReader reader)
        {
        }

        internal override void Write(XmlWriter writer)
        {
        }

        internal override void Read(TextReader reader)
        {
        }

        internal override void Write(TextWriter writer)
        {
        }

        internal override void Reset()
        {
            base.Reset();
            _dt = DateTime.Now;
        }

        public override string UniqueName
        {
            get { return "TIME"; }
        }

        public override string ValueText
        {
            // Under the default HH:mm, a moment at five past nine in the evening prints as
            // "21:05", in 24-hour form with leading zeros.
            get { return DefaultTime.ToString(Format, System.Globalization.DateTimeFormatInfo.InvariantInfo); }
            set
            {
                try
                {
                    _dt = DateTime.ParseExact(value, Format, System.Globalization.DateTimeFormatInfo.InvariantInfo);
                }
                catch
                {
                    try
                    {
                        // This second attempt uses the current culture's short time pattern, so
                        // text typed in the local clock style can still be read.
                        _dt = DateTime.ParseExact(value, CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern, System.Globalization.DateTimeFormatInfo.CurrentInfo);
                    }
                    catch
                    {
                        _dt = DateTime.Now;
                    }
                }
            }
        }

        public override object Value
        {
            // Value returns the whole stored moment, keeping its time of day.
            get { return _dt; }
        }

        internal override string Format
        {
            // The default is a 24-hour clock with minutes. AppendName adds a switch only for a
            // format that was set explicitly.
            get { return (base.Format != "") ? base.Format : "HH:mm"; }
            set { base.Format = value; }
        }

        internal override string AppendName
        {
            get
            {
                if (base.Format == "")
                    return "";

                StringBuilder sb = new StringBuilder();
                sb.Append(" \\@ ").Append('\"').Append(base.Format).Append('\"');
                return sb.ToString();
            }
        }
    }

    /// <summary>
    /// File-name field holding a path string, which starts empty and is stored exactly as assigned.
    /// </summary>
    internal class RtfFileNameField : RtfSimpleField
    {
        private string _path;

        public RtfFileNameField()
        {
            _path = string.Empty;
        }

        internal RtfFileNameField(RtfObject owner)
            : base(owner)
        {
            _path = string.Empty;
        }

        /// <summary>
        /// Gets / Sets the file path
        /// </summary>
        internal string DefaultPath
        {
            get { return _path; }
            set { _path = value; }
        }

        internal override void Read(RtfReader reader)
        {
            base.Read(reader);
        }

        internal override void Write(RtfWriter writer)
        {
            base.Write(writer);
        }

        internal override void Read(XmlReader reader)
        {
        }

        internal override void Write(XmlWriter writer)
        {
        }

        internal override void Read(TextReader reader)
        {
        }

        internal override void Write(TextWriter writer)
        {
        }

        internal override void Reset()
        {
            base.Reset();
            _path = string.Empty;
        }

        public override string UniqueName
        {
            get { return "FILENAME"; }
        }

        public override string ValueText
        {
            get { return DefaultPath; }
            // The setter accepts any string, null included, and ValueText and Value both return it
            // unchanged.
            set { _path = value; }
        }

        public override object Value
        {
            get { return _path; }
        }
    }

    /// <summary>
    /// Page-reference field. It holds an optional target id, switch parameters and a default page
    /// number that clamps negatives to 1, as the page field does.
    /// </summary>
    internal class RtfPageRefField : RtfSimpleField, IFieldParameters
    {
        private int _default;

        public RtfPageRefField()
        {
            Init();
        }

        internal RtfPageRefField(RtfObject owner)
            : base(owner)
        {
            Init();
        }

        private void Init()
        {
            // UniqueName and ReadParameters both use Parameters, so both constructors create it
            // here.
            Parameters = new Dictionary<string, string>();
            _default = 1;
        }

        void IFieldParameters.ReadParameters(string[] ss)
        {
            // The shared parser skips ss[0], the keyword, and collects the switches. ss[1] is then
            // kept as the target id unless it starts with "/". For example, {"PAGEREF", "_Toc1",
            // "\h"} gives TocId "_Toc1" and Parameters {h: ""}.
            RtfTocField.ReadParameters(ss, Parameters);
            if (ss.Length > 1 && !ss[1].StartsWith("/"))
                TocId = ss[1];
        }

        void IFieldParameters.WriteParameters(out string s)
        {
            // Delegates to the shared writer with the PAGEREF keyword. The target id is added by
            // UniqueName, not by this method.
            s = RtfTocField.WriteParameters("PAGEREF", Parameters);
        }

        internal int DefaultIndex
        {
            // A negative stored value reads as 1. ValueText and Value both use this getter.
            get { return _default < 0 ? 1 : _default; }
            set { _default = value; }
        }

        internal string TocId
        {
            get;
            set;
        }

        internal Dictionary<string, string> Parameters
        {
            get;
            set;
        }

        internal override void Read(RtfReader reader)
        {
            base.Read(reader);
        }

        internal override void Write(RtfWriter writer)
        {
            base.Write(writer);
        }

        internal override void Read(XmlReader reader)
        {
        }

        internal override void Write(XmlWriter writer)
        {
        }

        internal override void Read(TextReader reader)
        {
        }

        internal override void Write(TextWriter writer)
        {
        }

        internal override void Reset()
        {
            base.Reset();
            // Restores only the default page number. Parameters and TocId are left as they were,
            // whereas RtfTocField.Reset clears its switches.
            _default = 1;
        }

        public override string UniqueName
        {
            get
            {
                // Builds the instruction as a leading space, the keyword, an optional target id,
                // and then each switch as \key, in dictionary enumeration order. For example,
                // TocId "_Toc1" with {h: "", o: "1-3"} gives " PAGEREF _Toc1 \h \o "1-3"".
                var sb = new StringBuilder(" PAGEREF");
                if (!string.IsNullOrEmpty(TocId))
                    sb.Append(' ').Append(TocId);
                foreach (string key in Parameters.Keys)
                {
                    string val = Parameters[key];
                    sb.Append(' ').Append('\\').Append(key);
                    // A blank or whitespace value writes a bare switch, so flag switches such as
                    // \h come back without a value. Other values are re-quoted after quotes and
                    // spaces are trimmed from both ends.
                    if (!string.IsNullOrWhiteSpace(val))
                        sb.Append(' ').Append('\"').Append(val.Trim(new char[] { '\"', ' ' })).Append('\"');
                }
                return sb.ToString();
            }
        }

        public override string ValueText
        {
            get { return DefaultIndex.ToString(); }
            set { _default = Convert.ToInt32(value); }
        }

        public override object Value
        {
            get { return DefaultIndex; }
        }
    }

    /// <summary>
    /// Table-of-contents field that carries only switch parameters. It has no value of its own, so
    /// ValueText is empty, its setter discards input and Value is null.
    /// </summary>
    internal class RtfTocField : RtfComplexField, IFieldParameters
    {
        public RtfTocField()
        {
            Init();
        }

        internal RtfTocField(RtfObject owner)
            : base(owner)
        {
            Init();
        }

        private void Init()
        {
            Parameters = new Dictionary<string, string>();
        }

        void IFieldParameters.ReadParameters(string[] ss)
        {
            ReadParameters(ss, Parameters);
        }

        void IFieldParameters.WriteParameters(out string s)
        {
            s = WriteParameters("TOC", Parameters);
        }

        internal Dictionary<string, string> Parameters
        {
            get;
            set;
        }

        internal override void Read(RtfReader reader)
        {
            base.Read(reader);
        }

        internal override void Write(RtfWriter writer)
        {
            base.Write(writer);
        }

        internal override void Read(XmlReader reader)
        {
        }

        internal override void Write(XmlWriter writer)
        {
        }

        internal override void Read(TextReader reader)
        {
        }

        internal override void Write(TextWriter writer)
        {
        }

        internal override void Reset()
        {
            base.Reset();
            // Clears the switches as well, so a reset TOC field writes just its keyword.
            Parameters.Clear();
        }

        public override string UniqueName
        {
            get
            {
                // Produces the same text as WriteParameters("TOC", Parameters): a leading space,
                // TOC, and then each switch with its optional quoted value.
                var sb = new StringBuilder(" TOC");
                foreach (string key in Parameters.Keys)
                {
                    string val = Parameters[key];
                    sb.Append(' ').Append('\\').Append(key);
                    if (!string.IsNullOrWhiteSpace(val))
                        sb.Append(' ').Append('\"').Append(val.Trim(new char[] { '\"', ' ' })).Append('\"');
                }
                return sb.ToString();
            }
        }

        public override string ValueText
        {
            get { return string.Empty; }
            set { }
        }

        public override object Value
        {
            get { return null; }
        }

        /// <summary>
        /// Turns a split instruction into switch/value pairs. A token starting with a backslash
        /// opens a switch, and the next token that is not a switch becomes its value, with quotes
        /// and spaces trimmed. Tokens that arrive with no open switch are ignored. For example,
        /// {"TOC", "\o", "\"1-3\"", "\h"} gives o="1-3" and h="". Dictionary.Add throws
        /// ArgumentException if the same switch appears twice.
        /// </summary>
        internal static void ReadParameters(string[] ss, Dictionary<string, string> parameters)
        {
            // Clearing first makes the dictionary hold only this instruction's switches, not
            // leftovers from an earlier read.
            parameters.Clear();
            string key = string.Empty;
            for (int x = 1; x < ss.Length; x++)
            {
                if (ss[x].StartsWith("\\"))
                {
                    // A new switch arriving while the previous one is still open means the
                    // previous switch had no value, so it is stored with an empty string.
                    if (!string.IsNullOrEmpty(key))
                        parameters.Add(key, string.Empty);
                    key = ss[x].Substring(1);
                }
                else if (!string.IsNullOrEmpty(key))
                {
                    parameters.Add(key, ss[x].Trim(new char[] { '\"', ' ' }));
                    key = string.Empty;
                }
            }
            // A switch still open when the tokens run out, such as a trailing \h, is stored with
            // an empty value.
            if (!string.IsNullOrEmpty(key))
                parameters.Add(key, string.Empty);
        }

        /// <summary>
        /// Writes " name", then " \key" for each switch and, for values that are not blank, a
        /// quoted value with quotes and spaces trimmed. An empty dictionary with name TOC yields
        /// just " TOC".
        /// </summary>
        internal static string WriteParameters(string name, Dictionary<string, string> parameters)
        {
            var sb = new StringBuilder();
            sb.Append(' ').Append(name);
            foreach (string key in parameters.Keys)
            {
                string val = parameters[key];
                sb.Append(' ').Append('\\').Append(key);
                if (!string.IsNullOrWhiteSpace(val))
                    sb.Append(' ').Append('\"').Append(val.Trim(new []{'\"', ' '})).Append('\"');
            }
            return sb.ToString();
        }
    }
}
