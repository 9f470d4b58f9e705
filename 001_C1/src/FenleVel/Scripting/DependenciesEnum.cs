/*
 * Bit flags recording what a scripted value depends on; they combine with bitwise OR.
 */
using System;

namespace C1.FenleVel.Scripting
{
  [Flags]
  internal enum DependenciesEnum
  {
    None = 0x0,
    NotInitialized = 0x1,
    DependsOnPage = 0x2,
    DependsOnDataBinding = 0x4,
    DependsOnAggregate= 0x8,
    DependsOnUsageInfo = 0x10,
    /// <summary>
    /// 0x12 is DependsOnUsageInfo | DependsOnPage, that is 0x10 | 0x02.
    /// </summary>
    DependsOnGeneratedInfo = 0x12,
    DependsOnData = DependsOnDataBinding | DependsOnAggregate,
  }
}
