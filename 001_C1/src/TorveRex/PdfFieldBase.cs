/*
 * Base class for form fields, holding shared appearance, flag and value state. Subclasses supply
 * the field type and may reinterpret values. Value falls back to DefaultValue while unset. Each
 * flag property sets or clears one bit in the shared options mask, and string getters turn null
 * into an empty string. Rotation is normalized to one of four right angles.
 */
using DWORD = System.UInt32;
using System.Drawing;

namespace C1.TorveRex
{
	internal abstract class PdfFieldBase
	{
		internal PdfAcrofieldFlags _options;
		internal string _fieldName;
		internal FieldBorderWidth _borderWidth;
		internal FieldBorderStyle _borderStyle;
		internal Color _borderColor;
		internal Color _backColor;
		internal Color _foreColor;
		internal Font _font;
		internal float _rotation;
		internal FieldVisibility _visibility;
		internal string _toolTip;
		internal object _defaultValue;
		internal object _value;

		internal abstract PdfFieldType FieldType { get; }

		protected PdfFieldBase()
		{
			// All three colors start with alpha 0, so they are fully transparent until set.
			_borderColor = Color.FromArgb(0, 255, 255, 255);
			_backColor = Color.FromArgb(0, 255, 255, 255);
			_foreColor = Color.FromArgb(0, 255, 255, 255);
		}

		#region Public properties
		/// <summary>
		/// Gets or sets the name of the field.
		/// </summary>
		public string Name
		{
			get
			{
				if (_fieldName == null)
					return string.Empty;

				return _fieldName;
			}
			set
			{
				_fieldName = value;
			}
		}
		public object Value
		{
			get
			{
				if (_value == null)
					return DefaultValue;

				return _value;
			}
			set
			{
				_value = value;
			}
		}
		public virtual object DefaultValue
		{
			get
			{
				return _defaultValue;
			}
			set
			{
				_defaultValue = value;
			}
		}
		public bool IsReadOnly
		{
			get { return (_options & PdfAcrofieldFlags.ReadOnly) != 0; }
			set
			{
				if (value)
					_options |= PdfAcrofieldFlags.ReadOnly;
				else
					_options &= ~PdfAcrofieldFlags.ReadOnly;
			}
		}
		public bool IsRequired
		{
			get { return (_options & PdfAcrofieldFlags.Required) != 0; }
			set
			{
				if (value)
					_options |= PdfAcrofieldFlags.Required;
				else
					_options &= ~PdfAcrofieldFlags.Required;
			}
		}
		public FieldBorderWidth BorderWidth
		{
			get
			{
				return _borderWidth;
			}
			set
			{
				_borderWidth = value;
			}
		}
		public FieldBorderStyle BorderStyle
		{
			get
			{
				return _borderStyle;
			}
			set
			{
				_borderStyle = value;
			}
		}
		public Color BorderColor
		{
			get
			{
				// With no border width, the getter reports the back color instead of the stored
				// border color.
				if (_borderWidth == FieldBorderWidth.None)
					return _backColor;
				
				return _borderColor;
			}
			set
			{
				_borderColor = value;
			}
		}
		public Color BackColor
		{
			get
			{
				return _backColor;
			}
			set
			{
				_backColor = value;
			}
		}
		public Color ForeColor
		{
			get
			{
				return _foreColor;
			}
			set
			{
				_foreColor = value;
			}
		}
		public Font Font
		{
			get { return _font; }
			set { _font = value; }
		}
		public virtual float Rotation
		{
			get { return _rotation; }
			set
			{
				// Rounding comes first, so 89.6 is treated as 90. Equivalent angles map to 0, 90,
				// 180 or 270, so -90 stores 270. Any other angle, such as 45 or 450, throws.
				switch ((int)System.Math.Round(value))
				{
					case 0:
					case 360:
					case -360:
						_rotation = 0;
						break;
					case -90:
					case 270:
						_rotation = 270;
						break;
					case -180:
					case 180:
						_rotation = 180;
						break;
					case 90:
					case -270:
						_rotation = 90;
						break;
					default:
						throw new System.ArgumentOutOfRangeException(Strings.Errors.UnsupportedRotationAngle);
				}
			}
		}
		public FieldVisibility Visibility
		{
			get { return _visibility; }
			set { _visibility = value; }
		}
		public string ToolTip
		{
			get
			{
				if (_toolTip == null)
					return string.Empty;
				
				return _toolTip;
			}
			set
			{
				_toolTip = value;
			}
		}
		public virtual string Text
		{
			get
			{
				// An unset value shows the default text. Radio and check fields are routed to
				// DefaultText here as well.
				if (_value == null || this is PdfRadioCheckBase)
					return DefaultText;
				
				return _value.ToString();
			}
			set
			{
				// The base setter stores the string itself as the value.
				_value = value;
			}
		}
		public virtual string DefaultText
		{
			get
			{
				// Radio and check fields are excluded from formatting the stored default as text.
				if (_defaultValue == null || this is PdfRadioCheckBase)
					return string.Empty;
				
				return _defaultValue.ToString();
			}
			set
			{
				_defaultValue = value;
			}
		}
		#endregion

		internal bool IsRadio
		{
			// A radio button counts as radio only while its checkmark resolves to Circle, which
			// includes the unset Default case. Choosing another shape makes it not radio.
			get { return this is PdfRadioButton && ((PdfRadioButton)this).CheckmarkType == CheckmarkType.Circle; }
		}
	}
}
