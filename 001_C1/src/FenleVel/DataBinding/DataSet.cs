/*
 * Describes one bound query: a Query object, an optional list of explicit fields, filter
 * expressions, a row filter, a record cap and a name. The constructor creates the Query and both
 * collections, so they are never null. Native deserialization reads stored properties into those
 * existing objects rather than replacing them. NS_Serialize and NS_DeserializeProp share the c_pid
 * property IDs, and AssignFrom copies every stored value except the owner. The owning
 * DataSetCollection is set through IOwnedCollectionItem.Owner or from the deserializer's parent
 * object.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using C1.FenleVel.NativeSerialization;
using C1.FenleVel.Serialization;
using SmartAssembly.Attributes;


namespace C1.FenleVel.DataBinding
{
	/// <summary>
	/// Specifies a query to be bound. A data set contains information about a single query
	/// and the way this query is represented in the document.
	/// </summary>
	[C1ClassSerialization(true)]
	public class DataSet : ICollectionOwner, IOwnedCollectionItem, IC1NativeSerializable
	{
		/// <summary>
		/// No-limit value for MaxRecords. It is also the default given to the DefaultValue
		/// attributes and to WriteIntProp in NS_Serialize.
		/// </summary>
		internal const int c_DefMaxRecords = -1;

		/// <summary>
		/// Owning collection, assigned through IOwnedCollectionItem.Owner or from the serializer's
		/// parent object in NS_Deserialize. It stays null for a data set that has neither.
		/// </summary>
		[C1ParentReference]
		private DataSetCollection	_owner;
		[XmlElement("Query")]
		[C1TypeSerialization(C1TypeSerializationEnum.Content)]
		private Query				_query;
		[XmlElement("Fields")]
		[C1TypeSerialization(C1TypeSerializationEnum.Content)]
		private DataSetFieldCollection _fields;
		[XmlElement("Filters")]
		[C1TypeSerialization(C1TypeSerializationEnum.Content)]
		private ExpressionCollection _filters;
		[XmlAttribute("MaxRecords")]
		[DefaultValue(c_DefMaxRecords)]
		private int					_maxRecords = c_DefMaxRecords;
		[XmlAttribute("RowFilter")]
		private string				_rowFilter;
		[XmlAttribute("Name")]
		private string				_name;

		#region Serialization

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal const int c_pidFirst = 1;
		/// <summary>
		/// Property IDs written by NS_Serialize and matched in NS_DeserializeProp. Changing one
		/// stops previously saved data from being read back into that property, and an ID not
		/// listed here is ignored on read.
		/// </summary>
		private const int c_pidQuery = 1;
		private const int c_pidFields = 2;
		private const int c_pidFilters = 3;
		private const int c_pidMaxRecords = 4;
		private const int c_pidRowFilter = 5;
		private const int c_pidName = 6;

		internal virtual void NS_Serialize(C1WriterBase writer)
		{
			// Each part is written only when it has content. An empty query, empty collections and
			// null or empty strings leave no entry, and on read they keep their constructor
			// defaults.
			if (_query.ShouldSerialize())
				writer.WriteObjectProp(c_pidQuery, _query, false, false);
			writer.WriteListPropIfNotEmpty(c_pidFields, _fields,
				OwnedCollectionBaseItemsNoReferencedSerializer.Instance, false);
			writer.WriteListPropIfNotEmpty(c_pidFilters, _filters,
				OwnedCollectionBaseItemsNoReferencedSerializer.Instance, false);
			writer.WriteIntProp(c_pidMaxRecords, _maxRecords, c_DefMaxRecords);
			writer.WriteStringPropIfNotEmpty(c_pidRowFilter, _rowFilter);
			writer.WriteStringPropIfNotEmpty(c_pidName, _name);
		}

		internal virtual void NS_Deserialize(C1ReaderBase reader)
		{
			// A non-null parent of any type other than DataSetCollection makes this cast throw
			// InvalidCastException.
			_owner = (DataSetCollection)reader.Serializer.ParentObject;

			// ReadProp advances to each stored property in turn until none remain, and each one is
			// dispatched by its ID.
			while (reader.ReadProp())
				NS_DeserializeProp(reader);
		}

		internal virtual void NS_DeserializeProp(C1ReaderBase reader)
		{
			switch (reader.PropId)
			{
				case c_pidQuery:
					// Reads into the instance made by the constructor instead of assigning a new
					// one, so references already obtained from Query stay valid.
					reader.ReadObject(_query, null, null);
					break;
				case c_pidFields:
					reader.ReadObject(_fields, OwnedCollectionBaseItemsNoReferencedSerializer.Instance, null);
					break;
				case c_pidFilters:
					reader.ReadObject(_filters, OwnedCollectionBaseItemsNoReferencedSerializer.Instance, null);
					break;
				case c_pidMaxRecords:
					_maxRecords = reader.ReadInt();
					break;
				case c_pidRowFilter:
					_rowFilter = reader.ReadString();
					break;
				case c_pidName:
					_name = reader.ReadString();
					break;
			}
		}

		/// <summary>
		/// Follows the ShouldSerialize naming pattern for the Query property and reports the same
		/// condition that NS_Serialize uses for the native format.
		/// </summary>
		[System.Reflection.Obfuscation(Exclude = true)]
        [DoNotObfuscate]
        private bool ShouldSerializeQuery()
		{
			return _query.ShouldSerialize();
		}

		#endregion

		#region Initialization

		public DataSet()
		{
			// Creates the three owned parts up front. Serialization, AssignFrom and GetFields all
			// dereference them without null checks.
			_query = new Query();
			_fields = new DataSetFieldCollection(this);
			_filters = new ExpressionCollection(this);
		}

		/// <summary>
		/// Builds a data set that runs sql as a text command against ds.
		/// </summary>
		public DataSet(DataSource ds, string sql) : this()
		{
			Query.DataSource = ds;
			Query.CommandType = CommandTypeEnum.Text;
			Query.CommandText = sql;
		}

		#endregion

		internal void ClearTemporaryInfo()
		{
		}

		internal void GetFields(FieldCollection fields)
		{
			// With no explicit fields, the query itself is asked for its columns and is passed the
			// object three Owner steps up: collection, then schema, then the schema's owner. This
			// requires the data set to sit in a DataSetCollection. Otherwise each explicit field
			// adds a Field by name only, so fields A and B add Field("A") and Field("B") whatever
			// their DataField or Expression.
			if (_fields.Count == 0)
				_query.GetFields(fields, Owner.Owner.Owner);
			else
			{
				foreach (DataSetField field in _fields)
					fields.Add(new Field(field.Name));
			}
		}

		public void AssignFrom(DataSet source)
		{
			// Scalar values are copied and the nested Query and collections are filled in place.
			// The owner is left unchanged.
			_name = source._name;
			_rowFilter = source._rowFilter;
			_maxRecords = source._maxRecords;
			_query.AssignFrom(source.Query);
			_fields.AssignFrom(source.Fields);
			_filters.AssignFrom(source.Filters);
		}

		#region Properties

		/// <summary>
		/// Name of the query (must be unique).
		/// </summary>
		public string Name
		{
			// A null name reads as empty, so the name lookups in DataSetCollection match an
			// unnamed data set when given "".
			get { return _name == null ? string.Empty : _name; }
			set { _name = value; }
		}

		/// <summary>
		/// Collection that holds the <see cref="DataSet"/> object.
		/// </summary>
		public DataSetCollection Owner
		{
			get { return _owner; }
		}

		/// <summary>
		/// Defines query string, command type, etc.
		/// </summary>
		public Query Query
		{
			get { return _query; }
		}

		/// <summary>
		/// Collection of fields of given data set.
		/// </summary>
		public DataSetFieldCollection Fields
		{
			get { return _fields; }
		}

		/// <summary>
		/// Collection of filter expressions of a data set.
		/// </summary>
		public ExpressionCollection Filters
		{
			get { return _filters; }
		}

		/// <summary>
		/// An expression that filters rows of a given query.
		/// </summary>
		public string RowFilter
		{
			get { return _rowFilter == null ? string.Empty : _rowFilter; }
			set { _rowFilter = value; }
		}

		/// <summary>
		/// The maximum number of records retrieved.
		/// </summary>
		/// <remarks>
		/// If the data source returns more rows, they will not be included in the report.
		/// Setting the value to -1 indicates the no limitation.
		/// </remarks>
		[DefaultValue(c_DefMaxRecords)]
		public int MaxRecords
		{
			get { return _maxRecords; }
			set { _maxRecords = value; }
		}

		#endregion

		#region ICollectionOwner, IOwnedCollectionItem

		/// <summary>
		/// The Fields and Filters collections are created with this data set as their owner and
		/// report changes here. The handlers from OnClear through OnSet do nothing.
		/// </summary>
		void ICollectionOwner.OnClear(object sender) {}
		void ICollectionOwner.OnClearComplete(object sender) {}
		void ICollectionOwner.OnInsert(object sender, int index, object item) {}
		void ICollectionOwner.OnInsertComplete(object sender, int index, object item) {}
		void ICollectionOwner.OnRemove(object sender, int index, object item) {}
		void ICollectionOwner.OnRemoveComplete(object sender, int index, object item) {}
		void ICollectionOwner.OnSet(object sender, int index, object oldValue, object newValue) {}
		void ICollectionOwner.OnSetComplete(object sender, int index, object oldValue, object newValue)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		object IOwnedCollectionItem.Owner
		{
			get { return _owner; }
			// Because of the cast, assigning an owner that is neither null nor a DataSetCollection
			// throws InvalidCastException.
			set { _owner = (DataSetCollection)value; }
		}
		#endregion

		#region IC1NativeSerializable

        /// <summary>
        /// Both native-serialization entry points forward to the virtual NS_ methods, so derived
        /// classes can override them.
        /// </summary>
        void IC1NativeSerializable.Serialize(C1WriterBase writer)
		{
			NS_Serialize(writer);
		}

		void IC1NativeSerializable.Deserialize(C1ReaderBase reader)
		{
			NS_Deserialize(reader);
		}

#endregion
	}
}
