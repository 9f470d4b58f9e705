/*
 * Provides the drop-down for a ribbon date picker. The popup takes focus, places itself by the
 * picker's drop-down alignment within the screen's working area, and closes on F4 or Alt+Up. Its
 * own view releases mouse capture taken by a calendar day element on mouse down.
 */
using System.Windows.Forms;
using System.Drawing;
using C1.Win;
using C1.Framework;
using C1.Win.Ribbon;

namespace C1.Win.Ribbon
{
	internal class DatePickerPopupForm : BasePopupForm
	{
		public DatePickerPopupForm(XRibbonDatePicker ownerDatePicker)
			: base(ownerDatePicker)
		{
			AlwaysPostChanges = true;
			Focusable = true;
			NoPostOnEnter = true;
			NoCancelOnEscape = true;
			PlainBorders = true;
		}

		internal override XView CreateXView()
		{
			return new DatePickerPopupXView();
		}

		protected override Image PopupBackground
		{
			get
			{
				IRibbonControl r = OwnerDropDown.RibbonItem.RibbonControl;
				return base.PopupBackground;
			}
		}

		internal override AccessibleRole PopupRole
		{
			get
			{
				return AccessibleRole.Window;
			}
		}

		protected override void UpdatePopupLocation(ref int x, ref int y, ref int width, ref int height, Rectangle ownerBounds)
		{
			width += 4;
			height += 4;
			Rectangle refRect = ownerBounds;
			Rectangle workArea = Screen.FromRectangle(refRect).WorkingArea;
			bool rtl = OwnerDropDown.Rtl;
			DropDownAlignment align = OwnerDropDown.DropDownAlign;
			switch (align)
			{
				case DropDownAlignment.Default:
					// Default alignment centers a popup at least as wide as the owner and
					// otherwise aligns it to the owner's right edge, or to its left edge in
					// right-to-left layout; e.g. owner X=200 with width 100 and popup width 160
					// give x = 200 - 30 = 170.
					if (width >= refRect.Width)
					{
						x = refRect.X - ((width - refRect.Width) >> 1);
					}
					else
					{
						x = rtl ? refRect.X : refRect.Right - width;
					}
					break;
				case DropDownAlignment.Left:
					x = rtl ? refRect.Right - width : refRect.X;
					break;
				case DropDownAlignment.Center:
					x = refRect.X + ((refRect.Width - width) / 2);
					break;
				case DropDownAlignment.Right:
					x = rtl ? refRect.X : refRect.Right - width;
					break;
			}
			// Horizontal clamping runs right edge first, so for a popup wider than the work area
			// the left edge wins.
			if (x + width > workArea.Right)
			{
				x = workArea.Right - width;
			}
			if (x < workArea.Left)
			{
				x = workArea.Left;
			}
			// In a status bar the popup opens above the owner, clamped to the work area's top.
			if (IsHostedInStatusBar)
			{
				y = refRect.Top - height;
				if (y < workArea.Top)
				{
					y = workArea.Top;
					return;
				}
			}
			else
			{
				// Otherwise the popup opens below, flips above when it doesn't fit, and is aligned
				// to the work area's bottom if neither fits.
				y = refRect.Bottom;
				if (y + height > workArea.Bottom)
				{
					y = refRect.Top - height;
					if (y < workArea.Top)
					{
						y = workArea.Bottom - height;
					}
				}
			}
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (!e.Handled && !KeyTipsVisible)
			{
				// F4 with no modifiers or Alt+Up closes the popup and marks the key handled.
				if ((e.Modifiers == Keys.None && e.KeyCode == Keys.F4) || (e.Modifiers == Keys.Alt && e.KeyCode == Keys.Up))
				{
					e.Handled = true;
					ClosePopup();
				}
			}
		}

		private class DatePickerPopupXView : PopupXView
		{
			public DatePickerPopupXView()
			{
				SmallChange = new Size(0, 0);
			}

			protected override void OnMouseDown(MouseEventArgs e)
			{
				base.OnMouseDown(e);
				// After the base handler runs, capture held by a calendar day element is cleared,
				// so later mouse events are not tied to that day.
				if (base.CapturedElement is XRibbonCalendar.DayElement)
				{
					base.CapturedElement = null;
				}
			}
		}
	}
}
