/*
 * Stores how a data source connects: a provider choice, a connection string and an
 * integrated-security flag. CreateConnection and CreateDataAdapter switch on the provider, using
 * the built-in ODBC, OLE DB, Oracle and SQL Server classes directly and looking up SQL Server
 * Compact factories by invariant name. Native serialization writes the three values under ids 1 to
 * 3, passing defaults so unchanged values can be compared. ShouldSerialize reports whether any
 * value differs from its default.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using C1.FenleVel.Scripting;
using C1.FenleVel.Serialization;
using System.Data.Common;

using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.SqlClient;
// Oracle.ManagedDataAccess (ODP.NET) is not available for net48 here; the framework's own
// Oracle provider has the same OracleConnection and OracleDataAdapter.
using System.Data.OracleClient;

namespace C1.FenleVel.DataBinding
{
	/// <summary>
	/// Represents connection information used by <see cref="DataSource"/>
	/// </summary>
	[C1ClassSerialization(true)]
	public class ConnectionProperties : C1.FenleVel.NativeSerialization.IC1NativeSerializable
	{
		#region Members
		/// <summary>
		/// Default provider; used both as the field's initial value and as the comparison value
		/// when serializing.
		/// </summary>
		internal const DataProviderEnum c_DefDataProvider = DataProviderEnum.SQL;

		[XmlAttribute("DataProvider")]
		[DefaultValue(DataProviderEnum.SQL)]
		private DataProviderEnum _dataProvider = c_DefDataProvider;

		[XmlAttribute("ConnectString")]
		private String _connectString;
		#endregion

		#region Serialization
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal const int c_pidFirst = 1;
		/// <summary>
		/// Property ids for the native format, read back in NS_DeserializeProp.
		/// </summary>
		private const int c_pidDataProvider = 1;
		private const int c_pidConnectString = 2;
		private const int c_pidIntegratedSecurity = 3;

		internal virtual void NS_Serialize(C1.FenleVel.NativeSerialization.C1WriterBase writer)
		{
			writer.WriteEnumProp(c_pidDataProvider, (int)_dataProvider, (int)c_DefDataProvider);
			writer.WriteStringPropIfNotEmpty(c_pidConnectString, _connectString);
			// The flag is written with its default of true, so only a false value differs from the
			// default.
			writer.WriteBoolProp(c_pidIntegratedSecurity, _integratedSecurity, c_DefIntegratedSecurity);
		}
		
		internal virtual void NS_Deserialize(C1.FenleVel.NativeSerialization.C1ReaderBase reader)
		{
			while (reader.ReadProp())
				NS_DeserializeProp(reader);
		}
		
		/// <summary>
		/// Unlisted ids leave every field unchanged.
		/// </summary>
		internal virtual void NS_DeserializeProp(C1.FenleVel.NativeSerialization.C1ReaderBase reader)
		{
			switch (reader.PropId)
			{
				case c_pidDataProvider:
					_dataProvider = (DataProviderEnum)reader.ReadEnum();
					break;
				case c_pidConnectString:
					_connectString = reader.ReadString();
					break;
				case c_pidIntegratedSecurity:
					_integratedSecurity = reader.ReadBool();
					break;
			}
		}
		#endregion

		internal Boolean ShouldSerialize()
		{
			// Example: provider SQL, empty string and flag true give false; clearing the flag
			// alone gives true.
			return _dataProvider != c_DefDataProvider || !String.IsNullOrEmpty(_connectString) || _integratedSecurity != c_DefIntegratedSecurity;
		}

        /// <summary>
        /// Resolves a registered factory by invariant name and turns a null result into an
        /// exception naming the provider.
        /// </summary>
        private DbProviderFactory GetProviderFactory(string providerFactory)
        {
            var factory = DbProviderFactories.GetFactory(providerFactory);

            if (factory == null)
            {
                throw new Exception(string.Format("Can not create {0} provider factory.", providerFactory));
            }

            return factory;
        }

        private DbConnection CreateSqlServerCeConnection(string providerFactory, string connectionString)
        {
			// Any failure to find the factory surfaces here as an exception, since this path has
			// no catch.
			var conn = GetProviderFactory(providerFactory).CreateConnection();

            conn.ConnectionString = connectionString;
            
			return (DbConnection)conn;
        }

		/// <summary>
		/// Returns null for a provider value not handled by the switch.
		/// </summary>
		internal DbConnection CreateConnection()
		{
			switch (_dataProvider)
			{
				case DataProviderEnum.ODBC:
					return new OdbcConnection(ConnectString);
				case DataProviderEnum.OLEDB:
					return new OleDbConnection(ConnectString);
				case DataProviderEnum.Oracle:
					return new OracleConnection(ConnectString);
				case DataProviderEnum.SQL:
					SqlConnection conn = new SqlConnection();
					// The string is parsed and rebuilt so the IntegratedSecurity flag overrides
					// whatever the string says; for example, "Integrated Security=false" with the
					// flag true yields a string with Integrated Security set to true.
					SqlConnectionStringBuilder sb = new SqlConnectionStringBuilder(ConnectString);
					sb.IntegratedSecurity = _integratedSecurity;
					conn.ConnectionString = sb.ConnectionString;
                    return conn;
                case DataProviderEnum.SqlServerCe3_5:
                    return CreateSqlServerCeConnection("System.Data.SqlServerCe.3.5", ConnectString);
                case DataProviderEnum.SqlServerCe4_0:
                    return CreateSqlServerCeConnection("System.Data.SqlServerCe.4.0", ConnectString);
            }
            return null;
		}

		/// <summary>
		/// The caller's command becomes the adapter's SelectCommand; for a Compact provider whose
		/// factory cannot be created, the result is null.
		/// </summary>
		internal DbDataAdapter CreateDataAdapter(DbCommand command)
		{
			DbDataAdapter adap = null;
			switch (_dataProvider)
			{
				case DataProviderEnum.ODBC:
					adap = new OdbcDataAdapter();
					break;
				case DataProviderEnum.OLEDB:
					adap = new OleDbDataAdapter();
					break;
				case DataProviderEnum.Oracle:
					adap = new OracleDataAdapter();
					break;
				case DataProviderEnum.SQL:
					adap = new SqlDataAdapter();
					break;
                case DataProviderEnum.SqlServerCe3_5:
                    try
                    {
                        adap = this.GetProviderFactory("System.Data.SqlServerCe.3.5").CreateDataAdapter();
					}
                    catch
                    {
                        // supress exceptions assuming they may be caused by Ce not being installed
					}
                    break;
                case DataProviderEnum.SqlServerCe4_0:
                    try
                    {
                        adap = this.GetProviderFactory("System.Data.SqlServerCe.4.0").CreateDataAdapter();
					}
                    catch
                    {
                        // supress exceptions assuming they may be caused by Ce not being installed
					}
                    break;
			}
			// Guards the null adapter left by a suppressed Compact lookup or an unhandled
			// provider.
			if (adap != null)
				adap.SelectCommand = command;
			return adap;
		}

		/// <summary>
		/// Copies all connection information from the source <see cref="ConnectionProperties"/>.
		/// </summary>
		/// <param name="source"></param>
		public void AssignFrom(ConnectionProperties source)
		{
			_dataProvider = source._dataProvider;
			_connectString = source._connectString;
			_integratedSecurity = source._integratedSecurity;
		}

		/// <summary>
		/// Gets or sets a value indicating the <see cref="DataProviderEnum"/> for establishing connection.
		/// </summary>
		public DataProviderEnum DataProvider
		{
			get { return _dataProvider; }
			set { _dataProvider = value; }
		}

		/// <summary>
		/// Gets or sets the connecting string.
		/// </summary>
		/// <remarks>For more details, see .NET documentation</remarks>
		public String ConnectString
		{
            // Null is reported as an empty string, so the SQL builder and the provider
            // constructors never receive null from here.
            get { return _connectString != null ? _connectString : String.Empty; }
			set { _connectString = value; }
		}

		/// <summary>
		/// Starts true, matching c_DefIntegratedSecurity, which serialization and ShouldSerialize
		/// compare against.
		/// </summary>
		[XmlAttribute("IntegratedSecurity")]
		[DefaultValue(true)]
		private bool _integratedSecurity = true;
		internal const bool c_DefIntegratedSecurity = true;
		/// <summary>
		/// Gets or sets whether use integrated security for sql connection.
		/// </summary>
		public bool IntegratedSecurity
		{
			get { return _integratedSecurity; }
			set { _integratedSecurity = value; }
		}

		void C1.FenleVel.NativeSerialization.IC1NativeSerializable.Serialize(C1.FenleVel.NativeSerialization.C1WriterBase writer)
		{
			NS_Serialize(writer);
		}

		void C1.FenleVel.NativeSerialization.IC1NativeSerializable.Deserialize(C1.FenleVel.NativeSerialization.C1ReaderBase reader)
		{
			NS_Deserialize(reader);
		}
	}
}
