/*
 * A ribbon element that acts as the configuration toolbar. It reports itself to accessibility as a
 * toolbar and can never be dragged itself. It accepts drops only of draggable elements that are
 * not XRibbonToolBar. In design mode it hit-tests its own children instead of using the base
 * logic.
 */
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon
{
	internal class XRibbonConfigToolBar : XRibbonElement
	{
        internal XRibbonConfigToolBar(IRibbonItem ribbonItem)
            : base(ribbonItem)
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
			get { return "Configuration Toolbar"; }
		}

		protected override ArrayList AccChildren
		{
			get
			{
				ArrayList list = new ArrayList();

                RibbonUtil.EnumAccItems(list, Children);

				return list;
			}
		}

		internal override bool CanAcceptDrop(XRibbonElement xElement)
		{
			return xElement.IsDraggable && !(xElement is XRibbonToolBar);
		}

		public override Element HitTest(Point pt)
		{
			if (!IsDesignMode())
			{
				return base.HitTest(pt);
			}

			if (!Visible)
			{
				return null;
			}

			// Children are tested with a point relative to this element. Going from the last child
			// to the first means later children win where two overlap.
			pt.Offset(-Bounds.X, -Bounds.Y);

			for (int i = Children.Count - 1; i >= 0; i--)
			{
				Element child = Children[i];

				XRibbonElement xChild = child as XRibbonElement;

				if (xChild != null)
				{
					Element hitElement = xChild.HitTest(pt);
					if (hitElement != null)
					{
						return hitElement;
					}
				}
			}

			return null;
		}

	    internal override void ApplyStyleSet(XStyleSet xss)
	    {
	        Height = xss.RibbonStyle.ConstSet[StyleConst.TabAreaHeight];
	        Style = xss[XRibbonStyles.ConfigToolBar];

	        base.ApplyStyleSet(xss);
	    }

	    protected override void OnStateChanged(ElementFlags oldFlags)
		{
			base.OnStateChanged(oldFlags);

			// XOR is true only when the hot state flipped, from hot to not hot or the reverse.
			if (((oldFlags & ElementFlags.HotHitTest) != 0) ^ IsHot)
			{
				OnHotChanged();
			}
		}
	}
}
