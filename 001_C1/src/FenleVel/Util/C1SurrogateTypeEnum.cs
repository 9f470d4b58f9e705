/*
 * Classification of a UTF-16 code unit as not a surrogate, high or low.
 */
namespace C1.FenleVel.Util
{
  internal enum C1SurrogateTypeEnum : byte
  {
    None = 0,
    High = 1,
    Low = 2
  }
}
