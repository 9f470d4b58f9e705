/*
 * Sealed, stateless marker attribute for type declarations only: classes, structs, enums and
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
	internal sealed class DoNotObfuscateTypeAttribute : Attribute
	{
		public DoNotObfuscateTypeAttribute()
        {
        }
	}
}
