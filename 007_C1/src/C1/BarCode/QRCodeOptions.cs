using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Text;

using C1.Win.BarCode.Localization;

namespace C1.BarCode
{
	#region QRCodeOptions
	/// <summary>
	/// Specifies options for the QRCodemodel barcode.
	/// </summary>
	[TypeConverter(typeof(QRCodeConverter))]
	public class QRCodeOptions : BarCodeOptionsBase
	{
		private const QRCodeModel c_DefModel = QRCodeModel.Model2;
		private const QRCodeErrorLevel c_DefErrorLevel = QRCodeErrorLevel.Low;
		private const int c_DefVersion = -1;
		private const QRCodeMask c_DefMask = QRCodeMask.Auto;
		private const bool c_DefConnection = false;
		private const int c_DefConnectionNumber = 0;

		#region Constructors
		/// <summary>
		/// Class constructor.
		/// </summary>
		public QRCodeOptions()
		{
			this.m_Model = c_DefModel;
			this.m_ErrorLevel = c_DefErrorLevel;
			this.m_Version = c_DefVersion;
			this.m_Mask = c_DefMask;
			this.m_Connection = c_DefConnection;
			this.m_ConnectionNo = c_DefConnectionNumber;
			this.m_Encoding = BarCodeOptionsBase.DEFAULT_ENCODING;
		}
		#endregion
		#region Methods
		/// <summary>
		/// Checks to see whether one or more QRCodeOptions properties require serialization, and returns true if so.
		/// </summary>
		/// <returns>True if one or more QRCodeOptions properties have changed; otherwise, false.</returns>
		public bool ShouldSerialize()
		{
			return this.m_Model != c_DefModel ||
				this.m_ErrorLevel != c_DefErrorLevel ||
				this.m_Version != c_DefVersion ||
				this.m_Mask != c_DefMask ||
				this.m_Connection != c_DefConnection ||
				this.m_ConnectionNo != c_DefConnectionNumber ||
				!BarCodeOptionsBase.AreEncodingEqual(this.m_Encoding, BarCodeOptionsBase.DEFAULT_ENCODING);
		}

