/*
 * Shows a ribbon tab's content as a popup as wide as the ribbon. UpdatePopupLocation takes the
 * height from a style constant for the current view mode and puts the popup under the tab header
 * area, or above the ribbon when there is no room below. HandleToolTipPopup moves non-balloon
 * tooltips to just below the popup, aligned with the edge of the hovered group, button, item or
 * launcher.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using C1.Framework;
using C1.Win.SuperTooltip;

namespace C1.Win.Ribbon
{
	internal class TabPopupForm : BasePopupForm
	{
		public TabPopupForm(XRibbonTabPopup ownerDropDown)
			: base(ownerDropDown)
		{
			this.Focusable = true;
			this.NoPostOnEnter = true;
		}

		protected override void UpdatePopupLocation(ref int x, ref int y, ref int width, ref int height, Rectangle ownerBounds)
		{
			XView.AutoSizeElement = AutoSizeElement.Width;

			C1Ribbon ribbon = (C1Ribbon) OwnerDropDown.RibbonItem.RibbonControl;
			width = ribbon.Width;

			if (ribbon.ViewMode == ViewMode.Simplified)
				height = ribbon.RibbonStyle.ConstSet[StyleConst.SimplifiedContentAreaHeight];
			else
				height = ribbon.RibbonStyle.ConstSet[StyleConst.ContentAreaHeight];

			//calculate x,y in screen coordinates
			Rectangle workArea = Screen.FromControl(ribbon).WorkingArea;

			// get bounds of tab headers area
			Rectangle bounds = ribbon.GetBounds(ribbon.XRibbon.RibbonHeaderArea);
			
			// convert to screen coordinates
			bounds = ribbon.RectangleToScreen(bounds);

			// When the ribbon has a parent, the horizontal extent comes from the ribbon's own
			// screen bounds rather than the header area.
			if (ribbon.Parent != null)
			{
				Rectangle br1 = ribbon.Parent.RectangleToScreen(ribbon.Bounds);
				bounds.X = br1.X;
				bounds.Width = br1.Width;
			}

			// set x-coordinate
			if (!OwnerDropDown.Rtl)
			{
				// TabPopupWidth applies only when it is positive and smaller than the ribbon
				// width.
				x = bounds.X;

				// calculate width
				if (ribbon.TabPopupWidth > 0 && ribbon.TabPopupWidth < width)
					width = ribbon.TabPopupWidth;
			}
			else
			{
				x = bounds.Right - width;

				// calculate width
				if (ribbon.TabPopupWidth > 0 && ribbon.TabPopupWidth < width)
				{
					// In RTL, x is shifted so the right edge stays put. For example, a width of
					// 800 and a TabPopupWidth of 500 move x right by 300.
					x += width - ribbon.TabPopupWidth;
					width = ribbon.TabPopupWidth;
				}
			}

			// set y-coordinate
			y = bounds.Bottom;

			// if popup doesn't fit, then place it at top of ribbon control
			if (y + height > workArea.Bottom)
			{
				// The popup's bottom is placed the height of the tab area above the header bottom,
				// which puts it above the ribbon.
				y = bounds.Bottom - ribbon.XRibbon.TabArea.Height - height;
			}
		}

		internal override AccessibleRole PopupRole
		{
			get { return AccessibleRole.Pane; }
		}

		// place the tooltip below the popup, aligned with the edge of the item
		protected override void HandleToolTipPopup(C1.Win.SuperTooltip.PopupEventArgs e)
		{
			// Balloon tooltips keep their position.
			if (XView.EffectiveTooltip.IsBalloon)
				return;

			Point pt = XView.PointToClient(e.Location);
			Element item = XView.HitTest(pt);
			// The walk climbs from the hit element to its nearest IRibbonElement ancestor. If none
			// is found, the tooltip stays where it is.
			while (item != null && !(item is IRibbonElement))
				item = item.Parent;
			if (item == null)
				return;

			bool rtl = OwnerDropDown.Rtl;
			Rectangle r;
			if (item is XRibbonGroup)
			{
				r = XView.GetBounds(((XRibbonGroup)item).LabelElement);
				pt.X = rtl ? r.Right : r.X;
			}
			else if (item is XRibbonGroupButton)
			{
				r = XView.GetBounds(item);
				pt.X = rtl ? r.Right - 1 : r.X + 1;
			}
			else
			{
				IRibbonItem ribbonItem = ((IRibbonElement)item).RibbonItem;
				RibbonItem xItem = ribbonItem as RibbonItem;
				if (xItem != null)
				{
					r = XView.GetBounds(xItem.XRibbonElement);
					pt.X = rtl ? r.Right : r.X;
				}
				else
				{
					RibbonGroup group = ribbonItem as RibbonGroup;
					// Groups without a launcher button, and items that are neither a group nor a
					// RibbonItem, leave the tooltip unmoved.
					if (group != null && group.HasLauncherButton)
					{
						r = XView.GetBounds(group.XRibbonGroup.Launcher);
						pt.X = rtl ? r.Right + 2 : r.X - 2;
					}
					else
						return;
				}
			}

			// The tooltip is placed one pixel below the view's bottom edge.
			pt.Y = XView.Bottom;
			pt.Y += 1; // stationary area
			e.Location = XView.PointToScreen(pt);
		}
	}// end of class TabPopupForm.
}
