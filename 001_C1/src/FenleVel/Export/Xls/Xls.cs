/*
 * Enumerations for XLS export: book content type, field alignment, back style, border style and
 * border flags. Only XlsBookContentEnum is public; the rest stay internal to the exporter.
 */
using System;

namespace C1.FenleVel.Export.Xls
{
  /// <summary>
  /// Specifies content type for XLS document.
  /// </summary>
  public enum XlsBookContentEnum
  {
    /// <summary>Automatic detection.</summary>
    Auto,
    /// <summary>Text document.</summary>
    Text,
    /// <summary>Table document.</summary>
    Table
  }

  /// <summary>
  /// General is -1. Values 0 to 2 are top, 3 to 5 bottom and 6 to 8 middle, each in left, center,
  /// right order, and 9 to 11 are justified.
  /// </summary>
  enum XlsFieldAlignEnum
  {
    General = -1,
    LeftTop = 0,
    CenterTop = 1,
    RightTop = 2,
    LeftBottom = 3,
    CenterBottom = 4,
    RightBottom = 5,
    LeftMiddle = 6,
    CenterMiddle = 7,
    RightMiddle = 8,
    JustTop = 9,
    JustBottom = 10,
    JustMiddle = 11
  }

  internal enum XlsBackStyleEnum
  {
    Transparent = 0,
    Opaque = 1
  }

  internal enum XlsBorderStyleEnum
  {
    Transparent = 0,
    Solid = 1,
    Dash = 2,
    Dot = 3,
    DashDot = 4,
    DashDotDot = 5
  }

  [Flags]
  internal enum XlsBorderFlags : byte
  {
    Left = 0x1,
    Top = 0x2,
    Right = 0x4,
    Bottom = 0x8,
    /// <summary>
    /// Box is 0xF, which is Left | Top | Right | Bottom (1 + 2 + 4 + 8).
    /// </summary>
    Box = 0xF
  }
}
