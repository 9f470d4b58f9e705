using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.IO;
using C1.FenleVel;
using C1.Util.Win;

namespace C1.Win.FenleVel
{
	public partial class FenleVelPane
	{
		/// <summary>
		/// Unchanged state returns early so no page image is rebuilt; areas on pages past
		/// Pages.Count are skipped.
		/// </summary>
		private void ChangeHyperlinkState(C1HyperlinkInfo hyperlinkInfo, C1HyperlinkStateEnum newState)
		{
			if (hyperlinkInfo.State == newState)
				return;

			hyperlinkInfo.State = newState;

			foreach (C1HyperlinkInfo.Area area in hyperlinkInfo.Areas)
				if (area.PageIndex < Pages.Count)
				{
					Pages[area.PageIndex].RefreshImage();
					Invalidate();
				}
		}

		private void DoHyperlinkMouseMove(MouseEventArgs e, bool move)
		{
			// Nothing changes while a mouse-up is processed, so enter and leave events and the
			// status text stay put during a jump.
			if (_inHyperlinkMouseUp)
				return;

			C1HyperlinkInfo ha = FindHyperlink(new Point(e.X, e.Y));

			if (_hyperlinkInfoUnderMouse == null && ha == null)
				return;

			// Still over the same link: only the move event fires, and only for a real move, not
			// for the calls from mouse down and up.
			if (_hyperlinkInfoUnderMouse != null && ha != null && _hyperlinkInfoUnderMouse == ha)
			{
				if (move)
					OnHyperlinkMouseMove(e, _hyperlinkInfoUnderMouse);

				return;
			}

			// Leave always fires for the old link before enter fires for the new one.
			if (_hyperlinkInfoUnderMouse != null)
				OnHyperlinkMouseLeave(_hyperlinkInfoUnderMouse);

			_hyperlinkInfoUnderMouse = ha;

			if (_hyperlinkInfoUnderMouse != null)
			{
				OnHyperlinkMouseEnter(_hyperlinkInfoUnderMouse);

				StatusText = _hyperlinkInfoUnderMouse != null ? _hyperlinkInfoUnderMouse.StatusText : string.Empty;
			}
			else
				StatusText = string.Empty;
		}

		private void DoHyperlinkMouseDown(MouseEventArgs e)
		{
			if (_inHyperlinkMouseUp)
				return;

			DoHyperlinkMouseMove(e, false);

			// The position and link saved here let the mouse-up tell a click from a drag.
			_hyperlinkMouseDownPos = new Point(e.X, e.Y);
			_hyperlinkInfoDown = _hyperlinkInfoUnderMouse;

			if (_hyperlinkInfoDown != null)
				OnHyperlinkMouseDown(e, _hyperlinkInfoDown);
		}

		private bool DoHyperlinkMouseUp(MouseEventArgs e)
		{
			if (_inHyperlinkMouseUp)
				return false;

			try
			{
				// Set inside try so the finally clears it even if a handler throws.
				_inHyperlinkMouseUp = true;

				DoHyperlinkMouseMove(e, false);

				if (_hyperlinkInfoUnderMouse == null)
					return false;

				_finishMouseOp(true);

				if (_hyperlinkInfoUnderMouse != null)
					ChangeHyperlinkState(_hyperlinkInfoUnderMouse, _hyperlinkInfoUnderMouse.State & ~C1HyperlinkStateEnum.Active);

				bool r = false;

				OnHyperlinkMouseUp(e, _hyperlinkInfoUnderMouse);

				// A click needs release over the same link within one pixel on each axis: down at
				// (100,50) and up at (101,49) jumps, up at (102,50) does not.
				if (_hyperlinkInfoDown != null && _hyperlinkInfoUnderMouse != null && _hyperlinkInfoDown == _hyperlinkInfoUnderMouse &&
					Math.Abs(_hyperlinkMouseDownPos.X - e.X) <= 1 && Math.Abs(_hyperlinkMouseDownPos.Y - e.Y) <= 1)
				{
					C1HyperlinkInfo ha = _hyperlinkInfoUnderMouse;
					// Cleared before the jump, which may scroll or replace Document; the link
					// under the mouse is then found again on the new content.
					_hyperlinkInfoUnderMouse = null;
					_hyperlinkInfoDown = null;
					OnHyperlinkJump(ha);

					_hyperlinkInfoUnderMouse = FindHyperlink(new Point(e.X, e.Y));

					if (_hyperlinkInfoUnderMouse != null)
					{
						ChangeHyperlinkState(_hyperlinkInfoUnderMouse, _hyperlinkInfoUnderMouse.State | C1HyperlinkStateEnum.Hover);
						StatusText = _hyperlinkInfoUnderMouse != null ? _hyperlinkInfoUnderMouse.StatusText : string.Empty;
					}
					else
						StatusText = string.Empty;

					_hyperlinkInfoDown = null;
					r = true;
				}

				// Reset after every mouse-up, click or not.
				_hyperlinkMouseDownPos = Point.Empty;

				return r;
			}
			finally
			{
				_inHyperlinkMouseUp = false;
			}
		}

