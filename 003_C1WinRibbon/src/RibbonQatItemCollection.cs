using System.Collections;
using System.ComponentModel;
using System.Diagnostics;

namespace C1.Win.Ribbon
{
	[ListBindable(false)]
	public class RibbonQatItemCollection : RibbonItemCollection
	{
		#region Ctor

		internal RibbonQatItemCollection(IRibbonItem owner, ItemListType listType)
			: base(owner, listType)
		{
			// This collection requires a RibbonQat owner; any other owner throws an invalid cast
			// exception here.
			_qat = (RibbonQat)Owner;
		}

		#endregion

		#region Internal properties

		internal bool LinksLocked { get; set; }

		internal bool IgnoreItemHolder { get; set; }

		#endregion

		#region Private vars

		private RibbonQat _qat;
		private PropertyDescriptor _pdItemsHolder;
		private PropertyDescriptor _pdLinks;
		private RibbonQatLinkCollection _links;
		private ArrayList _clearedItems;
		private bool _prepared;

		#endregion

		#region Public members

		/// <summary>
		/// Determines whether this collection contains the supplied group.
		/// </summary>
		/// <param name="group">The group to find in the collection.</param>
		/// <returns>True if the supplied group was found in this collection, otherwise returns false.</returns>
		public bool Contains(RibbonGroup group)
		{
			return IndexOf(group) >= 0;
		}

		/// <summary>
		/// Returns a value indicating the position of the supplied group in this collection.
		/// </summary>
		/// <param name="group">The group to find in the collection.</param>
		/// <returns>
		/// Returns a zero-based index of the group found in the collection 
		/// or -1 if the group is not in the collection.
		/// </returns>
		public int IndexOf(RibbonGroup group)
		{
			ArrayList list = InnerList;
			int listCount = list.Count;
			for (int index = 0; index < listCount; index++)
			{
				RibbonQatGroupButton qatGroupButton = list[index] as RibbonQatGroupButton;
				// Groups are matched by shared group, so any synced copy of the group finds its
				// button.
				if (qatGroupButton != null && (object)qatGroupButton.InnerGroup.SharedGroup == group.SharedGroup)
				{
					return index;
				}
			}
			return -1;
		}

		/// <summary>
		/// Adds the specified group button to the end of this collection.
		/// </summary>
		/// <param name="group">The group to add.</param>
		/// <returns>The group button that has been added.</returns>
		public RibbonQatGroupButton Add(RibbonGroup group)
		{
			RibbonQatGroupButton groupButton = new RibbonQatGroupButton(group);
			List.Add(groupButton);
			return groupButton;
		}

		/// <summary>
		/// Inserts the specified group button to this collection at the specified position.
		/// </summary>
		/// <param name="index">The zero-based index at which the group button should be inserted. </param>
		/// <param name="group">The group to insert.</param>
		public void Insert(int index, RibbonGroup group)
		{
			List.Insert(index, new RibbonQatGroupButton(group));
		}

		/// <summary>
		/// Removes the group button of the specified group from this collection.
		/// </summary>
		/// <param name="group">The group which button to remove.</param>
		public void Remove(RibbonGroup group)
		{
			int index = IndexOf(group);
			if (index >= 0)
			{
				RemoveAt(index);
			}
		}

		#endregion

		#region Internal methods

		internal void ClearWithNoChanges()
		{
			// Suppresses link sync and item-holder bookkeeping so that the links and holder keep
			// their state. Both flags are restored afterwards.
			bool oldLinksUnlocked = LinksLocked;
			bool oldIgnoreItemHolder = IgnoreItemHolder;
			LinksLocked = true;
			IgnoreItemHolder = true;
			ClearAndDisposeItemsDirect();
			LinksLocked = oldLinksUnlocked;
			IgnoreItemHolder = oldIgnoreItemHolder;
		}

		#endregion

		#region Protected and Internal members

		internal override void ReapplyTheme()
		{
			if (ListType == ItemListType.Items)
			{
				// ... move these items from the ItemsHolder to ItemLinks if required
				// and try to resore the order they had in Items
				_qat.UpdateQatItemsVisibility(false);
			}
			base.ReapplyTheme();
		}

		internal override void SetRibbonControl(IRibbonControl ribbonControl)
		{
			// SetRibbonControl must run before InsertItem or RemoveItem, which use _links and
			// these property descriptors.
			_pdItemsHolder = TypeDescriptor.GetProperties(ribbonControl)["QatItemsHolder"];
			if (ListType == ItemListType.Items)
			{
				_pdLinks = TypeDescriptor.GetProperties(_qat)["ItemLinks"];
				_links = _qat.ItemLinks;
			}
			else
			{
				// A QAT collection holds only Items or ExtraItems; every list type other than
				// Items uses the hot links.
				Debug.Assert(ListType == ItemListType.ExtraItems);
				_pdLinks = TypeDescriptor.GetProperties(_qat)["HotItemLinks"];
				_links = _qat.HotItemLinks;
			}
			base.SetRibbonControl(ribbonControl);
		}

