using System;

namespace C1.FenleVel
{
  /// <summary>
  /// Specifies stretch mode for table.
  /// </summary>
  public enum StretchTableEnum
  {
    /// <summary>
    /// Don't stretch vectors.
    /// </summary>
    None,

    /// <summary>
    /// Stretch all vectors.
    /// </summary>
    AllVectors,

    /// <summary>
    /// Stretch all vectors.
    /// </summary>
    [Obsolete("Use AllVectors instead")]
    AllColumns = AllVectors,

    /// <summary>
    /// Stretch last vector on page.
    /// </summary>
    LastVectorOnPage,

    /// <summary>
    /// Stretch last vector on page.
    /// </summary>
    [Obsolete("Use LastVectorOnPage instead")]
    LastColumnOnPage = LastVectorOnPage,
  }
}
