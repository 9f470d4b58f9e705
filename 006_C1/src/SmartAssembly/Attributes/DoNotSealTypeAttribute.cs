/*
 * Sealed, stateless marker attribute restricted to class, struct, enum and interface declarations.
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
	internal sealed class DoNotSealTypeAttribute : Attribute
	{
		public DoNotSealTypeAttribute()
		{
		}
	}
}
