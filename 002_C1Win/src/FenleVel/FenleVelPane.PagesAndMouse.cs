/*
 * Lays out the preview pages as a grid of cells and drives the pane's cursor and mouse handling.
 * _updatePageDescs fills the _pageDescs matrix, column widths, row heights and the total _maxSize,
 * using _calcPreviewSize for each cell's size and _makePageDesc for each page's placement; both
 * switch to printer paper geometry when PrintingLayout is on and PrintOptions.AutoPaperSource is
 * off. The Cursor getter calls _testCursor, which records _possibleCursorOp and the context menu
 * context for the point under the mouse. Mouse down then runs that op through _execCursorOp or
 * starts an operation chosen by MouseMode; mouse move advances it, and mouse up or another button
 * ends it. The _inPageLayout counter nests layout work, so only the outermost caller (count 1)
 * rebuilds the layout, and the page collection's Changing and Changed events increment and
 * decrement it as a pair.
 */
#region Import

using System;
using System.Drawing;
using System.Drawing.Printing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;


using System.Resources;

using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Security.Permissions;
using System.Windows.Forms.Design;
using System.Windows.Forms.ComponentModel;
using System.Diagnostics;
using System.ComponentModel.Design.Serialization;

using System.Xml.Serialization;

using Microsoft.Win32;
using C1.Win.Localization;
using C1.FenleVel;
using C1.Win;
using C1.Util;
using C1.Win.Themes.Shared;
using C1.Util.Licensing;

using Trace = System.Diagnostics.Trace;

#endregion

namespace C1.Win.FenleVel
{
	/// <summary>
	/// 	Represents the barebones control showing the preview of the associated document.
	/// 	To add functionality, other FenleVel components can be connected to this control.
	/// </summary>
	public partial class FenleVelPane : System.Windows.Forms.Panel, IC1ThemeControl, INotifyPropertyChanged, ISupportInitialize, ICollectionOwner
	{
		#region Support for FenleVelPane.Pages

