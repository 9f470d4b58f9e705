/*
 * Sizes and styles a ribbon separator according to the kind of container hosting it. ApplyStyleSet
 * tests the host kinds in a fixed order, and the first match sets the style and size and returns.
 * SetHiddenMode changes a flag that narrows or swaps the style, then reapplies the theme. The
 * mouse handlers fire action events only when the element is enabled and hot, and they route right
 * clicks through the prepare and perform steps.
 */
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// XRibbonSeparator.
	/// </summary>
	internal class XRibbonSeparator : XRibbonElement
	{
		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="ribbonItem">RibbonSeparator.</param>
		internal XRibbonSeparator(IRibbonItem ribbonItem)
			: base(ribbonItem)
		{
			// Starts out not hit-testable; ApplyStyleSet turns hit testing on only for group, QAT,
			// top/bottom bar and tool config bar hosts.
			HitTestable = false;
		}

		internal override bool CanBeAddedToQat
		{
			get { return true; }
		}
		#endregion

		#region Accessibility

		/// <summary>
		/// Gets accessible role.
		/// </summary>
		protected override AccessibleRole AccRole
		{
			get { return AccessibleRole.Separator; }
		}
		#endregion

		#region Internal methods

		private bool _hiddenMode;

		/// <summary>
		/// Sets the HiddenMode.
		/// </summary>
		/// <param name="value">The value.</param>
		internal void SetHiddenMode(bool value)
		{
			// Only an actual change triggers ReapplyTheme, so setting the same value again does
			// not restyle.
			if (_hiddenMode != value)
			{
				_hiddenMode = value;
				ReapplyTheme();
			}
		}

		/// <summary>
		/// Applies StyleSet.
		/// </summary>
		/// <param name="xss">StyleSet.</param>
		internal override void ApplyStyleSet(XStyleSet xss)
		{
			RibbonStyle rs = xss.RibbonStyle;
			Style style;
			Size size = new Size();
			// Checked first, so it wins over any later host test that might also match.
			if (IsHostedInMoreSimplifiedPanel)
			{
				if (IsMenuItem)
				{
					// Drops any menu-item content left from an earlier menu host before switching
					// to the plain separator style.
					Children.Clear();
					IsMenuItem = false;
				}
				Style = xss[XGroupStyles.HiddenItemSeparator];
				Height = 1;
				return;
			}
			if (IsHostedInGroup)
			{
				RibbonGroup parentGroup = RibbonItem.Owner as RibbonGroup;
				// Spans the parent group's content height, falling back to LargeItemHeight when
				// the owner is not a RibbonGroup.
				size.Height = parentGroup != null ? parentGroup.XRibbonGroup.ContentAreaHeight : rs.ConstSet[StyleConst.LargeItemHeight];
				if (!_hiddenMode && !IsHostedInSimplifiedView)
				{
					style = xss[XGroupStyles.GroupItemSeparator];
					// InflateWidth adds the style's own horizontal extent to the constant
					// separator width.
					size.Width = style.InflateWidth(rs.ConstSet[StyleConst.ItemSeparatorWidth]);
				}
				else
				{
					// In hidden mode or simplified view, a 1-pixel hidden-style separator replaces
					// the visible one.
					style = xss[XGroupStyles.HiddenItemSeparator];
					size.Width = 1;
				}
				Style = style;
				Size = size;
				HitTestable = true;
				return;
			}
			if (IsHostedInListItem)
			{
				Style = xss[XAppMenuStyles.ListItemSeparator];
				Height = Style.InflateHeight(1);
				return;
			}
			if (IsHostedInQAT || IsHostedInTopBottomBar)
			{
				style = xss[XQatStyles.Separator];
				Style = style;
				// Hidden mode collapses the width to 0 but keeps the separator in the layout at
				// full item height.
				size.Width = _hiddenMode ? 0 : style.InflateWidth(rs.ConstSet[StyleConst.ItemSeparatorWidth]);
				size.Height = rs.ConstSet[StyleConst.QatItemHeight];
				Size = size;
				HitTestable = true;
				return;
			}
			if (IsHostedInToolConfigBar)
			{
				style = xss[XCommonStyles.ToolBarSeparator];
				Style = style;
				size.Width = _hiddenMode ? 0 : style.InflateWidth(rs.ConstSet[StyleConst.ItemSeparatorWidth]);
				size.Height = rs.ConstSet[StyleConst.SmallItemHeight];
				Size = size;
				HitTestable = true;
				return;
			}
			if (IsHostedInStatusBar)
			{
				style = xss[XStatusBarStyles.ItemSeparator];
				Style = style;
				// Unlike the bar hosts above, this branch leaves HitTestable unchanged.
				size.Width = _hiddenMode ? 0 : style.InflateWidth(rs.ConstSet[StyleConst.StatusBarSeparatorWidth]);
				size.Height = rs.ConstSet[StyleConst.StatusBarHeight];
				Size = size;
				return;
			}
			if (IsHostedInAppMenu)
			{
				Style = xss[XAppMenuStyles.AppMenuItemSeparator];
				Height = 1;
				return;
			}
			if (IsHostedInBackstageView)
			{
				Style = xss[XBackStageViewStyles.ItemSeparator];
				Height = 1;
				return;
			}
			if (IsHostedInAppSubMenu)
			{
				Style = xss[XMenuStyles.LargeItemSeparator];
				Height = 3;
				return;
			}
			// If no host check matches, nothing is applied and the earlier style and size remain.
			if (IsHostedInMenu)
			{
				// If child panel has items, clear it.
				if (IsMenuItem)
				{
					Children.Clear();
					IsMenuItem = false;
				}
				if (IsBesideColorPickerItem)
				{
					style = xss[XDropDownStyles.PanelSeparator];
				}
				else
				{
					style = xss[XMenuStyles.ItemSeparator];
				}
				Style = style;
				Height = 3;
				return;
			}
		}

		#endregion

		/// <summary>
		/// Occurs when the control's state changes.
		/// </summary>
		/// <param name="oldFlags">Old flags.</param>
		protected override void OnStateChanged(ElementFlags oldFlags)
		{
			base.OnStateChanged(oldFlags);

			// True when the Hot bit in oldFlags differs from IsHot, for example oldFlags without
			// Hot while IsHot is now true.
			bool hotChanged = (IsHot && ((oldFlags & ElementFlags.Hot) != ElementFlags.Hot)) || (!IsHot && ((oldFlags & ElementFlags.Hot) == ElementFlags.Hot));
			if (hotChanged)
			{
				OnHotChanged();
			}
		}
		#region Mouse Events

		/// <summary>
		/// Occurs when the mouse pointer is over the element and a mouse button is pressed.
		/// </summary>
		/// <param name="e">Details about the event.</param>
		public override void OnMouseDown(MouseEventArgs e)
		{
			if (IsEnabled && IsHot)
			{
				base.OnMouseDown(e); // Fire action events.
			}

			// Runs whether or not the element is enabled or hot.
			if (e.Button == MouseButtons.Right)
			{
				PrepareRightClick(e);
			}
		}

		/// <summary>
		/// Occurs when the mouse pointer is over the element and a mouse button is released.
		/// </summary>
		/// <param name="e">Details about the event.</param>
		public override void OnMouseUp(MouseEventArgs e)
		{
			if (!IsEnabled)
			{
				// A disabled separator passes the hot state on to its nearest enabled ancestor
				// instead.
				Element parent = RibbonUtil.FindEnabledParent(this);
				if (parent != null)
				{
					parent.IsHot = true;
				}
			}
			else if (!IsHot)
			{
				// The first mouse-up on a non-hot element only makes it hot; action events fire
				// only once it is already hot.
				IsHot = true;
			}
			else
			{
				base.OnMouseUp(e); // Fire action events.
			}

			if (e.Button == MouseButtons.Right)
			{
				PerformRightClick(e);
			}
		}
		#endregion
	}
}
