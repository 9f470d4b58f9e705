/*
 * Walks a BindingSource row by row for the data handler base, keeping the BindingSource's Position
 * in step with the row being read. Enumeration starts before the first row at index -1; each
 * MoveNext advances and skips rows that fail the owner's filters. Field names come from the source
 * as an ITypedList, and each record id is the BindingSource's current item.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Reflection;
using SmartAssembly.Attributes;

namespace C1.FenleVel.DataBinding
{
	[Obfuscation(Exclude = true)]
	[DoNotObfuscate]
	class DataHandlerBindingSource : DataHandlerIEnumerableBase
	{
		/// <summary>
		/// Current row index; -1 means before the first row.
		/// </summary>
		private Int32 _rowIndex;

		public DataHandlerBindingSource(C1DataBinding owner)
			: base(owner)
		{
		}

		private Int32 RowIndex
		{
			get
			{
				return _rowIndex;
			}
			set
			{
				_rowIndex = value;
				((BindingSource)Owner.CalculatedDataSource).Position = _rowIndex;
			}
		}
		
		protected override Object GetFirstObject()
		{
			// Returning null means fields are found only through the ITypedList.
			return null;
		}

		protected override ITypedList GetITypedList()
		{
			return (ITypedList)Owner.CalculatedDataSource;
		}

		protected override void FillPositionObject(DataHandlerPosition position)
		{
			base.FillPositionObject(position);
			position.Record = RowIndex;
		}

		protected override void InternalSetPosition(DataHandlerPosition position)
		{
			RowIndex = position.Record;
			base.InternalSetPosition(position);
		}

		protected override void InternalBeginDataEnumeration()
		{
			RowIndex = -1;
		}

		protected override void InternalFirst()
		{
			RowIndex = -1;
		}

		protected override void InternalEndDataEnumeration()
		{
			RowIndex = -1;
		}

		protected override bool InternalMoveNext()
		{
			// Example with 3 rows where row 1 fails the filters: the first call returns row 0, the
			// next skips row 1 and returns row 2, and the third reaches 3 and returns false.
			while (++RowIndex < ((BindingSource)Owner.CalculatedDataSource).Count)
			{
				if (MeetFilters(Owner.Filters))
				    return true;
			}
			return false;
		}

		protected override object InternalGetCurrentRecordId()
		{
			return ((BindingSource)Owner.CalculatedDataSource).Current;
		}
	}
}
