using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Reflection;

using C1.Win;
using C1.FenleVel.Localization;

namespace C1.FenleVel
{
	#region SerializerBase

	/// <summary>
	/// SerializerBase.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public abstract class SerializerBase
	{
		//--------------------------------------------------------------------------------
		#region ** fields

		private LongOperationEventHandler	_longOperation;
		/// <summary>
		/// Maps in three directions (alias to type, id to type, type to alias), so each alias, id
		/// and type can be registered only once per serializer.
		/// </summary>
		private Aliases						_aliases = new Aliases();
		/// <summary>
		/// Filled by RegisterMagicInfo; a second registration for the same type throws, because
		/// Dictionary.Add rejects duplicate keys.
		/// </summary>
		private Dictionary<Type, string>	_magicInfo = new Dictionary<Type, string>();

		/// <summary>
		/// Format, version and system info are reset on every Serialize or Deserialize call, so
		/// they describe only the last operation.
		/// </summary>
		private C1FormatVersion				_formatVersion;
		private SystemInfo					_systemInfo;
		private C1DocumentFormatEnum		_format;

		// progress members:
		private System.Type[]				_progressTypes;
		/// <summary>
		/// Zero or less means the total is unknown, and progress then falls back to the virtual
		/// steps below.
		/// </summary>
		private int							_progressMax;
		/// <summary>
		/// Reset to zero at the start of every Serialize and Deserialize, and increased once for
		/// each tracked object.
		/// </summary>
		private int							_progressCur;
		/// <summary>
		/// Last ratio reported while the maximum is known. It is never reset between operations, so
		/// the first report of a new operation compares against the end of the previous one.
		/// </summary>
		private double						_progressPriorComplete;
		private ProgressRange				_progressRange = ProgressRange.Empty;

		// some defines:
		/// <summary>
		/// The id corresponding to the Null Type.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public const int	c_NullTypeId = 0;
		/// <summary>
		/// Virtual maximums used when the total count is unknown. Once the count passes a step, the
		/// next larger one becomes the divisor, so the reported ratio drops back instead of passing
		/// 1. For example, 150 objects gives 150/1000 = 0.15.
		/// </summary>
		private static int[]				s_VirtualProgressSteps = new int[] { 100, 1000, 10000, 100000 };
		//--------------------------------------------------------------------------------
		private static Dictionary<string, bool> s_SystemAssemblies;
		//--------------------------------------------------------------------------------
		#endregion

		//--------------------------------------------------------------------------------
		#region ** static
		static SerializerBase()
		{
			// try to detect if assembly shouldn't be included to the serializator output;
			// this list must be groown as we encounters new variants of system assemblies
			// Storing assemblies (and their names) that are learly considered as system.
			s_SystemAssemblies = new Dictionary<string, bool>();
			// Only names listed here lose the assembly part in qualified type names. Keys must be
			// lower case, because lookups lower-case the assembly name first.
			s_SystemAssemblies.Add("mscorlib", true);
		}
        //--------------------------------------------------------------------------------
		internal static bool IsValidTypeConverter(TypeConverter typeConverter)
		{
			// A null converter counts as invalid, so callers need not check for null first.
			if (typeConverter == null)
				return false;
			// The exact runtime type is compared, so a subclass of one of these base converters
			// still counts as valid.
			Type typeCur = typeConverter.GetType();
			// TypeConverter type is invalid (shouldn't be processed):
			if (typeCur.Equals(typeof(TypeConverter)) ||
				typeCur.Equals(typeof(System.ComponentModel.ComponentConverter)) ||
				typeCur.Equals(typeof(System.ComponentModel.ExpandableObjectConverter)) ||
				typeCur.Equals(typeof(System.ComponentModel.CollectionConverter)) ||
				typeCur.Equals(typeof(System.ComponentModel.ArrayConverter)))
                return false;
			return true;
		}
        //--------------------------------------------------------------------------------
		internal static string GetTypeName(Type type, bool assemblyQualified)
		{
			// Stays null when assemblyQualified is false; it is only read in branches that qualify
			// the name.
			string name = null;
			if (assemblyQualified)
			{
				name = type.Assembly.GetName().Name;
				// Once the outer type is in a system assembly, qualification is turned off for its
				// generic arguments too, because this flag is passed down in the recursion.
				if (s_SystemAssemblies.ContainsKey(name.ToLower()))
					assemblyQualified = false;
			}

			if (type.IsGenericType)
			{
				StringBuilder sb = new StringBuilder();
				string fullName = type.FullName;
				// FullName of a constructed generic has the form "Ns.List`1[[...]]". Cutting at
				// the first '[' keeps "Ns.List`1" and drops the framework's own argument list,
				// which is rebuilt below.
				fullName = fullName.Substring(0, fullName.IndexOf('[')); // remove generic statement from the fullname
				sb.Append(assemblyQualified ? (fullName + "," + name) : fullName);

				// Produces the same nested shape as Type.FullName: an outer bracket, then one
				// bracketed name per argument, e.g. "Ns.Map`2[[A][B]]".
				sb.Append('[');
				// Append generic types:
				foreach (Type subType in type.GetGenericArguments())
				{
					sb.Append('[');
					sb.Append(GetTypeName(subType, assemblyQualified));
					sb.Append(']');
				}
				sb.Append(']');

				return sb.ToString();
			}

			// The assembly is given by simple name only, with no version or key, so "Ns.T,Asm".
			return assemblyQualified ? (type.FullName + "," + name) : type.FullName;
		}
		//--------------------------------------------------------------------------------
		internal static string GetAssemblyQualifiedTypeName(Type type)
		{
			return GetTypeName(type, true);
		}
        //--------------------------------------------------------------------------------
		internal static C1DocumentFormatEnum GetFormat(string fileName)
		{
			// Null or empty names fall back to the C1d format, as do unknown extensions.
			if (String.IsNullOrEmpty(fileName))
				return C1DocumentFormatEnum.C1d;
			// The extension match ignores case, so ".C1DX" also selects C1dx.
			switch (Path.GetExtension(fileName).ToLower())
			{
				case ".c1dx": return C1DocumentFormatEnum.C1dx;
				case ".c1db": return C1DocumentFormatEnum.C1db;
			}
			return C1DocumentFormatEnum.C1d; // .c1d or none	
		}
		//--------------------------------------------------------------------------------
		#endregion

		//--------------------------------------------------------------------------------
		#region ** internals

		//--------------------------------------------------------------------------------
		internal struct Alias
		{
			public Type	Type;
			public string	Name;
			public int		Id;
			//
			public Alias(Type type, string name, int id)
			{
				Type = type;
				Name = name;
				Id = id;
			}
		}
        //--------------------------------------------------------------------------------
		internal class TypeAlias
		{
			private string	_alias;
			private	int		_id;
			//
			public TypeAlias(string alias, int id)
			{
				_alias = alias;
				_id = id;
			}
			//
      		public override string ToString()
			{
				return _alias + ":" + _id;
			}
			//
			public string Alias
			{
				get { return _alias; }
			}
			//
			public int Id
			{
				get { return _id; }
			}
		}
		//--------------------------------------------------------------------------------
		internal class Aliases
		{
			private Dictionary<string, Type>		_aliasToType = new Dictionary<string, Type>();	// alias -> type
			private Dictionary<int, Type>			_idToType = new Dictionary<int, Type>();	// id -> type
			private Dictionary<Type, TypeAlias>		_typeToAlias = new Dictionary<Type, TypeAlias>();	// type -> alias

			public void RegisterTypeAlias(Type type, string alias, int id)
			{
				// All three checks run before any Add, so a rejected registration leaves all three
				// maps unchanged.
				lock (this)
				{
					if (_aliasToType.ContainsKey(alias))
						throw new Exception(String.Format(Strings.Serializer.Errors.AliasAlreadyUsed, alias, type));
					if (_idToType.ContainsKey(id))
						throw new Exception(String.Format(Strings.Serializer.Errors.IdAlreadyUsed, alias, id));
					if (_typeToAlias.ContainsKey(type))
						throw new Exception(String.Format(Strings.Serializer.Errors.TypeAlreadyAliased, alias, type));
					_aliasToType.Add(alias, type);
					// An alias with the null id can be found by name or type but never by id, so
					// GetTypeById(c_NullTypeId) returns null.
					if (id != c_NullTypeId) // don't register null type id!
						_idToType.Add(id, type);
					_typeToAlias.Add(type, new TypeAlias(alias, id));
				}
			}

			// ** Custom alias:
			//	 checks such a custom alias (for a type) could be registered w/o exceptions,
			//	 BEFORE making any changes to any structures (dictionaries)
			public bool IsTypeAliasValid(Type type, string alias, int id)
			{
				lock (this)
				{
					// Applies the same three conditions as RegisterTypeAlias without throwing. It
					// does not reserve anything, so a registration made in between can still fail.
					return !(_aliasToType.ContainsKey(alias) || _idToType.ContainsKey(id) || _typeToAlias.ContainsKey(type));
				}
			}

			public TypeAlias GetAliasByType(Type type)
			{
				lock (this)
				{
					TypeAlias typeAlias;
					if (_typeToAlias.TryGetValue(type, out typeAlias))
						return typeAlias;
					return null;
				}
			}
			public Type GetTypeByAlias(string alias)
			{
				lock (this)
				{
					Type result;
					if (_aliasToType.TryGetValue(alias, out result))
						return result;
					return null;
				}
			}
			public Type GetTypeById(int id)
			{
				lock (this)
				{
					Type result;
					if (_idToType.TryGetValue(id, out result))
						return result;
					return null;
				}
			}
		}
		//--------------------------------------------------------------------------------
		internal bool TryGetMagicKey(Type type, out string magicKey)
		{
			// magicKey is null when the type was never registered.
			return _magicInfo.TryGetValue(type, out magicKey);
		}
		//--------------------------------------------------------------------------------
		internal void RegisterMagicInfo(Type type, string magicKey)
		{
			_magicInfo.Add(type, magicKey);
		}
		//--------------------------------------------------------------------------------
		internal TypeAlias GetAliasByType(Type type)
		{
			return _aliases.GetAliasByType(type);
		}
		//--------------------------------------------------------------------------------
		internal Type GetTypeByAlias(string alias)
		{
			return _aliases.GetTypeByAlias(alias);
		}
		//--------------------------------------------------------------------------------
		internal Type GetTypeById(int id)
		{
			return _aliases.GetTypeById(id);
		}
		//--------------------------------------------------------------------------------
		internal ProgressRange ProgressRange
		{
			get { return _progressRange; }
			set { _progressRange = value; }
		}
		//--------------------------------------------------------------------------------
		#endregion

		//--------------------------------------------------------------------------------
		#region ** public properties

		/// <summary>
		/// Type of the format used by the serializer.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public C1DocumentFormatEnum Format
		{
			get { return _format; }
		}
		//--------------------------------------------------------------------------------
		/// <summary>
		/// C1FormatVersion corresponding to the serializer.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public C1FormatVersion FormatVersion
		{
			get { return _formatVersion; }
			internal set
			{
				_formatVersion = value;
			}
		}
		//--------------------------------------------------------------------------------
		/// <summary>
		/// SystemInfo corresponding to the serializer.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public SystemInfo SystemInfo
		{
			get { return _systemInfo; }
			internal set { _systemInfo = value; }
		}
		//--------------------------------------------------------------------------------
		/// <summary>
		/// The maximum progress count of the current serialization operation.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public int ProgressMax
		{
			get { return _progressMax; }
			set { _progressMax = value; }
		}
		//--------------------------------------------------------------------------------
		/// <summary>
		/// Types whose serialization progress should be tracked.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Type[] ProgressTypes
		{
			get { return _progressTypes; }
			set { _progressTypes = value; }
		}
		//--------------------------------------------------------------------------------
		#endregion

		//--------------------------------------------------------------------------------
		#region ** public events

		/// <summary>
		/// Occurs during a long-running operation. 
		/// Indicates that the operation's progress increased.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public event LongOperationEventHandler LongOperation
		{
			// Handlers are added to a private field, so subclasses can raise the event only
			// through OnLongOperation.
			add { _longOperation += value; }
			remove { _longOperation -= value; }
		}
		//--------------------------------------------------------------------------------
		#endregion

		//--------------------------------------------------------------------------------
		#region ** internals

		//--------------------------------------------------------------------------------
		#region ** progress notifications
		//--------------------------------------------------------------------------------
		private bool IsExistsInProgressTypes(object o)
		{
			// Matches by IsInstanceOfType, so instances of derived types also count toward
			// progress.
			foreach (Type type in _progressTypes)
			{
				if (type.IsInstanceOfType(o))
					return true;
			}
			return false;
		}
		//--------------------------------------------------------------------------------
		/// <summary>
		/// Raises LongOperation event.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void OnLongOperation(double complete)
		{
			if (_longOperation != null)
				_longOperation(this, new LongOperationEventArgs(complete));
		}
		//--------------------------------------------------------------------------------
		/// <summary>
		/// Checks if LongOperation event should be raised.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal void CheckSerializeProgress(object o)
		{
			// With no handlers attached the counter is not advanced at all, so attaching a handler
			// during an operation starts counting from that point.
			if (_longOperation == null)
				return;

			// A null ProgressTypes counts every object passed in.
			if (_progressTypes != null && !IsExistsInProgressTypes(o))
				return;

			_progressCur++;

			// if Max is known (known Max count for serialization; xml-serialization currently doesn't provide this)
			if (_progressMax > 0)
			{
				// Counts beyond the maximum are ignored, so the reported value never goes above
				// 1.0.
				if (_progressCur > _progressMax)
					return; // this may happen cause we could serialize some smart things like shared images (treated as primitives)?
				double complete = ((double)_progressCur) / (double)_progressMax;
				// Reports only when the value moved by more than about one percent, plus always at
				// exactly 100%. With a maximum of 1000 that is roughly every 10 objects.
				if (Math.Abs(complete - _progressPriorComplete) > 0.009 || _progressCur == _progressMax) // ~just for speed...
				{ // raise operation; no more often than for once-in-onepercent complete
					OnLongOperation(complete);
					_progressPriorComplete = complete;
				}
			}
			else
			{
				// if the count is unknown we'll invent some maximum value:
				// found an appropriate item in the small array above;
				int step = 0;
				// Finds the first step that is at least the current count. For example, 1000 stays
				// at step 1000 (ratio 1.0) and 1001 moves to 10000.
				for (; step < s_VirtualProgressSteps.Length && _progressCur > s_VirtualProgressSteps[step]; step++)
					;
				// Past the last step the divisor is int.MaxValue, so the ratio stays near zero
				// from then on.
				int max = step >= s_VirtualProgressSteps.Length ? int.MaxValue : s_VirtualProgressSteps[step];
				// raise long operation with the calculated virtual complete value:
				OnLongOperation(((double)_progressCur) / max);
			}
		}
		//--------------------------------------------------------------------------------
		/// <summary>
		/// Checks if LongOperation event should be raised.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal void CheckDeserializeProgress(object o)
		{
			if (_longOperation == null)
				return;

			if (_progressTypes != null && !IsExistsInProgressTypes(o))
				return;

			_progressCur++;

			// if the count is unknown we'll invent some maximum value:
			// found an appropriate item in the small array above;
			int step = 0;
			// Loading never uses ProgressMax; it always uses the virtual steps, with the same
			// rules as the unknown-total case of saving.
			for (; step < s_VirtualProgressSteps.Length && _progressCur > s_VirtualProgressSteps[step]; step++)
				;
			int max = step >= s_VirtualProgressSteps.Length ? int.MaxValue : s_VirtualProgressSteps[step];
			// raise long operation with the calculated virtual complete value:
			OnLongOperation(((double)_progressCur) / max);
		}
		//--------------------------------------------------------------------------------
		#endregion

		//--------------------------------------------------------------------------------
		/// <summary>
		/// Checks whether the specified type alias can be registered.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool IsTypeAliasValid(Type type, string alias, int id)
		{
			return _aliases.IsTypeAliasValid(type, alias, id);
		}
		//--------------------------------------------------------------------------------
		/// <summary>
		/// Registers specified type alias.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void RegisterTypeAlias(Type type, string alias, int id)
		{
			_aliases.RegisterTypeAlias(type, alias, id);
		}
		//--------------------------------------------------------------------------------
		/// <summary>
		/// Serializes an object into a stream.
		/// </summary>
		/// <param name="stream">The stream to receive the serialized object.</param>
		/// <param name="o">The object serialized.</param>
		/// <param name="format">C1DocumentFormatEnum corresponding to the target format.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Serialize(Stream stream, object o, C1DocumentFormatEnum format)
		{
			// State is reset before the subclass runs so it can fill FormatVersion and SystemInfo
			// for this operation. ProgressMax and ProgressTypes are kept from the caller.
			_format = format;
			_progressCur = 0;
			_formatVersion = null;
			_systemInfo = null;
			InternalSerialize(stream, o);
		}
		//--------------------------------------------------------------------------------
		/// <summary>
		/// Deserializes an object from a stream.
		/// </summary>
		/// <param name="stream">The stream containing the serialized object.</param>
		/// <param name="o">The reference instance of the serialized object.</param>
		/// <param name="type">The type of the serialized object.</param>
		/// <param name="format">C1DocumentFormatEnum corresponding to the target format.</param>
		/// <returns>The object deserialized from the stream.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public object Deserialize(Stream stream, object o, Type type, C1DocumentFormatEnum format)
		{
			// Same reset as Serialize. The subclass sets version and system info from what it
			// reads.
			_format = format;
			_progressCur = 0;
			_formatVersion = null;
			_systemInfo = null;
			return InternalDeserialize(stream, o, type);
		}
        //--------------------------------------------------------------------------------
		/// <summary>
		/// Serializes an object into a file.
		/// </summary>
		/// <param name="fileName">The name of the file to receive the serialized object.</param>
		/// <param name="o">The object serialized.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Serialize(string fileName, object o)
		{
			// The format is taken from the file extension, and C1d is used for unknown extensions.
			Serialize(fileName, o, SerializerBase.GetFormat(fileName));
		}
		//--------------------------------------------------------------------------------
		/// <summary>
		/// Serializes an object into a stream.
		/// </summary>
		/// <param name="stream">The stream to receive the serialized object.</param>
		/// <param name="o">The object serialized.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Serialize(Stream stream, object o)
		{
			Serialize(stream, o, C1DocumentFormatEnum.C1d);
		}
		//--------------------------------------------------------------------------------
		/// <summary>
		/// Serializes an object into a file.
		/// </summary>
		/// <param name="fileName">The name of the file to receive the serialized object.</param>
		/// <param name="o">The object serialized.</param>
		/// <param name="format">C1DocumentFormatEnum corresponding to the target format.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Serialize(string fileName, object o, C1DocumentFormatEnum format)
		{
			// FileMode.Create truncates an existing file. If serialization fails partway, a
			// partial file is left behind.
			using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
			{
				Serialize(stream, o, format);
			}
		}
		//--------------------------------------------------------------------------------
		/// <summary>
		/// Serializes an object into a string.
		/// </summary>
		/// <param name="o">The object serialized.</param>
		/// <param name="format">C1DocumentFormatEnum corresponding to the target format.</param>
		/// <returns>String corresponding to the serialized object.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string SerializeToString(object o, C1DocumentFormatEnum format)
		{
			string s = String.Empty;
			using (MemoryStream stream = new MemoryStream())
			{

				Serialize(stream, o, format);

				// An empty output gives String.Empty rather than reading from the stream.
				if (stream.Length > 0)
				{
					stream.Position = 0;
					// Decodes the bytes with StreamReader defaults: UTF-8, unless a byte order
					// mark says otherwise.
					StreamReader sr = new StreamReader(stream);
					s = sr.ReadToEnd();
					sr.Close();
				}
			}
			return s;
		}
		//--------------------------------------------------------------------------------
		/// <summary>
		/// Deserializes an object from a file.
		/// </summary>
		/// <param name="fileName">The name of the file containing the serialized object.</param>
		/// <param name="o">The reference instance of the serialized object.</param>
		/// <param name="type">The type of the serialized object.</param>
		/// <param name="format">C1DocumentFormatEnum corresponding to the target format.</param>   
		/// <returns>The object deserialized from the file.</returns>
		public object Deserialize(string fileName, object o, Type type, C1DocumentFormatEnum format)
		{
			object result = null;
			using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
			{
				result = Deserialize(stream, o, type, format);
			}
			return result;
		}
		//--------------------------------------------------------------------------------
		/// <summary>
		/// Deserializes an object from a file.
		/// </summary>
		/// <param name="fileName">The name of the file containing the serialized object.</param>
		/// <param name="o">The reference instance of the serialized object.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Deserialize(string fileName, object o)
		{
			// o must not be null, because its runtime type gives the type to load.
			Deserialize(fileName, o, o.GetType(), SerializerBase.GetFormat(fileName));
		}
        //--------------------------------------------------------------------------------
		/// <summary>
		/// Deserializes an object from a file.
		/// </summary>
		/// <param name="fileName">The name of the file containing the serialized object.</param>
		/// <param name="type">The type of the serialized object.</param>
		/// <returns>The object deserialized from the file.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public object Deserialize(string fileName, Type type)
		{
			// Passing a null reference instance leaves it to the subclass to create the object.
			return Deserialize(fileName, null, type, SerializerBase.GetFormat(fileName));
		}
		//--------------------------------------------------------------------------------
		/// <summary>
		/// Deserializes an object from a stream.
		/// </summary>
		/// <param name="stream">The stream containing the serialized object.</param>
		/// <param name="o">The reference instance of the serialized object.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Deserialize(Stream stream, object o)
		{
			Deserialize(stream, o, o.GetType(), C1DocumentFormatEnum.C1d);
		}
		//--------------------------------------------------------------------------------
		/// <summary>
		/// Deserializes an object from a stream.
		/// </summary>
		/// <param name="stream">The stream containing the serialized object.</param>
		/// <param name="type">The type of the serialized object.</param>
		/// <returns>The object deserialized from the stream.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public object Deserialize(Stream stream, Type type)
		{
			return Deserialize(stream, null, type, C1DocumentFormatEnum.C1d);
		}
        //--------------------------------------------------------------------------------
		/// <summary>
		/// Deserializes an object from a file.
		/// </summary>
		/// <param name="fileName">The name of the file containing the serialized object.</param>
		/// <param name="o">The reference instance of the serialized object.</param>
		/// <param name="format">C1DocumentFormatEnum corresponding to the target format.</param>   		
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Deserialize(string fileName, object o, C1DocumentFormatEnum format)
		{
			Deserialize(fileName, o, o.GetType(), format);
		}
		//--------------------------------------------------------------------------------
		/// <summary>
		/// Deserializes an object from a file.
		/// </summary>
		/// <param name="fileName">The name of the file containing the serialized object.</param>
		/// <param name="type">The type of the serialized object.</param>
		/// <param name="format">C1DocumentFormatEnum corresponding to the target format.</param>   
		/// <returns>The object deserialized from the file.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public object Deserialize(string fileName, Type type, C1DocumentFormatEnum format)
		{
			return Deserialize(fileName, null, type, format);
		}
        //--------------------------------------------------------------------------------
		/// <summary>
		/// Deserializes an object from a stream.
		/// </summary>
		/// <param name="stream">The stream containing the serialized object.</param>
		/// <param name="o">The reference instance of the serialized object.</param>
		/// <param name="format">C1DocumentFormatEnum corresponding to the target format.</param>   
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Deserialize(Stream stream, object o, C1DocumentFormatEnum format)
		{
			Deserialize(stream, o, o.GetType(), format);
		}
		//--------------------------------------------------------------------------------
		/// <summary>
		/// Deserializes an object from a stream.
		/// </summary>
		/// <param name="stream">The stream containing the serialized object.</param>
		/// <param name="type">The type of the serialized object.</param>
		/// <param name="format">C1DocumentFormatEnum corresponding to the target format.</param>   
		/// <returns>The object deserialized from the stream.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public object Deserialize(Stream stream, Type type, C1DocumentFormatEnum format)
		{
            return Deserialize(stream, null, type, format);
		}
        //--------------------------------------------------------------------------------
		/// <summary>
		/// Deserializes an object from a string.
		/// </summary>
		/// <param name="s">The string corresponding to a serialized object.</param>
		/// <param name="type">The type of the serialized object.</param>
		/// <returns>The object deserialized from the string.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public object DeserializeFromString(string s, Type type)
		{
			using (MemoryStream stream = new MemoryStream())
			using (StreamWriter sw = new StreamWriter(stream))
			{

				// StreamWriter writes UTF-8 with no byte order mark by default, which matches how
				// SerializeToString reads the text.
				sw.Write(s);
				// The writer must be flushed before rewinding, or its buffered text never reaches
				// the stream.
				sw.Flush();
				stream.Seek(0, SeekOrigin.Begin);

				// Always uses the C1d format, whatever format produced the string.
				return Deserialize(stream, null, type, C1DocumentFormatEnum.C1d);
			}
		}
		//--------------------------------------------------------------------------------
		/// <summary>
		/// To be implemented. Used in Serialize(...).
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected abstract void InternalSerialize(Stream stream, object o);
		//--------------------------------------------------------------------------------
		/// <summary>
		/// To be implemented. Used in Deserialize(...).
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected abstract object InternalDeserialize(Stream stream, object o, Type type);
		//--------------------------------------------------------------------------------
		#endregion
    } 
	#endregion
}
