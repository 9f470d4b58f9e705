/*
 * Enumerates the records of the parent handler's current group by forwarding each source operation
 * to the parent's Group* methods. If the owning binding defines its own sorting or grouping, the
 * base class builds its own lists from these records and keeps its own position. Otherwise the
 * position is the parent's, since the group index lives in the parent.
 */
namespace C1.FenleVel.DataBinding
{
	[System.Reflection.Obfuscation(Exclude=true)]
	[SmartAssembly.Attributes.DoNotObfuscate]
	internal class DataHandlerNestedGroup<TRecordId> : DataHandlerBase<TRecordId>
	{
		private DataHandlerBase<TRecordId>	_parentDataHandler;

		public DataHandlerNestedGroup(C1DataBinding owner, DataHandlerBase<TRecordId> parentDataHandler) : base(owner)
		{
			_parentDataHandler = parentDataHandler;
		}

		#region IDataHandler
		/// <summary>
		/// Without its own lists, this returns the parent's position unchanged, and
		/// FillPositionObject adds nothing to it.
		/// </summary>
		protected override DataHandlerPosition CreatePositionObject()
		{
			if (SortedData != null || GroupedData != null)
				return new DataHandlerPosition();
			else
				return _parentDataHandler.GetPosition();
		}

		protected override void FillPositionObject(DataHandlerPosition position)
		{
			if (SortedData != null || GroupedData != null)
				base.FillPositionObject(position);
		}

		protected override void InternalSetPosition(DataHandlerPosition position)
		{
			if (SortedData != null || GroupedData != null)
				base.InternalSetPosition(position);
			else
				_parentDataHandler.SetPosition(position);
		}
		#endregion

		#region DataHandlerBase
		protected override void InternalBeginDataEnumeration()
		{
			_parentDataHandler.BeginGroupEnumeration();
		}

		protected override void InternalEndDataEnumeration()
		{
			_parentDataHandler.EndGroupEnumeration();
		}

		protected override void InternalFirst()
		{
			_parentDataHandler.GroupFirst();
		}

		protected override bool InternalMoveNext()
		{
			return _parentDataHandler.GroupMoveNext();
		}

		protected override TRecordId InternalGetCurrentRecordId()
		{
			return _parentDataHandler.GroupGetCurrentRecordId();
		}

		protected override object InternalGetValue(string fieldName, TRecordId recordId)
		{
			return _parentDataHandler.GroupGetValue(fieldName, recordId);
		}

		/// <summary>
		/// Reads the parent's current group record directly.
		/// </summary>
		protected override object InternalGetValue(string fieldName)
		{
			return _parentDataHandler.GroupGetValue(fieldName);
		}

		protected override void InternalGetFields(FieldCollection fields)
		{
			_parentDataHandler.GetFields(fields);
		}
		#endregion

		public DataHandlerBase<TRecordId>	ParentDataHandler
		{
			get { return _parentDataHandler;}
		}
	}
}
