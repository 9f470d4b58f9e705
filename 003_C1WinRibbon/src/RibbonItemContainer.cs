/*
 * Provides a base for items that hold one collection of child items, exposed as Items. It creates
 * its own SharedItem from its element and answers only for ItemListType.Items. Every other list
 * type gets null or false. Load and Save recurse: common and container attributes first, then each
 * child element is created, added, loaded and reported. Description and SupportedGroupSizing are
 * fixed at empty and Any for containers.
 */
using System;
using System.ComponentModel;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// The base class for Ribbon elements that could contain other items.
    /// </summary>
    public abstract class RibbonItemContainer : RibbonItem
	{
		internal RibbonItemCollection _items;
        /// <summary>
        /// The constructor.
        /// </summary> 
        public RibbonItemContainer()
		{
		}

		internal override void CreateSharedItem()
		{
			SharedItem = new SharedItem(XRibbonElement);
		}

		internal override void CreateCollections()
		{
			_items = new RibbonItemCollection(this, ItemListType.Items);
		}

		internal override void ClearCollections()
		{
			// Clears and disposes the children directly, which is what Detach uses.
			_items.ClearAndDisposeItemsDirect();
		}

		internal override void ClearCollectionsOnDesignSurface(IRibbonClientDesigner cd)
		{
			// Children are cleared depth-first before this item's own list is cleared. The clear
			// is wrapped in Changing and Changed calls for the Items property so that the designer
			// records the change.
			foreach (RibbonItem item in _items)
			{
				item.ClearCollectionsOnDesignSurface(cd);
			}
			System.ComponentModel.PropertyDescriptor pd = TypeDescriptor.GetProperties(this).Find("Items", false);
			cd.Changing(this, pd);
			_items.ClearAndDisposeItemsDirect();
			cd.Changed(this, pd);
		}

		internal override void CopyItemsFrom(RibbonItem sourceItem)
		{
			foreach (RibbonItem item in ((RibbonItemContainer)sourceItem).Items)
			{
				// Each child is cloned recursively through Clone and CopyItemsFrom. A null clone
				// is skipped.
				RibbonItem copiedItem = item.Clone();
				if (copiedItem != null)
				{
					_items.AddDirect(copiedItem);
				}
			}
		}

		internal override RibbonItemCollectionBase GetItems(ItemListType listType)
		{
			if (listType == ItemListType.Items)
			{
				return _items;
			}
			return null;
		}

		internal override ElementList GetElements(ItemListType listType)
		{
			if (listType == ItemListType.Items)
			{
				return XRibbonElement.Children;
			}
			return null;
		}

		internal override Type[] GetEditorNewItemTypes(ItemListType listType)
		{
			if (listType == ItemListType.Items)
			{
				return new Type[]
					{
						typeof(RibbonButton),
						typeof(RibbonCheckBox),
						typeof(RibbonColorPicker),
						typeof(RibbonComboBox),
						typeof(RibbonDatePicker),
						typeof(RibbonFontComboBox),
						typeof(RibbonGallery),
						typeof(RibbonLabel),
						typeof(RibbonMenu),
						typeof(RibbonNumericBox),
						typeof(RibbonProgressBar),
						typeof(RibbonSeparator),
						typeof(RibbonSplitButton),
						typeof(RibbonTextBox),
						typeof(RibbonTimePicker),
						typeof(RibbonToggleButton),
						typeof(RibbonTrackBar),
						typeof(RibbonControlHost)
					};
			}
			return null;
		}

		internal override bool IsValidItem(IRibbonItem item, ItemListType listType)
		{
			if (listType == ItemListType.Items)
			{
				// Accepts the same kinds that the editor offers, plus ToggleGroup, which is
				// accepted here but not listed among the editor's new-item types.
				switch (item.TypeCode)
				{
					case RibbonItemTypeCode.Button:
					case RibbonItemTypeCode.CheckBox:
					case RibbonItemTypeCode.ColorPicker:
					case RibbonItemTypeCode.ComboBox:
					case RibbonItemTypeCode.ControlHost:
					case RibbonItemTypeCode.DatePicker:
					case RibbonItemTypeCode.FontComboBox:
					case RibbonItemTypeCode.Gallery:
					case RibbonItemTypeCode.Label:
					case RibbonItemTypeCode.Menu:
					case RibbonItemTypeCode.NumericBox:
					case RibbonItemTypeCode.ProgressBar:
					case RibbonItemTypeCode.Separator:
					case RibbonItemTypeCode.SplitButton:
					case RibbonItemTypeCode.TextBox:
					case RibbonItemTypeCode.TimePicker:
					case RibbonItemTypeCode.ToggleButton:
					case RibbonItemTypeCode.ToggleGroup:
					case RibbonItemTypeCode.TrackBar:
						return true;
				}
			}
			return false;
		}

		internal override void Load(XmlNode node, IRibbonControl rc)
		{
			LoadCommonProperties(node);
			LoadContainerProperties(node);
			// Existing children are disposed before loading, so the loaded content replaces them.
			_items.ClearAndDisposeItems();
			foreach (XmlNode nd in node.ChildNodes)
			{
				// Non-element nodes, such as comments or whitespace, are skipped.
				if (nd.NodeType == XmlNodeType.Element)
				{
					RibbonItem item = RibbonItem.Create(nd, rc);
					// The child is added before it is loaded, so it already has its owner and
					// control. This matters for QAT restoration in LoadCommonProperties, which
					// needs the ribbon.
					_items.Add(item);
					item.Load(nd, rc);
					rc.RaiseItemDeserialized(new ItemDeserializedEventArgs(item));
				}
			}
		}

		internal virtual void LoadContainerProperties(XmlNode node)
		{
		}

		internal override void Save(XmlWriter writer)
		{
			SaveCommonProperties(writer);
			SaveContainerProperties(writer);
			foreach (RibbonItem item in _items)
			{
				item.Save(writer);
			}
		}

		internal virtual void SaveContainerProperties(XmlWriter writer)
		{
		}

		/// <summary>
        /// Gets the child items of this <see cref="RibbonItemContainer"/>.
        /// </summary>
        [C1Category("Behavior"), 
		 C1Description("RibbonItemContainer.Items", "Gets the collection of child items of this RibbonItemContainer."),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public RibbonItemCollection Items 
		{
			get
			{
				return _items;
			}						
		}

		protected bool ShouldSerializeItems()
		{
			return _items.Count > 0;
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string Description
		{
			get
			{
				// Containers always report an empty description and discard writes, so a loaded
				// description attribute has no effect.
				return string.Empty;
			}
			set
			{
			}
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override SupportedGroupSizing SupportedGroupSizing
		{
			get
			{
				return SupportedGroupSizing.Any;
			}
			set
			{
			}
		}
	}
}
