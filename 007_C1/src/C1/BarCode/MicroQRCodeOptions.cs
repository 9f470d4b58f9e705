using System;
using System.Text;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using C1.Win.BarCode.Localization;
using System.Globalization;

namespace C1.BarCode
{
	/// <summary>
	/// The MicroQRCodeOptions class.
	/// </summary>
	[TypeConverter(typeof(MicroQRCodeConverter))]
	public class MicroQRCodeOptions : BarCodeOptionsBase
	{
		#region ** fields
		MicroQRCodeErrorLevel m_ErrorLevel;
		MicroQRVersion m_Version;
		MicroQRCodeMask m_Mask;
		Encoding m_Encoding;
		#endregion

		#region ** constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="MicroQRCodeOptions"/> class.
		/// </summary>
		public MicroQRCodeOptions()
		{
			m_ErrorLevel = MicroQRCodeErrorLevel.L;
			m_Version = MicroQRVersion.Auto;
			m_Mask = MicroQRCodeMask.Auto;
			m_Encoding = DEFAULT_ENCODING;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MicroQRCodeOptions"/> class.
		/// </summary>
		/// <param name="str">The string of the MicroQR options.</param>
		public MicroQRCodeOptions(string str)
			: this()
		{
			// A null or empty string leaves every option at its default.
			if (String.IsNullOrEmpty(str)) return;

			// split the string and add it to the collection.
			foreach (string s in str.Split(','))
			{
				// set error correction level by the string
				if (s.Length > 4 && s.Substring(0, 4).ToLower(CultureInfo.CurrentCulture) == "err=")
				{
					// The converter throws on a value that names no error level, so a bad "Err="
					// entry fails the whole constructor.
					m_ErrorLevel = (MicroQRCodeErrorLevel)TypeDescriptor.GetConverter(typeof(MicroQRCodeErrorLevel)).ConvertFrom(
						null, CultureInfo.CurrentCulture, s.Substring(4));
				}
				// set version by the string
				else if (s.Length > 4 && s.Substring(0, 4).ToLower(CultureInfo.CurrentCulture) == "ver=")
				{
					m_Version = (MicroQRVersion)TypeDescriptor.GetConverter(typeof(MicroQRVersion)).ConvertFrom(
						null, CultureInfo.CurrentCulture, s.Substring(4));
				}
				// set mask by the string
				else if (s.Length > 4 && s.Substring(0, 4).ToLower(CultureInfo.CurrentCulture) == "mask")
				{
					m_Mask = (MicroQRCodeMask)TypeDescriptor.GetConverter(typeof(MicroQRCodeMask)).ConvertFrom(
						null, CultureInfo.CurrentCulture, s);
					continue;
				}
				// set encoding by the string
				else if (s.Length > 17 && s.Substring(0, 17).ToLower(CultureInfo.CurrentCulture) == "encodingcodepage=")
				{
                    // The code page is parsed as an integer and looked up; an unknown or
                    // non-numeric page throws.
                    this.m_Encoding = Encoding.GetEncoding(int.Parse(s.Substring(17), CultureInfo.CurrentCulture));
				}
			}
		}
		#endregion

		#region ** object model
		/// <summary>
		/// Compares this object with the provided object.
		/// </summary>
		/// <param name="obj">Object to compare with.</param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			// Equality compares the text forms, so two options are equal when their non-default
			// settings and code page match, and an object of another type with the same text also
			// compares equal.
			return obj != null && obj.ToString() == this.ToString();
		}

		/// <summary>
		/// Hashes the same text Equals compares, keeping equal objects at equal hash codes.
		/// </summary>
		public override int GetHashCode()
		{
			return this.ToString().GetHashCode();
		}

