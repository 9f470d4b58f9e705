namespace C1.FenleVel
{
  /// <summary>
  /// Specifies the font vertical position.
  /// </summary>
  public enum TextPositionEnum
  {
    /// <summary>Normal text position.</summary>
    Normal,
    /// <summary>Subscript text position.</summary>
    Subscript,
    /// <summary>Superscript text position.</summary>
    Superscript
  }
}
