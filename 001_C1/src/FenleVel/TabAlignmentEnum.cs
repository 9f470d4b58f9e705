namespace C1.FenleVel
{
  /// <summary>
  /// Specifies alignment of the table tab relative to the document width.
  /// </summary>
  public enum TabAlignmentEnum
  {
    /// <summary>
    /// Left alignment.
    /// </summary>
    Left,
    /// <summary>
    /// Center alignment.
    /// </summary>
    Center,
    /// <summary>
    /// Right alignment.
    /// </summary>
    Right,
  }
}
