namespace C1.FenleVel.DataBinding
{
      /// <summary>
      /// Specifies the sort directions.
      /// </summary>
      public enum SortDirectionEnum
      {
        /// <summary>Sorting in ascending direction.</summary>
        Ascending,
        /// <summary>Sorting in descending direction.</summary>
        Descending
      }
}
