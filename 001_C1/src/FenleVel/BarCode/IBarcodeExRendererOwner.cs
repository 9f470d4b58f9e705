/*
 * Read-only values a barcode owner supplies: options, font, foreground color, text and the
 * C1.BarCode code style.
 */
using System.Drawing;

namespace C1.FenleVel.BarCode
{
  internal interface IBarcodeExRendererOwner
  {
    BarcodeOptions Options { get; }
    Font Font { get; }
    Color ForeColor { get; }
    string Text { get; }
    C1.BarCode.CodeType CodeStyle { get; }
  }

}
