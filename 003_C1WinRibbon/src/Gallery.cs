using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Design;
using System.Xml;
using C1.Framework;
using C1.Util.Win;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
	#region RibbonGallery

	/// <summary>
	/// Represents a gallery from which to select a visual style.
	/// </summary>
	public class RibbonGallery : RibbonDropDownBase
    {
        #region Ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonGallery"/> class.
        /// </summary>
        public RibbonGallery()
		{
		}

		#endregion

		#region Properties

        /// <summary>
        /// Gets or sets a value indicating if this <see cref="RibbonItem"/> can be shown in drop down part of the More
        /// button when ribbon is simplified.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonItem.ShowInMore", "Gets or sets a value indicating if this RibbonItem can be shown in drop down part of the More button when ribbon is simplified.")]
	    [DefaultValue(true)]
	    public bool ShowInMore
	    {
            get { return SharedGallery.ShowInMore; }
            set { SharedGallery.ShowInMore = value; }
	    }

        /// <summary>
        /// Specifies if this <see cref="RibbonItem"/> can be added to the Quick Access Toolbar (QAT).
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public override bool CanBeAddedToQat
        {
            get { return base.CanBeAddedToQat; }
            set { base.CanBeAddedToQat = value; }
        }

        /// <summary>
        /// Gets the collection of items in the gallery.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonGallery.Items", "Gets the collection of items in the gallery.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public RibbonGalleryItemCollection Items => (RibbonGalleryItemCollection)_items;

        /// <summary>
        /// Gets the collection of menu items at the bottom of the drop-down portion of this <see cref="RibbonGallery"/>.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonGallery.MenuItems", "Gets the collection of menu items at the bottom of the drop-down portion of this RibbonGallery.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RibbonItemCollection MenuItems { get; private set; }

        /// <summary>
		/// Gets or sets whether the Gallery can zooming item image when image size more then item size.
		/// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonGallery.AllowZooming", "Gets or sets whether the Gallery can zooming item image when image size more then item size.")]
        [DefaultValue(false)]
        public bool AllowZooming
        {
            get { return SharedGallery.AllowZooming; }
            set { SharedGallery.AllowZooming = value; }
        }

        /// <summary>
        /// Gets or sets whether the Gallery can be filtering.
        /// </summary>
        /// <remarks>
        /// RibbonGalleryItem is filtered by the GroupName property.
        /// </remarks>
        [C1Category("Behavior")]
        [C1Description("RibbonGallery.AllowGroupFiltering", "Gets or sets whether the Gallery can be filtering.")]
        [DefaultValue(false)]
        public bool AllowGroupFiltering
        {
            get { return SharedGallery.AllowGroupFiltering; }
            set { SharedGallery.AllowGroupFiltering = value; }
        }

        /// <summary>
        /// Gets or sets the text associated with the gallery.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonGallery.Text", "Gets or sets the text associated with the gallery.")]
        [DefaultValue("")]
        [Localizable(true)]
        public string Text
        {
            get { return SharedGallery.Text; }
            set { SharedGallery.Text = value; }
        }
        
        /// <summary>
        /// Gets or sets the KeyTip providing keyboard access to a <see cref="RibbonGallery"/>.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonGallery.KeyTip", "Gets or sets the KeyTip providing keyboard access to a RibbonGallery.")]
        [DefaultValue("")]
        [Localizable(true)]
        public string KeyTip
        {
			get { return SharedGallery.KeyTip; }
            set { SharedGallery.KeyTip = value; }
        }

        /// <summary>
        /// Alignment of the drop-down portion relative to this component.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonDropDownBase.DropDownAlign", "Alignment of the drop-down portion relative to this component.")]
        [DefaultValue(DropDownAlignment.Default)]
        [Localizable(true)]
        public DropDownAlignment DropDownAlign
        {
            get { return SharedGallery.DropDownAlign; }
            set { SharedGallery.DropDownAlign = value; }
        }

        /// <summary>
        /// Indicates if the gallery should appear expanded in a <see cref="RibbonGroup"/>.
        /// </summary>
        [C1Category("Behavior")]
		[C1Description("RibbonGallery.Expanded", "Indicates if the gallery should appear expanded in a RibbonGroup.")]
		[DefaultValue(true)]
        public bool Expanded
        {
            get { return SharedGallery.Expanded; }
            set { SharedGallery.Expanded = value; }
        }

		/// <summary>
		/// Indicates if the gallery is expanded now.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsExpanded { get { return XRibbonGallery.IsExpanded; } }

        /// <summary>
        /// Gets or sets the size of the items in a gallery.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonGallery.ItemSize", "Gets or sets the size of the items in a gallery.")]
        public Size ItemSize
        {
            get { return SharedGallery.ItemSize; }
            set { SharedGallery.ItemSize = value; }
        }

        /// <summary>
		/// Indicates whether the <see cref="ItemSize"/> should be serialized.
		/// </summary>
		protected bool ShouldSerializeItemSize { get { return ItemSize != RibbonConst.Gallery_DefaultItemSize; } }

        /// <summary>
		/// Resets the <see cref="ItemSize"/> to its default value.
		/// </summary>
		protected void ResetItemSize() { ItemSize = RibbonConst.Gallery_DefaultItemSize; }

        /// <summary>
        /// Gets or sets the spacing between gallery items.
        /// </summary>
        [C1Category("Behavior")]
		[C1Description("RibbonGallery.ItemSpacing", "Gets or sets the spacing between gallery items.")]
		public Size ItemSpacing
        {
            get { return SharedGallery.ItemSpacing; }
            set { SharedGallery.ItemSpacing = value; }
        }

		/// <summary>
		/// Indicates whether the <see cref="ItemSpacing"/> should be serialized.
		/// </summary>
		protected bool ShouldSerializeItemSpacing() { return ItemSpacing != RibbonConst.Gallery_DefaultItemSpacing; }

		/// <summary>
		/// Resets the <see cref="ItemSpacing"/> to its default value.
		/// </summary>
		protected void ResetItemSpacing() { ItemSpacing = RibbonConst.Gallery_DefaultItemSpacing; }

		/// <summary>
		/// Specifies the number of visible items in expanded mode.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonGallery.VisibleItems", "Specifies the number of visible items in expanded mode.")]
		[DefaultValue(3)]
		public int VisibleItems
		{
			get { return SharedGallery.VisibleItems; }
			set { SharedGallery.VisibleItems = value; }
		}

		/// <summary>
		/// Indicates whether the drop-down can be resized.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonGallery.GripHandleVisible", "Indicates whether the drop-down can be resized.")]
		[DefaultValue(true)]
        public bool GripHandleVisible
        {
            get { return SharedGallery.GripHandleVisible; }
            set { SharedGallery.GripHandleVisible = value; }
        }

        /// <summary>
        /// Indicates whether items are owner-drawn.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonGallery.OwnerDraw", "Indicates whether items are owner-drawn.")]
        [DefaultValue(false)]
        public bool OwnerDraw
        {
            get { return XRibbonGallery.OwnerDraw; }
            set { XRibbonGallery.OwnerDraw = value; }
        }

		/// <summary>
		/// Gets or sets a <see cref="RibbonControlHost"/> containing an arbitrary <see cref="System.Windows.Forms.Control"/>
		/// that appears after all the <see cref="RibbonGalleryItem"/>s in the <see cref="RibbonGallery"/>.
		/// </summary>
		/// <remarks>
		/// Use this property to add extra items to the end of a <see cref="RibbonGallery"/>.
		/// </remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RibbonControlHost ItemsPanel
        {
            get { return SharedGallery.ItemsPanel; }
            set
			{
                SharedGallery.ItemsPanel = value;
				// The host is told this gallery owns it. Setting null only clears the slot and
				// doesn't reset the previous host's owner.
				if (value != null)
					value.SetOwner(this, null);
            }
		}

		/// <summary>
		/// Gets or sets the zero-based index of the selected item in the gallery.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectedIndex
		{
			get { return SharedGallery.SelectedIndex; }
			set
			{
				// Comparing before assigning means SelectedIndexChanged fires only on a real
				// change, so setting the same index twice raises nothing.
				if (SharedGallery.SelectedIndex != value)
				{
					SharedGallery.SelectedIndex = value;
					RaiseSelectedIndexChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets the name of the group which is visible when the <see cref="AllowGroupFiltering"/> is set to true.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string SelectedGroupName
		{
            get { return SharedGallery.SelectedGroupName; }
            set { SharedGallery.SelectedGroupName = value; }
		}

		/// <summary>
		/// Gets the selected gallery item.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RibbonGalleryItem SelectedItem
		{
			// The visual element is mapped back to its ribbon item. The result is null when
			// nothing is selected or when the element's item is not a RibbonGalleryItem.
			get { XRibbonGalleryItem e = XRibbonGallery.SelectedItem; return e != null ? ((IRibbonElement)e).RibbonItem as RibbonGalleryItem : null; }
		}

		/// <summary>
		/// Occurs when the value of the <see cref="SelectedIndex"/> property changes.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonGallery.SelectedIndexChanged", "Occurs when the value of the SelectedIndex property changes.")]
		public event EventHandler SelectedIndexChanged
        {
            add { SharedGallery.SelectedIndexChanged += value; }
            remove
            {
                // Removing a handler may happen after disposal, when SharedGallery can be null;
                // adding assumes it exists.
                if (SharedGallery != null)
                    SharedGallery.SelectedIndexChanged -= value;
            }
        }

		/// <summary>
		/// Called when the value of the <see cref="SelectedIndex"/> property changes.  Raises the <see cref="SelectedIndexChanged"/> event.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnSelectedIndexChanged(EventArgs e) { SharedGallery.GetSelectedIndexChangedHandler()?.Invoke(this, e); }

        internal void RaiseSelectedIndexChanged()
		{
			// Events are suppressed on a disposed gallery. The public event is raised before the
			// generic ribbon event.
			if (!IsDisposed)
			{
				OnSelectedIndexChanged(EventArgs.Empty);
				RaiseRibbonEvent(RibbonEventType.SelectedIndexChanged);
			}
		}

		/// <summary>
		/// Occurs when the mouse moves over a <see cref="RibbonGalleryItem"/>.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonGallery.HighlightedItemChanged", "Occurs when the mouse moves over a GalleryItem.")]
        public event EventHandler<GalleryEventArgs> HighlightedItemChanged
        {
            add { SharedGallery.HighlightedItemChanged += value; }
            remove
            {
                if (SharedGallery != null)
                    SharedGallery.HighlightedItemChanged -= value;
            }
        }

		/// <summary>
		/// Called when the mouse moves over a <see cref="RibbonGalleryItem"/>.  Raises the <see cref="HighlightedItemChanged"/> event.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnHighlightedItemChanged(GalleryEventArgs e) { SharedGallery.GetHighlightedItemChangedHandler()?.Invoke(this, e); }

        internal void RaiseHighlightedItemChanged(RibbonGalleryItem item)
		{
			if (!IsDisposed)
			{
				OnHighlightedItemChanged(new GalleryEventArgs(item));
				RaiseRibbonEvent(RibbonEventType.HighlightedIndexChanged);
			}
		}

		/// <summary>
		/// Occurs when the item is owner-drawn.
		/// </summary>
		[C1Category("Behavior")]
        [C1Description("RibbonGallery.DrawItem", "Occurs when the item is owner-drawn.")]
        public event EventHandler<DrawItemEventArgs> DrawItem
        {
            add { SharedGallery.DrawItem += value; }
            remove
            {
                if (SharedGallery != null)
                    SharedGallery.DrawItem -= value;
            }
        }

		/// <summary>
		/// Called when the item is owner-drawn.  Raises the <see cref="DrawItem"/> event.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnDrawItem(DrawItemEventArgs e) { SharedGallery.GetDrawItemHandler()?.Invoke(this, e); }

        internal void RaiseDrawItem(DrawItemEventArgs e)
		{
			if (!IsDisposed)
				OnDrawItem(e);
		}

		/// <summary>
		/// Indicates whether the <see cref="Items"/> collection should be serialized.
		/// </summary>
		/// <returns></returns>
		protected override bool ShouldSerializeItems()
		{
			return _items.Count > 0;
		}

		/// <summary>
		/// Indicates whether the <see cref="MenuItems"/> collection should be serialized.
		/// </summary>
		/// <returns></returns>
		protected bool ShouldSerializeMenuItems()
		{
			return MenuItems.Count > 0;
		}
		#endregion

		#region Private implementation

		internal XRibbonGallery XRibbonGallery => (XRibbonGallery)XRibbonElement;

        internal SharedGallery SharedGallery => (SharedGallery)SharedItem;

		/// <summary>
		/// Creates the underlying XRibbonElement.
		/// </summary>
		internal override void CreateElement()
		{
			XRibbonElement = new XRibbonGallery(this);
		}

		/// <summary>
		/// Creates the underlying SharedItem.
		/// </summary>
		internal override void CreateSharedItem()
		{
			SharedItem = new SharedGallery(XRibbonGallery);
		}

		/// <summary>
		/// Sets up this object when it has just been created by the user through
		/// Add functionality, as opposed to being created internally or deserialized.
		/// </summary>
		/// <param name="collection"></param>
		internal override void InitializeNew(RibbonItemCollection collection)
		{
			InitializeImage(collection);
            // The default caption is set only for galleries created through Add, so deserialized
            // or cloned galleries keep their own text.
            Text = Strings.MiscStrings.Gallery;
		}

		/// <summary>
		/// Create collections.
		/// </summary>
		internal override void CreateCollections()
		{
			_items = new RibbonGalleryItemCollection(this, ItemListType.Items);
			MenuItems = new RibbonItemCollection(this, ItemListType.ExtraItems);
		}

		/// <summary>
		/// Clear collections.
		/// </summary>
		internal override void ClearCollections()
		{
			_items.ClearAndDisposeItemsDirect();
            MenuItems.ClearAndDisposeItemsDirect();
        }

		/// <summary>
		/// Clear collections when running on design time.
		/// </summary>
		/// <param name="cd"></param>
		internal override void ClearCollectionsOnDesignSurface(IRibbonClientDesigner cd)
		{
			foreach (RibbonItem item in _items)
				item.ClearCollectionsOnDesignSurface(cd);
			foreach (RibbonItem item in MenuItems)
				item.ClearCollectionsOnDesignSurface(cd);

			// Each clear is wrapped in Changing/Changed with the property descriptor so the
			// designer can record it for undo and mark the component as modified. Nested items are
			// cleared first, while they still belong to this gallery.
			PropertyDescriptor propDesc = TypeDescriptor.GetProperties(this).Find("Items", false);
			cd.Changing(this, propDesc);
			_items.ClearAndDisposeItemsDirect();
			cd.Changed(this, propDesc);

			propDesc = TypeDescriptor.GetProperties(this).Find("MenuItems", false);
			cd.Changing(this, propDesc);
            MenuItems.ClearAndDisposeItemsDirect();
            cd.Changed(this, propDesc);
		}

		/// <summary>
		/// Copy items from another RibbonGallery when this object is a clone of another object.
		/// </summary>
		/// <param name="sourceItem"></param>
		internal override void CopyItemsFrom(RibbonItem sourceItem)
		{
			RibbonGallery gallery = (RibbonGallery)sourceItem;
			foreach (RibbonItem item in gallery.Items)
			{
				RibbonItem newItem = item.Clone();
				if (newItem != null) _items.AddDirect(newItem);
			}

			foreach (RibbonItem item in gallery.MenuItems)
			{
				RibbonItem newItem = item.Clone();
				if (newItem != null) MenuItems.AddDirect(newItem);
			}

			// The cloned items are added directly, without selection logic, so the shared selected
			// index is pushed to the new visual element afterwards to keep the two in step.
			XRibbonGallery.SetSelectedIndex(SharedGallery.SelectedIndex);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">
		/// true if disposing is called by the client;
		/// false if disposing is called by the finalizer.
		/// </param>
		protected override void Dispose(bool disposing)
		{
			// Clearing ItemsPanel goes through SharedItem, so it is done only while SharedItem
			// still exists and before base.Dispose tears things down.
			if (disposing && SharedItem != null)
				ItemsPanel = null;

			base.Dispose(disposing);
		}

		/// <summary>
		/// Returns a <see cref="RibbonItemTypeCode"/> corresponding to a type of this RibbonItem subclass.
		/// </summary>
		/// <returns></returns>
		internal override RibbonItemTypeCode GetRibbonItemTypeCode() { return RibbonItemTypeCode.Gallery; }

		/// <summary>
		/// Gets a RibbonItemCollection for a specified child item list.
		/// </summary>
		/// <param name="listType"></param>
		/// <returns></returns>
		internal override RibbonItemCollectionBase GetItems(ItemListType listType)
		{
			switch (listType)
			{
				case ItemListType.Items: return _items;
				case ItemListType.ExtraItems: return MenuItems;
				default: return null;
			}
		}

		/// <summary>
		/// Gets an ElementList for a specified child item list.
		/// </summary>
		/// <param name="listType"></param>
		/// <returns></returns>
		internal override ElementList GetElements(ItemListType listType) { return XRibbonGallery.GetElements(listType); }

		/// <summary>
		/// Gets a Type array of items that should be passed to the call of 
		/// AddTypesToCollectionEditor() method of the collection editor for a specified child item list.
		/// </summary>
		/// <param name="listType"></param>
		internal override Type[] GetEditorNewItemTypes(ItemListType listType)
		{
			switch (listType)
			{
				case ItemListType.Items: return new Type[] { typeof(RibbonGalleryItem) };
				case ItemListType.ExtraItems: return new Type[]
					{ typeof(RibbonButton), typeof(RibbonColorPicker), typeof(RibbonColorPickerItem),
					  typeof(RibbonComboBox), typeof(RibbonGallery), typeof(RibbonLabel), typeof(RibbonMenu),
					  typeof(RibbonSeparator), typeof(RibbonSplitButton), typeof(RibbonToggleButton)
					};
				default: return null;
			}
		}

		/// <summary>
		/// Indicates whether a RibbonItem of a specified type code can be added to a specified child item list.
		/// </summary>
		/// <param name="item"></param>
		/// <param name="listType"></param>
		internal override bool IsValidItem(IRibbonItem item, ItemListType listType)
		{
			RibbonItemTypeCode code = item.TypeCode;
			switch (listType)
			{
				case ItemListType.Items:
					if (code == RibbonItemTypeCode.GalleryItem)
						return true;
					break;

				case ItemListType.ExtraItems:
					// The menu accepts ControlHost and ToggleGroup, but those types are not in the
					// editor's new-item list; they can be added in code only.
					if (code == RibbonItemTypeCode.Button ||
						code == RibbonItemTypeCode.ColorPicker ||
						code == RibbonItemTypeCode.ColorPickerItem ||
						code == RibbonItemTypeCode.ComboBox ||
						code == RibbonItemTypeCode.ControlHost ||
						code == RibbonItemTypeCode.Gallery ||
						code == RibbonItemTypeCode.Label ||
						code == RibbonItemTypeCode.Menu ||
                        code == RibbonItemTypeCode.Separator ||
						code == RibbonItemTypeCode.SplitButton ||
						code == RibbonItemTypeCode.ToggleButton ||
						code == RibbonItemTypeCode.ToggleGroup)
					{
						return true;
					}
					break;
			}
			return false;
		}

		/// <summary>
		/// Gets a caption to be used by the collection editor for a specified child item list.
		/// </summary>
		/// <param name="listType"></param>
		internal override string GetEditorCaption(ItemListType listType)
		{
			switch (listType)
			{
				case ItemListType.Items: return Strings.MiscStrings.GalleryItemsCE;
				case ItemListType.ExtraItems: return Strings.MiscStrings.GalleryMenuCE;
				default: return null;
			}
		}

		/// <summary>
		/// Gets the text label displayed for this item.
		/// </summary>
		/// <returns></returns>
		internal override string GetTextLabel() { return Text; }

		/// <summary>
		/// Loads the RibbonGallery from a specified XmlNode.
		/// </summary>
		/// <param name="node"></param>
		/// <param name="rc"></param>
		internal override void Load(XmlNode node, IRibbonControl rc)
		{
			LoadCommonProperties(node);
			Text = XmlUtil.Read(node, "text", string.Empty);
			KeyTip = XmlUtil.Read(node, "keyTip", string.Empty);
			AllowGroupFiltering = XmlUtil.Read(node, "allowGroupFiltering", false);
			AllowZooming = XmlUtil.Read(node, "allowZooming", false);
            string ddaStr = XmlUtil.Read(node, "dropDownAlign", string.Empty);
            if (ddaStr.Length > 0)
                DropDownAlign = (DropDownAlignment)Enum.Parse(typeof(DropDownAlignment), ddaStr);
            else
                DropDownAlign = DropDownAlignment.Default;
			Expanded = XmlUtil.Read(node, "expanded", true);
			VisibleItems = XmlUtil.Read(node, "visibleItems", 3);
			// A missing dimension falls back to its own default part, so the width and height are
			// restored independently of each other.
			int width = XmlUtil.Read(node, "itemWidth", RibbonConst.Gallery_DefaultItemSize.Width);
			int height = XmlUtil.Read(node, "itemHeight", RibbonConst.Gallery_DefaultItemSize.Height);
			ItemSize = new Size(width, height);
			width = XmlUtil.Read(node, "spacingWidth", RibbonConst.Gallery_DefaultItemSpacing.Width);
			height = XmlUtil.Read(node, "spacingHeight", RibbonConst.Gallery_DefaultItemSpacing.Height);
			ItemSpacing = new Size(width, height);
			GripHandleVisible = XmlUtil.Read(node, "gripHandleVisible", true);
			LoadImageProperties(node);

			// Existing items are disposed rather than merged, so loading replaces the whole Items
			// list. When the "items" node is absent the gallery ends up empty.
			_items.ClearAndDisposeItems();
			XmlNode itemList = node.SelectSingleNode("items");
			if (itemList != null)
			{
				foreach (XmlNode item in itemList.ChildNodes)
				{
					if (item.NodeType == XmlNodeType.Element)
					{
						// Each item is added to the collection before its own Load runs, so it
						// already has an owner while its properties and children are read.
						// ItemDeserialized is raised only after the item is fully loaded.
						// Non-element nodes such as comments or whitespace are skipped.
						RibbonItem ribbonItem = Create(item, rc);
						_items.Add(ribbonItem);
						ribbonItem.Load(item, rc);
                        rc.RaiseItemDeserialized(new ItemDeserializedEventArgs(ribbonItem));
					}
				}
			}

			// MenuItems are replaced in the same way as Items: they are disposed first, then
			// rebuilt from "menuItems" if that node is present.
			MenuItems.ClearAndDisposeItems();
			itemList = node.SelectSingleNode("menuItems");
			if (itemList != null)
			{
				foreach (XmlNode item in itemList.ChildNodes)
				{
					if (item.NodeType == XmlNodeType.Element)
					{
						RibbonItem ribbonItem = Create(item, rc);
						MenuItems.Add(ribbonItem);
						ribbonItem.Load(item, rc);
                        rc.RaiseItemDeserialized(new ItemDeserializedEventArgs(ribbonItem));
					}
				}
			}
		}

		/// <summary>
		/// Saves the RibbonGallery Tree to a specified XmlWriter.
		/// </summary>
		/// <param name="writer"></param>
		internal override void Save(XmlWriter writer)
		{
			writer.WriteStartElement("gallery");
			SaveCommonProperties(writer);
			XmlUtil.Write(writer, "text", Text, string.Empty);
			XmlUtil.Write(writer, "keyTip", KeyTip, string.Empty);
			XmlUtil.Write(writer, "allowGroupFiltering", AllowGroupFiltering, false);
			XmlUtil.Write(writer, "allowZooming", AllowZooming, false);
            // The alignment is written only when it isn't Default. Load reads an empty string for
            // a missing attribute and maps it back to Default; any other string goes through
            // Enum.Parse, which throws on a name it doesn't know.
            if (DropDownAlign != DropDownAlignment.Default)
                writer.WriteAttributeString("dropDownAlign", DropDownAlign.ToString());
			XmlUtil.Write(writer, "expanded", Expanded, true);
			XmlUtil.Write(writer, "itemWidth", ItemSize.Width, RibbonConst.Gallery_DefaultItemSize.Width);
			XmlUtil.Write(writer, "itemHeight", ItemSize.Height, RibbonConst.Gallery_DefaultItemSize.Height);
			XmlUtil.Write(writer, "spacingWidth", ItemSpacing.Width, RibbonConst.Gallery_DefaultItemSpacing.Width);
			XmlUtil.Write(writer, "spacingHeight", ItemSpacing.Height, RibbonConst.Gallery_DefaultItemSpacing.Height);
			XmlUtil.Write(writer, "visibleItems", VisibleItems, 3);
			XmlUtil.Write(writer, "gripHandleVisible", GripHandleVisible, true);
			SaveImageProperties(writer);

			// An empty collection writes no element. Load then finds no node and leaves the list
			// cleared, so an empty list survives a save and load.
			if (_items.Count > 0)
			{
				writer.WriteStartElement("items");
				foreach (RibbonItem item in _items)
					item.Save(writer);
				writer.WriteEndElement();
			}

			if (MenuItems.Count > 0)
			{
				writer.WriteStartElement("menuItems");
				foreach (RibbonItem item in MenuItems)
					item.Save(writer);
				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}
		#endregion
    }

	#endregion

	#region RibbonGalleryItem

	/// <summary>
	/// Represents an item in a <see cref="RibbonGallery"/>.
    /// </summary>
    [DefaultEvent(nameof(Click))]
    public class RibbonGalleryItem : RibbonIconItem
    {
        #region Ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonGalleryItem"/> class.
        /// </summary>
        public RibbonGalleryItem()
            : this(string.Empty, (Image)null)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonGalleryItem"/> class with a specified text.
        /// </summary>
        /// <param name="text">Text associated with the gallery item.</param>
        public RibbonGalleryItem(string text)
            : this(text, (Image)null)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonGalleryItem"/> class with a specified text and image.
        /// </summary>
        /// <param name="text">Text associated with the gallery item.</param>
        /// <param name="largeImage">Large image associated with the item.</param>
        public RibbonGalleryItem(string text, Image largeImage)
            : base(null, largeImage)
        {
            Text = text;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Specifies the position of text and image relative to each other.
        /// </summary>
        [C1Category("Appearance"), DefaultValue(GalleryItemTextImageRelation.ImageAboveText)]
        [C1Description("RibbonGalleryItem.ImageTextRelation", "Specifies the position of text and image relative to each other.")]
        public GalleryItemTextImageRelation GalleryItemTextImageRelation
        {
            get { return SharedGalleryItem.GalleryItemTextImageRelation; }
            set { SharedGalleryItem.GalleryItemTextImageRelation = value; }
        }

		/// <summary>
		/// Indicates if the item is selected.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Selected
        {
            get
            {
                RibbonGallery gallery = (RibbonGallery)ItemOwner;
				if (gallery != null)
				{
					// IndexOfRef matches by reference, so an item counts as selected only when
					// this exact instance sits at SelectedIndex. An item that isn't in the list
					// gets -1 and is never selected.
					int index = gallery.Items.IndexOfRef(this);
					if (index >= 0 && gallery.SelectedIndex == index)
						return true;
				}
				return false;
			}
            set
			{
				RibbonGallery gallery = (RibbonGallery)ItemOwner;
				if (gallery != null)
				{
					// Selecting an item that isn't in Items sets SelectedIndex to -1. Deselecting
					// clears the gallery's selection only if this item is the one currently
					// selected, so another item's selection is left alone.
					if (value)
						gallery.SelectedIndex = gallery.Items.IndexOfRef(this);
					else if (Selected)
						gallery.SelectedIndex = -1;
				}
			}
        }

		/// <summary>
		/// Gets or sets the text associated with the gallery Item.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonGalleryItem.Text", "Gets or sets the text associated with the gallery Item.")]
		[DefaultValue("")]
        [Localizable(true)]
        public string Text
        {
            get { return SharedGalleryItem.Text; }
            set { SharedGalleryItem.Text = value; }
        }

		/// <summary>
		/// The group name associated with the gallery Item.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonGalleryItem.GroupName", "The group name associated with the gallery Item.")]
		[DefaultValue("")]
        [Localizable(true)]
        public string GroupName
        {
            get { return SharedGalleryItem.GroupName; }
            set { SharedGalleryItem.GroupName = value; }
        }
        #endregion

        #region Events

        /// <summary>
        /// Occurs when the item is clicked.
        /// </summary>
        [C1Category("Action")]
        [C1Description("RibbonGalleryItem.Click", "Occurs when the item is clicked.")]
        public event EventHandler Click
        {
            add { SharedGalleryItem.Click += value; }
            remove
            {
                if (SharedGalleryItem != null) 
                    SharedGalleryItem.Click -= value;
            }
        }

        /// <summary>
        /// Called when the item is clicked.  Raises the <see cref="Click"/> event.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnClick(EventArgs e) { SharedGalleryItem.GetClickHandler()?.Invoke(this, e); }

        internal void RaiseClick()
        {
            if (!IsDisposed)
            {
                // Mouse capture is released before the selection changes, so a click that closes
                // or rebuilds the drop-down doesn't leave the mouse captured by a stale element.
                Win32.ReleaseCapture();
				RibbonGallery gallery = (RibbonGallery)ItemOwner;
				if (gallery != null)
					gallery.SelectedIndex = gallery.Items.IndexOfRef(this);
            }

            // Dispose is checked again because a SelectedIndexChanged handler run by the selection
            // change above may have disposed this item; the Click event must not fire on a
            // disposed item.
            if (!IsDisposed)
            {
                OnClick(EventArgs.Empty);
				RaiseRibbonEvent(RibbonEventType.Click);
            }
        }

		/// <summary>
		/// Occurs when the context menu should be displayed.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonGalleryItem.ShowContextMenu", "Occurs when the context menu should be displayed.")]
        public event System.Windows.Forms.MouseEventHandler ShowContextMenu
        {
            add { SharedGalleryItem.ShowContextMenu += value; }
            remove
            {
                if (SharedGalleryItem != null) 
                    SharedGalleryItem.ShowContextMenu -= value;
            }
        }

		/// <summary>
		/// Called when the context menu should be displayed.  Raises the <see cref="ShowContextMenu"/> event.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnShowContextMenu(System.Windows.Forms.MouseEventArgs e) { SharedGalleryItem.GetShowContextMenu()?.Invoke(this, e); }

        internal void RaiseShowContextMenu(System.Windows.Forms.MouseEventArgs e)
        {
            if (!IsDisposed)
                OnShowContextMenu(e);
        }

        #endregion

        #region Private implementation

        internal XRibbonGalleryItem XRibbonGalleryItem => (XRibbonGalleryItem)XRibbonElement;

        private SharedGalleryItem SharedGalleryItem => (SharedGalleryItem)SharedItem;

		/// <summary>
		/// Specifies the position of image and text relative to each other.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override TextImageRelation TextImageRelation
		{
			// This property is fixed: it always reports Automatic and ignores assignments. The
			// layout of a gallery item is set through GalleryItemTextImageRelation instead.
			get { return TextImageRelation.Automatic; }
			set {}
		}

		/// <summary>
		/// Specifies how the gallery item may resize within a group.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override SupportedGroupSizing SupportedGroupSizing
		{
			// The sizing is fixed at Any and assignments are ignored.
			get { return SupportedGroupSizing.Any; }
			set {}
		}

		/// <summary>
		/// Creates the underlying XRibbonElement.
		/// </summary>
		internal override void CreateElement()
		{
			XRibbonElement = new XRibbonGalleryItem(this);
		}

		/// <summary>
		/// Creates the underlying SharedItem.
		/// </summary>
		internal override void CreateSharedItem()
		{
			SharedItem = new SharedGalleryItem(XRibbonGalleryItem);
		}

		/// <summary>
		/// Sets up this object when it has just been created by the user through
		/// Add functionality, as opposed to being created internally or deserialized.
		/// </summary>
		/// <param name="collection"></param>
		internal override void InitializeNew(RibbonItemCollection collection)
		{
			Text = Strings.MiscStrings.GalleryItem;
		}

		/// <summary>
		/// Returns a <see cref="RibbonItemTypeCode"/> corresponding to a type of this RibbonItem subclass.
		/// </summary>
		/// <returns></returns>
		internal override RibbonItemTypeCode GetRibbonItemTypeCode() { return RibbonItemTypeCode.GalleryItem; }

		/// <summary>
		/// Gets the text label displayed for this item.
		/// </summary>
		/// <returns></returns>
		internal override string GetTextLabel() { return Text; }

		/// <summary>
		/// Loads the RibbonGalleryItem from a specified XmlNode.
		/// </summary>
		/// <param name="node"></param>
		/// <param name="rc"></param>
		internal override void Load(XmlNode node, IRibbonControl rc)
		{
			LoadCommonProperties(node);
			Text = XmlUtil.Read(node, "text", string.Empty);
            GroupName = XmlUtil.Read(node, "groupName", string.Empty);
            string galleryItemTextImageRelation = XmlUtil.Read(node, "galleryItemTextImageRelation", string.Empty);
            if (galleryItemTextImageRelation.Length > 0)
                GalleryItemTextImageRelation = (GalleryItemTextImageRelation)Enum.Parse(typeof(GalleryItemTextImageRelation), galleryItemTextImageRelation);
            else
                GalleryItemTextImageRelation = GalleryItemTextImageRelation.ImageAboveText;

            // The "verticalLayout" attribute is read after "galleryItemTextImageRelation" and
            // overrides it. Only an explicit false has an effect, giving ImageBeforeText; a
            // missing attribute defaults to true and leaves the relation read above.
            bool verticalLayout = XmlUtil.Read(node, "verticalLayout", true);
            if (!verticalLayout)
            {
                GalleryItemTextImageRelation = GalleryItemTextImageRelation.ImageBeforeText;
            }
			LoadImageProperties(node);
		}

		/// <summary>
		/// Saves the RibbonGalleryItem Tree to a specified XmlWriter.
		/// </summary>
		/// <param name="writer"></param>
		internal override void Save(XmlWriter writer)
		{
			writer.WriteStartElement("galleryItem");
			SaveCommonProperties(writer);
			XmlUtil.Write(writer, "text", Text, string.Empty);
            XmlUtil.Write(writer, "groupName", GroupName, string.Empty);
            // ImageAboveText is the default and is left out of the XML. Load turns a missing
            // attribute back into ImageAboveText, so a save followed by a load gives the same
            // value.
            if (GalleryItemTextImageRelation != GalleryItemTextImageRelation.ImageAboveText)
                writer.WriteAttributeString("galleryItemTextImageRelation", GalleryItemTextImageRelation.ToString());
			SaveImageProperties(writer);
			writer.WriteEndElement();
		}
        #endregion
    }

	#endregion
}
