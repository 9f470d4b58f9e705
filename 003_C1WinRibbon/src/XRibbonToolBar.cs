/*
 * A toolbar that can move its trailing children into a hidden list when space runs short. The
 * hidden items that allow it are offered as "more" items. Items are hidden from the end, and
 * ResetHiddenItems puts them back in their original order. The top and bottom margins are stored
 * unscaled and written scaled into the toolbar's style.
 */
using C1.Framework;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;

namespace C1.Win.Ribbon
{
    internal class XRibbonToolBar : XRibbonElement
    {
        /// <summary>
        /// Kept in display order because both hide methods insert at index 0. With children A, B,
        /// C, calling HideLastItem twice leaves A and hidden [B, C]. ResetHiddenItems then appends
        /// these to give A, B, C.
        /// </summary>
        private List<XRibbonElement> _hiddenElements;

        internal XRibbonToolBar(IRibbonItem ribbonItem)
            : base(ribbonItem)
        {
            ShowInMore = true;
            _hiddenElements = new List<XRibbonElement>();
        }

        protected override AccessibleRole AccRole => AccessibleRole.ToolBar;

        internal IEnumerable<XRibbonElement> GetMoreItems()
        {
            // Only hidden items whose AllowShowInMore and ShowInMore are both true are returned.
            return _hiddenElements.Where(x => x.AllowShowInMore && x.ShowInMore);
        }

        internal void HideAllItems()
        {
            // The current children go in front of any items already hidden, which keeps the whole
            // list in order.
            _hiddenElements.InsertRange(0, Children.Cast<XRibbonElement>());
            Children.Clear();
        }

        internal void HideLastItem()
        {
            // Nothing happens when the last child is not an XRibbonElement.
            var xItem = Children.Last as XRibbonElement;
            if (xItem != null)
            {
                this.Children.Remove(xItem);
                _hiddenElements.Insert(0, xItem);
            }
        }

        internal void ResetHiddenItems()
        {
            if (_hiddenElements.Count > 0)
            {
                this.Children.AddRange(_hiddenElements);
                _hiddenElements.Clear();
            }
        }

        /// <summary>
        /// Stored in unscaled units and passed through Util.Scale when written into Style.Margins.
        /// If Style is still null, the value is only stored, and ApplyStyleSet picks it up later.
        /// The same rules apply to MarginBottom.
        /// </summary>
        private int _marginTop = 5;
        internal int MarginTop
        {
            get { return _marginTop; }
            set
            {
                _marginTop = value;
                if (Style != null)
                {
                    Thickness old = Style.Margins;
                    // Left and right are kept, and both vertical margins are rebuilt from the
                    // stored fields before the layout is updated.
                    Style.Margins = new Thickness(old.Left, Util.Scale(_marginTop), old.Right, Util.Scale(_marginBottom));
                    UpdateControlLayout();
                }
            }
        }

        private int _marginBottom = 3;
        internal int MarginBottom
        {
            get { return _marginBottom; }
            set
            {
                _marginBottom = value;
                if (Style != null)
                {
                    Thickness old = Style.Margins;
                    Style.Margins = new Thickness(old.Left, Util.Scale(_marginTop), old.Right, Util.Scale(_marginBottom));
                    UpdateControlLayout();
                }
            }
        }

        internal override bool AllowShowInMore
        {
            get { return true; }
        }

        internal override bool CanAcceptDrop(XRibbonElement xElement)
        {
            // Any draggable element is accepted except another toolbar, so toolbars cannot be
            // nested.
            return xElement.IsDraggable && !(xElement is XRibbonToolBar);
        }

        public override Element HitTest(Point pt)
        {
            // Same design-time hit test as the toggle group: children are tested last to first in
            // local coordinates, and a miss returns null.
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
            // Margins are written to the result of Clone() rather than to the entry in xss.
            Style = xss[XCommonStyles.ToolBar].Clone();
            // In the simplified view, the style's own margins are kept. Otherwise left and right
            // are zeroed, and top and bottom come from the stored values.
            if (!IsHostedInSimplifiedView)
                Style.Margins = new Thickness(0, Util.Scale(_marginTop), 0, Util.Scale(_marginBottom));
            base.ApplyStyleSet(xss);
        }

        protected override void OnStateChanged(ElementFlags oldFlags)
        {
            base.OnStateChanged(oldFlags);

            // IsHot
            if (this.IsHot ^ ((oldFlags & ElementFlags.Hot) == ElementFlags.Hot))
                OnHotChanged();
        }
    }
}
