/*
 * Drives the vertical splitter of a panel docked Left or Right, turning a horizontal mouse drag
 * into a new width for that panel. PrepareResizeMode runs first and fills _prevWidth, _maxWidth
 * and _widths, which StartResizeMode, UpdatePos and StopResizeMode then read, so that order is
 * required; StopResizeMode clears _widths again. GetPanelWidth converts mouse travel into a
 * clamped width, and UpdatePanelWidth writes it as a width or size ratio and lets the first
 * following same-side resizable panel absorb the difference. With ResizeWhileDragging panels are
 * resized on every move; otherwise only RcX moves until release.
 */
using C1.Framework;
using C1.Util.Win;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.SplitContainer
{
    internal class XSplitterV : XSplitter
    {
        /// <summary>
        /// Upper bound for the dragged width, computed by PrepareResizeMode from the space the
        /// following panels must keep.
        /// </summary>
        private int _maxWidth;
        /// <summary>
        /// Screen X of the mouse at drag start; all travel is measured against it.
        /// </summary>
        private int _mouseDownX;
        /// <summary>
        /// Host width of the panel when the drag was prepared; the base for every computed width.
        /// </summary>
        private int _prevWidth;
        /// <summary>
        /// Widths of the panels after this one, excluding the last visible panel, captured before
        /// the drag.
        /// </summary>
        private int[] _widths;
        /// <summary>
        /// Offset between RcX and the width at drag start, used only without ResizeWhileDragging so
        /// UpdatePos can place RcX from a width alone.
        /// </summary>
        private int _dx;

        internal XSplitterV(C1SplitterPanel panel)
            : base(panel)
        {
        }

        /// <summary>
        /// Clones the theme's splitter style so the shared theme entry is not modified, then
        /// applies the container's cursor choice, color and width.
        /// </summary>
        internal override void ApplyTheme(ScTheme theme)
        {
            C1SplitContainer sc = SplitContainer;

            var style = theme[ScStyles.Splitter].Clone();
            if (sc.UseSizingCursor)
                style.Cursor = Cursors.SizeWE;
            else
                style.Cursor = Cursors.VSplit;
            style.BackColor = sc.SplitterColor;
            Width = sc.SplitterWidth;
            Style = style;
        }

        /// <summary>
        /// Returns false, so no drag starts, when LastFullSize is 0 (XViewSurface leaves it 0 for
        /// collapsed and last panels) or when the panel cannot grow past its MinWidth.
        /// </summary>
        protected override bool PrepareResizeMode()
        {
            int panelSize = Panel.LastFullSize;

            if (panelSize <= 0)
            {
                return false;
            }

            _prevWidth = Panel.PanelHost.Width;

            C1SplitContainer sc = SplitContainer;

            int spThickness = sc.SplitterWidth;
            int flThickness = sc.FixedLineWidth;
            int sizeOfXPanels = sc.CollapsingAreaWidth + flThickness;

            PanelCollection panels = sc.Panels;
            int count = panels.Count;
            int lastIndex = count - 1;

            while (lastIndex >= 0 && !panels[lastIndex].Visible) lastIndex--;

            int maxSize = panelSize;
            PanelDockStyle dock = Panel.Dock;
            bool topBottom = false;

            // Walks the panels after this one up to the last visible one, taking what they occupy
            // out of panelSize until one is found that can give up width.
            int currentIndex = panels.IndexOf(Panel) + 1;
            for (int ii = currentIndex; ii <= lastIndex; ii++)
            {
                C1SplitterPanel pp = panels[ii];

                // A collapsed Left/Right panel still occupies its collapsing strip plus fixed
                // line; a collapsed Top/Bottom panel only caps growth by its MinWidth.
                if (!pp.Visible)
                {
                    if (pp.Collapsible)
                    {
                        if (pp.TopBottomDocked)
                        {
                            maxSize = Math.Min(maxSize, panelSize - pp.MinWidth);
                            topBottom = true;
                        }
                        else
                        {
                            panelSize -= sizeOfXPanels;
                        }
                    }
                    continue;
                }

                // The last visible panel and any Top/Bottom panel fill the leftover width, so this
                // panel may grow only until they reach MinWidth.
                if (ii == lastIndex || pp.TopBottomDocked)
                {
                    maxSize = Math.Min(maxSize, panelSize - pp.MinWidth);
                    topBottom = true;
                }
                else if (topBottom)
                {
                    // Past such a panel, a Left/Right panel is counted only at its MinWidth plus
                    // its separator.
                    panelSize -= pp.MinWidth;
                    panelSize -= pp.Resizable ? spThickness : flThickness;
                }
                else if (pp.Dock != dock || !pp.Resizable)
                {
                    // A panel on the other side or a fixed one keeps its current width, which is
                    // taken out of the available space with its separator.
                    panelSize -= pp.PanelHost.Width;
                    panelSize -= pp.Resizable ? spThickness : flThickness;
                }
                else
                {
                    // The first resizable neighbour on the same side can shrink to its MinWidth:
                    // prevWidth 200, neighbour 150, MinWidth 50 allows at most 300.
                    maxSize = Math.Min(maxSize, _prevWidth + pp.PanelHost.Width - pp.MinWidth);
                    break;
                }
            }

            _maxWidth = maxSize;

            // With maxSize at or below MinWidth the clamp in GetPanelWidth would pin the width, so
            // the drag is refused.
            if (maxSize <= Panel.MinWidth)
            {
                return false;
            }

            if (currentIndex < lastIndex)
            {
                _widths = new int[lastIndex - currentIndex];
                for (int ii = currentIndex; ii < lastIndex; ii++)
                {
                    _widths[ii - currentIndex] = panels[ii].WidthInt;
                }
            }

            return true;
        }

        protected override void StartResizeMode(Point pt)
        {
            base.StartResizeMode(pt);
            _mouseDownX = SplitContainer.PointToScreen(pt).X;
            // Without live resizing, _dx ties RcX to the width: RcX = width + _dx for Left docking
            // and _dx - width for Right, matching UpdatePos.
            if (!Panel.ResizeWhileDragging)
            {
                if (Panel.EffectiveDock == PanelDockStyle.Left)
                {
                    _dx = RcX - _prevWidth;
                }
                else
                {
                    _dx = RcX + _prevWidth;
                }
            }
        }

        /// <summary>
        /// Suspends the container's redraw with WM_SETREDRAW while all panel sizes change, then
        /// re-enables it and invalidates and paints the whole tree once.
        /// </summary>
        private void SetPanelWidth(int newWidth)
        {
            Control sc = SplitContainer;
            Win32.SendMessage(sc.Handle, Win32.WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);
            UpdatePanelWidth(newWidth);
            Win32.SendMessage(sc.Handle, Win32.WM_SETREDRAW, new IntPtr(1), IntPtr.Zero);
            sc.Invalidate(true);
            sc.Update();
        }

        protected override void UpdatePos(Point pt)
        {
            int newWidth = GetPanelWidth(pt);
            // SplitX carries the proposed width and SplitY is 0; a handler may cancel the move.
            SplitterCancelEventArgs e = new SplitterCancelEventArgs(pt.X, pt.Y, newWidth, 0);
            SplitContainer.OnSplitterMoving(e);
            if (e.Cancel)
            {
                // Cancelling ends the drag at _startPt, so StopResizeMode computes the width from
                // that point and, as the point equals _startPt, raises no SplitterMoved.
                StopResizeMode(_startPt);
                return;
            }

            if (Panel.ResizeWhileDragging)
            {
                SetPanelWidth(newWidth);
            }
            else
            {
                if (Panel.EffectiveDock == PanelDockStyle.Left)
                {
                    RcX = GetPanelWidth(pt) + _dx;
                }
                else
                {
                    RcX = _dx - GetPanelWidth(pt);
                }
            }
        }

        protected override void StopResizeMode(Point pt)
        {
            base.StopResizeMode(pt);

            int newWidth = GetPanelWidth(pt);
            // Without live resizing the width is applied once here, without the redraw suspension;
            // with it, the final width goes through SetPanelWidth.
            if (!Panel.ResizeWhileDragging)
            {
                UpdatePanelWidth(newWidth);
            }
            else
            {
                SetPanelWidth(newWidth);
            }

            // A click without movement raises no SplitterMoved.
            if (!pt.Equals(_startPt))
            {
                SplitterEventArgs e = new SplitterEventArgs(pt.X, pt.Y, newWidth, 0);
                SplitContainer.OnSplitterMoved(e);
            }

            _widths = null;
        }

        /// <summary>
        /// Left docking grows with rightward travel, Right docking shrinks: prevWidth 200 and +30
        /// pixels give 230 or 170. The result is clamped to _maxWidth, then to MinWidth, so
        /// MinWidth wins on conflict.
        /// </summary>
        private int GetPanelWidth(Point pt)
        {
            pt = SplitContainer.PointToScreen(pt);
            int width = _prevWidth;
            int dx = pt.X - _mouseDownX;

            if (Panel.EffectiveDock == PanelDockStyle.Left)
            {
                width += dx;
            }
            else
            {
                width -= dx;
            }
            if (width > _maxWidth)
            {
                width = _maxWidth;
            }
            if (width < Panel.MinWidth)
            {
                width = Panel.MinWidth;
            }

            return width;
        }

        private void UpdatePanelWidth(int newWidth)
        {
            C1SplitContainer sc = SplitContainer;
            PropertyDescriptor sizeRatioProperty = null, widthProperty = null;

            // At design time sizes are set through property descriptors instead of the setters, so
            // designer change notification sees them.
            if (sc.InDesignMode)
            {
                sizeRatioProperty = TypeDescriptor.GetProperties(Panel)["SizeRatio"];
                widthProperty = TypeDescriptor.GetProperties(Panel)["Width"];
            }

            if (Panel.KeepRelativeSize)
            {
                // SizeRatio is a percentage of LastFullSize, e.g. 150 of 600 gives 25, the same
                // base XViewSurface multiplies SizeRatio * 0.01 by.
                double ratio = (double)newWidth * 100 / Panel.LastFullSize;
                if (sizeRatioProperty != null)
                {
                    sizeRatioProperty.SetValue(Panel, ratio);
                }
                else
                {
                    Panel.SizeRatio = ratio;
                }
            }
            else
            {
                if (widthProperty != null)
                {
                    widthProperty.SetValue(Panel, newWidth);
                }
                else
                {
                    Panel.Width = newWidth;
                }
            }

            // dx is how much the panel grew; spaceLeft is the room for the panels after it.
            int dx = newWidth - _prevWidth;
            int spaceLeft = Panel.LastFullSize - newWidth;

            // Calculate new size of following panels:
            int spThickness = sc.SplitterWidth;
            int flThickness = sc.FixedLineWidth;
            int sizeOfXPanels = sc.CollapsingAreaWidth + flThickness;

            PanelCollection panels = sc.Panels;
            int count = panels.Count;
            int lastIndex = count - 1;

            while (lastIndex >= 0 && !panels[lastIndex].Visible) lastIndex--;

            PanelDockStyle dock = Panel.Dock;
            bool topBottom = false;
            int currentIndex = panels.IndexOf(Panel) + 1;

            // Stops before the last visible panel, which takes the remainder without an explicit
            // size.
            for (int ii = currentIndex; ii < lastIndex; ii++)
            {
                C1SplitterPanel pp = panels[ii];

                // Collapsed Left/Right panels only consume their strip and fixed line; any
                // Top/Bottom panel, collapsed or visible, ends the run this splitter affects.
                if (!pp.Visible)
                {
                    if (pp.Collapsible)
                    {
                        if (pp.TopBottomDocked)
                        {
                            break;
                        }

                        spaceLeft -= sizeOfXPanels;
                    }
                    continue;
                }

                if (pp.TopBottomDocked)
                {
                    break;
                }

                // Panels after the absorbing neighbour, on the other side, or fixed keep their
                // snapshot width; with KeepRelativeSize their ratio is recomputed against the new
                // spaceLeft so the pixel width stays.
                if (topBottom || pp.Dock != dock || !pp.Resizable)
                {
                    int panelWidth = _widths[ii - currentIndex];
                    spaceLeft -= pp.Resizable ? spThickness : flThickness;
                    if (pp.KeepRelativeSize && spaceLeft > 0)
                    {
                        double ratio = (double)panelWidth * 100 / spaceLeft;
                        if (sizeRatioProperty != null)
                        {
                            sizeRatioProperty.SetValue(pp, ratio);
                        }
                        else
                        {
                            pp.SizeRatio = ratio;
                        }
                    }
                    spaceLeft -= panelWidth;
                }
                else
                {
                    // The first same-side resizable neighbour absorbs the change: growing from 200
                    // to 240 turns a 150 neighbour into 110.
                    int panelWidth = _widths[ii - currentIndex] - dx;
                    spaceLeft -= spThickness;
                    if (pp.KeepRelativeSize && spaceLeft > 0)
                    {
                        double ratio = (double)panelWidth * 100 / spaceLeft;
                        if (sizeRatioProperty != null)
                        {
                            sizeRatioProperty.SetValue(pp, ratio);
                        }
                        else
                        {
                            pp.SizeRatio = ratio;
                        }
                    }
                    else
                    {
                        if (widthProperty != null)
                        {
                            widthProperty.SetValue(pp, panelWidth);
                        }
                        else
                        {
                            pp.Width = panelWidth;
                        }
                    }
                    spaceLeft -= panelWidth;
                    topBottom = true;
                }
            }
        }
    }
}
