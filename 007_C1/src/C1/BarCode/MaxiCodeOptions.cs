using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using C1.Win.BarCode.Localization;

namespace C1.BarCode
{
    /// <summary>
    /// The MaxiCodeOptions class.
    /// </summary>
    [TypeConverter(typeof(MaxiCodeConverter))]
    public class MaxiCodeOptions : BarCodeOptionsBase
    {
        #region fields
        MaxiCodeMode _mode;
        #endregion

        #region ** Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="MaxiCodeOptions"/> class.
        /// </summary>
        public MaxiCodeOptions()
        {
            this._mode = MaxiCodeMode.Mode4;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MaxiCodeOptions"/> class with specified string.
        /// </summary>
        /// <param name="str">String containing options.</param>
        public MaxiCodeOptions(string str)
            :this()
        {
            // Only a single "Mode=" entry is read; any other text leaves Mode4.
            if (String.IsNullOrEmpty(str)) return;
            if (str.Length > 5 && str.StartsWith("Mode=", StringComparison.OrdinalIgnoreCase))
            {
                // Enum.Parse is case-sensitive here and throws on an unknown mode name.
                this._mode = (MaxiCodeMode)Enum.Parse(typeof(MaxiCodeMode), str.Substring(5));
            }
        }
        #endregion

        #region ** Object model
        /// <summary>
        /// Overrides Object.Equals() method.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Equality compares text forms, so any two instances left at Mode4 are equal.
            return obj != null && obj.ToString() == this.ToString();
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }
        #endregion

        #region ** Other methods
        /// <summary>
        /// Returns string representation of the object.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Mode4 is the default and writes an empty string, matching the parser, which leaves
            // Mode4 when given no text.
            if (Mode != MaxiCodeMode.Mode4)
            {
                return string.Format("Mode={0}", Mode);
            }
            return string.Empty;
        }
        #endregion

        #region ** Public properties
        /// <summary>
        /// Gets or sets the MaxiCode mode.
        /// </summary>
        [DefaultValue(MaxiCodeMode.Mode4), C1Description("Desc_MaxiCode_Mode", "Gets or sets the MaxiCode mode.")]
        [NotifyParentProperty(true)]
        public MaxiCodeMode Mode
        {
            get { return _mode; }
            set 
            {
                if (_mode == value)
                    return;
                _mode = value;
                this.NotifyChangeValue();
            }
        }
        #endregion

        #region ** IBarCodeOptions

        /// <summary>
        /// Gets the purpose-specific options class instance.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            MaxiCodeOptions newOptions = new MaxiCodeOptions();
            newOptions.Mode = this.Mode;
            return newOptions;
        }

        /// <summary>
        /// Assigns barcode options from source.
        /// </summary>
        /// <param name="source">The source BarCodeOptionsBase instance.</param>
        public override void AssignFrom(BarCodeOptionsBase source)
        {
            MaxiCodeOptions options = source as MaxiCodeOptions;
            if (options == null)
                return;
            // When the mode differs this notifies once through the setter and again on the next
            // line.
            this.Mode = options.Mode;
            this.NotifyChangeValue();
        }
        #endregion

        #region ** Other methods
        internal override void UpdateBarEngine(BarEngine engine)
        {
            if (engine == null) return;

            engine.MaxiCodeMode = this.Mode;
        }
        #endregion
    }
}
