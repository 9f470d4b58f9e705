/*
 * Works out how the preview pane lays out, zooms and scrolls its pages, runs its mouse operations,
 * and binds it to a document. Page descriptors in the two-dimensional _pageDescs grid (rows by
 * columns) supply each page's preview rectangle. _updatePreviewLayout refreshes those descriptors,
 * fits the zoom factor to the zoom mode, then recomputes page offsets and scroll extents and
 * invalidates. Pan, drag, select, rubber-band zoom and margin resize share the
 * _mouseOpStartPos/_mouseOpCurrPos state and a timer that scrolls while they run, and
 * _finishMouseOp ends them. A document assigned while the pane is busy is applied later by a
 * polling timer, and user edits to pages swap in a detached document.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Reflection;
using SmartAssembly.Attributes;		// for Do Not Obfuscate
using C1.FenleVel;
using C1.FenleVel.Export;

using C1.Win.Themes.Shared;
using static C1.Win.FenleVel.Util;

namespace C1.Win.FenleVel
{
    public partial class FenleVelPane : System.Windows.Forms.Panel,
	C1.Win.Themes.Shared.IC1ThemeControl, INotifyPropertyChanged, ISupportInitialize,
		       C1.FenleVel.ICollectionOwner
    {
	//--------------------------------------------------
	// calculates the page visibility on the screen
	double _getPageVisibility(PageDesc pd)
	{
	    // A null descriptor or a page that may not be shown counts as 0% visible.
	    if (pd == null || !_isPageShowable(pd.PageIdx))
	    {
		return 0;
	    }
	    
	    // The client preview area is divided by ZoomFactor into unzoomed preview units and shifted
	    // by the scroll position, so it shares coordinates with PreviewRect; for example, an
	    // 800x600 area at zoom 2 covers a 400x300 region.
	    RectangleF prw = DrawingUtil.ZoomRect( new RectangleF(PointF.Empty, PreviewRectangle.Size), 1/ZoomFactor);
	    prw.Offset(-_scrollPosition.X, -_scrollPosition.Y);
	    prw.Intersect(pd.PreviewRect);
	    // Percentage of the page area that is on screen, rounded to two decimals; for example, a
	    // 100x200 page with a 100x50 visible strip gives 25. No overlap leaves an empty rectangle
	    // and gives 0.
	    return Math.Round(prw.Width * prw.Height * 100 / (pd.PreviewRect.Width * pd.PreviewRect.Height),2);
	}
	
	//--------------------------------------------------
	// Calculates the top and height of the visible part of the preview, in preview area coordinates
	void _calcShowableRowsTopHeight(out int top, out int height)
	{
	    // In continuous mode the whole layout height counts as showable.
	    if (Continuous) 
	    {
		top = 0;
		height = _maxSize.Height;
	    }
	    else 
	    {
		int rowIdx, rowCount;
		_getNonContShowableRows(out rowIdx, out rowCount);
		int cols = _pageDescs.GetLength(1);
		// top starts at int.MaxValue so the first page found sets it; with no showable row (rowIdx
		// -1), top stays int.MaxValue and height stays 0.
		top = int.MaxValue;
		height = 0;
		if (rowIdx != -1)
		{
		    for(int r=rowIdx; r<rowIdx+rowCount; r++)
		    {
			// Each row adds the height of its tallest page; rows whose tallest pages are 1100 and
			// 1000 give 2100, and gaps between rows are not added.
			int rhh = 0;
			for(int c=0; c<cols; c++)
			{
			    if (_pageDescs[r,c] != null)
			    {
				top = (int)Math.Min(top, _pageDescs[r,c].PreviewRect.Y);
				rhh =  (int)Math.Max(rhh, _pageDescs[r,c].PreviewRect.Height);
			    }
			}
			height += rhh;
		    }
		    // Moves the result from layout coordinates into preview area coordinates.
		    top += _pagesOffset.Y;
		}
	    }	    
	}

	// change zoom factor to match the zoom mode
	void _updateZoomFactor()
	{
	    // Starting from the current factor means Custom mode leaves it unchanged.
	    double zf = ZoomFactor;
	    float newscrl = 0;

	    switch (_zoomMode)
	    {
	    case ZoomModeEnum.ActualSize:
		zf = 1;
		break;
	    case ZoomModeEnum.Custom:
		break;
	    case ZoomModeEnum.PageWidth:
	    case ZoomModeEnum.TextWidth:
	    case ZoomModeEnum.WholePage:
		// Forces a descriptor update only outside a layout pass, so that _maxSize is known before
		// it is used as a divisor below.
		if (_maxSize.IsEmpty && _inPageLayout == 0)		// info not available, forced update
		{
		    _updatePageDescs();
		}

		if (Pages.Count == 0 || (StartPageIdx < 0 && StartPageIdx >= Pages.Count))
		{
		    break;
		}

		// Text width fitting applies only while vertical margins are shown; otherwise it falls
		// through to the page-width calculation.
		if (_zoomMode == ZoomModeEnum.TextWidth && !_hidingVertMargins)
		{
		    float textLeft;
		    float textWidth = _findTextWidth(out textLeft);
		    // Adds 2% of the text width on each side; text 500 wide gives padding 10, so a
		    // 520-pixel preview yields zoom 1 and scrolls to the text's left edge minus 10.
		    float padding = textWidth * 0.02f;
		    zf = (double)PreviewRectangle.Width / (textWidth + padding * 2f);
		    newscrl = textLeft - padding;
		}
		else 
		{
		    // Page-width fit: preview width over the widest layout width.
		    zf = (double)PreviewRectangle.Width / _maxSize.Width;

		    if (_zoomMode == ZoomModeEnum.WholePage)
		    {
			// WholePage also fits the height: two side paddings, plus padding between rows when
			// not continuous, plus the start page's height times Rows (once in continuous mode).
			// The smaller of the width and height ratios wins.
			double previewHeight = 
			    SidesPadding.Height * 2 +		// left/top padding, shifted to the right/down
			    (Continuous ? 0 : PagesPaddingCurr.Height * (Rows - 1));		// padding between pages
			PageDesc pd = _pageDescByPageIdx(StartPageIdx);
			if (pd != null)
			{
			    previewHeight += pd.PreviewRect.Height * (Continuous ? 1 : Rows);
			}
			zf = Math.Min(zf, PreviewRectangle.Height / previewHeight);
		    }
		}
		break;
	    }

	    // padding is included
	    if (Math.Round(zf - ZoomFactor, 3) != 0) 
	    {
		// The counter is raised around the assignment so that code testing _inPageLayout, such as
		// _printOptions_PropertyChanged, treats the change as happening inside a layout pass.
		// Differences below the third decimal are ignored.
		_inPageLayout++;		// no layout
		ZoomFactor = zf;
		_inPageLayout--;
	    }

	    if (newscrl != 0) 
	    {
				    // it's faster this way then with calling UpdatePreviewLayout
		_setScrollSize(true);
		// The scroll extent and page offsets are refreshed before scrolling to the text's left
		// edge. The value is passed negated, as in _zoomToRect.
		_calcPagesOffset();
		_updateScrollPosition(-newscrl, _scrollPosition.Y, true);
	    }
	}

	// reflects the state about pages,
	//	zooming, ensure position; invalidation is prepared
	void _updatePreviewLayout(bool updatePageDescs, bool append)
	{
	    if (updatePageDescs)
	    {
		// Descriptors come first because _updateZoomFactor reads _maxSize and the page rectangles
		// from them.
		_updatePageDescs(append);
	    }
	    double oldZoomFactor = ZoomFactor;
	    _updateZoomFactor();
	    _calcPagesOffset();
	    _adjustVertScrollPos();
	    // A zoom change lets _setScrollSize reset the scroll position; otherwise the current
	    // position is re-applied against the new extents.
	    bool resetScrollPos = oldZoomFactor != ZoomFactor;
	    _setScrollSize(resetScrollPos);			// can change zoomFactor itself
	    if (!resetScrollPos)
	    {
		_updateScrollPosition(_scrollPosition.X, _scrollPosition.Y, true);
	    }
	    Invalidate();
	}
	// use if updateDescs is true and there is no appending > when
	//	no growth of pages is possible
	void _updatePreviewLayout()
	{
	    // Full descriptor rebuild without appending pages.
	    _updatePreviewLayout(true, false);
	}

	// assumed no page count change
	void _updateSinglePagePreview(int pageIdx)
	{
	    if (_updateSinglePageDesc(pageIdx)) 		// only one desc was updated
	    {
		// Repaints only when the page lies in a visible row; otherwise no redraw
		// happens.
		if (_pageDescOfVisiblePage(pageIdx) != null)
		{
		    Invalidate();
		}
	    }
	    else 
	    {
		// If the one descriptor could not be updated on its own, the whole layout is rebuilt.
		_updatePreviewLayout(true, false);
	    }
	}
	
	// find width of all text shown in the preview
	// used for text width option
	// result in preview page coordinates
	float _findTextWidth(out float offset)
	{
	    // Only the first descriptor found in each column of the visible rows counts. The leftmost
	    // such column sets the text's left edge and the rightmost sets its right edge.
	    bool[] seenCols = new bool[Cols];
	    float scrl = 0;
	    float maxx = 0;
	    int mincol = int.MaxValue;
	    int maxcol = int.MinValue;
	    for (int r= _visibleRowIdx; r<_visibleRowIdx+_visibleRowCount; r++)
	    {
		for (int c=0; c<Cols; c++)
		{
		    PageDesc pd = _pageDescs[r,c];
		    if (!seenCols[c] && pd != null)
		    {
			seenCols[c] = true;
			if (mincol > c) 
			{
			    // Left text edge = page left + location in preview + left margin; for example 20 +
			    // 0 + 50 = 70. A right page at 20, 600 wide at page zoom 1 with a 50 right margin
			    // ends at 570, so the width is 500 and the offset is 70. With no visible page,
			    // both results are 0.
			    scrl = pd.PreviewRect.Left + pd.LocInPreview.X + pd.Margins.Left;
			    mincol = c;
			}
			if (maxcol < c)
			{
			    maxx = (float)(pd.PreviewRect.Left + pd.LocInPreview.X + pd.PageSize.Width * pd.PageZoom - pd.Margins.Right);
			    maxcol = c;
			}
		    }
		}
	    }
	    offset = scrl;
	    return maxx - scrl;
	}
	
	//------------------------------------------------
	// Assumed current is the best at the moment
	bool _hidingHorzMargins
	{
	    // True while horizontal margins are hidden in the current hide-margins state.
	    get { return (_hideMarginsState & HideMarginsFlags.Horizontal) != 0; }
	}
	bool _hidingVertMargins
	{
	    get { return (_hideMarginsState & HideMarginsFlags.Vertical) != 0; }
	}
	
	void _setCursor()
	{
	    // Set when an active pan or drag has chosen the cursor; otherwise the cursor follows the
	    // mouse mode.
	    bool nonDefault = false;
	    switch (_mouseOpInProgress)
	    {
	    case MouseOpEnum.Pan:
		switch (_panWorldDir)
		{
		case WorldDirectionFlags.None:
		    // Before any pan direction is known, the marker shows the axes that can scroll. With
		    // neither scrollbar enabled, the cursor is left as it is.
		    if (_hscrollbar.Enabled && _vscrollbar.Enabled) Cursor = _cursors.PanMarker;
		    else if (_hscrollbar.Enabled ) Cursor = _cursors.PanMarkerEW;
		    else if (_vscrollbar.Enabled) Cursor = _cursors.PanMarkerNS;
		    break;
		case WorldDirectionFlags.North:
		    Cursor = _cursors.PanMarkerN;
		    break;
		case WorldDirectionFlags.NorthEast:
		    Cursor = _cursors.PanMarkerNE;
		    break;
		case WorldDirectionFlags.East:
		    Cursor = _cursors.PanMarkerE;
		    break;
		case WorldDirectionFlags.SouthEast:
		    Cursor = _cursors.PanMarkerSE;
		    break;
		case WorldDirectionFlags.South:
		    Cursor = _cursors.PanMarkerS;
		    break;
		case WorldDirectionFlags.SouthWest:
		    Cursor = _cursors.PanMarkerSW;
		    break;
		case WorldDirectionFlags.West:
		    Cursor = _cursors.PanMarkerW;
		    break;
		case WorldDirectionFlags.NorthWest:
		    Cursor = _cursors.PanMarkerNW;
		    break;
		}
		nonDefault = true;		// make sure screw marker stays
		break;
	    case MouseOpEnum.Drag:
		Cursor = _cursors.HandGrab;
		nonDefault = true;
		break;
	    case MouseOpEnum.None:				// set accoriding to MouseMode
		break;
	    case MouseOpEnum.ZoomIn:
		break;
	    case MouseOpEnum.ZoomOut:
		break;
	    case MouseOpEnum.Select:	// select
		break;
	    }
	    
	    if (!nonDefault)
	    {
		switch (_mouseMode)
		{
		case MouseModeEnum.Hand:
		    Cursor = _cursors.HandHover;
		    break;
		case MouseModeEnum.Select:
		    Cursor = Cursors.IBeam;
		    break;
		case MouseModeEnum.Zoom:
		    Cursor = _cursors.ZoomIn;
		    break;
		case MouseModeEnum.ZoomOut:
		    Cursor = _cursors.ZoomOut;
		    break;
		default: 
		    Cursor = Cursors.Default;
		    break;
		}
	    }
	}

	//-------------------------------------------------
	void _zoomToRect(Rectangle zr, bool zoomIn)
	{
	    // zoom rectangle, in scrolled coordinates
	    if (BusyInternal)
	    {
		return;
	    }
	    // The zoom change is wrapped in a layout section tagged with the ZoomFactor history
	    // action.
	    using (new LayoutSection(this, HistorySavedActionsEnum.ZoomFactor))
	    {
		Rectangle pr = PreviewRectangle;
		double oldZF = ZoomFactor;

		// Offset of the rectangle's centre from the preview centre in pixels, then converted to
		// preview units with the zoom factor from before zooming, minus the pages offset.
		double	pagex =  (zr.X + zr.Width / 2) 
		    - pr.X - pr.Width / 2;
		double	pagey =	(zr.Y + zr.Height / 2)
		    - pr.Y - pr.Height / 2;
		pagex /= ZoomFactor;		// note: zf t zoomfactor before zooming!
		pagey /= ZoomFactor;
		pagex -= _pagesOffset.X;
		pagey -= _pagesOffset.Y;
	    
		// Switching to Custom keeps the zoom mode from refitting the factor that is set next.
		ZoomMode = ZoomModeEnum.Custom;
	    
		if (zoomIn)
		{
		    // An empty rectangle (a click) steps to the next zoom factor. Otherwise the zoom grows
		    // by the smaller of the width and height ratios so the whole rectangle fits; an
		    // 800x600 preview and a 200x100 rectangle give min(4, 6) = 4.
		    if (zr.Width == 0 || zr.Height == 0)
		    {
			ZoomFactor = _nextZoomFactor(zoomIn);
		    }
		    else 
		    {
			ZoomFactor *= Math.Min( Math.Abs((double)pr.Width / (double)zr.Width),
						Math.Abs((double)pr.Height / (double)zr.Height) );
		    }
		}
		else 
		{
		    if (zr.Width == 0 || zr.Height == 0)
		    {
			// A click while zooming out divides the factor by 1.2.
			ZoomFactor /= 1.2;
		    }
		    else
		    {
			ZoomFactor /= Math.Min( Math.Abs((double)pr.Width / (double)zr.Width),
						Math.Abs((double)pr.Height / (double)zr.Height) );
		    }
		}
	    
		// Adds half the growth of the preview width at the new scale, in new-scale units; for
		// width 800, old zoom 1 and new zoom 2: (1600 - 800) / 2 / 2 = 200.
		pagex += (int)Math.Round( (pr.Width * (ZoomFactor / oldZF) - pr.Width) / 2 / ZoomFactor );
		pagey += (int)Math.Round( (pr.Height * (ZoomFactor / oldZF) - pr.Height) / 2 / ZoomFactor );
	    
		// Scroll positions are passed negated, as the page coordinates found above.
		_updateScrollPosition(-pagex, -pagey, false);
	    }
	}
	
	// exit mouse op; cancel resets the doc
	bool _finishMouseOp(bool cancel)
	{
	    // Returns false when nothing was in progress, so callers can tell whether an operation
	    // ended.
	    if (_mouseOpInProgress == MouseOpEnum.None)
	    {
		return false;
	    }

	    MouseOpEnum prev = _mouseOpInProgress;
	    // Cleared before the switch so that _zoomToRect and _setCursor, reached from here, see no
	    // operation in progress. The timer is stopped so it cannot act on the ending operation.
	    _mouseOpInProgress = MouseOpEnum.None;
	    MarginIndexEnum marginIndex = MarginIndexEnum.None;
	    float marginValue = 0;
	    _mouseTimer.Stop();
	    switch (prev)
	    {
	    case MouseOpEnum.Drag:
		// Scrolling operations unlock history under the Scroll action when they end.
		UnlockHistory(HistorySavedActionsEnum.Scroll, Strings.History.Scroll);
		break;
	    case MouseOpEnum.Pan:
		Invalidate(_panMarkerRect);
		_panMarkerRect = Rectangle.Empty;
		UnlockHistory(HistorySavedActionsEnum.Scroll, Strings.History.Scroll);
		break;
	    case MouseOpEnum.Select:
		_selection.Stop();
		UnlockHistory(HistorySavedActionsEnum.Scroll, Strings.History.Scroll);
		break;
	    case MouseOpEnum.ZoomIn:
	    case MouseOpEnum.ZoomOut:
		// The rubber band is ended first; cancelling skips the zoom.
		_drawZoomRect(RubberDrawOp.End);
		if (!cancel)
		{
		    Rectangle zr = DrawingUtil.RectFromCorners(_mouseOpStartPos, _mouseOpCurrPos);
		    _zoomToRect(zr, prev == MouseOpEnum.ZoomIn);
		}
		break;
	    case MouseOpEnum.MarginResize:
		_drawMarginResizeLine(RubberDrawOp.End);
		if (!cancel)
		{
		    // Margin index and value are read before the resizer is dropped, then applied only
		    // after the state is reset and only when the pane is not busy.
		    marginIndex = _marginResizer.MarginIndex;
		    marginValue = _marginResizer.MarginValue;
		}
		_marginResizer = null;
		break;
	    }
		    
	    _panWorldDir = WorldDirectionFlags.None;
	    _mouseOpStartPos = _mouseOpCurrPos = Point.Empty;
	    _mouseOpAltMode = false;
	    _setCursor();
            
	    if (!BusyInternal && marginIndex != MarginIndexEnum.None) 
	    {
		_setPageMargin(marginIndex, marginValue);
	    }

	    return true;
	}
	
	private void _mouseTimer_Tick(object sender, EventArgs e)
	{
	    // Guards against re-entry while a tick is still running.
	    if (_mouseTimerBlock)
	    {
		return;
	    }
	    _mouseTimerBlock = true;
	    // Losing focus outside the designer cancels the operation.
	    if (!this.Focused && !DesignMode)
	    {
		_finishMouseOp(true);
	    }
	    else 
	    {
		int deltaX=0, deltaY=0;
	    
		switch (_mouseOpInProgress)
		{
		case MouseOpEnum.None:
		    break;
		case MouseOpEnum.Pan:
		{
		    WorldDirectionFlags prevDir = _panWorldDir;
		    _panWorldDir = WorldDirectionFlags.None;
		    if (_vscrollbar.Enabled)
		    {
			// Pan speed is half the pointer's distance from the start point per tick; within
			// c_mouseMarkerRadius the delta is zeroed and no direction is set. For example, start
			// Y 100 and current Y 140 give deltaY 20 and South when 40 exceeds the radius.
			deltaY = (_mouseOpCurrPos.Y - _mouseOpStartPos.Y) / 2;
			if (_mouseOpCurrPos.Y < _mouseOpStartPos.Y - c_mouseMarkerRadius)
			{
			    _panWorldDir = WorldDirectionFlags.North;
			}
			else if (_mouseOpCurrPos.Y > _mouseOpStartPos.Y + c_mouseMarkerRadius)
			{
			    _panWorldDir = WorldDirectionFlags.South;
			}
			else 
			{
			    deltaY = 0;
			}
		    }
		    if (_hscrollbar.Enabled)
		    {
			deltaX = (_mouseOpCurrPos.X - _mouseOpStartPos.X) / 2;
			if (_mouseOpCurrPos.X < _mouseOpStartPos.X - c_mouseMarkerRadius)
			{
			    // Horizontal flags are ORed onto the vertical one, so a diagonal pan carries both.
			    _panWorldDir |= WorldDirectionFlags.West;
			}
			else if (_mouseOpCurrPos.X > _mouseOpStartPos.X + c_mouseMarkerRadius)
			{
			    _panWorldDir |= WorldDirectionFlags.East;
			}
			else
			{
			    deltaX = 0;
			}
			
		    }
		    if (_panWorldDir != prevDir)
		    {
			_setCursor();
		    }
		    _scroll(deltaX, deltaY, true);
		    _drawPanMarker();
		    break;
		}	// mouseOpPane
		case MouseOpEnum.Select:
		    {
			_scrollToOutsideMouse(_mouseOpCurrPos, true);
			_extendSelectionToPoint(_mouseOpCurrPos);
		    }
		    break;
		case MouseOpEnum.ZoomIn:
		case MouseOpEnum.ZoomOut:
		    _drawZoomRect(RubberDrawOp.Erase);
		    {
			PointF oldScPos = _scrollPosition;
			_scrollToOutsideMouse(_mouseOpCurrPos, false);
			// The scroll change is converted back to pixels with ZoomFactor, and the start point
			// moves by it so the rubber-band anchor stays on the same page content.
			deltaX = (int)Math.Round( (_scrollPosition.X - oldScPos.X) * ZoomFactor );
			deltaY = (int)Math.Round( (_scrollPosition.Y - oldScPos.Y) * ZoomFactor );
			_mouseOpStartPos.Offset(deltaX, deltaY);
		    }
		    _drawZoomRect(RubberDrawOp.Draw);
		    break;
		case MouseOpEnum.MarginResize:
		    _drawMarginResizeLine(RubberDrawOp.Erase);

		    PointF oSP = _scrollPosition;
		    // Margin resize scrolls only along the axis the margin moves: top/bottom margins use
		    // the mouse Y with X pinned inside the preview, and left/right margins use X.
		    _scrollToOutsideMouse(_marginResizer.TopBottom ? 
					  new Point(PreviewRectangle.X, _mouseOpCurrPos.Y) :		// for tb we care only about y
					  new Point(_mouseOpCurrPos.X, PreviewRectangle.Y), false);		// for lr we care only about x
		    deltaX = (int)Math.Round( (_scrollPosition.X - oSP.X) * ZoomFactor);
		    deltaY = (int)Math.Round( (_scrollPosition.Y - oSP.Y) * ZoomFactor);
		    _mouseOpStartPos.Offset(deltaX, deltaY);
		    // The resizer moves by whichever delta is nonzero, horizontal first.
		    _marginResizer.Offset( deltaX == 0 ? deltaY : deltaX);
		    // Holding Ctrl alone switches the resize into alt mode.
		    _mouseOpAltMode = Control.ModifierKeys == Keys.Control;

		    _drawMarginResizeLine(RubberDrawOp.Draw);
		    break;
		}
	    }
	    _mouseTimerBlock = false;
	}
	
	HideMarginsFlags _testClientPointInGap(Point p, HideMarginsFlags test)
	{
	    // Hit tolerance is 6 pixels in preview units; at zoom 2 it is 3. Gaps narrower than this
	    // are inflated by half of it on each side.
	    int sens = (int)(6 / ZoomFactor);
	    HideMarginsFlags res = HideMarginsFlags.None;
	    if (!PreviewRectangle.Contains(p))
	    {
		return res;
	    }
	    p = _clientToPageView(p);
	    int lastVisRowEx = Math.Min(_visibleRowIdx+_visibleRowCount, _pageDescs.GetLength(0));
	    
	    if ((test & HideMarginsFlags.Horizontal) != 0)
	    {
		// Horizontal gaps run from the previous row's bottom to the top of the next row's first
		// page. The first visible row starts above the layout, at minus the pages offset.
		float prevBottomEdge = _visibleRowIdx == 0 ? -_pagesOffset.Y : 0;
		for (int r=_visibleRowIdx; r<lastVisRowEx; r++)
		{
		    PageDesc pd = null;
		    for (int c=0; c<_pageDescs.GetLength(1); c++) 
		    {
			pd = _pageDescs[r,c];
			if (pd != null) break;
		    }
		    // A visible row with no descriptor ends the test with no hit.
		    if (pd == null) return HideMarginsFlags.None;
		    
		    RectangleF ir = new RectangleF(-_pagesOffset.X, prevBottomEdge,
						   _maxSize.Width + _pagesOffset.X * 2, pd.PreviewRect.Top - prevBottomEdge);
		    if (ir.Height < sens) ir.Inflate(0, sens/2);
		    if (ir.Contains(p))		// in gap, sort of
		    {
			res |= HideMarginsFlags.Horizontal;
			break;
		    }
		    prevBottomEdge = pd.PreviewRect.Bottom;
		    // The last visible row's gap covers everything below it, using a height of 2^30.
		    if (r + 1 == lastVisRowEx)		// last row: since I have no row size, hit everywhere below rect bottom
		    {
			ir = new RectangleF(-_pagesOffset.X, pd.PreviewRect.Bottom,
					       _maxSize.Width + _pagesOffset.X*2, 1073741824f);
			if (ir.Height < sens) ir.Inflate(0, sens/2);
			if (ir.Contains(p))		// in gap, sort of
			{
			    res |= HideMarginsFlags.Horizontal;
			    break;
			}
		    }
		}
	    }
	    
	    if ((test & HideMarginsFlags.Vertical) != 0)
	    {
		// Vertical gaps use the first non-null descriptor of each column across all rows, not only
		// the visible rows.
		int topForOffset = _visibleRowIdx == 0 ? _pagesOffset.Y : 0;
		float prevRightEdge = -_pagesOffset.X;
		
		for (int c=0; c<_pageDescs.GetLength(1); c++)
		{
		    PageDesc pd = null;
		    for (int r=0; r<_pageDescs.GetLength(0); r++)
		    {
			pd = _pageDescs[r,c];
			if (pd != null) break;
		    }
		    if (pd == null) return HideMarginsFlags.None;
		    
		    RectangleF ir = new RectangleF(prevRightEdge, -topForOffset, pd.PreviewRect.Left - prevRightEdge, 
						   _maxSize.Height + topForOffset*2);
		    if (ir.Width < sens) ir.Inflate(sens/2, 0);
		    if (ir.Contains(p))		// in gap, sort of
		    {
			res |= HideMarginsFlags.Vertical;
			break;
		    }
		    prevRightEdge = pd.PreviewRect.Right;
		    // The last column's gap covers everything to its right, using a width of 2^30.
		    if (c + 1 == _pageDescs.GetLength(1))		// last column: since I have no column size, hit everywhere right of rect
		    {
			ir = new RectangleF(pd.PreviewRect.Right, -topForOffset,
					    1073741824f, _maxSize.Height + topForOffset*2);
			if (ir.Width < sens) ir.Inflate(sens/2, 0);
			if (ir.Contains(p))		// in gap, sort of
			{
			    res |= HideMarginsFlags.Vertical;
			    break;
			}
		    }
		}
	    }
	    
	    return res;
	}

	void _drawZoomRect(RubberDrawOp rdo)
	{
	    Point sp = PointToScreen(_mouseOpStartPos), ep = PointToScreen(_mouseOpCurrPos);
	    // In reversible mode the four edges are XOR-drawn, so any operation toggles them: drawing
	    // twice erases. Corners are ordered first, then each edge is clipped to the preview in
	    // screen coordinates.
	    if (_useReversibleDraw)
	    {
		// draw an XOR rectangle around 
		if (sp.X > ep.X)
		{
		    int sv = sp.X; sp.X = ep.X; ep.X = sv;
		}
		if (sp.Y > ep.Y)
		{
		    int sv = sp.Y; sp.Y = ep.Y; ep.Y = sv;
		}
		Rectangle rr11 = new Rectangle(sp.X, sp.Y, ep.X - sp.X, 0);
		Rectangle rr21 = new Rectangle(ep.X, sp.Y, 0, ep.Y - sp.Y);
		Rectangle rr31 = new Rectangle(sp.X, sp.Y, 0, ep.Y - sp.Y);
		Rectangle rr41 = new Rectangle(sp.X, ep.Y, ep.X - sp.X, 0);
						
		Rectangle rr = RectangleToScreen(PreviewRectangle);
						
		rr11.Intersect(rr);		// intersect all with preview rect
		rr21.Intersect(rr);
		rr31.Intersect(rr);
		rr41.Intersect(rr);

		ControlPaint.DrawReversibleLine(rr11.Location, new Point(rr11.Right, rr11.Y), c_invertColor);
		ControlPaint.DrawReversibleLine(rr21.Location, new Point(rr21.X, rr21.Bottom), c_invertColor);
		ControlPaint.DrawReversibleLine(rr31.Location, new Point(rr31.X, rr31.Bottom), c_invertColor);
		ControlPaint.DrawReversibleLine(rr41.Location, new Point(rr41.Right, rr41.Y), c_invertColor);
	    }
	    else if (rdo == RubberDrawOp.Begin || rdo == RubberDrawOp.Draw)
	    {
		// Otherwise a RubberPainter is created on first draw, bounded by the preview's screen
		// rectangle. Erase does nothing in this mode, and End disposes the painter.
		if (_rubberPainter == null) 
		{
		    _rubberPainter = new RubberPainter();
		    _rubberPainter.DrawBegin(RectangleToScreen(PreviewRectangle));
		}
		_rubberPainter.DrawRectangle(sp, ep);
	    }
	    else if (rdo == RubberDrawOp.End && _rubberPainter != null)
	    {
		_rubberPainter.Dispose();
		_rubberPainter = null;
	    }
	    
	}
        
	// zoomOut will return a smaller zoom factor in the list than the current.
	double _nextZoomFactor(bool zoomIn)
	{
	    // Picks the last step below the current factor when zooming out and the first step above
	    // it when zooming in; steps 0.5, 1, 2 at 1.5 give 1 or 2. With no step beyond the current
	    // factor, it is returned unchanged. Without ZoomSteps the factor changes by 10%, clamped
	    // to the min and max.
	    if (ZoomSteps != null)
	    {
		double zf = ZoomFactor;
		double pm = zf, nxt = zf;
		foreach (float f in ZoomSteps) 
		{
		    double zf2 = f;
		    if (zf > zf2) pm = zf2;
		    else if (zf < zf2)
		    {
			nxt = zf2;
			break;
		    }
		}
		if (!zoomIn) return pm;
		return nxt;
	    }
	    else 
	    {
		return Math.Min(Math.Max(ZoomFactor * (zoomIn ? 1.1 : 0.9), MinZoomFactor), MaxZoomFactor);
	    }
	}
	#region History
	private void _historyOptions_PropertyChanged(object sender, PropertyChangedEventArgs e)
	{
	    // Relays option changes as a HistoryOptions property change.
	    OnPropertyChanged("HistoryOptions");
	}

	
	private void _printOptions_PropertyChanged(object sender, PropertyChangedEventArgs e) 
	{
	    // Ignored during a layout pass; otherwise the whole layout is rebuilt.
	    if (_inPageLayout == 0)
	    {
		// change is page changed... 
		_updatePreviewLayout();
	    }
	}
	
	#endregion

	#region PreviewToolTip


	private void _toolTip_GetToolTips(object sender, PreviewToolTip.GetToolTipsEventArgs e)
	{
	    // Hide/show margin tips use double-click wording unless single-click hiding is enabled;
	    // the margin resize tips are always set.
	    if (!this.CompatibilityOptions.HideMarginsOnSingleClick)
	    {
		e.ToolTips[CursorOpEnum.HideMarginsHorz] = Strings.PreviewPaneToolTips.DoubleClickToHideMarginsHorz;
		e.ToolTips[CursorOpEnum.HideMarginsVert] = Strings.PreviewPaneToolTips.DoubleClickToHideMarginsVert;
		e.ToolTips[CursorOpEnum.HideMarginsAll]	 = Strings.PreviewPaneToolTips.DoubleClickToHideMarginsAll;
		e.ToolTips[CursorOpEnum.ShowMarginsHorz] = Strings.PreviewPaneToolTips.DoubleClickToShowMarginsHorz;
		e.ToolTips[CursorOpEnum.ShowMarginsVert] = Strings.PreviewPaneToolTips.DoubleClickToShowMarginsVert;
		e.ToolTips[CursorOpEnum.ShowMarginsAll]	 = Strings.PreviewPaneToolTips.DoubleClickToShowMarginsAll;
	    }
	    else
	    {
		e.ToolTips[CursorOpEnum.HideMarginsHorz] = Strings.PreviewPaneToolTips.HideMarginsHorz;
		e.ToolTips[CursorOpEnum.HideMarginsVert] = Strings.PreviewPaneToolTips.HideMarginsVert;
		e.ToolTips[CursorOpEnum.HideMarginsAll]	 = Strings.PreviewPaneToolTips.HideMarginsAll;
		e.ToolTips[CursorOpEnum.ShowMarginsHorz] = Strings.PreviewPaneToolTips.ShowMarginsHorz;
		e.ToolTips[CursorOpEnum.ShowMarginsVert] = Strings.PreviewPaneToolTips.ShowMarginsVert;
		e.ToolTips[CursorOpEnum.ShowMarginsAll]	 = Strings.PreviewPaneToolTips.ShowMarginsAll;
	    }
	    e.ToolTips[CursorOpEnum.ResizeMarginTop] = Strings.PreviewPaneToolTips.ResizeMarginTop;
	    e.ToolTips[CursorOpEnum.ResizeMarginBottom] = Strings.PreviewPaneToolTips.ResizeMarginBottom;
	    e.ToolTips[CursorOpEnum.ResizeMarginLeft] = Strings.PreviewPaneToolTips.ResizeMarginLeft;
	    e.ToolTips[CursorOpEnum.ResizeMarginRight] = Strings.PreviewPaneToolTips.ResizeMarginRight;
	}
	#endregion

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        internal void SetDocument(object value)
	{
	    // Rulers let go of their page descriptor before the document changes.
	    if ((ShowRulers & ShowRulersFlags.Vertical) != 0)
	    {
		_vertRuler.PageDesc = null;
	    }
	    if ((ShowRulers & ShowRulersFlags.Horizontal) != 0)
	    {
		_horzRuler.PageDesc = null;
	    }
	    // Set while Pages is cleared and refilled, so _testDetachDocument does not treat these
	    // changes as user edits.
	    _internalPagesChange = true;
	    _docHandler.Dispose();
	    _docHandler = DocumentHandlerEmpty.Empty;
	    try 
	    {
		// When detaching, the pages are kept for the new document and no refresh is run.
		if (!_detachingDocument)
		{
		    Pages.Clear();
		}
		if (value != null)
		{
		    _docHandler = DocumentHandlerBase.NewPreviewDocHandler(this, value);
		    
		    if (!_detachingDocument)
		    {
			_docHandler.RefreshPreview();
		    }
		}
	    } 
	    catch 
	    {
		// A failed handler creation leaves the empty handler in place and rethrows.
		_docHandler.Dispose();
		_docHandler = DocumentHandlerEmpty.Empty;
		throw;
	    }
	    finally
	    {
		_internalPagesChange = false;
	    }

	    _previewFileActions.Document = Document;

	    OnPropertyChanged("Document");
	}
	
	internal DocumentHandlerBase DocHandler
	{
	    get { return _docHandler; }
	}

	//## public properties

	[C1Description("FenleVelPane.Document", "Gets or sets the document shown by the preview."), C1Category("Preview"), 
	System.ComponentModel.TypeConverter(typeof(DocumentTypeConverter)),
	System.ComponentModel.DefaultValue(null)] 
	    public object Document
	{
		get 
		{
		    return _docHandler.Document;
		}
		set 
		{
		    // While busy, only the latest value is kept, and a single 200 ms timer retries until
		    // it can be applied.
		    if (!BusyInternal) 
		    {
			UpdateDocument(value);
		    }
		    else 
		    {
			_nextDocument = value;
			if (_timer == null) 
			{
			    _timer = new Timer();
			    _timer.Tick += new EventHandler(WaitTimer_Tick);
			    _timer.Interval = 200;
			    _timer.Enabled = true;
			}
		    }
		}
	}

	private void WaitTimer_Tick(object sender, EventArgs e)
	{
	    // The timer is disposed once the pane is idle or disposed; the pending document is applied
	    // only if the pane still exists.
	    if (base.IsDisposed || !BusyInternal)
	    {
		if (_timer != null)
		{
		    _timer.Dispose();
		    _timer = null;
		}
		if (!base.IsDisposed)
		{
		    object o = _nextDocument;
		    _nextDocument = null;
		    UpdateDocument(o);
		}
	    }
	}

	private void UpdateDocument(object newDocument)
	{
	    // The current document is saved to history before the switch, and the new one is recorded
	    // as a DocumentOpen afterwards.
	    SaveCurrentVisitedDocument();
	    SetDocument(newDocument);
	    AddVisitedDocument(HistorySavedActionsEnum.DocumentOpen);
	}


	[Browsable(false), 
	DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
	public bool CanSetPageSettings 
	{ 
	    [Obfuscation(Exclude = true)]
	    [SmartAssembly.Attributes.DoNotObfuscate]
	    get { return _docHandler.CanSetPageSettings; } 
	}
	
	//--------------------------------
	// convert GcPreviewPages to PreviewPages if user modifies them
	//----------------------------
	void _testDetachDocument()
	{
	    // No detaching for internal page changes, while the handler is changing the document, or
	    // when the document is already detached.
	    if (_internalPagesChange || _docHandler.IsDocumentChanging)
	    {
		return;
	    }
	    if (Document is DetachedPreviewDoc)
	    {
		return;
	    }
	    // The flag makes SetDocument keep the current pages and skip the refresh while the
	    // detached document takes them over.
	    _detachingDocument = true;
	    try
	    {
		DetachedPreviewDoc det = new DetachedPreviewDoc(this);
		Document = det;
	    }
	    finally
	    {
		_detachingDocument = false;
	    }
		    
	}

	void _setPageMargin(MarginIndexEnum marginIndex, float value)
	{
	    if (BusyInternal) 
	    {
		return;
	    }

	    using (new LayoutSection(this, HistorySavedActionsEnum.DocumentChangeMargins))
	    {
		try
		{
		    // If the handler reports success and the scroll position ends up at the origin, the
		    // previous position is restored. An exception skips the PageSettings notification and
		    // is swallowed.
		    PointF oldScrollPosition = _scrollPosition;

		    // assuming result: all pages adjusted
		    if (_docHandler.SetPageMargin(marginIndex, value) && _scrollPosition.IsEmpty) {
			_updateScrollPosition(oldScrollPosition.X, oldScrollPosition.Y, true);
		    }
		    OnPropertyChanged("PageSettings");
		}
		catch {}
	    }
	}

	void _updatePageDescs()
	{
	    // Rebuilds the descriptors without appending.
	    _updatePageDescs(false);
	}
    }
}
