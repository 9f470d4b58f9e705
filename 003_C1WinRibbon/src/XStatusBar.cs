/*
 * Lays out a status bar as a dock panel. A left pane area fills the remaining space, and an area
 * separator, a right pane area and a sizing-grip area holding an XSizingGrip are docked on the
 * right. Styles come from a lazily created XStyleSet that is refreshed whenever the owner flags
 * it. ApplyStyleSet pushes styles and constant sizes to each area and its ribbon children. Layout
 * first un-hides auto-hidden items, measures them, then auto-hides items from the end of an
 * overflowing pane, and lays out again if anything changed.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using C1.Framework;


namespace C1.Win.Ribbon
{
    /// <summary>
    /// The main status bar object
    /// </summary>
    internal class XStatusBar : DockPanel
    {
        // ** fields
        private C1StatusBar     _statusBar;
        /// <summary>
        /// Created on first access to the XStyleSet property and then reused.
        /// </summary>
        private XStyleSet       _xStyleSet;

        // panel objects.
        private RowPanel        _leftPaneArea;
        private RowPanel        _areaSeparator;
        private RowPanel        _rightPaneArea;
        private RowPanel        _sizingGripArea;
        private XSizingGrip     _sizingGrip;

        /// <summary>
        /// Re-entrancy guard: nested Layout calls made while the auto-hide pass runs only do the
        /// base layout.
        /// </summary>
        private bool            _inLayout;

        // ** ctor.
        internal XStatusBar(C1StatusBar statusBar)
        {
            _statusBar = statusBar;

            // create panels.
            _leftPaneArea       = new RowPanel();
            _areaSeparator       = new RowPanel();
            _rightPaneArea       = new RowPanel();
            _sizingGripArea      = new RowPanel();
            _sizingGrip         = new XSizingGrip();

            _sizingGripArea.Children.Add(_sizingGrip);

            // build element tree.
            base.AddChild(_sizingGripArea, DockStyle.Right);
            base.AddChild(_rightPaneArea, DockStyle.Right);
            base.AddChild(_areaSeparator, DockStyle.Right);
            base.AddChild(_leftPaneArea, DockStyle.Fill);
        }

        internal Element LeftPaneArea
        {
            get { return _leftPaneArea; }
        }

        internal Element RightPaneArea
        {
            get { return _rightPaneArea; }
        }

        /// <summary>
        /// Creates the style set on first use and refreshes it at most once per
        /// StyleSetNeedsRefresh flag, clearing the flag afterward.
        /// </summary>
        internal XStyleSet XStyleSet
        {
            get
            {
                if (_xStyleSet == null)
                {
                    _xStyleSet = new XStyleSet(_statusBar);
                }
                if (_statusBar.StyleSetNeedsRefresh)
                {
                    _xStyleSet.Refresh();
                    _statusBar.StyleSetNeedsRefresh = false;
                }
                return _xStyleSet;
            }
        }

        /// <summary>
        /// The width of the status bar without the sizing grip and the area separator.
        /// </summary>
        internal int MaxViewAreaWidth
        {
            // Example: bar width 800, visible grip area 20, separator 5 gives 775; with the grip
            // hidden it gives 795.
            get
            {
                int len = _statusBar.Width;
                if (_sizingGripArea.Visible) len -= _sizingGripArea.Width;
                len -= _areaSeparator.Width;
                return len;
            }
        }

        internal bool SizingGripVisible
        {
            get { return _sizingGripArea.Visible; }
        }

        internal XSizingGrip SizingGrip
        {
            get { return _sizingGrip; }
        }

        // ** methods

        internal ArrayList GetAccChildren()
        {
            // Accessible children in visual order: left items, right items, then the grip when its
            // area is visible.
            ArrayList result = new ArrayList();

            // left pane children.
            RibbonUtil.EnumAccItems(result, _leftPaneArea.Children);

            // right pane children.
            RibbonUtil.EnumAccItems(result, _rightPaneArea.Children);

            // sizing grip
            if (_sizingGripArea.Visible)
            {
                result.Add(_sizingGrip);
            }

            return result;
        }

        /// <summary>
        /// If the form is not __resizable__, then the sizing grip must be hide,
        /// since MS Windows does not provide programattic way to resize the form.
        /// </summary>
        internal void UpdateSizingGripVisibility()
        {
            // extender property: StatusBar.SizingGrip
            if (!_statusBar.SizingGrip)
            {
                // When the owner's SizingGrip option is off, the grip is hidden regardless of the
                // form.
                _sizingGripArea.Visible = false;
                return;
            }

            Form topLevel = _statusBar.FindForm();

            // Shown when there is no form yet, or when the form is not maximized and has a sizable
            // border.
            _sizingGripArea.Visible = (topLevel == null) ||
                                      (!Util.IsFormMaximized(topLevel) && (topLevel.FormBorderStyle == FormBorderStyle.Sizable || topLevel.FormBorderStyle == FormBorderStyle.SizableToolWindow));
        }

        internal void ApplyTheme()
        {
            ApplyStyleSet(this.XStyleSet);
        }

        internal void ApplyStyleSet(XStyleSet xss)
        {
            RibbonStyle style = _statusBar.RibbonStyle;

            this.Style = xss[XStatusBarStyles.StatusBar];

            // left pane area
            _leftPaneArea.Height = style.ConstSet[StyleConst.StatusBarHeight];
            _leftPaneArea.Style = xss[XStatusBarStyles.NotificationsArea];

            // area separator
            _areaSeparator.Width = style.ConstSet[StyleConst.StatusBarAreaSeparatorWidth];
            _areaSeparator.Style = xss[XStatusBarStyles.AreaSeparator];

            // right pane area.
            _rightPaneArea.Height = style.ConstSet[StyleConst.StatusBarHeight];
            _rightPaneArea.Style = xss[XStatusBarStyles.ViewControlsArea];

            // sizing grip
            _sizingGrip.Style = xss[XStatusBarStyles.SizingGrip];
            _sizingGrip.Size = new Size(-1, -1);
            _sizingGripArea.Width = style.ConstSet[StyleConst.SizingGripAreaWidth];
            _sizingGripArea.Style = xss[XStatusBarStyles.SizingGripArea];

            foreach (Element elem in _leftPaneArea.Children)
            {
                if (elem is XRibbonElement) (elem as XRibbonElement).ApplyStyleSet(xss);
            }

            foreach (Element elem in _rightPaneArea.Children)
            {
                if (elem is XRibbonElement) (elem as XRibbonElement).ApplyStyleSet(xss);
            }
        }

        public override void Layout(Graphics g)
        {
            if (_inLayout)
            {
                base.Layout(g);
            }
            else
            {
                _inLayout = true;

                // Autoresize width
                bool adjustmentNeeded = false;
                ElementList leftPaneChildren = this.LeftPaneArea.Children;
                ElementList rightPaneChildren = this.RightPaneArea.Children;

                foreach (XRibbonElement item in leftPaneChildren)
                {
                    // Every item starts un-hidden so widths can be measured at full size; any
                    // state change marks the layout for another pass.
                    adjustmentNeeded |= item.DisableAutoHidden();
                }
                foreach (XRibbonElement xe in rightPaneChildren)
                {
                    adjustmentNeeded |= xe.DisableAutoHidden();
                }
                base.Layout(g);

                int lpcount = 0;
                int rpcount = 0;

                // Hidden items contribute zero width to the pane totals.
                int[] lpwidth = new int[leftPaneChildren.Count];

                for (int i = 0; i < leftPaneChildren.Count; i++)
                {
                    XRibbonElement el = (XRibbonElement)leftPaneChildren[i];
                    lpwidth[i] = (el.Visible) ? el.Width : 0;
                    lpcount += lpwidth[i];
                }

                int[] rpwidth = new int[rightPaneChildren.Count];

                for (int i = 0; i < rightPaneChildren.Count; i++)
                {
                    XRibbonElement el = (XRibbonElement)rightPaneChildren[i];
                    rpwidth[i] = (el.Visible) ? el.Width : 0;
                    rpcount += rpwidth[i];
                }

                int rpArea = RightPaneArea.Width;

                // Right-pane overflow hides items from the last one backward until the total fits.
                // If the right area is auto-width or narrower than the owner's RightPaneWidth, all
                // left items are auto-hidden as well.
                if (rpcount > rpArea)
                {
                    for (int i = rightPaneChildren.Count - 1; i >= 0 && rpcount > rpArea; i--)
                    {
                        adjustmentNeeded |= ((XRibbonElement)rightPaneChildren[i]).EnableAutoHidden();
                        rpcount -= rpwidth[i];
                    }

                    if (RightPaneArea.AutoWidth || RightPaneArea.Width < _statusBar.RightPaneWidth)
                    {
                        foreach (XRibbonElement item in leftPaneChildren)
                        {
                            adjustmentNeeded |= item.EnableAutoHidden();
                        }
                    }
                }
                else
                {
                    int lpArea = LeftPaneArea.Width;
                    // Left-pane overflow hides items from the last one backward. A label is
                    // shortened instead of hidden once the remaining width leaves at least
                    // Util.Scale(30) free. Example at scale 1: area 300, widths 100, 120, 150
                    // (total 370). Removing the last item leaves 220, which is ≤ 270, so if it is
                    // a label it gets 300 − 220 − 6 = 74 px, and the loop stops.
                    if (lpcount > lpArea)
                    {
                        //we will not hide labels without text
                        for (int i = leftPaneChildren.Count - 1; i >= 0 && lpcount > lpArea; i--)
                        {
                            XRibbonElement el = (XRibbonElement)leftPaneChildren[i];
                            lpcount -= lpwidth[i];
                            if ((el is XRibbonLabel) && (lpcount <= lpArea - Util.Scale(30)))
                            {
                                ((XRibbonLabel)el).TextElement.SbAvailableSpace = lpArea - lpcount - Util.Scale(6);
                                adjustmentNeeded = true;
                            }
                            else
                            {
                                adjustmentNeeded |= el.EnableAutoHidden();
                            }
                        }
                    }
                }

                // The separator width is restored from the style constant, then the bar is laid
                // out, marked dirty up and down the tree, and laid out again so that the new
                // visibility and widths take effect.
                if (adjustmentNeeded)
                {
                    _areaSeparator.Width = _statusBar.RibbonStyle.ConstSet[StyleConst.StatusBarAreaSeparatorWidth];

                    base.Layout(g);
                    base.SetDirty(inChildren:true, inParents:true);
                    base.Layout(g);
                }

                _inLayout = false;
            }
        }
    }
}