		/// <summary>
		/// Rebuilds the page grid. With append false, every row is laid out again. With append
		/// true, rows before the last existing row are kept and layout resumes at the last row,
		/// which may have been only partly filled before. The method stores column widths in
		/// _maxPreviewWidths and the pixel extent in _maxSize, then refreshes the visible row
		/// interval.
		/// </summary>
		private void _updatePageDescs(bool append)
		{
			// Raised for the whole method, so layout triggered by the Cols setters below sees a
			// count above 1 and does not run a nested layout.
			_inPageLayout++;
			if (PageLayout == PageLayoutEnum.Continuous || PageLayout == PageLayoutEnum.Normal)
				Cols = 1;
			else if (PageLayout == PageLayoutEnum.Facing)
				Cols = 2;

			Size pageMatrixSize = _docHandler.GetPageMatrixSize();
			if (PageLayout == PageLayoutEnum.Continuous)
				Cols = Math.Max(1, pageMatrixSize.Width);

			// A change in the column count, or a matrix with fewer than two rows (the row with the
			// header plus at least one real row is needed to find a previous row), makes the
			// existing cells unusable, so the grid is rebuilt from scratch.
			if (_pageDescs.GetLength(1) != pageMatrixSize.Width || _pageDescs.GetLength(0) < 2) // no _pageDescs rows
				append = false;                                                                 // so "append" doesn't make sense
			// For example, an old matrix of 3 rows gives prevRows 2: rows 0 and 1 are kept and
			// rows from index 2 onward are recomputed.
			int prevRows = append ? (_pageDescs.GetLength(0) - 1) : 0;

			int pageIdx = 0;
			int currRowTop = 0;
			if (append)
			{
				// The last page index and the lowest bottom edge in the last kept row decide where
				// new pages start. The bottom is a maximum because cells in one row can differ in
				// height.
				for (int c = 0; c < Cols; c++)
				{
					PageDesc pg = _pageDescs[prevRows - 1, c];
					if (pg != null)
					{
						pageIdx = pg.PageIdx;
						currRowTop = (int)Math.Round(Math.Max(currRowTop, pg.PreviewRect.Bottom));       // need to calc max bottom in case pages are zoomed
					}
				}
				pageIdx++;
				currRowTop += PagesPaddingCurr.Height;
			}
			else
			{
				pageIdx = 0;
				currRowTop = SidesPadding.Height;
			}

			// Holds sizes only for the rows being laid out. A matrix position the handler reports
			// as holding no page gets SizeF.Empty, so its cell later becomes a null PageDesc.
			SizeF[,] previewSizes = new SizeF[pageMatrixSize.Height - prevRows, pageMatrixSize.Width];

			int currPageIdx = pageIdx;
			for (int r = prevRows; r < pageMatrixSize.Height; r++)
				for (int c = 0; c < pageMatrixSize.Width; c++)
					if (_docHandler.TestPageAtMatrixPos(this, new Point(c, r), pageMatrixSize))
						previewSizes[r - prevRows, c] = _calcPreviewSize(currPageIdx++);
					else
						previewSizes[r - prevRows, c] = SizeF.Empty;

			int[] rowHeights = new int[pageMatrixSize.Height - prevRows];
			// On append this is the stored _maxPreviewWidths array itself, so widening it here
			// also widens the columns of the kept rows.
			int[] colWidths = append ? _maxPreviewWidths : new int[pageMatrixSize.Width];
			bool sameWidths = false;
			for (int r = 0; r < rowHeights.Length; r++)
				for (int c = 0; c < colWidths.Length; c++)
				{
					// Becomes true once any new cell's width differs from the stored column width.
					// Only on append does that require kept rows to be centred again in the
					// widened columns.
					if (!sameWidths && append)
						sameWidths = colWidths[c] != previewSizes[r, c].Width;
					colWidths[c] = (int)Math.Max(colWidths[c], previewSizes[r, c].Width);
					rowHeights[r] = (int)Math.Max(rowHeights[r], previewSizes[r, c].Height);
				}

			if (!append)
			{
				_pagesFitPaper = true;
				_allPagesSameSize = true;
				_pageDescs = new PageDesc[pageMatrixSize.Height, pageMatrixSize.Width];
			}
			else
			{
				PageDesc[,] prev = _pageDescs;
				_pageDescs = new PageDesc[pageMatrixSize.Height, pageMatrixSize.Width];
				// Array.Copy treats both rectangular arrays as row-major, so prevRows * width
				// elements copy exactly the kept rows.
				System.Array.Copy(prev, 0, _pageDescs, 0, prevRows * pageMatrixSize.Width);
			}

			if (sameWidths)
			{
				for (int r = 0; r < prevRows; r++)
				{
					// Each kept page is moved horizontally to stay centred in its column; its
					// vertical position and size are unchanged.
					int currColLeft = SidesPadding.Width;
					for (int c = 0; c < pageMatrixSize.Width; c++)
					{
						PageDesc pg = _pageDescs[r, c];
						if (pg != null)
							pg.PreviewRect.X = currColLeft + (colWidths[c] - pg.PreviewRect.Width) / 2;
						currColLeft += colWidths[c] + PagesPaddingCurr.Width;
					}
				}
			}

			currPageIdx = pageIdx;
			Size currPreviewSize = Size.Empty;                                  // to test that all pages have same size
			for (int r = prevRows; r < pageMatrixSize.Height; r++)
			{
				int currColLeft = SidesPadding.Width;
				for (int c = 0; c < pageMatrixSize.Width; c++)
				{
					PageDesc pg = null;
					// Empty cells, such as trailing positions after the last page, keep a null
					// PageDesc but still advance currColLeft, so the columns stay aligned.
					if (!previewSizes[r - prevRows, c].IsEmpty)                 // skip ending empty pages
					{
						Rectangle cellRect = new Rectangle(currColLeft, currRowTop, colWidths[c], rowHeights[r - prevRows]);
						pg = _makePageDesc(currPageIdx++);
						pg.PreviewRect = C1.FenleVel.DrawingUtil.CenterRect(previewSizes[r - prevRows, c], cellRect);
						// Compares each page's rounded paper size with the previous page's. After
						// the first mismatch the flag stays false and later pages are not checked.
						if (_allPagesSameSize)                                  // prev pages size is the same
						{
							Size currSize = Size.Round(pg.PageSize);            // which means that currently
							if (!currPreviewSize.IsEmpty)                       // checked size is the same too
								_allPagesSameSize = currPreviewSize == currSize;
							currPreviewSize = currSize;
						}
						// In printing layout the pages fit the paper only while every page is
						// printed unzoomed and on paper of its own size.
						if (PrintingLayout && (pg.PageZoom != 1.0 || !C1.FenleVel.Utils.SamePaperSizes(pg.PageSize, _getPrinterPageSize(pg.PageSize))))
							_pagesFitPaper = false;
					}

					_pageDescs[r, c] = pg;
					currColLeft += colWidths[c] + PagesPaddingCurr.Width;       // adjust position of the next cell
				}
				// Rows are separated by the page padding, and the last row is followed by the side
				// padding instead.
				currRowTop += rowHeights[r - prevRows] + (r + 1 == pageMatrixSize.Height ? SidesPadding.Height : PagesPaddingCurr.Height);
			}

			_maxSize.Height = currRowTop;
			// For example, two columns of 500 with page padding 10 and side padding 20 give 10*1 +
			// 20*2 + 1000 = 1050 pixels.
			_maxSize.Width = PagesPaddingCurr.Width * (colWidths.Length - 1) + SidesPadding.Width * 2; // one padding per cell gap + 2 sides paddings;
			for (int c = 0; c < colWidths.Length; c++)
				_maxSize.Width += colWidths[c];
			_maxPreviewWidths = colWidths;

			_updateVisibleRowsInterval(!append);

			_inPageLayout--;
		}

		/// <summary>
		/// Refreshes one page's descriptor in place. It returns false when the page is not in the
		/// grid or its preview size has changed, because a new size would alter the column widths
		/// and row heights that only _updatePageDescs recomputes.
		/// </summary>
		private bool _updateSinglePageDesc(int pageIdx)
		{
			int row, col;
			if (!_pageDescByPageIdx(pageIdx, out row, out col))
				return false;

			PageDesc currPg = _pageDescs[row, col];
			var prevSize = currPg.PreviewRect.Size;
			var currSize = _calcPreviewSize(pageIdx);
			if (prevSize != currSize)
				return false;

			PageDesc pg = _makePageDesc(pageIdx);
			// Centring within the old rectangle keeps the cell position, since the size is equal.
			pg.PreviewRect = C1.FenleVel.DrawingUtil.CenterRect(currSize, currPg.PreviewRect);
			// Only the compared pair is checked, so the flag can turn false but never back to true
			// here.
			if (_allPagesSameSize)
				_allPagesSameSize = Size.Round(currPg.PageSize) == Size.Round(pg.PageSize);
			_pageDescs[row, col] = pg;
			return true;
		}

