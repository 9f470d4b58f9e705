namespace C1.FenleVel
{
  /// <summary>
  /// Specifies the visibility of ceratain object.
  /// </summary>
  public enum VisibilityEnum
  {
    /// <summary>The object will be rendered on document.
    /// This is default value.
    /// </summary>
    Visible,
    /// <summary>The object will not be rendered on document.</summary>
    Hidden,
    /// <summary>The property will not be presented in serialized file.
    /// This is valid only for the subset of the properties.
    /// </summary>
    Collapse
  }
}
