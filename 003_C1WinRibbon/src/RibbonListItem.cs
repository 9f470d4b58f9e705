/*
 * A ribbon list box entry that owns a small child collection of buttons, labels, separators and
 * toggle buttons and acts as one selectable row. The collection is built in CreateCollections and
 * reached through Items. The editor and lookup overrides answer per ItemListType, and only
 * ItemListType.Items gives a collection, element list, type list or caption. Load and Save mirror
 * each other as a "listItem" element: its attributes come first, then one nested element per
 * child. Selection maps onto the element's hit testing, and RaiseClick turns a click into the
 * Click event plus a ribbon-level event.
 */
using System;
using System.ComponentModel;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
	#region RibbonListItem

	/// <summary>
	/// Represents lightweight <see cref="RibbonItem"/>.  Use this component to 
	/// provide similar behavior and look as for <see cref="RibbonButton"/> 
	/// in <see cref="RibbonListBox"/>.
	/// </summary>
	public class RibbonListItem : RibbonItem
	{
		#region RibbonListItem

		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonListItem"/> class.
		/// </summary>
		public RibbonListItem()
		{
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonListItem"/> class.
		/// </summary>
		/// <param name="item">The <see cref="RibbonItem"/>.</param>
		public RibbonListItem(RibbonItem item)
		{
			// _items is assigned only in CreateCollections, so this Add relies on that override
			// having run before the constructor body.
			_items.Add(item);
		}
		#endregion RibbonListItem

		#region Fields

		/// <summary>
		/// Children owned by this entry; ClearCollections and Load dispose them when clearing.
		/// </summary>
		private RibbonItemCollection _items;

		#endregion Fields

		#region Methods

		#region Overrides

		internal override void CreateElement()
		{
			XRibbonElement = new XRibbonListItem(this);
		}
		internal override void CreateSharedItem()
		{
			SharedItem = new C1.Win.Ribbon.SharedItem(XRibbonElement);				
		}
		internal override void CreateCollections()
		{
			_items = new RibbonItemCollection(this, ItemListType.Items);
		}
		internal override void ClearCollections()
		{
			_items.ClearAndDisposeItemsDirect();
		}
		internal override void ClearCollectionsOnDesignSurface(IRibbonClientDesigner cd)
		{
			// Nested children are cleared through the designer first, then this collection is
			// cleared between Changing and Changed so the designer is told that Items changed.
			foreach (RibbonItem item in _items)
			{
				item.ClearCollectionsOnDesignSurface(cd);
			}

			PropertyDescriptor pd = TypeDescriptor.GetProperties(this).Find("Items", false);
			cd.Changing(this, pd);
			_items.ClearAndDisposeItemsDirect();
			cd.Changed(this, pd);
		}

		internal override string GetCollectionEditorDisplayText()
		{
			// Only the first child is checked, and only a button or label gives text. For example,
			// a separator followed by a button returns null.
			if (_items.Count > 0)
			{
				RibbonItem item = _items[0];
				if (item is RibbonButton)
					return ((RibbonButton)item).Text;
				if (item is RibbonLabel)
					return ((RibbonLabel)item).Text;
			}
			return null;
		}

		internal override C1.Win.Ribbon.RibbonItemTypeCode GetRibbonItemTypeCode()
		{
			return RibbonItemTypeCode.ListItem;
		}
		internal override RibbonItemCollectionBase GetItems(ItemListType listType)
		{
			switch (listType)
			{
				case ItemListType.Items:
					return _items;
			}
			return null;
		}
		internal override C1.Framework.ElementList GetElements(ItemListType listType)
		{
			switch (listType)
			{
				case ItemListType.Items:
					// Elements come from the element tree's Children rather than from _items.
					return XRibbonElement.Children;
			}
			return null;
		}
		internal override System.Type[] GetEditorNewItemTypes(ItemListType listType)
		{
			switch (listType)
			{
				case ItemListType.Items:
					return new Type[] { typeof(RibbonButton), typeof(RibbonLabel), typeof(RibbonSeparator), typeof(RibbonToggleButton) };
			}
			return null;
		}
		internal override bool IsValidItem(IRibbonItem item, ItemListType listType)
		{
			switch (listType)
			{
				case ItemListType.Items:
					// The accepted type codes match the four types the editor offers to create, so
					// any item the editor creates is also valid here.
					switch (item.TypeCode)
					{
						case RibbonItemTypeCode.Button:
						case RibbonItemTypeCode.Label:
						case RibbonItemTypeCode.Separator:
						case RibbonItemTypeCode.ToggleButton:
							return true;
						default:
							break;
					}
					break;
			}
			return false;
		}
		internal override string GetEditorCaption(ItemListType listType)
		{
			switch (listType)
			{
				case ItemListType.Items:
					return Strings.MiscStrings.ListItemItemsCE;
			}
			return null;
		}

		internal override void Load(XmlNode node, IRibbonControl rc)
		{
			LoadCommonProperties(node);
			// These defaults equal the ones Save passes, so attributes left out of the XML load as
			// the default values.
			AllowSelection = XmlUtil.Read(node, "selectable", true);
			KeyTip = XmlUtil.Read(node, "keyTip", string.Empty);

			// Existing children are disposed first, so Load replaces the children rather than
			// appending to them.
			_items.ClearAndDisposeItems();

			foreach (XmlNode child in node.ChildNodes)
			{
				// Whitespace, comments and other non-element nodes are skipped.
				if (child.NodeType == XmlNodeType.Element)
				{
					// Each child is added to this collection before its own Load runs. The
					// deserialized event fires only after loading, so handlers see the loaded
					// values.
					RibbonItem item = RibbonItem.Create(child, rc);
					_items.Add(item);
					item.Load(child, rc);

					// fire ItemDeserialized event for the item
					rc.RaiseItemDeserialized(new ItemDeserializedEventArgs(item));
				}
			}
		}
		internal override void Save(XmlWriter writer)
		{
			writer.WriteStartElement("listItem");

			SaveCommonProperties(writer);
			XmlUtil.Write(writer, "selectable", AllowSelection, true);
			XmlUtil.Write(writer, "keyTip", KeyTip, string.Empty);

			// Children are written inside the listItem element, before it is closed, to match the
			// nesting that Load reads.
			foreach (RibbonItem item in _items)
			{
				item.Save(writer);
			}
			writer.WriteEndElement();
		}
		#endregion Overrides

		#endregion Methods

		#region Properties

		#region Behavior

		#region AllowSelection
		/// <summary>
		/// Gets or sets a value indicating whether this item can be selected.
		/// </summary>
		[
		C1Description("RibbonListItem.AllowSelection", "Gets or sets a value indicating whether this item can be selected."),
		C1Category("Behavior"),
		DefaultValue(true),
		]
		public bool AllowSelection
		{
			// When this is false, the element is not hit-testable, so the row can't be picked by
			// the mouse.
			get { return XRibbonElement.HitTestable; }
			set { XRibbonElement.HitTestable = value; }
		}
		#endregion AllowSelection

        #region KeyTip
        /// <summary>
        /// Gets or sets the KeyTip providing keyboard access to a <see cref="RibbonListItem"/>.
        /// </summary>
		[
        C1Description("RibbonListItem.KeyTip", "Gets or sets the KeyTip providing keyboard access to a RibbonListItem."),
        C1Category("Behavior"),
        DefaultValue(""),
        Localizable(true)
		]
        public string KeyTip
        {
            get { return XRibbonListItem.KeyTip; }
            // A null value is stored as an empty string. Other values are upper-cased with the
            // current culture, for example "fn" becomes "FN".
            set { XRibbonListItem.KeyTip = value != null ? value.ToUpper(System.Globalization.CultureInfo.CurrentCulture) : string.Empty; }
        }
        #endregion KeyTip

		#region Items
		/// <summary>
		/// Gets the collection of Ribbon items in this list item.
		/// </summary>
		[
		C1Description("RibbonListItem.Items", "Gets the collection of Ribbon items in this list item."),
		C1Category("Behavior"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public RibbonItemCollection Items
		{
			get { return _items; }
		}
		
		/// <summary>
		/// Method used by Ribbon control's CodeDom serializer
		/// </summary>
		/// <returns>true, if the Items collection is not empty. Otherwise, false</returns>
		protected bool ShouldSerializeItems()
		{
			// An empty Items collection is left out of designer code generation.
			return (this._items.Count > 0);
		}
		#endregion Items

		#endregion Behavior

		#region Data
		#region Description
		/// <summary>
		/// Hidden.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string Description
		{
			// Always empty; assignments are ignored and the property is hidden from the designer.
			get { return string.Empty; }
			set { }
		}
		#endregion Description
		#endregion Data

		#region Layout
		#region SupportedGroupSizing
		/// <summary>
		/// Hidden.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override SupportedGroupSizing SupportedGroupSizing
		{
			get { return SupportedGroupSizing.Any; }
			set { }
		}
		#endregion SupportedGroupSizing
		#endregion Layout

		#endregion Properties

		#region Events

		#region Click
		/// <summary>
		/// Occurs when the list item is clicked.
		/// </summary>
		[
		C1Description("RibbonListItem.Click", "Occurs when the list item is clicked."),
		C1Category("Action")
		]
		public event EventHandler Click;
		/// <summary>
		/// Raises the <see cref="Click"/> event.
		/// </summary>
		/// <param name="e">A <see cref="System.EventArgs"/> that contains event data.</param>
		protected virtual void OnClick(EventArgs e)
		{
			if (Click != null)
				Click(this, e);
		}
		internal void RaiseClick()
		{
			// A disposed item raises nothing.
			if (!IsDisposed)
			{
				// Mouse capture is released before any handler runs.
				C1.Util.Win.Win32.ReleaseCapture();
				OnClick(EventArgs.Empty);
				// Handlers of Click run first, then the ribbon-wide Click event is raised.
				RaiseRibbonEvent(RibbonEventType.Click);
			}
		}
		#endregion Click

		#endregion Events

		internal XRibbonListItem XRibbonListItem
		{
			// The cast holds because CreateElement always assigns an XRibbonListItem.
			get { return (XRibbonListItem)XRibbonElement; }
		}
	} // RibbonListItem
	#endregion RibbonListItem
}
