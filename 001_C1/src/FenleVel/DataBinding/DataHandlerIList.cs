/*
 * Serves the owner's calculated data source directly as the IList the base class walks.
 */
using System.Collections;
using System.Reflection;
using SmartAssembly.Attributes;

namespace C1.FenleVel.DataBinding
{
	[Obfuscation(Exclude = true)]
	[DoNotObfuscate]
	class DataHandlerIList : DataHandlerIListBase
	{
		public DataHandlerIList(C1DataBinding owner) : base(owner)
		{
		}

		protected override IList List
		{
			get
			{
				// The cast runs on each access and throws if the source is not an IList.
				return (IList)Owner.CalculatedDataSource;
			}
		}
	}
}
