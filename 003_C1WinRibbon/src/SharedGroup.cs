/*
 * Keeps in step the XRibbonGroup elements in SyncGroups, which stand for one logical ribbon group.
 * Shared values live in fields: setters push changed values to every group, and Append copies them
 * onto a group joining the list. Visibility changes are mirrored to the QAT group button or
 * drop-down group button that may host each group, and then trigger a ribbon state update. Icon
 * set changes refresh the ribbon only for groups shown in such buttons. The ribbon control is
 * found through the first group that reports one.
 */
using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Globalization;
using C1.Framework;

namespace C1.Win.Ribbon
{
	internal class SharedGroup
	{
		#region Field block

		#region Private fields

		private string _name = string.Empty;
		private string _text = string.Empty;
		private string _launcherKeyTip = string.Empty;
		private string _groupKeyTip = string.Empty;
		private string _launcherToolTip = string.Empty;
		private string _groupToolTip = string.Empty;		

		/// <summary>
		/// The change handler is attached while SyncGroups is non-empty. It is attached in the
		/// constructor, attached again in Append when the list refills from empty, and dropped in
		/// Remove when the list empties.
		/// </summary>
		private IconSet _iconSet = new IconSet();
		

		private bool _launcherEnabled = true;
		private bool _enabled = true;
		private bool _visible = true;
		private bool _visibleComponent = true;		
		private bool _canBeAddedToQat = true;		

		private object _tag;
		private int _qatHotIndex;
		private bool _hasLauncherButton;

		private bool _trimLongCaption;

		// have to be set because we may need to protect Site or remove item even if not in designer
		private bool _inSiteSet;

		private int _collapseIndex = 0;

		#endregion

		internal event EventHandler DialogLauncherClick;
		internal event EventHandler MouseEnter;
		internal event EventHandler MouseLeave;

		/// <summary>
		/// List order matters, because GetRibbonControl and UpdateVisible act on the first matching
		/// group.
		/// </summary>
		internal List<XRibbonGroup> SyncGroups = new List<XRibbonGroup>();

		#endregion

		#region Constructors & others

		internal SharedGroup(XRibbonGroup firstGroup)
		{
			SyncGroups.Add(firstGroup);
			_iconSet.CollectionChanged += _iconSet_CollectionChanged;
		}

		/// <summary>
		/// The constructor already added the first group and subscribed. A second subscription
		/// happens here only after Remove has emptied the list.
		/// </summary>
		internal void Append(XRibbonGroup newGroup)
		{
			newGroup.Text = _text;
			newGroup.LauncherKeyTip = _launcherKeyTip;
			newGroup.GroupKeyTip = _groupKeyTip;
			newGroup.LauncherToolTip = _launcherToolTip;
			newGroup.GroupToolTip = _groupToolTip;
			newGroup.HasLauncherButton = _hasLauncherButton;
			newGroup.LauncherEnabled = _launcherEnabled;
			newGroup.TrimLongCaption = _trimLongCaption;
			newGroup.Enabled = _enabled;
			newGroup.Visible = _visible;

			SyncGroups.Add(newGroup);

			if (SyncGroups.Count == 1)
				_iconSet.CollectionChanged += _iconSet_CollectionChanged;
		}

		internal void Remove(XRibbonGroup xGroup)
		{
			int index = -1;
			for (int i = 0; i < SyncGroups.Count; i++)
			{
				if (SyncGroups[i] == xGroup)
				{
					index = i;
					break;
				}
			}

			//remove a group from the RibbonQat
			IRibbonItem item = xGroup.RibbonItem;
			// For a group shown on the QAT, the RibbonGroup Site is cleared, and InSiteSet is
			// raised only for the duration of that assignment.
			if (item.Owner is RibbonQatGroupButton)
			{
				_inSiteSet = true;
				((RibbonGroup)item).Site = null;
				_inSiteSet = false;
			}

			SyncGroups.RemoveAt(index);

			if (SyncGroups.Count == 0)
				_iconSet.CollectionChanged -= _iconSet_CollectionChanged;
		}

		internal bool InSiteSet
		{
			get { return _inSiteSet; }
			set { _inSiteSet = value; }
		}
		#endregion

		#region Public properties

		internal string Name
		{
			get { return _name; }
			set { _name = (value != null) ? value : string.Empty; }
		}

		/// <summary>
		/// Does nothing while no ribbon is found or while the ribbon is initializing. Otherwise
		/// every group is marked dirty, and updateLayout picks Update(true, true) over
		/// Update(false).
		/// </summary>
		private void SetDirty(bool updateLayout)
		{
			IRibbonControl ribbon = GetRibbonControl();
			if (ribbon == null || ribbon.Initializing)
				return;
			foreach (XRibbonGroup xGroup in SyncGroups)
				RibbonUtil.SetElementDirty(xGroup);
			if (updateLayout) ribbon.Update(true, true);
			else ribbon.Update(false);
		}

