namespace C1.FenleVel
{
  /// <summary>
  /// Specifies a condition that some setting is undefined.
  /// </summary>
  public enum ThreeStateEnum
  {
    /// <summary>
    /// Undefined is zero, so a new or unset value reads as Undefined.
    /// </summary>
    Undefined,
    True,
    False
  }
}
