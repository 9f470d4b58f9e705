using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using C1.Framework;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// XRibbonQat.
	/// </summary>
	internal class XRibbonQat : XRibbonElement
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="ribbonItem">Owner.</param>
		internal XRibbonQat(IRibbonItem ribbonItem)
			: base(ribbonItem)
		{
			// The toolbar starts hidden until something makes it visible.
			Visible = false;
		}

		internal override bool IsDraggable
		{
			get { return false; }
		}

		#region Accessibility

		/// <summary>
		/// Gets accessible role.
		/// </summary>
		protected override AccessibleRole AccRole
		{
			get { return AccessibleRole.ToolBar; }
		}

		/// <summary>
		/// Gets accessible name.
		/// </summary>
		protected override string AccName
		{
			get { return "Quick Access Toolbar"; }
		}

		/// <summary>
		/// Gets accessible children.
		/// </summary>
		protected override ArrayList AccChildren
		{
			get
			{
				ArrayList children = new ArrayList();
				RibbonUtil.EnumAccItems(children, Children);
				return children;
			}
		}

		#endregion
		#region Internal methods

		internal bool BelowRibbon
		{
			get;
			set;
		}

		/// <summary>
		/// Sets BelowRibbon.
		/// </summary>
		/// <param name="value">The value.</param>
		internal void SetBelowRibbon(bool value)
		{
			if (BelowRibbon != value)
			{
				// While the owner is still initializing, only the flag is stored; the layout and
				// events below are skipped.
				if (RibbonItem.Initializing)
				{
					BelowRibbon = value;
					return;
				}
				XRibbon xRibbon = XRibbon;
				// The chevron is hidden before the position flips, and the layout is refreshed
				// only if the toolbar is shown.
				xRibbon.HideShevron();
				BelowRibbon = value;

				if (xRibbon.QatVisible)
				{
					xRibbon.QatPositionChanged(false, false);
				}

				// Listeners are notified after the new position and layout are already in place.
				RaisePositionChanged();
			}
		}

		/// <summary>
		/// Switches to show small images if any of its childists require large images.
		/// </summary>
		internal void SwitchToSmallIcons()
		{
			if (Visible)
			{
				foreach (var child in Children)
				{
					var xChild = child as XRibbonElement;
					if (xChild != null)
					{
						xChild.SwitchToSmallImage();
					}
				}
			}
		}

		/// <summary>
		/// Gets whether accept drop or not.
		/// </summary>
		/// <param name="xElement">The element of the drag to drop.</param>
		/// <returns>return true if accept drop.</returns>
		internal override bool CanAcceptDrop(XRibbonElement xElement)
		{
			return false;
		}

		/// <summary>
		/// HitTest.
		/// </summary>
		/// <param name="pt">Point.</param>
		/// <returns>Hit element.</returns>
		public override Element HitTest(Point pt)
		{
			// Outside design mode the normal hit testing of the base class applies.
			if (!IsDesignMode())
			{
				return base.HitTest(pt);
			}
			if (!Visible)
			{
				return null;
			}

			// Converts the point into this element's own coordinates before testing children.
			pt.Offset(-Bounds.X, -Bounds.Y);
			// Children are tested last first, so the topmost child wins when they overlap;
			// non-ribbon children are skipped.
			for (int i = Children.Count - 1; i >= 0; i--)
			{
				Element child = Children[i];
				if (child is XRibbonElement)
				{
					Element e = child.HitTest(pt);
					if (e != null)
					{
						return e;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Applies StyleSet.
		/// </summary>
		/// <param name="xss">StyleSet.</param>
		internal override void ApplyStyleSet(XStyleSet xss)
		{
			var rs = xss.RibbonStyle;
			var xRibbon = XRibbon;
			Height = rs.ConstSet[StyleConst.QatItemHeight];

			// Above the ribbon the toolbar shares the caption row, so the left and right spacer
			// cells are sized here.
			if (!BelowRibbon)
			{
				Style = xss[XQatStyles.QatOuter];
				Style lrStyle = xss[XQatStyles.QatLeftRightCell];
				Size cellSize = new Size(rs.ConstSet[StyleConst.QatIndent], -1);
				RowPanel rpRightCell = xRibbon.RightQatCell;
				rpRightCell.Size = cellSize;
				rpRightCell.Style = lrStyle;

				RowPanel rpLeftCell = xRibbon.LeftQatCell;
				if (xRibbon.TopAppMenuMode)
				{
					// Top application menu mode halves the left indent, for example 20 becomes 10.
					cellSize.Width /= 2;
				}
				// Without the top application menu or a visible form icon there is nothing to
				// separate, so the left cell is hidden.
				if (!xRibbon.TopAppMenuMode && !xRibbon.FormIconArea.Visible)
				{
					rpLeftCell.Visible = false;
				}
				else
				{
					rpLeftCell.Size = cellSize;
					rpLeftCell.Visible = true;
					rpLeftCell.Style = lrStyle;
				}
			}
			else
			{
				Style = xss[XQatStyles.BottomQat];
			}
			// The base call runs after Style and Height are set so it sees the final values.
			base.ApplyStyleSet(xss);
		}

		/// <summary>
		/// Occurs when the control's state changes.
		/// </summary>
		/// <param name="oldFlags">Old flags.</param>
		protected override void OnStateChanged(ElementFlags oldFlags)
		{
			base.OnStateChanged(oldFlags);

			bool hotChanged = (IsHot && ((oldFlags & ElementFlags.Hot) != ElementFlags.Hot)) || (!IsHot && ((oldFlags & ElementFlags.Hot) == ElementFlags.Hot));
			if (hotChanged)
			{
				OnHotChanged();
			}
		}

		/// <summary>
		/// Raises the RibbonQat.PositionChanged event.
		/// </summary>
		internal void RaisePositionChanged()
		{
			var qat = RibbonItem as RibbonQat;
			if (qat != null)
			{
				qat.RaisePositionChanged();
			}
		}
		#endregion
	}
}