		/// <summary>
		/// Returns the on-screen size of one page's cell, in the same units as _pageDescs
		/// rectangles.
		/// </summary>
		private SizeF _calcPreviewSize(int pageIdx)
		{
			SizeF previewSize;
			// With a fixed paper source, every page starts from the printer paper size rather than
			// the document page size.
			if (PrintingLayout && !PrintOptions.AutoPaperSource)
			{
				previewSize = _printerPageSize;
				// Page layout is needed only when the page may be rotated onto the paper or when
				// margins are hidden. The hidden-margin case replaces a dimension with the zoomed
				// content extent, leaving out the header and footer heights vertically.
				if (PrintOptions.AutoRotate || _hidingHorzMargins || _hidingVertMargins)
				{
					SizeF pageSize;
					RectangleF pageContent;
					float pageFooterHeight, pageHeaderHeight;
					_docHandler.GetPageLayout(pageIdx, out pageSize, out pageContent, out pageFooterHeight, out pageHeaderHeight);
					PointF pageLocation; double pageZoom; bool rotate;
					_layoutPrintPage(pageSize, pageContent, out pageLocation, out pageZoom, out rotate);

					if (rotate)
						previewSize = DrawingUtil.RotateSize(previewSize);
					if (_hidingHorzMargins)
						previewSize.Height = (float)((pageContent.Height - pageFooterHeight - pageHeaderHeight) * pageZoom);
					if (_hidingVertMargins)
						previewSize.Width = (float)(pageContent.Width * pageZoom);
				}
			}
			else
				previewSize = _docHandler.GetPageBounds(pageIdx, _hidingHorzMargins, _hidingVertMargins).Size;
			return previewSize;
		}

		/// <summary>
		/// Builds a descriptor with the page size, margins and drawing offsets. PreviewRect is left
		/// for the caller to set.
		/// </summary>
		private PageDesc _makePageDesc(int pageIdx)
		{
			PageDesc pg = new PageDesc();
			pg.PageIdx = pageIdx;
			SizeF pageSize;
			RectangleF pageContent;
			float pageFooterHeight, pageHeaderHeight;
			_docHandler.GetPageLayout(pg.PageIdx, out pageSize, out pageContent, out pageFooterHeight, out pageHeaderHeight);
			pg.PageSize = pageSize;
			if (PrintingLayout && !PrintOptions.AutoPaperSource)
			{
				PointF pageLocation; double pageZoom; bool rotate;
				// Supplies the offset of the page on the paper and the zoom applied to fit it.
				// These are kept as LocInPaper and PageZoom for printing.
				_layoutPrintPage(pageSize, pageContent, out pageLocation, out pageZoom, out rotate);
				pg.LocInPreview = pageLocation;
				if (_hidingHorzMargins)
					pg.LocInPreview.Y = (float)((-pageContent.Y - pageFooterHeight) * pageZoom);
				if (_hidingVertMargins)
					pg.LocInPreview.X = (float)(-pageContent.X * pageZoom);
				pg.LocInPaper = pageLocation;
				pg.PageZoom = pageZoom;
			}
			else
				pg.LocInPreview = new PointF(_hidingVertMargins ? -pageContent.X : 0, _hidingHorzMargins ? -pageContent.Y - pageFooterHeight : 0);
			// Margins come from the gap between the full page and its content rectangle on each
			// side.
			pg.Margins.Top = pageContent.Y;
			pg.Margins.Bottom = pageSize.Height - pageContent.Bottom;
			pg.Margins.Left = pageContent.X;
			pg.Margins.Right = pageSize.Width - pageContent.Right;
			return pg;
		}

		/// <summary>
		/// Computes where a page sits on the printer paper and at what zoom, and whether it is
		/// turned.
		/// </summary>
		private void _layoutPrintPage(SizeF pageSize, RectangleF pageContent, out PointF pageLocation, out double pageZoom, out bool rotate)
		{
			// Printer settings are refreshed first whenever rotation may apply or scaling is on,
			// since both depend on the current paper and printable area.
			if ((PrintOptions.AutoRotate && PrintingUtil.ShouldRotate(_printerPageSize, pageSize))
			||  PrintOptions.PageScaling != PageScalingEnum.DontScale)
				_getPrinterSettings(false);
			PrintingUtil.LayoutPrintPage(_printerPageSize, _printableArea, PrintingUtil.LandscapeAngle(_printerSettings),
				pageSize, pageContent, PrintOptions,
				out pageLocation, out pageZoom, out rotate);
		}

		#endregion

		#region support for size

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override System.Drawing.Size DefaultSize
		{
			// The default control size, in pixels, used by the designer and for new instances.
			get { return new Size(200, 260); }
		}

