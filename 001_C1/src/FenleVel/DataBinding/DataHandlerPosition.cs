/*
 * Snapshot of a data handler's enumeration state, compared field by field.
 */
using System;
using System.ComponentModel;

namespace C1.FenleVel.DataBinding
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class DataHandlerPosition
	{
		internal int CurrentPos;
		internal int CurrentGroupPos;
		internal int RowNumber;
		internal int Record;

		/// <summary>
		/// Two positions are equal only when all four fields match; any other object falls back to
		/// reference equality.
		/// </summary>
		public override bool Equals(object o)
		{
			DataHandlerPosition position = o as DataHandlerPosition;
			if (position == null)
				return base.Equals(o);
			return CurrentPos == position.CurrentPos && CurrentGroupPos == position.CurrentGroupPos && RowNumber == position.RowNumber && Record == position.Record;
		}

		/// <summary>
		/// XOR of the same fields that Equals compares, so equal positions hash alike.
		/// </summary>
		public override int GetHashCode()
		{
			return CurrentPos ^ CurrentGroupPos ^ RowNumber ^ Record;
		}
	}
}
