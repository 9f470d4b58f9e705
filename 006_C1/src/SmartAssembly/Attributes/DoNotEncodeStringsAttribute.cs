/*
 * Sealed marker attribute with no state, allowed once per target on assemblies, modules, classes,
 * structs, constructors and methods.
 */
using System;

namespace SmartAssembly.Attributes
{
	[AttributeUsage(
		AttributeTargets.Assembly |

		AttributeTargets.Module |

		AttributeTargets.Class |

		AttributeTargets.Struct |

		AttributeTargets.Constructor |

		AttributeTargets.Method
	)]
	internal sealed class DoNotEncodeStringsAttribute : Attribute
	{
		public DoNotEncodeStringsAttribute()
        {
        }
	}
}
