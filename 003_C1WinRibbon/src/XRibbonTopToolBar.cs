/*
 * A non-draggable toolbar shown at the top of the ribbon. It accepts drops like a toolbar, reports
 * its children to accessibility through RibbonUtil.EnumAccItems, and takes up height only when it
 * is visible and has children.
 */
using C1.Framework;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace C1.Win.Ribbon
{
    internal class XRibbonTopToolBar : XRibbonElement
    {
        internal XRibbonTopToolBar(IRibbonItem ribbonItem) : base(ribbonItem) { }

        internal override bool IsDraggable => false;

        protected override AccessibleRole AccRole => AccessibleRole.ToolBar;

        protected override string AccName => "Top Toolbar";

        protected override System.Collections.ArrayList AccChildren
        {
            get
            {
                // A new list is built on every get, so it reflects the current children.
                var list = new System.Collections.ArrayList();
                RibbonUtil.EnumAccItems(list, Children);
                return list;
            }
        }

        internal override bool CanAcceptDrop(XRibbonElement xElement)
        {
            // Draggable elements are accepted, except toolbars.
            return xElement.IsDraggable &&
                !(xElement is XRibbonToolBar);
        }

        public override Element HitTest(Point pt)
        {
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
            Style = xss[XRibbonStyles.TopToolBar];
            // Example: a visible bar with two children gets the QatItemHeight constant, while a
            // hidden or empty bar gets 0. The height is worked out only when a style set is
            // applied.
            Height = ShouldReserveSpace ? xss.RibbonStyle.ConstSet[StyleConst.QatItemHeight] : 0;
            base.ApplyStyleSet(xss);
        }

        protected override void OnStateChanged(ElementFlags oldFlags)
        {
            base.OnStateChanged(oldFlags);

            // IsHot
            if (this.IsHot ^ ((oldFlags & ElementFlags.Hot) == ElementFlags.Hot))
                OnHotChanged();
        }

        /// <summary>
        /// Used by ApplyStyleSet to decide whether the bar gets height.
        /// </summary>
        internal bool ShouldReserveSpace =>
            Visible && this.Children.Count > 0;
    }
}
