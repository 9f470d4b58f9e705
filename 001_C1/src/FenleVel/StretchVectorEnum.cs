/*
 * Stretch setting for a vector, where Default, at 0, is the unset value.
 */
namespace C1.FenleVel
{
  internal enum StretchVectorEnum
  {
    Default,
    Yes,
    No,
    IfLastOnPage,
  }
}
