/*
 * Enumerates any IEnumerable data source through one forward-only IEnumerator. Moving to a saved
 * position rewinds the enumerator and replays it.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data.Common;

namespace C1.FenleVel.DataBinding
{
	[System.Reflection.Obfuscation(Exclude=true)]
	[SmartAssembly.Attributes.DoNotObfuscate]
	internal class DataHandlerIEnumerable : DataHandlerIEnumerableBase
	{
		private IEnumerator    _enumerator;
		private int            _rowIndex;

		public DataHandlerIEnumerable(C1DataBinding owner) : base(owner)
		{
		}

		/// <summary>
		/// Falls back to a fresh enumerator when the source's enumerator cannot be reset.
		/// </summary>
		private void ResetEnumerator()
		{
			try
			{
				_enumerator.Reset();
			}
			catch (NotSupportedException)
			{
				_enumerator = ((IEnumerable)Owner.CalculatedDataSource).GetEnumerator();
			}
			catch (NotImplementedException)
			{
				_enumerator = ((IEnumerable)Owner.CalculatedDataSource).GetEnumerator();
			}
		}

		/// <summary>
		/// Returns the first non-null item, or null when the source is empty or holds only nulls.
		/// </summary>
		protected override object GetFirstObject()
		{
			foreach (object o in (IEnumerable)Owner.CalculatedDataSource)
			{
				if (o != null)
					return o;
			}
			return null;
		}

		protected override ITypedList GetITypedList()
		{
			return Owner.CalculatedDataSource as ITypedList;
		}

		protected override void FillPositionObject(DataHandlerPosition position)
		{
			base.FillPositionObject(position);
			position.Record         = _rowIndex;
		}

		/// <summary>
		/// Example: Record 2 rewinds and calls MoveNext three times (i = -1, 0, 1), leaving the
		/// enumerator on item 2.
		/// </summary>
		protected override void InternalSetPosition(DataHandlerPosition position)
		{
			base.InternalSetPosition(position);
			_rowIndex = position.Record;
			if (_enumerator != null)
			{
				// reset
				ResetEnumerator();
				// move _enumerator to position
				for (int i=-1; i < _rowIndex; i++)
				{
					_enumerator.MoveNext();
				}
			}
		}

		protected override void InternalBeginDataEnumeration()
		{
			_enumerator = ((IEnumerable)Owner.CalculatedDataSource).GetEnumerator();
			_rowIndex   = -1;
		}

		protected override void InternalFirst()
		{
			ResetEnumerator();
			_rowIndex = -1;
		}

		protected override void InternalEndDataEnumeration()
		{
			_enumerator = null;
			_rowIndex   = -1;
		}

		protected override bool InternalMoveNext()
		{
			while (_enumerator.MoveNext())
			{
				// Counted for every item, filtered or not, so _rowIndex matches the enumerator's
				// raw position that InternalSetPosition replays.
				_rowIndex++;
				if (MeetFilters(Owner.Filters))
					return true;
			}
			return false;
		}
		protected override object InternalGetCurrentRecordId()
		{
			return _enumerator.Current;
		}
	}
}
