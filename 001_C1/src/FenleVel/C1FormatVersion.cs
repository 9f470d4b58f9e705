using System;
using System.Xml.Serialization;
using C1.FenleVel.Serialization;
using C1.FenleVel.NativeSerialization;
using System.ComponentModel;
using C1.FenleVel.Localization;

namespace C1.FenleVel
{
	/// <summary>
	/// <b>C1FormatVersion</b> class contains document format version description.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[TypeConverterAttribute(typeof(C1FormatVersion.TypeConverter))]
	public class C1FormatVersion : IC1NativeSerializable
	{
		private Version _formatVersion;
		private Version _assemblyVersion;

		#region Native Serialization

		/// <summary>
		/// The first pid this class can use for native serialization (in ctor, for instance)
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal const int c_pidFirst = 1;
		
		/// <summary>
		/// Ids 1 and 2 identify the format and assembly versions in the native stream and must stay
		/// stable for existing documents.
		/// </summary>
		private const int c_pidFormatVersion = c_pidFirst;
		private const int c_pidAssemblyVersion = c_pidFirst + 1;

		internal virtual void NS_Serialize(C1WriterBase writer)
		{
			// serialize only non-null persistent properties
			writer.WriteObjectPropIfNotNull(c_pidFormatVersion, _formatVersion, VersionSerializer.Instance, false, false, false );
			writer.WriteObjectPropIfNotNull(c_pidAssemblyVersion, _assemblyVersion, VersionSerializer.Instance, false, false, false );

		}

		internal virtual void NS_Deserialize(C1ReaderBase reader)
		{
			while( reader.ReadProp() )
				NS_DeserializeProp(reader);
		}

		internal virtual void NS_DeserializeProp(C1ReaderBase reader)
		{
			// Unknown ids are skipped silently, so streams carrying extra properties still load.
			switch(reader.PropId)
			{
				case c_pidFormatVersion :
					_formatVersion = (Version) reader.ReadObject(null, VersionSerializer.Instance);
					break;
				case c_pidAssemblyVersion :
					_assemblyVersion = (Version)reader.ReadObject(null, VersionSerializer.Instance);
					break;
			}
		}

		void IC1NativeSerializable.Serialize(C1WriterBase writer)
		{
			NS_Serialize(writer);
		}

		void IC1NativeSerializable.Deserialize(C1ReaderBase reader)
		{
			NS_Deserialize(reader);
		}

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="C1FormatVersion"/> class.
		/// </summary>
		internal C1FormatVersion()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="C1FormatVersion"/> class with specified versions.
		/// </summary>
		/// <param name="formatVersion">Format version.</param>
		/// <param name="minAssemblyVersion">Minimal assembly version needed to deserialize document with specified format version.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public C1FormatVersion(string formatVersion, string minAssemblyVersion)
		{
			// Version(string) throws on a null or malformed string; Parse relies on that exception
			// to detect bad input.
			_formatVersion = new Version(formatVersion);
			_assemblyVersion = new Version(minAssemblyVersion);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="C1FormatVersion"/> class with specified versions.
		/// </summary>
		/// <param name="formatVersion">Format version.</param>
		/// <param name="assemblyVersion">Minimal assembly version needed to deserialize document with specified format version.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public C1FormatVersion(Version formatVersion, Version assemblyVersion)
		{
			_formatVersion = formatVersion;
			_assemblyVersion = assemblyVersion;
		}

		/// <summary>
		/// Gets a <see cref="String"/> containing format version description.
		/// </summary>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override string ToString()
		{
			// Produces "format assembly" separated by one space, for example "2.0 4.0.1", which is
			// exactly the form Parse expects; it throws if either version is null.
			return string.Format("{0} {1}", _formatVersion.ToString(), _assemblyVersion.ToString());
		}

		/// <summary>
		/// Gets format version.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Version FormatVersion
		{
			get { return _formatVersion; }
			set { _formatVersion = value; }
		}

		/// <summary>
		/// Gets minimal assembly version needed to deserialize document with this version description.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Version AssemblyVersion
		{
			get { return _assemblyVersion; }
			set { _assemblyVersion = value; }
		}

		/// <summary>
		/// Parses a format version from a string.
		/// </summary>
		/// <param name="s">String to parse.</param>
		/// <param name="throwException">Specifies whether to throw an exception when <paramref name="s"/> can't be parsed.</param>
		/// <returns>Format version parsed from string or null if parsing fails and throwException is false.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static C1FormatVersion Parse(string s, bool throwException)
		{
			// Needs exactly two space-separated parts, so extra or doubled spaces make parsing
			// fail.
			string[] arr = s.Split(' ');
			if (arr.Length == 2)
				try
				{
					return new C1FormatVersion(arr[0], arr[1]);
				}
				catch { }
			if (throwException)
				throw new Exception(string.Format(Strings.InvalidString, s, typeof(C1FormatVersion).Name));
			return null;
		}

		/// <summary>
		/// Implements TypeConverter for the C1FormatVersion type to provide string serialization features.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public class TypeConverter : TypeConverterBase
		{
			/// <summary>
			/// Converts a string to an object of type <see cref="C1FormatVersion"/>.
			/// </summary>
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected override object ObjFromString(ITypeDescriptorContext context, string str)
			{
				// Passes true so a bad string raises an exception instead of the converter
				// returning null.
				return C1FormatVersion.Parse(str, true);
			}

			/// <summary>
			/// Converts an object of type <see cref="C1FormatVersion"/> to a string representation.
			/// </summary>
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected override string StringFromObj(ITypeDescriptorContext context, object o)
			{
				return ((C1FormatVersion)o).ToString();
			}
		}
	}
}
