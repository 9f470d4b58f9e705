using System;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Container for child ribbon items that should appear together in one line.
	/// </summary>
	/// <example>	
	/// This sample creates a ribbon with two pages, one group per page, one tool bar per group
	/// and three buttons per tool bar.
	/// <code>
	/// RibbonPage page0 = new RibbonPage();
	/// page0.Text = "&amp;File";
	/// RibbonPage page1 = new RibbonPage();
	/// page1.Text = "&amp;Settings";
	/// this.ribbon1.Pages.AddRange(new RibbonPage[]{page0, page1});
	/// 
	/// RibbonGroup group0 = new RibbonGroup();
	/// RibbonGroup group1 = new RibbonGroup();
	/// page0.Groups.Add(group0);
	/// page1.Groups.Add(group1);
	/// 
	/// RibbonToolBar toolBar0 = new RibbonToolBar();
	/// RibbonToolBar toolBar1 = new RibbonToolBar();
	/// group0.Items.Add(toolBar0);
	/// group1.Items.Add(toolBar1);
	/// 
	/// RibbonButton btn0 = new RibbonButton("&amp;New");
	/// RibbonButton btn1 = new RibbonButton("&amp;Open...");
	/// RibbonButton btn2 = new RibbonButton("&amp;Save");
	/// toolBar0.Items.Add(btn0);
	/// toolBar0.Items.Add(btn1);
	/// toolBar0.Items.Add(btn2);
	/// 
	/// RibbonComboBox cmb0 = new RibbonComboBox();
	/// cmb0.DropDownWidth = 200;
	/// cmb0.Items.AddRange(new object[]{"One", "Two", "Three"});
	/// cmb0.SelectedIndex = 0;
	/// RibbonComboBox cmb1 = new RibbonComboBox();
	/// cmb1.Items.AddRange(new object[]{"4", "8", "16"});
	/// cmb1.SelectedIndex = 1;
	/// toolBar1.Items.Add(new RibbonLabel("Items"));
	/// toolBar1.Items.Add(cmb0);
	/// toolBar1.Items.Add(new RibbonLabel("Depth"));
	/// toolBar1.Items.Add(cmb1);
	/// </code>
	/// </example>
	/// <example>
	/// This sample creates a ribbon similar to Microsoft Office Word/Excel/PowerPoint 2007 with Home and Insert tabs.
	/// It demonstrates how to create several ribbon pages and populate them with double bordered groups.
	/// <code>
	/// RibbonPage pageHome = new RibbonPage();
	/// pageHome.Text = "Home";
	/// RibbonPage pageInsert = new RibbonPage();
	/// pageInsert.Text = "Insert";
	/// this.ribbon1.Pages.AddRange(new RibbonPage[] { pageHome, pageInsert });
	/// this.ribbon1.ActivePage = pageInsert;
	/// 
	/// RibbonGroup grpHomeClip = new RibbonGroup();
	/// grpHomeClip.Text = "Clipboard";
	/// grpHomeClip.DialogBoxLauncherVisible = true;
	/// grpHomeClip.BorderStyle = RibbonGroupBorderStyle.Double;
	/// grpHomeClip.BorderClosed = true;
	/// grpHomeClip.BackColor = Color.FromArgb(241, 218, 183);
	/// pageHome.Groups.Add(grpHomeClip);
	/// 
	/// RibbonGroup grpHomeFont = new RibbonGroup();
	/// grpHomeFont.Text = "Font";
	/// grpHomeFont.DialogBoxLauncherVisible = true;
	/// grpHomeFont.BorderStyle = RibbonGroupBorderStyle.Double;
	/// grpHomeFont.BorderClosed = true;
	/// grpHomeFont.BackColor = Color.FromArgb(241, 218, 183);
	/// pageHome.Groups.Add(grpHomeFont);
	/// 
	/// RibbonGroup grpInsertTables = new RibbonGroup();
	/// grpInsertTables.Text = "Tables";
	/// grpInsertTables.BorderStyle = RibbonGroupBorderStyle.Double;
	/// grpInsertTables.BorderClosed = true;
	/// grpInsertTables.BackColor = Color.FromArgb(236, 201, 155);
	/// pageInsert.Groups.Add(grpInsertTables);
	/// 
	/// RibbonGroup grpInsertIllustrations = new RibbonGroup();
	/// grpInsertIllustrations.Text = "Illustrations";
	/// grpInsertIllustrations.BorderStyle = RibbonGroupBorderStyle.Double;
	/// grpInsertIllustrations.BorderClosed = true;
	/// grpInsertIllustrations.BackColor = Color.FromArgb(236, 201, 155);
	/// pageInsert.Groups.Add(grpInsertIllustrations);
	/// </code>
	/// </example>
	public partial class RibbonToolBar : RibbonItemContainer
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonToolBar"/> class.
		/// </summary>
		public RibbonToolBar()
		{
		}

		internal override void CreateElement()
		{
			this.XRibbonElement = new XRibbonToolBar(this);
		}
		internal override void CreateSharedItem()
		{
			this.SharedItem = new SharedToolBar(this.XRibbonToolBar);
		}
		internal override RibbonItemTypeCode GetRibbonItemTypeCode()
		{
			return RibbonItemTypeCode.ToolBar;
		}
		internal override string GetEditorCaption(ItemListType listType)
		{
			switch (listType)
			{
				case ItemListType.Items:
					return Strings.MiscStrings.ToolBarItemsCE;
				default:
					return null;
			}
		}
		internal override void Save(XmlWriter writer)
		{
			writer.WriteStartElement("toolBar");

			// Save base class's properties:
			base.Save(writer);

			writer.WriteEndElement();
		}
		/// <summary>
		/// Defaults here (5 top, 3 bottom) must match the defaults on the properties and in Save,
		/// or values equal to the default would change after a save and reload.
		/// </summary>
		internal override void LoadContainerProperties(XmlNode node)
		{
			this.MarginTop = XmlUtil.Read(node, "marginTop", 5);
			this.MarginBottom = XmlUtil.Read(node, "marginBottom", 3);
		}
		internal override void SaveContainerProperties(XmlWriter writer)
		{
			// Values equal to their defaults are left out of the XML.
			XmlUtil.Write(writer, "marginTop", this.MarginTop, 5);
			XmlUtil.Write(writer, "marginBottom", this.MarginBottom, 3);
		}
	}
}
