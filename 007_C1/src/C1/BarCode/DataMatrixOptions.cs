/*
 * Holds the Data Matrix settings for a barcode: ECC mode, the two symbol-size choices, the
 * encoding mode, the structured-append flag, number and file identifier, and a text encoding.
 * Every value starts from a c_Def constant or DEFAULT_ENCODING and can be parsed from a
 * comma-separated "Name=Value" string. ToString writes back only the non-default values, in the
 * form the string constructor reads. Setters and AssignFrom raise NotifyChangeValue,
 * ShouldSerialize and Reset test against and restore the same defaults, and UpdateBarEngine copies
 * every value onto a BarEngine.
 */
using System;
using System.Text;
using System.ComponentModel;
using C1.Win.BarCode.Localization;

namespace C1.BarCode
{
	/// <summary>
	/// The DataMatrixOptions class.
	/// </summary>
	[TypeConverter(typeof(DataMatrixConverter))]
	public class DataMatrixOptions : BarCodeOptionsBase
	{
		/// <summary>
		/// These names serve as the keys the string constructor searches for and as the labels
		/// ToString writes, so renaming one changes the options-string format in both directions.
		/// </summary>
		internal const string EccModePropertyName = "EccMode";
		internal const string Ecc200SymbolSizePropertyName = "Ecc200SymbolSize";
		internal const string Ecc200EncodingModePropertyName = "Ecc200EncodingMode";
		internal const string Ecc000_140SymbolSizePropertyName = "Ecc000_140SymbolSize";
		internal const string StructuredAppendPropertyName = "StructuredAppend";
		internal const string StructureNumberPropertyName = "StructureNumber";
		internal const string FileIdentifierPropertyName = "FileIdentifier";
        /// <summary>
        /// Key for the encoding in the options string; its value is a numeric code page, not an
        /// encoding name.
        /// </summary>
        private const string Option_Encoding = "EncodingCodePage";

		#region fields
		/// <summary>
		/// The defaults are shared by the constructor, ShouldSerialize, Reset and ToString, so
		/// changing one shifts what every one of them treats as "not set".
		/// </summary>
		private const DataMatrixEccMode c_DefEccMode = DataMatrixEccMode.ECC200;
		private const DataMatrixEcc200SymbolSize c_DefEcc200SymbolSize = DataMatrixEcc200SymbolSize.SquareAuto;
		private const DataMatrixEcc200EncodingMode c_DefEcc200EncodingMode = DataMatrixEcc200EncodingMode.Auto;
		private const DataMatrixEcc000_140SymbolSize c_DefEcc000_140SymbolSize = DataMatrixEcc000_140SymbolSize.Auto;
		private const bool c_DefStructuredAppend = false;
		private const int c_DefStructureNumber = 0;
		private const byte c_DefFileIdentifier = 0;

		private DataMatrixEccMode _eccMode;
		private DataMatrixEcc200SymbolSize _ecc200SymbolSize;
		private DataMatrixEcc200EncodingMode _ecc200EncodingMode;
		private DataMatrixEcc000_140SymbolSize _ecc000_140SymbolSize;
		private bool _structuredAppend;
		private int _structureNumber;
		private byte _fileIdentifier;
		internal const char FUNC1 = ((char)8192);
		internal const char Macro05 = ((char)8196);
		internal const char Macro06 = ((char)8197);
        /// <summary>
        /// Text encoding handed to the engine as DataMatrixEncoding; it starts as the base class
        /// DEFAULT_ENCODING and is compared against it when deciding persistence.
        /// </summary>
        private Encoding _encoding;
		#endregion