		#endregion

		#region support for specific Panel's properties

		protected override bool ScaleChildren
		{	// a workaround for a problem occurring when the control is resized at design time and then DataBound to ComboBox
			// inside it;  it causes _vscrollbar to get enlarged to the point where the viewing area is reduced to zero
			get { return false; }
		}

		/// <summary>
		/// Guards the Cursor getter against re-entry. A nested call returns the last computed
		/// cursor instead of probing again.
		/// </summary>
		private bool _inCursorGet = false;

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override Cursor Cursor
		{
			get
			{
				// Raising OnCursorChanged below can lead back into this getter, and this return
				// stops the recursion.
				if (_inCursorGet)
					return _lastCursor;

				_inCursorGet = true;
				try
				{
					Cursor curr;

					// While busy the wait cursor wins, and _possibleCursorOp and the tooltip are
					// left unchanged.
					if (BusyInternal)
						curr = Cursors.WaitCursor;
					else
					{
						curr = _testCursor();
						_toolTip.Update(_possibleCursorOp);
					}

					// Listeners are notified only when the computed cursor differs from the one
					// returned last time.
					if (curr != _lastCursor)
						base.OnCursorChanged(EventArgs.Empty);

					_lastCursor = curr;
					return curr;
				}
				finally
				{
					_inCursorGet = false;
				}
			}
		}

		/// <summary>
		/// Picks the cursor for the current mouse position. As side effects it sets
		/// _ctxtMenuContext and, when idle, _possibleCursorOp and _marginResizer, which mouse down
		/// and the context menu rely on.
		/// </summary>
		private Cursor _testCursor()
		{

			_ctxtMenuContext = CtxtMenuContext.Default;
			if (Parent == null)
				return base.Cursor;

			// During a margin drag the resize cursor is kept whatever lies under the mouse, and
			// _possibleCursorOp keeps the drag's direction.
			if (_mouseOpInProgress == MouseOpEnum.MarginResize)
			{
				if ((_possibleCursorOp & CursorOpEnum.ResizeMarginVert) != 0)
					return Cursors.SizeWE;
				else
					return Cursors.SizeNS;
			}

			// Other operations in progress keep the base cursor and leave _possibleCursorOp
			// untouched.
			if (_mouseOpInProgress != MouseOpEnum.None)
				return base.Cursor;

			_possibleCursorOp = CursorOpEnum.None;

			Point loc = PointToClient(Control.MousePosition);

			if (PreviewRectangle.Contains(loc))
			{
				if (_hyperlinkInfoUnderMouse != null)
					return Cursors.Hand;

				// Only margin kinds that are both enabled and available are tested against the
				// gaps between pages.
				HideMarginsFlags tmpFlags = _hideMargins & HideMarginsAvail;
				if (tmpFlags != HideMarginsFlags.None)
				{
					tmpFlags = _testClientPointInGap(loc, tmpFlags);
					if (tmpFlags == HideMarginsFlags.Horizontal)
					{
						_ctxtMenuContext = CtxtMenuContext.MarginHorz;
						if (_hidingHorzMargins)
						{
							_possibleCursorOp = CursorOpEnum.ShowMarginsHorz;
							return _cursors.MarginsShowH;
						}
						else
						{
							_possibleCursorOp = CursorOpEnum.HideMarginsHorz;
							return _cursors.MarginsHideH;
						}
					}
					else if (tmpFlags == HideMarginsFlags.Vertical)
					{
						_ctxtMenuContext = CtxtMenuContext.MarginVert;
						if (_hidingVertMargins)
						{
							_possibleCursorOp = CursorOpEnum.ShowMarginsVert;
							return _cursors.MarginsShowV;
						}
						else
						{
							_possibleCursorOp = CursorOpEnum.HideMarginsVert;
							return _cursors.MarginsHideV;
						}
					}
					else if (tmpFlags == HideMarginsFlags.All)
					{
						// The combined cursor applies only when both directions are in the same
						// state; a mixed state falls through to the base cursor.
						if (_hidingHorzMargins == _hidingVertMargins)
						{
							_ctxtMenuContext = CtxtMenuContext.MarginAll;
							if (_hidingVertMargins)
							{
								_possibleCursorOp = CursorOpEnum.ShowMarginsAll;
								return _cursors.MarginsShow;
							}
							else
							{
								_possibleCursorOp = CursorOpEnum.HideMarginsAll;
								return _cursors.MarginsHide;
							}
						}
					}
				}
				return base.Cursor;
			}
			else if (VertPageRulerRectangle.Contains(loc))
			{
				_ctxtMenuContext = CtxtMenuContext.RulerVert;
				// The resizer is non-null only when the ruler position is on a margin that can be
				// dragged, and it then supplies both the cursor and the op.
				_marginResizer = _makeVertMarginResizer(loc.Y);
				if (_marginResizer != null)
				{
					_possibleCursorOp = _marginResizer.CursorOp;
					return _marginResizer.Cursor;
				}
			}
			else if (HorzPageRulerRectangle.Contains(loc))
			{
				_ctxtMenuContext = CtxtMenuContext.RulerHorz;
				_marginResizer = _makeHorzMarginResizer(loc.X);
				if (_marginResizer != null)
				{
					_possibleCursorOp = _marginResizer.CursorOp;
					return _marginResizer.Cursor;
				}
			}
			return Cursors.Default;
		}

