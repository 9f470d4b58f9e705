/*
 * Defines a toggle group: a container whose Items accept only toggle buttons. The toggle button
 * code treats all of these buttons as one mutually exclusive set, whatever their ToggleGroupName.
 * The group's AllowAllButtonsUp replaces each member's CanDepress and is read from and written to
 * XML.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Toggle group.
	/// </summary>
	public partial class RibbonToggleGroup : RibbonItemContainer
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonToggleGroup"/> class.
		/// </summary>
		public RibbonToggleGroup()
		{
		}

		internal override void CreateElement()
		{
			this.XRibbonElement = new XRibbonToggleGroup(this);
		}
		internal override void CreateSharedItem()
		{
			// Reads the element made by CreateElement, so that call must come first.
			this.SharedItem = new SharedToggleGroup(this.XRibbonToggleGroup);
		}
		internal override RibbonItemTypeCode GetRibbonItemTypeCode()
		{
			return RibbonItemTypeCode.ToggleGroup;
		}
		
		/// <summary>
		/// Item editors offer only RibbonToggleButton for Items and nothing for the other lists.
		/// </summary>
		internal override Type[] GetEditorNewItemTypes(ItemListType listType)
		{
			switch (listType)
			{
				case ItemListType.Items:
					return new Type[] {typeof(RibbonToggleButton)};
				default:
					return null;
			}
		}
		internal override bool IsValidItem(IRibbonItem item, ItemListType listType)
		{
			// Any other item type or list is rejected, which keeps the group made only of toggle
			// buttons.
			return listType == ItemListType.Items && item.TypeCode == RibbonItemTypeCode.ToggleButton;
		}
		internal override string GetEditorCaption(ItemListType listType)
		{
			switch (listType)
			{
				case ItemListType.Items:
					return Strings.MiscStrings.ToggleGroupItemsCE;
				default:
					return null;
			}
		}
		
		internal override void LoadContainerProperties(XmlNode node)
		{
			// When the attribute is missing, the value is true, the same default passed to Write
			// in SaveContainerProperties.
			this.AllowAllButtonsUp = XmlUtil.Read(node, "allowAllButtonsUp", true);
		}

		internal override void Save(XmlWriter writer)
		{
			// The base class's output is wrapped in a "toggleGroup" element.
			writer.WriteStartElement("toggleGroup");

			// Save base class's properties:
			base.Save(writer);

			writer.WriteEndElement();
		}
		internal override void SaveContainerProperties(XmlWriter writer)
		{
			XmlUtil.Write(writer, "allowAllButtonsUp", this.AllowAllButtonsUp, true);
		}
	}
}
