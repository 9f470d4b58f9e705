using static C1.FenleVel.Localization.Strings;
using System;
using System.ComponentModel;
using System.Text;
using C1.BarCode;
using C1.FenleVel.Serialization;
using System.Xml.Serialization;
using C1.FenleVel.Localization;

namespace C1.FenleVel
{
    /// <summary>
    /// Specifies how to measure barcode element.
    /// </summary>
    public enum BarcodeSizeMode
    {
        /// <summary>
        /// An element is represented by a fixed number of dots.
        /// </summary>
        Normal = 0,
        /// <summary>
        /// The element size is adjusted to fit a specified height or width.
        /// </summary>
        Fit = 1
    }

    /// <summary>
    /// Represents barcode size and rendering options.
    /// </summary>
    [C1ClassSerialization(false)]
    public class BarcodeSizeOptions : BarCodeOptionsBase
    {
        /// <summary>
        /// Specifies barcode narrow bar width in twips.
        /// </summary>
        internal const double c_DefNarrowBarWidth = 15f;
        /// <summary>
        /// Specifies standard size for matrix barcode element in twips.
        /// </summary>
        internal const double c_DefMatrixModuleSize = 75.0f;
        /// <summary>
        /// Specifies standard size for rss stacked barcode element in twips.
        /// </summary>
        internal const double c_DefRssStackedModuleSize = 60.0f;// 75 * 0.8
        /// <summary>
        /// Specifies standard size for composite barcode element in twips.
        /// </summary>
        internal const double c_DefCompositeModuleSize = 45.0f;
        /// <summary>
        /// Specifies standard size for Code49 barcode element in twips.
        /// </summary>
        internal const double c_DefCode49ModuleSize = 60 * 0.75f;
        /// <summary>
        /// Specifies standard size for PDF417 barcode element in twips.
        /// </summary>
        internal const double c_DefPDFModuleSize = 40 * 0.75f;
        /// <summary>
        /// Specifies a narrow to wide ratio.
        /// </summary>
        internal const double c_DefNarrowWideRatio = 2.0f;
        /// <summary>
        /// Specifies a barcode sizing mode.
        /// </summary>
        internal const BarcodeSizeMode c_DefSizeMode = BarcodeSizeMode.Normal;
        /// <summary>
        /// Specifies a barcode height in twips.
        /// </summary>
        internal const double c_DefBarHeight = 3f * 240.0f;

        /// <summary>
        /// Specifies spacing between main barcode and supplement barcode in twips.
        /// </summary>
        internal const double c_DefSupplementSpacing = 150.0f;

        /// <summary>
        /// Specifies barcode module size.
        /// </summary>
        internal const double c_DefModuleSize = 0.0f;

        /// <summary>
        /// Specifies bar height property name.
        /// </summary>
        private const string c_BarHeightPropertyName = "BarHeight";
        /// <summary>
        /// Specifies barcode element size.
        /// </summary>
        private const string c_ModuleSizePropertyName = "ModuleSize";
        /// <summary>
        /// Specifies narrow to wide ratio.
        /// </summary>
        private const string c_NarrowWideRatioPropertyName = "NarrowWideRatio";
        /// <summary>
        /// Specifies size mode for barcode element.
        /// </summary>
        private const string c_SizeModePropertyName = "SizeMode";
        /// <summary>
        /// Specifies shift supplement spacing in twips.
        /// </summary>
        private const string c_SupplementSpacingPropertyName = "SupplementSpacing";

        /// <summary>
        /// These XmlAttribute names must stay equal to the property name constants, since ToString
        /// reports the same names.
        /// </summary>
        [XmlAttribute(c_ModuleSizePropertyName)]
        [DefaultValue(c_DefModuleSize)]
        private double _moduleSize = c_DefModuleSize;

        /// <summary>
        /// DefaultValue must match the field initializer and the value Reset assigns, or a default
        /// value would be written out when it should be skipped.
        /// </summary>
        [XmlAttribute(c_SizeModePropertyName)]
        [DefaultValue(c_DefSizeMode)]
        private BarcodeSizeMode _sizeMode = c_DefSizeMode;

        [XmlAttribute(c_NarrowWideRatioPropertyName)]
        [DefaultValue(c_DefNarrowWideRatio)]
        private double _narrowWideRatio = c_DefNarrowWideRatio;

        /// <summary>
        /// Bar height is stored in twips, like the module size and the supplement spacing.
        /// </summary>
        [XmlAttribute(c_BarHeightPropertyName)]
        [DefaultValue(c_DefBarHeight)]
        private double _barHeight = c_DefBarHeight;

        [XmlAttribute(c_SupplementSpacingPropertyName)]
        [DefaultValue(c_DefSupplementSpacing)]
        private double _supplementSpacing = c_DefSupplementSpacing;

