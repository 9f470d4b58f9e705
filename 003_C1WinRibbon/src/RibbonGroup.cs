/*
 * Manages one ribbon group as a designer component. Each instance owns its own element (_xGroup)
 * and item list, and works with a SharedGroup that holds the group's settings, icon set and event
 * handlers, so copies made by Clone stay in sync and compare equal. Most public properties and
 * events forward directly to the SharedGroup, while owner, ribbon control and lifetime stay per
 * instance. Ownership flows downward: SetOwner adopts the owner's ribbon control, SetRibbonControl
 * registers with that control's client designer and hands the control to the items, and
 * UpdateVisible pushes visibility changes to the items and the shared state. Load and Save map the
 * group, its icon, QAT positions and child items to and from a group XML element; teardown runs
 * Detach, then the rest of Dispose.
 */
#region ================================================================================ NAMESPACES (outside)

using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using C1.Framework;
using C1.Util.Win;
using C1.Win.Ribbon.Localization;


#endregion NAMESPACES

namespace C1.Win.Ribbon
{
    #region ================================================================================ NAMESPACES (inside)


    #endregion NAMESPACES
    /// <summary>
    /// Per-instance fields track placement and lifetime, while content, settings and handlers live
    /// in the SharedGroup that clones share.
    /// </summary>
    [ToolboxItem(false)]
    [DesignTimeVisible(false)]
    [DefaultEvent("DialogLauncherClick")]
    public class RibbonGroup : Component, IRibbonItem
    {
        #region ================================================================================ PRIVATE FIELDS

        // fields
        XRibbonGroup _xGroup;

        /// <summary>
        /// State shared by this group and every clone made from it; the constructor creates it,
        /// Clone reuses it, and Dispose sets it to null, after which equality, ParentVisible and
        /// event removal fall back to per-instance behaviour.
        /// </summary>
        SharedGroup _sharedGroup;


        /// <summary>
        /// Ribbon control this group is attached to; it stays null until an owner with a control is
        /// set, and while it is null the internal Initializing property is true, so calls into the
        /// control are skipped.
        /// </summary>
        IRibbonControl _ribbonControl;

        /// <summary>
        /// Per-instance list of child items; clones get their own list filled with item clones
        /// rather than sharing this one.
        /// </summary>
        RibbonItemCollection _items;

        /// <summary>
        /// Owner set through IRibbonItem.SetOwner; the RibbonTab case is what Dispose and TabDirect
        /// rely on.
        /// </summary>
        IRibbonItem _owner;
        RibbonGroupCollection _ownerCollection;

        /// <summary>
        /// _disposed marks that Dispose has run and _detached makes Detach run once; either one
        /// also forces Initializing to true.
        /// </summary>
        bool _disposed;
        bool _detached;
        #endregion PRIVATE FIELDS


        #region ================================================================================ CONSTRUCTORS

        /// <summary>
        /// Delegates with an empty caption, so a group built this way starts with Text equal to an
        /// empty string.
        /// </summary>
        public RibbonGroup()
        : this(string.Empty)
        {
        }

        public RibbonGroup(string text)
        {
            // Must run first: SharedGroup is built around the element this creates, and setting
            // Text below writes into the shared group.
            CreateElementAndCollection();
            _sharedGroup = new SharedGroup(_xGroup);
            Text = text;
        }

        /// <summary>
        /// Unhooks the group without disposing the component: removes the element as a floatie
        /// owner in the client designer, disposes the child items and takes the element out of the
        /// shared group. Repeated calls return at once because of _detached.
        /// </summary>
        internal void Detach()
        {
            if (_detached)
            {
                return;
            }
            if (_ribbonControl != null)
            {
                IRibbonClientDesigner cd = _ribbonControl.ClientDesigner;
                if (cd != null)
                {
                    cd.RemoveFloatieOwner(_xGroup);
                }
            }
            _items.ClearAndDisposeItemsDirect();

            // Undoes the Append that Clone performs for a copy, so the shared group stops tracking
            // this element.
            _sharedGroup.Remove(_xGroup);
            _detached = true;
        }

