using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Drawing;

using C1.FenleVel;

namespace C1.Win.FenleVel
{
	public partial class FenleVelPane
	{
		#region Protected events
		/// <summary>
		/// Occurs when a Document Action gets processed.
		/// </summary>
		/// <param name="actionHandler">ActionHandlerBase in the FenleVel to process the action item.</param>
		/// <param name="handled">Sets to true to cancel default action.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void OnDocumentAction(C1.FenleVel.ActionHandlerBase actionHandler, ref bool handled)
		{
			// With no subscriber, handled keeps the caller's value, so the default action in
			// DoDocumentAction still runs.
			if (_documentAction != null)
			{
				DocumentActionEventArgs e = new DocumentActionEventArgs(actionHandler);

				_documentAction(this, e);

				handled = e.Handled;
			}
		}

		/// <summary>
		/// Occurs when a preview user action occures.
		/// </summary>
		/// <param name="ro">RenderObject concerned.</param>
		/// <param name="userAction">User action ocurred.</param>
		/// <param name="inputAction">Input action that invoked the user action.</param>
		/// <param name="handled">Sets to true to cancel default action.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal virtual void OnFormsUserAction(RenderInputBase ro, C1.FenleVel.UserActionEnum userAction,
			C1.FenleVel.InputAction inputAction, out bool handled)
		{
			// An out parameter must be set on every path; false lets the default behaviour run
			// when nobody subscribed.
			handled = false;

			if (_formsUserAction != null)
			{
				FormsUserActionEventArgs e = new FormsUserActionEventArgs(ro, userAction, inputAction);

				_formsUserAction(this, e);

				handled = e.Handled;
			}
		}

		/// <summary>
		/// Performs a document action (of a form button etc.) unless a DocumentAction handler
		/// has handled it: follows a link, opens, saves, prints, sets up pages, reflows, moves in
		/// the history or changes the page view.
		/// </summary>
		/// <param name="actionHandler">The action to perform.</param>
		internal void DoDocumentAction(C1.FenleVel.ActionHandlerBase actionHandler)
		{
			bool handled = false;
			// Subscribers see the action first; setting Handled skips every default branch below.
			OnDocumentAction(actionHandler, ref handled);
			if (handled)
				return;

			if (actionHandler is ActionHandlerLink)
				DoLinkJump(((ActionHandlerLink)actionHandler).LinkTarget, null);
			else if (actionHandler is ActionHandlerFileOpen)
				FileOpen(((ActionHandlerFileOpen)actionHandler).FileName);
			else if (actionHandler is ActionHandlerFileSave)
			{
				ActionHandlerFileSave fs = (ActionHandlerFileSave)actionHandler;
				// An empty FileName reaches FileSave as null; FileName itself must not be null,
				// since its Length is read.
				FileSave(fs.FileName.Length == 0 ? null : fs.FileName, fs.ExportProvider);
			}
			else if (actionHandler is ActionHandlerPrint)
			{
				string printerName = ((ActionHandlerPrint)actionHandler).PrinterName;
				// As with saving, an empty printer name is passed on as null.
				Print(printerName.Length == 0 ? null : printerName, null);
			}
			else if (actionHandler is ActionHandlerPageSetup)
				PageSetup();
			else if (actionHandler is ActionHandlerReflow)
				Reflow();
			else if (actionHandler is ActionHandlerHistoryNext)
				HistoryForward();
			else if (actionHandler is ActionHandlerHistoryPrev)
				HistoryBack();
			else if (actionHandler is ActionHandlerPageView)
			{
				ActionHandlerPageView pv = (ActionHandlerPageView)actionHandler;
				// Both settings are changed while one LayoutSection, tagged PageLayout, is open,
				// and it is disposed only after both are set.
				using (new LayoutSection(this, HistorySavedActionsEnum.PageLayout))
				{
					PageLayout = pv.Facing ? PageLayoutEnum.Facing : PageLayoutEnum.Normal;
					Continuous = pv.Continuous;
				}
			}
		}

