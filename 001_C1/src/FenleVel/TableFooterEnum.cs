using System;

namespace C1.FenleVel
{
  /// <summary>
  /// Specifies table footer settings.
  /// </summary>
  [Flags]
  public enum TableFooterEnum
  {
    /// <summary>
    /// No footer in table.
    /// </summary>
    None = 0x0,
    /// <summary>
    /// Print footer on each page.
    /// </summary>
    Page = 0x1,
    /// <summary>
    /// Print footer on each column on the page.
    /// </summary>
    Column = 0x2,
    /// <summary>
    /// Print footer on each page and each column on the page.
    /// </summary>
    All = Page | Column
  }
}
