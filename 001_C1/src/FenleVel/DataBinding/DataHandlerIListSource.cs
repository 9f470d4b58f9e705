/*
 * Gets the list to walk from an IListSource, calling GetList once and caching the result, null
 * included.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
using System.Reflection;
using SmartAssembly.Attributes;

namespace C1.FenleVel.DataBinding
{
	[Obfuscation(Exclude = true)]
	[DoNotObfuscate]
	class DataHandlerIListSource : DataHandlerIListBase
	{
		private bool _listResolved;
		private IList _list;

		public DataHandlerIListSource(C1DataBinding owner) : base(owner)
		{
		}

		protected override IList List
		{
			get
			{
				if (!_listResolved)
				{
					_listResolved = true;
					_list = ((IListSource)Owner.CalculatedDataSource).GetList();
				}
				return _list;
			}
		}

		/// <summary>
		/// The list reference is dropped but the resolved flag stays set, so List returns null
		/// after disposal.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
			_list = null;
		}
	}
}
