using System;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel;
using C1.Win.Ribbon.Localization;
using StringsManager = C1.Win.Localization.StringsManager;
using System.Xml;
using C1.Framework;

namespace C1.Win.Ribbon
{
	#region RibbonQat

	/// <summary>
	/// Represents the Ribbon's quick access toolbar.
	/// </summary>
	public class RibbonQat : RibbonItemContainer
	{
		#region ctors

		RibbonQatItemCollection _menuItems;
		RibbonQatLinkCollection _itemLinks, _hotItemLinks;
		bool _zeroQatWidth = false;

		/// <summary>
		/// Constructs a RibbonQat instance.
		/// </summary>
		public RibbonQat()
			: base()
		{ }

		#endregion

		#region ** containment

		internal override void CreateElement()
		{
			XRibbonElement = new XRibbonQat(this);
		}

		internal override void CreateCollections()
		{
			_itemLinks = new RibbonQatLinkCollection(this, ItemListType.Items);
			_hotItemLinks = new RibbonQatLinkCollection(this, ItemListType.ExtraItems);
			_items = new RibbonQatItemCollection(this, ItemListType.Items);
			_menuItems = new RibbonQatItemCollection(this, ItemListType.ExtraItems);
		}

		internal override void ClearCollections()
		{
			_itemLinks.ClearDirect();
			_hotItemLinks.ClearDirect();
			((RibbonQatItemCollection)_items).ClearWithNoChanges();
			_menuItems.ClearWithNoChanges();
		}

		internal override void ClearCollectionsOnDesignSurface(IRibbonClientDesigner cd)
		{
			//do nothing
		}

		internal override void CopyItemsFrom(RibbonItem sourceItem)
		{
			//do nothing
		}

		internal override RibbonItemTypeCode GetRibbonItemTypeCode()
		{
			return RibbonItemTypeCode.Qat;
		}

		internal override RibbonItemCollectionBase GetItems(ItemListType listType)
		{
			switch (listType)
			{
				case ItemListType.Items:
					return _items;
				case ItemListType.ExtraItems:
					return _menuItems;
			}
			return null;
		}

		internal override Type[] GetEditorNewItemTypes(ItemListType listType)
		{
			if (listType == ItemListType.Items)
				return new Type[]
				{
					typeof(RibbonButton),
					typeof(RibbonCheckBox),
					typeof(RibbonColorPicker),
					typeof(RibbonComboBox),
					typeof(RibbonDatePicker),
					typeof(RibbonFontComboBox),
					typeof(RibbonGallery),
					typeof(RibbonMenu),
					typeof(RibbonNumericBox),
					typeof(RibbonSeparator),
					typeof(RibbonSplitButton),
					typeof(RibbonTimePicker),
					typeof(RibbonToggleButton)
				};
			if (listType == ItemListType.ExtraItems)
				return new Type[]
				{
					typeof(RibbonButton),
					typeof(RibbonCheckBox),
					typeof(RibbonColorPicker),
					typeof(RibbonComboBox),
					typeof(RibbonDatePicker),
					typeof(RibbonFontComboBox),
					typeof(RibbonGallery),
					typeof(RibbonMenu),
					typeof(RibbonNumericBox),
					typeof(RibbonSplitButton),
					typeof(RibbonTimePicker),
					typeof(RibbonToggleButton)
				};

			return null;
		}

		internal override bool IsValidItem(IRibbonItem item, ItemListType listType)
		{
			if (listType == ItemListType.Items || listType == ItemListType.ExtraItems)
			{
				var typeCode = item.TypeCode;
				if (typeCode == RibbonItemTypeCode.Button
					|| typeCode == RibbonItemTypeCode.CheckBox
					|| typeCode == RibbonItemTypeCode.ColorPicker
					|| typeCode == RibbonItemTypeCode.ComboBox
					|| typeCode == RibbonItemTypeCode.DatePicker
					|| typeCode == RibbonItemTypeCode.FontComboBox
					|| typeCode == RibbonItemTypeCode.Gallery
					|| typeCode == RibbonItemTypeCode.Menu
					|| typeCode == RibbonItemTypeCode.NumericBox
					|| typeCode == RibbonItemTypeCode.QatGroupButton
					|| (typeCode == RibbonItemTypeCode.Separator && listType == ItemListType.Items)
					|| typeCode == RibbonItemTypeCode.SplitButton
					|| typeCode == RibbonItemTypeCode.TimePicker
					|| typeCode == RibbonItemTypeCode.ToggleButton
					|| typeCode == RibbonItemTypeCode.Group)
				{
					return true;
				}
			}
			return false;
		}

