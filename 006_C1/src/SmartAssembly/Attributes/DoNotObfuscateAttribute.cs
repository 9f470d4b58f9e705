/*
 * Sealed marker attribute with no state, usable once per target on assemblies, modules, classes,
 * structs, enums, methods, properties, fields, interfaces and delegates.
 */
using System;

namespace SmartAssembly.Attributes
{
	[AttributeUsage(
		AttributeTargets.Assembly |

		AttributeTargets.Module |

		AttributeTargets.Class |

		AttributeTargets.Struct |

		AttributeTargets.Enum |

		AttributeTargets.Method |

		AttributeTargets.Property |

		AttributeTargets.Field |

		AttributeTargets.Interface | 

		AttributeTargets.Delegate
	)]
	internal sealed class DoNotObfuscateAttribute : Attribute
	{
		public DoNotObfuscateAttribute()
        {
        }
	}
}
