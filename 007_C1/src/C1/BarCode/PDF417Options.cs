using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Text;

using C1.Win.BarCode.Localization;

namespace C1.BarCode
{
	#region PDF417Options
	/// <summary>
	/// Specifies options for the PDF417 barcode.
	/// </summary>
	[TypeConverter(typeof(PDF417Converter))]
	public class PDF417Options : BarCodeOptionsBase
	{
		#region Constructors
		/// <summary>
		/// Class constructor.
		/// </summary>
		public PDF417Options()
		{
			this.m_Col = c_DefColumn;
			this.m_Row = c_DefRow;
			this.m_ErrorLevel = c_DefErrorLevel;
			this.m_Type = c_DefType;
			this.m_Encoding = BarCodeOptionsBase.DEFAULT_ENCODING;
		}

		/// <summary>
		/// Class constructor.  
		/// This constructor will populate the properties of this class based on the string specified.
		/// </summary>
		/// <param name="str">The string specifying the options for this class' constructor.</param>
		public PDF417Options(string str)
			: this()
		{
			// This repeats what the chained constructor already set; any code page option read
			// below replaces it.
			this.m_Encoding = BarCodeOptionsBase.DEFAULT_ENCODING;
			if (string.IsNullOrEmpty(str))
				return;
			string[] options = str.Split(',');
			foreach (string option in options)
			{
				// Options shorter than five characters are skipped, so a value needs at least
				// "Col=n". The four-letter "Simple" passes this check and is matched below.
				if (option.Length < 5)
					continue;
				// Only the first three letters are compared, so the character at index 3, usually
				// "=", is skipped without being checked.
				string optionStr = option.Substring(0, 3).ToLower(System.Globalization.CultureInfo.CurrentCulture);
				if (optionStr == "col")
				{
					// Values go into the fields directly and skip the range checks in the setters,
					// so values such as Col=99 are accepted here.
					this.m_Col = int.Parse(option.Substring(4), System.Globalization.CultureInfo.CurrentCulture);
				}
				else if (optionStr == "row")
				{
					this.m_Row = int.Parse(option.Substring(4), System.Globalization.CultureInfo.CurrentCulture);
				}
				else if (optionStr == "err")
				{
					this.m_ErrorLevel = int.Parse(option.Substring(4), System.Globalization.CultureInfo.CurrentCulture);
				}
				else if (option.ToLower(System.Globalization.CultureInfo.CurrentCulture) == "simple")
				{
					this.m_Type = PDF417Type.Simple;
				}
				else if (option.Length > 17 &&
					option.Substring(0, 17).ToLower(System.Globalization.CultureInfo.CurrentCulture) == "encodingcodepage=")
				{
					// GetEncoding throws for a code page that is not supported; an unparsable
					// number throws from int.Parse.
					this.m_Encoding = Encoding.GetEncoding(int.Parse(option.Substring(17), System.Globalization.CultureInfo.CurrentCulture));
				}
			}
		}
		#endregion
		#region Methods
		/// <summary>
		/// Checks to see whether one or more PDF417Options properties require serialization, and returns true if so.
		/// </summary>
		/// <returns>True if one or more PDF417Options properties have change; otherwise, false.</returns>
		public bool ShouldSerialize()
		{
			return this.m_Col != c_DefColumn ||
				this.m_Row != c_DefRow ||
				this.m_ErrorLevel != c_DefErrorLevel ||
				this.m_Type != c_DefType ||
				!BarCodeOptionsBase.AreEncodingEqual(this.m_Encoding, BarCodeOptionsBase.DEFAULT_ENCODING);
		}

		/// <summary>
		/// Resets the PDF417Options to their default settings.
		/// </summary>
		public void Reset()
		{
			this.m_Col = c_DefColumn;
			this.m_Row = c_DefRow;
			this.m_ErrorLevel = c_DefErrorLevel;
			this.m_Type = c_DefType;
			this.m_Encoding = BarCodeOptionsBase.DEFAULT_ENCODING;
		}

		/// <summary>
		/// Checks to see whether the Encoding parameter needs serialization.
		/// </summary>
		/// <returns>True if Encoding parameter has been set; otherwise, false.</returns>
		protected bool ShouldSerializeEncoding()
		{
			return !BarCodeOptionsBase.IsDefaultEncoding(this.m_Encoding);
		}

		/// <summary>
		/// Resets the Encoding parameter back to its default setting.
		/// </summary>
		protected void ResetEncoding()
		{
			this.m_Encoding = BarCodeOptionsBase.DEFAULT_ENCODING;
		}