		#endregion

		#region ** persistance

		internal override void Load(XmlNode node, IRibbonControl rc)
		{
			Name = XmlUtil.Read(node, "id", String.Empty);
#if (!AVALONIA && !XAMARIN)
			ToolTip = XmlUtil.Read(node, "toolTip", Strings.RibbonCustomization.CustomizeQat);
#endif
			MenuVisible = XmlUtil.Read(node, "menuVisible", true);
			Visible = XmlUtil.Read(node, "visible", true);
			Enabled = XmlUtil.Read(node, "enabled", true);
			BelowRibbon = XmlUtil.Read(node, "belowRibbon", false);
			ShowBelowItem = XmlUtil.Read(node, "showBelowItem", true);
			ShowMinimizeItem = XmlUtil.Read(node, "showMinimizeItem", true);
		}

		internal override void Save(XmlWriter writer)
		{
			writer.WriteStartElement("qat");

			XmlUtil.Write(writer, "id", Name, String.Empty);
#if (!AVALONIA && !XAMARIN)
			if (ShouldSerializeToolTip())
				writer.WriteAttributeString("toolTip", ToolTip);
#endif
			XmlUtil.Write(writer, "menuVisible", MenuVisible, true);
			XmlUtil.Write(writer, "visible", Visible, true);
			XmlUtil.Write(writer, "enabled", Enabled, true);
			XmlUtil.Write(writer, "belowRibbon", BelowRibbon, false);
			XmlUtil.Write(writer, "showBelowItem", ShowBelowItem, true);
			XmlUtil.Write(writer, "showMinimizeItem", ShowMinimizeItem, true);

			writer.WriteEndElement();
		}

		internal void UpdateLoadedItems()
		{
			//sort links before adding to collections
			_itemLinks.Sort(new ItemLinksComparer());
			_hotItemLinks.Sort(new HotItemLinksComparer());

			//add items and groups to collections without links adding
			Items.LinksLocked = true;
			foreach (var item in _itemLinks)
			{
				RibbonItem ritem;
				RibbonGroup rgroup;
				ritem = item as RibbonItem;
				if (ritem != null)
				{
					_items.Add(ritem);
					ritem.SharedItem.QatHotIndex = 0;
				}
				else
				{
					rgroup = item as RibbonGroup;
					((RibbonQatItemCollection)_items).Add(rgroup);
					rgroup.SharedGroup.QatHotIndex = 0;
				}
			}
			Items.LinksLocked = false;

			//add menu items and groups to collection without links adding
			MenuItems.LinksLocked = true;
			foreach (var item in _hotItemLinks)
			{
				RibbonItem ritem;
				RibbonGroup rgroup;
				ritem = item as RibbonItem;
				if (ritem != null)
				{
					_menuItems.Add(ritem);
					ritem.SharedItem.QatHotIndex = 0;
				}
				else
				{
					rgroup = item as RibbonGroup;
					_menuItems.Add(rgroup);
					rgroup.SharedGroup.QatHotIndex = 0;
				}
			}
			MenuItems.LinksLocked = false;

			RaiseItemsChanged(new QatItemsChangedEventArgs(QatItemAction.Reset, null));
		}

		#endregion

		#region Items

		/// <summary>
		/// Gets the collection of items in the QAT.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonQat.Items", "Gets the collection of items in the QAT.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public RibbonQatItemCollection Items
		{
			get
			{
				return (RibbonQatItemCollection)_items;
			}
		}

		// used by serializer
		protected bool ShouldSerializeItems()
		{
			return _items.Count > 0;
		}

		#endregion

		#region MenuItems

		/// <summary>
		/// Gets the collection of items in the QAT menu.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonQat.MenuItems", "Gets the collection of items in the QAT menu.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public RibbonQatItemCollection MenuItems
		{
			get
			{
				return _menuItems;
			}
		}

		// used by serializer
		protected bool ShouldSerializeMenuItems()
		{
			return _menuItems.Count > 0;
		}

		#endregion

		#region ItemLinks

		/// <summary>
		/// Gets the collection of RibbonItems that are linked to quick access toolbar.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public RibbonQatLinkCollection ItemLinks
		{
			get
			{
				return _itemLinks;
			}
		}

