using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Provides a drop-down portion containing multiple <see cref="RibbonItem"/>s.
    /// </summary>
    public abstract class RibbonDropDownBase : RibbonIconItem
    {
        /// <summary>
        /// Backing list for Items; created in CreateCollections, and derived types may replace or
        /// bypass it, so code here must not assume which collection type it holds beyond the base.
        /// </summary>
        internal RibbonItemCollectionBase _items;

        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonDropDownBase"/> class.
        /// </summary>
        public RibbonDropDownBase()
            : this(null, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonDropDownBase"/> class, then sets the
        /// specified images of this element.
        /// </summary>
        /// <param name="smallImage">Small images displayed at positions with small size of UI
        /// elements.</param>
        /// <param name="largeImage">Large images displayed at positions with large size of UI
        /// elements.</param>
        public RibbonDropDownBase(Image smallImage, Image largeImage)
            : base(smallImage, largeImage)
        {
        }

        /// <summary>
        /// Creates the shared item that will contain properties shared by clones of this element.
        /// </summary>
        internal override void CreateSharedItem()
        {
            // Properties shared by every clone of this element live in the shared item, so events
            // attached on one clone are seen by all of them.
            SharedItem = new SharedDropDown(XRibbonDropDownBase);
        }

        /// <summary>
        /// Creates the internal collections of this item. This method is called after the
        /// <see cref="RibbonElement"/> has been created.
        /// </summary>
        internal override void CreateCollections()
        {
            _items = new RibbonItemCollection(this, ItemListType.Items);
        }

        internal override void ClearCollections()
        {
            // Uses the direct variant, which is called from teardown rather than from a
            // design-time edit.
            _items.ClearAndDisposeItemsDirect();
        }

        /// <summary>
        /// Children are cleared first so that nested lists are emptied before the items that own
        /// them are disposed.
        /// </summary>
        internal override void ClearCollectionsOnDesignSurface(IRibbonClientDesigner cd)
        {
            foreach (RibbonItem item in _items)
                item.ClearCollectionsOnDesignSurface(cd);
            // The Changing/Changed pair around the clear lets the designer record the Items change
            // for undo and serialization.
            var p = TypeDescriptor.GetProperties(this).Find("Items", false);
            cd.Changing(this, p);
            _items.ClearAndDisposeItemsDirect();
            cd.Changed(this, p);
        }

        /// <summary>
        /// Each child is cloned so the copy never shares item instances with the source; a child
        /// whose Clone returns null is skipped rather than added.
        /// </summary>
        internal override void CopyItemsFrom(RibbonItem sourceItem)
        {
            foreach (RibbonItem item in ((RibbonDropDownBase)sourceItem).Items)
            {
                RibbonItem item2 = item.Clone();
                if (item2 != null)
                    _items.AddDirect(item2);
            }
        }

        /// <summary>
        /// Only the Items list is exposed here; any other list type yields null.
        /// </summary>
        internal override RibbonItemCollectionBase GetItems(ItemListType listType)
        {
            switch (listType)
            {
                case ItemListType.Items:
                    return _items;
            }

            return null;
        }

        internal override ElementList GetElements(ItemListType listType)
        {
            return XRibbonDropDownBase.DropDownPane.GetElements(listType);
        }

        /// <summary>
        /// ControlHost and ToggleGroup are accepted by IsValidItem but are not offered as new item
        /// types in the editor.
        /// </summary>
        internal override Type[] GetEditorNewItemTypes(ItemListType listType)
        {
            switch (listType)
            {
                case ItemListType.Items:
                    return new Type[]
                        {
                            typeof(RibbonButton),
                            typeof(RibbonColorPicker),
                            typeof(RibbonColorPickerItem),
                            typeof(RibbonComboBox),
                            typeof(RibbonGallery),
                            typeof(RibbonLabel),
                            typeof(RibbonMenu),
                            typeof(RibbonSeparator),
                            typeof(RibbonSplitButton),
                            typeof(RibbonToggleButton),
                        };
            }

            return null;
        }

        /// <summary>
        /// Only the listed type codes may be placed in the drop-down; anything else, or any other
        /// list type, is rejected.
        /// </summary>
        internal override bool IsValidItem(IRibbonItem item, ItemListType listType)
        {
            switch (listType)
            {
                case ItemListType.Items:
                    switch (item.TypeCode)
                    {
                        case RibbonItemTypeCode.Button:
                        case RibbonItemTypeCode.ColorPicker:
                        case RibbonItemTypeCode.ColorPickerItem:
                        case RibbonItemTypeCode.ComboBox:
                        case RibbonItemTypeCode.ControlHost:
                        case RibbonItemTypeCode.Gallery:
                        case RibbonItemTypeCode.Label:
                        case RibbonItemTypeCode.Menu:
                        case RibbonItemTypeCode.Separator:
                        case RibbonItemTypeCode.SplitButton:
                        case RibbonItemTypeCode.ToggleButton:
                        case RibbonItemTypeCode.ToggleGroup:
                            return true;
                    }

                    break;
            }

            return false;
        }

        /// <summary>
        /// The properties are read before the old items are cleared, then children are rebuilt from
        /// the XML element nodes in document order.
        /// </summary>
        internal override void Load(XmlNode node, IRibbonControl rc)
        {
            LoadCommonProperties(node);
            LoadDropDownProperties(node);
            LoadImageProperties(node);
            // Any existing items are removed and disposed so that loading replaces the list rather
            // than appending to it.
            _items.ClearAndDisposeItems();
            // Child nodes whose name contains "iconSet" hold image data read by
            // LoadImageProperties, not drop-down items.
            foreach (XmlNode node2 in node.ChildNodes.Cast<XmlNode>().Where(x => !x.Name.Contains("iconSet")))
            {
                if (node2.NodeType == XmlNodeType.Element)
                {
                    RibbonItem item = RibbonItem.Create(node2, rc);
                    // The item is added to the collection before Load runs on it, so loading
                    // happens with the item already attached to this parent.
                    _items.Add(item);
                    item.Load(node2, rc);
                    // Raised once per child, after that child has fully loaded.
                    rc.RaiseItemDeserialized(new ItemDeserializedEventArgs(item));
                }
            }
        }

        /// <summary>
        /// Hook for derived types to read their own drop-down attributes between the common and
        /// image properties.
        /// </summary>
        internal virtual void LoadDropDownProperties(XmlNode node)
        {
        }

        /// <summary>
        /// The write order must match the read order in Load: common, drop-down, image, then the
        /// children.
        /// </summary>
        internal override void Save(System.Xml.XmlWriter writer)
        {
            SaveCommonProperties(writer);
            SaveDropDownProperties(writer);
            SaveImageProperties(writer);
            foreach (RibbonItem item in _items)
                item.Save(writer);
        }

        internal virtual void SaveDropDownProperties(XmlWriter writer)
        {
        }

        /// <summary>
        /// Gets the collection of items in the drop-down portion of this <see cref="RibbonDropDownBase"/>.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonDropDownBase.Items", "Gets the collection of items in the drop-down portion of this RibbonDropDownBase.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RibbonItemCollection Items
        {
            get { return (RibbonItemCollection)_items; }
        }

        /// <summary>
        /// Indicates whether to serialize the <see cref="Items"/> property.
        /// </summary>
        protected virtual bool ShouldSerializeItems()
        {
            // An empty list is left out of designer-generated code.
            return _items.Count > 0;
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the drop-down portion is displayed.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DroppedDown
        {
            get { return XRibbonDropDownBase.IsDroppedDown; }
            set { XRibbonDropDownBase.IsDroppedDown = value; }
        }

        /// <summary>
        /// Occurs when the drop-down portion of this element is shown.
        /// </summary>
        [C1Category("DropDown", "Drop-Down")]
        [C1Description("RibbonDropDownBase.DropDown", "Occurs when the drop-down portion of this element is shown.")]
        public event EventHandler DropDown
        {
            add { SharedDropDown.DropDown += value; }
            // The null check lets handlers be removed after the shared item has been released,
            // such as during disposal.
            remove
            {
                if (SharedDropDown != null)
                    SharedDropDown.DropDown -= value;
            }
        }

        /// <summary>
        /// Raises the <see cref="DropDown"/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event
        /// data.</param>
        protected virtual void OnDropDown(EventArgs e)
        {
            EventHandler handler = SharedDropDown.GetDropDownHandler();

            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// Nothing is raised once the element is disposed. The public event fires before the
        /// ribbon-wide event.
        /// </summary>
        internal void RaiseDropDown()
        {
            if (!IsDisposed)
            {
                OnDropDown(EventArgs.Empty);
                RaiseRibbonEvent(RibbonEventType.DropDown);
            }
        }

        /// <summary>
        /// Indicates that the drop-down portion of this element has closed.
        /// </summary>
        [C1Category("DropDown", "Drop-Down")]
        [C1Description("RibbonDropDownBase.DropDownClosed", "Indicates that the drop-down portion of this element has closed.")]
        public event EventHandler DropDownClosed
        {
            add { SharedDropDown.DropDownClosed += value; }
            remove
            {
                if (SharedDropDown != null)
                    SharedDropDown.DropDownClosed -= value;
            }
        }

        /// <summary>
        /// Raises the <see cref="DropDownClosed"/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event
        /// data.</param>
        protected virtual void OnDropDownClosed(EventArgs e)
        {
            EventHandler handler = SharedDropDown.GetDropDownClosedHandler();

            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// Same ordering and disposal guard as RaiseDropDown.
        /// </summary>
        internal void RaiseDropDownClosed()
        {
            if (!IsDisposed)
            {
                OnDropDownClosed(EventArgs.Empty);
                RaiseRibbonEvent(RibbonEventType.DropDownClosed);
            }
        }

        internal XRibbonDropDownBase XRibbonDropDownBase
        {
            get { return (XRibbonDropDownBase)XRibbonElement; }
        }

        internal SharedDropDown SharedDropDown
        {
            get { return (SharedDropDown)SharedItem; }
        }
    }
}
