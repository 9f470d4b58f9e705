/*
 * Flags, so New and Changed combine to 3; None means neither is set.
 */
using System;

namespace C1.Win.Localization.Design
{
	[Flags]
	internal enum ResourceStringValueStateEnum
	{
		None = 0,
		New = 1,
		Changed = 2,
	}
}
