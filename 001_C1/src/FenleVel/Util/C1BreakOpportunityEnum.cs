/*
 * Line break opportunity levels stored as a byte; Prohibited is zero.
 */
namespace C1.FenleVel.Util
{
  internal enum C1BreakOpportunityEnum : byte
  {
    Prohibited = 0,
    Indirect = 1,
    Direct = 2
  }

}
