/*
 * Keeps sparse, ordinal-sorted lists of row or column settings for a RenderTable and keeps them in
 * step with the table's cells, row or column groups and user cell groups. The abstract base stores
 * only vectors that have been touched, answers size, split, visibility and sizing queries with
 * owner defaults for missing ones, and shifts or removes stored ordinals when rows or columns are
 * inserted or deleted. TableRowCollection and TableColCollection supply the axis-specific parts:
 * which cell range to edit, which bound to read, what kind of vector to create and which owner
 * defaults apply.
 */
using System.Collections.Generic;
using System.ComponentModel;

using C1.FenleVel.Serialization;

namespace C1.FenleVel
{
	/// <summary>
	/// Abstract base for the row and column collections; the inner list holds only vectors that
	/// exist, ordered by ordinal, so any ordinal without an entry uses the defaults from the
	/// derived class.
	/// </summary>
	[C1ClassSerialization(true)]
	abstract public class TableVectorCollection : Util.FastList
	{
		/// <summary>
		/// Table whose cells, user cell groups and owner-level defaults the derived classes read
		/// and edit.
		/// </summary>
		private RenderTable	_owner;
		/// <summary>
		/// Explicit count, or -1 when none is set, in which case Count comes only from the content
		/// bounds.
		/// </summary>
		private int _count = -1;

		#region Internal Constructor

		internal TableVectorCollection()
		{

		}

		internal TableVectorCollection(RenderTable owner)
		{
			_owner = owner;
		}

		#endregion

