/*
 * Holds the composition settings for a barcode (checksum, caption grouping, caption position and
 * alignment, bar direction and supplement digits) plus eight child option objects: one for sizing
 * and seven for particular symbologies. It writes and reads them in the native property-id format.
 * The constructor creates every child and registers this instance as its INotify, and each child
 * setter moves that registration to the new child. A change a child reports therefore comes back
 * through INotify.ChangeValue and is forwarded to whatever listener the owner set through Notify.
 * Serialization runs through private serializer classes, one per child type, which map their own
 * ids onto the child's public properties. ShouldSerialize, Reset, AssignFrom and Clone each walk
 * the same six scalar fields and eight children.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Text;
using C1.FenleVel;
using C1.Util.Licensing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using C1.BarCode;
using System.Xml;
using System.Xml.Serialization;
using C1.FenleVel.Localization;
using C1.FenleVel.Serialization;
using C1.FenleVel.NativeSerialization;

namespace C1.FenleVel
{
	/// <summary>
	/// Barcode composition properties.
	/// </summary>
	[C1ClassSerialization(true)]
    public class BarcodeOptions : C1.FenleVel.NativeSerialization.IC1NativeSerializable, ICloneable, C1.BarCode.INotify
    {
        #region Class serializer helpers

        /// <summary>
        /// Base for the per-child serializers: it keeps the child that values are written from and
        /// read into, and it supplies the Deserialize loop that all the subclasses share.
        /// </summary>
        private class BarCodeOptionsBaseSerializer : C1.FenleVel.NativeSerialization.IC1NativeSerializable
        {
            internal const int c_pidFirst = 1;
            /// <summary>
            /// Public field set by the constructor. Each subclass reads it back through its own
            /// typed Options property, which casts it.
            /// </summary>
            public BarCodeOptionsBase Options;
            public BarCodeOptionsBaseSerializer(BarCodeOptionsBase options)
            {
                Options = options;
            }

            /// <summary>
            /// Empty, so a property id that no subclass switch matches reaches here and is dropped
            /// by this code without error.
            /// </summary>
            virtual public void DeserializeProp(C1ReaderBase reader)
            {
            }

            /// <summary>
            /// Writes nothing. Every subclass calls it first, so anything added here would be
            /// written before the subclass's own properties.
            /// </summary>
            public virtual void Serialize(C1WriterBase writer)
            {
            }

            /// <summary>
            /// Pulls properties one at a time. Each ReadProp call that returns true makes
            /// reader.PropId current for the following virtual DeserializeProp, so the subclass
            /// switch sees the right id. The loop ends when ReadProp returns false.
            /// </summary>
            public void Deserialize(C1ReaderBase reader)
            {
                while (reader.ReadProp())
                    DeserializeProp(reader);
            }
        }

        private class BarcodeSizeOptionsSerializer : BarCodeOptionsBaseSerializer
        {
            /// <summary>
            /// Ids for this child start at 1001, outside the 1 to 14 range used by the owning
            /// BarcodeOptions. Every child serializer starts at the same 1001, and only the switch
            /// of the serializer handling the current object compares against them.
            /// </summary>
            internal const int c_pidFirst = 1001;
            const int c_pidModuleSize = c_pidFirst + 0;
            const int c_pidNarrowWideRatio = c_pidFirst + 1;
            const int c_pidSizeMode = c_pidFirst + 2;
            const int c_pidBarHeight = c_pidFirst + 3;
            const int c_pidSupplementSpacing = c_pidFirst + 4;
            public BarcodeSizeOptionsSerializer(BarcodeSizeOptions options)
                : base(options)
            {
            }
            /// <summary>
            /// Hides the base field with a typed view. The constructor accepts only a
            /// BarcodeSizeOptions, so the cast matches the object stored when the serializer was
            /// created.
            /// </summary>
            public new BarcodeSizeOptions Options
            {
                get
                {
                    return (BarcodeSizeOptions)base.Options;
                }
            }
            /// <summary>
            /// The third argument of each write is the same default the size options class uses:
            /// 0.0 module size, 2.0 ratio, Normal (0) mode, 720 twips bar height and 150 twips
            /// supplement spacing. Keep both sides equal if either changes.
            /// </summary>
            public override void Serialize(C1WriterBase writer)
            {
                base.Serialize(writer);
                writer.WriteDoubleProp(c_pidModuleSize, Options.ModuleSize, 0.0);
                // The NarrowWideRatio setter accepts 0 or any value from 2 to 3, so a ratio of 2.5
                // would be written here under id 1002 instead of matching the 2.0 default.
                writer.WriteDoubleProp(c_pidNarrowWideRatio, Options.NarrowWideRatio, 2.0);
                writer.WriteEnumProp(c_pidSizeMode, (long)Options.SizeMode, 0);
                // 720 is c_DefBarHeight, computed as 3 × 240 twips.
                writer.WriteDoubleProp(c_pidBarHeight, Options.BarHeight, 720.0);
                writer.WriteDoubleProp(c_pidSupplementSpacing, Options.SupplementSpacing, 150.0);
            }
            /// <summary>
            /// Values go through the public setters, so their range checks run while reading. A
            /// stored BarHeight or SupplementSpacing of 0 or less, a negative ModuleSize, or a
            /// NarrowWideRatio other than 0 that lies outside 2 to 3 throws
            /// ArgumentOutOfRangeException and stops the read.
            /// </summary>
            public override void DeserializeProp(C1ReaderBase reader)
            {
                switch (reader.PropId)
                {
                    case c_pidModuleSize:
                        Options.ModuleSize = reader.ReadDouble();
                        break;
                    case c_pidNarrowWideRatio:
                        Options.NarrowWideRatio = reader.ReadDouble();
                        break;
                    case c_pidSizeMode:
                        // The stored long is cast back to the enum. The cast accepts any number,
                        // even one with no BarcodeSizeMode member, and the SizeMode setter only
                        // compares before storing it.
                        Options.SizeMode = (BarcodeSizeMode)reader.ReadEnum();
                        break;
                    case c_pidBarHeight:
                        Options.BarHeight = reader.ReadDouble();
                        break;
                    case c_pidSupplementSpacing:
                        Options.SupplementSpacing = reader.ReadDouble();
                        break;
                    // An unknown id falls through to the empty base method.
                    default:
                        base.DeserializeProp(reader);
                        break;
                }
            }
        }

        /// <summary>
        /// Maps the Code49 child's grouping flag and group number to ids 1001 and 1002.
        /// </summary>
        private class Code49OptionsSerializer : BarCodeOptionsBaseSerializer
        {
            internal const int c_pidFirst = 1001;
            const int c_pidGrouping = c_pidFirst + 0;
            const int c_pidGroup = c_pidFirst + 1;
            public Code49OptionsSerializer(Code49Options options)
                : base(options)
            {
            }
            public new Code49Options Options
            {
                get
                {
                    return (Code49Options)base.Options;
                }
            }
            /// <summary>
            /// Unlike the size serializer's calls, no default value is passed to the writer here.
            /// </summary>
            public override void Serialize(C1WriterBase writer)
            {
                base.Serialize(writer);
                writer.WriteBoolProp(c_pidGrouping, Options.Grouping);
                writer.WriteIntProp(c_pidGroup, Options.Group);
            }
            /// <summary>
            /// Assigns through the Code49Options setters, so any checks and notifications those
            /// setters perform also run during reading.
            /// </summary>
            public override void DeserializeProp(C1ReaderBase reader)
            {
                switch (reader.PropId)
                {
                    case c_pidGrouping:
                        Options.Grouping = reader.ReadBool();
                        break;
                    case c_pidGroup:
                        Options.Group = reader.ReadInt();
                        break;
                    default:
                        base.DeserializeProp(reader);
                        break;
                }
            }
        }

        /// <summary>
        /// Maps the PDF417 child's column, row, error level and type to ids 1001 through 1004.
        /// </summary>
        private class PDF417OptionsSerializer : BarCodeOptionsBaseSerializer
        {
            internal const int c_pidFirst = 1001;
            const int c_pidColumn = c_pidFirst + 0;
            const int c_pidRow = c_pidFirst + 1;
            const int c_pidErrorLevel = c_pidFirst + 2;
            const int c_pidType = c_pidFirst + 3;
            public PDF417OptionsSerializer(PDF417Options options)
                : base(options)
            {
            }
            public new PDF417Options Options
            {
                get
                {
                    return (PDF417Options)base.Options;
                }
            }
            public override void Serialize(C1WriterBase writer)
            {
                base.Serialize(writer);
                writer.WriteIntProp(c_pidColumn, Options.Column);
                writer.WriteIntProp(c_pidRow, Options.Row);
                writer.WriteIntProp(c_pidErrorLevel, Options.ErrorLevel);
                // Type travels as its long enum value and is cast back to PDF417Type when read.
                writer.WriteEnumProp(c_pidType, (long)Options.Type);
            }
            public override void DeserializeProp(C1ReaderBase reader)
            {
                switch (reader.PropId)
                {
                    case c_pidColumn:
                        Options.Column = reader.ReadInt();
                        break;
                    case c_pidRow:
                        Options.Row = reader.ReadInt();
                        break;
                    case c_pidErrorLevel:
                        Options.ErrorLevel = reader.ReadInt();
                        break;
                    case c_pidType:
                        Options.Type = (PDF417Type)reader.ReadEnum();
                        break;
                    default:
                        base.DeserializeProp(reader);
                        break;
                }
            }
        }

        /// <summary>
        /// Maps seven QR settings to ids 1001 through 1007: model, error level, version, mask, the
        /// connection flag and number, and the text encoding.
        /// </summary>
        private class QRCodeOptionsSerializer : BarCodeOptionsBaseSerializer
        {
            internal const int c_pidFirst = 1001;
            const int c_pidModel = c_pidFirst + 0;
            const int c_pidErrorLevel = c_pidFirst + 1;
            const int c_pidVersion = c_pidFirst + 2;
            const int c_pidMask = c_pidFirst + 3;
            const int c_pidConnection = c_pidFirst + 4;
            const int c_pidConnectionNumber = c_pidFirst + 5;
            const int c_pidEncodingCodePage = c_pidFirst + 6;

            public QRCodeOptionsSerializer(QRCodeOptions options)
                : base(options)
            {
            }
            public new QRCodeOptions Options
            {
                get
                {
                    return (QRCodeOptions)base.Options;
                }
            }
            public override void Serialize(C1WriterBase writer)
            {
                base.Serialize(writer);
                writer.WriteEnumProp(c_pidModel, (long)Options.Model);
                writer.WriteEnumProp(c_pidErrorLevel, (long)Options.ErrorLevel);
                // Version is written as a plain int, while model, error level and mask travel as
                // enum values.
                writer.WriteIntProp(c_pidVersion, Options.Version);
                writer.WriteEnumProp(c_pidMask, (long)Options.Mask);
                writer.WriteBoolProp(c_pidConnection, Options.Connection);
                writer.WriteIntProp(c_pidConnectionNumber, Options.ConnectionNumber);
                // Encoding uses dedicated writer and reader calls instead of an int or enum,
                // unlike every other QR value here.
                writer.WriteEncodingProp(c_pidEncodingCodePage, Options.Encoding);
            }
            /// <summary>
            /// Each incoming property is matched by its id alone, so values can arrive in any
            /// order.
            /// </summary>
            public override void DeserializeProp(C1ReaderBase reader)
            {
                switch (reader.PropId)
                {
                    case c_pidModel:
                        Options.Model = (QRCodeModel)reader.ReadEnum();
                        break;
                    case c_pidErrorLevel:
                        Options.ErrorLevel = (QRCodeErrorLevel)reader.ReadEnum();
                        break;
                    case c_pidVersion:
                        Options.Version = reader.ReadInt();
                        break;
                    case c_pidMask:
                        Options.Mask = (QRCodeMask)reader.ReadEnum();
                        break;
                    case c_pidConnection:
                        Options.Connection = reader.ReadBool();
                        break;
                    case c_pidConnectionNumber:
                        Options.ConnectionNumber = reader.ReadInt();
                        break;
                    case c_pidEncodingCodePage:
                        Options.Encoding = reader.ReadEncoding();
                        break;
                    default:
                        base.DeserializeProp(reader);
                        break;
                }
            }
        }

        /// <summary>
        /// Only the row count is stored for this child, under id 1001.
        /// </summary>
        private class RssExpandedStackedOptionsSerializer : BarCodeOptionsBaseSerializer
        {
            internal const int c_pidFirst = 1001;
            const int c_pidRowCount = c_pidFirst + 0;
            public RssExpandedStackedOptionsSerializer(RssExpandedStackedOptions options)
                : base(options)
            {
            }
            public new RssExpandedStackedOptions Options
            {
                get
                {
                    return (RssExpandedStackedOptions)base.Options;
                }
            }
            public override void Serialize(C1WriterBase writer)
            {
                base.Serialize(writer);
                writer.WriteIntProp(c_pidRowCount, Options.RowCount);
            }
            public override void DeserializeProp(C1ReaderBase reader)
            {
                switch (reader.PropId)
                {
                    case c_pidRowCount:
                        Options.RowCount = reader.ReadInt();
                        break;
                    default:
                        base.DeserializeProp(reader);
                        break;
                }
            }
        }

        /// <summary>
        /// Maps seven DataMatrix settings to ids 1001 through 1007. The file identifier is the only
        /// value here written and read as a single byte.
        /// </summary>
        private class DataMatrixOptionsSerializer : BarCodeOptionsBaseSerializer
        {
            internal const int c_pidFirst = 1001;
            const int c_pidEccMode = c_pidFirst + 0;
            const int c_pidEcc200SymbolSize = c_pidFirst + 1;
            const int c_pidEcc200EncodingMode = c_pidFirst + 2;
            const int c_pidEcc000_140SymbolSize = c_pidFirst + 3;
            const int c_pidStructuredAppend = c_pidFirst + 4;
            const int c_pidStructureNumber = c_pidFirst + 5;
            const int c_pidFileIdentifier = c_pidFirst + 6;
            public DataMatrixOptionsSerializer(DataMatrixOptions options)
                : base(options)
            {
            }
            public new DataMatrixOptions Options
            {
                get
                {
                    return (DataMatrixOptions)base.Options;
                }
            }
            public override void Serialize(C1WriterBase writer)
            {
                base.Serialize(writer);
                writer.WriteEnumProp(c_pidEccMode, (long)Options.EccMode);
                writer.WriteEnumProp(c_pidEcc200SymbolSize, (long)Options.Ecc200SymbolSize);
                writer.WriteEnumProp(c_pidEcc200EncodingMode, (long)Options.Ecc200EncodingMode);
                writer.WriteEnumProp(c_pidEcc000_140SymbolSize, (long)Options.Ecc000_140SymbolSize);
                writer.WriteBoolProp(c_pidStructuredAppend, Options.StructuredAppend);
                writer.WriteIntProp(c_pidStructureNumber, Options.StructureNumber);
                // This byte write must stay paired with the ReadByte call in DeserializeProp.
                // Reading the value with a different call would not match the format written.
                writer.WriteByteProp(c_pidFileIdentifier, Options.FileIdentifier);
            }
            public override void DeserializeProp(C1ReaderBase reader)
            {
                switch (reader.PropId)
                {
                    case c_pidEccMode:
                        Options.EccMode = (DataMatrixEccMode)reader.ReadEnum();
                        break;
                    case c_pidEcc200SymbolSize:
                        Options.Ecc200SymbolSize = (DataMatrixEcc200SymbolSize)reader.ReadEnum();
                        break;
                    case c_pidEcc200EncodingMode:
                        Options.Ecc200EncodingMode = (DataMatrixEcc200EncodingMode)reader.ReadEnum();
                        break;
                    case c_pidEcc000_140SymbolSize:
                        Options.Ecc000_140SymbolSize = (DataMatrixEcc000_140SymbolSize)reader.ReadEnum();
                        break;
                    case c_pidStructuredAppend:
                        Options.StructuredAppend = reader.ReadBool();
                        break;
                    case c_pidStructureNumber:
                        Options.StructureNumber = reader.ReadInt();
                        break;
                    case c_pidFileIdentifier:
                        Options.FileIdentifier = reader.ReadByte();
                        break;
                    default:
                        base.DeserializeProp(reader);
                        break;
                }
            }
        }

        /// <summary>
        /// Maps the MicroPDF417 compaction mode, file id, segment count, segment index and version
        /// to ids 1001 through 1005. The two enums travel as long values.
        /// </summary>
        private class MicroPDF417OptionsSerializer : BarCodeOptionsBaseSerializer
        {
            internal const int c_pidFirst = 1001;
            const int c_pidCompactionMode = c_pidFirst + 0;
            const int c_pidFileID = c_pidFirst + 1;
            const int c_pidSegmentCount = c_pidFirst + 2;
            const int c_pidSegmentIndex = c_pidFirst + 3;
            const int c_pidVersion = c_pidFirst + 4;
            public MicroPDF417OptionsSerializer(MicroPDF417Options options)
                : base(options)
            {
            }
            public new MicroPDF417Options Options
            {
                get
                {
                    return (MicroPDF417Options)base.Options;
                }
            }
            public override void Serialize(C1WriterBase writer)
            {
                base.Serialize(writer);
                writer.WriteEnumProp(c_pidCompactionMode, (long)Options.CompactionMode);
                writer.WriteIntProp(c_pidFileID, Options.FileID);
                writer.WriteIntProp(c_pidSegmentCount, Options.SegmentCount);
                writer.WriteIntProp(c_pidSegmentIndex, Options.SegmentIndex);
                writer.WriteEnumProp(c_pidVersion, (long)Options.Version);
            }
            public override void DeserializeProp(C1ReaderBase reader)
            {
                switch (reader.PropId)
                {
                    case c_pidCompactionMode:
                        Options.CompactionMode = (MicroPDF417SymbolCompactionMode)reader.ReadEnum();
                        break;
                    case c_pidFileID:
                        Options.FileID = reader.ReadInt();
                        break;
                    case c_pidSegmentCount:
                        Options.SegmentCount = reader.ReadInt();
                        break;
                    case c_pidSegmentIndex:
                        Options.SegmentIndex = reader.ReadInt();
                        break;
                    case c_pidVersion:
                        Options.Version = (MicroPDF417SymbolVersion)reader.ReadEnum();
                        break;
                    default:
                        base.DeserializeProp(reader);
                        break;
                }
            }
        }

        /// <summary>
        /// Maps the composite type and its string value to ids 1001 and 1002.
        /// </summary>
        private class GS1CompositeOptionsSerializer : BarCodeOptionsBaseSerializer
        {
            internal const int c_pidFirst = 1001;
            const int c_pidType = c_pidFirst + 0;
            const int c_pidValue = c_pidFirst + 1;
            public GS1CompositeOptionsSerializer(GS1CompositeOptions options)
                : base(options)
            {
            }
            public new GS1CompositeOptions Options
            {
                get
                {
                    return (GS1CompositeOptions)base.Options;
                }
            }
            public override void Serialize(C1WriterBase writer)
            {
                base.Serialize(writer);
                writer.WriteEnumProp(c_pidType, (long)Options.Type);
                // The only string value among the child serializers. It is read back with
                // ReadString.
                writer.WriteStringProp(c_pidValue, Options.Value);
            }
            public override void DeserializeProp(C1ReaderBase reader)
            {
                switch (reader.PropId)
                {
                    case c_pidType:
                        Options.Type = (GS1CompositeType)reader.ReadEnum();
                        break;
                    case c_pidValue:
                        Options.Value = reader.ReadString();
                        break;
                    default:
                        base.DeserializeProp(reader);
                        break;
                }
            }
        }

        #endregion Class serializer helpers

        #region Constant definition

        private const double c_DefNarrowBarWidth = 15.0;
        /// <summary>
        /// Used by the field initializers, by Reset and by the NS_Serialize calls. ShouldSerialize
        /// tests the same values written out as literals, so a change here must be repeated there.
        /// </summary>
        private const TextAlignment c_DefTextAlign = TextAlignment.Center;
        private const BarCodeDirection c_DefBarDirection = BarCodeDirection.LeftToRight;
        private const BarCodeCaptionPosition c_DefCaptionPosition = BarCodeCaptionPosition.Below;
        private const bool c_DefCaptionGrouping = true;
        private const bool c_DefCheckSumEnabled = true;

        #endregion

        #region Fields
        /// <summary>
        /// Each scalar field starts at its default constant. Reset restores the same constants, and
        /// NS_Serialize passes them as the default argument.
        /// </summary>
        [XmlAttribute("CheckSumEnabled")]
        [DefaultValue(c_DefCheckSumEnabled)]
        private bool _checkSumEnabled = c_DefCheckSumEnabled;

        [XmlAttribute("CaptionGrouping")]
        [DefaultValue(c_DefCaptionGrouping)]
        private bool _captionGrouping = c_DefCaptionGrouping;

        [XmlAttribute("TextAlign")]
        [DefaultValue(c_DefTextAlign)]
        private TextAlignment _textAlign = c_DefTextAlign;

        /// <summary>
        /// Starts as an empty string. The setter stores any string, including null.
        /// </summary>
        [XmlAttribute("SupplementNumber")]
        private string _supplementNumber = string.Empty;

        [XmlAttribute("BarDirection")]
        [DefaultValue(c_DefBarDirection)]
        private BarCodeDirection _barDirection = c_DefBarDirection;

        [XmlAttribute("CaptionPosition")]
        [DefaultValue(c_DefCaptionPosition)]
        private BarCodeCaptionPosition _captionPosition = c_DefCaptionPosition;

        /// <summary>
        /// The eight children are created in the constructor and replaced only through setters that
        /// reject null. Every method here therefore dereferences them without checks.
        /// </summary>
        private BarcodeSizeOptions _sizeOptions;
        private QRCodeOptions _qrCodeOptions;
        private Code49Options _code49Options;
        private PDF417Options _pdf417Options;
        private MicroPDF417Options _microPDF417Options;
        private GS1CompositeOptions _gs1CompositeOptions;
        private RssExpandedStackedOptions _rssExpandedStackedOptions;
        private DataMatrixOptions _dataMatrixOptions;
        /// <summary>
        /// Receives ChangeValue from OnPropertyChanged. It is null until Notify is set, and while
        /// it is null, changes go unreported. Clone does not copy it.
        /// </summary>
        private INotify _notify = null;

        #endregion

        #region Constructors.

        /// <summary>
        /// Initializes new instance of barcode composition properties.
        /// </summary>
        public BarcodeOptions() : base()
        {
            // Each child is created and immediately registered with SetNotify(this), so any change
            // it reports through that registration comes back through INotify.ChangeValue.
            _sizeOptions = new BarcodeSizeOptions();
            _sizeOptions.SetNotify(this);

            _qrCodeOptions = new QRCodeOptions();
            _qrCodeOptions.SetNotify(this);
            _code49Options = new Code49Options();
            _code49Options.SetNotify(this);
            _pdf417Options = new PDF417Options();
            _pdf417Options.SetNotify(this);
            _microPDF417Options = new MicroPDF417Options();
            _microPDF417Options.SetNotify(this);
            _gs1CompositeOptions = new GS1CompositeOptions();
            _gs1CompositeOptions.SetNotify(this);
            _rssExpandedStackedOptions = new RssExpandedStackedOptions();
            _rssExpandedStackedOptions.SetNotify(this);
            _dataMatrixOptions = new DataMatrixOptions();
            _dataMatrixOptions.SetNotify(this);
        }

		#endregion
        
        #region Serialization Helpers
        /// <summary>
        /// Base of the outer ids: the fourteen constants that follow run from 1 (TextAlign) to 14
        /// (RssExpandedStacked).
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal const int c_pidFirst = 1;

        /// <summary>
        /// Reading matches by id alone, so NS_Serialize can write these in an order different from
        /// their numbers, and it does: CheckSumEnabled (4) goes first. Changing a number breaks the
        /// reading of data written under the old one.
        /// </summary>
        const int c_pidTextAlign = c_pidFirst + 0;
        const int c_pidCaptionGrouping = c_pidFirst + 1;
        const int c_pidCaptionPosition = c_pidFirst + 2;
        const int c_pidCheckSumEnabled = c_pidFirst + 3;
        const int c_pidBarCodeDirection = c_pidFirst + 4;
        const int c_pidSupplementNumber = c_pidFirst + 5;
        const int c_pidSizeOptions = c_pidFirst + 6;
        const int c_pidCode49Options = c_pidFirst + 7;
        const int c_pidDataMatrixOptions = c_pidFirst + 8;
        const int c_pidGS1CompositeOptions = c_pidFirst + 9;
        const int c_pidMicroPDF417Options = c_pidFirst + 10;
        const int c_pidPDF417Options = c_pidFirst + 11;
        const int c_pidQRCodeOptions = c_pidFirst + 12;
        const int c_pidRssExpandedStackedOptions = c_pidFirst + 13;

        #endregion

        #region Methods for serialization
        /// <summary>
        /// Treats the supplement as worth saving only when it has at least one character, so null
        /// and empty count alike.
        /// </summary>
        [Obfuscation(Exclude = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        private bool ShouldSerializeSupplementNumber()
        {
            return !string.IsNullOrEmpty(_supplementNumber);
        }

        /// <summary>
        /// Restores an empty string rather than null. Reset goes through this method for the
        /// supplement.
        /// </summary>
        [Obfuscation(Exclude = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        private void ResetSupplementNumber()
        {
            _supplementNumber = string.Empty;
        }

        /// <summary>
        /// These private pairs follow the ShouldSerializeX and ResetX naming that
        /// System.ComponentModel looks up by reflection against public property names, so renaming
        /// a property means renaming its pair. Each delegates to the child: for the size child, a
        /// BarHeight of 1440 instead of 720 makes this true.
        /// </summary>
        [Obfuscation(Exclude = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        private bool ShouldSerializeSizeOptions()
        {
            return _sizeOptions.ShouldSerialize();
        }
        /// <summary>
        /// The size child's Reset assigns its fields directly instead of going through its setters,
        /// so no change notification is raised.
        /// </summary>
        [Obfuscation(Exclude = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        private void ResetSizeOptions()
        {
            _sizeOptions.Reset();
        }

        [Obfuscation(Exclude = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        private bool ShouldSerializeCode49()
        {
            return _code49Options.ShouldSerialize();
        }
        [Obfuscation(Exclude = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        private void ResetCode49()
        {
            _code49Options.Reset();
        }

        [Obfuscation(Exclude = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        private bool ShouldSerializeQRCode()
        {
            return _qrCodeOptions.ShouldSerialize();
        }
        [Obfuscation(Exclude = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        private void ResetQRCode()
        {
            _qrCodeOptions.Reset();
        }

        [Obfuscation(Exclude = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        private bool ShouldSerializePDF417()
        {
            return _pdf417Options.ShouldSerialize();
        }
        [Obfuscation(Exclude = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        private void ResetPDF417()
        {
            _pdf417Options.Reset();
        }

        [Obfuscation(Exclude = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        private bool ShouldSerializeMicroPDF417()
        {
            return _microPDF417Options.ShouldSerialize();
        }
        [Obfuscation(Exclude = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        private void ResetMicroPDF417()
        {
            _microPDF417Options.Reset();
        }

        [Obfuscation(Exclude = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        private bool ShouldSerializeGS1Composite()
        {
            return _gs1CompositeOptions.ShouldSerialize();
        }
        [Obfuscation(Exclude = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        private void ResetGS1Composite()
        {
            _gs1CompositeOptions.Reset();
        }
        [Obfuscation(Exclude = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        private bool ShouldSerializeRssExpandedStacked()
        {
            return _rssExpandedStackedOptions.ShouldSerialize();
        }
        [Obfuscation(Exclude = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        private void ResetRssExpandedStacked()
        {
            _rssExpandedStackedOptions.Reset();
        }

        [Obfuscation(Exclude = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        private bool ShouldSerializeDataMatrix()
        {
            return _dataMatrixOptions.ShouldSerialize();
        }
        [Obfuscation(Exclude = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        private void ResetDataMatrix()
        {
            _dataMatrixOptions.Reset();
        }

        /// <summary>
        /// Forwards a change to the registered listener with this options object as the sender.
        /// With no listener the change is simply not passed on.
        /// </summary>
        private void OnPropertyChanged()
        {
            if (_notify != null)
            {
                _notify.ChangeValue(this);
            }
        }

        /// <summary>
        /// True when any scalar or any child differs from its default, and evaluation stops at the
        /// first true term. Setting CaptionGrouping to false makes !_captionGrouping true and so
        /// the whole result true. The literals must match the c_Def constants.
        /// </summary>
        internal bool ShouldSerialize()
        {
            return (
                !_checkSumEnabled ||
                !_captionGrouping ||
                _textAlign != TextAlignment.Center ||
                ShouldSerializeSupplementNumber() ||
                _barDirection != BarCodeDirection.LeftToRight ||
                _captionPosition != BarCodeCaptionPosition.Below ||
                _sizeOptions.ShouldSerialize() ||
                _qrCodeOptions.ShouldSerialize() ||
                _code49Options.ShouldSerialize() ||
                _pdf417Options.ShouldSerialize() ||
                _microPDF417Options.ShouldSerialize() ||
                _gs1CompositeOptions.ShouldSerialize() ||
                _rssExpandedStackedOptions.ShouldSerialize() ||
                _dataMatrixOptions.ShouldSerialize());
        }

        /// <summary>
        /// Assigns the defaults directly instead of through the setters, so OnPropertyChanged is
        /// not raised. The children keep their identity and their registration with this object;
        /// only their values are reset.
        /// </summary>
        internal void Reset()
        {
            _checkSumEnabled = c_DefCheckSumEnabled;
            _captionGrouping = c_DefCaptionGrouping;
            _textAlign = c_DefTextAlign;
            ResetSupplementNumber();
            _barDirection = c_DefBarDirection;
            _captionPosition = c_DefCaptionPosition;
            _sizeOptions.Reset();
            _qrCodeOptions.Reset();
            _code49Options.Reset();
            _pdf417Options.Reset();
            _microPDF417Options.Reset();
            _gs1CompositeOptions.Reset();
            _rssExpandedStackedOptions.Reset();
            _dataMatrixOptions.Reset();
        }
        /// <summary>
        /// Writes the six scalars, then one nested object per child. Each child is wrapped in a
        /// fresh serializer that reads the child's current values at write time.
        /// </summary>
        internal void NS_Serialize(C1WriterBase writer)
        {
            // Each scalar call receives the field and its c_Def constant, the same constant the
            // field initializer and Reset use.
            writer.WriteBoolProp(c_pidCheckSumEnabled, _checkSumEnabled, c_DefCheckSumEnabled);
            writer.WriteBoolProp(c_pidCaptionGrouping, _captionGrouping, c_DefCaptionGrouping);
            writer.WriteEnumProp(c_pidTextAlign, (long)_textAlign, (long)c_DefTextAlign);
            writer.WriteStringPropIfNotEmpty(c_pidSupplementNumber, _supplementNumber);
            writer.WriteEnumProp(c_pidBarCodeDirection, (long)_barDirection, (long)c_DefBarDirection);
            writer.WriteEnumProp(c_pidCaptionPosition, (long)_captionPosition, (long)c_DefCaptionPosition);
            // Children are reached through the public properties, which return the same instances
            // as the fields.
            writer.WriteObjectProp(c_pidSizeOptions, new BarcodeSizeOptionsSerializer(SizeOptions));
            writer.WriteObjectProp(c_pidQRCodeOptions, new QRCodeOptionsSerializer(QRCode));
            writer.WriteObjectProp(c_pidCode49Options, new Code49OptionsSerializer(Code49));
            writer.WriteObjectProp(c_pidPDF417Options, new PDF417OptionsSerializer(PDF417));
            // These four child writes pass two extra false arguments that the first four writes do
            // not.
            writer.WriteObjectProp(c_pidMicroPDF417Options, new MicroPDF417OptionsSerializer(MicroPDF417), false, false);
            writer.WriteObjectProp(c_pidGS1CompositeOptions, new GS1CompositeOptionsSerializer(GS1Composite), false, false);
            writer.WriteObjectProp(c_pidRssExpandedStackedOptions, new RssExpandedStackedOptionsSerializer(RssExpandedStacked), false, false);
            writer.WriteObjectProp(c_pidDataMatrixOptions, new DataMatrixOptionsSerializer(DataMatrix), false, false);
        }
        /// <summary>
        /// Handles one property whose id the reader has already made current, and the interface
        /// Deserialize calls it in a loop. Scalars are assigned to fields directly, so no setter
        /// check or notification runs for them. Child values are read into the existing children
        /// through their setters. An unrecognised id lands in the empty default case.
        /// </summary>
        internal void NS_DeserializeProp(C1ReaderBase reader)
        {
            switch (reader.PropId)
            {
                case c_pidCheckSumEnabled:
                    _checkSumEnabled = reader.ReadBool();
                    break;
                case c_pidCaptionGrouping:
                    _captionGrouping = reader.ReadBool();
                    break;
                case c_pidTextAlign:
                    _textAlign = (TextAlignment)reader.ReadEnum();
                    break;
                case c_pidSupplementNumber:
                    // The string read is stored as is, with no length or digit check.
                    _supplementNumber = reader.ReadString();
                    break;
                case c_pidBarCodeDirection:
                    _barDirection = (BarCodeDirection)reader.ReadEnum();
                    break;
                case c_pidCaptionPosition:
                    _captionPosition = (BarCodeCaptionPosition)reader.ReadEnum();
                    break;
                case c_pidCode49Options:
                    // The child object is not replaced: the serializer writes the values read into
                    // the instance already held, which keeps its registration with this object.
                    reader.ReadObject(new Code49OptionsSerializer(Code49), null, null);
                    break;
                case c_pidDataMatrixOptions:
                    reader.ReadObject(new DataMatrixOptionsSerializer(DataMatrix), null, null);
                    break;
                case c_pidGS1CompositeOptions:
                    reader.ReadObject(new GS1CompositeOptionsSerializer(GS1Composite), null, null);
                    break;
                case c_pidMicroPDF417Options:
                    reader.ReadObject(new MicroPDF417OptionsSerializer(MicroPDF417), null, null);
                    break;
                case c_pidPDF417Options:
                    reader.ReadObject(new PDF417OptionsSerializer(PDF417), null, null);
                    break;
                case c_pidQRCodeOptions:
                    reader.ReadObject(new QRCodeOptionsSerializer(QRCode), null, null);
                    break;
                case c_pidRssExpandedStackedOptions:
                    reader.ReadObject(new RssExpandedStackedOptionsSerializer(RssExpandedStacked), null, null);
                    break;
                case c_pidSizeOptions:
                    // Size options are handled last in this switch but written first; both orders
                    // work because cases are matched by id.
                    reader.ReadObject(new BarcodeSizeOptionsSerializer(SizeOptions), null, null);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Plain accessor for the listener. Assigning it does not touch the children, which stay
        /// registered with this object.
        /// </summary>
        internal INotify Notify
        {
            get
            {
                return _notify;
            }
            set
            {
                _notify = value;
            }
        }
        /// <summary>
        /// Bottom-to-top and top-to-bottom count as vertical. Every other direction is treated as horizontal.
        /// </summary>
        internal bool IsVertical
        {
            get
            {
                return BarDirection == BarCodeDirection.BottomToTop || BarDirection == BarCodeDirection.TopToBottom;
            }
        }

        #endregion Methods for serialization

        #region Methods

        /// <summary>
        /// Copies all the properties from BarcodeOptions instance of the same type.
        /// </summary>
        public void AssignFrom(BarcodeOptions source)
        {
            // Scalars are copied field by field without notification. The supplement string is
            // shared by reference, which is harmless because strings are immutable. A null source
            // throws NullReferenceException at the first copy.
            _checkSumEnabled = source._checkSumEnabled;
            _captionGrouping = source._captionGrouping;
            _textAlign = source._textAlign;
            _supplementNumber = source._supplementNumber;
            _barDirection = source._barDirection;
            _captionPosition = source._captionPosition;

            // Children are filled in place instead of being swapped for the source's instances.
            // Afterwards the two options objects share no child, and this object's registrations
            // stay as they were.
            _sizeOptions.AssignFrom(source._sizeOptions);
            _qrCodeOptions.AssignFrom(source._qrCodeOptions);
            _code49Options.AssignFrom(source._code49Options);
            _pdf417Options.AssignFrom(source._pdf417Options);
            _microPDF417Options.AssignFrom(source._microPDF417Options);
            _gs1CompositeOptions.AssignFrom(source._gs1CompositeOptions);
            _rssExpandedStackedOptions.AssignFrom(source._rssExpandedStackedOptions);
            _dataMatrixOptions.AssignFrom(source._dataMatrixOptions);

        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the barcode size related options.
        /// </summary>
        [Category("Appearance")]
        [C1Description("BarcodeOptions.SizeOptions", "Specifies options affecting the size of the barcode.")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [XmlElement ("SizeOptions")]
        [C1TypeSerialization(C1TypeSerializationEnum.Content)]
        public BarcodeSizeOptions SizeOptions
        {
            get
            {
                return _sizeOptions;
            }
            set
            {
                // Rejecting null keeps every child non-null. Assigning the instance already held
                // returns without notifying.
                if (value == null)
                    throw new ArgumentNullException();
                if (_sizeOptions == value)
                    return;
                // The old child is unregistered before the swap, and the new one is stored by
                // reference. Edits made later through the caller's own variable therefore also
                // affect this object.
                _sizeOptions.SetNotify(null);
                _sizeOptions = value;
                _sizeOptions.SetNotify(this);
                // Notifies once for the swap itself, since the new child's values may differ from
                // the old ones.
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Indicates whether to split the caption text into groups for barcode types that support it.
        /// </summary>
        [Category("Appearance")]
        [C1Description("BarcodeOptions.CaptionGrouping", "Indicates whether to split the caption text into groups for barcode types that support it.")]
        [DefaultValue(c_DefCaptionGrouping)]
        public bool CaptionGrouping
        {
            get
            {
                return _captionGrouping;
            }
            set
            {
                // Each scalar setter compares first and raises OnPropertyChanged only on a real
                // change. Setting CaptionGrouping to true when it is already true does nothing.
                if (value == _captionGrouping)
                    return;
                _captionGrouping = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Specifies the vertical position of caption relative to barcode.
        /// </summary>
        [Category("Appearance")]
        [C1Description("BarcodeOptions.CaptionPosition", "Specifies the vertical position of caption relative to barcode.")]
        [DefaultValue(c_DefCaptionPosition)]
        public BarCodeCaptionPosition CaptionPosition
        {
            get
            {
                return _captionPosition;
            }
            set
            {
                if (_captionPosition == value)
                    return;
                _captionPosition = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Specifies whether a checksum of the barcode will be computed and included in the barcode when applicable.
        /// </summary>
        [C1Description("BarcodeOptions.CheckSumEnabled", "Specifies whether a checksum of the barcode will be computed and included in the barcode when applicable.")]
        [Category("Behavior")]
        [DefaultValue(c_DefCheckSumEnabled)]
        public bool CheckSumEnabled
        {
            get
            {
                return _checkSumEnabled;
            }
            set
            {
                if (_checkSumEnabled == value)
                    return;
                _checkSumEnabled = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Specifies the supplement for the barcode data, supplement is 2/5 digit for EAN/UPC symbologies.
        /// </summary>
        [C1Description("BarcodeOptions.SupplementNumber", "Specifies the supplement for the barcode data, supplement is 2/5 digit for EAN/UPC symbologies.")]
        public string SupplementNumber
        {
            get
            {
                return _supplementNumber;
            }
            set
            {
                // String equality compares contents, so assigning an equal but distinct string
                // does not notify. Null is accepted and stored.
                if (_supplementNumber == value)
                    return;
                _supplementNumber = value;
                OnPropertyChanged();
            }
        }
        
        /// <summary>
        /// Specifies the caption text alignment.
        /// </summary>
        [Category("Appearance")]
        [C1Description("BarcodeOptions.TextAlign", "Specifies the caption text alignment.")]
        [DefaultValue(c_DefTextAlign)]
        public TextAlignment TextAlign
        {
            get
            {
                return _textAlign;
            }
            set
            {
                if (_textAlign == value)
                    return;
                _textAlign = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the barcode's direction.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("BarcodeOptions.BarDirection", "Gets or sets the barcode's direction.")]
        [DefaultValue(c_DefBarDirection)]
        public BarCodeDirection BarDirection
        {
            get
            {
                return _barDirection;
            }
            set
            {
                if (_barDirection == value)
                    return;
                _barDirection = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets the additional options for Code49 barcodes.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [C1Description("BarcodeOptions.Code49", "Additional options for Code49 barcodes.")]
        [C1TypeSerialization(C1TypeSerializationEnum.Content)]
        [C1IgnoreTypeConverter]
        public Code49Options Code49
        {
            get
            {
                return _code49Options;
            }
            set
            {
                // Same replace-and-register steps as SizeOptions, applied to the Code49 child:
                // reject null, ignore the same instance, unregister the old child, register the
                // new one, then notify.
                if (value == null) throw new ArgumentNullException("value");
                if (_code49Options == value) return;
                _code49Options.SetNotify(null);
                _code49Options = value;
                _code49Options.SetNotify(this);
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Gets the additional options for QR barcodes.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [C1Description("BarcodeOptions.QRCode", "Additional options for QR barcodes.")]
        [C1TypeSerialization(C1TypeSerializationEnum.Content)]
        [C1IgnoreTypeConverter]
        public QRCodeOptions QRCode
        {
            get
            {
                return _qrCodeOptions;
            }
            set
            {
                // As with every child setter, the old QR child gets SetNotify(null) before the new
                // one is registered with this object.
                if (value == null) throw new ArgumentNullException("value");
                if (_qrCodeOptions == value) return;
                _qrCodeOptions.SetNotify(null);
                _qrCodeOptions = value;
                _qrCodeOptions.SetNotify(this);
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Gets the additional options for PDF417 barcodes.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [C1Description("BarcodeOptions.PDF417", "Additional options for PDF417 barcodes.")]
        [C1TypeSerialization(C1TypeSerializationEnum.Content)]
        [C1IgnoreTypeConverter]
        public PDF417Options PDF417
        {
            get
            {
                return _pdf417Options;
            }
            set
            {
                if (value == null) throw new ArgumentNullException("value");
                if (_pdf417Options == value) return;
                _pdf417Options.SetNotify(null);
                _pdf417Options = value;
                _pdf417Options.SetNotify(this);
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Gets the additional options for MicroPDF417 barcodes.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [C1Description("BarcodeOptions.MicroPDF417", "Additional options for MicroPDF417 barcodes.")]
        [C1TypeSerialization(C1TypeSerializationEnum.Content)]
        [C1IgnoreTypeConverter]
        public MicroPDF417Options MicroPDF417
        {
            get
            {
                return _microPDF417Options;
            }
            set
            {
                if (value == null) throw new ArgumentNullException("value");
                if (_microPDF417Options == value) return;
                _microPDF417Options.SetNotify(null);
                _microPDF417Options = value;
                _microPDF417Options.SetNotify(this);
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Gets the additional options for composite barcodes.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [C1Description("BarcodeOptions.GS1Composite", "Additional options for composite barcodes.")]
        [C1TypeSerialization(C1TypeSerializationEnum.Content)]
        [C1IgnoreTypeConverter]
        public GS1CompositeOptions GS1Composite
        {
            get
            {
                return _gs1CompositeOptions;
            }
            set
            {
                if (value == null) throw new ArgumentNullException("value");
                if (_gs1CompositeOptions == value) return;
                _gs1CompositeOptions.SetNotify(null);
                _gs1CompositeOptions = value;
                _gs1CompositeOptions.SetNotify(this);
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Gets the additional options for RSS expanded stacked barcodes.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [C1Description("BarcodeOptions.RssExpandedStacked", "Additional options for RSS expanded stacked barcodes.")]
        [C1TypeSerialization(C1TypeSerializationEnum.Content)]
        [C1IgnoreTypeConverter]
        public RssExpandedStackedOptions RssExpandedStacked
        {
            get
            {
                return _rssExpandedStackedOptions;
            }
            set
            {
                if (value == null) throw new ArgumentNullException("value");
                if (_rssExpandedStackedOptions == value) return;
                _rssExpandedStackedOptions.SetNotify(null);
                _rssExpandedStackedOptions = value;
                _rssExpandedStackedOptions.SetNotify(this);
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Gets the additional options for DataMatrix barcodes.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [C1Description("BarcodeOptions.DataMatrix", "Additional options for DataMatrix barcodes.")]
        [C1TypeSerialization(C1TypeSerializationEnum.Content)]
        [C1IgnoreTypeConverter]
        public DataMatrixOptions DataMatrix
        {
            get
            {
                return _dataMatrixOptions;
            }
            set
            {
                if (value == null) throw new ArgumentNullException("value");
                if (_dataMatrixOptions == value) return;
                _dataMatrixOptions.SetNotify(null);
                _dataMatrixOptions = value;
                _dataMatrixOptions.SetNotify(this);
                OnPropertyChanged();
            }
        }
        #endregion Public properties

        #region IC1NativeSerializable

        /// <summary>
        /// Explicit implementation, so it is reached only through the interface. It delegates to
        /// NS_Serialize.
        /// </summary>
        void C1.FenleVel.NativeSerialization.IC1NativeSerializable.Serialize(C1.FenleVel.NativeSerialization.C1WriterBase writer)
        {
            this.NS_Serialize(writer);
        }
        void C1.FenleVel.NativeSerialization.IC1NativeSerializable.Deserialize(C1.FenleVel.NativeSerialization.C1ReaderBase reader)
        {
            // Each ReadProp call advances to the next property and makes its id current, and that
            // property is dispatched through NS_DeserializeProp. The loop stops when ReadProp
            // returns false.
            while (reader.ReadProp())
                this.NS_DeserializeProp(reader);
        }

        #endregion IC1NativeSerializable

        #region ICloneable Members

        /// <summary>
        /// Creates a clone of this instance.
        /// </summary>
        /// <returns>BarcodeOptions instance identical to this instance.</returns>
        public object Clone()
        {
            // The new instance builds its own children registered with itself, then receives
            // copies of all values. Its Notify stays null, so the clone reports changes to no one
            // until a listener is set.
            var result = new BarcodeOptions();
            result.AssignFrom(this);
            return result;
        }

        #endregion ICloneable Members

        #region INotify

        /// <summary>
        /// Called by a child registered through SetNotify. The sender is ignored and the change is
        /// raised again with this object as sender, so the listener sees the whole options object
        /// as changed.
        /// </summary>
        [Obfuscation(Exclude = true, ApplyToMembers = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        void INotify.ChangeValue(object sender)
        {
            OnPropertyChanged();
        }
        #endregion
    }
}
