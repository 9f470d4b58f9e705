namespace C1.FenleVel
{
  /// <summary>
  /// Specifies how words are wrapped.
  /// </summary>
  public enum WordWrapMode
  {
    /// <summary>Normal word wrapping.</summary>
    Normal,
    /// <summary>Words that do not fit may be broken.</summary>
    BreakWord
  }
}
