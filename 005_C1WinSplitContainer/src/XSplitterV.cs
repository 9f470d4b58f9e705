/*
 * Resizes a left- or right-docked panel by dragging the vertical bar. This is the same flow as the
 * horizontal splitter with the X axis and widths in place of heights. PrepareResizeMode bounds the
 * width and snapshots the widths of the following panels. StartResizeMode records the press and
 * the feedback offset. UpdatePos raises SplitterMoving on each move and either resizes live or
 * moves the feedback window. StopResizeMode applies the final width and rebalances the following
 * panels. The snapshot lives only from a successful PrepareResizeMode until StopResizeMode clears
 * it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Util.Win;
using System.ComponentModel;

namespace C1.Win.SplitContainer
{
    internal class XSplitterV : XSplitter
    {
        private int _dx;
        private int _mouseDownX;
        private int _prevWidth;
        private int _maxWidth;
        private int[] _widths;

        internal XSplitterV(C1SplitterPanel panel) : base(panel)
        {
        }

        internal override void ApplyTheme(ScTheme theme)
        {
            C1SplitContainer sc = SplitContainer;
            C1.Framework.Style style = theme[ScStyles.Splitter].Clone();
            if (sc.UseSizingCursor)
                style.Cursor = Cursors.SizeWE;
            else
                style.Cursor = Cursors.VSplit;
            style.BackColor = sc.SplitterColor;
            this.Width = sc.SplitterWidth;
            Style = style;
        }

        protected override bool PrepareResizeMode()
        {
            // LastFullSize is the total width the calculation starts from. When it is zero or
            // negative, no drag starts and the bar stays inert.
            int fullWidth = Panel.LastFullSize;
            if (fullWidth <= 0)
                return false;

            // _prevWidth is the host's width at the press. GetPanelWidth adds the drag offset to
            // it, and UpdatePanelWidth measures the change from it.
            _prevWidth = Panel.PanelHost.Width;
            // calculate max possible width that allows all other
            // panels from this position to have minimum widths
            C1SplitContainer sc = SplitContainer;
            int splitterWidth = sc.SplitterWidth,
                fixedLineWidth = sc.FixedLineWidth,
                collapsingWidth = sc.CollapsingAreaWidth + fixedLineWidth;
            PanelCollection panels = sc.Panels;
            int last = panels.Count - 1;
            // Trailing hidden panels are skipped, so last is the index of the last visible panel,
            // or -1 when none is visible.
            while (last >= 0 && !panels[last].Visible)
                last--;
            int maxWidth = fullWidth;
            PanelDockStyle dock = Panel.Dock;
            bool panelDocked = false;
            int startIndex = panels.IndexOf(Panel) + 1;
            // The walk keeps reducing fullWidth by the space that cannot be given up, then caps
            // maxWidth. The last visible panel or a left or right docked one limits the growth to
            // the remaining space minus its MinWidth. From then on, later panels are counted only
            // at their minimum width plus their bar. Panels on the other side or fixed panels
            // count at their current width. The first same-side resizable panel ends the walk.
            for (int index = startIndex; index <= last; index++)
            {
                C1SplitterPanel p = panels[index];
                if (!p.Visible)
                { // skip invisible panels
                    if (p.Collapsible)
                    {
                        if (p.LeftRightDocked)
                        {
                            maxWidth = Math.Min(maxWidth, fullWidth - p.MinWidth);
                            panelDocked = true;
                        }
                        else
                            fullWidth -= collapsingWidth;
                    }
                }
                else if (index == last || p.LeftRightDocked)
                {
                    maxWidth = Math.Min(maxWidth, fullWidth - p.MinWidth);
                    panelDocked = true;
                }
                else if (panelDocked)
                {
                    fullWidth -= p.MinWidth;
                    fullWidth -= p.Resizable ? splitterWidth : fixedLineWidth;
                }
                else if (p.Dock != dock || !p.Resizable)
                {
                    fullWidth -= p.PanelHost.Width;
                    fullWidth -= p.Resizable ? splitterWidth : fixedLineWidth;
                }
                else
                {
                    // This neighbor can give up space only down to its own MinWidth. With
                    // _prevWidth 100, a neighbor of 150 and a MinWidth of 30, the panel may grow
                    // to 220.
                    maxWidth = Math.Min(maxWidth, _prevWidth + p.PanelHost.Width - p.MinWidth);
                    break;
                }
            }
            _maxWidth = maxWidth;
            // When the bound does not exceed the panel's own MinWidth there is no room to resize,
            // so no drag starts.
            if (maxWidth <= Panel.MinWidth)
                return false;
            // remember widths before operation
            if (startIndex < last)
            {
                // One entry is kept per panel from startIndex up to but excluding last, and
                // _widths[i] belongs to panels[startIndex + i]. With this panel at index 0 and
                // last 3, three widths are stored.
                _widths = new int[last - startIndex];
                for (int index = startIndex; index < last; index++)
                    _widths[index - startIndex] = panels[index].WidthInt;
            }
            return true;
        }

        protected override void StartResizeMode(Point pt)
        {
            base.StartResizeMode(pt);
            // The press position is kept in screen coordinates so that later moves compare in the
            // same space, even outside the container.
            _mouseDownX = SplitContainer.PointToScreen(pt).X;
            if (!Panel.ResizeWhileDragging)
            {
                // _dx ties a width to the feedback window's X. For a left panel the bar sits to
                // its right, so the window X is newWidth + _dx. For a right panel the bar sits to
                // its left, so the window X is _dx - newWidth.
                if (Panel.Dock == PanelDockStyle.Left)
                    _dx = this.RcX - _prevWidth;
                else
                    _dx = this.RcX + _prevWidth;
            }
        }

        private void SetPanelWidth(int newWidth)
        {
            Control c = SplitContainer;
            // Redraw is switched off while the widths change, so intermediate layouts are not
            // painted. One invalidate of the container and its children, with an immediate Update,
            // then paints the final state.
            Win32.SendMessage(c.Handle, Win32.WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);
            UpdatePanelWidth(newWidth);
            Win32.SendMessage(c.Handle, Win32.WM_SETREDRAW, new IntPtr(1), IntPtr.Zero);
            c.Invalidate(true);
            c.Update();
        }

        protected override void UpdatePos(Point pt)
        {
            int newWidth = GetPanelWidth(pt);
            // let user cancel
            SplitterCancelEventArgs e = new SplitterCancelEventArgs(
                pt.X, pt.Y, newWidth, 0);
            // SplitterMoving handlers see the pointer position and the proposed width, and they
            // can cancel. Cancelling stops at the press point, which gives an offset of 0, so the
            // pre-drag width is reapplied after clamping and SplitterMoved is skipped.
            SplitContainer.OnSplitterMoving(e);
            if (e.Cancel)
            {
                StopResizeMode(_startPt);
                return;
            }
            // update
            if (Panel.ResizeWhileDragging)
            {
                SetPanelWidth(newWidth);
            }
            else
            {
                if (Panel.Dock == PanelDockStyle.Left)
                    RcX = newWidth + _dx;
                else
                    RcX = _dx - newWidth;
            }
        }

        protected override void StopResizeMode(Point pt)
        {
            base.StopResizeMode(pt);
            int newWidth = GetPanelWidth(pt);
            // Without live resizing the panels are untouched during the drag, so the width is set
            // once here without suspending redraw. With live resizing the redraw-suppressed path
            // is used again.
            if (!Panel.ResizeWhileDragging)
                UpdatePanelWidth(newWidth);
            else
                SetPanelWidth(newWidth);
            // The width is always reapplied, though SplitterMoved is raised only when the pointer
            // actually moved.
            if (!pt.Equals(_startPt))
            {
                SplitterEventArgs e = new SplitterEventArgs(pt.X, pt.Y, newWidth, 0);
                SplitContainer.OnSplitterMoved(e);
            }
            _widths = null;
        }

        private int GetPanelWidth(Point pt)
        {
            pt = SplitContainer.PointToScreen(pt);
            int newWidth = _prevWidth;
            int dx = pt.X - _mouseDownX;
            // A left panel grows as the pointer moves right, and a right panel shrinks. With a
            // previous width of 100 and 30 pixels right, these give 130 and 70. The MinWidth clamp
            // is applied last, so it wins over _maxWidth.
            if (Panel.Dock == PanelDockStyle.Left)
                newWidth += dx;
            else
                newWidth -= dx;
            if (newWidth > _maxWidth)
                newWidth = _maxWidth;
            if (newWidth < Panel.MinWidth)
                newWidth = Panel.MinWidth;
            return newWidth;
        }

        private void UpdatePanelWidth(int newWidth)
        {
            C1SplitContainer sc = SplitContainer;
            PropertyDescriptor pdSizeRatio = null;
            PropertyDescriptor pdWidth = null;

            // In design mode the values go through property descriptors, so the designer sees the
            // property changes. At run time the properties are set directly.
            if (sc.InDesignMode)
            {
                pdSizeRatio = TypeDescriptor.GetProperties(Panel)["SizeRatio"];
                pdWidth = TypeDescriptor.GetProperties(Panel)["Width"];
            }

            // update current panel
            if (Panel.KeepRelativeSize)
            {
                // The width is stored as a percentage of LastFullSize, so 130 out of 400 gives
                // 32.5.
                double SizeRatio = (newWidth * 100.0) / Panel.LastFullSize;
                if (pdSizeRatio != null)
                    pdSizeRatio.SetValue(Panel, SizeRatio);
                else
                    Panel.SizeRatio = SizeRatio;
            }
            else
            {
                if (pdWidth != null)
                    pdWidth.SetValue(Panel, newWidth);
                else
                    Panel.Width = newWidth;
            }

            // update other panels
            int dx = newWidth - _prevWidth;
            int fullWidth = Panel.LastFullSize - newWidth;
            int splitterWidth = sc.SplitterWidth,
                fixedLineWidth = sc.FixedLineWidth,
                collapsingWidth = sc.CollapsingAreaWidth + fixedLineWidth;
            PanelCollection panels = sc.Panels;
            int last = panels.Count - 1;
            while (last >= 0 && !panels[last].Visible)
                last--;
            PanelDockStyle dock = Panel.Dock;
            bool panelDocked = false;
            int startIndex = panels.IndexOf(Panel) + 1;
            for (int index = startIndex; index < last; index++)
            {
                C1SplitterPanel p = panels[index];
                if (!p.Visible)
                { // skip invisible panels
                    if (p.Collapsible)
                    { // collapsible invisible count as collapsing areas
                        // A hidden collapsible panel docked left or right ends the rebalancing. A
                        // top or bottom docked one only uses up its collapsing strip.
                        if (p.LeftRightDocked)
                            break;
                        fullWidth -= collapsingWidth;
                    }
                }
                else
                {
                    if (p.LeftRightDocked)
                        break;
                    // Panels past the resized neighbor, on the other side or fixed, keep their
                    // snapshot width. Their ratio is recomputed against the space left after their
                    // bar: 100 out of 265 gives about 37.7.
                    if (panelDocked || p.Dock != dock || !p.Resizable)
                    {
                        // we process _current and subsequent splitters and panels
                        int w = _widths[index - startIndex];
                        fullWidth -= p.Resizable ? splitterWidth : fixedLineWidth;
                        if (p.KeepRelativeSize && fullWidth > 0)
                        {
                            double SizeRatio = (w * 100.0) / fullWidth;
                            if (pdSizeRatio != null)
                                pdSizeRatio.SetValue(p, SizeRatio);
                            else
                                p.SizeRatio = SizeRatio;
                        }
                        fullWidth -= w;
                    }
                    else // resize the first panel
                    {
                        // The first same-side resizable panel absorbs the change, so with a
                        // snapshot of 150 and dx of 30 it becomes 120. Its ratio is measured
                        // against the space left after the splitter.
                        int w = _widths[index - startIndex] - dx;
                        fullWidth -= splitterWidth;
                        if (p.KeepRelativeSize)
                        {
                            if (fullWidth > 0)
                            {
                                double SizeRatio = (w * 100.0) / fullWidth;
                                if (pdSizeRatio != null)
                                    pdSizeRatio.SetValue(p, SizeRatio);
                                else
                                    p.SizeRatio = SizeRatio;
                            }
                        }
                        else
                        {
                            if (pdWidth != null)
                                pdWidth.SetValue(p, w);
                            else
                                p.Width = w;
                        }
                        fullWidth -= w;
                        panelDocked = true;
                    }
                } // if (p.Visible)
            }
        }
    } // class XSplitterV
}
