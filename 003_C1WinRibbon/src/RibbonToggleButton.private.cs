/*
 * Finds which buttons form a toggle button's mutually exclusive group. Each helper walks
 * SyncElements, the elements of the shared item that represent the same logical button in
 * different places. An element takes part only when it has a Parent, and elements owned by the
 * quick access toolbar are passed over where possible. Buttons are matched by SharedItem, so two
 * elements of one logical button count once.
 */
using System;
using System.Collections;

namespace C1.Win.Ribbon
{
	public partial class RibbonToggleButton
	{
		#region XRibbonToggleButton
		internal XRibbonToggleButton XRibbonToggleButton
		{
			get
			{
				return (XRibbonToggleButton)this.XRibbonElement;
			}
		}
		#endregion XRibbonToggleButton

		#region SharedToggleButton
		internal SharedToggleButton SharedToggleButton
		{
			get
			{
				return (SharedToggleButton)this.SharedItem;
			}
		}
		#endregion SharedToggleButton

		#region HostedInToggleGroup
		/// <summary>
		/// True as soon as any attached element's item is owned by a RibbonToggleGroup.
		/// </summary>
		internal bool HostedInToggleGroup
		{
			get
			{
				bool b = false;
				foreach (XRibbonElement xre in this.SharedItem.SyncElements)
					if (xre.Parent != null && xre.RibbonItem.Owner is RibbonToggleGroup)
					{
						b = true;
						break;
					}
				return b;
			}
		}
		#endregion HostedInToggleGroup

		#region GetToggleGroup
		/// <summary>
		/// Only the first attached element with a non-QAT owner decides the result. If that owner
		/// is not a toggle group, the result is null even when a later element sits in one.
		/// </summary>
		internal RibbonToggleGroup GetToggleGroup()
		{
			RibbonToggleGroup group = null;
			foreach (XRibbonElement xre in this.SharedItem.SyncElements)
			{
				IRibbonItem ri = xre.RibbonItem.Owner;
				if (xre.Parent != null && ri != null && !(ri is RibbonQat))
				{
					group = ri as RibbonToggleGroup;
					break;
				}
			}
			return group;
		}
		#endregion GetToggleGroup

		#region GetButtonsInGroup
		internal ArrayList GetButtonsInGroup()
		{
			IRibbonItem ri = null;
			bool bGotRI = false;
			// The first pass looks for an attached, non-QAT placement. The second pass falls back
			// to any element that has an owner, which may be the QAT or a detached one.
			foreach (XRibbonElement xre in this.SharedItem.SyncElements)
			{
				ri = xre.RibbonItem;
				if (xre.Parent != null && ri.Owner != null && !(ri.Owner is RibbonQat))
				{
					bGotRI = true;
					break;
				}
			}
			if (!bGotRI)
			{
				foreach (XRibbonElement xre in this.SharedItem.SyncElements)
				{
					ri = xre.RibbonItem;
					if (ri.Owner != null)
					{
						bGotRI = true;
						break;
					}
				}
			}

			ArrayList result = new ArrayList();
			if (bGotRI)
			{
				IRibbonItem owner = ri.Owner;
				RibbonItemCollectionBase collection;
				RibbonToggleButton rb = (RibbonToggleButton)ri;

				// Searches Items, ExtraItems and RightPaneItems in turn for the collection that
				// actually contains the button. If none contains it, collection stays null and
				// only the button itself is returned.
				collection = owner.GetItems(ItemListType.Items);
				if (collection == null || !collection.Contains(rb))
				{
					collection = owner.GetItems(ItemListType.ExtraItems);
					if (collection == null || !collection.Contains(rb))
					{
						collection = owner.GetItems(ItemListType.RightPaneItems);
						if (collection != null && !collection.Contains(rb))
							collection = null;
					}
				}

				if (collection != null)
				{
					// Inside a toggle group, every toggle button in the group's items is a member,
					// whatever its ToggleGroupName.
					if (owner is RibbonToggleGroup)
					{
						ArrayList items = collection.GetInnerList();
						for (int i = 0; i < items.Count; i++)
						{
							rb = items[i] as RibbonToggleButton;
							if (rb != null && !ContainsButton(result, rb))
								result.Add(rb);
						}
					}
					else
					{
						// For a button on a toolbar, the search widens to the toolbar owner's
						// items. This lets same-named buttons in sibling toolbars form one group.
						if (owner is RibbonToolBar && owner.Owner != null)
							collection = owner.Owner.GetItems(ItemListType.Items);

						String group = rb.SharedToggleButton.ToggleGroupName;
						// An empty ToggleGroupName groups the button with nothing.
						if (group.Length > 0)
						{
							foreach (RibbonItem current in collection)
							{
								rb = current as RibbonToggleButton;
								if (rb != null)
								{
									if (rb.ToggleGroupName == group && !ContainsButton(result, rb))
										result.Add(rb);
								}
								else if (current is RibbonToolBar)
								{
									// Toolbars are searched one level deep for matching buttons.
									IEnumerator i = current.GetItems(ItemListType.Items).GetEnumerator();
									while (i.MoveNext())
									{
										rb = i.Current as RibbonToggleButton;
										if (rb != null && rb.ToggleGroupName == group && !ContainsButton(result, rb))
											result.Add(rb);
									}
								}
							}
						}
					}
				}
			}
			// The list is never empty. An ungrouped button gets [this], so callers can treat a
			// list with a count of 1 as having no peers.
			if (result.Count == 0)
				result.Add(this);
			return result;
		}
		#endregion GetButtonsInGroup

		#region ContainsButton
		/// <summary>
		/// Matching is by SharedItem rather than reference, so one logical button shown in two
		/// places is added once.
		/// </summary>
		private static bool ContainsButton(ArrayList buttonList, RibbonToggleButton b0)
		{
			bool bContains = false;
			foreach (RibbonToggleButton b1 in buttonList)
				if (b1.SharedItem == b0.SharedItem)
				{
					bContains = true;
					break;
				}
			return bContains;
		}
		#endregion ContainsButton
	}
}
