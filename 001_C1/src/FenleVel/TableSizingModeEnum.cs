namespace C1.FenleVel
{
  /// <summary>
  /// Specifies settings for table width.
  /// </summary>
  public enum TableSizingModeEnum
  {
    /// <summary>
    /// Default sizing mode.
    /// </summary>
    Default,
    /// <summary>
    /// Fixed size of the table.
    /// </summary>
    Fixed,
    /// <summary>
    /// Automatic sizing of the table as a particular column width.
    /// </summary>
    Auto
  }
}
