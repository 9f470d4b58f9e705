/*
 * Provides a ribbon combo box item that keeps two child lists: the selectable entries in the
 * inherited Items collection, and a menu list tagged ExtraItems that MenuItems exposes. Its
 * settable properties and event handler lists are stored in a SharedComboBox built around the
 * XRibbonComboBox element, while selection, highlight and the text box are read from that element.
 * State is written to and read from XML, with each value omitted on save when it equals a default
 * and that same default used on load when it is absent. Internal Raise methods pass element
 * changes out: each does nothing once disposed, and otherwise invokes the handler stored in the
 * shared object with this item as sender, and for most events a ribbon-level event too.
 */
#region Using directives

using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Xml;

using C1.Framework;
using C1.Win.Ribbon.Localization;

#endregion

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Makes SelectedIndexChanged the event a Windows Forms designer picks by default for this
    /// component, for example when the item is double-clicked in the designer.
    /// </summary>
    [DefaultEvent("SelectedIndexChanged")]
    public class RibbonComboBox : RibbonDropDownBase
    {
        /// <summary>
        /// Menu list shown below the drop-down entries. It is created in CreateCollections with the
        /// ExtraItems tag, returned by GetItems for that tag and exposed read-only as MenuItems. It
        /// is saved under a "menuItems" element whether or not the inherited items are saved.
        /// </summary>
        internal RibbonItemCollection _menuItems;

        #region Constructors
        public RibbonComboBox()
            : base()
        {
        }
        #endregion Constructors

        #region methods
        /// <summary>
        /// Creates the visual element with a back reference to this item. The XRibbonComboBox
        /// property casts XRibbonElement to this exact type, so the element stored here must stay
        /// an XRibbonComboBox.
        /// </summary>
        internal override void CreateElement()
        {
            this.XRibbonElement = new XRibbonComboBox(this);
        }
        /// <summary>
        /// Wraps the element created by CreateElement in the shared object that stores every shared
        /// property and event handler below. If XRibbonElement were not yet set, the cast property
        /// would pass null here.
        /// </summary>
        internal override void CreateSharedItem()
        {
            this.SharedItem = new SharedComboBox(this.XRibbonComboBox);
        }
        /// <summary>
        /// Adds the menu list after the base collections exist. ExtraItems is the tag that
        /// GetItems, GetEditorNewItemTypes, IsValidItem and GetEditorCaption use to address it.
        /// </summary>
        internal override void CreateCollections()
        {
            base.CreateCollections();

            _menuItems = new RibbonItemCollection(this, ItemListType.ExtraItems);
        }
        /// <summary>
        /// Lets the base clear its own lists first, then disposes every menu item as well, so both
        /// lists are empty afterwards.
        /// </summary>
        internal override void ClearCollections()
        {
            base.ClearCollections();

            _menuItems.ClearAndDisposeItemsDirect();
        }
        /// <summary>
        /// Recurses into every child of both lists first so nested collections are cleared through
        /// the designer too. It then empties each list between cd.Changing and cd.Changed calls for
        /// the matching property, so the designer is told which property changed.
        /// </summary>
        internal override void ClearCollectionsOnDesignSurface(IRibbonClientDesigner cd)
        {
            foreach (RibbonItem item in _items)
            {
                item.ClearCollectionsOnDesignSurface(cd);
            }
            foreach (RibbonItem item in _menuItems)
            {
                item.ClearCollectionsOnDesignSurface(cd);
            }

            // PropertyDescriptorCollection.Find with ignoreCase false returns null for a name that
            // does not exactly match, so these strings must match the public Items and MenuItems
            // property names.
            var pd = TypeDescriptor.GetProperties(this).Find("Items", false);
            cd.Changing(this, pd);
            _items.ClearAndDisposeItemsDirect();
            cd.Changed(this, pd);

            pd = TypeDescriptor.GetProperties(this).Find("MenuItems", false);
            cd.Changing(this, pd);
            _menuItems.ClearAndDisposeItemsDirect();
            cd.Changed(this, pd);
        }

        /// <summary>
        /// The base call handles the inherited lists. The cast throws InvalidCastException if the
        /// source is not a RibbonComboBox. Each source menu item is cloned, and clones that come
        /// back null are skipped, so the copy can end up with fewer menu items than the source.
        /// </summary>
        internal override void CopyItemsFrom(RibbonItem sourceItem)
        {
            base.CopyItemsFrom(sourceItem);

            var siCombo = (RibbonComboBox)sourceItem;
            foreach (RibbonItem item in siCombo.MenuItems)
            {
                RibbonItem copiedItem = (item).Clone();
                if (copiedItem != null)
                    _menuItems.AddDirect(copiedItem);
            }

        }

        /// <summary>
        /// Gives a newly created combo box its localized default label. The target collection
        /// argument is not used.
        /// </summary>
        internal override void InitializeNew(RibbonItemCollection collection)
        {
            Label = C1.Win.Ribbon.Localization.Strings.MiscStrings.ComboBox;
        }
        internal override RibbonItemTypeCode GetRibbonItemTypeCode()
        {
            return RibbonItemTypeCode.ComboBox;
        }
        /// <summary>
        /// Maps the two list tags to their collections. Any other tag returns null, which callers
        /// must be ready for.
        /// </summary>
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
        /// <summary>
        /// Lists the types the collection editor offers when adding a new item. Items only offers
        /// buttons and labels, because SelectedIndex and SelectedItem only treat RibbonButton
        /// entries as selectable. Any other tag returns null.
        /// </summary>
        internal override Type[] GetEditorNewItemTypes(ItemListType listType)
        {
            switch (listType)
            {
                case ItemListType.Items:
					return new Type[] { 
                        typeof(RibbonButton),
                        typeof(RibbonLabel) };
                // IsValidItem also accepts ControlHost and ToggleGroup items in this list, but the
                // editor does not offer them as new types.
                case ItemListType.ExtraItems:
                    return new Type[] { 
                        typeof(RibbonButton), 
                        typeof(RibbonColorPicker), 
                        typeof(RibbonColorPickerItem), 
                        typeof(RibbonGallery), 
                        typeof(RibbonLabel), 
                        typeof(RibbonMenu), 
                        typeof(RibbonSeparator), 
                        typeof(RibbonSplitButton),
                        typeof(RibbonToggleButton) };
            }
            return null;
        }
        /// <summary>
        /// Checks an item against a list by its TypeCode. For example, a Separator is rejected for
        /// Items but accepted for ExtraItems, and every type is rejected for any other tag. A null
        /// item throws when TypeCode is read.
        /// </summary>
        internal override bool IsValidItem(IRibbonItem item, ItemListType listType)
        {
            RibbonItemTypeCode typeCode = item.TypeCode;
            if (listType == ItemListType.Items)
            {
                if (typeCode == RibbonItemTypeCode.Button || typeCode == RibbonItemTypeCode.Label)
                    return true;
            }
            else if (listType == ItemListType.ExtraItems)
            {
                switch (typeCode)
                {
                    case RibbonItemTypeCode.Button:
                    case RibbonItemTypeCode.ColorPicker:
                    case RibbonItemTypeCode.ColorPickerItem:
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
            }
            return false;
        }
        /// <summary>
        /// Gives the collection editor a localized title for each list, or null for any other tag.
        /// </summary>
        internal override string GetEditorCaption(ItemListType listType)
        {
            switch (listType)
            {
                case ItemListType.Items:
                    return C1.Win.Ribbon.Localization.Strings.MiscStrings.ComboBoxItemsCE;
                case ItemListType.ExtraItems:
                    return C1.Win.Ribbon.Localization.Strings.MiscStrings.ComboBoxMenuCE;
            }
            return null;
        }
        internal override string GetTextLabel()
        {
            return Label;
        }
        #endregion methods

        #region loading/saving

        /// <summary>
        /// Loads the properties of the element from the specified XmlNode.
        /// </summary>
        /// <param name="node">XmlNode.</param>
        internal override void Load(XmlNode node, IRibbonControl rc)
        {
            // Full load: replaces both the inherited items and the menu items.
            this.LoadComboBoxProperties(node, rc, true);
        }
        /// <summary>
        /// Reads each value with the same default that SaveComboBoxProperties uses to omit it, so a
        /// saved file round-trips. Because Text is assigned through its setter, loading a text that
        /// differs from the current one raises TextChanged. With loadItems false, Items is left as
        /// it is, but the menu items are still replaced.
        /// </summary>
        internal void LoadComboBoxProperties(XmlNode node, IRibbonControl rc, bool loadItems)
        {
            this.LoadCommonProperties(node);

            Label = XmlUtil.Read(node, "label", string.Empty);
            LabelWidth = XmlUtil.Read(node, "labelWidth", -1);
            KeyTip = XmlUtil.Read(node, "keyTip", string.Empty);
            GapBeforeTextArea = XmlUtil.Read(node, "gapBeforeTextArea", 0);
            TextAreaWidth = XmlUtil.Read(node, "textAreaWidth", 80);
            MaxLength = XmlUtil.Read(node, "maxLength", 250);
            CueBanner = XmlUtil.Read(node, "cueBanner", string.Empty);
            Text = XmlUtil.Read(node, "text", string.Empty);
            ReadOnly = XmlUtil.Read(node, "readOnly", false);

            string value = XmlUtil.Read(node, "textAlign", string.Empty);
            // An empty string stands for a missing attribute and falls back to the default that
            // Save skips writing. Otherwise Enum.Parse matches the name case-sensitively and
            // throws ArgumentException for an unknown name. For example, "Center" gives
            // HorizontalAlignment.Center.
            if (value.Length > 0)
                TextAlign = (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), value);
            else TextAlign = HorizontalAlignment.Left;

            value = XmlUtil.Read(node, "dropDownStyle", string.Empty);
            if (value.Length > 0)
                DropDownStyle = (RibbonComboBoxStyle)Enum.Parse(typeof(RibbonComboBoxStyle), value);
            else DropDownStyle = RibbonComboBoxStyle.DropDown;

            value = XmlUtil.Read(node, "dropDownAlign", string.Empty);
            if (value.Length > 0)
                DropDownAlign = (DropDownAlignment)Enum.Parse(typeof(DropDownAlignment), value);
            else DropDownAlign = DropDownAlignment.Default;

            value = XmlUtil.Read(node, "autoCompleteMode", string.Empty);
            if (value.Length > 0)
                AutoCompleteMode = (ComboBoxAutoCompleteMode)Enum.Parse(typeof(ComboBoxAutoCompleteMode), value);
            else AutoCompleteMode = ComboBoxAutoCompleteMode.Append;

            MaxDropDownItems = XmlUtil.Read(node, "maxDropDownItems", 8);
            GripHandleVisible = XmlUtil.Read(node, "gripHandleVisible", false);

            this.LoadImageProperties(node);

            // load items
            if (loadItems)
            {
                // Clearing and disposing first makes loading replace the list rather than append
                // to it. Only element children are read, so comments, whitespace and text nodes
                // are skipped. Each item is added to the list before its own Load runs.
                // ItemDeserialized is raised only after the load, so handlers see a fully loaded
                // item.
                _items.ClearAndDisposeItems();
                XmlNode itemsNode = node.SelectSingleNode("items");
                if (itemsNode != null)
                {
                    foreach (XmlNode itemNode in itemsNode.ChildNodes)
                    {
                        if (itemNode.NodeType == XmlNodeType.Element)
                        {
                            RibbonItem item = RibbonItem.Create(itemNode, rc);
                            _items.Add(item);
                            item.Load(itemNode, rc);
                            rc.RaiseItemDeserialized(new ItemDeserializedEventArgs(item));
                        }
                    }
                }
            }

            // load menu items
            _menuItems.ClearAndDisposeItems();
            // The menu list is always cleared and reloaded, even when loadItems is false. A
            // missing "menuItems" node leaves it empty.
            XmlNode menuItemsNode = node.SelectSingleNode("menuItems");
            if (menuItemsNode != null)
            {
                foreach (XmlNode itemNode in menuItemsNode.ChildNodes)
                {
                    if (itemNode.NodeType == XmlNodeType.Element)
                    {
                        RibbonItem item = RibbonItem.Create(itemNode, rc);
                        _menuItems.Add(item);
                        item.Load(itemNode, rc);
                        rc.RaiseItemDeserialized(new ItemDeserializedEventArgs(item));
                    }
                }
            }

        }

        /// <summary>
        /// Saves the properties of the element to an XmlWriter.
        /// </summary>
        /// <param name="writer">XmlWriter</param>
        internal override void Save(XmlWriter writer)
        {
            writer.WriteStartElement("comboBox");
            this.SaveComboBoxProperties(writer, true);

            writer.WriteEndElement();
        }
        /// <summary>
        /// The defaults here mirror the ones in LoadComboBoxProperties. The enum values are written
        /// by name with ToString so that Enum.Parse can read them back. All attributes are written
        /// before the child "items" and "menuItems" elements, because XmlWriter rejects attributes
        /// once element content has started.
        /// </summary>
        internal void SaveComboBoxProperties(XmlWriter writer, bool saveItems)
        {
            this.SaveCommonProperties(writer);

            XmlUtil.Write(writer, "label", Label, string.Empty);
            XmlUtil.Write(writer, "labelWidth", LabelWidth, -1);
            XmlUtil.Write(writer, "keyTip", KeyTip, string.Empty);
            XmlUtil.Write(writer, "gapBeforeTextArea", GapBeforeTextArea, 0);
            XmlUtil.Write(writer, "textAreaWidth", TextAreaWidth, 80);
            XmlUtil.Write(writer, "maxLength", MaxLength, 250);
            XmlUtil.Write(writer, "cueBanner", CueBanner, string.Empty);
            XmlUtil.Write(writer, "text", Text, string.Empty);
            XmlUtil.Write(writer, "readOnly", ReadOnly, false);
            if (TextAlign != HorizontalAlignment.Left)
                writer.WriteAttributeString("textAlign", TextAlign.ToString());
            if (DropDownStyle != RibbonComboBoxStyle.DropDown)
                writer.WriteAttributeString("dropDownStyle", DropDownStyle.ToString());
            if (DropDownAlign != DropDownAlignment.Default)
                writer.WriteAttributeString("dropDownAlign", DropDownAlign.ToString());
            if (AutoCompleteMode != ComboBoxAutoCompleteMode.Append)
                writer.WriteAttributeString("autoCompleteMode", AutoCompleteMode.ToString());

            XmlUtil.Write(writer, "maxDropDownItems", MaxDropDownItems, 8);
            XmlUtil.Write(writer, "gripHandleVisible", GripHandleVisible, false);

            this.SaveImageProperties(writer);

            // save items
            if (saveItems && _items.Count > 0)
            {
                writer.WriteStartElement("items");

                foreach (RibbonItem item in _items)
                {
                    item.Save(writer);
                }

                writer.WriteEndElement();
            }

            // save menu items
            if (_menuItems.Count > 0)
            {
                writer.WriteStartElement("menuItems");

                foreach (RibbonItem item in _menuItems)
                {
                    item.Save(writer);
                }

                writer.WriteEndElement();
            }
        }
        #endregion loading/saving

        #region properties
        #region public
        /// <summary>
        /// Behaves exactly like the base property and is overridden only to attach the Advanced
        /// editor-browsable attribute.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public override bool CanBeAddedToQat
        {
            get { return base.CanBeAddedToQat; }
            set { base.CanBeAddedToQat = value; }
        }

        /// <summary>
        /// Gets an object representing the collection of the items contained in this RibbonComboBox.
        /// </summary>
        [C1Description("RibbonComboBox.Items")]
        [C1Category("Behavior")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RibbonItemCollection Items
        {
            // Hides the base property with new only to attach description, category and Content
            // serialization attributes. It returns the same collection object as base.Items.
            get
            {
                return base.Items;
            }
        }
        /// <summary>
        /// The designer serializes Items only when it holds at least one entry.
        /// </summary>
        protected override bool ShouldSerializeItems()
        {
            return base.Items.Count > 0;
        }

        /// <summary>
        /// Gets the collection of menu items at the bottom of the drop-down portion of this RibbonComboBox.
        /// </summary>
        [C1Description("RibbonComboBox.MenuItems")]
        [C1Category("Behavior")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RibbonItemCollection MenuItems
        {
            // There is no setter. Content serialization makes the designer write the collection's
            // entries instead of assigning a new collection.
            get
            {
                return _menuItems;
            }
        }
        /// <summary>
        /// Found by name by designer serialization. It keeps an empty menu list out of generated
        /// code.
        /// </summary>
        protected bool ShouldSerializeMenuItems()
        {
            return _menuItems.Count > 0;
        }
        #endregion public

        #region shared properties
        /// <summary>
        /// Gets or sets the label used to identify this RibbonComboBox.
        /// </summary>
        [C1Description("RibbonComboBox.Label")]
        [C1Category("Appearance")]
        [DefaultValue("")]
        [Localizable(true)]
        public string Label
        {
            // Stored in the shared object, like every property in this region except Text's change
            // handling.
            get { return SharedComboBox.Label; }
            set { SharedComboBox.Label = value; }
        }

        /// <summary>
        /// Gets or sets the KeyTip providing keyboard access to a RibbonComboBox.
        /// </summary>
        [C1Description("RibbonComboBox.KeyTip")]
        [C1Category("Behavior")]
        [DefaultValue("")]
        [Localizable(true)]
        public string KeyTip
        {
            get { return SharedComboBox.KeyTip; }
            set { SharedComboBox.KeyTip = value; }
        }

        /// <summary>
        /// Gets or sets the text in the RibbonComboBox.
        /// </summary>
        [C1Description("RibbonComboBox.Text")]
        [C1Category("Appearance")]
        [DefaultValue("")]
        [Localizable(true)]
        public string Text
        {
            // Null is turned into an empty string, so assigning null when the text is already
            // empty raises nothing. On a real change the text goes to the element first, and
            // RaiseTextChanged then copies the element's text into the shared object before firing
            // the events, so the getter returns the new value inside handlers.
            get { return SharedComboBox.Text; }
            set
            {
                if (value == null) value = string.Empty;
                if (SharedComboBox.Text != value)
                {
                    XRibbonComboBox.SetTextInternally(value);
                    RaiseTextChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets how text is aligned in the RibbonComboBox.
        /// </summary>
        [C1Description("RibbonComboBox.TextAlign")]
        [C1Category("Appearance")]
        [DefaultValue(HorizontalAlignment.Left)]
        [Localizable(true)]
        public HorizontalAlignment TextAlign
        {
            get { return SharedComboBox.TextAlign; }
            set { SharedComboBox.TextAlign = value; }
        }

        /// <summary>
        /// Specifies the style of the RibbonComboBox.
        /// </summary>
        [C1Description("RibbonComboBox.DropDownStyle")]
        [C1Category("Appearance")]
        [DefaultValue(RibbonComboBoxStyle.DropDown)]
        public RibbonComboBoxStyle DropDownStyle
        {
            get { return SharedComboBox.DropDownStyle; }
            set { SharedComboBox.DropDownStyle = value; }
        }

        /// <summary>
        /// Alignment of the drop-down portion relative to this component.
        /// </summary>
        [C1Description("RibbonDropDownBase.DropDownAlign")]
        [C1Category("Appearance")]
        [DefaultValue(DropDownAlignment.Default)]
        [Localizable(true)]
        public new DropDownAlignment DropDownAlign
        {
            // Hides the inherited DropDownAlign with new so that its value is stored in the shared
            // object.
            get { return SharedComboBox.DropDownAlign; }
            set { SharedComboBox.DropDownAlign = value; }
        }

        /// <summary>
        /// An option that controls how automatic completion works for the RibbonComboBox.
        /// </summary>
        [C1Description("RibbonComboBox.AutoCompleteMode")]
        [C1Category("Behavior")]
        [DefaultValue(ComboBoxAutoCompleteMode.Append)]
        public ComboBoxAutoCompleteMode AutoCompleteMode
        {
            get { return SharedComboBox.AutoCompleteMode; }
            set { SharedComboBox.AutoCompleteMode = value; }
        }
        #endregion shared properties

        #region new properties
        /// <summary>
        /// Gets/sets the index of the selected item in the drop-down list.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectedIndex
        {
            get
            {
            	// Returns the copy kept in the shared object, which RaiseSelectedIndexChanged
            	// refreshes from the element before handlers run.
            	return SharedComboBox.SelectedIndex;
            }
            set
            {
                // The valid range is -1 through Items.Count - 1. For example, with 3 items, -1
                // clears the selection, while 3 or -2 throws IndexOutOfRangeException. With no
                // items at all, 0 also throws.
                if (value < 0 || value >= _items.Count)
                {
                    if (value == -1)
                    {
                        XRibbonComboBox.SetSelectedItem(null, true);
                        return;
                    }
                    else
                        throw new IndexOutOfRangeException(C1.Win.Ribbon.Localization.Strings.MiscStrings.IndexOutOfRange);
                }

                // An index that points at an entry that is not a RibbonButton, such as a
                // RibbonLabel, is ignored without an error, and the current selection stays as it
                // was.
                RibbonButton item = Items[value] as RibbonButton;
                if (item != null)
                    XRibbonComboBox.SetSelectedItem(item.XRibbonButton, true);
            }
        }
        /// <summary>
        /// Gets/sets currently selected item. This property refers to the same property in the associated element.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RibbonButton SelectedItem
        {
            get
            {
                // Maps the element's selected button back to its owning ribbon item. The result is
                // null when nothing is selected or when the owner is not a RibbonButton.
                XRibbonButton item = XRibbonComboBox.SelectedItem;
                if (item != null)
                    return item.RibbonItem as RibbonButton;
                return null;
            }
            set
            {
                // Null clears the selection. A button that is not in Items is ignored without an
                // error, unlike an out-of-range SelectedIndex, which throws.
                if (value == null)
                {
                    XRibbonComboBox.SetSelectedItem(null, true);
                    return;
                }

                if (Items.IndexOf(value) < 0)
                    return;

                XRibbonComboBox.SetSelectedItem(value.XRibbonButton, true);
            }
        }
        /// <summary>
        /// Gets the index of the highlighted item in the drop-down list.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int HighlightedIndex
        {
            get
            {
                // Read straight from the element rather than from the shared object, so
                // RaiseHighlightedIndexChanged has nothing to copy before firing.
                return XRibbonComboBox.HighlightedIndex;
            }
        }
        /// <summary>
        /// Gets currently highlighted item. This property refers to the same property in the associated element.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RibbonButton HighlightedItem
        {
            get
            {
                XRibbonButton item = XRibbonComboBox.HighlightedItem;
                if (item != null)
                    return item.RibbonItem as RibbonButton;
                return null;
            }
        }
        /// <summary>
        /// Gets the native TextBox element of the combobox.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public TextBox TextBox
        {
            // Returns the element's own TextBox, so changes made to it bypass the Text setter of
            // this class.
            get { return XRibbonComboBox.TextBox; }
        }

        /// <summary>
        /// The width of the text label. Set to -1 to let the label calculate width automatically.
        /// </summary>
        [C1Description("RibbonComboBox.LabelWidth")]
        [C1Category("Appearance")]
        [DefaultValue(-1)]
        [Localizable(true)]
        public int LabelWidth
        {
            // Stored in the shared object, like the other layout values below. Load and Save use
            // -1, 0, 80, 250 and 8 as the defaults for these values, matching the DefaultValue
            // attributes.
            get { return SharedComboBox.LabelWidth; }
            set { SharedComboBox.LabelWidth = value; }
        }

        /// <summary>
        /// Gets or sets the gap between the label and text area when this RibbonComboBox appears on a RibbonGroup.
        /// </summary>
        [C1Description("RibbonComboBox.GapBeforeTextArea")]
        [C1Category("Appearance")]
        [DefaultValue(0)]
        [Localizable(true)]
        public int GapBeforeTextArea
        {
            get { return SharedComboBox.GapBeforeTextArea; }
            set { SharedComboBox.GapBeforeTextArea = value; }
        }

        /// <summary>
        /// Gets or sets the width of the combobox's text area.
        /// </summary>
        [C1Description("RibbonComboBox.TextAreaWidth")]
        [C1Category("Appearance")]
        [DefaultValue(80)]
        [Localizable(true)]
        public int TextAreaWidth
        {
            get { return SharedComboBox.TextAreaWidth; }
            set { SharedComboBox.TextAreaWidth = value; }
        }

        /// <summary>
        /// Textual cue, or tip, to prompt the user for information.
        /// </summary>
        [C1Description("RibbonComboBox.CueBanner")]
        [C1Category("Appearance")]
        [DefaultValue("")]
        [Localizable(true)]
        public string CueBanner
        {
            get { return SharedComboBox.CueBanner; }
            set { SharedComboBox.CueBanner = value; }
        }

        /// <summary>
        /// Gets or sets the maximum length of the string in the Text property.
        /// </summary>
        [C1Description("RibbonComboBox.MaxLength")]
        [C1Category("Behavior")]
        [DefaultValue(250)]
        [Localizable(true)]
        public int MaxLength
        {
            get { return SharedComboBox.MaxLength; }
            set { SharedComboBox.MaxLength = value; }
        }

        /// <summary>
        /// Indicates whether the contents of the component can be changed.
        /// </summary>
        [C1Description("RibbonComboBox.ReadOnly")]
        [C1Category("Behavior")]
        [DefaultValue(false)]
        public bool ReadOnly
        {
            get { return SharedComboBox.ReadOnly; }
            set { SharedComboBox.ReadOnly = value; }
        }

        /// <summary>
        /// Gets or sets the shortcut menu associated with the combobox.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new ContextMenuStrip ContextMenuStrip
        {
            // Hides the inherited property with new so that the menu is stored in the shared
            // object. It is hidden from the designer and is not serialized.
            get { return SharedComboBox.ContextMenuStrip; }
            set { SharedComboBox.ContextMenuStrip = value; }
        }

        /// <summary>
        /// Gets or sets the maximum number of items to display in the drop-down list.
        /// </summary>
        [C1Description("RibbonComboBox.MaxDropDownItems")]
        [C1Category("Behavior")]
        [DefaultValue(8)]
        public int MaxDropDownItems
        {
            get { return SharedComboBox.MaxDropDownItems; }
            set { SharedComboBox.MaxDropDownItems = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the drop-down list can be resized.
        /// </summary>
        [C1Description("RibbonComboBox.GripHandleVisible")]
        [C1Category("Appearance")]
        [DefaultValue(false)]
        public bool GripHandleVisible
        {
            get { return SharedComboBox.GripHandleVisible; }
            set { SharedComboBox.GripHandleVisible = value; }
        }

        /// <summary>
        /// The getter always returns null and the setter discards its value, so a large image can
        /// never be set on this item. It is also hidden from the property grid and from
        /// IntelliSense.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override Image LargeImage
        {
            get { return null; }
            set {  }
        }

        /// <summary>
        /// The getter always reports Automatic and the setter discards its value, so this relation
        /// cannot be changed on this item.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override TextImageRelation TextImageRelation 
        {
            get { return TextImageRelation.Automatic; }
            set { }
        }
        #endregion new properties
        #endregion public

        #region events
        #region event SelectedIndexChanged
        /// <summary>
        /// Occurs when the value of the SelectedIndex property changes.
        /// </summary>
        [C1Description("RibbonComboBox.SelectedIndexChanged")]
        [C1Category("Behavior")]
        public event System.EventHandler SelectedIndexChanged
        {
            // Handlers are stored in the shared object, not in this class. Remove checks for null
            // so a handler can be detached after the shared object is gone.
            add { SharedComboBox.SelectedIndexChanged += value; }
            remove { if (SharedComboBox != null) SharedComboBox.SelectedIndexChanged -= value; }
        }
        /// <summary>
        /// Raises the SelectedIndexChanged event.
        /// </summary>
        protected virtual void OnSelectedIndexChanged(EventArgs e)
        {
            // Fetches the handler list stored in the shared object and invokes it with this
            // RibbonComboBox as sender. Subclasses can override it to run code before or after the
            // handlers.
            EventHandler h = SharedComboBox.GetSelectedIndexChangedHandler();
            if (h != null) h(this, e);
        }
        /// <summary>
        /// The element's index is copied into the shared object before any handler runs, so
        /// SelectedIndex already reports the new value inside handlers. This item's event fires
        /// first, then the ribbon-level event. Nothing happens once the item is disposed.
        /// </summary>
        internal void RaiseSelectedIndexChanged()
        {
            if (!IsDisposed)
            {
                SharedComboBox.SelectedIndex = XRibbonComboBox.SelectedIndex;

                OnSelectedIndexChanged(EventArgs.Empty);
                RaiseRibbonEvent(RibbonEventType.SelectedIndexChanged);
            }
        }
        #endregion event SelectedIndexChanged


        #region event HighlightedIndexChanged
        /// <summary>
        /// Occurs when the value of the HighlightedIndex property changes.
        /// </summary>
        [C1Description("RibbonComboBox.HighlightedIndexChanged")]
        [C1Category("Behavior")]
        public event System.EventHandler HighlightedIndexChanged
        {
            add { SharedComboBox.HighlightedIndexChanged += value; }
            remove { if (SharedComboBox != null) SharedComboBox.HighlightedIndexChanged -= value; }
        }
        /// <summary>
        /// Raises the HighlightedIndexChanged event.
        /// </summary>
        protected virtual void OnHighlightedIndexChanged(EventArgs e)
        {
            // Same pattern as OnSelectedIndexChanged, using the handler list stored in the shared
            // object.
            EventHandler h = SharedComboBox.GetHighlightedIndexChangedHandler();
            if (h != null) h(this, e);
        }
        /// <summary>
        /// No copy step is needed here, since HighlightedIndex reads the element directly.
        /// </summary>
        internal void RaiseHighlightedIndexChanged()
        {
            if (!IsDisposed)
            {
                OnHighlightedIndexChanged(EventArgs.Empty);
                RaiseRibbonEvent(RibbonEventType.HighlightedIndexChanged);
            }
        }
        #endregion event HighlightedIndexChanged

        #region event GotFocus
        /// <summary>
        /// Occurs when the combo box receives focus.
        /// </summary>
        [C1Description("RibbonComboBox.GotFocus")]
        [C1Category("Focus")]
        public event System.EventHandler GotFocus
        {
            add { SharedComboBox.GotFocus += value; }
            remove { if (SharedComboBox != null) SharedComboBox.GotFocus -= value; }
        }
        /// <summary>
        /// Raises the GotFocus event.
        /// </summary>
        protected virtual void OnGotFocus(EventArgs e)
        {
            // Invokes the stored GotFocus handlers with this item as sender.
            EventHandler h = SharedComboBox.GetGotFocusHandler();
            if (h != null) h(this, e);
        }
        /// <summary>
        /// Fires this item's event and then the ribbon-level GotFocus event, unless the item is
        /// disposed.
        /// </summary>
        internal void RaiseGotFocus()
        {
            if (!IsDisposed)
            {
                OnGotFocus(EventArgs.Empty);
                RaiseRibbonEvent(RibbonEventType.GotFocus);
            }
        }
        #endregion event GotFocus

        #region event LostFocus
        /// <summary>
        /// Occurs when the combo box loses focus.
        /// </summary>
        [C1Description("RibbonComboBox.LostFocus")]
        [C1Category("Focus")]
        public event System.EventHandler LostFocus
        {
            add { SharedComboBox.LostFocus += value; }
            remove { if (SharedComboBox != null) SharedComboBox.LostFocus -= value; }
        }
        /// <summary>
        /// Raises the LostFocus event.
        /// </summary>
        protected virtual void OnLostFocus(EventArgs e)
        {
            EventHandler h = SharedComboBox.GetLostFocusHandler();
            if (h != null) h(this, e);
        }
        /// <summary>
        /// Fires this item's event and then the ribbon-level LostFocus event, unless the item is
        /// disposed.
        /// </summary>
        internal void RaiseLostFocus()
        {
            if (!IsDisposed)
            {
                OnLostFocus(EventArgs.Empty);
                RaiseRibbonEvent(RibbonEventType.LostFocus);
            }
        }
        #endregion event LostFocus

        #region event KeyDown
        /// <summary>
        /// Occurs when a key is first pressed.
        /// </summary>
        [C1Description("RibbonComboBox.KeyDown")]
        [C1Category("Key")]
        public event System.Windows.Forms.KeyEventHandler KeyDown
        {
            add { SharedComboBox.KeyDown += value; }
            remove { if (SharedComboBox != null) SharedComboBox.KeyDown -= value; }
        }
        /// <summary>
        /// Raises the KeyDown event.
        /// </summary>
        protected virtual void OnKeyDown(KeyEventArgs e)
        {
            KeyEventHandler h = SharedComboBox.GetKeyDownHandler();
            if (h != null) h(this, e);
        }
        /// <summary>
        /// The caller's KeyEventArgs is passed through unchanged, so flags set by handlers, such as
        /// Handled, are visible to the caller afterwards. Unlike the other Raise methods, the key
        /// events raise no ribbon-level event.
        /// </summary>
        internal void RaiseKeyDown(KeyEventArgs e)
        {
            if (!IsDisposed)
            {
                OnKeyDown(e);
            }
        }
        #endregion event KeyDown

        #region event KeyPress
        /// <summary>
        /// Occurs when the user presses and releases a key.
        /// </summary>
        [C1Description("RibbonComboBox.KeyPress")]
        [C1Category("Key")]
        public event System.Windows.Forms.KeyPressEventHandler KeyPress
        {
            add { SharedComboBox.KeyPress += value; }
            remove { if (SharedComboBox != null) SharedComboBox.KeyPress -= value; }
        }
        /// <summary>
        /// Raises the KeyPress event.
        /// </summary>
        protected virtual void OnKeyPress(KeyPressEventArgs e)
        {
            KeyPressEventHandler h = SharedComboBox.GetKeyPressHandler();
            if (h != null) h(this, e);
        }
        /// <summary>
        /// The caller's KeyPressEventArgs is passed on as is, so a handler that sets Handled or
        /// changes KeyChar changes the object the caller holds.
        /// </summary>
        internal void RaiseKeyPress(KeyPressEventArgs e)
        {
            if (!IsDisposed)
            {
                OnKeyPress(e);
            }
        }
        #endregion event KeyPress

        #region event KeyUp
        /// <summary>
        /// Occurs when a key is released.
        /// </summary>
        [C1Description("RibbonComboBox.KeyUp")]
        [C1Category("Key")]
        public event System.Windows.Forms.KeyEventHandler KeyUp
        {
            add { SharedComboBox.KeyUp += value; }
            remove { if (SharedComboBox != null) SharedComboBox.KeyUp -= value; }
        }
        /// <summary>
        /// Raises the KeyUp event.
        /// </summary>
        protected virtual void OnKeyUp(KeyEventArgs e)
        {
            KeyEventHandler h = SharedComboBox.GetKeyUpHandler();
            if (h != null) h(this, e);
        }
        /// <summary>
        /// Same pass-through as RaiseKeyDown, again with no ribbon-level event.
        /// </summary>
        internal void RaiseKeyUp(KeyEventArgs e)
        {
            if (!IsDisposed)
            {
                OnKeyUp(e);
            }
        }
        #endregion event KeyUp

        #region event TextChanged
        /// <summary>
        /// Event raised when the text is changed.
        /// </summary>
        [C1Description("RibbonComboBox.TextChanged")]
        [C1Category("PropertyChanged", "Property Changed")]
        public event System.EventHandler TextChanged
        {
            add { SharedComboBox.TextChanged += value; }
            remove { if (SharedComboBox != null) SharedComboBox.TextChanged -= value; }
        }
        /// <summary>
        /// Raises the TextChanged event.
        /// </summary>
        protected virtual void OnTextChanged(EventArgs e)
        {
            EventHandler h = SharedComboBox.GetTextChangedHandler();
            if (h != null) h(this, e);
        }
        /// <summary>
        /// Reached from the Text setter and possibly from the element. It copies the element's text
        /// into the shared object first, so the Text getter returns the new value inside handlers.
        /// </summary>
        internal void RaiseTextChanged()
        {
            if (!IsDisposed)
            {
                SharedComboBox.Text = XRibbonComboBox.Text;

                OnTextChanged(EventArgs.Empty);
                RaiseRibbonEvent(RibbonEventType.TextChanged);
            }
        }
        #endregion event TextChanged

        #region event ChangeCommitted
        /// <summary>
        /// Occurs when the user commits changes to the combo box.
        /// </summary>
        [C1Description("RibbonComboBox.ChangeCommitted")]
        [C1Category("Behavior")]
        public event System.EventHandler ChangeCommitted
        {
            add { SharedComboBox.ChangeCommitted += value; }
            remove { if (SharedComboBox != null) SharedComboBox.ChangeCommitted -= value; }
        }
        /// <summary>
        /// Raises the ChangeCommitted event.
        /// </summary>
        protected virtual void OnChangeCommitted(EventArgs e)
        {
            EventHandler h = SharedComboBox.GetChangeCommittedHandler();
            if (h != null) h(this, e);
        }
        /// <summary>
        /// Fires this item's ChangeCommitted handlers and then the ribbon-level event, unless the
        /// item is disposed.
        /// </summary>
        internal void RaiseChangeCommitted()
        {
            if (!IsDisposed)
            {
                OnChangeCommitted(EventArgs.Empty);
                RaiseRibbonEvent(RibbonEventType.ChangeCommitted);
            }
        }
        #endregion event ChangeCommitted

        #region event ChangeCanceled
        /// <summary>
        /// Occurs when the user cancels changes to the combo box.
        /// </summary>
        [C1Description("RibbonComboBox.ChangeCanceled")]
        [C1Category("Behavior")]
        public event System.EventHandler ChangeCanceled
        {
            add { SharedComboBox.ChangeCanceled += value; }
            remove { if (SharedComboBox != null) SharedComboBox.ChangeCanceled -= value; }
        }
        /// <summary>
        /// Raises the ChangeCanceled event.
        /// </summary>
        protected virtual void OnChangeCanceled(EventArgs e)
        {
            EventHandler h = SharedComboBox.GetChangeCanceledHandler();
            if (h != null) h(this, e);
        }
        /// <summary>
        /// Fires this item's ChangeCanceled handlers and then the ribbon-level event, unless the
        /// item is disposed.
        /// </summary>
        internal void RaiseChangeCanceled()
        {
            if (!IsDisposed)
            {
                OnChangeCanceled(EventArgs.Empty);
                RaiseRibbonEvent(RibbonEventType.ChangeCanceled);
            }
        }
        #endregion event ChangeCanceled
        #endregion events

        #region internal members
        #region element access
		/// <summary>
		/// A null element gives null here. Any element of another type throws InvalidCastException,
		/// so CreateElement must keep creating an XRibbonComboBox.
		/// </summary>
		internal XRibbonComboBox XRibbonComboBox
		{ get { return (XRibbonComboBox)XRibbonElement; } }
		/// <summary>
		/// Typed view of the shared object created in CreateSharedItem. Almost every public
		/// property and event of this class goes through it.
		/// </summary>
		internal SharedComboBox SharedComboBox
		{ get { return (SharedComboBox)SharedItem;  } }
        #endregion element access
        #endregion internal members
    }
}
