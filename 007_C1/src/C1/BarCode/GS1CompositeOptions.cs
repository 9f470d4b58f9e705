using System.Text;
using System.ComponentModel;
using C1.Win.BarCode.Localization;

namespace C1.BarCode
{
    /// <summary>
    /// Encapsulates a set of options used to encode composite barcodes.
    /// </summary>
    [TypeConverter(typeof(GS1CompositeOptionsConverter))]
    public class GS1CompositeOptions : BarCodeOptionsBase
    {
        #region constants
        private const string Option_Type = "Type";
        private const string Option_Value = "Value";
        private const GS1CompositeType c_DefType = GS1CompositeType.None;
        /// <summary>
        /// This is the same FNC1 marker char used by MicroPDF417Options.
        /// </summary>
        internal const char FNC1 = '\u2000';
        #endregion

        #region fields
        private GS1CompositeType _type;
        private string _value = string.Empty;
        #endregion

        #region ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="GS1CompositeOptions"/> class.
        /// </summary>
        public GS1CompositeOptions()
        {
        }

        /// <summary>
        /// A null value becomes an empty string, so _value is never null at the point of
        /// construction.
        /// </summary>
        internal GS1CompositeOptions(GS1CompositeType type, string value)
            : this()
        {
            _type = type;
            _value = value ?? string.Empty;
        }
        #endregion ctor

        #region public methods

        /// <summary>
        /// Returns a value indicating whether the <see cref="Value"/> property should
        /// be persisted.
        /// </summary>
        /// <returns>
        /// True if the corresponding property has been modified from its default value;
        /// otherwise, false.
        /// </returns>
        protected bool ShouldSerializeValue()
        {
            // Empty and null are both treated as the default, which matches ResetValue.
            return !string.IsNullOrEmpty(_value);
        }

        /// <summary>
        /// Sets the <see cref="Value"/> property to its default value.
        /// </summary>
        protected void ResetValue()
        {
            _value = string.Empty;
        }

        /// <summary>
        /// Returns a value indicating whether the <see cref="GS1CompositeOptions"/> should
        /// be persisted.
        /// </summary>
        /// <returns>
        /// True if one of property has been modified from its default value;
        /// otherwise, false.
        /// </returns>      
        public bool ShouldSerialize()
        {
            return _type != c_DefType ||
                   ShouldSerializeValue();
        }

        /// <summary>
        /// Sets the properties to their default values.
        /// </summary>    
        public void Reset()
        {
            // Unlike the property setters, Reset raises no change notification.
            _type = GS1CompositeType.None;
            _value = string.Empty;
        }
        #endregion public methods

        #region public properties
        /// <summary>
        /// Gets or sets the composite symbol type.
        /// </summary>
        [DefaultValue(GS1CompositeType.None)]
        [C1Description("Desc_GS1Composite_Type", "Gets or sets the composite symbol type.")]
        [NotifyParentProperty(true)]
        public GS1CompositeType Type
        {
            get { return _type; }
            set
            {
                if (_type != value)
                {
                    _type = value;
                    NotifyChangeValue();
                }
            }
        }
        /// <summary>
        /// Gets or sets the CCA or CCB character data.
        /// </summary>
        [C1Description("Desc_GS1Composite_Value", "Gets or sets the CCA or CCB character data.")]
        [NotifyParentProperty(true)]
        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                // This setter accepts null, so _value can become null even though the constructors
                // avoid that. ShouldSerializeValue and ToString treat null the same as empty.
                if (_value != value)
                {
                    _value = value;
                    NotifyChangeValue();
                }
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
            if (_type != c_DefType)
            {
                sb.Append(string.Format(", {0}={1}", Option_Type, _type));
            }
            if (!string.IsNullOrEmpty(_value))
            {
                // The value is written without escaping, so any comma or '=' inside it ends up in
                // the persisted text as is.
                sb.Append(string.Format(", {0}={1}", Option_Value, _value));
            }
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
            GS1CompositeOptions options = new GS1CompositeOptions();
            options.AssignFrom(this);
            return options;
        }

        /// <summary>
        /// Assigns from the other object that are derived from <see cref="BarCodeOptionsBase"/>.
        /// </summary>
        /// <param name="source">The other instance derived from <see cref="BarCodeOptionsBase"/>.</param>
        public override void AssignFrom(BarCodeOptionsBase source)
        {
            GS1CompositeOptions opts = source as GS1CompositeOptions;
            if (opts == null)
                return;

            _type = opts._type;
            _value = opts._value;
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
            if (engine == null)
                return;
            engine.GS1CompositeType = Type;
            // The column count comes from the engine's current code type, so CodeType must be set
            // on the engine before these options are applied.
            engine.GS1CompositeColumn = GetCompositeColumn((CodeType)engine.CodeType);
        }
        #endregion

        #region public static methods

        /// <summary>
        /// Return composite columns of specified code type.
        /// </summary>
        /// <param name="codeType">The code type.</param>
        /// <returns>Composite columns.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static int GetCompositeColumn(CodeType codeType)
        {
            // Maps each supported linear symbology to its composite column count. For example,
            // RSSLimited gives 3, while any code type not listed gives 0.
            switch (codeType)
            {
                case CodeType.RSS14Stacked:
                case CodeType.RSS14StackedOmnidirectional:
                    return 2;
                case CodeType.RSSLimited:
                    return 3;
                case CodeType.RSS14:
                case CodeType.RSS14Truncated:
                case CodeType.RSSExpanded:
                case CodeType.RSSExpandedStacked:
                    return 4;
                default:
                    return 0;
            }
        }
        #endregion

    }
}
