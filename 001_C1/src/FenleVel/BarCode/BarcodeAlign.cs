/*
 * Barcode placement as Near, Center or Far, where Near is the default.
 */
namespace C1.FenleVel.BarCode
{
  internal enum BarcodeAlign
  {
    Near,
    Center,
    Far
  }
}
