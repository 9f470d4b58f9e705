/*
 * Sealed, stateless marker attribute accepted once per target on assemblies, modules, classes,
 * structs, enums, constructors, methods, properties, fields, events, interfaces, parameters and
 * delegates.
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

		AttributeTargets.Constructor |

		AttributeTargets.Method |

		AttributeTargets.Property |

		AttributeTargets.Field |

		AttributeTargets.Event |

		AttributeTargets.Interface |

		AttributeTargets.Parameter |

		AttributeTargets.Delegate
	)]
	internal sealed class DoNotPruneAttribute : Attribute
	{
		public DoNotPruneAttribute()
        {
        }
	}
}
