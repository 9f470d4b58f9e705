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
    public class RenderBarCodeEx : RenderObject
    {
        #region Constants

        //calculated values ids
        internal const int c_flgCVText = 0;

        // def values
        private const BarCodeEnum c_DefBarCodeType = BarCodeEnum.Code39;

        #endregion

        #region Fields

        /// <summary>
        /// The default here must match the initializer, or XML serialization would omit a
        /// non-default value or write the default.
        /// </summary>
        [XmlAttribute("BarCodeType")]
        [DefaultValue(BarCodeEnum.Code39)]                //BarCodeType for deserialization
        private BarCodeEnum _barCodeType = BarCodeEnum.Code39;

        [XmlElement("Options")]
        [C1.FenleVel.Serialization.C1TypeSerialization(C1.FenleVel.Serialization.C1TypeSerializationEnum.Content)]
        private BarcodeOptions _options = new BarcodeOptions();

        [XmlAttribute("Text")]
        private string _text;	                            //Text for deserialization

        #endregion

        #region Native serialization
        // props lossed from old versions: none

        // props ids:
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal const int c_pidFirst = 1001;

        /// <summary>
        /// These ids are persisted in native streams; changing a value breaks reading documents
        /// written earlier.
        /// </summary>
        private const int
            c_pidBarCodeType = 1001,
            c_pidOptions = 1002,
            c_pidText = 1003;


        /// <summary>
        /// Base properties are written first; the reader dispatches by id, so order only matters
        /// for readability of the stream.
        /// </summary>
        internal override void NS_Serialize(C1WriterBase writer)
        {
            base.NS_Serialize(writer);
            writer.WriteEnumProp(c_pidBarCodeType, (int)_barCodeType);
            // Null and empty text are both skipped, so after a round trip _text reads back as
            // null, which Text reports as empty.
            writer.WriteStringPropIfNotEmpty(c_pidText, _text);
            // Options is written as a nested object and read back into the existing instance,
            // never replaced.
            writer.WriteObjectProp(c_pidOptions, (NativeSerialization.IC1NativeSerializable)this.Options, false, false);
        }

        internal override void NS_DeserializeProp(C1ReaderBase reader)
        {
            switch (reader.PropId)
            {
                case c_pidBarCodeType:
                    _barCodeType = (BarCodeEnum)reader.ReadEnum(); break;

                case c_pidOptions:
                    // Deserializes into the existing Options instance, so the field keeps its
                    // identity and any holders of it see the change.
                    reader.ReadObject((NativeSerialization.IC1NativeSerializable)this.Options, null, null); break;

                case c_pidText:
                    _text = reader.ReadString(); break;

                // Unknown ids fall through to the base class, which owns all ids below c_pidFirst.
                default:
                    base.NS_DeserializeProp(reader); break;
            }
        }
        #endregion

        #region XmlSerialization

        #region Options
        // Provides serialization control that prevents serialization of just initialized
        // property 'Options'.
        //         customprop mode from native to xml serialization
        [System.Reflection.Obfuscation(Exclude = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        private bool ShouldSerializeOptions()
        {
            // Options is skipped in XML while it is still in its freshly initialized state.
            return this._options.ShouldSerialize();
        }
        #endregion
        #endregion

        #region Ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="RenderBarCodeEx"/> class.
        /// </summary>
        public RenderBarCodeEx()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RenderBarCodeEx"/> class
        /// with the specified bar-code type.
        /// </summary>
        /// <param name="barCodeType">Bar code type.</param>
        public RenderBarCodeEx(BarCodeEnum barCodeType)
            : this(null, barCodeType)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RenderBarCodeEx"/> class to be used 
        /// in the specified document.
        /// </summary>
        /// <param name="document">RenderObject's owner document.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public RenderBarCodeEx(TelviLor document)
            : base(document)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RenderBarCodeEx"/> class to be used 
        /// in the specified document and with the specified bar-code type.
        /// </summary>
        /// <param name="document">RenderObject's owner document.</param>
        /// <param name="barCodeType">Bar code type.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public RenderBarCodeEx(TelviLor document, BarCodeEnum barCodeType)
            : this(document)
        {
            // Goes through the property setter so BarCodeEnum.None is rejected even from the
            // constructor.
            this.BarCodeType = barCodeType;
        }
        #endregion

        #region Overrides

        protected override RenderObject CreateSame()
        {
            // Only the document is passed; AssignFrom copies the barcode fields afterwards.
            return new RenderBarCodeEx(this.Document);
        }

        /// <summary>
        /// Internal (for speed) function to create TypedFragment for this RenderObject
        /// </summary>
        internal override RenderFragment InternalBuildFragment()
        {
            RenderFragment frag = new RenderBarCodeExFragment(this);
            BuildMainFragmentProcessChildren(frag);
            return frag;
        }


        /// <summary>
        /// Options are copied into this instance's own object rather than shared, so the two
        /// objects stay independent.
        /// </summary>
        public override void AssignFrom(RenderObject source, bool assignDataBinding, bool assignChildren, bool assignAnchors, bool assignHyperlink, bool assignName, bool assignStyle)
        {
            RenderBarCodeEx rbc = source as RenderBarCodeEx;
            if (rbc != null)
            {
                _barCodeType = rbc._barCodeType;
                this._options.AssignFrom(rbc._options);
                _text = rbc._text;
            }
            // Barcode fields are copied before the base call; a source of another type copies only
            // the base state.
            base.AssignFrom(source, assignDataBinding, assignChildren, assignAnchors, assignHyperlink, assignName, assignStyle);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the object's text.
        /// </summary>
        public string Text
        {
            get
            {
                // Never returns null, so callers such as script formatting can rely on a string.
                return _text != null ? _text : string.Empty;
            }
            set
            {
                _text = value;
            }
        }

        /// <summary>
        /// Gets or sets the type of bar code of this <see cref="RenderBarCodeEx"/>.
        /// </summary>
        public BarCodeEnum BarCodeType
        {
            get { return _barCodeType; }
            set
            {
                // None is rejected because a barcode object must always encode something.
                if (value == BarCodeEnum.None)
                    throw new Exception(Strings.RenderObject.Errors.InvalidBarCodeNone);
                _barCodeType = value;
            }
        }

        /// <summary>
        /// Gets options for render <see cref="RenderBarCodeEx"/>.
        /// </summary>
        public BarcodeOptions Options
        {
            get { return _options; }
        }


        #endregion
    }
}
