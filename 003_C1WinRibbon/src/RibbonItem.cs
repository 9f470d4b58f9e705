/*
 * Defines the abstract base for ribbon items. Every visible property, event handler and name lives
 * in a SharedItem that can be linked to several XRibbonElement instances, so clones of one item
 * share state. The constructor builds the element, then the shared item, then the child
 * collections. SetOwner and SetRibbonControl attach an item to its owner and to the hosting
 * control, and push that control down into child collections. Create, Load and Save map XML nodes
 * to concrete item types and their common attributes, including Quick Access Toolbar placement.
 * Detach and Dispose undo the attachment in the reverse direction.
 */
using System;
using System.CodeDom;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
    /// <exclude />
	/// <summary>
    /// The base class for <see cref="RibbonItem"/> instances.
	/// </summary>
    [DesignTimeVisible(false), ToolboxItem(false)]
    public abstract class RibbonItem : Component, IRibbonItem
	{
		#region Constructor and Dispose

		internal abstract void CreateElement();

		internal abstract void CreateSharedItem();

        /// <summary>
        /// The constructor.
        /// </summary>		
		internal RibbonItem()
		{
			// The element must exist before the shared item, because derived CreateSharedItem
			// overrides such as RibbonItemContainer's build the SharedItem from XRibbonElement.
			// Collections come last, after both exist.
			CreateElement();
			CreateSharedItem();
			CreateCollections();
		}

		/// <summary>
		/// Set once by Detach so that repeated Detach calls, for example Dispose after an explicit
		/// Detach, do nothing. Also makes Initializing report true from then on.
		/// </summary>
		private bool _detached;

		/// <summary>
		/// Detaches this <see cref="RibbonItem"/> from the <see cref="RibbonControl"/>:
		/// removing from the ribbon collections and disposing its library element.
		/// </summary>
		internal void Detach()
		{
			// Order matters: the floatie owner is unregistered while RibbonControl is still known,
			// then child collections are cleared, and only then is this element unlinked from the
			// shared item.
			if (!_detached)
			{
				// remove it from the _floaties collection on design time
				if (RibbonControl != null)
				{
					IRibbonClientDesigner cd = RibbonControl.ClientDesigner;
					if (cd != null)
					{
						cd.RemoveFloatieOwner(XRibbonElement);
					}
				}
				ClearCollections();
				SharedItem.Remove(XRibbonElement);
				_detached = true;
			}
		}

        /// <summary>
        /// Disposes of the resources (other than memory) used by the ribbon item.
        /// </summary>
        /// <param name="disposing">
        /// <see langword="true"/> to release both managed and unmanaged resources; 
        /// <see langword="false"/> to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
		{
			// Detach runs before base.Dispose. The owner lookup below still works afterwards
			// because ItemOwner is not reset by Detach.
			if (disposing)
			{
				Detach();
			}
			base.Dispose(disposing);
			// The IsDisposed guard lets Dispose run its cleanup only once, even if it is called
			// again.
			if (!IsDisposed)
			{
				if (disposing)
				{
					if (ItemOwner != null)
					{
						// The owner's collections are searched by reference in a fixed order:
						// Items, then ExtraItems, then RightPaneItems. The search stops at the
						// first hit. When index ends at 0 or more, coll is the collection in which
						// this item was found.
						int index = -1;
						RibbonItemCollectionBase coll;
						IRibbonItem ro = ItemOwner;
						coll = ro.GetItems(ItemListType.Items);
						if (coll != null)
						{
							index = coll.IndexOfRef(this);
						}
						if (index < 0)
						{
							coll = ro.GetItems(ItemListType.ExtraItems);
							if (coll != null)
							{
								index = coll.IndexOfRef(this);
							}
							if (index < 0)
							{
								coll = ro.GetItems(ItemListType.RightPaneItems);
								if (coll != null)
								{
									index = coll.IndexOfRef(this);
								}
							}
						}
						if (index >= 0)
						{
							// RemoveAtDirect is called only with an index found in coll, so the
							// item leaves exactly one owner collection.
							coll.RemoveAtDirect(index);
						}
					}
					
					this.XRibbonElement.Dispose();
					
					// After this, members that dereference SharedItem without a null check (Name,
					// Visible, Enabled and the like) can no longer be used on this instance. The
					// event remove accessors and ParentVisible do check for null.
					SharedItem = null;
				}
				IsDisposed = true;
			}
		}

		#endregion

		#region Initializing collections

		internal virtual void CreateCollections() { }

		internal virtual void ClearCollections() { }

		internal virtual void ClearCollectionsOnDesignSurface(IRibbonClientDesigner cd) { }

		internal virtual void CopyItemsFrom(RibbonItem sourceItem) { }

		internal virtual void InitializeNew(RibbonItemCollection collection) { }

		internal virtual String GetCollectionEditorDisplayText()
		{
			return null;
		}

		#endregion

		#region Implementation of IRibbonItem

        bool IRibbonItem.Initializing
        {
            // With no hosting control, the item counts as initializing, so its change
            // notifications are suppressed until it is attached.
            get { return RibbonControl == null || RibbonControl.Initializing; }
        }

		string IRibbonItem.Name { get { return Name; } }

		IRibbonControl IRibbonItem.RibbonControl { get { return RibbonControl; } set { SetRibbonControl(value); } }

		bool IRibbonItem.ParentVisible
		{
			get
			{
				// Without a shared item (after Dispose), the parent is treated as visible.
				// Otherwise the item's own Visible flag must be set and the shared item must
				// report an owner with a visible parent.
				return SharedItem == null || Visible && SharedItem.HasOwnerWithVisibleParent;
			}
		}

		void IRibbonItem.OnParentVisibleUpdated()
		{
			UpdateVisible();
		}

		IRibbonItem IRibbonItem.Owner { get { return ItemOwner; } }

		void IRibbonItem.SetOwner(IRibbonItem owner, System.Collections.CollectionBase ownerCollection)
		{
			// A collection that is not a RibbonItemCollectionBase reaches the internal overload as
			// null.
			SetOwner(owner, ownerCollection as RibbonItemCollectionBase);
		}

		internal virtual void SetOwner(IRibbonItem owner, RibbonItemCollectionBase ownerCollection)
		{
			// Owner and collection are stored before the control is adopted and visibility is
			// recomputed, because UpdateVisible reads ParentVisible, which depends on the new
			// owner chain.
			ItemOwner = owner;
			OwnerCollection = ownerCollection;
			if (owner != null)
			{
				// A null owner only clears the owner fields. The previous RibbonControl is kept,
				// and SetRibbonControl would ignore null anyway.
				SetRibbonControl(owner.RibbonControl);
			}
			UpdateVisible();
		}

		RibbonItemTypeCode IRibbonItem.TypeCode { get { return GetRibbonItemTypeCode(); } }

		Framework.Element IRibbonItem.ThisElement { get { return XRibbonElement; } }

		String IRibbonItem.TextLabel { get { return GetTextLabel(); } }

		RibbonItemCollectionBase IRibbonItem.GetItems(ItemListType listType) { return GetItems(listType); }

		ElementList IRibbonItem.GetElements(ItemListType listType) { return GetElements(listType); }

		System.Type[] IRibbonItem.GetEditorNewItemTypes(ItemListType listType) { return GetEditorNewItemTypes(listType); }

		bool IRibbonItem.IsValidItem(IRibbonItem item, ItemListType listType)
		{
			return IsValidItem(item, listType);
		}

		string IRibbonItem.GetEditorCaption(ItemListType listType)
		{
			return GetEditorCaption(listType);
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Returns true only when a non-null control different from the current one is assigned.
		/// Null, or the same control again, returns false and changes nothing.
		/// </summary>
		internal virtual bool SetRibbonControl(IRibbonControl ribbonControl)
		{
			if (ribbonControl != null)
			{
				if (RibbonControl != null)
				{
					if (RibbonControl == ribbonControl)
					{
						return false;
					}
					// Moving to a different control first unregisters the element from the old
					// control's designer. The new control's designer then registers this item, so
					// a design surface tracks it under one control at a time.
					IRibbonClientDesigner cd = RibbonControl.ClientDesigner;
					if (cd != null)
					{
						cd.RemoveFloatieOwner(XRibbonElement);
					}
				}
				RibbonControl = ribbonControl;
				IRibbonClientDesigner client = ribbonControl.ClientDesigner;
				if (client != null)
				{
					client.AddItemFloatieOwner(this);
				}

				// Culture info is refreshed right away only when the control is past
				// initialization.
				if (!RibbonControl.Initializing)
				{
					XRibbonElement.UpdateCultureInfo();
				}

				// The new control is pushed into all three child collections so that nested items
				// follow their container onto the same control.
				RibbonItemCollectionBase items = GetItems(ItemListType.Items);
				if (items != null)
				{
					items.SetRibbonControl(RibbonControl);
				}
				items = GetItems(ItemListType.RightPaneItems);
				if (items != null)
				{
					items.SetRibbonControl(RibbonControl);
				}
				items = GetItems(ItemListType.ExtraItems);
				if (items != null)
				{
					items.SetRibbonControl(RibbonControl);
				}

				return true;
			}
			return false;
		}

        /// <summary>
        /// Gets a type code for the item.
        /// </summary>
        /// <returns>type code</returns>
        internal virtual RibbonItemTypeCode GetRibbonItemTypeCode()
		{
			// Base items report Abstract. Derived classes override this, and containers use it in
			// IsValidItem to accept or reject children.
			return RibbonItemTypeCode.Abstract;
		}

        /// <summary>
        /// Gets the collection withing this item.
        /// </summary>
        /// <returns>collection that is requested</returns>
        internal virtual RibbonItemCollectionBase GetItems(ItemListType listType)
		{
			return null;
		}

        /// <summary>
        /// Gets the elements of this item stored in collection.
        /// </summary>
        /// <returns>collection that is requested</returns>
        internal virtual ElementList GetElements(ItemListType listType)
		{
			return null;
		}

        /// <summary>
        /// Gtes the types of new items that this element can contain within the type of collection specified.
        /// </summary>
        /// <returns>collection of items</returns>
        internal virtual Type[] GetEditorNewItemTypes(ItemListType listType)
		{
			return null;
		}

		internal virtual bool IsValidItem(IRibbonItem item, ItemListType listType)
		{
			return true;
		}

		internal virtual String GetEditorCaption(ItemListType listType)
		{
			return null;
		}

		internal virtual String GetTextLabel()
		{
			return string.Empty;
		}

		#endregion

		#region Loading & Saving

		/// <summary>
		/// Maps an XML element name to a new, empty item. Only the name, taken from the "id"
		/// attribute with an empty default, is set here. Callers add the item to a collection and
		/// then call Load to read the rest. Names are matched case-sensitively against the
		/// constants below.
		/// </summary>
		internal static RibbonItem Create(XmlNode nd, IRibbonControl rc)
		{
			RibbonItem newItem = null;

			switch (nd.Name)
			{
				case s_BackstageViewTab:
					newItem = new BackstageViewTab();
					break;
				case s_Button:
					newItem = new RibbonButton();
					break;
				case s_CheckBox:
					newItem = new RibbonCheckBox();
					break;
				case s_ColorPicker:
					newItem = new RibbonColorPicker();
					break;
				case s_ColorPickerItem:
					newItem = new RibbonColorPickerItem();
					break;
				case s_ComboBox:
					newItem = new RibbonComboBox();
					break;
				case s_DatePicker:
					newItem = new RibbonDatePicker();
					break;
				case s_EditBox:
					newItem = new RibbonEditBox();
					break;
				case s_FontComboBox:
					newItem = new RibbonFontComboBox();
					break;
				case s_Gallery:
					newItem = new RibbonGallery();
					break;
				case s_GalleryItem:
					newItem = new RibbonGalleryItem();
					break;
				case s_LabelControl:
					newItem = new RibbonLabel();
					break;
				case s_ListItem:
					newItem = new RibbonListItem();
					break;
				case s_Menu:
					newItem = new RibbonMenu();
					break;
				case s_NumericBox:
					newItem = new RibbonNumericBox();
					break;
				case s_ProgressBar:
					newItem = new RibbonProgressBar();
					break;
				case s_Separator:
					newItem = new RibbonSeparator();
					break;
				case s_SplitButton:
					newItem = new RibbonSplitButton();
					break;
				case s_TextBox:
					newItem = new RibbonTextBox();
					break;
				case s_TimePicker:
					newItem = new RibbonTimePicker();
					break;
				case s_ToggleButton:
					newItem = new RibbonToggleButton();
					break;
				case s_ToggleGroup:
					newItem = new RibbonToggleGroup();
					break;
				case s_ToolBar:
					newItem = new RibbonToolBar();
					break;
				case s_TrackBar:
					newItem = new RibbonTrackBar();
					break;
                default:
					{
						// An unrecognized element name is offered to the control through
						// RaiseControlHostFromXml, so a handler can supply a control host. If no
						// handler fills args.ControlHost, loading fails with an ArgumentException
						// that names the node.
						ControlHostFromXmlNodeEventArgs args = new ControlHostFromXmlNodeEventArgs(nd);
						rc.RaiseControlHostFromXml(args);
						newItem = args.ControlHost;
						if (newItem == null)
						{
							throw new ArgumentException(string.Format(Localization.Strings.MiscStrings.UnknownItemType, nd.Name));
						}
					}
					break;
			}

			newItem.Name = XmlUtil.Read(nd, "id", string.Empty);

			return newItem;
		}

		private const string s_BackstageViewTab = "backstageViewTab";

		private const string s_Button = "button";

		private const string s_CheckBox = "checkBox";

		private const string s_ColorPicker = "colorPicker";
        
        private const string s_ColorPickerItem = "colorPickerItem";

		private const string s_ComboBox = "comboBox";
        
        private const string s_DatePicker = "datePicker";

		private const string s_EditBox = "editBox";
        
        private const string s_FontComboBox = "fontComboBox";
        
        private const string s_Gallery = "gallery";
        
        private const string s_GalleryItem = "galleryItem";
        
        private const string s_LabelControl = "labelControl";

		private const string s_ListItem = "listItem";

		private const string s_Menu = "menu";
        
        private const string s_NumericBox = "numericBox";
        
        private const string s_ProgressBar = "progressBar";
        
        private const string s_Separator = "separator";
        
        private const string s_SplitButton = "splitButton";
        
        private const string s_TextBox = "textBox";
        
        private const string s_TimePicker = "timePicker";
        
        private const string s_ToggleButton = "toggleButton";
        
        private const string s_ToggleGroup = "toggleGroup";
        
        private const string s_ToolBar = "toolBar";
        
        private const string s_TrackBar = "trackBar";

		/// <summary>
		/// Reads the attributes shared by all items, using the same names and defaults that
		/// SaveCommonProperties writes.
		/// </summary>
		internal void LoadCommonProperties(XmlNode node)
		{
			string str;

			str = XmlUtil.Read(node, "tag", string.Empty);
			// An empty or missing tag leaves the current Tag unchanged instead of overwriting it
			// with an empty string.
			if (str.Length > 0)
			{
				Tag = str;
			}
			ToolTip = XmlUtil.Read(node, "toolTip", string.Empty);
			Description = XmlUtil.Read(node, "description", string.Empty);
			Visible = XmlUtil.Read(node, "visible", true);
			Enabled = XmlUtil.Read(node, "enabled", true);
			CanBeAddedToQat = XmlUtil.Read(node, "canBeAddedToQat", true);

			str = XmlUtil.Read(node, "supportedGroupSizing", string.Empty);
			if (str.Length > 0)
			{
				// Enum.Parse throws ArgumentException when the attribute holds a name that is not
				// a SupportedGroupSizing member. A missing attribute resets the value to Any.
				SupportedGroupSizing = (SupportedGroupSizing)Enum.Parse(typeof(SupportedGroupSizing), str);
			}
			else
			{
				SupportedGroupSizing = SupportedGroupSizing.Any;
			}
			
			if (XRibbonElement.CanBeAddedToQat)
			{
				C1Ribbon rr = RibbonControl as C1Ribbon;
                if (rr != null)
                {
                    // Quick Access Toolbar links are restored only while a C1Ribbon is loading
                    // XML, and only for items allowed on the QAT. A value of -1 means absent.
                    if (rr.LoadXmlMode)
                    {
                        int qi = XmlUtil.Read(node, "qatIndex", -1);
                        int hi = XmlUtil.Read(node, "hotIndex", -1);
                        if (qi >= 0)
                        {
                            rr.Qat.ItemLinks.Add(this);
                            if (hi < 0)
                            {
                                SharedItem.QatHotIndex = qi;
                            }
                            else
                            {
                                rr.Qat.HotItemLinks.Add(this);
                                // The two positions are packed into one int: the QAT index in the
                                // low 16 bits and the hot index in the high bits. For example, qi
                                // = 3 and hi = 2 give 3 | (2 << 16) = 131075.
                                SharedItem.QatHotIndex = qi | hi << 16;
                            }
                        }
                        else if (hi >= 0)
                        {
                            rr.Qat.HotItemLinks.Add(this);
                            // With only a hot index, the low 16 bits are zero. For example, hi = 1
                            // gives 65536.
                            SharedItem.QatHotIndex = hi << 16;
                        }
                    }
                }
			}
		}

		internal void SaveCommonProperties(XmlWriter writer)
		{
			XmlUtil.Write(writer, "id", Name, string.Empty);
			// Only a string Tag is saved, because LoadCommonProperties restores the tag as a
			// string. Tags of other types are not written.
			if (Tag is string)
			{
				XmlUtil.Write(writer, "tag", (string)Tag, string.Empty);
			}
			XmlUtil.Write(writer, "toolTip", ToolTip, string.Empty);
			XmlUtil.Write(writer, "description", Description, string.Empty);
			XmlUtil.Write(writer, "visible", Visible, true);
			XmlUtil.Write(writer, "enabled", Enabled, true);
			XmlUtil.Write(writer, "canBeAddedToQat", CanBeAddedToQat, true);

			if (SupportedGroupSizing != SupportedGroupSizing.Any)
			{
				writer.WriteAttributeString("supportedGroupSizing", SupportedGroupSizing.ToString());
			}
			
			if (XRibbonElement.CanBeAddedToQat)
			{
				C1Ribbon rr = RibbonControl as C1Ribbon;
				if (rr != null)
				{
					// The QAT positions are written as plain indexes, with -1 as the default.
					// LoadCommonProperties reads them back as qatIndex and hotIndex.
					XmlUtil.Write(writer, "qatIndex", rr.Qat.Items.IndexOf(this), -1);
					XmlUtil.Write(writer, "hotIndex", rr.Qat.MenuItems.IndexOf(this), -1);
				}
			}
		}

		internal virtual void Load(XmlNode node, IRibbonControl rc)
		{
		}

		internal virtual void Save(XmlWriter writer)
		{
		}

		#endregion

		#region Operators and equality

		/// <summary>
		/// Two items are equal when they share the same SharedItem, so a clone equals its source.
		/// Only a disposed item, whose SharedItem is null, falls back to reference equality.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (SharedItem == null)
			{
				return base.Equals(obj);
			}
			RibbonItem other = obj as RibbonItem;
			return other != null && SharedItem == other.SharedItem;
		}

		public static bool operator ==(RibbonItem item1, RibbonItem item2)
		{
			// object.Equals treats two nulls as equal and one null as unequal before it reaches
			// the overridden Equals.
			return object.Equals(item1, item2);
		}

		public static bool operator !=(RibbonItem item1, RibbonItem item2)
		{
			return !object.Equals(item1, item2);
		}

		public override int GetHashCode()
		{
			// The hash follows the same rule as Equals, so items that share a SharedItem hash
			// alike.
			if (SharedItem != null)
			{
				return SharedItem.GetHashCode();
			}
			return base.GetHashCode();
		}

		#endregion

		#region Public properties

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsDisposed { get; private set; }
		
		public override ISite Site
		{
			get
			{
				return base.Site;
			}
			set
			{
				// When the shared item is not already mid-propagation, the new site is applied to
				// the item of every element in SharedItem.SyncElements. InSiteSet makes each
				// nested setter assign base.Site directly instead of recursing.
				if (SharedItem == null || SharedItem.InSiteSet)
				{
					base.Site = value;
				}
				else
				{
					SharedItem.InSiteSet = true;
					foreach (XRibbonElement e in SharedItem.SyncElements)
					{
						((RibbonItem)e.RibbonItem).Site = value;
					}
					SharedItem.InSiteSet = false;
				}
			}
		}

		[Browsable(false)]
		public string Name
		{
			get
			{
				// A sited item reports the designer's site name. Otherwise it reports the shared
				// item's name. The setter always writes the shared item.
				if (Site == null)
				{
					return SharedItem.Name;
				}
				else
				{
					return Site.Name;
				}
			}
			set
			{
				SharedItem.Name = value;
			}
		}

		protected bool ShouldSerializeName()
		{
			// Name and ID wrap the same SharedItem.Name. Exactly one of the two is serialized: ID
			// when the control uses permanent IDs, Name otherwise or when there is no control.
			return RibbonControl == null || !RibbonControl.PermanentIDs;
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public string ID
		{
			get { return SharedItem.Name; }
			set { SharedItem.Name = value; }
		}

		protected bool ShouldSerializeID()
		{
			return RibbonControl != null && RibbonControl.PermanentIDs;
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[DefaultValue(true)]
		public virtual bool CanBeAddedToQat
		{
			get { return SharedItem.CanBeAddedToQat; }
			set { SharedItem.CanBeAddedToQat = value; }
		}

        /// <summary>
        /// Gets or sets the description for this <see cref="RibbonItem"/>.
        /// </summary>
        [C1Category("Appearance"),
         C1Description("RibbonItem.Description", "Gets or sets the description for this RibbonItem.")]
		[DefaultValue("")]
        [Localizable(true)]
		public virtual string Description
		{
			get { return SharedItem.Description; }
			set { SharedItem.Description = value; }
		}
		
		/// <summary>
        /// Gets or sets the <see cref="RibbonItem"/>'s ToolTip.
        /// </summary>
        [C1Category("Behavior"),
         C1Description("RibbonItem.ToolTip", "Gets or sets the ToolTip string."), 
			Browsable(false)]
        [Localizable(true)]
		public virtual string ToolTip
		{
			get { return SharedItem.ToolTip; }
			set { SharedItem.ToolTip = value; }
		}

		protected bool ShouldSerializeToolTip()
		{
			return !string.IsNullOrEmpty(ToolTip);
		}

		protected void ResetToolTip()
		{
			ToolTip = string.Empty;
		}

		/// <summary>
        /// Gets or sets whether this <see cref="RibbonItem"/> is enabled.
        /// </summary>
        [C1Category("Behavior"), C1Description("RibbonItem.Enabled", "Gets or sets whether this RibbonItem is enabled.")]
		[DefaultValue(true)]
		public virtual bool Enabled
		{
			get { return SharedItem.Enabled; }
			set 
			{ 
				SharedItem.Enabled = value;
				// Invalidation is skipped while Initializing, which also covers the no-control
				// case, so the cast is applied only to an attached, active control.
				if (!Initializing)
				{
					((Control)RibbonControl).Invalidate();
				}
			}
		}

		/// <summary>
        /// Gets or sets whether this <see cref="RibbonItem"/> is visible.
        /// </summary>
        [C1Category("Behavior"), C1Description("RibbonItem.Visible", "Gets or sets whether this RibbonItem is visible.")]
		[DefaultValue(true)]
		public virtual bool Visible
		{
			get { return SharedItem.VisibleComponent; }
			set
			{
				// A repeated assignment of the current value is ignored. A real change stores the
				// flag and then recomputes effective visibility for this item and its children.
				if (Visible != value)
				{
					SharedItem.VisibleComponent = value;
					UpdateVisible();
				}
			}
		}

		[C1Category("Appearance"), C1Description("RibbonItem.SupportedGroupSizing", "Imposes a restriction on sizing the item when it appears on a RibbonGroup.")]
		[DefaultValue(SupportedGroupSizing.Any)]
		public virtual SupportedGroupSizing SupportedGroupSizing
		{
			get { return SharedItem.SupportedGroupSizing; }
			set { SharedItem.SupportedGroupSizing = value; }
		}
		
		/// <summary>
        /// Gets or sets user-defined data associated with the <see cref="RibbonItem"/>.
        /// </summary>
        [C1Category("Data"), C1Description("RibbonItem.Tag", "User-defined data associated with the RibbonItem."), TypeConverter(typeof(StringConverter))]
		[DefaultValue(null)]
		public object Tag 
		{
			get { return SharedItem.Tag;  }
			set { SharedItem.Tag = value; }
		}

		/// <summary>
        /// Gets the <see cref="RibbonControl"/> that owns this <see cref="RibbonItem"/>.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Control OwnerControl 
		{
			get { return RibbonControl as Control; }
		}

		/// <summary>
        /// Gets the <see cref="RibbonControl"/> that owns this <see cref="RibbonItem"/>.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public C1Ribbon Ribbon 
		{
			get { return RibbonControl as C1Ribbon; }
		}

		/// <summary>
        /// Gets the <see cref="C1StatusBar"/> that owns this <see cref="RibbonItem"/>.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public C1StatusBar StatusBar 
		{
			get { return RibbonControl as C1StatusBar; }
		}

		/// <summary>
        /// Gets the owner of thus <see cref="RibbonItem"/>.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object Parent 
		{
			get { return ItemOwner; }
		}

		/// <summary>
        /// Gets the <see cref="RibbonItemCollection"/> that owns this <see cref="RibbonItem"/>.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RibbonItemCollectionBase OwnerCollection { get; private set; }

		/// <summary>
        /// Gets the <see cref="RibbonTab"/> that owns the group that owns this <see cref="RibbonItem"/>.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RibbonTab Tab
		{
			get
			{
				RibbonGroup group = Group;
				if (group != null) 
				{
					return group.TabDirect;
				}
				return null;
			}
		}

		internal RibbonTab TabDirect
		{
			get
			{
				RibbonGroup group = GroupDirect;
				if (group != null)
				{
					return group.TabDirect;
				}
				return null;
			}
		}

		/// <summary>
        /// Gets the <see cref="RibbonGroup"/> that owns this <see cref="RibbonItem"/>.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RibbonGroup Group
		{
			get
			{
				if (SharedItem != null)
				{
					// Searches the owner chain of every element linked to the shared item. On each
					// chain, the last RibbonGroup met going outward is kept. Meeting a RibbonQat
					// discards the group, so a QAT copy never supplies the group. If no chain
					// yields a group, the search falls back to this instance's own chain.
					foreach (XRibbonElement e in SharedItem.SyncElements)
					{
						RibbonGroup group = null;
						for (IRibbonItem rio = e.RibbonItem.Owner; rio != null; rio = rio.Owner)
						{
							if (rio is RibbonGroup)
							{
								group = (RibbonGroup)rio;
							}
							if (rio is RibbonQat)
							{
								group = null;
								break;
							}
						}
						if (group != null)
						{
							return group;
						}
					}
				}
				return GroupDirect;
			}
		}

		internal RibbonGroup GroupDirect
		{
			get
			{
				RibbonGroup group = null;
				// Unlike Group, this stops at the nearest RibbonGroup in this instance's own owner
				// chain and ignores QAT ancestry.
				for (IRibbonItem rio = ItemOwner; rio != null; rio = rio.Owner)
				{
					group = rio as RibbonGroup;
					if (group != null)
					{
						break;
					}
				}
				return group;
			}
		}

		internal IRibbonControl RibbonControl { get; private set; }

		internal IRibbonItem ItemOwner { get; private set; }

		internal XRibbonElement XRibbonElement { get; set; }

		internal SharedItem SharedItem { get; set; }

		internal bool Initializing
		{
			// True whenever notifications must be suppressed: no control, control still
			// initializing, item detached, or item disposed.
			get { return RibbonControl == null || RibbonControl.Initializing || _detached || IsDisposed; }
		}

		#endregion

		#region Events

		[C1Category("Mouse"), C1Description("RibbonItem.MouseEnter", "Fires when the mouse enters the item.")]
		public event EventHandler MouseEnter
		{
			add
			{
				SharedItem.MouseEnter += value;
			}
			remove
			{
				// The null check lets handlers unsubscribe after Dispose has cleared SharedItem.
				if (SharedItem != null)
				{
					SharedItem.MouseEnter -= value;
				}
			}
		}

		/// <summary>
		/// Fires when the mouse enters the item.
		/// </summary>
		protected virtual void OnMouseEnter(EventArgs e)
		{
			// Handlers are stored on the shared item but invoked with this instance as the sender.
			SharedItem.GetMouseEnterHandler()?.Invoke(this, e);
		}

		/// <summary>
		/// Raised <see cref="OnMouseEnter"/> event.
		/// </summary>
		internal void RaiseMouseEnter()
		{
			if (!IsDisposed)
			{
				OnMouseEnter(EventArgs.Empty);
				RaiseRibbonEvent(RibbonEventType.MouseEnter);
			}
		}

		[C1Category("Mouse"), C1Description("RibbonItem.MouseLeave", "Fires when the mouse leaves the item.")]
		public event EventHandler MouseLeave
		{
			add
			{
				SharedItem.MouseLeave += value;
			}
			remove
			{
				if (SharedItem != null)
				{
					SharedItem.MouseLeave -= value;
				}
			}
		}

		/// <summary>
		/// Fires when the mouse leaves the item.
		/// </summary>
		protected virtual void OnMouseLeave(EventArgs e)
		{
			SharedItem.GetMouseLeaveHandler()?.Invoke(this, e);
		}

		/// <summary>
		/// Raised <see cref="OnMouseLeave"/> event.
		/// </summary>
		internal void RaiseMouseLeave()
		{
			if (!IsDisposed)
			{
				OnMouseLeave(EventArgs.Empty);
				RaiseRibbonEvent(RibbonEventType.MouseLeave);
			}
		}

		#endregion

		#region Other private methods

		private void UpdateVisible()
		{
			// Work happens only when the computed parent visibility differs from the stored value.
			// The three child collections are notified first, and then the shared item records the
			// new state.
			bool parentVisible = ((IRibbonItem)this).ParentVisible;
			if (SharedItem.Visible != parentVisible)
			{
				RibbonItemCollectionBase items = GetItems(ItemListType.Items);
				if (items != null)
				{
					items.OnParentVisibleUpdated();
				}
				items = GetItems(ItemListType.RightPaneItems);
				if (items != null)
				{
					items.OnParentVisibleUpdated();
				}
				items = GetItems(ItemListType.ExtraItems);
				if (items != null)
				{
					items.OnParentVisibleUpdated();
				}
				SharedItem.UpdateVisible(parentVisible);
			}
		}

		#endregion

		#region Cloning

		internal virtual RibbonItem Clone()
		{
			// MemberwiseClone copies the SharedItem reference, so the clone shares state with its
			// source. Owner, collection, control and the disposed flag are reset so that the clone
			// starts unattached.
			RibbonItem item = (RibbonItem)MemberwiseClone();
			item.ItemOwner = null;
			item.OwnerCollection = null;
			item.RibbonControl = null;
			item.IsDisposed = false;

			// The clone gets its own new element, linked into the shared item. Fresh collections
			// are then filled with clones of the source's children.
			item.CreateElement();
			SharedItem.Append(item.XRibbonElement);

			item.CreateCollections();
			item.CopyItemsFrom(this);
			if (Site != null)
			{
				// Setting InSiteSet first makes the clone's Site setter assign only its own site
				// instead of propagating to every linked item.
				SharedItem.InSiteSet = true;
				item.Site = Site;
				SharedItem.InSiteSet = false;
			}
			return item;
		}

		#endregion

		#region Raising RibbonEvent

		internal void RaiseRibbonEvent(RibbonEventType eventType)
		{
			// Events are forwarded to the control only when the item is attached and active, as
			// defined by Initializing.
			if (!Initializing)
			{
				RibbonControl.RaiseRibbonEvent(this, eventType);
			}
		}

		#endregion

		#region Implementation of IRibbonItem

		System.ComponentModel.IContainer IRibbonItem.Container
		{
			get { return Container; }
		}

		#endregion
		
	}
}
