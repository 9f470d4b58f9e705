using C1.FenleVel.BarCode;
using C1.FenleVel.Localization;
using C1.FenleVel.NativeSerialization;
using C1.FenleVel.Scripting;
using C1.FenleVel.Util;
using C1.Win.Interop;
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace C1.FenleVel
{
    /// <summary>
    /// Represents a barcode on a <see cref="RenderArea"/>. 
    /// </summary>
    public class RenderBarCode : RenderObject
    {
        #region Constants

        //calculated values ids
        internal const int c_flgShowText = 0x000010;
        /// <summary>
        /// Index into the calculated values, separate from the flag bits such as c_flgShowText.
        /// </summary>
        internal const int c_flgCVText = 0;

        // def values
        internal const BarCodeEnum c_DefBarCodeType = BarCodeEnum.Code39;
        /// <summary>
        /// Direction is no longer stored; it maps onto Style.TextAngle.
        /// </summary>
        internal const BarDirectionEnum c_DefBarDirection = BarDirectionEnum.Normal;

        #endregion

        #region Fields

        [XmlAttribute("BarCodeType")]
        [DefaultValue(BarCodeEnum.Code39)]                //BarCodeType for deserialization
        private BarCodeEnum _barCodeType = BarCodeEnum.Code39;

        [XmlAttribute("Text")]
        private string _text;	                            //Text for deserialization

        #endregion

        #region Native serialization
        // props lossed from old versions: none

        // props ids:
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal const int c_pidFirst = 1001;

        /// <summary>
        /// Persisted ids; 1002 is still read for old documents though direction is no longer
        /// written.
        /// </summary>
        private const int
            c_pidBarCodeType = 1001,
            c_pidBarDirection = 1002,
            c_pidText = 1003;

        internal override void NS_Serialize(C1WriterBase writer)
        {
            base.NS_Serialize(writer);
            // Code39 is passed as the default, so a Code39 barcode writes no property.
            writer.WriteEnumProp(c_pidBarCodeType, (int)_barCodeType,
                (int)BarCodeEnum.Code39);
            writer.WriteStringPropIfNotEmpty(c_pidText, _text);
        }

        internal override void NS_DeserializeProp(C1ReaderBase reader)
        {
            switch (reader.PropId)
            {
                case c_pidBarCodeType:
                    _barCodeType = (BarCodeEnum)reader.ReadEnum(); break;

                case c_pidBarDirection:
                    // Old direction values are converted into a text angle on the style when read.
                    this.SerializeDirection = (BarDirectionEnum)reader.ReadEnum(); break;

                case c_pidText:
                    _text = reader.ReadString(); break;

                default:
                    base.NS_DeserializeProp(reader); break;
            }
        }
        #endregion

        #region XmlSerialization

        // properties received only after deserialization to skip writing (when called ShouldSerialize*)  
        // while condition Scripting.DependenciesEnum.DependsOnData from ScriptEngine.Format not implemented

        #region Direction
        [XmlAttribute("Direction")]
        private BarDirectionEnum SerializeDirection
        {
            // Always reports Normal; the real direction lives in Style.TextAngle, so the getter is
            // only for the XML serializer.
            get { return BarDirectionEnum.Normal; }
            set
            {

                // Up maps to 270 degrees, Down to 90, anything else to 0; BarDirection reads the
                // same mapping back.
                switch (value)
                {
                    case BarDirectionEnum.Up:
                        this.Style.SetPropValue((int)StylePropEnum.TextAngle, 270.0f);
                        break;
                    case BarDirectionEnum.Down:
                        this.Style.SetPropValue((int)StylePropEnum.TextAngle, 90.0f);
                        break;
                    default:
                        this.Style.SetPropValue((int)StylePropEnum.TextAngle, 0.0f);
                        break;
                }
            }
        }

        // Provides serialization control that prevents serialization of just initialized
        // property 'Direction'.
        //         customprop mode from native to xml serialization
        [System.Reflection.Obfuscation(Exclude = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        private bool ShouldSerializeDirection()
        {
            // Never written to XML, only read from old files, since TextAngle already carries the
            // value.
            return false;
        }
        #endregion

        #region CVText
        [XmlAttribute("CVText")]
        private string CVText
        {
            // Exposes the calculated text to XML so a resolved value survives saving.
            get { return (string)GetCalculatedValue(RenderBarCode.c_flgCVText); }
            set { SetCalculatedValue(RenderBarCode.c_flgCVText, value); }
        }

        // Provides serialization control that prevents serialization of just initialized
        // property 'CVText'.
        //         customprop mode from native to xml serialization
        [System.Reflection.Obfuscation(Exclude = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        private bool ShouldSerializeCVText()
        {
            // Written only when a calculated text exists.
            return HasCalculatedValue(RenderBarCode.c_flgCVText);
        }
        #endregion
        #endregion

        #region Ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="RenderBarCode"/> class.
        /// </summary>
        public RenderBarCode()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RenderBarCode"/> class
        /// with the specified bar-code type.
        /// </summary>
        /// <param name="codeType">Bar code type.</param>
        public RenderBarCode(BarCodeEnum codeType)
            : this(null, codeType)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RenderBarCode"/> class to be used 
        /// in the specified document.
        /// </summary>
        /// <param name="document">RenderObject's owner document.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public RenderBarCode(TelviLor document)
            : base(document)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RenderBarCode"/> class to be used 
        /// in the specified document and with the specified bar-code type.
        /// </summary>
        /// <param name="document">RenderObject's owner document.</param>
        /// <param name="codeType">Bar code type.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public RenderBarCode(TelviLor document, BarCodeEnum codeType)
            : this(document)
        {
            this.BarCodeType = codeType;
        }
        #endregion

        #region Overrides

        protected override RenderObject CreateSame()
        {
            return new RenderBarCode(this.Document);
        }

        /// <summary>
        /// Resolves scripted text once; an existing calculated value is kept.
        /// </summary>
        protected override void InternalResolveCalculatedValues()
        {
            base.InternalResolveCalculatedValues();

            if (!HasCalculatedValue(RenderBarCode.c_flgCVText))
            {
                string new_t;
                Scripting.DependenciesEnum dependsOn;
                bool ignored;
                // Evaluation uses the original object when this one is a copy, so scripts see the
                // source context.
                Document.ScriptEngine.Format(this.Text, Original != null ? Original : this, false, out new_t, out dependsOn, out ignored);
                if (ignored)
                {
                    // Stored only when formatting reports it as calculated; the flag marks values
                    // that depend on data so they can be recomputed.
                    CalculatedValues.SetPropValue(RenderBarCode.c_flgCVText, new_t, (dependsOn & Scripting.DependenciesEnum.DependsOnData) != 0);
                }
            }
        }

        /// <summary>
        /// Internal (for speed) function to create TypedFragment for this RenderObject
        /// </summary>
        internal override RenderFragment InternalBuildFragment()
        {
            RenderFragment frag = new RenderBarCodeFragment(this);
            BuildMainFragmentProcessChildren(frag);
            return frag;
        }


        public override void AssignFrom(RenderObject source, bool assignDataBinding, bool assignChildren, bool assignAnchors, bool assignHyperlink, bool assignName, bool assignStyle)
        {
            RenderBarCode rbc = source as RenderBarCode;
            if (rbc != null)
            {
                _barCodeType = rbc._barCodeType;
                // Unlike RenderBarCodeEx there are no options to copy.
                _text = rbc._text;
            }
            base.AssignFrom(source, assignDataBinding, assignChildren, assignAnchors, assignHyperlink, assignName, assignStyle);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the type of bar code of this <see cref="RenderBarCode"/>.
        /// </summary>
        public BarCodeEnum BarCodeType
        {
            get { return _barCodeType; }
            set
            {
                if (value == BarCodeEnum.None)
                    throw new Exception(Strings.RenderObject.Errors.InvalidBarCodeNone);
                // This class uses the older engine, so types it cannot draw are rejected when set,
                // not when drawing.
                if (!BarCodeUtils.IsBarcodeSupportedByOldEngine(value))
                    throw new Exception(string.Format(Strings.BarCodeStrings.UnsupportedBarCode, value));
                _barCodeType = value;
            }
        }

        /// <summary>
        /// Indicates whether this <see cref="RenderBarCode"/> will render a Text value under 
        /// the actual barcode.
        /// </summary>
        public bool ShowText
        {
            get
            {
                return GetFlag(c_flgShowText);
            }
            set
            {
                // Stored as a bit in the shared flags word rather than in a field.
                SetFlag(c_flgShowText, value);
            }
        }

        /// <summary>
        /// Gets or sets the object's text.
        /// </summary>
        public string Text
        {
            get
            {
                return _text != null ? _text : string.Empty;
            }
            set
            {
                _text = value;
            }
        }

        /// <summary>
        /// Gets or sets the direction of this <see cref="RenderBarCode"/>.
        /// </summary>
        [Obsolete("Use Style.TextAngle instead.")]
        public BarDirectionEnum BarDirection
        {
            get
            {
                // Exact float comparison; only angles of exactly 270 or 90 map to Up or Down, all
                // others read as Normal.
                float v = (float)this.Style.GetPropValue((int)StylePropEnum.TextAngle, this);

                switch (v)
                {
                    case 270.0f:
                        return BarDirectionEnum.Up;
                    case 90.0f:
                        return BarDirectionEnum.Down;
                    default:
                        return BarDirectionEnum.Normal;
                }
            }
            set
            {
                // Same mapping as deserialization, so setting and reading stay consistent.
                this.SerializeDirection = value;
            }
        }
        #endregion
    }
}
