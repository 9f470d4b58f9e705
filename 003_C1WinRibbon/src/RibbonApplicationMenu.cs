/*
 * Models the ribbon's application menu as a drop-down item with three item lists: the inherited
 * list for the left pane, plus right and bottom lists created in CreateCollections. Each list is
 * tied to an ItemListType, and GetItems, GetEditorNewItemTypes, IsValidItem and GetEditorCaption
 * switch on that type, so designer editors and validation treat each pane separately. Load and
 * Save carry the menu's attributes followed by one optional child element per pane, using matching
 * defaults on both sides. Most appearance properties are not stored here but forwarded to the
 * element built in CreateElement, reached through the XRibbonAppMenu cast.
 */
using System;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Xml;
using System.ComponentModel.Design;
using C1.Framework;
using C1.Win.Ribbon.Localization;
namespace C1.Win.Ribbon
{
    /// <summary>
    /// Main application menu. It holds a left pane (the base Items), a right pane and a bottom
    /// pane, each with its own allowed item types and XML element.
    /// </summary>
    [DefaultEvent("DoubleClick")]
    public class RibbonApplicationMenu : RibbonDropDownBase, IThemedIconItem
    {
        #region fields
        /// <summary>
        /// Right and bottom pane lists; they are null until CreateCollections runs, so
        /// ClearCollections, GetItems and the pane properties depend on that call having happened
        /// first. The bottom list is tagged ExtraItems, which is why every ItemListType switch here
        /// maps ExtraItems to the bottom pane.
        /// </summary>
        internal RibbonItemCollection _rightPaneItems, _bottomPaneItems;
        /// <summary>
        /// Kept on this object rather than on the element, unlike Text or DropDownWidth; it is
        /// round-tripped through the allowExtendedSubmenuHeight attribute.
        /// </summary>
        private bool _allowExtendedSubmenuHeight;
        /// <summary>
        /// Name of the XML element Save opens; it is assigned only here and returned by
        /// GetNodeName, so that method and Save agree.
        /// </summary>
        private string _nodeName = "appMenu";
        #endregion fields
        #region m_c_&_m_d_Methods
        /// <summary>
        /// Initializes new instance of <see cref="RibbonApplicationMenu"/> class.
        /// </summary>
        public RibbonApplicationMenu()
        {
        }
        #endregion m_c_&_m_d_Methods
        internal string GetNodeName() { return _nodeName; }
        internal override void CreateElement()
        {
            // The forwarding properties (Text, KeyTip, Appearance, DropDownWidth) cast
            // XRibbonElement to XRibbonAppMenu, so the element created here must be of that type.
            XRibbonElement = new XRibbonAppMenu(this);
        }
        #region collections
        /// <summary>
        /// Base creates the left-pane list first; the two extra lists are keyed by their
        /// ItemListType so GetItems can map them back.
        /// </summary>
        internal override void CreateCollections()
        {
            // The base call runs first so the left-pane list exists alongside the two extra lists
            // created next.
            base.CreateCollections();
            _rightPaneItems = new RibbonItemCollection(this, ItemListType.RightPaneItems);
            _bottomPaneItems = new RibbonItemCollection(this, ItemListType.ExtraItems);
        }
        internal override void ClearCollections()
        {
            // Disposes the items of all three panes; the two extra lists must already exist, so
            // this relies on CreateCollections having run.
            base.ClearCollections();
            _rightPaneItems.ClearAndDisposeItemsDirect();
            _bottomPaneItems.ClearAndDisposeItemsDirect();
        }
        /// <summary>
        /// Child items are cleared first, then each pane is emptied between Changing and Changed so
        /// the designer records one undoable change per property. The property names must match the
        /// public property names.
        /// </summary>
        internal override void ClearCollectionsOnDesignSurface(IRibbonClientDesigner cd)
        {
            // Each child clears its own nested collections through the designer before the lists
            // holding it are emptied, so those nested changes are recorded while the children
            // still exist.
            foreach (RibbonItem item in _items)
                item.ClearCollectionsOnDesignSurface(cd);
            foreach (RibbonItem item in _rightPaneItems)
                item.ClearCollectionsOnDesignSurface(cd);
            foreach (RibbonItem item in _bottomPaneItems)
                item.ClearCollectionsOnDesignSurface(cd);
            // LeftPaneItems is the public view of the inherited _items list, so its descriptor is
            // used for the left pane.
            PropertyDescriptor pd = TypeDescriptor.GetProperties(this)["LeftPaneItems"];
            cd.Changing(this, pd);
            _items.ClearAndDisposeItemsDirect();
            cd.Changed(this, pd);
            pd = TypeDescriptor.GetProperties(this)["RightPaneItems"];
            cd.Changing(this, pd);
            _rightPaneItems.ClearAndDisposeItemsDirect();
            cd.Changed(this, pd);
            pd = TypeDescriptor.GetProperties(this)["BottomPaneItems"];
            cd.Changing(this, pd);
            _bottomPaneItems.ClearAndDisposeItemsDirect();
            cd.Changed(this, pd);
        }
        internal override RibbonItemTypeCode GetRibbonItemTypeCode() { return RibbonItemTypeCode.AppMenu; }
        /// <summary>
        /// ExtraItems maps to the bottom pane; any other list type yields null.
        /// </summary>
        internal override RibbonItemCollectionBase GetItems(ItemListType listType)
        {
            // Example: GetItems(ItemListType.RightPaneItems) returns the same object exposed as
            // RightPaneItems, and ItemListType.Items returns the inherited list behind
            // LeftPaneItems.
            switch (listType)
            {
                case ItemListType.Items:
                    return _items;
                case ItemListType.RightPaneItems:
                    return _rightPaneItems;
                case ItemListType.ExtraItems:
                    return _bottomPaneItems;
            }
            return null;
        }
        /// <summary>
        /// Lists the types a collection editor offers as new items for each pane; a fresh array is
        /// built on each call, and list types other than the three panes get null.
        /// </summary>
        internal override Type[] GetEditorNewItemTypes(ItemListType listType)
        {
            switch (listType)
            {
                case ItemListType.Items:
                    return new Type[] { 
                        typeof(RibbonButton) , 
                        typeof(RibbonLabel), 
                        typeof(RibbonMenu), 
                        typeof(RibbonSeparator),
                        typeof(RibbonSplitButton) ,
                        typeof(RibbonToggleButton) };
                case ItemListType.RightPaneItems:
                    return new Type[] { typeof(RibbonListItem) };
                case ItemListType.ExtraItems:
                    return new Type[] { typeof(RibbonButton) };
            }
            return null;
        }
        /// <summary>
        /// The left pane also accepts control hosts, although they are not offered among the
        /// editor's new-item types.
        /// </summary>
        internal override bool IsValidItem(IRibbonItem item, ItemListType listType)
        {
            // result starts false, so an item type not listed for its pane, or any list type
            // besides the three panes, is rejected. Example: a ListItem is accepted in
            // RightPaneItems but rejected in Items and ExtraItems; a Button passes in Items and
            // ExtraItems but not in RightPaneItems.
            bool result = false;
            var type = item.TypeCode;

            if (listType == ItemListType.Items)
            {
                switch (type)
                {
                    case RibbonItemTypeCode.Button:
                    case RibbonItemTypeCode.ControlHost:
                    case RibbonItemTypeCode.Label:
                    case RibbonItemTypeCode.Menu:
                    case RibbonItemTypeCode.Separator:
                    case RibbonItemTypeCode.SplitButton:
                    case RibbonItemTypeCode.ToggleButton:
                        {
                            result = true;
                        }
                        break;
                }
            }
            else if (listType == ItemListType.RightPaneItems)
            {
                result = type == RibbonItemTypeCode.ListItem;
            }
            else if (listType == ItemListType.ExtraItems)
            {
                result = type == RibbonItemTypeCode.Button;
            }

            return result;                
        }
        /// <summary>
        /// Returns the localized editor caption for each of the three panes, and null for any other
        /// list type.
        /// </summary>
        internal override string GetEditorCaption(ItemListType listType)
        {
            switch (listType)
            {
                case ItemListType.Items:
                    return C1.Win.Ribbon.Localization.Strings.MiscStrings.AppMenuLeftCE;
                case ItemListType.RightPaneItems:
                    return C1.Win.Ribbon.Localization.Strings.MiscStrings.AppMenuRightCE;
                case ItemListType.ExtraItems:
                    return C1.Win.Ribbon.Localization.Strings.MiscStrings.AppMenuBottomCE;
            }
            return null;
        }
        #endregion collections
        #region serialization
        internal override string GetTextLabel() { return Text; }

