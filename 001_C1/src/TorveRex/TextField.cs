using System.Drawing;

namespace C1.TorveRex
{
	/// <summary>
	/// Combo and list boxes derive from this type too, so they share the spell-check flag.
	/// </summary>
	internal abstract class PdfTextFieldBase : PdfFieldBase
	{
		/// <summary>
		/// Gets or sets a value indicating wether spell check will be performed on the field value.
		/// </summary>
		public bool IsSpellCheck
		{
			// The flag is inverted: when it is set, spell check is off, so a field with no flags
			// reports true.
			get { return (_options & PdfAcrofieldFlags.DoNotSpellCheck) == 0; }
			set
			{
				if (!value)
					_options |= PdfAcrofieldFlags.DoNotSpellCheck;
				else
					_options &= ~PdfAcrofieldFlags.DoNotSpellCheck;
			}
		}
	}

	internal class PdfTextBox : PdfTextFieldBase
	{
		internal StringAlignment _alignment;
		private int _maxLength;

		/// <summary>
		/// Initializes a new instance of the PdfTextBox class.
		/// </summary>
		public PdfTextBox()
		{
			_alignment = StringAlignment.Near;
		}

		/// <summary>
		/// Gets or sets multiline attribute for this TextBox.
		/// </summary>
		public bool IsMultiline
		{
			get { return (_options & PdfAcrofieldFlags.Multiline) != 0; }
			set
			{
				if (value)
					_options |= PdfAcrofieldFlags.Multiline;
				else
					_options &= ~PdfAcrofieldFlags.Multiline;
			}
		}
		/// <summary>
		/// Gets or sets Password attribute for this TextBox. The text is displayed as asterisks.
		/// </summary>
		public bool IsPassword
		{
			get { return (_options & PdfAcrofieldFlags.Password) != 0; }
			set
			{
				if (value)
					_options |= PdfAcrofieldFlags.Password;
				else
					_options &= ~PdfAcrofieldFlags.Password;
			}
		}
		/// <summary>
		/// Gets or sets FileSelect attribute for this TextBox.
		/// </summary>
		public bool IsFileSelect
		{
			get { return (_options & PdfAcrofieldFlags.FileSelect) != 0; }
			set
			{
				if (value)
					_options |= PdfAcrofieldFlags.FileSelect;
				else
					_options &= ~PdfAcrofieldFlags.FileSelect;
			}
		}
		/// <summary>
		/// Gets or sets Scroll attribute for this TextBox.
		/// </summary>
		public bool IsScroll
		{
			// DoNotScroll is inverted the same way: scrolling is on unless the flag is set.
			get { return (_options & PdfAcrofieldFlags.DoNotScroll) == 0; }
			set
			{
				if (!value)
					_options |= PdfAcrofieldFlags.DoNotScroll;
				else
					_options &= ~PdfAcrofieldFlags.DoNotScroll;
			}
		}
		/// <summary>
		/// Gets or sets the text alignment in the field.
		/// </summary>
		public StringAlignment Alignment
		{
			get { return _alignment; }
			set { _alignment = value; }
		}
		/// <summary>
		/// Gets or sets the maximum allowed length of the field text.
		/// </summary>
		public int MaxLength
		{
			get { return _maxLength; }
			set { _maxLength = value; }
		}
		internal override PdfFieldType FieldType
		{
			get { return PdfFieldType.Text; }
		}
	}
}
