/*
 * Enumerations for shape drawing settings such as anchoring, fill, shadow, dash and line styles,
 * and a set of option flags. The underlying sizes, such as ushort and byte, are declared
 * explicitly where a fixed width is needed.
 */
using System;

namespace C1.ElbeLio.Canvas
{
  /// <summary>
  /// Values are 0, 2 and 3, with no member at 1, so casting 1 to this type gives an unnamed value.
  /// </summary>
  internal enum AnchorType : ushort
  {
    Default = 0x0000,
    Picture = 0x0002,
    Comment = 0x0003
  }

  internal enum FillType : byte
  {
    Solid = 0x0,
    Pattern = 0x1,
    Texture = 0x2,
    Picture = 0x3,
    Shade = 0x4,
    ShadeCenter = 0x5,
    ShadeShape = 0x6,
    ShadeScale = 0x7,
    ShadeTitle = 0x8,
    Background = 0x9
  }

  internal enum ImageScaling
  {
    None,
    Clip,
    Scale,
    Stretch
  }

  internal enum PictureViewType
  {
    Auto = 0,
    GrayScale = 1,
    BlackAndWhite = 2
  }

  internal enum ShadowType : byte
  {
    Offset = 0,
    Double = 1,
    Rich = 2,
    Shape = 3,
    Drawing = 4,
    Emboss = 5
  }

  internal enum ShapeDashedLineStyle
  {
    Solid = 0x0,
    Dash = 0x1,
    Dot = 0x2,
    DashDot = 0x3,
    DashDotDot = 0x4,
    SquareDot = 0x5,
    ShortDash = 0x6,
    LongDash = 0x7,
    ShortDashDot = 0x8,
    LongDashDot = 0x9,
    LongDashDotDot = 0xA
  }

  /// <summary>
  /// Each flag is a separate bit, so options combine, for example FlipHorizontal | Shadow gives
  /// 0x0011.
  /// </summary>
  [Flags]
  internal enum ShapeFlags : ushort
  {
    FlipHorizontal = 0x0001,
    FlipVertical = 0x0002,
    FitShapeToText = 0x0004,
    FitTextToShape = 0x0008,
    Shadow = 0x0010,
    View3D = 0x0020,
    WrapText = 0x0040
  }
  internal enum ShapeLineStyle
  {
    Simple = 0x0,
    Double = 0x1,
    ThickThin = 0x2,
    ThinThick = 0x3,
    Triple = 0x04
  }
}
