/*
 * Declares empty, sealed, internal attribute classes that hold no data and contain no logic.
 * AttributeUsage limits where each one may be applied, so putting one on any other kind of target
 * fails to compile.
 */
using System;

namespace SmartAssembly.Attributes
{
	/// <summary>
	/// Only methods may carry this marker.
	/// </summary>
	[AttributeUsage ( AttributeTargets.Method )]
	internal sealed class ReportExceptionAttribute : System.Attribute
	{
	}

	[AttributeUsage ( AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Constructor | AttributeTargets.Method )]
	internal sealed class ObfuscateControlFlowAttribute : System.Attribute
	{
	}

	[AttributeUsage ( AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Constructor | AttributeTargets.Method )]
	internal sealed class DoNotObfuscateControlFlowAttribute : System.Attribute
	{
	}

	[AttributeUsage ( AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Method | AttributeTargets.Field | AttributeTargets.Interface )]
	internal sealed class ObfuscateToAttribute : Attribute
	{
		/// <summary>
		/// The name argument is accepted but not stored; it exists only in the custom attribute
		/// metadata on the target.
		/// </summary>
		public ObfuscateToAttribute ( string newName )
		{
		}
	}

	[AttributeUsage ( AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface )]
	internal sealed class ObfuscateNamespaceToAttribute : Attribute
	{
		/// <summary>
		/// The namespace name is likewise kept only in the target's metadata, not in any field.
		/// </summary>
		public ObfuscateNamespaceToAttribute ( string newName )
		{
		}  
	}

	/// <summary>
	/// This is one of the two markers here that may also be applied to a whole assembly or module.
	/// </summary>
	[AttributeUsage ( AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Constructor | AttributeTargets.Method )]
	internal sealed class DoNotEncodeStringsAttribute : Attribute
	{
	}

	[AttributeUsage ( AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Constructor | AttributeTargets.Method )]
	internal sealed class EncodeStringsAttribute : Attribute
	{
	}

	[AttributeUsage ( AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Constructor | AttributeTargets.Method )]
	internal sealed class ExcludeFromMemberRefsProxyAttribute : Attribute
	{
	}
}
