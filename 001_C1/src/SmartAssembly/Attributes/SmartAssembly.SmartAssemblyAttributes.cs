/*
 * Declares four sealed marker attributes spread over several namespace blocks of one namespace.
 * Each has only a parameterless constructor and no members, so applying one carries no data beyond
 * its presence on the target.
 */
using System;


namespace SmartAssembly.Attributes
{
	/// <summary>
	/// Allowed on methods only, at most once per method.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
	internal sealed class ReportExceptionAttribute : Attribute
	{
		public ReportExceptionAttribute() : base()
		{
		}
	}
}
#region SmartAssembly attributes
namespace SmartAssembly.Attributes
{
	using System;
	/// <summary>
	/// Allowed at most once on a class, constructor, method or struct. With Inherited=false, a
	/// class derived from a marked class does not report it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class|AttributeTargets.Constructor|AttributeTargets.Method|AttributeTargets.Struct,Inherited=false,AllowMultiple = false)]
	internal sealed class ObfuscateControlFlowAttribute:Attribute
	{
		public ObfuscateControlFlowAttribute():base()
		{
		}
	}

}
namespace  SmartAssembly.Attributes
{
	using System;
	/// <summary>
	/// Same targets, single use and non-inheritance as the attribute above.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class|AttributeTargets.Constructor|AttributeTargets.Method|AttributeTargets.Struct,Inherited=false,AllowMultiple = false)]
	internal sealed class DoNotObfuscateControlFlowAttribute:Attribute
	{
		public DoNotObfuscateControlFlowAttribute():base()
		{
		}
	}

}
namespace  SmartAssembly.Attributes
{
	using System;
	/// <summary>
	/// Same targets, single use and non-inheritance as the two attributes above.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class|AttributeTargets.Constructor|AttributeTargets.Method|AttributeTargets.Struct,Inherited=false,AllowMultiple = false)]
	internal sealed class EncodeStringsAttribute:Attribute
	{
		public EncodeStringsAttribute():base()
		{
		}
	}

}
#endregion
