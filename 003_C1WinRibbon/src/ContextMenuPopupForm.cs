/*
 * Shows a context menu popup at the click point, or centered over a visible control.
 * PreparePopupLocation lays out the scroll panel with unset size to measure its content. It fixes
 * the pane's min and max height to the result, so the menu is not resized. Then it clamps the
 * position to the screen's working area. GetHostControl hands the host choice to the holder.
 */
using System.Windows.Forms;
using System.Drawing;
using C1.Win;
using C1.Framework;
using Rct = System.Drawing.Rectangle;
using C1.Win.Ribbon;

namespace C1.Win.Ribbon
{
	internal class ContextMenuPopupForm : MenuPopupForm
	{
		public ContextMenuPopupForm(XRibbonContextMenuHolder ownerDropDown)
			: base(ownerDropDown)
		{
		}

		protected override bool PreparePopupLocation(ref int x, ref int y, ref int width, ref int height, Rectangle ownerBounds)
		{
			XRibbonContextMenuHolder dropDown = (XRibbonContextMenuHolder)OwnerDropDown;

			ScrollablePanel panel = _pane.ScrollablePanel;
			panel.Width = -1;
			panel.Height = -1;
			// A Graphics from the view is needed to measure the layout; the using block disposes
			// it.
			using (Graphics g = XView.CreateGraphics())
			{
				panel.Layout(g);
			}
			width = panel.Width;
			height = panel.Height;
			_pane.StackPanel.Size = new Size(width, height);
			_pane.MinHeight = height;
			_pane.MaxHeight = height;
			width += 4;
			height += 4;

			x = dropDown.PositionOfClick.X;
			y = dropDown.PositionOfClick.Y;
			Rectangle scr;
			var centeredRelativeTo = dropDown.CenteredRelativeTo;
			// The control's rectangle is clipped to the working area of the screen holding its
			// center, and the menu is centered in the visible part; e.g. a 400-wide visible
			// rectangle at X=0 with a 100-wide menu gives x = 150.
			if (centeredRelativeTo != null && centeredRelativeTo.Visible)
			{
				Rectangle r = centeredRelativeTo.RectangleToScreen(centeredRelativeTo.ClientRectangle);
				x = r.Width / 2 + r.X;
				y = r.Height / 2 + r.Y;
				scr = Screen.FromPoint(new Point(x, y)).WorkingArea;
				r.Intersect(scr);
				x = r.X + (r.Width - width) / 2;
				if (x + width > scr.Right)
				{
					x = scr.Right - width;
				}
				if (x < scr.Left)
				{
					x = scr.Left;
				}
				y = r.Y + (r.Height - height) / 2;
				if (y + height > scr.Bottom)
				{
					y = scr.Bottom - height;
				}
				if (y < scr.Top)
				{
					y = scr.Top;
				}
			}
			else
			{
				scr = System.Windows.Forms.Screen.FromPoint(new System.Drawing.Point(x, y)).WorkingArea;
				// Left to right: the menu opens right of the click, flips left on overflow, and
				// aligns to the screen's right edge if that also fails.
				if (!dropDown.RtlPosition)
				{
					if (x + width > scr.Right)
					{
						x = x - width;
						if (x < scr.Left)
						{
							x = scr.Right - width;
						}
					}
				}
				else
				{
					// Right to left: the menu opens left of the click and moves back to the right
					// only if the left overflows and the right has room.
					x = x - width;
					if (x < scr.Left && x + width + width <= scr.Right)
					{
						x = x + width;
					}
				}
				if (x < scr.Left)
				{
					x = scr.Left;
				}
				// The menu flips above the click when it doesn't fit below; if neither fits, it is
				// aligned to the screen's bottom.
				if (y + height > scr.Bottom)
				{
					y = y - height;
					if (y < scr.Top)
					{
						y = scr.Bottom - height;
					}
				}
			}
			return true;
		}

		protected override Control GetHostControl()
		{
			XRibbonContextMenuHolder dropDown = (XRibbonContextMenuHolder)OwnerDropDown;
			return dropDown.GetHostControl();
		}
	}
}
