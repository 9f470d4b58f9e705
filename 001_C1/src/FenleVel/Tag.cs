using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Reflection;
using System.Xml.Serialization;
using System.ComponentModel.Design.Serialization;
using System.Xml;
using C1.FenleVel.Localization;
using C1.FenleVel.Serialization;
using C1.FenleVel;
using C1.FenleVel.Scripting;
using C1.FenleVel.NativeSerialization;
using System.Windows.Forms;

namespace C1.FenleVel
{
	/// <summary>
	/// Represents public customizable tag.
	/// </summary>
	[TypeConverter(typeof(Tag.TagConverter))]
	public class Tag : TagBase
	{
		#region Constructors

		/// <summary>
		/// Creates an empty instance of the <see cref="Tag">Tag</see> class.
		/// </summary>
		internal Tag()
		{
		}

		/// <summary>
		/// Creates an instance of the <see cref="Tag">Tag</see> class with specified name and value.
		/// </summary>
		/// <param name="name">Tag name.</param>
		/// <param name="value">Tag value.</param>
		public Tag(string name, object value) : this(name, value, null)
		{
		}

		/// <summary>
		/// Creates an instance of the <see cref="Tag">Tag</see> class with specified name and empty value.
		/// </summary>
		/// <param name="name">Tag name.</param>
		public Tag(string name) : this(name, null, null)
		{
		}

		/// <summary>
		/// Creates an instance of the <see cref="Tag">Tag</see> class with specified name, value and value type.
		/// </summary>
		/// <param name="name">Tag name.</param>
		/// <param name="value">Tag value.</param>
		/// <param name="type">Tag value type.</param>
		public Tag(string name, object value, Type type)
		{
			// Assigning through Name goes through SetName, so a null or empty name throws here.
			Name = name;
			_value = value;
			_type = type;
		}
		#endregion Constructors

		#region Private fields

		[XmlAttribute("Flags")]
		[DefaultValue(c_DefFlags)]
		private byte _flags = c_DefFlags;

		[XmlElement("Value")]
		[C1TypeSerialization(C1TypeSerializationEnum.Default)]
		[C1CheckSerializable]
		[C1IgnoreDeserializeError]
		private object _value;

		[XmlAttribute("Description")]
		private string _description;
		
		private Type _type;
		
		[XmlElement("InputParams")]
		[C1TypeSerialization(C1TypeSerializationEnum.Default)]
		[C1IgnoreDeserializeError]
		[C1CheckSerializable]
		private TagInputParams _inputParams;

		#endregion Private fields

		#region Private constants

		/// <summary>
		/// Bit flags packed into _flags; by default only ShowInDialog is set, so values serialize
		/// and the tag is not calculated.
		/// </summary>
		internal const byte c_flgShowInDialog = 1;
		internal const byte c_flgCalculated = 2;
		/// <summary>
		/// Stored inverted, so the all-clear default means "serialize the value".
		/// </summary>
		internal const byte c_flgNotSerializeValue = 4;
		internal const byte c_DefFlags = c_flgShowInDialog;

		#endregion Private constants

		#region Native serialization constants

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal new const int c_pidFirst = 1001;
		private const int c_pidValue = 1001;
		private const int c_pidDescription = 1002;
		private const int c_pidFlags = 1003;
		private const int c_pidType = 1004;
		private const int c_pidInputParams = 1005;

		#endregion Native serialization constants

		#region Native serialization

		internal override void NS_Serialize(C1WriterBase writer)
		{
			base.NS_Serialize(writer);

			// Only non-null values are written, so a missing property on reading leaves the field
			// at its default.
			writer.WriteObjectPropIfNotNull(c_pidValue, _value, false, false);

			writer.WriteStringPropIfNotEmpty(c_pidDescription, _description);
			// The default value is passed so that, presumably, the flags are omitted when they
			// equal c_DefFlags; on reading, a missing flags property keeps the field initializer
			// value.
			writer.WriteByteProp(c_pidFlags, _flags, c_DefFlags);
			writer.WriteTypePropIfNotNull(c_pidType, _type);
			
			writer.WriteObjectPropIfNotNull(c_pidInputParams, _inputParams, false, true);
		}