        // Load
        internal override void Load(XmlNode nd, IRibbonControl rc)
        {
            // Attribute defaults match the DefaultValue attributes and the Save defaults, so
            // values left out on save read back the same.
            this.Name = XmlUtil.Read(nd, "id", string.Empty);
            // Reads the shared attributes handled by the base class; the menu's own attributes
            // follow.
            LoadCommonProperties(nd);
            this.Text = XmlUtil.Read(nd, "text", string.Empty);
            this.KeyTip = XmlUtil.Read(nd, "keyTip", string.Empty);
            this.AllowExtendedSubmenuHeight = XmlUtil.Read(nd, "allowExtendedSubmenuHeight", false);
            this.DropDownWidth = XmlUtil.Read(nd, "dropDownWidth", 350);
            LoadImageProperties(nd);
            // LeftPane
            _items.ClearAndDisposeItems();
            // Each pane is emptied before its element is looked up, so a missing leftPane,
            // rightPane or bottomPane element leaves that pane empty rather than keeping old
            // items. Example: XML with only a rightPane element loads into an empty left pane and
            // an empty bottom pane.
            var empty = nd.SelectSingleNode("leftPane");
            if (empty != null)
                foreach (XmlNode nodeChild in empty.ChildNodes)
                {
                    // Text, comments and whitespace nodes are skipped; only elements become items.
                    if (nodeChild.NodeType == XmlNodeType.Element)
                    {
                        // The child element decides which item type is created; item.Load then
                        // fills in its attributes.
                        RibbonItem item = RibbonItem.Create(nodeChild, rc);
                        // The item is added before Load so it already has its owner and control
                        // while reading its properties.
                        _items.Add(item);
                        item.Load(nodeChild, rc);
                        // Raised after item.Load so handlers see the item with its saved
                        // properties applied.
                        rc.RaiseItemDeserialized(new ItemDeserializedEventArgs(item));
                    }
                }
            // RightPane
            _rightPaneItems.ClearAndDisposeItems();
            // Same create, add, load and notify order as the left pane, reading the rightPane
            // element.
            empty = nd.SelectSingleNode("rightPane");
            if (empty != null)
                foreach (XmlNode nodeChild in empty.ChildNodes)
                {
                    if (nodeChild.NodeType == XmlNodeType.Element)
                    {
                        RibbonItem item = RibbonItem.Create(nodeChild, rc);
                        _rightPaneItems.Add(item);
                        item.Load(nodeChild, rc);
                        rc.RaiseItemDeserialized(new ItemDeserializedEventArgs(item));
                    }
                }
            // BottomPane
            _bottomPaneItems.ClearAndDisposeItems();
            // Same order again for the bottomPane element.
            empty = nd.SelectSingleNode("bottomPane");
            if (empty != null)
                foreach (XmlNode nodeChild in empty.ChildNodes)
                {
                    if (nodeChild.NodeType == XmlNodeType.Element)
                    {
                        RibbonItem item = RibbonItem.Create(nodeChild, rc);
                        _bottomPaneItems.Add(item);
                        item.Load(nodeChild, rc);
                        rc.RaiseItemDeserialized(new ItemDeserializedEventArgs(item));
                    }
                }
        }

