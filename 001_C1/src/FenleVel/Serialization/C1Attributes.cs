using System;
using System.ComponentModel;

namespace C1.FenleVel.Serialization
{
	/// <summary>
	/// Ignores type TypeConverter (if exists) and serializes the type as if it does not have TypeConverter.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
	public sealed class C1IgnoreTypeConverterAttribute : Attribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="C1IgnoreTypeConverterAttribute"/> class.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public C1IgnoreTypeConverterAttribute()
		{
		}
	}

	/// <summary>
	/// Allows to specify <see cref="C1TypeSerializationEnum"/> it is applicable to the type it is applied to as well as to any object or collection of this type.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
	public sealed class C1TypeSerializationAttribute : Attribute
	{
		C1TypeSerializationEnum _type;

		/// <summary>
		/// Initializes a new instance of the <see cref="C1TypeSerializationAttribute"/> class.
		/// </summary>
		/// <param name="type">The serialization approach. It will be default serialization otherwise.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public C1TypeSerializationAttribute(C1TypeSerializationEnum type)
		{
			// Stored as given; the Type property returns it unchanged and ToString prints its enum
			// name.
			_type = type;
		}

		/// <exclude/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override string ToString()
		{
			return _type.ToString();
		}

		/// <summary>
		/// The serialization approach. It will be default serialization otherwise.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public C1TypeSerializationEnum Type { get { return _type; } }
	}

	/// <summary>
	/// Allows to specify options to serialize collection of the type the attribute is applied to.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
	public sealed class C1CollectionSerializationAttribute : Attribute
	{
		/// <summary>
		/// Aliases and Types stay null when no alias-to-type pairs are given.
		/// </summary>
		bool _itemsAreReferences;
		bool _itemsAreReferencesDest;
		string[] _aliases;
		Type[] _types;

		/// <summary>
		/// Initializes a new instance of the <see cref="C1CollectionSerializationAttribute"/> class.
		/// </summary>
		/// <param name="itemsAreReferences">If set to true any items being added to the collection.</param>
		/// <param name="itemsAreReferencesDest">If set to true any items being added to the collection are referenced to the ones existing within the collection.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public C1CollectionSerializationAttribute(bool itemsAreReferences, bool itemsAreReferencesDest)
			: this(itemsAreReferences, itemsAreReferencesDest, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="C1CollectionSerializationAttribute"/> class.
		/// </summary>
		/// <param name="itemsAreReferences">If set to true any items being added to the collection.</param>
		/// <param name="itemsAreReferencesDest">If set to true any items being added to the collection are referenced to the ones existing within the collection.</param>
		/// <param name="typesTable">Alias-to-type bindings for the collection (string, Type, ...).</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public C1CollectionSerializationAttribute(bool itemsAreReferences, bool itemsAreReferencesDest, params object[] typesTable)
		{
			_itemsAreReferences = itemsAreReferences;
			_itemsAreReferencesDest = itemsAreReferencesDest;
			// typesTable is a flat list of pairs: alias string, then Type, repeated.
			if (typesTable != null && typesTable.Length > 0)
			{
				// An odd count cannot form pairs and throws ArgumentException.
				if (typesTable.Length % 2 != 0)
					throw new ArgumentException();
				// Pair i is read from positions 2i and 2i+1; for example ("a", typeof(X), "b",
				// typeof(Y)) gives Aliases {"a","b"} and Types {X,Y}.
				_aliases = new string[typesTable.Length / 2];
				_types = new Type[typesTable.Length / 2];
				for (int i = 0; i < _aliases.Length; i++)
				{
					// A pair with entries of the wrong kind fails here with InvalidCastException;
					// a null entry is stored as null.
					_aliases[i] = (string)typesTable[i * 2];
					_types[i] = (Type)typesTable[i * 2 + 1];
				}
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="C1CollectionSerializationAttribute"/> class.
		/// </summary>
		/// <param name="alias">Alias of the type.</param>
		/// <param name="type">Type bound to the alias.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public C1CollectionSerializationAttribute(string alias, Type type)
			: this(false, false, alias, type)
		{
		}

		/// <summary>
		/// If true any items being added to the collection.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ItemsAreReferences
		{
			get { return _itemsAreReferences; }
		}

		/// <summary>
		/// If true any items being added to the collection are referenced to the ones existing within the collection.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ItemsAreReferencesDest
		{
			get { return _itemsAreReferencesDest; }
		}

		/// <summary>Alias-to-type bindings for the collection.</summary>
		public string[] Aliases
		{
			// This returns the stored array itself, so changes a caller makes to it are seen by
			// every later reader of the attribute.
			get { return _aliases; }
		}

		/// <summary>Alias-to-type bindings for the collection.</summary>
		public Type[] Types
		{
			get { return _types; }
		}
	}

	/// <summary>
	/// Specifies that the field or property represents parent reference.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
	public sealed class C1ParentReferenceAttribute : Attribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="C1ParentReferenceAttribute"/> class.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public C1ParentReferenceAttribute()
		{
		}
	}

	/// <summary>
	/// Specifies the serialization rules for a class.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public sealed class C1ClassSerializationAttribute : Attribute
	{
		/// <summary>
		/// Both flags default to false; the one-argument constructor leaves the type converter in
		/// use.
		/// </summary>
		private bool _defaultSerializationOff;
		private bool _ignoreTypeConverter;

		/// <summary>
		/// Initializes a new instance of the <see cref="C1ClassSerializationAttribute"/> class.
		/// </summary>
		/// <param name="defaultSerializationOff">If set to true default serialization is switched off and only the 
		/// members marked with a <see cref="C1TypeSerializationAttribute"/> are serialized.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public C1ClassSerializationAttribute(bool defaultSerializationOff)
		{
			_defaultSerializationOff = defaultSerializationOff;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="C1ClassSerializationAttribute"/> class.
		/// </summary>
		/// <param name="defaultSerializationOff">If set to true default serialization is switched off and only the 
		/// members marked with a <see cref="C1TypeSerializationAttribute"/> are serialized.</param>
		/// <param name="ignoreTypeConverter">If set to true the TypeConverter (if exists) will be ignored and the type will be serialized as if it does not have TypeConverter.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public C1ClassSerializationAttribute(bool defaultSerializationOff, bool ignoreTypeConverter)
		{
			_defaultSerializationOff = defaultSerializationOff;
			_ignoreTypeConverter = ignoreTypeConverter;
		}

		/// <summary>
		/// If true default serialization is switched off and only the members marked with a <see cref="C1TypeSerializationAttribute"/> 
		/// are serialized.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool DefaultSerializationOff { get { return _defaultSerializationOff; } }

		/// <summary>
		/// If true the TypeConverter (if exists) will be ignored and the type will be serialized as if it does not have TypeConverter.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool IgnoreTypeConverter { get { return _ignoreTypeConverter; } }
	}

	/// <summary>
	/// Specifies that the field or property has to be serialized by reference.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
	public sealed class C1ReferenceAttribute : Attribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="C1ReferenceAttribute"/> class.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public C1ReferenceAttribute()
		{
		}
	}

	/// <summary>
	/// Specifies that the field or property is intended as a destination (after expression is evaluated).
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
	public sealed class C1ReferenceDestAttribute : Attribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="C1ReferenceDestAttribute"/> class.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public C1ReferenceDestAttribute()
		{
		}
	}

	/// <summary>
	/// Specifies that the field or property has to be checked for serializable attribute.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
	public sealed class C1CheckSerializableAttribute : Attribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="C1CheckSerializableAttribute"/> class.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public C1CheckSerializableAttribute()
		{
		}
	}

	/// <summary>
	/// Specifies that the field or property has to ignore exception during deserialization.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
	public sealed class C1IgnoreDeserializeErrorAttribute : Attribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="C1IgnoreDeserializeErrorAttribute"/> class.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public C1IgnoreDeserializeErrorAttribute()
		{
		}
	}

	/// <summary>
	/// Indicates that the field or property serialization is intended for C1d format only.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
	public sealed class C1C1dOnlySerializableAttribute : Attribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="C1C1dOnlySerializableAttribute"/> class.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public C1C1dOnlySerializableAttribute()
		{
		}
	}

	/// <summary>
	/// Indicates that the field or property serialization is intended for Open XML format only.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
	public sealed class C1OpenXmlOnlySerializableAttribute : Attribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="C1OpenXmlOnlySerializableAttribute"/> class.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public C1OpenXmlOnlySerializableAttribute()
		{
		}
	}

	/// <summary>
	/// Specifies part name if type is serialized to Open XML format.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Class, AllowMultiple = false)]
	public sealed class C1OpenXmlSerializationAttribute : Attribute
	{
		/// <summary>
		/// Each constructor fills only its own fields; the rest stay null or false, so PartName and
		/// the AutoPartName settings are never both set by one constructor.
		/// </summary>
		private string _partName;
		private bool _autoPartName;
		private string _autoPartNamePath;

		/// <summary>
		/// Initializes a new instance of the <see cref="C1OpenXmlSerializationAttribute"/> class.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public C1OpenXmlSerializationAttribute()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="C1OpenXmlSerializationAttribute"/> class.
		/// </summary>
		/// <param name="partName">Name of part.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public C1OpenXmlSerializationAttribute(string partName)
		{
			_partName = partName;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="C1OpenXmlSerializationAttribute"/> class.
		/// </summary>
		/// <param name="autoPartName">If true will determine path by field name.</param>
		/// <param name="autoPartNamePath">Base path for auto generation.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public C1OpenXmlSerializationAttribute(bool autoPartName, string autoPartNamePath)
		{
			_autoPartName = autoPartName;
			_autoPartNamePath = autoPartNamePath;
		}

		/// <summary>
		/// Name of part.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string PartName { get { return _partName; } }

		/// <summary>
		/// If true will determine path by field name.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool AutoPartName { get { return _autoPartName; } }

		/// <summary>
		/// Base path for auto generation.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string AutoPartNamePath { get { return _autoPartNamePath; } }
	}

	/// <summary>
	/// Specifies that the field or property marked with this attribute to be ignored during serialization.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
	public sealed class C1SerializeIgnoreAttribute : Attribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="C1SerializeIgnoreAttribute"/> class.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public C1SerializeIgnoreAttribute()
		{
		}
	}
}
