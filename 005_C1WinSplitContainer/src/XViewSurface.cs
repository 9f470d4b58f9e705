/*
 * Lays out a split container's panels as one element tree. BuildPanel turns the panel collection
 * into alternating host and separator elements, UpdateInnerSize works out each panel's size along
 * its dock direction, and LayoutChildren carves the container's inner rectangle into those sizes
 * in collection order, each docked panel taking a strip from one edge of what remains and the last
 * visible panel filling the rest. When a panel cannot get its minimum, earlier panels with room
 * above their minimum give some up through the sorted donor lists. _w, _h, those lists and each
 * panel's SizeDelta and FreeSpace are scratch state shared by UpdateInnerSize and the shrink
 * helpers during one pass.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.SplitContainer
{
    internal class XViewSurface : BasePanel
    {
		private C1SplitContainer _sc;

        /// <summary>
        /// Panels with room above their minimum height (_hSpaces) or width (_wSpaces), ordered from
        /// most to least FreeSpace; cleared on every UpdateInnerSize pass.
        /// </summary>
        private List<C1SplitterPanel> _hSpaces = new List<C1SplitterPanel>();
        private List<C1SplitterPanel> _wSpaces = new List<C1SplitterPanel>();

        /// <summary>
        /// _width and _height are the container size minus the border on both sides; _w and _h are
        /// what remains while UpdateInnerSize walks the panels.
        /// </summary>
        private int _w, _h, _width, _height;
        /// <summary>
        /// Collapsing strip width and splitter and fixed line thicknesses, read at the start of
        /// each LayoutChildren.
        /// </summary>
        private int _cw, _spThickness, _flThickness;

        internal XViewSurface(C1SplitContainer sc)
        {
            _sc = sc;
        }

        internal C1SplitContainer SplitContainter
        {
            get { return _sc; }
        }
        /// <summary>
        /// Nothing is rebuilt while the container is initializing or when layout is not dirty.
        /// </summary>
        public override void Layout(Graphics g)
        {
            if (_sc.Initializing || !IsDirty)
            {
                return;
            }
            BuildPanel();
            base.Layout(g);
        }

        /// <summary>
        /// Builds host, separator, host, separator, ending with the last visible panel's host
        /// without a separator; LayoutChildren relies on each separator following its panel's host.
        /// </summary>
        internal void BuildPanel()
        {
            Children.Clear();
            PanelCollection panels = _sc.Panels;

            int lastIndex = panels.Count - 1;
            while (lastIndex >= 0 && !panels[lastIndex].Visible) lastIndex--;

            for (int ii = 0; ii < lastIndex; ii++)
            {
                C1SplitterPanel pp = panels[ii];

                bool collapsed = false;

                // Hidden panels get a host only when collapsible, and a collapsed or fixed panel
                // gets a fixed line instead of a splitter.
                if (!pp.Visible)
                {
                    if (!pp.Collapsible)
                    {
                        continue;
                    }
                    collapsed = true;
                }

                Children.Add(pp.PanelHost);

                Element separator = null;

                switch (pp.Dock)
                {
                    case PanelDockStyle.Top:
                    case PanelDockStyle.Bottom:
                        if (!collapsed && pp.Resizable)
                        {
                            separator = new XSplitterH(pp);
                        }
                        else
                        {
                            separator = new XFixedLine(pp, false);
                        }
                        break;

                    case PanelDockStyle.Left:
                    case PanelDockStyle.Right:
                        if (!collapsed && pp.Resizable)
                        {
                            separator = new XSplitterV(pp);
                        }
                        else
                        {
                            separator = new XFixedLine(pp, true);
                        }
                        break;
                }

                Children.Add(separator);
            }

            // When every panel is hidden lastIndex is -1 and no final host is added.
            if (lastIndex >= 0)
            {
                Children.Add(panels[lastIndex].PanelHost);
            }

            // The theme is reapplied so the newly created elements get their styles.
            _sc.ReapplyTheme();
        }

        /// <summary>
        /// Styles the surface from a clone of the view panel style, then themes each host, splitter
        /// and fixed line whose panel belongs to this container.
        /// </summary>
        internal void ApplyTheme()
        {
            ScTheme theme = ScTheme.Theme;
            C1SplitContainer sc = _sc;

            RightToLeft = sc.Rtl;

            Style s = theme[ScStyles.ViewPanel].Clone();
            s.Font = sc.Font;
            s.BackColor = sc.BackColor;
			Color bdrColor = sc.BorderColor;
			// An empty BorderColor falls back to FixedLineColor.
			if (bdrColor.IsEmpty)
				bdrColor = sc.FixedLineColor;
			s.BorderColor = bdrColor;
            s.Border = new Thickness(sc.BorderWidth);
            Style = s;
            
            foreach(Element child in Children)
            {
                XPanelHost ph = child as XPanelHost;
                if (ph != null)
                {
                    if (ph.Panel.SplitContainer == sc)
                    {
                        ph.ApplyTheme(theme);
                    }
                    continue;
                }

                XSplitter splitter = child as XSplitter;
                if (splitter != null)
                {
                    if (splitter.Panel.SplitContainer == sc)
                    {
                        splitter.ApplyTheme(theme);
                    }
                    continue;
                }

                XFixedLine fl = child as XFixedLine;
                if (fl != null && fl.Panel.SplitContainer == sc)
                {
                    fl.ApplyTheme(theme);
                }
            }
        }

        protected override void LayoutChildren(Graphics g)
        {
            C1SplitContainer sc = _sc;
            _spThickness = sc.SplitterWidth;
            _flThickness = sc.FixedLineWidth;
            _cw = sc.CollapsingAreaWidth;

            int captionHeight = sc.HeaderHeight;
            int bdrWidth = sc.BorderWidth;

            // Size inside the border, e.g. 400 x 300 with BorderWidth 1 gives 398 x 298.
            _width = sc.Width - bdrWidth * 2;
            _height = sc.Height - bdrWidth * 2;

            UpdateInnerSize();

            // l, t, w, h is the still-free rectangle; each docked child takes a strip from one of
            // its edges.
            int l = bdrWidth, t = bdrWidth, w = _width, h = _height;

            ElementList children = Children;
            int lastChildIndex = children.Count - 1;

            C1SplitterPanel pp = null;
            int offset = 0;

            for (int ii = 0; ii <= lastChildIndex; ii++)
            {
                Element child = children[ii];
                Rectangle rc = new Rectangle(l, t, 0, 0);

                if (child is XPanelHost)
                {
                    pp = ((XPanelHost)child).Panel;

                    // A collapsed panel shows only a _cw-wide strip on its docking edge, clamped
                    // to what is left; its following separator is a fixed line, hence the fixed
                    // line thickness.
                    if (!pp.Visible)
                    {
                        pp.LastFullSize = 0;
                        offset = _flThickness;
                        switch (pp.EffectiveDock)
                        {
                            case PanelDockStyle.Top:
                                rc.Height = Math.Min(_cw, h);
                                rc.Width = w;
                                h -= rc.Height;
                                t += rc.Height;
                                break;
                            case PanelDockStyle.Bottom:
                                rc.Height = Math.Min(_cw, h);
                                rc.Y = t + h - rc.Height;
                                rc.Width = w;
                                h -= rc.Height;
                                break;
                            case PanelDockStyle.Left:
                                rc.Width = Math.Min(_cw, w);
                                rc.Height = h;
                                w -= rc.Width;
                                l += rc.Width;
                                break;
                            case PanelDockStyle.Right:
                                rc.Width = Math.Min(_cw, w);
                                rc.X = l + w - rc.Width;
                                rc.Height = h;
                                w -= rc.Width;
                                break;
                        }
                        child.SetBounds(g, rc);
                        continue;
                    }

                    int smallerSize = 0; // for Caption
                    int topCollapsingArea = 0;
                    int leftCollapsingArea = 0;
                    int bottomCollapsingArea = 0;
                    int rightCollapsingArea = 0;

                    // The last child is the last visible panel's host and fills what is left.
                    if (ii == lastChildIndex)
                    {
                        rc.Width = w;
                        rc.Height = h;
                    }
                    else // TopBottomDocked
                    {
                        // offset is the thickness of the following separator, used when that
                        // separator is laid out.
                        offset = pp.Resizable ? _spThickness : _flThickness;

                        switch (pp.EffectiveDock)
                        {
                            case PanelDockStyle.Top:
                                // smallerSize, the extent left in the dock direction minus the
                                // separator, becomes LastFullSize, the base XSplitterV divides by
                                // for SizeRatio; it stays 0 for the last panel.
                                smallerSize = Math.Max(h - offset, 0);
                                rc.Height = pp.InnerSize;
                                rc.Width = w;
                                h -= rc.Height;
                                t += rc.Height;
                                // A collapsible panel reserves a _cw strip on the side facing its
                                // separator, e.g. the bottom of a Top panel.
                                if (pp.Collapsible)
                                    bottomCollapsingArea = _cw;
                                break;
                            case PanelDockStyle.Bottom:
                                smallerSize = Math.Max(h - offset, 0);
                                rc.Height = pp.InnerSize;
                                rc.Y = t + h - rc.Height;
                                rc.Width = w;
                                h -= rc.Height;
                                if (pp.Collapsible)
                                    topCollapsingArea = _cw;
                                break;
                            case PanelDockStyle.Left:
                                smallerSize = Math.Max(w - offset, 0);
                                rc.Width = pp.InnerSize;
                                rc.Height = h;
                                w -= rc.Width;
                                l += rc.Width;
                                if (pp.Collapsible)
                                    rightCollapsingArea = _cw;
                                break;
                            case PanelDockStyle.Right:
                                smallerSize = Math.Max(w - offset, 0);
                                rc.Width = pp.InnerSize;
                                rc.X = l + w - rc.Width;
                                rc.Height = h;
                                w -= rc.Width;
                                if (pp.Collapsible)
                                    leftCollapsingArea = _cw;
                                break;
                        }
                    }

                    pp.LastFullSize = smallerSize;

                    // Content bounds are the host rectangle minus the collapsing strip, the border
                    // (at most half of each dimension, so sizes stay non-negative) and the caption
                    // (at most the remaining height).
                    Rectangle innerRc = rc;
                    innerRc.X += leftCollapsingArea;
                    innerRc.Width -= leftCollapsingArea + rightCollapsingArea;
                    innerRc.Y += topCollapsingArea;
                    innerRc.Height -= topCollapsingArea + bottomCollapsingArea;

                    if (pp.BorderWidth > 0)
                    {
                        int delta = Math.Min(pp.BorderWidth, innerRc.Width >> 1);
                        innerRc.X += delta;
                        innerRc.Width -= delta + delta;
                        delta = Math.Min(pp.BorderWidth, innerRc.Height >> 1);
                        innerRc.Y += delta;
                        innerRc.Height -= delta + delta;
                    }

                    if (pp.HasCaption)
                    {
                        int delta = Math.Min(captionHeight, innerRc.Height);
                        innerRc.Y += delta;
                        innerRc.Height -= delta;
                    }

                    // The panel gets the inner rectangle while its host keeps the full one.
                    pp.Bounds = innerRc;
                    child.SetBounds(g, rc);
                    continue;
                }

                // A separator with no preceding host gets an empty rectangle.
                if (pp == null)
                {
                    child.SetBounds(g, rc);
                    continue;
                }

                // A separator takes an offset-thick strip along the previous panel's edge: a
                // 100-wide Left panel in the 398 x 298 example with a 4-pixel splitter puts the
                // host at (1,1,100,298), the splitter at (101,1,4,298), leaving 294 x 298.
                switch (pp.EffectiveDock)
                {
                    case PanelDockStyle.Top:
                        rc.Height = Math.Min(offset, h);
                        rc.Width = w;
                        h -= rc.Height;
                        t += rc.Height;
                        break;
                    case PanelDockStyle.Bottom:
                        rc.Height = Math.Min(offset, h);
                        rc.Y = t + h - rc.Height;
                        rc.Width = w;
                        h -= rc.Height;
                        break;
                    case PanelDockStyle.Left:
                        rc.Width = Math.Min(offset, w);
                        rc.Height = h;
                        w -= rc.Width;
                        l += rc.Width;
                        break;
                    case PanelDockStyle.Right:
                        rc.Width = Math.Min(offset, w);
                        rc.X = l + w - rc.Width;
                        rc.Height = h;
                        w -= rc.Width;
                        break;
                }

                child.SetBounds(g, rc);
            }
        }

        /// <summary>
        /// Computes InnerSize for each visible panel before the last, in collection order, from the
        /// space left after the earlier ones; shortfalls are reclaimed from earlier panels through
        /// ShrinkPreviousH or ShrinkPreviousW, which also recompute _h or _w.
        /// </summary>
        private void UpdateInnerSize()
        {
            PanelCollection panels = _sc.Panels;
            int lastChildIndex = panels.Count - 1;

            // Trailing hidden panels and the last visible panel get InnerSize 0; LayoutChildren
            // sizes the last one from the remainder.
            while (lastChildIndex >= 0)
            {
                C1SplitterPanel pp = panels[lastChildIndex];
                pp.InnerSize = 0;
                if (pp.Visible)
                {
                    break;
                }
                lastChildIndex--;
            }

            _w = _width;
            _h = _height;
            _wSpaces.Clear();
            _hSpaces.Clear();

            for (int ii = 0; ii < lastChildIndex; ii++)
            {
                C1SplitterPanel pp = panels[ii];

                // A collapsed panel still needs its MinWidth (Top/Bottom) or MinHeight
                // (Left/Right) across the space, and its strip plus fixed line is taken from the
                // dock direction.
                if (!pp.Visible)
                {
                    pp.InnerSize = 0;
                    if (pp.Collapsible)
                    {
                        if (pp.TopBottomDocked)
                        {
                            if (_w < pp.MinWidth)
                            {
                                ShrinkPreviousW(ii, _w - pp.MinWidth);
                            }
                            _h -= _cw + _flThickness;
                        }
                        else
                        {
                            if (_h < pp.MinHeight)
                            {
                                ShrinkPreviousH(ii, _h - pp.MinHeight);
                            }
                            _w -= _cw + _flThickness;
                        }
                    }
                    continue;
                }

                // Clears any delta left from an earlier pass before this panel can become a donor.
                pp.SizeDelta = 0;

                int offset = pp.Resizable ? _spThickness : _flThickness;

                if (pp.TopBottomDocked)
                {
                    // A Top/Bottom panel spans the remaining width, so earlier Left/Right panels
                    // shrink when that width is below its MinWidth.
                    if (_w < pp.MinWidth)
                    {
                        ShrinkPreviousW(ii, _w - pp.MinWidth);
                    }
                    int value = _h - offset;
                    int delta = 0;
                    if (value > 0)
                    {
                        if (pp.KeepRelativeSize)
                        {
                            // Relative size is a percentage of the height left after the
                            // separator, e.g. SizeRatio 25 of 294 is 73.5, which Math.Round makes
                            // 74.
                            value = (int)Math.Round(pp.SizeRatio * 0.01 * value);
                        }
                        else
                        {
                            if (value < pp.HeightInt)
                            {
                                // A fixed height that does not fit keeps the available height and
                                // asks earlier panels for half the shortfall: 100 available, 161
                                // wanted gives delta -30, so at most 130.
                                delta = (value - pp.HeightInt) / 2;
                            }
                            else
                            {
                                value = pp.HeightInt;
                            }
                        }
                    }
                    if (delta < 0)
                    {
                        value += ShrinkPreviousH(ii, delta);
                    }
                    // Height above MinHeight makes this panel a donor for later ones; height below
                    // it is taken from earlier donors, and a still negative value becomes 0.
                    delta = value - pp.MinHeight;
                    if (delta > 0)
                    {
                        pp.FreeSpace = delta;
                        AppendToSpaces(_hSpaces, pp);
                    }
                    else if (delta < 0)
                    {
                        delta = ShrinkPreviousH(ii, delta);
                        value = Math.Max(value + delta, 0);
                    }
                    pp.InnerSize = value;
                    // Consumes this panel and its separator from the remaining height.
                    _h -= value + offset;
                    continue;
                }
                
                // TopBottomDocked == false

                if (_h < pp.MinHeight)
                {
                    // A Left/Right panel spans the remaining height; from here the steps mirror
                    // the Top/Bottom branch with widths.
                    ShrinkPreviousH(ii, _h - pp.MinHeight);
                }

                int left = _w - offset;
                int deltaX = 0;
                if (left > 0)
                {
                    if (pp.KeepRelativeSize)
                    {
                        left = (int)Math.Round(pp.SizeRatio * 0.01 * left);
                    }
                    else
                    {
                        if (left < pp.WidthInt)
                        {
                            deltaX = (left - pp.WidthInt) / 2;
                        }
                        else
                        {
                            left = pp.WidthInt;
                        }
                    }
                }
                if (deltaX < 0)
                {
                    left += ShrinkPreviousW(ii, deltaX);
                }
                deltaX = left - pp.MinWidth;
                if (deltaX > 0)
                {
                    pp.FreeSpace = deltaX;
                    AppendToSpaces(_wSpaces, pp);
                }
                else if (deltaX < 0)
                {
                    deltaX = ShrinkPreviousW(ii, deltaX);
                    left = Math.Max(left + deltaX, 0);
                }

                pp.InnerSize = left;
                _w -= left + offset;
            }

            // The last visible panel gets what is left, so earlier panels shrink when that is
            // below its minimum height or width.
            if (lastChildIndex >= 0)
            {
                C1SplitterPanel pp = panels[lastChildIndex];
                if (_h < pp.MinHeight)
                {
                    ShrinkPreviousH(lastChildIndex, _h - pp.MinHeight);
                }
                if (_w < pp.MinWidth)
                {
                    ShrinkPreviousW(lastChildIndex, _w - pp.MinWidth);
                }
            }
        }

        /// <summary>
        /// Total free space of a donor list.
        /// </summary>
        private static int FreeSum(List<C1SplitterPanel> spaces)
        {
            int sum = 0;
            int count = spaces.Count;

            for (int ii = 0; ii < count; ii++)
            {
                sum += spaces[ii].FreeSpace;
            }

            return sum;
        }

        /// <summary>
        /// Binary search for the insert position that keeps the list ordered from most to least
        /// FreeSpace; equal values go after existing ones, e.g. inserting 20 into 50, 20, 5 gives
        /// 50, 20, 20, 5.
        /// </summary>
        private static void AppendToSpaces(List<C1SplitterPanel> spaces, C1SplitterPanel pp)
        {
            // binary search:

            int first = 0;
            int last = spaces.Count;
            int target = pp.FreeSpace;

            while (first < last)
            {
                int middle = (first + last) >> 1;
                if (spaces[middle].FreeSpace < target)
                {
                    last = middle;
                }
                else
                {
                    first = middle + 1;
                }
            }

            spaces.Insert(first, pp);
        }

        /// <summary>
        /// Takes up to offset pixels from the donors, records each share in SizeDelta and returns
        /// the total taken, less than offset when donors run short and 0 for offset 0 or below. The
        /// smallest donor, at the end, gives all its space and leaves when that fits an equal
        /// share; otherwise all remaining donors give the share. E.g. free 50, 20, 5 and offset 40:
        /// the 5 goes whole, then 50 and 20 give 17 each and the leftover pixel comes from the 20,
        /// for 40.
        /// </summary>
        private static int UpdateSizeDeltas(List<C1SplitterPanel> spaces, int offset)
        {
            int returnValue = 0;
            int count = spaces.Count;

            while (count > 0 && offset > 0)
            {
                C1SplitterPanel pp = spaces[count - 1];
                int ds = pp.FreeSpace;
                int size = offset / count;

                if (ds <= size)
                {
                    --count;
                    pp.SizeDelta = ds;
                    pp.FreeSpace = 0;
                    returnValue += ds;
                    offset -= ds;
                    spaces.RemoveAt(count);
                }
                else
                {
                    returnValue += offset;
                    if (size > 0)
                    {
                        for (int ii = 0; ii < count; ii++)
                        {
                            pp = spaces[ii];
                            pp.SizeDelta = size;
                            pp.FreeSpace -= size;
                        }
                        offset -= size * count;
                    }

                    // The remainder is below count, so each of the last offset donors gives one
                    // more pixel and leaves the list when its free space reaches 0.
                    for (int ii = 1; ii <= offset; ii++)
                    {
                        pp = spaces[count - ii];
                        ++pp.SizeDelta;
                        if (--pp.FreeSpace == 0)
                        {
                            spaces.RemoveAt(count - ii);
                        }
                    }
                    
                    break;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Reclaims -offset pixels from earlier Top/Bottom donors; if any were reclaimed, each
        /// donor's SizeDelta is taken off its InnerSize and cleared, and _h is recomputed over the
        /// panels before currentIndex, collapsed strips included.
        /// </summary>
        private int ShrinkPreviousH(int currentIndex, int offset)
        {
            int delta = UpdateSizeDeltas(_hSpaces, -offset);

            if (delta > 0)
            {
                _h = _height;
                PanelCollection panels = _sc.Panels;

                for (int ii = 0; ii < currentIndex; ii++)
                {
                    C1SplitterPanel pp = panels[ii];

                    // Left/Right panels take no height here.
                    if (pp.LeftRightDocked)
                    {
                        continue;
                    }

                    if (!pp.Visible)
                    {
                        if (pp.Collapsible)
                        {
                            _h -= _cw + _flThickness;
                        }
                        continue;
                    }

                    int dh = pp.InnerSize;
                    if (pp.SizeDelta > 0)
                    {
                        dh -= pp.SizeDelta;
                        pp.SizeDelta = 0;
                        pp.InnerSize = dh;
                    }
                    _h -= dh + (pp.Resizable ? _spThickness : _flThickness);
                }
            }

            return delta;
        }

        /// <summary>
        /// Width counterpart of ShrinkPreviousH, using _wSpaces and skipping Top/Bottom panels.
        /// </summary>
        private int ShrinkPreviousW(int currentIndex, int offset)
        {
            int delta = UpdateSizeDeltas(_wSpaces, -offset);

            if (delta > 0)
            {
                _w = _width;
                PanelCollection panels = _sc.Panels;

                for (int ii = 0; ii < currentIndex; ii++)
                {
                    C1SplitterPanel pp = panels[ii];

                    if (pp.TopBottomDocked)
                    {
                        continue;
                    }

                    if (!pp.Visible)
                    {
                        if (pp.Collapsible)
                        {
                            _w -= _cw + _flThickness;
                        }
                        continue;
                    }

                    int dw = pp.InnerSize;
                    if (pp.SizeDelta > 0)
                    {
                        dw -= pp.SizeDelta;
                        pp.SizeDelta = 0;
                        pp.InnerSize = dw;
                    }
                    _w -= dw + (pp.Resizable ? _spThickness : _flThickness);
                }
            }

            return delta;
        }
    }
}
