/*
 * Groups toggle buttons. It accepts only toggle buttons as drops, in design mode hit-tests its
 * children directly, takes its style from where it is hosted, and raises OnHotChanged when its hot
 * flag changes.
 */
using C1.Framework;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.Ribbon
{
    internal class XRibbonToggleGroup : XRibbonElement
    {
        internal XRibbonToggleGroup(IRibbonItem ribbonItem)
            : base(ribbonItem)
        {
            this.AllowAllButtonsUp = true;
        }

        internal bool AllowAllButtonsUp { get; set; }

        protected override AccessibleRole AccRole => AccessibleRole.Grouping;

        internal override bool CanAcceptDrop(XRibbonElement xElement)
        {
            return xElement is XRibbonToggleButton;
        }

        public override Element HitTest(Point pt)
        {
            // At design time the point is moved into the group's coordinates. Children are tested
            // from last to first, and non-XRibbonElement children are skipped. A point that hits
            // no child returns null, not the group itself.
            if (!IsDesignMode())
                return base.HitTest(pt);

            if (!base.Visible)
                return null;

            pt.Offset(-Bounds.X, -Bounds.Y);
            for (int i = this.Children.Count - 1; i >= 0; --i)
            {
                Element element = this.Children[i];

                if (element is XRibbonElement)
                {
                    Element retval = element.HitTest(pt);
                    if (retval != null)
                        return retval;
                }
            }
            return null;
        }

        internal override void ApplyStyleSet(XStyleSet xss)
        {
            base.ApplyStyleSet(xss);

            // In a menu or application menu, the buttons are laid out vertically with the
            // drop-down toggle group style.
            if (IsHostedInMenu || IsHostedInAppMenu)
            {
                this.Orientation = Orientation.Vertical;
                this.Style = xss[XCommonStyles.DropDownToggleGroup];
            }
            else if (IsHostedInToolBar || IsHostedInOuterBar)
            {
                this.Style = xss[XCommonStyles.SpreadContents];
            }
        }

        protected override void OnStateChanged(ElementFlags oldFlags)
        {
            // After the base update, the XOR detects a flip of the hot flag and raises the
            // notification only on a real change.
            base.OnStateChanged(oldFlags);

            // IsHot
            if (this.IsHot ^ ((oldFlags & ElementFlags.Hot) == ElementFlags.Hot))
                OnHotChanged();
        }
    }
}