		internal override object PrepareNewItem(object value)
		{
			if (value is RibbonQatGroupButton)
			{
				return value;
			}
			RibbonItem item = (RibbonItem)value;
			// PN108: for the initializing qat clones the value since it is already set
			if (((IRibbonItem)_qat).Initializing || ((IRibbonItem)item).Owner != null)
			{
				return item.Clone();
			}
			// An item that exists only here is first parked in QatItemsHolder so it keeps a
			// non-QAT sync copy; the QAT then stores a clone of it.
			if (!IgnoreItemHolder && item.SharedItem.SyncElements.Count == 1)
			{
				IRibbonClientDesigner clientDesigner = ((IRibbonControl)_qat.Ribbon).ClientDesigner;
				if (clientDesigner == null)
				{
					_qat.Ribbon.QatItemsHolder.Add(item);
				}
				else if (!clientDesigner.UndoInProgress)
				{
					// Returning null makes the caller abort the add when the designer refuses the
					// change.
					if (!clientDesigner.Changing(_qat.Ribbon, _pdItemsHolder))
					{
						return null;
					}
					_qat.Ribbon.QatItemsHolder.Add(item);
					clientDesigner.Changed(_qat.Ribbon, _pdItemsHolder);
				}
				item = item.Clone();
			}

			return item;
		}

		internal override void PrepareForChanges()
		{
			if (ListType == ItemListType.Items)
			{
				C1Ribbon ribbon = _qat.Ribbon;
				if (ribbon != null && !ribbon.Initializing && ribbon.IsRibbonElementCreated())
				{
					// hide shevron
					ribbon.XRibbon.HideShevron();
					// mimic avoiding the qat updating on every item collection change
					ribbon.BeginUpdate();
					_prepared = true;
				}
			}
		}

		internal override void UnprepareAfterChanges()
		{
			if (_prepared)
			{
				_prepared = false;
				_qat.Ribbon.EndUpdate();
			}
		}

		internal override void RemoveItemFromQat(RibbonItem item)
		{
			// does nothing since it is already a Qat
		}

		internal override void InsertItem(int index, RibbonItem item)
		{
			// LinksLocked is set when the change comes from the link collection, which prevents a
			// link being inserted back into it.
			if (!LinksLocked)
			{
				Component comp = null;
				// The link points at the original outside the QAT: the group for a group button,
				// or otherwise the first synced copy whose owner is not the QAT. comp may stay
				// null.
				if (item is RibbonQatGroupButton)
				{
					// find the group in linked (non qat) sharegroups
					foreach (XRibbonGroup xgroup in ((RibbonQatGroupButton)item).InnerGroup.SharedGroup.SyncGroups)
					{
						IRibbonItem downRibbonItem = xgroup.RibbonItem.Owner;
						if (downRibbonItem != null && !(downRibbonItem is RibbonQatGroupButton))
						{
							comp = (Component)xgroup.RibbonItem;
							break;
						}
					}
				}
				else
				{
					foreach (XRibbonElement syncElement in item.SharedItem.SyncElements)
					{
						IRibbonItem parent = syncElement.RibbonItem.Owner;
						if (parent != null && !(parent is RibbonQat))
						{
							comp = (Component)syncElement.RibbonItem;
							break;
						}
					}
				}
				IRibbonClientDesigner clientDesigner = null;
				if (_qat.RibbonControl != null)
				{
					clientDesigner = _qat.RibbonControl.ClientDesigner;
				}
				bool oldItemsLocked = _links.ItemsLocked;
				// ItemsLocked stops the link collection from mirroring this insert back into the
				// items.
				_links.ItemsLocked = true;
				if (clientDesigner == null)
				{
					_links.Insert(index, comp);
				}
				else
				{
					if (!clientDesigner.Changing(_qat, _pdLinks))
					{
						// If the designer refuses, the new QAT item is disposed, but it stays in
						// the item list, which now holds one entry more than the links.
						item.Dispose();
						_links.ItemsLocked = oldItemsLocked;
						return;
					}
					_links.Insert(index, comp);
					clientDesigner.Changed(_qat, _pdLinks);
				}
				_links.ItemsLocked = oldItemsLocked;
				_qat.RaiseItemsChanged(new QatItemsChangedEventArgs(QatItemAction.ItemAdded, comp));
			}
		}

