/*
 * Draws the pane's horizontal and vertical page rulers, scopes layout changes so view history is
 * recorded once, and supplies event-argument and option types for the pane. Both ruler controls
 * share one scale routine. HRuler passes its page bounds directly, while VRuler rotates the
 * Graphics by -90 degrees and passes its coordinates swapped and mirrored, so the same
 * left-to-right drawing lands top-to-bottom. Rulers learn their pane when they are parented and
 * forward mouse presses to it in pane coordinates. LayoutSection uses the pane's _inPageLayout
 * counter so only the outermost section marks the pane busy, refreshes the layout and adds a
 * history entry on dispose.
 */
namespace C1.Win.FenleVel
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Drawing.Drawing2D;
    using System.Drawing.Printing;
    using System.Globalization;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;
    using C1.Win.Themes.Shared;
    using C1.Win.Themes;
    using C1.FenleVel;
    using C1.Util;
    using C1.Util.Licensing;

    public partial class FenleVelPane : Panel, C1.Win.Themes.Shared.IC1ThemeControl, INotifyPropertyChanged, System.ComponentModel.ISupportInitialize, ICollectionOwner
    {
        #region private fields

        /// <summary>
        /// Base for both rulers: a non-focusable control that paints itself and reads all its
        /// layout state from its parent pane. It draws nothing until it sits inside a FenleVelPane
        /// and has a PageDesc.
        /// </summary>
        private class Ruler : Control
        {
            /// <summary>
            /// Set only from OnParentChanged, and null whenever the parent is not a FenleVelPane.
            /// The OnPaint overrides and OnMouseDown check it before using it.
            /// </summary>
            protected FenleVelPane _pane;
            /// <summary>
            /// Page whose margins and offsets the ruler shows; VRuler may replace it with the
            /// pane's start page while painting.
            /// </summary>
            protected PageDesc _pd;
            /// <summary>
            /// Half-width in pixels of the mouse-position marker; both marker shapes are built from
            /// it.
            /// </summary>
            protected const int c_trackWid = 3;

            public Ruler()
                : base()
            {
                TabStop = false;
                // UserPaint with AllPaintingInWmPaint and OptimizedDoubleBuffer makes the control
                // paint everything itself into a buffer, which avoids flicker when it is
                // invalidated on every mouse enter and leave.
                SetStyle(ControlStyles.UserPaint, true);
                SetStyle(ControlStyles.AllPaintingInWmPaint, true);
                SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
                BackColor = SystemColors.Control;
            }
            public PageDesc PageDesc
            {
                get { return _pd; }
                set { _pd = value; }
            }

            /// <summary>
            /// Only caches the new parent as the pane; base.OnParentChanged is not called from this
            /// override.
            /// </summary>
            protected override void OnParentChanged(EventArgs e)
            {
                _pane = Parent as FenleVelPane;
            }

            /// <summary>
            /// Only the getter is overridden, so the ruler shows whatever cursor the pane currently
            /// has. The active tool's cursor therefore stays the same across the rulers and the
            /// page area.
            /// </summary>
            public override Cursor Cursor
            {
                get
                {
                    if (_pane != null)
                        return _pane.Cursor;
                    else
                        return base.Cursor;
                }
            }

            /// <summary>
            /// Repaints so the mouse-position marker, which is drawn only while the cursor is over
            /// the pane's preview rectangle, can appear or disappear.
            /// </summary>
            protected override void OnMouseEnter(EventArgs e)
            {
                Invalidate();
                base.OnMouseEnter(e);
            }

            protected override void OnMouseLeave(EventArgs e)
            {
                Invalidate();
                base.OnMouseLeave(e);
            }

            /// <summary>
            /// Presses on a ruler are handled by the pane. The point is taken through screen
            /// coordinates into pane client coordinates, and a new MouseEventArgs with the same
            /// button, clicks and delta goes to the pane's OnMouseDown. Base handling runs only
            /// when there is no pane.
            /// </summary>
            protected override void OnMouseDown(MouseEventArgs e)
            {
                if (_pane != null)
                {
                    Point p = _pane.PointToClient(PointToScreen(new Point(e.X, e.Y)));
                    e = new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta);
                    _pane.OnMouseDown(e);
                }
                else
                {
                    base.OnMouseDown(e);
                }
            }

            /// <summary>
            /// Draws one ruler strip in its own coordinates: x is the page's zero point, width is
            /// its extent along the ruler, and ltr false draws toward decreasing x. Margins arrive
            /// unzoomed and are scaled here. The caller must set the clip first, because the clip
            /// is filled as the background. Example, imperial at 96 dpi and zoom 1: a span is 96 /
            /// 8 = 12 px, the numbers 0, 1 and 2 sit at 0, 96 and 192 px, a long mark falls at each
            /// half inch and short marks at the other eighths.
            /// </summary>
            protected void _drawRulerScale(Graphics g, float dpi, bool ltr, float x, float y, float width, float height, float leftMargin, float rightMargin)
            {
                // Below 5% zoom the whole clipped strip is painted dark and no scale is drawn.
                if (_pane.ZoomFactor < 0.05)
                {
                    using (Region rgn = g.Clip)
                    {
                        g.FillRegion(SystemBrushes.ControlDark, rgn);
                    }
                    return;
                }

                int dir = ltr ? 1 : -1;

                // Fills the clip region with the window color, forming the page background that
                // the margin bands are drawn over.
                using (Region rgn = g.Clip)
                {
                    g.FillRegion(SystemBrushes.Window, rgn);
                }
                leftMargin *= (float)_pane.ZoomFactor;
                rightMargin *= (float)_pane.ZoomFactor;

                // With ltr the leading margin starts at x. With ltr false the scale grows toward
                // smaller x, so the leading margin lies in [x - leftMargin, x] and the trailing
                // one in [x - width, x - width + rightMargin].
                RectangleF rcMarginLeft = new RectangleF(ltr ? x : x - leftMargin, y, leftMargin, height);
                g.FillRectangle(SystemBrushes.ControlDark, rcMarginLeft);
                RectangleF rcMarginRight = new RectangleF(ltr ? x + width - rightMargin : x - width, y, rightMargin, height);
                g.FillRectangle(SystemBrushes.ControlDark, rcMarginRight);

                // draw scale
                bool metric;
                // Default and any unlisted value follow the current region's measurement system;
                // Metric and Imperial force it.
                switch (_pane.RulerUnits)
                {
                    case C1.Win.FenleVel.RulerUnits.Default:
                        metric = RegionInfo.CurrentRegion.IsMetric;
                        break;
                    case C1.Win.FenleVel.RulerUnits.Metric:
                        metric = true;
                        break;
                    case C1.Win.FenleVel.RulerUnits.Imperial:
                        metric = false;
                        break;
                    default:
                        metric = RegionInfo.CurrentRegion.IsMetric;
                        break;
                }

                // fmtLim1, fmtLim2 and fmtLim3 are zoom thresholds. At or above fmtLim1 every unit
                // is numbered, at or above fmtLim2 half-unit marks appear, and at or above fmtLim3
                // the smallest marks appear. numSpanMod is the number of smallest spans in one
                // labelled unit, and pixInSpan is the pixel length of one span.
                float fmtLim1, fmtLim2, fmtLim3;
                int numSpanMod;
                float pixInSpan;
                if (metric)
                {
                    fmtLim1 = 0.4f;
                    fmtLim2 = 0.6f;
                    fmtLim3 = 0.9f;
                    numSpanMod = 4;
                    // dpi / 25.4 is pixels per millimetre; the scaled length is split into
                    // numSpanMod = 4 spans per labelled unit.
                    pixInSpan = (float)(dpi * _pane.ZoomFactor * FenleVelPane.def_maxZoomFactor / 25.4) / numSpanMod;
                }
                else
                {
                    fmtLim1 = 0.2f;
                    fmtLim2 = 0.25f;
                    fmtLim3 = 0.5f;
                    numSpanMod = 8;
                    // One inch in pixels at the current zoom, split into eighths.
                    pixInSpan = (float)(dpi * _pane.ZoomFactor / numSpanMod);
                }

                // Numbers and marks are centred on the strip's middle line.
                float yDraw = y + height / 2;

                // Label step in units: 1 once zoom reaches fmtLim1. Below that, metric numbers
                // every 2nd unit above 0.3 zoom and every 4th at or below it, and imperial numbers
                // every 2nd unit. For example, metric at zoom 0.35 gives 2 and at zoom 0.2 gives
                // 4.
                int numSpanIncr = (_pane.ZoomFactor >= fmtLim1) ? 1
                    : metric ? (_pane.ZoomFactor > 0.3) ? 2 : 4
                    : 2;

                for (int numSpan = 0; numSpan * pixInSpan <= width; numSpan += numSpanMod * numSpanIncr)
                {
                    // numSpan is always a multiple of numSpanMod here, so the integer division
                    // gives whole unit numbers such as 0, 1, 2 (or 0, 2, 4 with a step of 2). Text
                    // placement follows the pane's ruler font and format.
                    g.DrawString((numSpan / numSpanMod).ToString(), _pane._rulersFont, Brushes.Black, x + dir * numSpan * pixInSpan, yDraw, _pane._rulersFmt);
                }
                if (_pane.ZoomFactor >= fmtLim2)
                {
                    float longMarkLen = height / 4;
                    float markTopPos = (int)Math.Round(yDraw - longMarkLen / 2);
                    float markBottomPos = (int)Math.Round(yDraw + longMarkLen / 2);

                    // Starts half a unit in and steps a whole unit, so long marks fall only midway
                    // between numbers, e.g. at spans 4, 12 and 20 for imperial.
                    for (int numSpan = numSpanMod / 2; numSpan * pixInSpan <= width; numSpan += numSpanMod)
                    {
                        float xDraw = x + dir * numSpan * pixInSpan;
                        g.DrawLine(Pens.Black, xDraw, markTopPos, xDraw, markBottomPos);
                    }
                }

                if (_pane.ZoomFactor >= fmtLim3)
                {
                    // At least 2 px long, so short marks stay visible on thin rulers.
                    float shortMarkLen = Math.Max(height / 14, 2);
                    float markTopPos = (int)Math.Round(yDraw - shortMarkLen / 2);
                    float markBottomPos = (int)Math.Round(yDraw + shortMarkLen / 2);

                    for (int smallMarkPos = 1; smallMarkPos * pixInSpan <= width; ++smallMarkPos)
                    {
                        // Skips positions that are multiples of half a unit, which are the
                        // numbered and long-mark positions. Metric draws at 1 and 3 of every 4,
                        // imperial at 1-3 and 5-7 of every 8.
                        if (smallMarkPos % (numSpanMod / 2) != 0)
                        {
                            float xDraw = x + dir * smallMarkPos * pixInSpan;
                            g.DrawLine(Pens.Black, xDraw, markTopPos, xDraw, markBottomPos);
                        }
                    }
                }
            }

            /// <summary>
            /// Fills the closed polygon with a gradient from a translucent light gray centre to a
            /// more opaque black edge. The caller gives the points in the Graphics' current
            /// coordinate space.
            /// </summary>
            protected void _drawMousePosTrack(Graphics g, Point[] pts)
            {
                using (GraphicsPath path = new GraphicsPath())
                {
                    path.AddLines(pts);
                    path.CloseFigure();
                    using (PathGradientBrush br = new PathGradientBrush(path))
                    {
                        br.CenterColor = Color.FromArgb(100, Color.LightGray);
                        br.SurroundColors = new Color[] { Color.FromArgb(140, Color.Black) };
                        g.FillPath(br, path);
                    }
                }
            }
        }

        private class HRuler : Ruler
        {
            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                if (_pane == null || PageDesc == null) return;

                // The pane's page-ruler rectangle is in pane client coordinates; routing it
                // through screen coordinates places it in this control's client space.
                RectangleF paintArea = (RectangleF)RectangleToClient(_pane.RectangleToScreen(_pane.HorzPageRulerRectangle));

                // Intersecting with both the page rectangle and the ruler area keeps drawing to
                // the part of the page that lies over the visible ruler.
                e.Graphics.SetClip(paintArea, CombineMode.Intersect);
                e.Graphics.SetClip(RectangleToClient(_pane.RectangleToScreen(_pane.HorzRulerArea)), CombineMode.Intersect);

                float lm = 0, rm = 0;
                // When vertical margins are hidden, the scale starts where the page content begins
                // rather than at the paper edge. The zoomed paper-to-preview offset is added to X
                // and removed from the width, and no margin bands are drawn. Margin bands come
                // from the page's margins only when pages fit the paper; otherwise both stay 0.
                if (_pane._hidingVertMargins)
                {
                    paintArea.X += (float)((_pd.LocInPreview.X - _pd.LocInPaper.X) * _pane.ZoomFactor);
                    paintArea.Width -= (float)((_pd.LocInPreview.X - _pd.LocInPaper.X) * _pane.ZoomFactor);
                }
                else if (_pane.PagesFitPaper)
                {
                    lm = _pd.Margins.Left;
                    rm = _pd.Margins.Right;
                }
                _drawRulerScale(e.Graphics, _pane.DpiX, true, paintArea.X, paintArea.Y, paintArea.Width, paintArea.Height, lm, rm);

                // draw mouse position indicator
                if (_pane.TrackMousePosition && !_pane.CompatibilityOptions.LegacyMouseTrack && !_pane.IsDesignMode)
                {
                    // The marker is drawn only while the cursor is inside the pane's preview
                    // rectangle.
                    if (_pane.PreviewRectangle.Contains(_pane.PointToClient(Cursor.Position)))
                    {
                        Point pCursor = PointToClient(Cursor.Position);
                        // The marker is inset 1 px from the strip's top and bottom edges.
                        int h = (int)Math.Round(paintArea.Height) - 2;
                        int top = (int)Math.Round(paintArea.Top) + 1;
                        // Pentagon pointing down: a bar 2 * c_trackWid + 1 = 7 px wide at the top
                        // that narrows to a tip at the cursor's X on the bottom edge.
                        Point[] pts = {
                                          new Point(pCursor.X - c_trackWid, top),
                                          new Point(pCursor.X + c_trackWid + 1, top),
                                          new Point(pCursor.X + c_trackWid + 1, top + h - c_trackWid - 1),
                                          new Point(pCursor.X, top + h),
                                          new Point(pCursor.X - c_trackWid, top + h - c_trackWid - 1)
                                      };
                        _drawMousePosTrack(e.Graphics, pts);
                    }
                }
            }
        }

        private class VRuler : Ruler
        {
            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                if (_pane == null || PageDesc == null)
                {
                    return;
                }

                // The vertical ruler always shows the pane's start page. If its cached page is a
                // different one it is fetched again, and that lookup may give null.
                if (_pd.PageIdx != _pane.StartPageIdx)
                {
                    // we might have been recently prepended -> interesting only start page
                    _pd = _pane._pageDescByPageIdx(_pane.StartPageIdx);
                }
                if (_pd == null)
                {
                    return;
                }

                RectangleF paintArea = (RectangleF)RectangleToClient(_pane.RectangleToScreen(_pane.VertPageRulerRectangle));

                e.Graphics.SetClip(paintArea, CombineMode.Intersect);
                e.Graphics.SetClip(RectangleToClient(_pane.RectangleToScreen(_pane.VertRulerArea)), CombineMode.Intersect);

                float tm = 0, bm = 0;
                // Same rule as the horizontal ruler but along Y, using the top and bottom margins
                // and the hidden-horizontal-margins flag.
                if (_pane._hidingHorzMargins)
                {
                    paintArea.Y += (float)((_pd.LocInPreview.Y - _pd.LocInPaper.Y) * _pane.ZoomFactor);
                    paintArea.Height -= (float)((_pd.LocInPreview.Y - _pd.LocInPaper.Y) * _pane.ZoomFactor);
                }
                else if (_pane.PagesFitPaper)
                {
                    tm = _pd.Margins.Top;
                    bm = _pd.Margins.Bottom;
                }
                // Vert ruler behaves like a horizontal one but positioned aside it
                // and turned by 90 deg counterclockwise
                e.Graphics.RotateTransform(-90);
                // After the -90 degree rotation, a drawn point (u, v) lands at device (v, -u).
                // Passing x = -paintArea.Y with ltr false puts scale position n at device Y =
                // paintArea.Y + n, so numbers grow downward. The strip's X and width become the
                // rotated y and height, and the top margin lands at the page top and the bottom
                // margin at its end.
                _drawRulerScale(e.Graphics, _pane.DpiY, false, -paintArea.Y, paintArea.X, paintArea.Height, paintArea.Width, tm, bm);

                // draw mouse position indicator
                if (_pane.TrackMousePosition && !_pane.CompatibilityOptions.LegacyMouseTrack && !_pane.IsDesignMode)
                {
                    if (_pane.PreviewRectangle.Contains(_pane.PointToClient(Cursor.Position)))
                    {
                        // Undoes the rotation so the marker points can be given in ordinary client
                        // coordinates.
                        e.Graphics.RotateTransform(90);
                        Point pCursor = PointToClient(Cursor.Position);
                        int h = (int)Math.Round(paintArea.Width) - 2;
                        int top = (int)Math.Round(paintArea.Left) + 1;
                        // Pentagon pointing right, 7 px tall, with its tip at the cursor's Y on
                        // the strip's far edge.
                        Point[] pts = {
                                          new Point(top, pCursor.Y - c_trackWid),
                                          new Point(top + h - c_trackWid, pCursor.Y - c_trackWid),
                                          new Point(top + h, pCursor.Y),
                                          new Point(top + h - c_trackWid - 1, pCursor.Y + c_trackWid + 1),
                                          new Point(top, pCursor.Y + c_trackWid + 1)
                                      };
                        _drawMousePosTrack(e.Graphics, pts);
                    }
                }
            }
        }

        /// <summary>
        /// The members have no explicit values, so each equals its position in the declaration,
        /// starting from 0.
        /// </summary>
        private enum CtxtMenuContext
        {
            Default,
            RulerHorz,
            RulerVert,
            MarginHorz,
            MarginVert,
            MarginAll
        }

        private enum CtxtMenuItemIds
        {
            SelectTool,
            HandTool,
            ZoomTool,
            Copy,
            SelectAll,
            DeselectAll,
            Find,
            Print,
            ZoomIn,
            ZoomOut,
        }
        #endregion private fields

        //------------------------------------------------------------------------------
        #region InPageLayout

        // This class represents a critical section of the code where document layout changes.
        // Instantiate this class at the beginning of the critical section and dispose at the
        // end of it to make sure Pane layout is fully updated at the end of the section.
        public partial class LayoutSection : IDisposable
        {
            /// <summary>
            /// Enters a layout section; pair each instance with Dispose, usually through using.
            /// Only the outermost section (counter 0 on entry) saves the current visited document
            /// when the action includes DocumentAction. It also sets Busy unless the action is
            /// exactly ZoomFactor or ZoomMode. Nested sections only increment the counter.
            /// </summary>
            public LayoutSection(FenleVelPane pane, HistorySavedActionsEnum historyItemAction)
            {
                _pane = pane;
                _historyItemAction = historyItemAction;
                if (_pane._inPageLayout == 0 && (_historyItemAction & HistorySavedActionsEnum.DocumentAction) != 0)
                {
                    _pane.SaveCurrentVisitedDocument();
                }
                if (_pane._inPageLayout == 0 && _historyItemAction != HistorySavedActionsEnum.ZoomFactor
                    && _historyItemAction != HistorySavedActionsEnum.ZoomMode)
                {
                    _pane.Busy = true;
                }

                // Incremented after the checks above, so only the first section sees 0.
                ++_pane._inPageLayout;
            }

            #region IDisposable implementation
            public void Dispose()
            {
                // The counter reads 1 only in the outermost section, so nested disposals skip
                // straight to the decrement; a disposed pane also skips all of this work.
                if (!_pane.IsDisposed && _pane._inPageLayout == 1) // dispose of _inPageLayout might have been recursive call to update the layout at the end of our entire layout operation. Don't update it anymore
                {
                    // True when every set bit of the action lies inside the Zoom mask. None is
                    // excluded separately because 0 would always pass the mask test.
                    if ((_historyItemAction & HistorySavedActionsEnum.Zoom) == _historyItemAction && _historyItemAction != HistorySavedActionsEnum.None)
                    { // if the only saved actions is zoom, we need to do zoom-specific stuff before adding a history item
                        _pane._updatePreviewLayout(false, false);
                    }
                    else
                    {
                        _pane._updatePreviewLayout();
                    }

                    // Document actions are recorded as visited documents; every other action
                    // becomes a view-history entry with a localized description.
                    if ((_historyItemAction & HistorySavedActionsEnum.DocumentAction) != 0)
                    {
                        _pane.AddVisitedDocument(_historyItemAction);
                    }
                    else
                    {
                        string description;
                        // A combined flag value matches no case and falls to the default, which
                        // uses the enum's ToString text.
                        switch (_historyItemAction)
                        {
                            case HistorySavedActionsEnum.Cols:
                                description = String.Format(Strings.History.Cols, _pane.Cols); break;
                            case HistorySavedActionsEnum.Continuous:
                                description = _pane.Continuous ? Strings.History.ContinuousTrue : Strings.History.ContinuousFalse; break;
                            case HistorySavedActionsEnum.HideMarginsState:
                                description = String.Format(Strings.History.HideMarginsState, _pane.HideMarginsState); break;
                            case HistorySavedActionsEnum.PageLayout:
                                description = String.Format(Strings.History.PageLayout, _pane.PageLayout); break;
                            case HistorySavedActionsEnum.PrinterSettings:
                                // A null PrinterSettings is described with a fixed placeholder
                                // name instead of being dereferenced.
                                description = String.Format(Strings.History.PrinterSettings, _pane.PrinterSettings != null ? _pane.PrinterSettings.PrinterName : "<no printer>"); break;
                            case HistorySavedActionsEnum.PrintingLayout:
                                description = _pane.PrintingLayout ? Strings.History.PrintingLayoutTrue : Strings.History.PrintingLayoutFalse; break;
                            case HistorySavedActionsEnum.Rows:
                                description = String.Format(Strings.History.Rows, _pane.Rows); break;
                            case HistorySavedActionsEnum.Scroll:
                                description = Strings.History.Scroll; break;
                            case HistorySavedActionsEnum.ShowPrintableArea:
                                description = _pane.ShowPrintableArea ? Strings.History.ShowPrintableAreaTrue : Strings.History.ShowPrintableAreaFalse; break;
                            case HistorySavedActionsEnum.ShowRulers:
                                description = String.Format(Strings.History.ShowRulers, _pane.ShowRulers); break;
                            case HistorySavedActionsEnum.ZoomFactor:
                                description = String.Format(Strings.History.Zoom, _pane.ZoomFactor); break;
                            case HistorySavedActionsEnum.ZoomMode:
                                description = String.Format(Strings.History.ZoomMode, _pane.ZoomMode); break;
                            default:
                                description = _historyItemAction.ToString(); break;
                        }

                        _pane.AddCurrentViewStateToHistory(_historyItemAction, description, false);
                    }

                    // only Zoom method uses Busy, everything else has its own busy indication
                    if (_historyItemAction != HistorySavedActionsEnum.ZoomFactor
                        && _historyItemAction != HistorySavedActionsEnum.ZoomMode)
                    {
                        // Mirrors the constructor: Busy is cleared under the same zoom exception
                        // and only in the outermost section.
                        _pane.Busy = false;
                    }
                }

                // Always decremented, even when the pane is disposed, so every section returns the
                // counter to its earlier value.
                --_pane._inPageLayout;
            }
            #endregion IDisposable implementation
        }
        #endregion InPageLayout

        #region busy section

        /// <summary>
        /// Marks the pane busy for the length of a using block. Busy is set as a plain flag, not a
        /// count, so disposing any BusySection sets it false even while another is still open.
        /// </summary>
        public class BusySection : IDisposable
        {
            private FenleVelPane _pane;

            public BusySection(FenleVelPane pane)
            {
                // pane is dereferenced before it is stored, so a null pane throws here rather than
                // in Dispose.
                pane.Busy = true;
                _pane = pane;
            }
            #region IDisposable implementation

            public void Dispose()
            {
                _pane.Busy = false;
            }
            #endregion IDisposable implementation
        }
        #endregion busy section
    }

    #region visited documents and view history support

    /// <summary>
    /// Cancel starts false; a handler sets it to stop the visited document from being added.
    /// </summary>
    public class VisitedDocumentAddingEventArgs : CancelEventArgs
    {
        private VisitedDocument _visitedDocument;

        public VisitedDocumentAddingEventArgs(VisitedDocument visitedDocument)
            : base(false)
        {
            _visitedDocument = visitedDocument;
        }

        public VisitedDocument VisitedDocument
        {
            get { return _visitedDocument; }
        }
    }

    /// <summary>
    /// Cancel starts false; a handler sets it to keep the history item out of the view history.
    /// </summary>
    public class HistoryItemAddingEventArgs : CancelEventArgs
    {
        private ViewHistoryItem _historyItem;

        public HistoryItemAddingEventArgs(ViewHistoryItem historyItem): base(false)
        {
            _historyItem = historyItem;
        }

        public ViewHistoryItem HistoryItem
        {
            get { return _historyItem; }
        }
    }

    // this is class for all e.UserData's when non-generic
    public class SaveVisitedDocumentEventArgs : EventArgs
    {
        /// <summary>
        /// Handlers may replace UserData, so the value read after the event is raised can differ
        /// from the one passed to the constructor.
        /// </summary>
        private object _userData;

        public SaveVisitedDocumentEventArgs(object userData)
        {
            _userData = userData;
        }

        public object UserData
        {
            set { _userData = value; }
            get { return _userData; }
        }
    }

    /// <summary>
    /// Loading variant: it carries the same user data plus a Document that a handler fills in,
    /// which stays null until set.
    /// </summary>
    public class LoadVisitedDocumentEventArgs : SaveVisitedDocumentEventArgs
    {
        private object _document;

        public LoadVisitedDocumentEventArgs(object userData): base(userData)
        {
        }

        public object Document
        {
            set { _document = value; }
            get { return _document; }
        }
    }

    #endregion

    #region Hyperlink support

    public class HyperlinkEventArgs : EventArgs
    {
        private C1Hyperlink _hyperlink;

        public HyperlinkEventArgs(C1Hyperlink hyperlink)
            : base()
        {
            _hyperlink = hyperlink;
        }

        public C1Hyperlink Hyperlink
        {
            get { return _hyperlink; }
        }
    }

    /// <summary>
    /// Carries its own Cancel flag, false by default, which handlers set to stop a hyperlink jump.
    /// </summary>
    public class HyperlinkJumpEventArgs : HyperlinkEventArgs
    {
        private bool _cancel;

        public HyperlinkJumpEventArgs(C1Hyperlink hyperlink)
            : base(hyperlink)
        {
        }

        public bool Cancel
        {
            get { return _cancel; }
            set { _cancel = value; }
        }
    }

    public class HyperlinkMouseEventArgs : MouseEventArgs
    {
        private C1Hyperlink _hyperlink;

        /// <summary>
        /// Copies the button, clicks, position and delta from e, which must not be null, and
        /// attaches the hyperlink.
        /// </summary>
        public HyperlinkMouseEventArgs(MouseEventArgs e, C1Hyperlink hyperlink)
            : base(e.Button, e.Clicks, e.X, e.Y, e.Delta)
        {
            _hyperlink = hyperlink;
        }

        public C1Hyperlink Hyperlink
        {
            get { return _hyperlink; }
        }
    }
    #endregion

    #region misc event args
    /// <summary>
    /// Handled starts false; a handler sets it to report that it has dealt with the input action on
    /// the render object.
    /// </summary>
    public class FormsUserActionEventArgs : EventArgs
    {
        private bool _handled;
        private UserActionEnum _userAction;
        private InputAction _inputAction;
        private RenderInputBase _renderObject;

        public FormsUserActionEventArgs(RenderInputBase renderObject, UserActionEnum userAction, InputAction inputAction)
        {
            _userAction = userAction;
            _inputAction = inputAction;
            _renderObject = renderObject;
        }

        public UserActionEnum UserAction
        {
            get { return _userAction; }
        }

        public InputAction InputAction
        {
            get { return _inputAction; }
        }


        public RenderInputBase RenderObject
        {
            get { return _renderObject; }
        }

        public bool Handled
        {
            set { _handled = value; }
            get { return _handled; }
        }
    }

    /// <summary>
    /// Gives access to document action handler the event is associated with
    /// </summary>
    public class DocumentActionEventArgs : EventArgs
    {
        private ActionHandlerBase _actionHandler;
        private bool _handled;

        public DocumentActionEventArgs(ActionHandlerBase actionHandler)
        {
            _actionHandler = actionHandler;
        }

        public ActionHandlerBase ActionHandler
        {
            get { return _actionHandler; }
        }

        /// <summary>
        /// Starts false; a handler sets it to mark the document action as dealt with.
        /// </summary>
        public bool Handled
        {
            set { _handled = value; }
            get { return _handled; }
        }
    }

    /// <summary>
    /// Holds options relative to backward or forward compatibility.
    /// Backward compatibility means that we can turn legacy feature on to keep behavior we had before.
    /// Forward compatibility refers to unusual behavior or features, some of which we are going to add in
    /// the future, so that you can test and start using them before they become default.
    /// </summary>
    public class CompatibilityOptions
    {
        /// <summary>
        /// These bool constants only feed the DefaultValue attributes. c_DefFlags must set exactly
        /// the bits whose constant here is true, or the designer defaults and ShouldSerialize
        /// disagree.
        /// </summary>
        private const bool c_DefLegacyPageBorder = false;
        private const bool c_DefLegacyMouseTrack = false;
        private const bool c_DefHideMarginsOnSingleClick = false;
        private const bool c_DefDefaultSmoothingMode = false;
        /// <summary>
        /// This default is true, so the bit starts set after construction and after Reset.
        /// </summary>
        private const bool c_DefClipboardHtmlSupport = true;

        // bit holders now
        private const int c_flgLegacyPageBorder = 0x1;
        /// <summary>
        /// Each option owns one distinct bit, so the options can be changed independently within
        /// _flags.
        /// </summary>
        private const int c_flgLegacyMouseTrack = 0x2;
        private const int c_flgHideMarginsOnSingleClick = 0x4;
        private const int c_flgDefaultSmoothingMode = 0x8;
        private const int c_flgClipboardHtmlSupport = 0x10;
        /// <summary>
        /// The default mask has only the clipboard HTML bit set, 0x10.
        /// </summary>
        private const int c_DefFlags = c_flgClipboardHtmlSupport;

        private int _flags = c_DefFlags;

        #region backward compatibility

        /// <summary>
        /// Copies the whole mask from source, which must not be null; no bits are merged.
        /// </summary>
        public void AssignFrom(CompatibilityOptions source)
        {
           _flags = source._flags;
        }

        public void Reset()
        {
            _flags = c_DefFlags;
        }

        /// <summary>
        /// Only a mask that differs from the defaults is serialized, so options that all hold their defaults are left out.
        /// </summary>
        public bool ShouldSerialize()
        {
            // Example: the defaults give 0x10. Setting LegacyMouseTrack makes 0x12, so this
            // returns true; clearing it again restores 0x10, so it returns false.
            return _flags != c_DefFlags;
        }

        [DefaultValue(c_DefLegacyPageBorder)]
        [C1Description("CompatibilityOptions.LegacyPageBorder", "Indicates whether FenleVelPane should use legacy method to draw shadows around pages.")]
        public bool LegacyPageBorder
        {
            get { return GetFlag(_flags, c_flgLegacyPageBorder); }
            set { SetFlag(ref _flags, c_flgLegacyPageBorder, value); }
        }

        [DefaultValue(c_DefLegacyMouseTrack)]
        [C1Description("CompatibilityOptions.LegacyMouseTrack", "Indicates whether FenleVelPane should use legacy method to draw mouse tracks on rulers if TrackMousePosition is true.")]
        public bool LegacyMouseTrack
        {
            get { return GetFlag(_flags, c_flgLegacyMouseTrack); }
            set { SetFlag(ref _flags, c_flgLegacyMouseTrack, value); }
        }

        [DefaultValue(c_DefHideMarginsOnSingleClick)]
        [C1Description("CompatibilityOptions.HideMarginsOnSingleClick", "Indicates whether a single mouse click (rather than a double click) should hide/show page margins in FenleVelPane.")]
        public bool HideMarginsOnSingleClick
        {
            get { return GetFlag(_flags, c_flgHideMarginsOnSingleClick); }
            set { SetFlag(ref _flags, c_flgHideMarginsOnSingleClick, value); }
        }

        [DefaultValue(c_DefDefaultSmoothingMode)]
        [C1Description("CompatibilityOptions.DefaultSmoothingMode", "Indicates whether default System.Drawing.Drawing2D.SmoothingMode is used to draw preview pages. If this value is false, pages are drawn using antialiased smoothing mode.")]
        public bool DefaultSmoothingMode
        {
            get { return GetFlag(_flags, c_flgDefaultSmoothingMode); }
            set { SetFlag(ref _flags, c_flgDefaultSmoothingMode, value); }
        }

        [DefaultValue(c_DefClipboardHtmlSupport)]
        [C1Description("CompatibilityOptions.ClipboardHtmlSupport", "Indicates whether CF_HTML clipboard format is provided when copying selection to clipboard.")]
        public bool ClipboardHtmlSupport
        {
            get { return GetFlag(_flags, c_flgClipboardHtmlSupport); }
            set { SetFlag(ref _flags, c_flgClipboardHtmlSupport, value); }
        }

        /// <summary>
        /// True if any bit of flagMask is set in flags.
        /// </summary>
        internal static bool GetFlag(int flags, int flagMask)
        {
            return (flags & flagMask) != 0;
        }
        /// <summary>
        /// Sets or clears only the bits of flagMask and leaves the others as they are: 0x10 with
        /// mask 0x2 and true gives 0x12, and 0x12 with mask 0x2 and false gives 0x10.
        /// </summary>
        internal static void SetFlag(ref int flags, int flagMask, bool value)
        {
            if (value)
                flags |= flagMask;
            else
                flags &= ~flagMask;
        }
        #endregion backward compatibility
    }
    #endregion misc event args
}
