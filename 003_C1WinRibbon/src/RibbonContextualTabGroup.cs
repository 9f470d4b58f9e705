/*
 * Ties a contextual tab group's public properties to an XRibbonContextualTabGroup element, which
 * holds the text, color, font, tooltip and visibility, and to a RibbonTabCollection of the group's
 * tabs. The group gets its ribbon control through IRibbonItem.SetOwner, which calls
 * SetRibbonControl to register it with the client designer and pass the control on to the tabs.
 * Visibility changes go through UpdateVisible, which syncs the element and its tab area, moves the
 * tab selection when needed and refreshes the ribbon. Load and Save read and write a "tabGroup"
 * XML element whose child "tab" elements hold the tabs. The Initializing property holds back
 * ribbon-wide work while the group has no control, the control is initializing, or the group is
 * disposed.
 */
using C1.Framework;
using C1.Win.Ribbon.Localization;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Represents a Contextual Tab group as can be displayed in the ribbon.
    /// </summary>
    [DesignTimeVisible(false), ToolboxItem(false)]
    public class RibbonContextualTabGroup : Component, IRibbonItem
    {
        #region Fields 

        /// <summary>
        /// Created in the constructor and never replaced; most public properties read and write
        /// straight through to this element.
        /// </summary>
        private XRibbonContextualTabGroup _xTabGroup;
        private RibbonTabCollection _tabs;
        /// <summary>
        /// Stays null until SetOwner gets a non-null owner; while it is null, Initializing is true
        /// and no ribbon-wide refresh or event happens.
        /// </summary>
        private IRibbonControl _ribbonControl;
        /// <summary>
        /// Set by SetOwner even when the owner is null, so it can point to a collection while the
        /// group has no ribbon control.
        /// </summary>
        private RibbonTabGroupCollection _ownerCollection;
        private object _tag;
        /// <summary>
        /// Set once by Dispose; after that Initializing stays true and RaiseClick does nothing.
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// Makes Detach run its work only once, even when it is reached from Dispose after an
        /// earlier direct call.
        /// </summary>
        private bool _detached;

        #endregion Fields 

        #region Constructors 

        /// <summary>
        /// Initializes a new instance of the RibbonContextualTabGroup class.
        /// </summary>
        public RibbonContextualTabGroup()
            : this(string.Empty)
        {
        }
        /// <summary>
        /// Backs Name only when the component has no Site; a sited component reports the site's
        /// name instead.
        /// </summary>
        private string _name = string.Empty;
        /// <summary>
        /// Initializes a new instance of the RibbonContextualTabGroup class.
        /// </summary>
        /// <param name="text">The text.</param>
        public RibbonContextualTabGroup(string text)
        {
            _tabs = new RibbonTabCollection(this);
            _xTabGroup = new XRibbonContextualTabGroup(this);
            // Text forwards to _xTabGroup, so it can only be set after the element exists on the
            // line above.
            Text = text;
        }
        #endregion Constructors 

        #region Methods 

        #region Public Methods 

        /// <summary>
        /// Detaches this instance from the ribbon.
        /// </summary>
        internal void Detach()
        {
            // A second call finds the flag set and returns without touching the designer or the
            // tabs again.
            if (!_detached)
            {
                if (_ribbonControl != null)
                {
                    IRibbonClientDesigner designer = _ribbonControl.ClientDesigner;
                    if (designer != null)
                    {
                        // Unregisters the element that was registered as a floatie owner in
                        // SetRibbonControl.
                        designer.RemoveFloatieOwner(_xTabGroup);
                    }
                }

                // Tabs are disposed, not just removed, so a detached group cannot be reused with
                // its old tabs.
                _tabs.ClearAndDisposeTabs();
                _detached = true;
            }
        }
        /// <summary>
        /// Releases all resources used by this Component.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Detach runs only on an explicit dispose, because it touches managed objects such
                // as the designer and the tab collection.
                Detach();
            }
            base.Dispose(disposing);

            if (!_disposed)
            {
                // Only a C1Ribbon exposes ContextualTabGroups, so for any other control type the
                // group does not remove itself from an owner list.
                if (disposing && _ribbonControl is C1Ribbon)
                {
                    RibbonTabGroupCollection tabGroups =
                   ((C1Ribbon)_ribbonControl).ContextualTabGroups;
                    // Skips Remove when the ribbon's list is null or empty, so disposing during
                    // teardown of an empty ribbon does not touch a missing list.
                    if (tabGroups != null && tabGroups.Count > 0)
                    {
                        tabGroups.Remove(this);
                    }
                }
                // Set after the removal, so the body runs once even if Dispose is called again.
                _disposed = true;
            }
        }
        internal void InitializeNew()
        {
            // Gives a newly created group the localized default caption in place of the empty text
            // set by the constructor.
            Text = Strings.MiscStrings.TabGroup;
        }
        bool IRibbonItem.Initializing
        {
            get { return Initializing; }
        }
        string IRibbonItem.Name
        {
            get { return Name; }
        }

        IRibbonControl IRibbonItem.RibbonControl
        {
            get { return _ribbonControl; }
            set { SetRibbonControl(value); }
        }

        bool IRibbonItem.ParentVisible
        {
            get { return Visible; }
        }

        void IRibbonItem.OnParentVisibleUpdated()
        {
            UpdateVisible();
        }

        IRibbonItem IRibbonItem.Owner
        {
            get
            {
                // Direct cast of the control; the result is null while the group is not attached.
                return (IRibbonItem)_ribbonControl;
            }
        }

        void IRibbonItem.SetOwner(IRibbonItem owner, CollectionBase ownerCollection)
        {
            // The cast throws InvalidCastException if the group is placed in any collection type
            // other than RibbonTabGroupCollection.
            _ownerCollection = (RibbonTabGroupCollection)ownerCollection;
            if (owner != null)
            {
                // SetRibbonControl ignores a null control, so an owner whose RibbonControl is null
                // leaves the current control in place.
                SetRibbonControl(owner.RibbonControl);
            }
            else if (_ribbonControl != null)
            {
                // A null owner detaches the group: it is unregistered from the designer and loses
                // its control, while its tabs are not passed the change here.
                IRibbonClientDesigner designer = _ribbonControl.ClientDesigner;
                if (designer != null)
                {
                    designer.RemoveFloatieOwner(_xTabGroup);
                }
                _ribbonControl = null;
            }
            // Runs after either branch; with the control cleared, Initializing is true and
            // UpdateVisible only syncs the element without touching the ribbon.
            UpdateVisible();
        }

        RibbonItemTypeCode IRibbonItem.TypeCode
        {
            get
            {
                return RibbonItemTypeCode.ContextualTabGroup;
            }
        }


        C1.Framework.Element IRibbonItem.ThisElement
        {
            get
            {
                return _xTabGroup;
            }
        }

        string IRibbonItem.TextLabel
        {
            get { return Text; }
        }

        RibbonItemCollectionBase IRibbonItem.GetItems(ItemListType listType)
        {
            // The group exposes no item lists to the collection editors; its tabs are reached only
            // through the Tabs property.
            return null;
        }

        ElementList IRibbonItem.GetElements(ItemListType listType)
        {
            return null;
        }

        Type[] IRibbonItem.GetEditorNewItemTypes(ItemListType listType)
        {
            return null;
        }

        bool IRibbonItem.IsValidItem(IRibbonItem item, ItemListType listType)
        {
            return false; // RibbonTabGroups are serialized separately
        }

        string IRibbonItem.GetEditorCaption(ItemListType listType)
        {
            return null;
        }

        /// <summary>
        /// A null argument does nothing, and the same control passed again returns early, so the
        /// designer registration is not repeated.
        /// </summary>
        private void SetRibbonControl(IRibbonControl ribbonControl)
        {
            if (ribbonControl != null)
            {
                if (_ribbonControl != null)
                {
                    if (_ribbonControl == ribbonControl) // no change
                    {
                        return;
                    }

                    // The registration with the old control's designer is removed before the
                    // switch, so only one designer tracks the element at a time.
                    IRibbonClientDesigner currdesigner = _ribbonControl.ClientDesigner;
                    if (currdesigner != null)
                    {
                        currdesigner.RemoveFloatieOwner(_xTabGroup);
                    }
                }

                _ribbonControl = ribbonControl;
                IRibbonClientDesigner designer = ribbonControl.ClientDesigner;
                if (designer != null)
                {
                    // Registers the group itself here, while Detach and SetOwner unregister the
                    // element _xTabGroup.
                    designer.AddTabGroupFloatieOwner(this);
                }
                // Passes the new control to every tab, so tabs follow the group when it moves to
                // another ribbon.
                _tabs.SetRibbonControl(_ribbonControl);
            }
        }


        #endregion Public Methods 

        #region Persistence Methods 
        internal void Load(XmlNode node, IRibbonControl rc)
        {
            // Every property is assigned whether or not its attribute is present, so a reload
            // fully replaces earlier state with saved values or defaults.
            Text = XmlUtil.Read(node, "text", string.Empty);

            string tag = XmlUtil.Read(node, "tag", string.Empty);
            if (tag.Length > 0)
            {
                // Only a non-empty attribute sets Tag; an absent one leaves whatever Tag held
                // before the load.
                Tag = (object)tag;
            }

            string color = XmlUtil.Read(node, "color", string.Empty);
            if (color.Length > 0)
            {
                // Enum.Parse throws ArgumentException on a name that is not a ContextualTabColor
                // member; a missing attribute means Orange, the value Save omits.
                Color = (ContextualTabColor)(Enum.Parse(typeof(ContextualTabColor), color));
            }
            else
            {
                Color = ContextualTabColor.Orange;
            }

            string fontStr = XmlUtil.Read(node, "font", string.Empty);
            if (fontStr.Length == 0)
            {
                Font = null;
            }
            else
            {
                TypeConverter tc = TypeDescriptor.GetConverter(typeof(Font));
                // Uses the invariant culture, as Save does, so a font string written on one
                // machine parses the same under any regional settings.
                Font = (Font)tc.ConvertFromString(null, CultureInfo.InvariantCulture, fontStr);
            }

            string foreColor = XmlUtil.Read(node, "foreColor0x", string.Empty);
            if (foreColor.Length > 0)
            {
                // The hex form, written by Save, is tried first; for example "FF0000FF" parses
                // with AllowHexSpecifier to the int -16776961, the ARGB of opaque blue.
                ForeColor = RibbonColorPalette.ColorFromArgb(int.Parse(foreColor, System.Globalization.NumberStyles.AllowHexSpecifier));
            }
            else
            {
                foreColor = XmlUtil.Read(node, "foreColor", string.Empty);
                if (foreColor.Length > 0)
                {
                    // The plain decimal "foreColor" attribute is read only when the hex attribute
                    // is absent.
                    ForeColor = RibbonColorPalette.ColorFromArgb(int.Parse(foreColor));
                }
                else
                {
                    // With neither attribute present, ForeColor goes back to Transparent, the
                    // value that means no color is set.
                    ResetForeColor();
                }
            }

            Clickable = XmlUtil.Read(node, "clickable", true);
            Visible = XmlUtil.Read(node, "visible", true);
            ToolTip = XmlUtil.Read(node, "toolTip", string.Empty);
            // Existing tabs are cleared and disposed first, so loading into a populated group
            // replaces its tabs instead of adding duplicates.
            _tabs.ClearAndDisposeTabs();
            foreach (XmlNode childnode in node.SelectNodes("tab"))
            {
                RibbonTab tab1 = new RibbonTab();
                // The tab's name is set before it joins the collection, and its own Load runs only
                // after Add.
                tab1.Name = XmlUtil.Read(childnode, "id", string.Empty);
                _tabs.Add(tab1);
                tab1.Load(childnode, rc);
            }

            // Raised once after all child tabs are loaded, so handlers see the complete group.
            rc.RaiseTabGroupDeserialized(new TabGroupDeserializedEventArgs(this));
        }

        internal void Save(XmlWriter writer)
        {
            writer.WriteStartElement("tabGroup");
            // Written with a default of empty, the value that Load's "id" read on the tab side
            // also falls back to.
            XmlUtil.Write(writer, "id", Name, string.Empty);
            XmlUtil.Write(writer, "text", Text, string.Empty);

            // Only a string Tag is written; a Tag of any other type is not saved and comes back as
            // null on the next Load.
            if (Tag is string)
            {
                XmlUtil.Write(writer, "tag", (string)Tag, string.Empty);
            }
            // Orange is omitted because Load treats a missing color attribute as Orange.
            if (Color != ContextualTabColor.Orange)
            {
                writer.WriteAttributeString("color", Color.ToString());
            }
            if (Font != null)
            {
                string s = TypeDescriptor.GetConverter(typeof(Font)).ConvertToString(null, CultureInfo.InvariantCulture, Font);
                writer.WriteAttributeString("font", s);
            }
            // Written as eight hex digits of ToArgb, the form Load reads first; a Transparent
            // color writes nothing and loads back as Transparent.
            if (ShouldSerializeForeColor())
            {
                writer.WriteAttributeString("foreColor0x", ForeColor.ToArgb().ToString("X8"));
            }
            XmlUtil.Write(writer, "clickable", Clickable, true);
            XmlUtil.Write(writer, "visible", Visible, true);

            XmlUtil.Write(writer, "toolTip", ToolTip, string.Empty);

            // Each tab writes its own child element inside "tabGroup", which Load later finds with
            // SelectNodes("tab").
            foreach (RibbonTab tab in _tabs)
            {
                tab.Save(writer);
            }
            writer.WriteEndElement();
        }


        #endregion Persistence Methods 

        #region DesignTime Methods 
        /// <summary>
        /// Specifies whether the RibbonContextualTabGroup is disposed.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsDisposed
        {
            get { return _disposed; }
        }
        /// <summary>
        /// Gets or sets the name used in code to identifies the RibbonContextualTabGroup.
        /// </summary>
        [Browsable(false)]
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "string")]
        public string Name
        {
            // A sited component reports its site's name, while the setter always writes _name, so
            // a set value may not be what the getter returns.
            get {return Site == null ? _name : Site.Name; }
            set { _name = value == null ? string.Empty : value; }
        }
        /// <summary>
        /// Gets whether the Name property must be serialized.
        /// </summary>
        /// <returns></returns>
        protected bool ShouldSerializeName()
        {
            // Exactly one of ShouldSerializeName and ShouldSerializeID is true: Name is serialized
            // without permanent IDs or a control, and ID with them.
            return _ribbonControl == null || !_ribbonControl.PermanentIDs;
        }
        /// <summary>
        /// Specifies the name used in code to identify the RibbonContextualTabGroup.
        /// This property always forwards to the <see cref="Name"/> property.
        /// </summary>
        [
        Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never),
        SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "string")]
        public string ID
        {
            get 
            {
                // Returns the stored _name directly, even when the component is sited and Name
                // reports the site's name.
                return _name;
            }
            set 
            {
                Name = value; 
            }
        }
        /// <summary>
        /// Gets whether the ID property must be serialized.
        /// </summary>
        /// <returns></returns>
        protected bool ShouldSerializeID()
        {
            return _ribbonControl != null && _ribbonControl.PermanentIDs;
        }

        /// <summary>
        /// The caption text for the contextual tab group.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonContextualTabGroup.Text", "The caption text for the contextual tab group.")]
        [DefaultValue("")]
        [Localizable(true)]
        public string Text
        {
            get { 
                return _xTabGroup.Text; }
             set { 
                _xTabGroup.Text = value; }
        }
        /// <summary>
        /// Gets or sets the color of the context tab group.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonContextualTabGroup.Color", "The color of the contextual tab group.")]
        [DefaultValue(ContextualTabColor.Orange)]
        public ContextualTabColor Color
        {
            get
            {
                ContextualTabColor result;
                // Translates the element's RibbonTabColor to the public enum; any value not
                // listed, Yellow included, maps to Yellow.
                switch (_xTabGroup.TabColor)
                {
                    case RibbonTabColor.Blue:
                        result = ContextualTabColor.Blue;
                        break;
                    case RibbonTabColor.Cyan:
                        result = ContextualTabColor.Cyan;
                        break;
                    case RibbonTabColor.Green:
                        result = ContextualTabColor.Green;
                        break;
                    case RibbonTabColor.Orange:
                        result = ContextualTabColor.Orange;
                        break;
                    case RibbonTabColor.Red:
                        result = ContextualTabColor.Red;
                        break;
                    case RibbonTabColor.Violet:
                        result = ContextualTabColor.Violet;
                        break;
                    case RibbonTabColor.Yellow:
                    default:
                        result = ContextualTabColor.Yellow;
                        break;
                }
                return result;
            }
            set
            {
                RibbonTabColor tabColor;
                // The reverse mapping; any value outside the listed members is stored as Yellow.
                switch (value)
                {
                    case ContextualTabColor.Blue:
                        tabColor = RibbonTabColor.Blue;
                        break;
                    case ContextualTabColor.Cyan:
                        tabColor = RibbonTabColor.Cyan;
                        break;
                    case ContextualTabColor.Green:
                        tabColor = RibbonTabColor.Green;
                        break;
                    case ContextualTabColor.Orange:
                        tabColor = RibbonTabColor.Orange;
                        break;
                    case ContextualTabColor.Red:
                        tabColor = RibbonTabColor.Red;
                        break;
                    case ContextualTabColor.Violet:
                        tabColor = RibbonTabColor.Violet;
                        break;
                    case ContextualTabColor.Yellow:
                    default:
                        tabColor = RibbonTabColor.Yellow;
                        break;
                }
                _xTabGroup.TabColor = tabColor;
            }
        }
        /// <summary>
        /// Gets or sets the Font.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonContextualTabGroup.Font", "The Font used by the RibbonContextualTabGroup.")]
        [DefaultValue(null)]
        [Localizable(true)]
        public Font Font
        {
            get { return _xTabGroup.Font; }
            set { _xTabGroup.Font = value; }
        }
        /// <summary>
        /// Gets or sets the Color used to display text.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonContextualTabGroup.ForeColor", "The Color used to display text in the RibbonContextualTabGroup.")]
        public Color ForeColor
        {
            get { return _xTabGroup.ForeColor; }
            set { _xTabGroup.ForeColor = value; }
        }

        /// <summary>
        /// Gets whether the ForeColor property must be serialized.
        /// </summary>
        /// <returns></returns>
        protected bool ShouldSerializeForeColor()
        {
            // Transparent is the default that means no color is set, so only other colors are
            // serialized.
            return ForeColor != System.Drawing.Color.Transparent;
        }
        /// <summary>
        /// Resets the ForeColor to its default value.
        /// </summary>
        protected void ResetForeColor()
        {
            ForeColor = System.Drawing.Color.Transparent;
        }

        /// <summary>
        /// Gets or sets user-defined data associated with the context tab group.
        /// </summary>
        [C1Category("Data")]
        [C1Description("RibbonContextualTabGroup.Tag", "User-defined data associated with the RibbonContextualTabGroup.")]
        [DefaultValue(null)]
        [TypeConverter(typeof(StringConverter))]
        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        /// <summary>
        /// Gets or sets the ToolTip string.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonContextualTabGroup.ToolTip", "Gets or sets the ToolTip string.")]
        [DefaultValue("")]
        [Localizable(true)]
        [Browsable(false)]
        public string ToolTip
        {
            get { return _xTabGroup.ToolTipText; }
            set { _xTabGroup.ToolTipText = value; }
        }

        /// <summary>
        /// Specifies whether it is allowed to click the caption of this tab group.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonContextualTabGroup.Clickable", "Specifies whether it is allowed to click the caption of this tab group.")]
        [DefaultValue(true)]
        public bool Clickable
        {
            // The caption's clickability is stored as the element's Enabled flag.
            get { return _xTabGroup.Enabled; }
            set { _xTabGroup.Enabled = value; }
        }

        /// <summary>
        /// Gets or sets whether the context tab group is visible.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonContextualTabGroup.Visible", "Gets or sets whether the contextual tab group is visible.")]
        [DefaultValue(true)]
        public bool Visible
        {
            // VisibleComponent holds the requested visibility; the element's own Visible is the
            // shown state, which UpdateVisible brings in line.
            get { return _xTabGroup.VisibleComponent; }
            set
            {
                // Setting the same value returns early, so no tab reselection or ribbon refresh
                // occurs.
                if (Visible != value)
                {
                    _xTabGroup.VisibleComponent = value;
                    UpdateVisible();
                }
            }
        }
        private void UpdateVisible()
        {
            bool visible = Visible;
            // Acts only when the shown state differs from Visible, so repeated calls do no extra
            // work.
            if (_xTabGroup.Visible != visible)
            {
                // The tabs are notified before the element's flags change.
                _tabs.OnParentVisibleUpdated();
                _xTabGroup.Visible = visible;
                // The tab area is hidden or shown with the caption, so the group's tabs leave the
                // tab strip with it.
                _xTabGroup.TabArea.Visible = visible;

                // Update selected tab here if necassary
                if (Initializing)
                {
                    return;
                }

                // Reached only when attached and not initializing; the cast assumes the control is
                // a C1Ribbon and throws InvalidCastException otherwise.
                C1Ribbon ribbon = (C1Ribbon)_ribbonControl;
                XRibbon xRibbon = ribbon.XRibbon;
                // No tab selection is changed while the ribbon is hidden.
                if (!xRibbon.IsHidden)
                {
                    if (visible)
                    {
                        if (xRibbon.SelectedTab == null)
                        {
                            // When the group appears and the ribbon has no selected tab, the first
                            // visible tab is selected.
                            ribbon.SelectFirstVisibleTab(null);
                        }
                    }
                    else
                    {
                        // When the group hides and one of its tabs is checked, the selection moves
                        // to the first visible tab so no hidden tab stays selected.
                        ElementList tabs = _xTabGroup.TabArea.Children;
                        for (int i = 0; i < tabs.Count; i++)
                        {
                            if (((XRibbonTab)tabs[i]).Checked)
                            {
                                ribbon.SelectFirstVisibleTab(null);
                                break;
                            }
                        }
                    }
                }
                // Two refresh calls with opposite flag pairs; the ribbon is updated after the
                // selection is settled.
                ribbon.UpdateState(false, true);
                ribbon.UpdateState(true, false);
            }
        }
        /// <summary>
        /// Gets the collection of tabs in this RibbonContextualTabGroup.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonContextualTabGroup.Tabs", "Gets the collection of tabs in this RibbonContextualTabGroup.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RibbonTabCollection Tabs
        {
            get { return _tabs; }
        }
        /// <summary>
        /// Gets whether the Tabs property must be serialized.
        /// </summary>
        /// <returns></returns>
        protected bool ShouldSerializeTabs()
        {
            // An empty tab collection is left out of designer serialization.
            return _tabs.Count > 0;
        }

        /// <summary>
        /// Gets a reference to the owner ribbon.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public C1Ribbon Ribbon
        {
            // Direct cast: null when not attached, and InvalidCastException if the control is not
            // a C1Ribbon.
            get { return (C1Ribbon)_ribbonControl; }
        }

        /// <summary>
        /// Gets an object that contains this RibbonContextualTabGroup.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RibbonTabGroupCollection OwnerCollection
        {
            get { return _ownerCollection;  }
        }
        #endregion DesignTime Methods 

        #region Event Methods 

        /// <summary>
        /// Occurs when the caption of a contextual tab group is clicked.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonContextualTabGroup.Click", "Occurs when the caption of a contextual tab group is clicked.")]
        public event EventHandler Click;

        /// <summary>
        /// Raises the ribbon element clicks.
        /// </summary>
        /// <param name="e">An System.EventArgs that contains the event data.</param>
        protected virtual void OnClick(EventArgs e)
        {
            // The null check skips raising when no handler is attached.
            if (Click != null)
            {
                Click(this, e);
            }
        }

        internal void RaiseClick()
        {
            // A disposed group raises nothing; otherwise Click always fires, and the ribbon-level
            // event only when Initializing is false.
            if (!IsDisposed)
            {
                OnClick(EventArgs.Empty);
                RaiseRibbonEvent(RibbonEventType.Click);
            }
        }

        #endregion Event Methods 

        #endregion Methods 

        internal XRibbonContextualTabGroup XTabGroup
        {
            get { return _xTabGroup; }
        }

        internal bool Initializing
        {
            // True when there is no control, while the control is initializing, or after disposal;
            // each of these holds back ribbon-wide work.
            get { return _ribbonControl == null || _ribbonControl.Initializing || _disposed; }
        }
        private void RaiseRibbonEvent(RibbonEventType eventType)
        {
            if (!Initializing)
            {
                // Reached only when Initializing is false, so _ribbonControl is non-null here.
                _ribbonControl.RaiseRibbonEvent(this, eventType);
            }
        }
        IContainer IRibbonItem.Container
        {
            get
            {
                // Returns the component's own Container, which is null when the component is not
                // in a container.
                return Container;
            }
        }
    }
}
