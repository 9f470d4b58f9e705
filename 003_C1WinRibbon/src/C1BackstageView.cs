/*
 * Provides the ribbon's full-size drop-down, with a left pane and a left-bottom pane of items; its
 * text, key tip and left width live on an XBackstageView element. It attaches to a C1Ribbon as an
 * extender provider, and the Owner setter keeps the ribbon's BackstageViewHolder pointing at this
 * view. Load and Save move the settings and both item collections through a "backstageView" XML
 * element. Each collection is rebuilt item by item through RibbonItem.Create. The designer uses
 * the item-list methods: Items maps to the left pane and ExtraItems to the left-bottom pane. Both
 * panes accept buttons, labels, separators and backstage tabs.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon.Localization;
using C1.Util.Win;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Represents BackstageView element in the C1Ribbon.
	/// </summary>
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(C1Ribbon), "C1BackstageView.png")]
	[C1Description("C1BackstageView", "Presents a drop-down menu of the full size of the application that contains functionality previously found in the File menu.")]
	[DesignTimeVisible(true)]
	[Designer("C1.Win.Design.C1ComponentDesigner, C1.Win.Design.6, Version=6.0.20213.530")]
    [ProvideProperty("BackstageView", typeof(C1Ribbon))]
    public class C1BackstageView : RibbonDropDownBase, IExtenderProvider, IThemedIconItem
	{
		#region Fields

		C1Ribbon _ribbon;
		/// <summary>
		/// Element name used by both Save and Load's caller; exposed through GetNodeName.
		/// </summary>
		string _nodeName = "backstageView";

		#endregion Fields

		#region Ctor

		public C1BackstageView()
		{
			// The component's license is checked during construction.
			C1.Util.Licensing.ProviderInfo.Validate(typeof(C1BackstageView), this);
		}

		#endregion Ctor

		#region Serialization
		internal string GetNodeName()
		{
			return _nodeName;
		}

		internal override void Load(XmlNode nd, IRibbonControl rc)
		{
			this.Name = XmlUtil.Read(nd, "id", string.Empty);

			LoadCommonProperties(nd);
			Text = XmlUtil.Read(nd, "text", string.Empty);
			KeyTip = XmlUtil.Read(nd, "keyTip", string.Empty);
			// A missing leftWidth reads as 150, and the setter raises anything below 100 to 100.
			LeftWidth = XmlUtil.Read(nd, "leftWidth", 150);

			LoadImageProperties(nd);

			// Existing items are disposed first, so Load replaces the pane's contents and does not
			// append to them.
			_items.ClearAndDisposeItems();
			XmlNode ch = nd.SelectSingleNode("leftPane");
			if (ch != null)
			{
				foreach (XmlNode node in ch.ChildNodes)
				{
					// Text, whitespace and comment nodes are skipped; each element is added to the
					// collection, then loaded, and only then reported as deserialized.
					if (node.NodeType == XmlNodeType.Element)
					{
						RibbonItem item = RibbonItem.Create(node, rc);
						_items.Add(item);
						item.Load(node, rc);
						rc.RaiseItemDeserialized(new ItemDeserializedEventArgs(item));
					}
				}
			}
			LeftBottomPaneItems.ClearAndDisposeItems();
			ch = nd.SelectSingleNode("leftBottomPaneItems");
			if (ch != null)
			{
				foreach (XmlNode node in ch.ChildNodes)
				{
					if (node.NodeType == XmlNodeType.Element)
					{
						RibbonItem item = RibbonItem.Create(node, rc);
						LeftBottomPaneItems.Add(item);
						item.Load(node, rc);
						rc.RaiseItemDeserialized(new ItemDeserializedEventArgs(item));
					}
				}
			}
		}

		internal override void Save(XmlWriter writer)
		{
			writer.WriteStartElement(_nodeName);
			SaveCommonProperties(writer);
			XmlUtil.Write(writer, "text", Text, string.Empty);
			XmlUtil.Write(writer, "keyTip", KeyTip, string.Empty);
			XmlUtil.Write(writer, "leftWidth", LeftWidth, 150);

			SaveImageProperties(writer);
			// Empty panes produce no child element, and Load treats a missing element as an empty
			// pane, so a save and load round trip keeps both panes.
			if (_items.Count > 0)
			{
				writer.WriteStartElement("leftPane");
				foreach (RibbonItem item in _items)
				{
					item.Save(writer);
				}
				writer.WriteEndElement();
			}
			if (this.LeftBottomPaneItems.Count > 0)
			{
				writer.WriteStartElement("leftBottomPaneItems");
				foreach (RibbonItem item in this.LeftBottomPaneItems)
				{
					item.Save(writer);
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		#endregion Serialization

		#region Public Properties

		/// <summary>
		/// References to the <see cref = "C1Ribbon"/> that contains this form.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public C1Ribbon Owner
		{
			get
			{
				return _ribbon;
			}
		    set
			{
				// Detaches from the previous ribbon before attaching to the new one, so at most
				// one of the two ribbons holds this view; setting the same ribbon does nothing.
				if (_ribbon != value)
				{
					if (_ribbon != null)
						_ribbon.BackstageViewHolder = null;
					_ribbon = value;
					if (_ribbon != null)					
						_ribbon.BackstageViewHolder = this;
				}
			}
		}

		/// <summary>
		/// Gets the collection of items in the left pane of the backstage view.
		/// </summary>
		[C1Category("DropDown", "Drop-Down")]
		[C1Description("BackstageView.LeftPaneItems", "The collection of items in the left pane of the backstage view.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public RibbonItemCollection LeftPaneItems
		{
			get { return (RibbonItemCollection)_items; }
		}
		/// <summary>
		/// Designer code serializes the left pane only when it has items.
		/// </summary>
		protected bool ShouldSerializeLeftPaneItems()
		{
			return _items.Count > 0;
		}

		/// <summary>
		/// Gets the collection of items in the left bottom pane of the backstage view.
		/// </summary>
		[C1Category("Drop-Down")]
		[C1Description("BackstageView.LeftBottomPaneItems", "The collection of items in the left bottom pane of the backstage view.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public RibbonItemCollection LeftBottomPaneItems { get; private set; }

		protected bool ShouldSerializeRightPaneItems()
		{
			return LeftBottomPaneItems.Count > 0;
		}

		/// <summary>
		/// Width of the hamburger panel located on the left side of the opened C1BackstageView.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("BackstageView.LeftWidth", "Width of the hamburger panel located on the left side of the opened C1BackstageView.")]
		[DefaultValue(150)]
		public int LeftWidth
		{ 
			get 
			{ 
				return XBackstageView.LeftWidth; 
			} 
			set 
			{
				
				// Clamps to a minimum of 100: 80 is stored as 100 and 150 stays 150.
				if (value < 100)
				{
					XBackstageView.LeftWidth = 100;
				}
				else { 
					XBackstageView.LeftWidth = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this C1BackstageView control displays.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("BackstageView.Visible", "Backstage view button visible state.")]
		[DefaultValue(true)]
		public override bool Visible
		{
			get { return base.Visible; }
			set 
			{
				// A header relayout and repaint happen only on a real change, and only once the
				// ribbon's element exists.
				if (Visible != value)
				{
					base.Visible = value;
					C1Ribbon ribbon = RibbonControl as C1Ribbon;
					if (ribbon != null && ribbon.IsRibbonElementCreated())
					{
						ribbon.CheckHeaderLayout();
						RibbonControl.Update(true, true);
					}
				}

			}
		}

		/// <summary>
		/// Gets or sets the text associated with the backstage view.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("BackstageView.Text", "The text associated with the backstage view.")]
		[DefaultValue("")]
		[Localizable(true)]
		public string Text
		{
			get { return XBackstageView.Text; }
			set { XBackstageView.Text = value; }
		}

		/// <summary>
		/// Gets or sets the KeyTip providing keyboard access to the backstage view.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("BackstageView.KeyTip", "The KeyTip providing keyboard access to the backstage view.")]
		[DefaultValue("")]
		[Localizable(true)]
		public string KeyTip
		{
			get { return XBackstageView.KeyTip; }
			// The key tip is stored upper-cased with the current culture, so "f" becomes "F", and
			// null becomes an empty string.
			set { XBackstageView.KeyTip = value != null ? value.ToUpper(CultureInfo.CurrentCulture) : string.Empty; }
		}

		/// <summary>
		/// Gets list of items in the left pane.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new RibbonItemCollection Items
		{
			get { return base.Items; }
		}

		/// <summary>
		/// This property is not relevant for this class.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override TextImageRelation TextImageRelation
		{
			get { return TextImageRelation.Automatic; }
			set { }
		}

		/// <summary>
		/// This property is not relevant for this class.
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
		/// This property is not relevant for this class.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool FlipImageRtl
		{
			get { return false; }
			set { }
		}

		#endregion Public Properties

		#region Events

		/// <summary>
		/// Occurs when the backstage view button is double-clicked by the user.
		/// </summary>
		[C1Category("Action")]
		[C1Description("BackstageView.DoubleClick", "Occurs when the backstage view button is double-clicked.")]
		public event EventHandler DoubleClick;

		/// <summary>
		/// Raises the <see cref = "DoubleClick"/> event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected virtual void OnDoubleClick(EventArgs e)
		{
			if (DoubleClick != null)
				DoubleClick(this, e);
		}

		internal void RaiseDoubleClick()
		{
			if (IsDisposed)
				return;

			// Mouse capture is released before the handlers run. A disposed view raises nothing.
			Win32.ReleaseCapture();
			OnDoubleClick(EventArgs.Empty);
			RaiseRibbonEvent(RibbonEventType.DoubleClick);
		}

		#endregion Events

		#region Overrides

		#region RibbonElement

		internal override void CreateElement()
		{
			XRibbonElement = new XBackstageView(this);
		}

		internal override void CreateCollections()
		{
			base.CreateCollections();
			// The left-bottom pane is the ExtraItems list, the same list type that GetItems and
			// the editor methods map to it.
			LeftBottomPaneItems = new RibbonItemCollection(this, ItemListType.ExtraItems);
		}

		internal override void ClearCollections()
		{
			base.ClearCollections();
			LeftBottomPaneItems.ClearAndDisposeItemsDirect();
		}

		internal override void ClearCollectionsOnDesignSurface(IRibbonClientDesigner cd)
		{
			// Child items clear their own collections on the design surface before this view's
			// collections are emptied.
			foreach (RibbonItem item in _items)
			{
				item.ClearCollectionsOnDesignSurface(cd);
			}
			foreach (RibbonItem item in LeftBottomPaneItems)
			{
				item.ClearCollectionsOnDesignSurface(cd);
			}
			// Each clear is wrapped in Changing and Changed calls for the matching property, so
			// the designer is notified of both collection changes.
			var prop = TypeDescriptor.GetProperties(this).Find("LeftPaneItems", false);
			cd.Changing(this, prop);
			_items.ClearAndDisposeItemsDirect();
			cd.Changed(this, prop);
			prop = TypeDescriptor.GetProperties(this).Find("LeftBottomPaneItems", false);
			cd.Changing(this, prop);
			LeftBottomPaneItems.ClearAndDisposeItemsDirect();
			cd.Changed(this, prop);
		}
		
		internal override RibbonItemTypeCode GetRibbonItemTypeCode()
		{
			return RibbonItemTypeCode.BackstageView;
		}

		#endregion RibbonElement

		#region ITypedList

		internal override RibbonItemCollectionBase GetItems(ItemListType listType)
		{
			switch (listType)
			{
				case ItemListType.Items:
					return _items;
				case ItemListType.ExtraItems:
					return LeftBottomPaneItems;
			}
			// List types other than Items and ExtraItems have no collection here.
			return null;
		}

		internal override Type[] GetEditorNewItemTypes(ItemListType listType)
		{
			switch (listType)
			{
				case ItemListType.Items: // Left
					return new Type[]{ typeof(RibbonButton), typeof(RibbonLabel), typeof(RibbonSeparator), typeof(BackstageViewTab) }; 
				case ItemListType.ExtraItems: // Left bottom
					return new Type[] { typeof(RibbonButton), typeof(RibbonLabel), typeof(RibbonSeparator), typeof(BackstageViewTab) };
			}
			return null;
		}

		internal override bool IsValidItem(IRibbonItem item, ItemListType listType)
		{
			RibbonItemTypeCode code = item.TypeCode;
			switch (listType)
			{
				case ItemListType.Items: // Left
					switch (code)
					{
						case RibbonItemTypeCode.Button:
						case RibbonItemTypeCode.Label:
						case RibbonItemTypeCode.Separator:
						case RibbonItemTypeCode.BackstageViewTab:
							return true;
					}
					break;
				case ItemListType.ExtraItems: // Left bottom
					switch (code)
					{
						case RibbonItemTypeCode.Button:
						case RibbonItemTypeCode.Label:
						case RibbonItemTypeCode.Separator:
						case RibbonItemTypeCode.BackstageViewTab:
							return true;
					}
					break;
			}
			return false;
		}

		#endregion ITypedList

		internal override string GetEditorCaption(ItemListType listType)
		{
			switch (listType)
			{
				case ItemListType.Items: // Left
					return Strings.MiscStrings.BackstageViewLeftCE;
				case ItemListType.ExtraItems: // Left bottom
					return Strings.MiscStrings.BackstageViewLeftBottomCE;
			}
			return null;
		}

		internal override string GetTextLabel()
		{
			return Text;
		}


		#endregion  Overrides

		#region

		bool IExtenderProvider.CanExtend(object extendee)
		{
			return (extendee is C1Ribbon);
		}

		[C1Category("Items")]
		[C1Description("C1Ribbon.BackstageView", "The C1BackstageView associated with current C1Ribbon.")]
		[DefaultValue(null)]
		public C1BackstageView GetBackstageView(C1Ribbon ribbon)
		{
			// Answers the extender property for a ribbon: this view only for its owning ribbon,
			// otherwise null.
			return (Owner == ribbon) ? this : null;
		}

		public void SetBackstageView(C1Ribbon ribbon, C1BackstageView value)
		{
			// Assigning this view makes the ribbon its owner. Any other value, including null,
			// clears Owner, whichever ribbon the call names.
			if (this == value)
				Owner = ribbon;
			else
				Owner = null;
		}

		#endregion

		#region Internals

		internal void RefreshBounds()
		{
			XBackstageView.RefreshBounds();
		}

		/// <summary>
		/// Convenience property returns XElement.
		/// </summary>
		internal XBackstageView XBackstageView
		{
			get { return (XBackstageView)XRibbonElement; }
		}

		#endregion Internals

		#region IThemedIconItem implementation
		bool IThemedIconItem.IsDarkTheme()
		{
			var style = RibbonControl?.RibbonStyle;
			// Dark when the app button brush color is not light; without a ribbon or style the
			// theme counts as light.
			return style != null && !Util.IsLightColor(style.BrushSet.GetBrushProvider(StyleBrush.AppButton).GetBrushColor());
		}
		#endregion

		#region System internals
		[System.Reflection.Obfuscation(Exclude = true)]
		[SmartAssembly.Attributes.DoNotObfuscate]
		internal void ShowAboutBox()
		{
			// Hands this component to the licensing provider to show its about box.
			C1.Util.Licensing.ProviderInfo.ShowAboutBox(this);
		}
		#endregion

	}
}
