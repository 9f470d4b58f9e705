using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml;

using C1.Win.BarCode.Localization;

namespace C1.BarCode
{
    #region Ean128Fnc1Options
    /// <summary>
    /// Specifies options for the EAN128 FNC1 barcode. 
    /// </summary>
    [TypeConverter(typeof(Code128Converter))]
    public class Ean128Fnc1Options : BarCodeOptionsBase
    {
        internal const string CODE128 = "CODE128";
        /// <summary>
        /// These characters are private-use markers for the function codes, so they cannot collide
        /// with ordinary text characters.
        /// </summary>
        internal const char FUNC1 = (char)0x2000;
        internal const char FUNC2 = (char)0x2001;
        internal const char FUNC3 = (char)0x2002;
        internal const char FUNC4 = (char)0x2003;

        #region Constructors
        /// <summary>
        /// Class constructor.
        /// </summary>
        public Ean128Fnc1Options()
            : base()
        {
            this.m_Dpi = 0;
            this.m_BarAdjust = 0;
            this.m_ModuleSize = 0;
        }

        /// <summary>
        /// Class constructor.  
        /// This constructor will populate the properties of this class based on the string specified.
        /// </summary>
        /// <param name="options">The string that contains the options for this class.</param>
        public Ean128Fnc1Options(string options)
            : this()
        {
            // A string that is malformed or too short leaves any fields that were not parsed at
            // zero.
            this.PopulateOptions(options);
        }

        /// <summary>
        /// The options are written as one attribute in the "Dpi;BarAdjust;ModuleSize" form produced
        /// by ToString.
        /// </summary>
        internal void WriteXml(XmlElement controlNode)
        {
            XmlAttribute attr = controlNode.OwnerDocument.CreateAttribute(Ean128Fnc1Options.CODE128);
            attr.Value = this.ToString();
            controlNode.Attributes.Append(attr);
        }

        internal void ReadXml(System.Xml.XmlNode controlNode)
        {
            // Fields are cleared first, so a node without the attribute leaves all values at zero
            // rather than at earlier values.
            this.m_Dpi = 0;
            this.m_BarAdjust = 0;
            this.m_ModuleSize = 0;

            if (controlNode == null || controlNode.Attributes == null)
                return;
            // From here on the parameter holds the attribute node, not the element.
            controlNode = controlNode.Attributes.GetNamedItem(Ean128Fnc1Options.CODE128);
            if (controlNode == null)
                return;
            string strValue = controlNode.Value;
            if (strValue == null)
                return;

            this.PopulateOptions(strValue);
        }
        #endregion
        #region Public Properties
        /// <summary>
        /// Gets or sets the resolution of the printer.
        /// </summary>
        [DefaultValue(0)]
        [C1Description("Desc_Ean128Fnc1Options_Dpi", "Gets or sets the resolution of the printer.")]
        public int Dpi
        {
            get
            {
                return this.m_Dpi;
            }
            set
            {
                if (this.m_Dpi == value)
                    return;
                this.m_Dpi = value;
                NotifyChangeValue();
            }
        }

        /// <summary>
        /// Gets or sets the adjustment size by dot.
        /// </summary>
        [DefaultValue(0)]
        [C1Description("Desc_Ean128Fnc1Options_BarAdjust", "Gets or sets the adjustment size by dot.")]

        public int BarAdjust
        {
            get
            {
                return this.m_BarAdjust;
            }
            set
            {
                if (this.m_BarAdjust == value)
                    return;
                this.m_BarAdjust = value;
                NotifyChangeValue();
            }
        }

        /// <summary>
        /// Gets or sets the horizontal size of the barcode module.
        /// </summary>
        [DefaultValue(0)]
        [C1Description("Desc_Ean128Fnc1Options_ModuleSize", "Gets or sets the horizontal size of the barcode module.")]

        public int ModuleSize
        {
            get
            {
                return this.m_ModuleSize;
            }
            set
            {
                if (this.m_ModuleSize == value)
                    return;
                this.m_ModuleSize = value;
                NotifyChangeValue();
            }
        }
        #endregion
        #region Private members
        /// <summary>
        /// The fields are parsed in order. An exception stops parsing where it occurs, so the
        /// earlier fields keep their parsed values and the later ones keep their previous values.
        /// Example: "300;2" sets Dpi 300 and BarAdjust 2, then indexing the missing third part
        /// throws and ModuleSize is left unchanged.
        /// </summary>
        private void PopulateOptions(string options)
        {
            if (string.IsNullOrEmpty(options))
                return;
            string[] OptionArray = options.Split(';');
            try
            {
                // Invariant culture is used so that the text form matches ToString on any machine
                // locale.
                this.m_Dpi = int.Parse(OptionArray[0], System.Globalization.CultureInfo.InvariantCulture);
                this.m_BarAdjust = int.Parse(OptionArray[1], System.Globalization.CultureInfo.InvariantCulture);
                this.m_ModuleSize = int.Parse(OptionArray[2], System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Gets the options in a string form for this class.
        /// </summary>
        /// <returns>The string that contains the options for this class.</returns>
        public override string ToString()
        {
            // The output always holds three parts, including when they are zero, for example
            // "0;0;0", so PopulateOptions can read it back.
            return String.Empty + this.m_Dpi.ToString(System.Globalization.CultureInfo.InvariantCulture)
                        + ";"
                            + this.m_BarAdjust.ToString(System.Globalization.CultureInfo.InvariantCulture)
                                + ";"
                                    + this.m_ModuleSize.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
        #endregion
        #region BarCodeOptionsBase Members
        /// <summary>
        /// This API supports the product infrastructure and is not intended to be used directly from your code.
        /// Create a copy of current BarCodeOptionsBase instance and return reference to the new cloned object.
        /// </summary>
        /// <returns>A reference to the cloned object.</returns>
        public override object Clone()
        {
            Ean128Fnc1Options newOptions = new Ean128Fnc1Options();
            newOptions.AssignFrom(this);
            return newOptions;
        }

        /// <summary>
        /// Assign a copy of source BarCodeOptionsBase instance into the current one.
        /// </summary>
        /// <param name="source">The <see cref="BarCodeOptionsBase"/> instance to be copied from.</param>
        public override void AssignFrom(BarCodeOptionsBase source)
        {
            // A source of another options type is ignored and no notification is raised.
            Ean128Fnc1Options newOptions = source as Ean128Fnc1Options;
            if (newOptions == null)
                return;
            this.m_BarAdjust = newOptions.m_BarAdjust;
            this.m_Dpi = newOptions.m_Dpi;
            this.m_ModuleSize = newOptions.m_ModuleSize;
            NotifyChangeValue();
        }

        internal override void UpdateBarEngine(BarEngine engine)
        {
            if (engine == null)
                return;
            // No range is checked here or in the setters; the values go to the engine as they are.
            engine.Code128BarAdjust = this.BarAdjust;
            engine.Code128Dpi = this.Dpi;
            engine.Code128ModuleSize = this.ModuleSize;
        }
        #endregion
        #region Variables
        private int m_Dpi;
        private int m_BarAdjust;
        private int m_ModuleSize;
        #endregion
    }
    #endregion    
}
