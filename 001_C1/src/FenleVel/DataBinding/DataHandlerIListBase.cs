/*
 * Enumerates by index an IList that a subclass supplies through the List property, so moving to a
 * saved position only has to restore the index.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data.Common;

namespace C1.FenleVel.DataBinding
{
	[System.Reflection.Obfuscation(Exclude=true)]
	[SmartAssembly.Attributes.DoNotObfuscate]
	internal abstract class DataHandlerIListBase : DataHandlerIEnumerableBase
	{
		/// <summary>
		/// Index into List; -1 before the first row.
		/// </summary>
		private int _rowIndex;

		protected abstract IList List
		{
			get;
		}

		public DataHandlerIListBase(C1DataBinding owner) : base(owner)
		{
		}

		#region DataHandlerIEnumerableBase
		/// <summary>
		/// Returns item 0 even when it is null.
		/// </summary>
		protected override object GetFirstObject()
		{
			IList theList = List;
			if (theList != null && theList.Count > 0)
				return theList[0];
			else
				return null;
		}

		protected override ITypedList GetITypedList()
		{
			return List as ITypedList;
		}

		protected override void FillPositionObject(DataHandlerPosition position)
		{
			base.FillPositionObject(position);
			position.Record = _rowIndex;
		}

		protected override void InternalSetPosition(DataHandlerPosition position)
		{
			_rowIndex = position.Record;
			base.InternalSetPosition(position);
		}

		protected override void InternalBeginDataEnumeration()
		{
			_rowIndex = -1;
		}

		protected override void InternalEndDataEnumeration()
		{
			_rowIndex = -1;
		}

		protected override void InternalFirst()
		{
			_rowIndex = -1;
		}

		/// <summary>
		/// Count is read on each step; rows failing the binding filters are skipped.
		/// </summary>
		protected override bool InternalMoveNext()
		{
			while (++_rowIndex < List.Count)
			{
				if (MeetFilters(Owner.Filters))
					return true;
			}
			return false;
		}

		protected override object InternalGetCurrentRecordId()
		{
			return List[_rowIndex];
		}
		#endregion
	}
}
