/*
 * Builds the pane that a collapsed ribbon tab pops up. A dock panel holds a content row that fills
 * it and an arrow panel docked on the right. Applying a style set restyles the pane, each group
 * button or group in the content row, and the arrow panel when it is visible.
 */
namespace C1.Win.Ribbon
{
	using System.Windows.Forms;
	using System.Security.Permissions;
	using C1.Framework;

	internal class XRibbonTabPopupPane : XRibbonDropDownPane
	{
		ArrowPanel _arrowPanel;

		internal XRibbonTabPopupPane(XRibbonTabPopup tabPopup)
			: base(tabPopup)
		{
			DockPanel dockPanel = new DockPanel();
			this.ContentPanel = new RowPanel();
			dockPanel.AddChild(this.ContentPanel, DockStyle.Fill);
			this.Children.Add(dockPanel);

			// The ribbon control is cast to C1Ribbon to reach its XRibbon for the arrow panel.
			_arrowPanel = new ArrowPanel((tabPopup.RibbonItem.RibbonControl as C1Ribbon).XRibbon);
			dockPanel.AddChild(_arrowPanel, DockStyle.Right);
		}

		public RowPanel ContentPanel { get; private set; }

		internal override ElementList GetElements(ItemListType listType)
		{
			// Only the Items list is available; any other list type gives null.
			if (listType == ItemListType.Items) { return this.ContentPanel.Children; }
			return null;
		}

		internal override void ApplyStyleSet(XStyleSet xss)
		{
			Style = xss[XRibbonStyles.TabPopup];

			ElementList children = this.ContentPanel.Children;
			if (children != null)
			{
				for (int i = 0; i < children.Count; i++)
				{
					// Group buttons are tried before groups; a child that is neither keeps its
					// current style.
					XRibbonGroupButton gBtn = children[i] as XRibbonGroupButton;
					if (gBtn != null)
					{
						gBtn.ApplyStyleSet(xss);
					}
					else
					{
						XRibbonGroup group = children[i] as XRibbonGroup;
						if (group != null)
						{
							group.ApplyStyleSet(xss);
						}
					}
				}
			}

			// A hidden arrow panel is not restyled.
			if (_arrowPanel.Visible)
			{
				_arrowPanel.ApplyStyleSet(xss);
			}
		}
	}
}
