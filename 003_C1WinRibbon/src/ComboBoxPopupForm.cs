/*
 * Sizes and places the drop-down list of a ribbon combo box. While the list is open, it makes the
 * hovered value item the combo box's highlighted item. When the combo box is not editable, it
 * passes keys to the combo box. PreparePopupLocation first resets the pane's scroll panel to
 * vertical scrolling, top position and unset widths. UpdatePopupLocation then computes the height
 * from the preferred list height plus the fixed parts, places the popup against the screen's
 * working area, and decides on scroll bars and the grip's side. OnDroppedDown subscribes to each
 * value item's HotChanged event, and OnCloseUp unsubscribes and clears the highlight.
 */
using System.Windows.Forms;
using System.Drawing;
using C1.Win;
using C1.Framework;
using Rct = System.Drawing.Rectangle;
using C1.Win.Ribbon;
using System;
using System.Windows.Forms.VisualStyles;

namespace C1.Win.Ribbon
{
	internal class ComboBoxPopupForm : BasePopupForm
	{
		private XRibbonComboBox _comboBox = null;
		private XRibbonComboBoxPane _pane = null;

		public ComboBoxPopupForm(XRibbonComboBox comboBox)
			: base(comboBox)
		{
			_comboBox = comboBox;
			_pane = comboBox.DropDownPane as XRibbonComboBoxPane;
			AlwaysPostChanges = true;
			PlainBorders = true;
			// A non-editable combo box has no text box taking input, so the popup itself takes
			// focus and its key handlers pass keys on to the combo box.
			if (!comboBox.Editable)
			{
				Focusable = true;
				NoPostOnEnter = true;
				NoCancelOnEscape = true;
			}
		}

		protected override Image PopupBackground
		{
			get
			{
				IRibbonControl r = OwnerDropDown.RibbonItem.RibbonControl;
				return base.PopupBackground;
			}
		}

		protected override bool PreparePopupLocation(ref int x, ref int y, ref int width, ref int height, Rectangle ownerBounds)
		{
			ScrollBarPanel panel = _pane.ScrollBarPanel;
			panel.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			panel.ScrollablePanel.ScrollPosition = Point.Empty;
			// Widths are reset to -1 here; UpdatePopupLocation assigns the measured pane width
			// later.
			panel.ContentElement.Width = -1;
			panel.Width = -1;
			return false;
		}