		#region constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="DataMatrixOptions"/> class.
		/// </summary>
		public DataMatrixOptions()
		{
			this._eccMode = c_DefEccMode;
			this._ecc200SymbolSize = c_DefEcc200SymbolSize;
			this._ecc200EncodingMode = c_DefEcc200EncodingMode;
			this._ecc000_140SymbolSize = c_DefEcc000_140SymbolSize;
			this._structuredAppend = c_DefStructuredAppend;
			this._structureNumber = c_DefStructureNumber;
			this._fileIdentifier = c_DefFileIdentifier;
            _encoding = DEFAULT_ENCODING;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DataMatrixOptions"/> class with specific options string.
		/// </summary>
		/// <param name="str">The options string.</param>
		public DataMatrixOptions(string str)
			: this()
		{
            _encoding = DEFAULT_ENCODING;
			// A null or empty string keeps every default set by this().
			if (String.IsNullOrEmpty(str)) return;

			// split the string and add it to the collection.
			foreach(string s in str.Split(','))
			{
				// Each comma-separated piece is tested against every key with IndexOf, so a key
				// may sit anywhere in the piece, such as after the leading space ToString emits.
				// The value is whatever follows the key plus one character for '='. For example,
				// in " StructureNumber=3" the index is 1, 1 + 15 + 1 = 17, and Substring(17)
				// yields "3". Fields are written directly, so no change notification is raised
				// while constructing.
				int index = -1;
				if ((index = s.IndexOf(EccModePropertyName, StringComparison.InvariantCulture)) >= 0)
				{
					// Enum.Parse throws when the text after '=' is not a member name or number of
					// the enum, and construction then fails.
					_eccMode = (DataMatrixEccMode)Enum.Parse(typeof(DataMatrixEccMode), s.Substring(index + EccModePropertyName.Length + 1));
				}

				if ((index = s.IndexOf(Ecc200SymbolSizePropertyName, StringComparison.InvariantCulture)) >= 0)
				{
					_ecc200SymbolSize = (DataMatrixEcc200SymbolSize)Enum.Parse(typeof(DataMatrixEcc200SymbolSize), s.Substring(index + Ecc200SymbolSizePropertyName.Length + 1));
				}

				if ((index = s.IndexOf(Ecc200EncodingModePropertyName, StringComparison.InvariantCulture)) >= 0)
				{
					_ecc200EncodingMode = (DataMatrixEcc200EncodingMode)Enum.Parse(typeof(DataMatrixEcc200EncodingMode), s.Substring(index + Ecc200EncodingModePropertyName.Length + 1));
				}

				if ((index = s.IndexOf(Ecc000_140SymbolSizePropertyName, StringComparison.InvariantCulture)) >= 0)
				{
					_ecc000_140SymbolSize = (DataMatrixEcc000_140SymbolSize)Enum.Parse(typeof(DataMatrixEcc000_140SymbolSize), s.Substring(index + Ecc000_140SymbolSizePropertyName.Length + 1));
				}

				if ((index = s.IndexOf(StructuredAppendPropertyName, StringComparison.InvariantCulture)) >= 0)
				{
					// Boolean.Parse accepts "True" or "False" in any case and throws on anything
					// else.
					_structuredAppend = Boolean.Parse(s.Substring(index + StructuredAppendPropertyName.Length + 1));
				}

				if ((index = s.IndexOf(StructureNumberPropertyName, StringComparison.InvariantCulture)) >= 0)
				{
					// Int32.Parse throws FormatException on non-numeric text.
					_structureNumber = Int32.Parse(s.Substring(index + StructureNumberPropertyName.Length + 1));
				}

				if ((index = s.IndexOf(FileIdentifierPropertyName, StringComparison.InvariantCulture)) >= 0)
				{
					// Byte.Parse throws OverflowException for values above 255.
					_fileIdentifier = Byte.Parse(s.Substring(index + FileIdentifierPropertyName.Length + 1));
				}

				if ((index = s.IndexOf(Option_Encoding, StringComparison.InvariantCulture)) >= 0)
				{
                    // The value is parsed as an integer code page and resolved with
                    // Encoding.GetEncoding, which throws for a code page the platform does not
                    // support.
                    this._encoding = Encoding.GetEncoding(int.Parse(s.Substring(index + Option_Encoding.Length + 1)));
				}
			}
		}
		#endregion

		#region ** object model
        /// <summary>
        /// Determines whether the <see cref="Encoding"/> property should be persisted.
        /// </summary>
        /// <returns><b>True</b> if a <see cref="Encoding"/> property should be persisted, otherwise <b>false</b>.</returns>
        protected bool ShouldSerializeEncoding()
        {
            // The decision rests on the base class IsDefaultEncoding test, not on a code-page
            // comparison.
            return !IsDefaultEncoding(this._encoding);
        }

        /// <summary>
        /// Restores the <see cref="Encoding"/> property to its default value.
        /// </summary>
        protected void ResetEncoding()
        {
            this._encoding = DEFAULT_ENCODING;
        }

		/// <summary>
		/// Determines whether properties of this <see cref="DataMatrixOptions"/> instance 
		/// should be persisted.
		/// </summary>
		/// <returns><b>True</b> if a <see cref="DataMatrixOptions"/> instance should be persisted, otherwise <b>false</b>.</returns>
		public bool ShouldSerialize()
		{
			// True as soon as any one value differs from its default, the encoding included, so
			// the whole options object is persisted if a single property was changed.
			return (_eccMode != c_DefEccMode 
				|| _ecc200SymbolSize != c_DefEcc200SymbolSize
				|| _ecc200EncodingMode != c_DefEcc200EncodingMode
				|| _ecc000_140SymbolSize != c_DefEcc000_140SymbolSize
				|| _structuredAppend != c_DefStructuredAppend
				|| _structureNumber != c_DefStructureNumber
				|| _fileIdentifier != c_DefFileIdentifier
                || this.ShouldSerializeEncoding());
		}

		/// <summary>
		/// Restores all properties to their default values.
		/// </summary>
		public void Reset()
		{
			// Fields are reset directly, so unlike the setters this raises no NotifyChangeValue.
			_eccMode = c_DefEccMode;
			_ecc200SymbolSize = c_DefEcc200SymbolSize;
			_ecc200EncodingMode = c_DefEcc200EncodingMode;
			_ecc000_140SymbolSize = c_DefEcc000_140SymbolSize;
			_structuredAppend = c_DefStructuredAppend;
			_structureNumber = c_DefStructureNumber;
			_fileIdentifier = c_DefFileIdentifier;
            this._encoding = DEFAULT_ENCODING;
		}

		/// <summary>
		/// Returns a string representation of this <see cref="DataMatrixOptions"/> instance.
		/// </summary>
		/// <returns>The string representation of this <see cref="DataMatrixOptions"/> instance.</returns>
		public override string ToString()
		{
			// Each non-default value is appended with a leading ", " separator, and the first
			// separator is cut off below. For example, StructureNumber 3 and FileIdentifier 7
			// build ", StructureNumber=3, FileIdentifier=7", which is returned as
			// "StructureNumber=3, FileIdentifier=7".
			StringBuilder sb = new StringBuilder();
			if (EccMode != c_DefEccMode)
			{
				sb.Append(String.Format(", {0}={1}", EccModePropertyName, EccMode));
			}
			if (Ecc200SymbolSize != c_DefEcc200SymbolSize)
			{
				sb.Append(String.Format(", {0}={1}", Ecc200SymbolSizePropertyName, Ecc200SymbolSize));
			}
			if (Ecc200EncodingMode != c_DefEcc200EncodingMode)
			{
				sb.Append(String.Format(", {0}={1}", Ecc200EncodingModePropertyName, Ecc200EncodingMode));
			}
			if (Ecc000_140SymbolSize != c_DefEcc000_140SymbolSize)
			{
				sb.Append(String.Format(", {0}={1}", Ecc000_140SymbolSizePropertyName, Ecc000_140SymbolSize));
			}
			if (StructuredAppend != c_DefStructuredAppend)
			{
				sb.Append(String.Format(", {0}={1}", StructuredAppendPropertyName, StructuredAppend));
			}
			if (StructureNumber != c_DefStructureNumber)
			{
				sb.Append(String.Format(", {0}={1}", StructureNumberPropertyName, StructureNumber));
			}
			if (FileIdentifier != c_DefFileIdentifier)
			{
				sb.Append(String.Format(", {0}={1}", FileIdentifierPropertyName, FileIdentifier));
			}
            // The encoding is compared by CodePage number here, while ShouldSerializeEncoding uses
            // IsDefaultEncoding instead.
            if (this.Encoding.CodePage != DEFAULT_ENCODING.CodePage)
            {
                sb.Append(String.Format(", {0}={1}", Option_Encoding, this.Encoding.CodePage));
            }

			// Any appended entry is longer than two characters, so an empty builder, meaning
			// everything is at its default, returns string.Empty.
			if (sb.Length > 2)
				return sb.ToString().Substring(2);
			else
				return string.Empty;
		}
		#endregion

		#region public properties
		/// <summary>
		/// Gets or sets the ECC mode.
		/// </summary>
		[DefaultValue(c_DefEccMode),C1Description("Desc_DataMatrix_EccMode", "Gets or sets the ECC mode.")]
		[NotifyParentProperty(true)]
		public DataMatrixEccMode EccMode
		{
			get { return _eccMode; }
			set
			{
				// Every setter returns early on an unchanged value, so NotifyChangeValue fires
				// only on a real change.
				if (_eccMode == value) return;
				_eccMode = value;
				this.NotifyChangeValue();
			}
		}

		/// <summary>
		/// Gets or sets the size of the ECC200 symbol.
		/// </summary>
		[DefaultValue(c_DefEcc200SymbolSize), C1Description("Desc_DataMatrix_Ecc200SymbolSize", "Gets or sets the size of the ECC200 symbol.")]
		[NotifyParentProperty(true)]
		public DataMatrixEcc200SymbolSize Ecc200SymbolSize
		{
			get { return _ecc200SymbolSize; }
			set
			{
				if (_ecc200SymbolSize == value) return;
				_ecc200SymbolSize = value;
				this.NotifyChangeValue();
			}
		}

		/// <summary>
		/// Gets or sets the ECC200 encoding mode.
		/// </summary>
		[DefaultValue(c_DefEcc200EncodingMode), C1Description("Desc_DataMatrix_Ecc200EncodingMode", "Gets or sets the ECC200 encoding mode.")]
		[NotifyParentProperty(true)]
		public DataMatrixEcc200EncodingMode Ecc200EncodingMode
		{
			get { return _ecc200EncodingMode; }
			set
			{
				if (_ecc200EncodingMode == value) return;
				_ecc200EncodingMode = value;
				this.NotifyChangeValue();
			}
		}

		/// <summary>
		/// Gets or sets the size of the ECC000-140 symbol.
		/// </summary>
		[DefaultValue(c_DefEcc000_140SymbolSize), C1Description("Desc_DataMatrix_Ecc000_140SymbolSize", "Gets or sets the size of the ECC000-140 symbol.")]
		[NotifyParentProperty(true)]
		public DataMatrixEcc000_140SymbolSize Ecc000_140SymbolSize
		{
			get { return _ecc000_140SymbolSize; }
			set
			{
				if (_ecc000_140SymbolSize == value) return;
				_ecc000_140SymbolSize = value;
				this.NotifyChangeValue();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the current symbol is part of structured append symbols.
		/// </summary>
		[DefaultValue(c_DefStructuredAppend), C1Description("Desc_DataMatrix_StructuredAppend", "Gets or sets a value indicating whether the current symbol is part of structured append symbols.")]
		[NotifyParentProperty(true)]
		public bool StructuredAppend
		{
			get { return _structuredAppend; }
			set
			{
				if (_structuredAppend == value) return;
				_structuredAppend = value;
				this.NotifyChangeValue();
			}
		}

		/// <summary>
		/// Gets or sets the structure number of current symbol within the structuerd append symbols.
		/// </summary>
		/// <remarks>Structure Number=0~15.</remarks>
		[DefaultValue(c_DefStructureNumber), C1Description("Desc_DataMatrix_StructureNumber", "Gets or sets the structure number of current symbol within the structuerd append symbols.")]
		[NotifyParentProperty(true)]
		public int StructureNumber
		{
			get { return _structureNumber; }
			set
			{
				// The equality test comes before the range test, so assigning the current value
				// never throws. A value outside 0 to 15 throws BarCodeException and leaves the
				// field unchanged.
				if (_structureNumber == value) return;
				if (value < 0 || value > 15)
					throw new BarCodeException(BarCodeException.EnumErrorCode.DataMatrixStructureNumber);
				_structureNumber = value;
				this.NotifyChangeValue();
			}
		}

		/// <summary>
		/// Gets or sets the file identifier of a related group of structured append symbols.
		/// </summary>
		/// <remarks>File Identifier=0~254.</remarks>
		[DefaultValue(c_DefFileIdentifier), C1Description("Desc_DataMatrix_FileIdentifier", "Gets or sets the file identifier of a related group of structured append symbols.")]
		[NotifyParentProperty(true)]
		public byte FileIdentifier
		{
			get { return _fileIdentifier; }
			set
			{
				if (_fileIdentifier == value) return;
				// All byte values from 0 to 254 are accepted, and 0xFF throws BarCodeException
				// without changing the field.
				if (value == 0xFF)
					throw new BarCodeException(BarCodeException.EnumErrorCode.DataMatrixFileIdentifier);
				_fileIdentifier = value;
				NotifyChangeValue();
			}
		}

        /// <summary>
        /// Design-time property to specify encoding in designer.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal Encoding Encoding
        {
            get { return this._encoding; }
            set 
            {
                // SetEncoding from the base class updates the field through the ref argument, and
                // a notification is raised only when it returns true.
                if(SetEncoding(ref _encoding, value))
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
			// The copy starts from defaults and is filled by AssignFrom, which raises one
			// NotifyChangeValue on the new instance before it is returned.
			DataMatrixOptions newOptions = new DataMatrixOptions();
			newOptions.AssignFrom(this);
			return newOptions;
		}

		/// <summary>
		/// Assigns itself options from another options.
		/// </summary>
		/// <param name="source"></param>
		public override void AssignFrom(BarCodeOptionsBase source)
		{
			// A source that is null or not a DataMatrixOptions is ignored without error.
			DataMatrixOptions options = source as DataMatrixOptions;
			if (options == null)
				return;

            // Fields are copied directly, bypassing the setters' range checks and per-property
            // notifications. The Encoding reference itself is shared with the source.
            this._ecc000_140SymbolSize = options._ecc000_140SymbolSize;
            this._ecc200EncodingMode = options._ecc200EncodingMode;
            this._ecc200SymbolSize = options._ecc200SymbolSize;
            this._eccMode = options._eccMode;
            this._encoding = options._encoding;
            this._fileIdentifier = options._fileIdentifier;
            this._structureNumber = options._structureNumber;
            this._structuredAppend = options._structuredAppend;
			// A single notification is raised after all fields are copied, even when none of them
			// changed.
			this.NotifyChangeValue();
		}

        #endregion

        #region ** Other methods
        internal override void UpdateBarEngine(BarEngine engine)
        {
            // A null engine is ignored, so calling this before an engine exists is harmless.
            if (engine == null) return;

            // Every option is pushed each time, not just the changed ones, so the engine always
            // matches this object after the call, whatever the ECC mode.
            engine.DataMatrixEccMode = this.EccMode;
            engine.DataMatrixEcc200SymbolSize = this.Ecc200SymbolSize;
            engine.DataMatrixEcc200EncodingMode = this.Ecc200EncodingMode;
            engine.DataMatrixEcc000_140SymbolSize = this.Ecc000_140SymbolSize;
            engine.DataMatrixStructuredAppend = this.StructuredAppend;
            engine.DataMatrixStructureNumber = this.StructureNumber;
            engine.DataMatrixFileIdentifier = this.FileIdentifier;
            engine.DataMatrixEncoding = this.Encoding;
        }
        #endregion
	}

}