		internal override void NS_DeserializeProp(C1ReaderBase reader)
		{
			switch (reader.PropId)
			{
				case c_pidValue:
					_value = reader.ReadObject();
					break;

				case c_pidDescription:
					_description = reader.ReadString();
					break;

				case c_pidFlags:
					_flags = reader.ReadByte();
					break;

				case c_pidType:
					_type = reader.ReadType();
					break;

				case c_pidInputParams:
					// Passes the current instance so the reader may fill it in place.
					_inputParams = (TagInputParams)reader.ReadObject(_inputParams);
					break;

				default:
					// Unknown ids go to the base class, which owns the ids below c_pidFirst.
					base.NS_DeserializeProp(reader);
					break;
			}
		}
		#endregion Native serialization

		#region Properties (serialization)

		[XmlAttribute("Type")]
		private string SerializeType
		{
			get
			{
				// Stored by assembly-qualified name so FindType can resolve it again on reading.
				return _type == null ? null : SerializerBase.GetAssemblyQualifiedTypeName(_type);
			}
			set
			{
				_type = Utils.FindType(value);
			}
		}

		[Obfuscation(Exclude = true)]
		private bool ShouldSerializeValue()
		{
			// Read by XML serialization through naming convention, so the method must keep this
			// name and stay excluded from renaming.
			return _value != null && SerializeValue;
		}

		#endregion Properties (serialization)
		
		#region Overriden methods.

		/// <summary>
		/// Sets the name of the tag. Must be non-empty string.
		/// </summary>
		/// <param name="newName">New name.</param>
		protected override void SetName(string newName)
		{
			// Empty names are rejected because the collection looks tags up by name.
			if (newName == null || newName.Length == 0)
			{
				throw new Exception(C1.FenleVel.Localization.Strings.Tag.Errors.Name);
			}

			base.SetName(newName);
		}

		/// <summary>
		/// Assigns another tag to this tag.
		/// </summary>
		/// <param name="source">Source tag.</param>
		public override void AssignFrom(NamedCollectionItem source)
		{
			Tag src = source as Tag;
			if (src != null)
			{
				// The value is shared with the source and not copied; input params are cloned so
				// edits to one tag's editor settings do not affect the other.
				_value = src._value;
				_description = src._description;
				_flags = src._flags;
				_type = src._type;
				_inputParams = src._inputParams == null ? null : src._inputParams.Clone();
			}
		}
		#endregion Overriden methods.


		#region Public properties
		/// <summary>
		/// Gets or sets if this tags's value should be serialized with the document.
		/// </summary>
		public bool SerializeValue
		{
			get { return (_flags & c_flgNotSerializeValue) == 0; }
			// Setting true clears the inverted bit; false sets it.
			set { Utils.SetFlag(ref _flags, c_flgNotSerializeValue, !value); }
		}

		/// <summary>
		/// Gets or sets if this tag edited with the tag editor dialog.
		/// </summary>
		public bool ShowInDialog
		{
			get { return (_flags & c_flgShowInDialog) != 0; }
			set { Utils.SetFlag(ref _flags, c_flgShowInDialog, value); }
		}

		/// <summary>
		/// Gets or sets if this tags's value is a script which sould be calculated when the tag is used.
		/// </summary>
		public bool Calculated
		{
			get { return (_flags & c_flgCalculated) != 0; }
			set { Utils.SetFlag(ref _flags, c_flgCalculated, value); }
		}

		/// <summary>
		/// Description of this tag. Used in the tag editor dialog instead of the tags name.
		/// </summary>
		public string Description
		{
			get { return _description; }
			set { _description = value; }
		}

		/// <summary>
		/// Tag's value type.
		/// </summary>
		[Browsable(false)]
		public Type Type
		{
			get { return _type; }
			set { _type = value; }
		}