		protected override void UpdatePopupLocation(ref int x, ref int y, ref int width, ref int height, Rectangle ownerBounds)
		{
			ScrollBarPanel panel = _pane.ScrollBarPanel;
			int packetHeigth = _comboBox.GetPreferableItemListHeight();
			panel.Height = packetHeigth;
			// Height of the parts that do not scroll with the list: the separator and extra item
			// panel when that panel has children, and the grip panel when the grip is visible.
			int fixedHeight = 0;
			if (_pane.ExtraItemPanel.HasChildren)
			{
				fixedHeight += _pane.PanelSeparator.Height + _pane.ExtraItemPanel.Height;
			}
			if (_comboBox.GripHandleVisible)
			{
				fixedHeight += _pane.GripPanel.Height;
			}
			int maxListHeight = _comboBox.GetMaxItemListHeight();
			// The list may shrink to 40 scaled pixels, or to the whole max list height if that is
			// smaller; e.g. fixed 20 and max 300 give a range of 60 to 320 at 100% scale.
			_pane.MinHeight = fixedHeight + Math.Min(maxListHeight, Util.Scale(40));
			_pane.MaxHeight = fixedHeight + maxListHeight;
			height = fixedHeight + packetHeigth;
			int packetWidth = _pane.Width;
			panel.ContentElement.Width = packetWidth;
			width = packetWidth;
			// The 4 extra pixels are subtracted again wherever the panel height is derived from
			// height.
			width += 4;
			height += 4;
			Rectangle refRect = ownerBounds;
			Rectangle workArea = Screen.FromRectangle(refRect).WorkingArea;
			bool above = false;
			bool rtl = _comboBox.Rtl;
			// In a menu the list opens level with the item's top. If it runs off the bottom, it
			// moves up to end at the work area's bottom. If it still starts above the top, it
			// fills the work area and the list shrinks: for a 0 to 800 area and height 900, y
			// becomes 0 and height 800.
			if (_comboBox.IsHostedInMenu)
			{
				y = refRect.Top;
				if (y + height > workArea.Bottom)
				{
					y = workArea.Bottom - height;
					if (y >= workArea.Top)
					{
						above = true;
					}
					else
					{
						y = workArea.Top;
						height = workArea.Bottom - y;
						panel.Height = height - fixedHeight - 4;
					}
				}
			}
			else if (IsHostedInStatusBar)
			{
				// In a status bar the list always opens upward, clamped to the top of the work
				// area.
				y = refRect.Top - height;
				above = true;
				if (y < workArea.Top)
				{
					y = workArea.Top;
				}
			}
			else
			{
				// Otherwise the list opens below the owner and flips above it if it doesn't fit.
				// If it fits neither way, it stays below and the list is cut to the remaining
				// height.
				y = refRect.Bottom;
				if (y + height > workArea.Bottom)
				{
					y = refRect.Top - height;
					if (y >= workArea.Top)
					{
						above = true;
					}
					else
					{
						y = refRect.Bottom;
						height = workArea.Bottom - y;
						panel.Height = height - fixedHeight - 4;
					}
				}
			}
			// A vertical scroll bar is forced when the visible list is shorter than the max list
			// height or when the grip allows resizing, and the popup widens by the scroll bar's
			// width.
			if (height - fixedHeight - 4 < maxListHeight || _comboBox.GripHandleVisible)
			{
				panel.ForceScrollBars = true;
				packetWidth += panel.ScrollBarVertical.Width;
				panel.Width = packetWidth;
				width = packetWidth + 4;
			}
			else
			{
				panel.ForceScrollBars = false;
				panel.ScrollBars = System.Windows.Forms.ScrollBars.None;
			}
			// In a menu the popup sits 1 pixel beside the item. It goes on the right in
			// left-to-right layout, or on the left in right-to-left, and switches sides when it
			// would leave the work area.
			if (_comboBox.IsHostedInMenu)
			{
				if (!rtl)
				{
					x = refRect.Right + 1;
					if (x + width > workArea.Right)
					{
						x = refRect.Left - width - 1;
					}
				}
				else
				{
					x = refRect.Left - width - 1;
					if (x < workArea.Left)
					{
						x = refRect.Right + 1;
					}
				}
			}
			else
			{
				// The popup is at least as wide as the owner; the content width leaves room for a
				// forced scroll bar.
				if (width < refRect.Width)
				{
					width = refRect.Width;
					packetWidth = width - 4;
					panel.Width = packetWidth;
					if (panel.ForceScrollBars)
					{
						packetWidth -= panel.ScrollBarVertical.Width;
					}
					panel.ContentElement.Width = packetWidth;
				}
				DropDownAlignment align = _comboBox.DropDownAlign;
				switch (align)
				{
					case DropDownAlignment.Center:
						// Example: owner at X=100 with width 100 and popup width 140 gives x = 100
						// + (-40 / 2) = 80.
						x = refRect.X + ((refRect.Width - width) / 2);
						break;
					case DropDownAlignment.Right:
						x = rtl ? refRect.X : refRect.Right - width;
						break;
					case DropDownAlignment.Default:
					case DropDownAlignment.Left:
						x = rtl ? refRect.Right - width : refRect.X;
						break;
				}
				if (x + width > workArea.Right)
				{
					x = workArea.Right - width;
				}
			}
			if (x < workArea.Left)
			{
				x = workArea.Left;
			}
			// When the popup opens above the owner, the grip goes on its top edge, the side away
			// from the owner.
			_pane.GripOnTop = above;
		}

		internal override AccessibleRole PopupRole
		{
			get
			{
				return AccessibleRole.Window;
			}
		}

		protected override void OnDroppedDown()
		{
			// These handlers are removed in OnCloseUp with equal delegates, so each open adds one
			// subscription per item.
			foreach (XRibbonButton button in _comboBox.ValueItems)
			{
				button.HotChanged += new EventHandler(item_HotChanged);
			}
			if (!_comboBox.IsDesignMode() && _comboBox.Editable)
			{
				TextBox textBox = _comboBox.TextBox;
				if (!textBox.Focused)
				{
					textBox.Focus();
				}
			}
			base.OnDroppedDown();
			_pane.FirstLayout = true;
		}

		protected override void OnCloseUp()
		{
			_comboBox.HighlightedItem = null;
			foreach (XRibbonButton button in _comboBox.ValueItems)
			{
				button.HotChanged -= new EventHandler(item_HotChanged);
			}
			base.OnCloseUp();
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			// Keys reach the combo box only if the base left them unhandled, key tips are hidden
			// and the combo box is not editable.
			if (!e.Handled && !KeyTipsVisible && !_comboBox.Editable)
			{
				_comboBox.ProcessKeyDown(e);
			}
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);
			if (!e.Handled && !KeyTipsVisible && !_comboBox.Editable)
			{
				_comboBox.ProcessKeyPress(e);
			}
		}

		private void item_HotChanged(object sender, EventArgs e)
		{
			// Hot changes made while InternalHotChange is set are ignored; a button that loses hot
			// state does not clear the highlight.
			if (!InternalHotChange)
			{
				XRibbonButton button = (XRibbonButton)sender;
				if (button.IsHot)
				{
					_comboBox.HighlightedItem = button;
				}
			}
		}
	}
}