        /// <summary>
        /// With disposing true, this detaches first, lets Component.Dispose run, then, once only,
        /// removes the group from its owning tab's Groups, drops the shared state and disposes the
        /// element. With disposing false it only sets _disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Detach();
            }
            base.Dispose(disposing);
            if (!_disposed)
            {
                if (disposing)
                {
                    if (_owner is RibbonTab)
                    {
                        RibbonGroupCollection c = ((RibbonTab)_owner).Groups;
                        // Removal is skipped when the tab's Groups is null or already empty.
                        if (c != null && c.Count > 0)
                        {
                            c.Remove(this);
                        }
                    }
                    // Clearing this makes later Equals and GetHashCode use reference identity and
                    // turns event removal into a no-op.
                    _sharedGroup = null;
                    _xGroup.Dispose();
                }
                _disposed = true;
            }
        }
        #endregion CONSTRUCTORS

        #region ================================================================================ INTERNAL

        #region ================================================================================ MISC INTERNAL

        /// <summary>
        /// Builds a fresh element and item list for this instance; the constructor calls it, and
        /// Clone calls it to replace the references copied by MemberwiseClone.
        /// </summary>
        internal void CreateElementAndCollection()
        {
            _xGroup = new XRibbonGroup(this);
            _items = new RibbonItemCollection(this, ItemListType.Items);
        }

        // used when copying groups between ribbons, tabs etc
        internal void CopyItemsFrom(RibbonGroup sourceGroup)
        {
            // Items whose Clone returns null are skipped, so the copy can hold fewer items than
            // the source.
            foreach (RibbonItem rItem in sourceGroup.Items)
            {
                RibbonItem newItem = rItem.Clone();
                if (newItem != null)
                {
                    _items.AddDirect(newItem);
                }
            }
        }

        /// <summary>
        /// Gives a newly created group the localized default caption.
        /// </summary>
        internal void InitializeNew()
        {
            Text = Strings.MiscStrings.Group;
        }

        #endregion MISC INTERNAL

        #region ================================================================================ IRibbonItem ELEMENTS
        /// <summary>
        /// The group counts as initializing while it has no owner or while its owner reports
        /// initializing; unlike the internal Initializing property, this ignores the ribbon control
        /// and the disposal flags.
        /// </summary>
        bool IRibbonItem.Initializing
        {
            get
            {
                return _owner == null || _owner.Initializing;
            }
        }

        string IRibbonItem.Name
        {
            get
            {
                return this.Name;
            }
        }

        /// <summary>
        /// Writes go through SetRibbonControl, so assigning null leaves the current control in
        /// place.
        /// </summary>
        IRibbonControl IRibbonItem.RibbonControl
        {
            get { return _ribbonControl; }
            set
            {
                SetRibbonControl(value);
            }
        }

        /// <summary>
        /// True when there is no shared state; otherwise the group's own Visible flag combined with
        /// the shared group's HasOwnerWithVisibleParent, so Visible alone does not make the group
        /// effectively visible.
        /// </summary>
        bool IRibbonItem.ParentVisible
        {
            get
            {
                return _sharedGroup == null || (Visible && _sharedGroup.HasOwnerWithVisibleParent);
            }
        }

        /// <summary>
        /// Called when the owner's visibility changes; recomputes this group's effective visibility
        /// and passes it on.
        /// </summary>
        void IRibbonItem.OnParentVisibleUpdated()
        {
            UpdateVisible();
        }

        IRibbonItem IRibbonItem.Owner
        {
            get { return _owner; }
        }


        /// <summary>
        /// Records the owner and its collection, adopts the owner's ribbon control, then refreshes
        /// visibility. The collection must be a RibbonGroupCollection or the cast throws. A null
        /// owner clears _owner but keeps the current ribbon control, because SetRibbonControl runs
        /// only for a non-null owner.
        /// </summary>
        void IRibbonItem.SetOwner(IRibbonItem owner, CollectionBase ownerCollection)
        {
            _owner = owner;
            _ownerCollection = (RibbonGroupCollection)ownerCollection;
            if (owner != null)
            {
                SetRibbonControl(owner.RibbonControl);
            }
            UpdateVisible();
        }
        #endregion IRibbonItem ELEMENTS

        #region ================================================================================ IRibbonElement ELEMENTS
        RibbonItemTypeCode IRibbonItem.TypeCode
        {
            get { return RibbonItemTypeCode.Group; }
        }

        /// <summary>
        /// The per-instance element, never shared with clones.
        /// </summary>
        Element IRibbonItem.ThisElement
        {
            get { return _xGroup; }
        }

        string IRibbonItem.TextLabel
        {
            get
            {
                return this.Text;
            }
        }
        #endregion IRibbonElement ELEMENTS

        #region ================================================================================ IRibbonCtxElement ELEMENTS
        /// <summary>
        /// Only the Items list exists on a group; any other list type gives null.
        /// </summary>
        RibbonItemCollectionBase IRibbonItem.GetItems(ItemListType listType)
        {
            if (listType == ItemListType.Items)
            {
                return _items;
            }
            return null;
        }

        /// <summary>
        /// Ignores listType and always returns the children of the element's content area.
        /// </summary>
        ElementList IRibbonItem.GetElements(ItemListType listType)
        {
            return _xGroup.ContentArea.Children;
        }

        /// <summary>
        /// Types the collection editor offers when creating new entries in Items; other list types
        /// get null.
        /// </summary>
        Type[] IRibbonItem.GetEditorNewItemTypes(ItemListType listType)
        {
            if (listType == ItemListType.Items)
            {
                return new Type[] {
                    typeof(RibbonButton),
                    typeof(RibbonCheckBox),
                    typeof(RibbonColorPicker ),
                    typeof(RibbonComboBox ),
                    typeof(RibbonDatePicker ),
                    typeof(RibbonGallery ),
                    typeof(RibbonFontComboBox ),
                    typeof(RibbonLabel ),
                    typeof(RibbonMenu ),
                    typeof(RibbonNumericBox),
                    typeof(RibbonProgressBar ),
                    typeof(RibbonSeparator ),
                    typeof(RibbonSplitButton ),
                    typeof(RibbonTextBox ),
                    typeof(RibbonTimePicker ),
                    typeof(RibbonToggleButton ),
                    typeof(RibbonToolBar),
                    typeof(RibbonTrackBar ),
                    typeof(RibbonControlHost),
                };
            }
            return null;
        }

        /// <summary>
        /// Decides which item kinds may sit in Items. It also accepts ToggleGroup, which the editor
        /// list above does not offer for creation, and it returns false for every other list type.
        /// </summary>
        bool IRibbonItem.IsValidItem(IRibbonItem item, ItemListType listType)
        {
            if (listType == ItemListType.Items)
            {
                RibbonItemTypeCode itemType = item.TypeCode;
                if (itemType == RibbonItemTypeCode.Button
                    || itemType == RibbonItemTypeCode.CheckBox
                    || itemType == RibbonItemTypeCode.ColorPicker
                    || itemType == RibbonItemTypeCode.ComboBox
                    || itemType == RibbonItemTypeCode.ControlHost
                    || itemType == RibbonItemTypeCode.DatePicker
                    || itemType == RibbonItemTypeCode.Gallery
                    || itemType == RibbonItemTypeCode.FontComboBox
                    || itemType == RibbonItemTypeCode.Label
                    || itemType == RibbonItemTypeCode.Menu
                    || itemType == RibbonItemTypeCode.NumericBox
                    || itemType == RibbonItemTypeCode.ProgressBar
                    || itemType == RibbonItemTypeCode.Separator
                    || itemType == RibbonItemTypeCode.SplitButton
                    || itemType == RibbonItemTypeCode.TextBox
                    || itemType == RibbonItemTypeCode.TimePicker
                    || itemType == RibbonItemTypeCode.ToggleButton
                    || itemType == RibbonItemTypeCode.ToggleGroup
                    || itemType == RibbonItemTypeCode.ToolBar
                    || itemType == RibbonItemTypeCode.TrackBar)
                {
                    return true;
                }
            }
            return false;
        }

        string IRibbonItem.GetEditorCaption(ItemListType listType)
        {
            return Strings.MiscStrings.GroupItemsCE;
        }
        #endregion IRibbonCtxElement ELEMENTS

        /// <summary>
        /// Moves the group to a new ribbon control. Null is ignored, and setting the same control
        /// again returns early without touching the designer. When switching, the old designer
        /// drops this element as a floatie owner before the new designer registers the group; the
        /// new control is then passed to the item collection.
        /// </summary>
        private void SetRibbonControl(IRibbonControl ribbonControl)
        {
            if (ribbonControl != null)
            {
                if (_ribbonControl != null)
                {
                    if (_ribbonControl == ribbonControl)
                    {
                        return;
                    }
                    IRibbonClientDesigner cd = _ribbonControl.ClientDesigner;
                    if (cd != null)
                    {
                        cd.RemoveFloatieOwner(_xGroup);
                    }
                }
                _ribbonControl = ribbonControl;
                IRibbonClientDesigner cdNew = ribbonControl.ClientDesigner;
                if (cdNew != null)
                {
                    cdNew.AddGroupFloatieOwner(this);
                }
                _items.SetRibbonControl(_ribbonControl);
            }
        }
        #endregion ================================================================================ INTERNAL

        #region ================================================================================ SAVE/LOAD

        /// <summary>
        /// Rebuilds the group from a group XML node in a fixed order: attributes into shared
        /// properties, QAT positions, the icon, then child items. ItemDeserialized is raised for
        /// each item and GroupDeserialized at the end. A missing attribute takes the default passed
        /// to XmlUtil.Read here.
        /// </summary>
        internal void Load(XmlNode node, IRibbonControl rc)
        {
            // Between alpha and beta we removed "collapseToPopUp" attribute; ignoring other attributes 
            // prevents exceptions when reading files serialized in an earlier version of SASW
            Visible = XmlUtil.Read(node, "visible", true);
            Enabled = XmlUtil.Read(node, "enabled", true);
            Text = XmlUtil.Read(node, "text", string.Empty);
            string s = XmlUtil.Read(node, "tag", string.Empty);
            // An empty or missing tag leaves the current Tag unchanged instead of overwriting it
            // with an empty string.
            if (s.Length > 0)
            {
                Tag = s;
            }
            GroupKeyTip = XmlUtil.Read(node, "groupKeyTip", string.Empty);
            GroupToolTip = XmlUtil.Read(node, "groupToolTip", string.Empty);
            CanBeAddedToQat = XmlUtil.Read(node, "canBeAddedToQat", true);
            TrimLongCaption = XmlUtil.Read(node, "trimCaption", false);
            HasLauncherButton = XmlUtil.Read(node, "launcher", false);
            LauncherEnabled = XmlUtil.Read(node, "launcherEnabled", true);
            LauncherKeyTip = XmlUtil.Read(node, "launcherKeyTip", string.Empty);
            CollapseIndex = XmlUtil.Read(node, "collapseIndex", 0);
            // 42953
            s = XmlUtil.Read(node, "launcherToolTip", string.Empty);
            // Falls back to a toolTip attribute, so a node that uses only toolTip still fills
            // LauncherToolTip.
            if (s.Length == 0)
            {
                s = XmlUtil.Read(node, "toolTip", string.Empty);
            }
            LauncherToolTip = s;

            C1BitmapIcon newIcon;
            C1Ribbon ribbon = Ribbon;
            // QAT links are restored only while the ribbon is in LoadXmlMode; otherwise qatIndex
            // and hotIndex are ignored.
            if (ribbon != null && ribbon.LoadXmlMode)
            {
                int qatIndex = XmlUtil.Read(node, "qatIndex", -1);
                int qatHotIndex = XmlUtil.Read(node, "hotIndex", -1);
                // Both positions are packed into one int: the QAT index in the low 16 bits and the
                // hot-list index shifted left by 16. For example, qatIndex 2 with hotIndex 1 gives
                // 2 + (1 << 16) = 65538, and hotIndex 3 alone gives 3 << 16 = 196608.
                if (qatIndex >= 0)
                {
                    ribbon.Qat.ItemLinks.Add(this);
                    if (qatHotIndex < 0)
                    {
                        _sharedGroup.QatHotIndex = qatIndex;
                    }
                    else
                    {
                        ribbon.Qat.HotItemLinks.Add(this);
                        _sharedGroup.QatHotIndex = qatIndex + (qatHotIndex << 16);
                    }
                }
                else if (qatHotIndex >= 0)
                {
                    ribbon.Qat.HotItemLinks.Add(this);
                    _sharedGroup.QatHotIndex = qatHotIndex << 16;
                }
            }

            // we don't want to have contents different from what is here anyway
            IconSet.Clear();
            // Builds one 16x16 icon from the flat attributes: image index, image key and an
            // embedded image. The ribbon's SmallImageList is attached only when an index or key is
            // present, and the icon is added only if it has an index, a key or an image.
            newIcon = new C1BitmapIcon()
            {
                ImageIndex = XmlUtil.Read(node, "smallImageIndex", -1),
                ImageKey = XmlUtil.Read(node, "largeImageKey", string.Empty),
                Source = XmlUtil.ReadImage(node, "image"),
            };
            newIcon.Size = new Size(16, 16);
            bool b = newIcon.ImageIndex != -1 || !string.IsNullOrEmpty(newIcon.ImageKey);

            if (b && ribbon != null)
            {
                newIcon.ImageList = ribbon.SmallImageList;
            }
            if (b || newIcon.Source != null)
            {
                IconSet.Add(newIcon);
            }

            // Existing items are disposed before the child nodes are read, so loading replaces the
            // group's contents rather than appending to them.
            _items.ClearAndDisposeItems();
            foreach (XmlNode cnode in node.ChildNodes)
            {
                if (cnode.NodeType == XmlNodeType.Element)
                {
                    // An iconSet child is read into IconSet after the flat icon attributes above
                    // have been applied.
                    if (cnode.Name == "iconSet")
                    {
                        IconSet.ReadXml(cnode);
                    }
                    else if (cnode.Name == "advanced")
                    {
                        // since 2007 SR1 (non-CTP version) help buttons are not just an addition to caption,
                        // they are a button in upper right corner of the group. Do not create manually added RibbonButton for this group.
                        if (cnode.SelectSingleNode("button") != null)
                        {
                            HasLauncherButton = true;
                        }
                    }
                    else
                    {
                        // Any other element becomes an item. It is created from the node and added
                        // to this group before its own Load runs, so Load sees an item already in
                        // the collection.
                        RibbonItem item = RibbonItem.Create(cnode, rc);
                        _items.Add(item);
                        item.Load(cnode, rc);
                        rc.RaiseItemDeserialized(new ItemDeserializedEventArgs(item));
                    }
                }
            }
            // Raised once, after all child nodes, so handlers see the fully loaded group.
            rc.RaiseGroupDeserialized(new GroupDeserializedEventArgs(this));
        }

        /// <summary>
        /// Writes the group as a group element: id from Name, the shared properties, QAT positions
        /// when attached to a ribbon, then the icon set and each item in list order. The last
        /// argument of each Write call is the same value that Load passes as its read default.
        /// </summary>
        internal void Save(XmlWriter writer)
        {
            writer.WriteStartElement("group");
            XmlUtil.Write(writer, "id", this.Name, string.Empty);
            XmlUtil.Write(writer, "text", Text, string.Empty);
            // Only a string Tag is written, which matches Load reading the tag back as a string.
            if (Tag is string)
            {
                XmlUtil.Write(writer, "tag", (string)Tag, string.Empty);
            }
            XmlUtil.Write(writer, "groupKeyTip", GroupKeyTip, string.Empty);
            XmlUtil.Write(writer, "groupToolTip", GroupToolTip, string.Empty);
            XmlUtil.Write(writer, "visible", Visible, true);
            XmlUtil.Write(writer, "enabled", Enabled, true);
            XmlUtil.Write(writer, "canBeAddedToQat", CanBeAddedToQat, true);
            XmlUtil.Write(writer, "trimCaption", TrimLongCaption, false);
            XmlUtil.Write(writer, "launcher", HasLauncherButton, false);
            XmlUtil.Write(writer, "launcherEnabled", LauncherEnabled, true);
            XmlUtil.Write(writer, "launcherKeyTip", LauncherKeyTip, string.Empty);
            XmlUtil.Write(writer, "launcherToolTip", LauncherToolTip, string.Empty);
            XmlUtil.Write(writer, "collapseIndex", CollapseIndex, 0);
            C1Ribbon ribbon = Ribbon;
            if (ribbon != null)
            {
                // Positions come from the current QAT Items and MenuItems lists. IndexOf gives -1
                // when the group is not listed, the same value Load treats as absent.
                XmlUtil.Write(writer, "qatIndex", ribbon.Qat.Items.IndexOf(this), -1);
                XmlUtil.Write(writer, "hotIndex", ribbon.Qat.MenuItems.IndexOf(this), -1);
            }

            IconSet.WriteXml(writer, "");

            foreach (RibbonItem rItem in Items)
            {
                rItem.Save(writer);
            }

            writer.WriteEndElement();
        }
        #endregion ================================================================================ SAVE/LOAD

        #region ================================================================================ OBJECT ORIENTED

        /// <summary>
        /// Two groups are equal when they hold the same SharedGroup, so a clone equals its source.
        /// Once the shared state is gone, only reference identity counts. Any object that is not a
        /// RibbonGroup is unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (_sharedGroup == null)
            {
                return base.Equals(obj);
            }
            RibbonGroup group = obj as RibbonGroup;
            return group != null && _sharedGroup == group._sharedGroup;
        }
        /// <summary>
        /// Goes through the static object.Equals, which handles null on either side before calling
        /// the override, so == and != do not throw on null operands.
        /// </summary>
        public static bool operator ==(RibbonGroup group1, RibbonGroup group2)
        {
            return object.Equals(group1, group2);
        }

        public static bool operator !=(RibbonGroup group1, RibbonGroup group2)
        {
            return !object.Equals(group1, group2);
        }

        /// <summary>
        /// Hashes the shared state, so clones that share a SharedGroup hash alike, consistent with
        /// Equals.
        /// </summary>
        public override int GetHashCode()
        {
            if (_sharedGroup != null)
            {
                return _sharedGroup.GetHashCode();
            }
            return base.GetHashCode();
        }
        #endregion OBJECT ORIENTED

        #region ****************************************************************

        #region Ribbon group behavior

        //shared property
        [C1Description("RibbonGroup.CollapseIndex", "The priority index of the groups for resizing and collapsing.")]
        [DefaultValue(0)]
        [C1Category("Behavior")]
        public int CollapseIndex
        {
            get { return _sharedGroup.CollapseIndex; }
            set { _sharedGroup.CollapseIndex = value; }
        }

        //internal property
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsDisposed
        {
            get
            {
                return _disposed;
            }
        }
        //shared property
        public override ISite Site
        {
            get
            {
                return base.Site;
            }
            set
            {
                // Setting Site on one group fans out to every element in SyncGroups, so all copies
                // get the same site. InSiteSet guards the recursion: while it is set, each inner
                // call assigns base.Site directly. A group without shared state stores the value
                // locally.
                if (_sharedGroup == null || _sharedGroup.InSiteSet)
                {
                    base.Site = value;
                }
                else
                {
                    _sharedGroup.InSiteSet = true;
                    foreach (XRibbonGroup group in _sharedGroup.SyncGroups)
                    {
                        group.Group.Site = value;
                    }
                    _sharedGroup.InSiteSet = false;
                }
            }
        }

        // shared property
        [Browsable(false)]
        public string Name
        {
            get
            {
                // When sited, the site's component name wins; otherwise the name stored in the
                // shared group. The setter always writes to the shared group, so a sited group can
                // report a different Name than the one assigned.
                ISite s = Site;
                return s == null ? _sharedGroup.Name : s.Name;
            }
            set { _sharedGroup.Name = value; }
        }
        /// <summary>
        /// ShouldSerializeName and ShouldSerializeID are complementary. With no control, or a
        /// control without PermanentIDs, Name is serialized; with PermanentIDs, ID is. Exactly one
        /// of them is written for the same stored name.
        /// </summary>
        protected bool ShouldSerializeName()
        {
            return _ribbonControl == null || !_ribbonControl.PermanentIDs;
        }

        // shared property
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public string ID
        {
            // Same stored value as Name, but never taken from the site.
            get
            {
                return _sharedGroup.Name;
            }
            set
            {
                _sharedGroup.Name = value;
            }
        }

        protected bool ShouldSerializeID()
        {
            return _ribbonControl != null && _ribbonControl.PermanentIDs;
        }

        // shared property
        [C1Description("RibbonGroup.CanBeAddedToQat", "Indicates whether the user can add this RibbonGroup to the Quick Access Toolbar at runtime.")]
        [DefaultValue(true)]
        [C1Category("Behavior")]
        public bool CanBeAddedToQat
        {
            get { return _sharedGroup.CanBeAddedToQat; }
            set { _sharedGroup.CanBeAddedToQat = value; }
        }

        // shared property
        [C1Description("RibbonGroup.HasLauncherButton", "Gets or sets whether this RibbonGroup has a dialog launcher button.")]
        [DefaultValue(false)]
        [C1Category("Behavior")]
        public bool HasLauncherButton
        {
            get { return _sharedGroup.HasLauncherButton; }
            set { _sharedGroup.HasLauncherButton = value; }
        }
        // shared property
        [C1Description("RibbonGroup.LauncherEnabled", "Gets or sets whether the dialog launcher button is enabled for this RibbonGroup.")]
        [DefaultValue(true)]
        [C1Category("Behavior")]
        public bool LauncherEnabled
        {
            get { return _sharedGroup.LauncherEnabled; }
            set { _sharedGroup.LauncherEnabled = value; }
        }

        // shared property
        [C1Description("RibbonGroup.TrimLongCaption", "Specifies whether the group caption should be trimmed if it is longer than the contents of the group.")]
        [DefaultValue(false)]
        [C1Category("Appearance")]
        public bool TrimLongCaption
        {
            get { return _sharedGroup.TrimLongCaption; }
            set { _sharedGroup.TrimLongCaption = value; }
        }

        #endregion Ribbon group behavior

        #region Text related properties

        // shared property
        [C1Description("RibbonGroup.Text", "Gets or sets the text that appears at the bottom of this group.")]
        [DefaultValue("")]
        [Localizable(true)]
        [C1Category("Appearance")]
        public string Text
        {
            get { return _sharedGroup.Text; }
            set { _sharedGroup.Text = value; }
        }

        #endregion Text related properties
        // shared property
        [C1Description("RibbonGroup.GroupKeyTip", "Gets or sets the KeyTip providing keyboard access to a RibbonGroup.")]
        [DefaultValue("")]
        [Localizable(true)]
        [C1Category("Behavior")]
        public string GroupKeyTip
        {
            get { return _sharedGroup.GroupKeyTip; }
            set { _sharedGroup.GroupKeyTip = value; }
        }

        // shared property
        [C1Description("RibbonGroup.LauncherKeyTip", "Gets or sets the KeyTip providing keyboard access to a dialog launcher button.")]
        [DefaultValue("")]
        [Localizable(true)]
        [C1Category("Behavior")]
        public string LauncherKeyTip
        {
            get { return _sharedGroup.LauncherKeyTip; }
            set { _sharedGroup.LauncherKeyTip = value; }
        }

        // shared property
        [DefaultValue(true)]
        [C1Description("RibbonGroup.Enabled", "Gets or sets whether this item group is enabled.")]
        [C1Category("Behavior")]
        public bool Enabled
        {
            get { return _sharedGroup.Enabled; }
            set
            {
                _sharedGroup.Enabled = value;
                // Initializing is true whenever _ribbonControl is null, so this check also keeps
                // the cast and Invalidate from running without a control.
                if (!Initializing)
                {
                    ((Control)_ribbonControl).Invalidate();
                }
            }
        }

        // shared property
        [C1Description("RibbonGroup.Visible", "Gets or sets whether this item group is visible.")]
        [DefaultValue(true)]
        [C1Category("Behavior")]
        public bool Visible
        {
            get { return _sharedGroup.VisibleComponent; }
            set
            {
                // Only a real change updates the shared flag and propagates; assigning the current
                // value does nothing.
                if (Visible != value)
                {
                    _sharedGroup.VisibleComponent = value;
                    UpdateVisible();
                }
            }
        }
        /// <summary>
        /// Recomputes effective visibility from ParentVisible. Only when it differs from the shared
        /// group's current state are the items notified, before the shared group is updated.
        /// StopCacheReset stays set on the element for the whole step and is cleared at the end.
        /// </summary>
        private void UpdateVisible()
        {
            _xGroup.StopCacheReset = true;
            bool b = ((IRibbonItem)this).ParentVisible;
            if (_sharedGroup.Visible != b)
            {
                // downward-to bottom-leaf level
                _items.OnParentVisibleUpdated();
                _sharedGroup.UpdateVisible(b);
            }
            _xGroup.StopCacheReset = false;
        }
        #region ToolTips
        // shared property
        [Browsable(false)]
        [DefaultValue("")]
        [Localizable(true)]
        [C1Description("RibbonGroup.LauncherToolTip", "Specifies the tooltip string for the dialog launcher button.")]
        [C1Category("Behavior")]
        public string LauncherToolTip
        {
            get { return _sharedGroup.LauncherToolTip; }
            set { _sharedGroup.LauncherToolTip = value; }
        }

        // shared property
        [Browsable(false)]
        [DefaultValue("")]
        [Localizable(true)]
        [C1Description("RibbonGroup.GroupToolTip", "Specifies the tooltip string for the collapsed group button.")]
        [C1Category("Behavior")]
        public string GroupToolTip
        {
            get { return _sharedGroup.GroupToolTip; }
            set { _sharedGroup.GroupToolTip = value; }
        }

        /// <summary>
        /// Hidden alias for LauncherToolTip; reading or writing it uses the same shared value.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ToolTip
        {
            get { return _sharedGroup.LauncherToolTip; }
            set { _sharedGroup.LauncherToolTip = value; }
        }
        #endregion ToolTips

        #region Data


        // shared property
        [C1Description("RibbonGroup.Tag", "User-defined data associated with the RibbonGroup.")]
        [TypeConverter(typeof(StringConverter))]
        [DefaultValue((string)null)]
        [C1Category("Data")]
        public object Tag
        {
            get { return _sharedGroup.Tag; }
            set { _sharedGroup.Tag = value; }
        }
        #endregion ================================================================================ Data
        #endregion object properties

        #region ****************************************************************
        #region object (non-visual) properties


        // internal property
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public C1Ribbon Ribbon
        {
            get
            {
                // Direct cast of the attached control: null when unattached, and otherwise it
                // assumes the control is a C1Ribbon.
                return (C1Ribbon)_ribbonControl;
            }
        }

        // shared property
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RibbonTab Tab
        {
            get
            {
                // Searches the elements in the shared group for the first group owned by a
                // RibbonTab, so a copy held by a non-tab owner can still report a tab. Falls back
                // to this instance's own owner.
                if (_sharedGroup != null)
                {
                    foreach (XRibbonGroup group in _sharedGroup.SyncGroups)
                    {
                        IRibbonItem owner = ((IRibbonItem)group.Group).Owner;
                        if (owner is RibbonTab)
                        {
                            return (RibbonTab)owner;
                        }
                    }
                }
                return TabDirect;
            }
        }

        // internal shared property
        internal RibbonTab TabDirect
        {
            get
            {
                // Looks only at this instance's owner and gives null when that owner is not a
                // RibbonTab.
                return _owner as RibbonTab;
            }
        }

        // internal property, no need to share
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RibbonGroupCollection OwnerCollection
        {
            get
            {
                return _ownerCollection;
            }
        }

        // shared property
        [C1Description("RibbonGroup.Items", "Gets the collection of Ribbon items in this group.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [C1Category("Behavior")]
        public RibbonItemCollection Items
        {
            get { return _items; }
        }

        /// <summary>
        /// Items are serialized only when the group has at least one.
        /// </summary>
        protected bool ShouldSerializeItems()
        {
            return _items.Count > 0;
        }

        #endregion

        #region ================================================================================ Appearance

        [C1Description("RibbonGroup.IconSet", "Gets the icon set.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Editor("C1.Win.Ribbon.Design.IconSetEditor, C1.Win.Ribbon.6.Design", typeof(System.Drawing.Design.UITypeEditor))]
        [C1Category("Appearance")]
        public IconSet IconSet
        {
            // The icon set lives in the shared group, so clones share one set. Load, Image and
            // AddIcon all edit this same set.
            get { return _sharedGroup.IconSet; }
        }

        // shared property
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image Image
        {
            // Maps to the IconSet entry of the small image size through GetIcon and AddIcon.
            get { return GetIcon(RibbonConst.Ribbon_SmallImageSize); }
            set { AddIcon(value, RibbonConst.Ribbon_SmallImageSize); }
        }
        #endregion ================================================================================ Appearance
        #endregion object (non-visual) properties

        #region ================================================================================ object element methods

        [C1Description("RibbonGroup.DialogLauncherClick", "Occurs when the user clicks the dialog launcher button.")]
        [C1Category("Action")]
        public event EventHandler DialogLauncherClick
        {
            // Handlers are stored in the shared group, so subscribing through any copy subscribes
            // them all. Removal is skipped once Dispose has cleared the shared state.
            add
            {
                _sharedGroup.DialogLauncherClick += value;
            }
            remove
            {
                if (_sharedGroup != null)
                {
                    _sharedGroup.DialogLauncherClick -= value;
                }
            }
        }

        #region not in smartass
        /// <summary>
        /// Fetches the handler from the shared group and invokes it with this instance as sender,
        /// so handlers see the copy the event was raised on.
        /// </summary>
        protected virtual void OnDialogLauncherClick(EventArgs e)
        {
            EventHandler handler = _sharedGroup.GetDialogLauncherClickHandler();
            if (handler != null)
            {
                handler(this, e);
            }
        }
        #endregion not in smartass
        internal void RaiseDialogLauncherClick()
        {
            // A disposed group has no shared state to fetch handlers from, so raising does
            // nothing.
            if (IsDisposed)
            {
                return;
            }
            // Releases any Win32 mouse capture held by the calling thread before user handlers
            // run, then notifies handlers and, unless initializing, the ribbon control.
            Win32.ReleaseCapture();
            OnDialogLauncherClick(EventArgs.Empty);
            RaiseRibbonEvent(RibbonEventType.DialogLauncherClick);
        }

        #region ================================================================================ object methods

        [C1Description("RibbonGroup.MouseEnter", "Occurs when the mouse enters the Ribbon group.")]
        [C1Category("Mouse")]
        public event EventHandler MouseEnter
        {
            add
            {
                _sharedGroup.MouseEnter += value;
            }
            remove
            {
                if (_sharedGroup != null)
                {
                    _sharedGroup.MouseEnter -= value;
                }
            }
        }

        #region not in smartass
        protected virtual void OnMouseEnter(EventArgs e)
        {
            // Same pattern as OnDialogLauncherClick: the handler comes from the shared group and
            // this instance is the sender.
            EventHandler handler = _sharedGroup.GetMouseEnterHandler();
            if (handler != null)
            {
                handler(this, e);
            }
        }
        #endregion not in smartass

        /// <summary>
        /// Same pattern as RaiseDialogLauncherClick, without releasing mouse capture.
        /// </summary>
        internal void RaiseMouseEnter()
        {
            if (IsDisposed)
            {
                return;
            }
            OnMouseEnter(EventArgs.Empty);
            RaiseRibbonEvent(RibbonEventType.MouseEnter);
        }

        [C1Description("RibbonGroup.MouseLeave", "Occurs when the mouse leaves the Ribbon group.")]
        [C1Category("Mouse")]
        public event EventHandler MouseLeave
        {
            add
            {
                _sharedGroup.MouseLeave += value;
            }
            remove
            {
                if (_sharedGroup != null)
                {
                    _sharedGroup.MouseLeave -= value;
                }
            }
        }
        #region not in smartass
        protected virtual void OnMouseLeave(EventArgs e)
        {
            // Same pattern as OnMouseEnter, using the shared MouseLeave handler.
            EventHandler handler = _sharedGroup.GetMouseLeaveHandler();
            if (handler != null)
            {
                handler(this, e);
            }
        }
        #endregion not in smartass
        /// <summary>
        /// Skips disposed groups, then notifies handlers and the ribbon control in that order.
        /// </summary>
        internal void RaiseMouseLeave()
        {
            if (IsDisposed)
            {
                return;
            }
            OnMouseLeave(EventArgs.Empty);
            RaiseRibbonEvent(RibbonEventType.MouseLeave);
        }
        #endregion object methods

        /// <summary>
        /// Replaces the icon of the given size. Any existing entry for that size is removed first,
        /// and a null image leaves it removed, so setting Image to null clears the small icon.
        /// </summary>
        private void AddIcon(Image image, Size imageSize)
        {
            if (IconSet.Contains(imageSize))
            {
                IconSet.Remove(imageSize);
            }
            if (image != null)
            {
                C1BitmapIcon ic = new C1BitmapIcon() { Source = image };
                ic.Size = imageSize;
                IconSet.Add(ic);
            }
        }

        /// <summary>
        /// Returns null when there is no icon of that size or the entry is not a C1BitmapIcon.
        /// </summary>
        private Image GetIcon(Size imageSize)
        {
            if (IconSet.Contains(imageSize))
            {
                C1BitmapIcon ic = IconSet[imageSize] as C1BitmapIcon;
                if (ic != null)
                {
                    return ic.Source;
                }
            }
            return null;
        }
        #endregion ================================================================================ object element methods

        #region ================================================================================ PUBLIC

        #region ================================================================================ helpers for use ONLY in smartass
        internal XRibbonGroup XRibbonGroup
        {
            get { return _xGroup; }
        }

        internal SharedGroup SharedGroup
        {
            get { return _sharedGroup; }
        }

        /// <summary>
        /// True when there is nothing to notify: no control, a control that is still initializing,
        /// or a detached or disposed group. Enabled and RaiseRibbonEvent rely on this to avoid
        /// touching a null control.
        /// </summary>
        internal bool Initializing
        {
            get
            {
                return _ribbonControl == null || _ribbonControl.Initializing || _detached || _disposed;
            }
        }

        /// <summary>
        /// Makes a synced copy. MemberwiseClone copies every field; then owner, control and the
        /// disposed flag are reset, and a new element and item list are created so the copy does
        /// not share them. The new element joins the same SharedGroup, which is why the copy shares
        /// settings and handlers and compares equal to the source. Items are cloned one by one.
        /// </summary>
        internal RibbonGroup Clone()
        {
            RibbonGroup group = (RibbonGroup)MemberwiseClone();
            group._owner = null;
            group._ribbonControl = null;
            group._disposed = false;
            group.CreateElementAndCollection();
            _sharedGroup.Append(group._xGroup);
            group.CopyItemsFrom(this);
            if (Site != null)
            {
                // InSiteSet makes the clone's Site setter assign only its own base.Site, instead
                // of re-siting every synced group.
                _sharedGroup.InSiteSet = true;
                group.Site = Site;
                _sharedGroup.InSiteSet = false;
            }
            return group;
        }


        #region client designer notifications - invoked via RibbonControl.ClientDesigner
        /// <summary>
        /// Forwards to the ribbon control only when not initializing, which also guarantees the
        /// control is non-null.
        /// </summary>
        private void RaiseRibbonEvent(RibbonEventType eventType)
        {
            if (!Initializing)
            {
                _ribbonControl.RaiseRibbonEvent(this, eventType);
            }
        }
        #endregion client designer notifications - invoked via RibbonControl.ClientDesigner
        #endregion ================================================================================ helpers for use ONLY in smartass

        #region ****************************************************************
        #region IRibbonItem Members
        /// <summary>
        /// Exposes Component.Container, the container of the site the group is placed in, through
        /// the interface.
        /// </summary>
        IContainer IRibbonItem.Container
        {
            get { return Container; }
        }
        #endregion
        #endregion
        #endregion ================================================================================ PUBLIC
    }
}
