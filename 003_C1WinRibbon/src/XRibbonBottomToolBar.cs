/*
 * Provides the ribbon's bottom toolbar. It reports itself as a toolbar for accessibility and
 * exposes its items as accessible children. It accepts any draggable element except a toolbar. Its
 * height is the QAT item height while it is visible and has children, and zero otherwise.
 */
namespace C1.Win.Ribbon
{
	using System.Collections;
	using System.Drawing;
	using System.Windows.Forms;
	using C1.Framework;

	internal class XRibbonBottomToolBar : XRibbonElement
	{
		internal XRibbonBottomToolBar(IRibbonItem ribbonItem) : base(ribbonItem)
		{
		}

		internal override bool IsDraggable
		{
			get { return false; }
		}

		protected override AccessibleRole AccRole
		{
			get { return AccessibleRole.ToolBar; }
		}

		protected override string AccName
		{
			get { return "Bottom Toolbar"; }
		}

		protected override ArrayList AccChildren
		{
			get
			{
				ArrayList list = new ArrayList();
				RibbonUtil.EnumAccItems(list, this.Children);
				return list;
			}
		}

		internal override bool CanAcceptDrop(XRibbonElement xElement)
		{
			// Nested toolbars are refused even when draggable.
			return xElement.IsDraggable && !(xElement is XRibbonToolBar);
		}

		public override C1.Framework.Element HitTest(Point pt)
		{
			 // for designer:
			if (!IsDesignMode())
			{
				return base.HitTest(pt);
			}
			// Design-mode hit testing reaches only XRibbonElement children and never returns the
			// toolbar itself.
			if (!this.Visible)
				return null;
			// Moves the point into this element's coordinates before asking the children.
			pt.Offset(-this.Bounds.X, -this.Bounds.Y);
			// Children are checked from last to first, so when children overlap the later one
			// wins.
			for (int i = this.Children.Count - 1; i >= 0; i--)
			{
				Element elt = this.Children[i];
				if (elt as XRibbonElement != null)
				{
					Element xchild = elt.HitTest(pt);
					if (xchild != null)
						return xchild;
				}
			}
			return null;
		}

		internal override void ApplyStyleSet(XStyleSet xss)
		{
			this.Style = xss[XRibbonStyles.BottomToolBar];
			// The height must be set before the base style pass; an empty or hidden toolbar takes
			// zero height.
			this.Height = ShouldReserveSpace ? xss.RibbonStyle.ConstSet[StyleConst.QatItemHeight] : 0;
			base.ApplyStyleSet(xss);
		}

		protected override void OnStateChanged(ElementFlags oldFlags)
		{
			base.OnStateChanged(oldFlags);
			// The XOR is true only when the hot flag flipped between the old and new state.
			if (this.IsHot ^ (((int)oldFlags & (int)ElementFlags.Hot) == (int)ElementFlags.Hot))
			{
				this.OnHotChanged();
			}
		}

		internal bool ShouldReserveSpace
		{
			get { return this.Visible && this.Children.Count > 0; }
		}
	}
}
