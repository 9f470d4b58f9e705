namespace C1.FenleVel.DataBinding
{
    /// <summary>
    /// Aggregate calculation functions.
    /// </summary>
    public enum AggregateFuncEnum 
    {
        /// <summary>Calculate sum of data.</summary>
        Sum,
        /// <summary>Calculate average of data.</summary>
        Average,
        /// <summary>Count data values.</summary>
        Count,
        /// <summary>Get minimum value from data.</summary>
        Min,
        /// <summary>Get maximum value from data.</summary>
        Max,
        /// <summary>Count distinct values in data.</summary>
        CountDistinct,
        /// <summary>Get first value from data.</summary>
        First,
        /// <summary>Get last value from data.</summary>
        Last,
      /// <summary>Calculates the statistical variance assuming that the data represents
      /// the entire population of data.</summary>
      Var,
      /// <summary>Calculates the statistical variance assuming that the data represents
      /// a sample from a population of data.</summary>
      VarP,
      /// <summary>Calculates the standard deviation assuming that the data represents
      /// the entire population of data.</summary>
      StDev,
      /// <summary>Calculates the standard deviation assuming that the data represents
      /// a sample form a population of data.</summary>
      StDevP
    }
}
