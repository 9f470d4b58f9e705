/*
 * Holds one set of item values for the XRibbonElement instances in SyncElements and keeps those
 * elements alike. Setters push changed values to all elements. Append, which the constructor also
 * uses for the first element, copies every stored value onto a joining element. Subclasses
 * override Append and Remove to add their own values. Icon set changes and visibility changes end
 * in ribbon updates, made through the first element that reports a ribbon control.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Collections.Generic;
using C1.Framework;

namespace C1.Win.Ribbon
{
	internal class SharedItem
	{
		#region Field block


		private SupportedGroupSizing _supportedGroupSizing;
		private TextImageRelation _textImageRelation;

		private bool _flipImageRtl;
		private bool _allowImageScaling = true;

		private string _name = string.Empty;
		private string _description = string.Empty;
		private string _toolTip = string.Empty;

		private readonly IconSet _iconSet = new IconSet();

		private bool _enabled = true;
		#endregion

		internal event EventHandler MouseEnter;
		internal event EventHandler MouseLeave;

		/// <summary>
		/// Every setter keeps this list in step, and the icon set handler stays attached while the
		/// list is non-empty.
		/// </summary>
		internal List<XRibbonElement> SyncElements = new List<XRibbonElement>();

		#region Constructors & others

		/// <summary>
		/// Append is virtual, so a subclass override runs here before the subclass constructor
		/// body.
		/// </summary>
		internal SharedItem(XRibbonElement firstElement)
		{
			Append(firstElement);
		}

		#region Internal properties

		internal bool CanBeAddedToQat { get; set; } = true;

		/// <summary>
		/// Changed only by UpdateVisible. Append copies it to each new element's ElementVisible.
		/// </summary>
		internal bool Visible { get; private set; } = true;

		internal bool VisibleComponent { get; set; } = true;

		#endregion

		#endregion

		internal EventHandler GetMouseEnterHandler()
		{
			return MouseEnter;
		}

		internal EventHandler GetMouseLeaveHandler()
		{
			return MouseLeave;
		}

		#region Internal properties

		internal bool InSiteSet { get; set; }

		#endregion

		#region Public properties

		internal string Name
		{
			get { return _name; }
			set { _name = (value != null) ? value : string.Empty; }
		}

		internal string Description
		{
			get { return _description; }
			set
			{
				// Null is stored as empty text, as in ToolTip.
				if (value == null) value = string.Empty;
				if (_description != value)
				{
					_description = value;
					foreach (XRibbonElement element in SyncElements)
						element.Description = value;
				}
			}
		}

		/// <summary>
		/// Returns or sets a tool tip that automatically gets shown when mouse is hovered over the item.
		/// </summary>
		internal string ToolTip
		{
			get { return _toolTip; }
			set
			{
				if (value == null) value = string.Empty;
				if (_toolTip != value)
				{
					_toolTip = value;
					foreach (XRibbonElement element in SyncElements)
					{
						element.LabelInToolTip = false;
						element.ToolTip = value;
					}
				}
			}
		}

		internal bool FlipImageRtl
		{
			get { return _flipImageRtl; }
			set
			{
				if (_flipImageRtl != value)
				{
					_flipImageRtl = value;
					foreach (XRibbonElement element in SyncElements)
						element.FlipImageRtl = value;
				}
			}
		}

		internal bool AllowImageScaling
		{
			get { return _allowImageScaling; }
			set
			{
				if (_allowImageScaling != value)
				{
					_allowImageScaling = value;
					foreach (XRibbonElement element in SyncElements)
						element.AllowImageScaling = value;
				}
			}
		}

		internal TextImageRelation TextImageRelation
		{
			get { return _textImageRelation; }
			set
			{
				if (_textImageRelation != value)
				{
					_textImageRelation = value;
					foreach (XRibbonElement element in SyncElements)
						element.TextImageRelation = value;
				}
			}
		}

		internal SupportedGroupSizing SupportedGroupSizing
		{
			get { return _supportedGroupSizing; }
			set
			{
				if (_supportedGroupSizing != value)
				{
					_supportedGroupSizing = value;
					foreach (XRibbonElement element in SyncElements)
						element.SupportedGroupSizing = value;
				}
			}
		}

		/// <summary>
		/// Gets an additional data about an item in question.
		/// Setter is available for control persistence needs (see <see cref="IStore.StoreObject"/>), do not use it yourself!
		/// </summary>
		internal object Tag { get; set; }

		internal int QatHotIndex { get; set; }

		#endregion


		#region Public Properties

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
					foreach (XRibbonElement element in SyncElements)
						element.Enabled = value;
				}
			}
		}

		internal bool HasOwnerWithVisibleParent
		{
			get
			{
				// Starts true, and elements whose owner chain reaches a RibbonQat are ignored. For
				// the other owned elements, the owner's ParentVisible decides, and the first true
				// ends the loop. The result is therefore false only when at least one such element
				// exists and every one of them has ParentVisible false.
				bool hasOwnerWithVisibleParent = true;
				foreach (XRibbonElement element in SyncElements)
				{
					IRibbonItem owner = element.RibbonItem.Owner;
					if (owner != null)
					{
						bool parentVisible = owner.ParentVisible;
						while (owner != null && !(owner is RibbonQat))
							owner = owner.Owner;

						if (owner == null)
						{
							hasOwnerWithVisibleParent = parentVisible;
							if (parentVisible)
								break;
						}
					}
				}
				return hasOwnerWithVisibleParent;
			}
		}

		internal IconSet IconSet
		{
			get { return _iconSet; }
		}
		
		#endregion

		private void _iconSet_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			UpdateControls();
		}

		/// <summary>
		/// Returns at once when there is no ribbon. When the ribbon's updating is suppressed, it
		/// requests a full Update(true, true). Otherwise it scans the visible elements outside the
		/// QAT items holder. Elements in a drop-down form have their pane theme reapplied, and the
		/// first element not in a drop-down triggers one ribbon update and ends the scan.
		/// </summary>
		protected void UpdateControls()
		{
			IRibbonControl ribbon = GetRibbonControl();
			if (ribbon == null)
				return;

			if (ribbon.UpdatingSuppressed)
			{
				ribbon.Update(true, true);
				return;
			}

			foreach (XRibbonElement element in SyncElements)
			{
				if (element.IsVisible && !element.IsHostedInQatItemsHolder)
				{
					BasePopupForm form = element.HostDropDownForm;
					if (form != null)
						form.OwnerDropDown.DropDownPane.ReapplyTheme();
					else
					{
						ribbon.Update(true, element.IsHotedInSelectedTab);
						return;
					}
				}
			}
		}

		/// <summary>
		/// Stored values are copied before the element joins the list. The icon set handler is
		/// attached when the list goes from empty to one element.
		/// </summary>
		internal virtual void Append(XRibbonElement newElement)
		{
			newElement.SupportedGroupSizing = _supportedGroupSizing;
			newElement.Description = _description;
			newElement.ToolTip = _toolTip;
			newElement.TextImageRelation = _textImageRelation;
			newElement.Enabled = _enabled;
			newElement.ElementVisible = Visible;
			newElement.FlipImageRtl = _flipImageRtl;
			newElement.AllowImageScaling = _allowImageScaling;
			
			SyncElements.Add(newElement);

			if (SyncElements.Count == 1)
				_iconSet.CollectionChanged += _iconSet_CollectionChanged;
		}

		internal virtual void Remove(XRibbonElement element)
		{
			int index = -1;
			for (int i = 0; i < SyncElements.Count; i++)
			{
				if (SyncElements[i] == element)
				{
					index = i;
					break;
				}
			}

			//remove an element from the RibbonQat
			bool hasRibbonQat = false;
			// Walks up the chain from the owner. The element counts as being on the QAT if any
			// ancestor is the QAT or a QAT group button.
			for (IRibbonItem item = element.RibbonItem.Owner; item != null; item = item.Owner)
			{
				if (item is RibbonQat || item is RibbonQatGroupButton)
				{
					hasRibbonQat = true;
					break;
				}
			}
			if (hasRibbonQat)
			{
				InSiteSet = true;
				((RibbonItem)element.RibbonItem).Site = null;//because there is a protection from it
				InSiteSet = false;
			}

			SyncElements.RemoveAt(index);

			if (SyncElements.Count == 0)
				_iconSet.CollectionChanged -= _iconSet_CollectionChanged;
		}

		/// <summary>
		/// After each element's ElementVisible is set, a QAT owner recomputes its item visibility.
		/// If any QAT reports true, the ribbon gets Update(true).
		/// </summary>
		internal void UpdateVisible(bool v)
		{
			Visible = v;

			bool needQatVisibilityUpdate = false;
			foreach (XRibbonElement element in SyncElements)
			{
				element.ElementVisible = v;
				if (element.RibbonItem.Owner is RibbonQat)
					needQatVisibilityUpdate |= ((RibbonQat)(element.RibbonItem.Owner)).UpdateQatItemsVisibility(false);
			}

			if (needQatVisibilityUpdate)
			{
				IRibbonControl ribbon = GetRibbonControl();
				if (ribbon != null)
					ribbon.Update(true);
			}
		}

		/// <summary>
		/// Returns the first non-null RibbonControl in list order, or null when none is found.
		/// </summary>
		private IRibbonControl GetRibbonControl()
		{
			IRibbonControl ribbon = null;
			for (int i = 0; i < SyncElements.Count; i++)
			{
				ribbon = SyncElements[i].RibbonItem.RibbonControl;
				if (ribbon != null)
					break;
			}
			return ribbon;
		}
	}
}
