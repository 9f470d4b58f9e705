/*
 * Holds a schema's DataSet objects in order and finds them by name with a linear scan that returns
 * the first exact, case-sensitive match.
 */
using C1.FenleVel.Localization;

namespace C1.FenleVel.DataBinding
{
	/// <summary>
	/// Data sets collection class. Holds the set of data sets.
	/// </summary>
	public class DataSetCollection : OwnedCollection
	{
		public DataSetCollection(C1DataSchema dataSchema) : base(dataSchema)
		{
		}

		public int Add(DataSet item)
		{
			return AddInt(item);
		}

		#region FindByName

		/// <summary>
		/// Returns the index of the first data set whose Name equals name exactly, or -1 if none
		/// does. Since Name turns null into empty, passing "" finds an unnamed set.
		/// </summary>
		public int IndexByName(string name)
		{
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Name == name)
                    return i;
            }
            return -1;
		}

		public DataSet FindByName(string name)
		{
			int index = IndexByName(name);
            if (index >= 0)
                return this[index];
			return null;
		}
		#endregion

		#region Properties

		public new C1DataSchema Owner
		{
			get { return (C1DataSchema)base.Owner; }
		}

        public DataSet this[int index]
        {
            get { return (DataSet)GetByIndex(index); }
            set { SetByIndex(index, value); }
		}

		/// <summary>
		/// Uses the same first-match search as IndexByName and returns null when nothing matches.
		/// </summary>
		public DataSet this[string name]
		{
			get
			{
				for (int i = 0; i < Count; i++)
				{
					if (this[i].Name == name)
						return this[i];
				}
				return null;
			}
		}
        #endregion
    }
}
