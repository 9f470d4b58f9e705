/*
 * Sealed, stateless marker attribute that can be placed only on classes, structs, enums and
 * interfaces.
 */
using System;

namespace SmartAssembly.Attributes
{
	[AttributeUsage(
		AttributeTargets.Class |

		AttributeTargets.Struct |

		AttributeTargets.Enum |

		AttributeTargets.Interface
	)]
	internal sealed class DoNotPruneTypeAttribute : Attribute
	{
		public DoNotPruneTypeAttribute()
        {
        }
	}
}
