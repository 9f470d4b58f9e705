using System;
using C1.FenleVel.Localization;

namespace C1.FenleVel
{
	/// <summary>
	/// Style collection.
	/// </summary>
	public class StyleCollection : OwnedCollectionBase
	{
		internal StyleCollection()
		{                                           
		}

		internal StyleCollection(Style owner) : base(owner)
		{
		}

		/// <summary>
		/// Adds new Style into collection.
		/// </summary>
		/// <returns>Newly added style.</returns>
		public Style Add()
		{
			// Adding needs a style owner that itself has an owner, because the new style is
			// created under Owner.Owner; a top-level collection with no owning style always throws
			// here.
			if (Owner == null || Owner.Owner == null)
			{
				throw new Exception(Strings.StyleCollection.Errors.NoOwner);
			}

			// The new style belongs to the owner's owner, not to the style that owns this
			// collection.
			Style style = new Style(Owner.Owner);
			AddInt(style);
			return style;
		}

		/// <summary>
		/// The owner of the style collection is style.
		/// </summary>
		public new Style Owner
		{
			get
			{
			    return (Style) base.Owner;
			}
		}

		/// <summary>
		/// Returns style with specified index.
		/// </summary>
		public new Style this[int index]
		{
			get
			{
				return (Style)InnerList[index];
			}
		}
	}
}
