using System;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// RibbonGalleryItemCollection is the collection of <see cref="RibbonGalleryItem"/>s.
	/// </summary>
	[ListBindable(false)]
	[Editor("C1.Win.Ribbon.Design.RibbonGalleryItemCollectionEditor, C1.Win.Ribbon.6.Design", typeof(UITypeEditor))]
	public class RibbonGalleryItemCollection : RibbonItemCollectionBase
	{
		/// <summary>
		/// Collection of gallery items; layout and shared-gallery state follow every change.
		/// </summary>
		internal RibbonGalleryItemCollection(IRibbonItem owner, ItemListType listType) : base(owner, listType)
		{
		}

		/// <summary>
		/// Gets <see cref="RibbonGalleryItem"/> with the specified index from the collection.
		/// </summary>
		public RibbonGalleryItem this[int index]
		{
			get
			{
				// Reads the inner list directly; the setter goes through List so validation and
				// change hooks run.
				return (RibbonGalleryItem)InnerList[index];
			}
			set
			{
				List[index] = value;
			}
		}

		/// <summary>
		/// Gets <see cref="RibbonGalleryItem"/> with the specified name from the collection.
		/// </summary>
		public RibbonGalleryItem this[string name]
		{
			get
			{
				RibbonGalleryItem item = GetItemByName(name) as RibbonGalleryItem;
				if (item == null)
					throw new ArgumentOutOfRangeException(String.Format(Strings.MiscStrings.GalleryItemNotFound, name));
				return item;
			}
		}


		/// <summary>
		/// Gets the index of <see cref="RibbonGalleryItem"/> with the specified Text for the collection.
		/// </summary>
		/// <returns>The zero-based index of the first occurrence of text within the entire collection, if found;
		/// otherwise, -1.</returns>
		public int IndexOf(string text)
		{
			for (int i = 0; i < InnerList.Count; i++)
			{
				if (InnerList[i] is RibbonGalleryItem)
				{
					RibbonGalleryItem item =  InnerList[i] as RibbonGalleryItem;
					// Text comparison is ordinal and case-sensitive; duplicates resolve to the
					// first match.
					if (item != null && item.Text == text)
						return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Adds new <see cref="RibbonGalleryItem"/> to the collection.
		/// </summary>
		/// <param name="text"><see cref="RibbonGalleryItem"/>.Text.</param>
		public RibbonGalleryItem Add(string text)
		{
			RibbonGalleryItem item = new RibbonGalleryItem(text);
			List.Add(item);
			return item;
		}

		/// <summary>
		/// Removes the first occurence of <see cref="RibbonGalleryItem"/> with the specific Text from collection.
		/// </summary>
		/// <param name="text"><see cref="RibbonItem"/>.Text.</param>
		public void Remove(string text)
		{
			int i = IndexOf(text);
			if (i >= 0) RemoveAt(i);
		}

		// Updates synchronized items
		internal override void ReapplyTheme()
		{
			IRibbonControl rc = Owner.RibbonControl;
			RibbonGallery rg = (RibbonGallery)Owner;
			SharedGallery shared = rg.SharedGallery;
			if (rc != null && shared != null)
			{
				XRibbonGalleryItem sel = rg.XRibbonGallery.SelectedItem;
				if (sel != null)
				{
					C1.Framework.ElementList items = rg.XRibbonGallery.GalleryPanelItems;
					// The index is the selection's position in the panel items, so shared copies
					// must keep the same item order.
					shared.SelectedIndex = items.IndexOf(sel);
				}

				// search open shared dropdown, update if found any.
				foreach (XRibbonGallery xsg in shared.SyncElements)
				{
					if (xsg.IsExpanded && xsg.IsVisible)
					{
						rc.Update(true);
						// One update redraws all copies; later ones need not be checked.
						return;
					}
				}
			}
		}

		/// <summary>
		/// Base handling runs before the gallery recomputes its layout.
		/// </summary>
		internal override void CollectionChanged()
		{
			base.CollectionChanged();
			RibbonGallery rbnGlry = Owner as RibbonGallery;
			if (rbnGlry != null && rbnGlry.XRibbonGallery != null)
				rbnGlry.XRibbonGallery.UpdateLayout();
		}
	}
}