		#endregion

		#region HotItemLinks

		/// <summary>
		/// Gets the collection of RibbonItems that are used inside QAT menu when QAT is collapsed.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public RibbonQatLinkCollection HotItemLinks
		{
			get
			{
				return _hotItemLinks;
			}
		}

		#endregion

		#region BelowRibbon

		/// <summary>
		/// Specifies whether the Quick Access Toolbar (QAT) will appear below the Ribbon.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonQat.BelowRibbon", "Specifies whether the Quick Access Toolbar (QAT) will appear below the Ribbon.")]
		[DefaultValue(false)]
		public bool BelowRibbon
		{
			get
			{
				return XRibbonQat.BelowRibbon;
			}
			set
			{
				XRibbonQat.SetBelowRibbon(value);
				if (!Initializing)
					Ribbon.ResetGlyphs();
			}
		}

		#endregion

		#region ShowBelowItem

		/// <summary>
		/// Gets or sets whether the 'Show Below the Ribbon' QAT menu item is visible.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonQat.ShowBelowItem", "Gets or sets whether the 'Show Below the Ribbon' QAT menu item is visible.")]
		[DefaultValue(true)]
		public bool ShowBelowItem
		{
			get;
			set;
		} = true;

		#endregion

		#region ShowMinimizeItem

		/// <summary>
		/// Gets or sets whether the 'Minimize the Ribbon' QAT menu item is visible.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonQat.ShowMinimizeItem", "Gets or sets whether the 'Minimize the Ribbon' QAT menu item is visible.")]
		[DefaultValue(true)]
		public bool ShowMinimizeItem
		{
			get;
			set;
		} = true;

		#endregion

		#region ToolTip

		private string _deferredToolTip = Strings.RibbonCustomization.CustomizeQat;

		/// <summary>
		/// Gets or sets the ToolTip string for the 'Customize QAT' drop-down button.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonQat.ToolTip", "Gets or sets the ToolTip string for the 'Customize QAT' drop-down button.")]
		[Localizable(true)]
		public override string ToolTip
		{
			get
			{
				return _deferredToolTip;
			}
			set
			{
				if (value == null)
					value = string.Empty;

				_deferredToolTip = value;

				C1Ribbon ribbon = Ribbon;
				if (ribbon != null && ribbon.IsRibbonElementCreated())
					ribbon.XRibbon.QatDropDown.ToolTip = value;
			}
		}

		// used by serializer
		protected bool ShouldSerializeToolTip()
		{
			string definedValue = Strings.RibbonCustomization.CustomizeQat;
			if (definedValue != ToolTip)
			{
				// check the original resource value
				StringsManager.SkipUserResources = true;
				try
				{
					definedValue = Strings.RibbonCustomization.CustomizeQat;
				}
				finally
				{
					StringsManager.SkipUserResources = false;
				}
				if (definedValue != ToolTip)
					return true;
			}
			return false;
		}

		// used by serializer
		protected void ResetToolTip()
		{
			ToolTip = Strings.RibbonCustomization.CustomizeQat;
		}

		#endregion

		#region MenuVisible

		private bool _deferredMenuVisible = true;

		/// <summary>
		/// Gets or sets whether the 'Customize QAT' drop-down button is visible.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonQat.MenuVisible", "Gets or sets whether the 'Customize QAT' drop-down button is visible.")]
		[DefaultValue(true)]
		public bool MenuVisible
		{
			get
			{
				return _deferredMenuVisible;
			}
			set
			{
				_deferredMenuVisible = value;

				C1Ribbon ribbon = Ribbon;
				if (ribbon != null && ribbon.IsRibbonElementCreated())
					ribbon.XRibbon.QatMenuVisible = value;
			}
		}

		#endregion

		#region Visible

		private bool _deferredVisible = true;

		/// <summary>
		/// Gets or sets whether RibbonQat is visible.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonQat.Visible", "Gets or sets whether RibbonQat is visible.")]
		public override bool Visible
		{
			get
			{
				return _deferredVisible;
			}
			set
			{
				_deferredVisible = value;

				C1Ribbon ribbon = Ribbon;
				if (ribbon != null && ribbon.IsRibbonElementCreated())
					ribbon.XRibbon.QatVisible = value;
			}
		}

		#endregion

		#region Enabled

		private bool _deferredEnabled = true;

