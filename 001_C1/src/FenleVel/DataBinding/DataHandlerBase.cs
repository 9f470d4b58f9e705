/*
 * Drives record enumeration for a data binding, adding optional sorting and grouping on top of a
 * source that subclasses supply through the abstract Internal* methods. When the owner defines
 * sorting or grouping, BeginDataEnumeration reads the whole source once and builds either a sorted
 * list of record ids or a list of groups. From then on, MoveNext, GetValue and IsOnLastRecord walk
 * that list through _currentPos instead of the source. Groups expose their records to a nested
 * handler through the Group* methods, which step _currentGroupPos inside the group at _currentPos.
 * Calls go in the order BeginDataEnumeration, then First, MoveNext and GetValue, then
 * EndDataEnumeration.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using C1.FenleVel;
using C1.FenleVel.Scripting;

namespace C1.FenleVel.DataBinding
{
	[System.Reflection.Obfuscation(Exclude=true)]
	[SmartAssembly.Attributes.DoNotObfuscate]
	internal abstract class DataHandlerBase<TRecordId> : IDataHandler, IScriptContext
	{
		#region SortedList classes

		/// <summary>
		/// Entry of the sort tree: each level holds the distinct values of one sort expression, and
		/// the last level holds the records.
		/// </summary>
		public abstract class SortedItemBase
		{
			public object	Value;
		}

		public class SortedNode : SortedItemBase
		{
			public SortedItemList Children;

			/// <summary>
			/// Children use the direction of the next sort expression, so each level can sort its
			/// own way.
			/// </summary>
			public SortedNode(object value, SortDirectionEnum sortDirection)
			{
				this.Value		= value;
				this.Children	= new SortedItemList(sortDirection);
			}
		}

		public class SortedItem : SortedItemBase
		{
			public TRecordId	RecordId;

			public SortedItem(object value, TRecordId recordId)
			{
				this.Value		= value;
				this.RecordId	= recordId;
			}
		}

		/// <summary>
		/// One level of the sort tree, kept in order by inserting at the index FindObjectIndex
		/// returns.
		/// </summary>
		public class SortedItemList : System.Collections.Generic.List<SortedItemBase>
		{
			public SortDirectionEnum	SortDirection;

			public SortedItemList(SortDirectionEnum sortDirection)
			{
				this.SortDirection	= sortDirection;
			}

			/// <summary>
			/// Binary search for value: returns true with the index of an equal entry, or false
			/// with the index where value must be inserted to keep the order. For Descending the
			/// comparison is negated, so the same search works on a reversed list. Example,
			/// ascending [1,3,5], search 4: index 1 (3&lt;4) sets i0=2, index 2 (5&gt;4) sets i1=1,
			/// the loop ends, index=2, false.
			/// </summary>
			public bool FindObjectIndex(object value, out int index)
			{
				// An empty list inserts at 0.
				if (this.Count == 0)
				{
					index = 0;
					return false;
				}
				int i0 = 0;
				int i1 = this.Count - 1;
				do
				{
					index = (i1 - i0)/2 + i0;
				
					int compareResult = Utils.CompareObjects(this[index].Value, value);
					if (this.SortDirection == SortDirectionEnum.Descending)
						compareResult = - compareResult;
					if (compareResult == 0)
						return true;
					else if (compareResult < 0)
						i0 = index + 1;
					else
						i1 = index - 1;
				}
				while(i0 <= i1);

				index = i0;
				return false;
			}

			/// <summary>
			/// Appends record ids depth first, in tree order. The list must not be empty, because
			/// the type of entry 0 decides whether this level holds records or nodes; all entries
			/// on one level are of the same kind.
			/// </summary>
			public void AddObjects(List<TRecordId> list)
			{
				if (this[0] is SortedItem)
				{
					foreach (SortedItem item in this)
						list.Add(item.RecordId);
				}
				else
				{
					foreach (SortedNode item in this)
						item.Children.AddObjects(list);
				}
			}
		}

		#endregion

		#region Grouping classes

		/// <summary>
		/// A set of grouping values together with the ids of the records that produced them, kept
		/// in the order they were added.
		/// </summary>
		public class Group
		{
			public object[]				Values;
			public List<TRecordId>	Records = new List<TRecordId>();

			public Group(object[] values)
			{
				this.Values = values;
			}

			public bool IsValuesEqual(object[] values)
			{
				return Utils.IsListsEqual(Values, values);
			}
		}

		public class GroupList : System.Collections.Generic.List<Group>
		{
			/// <summary>
			/// Linear search, so groups keep the order in which they first appeared; returns null
			/// when no group matches.
			/// </summary>
			public Group FindByValues(object[] values)
			{
				foreach (Group group in this)
				{
					if (group.IsValuesEqual(values))
						return group;
				}
				return null;
			}
		}

		#endregion

        private C1DataBinding _owner;
        private bool _dataEnumerationStarted;
		private List<TRecordId> _sortedData;
		private GroupList _groupedData;
		/// <summary>
		/// Index into SortedData or GroupedData while either is set; -1 before the first MoveNext.
		/// </summary>
		private int _currentPos;
		/// <summary>
		/// Index of the current record inside the group at _currentPos; -1 before the first
		/// GroupMoveNext.
		/// </summary>
		private int _currentGroupPos;
		/// <summary>
		/// Counts MoveNext calls since the last BeginDataEnumeration or First, including a final
		/// call that returns false.
		/// </summary>
		private int _rowNumber;
	
		protected abstract void InternalFirst();
		protected abstract void InternalBeginDataEnumeration();
		protected abstract void InternalEndDataEnumeration();
		protected abstract bool InternalMoveNext();
		protected abstract TRecordId InternalGetCurrentRecordId();
		protected abstract object InternalGetValue(string fieldName, TRecordId recordId);
		
        public DataHandlerBase(C1DataBinding owner)
		{
			_owner = owner;
		}
		
		#region Private

		/// <summary>
		/// Fills values[i] with the result of grouping expression i, so values needs at least one
		/// slot per expression. A failed expression adds a warning and yields null, so records
		/// where it fails group together under null.
		/// </summary>
		private void CalcGroupingExpressions(object[] values)
		{
			for (int i=0; i < Owner.Grouping.Expressions.Count; i++)
			{
				DependenciesEnum dependencies;
				if (!Document.ScriptEngine.Calculate(Owner.Grouping.Expressions[i].Text, Owner, out values[i], out dependencies))
				{
					Owner.Owner.GetDocument().AddWarning(GenerateErrorEnum.DataBinding, Owner.Owner.GetDocumentLocation(), String.Format(Localization.Strings.DataHandlerBase.Errors.InvalidGroupingExpression, Owner.Grouping.Expressions[i].Text));
					values[i] = null;
				}
			}
		}

		private void CalcSortingExpressions(object[] values)
		{
			for (int i = 0; i < Owner.Sorting.Expressions.Count; i++)
			{
				DependenciesEnum dependencies;
				if (!Document.ScriptEngine.Calculate(Owner.Sorting.Expressions[i].Expression.Text, Owner, out values[i], out dependencies))
				{
					Owner.Owner.GetDocument().AddWarning(GenerateErrorEnum.DataBinding, Owner.Owner.GetDocumentLocation(), String.Format(Localization.Strings.DataHandlerBase.Errors.InvalidSortingExpression, Owner.Sorting.Expressions[i].Expression.Text));
					values[i] = null;
				}
			}
		}

		/// <summary>
		/// Reads the whole source once and builds a tree with one level per sort expression. For
		/// example, keys (A,2), (A,1), (B,1) give nodes A and B, with A holding 1 and 2, so the ids
		/// come out as A1, A2, B1. At least one sort expression is needed.
		/// </summary>
		private void SortData()
		{
			SortedItemList rootItem = new SortedItemList(Owner.Sorting.Expressions[0].Direction);

			// Reused for every record; the tree keeps the values, not the array.
			object[] values = new object[Owner.Sorting.Expressions.Count];
			int lastValueIndex = values.Length - 1;

			InternalBeginDataEnumeration();
			try
			{
				while (InternalMoveNext())
				{
					CalcSortingExpressions(values);

					int valueIndex;
					// insert data into sorted tree
					SortedItemList curItem = rootItem;
					// With a single sort expression this loop is skipped and records go straight
					// into rootItem.
					for (int i = 0; i < lastValueIndex; i++)
					{
						if (curItem.FindObjectIndex(values[i], out valueIndex))
						{
							curItem = ((SortedNode)curItem[valueIndex]).Children;
						}
						else
						{
							// create node
							SortedNode newNode = new SortedNode(values[i], Owner.Sorting.Expressions[i+1].Direction);
							curItem.Insert(valueIndex, newNode);

							curItem = newNode.Children;
						}
					}

					// The return value is ignored: a record whose last key equals an existing one
					// is inserted at the matching index, next to its equals.
					curItem.FindObjectIndex(values[lastValueIndex], out valueIndex);
					curItem.Insert(valueIndex, new SortedItem(values[lastValueIndex], InternalGetCurrentRecordId()));
				}
			}
			finally
			{
				// Ends the source enumeration even if a script or an insert throws.
				InternalEndDataEnumeration();
			}

			// create sorted list
			_sortedData = new List<TRecordId>();

			// AddObjects needs a non-empty list.
			if (rootItem.Count > 0)
				rootItem.AddObjects(_sortedData);
		}

		/// <summary>
		/// Collects records into groups of equal grouping values, taking them from SortedData when
		/// sorting ran first and otherwise straight from the source.
		/// </summary>
		private void GroupData()
		{
			GroupList groupedData = new GroupList();

			if (SortedData != null)
			{
				// _currentPos serves as the loop index, so GetValue, which reads
				// SortedData[_currentPos], sees the record being grouped.
				_currentPos = 0;
				while (_currentPos < _sortedData.Count)
				{
					// A new array per record is required because each Group keeps the array it was
					// created with.
					object[] values = new object[Owner.Grouping.Expressions.Count];
					CalcGroupingExpressions(values);
					
					Group group = groupedData.FindByValues(values);
					if (group == null)
					{
						group = new Group(values);
						groupedData.Add(group);
					}
					group.Records.Add(_sortedData[_currentPos]);

					_currentPos++;
				}
			}
			else
			{
				InternalBeginDataEnumeration();
				try
				{
					while (InternalMoveNext())
					{
						object[] values = new object[Owner.Grouping.Expressions.Count];
						CalcGroupingExpressions(values);
					
						Group group = groupedData.FindByValues(values);
						if (group == null)
						{
							group = new Group(values);
							groupedData.Add(group);
						}
						group.Records.Add(InternalGetCurrentRecordId());
					}
				}
				finally
				{
					InternalEndDataEnumeration();
				}
			}

			_groupedData = groupedData;
		}

		private void InternalGroupFirst()
		{
			_currentGroupPos = -1;
		}

		private void InternalBeginGroupEnumeration()
		{
			_currentGroupPos = -1;
		}

		private void InternalEndGroupEnumeration()
		{
		}

		/// <summary>
		/// Steps through the records of the group the outer enumeration is on (_currentPos).
		/// </summary>
		private bool InternalGroupMoveNext()
		{
			return ++_currentGroupPos < _groupedData[_currentPos].Records.Count;
		}

		private TRecordId InternalGroupGetCurrentRecordId()
		{
			return _groupedData[_currentPos].Records[_currentGroupPos];
		}

		private object InternalGroupGetValue(string fieldName)
		{
			return InternalGroupGetValue(fieldName, _groupedData[_currentPos].Records[_currentGroupPos]);
		}

		private object InternalGroupGetValue(string fieldName, TRecordId recordId)
		{
			return InternalGetValue(fieldName, recordId);
		}

		#endregion

		protected GroupList GroupedData
		{
			get { return _groupedData; }
		}

		protected List<TRecordId> SortedData
		{
			get { return _sortedData; }
		}

		#region IDataHandler Members
		/// <summary>
		/// For sorted or grouped data this checks the index without moving; for raw data it defers
		/// to InternalIsOnLastRecord.
		/// </summary>
		public bool IsOnLastRecord()
		{
			if (GroupedData != null)
				return _currentPos >= GroupedData.Count - 1;
			else if (SortedData != null)
				return _currentPos >= SortedData.Count - 1;
			else
				return InternalIsOnLastRecord();
		}
        
        /// <summary>
        /// Repeated calls are ignored until EndDataEnumeration clears the flag, so the data is
        /// sorted or grouped only once per enumeration.
        /// </summary>
        public void BeginDataEnumeration()
		{
            if (_dataEnumerationStarted)
                return;
            _dataEnumerationStarted = true;
			InternalPrepareDataEnumeration();
			// Sorted or grouped data has already been read in full, so only the index is reset.
			if (SortedData != null || GroupedData != null)
				_currentPos = -1;
			else
				InternalBeginDataEnumeration();

			_rowNumber	= 0;
		}

		public void First()
		{
			if (GroupedData != null)
				_currentPos	= -1;
			else if (SortedData != null)
   				_currentPos	= -1;
			else
				InternalFirst();

			_rowNumber	= 0;
		}

		/// <summary>
		/// Drops the prepared list, so the next BeginDataEnumeration builds it again from the
		/// current data.
		/// </summary>
		public void EndDataEnumeration()
		{
			if (SortedData != null)
				_sortedData = null;
			else if (GroupedData != null)
				_groupedData = null;
			else
				InternalEndDataEnumeration();

            _dataEnumerationStarted = false;
		}

		public bool MoveNext()
		{
			bool result;
			if (GroupedData != null)
				result = ++_currentPos < GroupedData.Count;
			else if (SortedData != null)
   				result = ++_currentPos < SortedData.Count;
			else
				result = InternalMoveNext();

			_rowNumber++;
			return result;
		}

		/// <summary>
		/// SortedData is checked first; after grouping it is null, so grouped reads take the second
		/// branch.
		/// </summary>
		public object GetValue(string fieldName)
		{
			if (SortedData != null)
				return InternalGetValue(fieldName, SortedData[_currentPos]);
			else if (GroupedData != null)
			{
				// Clamps the group position so group-level reads work before GroupMoveNext and
				// after the group is used up. For a group of 3 records, -1 reads record 0 and 3
				// reads record 2.
				int recordIndex = _currentGroupPos;
				if (recordIndex < 0)
					recordIndex = 0;
				else if (recordIndex >= GroupedData[_currentPos].Records.Count)
					recordIndex = GroupedData[_currentPos].Records.Count - 1;

				return InternalGetValue(fieldName, GroupedData[_currentPos].Records[recordIndex]);
			}
			else
				return InternalGetValue(fieldName);
		}

		/// <summary>
		/// Clears fields first, so subclasses only add to it.
		/// </summary>
		public void GetFields(FieldCollection fields)
		{
			fields.Clear();
			InternalGetFields(fields);
		}

		public DataHandlerPosition GetPosition()
		{
			DataHandlerPosition position = CreatePositionObject();
			FillPositionObject(position);
			return position;
		}

		public void SetPosition(DataHandlerPosition position)
		{
			InternalSetPosition(position);
		}

		/// <summary>
		/// The returned handler enumerates the records of this handler's current group.
		/// </summary>
		public virtual IDataHandler CreateGroupDataHandler(C1DataBinding owner)
		{
			return new DataHandlerNestedGroup<TRecordId>(owner, this);
		}

		public void BeginGroupEnumeration()
		{
			InternalBeginGroupEnumeration();
		}

		public void EndGroupEnumeration()
		{
			InternalEndGroupEnumeration();
		}

		public void GroupFirst()
		{
			InternalGroupFirst();
		}

		public bool GroupMoveNext()
		{
			return InternalGroupMoveNext();
		}

		public TRecordId GroupGetCurrentRecordId()
		{
			return InternalGroupGetCurrentRecordId();
		}

		public object GroupGetValue(string fieldName)
		{
			return InternalGroupGetValue(fieldName);
		}

		public object GroupGetValue(string fieldName, TRecordId recordId)
		{
			return InternalGroupGetValue(fieldName, recordId);
		}

		public virtual void Dispose()
		{
			_groupedData = null;
			_sortedData = null;
		}
		#endregion

		#region Protected
		/// <summary>
		/// When both are defined, sorting runs first, so groups and their records follow the sort
		/// order. The sorted list is then dropped, so every later call treats the data as grouped.
		/// </summary>
		protected virtual void InternalPrepareDataEnumeration()
		{
			if (Owner.Grouping.Defined)
			{
				if (Owner.Sorting.Defined)
					SortData();
				GroupData();
				_sortedData = null;
			}
			else if (Owner.Sorting.Defined)
				SortData();
		}

		/// <summary>
		/// Peeks by moving one step, then restores the position, row number included.
		/// </summary>
		protected virtual bool InternalIsOnLastRecord()
		{
			DataHandlerPosition position = GetPosition();
			try
			{
				return !MoveNext();
			}
			finally
			{
				SetPosition(position);
			}
		}

		protected virtual DataHandlerPosition CreatePositionObject()
		{
			return new DataHandlerPosition();
		}

		protected virtual void FillPositionObject(DataHandlerPosition position)
		{
			position.CurrentPos		= _currentPos;
			position.CurrentGroupPos	= _currentGroupPos;
			position.RowNumber		= _rowNumber;
		}

		protected virtual void InternalSetPosition(DataHandlerPosition position)
		{
			_currentPos		= position.CurrentPos;
			_currentGroupPos	= position.CurrentGroupPos;
			_rowNumber		= position.RowNumber;
		}

		/// <summary>
		/// Every filter must pass. A filter that cannot be evaluated, or that does not give a
		/// boolean, adds a warning and lets the record through without checking the remaining
		/// filters. Numbers count as booleans: 0 is false, anything else is true.
		/// </summary>
		protected bool MeetFilters(ExpressionCollection filters)
		{
			if (filters == null || filters.Count == 0)
				return true;

			foreach (Expression expression in filters)
			{
				object result;
				DependenciesEnum dependencies;
				if (!Document.ScriptEngine.Calculate(expression.Text, Owner, out result, out dependencies))
				{
					Owner.Owner.GetDocument().AddWarning(GenerateErrorEnum.DataBinding, Owner.Owner.GetDocumentLocation(), String.Format(Localization.Strings.DataHandlerBase.Errors.InvalidFilterExpression, expression.Text));
					return true;
				}
				if (Utils.IsNumber(result))
					result = Utils.AsNumber(result) != 0;
				if (!(result is bool))
				{
					Owner.Owner.GetDocument().AddWarning(GenerateErrorEnum.DataBinding, Owner.Owner.GetDocumentLocation(), String.Format(Localization.Strings.DataHandlerBase.Errors.FilterExpressionReturnsNotBool, expression.Text));
					return true;
				}

				if (!((bool)result))
					return false;
			}

			return true;
		}

		protected virtual object InternalGetValue(string fieldName)
		{
			return InternalGetValue(fieldName, InternalGetCurrentRecordId());
		}

		protected virtual void InternalGetFields(FieldCollection fields)
		{
		}
		#endregion

		#region IScriptContext Members

        /// <summary>
        /// Scripts run with this handler as context see no page, hyperlink or link target, only the
        /// document and the owning data binding.
        /// </summary>
        TelviLor IScriptContext.Document
        {
            get
            {
                return Document;
            }
        }

		C1Page IScriptContext.Page { get { return null; } }

		C1DataBinding IScriptContext.GetActiveDataBinding()
		{
			return _owner;
		}

		C1Hyperlink IScriptContext.Hyperlink { get { return null; } }

		C1LinkTarget IScriptContext.LinkTarget { get { return null; } }
		#endregion
        #region Public Properties

        public bool DataEnumerationStarted
        {
            get { return _dataEnumerationStarted; }
        }

        public C1DataBinding Owner
        {
            get { return _owner; }
        }

        #endregion

        public TelviLor Document
		{
			get { return _owner.Document; }
		}

		public int RowNumber
		{
			get { return _rowNumber; }
		}
	}
}
