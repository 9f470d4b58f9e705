using System;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// RibbonBottomToolBar is a container object for child ribbon items that belong to one logical group and should be located below the ribbon.
	/// </summary>
	public class RibbonBottomToolBar : RibbonItemContainer
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonBottomToolBar"/> class.
		/// </summary>
		public RibbonBottomToolBar()
		{
		}

		internal override void CreateElement()
		{
			this.XRibbonElement = new XRibbonBottomToolBar(this);
		}

		/// <summary>
		/// Gets or sets the value that indicates whether RibbonBottomToolBar is visible.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonBottomToolBar.Visible")]
		public override bool Visible
		{
			get
			{
				return base.Visible;
			}
			set
			{
				// Comparing first avoids a full ribbon update when nothing changes.
				if (Visible == value)
					return;

				base.Visible = value;
				if (!this.Initializing)
				{
					this.Ribbon.UpdateState(true, true);
				}
			}
		}

		internal override RibbonItemTypeCode GetRibbonItemTypeCode()
		{
			return RibbonItemTypeCode.BottomToolBar;
		}

		internal override string GetEditorCaption(ItemListType listType)
		{
			switch (listType)
			{
				case ItemListType.Items:
					return Strings.MiscStrings.BottomToolBarItemsCE;
				default:
					return null;
			}
		}

		internal override void Load(XmlNode node, IRibbonControl rc)
		{
			Name = XmlUtil.Read(node, "id", String.Empty);
			base.Load(node, rc);
		}

		internal override void Save(XmlWriter writer)
		{
			writer.WriteStartElement("bottomToolBar");

			base.Save(writer);

			writer.WriteEndElement();
		}
	}
}
