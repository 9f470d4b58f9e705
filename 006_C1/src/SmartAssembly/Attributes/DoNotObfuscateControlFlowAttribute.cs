/*
 * Sealed, stateless marker attribute limited to classes, structs, constructors and methods, once
 * per target.
 */
using System;

namespace SmartAssembly.Attributes
{
	[AttributeUsage(
		AttributeTargets.Class |

		AttributeTargets.Struct |

		AttributeTargets.Constructor |

		AttributeTargets.Method
	)]
	internal sealed class DoNotObfuscateControlFlowAttribute : Attribute
	{
		public DoNotObfuscateControlFlowAttribute()
        {
        }
	}
}