		/// <summary>
		/// Gets the PDF417Options that were set in the constructor.
		/// </summary>
		/// <returns>Array of options as a string.</returns>
		public override string ToString()
		{
			// Build the string of comma separated options
			string options = "";
			if (this.m_Col != c_DefColumn)
				options += ",Col=" + this.m_Col.ToString();
			if (this.m_Row != c_DefRow)
				options += ",Row=" + this.m_Row.ToString();
			if (this.m_ErrorLevel != c_DefErrorLevel)
				options += ",Err=" + this.m_ErrorLevel.ToString();
			if (this.m_Type != c_DefType)
				options += ",Simple";
			// Code pages are compared by number, while ShouldSerialize uses AreEncodingEqual; an
			// encoding equal to the default by code page is left out here.
			if (this.m_Encoding.CodePage != BarCodeOptionsBase.DEFAULT_ENCODING.CodePage)
				options += ",EncodingCodePage=" + this.m_Encoding.CodePage.ToString();
			if (options.Length == 0) return string.Empty;
			// Removes the leading comma. Example: Col=5 and Simple give "Col=5,Simple".
			return options.Substring(1);
		}
		#endregion
		#region Public Properties
		/// <summary>
		/// Gets or sets the ErrorLevel for the barcode.
		/// </summary>
		[DefaultValue(c_DefErrorLevel)]
		[NotifyParentProperty(true)]
		public int ErrorLevel
		{
			get
			{
				return this.m_ErrorLevel;
			}
			set
			{
				if (this.m_ErrorLevel == value)
					return;
				// The lower bound is the sentinel -1, so the valid values are -1, meaning the
				// default or automatic level, and 0 to 8.
				if (value < c_DefErrorLevel || value > 8)
					throw new BarCodeException(BarCodeException.EnumErrorCode.PDF417ErrorLevel);
				this.m_ErrorLevel = value;
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// Gets or sets the number of columns in the barcode.
		/// Set the number of columns of the barcode.
		/// </summary>
		[DefaultValue(c_DefColumn)]
		[NotifyParentProperty(true)]
		public int Column
		{
			get
			{
				return this.m_Col;
			}
			set
			{
				if (this.m_Col == value)
					return;
				// -1 is always allowed as the default marker; any other value must be 1 to 30
				// columns.
				if (value != c_DefColumn)
					if (value < 1 || value > 30)
						throw new BarCodeException(BarCodeException.EnumErrorCode.PDF417Col);
				this.m_Col = value;
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// Gets or sets the number of rows in the barcode.
		/// </summary>
		[DefaultValue(c_DefRow)]
		[NotifyParentProperty(true)]
		public int Row
		{
			get
			{
				return this.m_Row;
			}
			set
			{
				if (this.m_Row == value)
					return;
				// -1 is always allowed; any other value must be 3 to 90 rows.
				if (value != c_DefRow)
					if (value < 3 || value > 90)
						throw new BarCodeException(BarCodeException.EnumErrorCode.PDF417Row);
				this.m_Row = value;
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// Gets or sets the PDF417 barcode type.
		/// Set the type of the PDF417 barcode.
		/// </summary>
		[DefaultValue(c_DefType)]
		[C1Description("Desc_PDF417Options_Type", "Gets or set the PDF417 barcode's type.")]
		[NotifyParentProperty(true)]
		public PDF417Type Type
		{
			get
			{
				return this.m_Type;
			}
			set
			{
				if (this.m_Type == value)
					return;
				this.m_Type = value;
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// Gets or sets the encoding for this barcode. 
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		internal System.Text.Encoding Encoding
		{
			get
			{
				return this.m_Encoding;
			}
			set
			{
				if (BarCodeOptionsBase.SetEncoding(ref this.m_Encoding, value))
					NotifyChangeValue();
			}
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
			PDF417Options newOptions = new PDF417Options();
			newOptions.AssignFrom(this);
			return newOptions;
		}

		/// <summary>
		/// Assign a copy of source BarCodeOptionsBase instance into the current one.
		/// </summary>
		/// <param name="source">The <see cref="BarCodeOptionsBase"/> instance to be copied from.</param>
		public override void AssignFrom(BarCodeOptionsBase source)
		{
			PDF417Options newOptions = source as PDF417Options;
			if (newOptions == null)
				return;
			this.m_Col = newOptions.m_Col;
			this.m_ErrorLevel = newOptions.m_ErrorLevel;
			this.m_Row = newOptions.m_Row;
			// The encoding reference is shared with the source rather than copied.
			this.m_Encoding = newOptions.m_Encoding;
			this.m_Type = newOptions.m_Type;
			NotifyChangeValue();
		}

		internal override void UpdateBarEngine(BarEngine engine)
		{
			if (engine == null)
				return;
			// The -1 defaults are passed to the engine as they are, together with the type as its
			// integer value. The encoding is not passed.
			engine.PDF417Col = this.Column;
			engine.PDF417Row = this.Row;
			engine.PDF417Type = (int)this.Type;
			engine.PDF417ErrorLevel = this.ErrorLevel;
		}
		#endregion

		#region Variables
		private int m_ErrorLevel;
		private int m_Col;
		private int m_Row;
		private PDF417Type m_Type;
		private System.Text.Encoding m_Encoding;

		private const int c_DefColumn = -1;
		private const int c_DefRow = -1;
		private const int c_DefErrorLevel = -1;
		private const PDF417Type c_DefType = PDF417Type.Normal;
		#endregion
	}
	#endregion
}
