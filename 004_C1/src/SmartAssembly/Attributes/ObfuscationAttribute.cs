/*
 * Declares four sealed marker attributes with no state and only an empty constructor, so they
 * carry meaning solely by being present on a declaration. ReportExceptionAttribute may only be
 * applied to methods; the other three may be applied to classes, structs, constructors and
 * methods.
 */
using System;
namespace SmartAssembly.Attributes
{
	[AttributeUsageAttribute((AttributeTargets.Method))]
	internal sealed class ReportExceptionAttribute : Attribute
	{
		public ReportExceptionAttribute()
		{
		}
	}

	[AttributeUsageAttribute((AttributeTargets.Class | (AttributeTargets.Struct | (AttributeTargets.Constructor | AttributeTargets.Method))))]
	internal sealed class ObfuscateControlFlowAttribute : Attribute
	{
		public ObfuscateControlFlowAttribute()
		{
		}
	}

	[AttributeUsageAttribute((AttributeTargets.Class | (AttributeTargets.Struct | (AttributeTargets.Constructor | AttributeTargets.Method))))]
	internal sealed class DoNotObfuscateControlFlowAttribute : Attribute
	{
		public DoNotObfuscateControlFlowAttribute()
		{
		}
	}

	[AttributeUsageAttribute((AttributeTargets.Class | (AttributeTargets.Struct | (AttributeTargets.Constructor | AttributeTargets.Method))))]
	internal sealed class EncodeStringsAttribute : Attribute
	{
		public EncodeStringsAttribute()
		{
		}
	}


}