		/// <summary>
		/// Gets or sets whether RibbonQat is enabled.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonQat.Enabled", "Gets or sets whether RibbonQat is enabled.")]
		public override bool Enabled
		{
			get
			{
				return _deferredEnabled;
			}
			set
			{
				_deferredEnabled = value;

				C1Ribbon ribbon = Ribbon;
				if (ribbon != null && ribbon.IsRibbonElementCreated())
					ribbon.XRibbon.QatEnabled = value;
			}
		}

		#endregion

		#region ItemsChanged

		/// <summary>
		/// Occurs whenever a RibbonItem or RibbonGroup is added or removed to/from the Items collection.
		/// </summary>
		[C1Category("Items")]
		[C1Description("RibbonQat.ItemsChanged", "Occurs whenever a RibbonItem or RibbonGroup is added or removed to/from the Items collection.")]
		public event EventHandler<QatItemsChangedEventArgs> ItemsChanged;

		/// <summary>
		/// Raise the ItemsChanged event with specified EventArgs.
		/// </summary>
		/// <param name="e">EventArgs instance for event.</param>
		protected virtual void OnItemsChanged(QatItemsChangedEventArgs e)
		{
			ItemsChanged?.Invoke(this, e);
		}

		internal void RaiseItemsChanged(QatItemsChangedEventArgs e)
		{
			if (!IsDisposed)
			{
				OnItemsChanged(e);
				RaiseRibbonEvent(RibbonEventType.QatItemsChanged);
			}
		}

		#endregion

		#region PositionChanged

		/// <summary>
		/// Occurs whenever the BelowRibbon property is changed.
		/// </summary>
		[C1Category("PropertyChanged", "Property Changed")]
		[C1Description("RibbonQat.PositionChanged", "Occurs whenever the BelowRibbon property is changed.")]
		public event EventHandler PositionChanged;

		/// <summary>
		/// Raise the PositionChanged event with specified EventArgs.
		/// </summary>
		/// <param name="e">EventArgs instance for event.</param>
		protected virtual void OnPositionChanged(EventArgs e)
		{
			PositionChanged?.Invoke(this, e);
		}

		internal void RaisePositionChanged()
		{
			if (!IsDisposed)
			{
				OnPositionChanged(EventArgs.Empty);
				RaiseRibbonEvent(RibbonEventType.QatPositionChanged);
			}
		}

		#endregion

		#region private

		internal XRibbonQat XRibbonQat
		{
			get
			{
				return (XRibbonQat)XRibbonElement;
			}
		}

		internal bool ZeroQatWidth
		{
			get { return _zeroQatWidth; }
		}

		internal void UpdateDeferredProperties()
		{
			ToolTip = _deferredToolTip;
			MenuVisible = _deferredMenuVisible;
			Visible = _deferredVisible;
			Enabled = _deferredEnabled;
		}

		/// <summary>
		/// Updates quick access toolbar item visibility.
		/// </summary>
		/// <param name="forced">Item width will be updated regardless of whether the visibility has been changed or not.</param>
		internal bool UpdateQatItemsVisibility(bool forced)
		{
			bool result = false;

			C1Ribbon ribbon = Ribbon;
			if (ribbon != null && ribbon.IsRibbonElementCreated())
			{
				// show the element if there is at least one visible item
				bool needToShowElement = false;
				for (int i = 0; i < _items.Count; i++)
				{
					if (_items[i].Visible)
					{
						needToShowElement = true;
						break;
					}
				}

				if (forced || (needToShowElement && _zeroQatWidth) || (!needToShowElement && !_zeroQatWidth))
				{
					if (needToShowElement)
					{
						((Element)XRibbonQat).Width = -1;
						_zeroQatWidth = false;
					}
					else
					{
						((Element)XRibbonQat).Width = 0;
						_zeroQatWidth = true;
					}

					result = true;
				}
			}
			
			return result;
		}

		#endregion

		#region internal: CompareTo

		internal class ItemLinksComparer : IComparer
		{
			internal ItemLinksComparer()
			{
			}

			public int Compare(object x, object y)
			{
				var left = x is RibbonGroup ? ((RibbonGroup)x).SharedGroup.QatHotIndex : ((RibbonItem)x).SharedItem.QatHotIndex;
				var right = y is RibbonGroup ? ((RibbonGroup)y).SharedGroup.QatHotIndex : ((RibbonItem)y).SharedItem.QatHotIndex;
				return (left & 0x0000ffff) - (right & 0x0000ffff);
			}
		}

