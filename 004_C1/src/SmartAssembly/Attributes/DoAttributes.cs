using System;

namespace SmartAssembly.Attributes
{
	/// <summary>
	/// Marks a class not to be obfuscated by Smartassembly.
	/// </summary>
	[AttributeUsage(AttributeTargets.Interface | AttributeTargets.Delegate | AttributeTargets.Enum | AttributeTargets.Class | AttributeTargets.Struct, Inherited = false)]
	internal class DoNotObfuscateTypeAttribute : Attribute { }

	/// <summary>
	/// Marks a method not to be obfuscated by Smartassembly.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Method, Inherited = false)]
	internal class DoNotObfuscateAttribute : Attribute { }

	/// <summary>
	/// Mark the namespace not to be obfuscated by Smartassembly.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly, Inherited = false)]
	internal class DoNotObfuscateNamespace : Attribute
	{
		/// <summary>
		/// Initializes a 'not to be obfuscated' instance.
		/// </summary>
		/// <param name="namespace">The namespace to exclude from obfuscation</param>
		public DoNotObfuscateNamespace(String @namespace) { }
	}

}
