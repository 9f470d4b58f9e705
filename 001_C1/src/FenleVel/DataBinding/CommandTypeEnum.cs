namespace C1.FenleVel.DataBinding
{
      /// <summary>
      /// Specifies the type of built-in data provider.
      /// </summary>
      public enum CommandTypeEnum
      {
        /// <summary>Sql command.</summary>
        Text,
        /// <summary>Stored procedure with parameters.</summary>
        StoredProcedure,
        /// <summary>Direct table reference.</summary>
        TableDirect
      }
}