		internal class HotItemLinksComparer : IComparer
		{
			internal HotItemLinksComparer()
			{
			}

			public int Compare(object x, object y)
			{
				var left = x is RibbonGroup ? ((RibbonGroup)x).SharedGroup.QatHotIndex : ((RibbonItem)x).SharedItem.QatHotIndex;
				var right = y is RibbonGroup ? ((RibbonGroup)y).SharedGroup.QatHotIndex : ((RibbonItem)y).SharedItem.QatHotIndex;
				return (left >> 16) - (right >> 16);
			}
		}

		#endregion
	}

	#endregion

	#region RibbonQatGroupButton

	/// <summary>
	/// The group button that is used in QAT.
	/// </summary>
	public class RibbonQatGroupButton : RibbonItem
	{
		#region ctors

		RibbonGroup _sourceGroup;
		RibbonGroup _group;

		internal RibbonQatGroupButton(RibbonGroup sourceGroup)
		{
			_sourceGroup = sourceGroup;
			_group = sourceGroup.Clone();
			XRibbonQatGroupButton.AssignGroup(_group.XRibbonGroup);
		}

		#endregion

		#region ** disposing

		protected override void Dispose(bool disposing)
		{
			if (!IsDisposed)
			{
				_group.Dispose();
				_sourceGroup = null;
			}
			base.Dispose(disposing);
		}

		#endregion

		#region ** containment

		internal override void CreateElement()
		{
			XRibbonElement = new XRibbonQatGroupButton(this);
		}

		internal override void CreateSharedItem()
		{
			SharedItem = new SharedItem(XRibbonElement);
		}

		internal override RibbonItemTypeCode GetRibbonItemTypeCode()
		{
			return RibbonItemTypeCode.QatGroupButton;
		}

		internal override bool SetRibbonControl(IRibbonControl ribbonControl)
		{
			if (base.SetRibbonControl(ribbonControl))
			{
				((IRibbonItem)_group).SetOwner(this, null);
				return true;
			}
			return false;
		}

		internal override string GetTextLabel()
		{
			return ((IRibbonItem)_group).TextLabel;
		}

		#endregion

		#region Equals

		/// <summary>
		/// Determines whether the specified Object is equal to the current Object.
		/// </summary>
		/// <param name="obj">The Object to compare with the current Object.</param>
		public override bool Equals(object obj)
		{
			var go = obj as RibbonQatGroupButton;
			return go != null && _group.Equals(go._group);
		}

		#endregion

		#region GetHashCode

		/// <summary>
		/// Serves as a hash function for the Object type.
		/// </summary>
		public override int GetHashCode()
		{
			return _group.GetHashCode();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Returns a referenced Ribbon group.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonQatGroupButton.InnerGroup", "Returns a referenced Ribbon group.")]
		public RibbonGroup InnerGroup
		{
			get { return _sourceGroup; }
		}
			
		/// <summary>
		/// Gets or sets whether the item can be sized to groups. Default value is 'Any'. Cannot be changed.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override SupportedGroupSizing SupportedGroupSizing
		{
			get { return SupportedGroupSizing.Any; }
			set { }
		}

		/// <summary>
		/// Gets or sets whether the item is enabled. Default value is True. Cannot be changed.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool Enabled
		{
			get { return true; }
			set { }
		}

		/// <summary>
		/// Gets or sets whether the item is visible. Cannot be changed.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool Visible
		{
			get { return _sourceGroup.Visible; }
			set { }
		}

		/// <summary>
		/// Gets or sets the user defined data.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object Tag
		{
			get { return null; }
			set { }
		}

		/// <summary>
		/// Gets or sets the ToolTip string for the item.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Localizable(false)]
		public override string ToolTip
		{
			get { return XRibbonElement.ToolTip; }
			set { }
		}

		/// <summary>
		/// Gets or sets the description of the RibbonItem that is shown in the customization dialog.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Localizable(false)]
		public override string Description
		{
			get { return string.Empty; }
			set { }
		}

		#endregion

		#region private

		internal XRibbonQatGroupButton XRibbonQatGroupButton
		{
			get
			{
				return (XRibbonQatGroupButton)XRibbonElement;
			}
		}

		#endregion
	}

	#endregion
}