		internal int CollapseIndex
		{
			get { return _collapseIndex; }
			set
			{
				if (_collapseIndex != value)
				{
					_collapseIndex = value;
					foreach (XRibbonGroup g in SyncGroups)
						g.CollapseIndex = value;
				}
			}
		}
		/// <summary>
		/// The group text which is rendered on the Group item.
		/// </summary>
		/// <seealso cref="TrimLongCaption"/>
		internal string Text
		{
			get { return _text; }
			set
			{
				if (_text != value)
				{					
					// Each group gets the new text and then refreshes its tool tips.
					_text = value;
					foreach (XRibbonGroup xGroup in SyncGroups)
					{
						xGroup.Text = value;
						xGroup.UpdateToolTips();
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the key tip that gets shown over the launcher button when Ribbon is in keyboard mode.
		/// </summary>
		internal string LauncherKeyTip
		{
			get { return _launcherKeyTip; }
			set
			{
				// Key tips are stored upper-cased in the current culture, and null becomes empty.
				// The comparison runs on the normalized value, so setting "k" when "K" is stored
				// pushes nothing.
				if (value != null)
					value = value.ToUpper(CultureInfo.CurrentCulture);
				else
					value = string.Empty;
				if (_launcherKeyTip != value)
				{
					_launcherKeyTip = value;
					foreach (XRibbonGroup xGroup in SyncGroups)
						xGroup.LauncherKeyTip = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the key tip that gets shown over the group when Ribbon is in keyboard mode.
		/// </summary>
		internal string GroupKeyTip
		{
			get { return _groupKeyTip; }
			set
			{
				if (value != null)
					value = value.ToUpper(CultureInfo.CurrentCulture);
				else
					value = string.Empty;
				if (_groupKeyTip != value)
				{
					_groupKeyTip = value;
					foreach (XRibbonGroup xGroup in SyncGroups)
						xGroup.GroupKeyTip = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the tool tip that gets shown when mouse is hovered over the launcher button.
		/// </summary>
		internal string LauncherToolTip
		{
			get { return _launcherToolTip; }
			set
			{
				if (_launcherToolTip != value)
				{
					_launcherToolTip = value;
					foreach (XRibbonGroup xGroup in SyncGroups)
						xGroup.LauncherToolTip = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the tool tip that automatically gets shown when group is collapsed.
		/// </summary>
		internal string GroupToolTip
		{
			get { return _groupToolTip; }
			set
			{
				if (_groupToolTip != value)
				{
					_groupToolTip = value;
					foreach (XRibbonGroup xGroup in SyncGroups)
					{
						xGroup.GroupToolTip = value;
						xGroup.UpdateToolTips();
					}
				}
			}
		}

		/// <summary>
		/// Gets an additional data about an item in question.
		/// Setter is available for control persistence needs (see <see cref="IStore.StoreObject"/>), do not use it yourself!
		///  </summary>
		internal object Tag
		{
			get { return _tag; }
			set { _tag = value; }
		}

		internal int QatHotIndex
		{
			get { return _qatHotIndex; }
			set { _qatHotIndex = value; }
		}

		internal bool CanBeAddedToQat
		{
			get { return _canBeAddedToQat; }
			set { _canBeAddedToQat = value; }
		}

		internal IconSet IconSet
		{
			get { return _iconSet; }
		}
		
		private void _iconSet_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			UpdateControls();
		}
		/// <summary>
		/// Asks the ribbon for a layout update only if at least one group is hosted in a QAT group
		/// button or in a drop-down pane owned by a group button. Groups placed directly on a tab
		/// trigger nothing here.
		/// </summary>
		private void UpdateControls()
		{
			bool needLayout = false;
			foreach (XRibbonGroup xGroup in SyncGroups)
				needLayout |= NeedRefresh(xGroup);
			if (needLayout)
			{
				IRibbonControl ribbon = GetRibbonControl();
				if (ribbon != null) ribbon.Update(true);
			}
		}
		private static bool NeedRefresh(XRibbonGroup group)
		{
			if (group.RibbonItem.Owner is RibbonQatGroupButton)
				return true;
			if (group.Parent is XRibbonDropDownPane && ((XRibbonDropDownPane)group.Parent).OwnerDropDown is XRibbonGroupButton)
				return true;
			return false;
		}

		internal bool HasLauncherButton
		{
			get { return _hasLauncherButton; }
			set
			{
				if (_hasLauncherButton != value)
				{
					_hasLauncherButton = value;
					foreach (XRibbonGroup xGroup in SyncGroups)
						xGroup.HasLauncherButton = value;
				}
			}
		}

		internal bool LauncherEnabled
		{
			get { return _launcherEnabled; }
			set
			{
				if (_launcherEnabled != value)
				{
					_launcherEnabled = value;
					foreach (XRibbonGroup xGroup in SyncGroups)
						xGroup.LauncherEnabled = value;
				}
			}
		}

		internal bool TrimLongCaption
		{
			get { return _trimLongCaption; }
			set
			{
				if (_trimLongCaption != value)
				{
					_trimLongCaption = value;
					foreach (XRibbonGroup xGroup in SyncGroups)
						xGroup.TrimLongCaption = value;
				}
			}
		}
		/// <summary>
		/// Gets or sets a value indicating whether the item is enabled.
		/// </summary>
		internal bool Enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled != value)
				{
					_enabled = value;
					foreach (XRibbonGroup group in SyncGroups)
						group.Enabled = value;
				}
			}
		}

		internal bool Visible
		{
			get { return _visible; }
		}

		internal bool HasOwnerWithVisibleParent
		{
			get
			{
				// Starts true, so a list with no group under a RibbonTab reports true. Each
				// group's owner chain is walked up to a RibbonTab. The first tab with a visible
				// parent ends the loop with true; otherwise the last tab found decides. For
				// example, one group on a tab whose parent is hidden plus one group outside any
				// tab gives false.
				bool hasOwnerWithVisibleParent = true;
				foreach (XRibbonGroup group in SyncGroups)
				{
					IRibbonItem owner = group.RibbonItem;
					while (owner != null && !(owner is RibbonTab))
						owner = owner.Owner;

					if (owner != null)
					{
						hasOwnerWithVisibleParent = owner.ParentVisible;
						if (hasOwnerWithVisibleParent)
							break;
					}
				}
				return hasOwnerWithVisibleParent;
			}
		}
		internal bool VisibleComponent
		{
			get { return _visibleComponent; }
			set { _visibleComponent = value; }
		}

		/// <summary>
		/// Stores the flag, then sets it on each group and on whatever hosts that group. The host
		/// is either the QAT group button, whose QAT is asked to recompute item visibility, or the
		/// group button that owns the drop-down pane the group sits in.
		/// </summary>
		internal void UpdateVisible(bool v)
		{
			_visible = v;

			bool needQatVisibilityUpdate = false;
			foreach (XRibbonGroup g in SyncGroups)
			{
				g.Visible = v;
				RibbonQatGroupButton qatGroupButton = g.RibbonItem.Owner as RibbonQatGroupButton;
				if (qatGroupButton != null)
				{
					qatGroupButton.XRibbonQatGroupButton.Visible = v;
					if (qatGroupButton.Parent is RibbonQat)
						needQatVisibilityUpdate |= ((RibbonQat)(qatGroupButton.Parent)).UpdateQatItemsVisibility(false);
				}
				else if (g.Parent is XRibbonDropDownPane)
				{
					XRibbonGroupButton groupButton = ((XRibbonDropDownPane)g.Parent).OwnerDropDown as XRibbonGroupButton;
					if (groupButton != null)
						groupButton.Visible = v;
				}
			}

			C1Ribbon ribbon = GetRibbonControl() as C1Ribbon;
			// Ribbon refreshes are skipped while there is no C1Ribbon or while it is initializing,
			// but the flags above have already been applied.
			if (ribbon == null || ribbon.Initializing)
				return;

			if (needQatVisibilityUpdate)
				ribbon.UpdateState(true);  //update the QAT offset

			// Only the first group owned by a RibbonTab decides. If its tab is the selected one,
			// the ribbon state is updated and the method returns; otherwise the loop stops with no
			// update.
			foreach (XRibbonGroup g in SyncGroups)
			{
				RibbonTab tab = g.RibbonItem.Owner as RibbonTab;
				if (tab != null)
				{
					if (tab != ribbon.SelectedTab)
						break;
					ribbon.UpdateState(false, true);
					return;
				}
			}
		}
		
		#endregion

		#region Public events

		/// <summary>
		/// Returns the event's delegate, which may be null, so code outside the class can raise the
		/// launcher click.
		/// </summary>
		internal EventHandler GetDialogLauncherClickHandler()
		{
			return DialogLauncherClick;
		}

		internal EventHandler GetMouseEnterHandler()
		{
			return MouseEnter;
		}

		internal EventHandler GetMouseLeaveHandler()
		{
			return MouseLeave;
		}

		#endregion
		
		/// <summary>
		/// Returns the first non-null RibbonControl in list order, or null when the list is empty
		/// or no group is attached to a ribbon.
		/// </summary>
		private IRibbonControl GetRibbonControl()
		{
			IRibbonControl ribbon = null;
			for (int i = 0; i < SyncGroups.Count; i++)
			{
				ribbon = SyncGroups[i].RibbonItem.RibbonControl;
				if (ribbon != null)
					break;
			}
			return ribbon;
		}
	}
}
