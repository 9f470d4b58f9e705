namespace C1.FenleVel.DataBinding
{
      /// <summary>
      /// Specifies the running calculation mode.
      /// </summary>
      public enum RunningEnum
      {
        /// <summary>Aggregate values will be calculated on whole document.</summary>
        Document,
        /// <summary>Aggregate values will be calculated on group.</summary>
        Group,
        /// <summary>Aggregate values are reset for each object that shows them.</summary>
        Page
      }
}
