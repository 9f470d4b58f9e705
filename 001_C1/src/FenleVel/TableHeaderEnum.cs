using System;
using System.Linq;

namespace C1.FenleVel
{
  /// <summary>
  /// Specifies settings of table header printing.
  /// </summary>
  [Flags]
  public enum TableHeaderEnum
  {
    /// <summary>
    /// Header from table will not be printed.
    /// </summary>
    None = 0x0,
    /// <summary>
    /// Header from table will be printed on each new page.
    /// </summary>
    Page = 0x1,
    /// <summary>
    /// Header from table will be reprinted on each new column or vector block.
    /// See <see cref="C1Table.VectorDirection"/> for details about vector
    /// block arrangement.
    /// </summary>
    Column = 0x2,
    /// <summary>
    /// Headers from table will be reprinted on each new page and column or vector block.
    /// See <see cref="C1Table.VectorDirection"/> for details about vector
    /// block arrangement.
    /// </summary>
    All = Page | Column
  }
}