		/// <summary>
		/// Default implementation is called each time <see cref="E:Control.KeyDown"/> occurs.
		/// </summary>
		/// <param name="keyData">Keyboard key data.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override bool ProcessDialogKey(Keys keyData)
		{
			if (_docHandler != null)
			{
				// Tab, Shift+Tab and Enter go to the document handler first (ProcessTab gets true
				// for Tab, false for Shift+Tab); a key it declines falls through to the base
				// handling.
				switch (keyData)
				{
					case Keys.Tab:
						if (_docHandler.ProcessTab(true))
							return true;
						break;
					case Keys.Shift | Keys.Tab:
						if (_docHandler.ProcessTab(false))
							return true;
						break;
					case Keys.Enter:
						// ProcessEnter may change keyData by ref, and the changed value is what
						// reaches the base call.
						if (_docHandler.ProcessEnter(ref keyData))
							return true;
						break;
				}
			}

			return base.ProcessDialogKey(keyData);
		}
		#endregion

		#region Internal properties
		// this is for preview forms internal
		internal Rectangle PreviewFormsClientRectangle
		{
			get { return ClientRectangle; }
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Sets the focus to a specified form control and scroll to make the control visible.
		/// </summary>
		/// <param name="inputFragment">The form control to be focused.</param>
		public void SetFocus(C1.FenleVel.RenderInputFragment inputFragment)
		{
			var dh = _docHandler as DocumentHandlerC1Doc;

			if (dh != null)
				dh.SetFocus(inputFragment);
		}
		#endregion

		#region Public Events
		/// <summary>
		/// Occurs when a user action  occurs.
		/// </summary>
		public event FormsUserActionEventHandler FormsUserAction
		{
			add { _formsUserAction += value; }
			remove { _formsUserAction -= value; }
		}

		/// <summary>
		/// Occcurs when a document action is performed.
		/// </summary>
		public event DocumentActionEventHandler PreviewAction
		{
			add { _documentAction += value; }
			remove { _documentAction -= value; }
		}
		#endregion

		#region Mouse Selection
		/// <summary>
		/// Returns an empty region rather than null when there is no selection; the caller owns and
		/// disposes it.
		/// </summary>
		private Region _selectedVisibleRegion()
		{
			Region result = new Region();
			result.MakeEmpty();

			if (_selection == null)
				return result;

			int pb = _selection.FirstPageIdx;
			int pc = _selection.PageCount;

			// Covers pages FirstPageIdx to FirstPageIdx + PageCount - 1 (e.g. 3 and 2 give pages 3
			// and 4), skipping pages with zero visibility.
			for (int i = pb; i < pb + pc; i++)
				if (GetPageVisibility(i) > 0)
				{
					Rectangle[] rects = _selection.SelectedRects(i);

					foreach (Rectangle rc in rects)
						result.Union(DocumentToClient(i, rc));
				}

			return result;
		}

		private void _extendSelectionToPoint(Point ptClient)
		{
			if (!_selection.Selecting)
				return;

			using (Region savedRegion = _selectedVisibleRegion())
			{
				_selection.Add(ptClient);

				// The XOR of the old and new areas is only what changed, so extending a selection
				// repaints just the added or removed strip.
				savedRegion.Xor(_selectedVisibleRegion());
				Invalidate(savedRegion, false);
			}
		}

		private void _mouseSelectionStart(Point ptClient)
		{
			LockHistory();

			_mouseOpInProgress = MouseOpEnum.Select;

			if (!_selection.IsEmpty)
			{
				// The old highlight is invalidated before Start replaces the selection, or it
				// would stay painted.
				using (Region savedRegion = _selectedVisibleRegion())
					Invalidate(savedRegion, false);
			}

			_selection.Start(ptClient);

			// The timer runs only if Start actually began a selection.
			if (_selection.Selecting)
				_mouseTimer.Start();
		}

		private void _drawSelection(Graphics g, PageDesc pd)
		{
			if (_selection.IsEmpty)
				return;

			Rectangle[] rcs = _selection.SelectedRects(pd.PageIdx);

			foreach (Rectangle rc in rcs)
			{
				PointF pt1 = _documentToClient(pd, rc.Location);
				// Both corners are mapped separately and rounded, so the rectangle follows the
				// page's zoom and position.
				PointF pt2 = _documentToClient(pd, new PointF(rc.Right, rc.Bottom));
				_invertRect(g, DrawingUtil.RectFromCorners(Point.Round(pt1), Point.Round(pt2)));
			}
		}

		// marks a selected rectangle; drawn while painting, so a translucent highlight
		// (System.Drawing has no XOR drawing) shows the selection over the page
		private static void _invertRect(Graphics g, Rectangle rc)
		{
			using (Brush brush = new SolidBrush(Color.FromArgb(96, SystemColors.Highlight)))
				g.FillRectangle(brush, rc);
		}
		#endregion
	}
}
