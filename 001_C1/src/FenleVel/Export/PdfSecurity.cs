using C1.TorveRex;

namespace C1.FenleVel.Export
{
	/// <summary>
	/// A class that describes Pdf document security settings.
	/// </summary>
	public class PdfSecurity
	{
		/// <summary>
		/// Encyrption type for the document.
		/// </summary>
		public enum EncryptionType
		{
			/// <summary>
			/// Encrypt PDF document with RC4 40.
			/// </summary>
			RC4_40,
			/// <summary>
			/// Encrypt PDF document with RC4 128.
			/// </summary>
			RC4_128,
			/// <summary>
			/// Encrypt PDF document with AES 128.
			/// </summary>
			AES_128,
		}

        /// <summary>
        /// Creates an instance of PdfSecurity with default parameters.
        /// </summary>
		public PdfSecurity()
		{
		}

		/// <summary>
		/// Copies the settings into the PDF library's security object. Passwords are passed as
		/// stored and may be null, unlike what the getters return.
		/// </summary>
		internal void CopyTo(C1.TorveRex.PdfSecurity dest)
		{
			dest.Encryption = _encryptionType;
			dest.UserPassword = _userPassword;
			dest.OwnerPassword = _ownerPassword;
			dest.AllowCopyContent = _allowCopyContent;
			dest.AllowEditAnnotations = _allowEditAnnotations;
			dest.AllowEditContent = _allowEditContent;
			dest.AllowPrint = _allowPrint;
		}

		/// <summary>
		/// Assigns all the security parameters from the source.
		/// </summary>
		/// <param name="source"></param>
		public void AssignFrom(PdfSecurity source)
		{
			// Copies the raw encryption value rather than going through Encryption, so values that
			// have no mapping are kept.
			_encryptionType = source._encryptionType;
			_userPassword = source.UserPassword;
			_ownerPassword = source.OwnerPassword;
			_allowCopyContent = source.AllowCopyContent;
			_allowEditAnnotations = source.AllowEditAnnotations;
			_allowEditContent = source.AllowEditContent;
			_allowPrint = source.AllowPrint;
		}

		/// <summary>
		/// Gets/Sets an encryption type for the document.
		/// </summary>
		public EncryptionType Encryption
		{
			get
			{
				// Any library value not listed here reads back as RC4_40.
				switch (_encryptionType)
				{
					case PdfEncryptionType.Standard40: return EncryptionType.RC4_40;
					case PdfEncryptionType.Standard128: return EncryptionType.RC4_128;
					case PdfEncryptionType.Aes128: return EncryptionType.AES_128;
					default: return EncryptionType.RC4_40;
				}
			}
			set
			{
				// Enum values not listed here leave the current encryption type unchanged.
				switch (value)
				{
					case EncryptionType.RC4_40: _encryptionType = PdfEncryptionType.Standard40; break;
					case EncryptionType.RC4_128: _encryptionType = PdfEncryptionType.Standard128; break;
					case EncryptionType.AES_128: _encryptionType = PdfEncryptionType.Aes128; break;
				}
			}
		}

		/// <summary>
		/// Defaults to AES 128.
		/// </summary>
		PdfEncryptionType _encryptionType = PdfEncryptionType.Aes128;

		/// <summary>
		/// Gets/Sets the user password for the document.
		/// </summary>
		public string UserPassword
		{
			// Null is reported as an empty string.
			get { return (_userPassword == null) ? string.Empty : _userPassword; }
			set { _userPassword = value; }
		}

		string _userPassword;

        /// <summary>
        /// Gets/Sets the owner password.
        /// </summary>
		public string OwnerPassword
		{
			get { return (_ownerPassword == null) ? string.Empty : _ownerPassword; }
			set { _ownerPassword = value; }
		}

		string _ownerPassword;

        /// <summary>
        /// Gets/Sets if the permission to print a document is allowed.
        /// </summary>
		public bool AllowPrint
		{
			get { return _allowPrint; }
			set { _allowPrint = value; }
		}

		/// <summary>
		/// All permissions are allowed by default.
		/// </summary>
		bool _allowPrint = true;

        /// <summary>
        /// Gets/Sets if the permission to copy document contents is allowed.
        /// to the clipboard.
        /// </summary>
		public bool AllowCopyContent
		{
			get { return _allowCopyContent; }
			set { _allowCopyContent = value; }
		}

		bool _allowCopyContent = true;

        /// <summary>
        /// Gets/Sets if the permission to edit the document contents is allowed.
        /// </summary>
		public bool AllowEditContent
		{
			get { return _allowEditContent; }
			set { _allowEditContent = value; }
		}

		bool _allowEditContent = true;

        /// <summary>
        /// Gets/Sets if the permission to modify annotations 
        /// in the document are allowed.
        /// </summary>
		public bool AllowEditAnnotations
		{
			get { return _allowEditAnnotations; }
			set { _allowEditAnnotations = value; }
		}

		bool _allowEditAnnotations = true;
	}
}
