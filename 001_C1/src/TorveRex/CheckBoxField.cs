/*
 * Radio buttons and check boxes share one base class. It stores the checked state as a boolean in
 * the inherited value fields and shows it as "Yes" or "Off" through Text and DefaultText. When no
 * checkmark shape is set, it picks one from the subclass.
 */
using System;

namespace C1.TorveRex
{
	internal abstract class PdfRadioCheckBase : PdfFieldBase
	{
		private CheckmarkType _type;

		public CheckmarkType CheckmarkType
		{
			get
			{
				// An unset shape resolves to Circle for radio buttons and to Check for check
				// boxes. Any other subclass gets Default back.
				if (_type == CheckmarkType.Default)
				{
					if (this is PdfRadioButton)
						return CheckmarkType.Circle;
					else if (this is PdfCheckBox)
						return CheckmarkType.Check;
				}

				return _type;
			}
			set
			{
				_type = value;
			}
		}
		public bool Checked 
		{
			get
			{
				if (!(_value is bool))
					return false;
				return (bool)_value;
			}
			
			set
			{
				_value = value;
			}
		}
		public override string Text
		{
			get
			{
				if (_value is bool && ((bool)_value))
					return "Yes";

				return "Off";
			}
			set
			{
				// Only "Yes" or "True", compared case-sensitively, store true. Null and any other
				// text store false.
				_value = value != null && (value.Equals("Yes") || value.Equals("True"));
			}
		}
		public override string DefaultText
		{
			get
			{
				if (_defaultValue is bool && ((bool)_defaultValue))
					return "Yes";

				return "Off";
			}
			set
			{
				_defaultValue = value != null && (value.Equals("Yes") || value.Equals("True"));
			}
		}
	}

	internal class PdfRadioButton : PdfRadioCheckBase
	{
		internal PdfAcrofield _af;

		internal override PdfFieldType FieldType
		{
			get { return PdfFieldType.RadioButton; }
		}
	}

	internal class PdfCheckBox : PdfRadioCheckBase
	{
		internal override PdfFieldType FieldType
		{
			get { return PdfFieldType.CheckBox; }
		}
	}
}
