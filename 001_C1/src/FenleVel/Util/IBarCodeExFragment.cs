/*
 * Object that builds its barcode renderer on demand through BuildBarCode.
 */
namespace C1.FenleVel.Util
{
  internal interface IBarCodeExFragment
  {
    C1.FenleVel.BarCode.BarcodeExRenderer BuildBarCode();
  }
}
