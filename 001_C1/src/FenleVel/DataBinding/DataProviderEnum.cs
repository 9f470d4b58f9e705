namespace C1.FenleVel.DataBinding
{
      /// <summary>
      /// Specifies data provider for implicit data.
      /// </summary>
      public enum DataProviderEnum
      { 
        /// <summary>SqlClient provider.</summary>
        SQL,
        /// <summary>OleDB provider.</summary>
        OLEDB,
        /// <summary>Odbc provider.</summary>
        ODBC,
        /// <summary>Oracle provider.</summary>
        Oracle,
        /// <summary>XML File provider.</summary>
        XmlFile,
        /// <summary>SQL Server .Net Compact Framework 3.5.</summary>
        SqlServerCe3_5,
        /// <summary>SQL Server .Net Compact Framework 4.0.</summary>
        SqlServerCe4_0,
      }
}