        //Save
        internal override void Save(XmlWriter writer)
        {
            // Defaults passed to XmlUtil.Write mirror those used in Load, so the saved file and
            // the loaded state stay consistent.
            writer.WriteStartElement(_nodeName);
            // All attribute writes come before any pane element, since an XmlWriter can add
            // attributes to the open element only until child content is written.
            SaveCommonProperties(writer);
            XmlUtil.Write(writer, "text", this.Text, string.Empty);
            XmlUtil.Write(writer, "keyTip", this.KeyTip, string.Empty);
            XmlUtil.Write(writer, "allowExtendedSubmenuHeight", this.AllowExtendedSubmenuHeight, false);
            XmlUtil.Write(writer, "dropDownWidth", this.DropDownWidth, 350);
            SaveImageProperties(writer);
            // LeftPane items
            if (_items.Count > 0)
            {
                // An empty pane writes no element; Load treats a missing element as an empty pane,
                // so the round trip keeps it empty.
                writer.WriteStartElement("leftPane");
                foreach (RibbonItem item in _items)
                    item.Save(writer);
                writer.WriteEndElement();
            }
            // RightPane items
            if (_rightPaneItems.Count > 0)
            {
                writer.WriteStartElement("rightPane");
                foreach (RibbonItem item in _rightPaneItems)
                    item.Save(writer);
                writer.WriteEndElement();
            }
            // BottomPane items
            if (_bottomPaneItems.Count > 0)
            {
                writer.WriteStartElement("bottomPane");
                foreach (RibbonItem item in _bottomPaneItems)
                    item.Save(writer);
                writer.WriteEndElement();
            }
            // Closes the element opened with _nodeName.
            writer.WriteEndElement();
        }
        #endregion serialization