		#region Abstract Methods

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected TableCellCollection Cells
		{
			get
			{
				return _owner.Cells;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected UserCellGroupCollection UserGroups
		{
			get
			{
				return _owner.UserCellGroups;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		abstract protected void DeleteCells(int ordinal, int count);

		[EditorBrowsable(EditorBrowsableState.Never)]
		abstract protected void DeleteUserCellGroups(int ordinal, int count);

		[EditorBrowsable(EditorBrowsableState.Never)]
		abstract protected void InsertCells(int ordinal, int count);

		[EditorBrowsable(EditorBrowsableState.Never)]
		abstract protected void InsertUserCellGroups(int ordinal, int count);

		[EditorBrowsable(EditorBrowsableState.Never)]
		abstract protected int GetMaxCell();

		[EditorBrowsable(EditorBrowsableState.Never)]
		abstract protected int GetMaxUserCellGroup();

		[EditorBrowsable(EditorBrowsableState.Never)]
		abstract protected TableVector CreateVector(int ordinal);

		[EditorBrowsable(EditorBrowsableState.Never)]
		abstract protected internal TableSizingModeEnum GetDefaultSizingMode();

		[EditorBrowsable(EditorBrowsableState.Never)]
		abstract protected internal SplitBehaviorEnum GetDefaultSplitBehavior();

		public abstract TableVectorGroupCollection Groups
		{
			get;
		}

		#endregion

		#region Internal Methods

		/// <summary>
		/// Unlike FindVector this never returns null: when no vector has this ordinal it creates
		/// one, gives it the default split behavior and inserts it at the position FindObjectIndex
		/// reported, so the list stays ordered.
		/// </summary>
		internal TableVector FindOrCreateVector(int index)
		{
			int at;

			if (FindObjectIndex(index, out at))
				return (TableVector) InnerList[at];
			else
			{
				TableVector v;

				v = CreateVector(index);
				v.SplitBehavior = GetDefaultSplitBehavior();
				InnerList.Insert(at, v);

				return v;
			}
		}

		/// <summary>
		/// Returns one past the highest stored ordinal, so a last vector with ordinal 4 gives 5; an
		/// empty list gives -1, the same value as an unset _count, so it never raises Count.
		/// </summary>
		internal int GetMaxVectorOrdinal()
		{
			if (InnerList.Count == 0)
				return -1;

		//	assumption is that the vector list is sorted.
			return ((TableVector) InnerList[InnerList.Count-1]).Ordinal + 1;
		}

		/// <summary>
		/// A missing vector follows the default; a stored vector counts as auto only if its Size is
		/// auto and its own sizing mode, or the default when that is Default, is Auto.
		/// </summary>
		internal bool IsVectorAutoSize(int ordinal)
		{
			TableVector v;

			v = FindVector(ordinal);
			if (v == null)
				return (GetDefaultSizingMode() == TableSizingModeEnum.Auto);

			if (!v.Size.IsAuto)
				return false;

			TableSizingModeEnum status = (v.SizingMode != TableSizingModeEnum.Default ? v.SizingMode : GetDefaultSizingMode());

			return (status == TableSizingModeEnum.Auto);
		}

		#endregion

		#region Internal Properties

		internal int CountInt
		{
			get
			{
				return _count;
			}

			set
			{
				_count = value;
			}
		}

		#endregion

		#region Public Methods

		[EditorBrowsable(EditorBrowsableState.Never)]
		public TableVector FindVector(int ordinal)
		{
			int at;

			if (FindObjectIndex(ordinal, out at))
				return (TableVector) InnerList[at];
			else
				return null;
		}

		/// <summary>
		/// Missing vectors report LengthBase.Auto.
		/// </summary>
		public LengthBase GetVectorSize(int index)
		{
			TableVector v;

			v = FindVector(index);

			if (v == null)
				return LengthBase.Auto;
			else
				return v.Size.AsUnit;
		}

		/// <summary>
		/// Only SplitIfLarge, SplitIfNeeded and SplitNewPage count as splittable; every other
		/// behavior returns false.
		/// </summary>
		public bool GetVectorCanSplit(int index)
		{
			TableVector v;
			SplitBehaviorEnum sb;

			v = FindVector(index);

			if (v == null)
				sb = GetDefaultSplitBehavior();
			else
				sb = v.SplitBehavior;

			return (sb == SplitBehaviorEnum.SplitIfLarge || sb == SplitBehaviorEnum.SplitIfNeeded || sb == SplitBehaviorEnum.SplitNewPage);
		}

		/// <summary>
		/// Vectors that were never created are visible.
		/// </summary>
		public bool GetVectorVisible(int index)
		{
			TableVector v;

			v = FindVector(index);

			return (v == null ? true : v.Visible);
		}

		public PageBreakBehaviorEnum GetVectorPageBreakBehavior(int index)
		{
			TableVector v = FindVector(index);

			return (v == null ? PageBreakBehaviorEnum.Default : v.PageBreakBehavior);
		}

		/// <summary>
		/// A stored mode of Default falls through to the collection default, so this never returns
		/// Default unless the derived default does.
		/// </summary>
		public TableSizingModeEnum GetVectorSizingMode(int index)
		{
			TableVector v = FindVector(index);
			if (v == null)
				return GetDefaultSizingMode();
			else
				return (v.SizingMode != TableSizingModeEnum.Default ? v.SizingMode : GetDefaultSizingMode());
		}

		/// <summary>
		/// Replaces this collection's content with a copy of the source. Each copy is built with
		/// CreateVector so it belongs to this collection, then takes the source's settings, and is
		/// appended in source order.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void AssignFrom(TableVectorCollection source)
		{
			Clear();

			_count = source._count;
			foreach(TableVector sv in source)
			{
				TableVector tv = CreateVector(sv.Ordinal);
				tv.AssignFrom(sv);
				InnerList.Add(tv);
			}
		}

		/// <summary>
		/// Shifts every stored vector at or after position up by count, then inserts matching space
		/// in the cells, groups and user cell groups. Position must be below Count, so this cannot
		/// append past the last row or column. Example: Insert(3, 2) moves a vector with ordinal 5
		/// to ordinal 7.
		/// </summary>
		public void Insert(int position, int count)
		{
			int				end;
			int				i;

			end = Count;
			if (position < 0 || position >= end)
				throw new System.ArgumentException();

			FindObjectIndex(position, out i);

			// An unset count stays unset; Count will grow through the shifted bounds.
			if (_count != -1)
				_count += count;

			while (i < InnerList.Count)
			{
				((TableVector) InnerList[i]).OrdinalInt += count;

				i += 1;
			}

			InsertCells(position, count);
			Groups.Insert(position, count);
			InsertUserCellGroups(position, count);
		}

		/// <summary>
		/// Removes stored vectors whose ordinal lies in [position, position + count) and shifts
		/// later ones down by count, then deletes the same range from cells, groups and user cell
		/// groups. Example: Delete(2, 3) removes ordinals 2, 3 and 4 and moves ordinal 6 to 3.
		/// </summary>
		public void Delete(int position, int count)
		{
			int				end;
			int				posjcount;
			int				i;

			end = Count;
			if (position < 0 || (position + count) > end)
				throw new System.ArgumentException();

			if (_count != -1)
			{
				_count -= count;
			}

			posjcount = position + count;

			FindObjectIndex(position, out i);
            while (i < InnerList.Count)
            {
                // Removing at i moves the next entry into slot i, so i only advances when an entry
                // is kept.
                if (((TableVector)InnerList[i]).Ordinal < posjcount)
                    InnerList.RemoveAt(i);
                else
                {
                    ((TableVector)InnerList[i]).OrdinalInt -= count;

                    i += 1;
                }
            }

            DeleteCells(position, count);
			Groups.Delete(position, count);
			DeleteUserCellGroups(position, count);
		}

		public void Delete(int position)
		{
			Delete(position, 1);
		}

		public void Insert(int position)
		{
			Insert(position, 1);
		}

		#endregion

		#region Public Properties

		public RenderTable Owner
		{
			get
			{
				return _owner;
			}
		}

		/// <summary>
		/// Count is the largest of the user cell group bound, group bound, cell bound, explicit
		/// count and one past the highest stored ordinal. Example: no explicit count, last vector
		/// ordinal 4 and a cell bound of 7 give 7.
		/// </summary>
		public int Count
		{
			get
			{
				return System.Math.Max(GetMaxUserCellGroup(), System.Math.Max(Groups.GetBound(), System.Math.Max(GetMaxCell(), System.Math.Max(_count, GetMaxVectorOrdinal()))));
			}

			// Setting -1 only clears the explicit count and deletes nothing. Any other value
			// truncates: stored vectors at or beyond it are removed, and cells, user cell groups
			// and groups from that ordinal on are deleted, with a count chosen so that value +
			// count equals int.MaxValue.
			set
			{
				int i;

				if (value == _count)
					return;

				if (value == -1)
				{
					_count = value;
					return;
				}

				FindObjectIndex(value, out i);
				while (i < InnerList.Count)
					InnerList.RemoveAt(i);

				DeleteCells(value, int.MaxValue - value);
				DeleteUserCellGroups(value, int.MaxValue - value);
				Groups.Delete(value, int.MaxValue - value);

				_count = value;
			}
		}

		/// <summary>
		/// Number of stored vectors, not the table's row or column count.
		/// </summary>
		public int VectorCount
		{
			get
			{
				return InnerList.Count;
			}
		}

		#endregion

		/// <summary>
		/// Only stored vectors can be hidden, so this lists every hidden ordinal, in list order.
		/// </summary>
		internal List<int> GetNotVisibleOrdinals()
		{
			List<int> ret = new List<int>();

			foreach (TableVector v in this.InnerList)
				if (!v.Visible)
					ret.Add(v.Ordinal);

			return ret;
		}

		internal StretchVectorEnum GetVectorStretch(int ordinal)
		{
			TableVector v = FindVector(ordinal);
			if (v == null)
				return StretchVectorEnum.Default;
			return v.GetStretch();
		}

		internal SplitBehaviorEnum GetVectorSplitBehavior(int index)
		{
			TableVector v = FindVector(index);
			return v == null ? GetDefaultSplitBehavior() : v.SplitBehavior;
		}
	}

	/// <summary>
	/// Row flavour: edits the row range of the cell collections, reads bound heights and falls back
	/// to Auto sizing.
	/// </summary>
	public class TableRowCollection : TableVectorCollection
	{
		#region Internal Constructor

		internal TableRowCollection()
		{

		}

		internal TableRowCollection(RenderTable owner) : base(owner)
		{
		}

		#endregion

		#region TableVectorCollection Overridden

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void DeleteCells(int ordinal, int count)
		{
			// The row range goes in the last two arguments; the first pair is left at zero, the
			// pair the column collection uses.
			Cells.Delete(0, 0, ordinal, count);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void DeleteUserCellGroups(int ordinal, int count)
		{
			UserGroups.Delete(0, 0, ordinal, count);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override int GetMaxCell()
		{
			return Cells.GetRightBottomBounds().Height;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override int GetMaxUserCellGroup()
		{
			return UserGroups.GetRightBottomBounds().Height;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override TableVector CreateVector(int ordinal)
		{
			return new TableRow(this, ordinal);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void InsertCells(int ordinal, int count)
		{
			Cells.Insert(0, 0, ordinal, count);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void InsertUserCellGroups(int ordinal, int count)
		{
			UserGroups.Insert(0, 0, ordinal, count);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal override TableSizingModeEnum GetDefaultSizingMode()
		{
			// Rows size automatically unless the owner sets another row sizing mode.
			return Owner.RowSizingMode != TableSizingModeEnum.Default ? Owner.RowSizingMode : TableSizingModeEnum.Auto;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal override SplitBehaviorEnum GetDefaultSplitBehavior()
		{
			return Owner.RowsSplitBehavior;
		}

		#endregion

		#region Public

		/// <summary>
		/// Returns null for a row that was never created, while the indexer below creates it.
		/// </summary>
		public TableRow FindRow(int index)
		{
			return (TableRow) FindVector(index);
		}

		#endregion

		#region Public Properties

		public override TableVectorGroupCollection Groups
		{
			get
			{
				return Owner.RowGroups;
			}
		}

		public TableRow this[int index]
		{
			get
			{
				return (TableRow) FindOrCreateVector(index);
			}
		}

		#endregion
	}

	/// <summary>
	/// Column flavour: edits the column range of the cell collections, reads bound widths and falls
	/// back to Fixed sizing.
	/// </summary>
	public class TableColCollection : TableVectorCollection
	{
		#region Internal Constructor

		internal TableColCollection()
		{

		}

		internal TableColCollection(RenderTable owner) : base(owner)
		{
		}

		#endregion

		#region TableVectorCollection Overridden

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void DeleteCells(int ordinal, int count)
		{
			// The column range goes in the first two arguments, the mirror of the row collection's
			// call.
			Cells.Delete(ordinal, count, 0, 0);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void DeleteUserCellGroups(int ordinal, int count)
		{
			UserGroups.Delete(ordinal, count, 0, 0);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override int GetMaxCell()
		{
			return Cells.GetRightBottomBounds().Width;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override int GetMaxUserCellGroup()
		{
			return UserGroups.GetRightBottomBounds().Width;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override TableVector CreateVector(int ordinal)
		{
			return new TableCol(this, ordinal);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void InsertCells(int ordinal, int count)
		{
			Cells.Insert(ordinal, count, 0, 0);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void InsertUserCellGroups(int ordinal, int count)
		{
			UserGroups.Insert(ordinal, count, 0, 0);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal override TableSizingModeEnum GetDefaultSizingMode()
		{
			// Columns default to Fixed sizing, unlike rows, unless the owner sets a column sizing
			// mode.
			return Owner.ColumnSizingMode != TableSizingModeEnum.Default ? Owner.ColumnSizingMode : TableSizingModeEnum.Fixed;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal override SplitBehaviorEnum GetDefaultSplitBehavior()
		{
			return Owner.ColsSplitBehavior;
		}

		#endregion

		#region Public

		public TableCol FindCol(int index)
		{
			return (TableCol) FindVector(index);
		}

		#endregion

		#region Public Properties

		public override TableVectorGroupCollection Groups
		{
			get
			{
				return Owner.ColGroups;
			}
		}

		/// <summary>
		/// Reading a column through the indexer stores it in the collection, which can raise Count.
		/// </summary>
		public TableCol this[int index]
		{
			get
			{
				return (TableCol) FindOrCreateVector(index);
			}
		}
		#endregion
	}
}
