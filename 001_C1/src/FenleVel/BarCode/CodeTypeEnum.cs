/*
 * Internal barcode type list, a smaller set than the public BarCodeEnum.
 */
namespace C1.FenleVel.BarCode
{
  internal enum CodeTypeEnum
  {
    Code39,
    Code93,
    Code128,
    CodeI2of5,
    Codabar,
    PostNet,
    Ean13,
    Ean8,
    UpcA,
    UpcE,
    Ean128
  }
}
