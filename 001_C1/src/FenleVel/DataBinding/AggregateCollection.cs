using System;
using C1.FenleVel;

namespace C1.FenleVel.DataBinding
{
	/// <summary>
	/// Represents a collection of aggregates within a data shema.
	/// </summary>
	public class AggregateCollection : NamedCollection
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the AggregateCollection Class with 
		/// specified owner.
		/// </summary>
		/// <param name="owner">The owner for a new instance of the AggregateCollection Class.</param>
		public AggregateCollection(C1DataSchema owner) : base(owner)
		{ 
		}
		#endregion

		#region Base Functionality

		/// <summary>
		/// Forces every aggregate to recalculate and drops cached values, such as between document
		/// generations.
		/// </summary>
		internal void ClearTemporaryInfo()
		{
			foreach (Aggregate aggregate in this)
				aggregate.ClearTemporaryInfo();
		}

		#endregion
		#region Methods

		/// <summary>
		/// Adds the specified aggregate to the AggregateCollection.
		/// </summary>
		/// <param name="aggregate">The Aggregate to Add.</param>
		/// <returns>the zero-based index of the added aggregate.</returns>
		public int Add(Aggregate aggregate)
		{
			return this.AddInt(aggregate);
		}
		#endregion

		#region AggregateCollectionProperties

		/// <summary>
		/// Gets the owner of this AggregateCollection.
		/// </summary>
		public C1DataSchema Owner
		{
			get { return (C1DataSchema)base.Owner; }
		}

		/// <summary>
		/// Index to an individual Aggregate in this AggregateCollection.
		/// </summary>
		public Aggregate this[int index]
		{
			get { return (Aggregate)GetByIndex(index); }
		}

		/// <summary>
		/// Property to an individual Aggregate in this AggregateCollection.
		/// </summary>
		public Aggregate this[string name]
		{
			get
			{
				// The name lookup is done by the base collection; -1 means no match.
				int index = IndexOfName(name);
				if (index != -1) return this[index];
				// An unknown name returns the shared empty aggregate, never null, so callers can
				// read Value directly and get null.
				return Aggregate.EmptyAggregate;
			}
		}

		#endregion

	}
}