		private void DoHyperlinkJump(C1HyperlinkInfo hyperlinkInfo)
		{
			// Visited is set and hover and active are cleared before jumping, so the link repaints
			// as visited.
			ChangeHyperlinkState(hyperlinkInfo, (hyperlinkInfo.State | C1HyperlinkStateEnum.Visited) & ~(C1HyperlinkStateEnum.Hover | C1HyperlinkStateEnum.Active));
			DoLinkJump(hyperlinkInfo.LinkTarget, hyperlinkInfo.Hyperlink);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void OnMouseLeave(EventArgs e)
		{
			if (_hyperlinkInfoUnderMouse != null)
			{
				OnHyperlinkMouseLeave(_hyperlinkInfoUnderMouse);

				_hyperlinkInfoUnderMouse = null;

				StatusText = string.Empty;
			}

			base.OnMouseLeave(e);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void OnUserHyperlinkJump(C1Hyperlink hyperlink)
		{
			if (_userHyperlinkJump != null)
				_userHyperlinkJump(this, new HyperlinkEventArgs(hyperlink));
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void OnHyperlinkMouseEnter(C1HyperlinkInfo hyperlinkInfo)
		{
			// Hover is shown only with no mouse operation or during selection; the event fires
			// either way.
			if (_mouseOpInProgress == MouseOpEnum.None || _mouseOpInProgress == MouseOpEnum.Select)
				ChangeHyperlinkState(hyperlinkInfo, hyperlinkInfo.State | C1HyperlinkStateEnum.Hover);

			if (_hyperlinkMouseEnter != null)
				_hyperlinkMouseEnter(this, new HyperlinkEventArgs(hyperlinkInfo.Hyperlink));
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void OnHyperlinkMouseLeave(C1HyperlinkInfo hyperlinkInfo)
		{
			ChangeHyperlinkState(hyperlinkInfo, hyperlinkInfo.State & ~(C1HyperlinkStateEnum.Hover | C1HyperlinkStateEnum.Active));

			if (_hyperlinkMouseLeave != null)
				_hyperlinkMouseLeave(this, new HyperlinkEventArgs(hyperlinkInfo.Hyperlink));
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void OnHyperlinkJump(C1HyperlinkInfo hyperlinkInfo)
		{
			if (_hyperlinkJump != null)
			{
				HyperlinkJumpEventArgs args = new HyperlinkJumpEventArgs(hyperlinkInfo.Hyperlink);
				_hyperlinkJump(this, args);

				// Cancel skips the jump; with no subscriber the jump always happens.
				if (args.Cancel)
					return;
			}

			DoHyperlinkJump(hyperlinkInfo);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void OnHyperlinkMouseDown(MouseEventArgs e, C1HyperlinkInfo hyperlinkInfo)
		{
			if (_mouseOpInProgress == MouseOpEnum.None || _mouseOpInProgress == MouseOpEnum.Select)
				ChangeHyperlinkState(hyperlinkInfo, hyperlinkInfo.State | C1HyperlinkStateEnum.Active);

			if (_hyperlinkMouseDown != null)
				_hyperlinkMouseDown(this, new HyperlinkMouseEventArgs(e, hyperlinkInfo.Hyperlink));
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void OnHyperlinkMouseUp(MouseEventArgs e, C1HyperlinkInfo hyperlinkInfo)
		{
			if (_hyperlinkMouseUp != null)
				_hyperlinkMouseUp(this, new HyperlinkMouseEventArgs(e, hyperlinkInfo.Hyperlink));
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void OnHyperlinkMouseMove(MouseEventArgs e, C1HyperlinkInfo hyperlinkInfo)
		{
			if (_hyperlinkMouseMove != null)
				_hyperlinkMouseMove(this, new HyperlinkMouseEventArgs(e, hyperlinkInfo.Hyperlink));
		}

		internal bool GotoAnchor(string anchorName, bool updateCurrentHistoryEntry)
		{
			C1AnchorInfo ai = _docHandler.FindAnchor(anchorName);
			Point p;

			// An unknown anchor, or one that cannot be mapped to client coordinates, leaves the
			// view and history unchanged.
			if (ai == null || !DocumentToClient(ai.PageIndex, ai.Point.ToPointF(), out p))
				return false;

			// Scrolls without adding a history entry and then overwrites the current entry's view
			// state; external anchor jumps use this right after Document is replaced.
			if (updateCurrentHistoryEntry && CurrentHistoryEntry != null)
			{
				LockHistory();
				MakeClientVisible(p);
				UnlockHistory(HistorySavedActionsEnum.None, null);
				CurrentHistoryEntry.ViewState = ViewState.CreateFromPreviewPane(this);
			}
			else
			{
				LockHistory();
				MakeClientVisible(p);
				UnlockHistory(HistorySavedActionsEnum.HyperlinkJump, string.Format(Strings.History.HyperlinkJump, anchorName));
			}

			return true;
		}

		internal void DoLinkJump(C1LinkTarget linkTarget, C1Hyperlink hyperlink)
		{
			if (linkTarget is C1LinkTargetExternalAnchor)
			{
				C1LinkTargetExternalAnchor ea = (C1LinkTargetExternalAnchor)linkTarget;
				string fn = ea.DocumentFileName;
				string an = ea.AnchorName;

				// An empty file name does nothing.
				if (fn.Length == 0)
					return;

				TelviLor doc = null;

				try
				{
					doc = NewTelviLor(fn);
					doc.Load(fn);
				}
				catch { doc = null; }

				if (doc != null)
				{
					Document = doc;
					GotoAnchor(an, true);
				}
			}
			else if (linkTarget is C1LinkTargetAnchor)
				GotoAnchor(((C1LinkTargetAnchor)linkTarget).AnchorName);
			else if (linkTarget is C1LinkTargetFile)
			{
				C1LinkTargetFile cltf = (C1LinkTargetFile)linkTarget;

				Win32.ShellExecute(IntPtr.Zero, cltf.Command, cltf.FileName, cltf.Parameters, cltf.Directory, c_scrolly);
			}
			else if (linkTarget is C1LinkTargetUser)
				OnUserHyperlinkJump(hyperlink);
			else if (linkTarget is C1LinkTargetPage)
			{
				C1LinkTargetPage ian = (C1LinkTargetPage)linkTarget;

				switch (ian.PageJumpType)
				{
					case PageJumpTypeEnum.First: StartPageIdx = 0; break;
					// Previous, Next and Relative count from StartPageIdx; Absolute PageNo is
					// 1-based, so PageNo 5 gives index 4.
					case PageJumpTypeEnum.Previous: StartPageIdx -= 1; break;
					case PageJumpTypeEnum.Next: StartPageIdx += 1; break;
					case PageJumpTypeEnum.Last: StartPageIdx = Pages.Count - 1; break;
					case PageJumpTypeEnum.Absolute: StartPageIdx = ian.PageNo - 1; break;
					case PageJumpTypeEnum.Relative: StartPageIdx += ian.PageNo; break;
				}
			}
			else if (linkTarget is C1LinkTargetDocumentLocation)
			{
				C1LinkTargetDocumentLocation cltdl = (C1LinkTargetDocumentLocation)linkTarget;

				// Without a hyperlink the caption is empty, so GotoDocumentLocation builds it from
				// the page number.
				GotoDocumentLocation(cltdl.DocumentLocation, hyperlink == null ? string.Empty : hyperlink.StatusText);
			}
		}

		/// <summary>
		/// Finds the hyperlink located at the specified client area coordinates.
		/// </summary>
		/// <param name="ptClient">Client area X and Y coordinates</param>
		/// <returns>Hyperlink information (or null if there's no hyperlink at the specified location.</returns>
		public C1HyperlinkInfo FindHyperlink(Point ptClient)
		{
			PointF ptDoc;
			int pageIdx;

			if (!ClientToDocument(ptClient, out pageIdx, out ptDoc))
				return null;

			PreviewPageBase page = Pages[pageIdx];

			// The map is fetched once and cached on the page; a null result is fetched again on
			// the next lookup.
			if (page.HyperlinksMap == null)
				page.HyperlinksMap = _docHandler.GetPageHyperlinksMap(pageIdx);

			if (page.HyperlinksMap != null)
				return page.HyperlinksMap.FindHyperlink(pageIdx, ptDoc);

			return null;
		}

		/// <summary>
		/// Sets the display to show the document location.
		/// </summary>
		/// <param name="documentLocation">Destination within document.</param>
		public void GotoDocumentLocation(IDocumentLocation documentLocation)
		{
			GotoDocumentLocation(documentLocation, null);
		}

		/// <summary>
		/// Sets the display to show the document location.
		/// </summary>
		/// <param name="documentLocation">Destination within document.</param>
		/// <param name="historyItemCaption">The name of the history item. If the value is null or empty
		/// then the history item name is created according to the page number.</param>
		public void GotoDocumentLocation(IDocumentLocation documentLocation, string historyItemCaption)
		{
			int pageIdx;
			RectangleF rcDoc;
			Rectangle rcClient;

			if (_docHandler.GetDocumentLocationInfo(documentLocation, out pageIdx, out rcDoc) && DocumentToClient(pageIdx, rcDoc, out rcClient))
			{
				// For example, a null or empty caption becomes the localized page text for
				// documentLocation.PageNo.
				if (string.IsNullOrEmpty(historyItemCaption))
					historyItemCaption = string.Format(C1.FenleVel.Localization.Strings.DocumentLocation.Page, documentLocation.PageNo);

				LockHistory();
				MakeClientVisible(rcClient);
				UnlockHistory(HistorySavedActionsEnum.HyperlinkJump, string.Format(Strings.History.HyperlinkJump, historyItemCaption));
			}
		}

		/// <summary>
		/// Sets the display to show the specified anchor.
		/// </summary>
		/// <param name="anchorName">Anchor name</param>
		/// <returns>true, if an anchor is found, false otherwise.</returns>
		public bool GotoAnchor(string anchorName)
		{
			return GotoAnchor(anchorName, false);
		}

		/// <summary>
		/// Occurs when the cursor leaves the bounding box of a text range containing a hyperlink.
		/// </summary>
		public event HyperlinkEventHandler HyperlinkMouseLeave
		{
			add { _hyperlinkMouseLeave += value; }
			remove { _hyperlinkMouseLeave -= value; }
		}

		/// <summary>
		/// Occurs when the cursor is placed over a text range containing a hyperlink.
		/// </summary>
		public event HyperlinkEventHandler HyperlinkMouseEnter
		{
			add { _hyperlinkMouseEnter += value; }
			remove { _hyperlinkMouseEnter -= value; }
		}

		/// <summary>
		/// Occurs before the preview pane jumps to a hyperlink's target.
		/// </summary>
		public event HyperlinkJumpEventHandler HyperlinkJump
		{
			add { _hyperlinkJump += value; }
			remove { _hyperlinkJump -= value; }
		}

		/// <summary>
		/// Occurs when the cursor is placed over a text range containing a hyperlink and a mouse button
		/// is pressed while the cursor is still over the hyperlink.
		/// </summary>
		public event HyperlinkMouseEventHandler HyperlinkMouseDown
		{
			add { _hyperlinkMouseDown += value; }
			remove { _hyperlinkMouseDown -= value; }
		}

		/// <summary>
		/// Occurs when the cursor is placed over a text range containing a hyperlink and a mouse button
		/// is released while the cursor is still over the hyperlink.
		/// </summary>
		public event HyperlinkMouseEventHandler HyperlinkMouseUp
		{
			add { _hyperlinkMouseUp += value; }
			remove { _hyperlinkMouseUp -= value; }
		}

		/// <summary>
		/// Occurs when the cursor is placed over a text range containing a hyperlink and the cursor is being moved
		/// while still over the hyperlink.
		/// </summary>
		public event HyperlinkMouseEventHandler HyperlinkMouseMove
		{
			add { _hyperlinkMouseMove += value; }
			remove { _hyperlinkMouseMove -= value; }
		}

		/// <summary>
		/// Occurs when a jump to a user hyperlink target occurs.
		/// </summary>
		public event HyperlinkEventHandler UserHyperlinkJump
		{
			add { _userHyperlinkJump += value; }
			remove { _userHyperlinkJump -= value; }
		}
	}
}