		/// <summary>
		/// Tag's value.
		/// </summary>
		[TypeConverter(typeof(TagValueConverter))]
		public override object Value
		{
			get { return _value; }
			set { _value = value; }
		}

		/// <summary>
		/// Specifies the way of input of the tag's value in the tag editor dialog.
		/// </summary>
		[Browsable(false)]
		public TagInputParams InputParams
		{
			get { return _inputParams; }
			set { _inputParams = value; }
		}
		#endregion Public properties

		#region Internal properties and methods

		internal static readonly TagStringInputParams s_DefCharInputParams;
		internal static readonly TagStringInputParams s_DefStringInputParams;
		internal static readonly TagBoolInputParams s_DefBoolInputParams;
		internal static readonly TagDateTimeInputParams s_DefDateTimeInputParams;
		internal static readonly Dictionary<Type, TagNumericInputParams> s_DefNumericInputParams;

		static Tag()
		{
			s_DefCharInputParams = new TagStringInputParams(1);
			// Int32.MaxValue is used as the length limit, so strings are effectively unlimited.
			s_DefStringInputParams = new TagStringInputParams(Int32.MaxValue);
			s_DefBoolInputParams = new TagBoolInputParams();
			s_DefDateTimeInputParams = new TagDateTimeInputParams(DateTime.MinValue, DateTime.MaxValue, DateTimePickerFormat.Long, null);
			s_DefNumericInputParams = new Dictionary<Type, TagNumericInputParams>();
			// Each integer type's range is its own MinValue to MaxValue, with step 1 and no
			// decimals.
			s_DefNumericInputParams.Add(typeof(byte), new TagNumericInputParams(0, 0xff, 1, 0));
			s_DefNumericInputParams.Add(typeof(sbyte), new TagNumericInputParams(unchecked((decimal)sbyte.MinValue), sbyte.MaxValue, 1, 0));
			s_DefNumericInputParams.Add(typeof(short), new TagNumericInputParams(unchecked((decimal)short.MinValue), short.MaxValue, 1, 0));
			s_DefNumericInputParams.Add(typeof(ushort), new TagNumericInputParams(0, ushort.MaxValue, 1, 0));
			s_DefNumericInputParams.Add(typeof(int), new TagNumericInputParams(unchecked((decimal)int.MinValue), int.MaxValue, 1, 0));
			s_DefNumericInputParams.Add(typeof(uint), new TagNumericInputParams(0, uint.MaxValue, 1, 0));
			s_DefNumericInputParams.Add(typeof(long), new TagNumericInputParams(long.MinValue, long.MaxValue, 1, 0));
			s_DefNumericInputParams.Add(typeof(ulong), new TagNumericInputParams(0, ulong.MaxValue, 1, 0));
			// Floating types get decimal's range and 3, 4 or 5 decimal places; for example float
			// steps by 0.001.
			s_DefNumericInputParams.Add(typeof(float), new TagNumericInputParams(decimal.MinValue, decimal.MaxValue, 0.001M, 3));
			s_DefNumericInputParams.Add(typeof(double), new TagNumericInputParams(decimal.MinValue, decimal.MaxValue, 0.0001M, 4));
			s_DefNumericInputParams.Add(typeof(decimal), new TagNumericInputParams(decimal.MinValue, decimal.MaxValue, 0.00001M, 5));
		}