		internal override void RemoveItem(int index, RibbonItem item)
		{
			IRibbonClientDesigner clientDesigner = null;
			if (_qat.RibbonControl != null)
			{
				clientDesigner = _qat.RibbonControl.ClientDesigner;
			}

			if (!LinksLocked)
			{
				bool oldItemsLocked = _links.ItemsLocked;
				_links.ItemsLocked = true;
				if (clientDesigner == null)
				{
					_links.RemoveAt(index);
				}
				else
				{
					if (!clientDesigner.Changing(_qat, _pdLinks))
					{
						_links.ItemsLocked = oldItemsLocked;
						return;
					}
					_links.RemoveAt(index);
					clientDesigner.Changed(_qat, _pdLinks);
				}
				_links.ItemsLocked = oldItemsLocked;
				Component comp = null;
				if (item is RibbonQatGroupButton)
				{
					// find the group in linked (non qat) sharegroups
					foreach (XRibbonGroup xgroup in ((RibbonQatGroupButton)item).InnerGroup.SharedGroup.SyncGroups)
					{
						IRibbonItem downRibbonItem = xgroup.RibbonItem.Owner;
						if (downRibbonItem != null && !(downRibbonItem is RibbonQatGroupButton))
						{
							comp = (Component)xgroup.RibbonItem;
							break;
						}
					}
				}
				else
				{
					foreach (XRibbonElement syncElement in item.SharedItem.SyncElements)
					{
						IRibbonItem parent = syncElement.RibbonItem.Owner;
						if (parent != null && !(parent is RibbonQat))
						{
							comp = (Component)syncElement.RibbonItem;
							break;
						}
					}
				}
				if (comp != null)
				{
					_qat.RaiseItemsChanged(new QatItemsChangedEventArgs(QatItemAction.ItemRemoved, comp));
				}
			}

			// check whether item's QAT clone is still owned by regular Ribbon
			if (!IgnoreItemHolder && !(item is RibbonQatGroupButton))
			{
				bool ownedByRibbon = false;
				RibbonItem holderGroup = null;
				foreach (XRibbonElement syncElement in item.SharedItem.SyncElements)
				{
					IRibbonItem syncRibbonItem = syncElement.RibbonItem;
					if ((object)syncRibbonItem != item)
					{
						if ((object)syncRibbonItem.Owner == _qat.RibbonControl)
						{
							holderGroup = (RibbonItem)syncRibbonItem;
						}
						else
						{
							ownedByRibbon = true;
							break;
						}
					}
				}
				if (!ownedByRibbon && holderGroup != null)
				{
					RibbonItemCollection qatHolder = _qat.Ribbon.QatItemsHolder;
					if (clientDesigner == null)
					{
						// HoldQatItems prevents the holder's removal from removing the QAT copy
						// again.
						qatHolder.HoldQatItems = true;
						qatHolder.Remove(holderGroup);
						qatHolder.HoldQatItems = false;
					}
					else
					{
						if (!clientDesigner.Changing(_qat.Ribbon, _pdItemsHolder))
						{
							return;
						}
						qatHolder.HoldQatItems = true;
						qatHolder.Remove(holderGroup);
						qatHolder.HoldQatItems = false;
						clientDesigner.Changed(_qat.Ribbon, _pdItemsHolder);
					}
					holderGroup.Dispose();
				}
			}
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			// QAT items are always clones or group buttons, so they are disposed once they are
			// removed.
			base.OnRemoveComplete(index, value);
			((RibbonItem)value).Dispose();
		}

		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			base.OnSetComplete(index, oldValue, newValue);
			// The old item is not disposed when the same instance is set again.
			if (oldValue != newValue)
			{
				((RibbonItem)oldValue).Dispose();
			}
		}

		protected override void OnClear()
		{
			if (InnerList.Count > 0)
			{
				// The items are kept until OnClearComplete so they are disposed only after the
				// list is empty. When the links are locked they are detached first.
				_clearedItems = (ArrayList)InnerList.Clone();
				if (LinksLocked)
				{
					int clearedCount = _clearedItems.Count;
					for (int index = 0; index < clearedCount; index++)
					{
						((RibbonItem)_clearedItems[index]).Detach();
					}
				}
			}
			base.OnClear();
		}

		protected override void OnClearComplete()
		{
			base.OnClearComplete();
			if (_clearedItems != null)
			{
				ArrayList cleared = _clearedItems;
				_clearedItems = null;
				int clearedCount = cleared.Count;
				for (int index = 0; index < clearedCount; index++)
				{
					((RibbonItem)cleared[index]).Dispose();
				}
			}
		}

		/// <summary>
		/// Only the QAT clones should be sited, not the regular ribbon items, so nothing is sited
		/// here.
		/// </summary>
		internal override void SiteItem(RibbonItem item)
		{
			// PN080, PN078: we should to site qat clones, not the regular ribbon ones
		}

		#endregion
	}
}
