/*
 * Lays out and places the popup that shows a collapsed ribbon group's contents.
 * PreparePopupLocation finds the group through the owning group button or quick-access group
 * button. It lays the pane out with every element at Collapsed sizing. If the result is wider than
 * the screen, or the pane had zero width, and the ribbon does not restrict sizing, it retries with
 * Medium, then Small, then CollapsedGalleries, stopping at the first that fits. HandleToolTipPopup
 * moves tooltips to just below the popup.
 */
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon
{
	internal class GroupPopupForm : BasePopupForm
	{
		public GroupPopupForm(XRibbonDropDownBase ownerDropDown)
			: base(ownerDropDown)
		{
			Focusable = true;
			NoPostOnEnter = true;
		}

		protected override bool PreparePopupLocation(ref int x,
			ref int y, ref int width, ref int height, Rectangle ownerBounds)
		{
			XRibbonGroup group = null;
			XRibbonDropDownBase dd = OwnerDropDown;
			XRibbonGroupPopupPane gpp = (XRibbonGroupPopupPane)dd.DropDownPane;

			if (dd is XRibbonGroupButton)
				group = ((XRibbonGroupButton)dd).Group;
			else if (dd is XRibbonQatGroupButton)
				group = ((XRibbonQatGroupButton)dd).Group;

			IRibbonControl rc = group.RibbonItem.RibbonControl;
			ElementList elements = group.RibbonItem.GetElements(ItemListType.Items);

			Rectangle wa = Screen.FromRectangle(ownerBounds).WorkingArea;

			y = ownerBounds.Bottom;
			XStyleSet ss = rc.XStyleSet;

			gpp.Height = dd.RibbonStyle.ConstSet[StyleConst.ContentAreaHeight];
			// A zero width means no earlier layout, which triggers the Medium retry even when
			// Collapsed fits.
			bool resetWidth = gpp.Width == 0;

			// Each attempt marks the pane dirty, sets the sizing on every element and on the
			// group, resets width to -1 and lays out again before reading the measured size.
			gpp.SetDirty(true, false);
			foreach (XRibbonElement el in elements)
				el.UpdateGroupSizing(GroupSizing.Collapsed, ss);

			group.SetSizingDirect(GroupSizing.Collapsed);

			gpp.Width = -1;
			using (Graphics g = XView.CreateGraphics())
				gpp.Layout(g);

			width = gpp.Width;
			height = gpp.Height;

			// subitems have photo menu icons aligned with fixed size of the parent item
			// some subitem don't have icons at all, making popup smaller
			// as a result some icons are misaligned or they cannot align because of size friction
			// From the user stand point the group is skipped when changing style sizes
			// auto resize popup menu as a normal popup
			if ((width > wa.Width || resetWidth) && !((C1Ribbon)rc).RestrictedGroupSizing)
			{
				gpp.SetDirty(true, false);
				foreach (XRibbonElement el in elements)
					el.UpdateGroupSizing(GroupSizing.Medium, ss);
				group.SetSizingDirect(GroupSizing.Medium);
				gpp.Width = -1;

				using (Graphics g = XView.CreateGraphics())
					gpp.Layout(g);

				width = gpp.Width;
				height = gpp.Height;

				if (width > wa.Width)
				{
					// RibbonGroupPopupPane's width is Max
					gpp.SetDirty(true, false);
					foreach (XRibbonElement el in elements)
						el.UpdateGroupSizing(GroupSizing.Small, ss);
					group.SetSizingDirect(GroupSizing.Small);
					gpp.Width = -1;
					using (Graphics g = XView.CreateGraphics())
						gpp.Layout(g);
					width = gpp.Width;
					height = gpp.Height;

					if (width > wa.Width)
					{
						gpp.SetDirty(true, false);
						foreach (XRibbonElement el in elements)
							el.UpdateGroupSizing(GroupSizing.CollapsedGalleries, ss);
						group.SetSizingDirect(GroupSizing.CollapsedGalleries);
						gpp.Width = -1;
						using (Graphics g = XView.CreateGraphics())
							gpp.Layout(g);

						width = gpp.Width;
						height = gpp.Height;

						// not restricted by width
					}
				}
			}

			// Group buttons pull the popup up 2 pixels against the owner.
			if (dd is XRibbonGroupButton)
				y -= 2;

				x = dd.Rtl ? ownerBounds.Right - width : ownerBounds.X;

			if (x + width > wa.Right)
			{
				x = wa.Right - width;
			}

			// When the popup overflows the bottom, it flips above the owner without further
			// clamping.
			if (y + height > wa.Bottom)
			{
				y = ownerBounds.Top - height;
			}

			if (x < wa.Left)
			{
				x = wa.Left;
			}

			// True signals that position and size were fully computed here.
			return true;
		}

		internal override System.Windows.Forms.AccessibleRole PopupRole
		{
			get { return AccessibleRole.Pane; }
		}
		/// <summary>
		/// Balloon tooltips are left alone. Otherwise it walks up from the hit element to the
		/// nearest ribbon element and aligns x with the group label, the item's element, or the
		/// launcher less 2. Y is set just below the view. Hits with no matching target leave the
		/// location unchanged.
		/// </summary>
		protected override void HandleToolTipPopup(C1.Win.SuperTooltip.PopupEventArgs e)
		{
			if (XView.EffectiveTooltip.IsBalloon)
				return;

			Point pt = XView.PointToClient(e.Location);
			Element el = XView.HitTest(pt);
			while (el != null && !(el is IRibbonElement))
				el = el.Parent;
			if (el == null)
				return;

			if (el is XRibbonGroup)
				pt.X = XView.GetBounds(((XRibbonGroup)el).LabelElement).X;
			else
			{
				IRibbonItem ri = ((IRibbonElement)el).RibbonItem;
				if (ri is RibbonItem)
					pt.X = XView.GetBounds(((RibbonItem)ri).XRibbonElement).X;
				else if (ri is RibbonGroup)
				{
					if (((RibbonGroup)ri).HasLauncherButton)
						pt.X = XView.GetBounds(((RibbonGroup)ri).XRibbonGroup.Launcher).X - 2;
					else
						return;
				}
				else
					return;
			}

			pt.Y = XView.Bottom;
			pt.Y += 1;
			e.Location = XView.PointToScreen(pt);
		}
	}
}
