/*
 * Marker attribute for types, methods and fields; its string argument is kept only in each use's
 * metadata.
 */
using System;

namespace SmartAssembly.Attributes
{
	[AttributeUsage(
		AttributeTargets.Class |

		AttributeTargets.Struct |

		AttributeTargets.Enum |

		AttributeTargets.Method |

		AttributeTargets.Field |

		AttributeTargets.Interface
	)]
	internal sealed class ObfuscateToAttribute : Attribute
	{
		public ObfuscateToAttribute(string newName)
        {
        }
	}
}
