/*
 * Holds a data set's DataSetField items and adds typed access by index and by name on top of the
 * NamedCollection base.
 */
namespace C1.FenleVel.DataBinding

{
	/// <summary>
	/// Data set fields collection class. Holds the set of fields.
	/// </summary>
	public class DataSetFieldCollection : NamedCollection
	{
		public DataSetFieldCollection(DataSet owner) : base(owner)
		{
		}

		public int Add(DataSetField field)
		{
			return AddInt(field);
		}

		#region Properties

		public new DataSet Owner
		{
			get { return (DataSet)base.Owner; }
		}

		public DataSetField this[int index]
		{
			get { return (DataSetField)GetByIndex(index); }
		}

		public DataSetField this[string name]
		{
			get
			{
				// IndexOfName reports -1 for an unknown name, and this indexer turns that into
				// null rather than an exception.
				int index = IndexOfName(name);
				if (index != -1)
					return this[index];
				return null;
			}
		}
		#endregion
	}
}