		/// <summary>
		/// Explicit InputParams win; otherwise the declared Type decides, and only if that is null
		/// the runtime type of the value does. Returns null when nothing fits.
		/// </summary>
		internal TagInputParams GetInputParams()
		{
			if (_inputParams != null)
			{
				return _inputParams;
			}

			Type type = _type;
			if (type == null)
			{
				if (_value == null)
				{
					return null;
				}

				type = _value.GetType();
				if (type == typeof(byte) || type == typeof(sbyte) ||
					type == typeof(short) || type == typeof(ushort) ||
					type == typeof(int) || type == typeof(uint) ||
					type == typeof(long) || type == typeof(ulong))
				{
					// Any integer value with no declared Type is edited as long, so for example a
					// byte value still gets the full long range.
					type = typeof(long);
				}
				else if (type == typeof(float) || type == typeof(double) || type == typeof(decimal))
				{
					type = typeof(decimal);
				}
			}

			if (type == typeof(string))
			{
				return s_DefStringInputParams;
			}

			if (type == typeof(char))
			{
				return s_DefCharInputParams;
			}

			if (type == typeof(bool))
			{
				return s_DefBoolInputParams;
			}

			if (type == typeof(DateTime))
			{
				return s_DefDateTimeInputParams;
			}

			// Reached with an exact numeric Type, either declared or normalized above.
			if (s_DefNumericInputParams.ContainsKey(type))
			{
				return s_DefNumericInputParams[type];
			}

			return null;
		}

		internal override bool GetValue(IScriptContext context, out object value, out DependenciesEnum dependencies)
		{
			// non-calculated tag:
			string strValue = _value as string;
			// Only a non-empty string with Calculated set is run as a script; any other value is
			// returned as it is, even when Calculated is true.
			if (String.IsNullOrEmpty(strValue) || !Calculated)
			{
				value = _value;
				dependencies = DependenciesEnum.None;
				return true;
			}

			// calculated tag:
			TelviLor document = Document;
			if (document == null)
			{
				value = null;
				dependencies = DependenciesEnum.None;
				return false;
			}

			// The script's success and dependencies are passed straight through to the caller.
			return Document.ScriptEngine.Calculate(strValue, document, out value, out dependencies);
		}

		internal string LabelText
		{
			get
			{
				// An empty description falls back to the tag name, matching what the dialog shows.
				return String.IsNullOrEmpty(_description) ? Name : _description;
			}
		}

		#endregion Internal properties and methods

		#region Tag converters
		/// <summary>
		/// Type converter for <see cref="Tag"/>, provides serialization.
		/// </summary>
		public class TagConverter : TypeConverter
		{
			/// <summary>
			/// Overridden. Performs conversion.
			/// </summary>
			public override bool CanConvertTo(ITypeDescriptorContext context, Type type)
			{
				if (type == typeof(InstanceDescriptor))
				{
					return true;
				}

				if (type == typeof(string))
				{
					// String conversion is refused explicitly, so the base class cannot offer it.
					return false;
				}

				return base.CanConvertTo(context, type);
			}

			/// <summary>
			/// Overridden. Performs conversion.
			/// </summary>
			public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type type)
			{
				if (type == typeof(InstanceDescriptor))
				{
					// Designer code is produced with the (name, value) constructor, so
					// Description, flags, Type and InputParams are not included in it.
					ConstructorInfo ctor = typeof(Tag).GetConstructor(new Type[] { typeof(string), typeof(object) });
					if (ctor != null)
					{
						Tag itemInfo = (Tag)value;
						return new InstanceDescriptor(ctor, new object[] { itemInfo.Name, itemInfo.Value });
					}
				}

				return base.ConvertTo(context, culture, value, type);
			}
		}

		/// <summary>
		/// Converts Tag value to string.
		/// </summary>
		public class TagValueConverter : StringConverter
		{
			/// <summary>
			/// Converts Tag value to specified type.
			/// </summary>
			/// <param name="context">An Object that provides a format context.</param>
			/// <param name="culture">A CultureInfo. If a null reference (Nothing in Visual Basic) is passed, the current culture is assumed.</param>
			/// <param name="value">The Object to convert</param>
			/// <returns>An Object that represents the converted value.</returns>
			public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
			{
				// An empty string entered in the editor is stored as null, not as an empty string.
				if ((value is string) && (((string)value).Length == 0))
				{
					return null;
				}

				return base.ConvertFrom(context, culture, value);
			}
		}
		#endregion Tag converters
	}
}
