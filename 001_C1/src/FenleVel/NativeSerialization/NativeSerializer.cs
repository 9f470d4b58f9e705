using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using C1.FenleVel.Localization;

namespace C1.FenleVel.NativeSerialization
{
	/// <summary>
	/// Serializer of the native binary format (.c1db). The stream holds the format version of the
	/// root object, the magic string registered for the root type, then the root object itself,
	/// written by <see cref="C1BinaryWriter"/> and read back by <see cref="C1BinaryReader"/>.
	/// </summary>
	internal class NativeSerializer : SerializerBase
	{
		#region Fields
		// writing: reference id of each object written so far (by reference, not by Equals)
		private Dictionary<object, int> _refIds;
		// reading: objects by reference id, and references met before their object
		private Dictionary<int, object> _refs;
		private Dictionary<int, List<SetReferencedObjectDelegate>> _pendingRefs;
		// list references are added at the end of loading, in the order they were read
		private List<KeyValuePair<int, IList>> _listRefs;
		private List<object> _deserializeStack = new List<object>();
		#endregion

		#region Type converters and object serializers
		internal static TypeConverter GetTypeConverter(Type type)
		{
			try
			{
				TypeConverter converter = TypeDescriptor.GetConverter(type);
				return IsValidTypeConverter(converter) ? converter : null;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Returns the serializer for an object that is not <see cref="IC1NativeSerializable"/>,
		/// or null when the object has none.
		/// </summary>
		internal static ObjectSerializerBase GetObjectSerializer(object v)
		{
			if (v is StringCollection) return StringCollectionSerializer.Instance;
			if (v is Version) return VersionSerializer.Instance;
			if (v is Font) return FontSerializer.Instance;
			if (v is SolidBrush) return SolidBrushSerializer.Instance;
			if (v is HatchBrush) return HatchBrushSerializer.Instance;
			if (v is LinearGradientBrush) return LinearGradientBrushSerializer.Instance;
			if (v is PathGradientBrush) return PathGradientBrushSerializer.Instance;
			if (v is TextureBrush) return TextureBrushSerializer.Instance;
			if (v is Blend) return BlendSerializer.Instance;
			if (v is ColorBlend) return ColorBlendSerializer.Instance;
			if (v is C1.Util.CodeRange) return CodeRangeSerializer.Instance;
			return null;
		}

		/// <summary>
		/// Returns the serializer whose type was written to the stream; it is the static Instance
		/// field of that type.
		/// </summary>
		internal ObjectSerializerBase GetObjectSerializer(string typeName, int typeId)
		{
			Type type = ResolveType(typeName, typeId);
			if (type == null)
				throw new Exception(Strings.NativeSerializer.InvalidStreamFormat);
			FieldInfo fi = type.GetField("Instance", BindingFlags.Public | BindingFlags.Static);
			if (fi != null)
				return (ObjectSerializerBase)fi.GetValue(null);
			return (ObjectSerializerBase)Activator.CreateInstance(type, true);
		}
		#endregion

		#region Types
		internal int GetTypeId(Type type)
		{
			TypeAlias alias = GetAliasByType(type);
			return alias != null ? alias.Id : c_NullTypeId;
		}

		internal string GetTypeName(Type type)
		{
			TypeAlias alias = GetAliasByType(type);
			return alias != null ? alias.Alias : GetAssemblyQualifiedTypeName(type);
		}

		internal Type GetTypeByName(string typeName)
		{
			return GetTypeByAlias(typeName) ?? Utils.FindType(typeName);
		}

		private Type ResolveType(string typeName, int typeId)
		{
			if (typeId != c_NullTypeId)
				return GetTypeById(typeId);
			return string.IsNullOrEmpty(typeName) ? null : GetTypeByName(typeName);
		}

		private object CreateInstance(Type type)
		{
			string magicKey;
			ConstructorInfo ci;
			const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
			if (TryGetMagicKey(type, out magicKey) && !string.IsNullOrEmpty(magicKey)
				&& (ci = type.GetConstructor(flags, null, new Type[] { typeof(string) }, null)) != null)
				return ci.Invoke(new object[] { magicKey });
			ci = type.GetConstructor(flags, null, Type.EmptyTypes, null);
			if (ci == null)
				throw new Exception(Strings.Serializer.Errors.Constructor);
			return ci.Invoke(null);
		}

		/// <summary>
		/// Gives the object to read into: <paramref name="v"/> when the stream names no type or
		/// names the type of <paramref name="v"/>, otherwise a new instance of the stream's type
		/// (or of <paramref name="type"/>). <paramref name="objectAlreadyDeserialized"/> is true
		/// when the object is already on the deserialize stack, so it is not pushed twice.
		/// </summary>
		internal void CheckObject(string typeName, int typeId, Type type, ref object v, out bool objectAlreadyDeserialized)
		{
			Type t = ResolveType(typeName, typeId);
			if (t == null && (typeId != c_NullTypeId || !string.IsNullOrEmpty(typeName)))
				throw new Exception(Strings.NativeSerializer.InvalidStreamFormat);
			if (t == null)
				t = v != null ? v.GetType() : type;
			if (t == null)
				throw new Exception(Strings.NativeSerializer.InvalidStreamFormat);
			if (v == null || v.GetType() != t)
				v = CreateInstance(t);
			objectAlreadyDeserialized = false;
			foreach (object o in _deserializeStack)
				if (ReferenceEquals(o, v))
					objectAlreadyDeserialized = true;
		}
		#endregion

		#region References
		internal int GetRefId(object v)
		{
			int id;
			if (!_refIds.TryGetValue(v, out id))
			{
				id = _refIds.Count + 1;
				_refIds.Add(v, id);
			}
			return id;
		}

		internal void AddRef(int refId, object o)
		{
			if (refId == 0 || o == null)
				return;
			_refs[refId] = o;
			List<SetReferencedObjectDelegate> pending;
			if (_pendingRefs.TryGetValue(refId, out pending))
			{
				_pendingRefs.Remove(refId);
				foreach (SetReferencedObjectDelegate method in pending)
					method(o);
			}
		}

		internal void AddRefMethod(int refId, SetReferencedObjectDelegate method)
		{
			object o;
			if (_refs.TryGetValue(refId, out o))
			{
				method(o);
				return;
			}
			List<SetReferencedObjectDelegate> pending;
			if (!_pendingRefs.TryGetValue(refId, out pending))
				_pendingRefs.Add(refId, pending = new List<SetReferencedObjectDelegate>());
			pending.Add(method);
		}

		internal void AddRefList(int refId, IList list)
		{
			_listRefs.Add(new KeyValuePair<int, IList>(refId, list));
		}
		#endregion

		#region Deserialize stack
		internal List<object> DeserializeStack
		{
			get { return _deserializeStack; }
		}

		/// <summary>
		/// The object that holds the one being read: the stack ends with the object being read.
		/// </summary>
		internal object ParentObject
		{
			get { return _deserializeStack.Count > 1 ? _deserializeStack[_deserializeStack.Count - 2] : null; }
		}

		internal void PushDeserializedObject(object o)
		{
			_deserializeStack.Add(o);
		}

		internal void PopDeserializedObject()
		{
			_deserializeStack.RemoveAt(_deserializeStack.Count - 1);
		}
		#endregion

		#region SerializerBase
		protected override void InternalSerialize(Stream stream, object o)
		{
			_refIds = new Dictionary<object, int>(ReferenceComparer.Instance);
			IC1FormatVersionProvider provider = o as IC1FormatVersionProvider;
			FormatVersion = provider != null ? provider.GetFormatVersion() : null;
			string magicKey;
			TryGetMagicKey(o.GetType(), out magicKey);
			try
			{
				using (C1BinaryWriter writer = new C1BinaryWriter(stream))
				{
					writer.Serializer = this;
					writer.WriteObject(FormatVersion, false, false);
					writer.WriteString(magicKey);
					writer.WriteObject(o, true, true);
				}
			}
			finally
			{
				_refIds = null;
			}
		}

		protected override object InternalDeserialize(Stream stream, object o, Type type)
		{
			_refs = new Dictionary<int, object>();
			_pendingRefs = new Dictionary<int, List<SetReferencedObjectDelegate>>();
			_listRefs = new List<KeyValuePair<int, IList>>();
			_deserializeStack.Clear();
			try
			{
				using (C1BinaryReader reader = new C1BinaryReader(stream))
				{
					reader.Serializer = this;
					FormatVersion = (C1FormatVersion)reader.ReadObject(null, null, typeof(C1FormatVersion));
					// a stream that does not start with its format version is not of this format
					if (FormatVersion == null)
						throw new C1.FenleVel.Serialization.ZipStructureException(Strings.NativeSerializer.InvalidStreamFormat, null);
					reader.ReadString(); // magic string of the application that saved the stream
					o = reader.ReadObject(o, null, type);
				}
				object item;
				foreach (KeyValuePair<int, IList> listRef in _listRefs)
					if (_refs.TryGetValue(listRef.Key, out item))
						listRef.Value.Add(item);
				return o;
			}
			finally
			{
				_refs = null;
				_pendingRefs = null;
				_listRefs = null;
				_deserializeStack.Clear();
			}
		}
		#endregion

		private class ReferenceComparer : IEqualityComparer<object>
		{
			public static readonly ReferenceComparer Instance = new ReferenceComparer();
			bool IEqualityComparer<object>.Equals(object x, object y) { return ReferenceEquals(x, y); }
			int IEqualityComparer<object>.GetHashCode(object o) { return RuntimeHelpers.GetHashCode(o); }
		}
	}
}