		/// <summary>
		/// The value is kept in this field rather than passed to the base property, and it defaults
		/// to ControlDark.
		/// </summary>
		private Color _backColor = SystemColors.ControlDark;

		[C1Category("Appearance")]
		[C1Description("FenleVelPane.BackColor", "Gets or sets the background color for the control.")]
		public override Color BackColor
		{
			get { return _backColor; }
			set
			{
				_backColor = value;
				base.OnBackColorChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Together with ResetBackColor, lets the designer persist the colour only when it differs
		/// from ControlDark.
		/// </summary>
		protected internal bool ShouldSerializeBackColor()
		{
			return BackColor != SystemColors.ControlDark;
		}

		public override void ResetBackColor()
		{
			_backColor = SystemColors.ControlDark;
		}

		#endregion

		[SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
		protected override void WndProc(ref Message m)
		{
			// WM_EXECUTE_INPUT_ACTION is a private window message here. It asks the document handler to run its
			// queued actions on the UI thread, and it is handled without passing it to the base
			// WndProc.
			if (m.Msg == DocumentHandlerC1Doc.WM_EXECUTE_INPUT_ACTION)
			{
				DocumentHandlerC1Doc docHandler = _docHandler as DocumentHandlerC1Doc;
				if (docHandler != null)
				{
					docHandler.ExecuteActions();
				}
				return;
			}

			base.WndProc(ref m);
		}

		protected override void OnParentChanged(EventArgs e)
		{
			// Any mouse operation in progress is ended before the control moves to another parent.
			_finishMouseOp(true);
			base.OnParentChanged(e);
			if (Parent != null)
			{
				_inPageLayout++;
				try
				{
					_layoutScrollbars();
					// Layout runs only when this call is the outermost one; within an enclosing
					// layout only the scrollbars are placed.
					if (_inPageLayout == 1)
						_updatePreviewLayout();
				}
				finally
				{
					_inPageLayout--;
				}
			}
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			_finishMouseOp(true);
			_inOnSizeChanged = true;
			_inPageLayout++;
			try
			{
				// A zero width or height skips layout entirely, though the base event is still
				// raised.
				if (Width > 0 && Height > 0)
				{
					_layoutScrollbars();
					if (_inPageLayout == 1)
						_updatePreviewLayout(false, false);
				}
			}
			finally
			{
				_inPageLayout--;
				_inOnSizeChanged = false;
			}
			base.OnSizeChanged(e);
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{	// to layout scrollbars when there was no OnSizeChanged() event
			_layoutScrollbars();
			base.OnLayout(levent);
		}

		#region few public methods

		/// <summary>
		///		Updates the preview. It applies the paper size, layout changes
		///		made after the last call to <see cref="UpdatePreview"/> method and updates the preview display.
		/// </summary>
		public void UpdatePreview()
		{
			_finishMouseOp(true);
			_inPageLayout++;
			try
			{
				_layoutScrollbars();
				_updatePreviewLayout();
			}
			finally
			{
				_inPageLayout--;
			}
		}

		#endregion

		#region support for mouse operations

		/// <summary>
		/// Applies the pending hide or show margins op to HideMarginsState. Single-direction ops
		/// set or clear one flag, and the All ops replace the whole state. Returns false when no
		/// such op is pending.
		/// </summary>
		private bool _updateHideMarginsState()
		{
			switch (_possibleCursorOp)
			{
				case CursorOpEnum.HideMarginsHorz:
					HideMarginsState |= HideMarginsFlags.Horizontal;
					return true;
				case CursorOpEnum.HideMarginsVert:
					HideMarginsState |= HideMarginsFlags.Vertical;
					return true;
				case CursorOpEnum.HideMarginsAll:
					HideMarginsState = HideMarginsFlags.All;
					return true;
				case CursorOpEnum.ShowMarginsHorz:
					HideMarginsState &= ~HideMarginsFlags.Horizontal;
					return true;
				case CursorOpEnum.ShowMarginsVert:
					HideMarginsState &= ~HideMarginsFlags.Vertical;
					return true;
				case CursorOpEnum.ShowMarginsAll:
					HideMarginsState = HideMarginsFlags.None;
					return true;
			}
			return false;
		}

		/// <summary>
		/// Runs the op found by the last cursor test at mouse down. It returns true when the click
		/// was used, meaning the margin state changed or a margin drag began, so OnMouseDown skips
		/// the mouse mode.
		/// </summary>
		private bool _execCursorOp(Point pt)
		{
			HideMarginsFlags oldHideMarginsState = HideMarginsState;
			bool doOpLater = false;
			if ((_possibleCursorOp & CursorOpEnum.HideShowMargins) != 0)
			{
				// Otherwise hide or show happens on double click, and this path returns false
				// because the state is unchanged.
				if (this.CompatibilityOptions.HideMarginsOnSingleClick)
					_updateHideMarginsState();                                  // executing hide~show op on mouse down
			}
			else if ((_possibleCursorOp & CursorOpEnum.ResizeMargins) != 0)
			{
				_mouseOpInProgress = MouseOpEnum.MarginResize;
				_mouseOpCurrPos = pt;
				// Holding only Alt at the start of the drag is passed to the resizer inverted as
				// the third UpdateCoord argument.
				_mouseOpAltMode = Control.ModifierKeys == Keys.Alt;
				_drawMarginResizeLine(RubberDrawOp.Begin);
				doOpLater = true;                                               // wait for mouse move before executing the op
				_mouseTimer.Start();
			}

			return oldHideMarginsState != HideMarginsState || doOpLater;
		}

		/// <summary>
		/// Gives the end points of the guide line for a margin drag. The line is clamped to the
		/// part of the dragged ruler shared with the resizer's ruler rectangle. For example, a
		/// top-margin drag at y 500 with a ruler bottom of 400 draws at y 400 across to the right
		/// edge of the preview.
		/// </summary>
		private bool _mouseMarginResizeLine(out Point p1, out Point p2)
		{
			p1 = p2 = Point.Empty;
			if (_mouseOpInProgress != MouseOpEnum.MarginResize)
				return false;

			Point pt = _mouseOpCurrPos;
			Rectangle rulerRect = _marginResizer.RulerRect;

			switch (_possibleCursorOp)
			{
				case CursorOpEnum.ResizeMarginTop:
				case CursorOpEnum.ResizeMarginBottom:
					pt.Y = _marginResizer.UpdateCoord(pt.Y, DpiY, !_mouseOpAltMode);
					rulerRect.Intersect(VertPageRulerRectangle);
					pt.Y = Math.Max(rulerRect.Top, Math.Min(rulerRect.Bottom, pt.Y));
					p1 = new Point(VertPageRulerRectangle.X, pt.Y);
					p2 = new Point(PreviewRectangle.Right, pt.Y);
					return true;
				case CursorOpEnum.ResizeMarginLeft:
				case CursorOpEnum.ResizeMarginRight:
					pt.X = _marginResizer.UpdateCoord(pt.X, DpiX, !_mouseOpAltMode);
					rulerRect.Intersect(HorzPageRulerRectangle);
					pt.X = Math.Max(rulerRect.Left, Math.Min(rulerRect.Right, pt.X));
					p1 = new Point(pt.X, HorzPageRulerRectangle.Y);
					p2 = new Point(pt.X, PreviewRectangle.Bottom);
					return true;
			}
			return false;
		}

		private void _drawMarginResizeLine(RubberDrawOp rdo)
		{
			bool hasLine = _mouseMarginResizeLine(out Point p1, out Point p2);

			// Reversible lines are XOR-drawn, so each op, including Erase and End, draws the same
			// line again and so toggles it. The rubber painter draws on Begin and Draw, ignores
			// Erase, and is disposed on End.
			if (_useReversibleDraw)
			{
				if (hasLine)
				{
					p1 = PointToScreen(p1);
					p2 = PointToScreen(p2);
					ControlPaint.DrawReversibleLine(p1, p2, c_invertColor);
				}
			}
			else
			{
				if (rdo == RubberDrawOp.Begin)
				{
					_rubberPainter = new Util.RubberPainter();
					_rubberPainter.DrawBegin(RectangleToScreen(PreviewRectangle));
				}
				if (_rubberPainter != null)
				{
					if (rdo == RubberDrawOp.Begin || rdo == RubberDrawOp.Draw)
					{
						p1 = PointToScreen(p1);
						p2 = PointToScreen(p2);
						_rubberPainter.DrawLine(p1, p2);
					}
					else if (rdo == RubberDrawOp.End)
					{
						_rubberPainter.Dispose();
						_rubberPainter = null;
					}
				}
			}
		}

		/// <summary>
		/// Erases the previous ruler track by drawing it again in reverse, then optionally draws
		/// one at the current mouse position. Point.Empty in _lastTrackPos means no track is on
		/// screen.
		/// </summary>
		private void _drawMousePosTracks(bool draw)
		{
			if (_lastTrackPos != Point.Empty)
			{	// delete the old track
				_drawMousePosTracks(_lastTrackPos);
				_lastTrackPos = Point.Empty;
			}

			if (draw && _trackMousePosition)
			{	// draw new
				_lastTrackPos = PointToClient(Cursor.Position);
				_drawMousePosTracks(_lastTrackPos);
			}
		}

		/// <summary>
		/// Draws a full-width line across each visible ruler at the mouse coordinate, plus two
		/// lines one pixel either side over the first half, making that half three pixels thick.
		/// Drawing again at the same point erases it.
		/// </summary>
		private void _drawMousePosTracks(Point p)
		{
			if ((ShowRulers & ShowRulersFlags.Vertical) != 0)
			{
				Rectangle vrp = VertPageRulerRectangle;
				if (p.Y > vrp.Top && p.Y < vrp.Bottom)
				{
					Point pt1 = PointToScreen(new Point(vrp.Left, p.Y));
					Point pt2 = PointToScreen(new Point(vrp.Right, p.Y));
					ControlPaint.DrawReversibleLine(pt1, pt2, c_invertColor);
					pt2.X -= vrp.Width / 2;
					pt1.Offset(0, 1);
					pt2.Offset(0, 1);
					ControlPaint.DrawReversibleLine(pt1, pt2, c_invertColor);
					pt1.Offset(0, -2);
					pt2.Offset(0, -2);
					ControlPaint.DrawReversibleLine(pt1, pt2, c_invertColor);
				}
			}
			if ((ShowRulers & ShowRulersFlags.Horizontal) != 0)
			{
				Rectangle hrp = HorzPageRulerRectangle;
				if (p.X > hrp.Left && p.X < hrp.Right)
				{
					Point pt1 = PointToScreen(new Point(p.X, hrp.Top));
					Point pt2 = PointToScreen(new Point(p.X, hrp.Bottom));
					ControlPaint.DrawReversibleLine(pt1, pt2, c_invertColor);
					pt2.Y -= hrp.Height / 2;
					pt1.Offset(1, 0);
					pt2.Offset(1, 0);
					ControlPaint.DrawReversibleLine(pt1, pt2, c_invertColor);
					pt1.Offset(-2, 0);
					pt2.Offset(-2, 0);
					ControlPaint.DrawReversibleLine(pt1, pt2, c_invertColor);
				}
			}
		}

		#endregion Mouse operations

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Focus is taken even while busy, but no operation starts in that state.
			Focus();
			if (BusyInternal)
			{
				base.OnMouseDown(e);
				return;
			}

			Point loc = new Point(e.X, e.Y);
			if (e.Button == MouseButtons.Left)
			{
				// A left click first ends any running operation, then tries a cursor op, and only
				// if neither applies and the point is in the preview does it act by MouseMode.
				if (!_finishMouseOp(true) && !_execCursorOp(loc) && PreviewRectangle.Contains(loc))
				{
					DoHyperlinkMouseDown(e);
					switch (MouseMode)
					{
						case MouseModeEnum.Hand:
							// Hand dragging starts only when the view can scroll, so a fully
							// visible page ignores the drag.
							if (_canScrollCurrentView(true, true))
							{
								_mouseOpInProgress = MouseOpEnum.Drag;
								LockHistory();
							}
							break;
						case MouseModeEnum.Select:
							if (e.Clicks == 1)
								_mouseSelectionStart(loc);
							else if (e.Clicks == 2)
								SelectWord(loc);
							break;
						case MouseModeEnum.Zoom:
							_mouseOpInProgress = MouseOpEnum.ZoomIn;
							_mouseTimer.Start();
							break;
						case MouseModeEnum.ZoomOut:
							_mouseOpInProgress = MouseOpEnum.ZoomOut;
							_mouseTimer.Start();
							break;
						default:
							Debug.Assert(false);
							break;
					}
				}
			}
			else if (e.Button == MouseButtons.Middle)
			{
				// Middle-button panning is toggled: a second middle press ends it.
				if (_mouseOpInProgress == MouseOpEnum.Pan)
					_finishMouseOp(true);
				else if (PreviewRectangle.Contains(loc) && (_hscrollbar.Enabled || _vscrollbar.Enabled))
				{
					LockHistory();
					_mouseOpInProgress = MouseOpEnum.Pan;
					_setCursor();
					// The pan marker rectangle is placed so the cursor image's hot spot sits on
					// the click point.
					_panMarkerRect = new Rectangle(loc, Cursor.Size);           // calc marker pos - may be a little different for some Cursor.Size s
					_panMarkerRect.Offset(-Cursor.HotSpot.X, -Cursor.HotSpot.Y);
					_drawPanMarker();
					_mouseTimer.Start();
				}
			}
			else if (e.Button == MouseButtons.Right)
				_finishMouseOp(true);

			// Every operation started above records its start point, updates the cursor and
			// captures the mouse, so moves and release outside the control still arrive.
			if (_mouseOpInProgress != MouseOpEnum.None)
			{
				_mouseOpCurrPos = _mouseOpStartPos = loc;
				_setCursor();
				Capture = true;
			}
			base.OnMouseDown(e);
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			// The extra mouse buttons navigate the view history instead of raising the base click.
			if (e.Button == MouseButtons.XButton1)
				DoGoHistoryBack();
			else if (e.Button == MouseButtons.XButton2)
				DoGoHistoryForward();
			else
				base.OnMouseClick(e);
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{	
			if (!_busy
			&&  !this.CompatibilityOptions.HideMarginsOnSingleClick
			&&  e.Button == MouseButtons.Left)
			{
				_updateHideMarginsState();
			}

			base.OnMouseDoubleClick(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			// Panning continues after the middle button is released and ends on the release of any
			// other button.
			if (_mouseOpInProgress == MouseOpEnum.Pan)
			{
				if (e.Button != MouseButtons.Middle)
					_finishMouseOp(true);
			}
			else
			{
				bool finished = false;
				if (e.Button == MouseButtons.Left)
					finished = DoHyperlinkMouseUp(e);

				// A left release that the hyperlink handling did not consume, or any other
				// release, is passed to _finishMouseOp with the matching flag.
				_finishMouseOp(finished || e.Button != MouseButtons.Left);
			}
			base.OnMouseUp(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			// Legacy mode XOR-draws tracks directly and suppresses them during a margin drag;
			// otherwise the rulers are invalidated and repaint their own tracks.
			if (this.CompatibilityOptions.LegacyMouseTrack)
				_drawMousePosTracks(_mouseOpInProgress != MouseOpEnum.MarginResize);
			else if (TrackMousePosition)
			{
				if ((ShowRulers & ShowRulersFlags.Vertical) != 0)
					_vertRuler.Invalidate();
				if ((ShowRulers & ShowRulersFlags.Horizontal) != 0)
					_horzRuler.Invalidate();
			}

			switch (_mouseOpInProgress)
			{
				case MouseOpEnum.Drag:
					if (e.Button != MouseButtons.Left)
						_finishMouseOp(true);
					else
					{
						// The scroll is the mouse movement divided by the zoom. For example,
						// moving 20 pixels right at zoom 2 scrolls by -10 document units, so the
						// page follows the mouse.
						_scroll((_mouseOpCurrPos.X - e.X) / ZoomFactor, (_mouseOpCurrPos.Y - e.Y) / ZoomFactor, false);
						_mouseOpCurrPos = new Point(e.X, e.Y);
					}
					break;
				case MouseOpEnum.Pan:
					_mouseOpCurrPos = new Point(e.X, e.Y);
					break;
				case MouseOpEnum.Select:
					{
						// _mouseTimerBlock stays set during the update, keeping the mouse timer
						// from acting on a half-changed state.
						_mouseTimerBlock = true;
						_mouseOpCurrPos = new Point(e.X, e.Y);
						if (_selection.Selecting)
						{
							if (_mouseOpInProgress != MouseOpEnum.Select)
							{
								_selection.Stop();
								Capture = false;
							}
							else
								_extendSelectionToPoint(_mouseOpCurrPos);
						}
						_mouseTimerBlock = false;
					}
					break;
				case MouseOpEnum.ZoomIn:
				case MouseOpEnum.ZoomOut:
					_mouseTimerBlock = true;
					// Erase then draw keeps exactly one rubber rectangle on screen as the point
					// moves.
					_drawZoomRect(RubberDrawOp.Erase);
					_mouseOpCurrPos = new Point(e.X, e.Y);
					_drawZoomRect(RubberDrawOp.Draw);
					_mouseTimerBlock = false;
					break;
				case MouseOpEnum.MarginResize:
					_mouseTimerBlock = true;
					_drawMarginResizeLine(RubberDrawOp.Erase);
					_mouseOpCurrPos = new Point(e.X, e.Y);
					_drawMarginResizeLine(RubberDrawOp.Draw);
					_mouseTimerBlock = false;
					break;
				case MouseOpEnum.None:
					break;
			}

			DoHyperlinkMouseMove(e, true);
			base.OnMouseMove(e);
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			if (BusyInternal)
				return;

			_finishMouseOp(true);

			if (Control.ModifierKeys == Keys.Control)
			{
				// Zoom is stepped in 15 percent increments counted from c_scrolly. The first step
				// above the minimum and at or above the current zoom is used. For example, at 107
				// with a step at 115, wheel up gives 115 and wheel down 100; exactly at 115 it
				// gives 130 or 100.
				int currZoom = (int)Math.Round(ZoomFactor * 100);
				int minZoom = (int)Math.Round(MinZoomFactor * 100);
				int maxZoom = (int)Math.Round(MaxZoomFactor * 100);

				for (int iZoom = c_scrolly; iZoom < maxZoom + 15; iZoom += 15)
					if (iZoom > minZoom && iZoom >= currZoom)
					{
						int nextZoom;
						if (iZoom == currZoom)
							nextZoom = e.Delta > 0 ? iZoom + 15 : iZoom - 15;
						else
							nextZoom = e.Delta > 0 ? iZoom : iZoom - 15;

						ZoomFactor = (double)nextZoom / 100.0;
						break;
					}
			}
			else
				_scroll(0, -e.Delta, Continuous || !RestrictScrollToPage);

			base.OnMouseWheel(e);
		}

		private void _initPages()
		{
			_pages = new PreviewPages();
			_pages.PagesChanging += new PagesChangeEventHandler(_pages_PagesChanging);
			_pages.PagesChanged += new PagesChangeEventHandler(_pages_PagesChanged);
		}

		/// <summary>
		/// Each PagesChanging raises the layout counter and the matching PagesChanged lowers it, so
		/// the pair must always arrive together.
		/// </summary>
		private void _pages_PagesChanging(object sender, PagesChangeEventArgs e)
		{
			_inPageLayout++;

			_testDetachDocument();
		}

		private void _pages_PagesChanged(object sender, PagesChangeEventArgs e)
		{
			// A count of 1 means only this event's increment is active; inside an enclosing layout
			// the change is left to that layout. Appends lay out only new rows, a changed page is
			// refreshed alone, and other changes rebuild the grid.
			if (_inPageLayout == 1)
				switch (e.PagesChangeType)
				{
					case PagesChangeTypeEnum.PageAppended:
						_updatePreviewLayout(true, true);
						break;
					case PagesChangeTypeEnum.PageChanged:
						_updateSinglePagePreview(e.NewIndex);
						break;
					case PagesChangeTypeEnum.PageAdded:
					case PagesChangeTypeEnum.PageDeleted:
					case PagesChangeTypeEnum.PageMoved:
					case PagesChangeTypeEnum.Reset:
						_updatePreviewLayout(true, false);
						break;
				}
			_inPageLayout--;
		}
	}
}
