/*
 * Type-level marker attribute whose string argument is kept in the metadata of each use, though
 * the constructor stores nothing.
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
	internal sealed class ObfuscateNamespaceToAttribute : Attribute
	{
		public ObfuscateNamespaceToAttribute(string newName)
        {
        }
	}
}
