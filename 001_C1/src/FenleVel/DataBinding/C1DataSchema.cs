/*
 * Holds a document's data schema as three owned collections: data sources, data sets and global
 * aggregates. Each collection is created in the constructor with the schema as its owner, so the
 * collections exist before any owner or serialized content arrives. Native serialization writes
 * each non-empty collection under a fixed property id and reads them back into the existing
 * collection instances, taking the owner from the reader's parent object first. ClearTemporaryInfo
 * and Clear fan out to all three collections.
 */
using System;
using System.Xml.Serialization;
using C1.FenleVel.Serialization;
using C1.FenleVel.NativeSerialization;

using System.ComponentModel;
namespace C1.FenleVel.DataBinding
{
	/// <summary>
	/// Represents the data schema for document.
	/// </summary>
	[C1ClassSerialization(true)]
	public class C1DataSchema : ICollectionOwner, IC1NativeSerializable
	{
		/// <summary>
		/// Lowest property id this class writes; the private ids below start here.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal const Int32 c_pidFirst = 1;
		/// <summary>
		/// Property ids for the native format; each id selects one collection in
		/// NS_DeserializeProp, so changing one breaks reading stored data.
		/// </summary>
		private const Int32 c_pidDataSources = 1;
		private const Int32 c_pidDataSets = 2;
		private const Int32 c_pidAggregates = 3;
		#region Members

		[C1ParentReference]
		private TelviLor _owner;

		[XmlElement("DataSources")]
		[C1TypeSerialization(C1TypeSerializationEnum.Content)]
		[C1CollectionSerialization(false, true)]
		private DataSourceCollection _dataSources;

		[XmlElement("DataSets")]
		[C1TypeSerialization(C1TypeSerializationEnum.Content)]
		[C1CollectionSerialization(false, true)]
		private DataSetCollection _dataSets;

		[XmlElement("Aggregates")]
		[C1TypeSerialization(C1TypeSerializationEnum.Content)]
		[C1CollectionSerialization(false, false)]
		private AggregateCollection _aggregates;
		#endregion

		/// <summary>
		/// Builds the three collections with this schema as owner; the owner reference itself stays
		/// null until set by the other constructor or by NS_Deserialize.
		/// </summary>
		internal C1DataSchema()
		{
			_dataSources = new DataSourceCollection(this);
			_dataSets = new DataSetCollection(this);
			_aggregates = new AggregateCollection(this);
		}

		/// <summary>
		/// Chains to the parameterless constructor so the collections exist before the owner is
		/// stored.
		/// </summary>
		internal C1DataSchema(TelviLor owner)
			: this()
		{
			_owner = owner;
		}

		#region Serialization

		internal virtual void NS_Serialize(C1WriterBase writer)
		{
			// Aggregates use a different serializer from the other two collections, and the reader
			// side matches it per id.
			writer.WriteListPropIfNotEmpty(c_pidDataSources, _dataSources, OwnedCollectionBaseSerializer.Instance);
			writer.WriteListPropIfNotEmpty(c_pidDataSets, _dataSets, OwnedCollectionBaseSerializer.Instance);
			writer.WriteListPropIfNotEmpty(c_pidAggregates, _aggregates, OwnedCollectionBaseItemsNoReferencedSerializer.Instance);
		}

		internal virtual void NS_Deserialize(C1ReaderBase reader)
		{
			// The owner is set from the serializer's parent object before any property is read, so
			// it is already in place while the collections load.
			_owner = (TelviLor)reader.Serializer.ParentObject;
			while (reader.ReadProp())
				NS_DeserializeProp(reader);
		}

		/// <summary>
		/// Reads into the collections created by the constructor rather than replacing them; ids
		/// other than 1 to 3 change nothing.
		/// </summary>
		internal virtual void NS_DeserializeProp(C1ReaderBase reader)
		{
			switch (reader.PropId)
			{
				case c_pidDataSources:
					reader.ReadObject(_dataSources, OwnedCollectionBaseSerializer.Instance);
					break;
				case c_pidDataSets:
					reader.ReadObject(_dataSets, OwnedCollectionBaseSerializer.Instance);
					break;
				case c_pidAggregates:
					reader.ReadObject(_aggregates, OwnedCollectionBaseItemsNoReferencedSerializer.Instance);
					break;
			}
		}
		#endregion

		/// <summary>
		/// Aggregates are not counted, so a schema holding only aggregates reports false.
		/// </summary>
		internal Boolean ShouldSerialize()
		{
			return _dataSets.Count > 0 || _dataSources.Count > 0;
		}

		internal void ClearTemporaryInfo()
		{
			foreach (DataSource ds in _dataSources)
				ds.ClearTemporaryInfo();

			foreach (DataSet ds in _dataSets)
				ds.ClearTemporaryInfo();

			_aggregates.ClearTemporaryInfo();
		}

		public void Clear()
		{
			_dataSources.Clear();
			_dataSets.Clear();
			_aggregates.Clear();
		}

		/// <summary>
		/// Returns reference to the <see cref="TelviLor"/>.
		/// </summary>
		public TelviLor Owner
		{
			get { return _owner; }
		}

		/// <summary>
		/// Returns a collection of <see cref="DataSource"/> objects.
		/// </summary>
		public DataSourceCollection DataSources
		{
			get { return _dataSources; }
		}

		/// <summary>
		/// Returns a collection of <see cref="DataSet"/> objects.
		/// </summary>
		public DataSetCollection DataSets
		{
			get { return _dataSets; }
		}

		/// <summary>
		/// Returns a collection of global <see cref="Aggregate"/> objects.
		/// </summary>
		public AggregateCollection Aggregates
		{
			get { return _aggregates; }
		}

		#region ICollectionOwner implementation
		/// <summary>
		/// The schema takes no action on any change to its collections.
		/// </summary>
		void  ICollectionOwner.OnClear(object sender)
		{
		}

		void  ICollectionOwner.OnClearComplete(object sender)
		{
		}

		void  ICollectionOwner.OnInsert(object sender, int index, object item)
		{
 		}
		
		void  ICollectionOwner.OnInsertComplete(object sender, int index, object item)
		{
		}

		void  ICollectionOwner.OnRemove(object sender, int index, object item)
		{
		}

		void  ICollectionOwner.OnRemoveComplete(object sender, int index, object item)
		{
		}

		void  ICollectionOwner.OnSet(object sender, int index, object oldValue, object newValue)
		{
		}

		void  ICollectionOwner.OnSetComplete(object sender, int index, object oldValue, object newValue)
		{
		}
		#endregion

		void IC1NativeSerializable.Serialize(C1WriterBase writer)
		{
			NS_Serialize(writer);
		}

		void IC1NativeSerializable.Deserialize(C1ReaderBase reader)
		{
			NS_Deserialize(reader);
		}
	}
}
