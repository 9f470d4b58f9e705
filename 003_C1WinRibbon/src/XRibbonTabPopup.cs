/*
 * Drives the drop-down that shows a ribbon tab's contents: a horizontal pane with the drop-down
 * button, in a tab popup form created in the constructor. Opening clears the hot state of the
 * pane's groups. Closing deselects the hidden tab and checks it again unless the ribbon is hidden.
 */
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon
{
	class XRibbonTabPopup : XRibbonDropDownBase
	{
		internal XRibbonTabPopup(IRibbonItem ribbonItem)
			: base(ribbonItem)
		{
			PopupForm = CreatePopupForm();
		}

		protected override void Initialize()
		{
			base.Initialize();
			DropDownPane.Orientation = Orientation.Horizontal;			
			Children.Add(DropDownButton);
		}

		internal override bool IsDraggable
		{
			get { return false; }
		}

		internal override bool DisableOwnerTooltips
		{
			get { return false; }
		}

		internal override bool DropDownIsEmpty
		{
			get { return false; }
		}

		internal override XRibbonDropDownPane CreateDropDownPane()
		{
			return new XRibbonTabPopupPane(this);
		}

		internal override BasePopupForm CreatePopupForm()
		{
			return new TabPopupForm(this);
		}

		internal override void OnDroppedDown()
		{
			base.OnDroppedDown();
			// Deactivate all hot groups in the pane
			ElementList el = DropDownPane.Children;
			for (int i = 0; i < el.Count; i++)
			{
				Element e = el[i];
				if (e is XRibbonGroup)
				{
					e.IsHot = false;
				}
			}
		}

		internal override void OnCloseUp()
		{
			base.OnCloseUp();
			RibbonTab tab = (RibbonTab) RibbonItem;
			// No deselect or re-check happens while the tab is still initializing.
			if (!tab.Initializing)
			{
				XRibbon xr = tab.Ribbon.XRibbon;
				xr.DeselectHiddenTab(tab.XRibbonTab);
				// Restore Checked property if Ribbon is not hidden
				if (!xr.IsHidden) tab.XRibbonTab.Checked = true;
			}
		}
	}
}