		/// <summary>
		/// Resets the QRCodeOptions to their default settings.
		/// </summary>
		public void Reset()
		{
			this.m_Model = c_DefModel;
			this.m_ErrorLevel = c_DefErrorLevel;
			this.m_Version = c_DefVersion;
			this.m_Mask = c_DefMask;
			this.m_Connection = c_DefConnection;
			this.m_ConnectionNo = c_DefConnectionNumber;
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
		/// Class constructor.  
		/// This constructor will populate the properties of this class based on the string specified.
		/// </summary>
		/// <param name="str">The Barcode type specific options.</param>
		public QRCodeOptions(string str)
			: this()
		{
			this.m_Encoding = BarCodeOptionsBase.DEFAULT_ENCODING;
			if (string.IsNullOrEmpty(str))
				return;
			string[] options = str.Split(',');
			foreach (string option in options)
			{
				if (option.Length > 6 &&
					option.Substring(0, 6).ToLower(System.Globalization.CultureInfo.CurrentCulture) == "model=")
				{
					// The integer is cast to the enum without a check, so values outside the enum
					// are stored as they are.
					this.m_Model = (QRCodeModel)int.Parse(
						option.Substring(6), System.Globalization.CultureInfo.CurrentCulture);
				}
				else if (option.Length > 4 &&
					option.Substring(0, 4).ToLower(System.Globalization.CultureInfo.CurrentCulture) == "err=")
				{
					// The level is read by name through the enum's type converter. ToString writes
					// the enum name, so the two match.
					this.m_ErrorLevel = (QRCodeErrorLevel)System.ComponentModel.TypeDescriptor.GetConverter(
						typeof(QRCodeErrorLevel)).ConvertFrom(null,
						System.Globalization.CultureInfo.CurrentCulture, option.Substring(4));
				}
				else if (option.Length > 4 &&
					option.Substring(0, 4).ToLower(System.Globalization.CultureInfo.CurrentCulture) == "ver=")
				{
					this.m_Version = int.Parse(option.Substring(4), System.Globalization.CultureInfo.CurrentCulture);
				}
				else if (option.Length > 4 &&
					option.Substring(0, 4).ToLower(System.Globalization.CultureInfo.CurrentCulture) == "mask")
				{
					this.m_Mask = (QRCodeMask)System.ComponentModel.TypeDescriptor.GetConverter(
						typeof(QRCodeMask)).ConvertFrom(null,
						System.Globalization.CultureInfo.CurrentCulture, option);
				}
				else if (option.Length > 4 &&
					option.Substring(0, 4).ToLower(System.Globalization.CultureInfo.CurrentCulture) == "con=")
				{
					// Connection is set directly, not through the property, so Version is not
					// forced from -1 to 1 when the string has no "Ver=".
					this.m_Connection = true;
					this.m_ConnectionNo = int.Parse(
						option.Substring(4), System.Globalization.CultureInfo.CurrentCulture);
				}
				else if (option.Length > 17 &&
					option.Substring(0, 17).ToLower(System.Globalization.CultureInfo.CurrentCulture) == "encodingcodepage=")
				{
					this.m_Encoding = Encoding.GetEncoding(
						int.Parse(option.Substring(17), System.Globalization.CultureInfo.CurrentCulture));
				}
				else if (option.Length > 4 &&
					option.Substring(0, 4).ToLower(System.Globalization.CultureInfo.CurrentCulture) == "enc=")
				{
					this.m_Encoding = Encoding.GetEncoding(
						int.Parse(option.Substring(4), System.Globalization.CultureInfo.CurrentCulture));
				}
			}
		}

		/// <summary>
		/// Gets the QRCodeOptions that were set in the constructor.
		/// </summary>
		/// <returns>Array of options as a string.</returns>
		public override string ToString()
		{	// Build the string of comma separated options
			string options = "";
			if (this.m_Model != c_DefModel)
				options += ",Model=" + ((int)this.m_Model).ToString();
			if (this.m_ErrorLevel != c_DefErrorLevel)
				options += ",Err=" + this.m_ErrorLevel.ToString();
			if (this.m_Version != c_DefVersion)
				options += ",Ver=" + this.m_Version.ToString();
			if (this.m_Mask != c_DefMask)
				options += "," + this.m_Mask.ToString();
			if (this.m_Connection != c_DefConnection)
				options += ",Con=" + this.m_ConnectionNo.ToString();
			if (this.m_Encoding.CodePage != BarCodeOptionsBase.DEFAULT_ENCODING.CodePage)
				options += ",EncodingCodePage=" + this.m_Encoding.CodePage.ToString();
			if (options.Length == 0) return string.Empty;
			return options.Substring(1);
		}
		#endregion
		#region Public Properties
		/// <summary>
		/// Gets or sets the ErrorLevel for the barcode.
		/// </summary>
		[DefaultValue(c_DefErrorLevel)]
		[C1Description("Desc_QRCodeOptions_ErrorLevel", "Gets or sets the error correction level for the barcode.")]
		[NotifyParentProperty(true)]
		public QRCodeErrorLevel ErrorLevel
		{
			get
			{
				return this.m_ErrorLevel;
			}
			set
			{
				if (this.m_ErrorLevel == value)
					return;
				this.m_ErrorLevel = value;
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// Gets or sets the model for this barcode.
		/// </summary>
		[DefaultValue(c_DefModel)]
		[C1Description("Desc_QRCodeOptions_Model", "Gets or sets the QRCode model.")]
		[NotifyParentProperty(true)]
		public QRCodeModel Model
		{
			get
			{
				return this.m_Model;
			}
			set
			{
				if (this.m_Model == value)
					return;
				// When switching to Model1, a version above 14 is clamped to 14 because Model1
				// allows only 1 to 14. The -1 default is left as it is.
				if (this.m_Version > 14 && value == QRCodeModel.Model1)
					this.m_Version = 14;
				this.m_Model = value;
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// Gets or sets the specified version for this barcode.
		/// </summary>
		[DefaultValue(c_DefVersion)]
		[NotifyParentProperty(true)]
		public int Version
		{
			get
			{
				return this.m_Version;
			}
			set
			{
				if (this.m_Version == value)
					return;
				// The range depends on the model currently set, so set Model before Version.
				// Model1 allows 1 to 14, Model2 allows 1 to 40, and other models are not checked.
				if (value != c_DefVersion)
				{
					if (this.m_Model == QRCodeModel.Model1)
						if (value < 1 || value > 14)
							throw new BarCodeException(BarCodeException.EnumErrorCode.QRCodeModel1Version);
					if (this.m_Model == QRCodeModel.Model2)
						if (value < 1 || value > 40)
							throw new BarCodeException(BarCodeException.EnumErrorCode.QRCodeModel2Version);
				}
				else if (this.m_Connection)
				{
					return;
				}
				this.m_Version = value;
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// Gets or sets the mask value used for the barcode.
		/// </summary>
		[DefaultValue(c_DefMask)]
		[C1Description("Desc_QRCodeOptions_Mask", "Gets or sets the pattern used for the barcode masking.")]
		[NotifyParentProperty(true)]
		public QRCodeMask Mask
		{
			get
			{
				return this.m_Mask;
			}
			set
			{
				if (this.m_Mask == value)
					return;
				this.m_Mask = value;
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// Gets or sets whether connection should be used for the barcode.
		/// </summary>
		[DefaultValue(c_DefConnection)]
		[C1Description("Desc_QRCodeOptions_Connection", "Gets or sets whether connection is used for the barcode.")]
		[NotifyParentProperty(true)]
		public bool Connection
		{
			get
			{
				return this.m_Connection;
			}
			set
			{
				if (this.m_Connection == value) return;
				this.m_Connection = value;
				// Turning connection on gives an automatic version the fixed value 1. Turning it
				// off leaves the version as it is.
				if (this.m_Connection && this.m_Version == -1)
					this.m_Version = 1;
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// Gets or sets the connection number for the barcode.
		/// </summary>
		[DefaultValue(c_DefConnectionNumber)]
		[C1Description("Desc_QRCodeOptions_ConnectionNumber", "Gets or sets the connection number for the barcode.")]
		[NotifyParentProperty(true)]
		public int ConnectionNumber
		{
			get
			{
				return this.m_ConnectionNo;
			}
			set
			{
				// While connection is off, any assigned value is forced to 0; while it is on, the
				// value must be 0 to 15.
				if (this.m_Connection)
				{
					if (this.m_ConnectionNo == value)
						return;
					if (value < c_DefConnectionNumber || value > 15)
						throw new BarCodeException(BarCodeException.EnumErrorCode.QRCodeConnectionNo);
					this.m_ConnectionNo = value;
				}
				else
				{
					if (this.m_ConnectionNo == c_DefConnectionNumber)
						return;
					this.m_ConnectionNo = c_DefConnectionNumber;
				}
				NotifyChangeValue();
			}
		}

		private int EncodingCodePage
		{
			get
			{
				return this.m_Encoding.CodePage;
			}
			set
			{
				if (this.m_Encoding.CodePage == value)
					return;
				// GetEncoding throws for a code page that is not supported, and the current
				// encoding is kept in that case.
				this.m_Encoding = Encoding.GetEncoding(value);
				NotifyChangeValue();
			}
		}

		/// <summary>
		/// Gets or sets the encoding for this barcode. 
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[C1Description("C1BarCode.Encoding", "Gets or sets the Encoding of the barcode data.")]
		[NotifyParentProperty(true)]
		public System.Text.Encoding Encoding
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
			QRCodeOptions newOptions = new QRCodeOptions();
			newOptions.AssignFrom(this);
			return newOptions;
		}

		/// <summary>
		/// Assign a copy of source BarCodeOptionsBase instance into the current one.
		/// </summary>
		/// <param name="source">The <see cref="BarCodeOptionsBase"/> instance to be copied from.</param>
		public override void AssignFrom(BarCodeOptionsBase source)
		{
			QRCodeOptions newOptions = source as QRCodeOptions;
			if (newOptions == null)
				return;
			// Fields are copied directly, so the cross-checks between Model, Version and
			// Connection in the setters are skipped.
			this.m_Connection = newOptions.m_Connection;
			this.m_ConnectionNo = newOptions.m_ConnectionNo;
			// The encoding reference is shared with the source rather than copied.
			this.m_Encoding = newOptions.m_Encoding;
			this.m_ErrorLevel = newOptions.m_ErrorLevel;
			this.m_Mask = newOptions.m_Mask;
			this.m_Model = newOptions.m_Model;
			this.m_Version = newOptions.m_Version;
			NotifyChangeValue();
		}

		internal override void UpdateBarEngine(BarEngine engine)
		{
			if (engine == null)
				return;
			engine.QRErrorLevel = (int)(this.ErrorLevel);
			engine.QRCodeModel = (int)(this.Model);
			engine.QRVersion = this.Version;
			engine.QRCodeMask = (int)(this.Mask);
			engine.QRConnection = this.Connection;
			engine.QRConnectionNo = this.ConnectionNumber;
			engine.QRCodeEncoding = this.Encoding;
		}
		#endregion
		#region Private members
		private QRCodeErrorLevel m_ErrorLevel;
		private QRCodeModel m_Model;
		private int m_Version;
		private QRCodeMask m_Mask;
		private bool m_Connection;
		private int m_ConnectionNo;
		private System.Text.Encoding m_Encoding;
		#endregion
	}
	#endregion
}