        /// <summary>
        /// Initializes a new instance of the <see cref="BarcodeSizeOptions"/> which defines the default barcode size.
        /// </summary>
        public BarcodeSizeOptions() : base()
        {
        }

        /// <summary>
        /// Check that some size option is not default.
        /// </summary>
        /// <returns> Returns true if some size option is not default; otherwise returns false.</returns>
        internal bool ShouldSerialize()
        {
            // This must cover the same five fields as Reset, Equals and AssignFrom. A field left
            // out here would be dropped when settings are saved even after it was changed.
            return _moduleSize != c_DefModuleSize ||
                _narrowWideRatio != c_DefNarrowWideRatio ||
                _sizeMode != c_DefSizeMode ||
                _barHeight != c_DefBarHeight ||
                _supplementSpacing != c_DefSupplementSpacing;
        }

        /// <summary>
        /// Restores every field to its default without calling NotifyChangeValue, so listeners are
        /// not told about the reset.
        /// </summary>
        internal void Reset()
        {
            // After this, ShouldSerialize returns false and ToString returns an empty string.
            _narrowWideRatio = c_DefNarrowWideRatio;
            _moduleSize = c_DefModuleSize;
            _sizeMode = c_DefSizeMode;
            _barHeight = c_DefBarHeight;
            _supplementSpacing = c_DefSupplementSpacing;
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">The object to compare with the current object. </param>
        /// <returns>Returns true if the specified object is equal to the current object; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            // A null argument or an object of another type is never equal to this instance.
            BarcodeSizeOptions options = obj as BarcodeSizeOptions;
            if (options == null)
            {
                return false;
            }
            // Doubles are compared with exact equality, so values that differ only by rounding are
            // treated as different settings.
            return _moduleSize == options._moduleSize &&
                _narrowWideRatio == options._narrowWideRatio &&
                _sizeMode == options._sizeMode &&
                _barHeight == options._barHeight &&
                _supplementSpacing == options._supplementSpacing;
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public override object Clone()
        {
            // The new instance starts at the defaults and AssignFrom then overwrites all five
            // fields, so the copy matches this one exactly.
            var options = new BarcodeSizeOptions();
            options.AssignFrom(this);
            return options;
        }

        /// <summary>
        /// Assigns options from source options.
        /// </summary>
        /// <param name="source">The source options to assign.</param>
        public override void AssignFrom(BarCodeOptionsBase source)
        {
            // A null source or a source of another options type is ignored without error, leaving
            // this instance unchanged.
            var options = source as BarcodeSizeOptions;
            if (options == null)
            {
                return;
            }
            // Fields are written directly rather than through the setters, so no range checks run
            // and NotifyChangeValue is never raised by an assignment.
            _moduleSize = options._moduleSize;
            _narrowWideRatio = options._narrowWideRatio;
            _sizeMode = options._sizeMode;
            _barHeight = options._barHeight;
            _supplementSpacing = options._supplementSpacing;
        }

        /// <summary>
        /// Serves as a hash function for the current size options.
        /// </summary>
        /// <returns>A hash code for the current size options.</returns>
        public override int GetHashCode()
        {
            // Each field is truncated to int before the XOR, so values differing only in the
            // fraction share a hash, e.g. ratios 2.0 and 2.5 both give 2. Equal objects still hash
            // alike because Equals compares the same five fields.
            return (int)_moduleSize ^
                (int)_narrowWideRatio ^
                (int)_sizeMode ^
                (int)_barHeight ^
                (int)_supplementSpacing;
        }

        /// <summary>
        /// Gets or sets barcode element size in twips.
        /// </summary>
        /// <remarks>
        /// This value is automatically scaled if SizeMode set to Fit.
        /// </remarks>
        [DefaultValue(c_DefModuleSize)]
        [C1Description("BarcodeSizeOptions.ModuleSize", "Specifies the barcode module size in twips.")]
        [NotifyParentProperty(true)]
        public double ModuleSize
        {
            // The value is kept as given; any scaling for Fit mode happens wherever the value is
            // used.
            get { return _moduleSize; }
            set
            {
                // Zero is allowed and is the default; only negative sizes are rejected.
                if (value < 0.0f)
                {
                    throw new ArgumentOutOfRangeException("value", BarCodeStrings.NarrowBarWidthOutOfRange);
                }
                // The comparison happens before the assignment so NotifyChangeValue is raised only
                // when the value actually changes. Setting the same value again is a no-op.
                if (_moduleSize == value)
                    return;
                _moduleSize = value;
                NotifyChangeValue();
            }
        }

        /// <summary>
        /// Gets or sets narrow to wide ratio which varies from 2 to 3.
        /// </summary>
        /// <remarks>
        /// <p>Narrow and wide bars are represented by one and two smallest width elements.</p>
        /// </remarks>
        [DefaultValue(c_DefNarrowWideRatio)]
        [C1Description("BarcodeSizeOptions.NarrowWideRatio", "Specifies the ratio between narrow and wide bars.")]
        [NotifyParentProperty(true)]
        public double NarrowWideRatio
        {
            get { return _narrowWideRatio; }
            set
            {
                // Zero is accepted besides the 2 to 3 range, so 0, 2, 2.5 and 3 pass while 1.5 or
                // 3.5 throw. Both ends of the range are inclusive.
                if (value != 0.0f && (value < 2.0f || value > 3.0f))
                {
                    throw new ArgumentOutOfRangeException("value", BarCodeStrings.NarrowWideRatioOutOfRange);
                }
                if (_narrowWideRatio == value)
                    return;
                _narrowWideRatio = value;
                NotifyChangeValue();
            }
        }

        /// <summary>
        /// Gets or sets sizeling mode for barcode elements.
        /// </summary>
        [DefaultValue(c_DefSizeMode)]
        [C1Description("BarcodeSizeOptions.Scale", "Specifies the barcode sizing mode.")]
        [NotifyParentProperty(true)]
        public BarcodeSizeMode SizeMode
        {
            get { return _sizeMode; }
            set
            {
                // Any enum value passes without a range check, including values not declared in
                // BarcodeSizeMode.
                if (_sizeMode == value)
                    return;
                _sizeMode = value;
                NotifyChangeValue();
            }
        }

        /// <summary>
        /// The default is 3 * 240 = 720 twips, half an inch at 1440 twips per inch.
        /// </summary>
        [DefaultValue(c_DefBarHeight)]
        [C1Description("BarcodeSizeOptions.BarHeight", "Specifies the bar height in twips.")]
        [NotifyParentProperty(true)]
        public double BarHeight
        {
            get { return _barHeight; }
            set
            {
                // Zero is rejected as well as negative heights, so a bar always has some height.
                if (value <= 0.0f)
                {
                    throw new ArgumentOutOfRangeException("value", BarCodeStrings.BarHeightOutOfRange);
                }
                if (_barHeight == value)
                    return;
                _barHeight = value;
                NotifyChangeValue();
            }
        }

        /// <summary>
        /// Gets or sets spacing between main barcode and supplement barcode.
        /// </summary>
        [DefaultValue(c_DefSupplementSpacing)]
        [C1Description("BarcodeSizeOptions.SupplementSpacing", "Specifies the spacing between the main and the supplement bacodes in twips.")]
        [NotifyParentProperty(true)]
        public double SupplementSpacing
        {
            get { return _supplementSpacing; }
            set
            {
                if (value <= 0.0f)
                {
                    throw new ArgumentOutOfRangeException("value", BarCodeStrings.SupplementSpacingOutOfRange);
                }
                if (_supplementSpacing == value)
                    return;
                _supplementSpacing = value;
                NotifyChangeValue();
            }
        }

        /// <summary>
        /// Returns a string that represents current size options.
        /// </summary>
        /// <returns>A string that represents current size options.</returns>
        public override string ToString()
        {
            // Every entry is written with a leading ", " separator. The first separator is cut off
            // at the end, e.g. ", BarHeight=1000, SizeMode=Fit" becomes "BarHeight=1000,
            // SizeMode=Fit".
            var builder = new StringBuilder();
            if (BarHeight != c_DefBarHeight)
            {
                // string.Format uses the current culture, so the decimal separator in this text
                // depends on the thread culture.
                builder.Append(string.Format(", {0}={1}", c_BarHeightPropertyName, BarHeight));
            }
            if (ModuleSize != c_DefModuleSize)
            {
                builder.Append(string.Format(", {0}={1}", c_ModuleSizePropertyName, ModuleSize));
            }
            if (NarrowWideRatio != c_DefNarrowWideRatio)
            {
                builder.Append(string.Format(", {0}={1}", c_NarrowWideRatioPropertyName, NarrowWideRatio));
            }
            if (SizeMode != c_DefSizeMode)
            {
                builder.Append(string.Format(", {0}={1}", c_SizeModePropertyName, SizeMode));
            }
            if (SupplementSpacing != c_DefSupplementSpacing)
            {
                builder.Append(string.Format(", {0}={1}", c_SupplementSpacingPropertyName, SupplementSpacing));
            }
            // Any appended entry is longer than two characters, so this test only fails when every
            // option is at its default.
            if (builder.Length > 2)
            {
                return builder.ToString().Substring(2);
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
