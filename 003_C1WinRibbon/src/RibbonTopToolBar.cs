using System;
using System.Windows.Forms;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// RibbonTopToolBar is a container object for child ribbon items that belong to one logical group and should be located at the right top corner of the ribbon.
	/// </summary>
	/// <example>
	/// The following example demonstates how to create a ribbon with two pages
	/// and two items in the <see cref="Ribbon.TopToolBarItems" />.
	/// <code>
	/// RibbonPage page0 = new RibbonPage();
	/// page0.Text = "&amp;File";
	/// RibbonPage page1 = new RibbonPage();
	/// page1.Text = "&amp;View";
	/// this.ribbon1.Pages.AddRange(new RibbonPage[] { page0, page1 });
	/// this.ribbon1.ActivePage = page1;
	/// 
	/// RibbonComboBox cmb0 = new RibbonComboBox();
	/// cmb0.DropDownWidth = 200;
	/// cmb0.Items.AddRange(new object[] {"One", "Two", "Three"});
	/// cmb0.SelectedIndex = 1;
	/// this.ribbon1.TopToolBarItems.Add(cmb0);
	/// this.ribbon1.TopToolBarItems.Add(new RibbonLabel("Version"));
	/// </code>
	/// </example>
	public partial class RibbonTopToolBar : RibbonItemContainer
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonTopToolBar"/> class.
		/// </summary>
		public RibbonTopToolBar()
		{
		}

		internal override void CreateElement()
		{
			this.XRibbonElement = new XRibbonTopToolBar(this);
		}

		/// <summary>
		/// Gets or sets the value that indicates whether RibbonTopToolBar is visible.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonTopToolBar.Visible")]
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
				// During initialization the ribbon layout is not refreshed after each change.
				if (!this.Initializing)
				{
					this.Ribbon.UpdateState(true, true);
				}
			}
		}
		
		internal override RibbonItemTypeCode GetRibbonItemTypeCode()
		{
			return RibbonItemTypeCode.TopToolBar;
		}
		internal override string GetEditorCaption(ItemListType listType)
		{
			switch (listType)
			{
				case ItemListType.Items:
					return Strings.MiscStrings.TopToolBarItemsCE;
				default:
					return null;
			}
		}
		
		internal override void Load(XmlNode node, IRibbonControl rc)
		{
			// The id is read into Name before the base load.
			Name = XmlUtil.Read(node, "id", String.Empty);
			base.Load( node, rc );
		}
		internal override void Save(XmlWriter writer)
		{
			writer.WriteStartElement("topToolBar");

			// Save base class's properties:
			base.Save(writer);

			writer.WriteEndElement();
		}
		internal bool ShouldReserveSpace
		{
			get
			{
				return ((XRibbonTopToolBar)XRibbonElement).ShouldReserveSpace;
			}
		}
	}
}
