/*
 * Encoding outcome: None, value 0, or CanNotEncode.
 */
namespace C1.FenleVel.BarCode
{
  internal enum ErrorCode
  {
    None,
    CanNotEncode,
  }
}
