/*
 * Holds the connection settings and transaction flag for one database source and manages a single
 * live DbConnection for it. Open creates and opens the connection on demand and reuses it while it
 * stays open. On failure it adds a schema warning with password values masked, instead of
 * throwing. Close and ClearTemporaryInfo dispose the connection. The settings themselves are
 * persisted through the native serializer and copied by AssignFrom.
 */
using System;
using System.ComponentModel;
using System.Data.Common;
using System.Xml.Serialization;
using C1.FenleVel.Localization;
using C1.FenleVel.NativeSerialization;
using C1.FenleVel.Serialization;


namespace C1.FenleVel.DataBinding
{
	/// <summary>
	/// Provides database access. It connects to a database and executes SQL-statements.
	/// </summary>
    [C1ClassSerialization(true)]
    public class DataSource : IOwnedCollectionItem, IC1NativeSerializable
	{
		internal const bool c_DefTransaction = false;

		[C1ParentReference]
		private DataSourceCollection	_owner;
		[XmlAttribute("Transaction")]
		[DefaultValue(c_DefTransaction)]
		private bool					_transaction;
		[XmlElement("ConnectionProperties")]
		[C1TypeSerialization(C1TypeSerializationEnum.None)]
		private ConnectionProperties	_connectionProperties;
		/// <summary>
		/// The live connection: null until Open succeeds, and null again after Close or a failed
		/// Open. It is neither serialized nor copied by AssignFrom.
		/// </summary>
		private DbConnection			_connection;

		#region Serialization

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal const int c_pidFirst = 1;
		/// <summary>
		/// Property IDs shared by NS_Serialize and NS_DeserializeProp. Reading stored data depends
		/// on these values staying the same.
		/// </summary>
		private const int c_pidTransaction = 1;
		private const int c_pidConnectionProperties = 2;

		internal virtual void NS_Serialize(C1WriterBase writer)
		{
			writer.WriteBoolProp(c_pidTransaction, _transaction, c_DefTransaction);
			if (_connectionProperties.ShouldSerialize())
				writer.WriteObjectProp(c_pidConnectionProperties, _connectionProperties, false, false);
		}

		internal virtual void NS_Deserialize(C1ReaderBase reader)
		{
			_owner = (DataSourceCollection)reader.Serializer.ParentObject;

			while (reader.ReadProp())
				NS_DeserializeProp(reader);
		}

		internal virtual void NS_DeserializeProp(C1ReaderBase reader)
		{
			switch (reader.PropId)
			{
				case c_pidTransaction:
					_transaction = reader.ReadBool();
					break;
				case c_pidConnectionProperties:
					reader.ReadObject(_connectionProperties, null, null);
					break;
			}
		}

		[System.Reflection.Obfuscation(Exclude = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        private bool ShouldSerializeConnectionProperties()
		{
			return _connectionProperties.ShouldSerialize();
		}
		#endregion

		#region Initialization

		public DataSource()
		{
			_connectionProperties = new ConnectionProperties();
		}

		public DataSource(DataProviderEnum dataProvider, string connectString) : this()
		{
			ConnectionProperties.DataProvider = dataProvider;
			ConnectionProperties.ConnectString = connectString;
		}
		#endregion

		internal bool Open()
		{
			// An already open connection is reused. A connection object that exists but is not
			// open is replaced by a newly created one.
			if (Connected)
				return true;
			try
			{
				_connection = _connectionProperties.CreateConnection();
				_connection.Open();
				if (Transaction)
					_connection.BeginTransaction();
				return true;
			}
			catch (Exception e)
			{
				// On any failure the partial connection is disposed and cleared so that Connected
				// reports false. The error goes to the schema owner's warning list, which needs an
				// owning collection because DataSchema reads _owner.Owner.
				if (_connection != null)
					_connection.Dispose();
				_connection = null;
				DataSchema.Owner.AddWarning(GenerateErrorEnum.DataBinding, null,
					string.Format(Strings.DataSource.Errors.OpenConnection, HideConnectStringSecrets(_connectionProperties.ConnectString), e.Message));
				return false;
			}
		}

		/// <summary>
		/// Returns null or empty input unchanged. Otherwise it parses the string and replaces the
		/// value of any password or pwd key with five asterisks; keys are matched without regard to
		/// case, so Pwd=abc comes back masked. A string that cannot be parsed yields an empty
		/// string, so its text never reaches the warning.
		/// </summary>
		private static string HideConnectStringSecrets(string connectString)
		{
			if (string.IsNullOrEmpty(connectString))
				return connectString;
			try
			{
				DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
				builder.ConnectionString = connectString;
				foreach (string key in new string[] { "password", "pwd" })
				{
					if (builder.ContainsKey(key))
						builder[key] = "*****";
				}
				return builder.ConnectionString;
			}
			catch (ArgumentException)
			{
				return string.Empty;
			}
		}

		internal void Close()
		{
			// Calling this again after the connection is gone does nothing.
			if (_connection != null)
			{
				_connection.Dispose();
				_connection = null;
			}
		}

		internal void ClearTemporaryInfo()
		{
			Close();
		}

		#region Properties

		internal bool Connected
		{
			// True only when a connection exists and its State is Open.
			get { return _connection != null && _connection.State == System.Data.ConnectionState.Open; }
		}

		internal DbConnection Connection
		{
			get { return _connection; }
		}

		public void AssignFrom(DataSource source)
		{
			_transaction = source._transaction;
			_connectionProperties.AssignFrom(source._connectionProperties);
		}

		/// <summary>
		/// Collection that holds this data source object.
		/// </summary>
		public DataSourceCollection Owner
		{
			get { return _owner; }
		}

		/// <summary>
		/// Owning data schema.
		/// </summary>
		public C1DataSchema DataSchema
		{
			// Throws NullReferenceException when the data source has no owning collection.
			get { return _owner.Owner; }
		}

		/// <summary>
		/// Various connection settings.
		/// </summary>
		public ConnectionProperties ConnectionProperties
		{
			get { return _connectionProperties; }
		}

		/// <summary>
		/// Indicates whether to execute the queries within a transaction.
		/// </summary>
		/// <remarks>If the transaction is set, the data source begins a transaction
		/// after successfull connect.</remarks>
		public bool Transaction
		{
			get { return _transaction; }
            set { _transaction = value; }
        }
#endregion

		#region IOwnedCollectionItem

		object IOwnedCollectionItem.Owner
		{
			get { return _owner; }
			set { _owner = (DataSourceCollection)value; }
		}
#endregion

		#region IC1NativeSerializable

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
