using System;
using System.ComponentModel;
using System.Text;
using C1.Win.BarCode.Localization;

namespace C1.BarCode
{
    /// <summary>
    /// Encapsulates a set of options used to encode Micro PDF417 bar codes.
    /// </summary>
    [TypeConverter(typeof(MicroPDF417OptionsConverter))]
    public class MicroPDF417Options : BarCodeOptionsBase
    {
        /// <summary>
        /// This char is used as the FNC1 marker inside bar code text, so it must not collide with
        /// characters the encoder treats as ordinary data.
        /// </summary>
        internal const char FNC1 = '\u2000';

        #region constants

        /// <summary>
        /// These keys are matched by substring in the parsing constructor, so no key may contain
        /// another key that is checked ahead of it.
        /// </summary>
        private const string Option_CompactionMode = "CompactionMode";
        private const string Option_SymbolVersion = "Version";
        private const string Option_SegmentIndex = "SegmentIndex";
        private const string Option_SegmentCount = "SegmentCount";
        private const string Option_FileID = "FileID";
        /// <summary>
        /// The persisted key is "EncodingCodePage", and its value is a code page number rather than
        /// an encoding name.
        /// </summary>
        private const string Option_Encoding = "EncodingCodePage";

        private const MicroPDF417SymbolCompactionMode c_DefCompactionMode = MicroPDF417SymbolCompactionMode.Auto;
        private const MicroPDF417SymbolVersion c_DefVersion = MicroPDF417SymbolVersion.ColumnPriorAuto;
        private const int c_DefSegmentIndex = 0;
        private const int c_DefSegmentCount = 0;
        private const int c_DefFileID = 0;
        #endregion

        #region fields

        private MicroPDF417SymbolCompactionMode _compactionMode;
        private MicroPDF417SymbolVersion _symbolVersion;
        private int _segmentIndex;
        private int _segmentCount;
        private int _fileID;
        private Encoding _encoding;
        #endregion