        #region Design Time Properties
        [
        C1Category("DropDown", "Drop-Down"),
        C1Description("RibbonApplicationMenu.LeftPaneItems", "Gets the collection of items in the left pane of the application menu."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public RibbonItemCollection LeftPaneItems { get { return (RibbonItemCollection)_items; } }
        /// <summary>
        /// The designer picks up the ShouldSerialize naming pattern, so an empty pane is left out
        /// of generated code; the same Count &gt; 0 test gates the pane elements in Save.
        /// </summary>
        protected bool ShouldSerializeLeftPaneItems() { return _items.Count > 0; }
        [
        C1Category("DropDown", "Drop-Down"),
        C1Description("RibbonApplicationMenu.RightPaneItems", "Gets the collection of items in the right pane of the application menu."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public RibbonItemCollection RightPaneItems { get { return _rightPaneItems; } }
        protected bool ShouldSerializeRightPaneItems() { return _rightPaneItems.Count > 0; }
        [
        C1Category("DropDown", "Drop-Down"),
        C1Description("RibbonApplicationMenu.BottomPaneItems", "Gets the collection of items in the bottom pane of the application menu."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public RibbonItemCollection BottomPaneItems { get { return _bottomPaneItems; } }
        protected bool ShouldSerializeBottomPaneItems() { return _bottomPaneItems.Count > 0; }
        [
        C1Category("Behavior"),
        C1Description("RibbonApplicationMenu.Visible", "Gets or sets whether the application menu button is visible."),
        DefaultValue(true)
        ]
        public override bool Visible
        {
            get { return base.Visible; }
            set
            {
                // Relayout runs only on a real change and only once the ribbon element exists, so
                // setting this during construction or load does not lay out the ribbon.
                if (Visible != value)
                {
                    base.Visible = value;
                    // When RibbonControl is not a C1Ribbon, the cast gives null and only the base
                    // value changes, with no relayout.
                    var ribbon = RibbonControl as C1Ribbon;
                    if (ribbon != null && ribbon.IsRibbonElementCreated())
                    {
                        ribbon.CheckHeaderLayout();
                        RibbonControl.Update(true, true);
                    }
                }
            }
        }
        [
        C1Category("Appearance"),
        C1Description("RibbonApplicationMenu.Appearance", "Gets or sets the application menu appearance."),
        DefaultValue(AppMenuAppearance.Default)
        ]
        public AppMenuAppearance Appearance
        {
            // The value is stored only on the element; this property has no field of its own.
            get { return XRibbonAppMenu.Appearance; }
            set { XRibbonAppMenu.Appearance = value; }
        }
        [
        C1Category("Appearance"),
        C1Description("RibbonApplicationMenu.Text", "Gets or sets the text associated with the application menu."),
        DefaultValue(""),
        Localizable(true)
        ]
        public string Text
        {
            get { return XRibbonAppMenu.Text; }
            set { XRibbonAppMenu.Text = value; }
        }
        [
        C1Category("Behavior"),
        C1Description("RibbonApplicationMenu.KeyTip", "Gets or sets the KeyTip providing keyboard access to the application menu."),
        DefaultValue(""),
        Localizable(true)
        ]
        public string KeyTip
        {
            get { return XRibbonAppMenu.KeyTip; }
            // KeyTips are stored upper-cased in the current culture; null becomes an empty string.
            set { XRibbonAppMenu.KeyTip = (value != null ? value.ToUpper(System.Globalization.CultureInfo.CurrentCulture) : string.Empty); }
        }

        [
        C1Category("DropDown", "Drop-Down"),
        C1Description("RibbonApplicationMenu.AllowExtendedSubmenuHeight", "Indicates whether the submenu options can extend outside the application menu."),
        DefaultValue(false)
        ]
        public bool AllowExtendedSubmenuHeight
        {
            // Plain field access: setting it triggers no relayout or element update here.
            get { return _allowExtendedSubmenuHeight; }
            set { _allowExtendedSubmenuHeight = value; }
        }
        [
        C1Category("DropDown", "Drop-Down"),
        C1Description("RibbonApplicationMenu.MenuWidth", "Gets or sets the width of the application menu."),
        DefaultValue(350),
        Localizable(true)
        ]
        public int DropDownWidth
        {
            // The width lives on the pane sub-element of the menu element; Load and Save default
            // it to 350, matching DefaultValue.
            get { return XRibbonAppMenu.XRibbonAppMenuPane.DropDownWidth; }
            set { XRibbonAppMenu.XRibbonAppMenuPane.DropDownWidth = value; }
        }
        #endregion Design Time Properties

        #region Runtime properties
        /// <summary>
        /// Hidden because LeftPaneItems exposes the same list; serializing both would write the
        /// items twice.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new RibbonItemCollection Items
        {
            // Returns the same list object as LeftPaneItems, reached through the base property.
            get { return base.Items; }
        }
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override TextImageRelation TextImageRelation
        {
            // Fixed values with setters that ignore input, so designer or loader writes have no
            // effect.
            get { return TextImageRelation.Automatic; }
            set { }
        }
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override SupportedGroupSizing SupportedGroupSizing
        {
            // Like TextImageRelation, returns a constant and ignores assignments.
            get { return SupportedGroupSizing.Any; }
            set { }
        }
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool FlipImageRtl
        {
            // Returns a constant and ignores assignments, so right-to-left flipping is never
            // applied to this item's image.
            get { return false; }
            set { }
        }
        #endregion Runtime properties

        /// <summary>Occurs when the user double-clicks on the item.</summary>
        [
        C1Category("Action"),
        C1Description("RibbonApplicationMenu.DoubleClick", "Occurs when the application menu button is double-clicked.")
        ]
        public event EventHandler DoubleClick;
        /// <summary>
        /// Raises the <see cref="DoubleClick"/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> containing the event data.</param>
        protected virtual void OnDoubleClick(EventArgs e)
        {
            // With no handlers attached, nothing is called; a subclass override runs before the
            // ribbon-wide event that RaiseDoubleClick raises next.
            DoubleClick?.Invoke(this, e);
        }

        internal void RaiseDoubleClick()
        {
            // A disposed menu raises neither the DoubleClick event nor the ribbon event.
            if (!this.IsDisposed)
            {
                // Mouse capture is released before the handlers run so a handler that opens a
                // dialog still gets mouse input.
                C1.Util.Win.Win32.ReleaseCapture();
                OnDoubleClick(EventArgs.Empty);
                // The ribbon-wide event follows the menu's own DoubleClick handlers.
                RaiseRibbonEvent(RibbonEventType.DoubleClick);
            }
        }

        bool IThemedIconItem.IsDarkTheme()
        {
            // style is null when there is no ribbon control or the control has no style; the check
            // then falls through to false.
            var style = this.RibbonControl?.RibbonStyle;
            // Dark theme is decided from the application button brush color; with no control or
            // style it reports light.
            if (style != null && !Util.IsLightColor(style.BrushSet.GetBrushProvider(StyleBrush.AppButton).GetBrushColor()))
                return true;
            return false;
        }
        /// <summary>
        /// This cast is valid because CreateElement assigns an XRibbonAppMenu; every forwarding
        /// property goes through it.
        /// </summary>
        internal XRibbonAppMenu XRibbonAppMenu { get { return (XRibbonAppMenu)XRibbonElement; } }
    }
}
