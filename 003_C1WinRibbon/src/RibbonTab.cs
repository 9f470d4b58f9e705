using System;
using System.Drawing;
using System.ComponentModel;
using System.Collections;
using System.Xml;
using C1.Framework;
using C1.Util;
using C1.Util.Win;
using System.Collections.Generic;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
	[ToolboxItem(false), DesignTimeVisible(false)]
	public class RibbonTab : Component, IRibbonItem
	{
		private XRibbonTab _xTab;
		private RibbonGroupCollection _groups;
		private IRibbonControl _ribbonControl;
		private IRibbonItem _owner;
		private RibbonTabCollection _ownerCollection;
        private object _tag;
        private bool _disposed;
        private bool _detached;
        private string _name = string.Empty;

        /// <summary>
        /// Creates an instance of RibbonTab class.
        /// </summary>
		public RibbonTab() : this (string.Empty)
		{
		}

        /// <summary>
        /// Creates an instance of RibbonTab class using the specified text.
        /// </summary>
        /// <param name="text">Text to display on the tab.</param>
		public RibbonTab(string text)
		{
			_xTab = new XRibbonTab(this);
			_groups = new RibbonGroupCollection(this);
            Text = text;
		}

        internal void Detach()
        {
            // Detach is idempotent. The groups are cleared and disposed only the first time.
            if (!_detached)
            {
                if (_ribbonControl != null)
                {
                    IRibbonClientDesigner cd = _ribbonControl.ClientDesigner;
                    if (cd != null)
                    {
                        cd.RemoveFloatieOwner(_xTab);
                    }
                }

                _groups.ClearAndDisposeGroups();
                _detached = true;
            }
        }
        
        /// <summary>
        /// Releases the unmanaged resources used by the RibbonTab component and optionally
        /// releases the managed resources.
        /// </summary>
        /// <param name="disposing">
        /// true to release both managed and unmanaged resources; false to release only 
        /// unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Detach runs before base.Dispose, while _ribbonControl and the designer are still
            // reachable. It disposes the groups only on an explicit Dispose, never from a
            // finalizer.
            if (disposing)
            {
                Detach();
            }

            base.Dispose(disposing);

            // This guard makes repeated Dispose calls harmless. The owner-collection removal and
            // _xTab.Dispose happen at most once.
            if (!_disposed)
            {
                if (disposing)
                {
                    RibbonTabCollection coll = null;
                    if (_owner is C1Ribbon)
                    {
                        coll = ((C1Ribbon)_owner).Tabs;
                    }
                    else if (_owner is RibbonContextualTabGroup)
                    {
                        coll = ((RibbonContextualTabGroup)_owner).Tabs;
                    }
                    // Removal is skipped for an empty collection. An owner that is neither
                    // C1Ribbon nor RibbonContextualTabGroup leaves coll null, so nothing is
                    // removed.
                    if (coll != null && coll.Count > 0)
                    {
                        coll.Remove(this);
                    }

                    _xTab.Dispose();
                }

                _disposed = true;
            }
        }

        internal void InitializeNew()
        {
            // Gives a new tab its default localized caption.
            Text = Strings.MiscStrings.Tab;
        }

		#region IRibbonItem members
        bool IRibbonItem.Initializing
        {
            get
            {
                return Initializing;
            }
        }

		string IRibbonItem.Name
		{
			get
			{
                return this.Name;
			}
		}

		IRibbonControl IRibbonItem.RibbonControl
		{
			get
			{
				return _ribbonControl;
			}
			set
			{
				SetRibbonControl(value);
			}
		}

		bool IRibbonItem.ParentVisible
		{
			get
			{
				// The tab's own Visible flag wins over the owners. Without an owner the tab's flag
				// alone decides.
				if (!this.Visible)
					return false;

				if (_owner == null)
					return true;

				return _owner.ParentVisible;
			}
		}

		void IRibbonItem.OnParentVisibleUpdated()
		{
			UpdateVisible();
		}

		IRibbonItem IRibbonItem.Owner
		{
			get
			{
				return _owner;
			}
		}

		void IRibbonItem.SetOwner(IRibbonItem owner, CollectionBase ownerCollection)
		{
			_owner = owner;
			_ownerCollection = (RibbonTabCollection)ownerCollection;

			// A non-null owner hands its ribbon control down, which also reaches the groups. A
			// null owner unregisters the floatie and forgets the control, which makes Initializing
			// true again.
			if (owner != null)
			{
				SetRibbonControl(owner.RibbonControl);
			}
            else
            {
                if (_ribbonControl != null)
                {
                    IRibbonClientDesigner cd = _ribbonControl.ClientDesigner;
                    if (cd != null)
                    {
                        cd.RemoveFloatieOwner(_xTab);
                    }
                    _ribbonControl = null;
                }
            }

			UpdateVisible();
		}

		RibbonItemTypeCode IRibbonItem.TypeCode
		{
			get { return RibbonItemTypeCode.Tab; }
		}

		Element IRibbonItem.ThisElement
		{
			get { return _xTab; }
		}

        string IRibbonItem.TextLabel
        {
            get { return Text; }
        }
        
		RibbonItemCollectionBase IRibbonItem.GetItems(ItemListType listType)
		{
			// A tab exposes no item or element lists through this interface. Its groups are
			// reached through Groups.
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
            return false;
        }

        string IRibbonItem.GetEditorCaption(ItemListType listType)
        {
            return null;
        }
		#endregion

		internal void SetRibbonControl(IRibbonControl ribbonControl)
		{
			// A null control is ignored, so the previous control stays. Clearing it only happens
			// through SetOwner(null).
			if (ribbonControl != null)
			{
                IRibbonClientDesigner cd ;
                if (_ribbonControl != null)
                {
                    // Re-setting the same control returns early, so the tab is not registered
                    // twice as a floatie owner.
                    if (_ribbonControl == ribbonControl)
                    {
                        return;
                    }
                    else
                    {
                        // The floatie registration is moved from the old control's designer to the
                        // new one before the switch.
                        cd = _ribbonControl.ClientDesigner;
                        if (cd != null)
                        {
                            cd.RemoveFloatieOwner(_xTab);
                        }
                    }
                }
				_ribbonControl = ribbonControl;

                cd = ribbonControl.ClientDesigner;
                if (cd != null)
                {
                    cd.AddTabFloatieOwner(this);
                }

                // Groups always follow the tab's control, so items inside them see the same
                // ribbon.
                _groups.SetRibbonControl(_ribbonControl);
			}
		}

		internal void Load(XmlNode node, IRibbonControl rc)
		{
			this.Text = XmlUtil.Read(node, "text", string.Empty);
			string tag = XmlUtil.Read(node, "tag", string.Empty);
			// An empty "tag" attribute leaves the current Tag unchanged rather than setting it to
			// an empty string.
			if (tag.Length > 0)
				this.Tag = tag;
			this.KeyTip = XmlUtil.Read(node, "keyTip", string.Empty);
			this.Visible = XmlUtil.Read(node, "visible", true);
			this.Clickable = XmlUtil.Read(node, "clickable", true);
			this.Enabled = XmlUtil.Read(node, "enabled", true);
			this.ToolTip = XmlUtil.Read(node, "toolTip", string.Empty);

			// clear images in the icon set
			IconSet.Clear();

			// add image support
			C1BitmapIcon icon = new C1BitmapIcon() {
				ImageIndex = XmlUtil.Read(node, "smallImageIndex", -1),
				ImageKey = XmlUtil.Read(node, "largeImageKey", string.Empty),
				Source = XmlUtil.ReadImage(node, "image"),
				Size = new Size(16, 16)
			};
			// An index of -1 and an empty key both mean "no list image". Only then is the ribbon's
			// small image list attached, so a lone embedded image needs no list.
			bool hasIndexOrKey = icon.ImageIndex != -1 || !string.IsNullOrEmpty(icon.ImageKey);
			if (hasIndexOrKey)
				icon.ImageList = Ribbon.SmallImageList;
			// At most one 16x16 icon comes from these flat attributes. A nested iconSet element
			// read next adds to the same cleared set.
			if (hasIndexOrKey || icon.Source != null)
				IconSet.Add(icon);

			// read icon set
			XmlNode iconSetNode = node.SelectSingleNode("iconSet");
			if (iconSetNode != null)
				IconSet.ReadXml(iconSetNode);

			// read groups
			this._groups.ClearAndDisposeGroups();
			foreach (XmlNode child in node.SelectNodes("group"))
			{
                RibbonGroup rg = new RibbonGroup();
                rg.Name = XmlUtil.Read(child, "id", string.Empty);
                // The group is added before Load so it already has its owner and ribbon control
                // while its own items are read.
                _groups.Add(rg);
				rg.Load(child, rc);
			}

            // This is raised only after all groups are loaded, so handlers see the complete tab.
            // rc must be non-null.
            rc.RaiseTabDeserialized(new TabDeserializedEventArgs(this));
		}

		internal void Save(XmlWriter writer)
		{

			writer.WriteStartElement("tab");
				XmlUtil.Write(writer, "id", this.Name, string.Empty);
				XmlUtil.Write(writer, "text", this.Text, string.Empty);
				// Only a string Tag is written. Other tag objects are lost on a save and load
				// round trip, matching Load, which reads the tag back as a string.
				if (this.Tag is string)
					XmlUtil.Write(writer, "tag", (string)this.Tag, string.Empty);
				XmlUtil.Write(writer, "keyTip", this.KeyTip, string.Empty);
				XmlUtil.Write(writer, "visible", this.Visible, true);
				XmlUtil.Write(writer, "clickable", this.Clickable, true);
				XmlUtil.Write(writer, "enabled", this.Enabled, true);
				XmlUtil.Write(writer, "toolTip", this.ToolTip, string.Empty);

				// Write icon set
				this.IconSet.WriteXml(writer, "");

				// write groups
				foreach (RibbonGroup c in this._groups)
					c.Save(writer);

			writer.WriteEndElement();
		}

		#region object model

        /// <summary>
        /// Gets the tab owner component.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public System.ComponentModel.Component Owner
        {
            get
            {
                return _owner as System.ComponentModel.Component;
            }
        }
                
        /// <summary>
        /// Determines whether the component has been disposed. This property is read-only.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsDisposed
        {
            get
            {
                return _disposed;
            }
        }

        /// <summary>
        /// Gets or sets the unique name for <see cref="RibbonTab"/>. Used by serialization and the Properties window.
        /// </summary>
        [Browsable(false)]
        public string Name
        {
            get
            {
                // A sited component reports its designer site name. _name is used only when
                // unsited, so setting Name on a sited tab does not change what the getter returns.
                return Site == null ? _name : Site.Name;
            }
            set
            {
                _name = value ?? string.Empty;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the 'Name' property should be serialized.
        /// </summary>
        /// <returns>
        /// True if the property shoould be serialized, false otherwise.
        /// </returns>
        protected bool ShouldSerializeName()
        {
            // Exactly one of Name and ID is serialized. With permanent IDs, ID is written;
            // otherwise Name is written, including when there is no control yet.
            return _ribbonControl == null || !_ribbonControl.PermanentIDs;
        }

        /// <summary>
        /// Gets or sets the unique identifier for <see cref="RibbonTab"/>. Used by serialization and the Properties window.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public string ID
        {
            get
            {
                // ID always exposes the stored _name, even when sited, unlike Name.
                return _name;
            }
            set
            {
                this.Name = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the 'ID' property should be serialized.
        /// </summary>
        /// <returns>
        /// True if the property shoould be serialized, false otherwise.
        /// </returns>
        protected bool ShouldSerializeID()
        {
            return _ribbonControl != null && _ribbonControl.PermanentIDs;
        }

        /// <summary>
        /// Gets or sets the text for this tab.
        /// </summary>
        [DefaultValue("")]
		[Localizable(true)]
        [C1Category("Appearance")]
		[C1Description("RibbonTab.Text", "Gets or sets the text for this tab.")]
		public string Text
		{
			get { return _xTab.Text; }
			set { _xTab.Text = value; }
		}

        /// <summary>
        /// Gets or sets the KeyTip providing keyboard access to a ribbon tab.
        /// </summary>
        [DefaultValue("")]
        [Localizable(true)]
        [C1Category("Behavior")]
        [C1Description("RibbonTab.KeyTip", "Gets or sets the KeyTip providing keyboard access to a ribbon tab.")]
        public string KeyTip
        {
            get
            {
                return _xTab.KeyTip;
            }
            set
            {
                _xTab.KeyTip = value;
            }
        }

		/// <summary>
		/// Gets or sets the tag object.
		/// </summary>
		[DefaultValue((string)null)]
        [TypeConverter(typeof(System.ComponentModel.StringConverter))]
        [C1Category("Data")]
		[C1Description("RibbonTab.Tag", "User-defined data associated with the RibbonTab.")]
		public object Tag
		{
			get { return _tag; }
			set { _tag = value; }
		}

        /// <summary>
        /// Gets the icon set.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonTab.IconSet", "Gets the icon set.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[RefreshProperties(RefreshProperties.Repaint)]
        [Editor("C1.Win.Ribbon.Design.IconSetEditor, C1.Win.Ribbon.6.Design", typeof(System.Drawing.Design.UITypeEditor))]
        public C1.Framework.IconSet IconSet
        {
            get { return _xTab.IconSet; }
        }

        /// <summary>
        /// Gets or sets the ToolTip string.
        /// </summary>
        [DefaultValue("")]
		[Localizable(true)]
		[Browsable(false)]
        [C1Category("Behavior")]
		[C1Description("RibbonTab.ToolTip", "Gets or sets the ToolTip string.")]
		public string ToolTip
		{
			get
			{
				return _xTab.ToolTipText;
			}
			set
			{
				_xTab.SetToolTip(value);
			}
		}

		/// <summary>
		/// Specifies whether it is allowed to click this tab.
		/// </summary>
		[DefaultValue(true)]
        [C1Category("Behavior")]
		[C1Description("RibbonTab.Clickable", "Specifies whether it is allowed to click this tab.")]
		public bool Clickable
		{
			// Clickable maps to the header element's Enabled state. Enabled below covers the
			// caption, icon and group content, so the two flags are independent.
			get { return _xTab.Enabled; }
			set { _xTab.Enabled = value; }
		}

        /// <summary>
        /// Gets or set whether the contents of this tab are enabled.
        /// </summary>
        [DefaultValue(true)]
        [C1Category("Behavior")]
        [C1Description("RibbonTab.Enabled", "Gets or set whether the contents of this tab are enabled.")]
        public bool Enabled
        {
            get
            {
                return _xTab.Content.Enabled;
            }
            set
            {
                // Text, icon and content are always set together. The getter reads only Content,
                // so they must not be changed one by one.
                if (this.Enabled != value)
                {
                    _xTab.TextElement.Enabled = value;
                    _xTab.IconElement.Enabled = value;
                    _xTab.Content.Enabled = value;
                    // Repaint is requested only when a ribbon control exists and is not
                    // initializing. The cast assumes the control is a Windows Forms Control.
                    if (!this.Initializing)
                    {
                        ((System.Windows.Forms.Control)_ribbonControl).Invalidate();
                    }
                }
            }
        }

		/// <summary>
		/// Gets or sets whether this tab is visible.
		/// </summary>
		[DefaultValue(true)]
        [C1Category("Behavior")]
		[C1Description("RibbonTab.Visible", "Gets or sets whether this tab is visible.")]
		public bool Visible
		{
			get { return _xTab.VisibleComponent; }
			set
			{
				if (this.Visible != value)
				{
					_xTab.VisibleComponent = value;
					UpdateVisible();
				}
			}
		}
		
		private void UpdateVisible()
		{
			// Visibility is effective only if this tab and every owner up the chain are visible. A
			// visible tab inside a hidden contextual group still counts as hidden here.
			bool pvisible = ((IRibbonItem)this).ParentVisible;

			// Work is done only when the effective visibility really changes. Repeated calls with
			// no change leave groups and selection alone.
			if (_xTab.Visible != pvisible)
			{
				// Groups are told before _xTab.Visible changes, so they recompute against the new
				// parent state before the ribbon relayouts.
				_groups.OnParentVisibleUpdated();
				_xTab.Visible = pvisible;

				// During initialization, or with no ribbon control, only the element flag is set.
				// The selection logic and the C1Ribbon cast below need a live, fully built ribbon.
				if(this.Initializing)
					return;

				C1Ribbon ribbon = (C1Ribbon)_ribbonControl;
				XRibbon xRibbon = ribbon.XRibbon;
				XRibbonTab selectedTab = xRibbon.SelectedTab;

				if (!xRibbon.IsHidden)
				{
					// A tab that becomes visible is selected only when no tab is selected yet. An
					// existing selection is never taken over.
					if (pvisible)
					{
						if (selectedTab == null)
						{
							xRibbon.SelectTab(_xTab, null);
						}
					}
					else
					{
						// Hiding the selected tab moves the selection to the first visible tab, so
						// the ribbon is not left showing the content of a hidden tab.
						if (selectedTab == _xTab)
						{
							ribbon.SelectFirstVisibleTab(this);
						}
					}
				}

				// This runs even when the ribbon is hidden, so layout state stays in step with the
				// new tab visibility.
				ribbon.UpdateState(false, true);
			}
		}

		/// <summary>
		/// Gets whether this tab is currently selected.
		/// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Selected
		{
			get { return _xTab.Checked; }
			set
			{
				// Setting false does nothing; a tab is deselected only by selecting another.
				// Selection goes through PerformClick so the normal click path raises the events.
				if (value)
				{
					if (!this.Selected)
						_xTab.PerformClick();
				}
			}
		}

		/// <summary>
		/// Gets the collection of item groups on this tab.
		/// </summary>
        [C1Category("Behavior")]
		[C1Description("RibbonTab.Groups", "Gets the collection of item groups on this tab.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public RibbonGroupCollection Groups
		{
			get { return _groups; }
		}

		/// <summary>
		/// Gets a value indicating whether the 'Groups' property should be serialized.
		/// </summary>
		/// <returns>
		/// True if the property shoould be serialized, false otherwise.
		/// </returns>
		protected bool ShouldSerializeGroups()
		{
			return _groups.Count > 0;
		}

        /// <summary>
        /// Gets the Ribbon that owns this item.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public C1Ribbon Ribbon
        {
            get 
            {
                return (C1Ribbon)_ribbonControl; 
            }
        }

        /// <summary>
        /// Gets the RibbonTabCollection this Tab belongs to.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RibbonTabCollection OwnerCollection
        {
            get { return _ownerCollection; }
        }

        #region Perpetuated APIs
        /// <summary>
        /// Gets/sets the image associated with this Ribbon tab.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image Image
        {
            get
            {
                // Image is a view over the IconSet entry of the small ribbon image size, not a
                // separate field. Setting it edits IconSet.
                return GetIcon(RibbonConst.Ribbon_SmallImageSize);
            }
            set
            {
                AddIcon(value, RibbonConst.Ribbon_SmallImageSize);
            }
        }
	
		/// <summary>
		/// Occurs after a Ribbon tab is selected.
		/// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonTab.Select", "Occurs after a Ribbon tab is selected.")]
        public event EventHandler Select;
        /// <summary>
        /// Raises the <see cref="Select">Select</see> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs">EventArgs</see> that contains the event data.</param>
        protected virtual void OnSelect(EventArgs e)
        {
            if (Select != null)
                Select(this, e);
        }
        internal void RaiseSelect()
        {
            // Nothing is raised after disposal. The ribbon-level event is raised after the tab's
            // own handlers, and only once the ribbon is initialized.
            if (!this.IsDisposed)
            {
                this.OnSelect(EventArgs.Empty);
                RaiseRibbonEvent(RibbonEventType.SelectTab);
            }
        }

		/// <summary>
		/// Occurs after a Ribbon tab is deselected.
		/// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonTab.Deselect", "Occurs after a Ribbon tab is deselected.")]
        public event EventHandler Deselect;
        /// <summary>
        /// Raises the <see cref="Deselect">Deselect</see> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs">EventArgs</see> that contains the event data.</param>
        protected virtual void OnDeselect(EventArgs e)
        {
            if (Deselect != null)
                Deselect(this, e);
        }
        internal void RaiseDeselect()
        {
            if (!this.IsDisposed)
            {
                this.OnDeselect(EventArgs.Empty);
                RaiseRibbonEvent(RibbonEventType.DeselectTab);
            }
        }

		/// <summary>
		/// Occurs when a Ribbon tab is double clicked.
		/// </summary>
        [C1Category("Action")]
        [C1Description("RibbonTab.DoubleClick", "Occurs when a Ribbon tab is double clicked.")]
        public event EventHandler DoubleClick;
        /// <summary>
        /// Raises the <see cref="DoubleClick">DoubleClick</see> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs">EventArgs</see> that contains the event data.</param>
        protected virtual void OnDoubleClick(EventArgs e)
        {
            if (DoubleClick != null)
                DoubleClick(this, e);
        }
        internal void RaiseDoubleClick()
        {
            if (!this.IsDisposed)
            {
                // Mouse capture is released before handlers run, so a handler that opens a window
                // or dialog is not left with the ribbon holding the mouse. Unlike the other
                // events, no ribbon-level event is raised here.
                Win32.ReleaseCapture();
                this.OnDoubleClick(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Occurs when the mouse enters the tab header.
        /// </summary>
        [C1Category("Mouse")]
        [C1Description("RibbonTab.MouseEnter", "Occurs when the mouse enters the tab header.")]
        public event EventHandler MouseEnter;
        /// <summary>
        /// Raises the <see cref="MouseEnter">MouseEnter</see> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs">EventArgs</see> that contains the event data.</param>
        protected virtual void OnMouseEnter(EventArgs e)
        {
            if (MouseEnter != null)
                MouseEnter(this, e);
        }
        internal void RaiseMouseEnter()
        {
            if (!this.IsDisposed)
            {
                this.OnMouseEnter(EventArgs.Empty);
                RaiseRibbonEvent(RibbonEventType.MouseEnter);
            }
        }

        /// <summary>
        /// Occurs when the mouse leaves the tab header.
        /// </summary>
        [C1Category("Mouse")]
        [C1Description("RibbonTab.MouseLeave", "Occurs when the mouse leaves the tab header.")]
        public event EventHandler MouseLeave;
        /// <summary>
        /// Raises the <see cref="MouseLeave">MouseLeave</see> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs">EventArgs</see> that contains the event data.</param>
        protected virtual void OnMouseLeave(EventArgs e)
        {
            if (MouseLeave != null)
                MouseLeave(this, e);
        }
        internal void RaiseMouseLeave()
        {
            if (!this.IsDisposed)
            {
                this.OnMouseLeave(EventArgs.Empty);
                RaiseRibbonEvent(RibbonEventType.MouseLeave);
            }
        }

        private void AddIcon(Image image, Size imageSize)
        {
            // Any icon of the same size is replaced. A null image just removes it, so setting
            // Image to null clears the small icon.
            if (IconSet.Contains(imageSize))
                IconSet.Remove(imageSize);
            if (image != null)
            {
                C1BitmapIcon icon = new C1BitmapIcon() { Source = image, Size = imageSize };
                IconSet.Add(icon);
            }
        }

        private Image GetIcon(Size imageSize)
        {
            if (IconSet.Contains(imageSize))
            {
                // An icon of the right size that is not a C1BitmapIcon yields null, as if no icon
                // existed.
                C1BitmapIcon iconSize = IconSet[imageSize] as C1BitmapIcon;
                if (iconSize != null)
                {
                    return iconSize.Source;
                }
            }
            return null;
        }
        #endregion

        #endregion object model

        #region internal
        internal XRibbonTab XRibbonTab
        {
            get
            {
                return _xTab;
            }
        }

        internal bool Initializing
        {
            get
            {
                // True when the tab has no ribbon control yet, while the control is initializing,
                // or once this tab is disposed. Every path that casts or calls _ribbonControl
                // checks this first, so the null control is never dereferenced.
                return _ribbonControl == null || _ribbonControl.Initializing || this._disposed;
            }
        }

        private void RaiseRibbonEvent(RibbonEventType eventType)
        {
            if (!this.Initializing)
            {
                _ribbonControl.RaiseRibbonEvent(this, eventType);
            }
        }

        #endregion

        #region IRibbonItem explicit implementation
        IContainer IRibbonItem.Container
        {
            get { return this.Container; }
        }
        #endregion
    }
}
