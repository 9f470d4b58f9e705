/*
 * Sizes and places the quick access toolbar overflow popup. It lays the pane out at its natural
 * size, narrows it to the screen working area, and places it under the owner, or above the owner
 * when it would pass the bottom.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using C1.Framework;


namespace C1.Win.Ribbon
{
	internal class QatShevronPopupForm : BasePopupForm
	{
		XRibbonQatShevronPane _pane;

		public QatShevronPopupForm(XRibbonDropDownBase ownerDropDown)
			: base(ownerDropDown)
		{
			_pane = ownerDropDown.DropDownPane as XRibbonQatShevronPane;

			this.Focusable = true;
			this.NoPostOnEnter = true;
			this.PlainBorders = true;
		}

		protected override void UpdatePopupLocation(ref int x, ref int y, ref int width, ref int height, Rectangle ownerBounds)
		{
			bool rtl = ((C1Ribbon)OwnerDropDown.RibbonItem.RibbonControl).Rtl;

			// Scrolling is reset and the previous and next buttons are hidden, so the measurement
			// reflects the full content.
			_pane.StackPanel.ScrollPosition = Point.Empty;
			_pane.StackPanel.ButtonPrevious.Visible = false;
			_pane.StackPanel.ButtonNext.Visible = false;

			_pane.StackPanel.Width = -1;
			_pane.ScrollablePanel.Width = -1;
			_pane.Width = -1;
			_pane.Height = -1;

			using (Graphics graph = this.XView.CreateGraphics())
				_pane.Layout(graph);

			width = _pane.Width;
			height = _pane.Height;

			width += 4;
			height += 4;

			Rectangle workArea = Screen.FromRectangle(ownerBounds).WorkingArea;

			int deltaWidth = 0;
			if (width > workArea.Width)
			{
				deltaWidth = width - workArea.Width;
				width = workArea.Width;
			}

			// The StackPanel is narrowed by the overflow. For example, a 1300-wide popup on a
			// 1200-wide working area is cut by 100.
			if (deltaWidth > 0)
			{
				_pane.StackPanel.Width = _pane.ScrollablePanel.Width - deltaWidth;
			}

			if (!rtl)
			{
				x = ownerBounds.X;
				if (x + width > workArea.Right)
				{
					x = workArea.Right - width;
				}
			}
			else
			{
				// RTL aligns the popup's right edge with the owner's, and only the left clamp
				// below limits it.
				x = ownerBounds.Right - width;
			}

			if (x < workArea.Left)
			{
				x = workArea.Left;
			}

			y = ownerBounds.Bottom;
			if (y + height > workArea.Bottom)
			{
				// Moving above the owner is not clamped to the top of the working area.
				y = ownerBounds.Top - height;
			}
		}

		internal override AccessibleRole PopupRole
		{
			get { return AccessibleRole.Pane; }
		}

	}// end of class QatShevronPopupForm.
}