		/// <summary>
		/// Dispaly options information.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Each present option is prefixed with a comma and the leading one is stripped at the
			// end, e.g. ",Ver=M2,EncodingCodePage=65001" gives "Ver=M2,EncodingCodePage=65001".
			String str = "";
			if (m_ErrorLevel != MicroQRCodeErrorLevel.L)
			{
				str += ",Err=" + m_ErrorLevel.ToString();
			}
			if (m_Version != MicroQRVersion.Auto)
			{
				str += ",Ver=" + m_Version.ToString();
			}
			if (m_Mask != MicroQRCodeMask.Auto)
			{
				str += "," + m_Mask.ToString();
			}
			// The code page is always written, even at its default, so this text is never empty.
			str += ",EncodingCodePage=" + m_Encoding.CodePage;
			return (str.Length > 0) ? str.Substring(1) : string.Empty;
		}
		#endregion

		#region ** public properties
		/// <summary>
		/// Gets or sets the error correction level for the barcode.
		/// </summary>
		[DefaultValue(MicroQRCodeErrorLevel.L)]
		[C1Description("Desc_microQRCodeOptions_ErrorLevel", "Gets or sets the error correction level for the barcode.")]
		[NotifyParentProperty(true)]
		public MicroQRCodeErrorLevel ErrorLevel
		{
			get { return m_ErrorLevel; }
			set
			{
				if (m_ErrorLevel == value)
					return;
				m_ErrorLevel = value;
				this.NotifyChangeValue();
			}
		}

		/// <summary>
		/// Gets or sets the MicroQRCode's version.
		/// </summary>
		[DefaultValue(MicroQRVersion.Auto)]
		[C1Description("Desc_microQRCodeOptions_Version", "Gets or sets the MicroQRCode's version.")]
		[NotifyParentProperty(true)]
		public MicroQRVersion Version
		{
			get { return m_Version; }
			set
			{
				if (m_Version == value)
					return;
				m_Version = value;
				this.NotifyChangeValue();
			}
		}

		/// <summary>
		/// Gets or sets the pattern used for the barcode's masking.
		/// </summary>
		[DefaultValue(MicroQRCodeMask.Auto)]
		[C1Description("Desc_microQRCodeOptions_Mask", "Gets or sets the pattern used for the barcode's masking.")]
		[NotifyParentProperty(true)]
		public MicroQRCodeMask Mask
		{
			get { return m_Mask; }
			set 
			{
				if (m_Mask == value)
					return;
				m_Mask = value;
				this.NotifyChangeValue();
			}
		}

		/// <summary>
		/// Design-time property to specify encoding in designer.
		/// </summary>
		[DisplayName("Encoding")]
		[C1Description("Desc_microQRCodeOptions_Encoding", "Design-time property to specify encoding in designer.")]
		[NotifyParentProperty(true)]
		public int EncodingCodePage
		{
			get { return this.m_Encoding.CodePage; }
			set
			{
				if (this.m_Encoding.CodePage == value)
					return;
				// The encoding is looked up from the code page, so an unknown page throws and the
				// stored encoding is left unchanged.
				this.m_Encoding = Encoding.GetEncoding(value);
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
			MicroQRCodeOptions newOptions = new MicroQRCodeOptions();
			newOptions.ErrorLevel = this.ErrorLevel;
			newOptions.Mask = this.Mask;
			newOptions.Version = this.Version;
			// Set through the property so the code page is looked up again rather than sharing the
			// source's encoding object.
			newOptions.EncodingCodePage = this.EncodingCodePage;
			return newOptions;
		}

		/// <summary>
		/// Assigns itself options from another options.
		/// </summary>
		/// <param name="source"></param>
		public override void AssignFrom(BarCodeOptionsBase source)
		{
			MicroQRCodeOptions options = source as MicroQRCodeOptions;
			if (options == null)
				return;

			// Fields are copied directly so one change notice is raised for the whole assignment
			// rather than one per property.
			this.m_Encoding = options.m_Encoding;
			this.m_ErrorLevel = options.ErrorLevel;
			this.m_Mask = options.m_Mask;
			this.m_Version = options.Version;
			this.NotifyChangeValue();
		}
		#endregion

		#region ** Other methods
		internal override void UpdateBarEngine(BarEngine engine)
		{
			if (engine == null) return;

			engine.MicroQRMask = this.Mask;
			engine.MicroQREncoding = this.EncodingCodePage;
			engine.MicroQRErrorLevel = this.ErrorLevel;
			engine.MicroQRVersion = this.Version;
		}
		#endregion
	}
}