        #region ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="MicroPDF417Options"/> class.
        /// </summary>
        public MicroPDF417Options()
        {
            _segmentCount = c_DefSegmentCount;
            _segmentIndex = c_DefSegmentIndex;
            _fileID = c_DefFileID;
            _compactionMode = c_DefCompactionMode;
            _symbolVersion = c_DefVersion;
            _encoding = DEFAULT_ENCODING;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MicroPDF417Options"/> class using specified string.
        /// </summary>
        /// <param name="str">a string which set to the initial <see cref="MicroPDF417Options"/>.</param>
        public MicroPDF417Options(string str)
            : this()
        {
            // The call to this() already sets this value; setting it again keeps the default in
            // place before any parsing starts.
            _encoding = DEFAULT_ENCODING;
            // A null or empty string leaves every default from this() unchanged.
            if (str != null && str.Length > 0)
            {
                // Each item is written "Name=value", with ToString putting a space after each
                // comma. Skipping the key length plus one passes the '=' sign, and Enum.Parse and
                // int.Parse both accept the value's surrounding whitespace.
                string[] options = str.Split(new char[] { ',' });
                foreach (string s in options)
                {
                    int i = -1;
                    // IndexOf finds the key anywhere in the item, so order matters: "SegmentIndex"
                    // and "SegmentCount" are each checked before anything that could also match
                    // them. An item that matches no key is ignored.
                    if ((i = s.IndexOf(Option_CompactionMode, StringComparison.InvariantCulture)) >= 0)
                    {
                        // A malformed value or an unknown enum name throws here and aborts
                        // construction. The fields are written directly, so the range checks in
                        // the setters do not run.
                        _compactionMode = (MicroPDF417SymbolCompactionMode)Enum.Parse(typeof(MicroPDF417SymbolCompactionMode), s.Substring(i + Option_CompactionMode.Length + 1));
                    }
                    else if ((i = s.IndexOf(Option_SymbolVersion, StringComparison.InvariantCulture)) >= 0)
                    {
                        _symbolVersion = (MicroPDF417SymbolVersion)Enum.Parse(typeof(MicroPDF417SymbolVersion), s.Substring(i + Option_SymbolVersion.Length + 1));
                    }
                    else if ((i = s.IndexOf(Option_SegmentIndex, StringComparison.InvariantCulture)) >= 0)
                    {
                        _segmentIndex = int.Parse(s.Substring(i + Option_SegmentIndex.Length + 1));
                    }
                    else if ((i = s.IndexOf(Option_SegmentCount, StringComparison.InvariantCulture)) >= 0)
                    {
                        _segmentCount = int.Parse(s.Substring(i + Option_SegmentCount.Length + 1));
                    }
                    else if ((i = s.IndexOf(Option_FileID, StringComparison.InvariantCulture)) >= 0)
                    {
                        _fileID = int.Parse(s.Substring(i + Option_FileID.Length + 1));
                    }
                    else if ((i = s.IndexOf(Option_Encoding, StringComparison.InvariantCulture)) >= 0)
                    {
                        // The code page number is resolved through Encoding.GetEncoding, which
                        // throws for a code page the runtime does not know.
                        _encoding = System.Text.Encoding.GetEncoding(int.Parse(s.Substring(i + Option_Encoding.Length + 1)));
                    }
                }
            }
        }
        #endregion

        #region public methods

        /// <summary>
        /// Returns a value indicating whether the <see cref="Encoding"/> property should
        /// be persisted.
        /// </summary>
        /// <returns>
        /// True if the corresponding property has been modified from its default value;
        /// otherwise, false.
        /// </returns>
        protected bool ShouldSerializeEncoding()
        {
            // Checks the encoding against the default through the base class, not by reference
            // equality.
            return !IsDefaultEncoding(_encoding);
        }

        /// <summary>
        /// Sets the <see cref="Encoding"/> property to its default value.
        /// </summary>
        protected void ResetEncoding()
        {
            _encoding = DEFAULT_ENCODING;
        }

        /// <summary>
        /// Returns a value indicating whether the <see cref="MicroPDF417Options"/> should
        /// be persisted.
        /// </summary>
        /// <returns>
        /// True if one of property has been modified from its default value;
        /// otherwise, false.
        /// </returns>        
        public bool ShouldSerialize()
        {
            // Must cover every field that ToString can emit, otherwise a changed value would be
            // left out of persistence.
            return (_segmentCount != c_DefSegmentCount ||
                    _segmentIndex != c_DefSegmentIndex ||
                    _fileID != c_DefFileID ||
                    _compactionMode != c_DefCompactionMode ||
                    _symbolVersion != c_DefVersion ||
                    !IsDefaultEncoding(_encoding));
        }

        /// <summary>
        /// Sets the properties to their default values.
        /// </summary>        
        public void Reset()
        {
            _segmentCount = c_DefSegmentCount;
            _segmentIndex = c_DefSegmentIndex;
            _fileID = c_DefFileID;
            _compactionMode = c_DefCompactionMode;
            _symbolVersion = c_DefVersion;
            _encoding = DEFAULT_ENCODING;
        }
        #endregion

        #region public properties

        /// <summary>
        /// Gets or sets the Encoding used to encode the bar code text.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal Encoding Encoding
        {
            // Hidden from the grid and internal, but still persisted through the EncodingCodePage
            // text key and copied by the type converter.
            get { return _encoding; }
            set
            {
                // SetEncoding reports whether the value really changed, so listeners are notified
                // only on an actual change.
                if (SetEncoding(ref _encoding, value))
                {
                    NotifyChangeValue();
                }
            }
        }

        /// <summary>
        /// Gets or sets the CompactionMode.
        /// </summary>
        [DefaultValue(c_DefCompactionMode)]
        [C1Description("Desc_MicroPDF417_CompactionMode", "Gets or sets the CompactionMode.")]
        [NotifyParentProperty(true)]
        public MicroPDF417SymbolCompactionMode CompactionMode
        {
            get { return _compactionMode; }
            set
            {
                if (_compactionMode == value)
                    return;
                _compactionMode = value;
                NotifyChangeValue();
            }
        }

        /// <summary>
        /// Gets or sets the symbol size.
        /// </summary>
        [DefaultValue(c_DefVersion)]
        [C1Description("Desc_MicroPDF417_SymbolVersion", "Gets or sets the symbol size.")]
        [NotifyParentProperty(true)]
        public MicroPDF417SymbolVersion Version
        {
            get { return _symbolVersion; }
            set
            {
                if (_symbolVersion == value)
                    return;
                _symbolVersion = value;
                NotifyChangeValue();
            }
        }

        /// <summary>
        /// Gets or sets the segment index of structured append symbol.
        /// </summary>
        [DefaultValue(c_DefSegmentIndex)]
        [C1Description("Desc_MicroPDF417_SegmentIndex", "Gets or sets the segment index of structured append symbol.")]
        [NotifyParentProperty(true)]
        public int SegmentIndex
        {
            get { return _segmentIndex; }
            set
            {
                if (_segmentIndex == value)
                    return;
                // Valid range is 0 to 99998, one less than the SegmentCount limit. The pair is not
                // checked against each other here.
                if (value < 0 || value > 99998)
                {
                    throw new BarCodeException(BarCodeException.EnumErrorCode.MicroPDF417SegmentIndex);
                }
                _segmentIndex = value;
                NotifyChangeValue();
            }
        }

        /// <summary>
        /// Gets or sets the segment count of structured append symbol.
        /// </summary>
        [DefaultValue(c_DefSegmentCount)]
        [C1Description("Desc_MicroPDF417_SegmentCount", "Gets or sets the segment count of structured append symbol.")]
        [NotifyParentProperty(true)]
        public int SegmentCount
        {
            get { return _segmentCount; }
            set
            {
                if (_segmentCount == value)
                    return;
                // Valid range is 0 to 99999, where 0 is the default.
                if (value < 0 || value > 99999)
                {
                    throw new BarCodeException(BarCodeException.EnumErrorCode.MicroPDF417SegmentCount);
                }
                _segmentCount = value;
                NotifyChangeValue();
            }
        }

        /// <summary>
        /// Gets or sets the file id of structured append symbol.
        /// </summary>
        [DefaultValue(c_DefFileID)]
        [C1Description("Desc_MicroPDF417_FileID", "Gets or sets the file id of structured append symbol.")]
        [NotifyParentProperty(true)]
        public int FileID
        {
            get { return _fileID; }
            set
            {
                if (_fileID == value)
                    return;
                // Valid range is 0 to 899.
                if (value < 0 || value > 899)
                {
                    throw new BarCodeException(BarCodeException.EnumErrorCode.MicroPDF417FileID);
                }
                _fileID = value;
                NotifyChangeValue();
            }
        }
        #endregion


        #region override methods

        /// <summary>
        /// Returns a string represents this object.
        /// </summary>
        /// <returns>
        /// A string represents this object.
        /// </returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // Only non-default values are written, so an all-default object produces an empty
            // string, and the parsing constructor turns that back into defaults.
            if (this.CompactionMode != c_DefCompactionMode)
            {
                sb.Append(string.Format(", {0}={1}", Option_CompactionMode, this.CompactionMode));
            }
            if (this.Version != c_DefVersion)
            {
                sb.Append(string.Format(", {0}={1}", Option_SymbolVersion, this.Version));
            }
            if (this.SegmentIndex != c_DefSegmentIndex)
            {
                sb.Append(string.Format(", {0}={1}", Option_SegmentIndex, this.SegmentIndex));
            }
            if (this.SegmentCount != c_DefSegmentCount)
            {
                sb.Append(string.Format(", {0}={1}", Option_SegmentCount, this.SegmentCount));
            }
            if (this.FileID != c_DefFileID)
            {
                sb.Append(string.Format(", {0}={1}", Option_FileID, this.FileID));
            }
            // The encoding is compared by code page alone, which matches the way it is written out
            // and read back.
            if (this.Encoding.CodePage != DEFAULT_ENCODING.CodePage)
            {
                sb.Append(string.Format(", {0}={1}", Option_Encoding, this.Encoding.CodePage));
            }
            // Every item starts with ", ", so the first two characters are removed. For example,
            // ", FileID=5, SegmentCount=2" becomes "FileID=5, SegmentCount=2".
            if (sb.Length > 2)
            {
                return sb.ToString().Substring(2);
            }
            return string.Empty;
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public override object Clone()
        {
            MicroPDF417Options options = new MicroPDF417Options();
            // AssignFrom copies the fields directly, so no setter validation runs and a single
            // change notification is raised.
            options.AssignFrom(this);
            return options;
        }

        /// <summary>
        /// Assigns from the other object that are derived from <see cref="BarCodeOptionsBase"/>.
        /// </summary>
        /// <param name="source">The other instance derived from <see cref="BarCodeOptionsBase"/>.</param>
        public override void AssignFrom(BarCodeOptionsBase source)
        {
            // A source of another options type is silently ignored, which leaves this instance
            // unchanged.
            MicroPDF417Options opts = source as MicroPDF417Options;
            if (opts == null)
                return;

            this._compactionMode = opts._compactionMode;
            this._encoding = opts._encoding;
            this._fileID = opts._fileID;
            this._segmentCount = opts._segmentCount;
            this._segmentIndex = opts._segmentIndex;
            this._symbolVersion = opts._symbolVersion;

            NotifyChangeValue();
        }
        #endregion

        #region internal methods

        /// <summary>
        /// Updates the properties from options to BarEngine instance.
        /// </summary>
        /// <param name="engine"></param>
        internal override void UpdateBarEngine(BarEngine engine)
        {
            // A null engine is ignored rather than treated as an error.
            if (engine == null)
                return;
            engine.MicroPDF417CompactionMode = CompactionMode;
            engine.MicroPDF417Encoding = Encoding;
            engine.MicroPDF417FileID = FileID;
            engine.MicroPDF417SegmentCount = SegmentCount;
            engine.MicroPDF417SegmentIndex = SegmentIndex;
            engine.MicroPDF417Version = Version;
        }
        #endregion
    }
}
