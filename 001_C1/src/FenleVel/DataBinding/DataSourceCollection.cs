/*
 * Keeps a schema's DataSource objects in order and offers typed indexers over them.
 */
using C1.FenleVel.Localization;

namespace C1.FenleVel.DataBinding
{
	/// <summary>
	/// Collection that holds data source objects.
	/// </summary>
	public class DataSourceCollection : OwnedCollection
	{
		public DataSourceCollection(C1DataSchema dataSchema) : base(dataSchema)
		{
		}

		public int Add(DataSource dataSource)
		{
			return AddInt(dataSource);
		}

		public new C1DataSchema Owner
		{
			// Uses as, so an owner that is not a C1DataSchema reads as null instead of throwing.
			get { return base.Owner as C1DataSchema; }
		}

        public DataSource this[int index]
        {
            get { return (DataSource)GetByIndex(index); }
            set { SetByIndex(index, value); }
		}
	}
}
