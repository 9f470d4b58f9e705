/*
 * Keyboard navigation for the preview pane is built and run here. _initKeyHandlers fills the
 * KeyMapStack with a default map that ties key combinations to the DoXXX handlers. IsInputKey lets
 * every key reach OnKeyDown. OnKeyDown ends any running mouse operation, gives KeyDown subscribers
 * the first chance, and then passes an unhandled key to the stack. Every handler returns true,
 * even when it does nothing.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace C1.Win.FenleVel
{
	public partial class FenleVelPane
	{
		/// <summary>
		/// Gets an instance of the class that implements preview keyboard navigation.
		/// </summary>
		[Browsable(false)]
		public KeyMapStack KeyMapStack { get { return _keyMaps; } }

		private void _initKeyHandlers()
		{
			if (HandleKeyboard)
			{
				// The existing stack is cleared and reused rather than replaced, so the reference
				// returned by KeyMapStack stays the same. Clearing also drops any maps pushed on
				// top of it earlier.
				if (_keyMaps == null)
					_keyMaps = new KeyMapStack();
				else
					_keyMaps.Clear();

				_keyMaps.Push(_makeDefaultKeyMap());
			}
			else if (_keyMaps != null)
				_keyMaps = null;
		}

		private KeyMap _makeDefaultKeyMap()
		{
			KeyMap km = new KeyMap();

			km.AddHandler(Keys.Escape, DoEscape);

			km.AddHandler(Keys.Home, DoScrollTop);
			km.AddHandler(Keys.End, DoScrollBottom);
			km.AddHandler(Keys.PageUp, DoScrollPageUp);
			km.AddHandler(Keys.PageDown, DoScrollPageDown);

			km.AddHandler(Keys.Up, DoScrollUp);
			km.AddHandler(Keys.Down, DoScrollDown);
			// Shift does not change vertical scrolling, but Shift with Left or Right scrolls
			// sideways, while plain Left and Right turn pages.
			km.AddHandler(Keys.Shift | Keys.Up, DoScrollUp);
			km.AddHandler(Keys.Shift | Keys.Down, DoScrollDown);

			km.AddHandler(Keys.Shift | Keys.Left, DoScrollLeft);
			km.AddHandler(Keys.Shift | Keys.Right, DoScrollRight);

			km.AddHandler(Keys.Left, DoGoPreviousPage);
			km.AddHandler(Keys.Right, DoGoNextPage);

			km.AddHandler(Keys.Control | Keys.A, DoSelectAll);
			km.AddHandler(Keys.Control | Keys.C, DoCopySelection);
			km.AddHandler(Keys.Control | Keys.Insert, DoCopySelection);

			km.AddHandler(Keys.Control | Keys.Add, DoZoomIn);
			km.AddHandler(Keys.Control | Keys.Subtract, DoZoomOut);

			km.AddHandler(Keys.Alt | Keys.Left, DoGoHistoryBack);
			km.AddHandler(Keys.Alt | Keys.Right, DoGoHistoryForward);

			km.AddHandler(Keys.BrowserBack, DoGoHistoryBack);
			km.AddHandler(Keys.BrowserForward, DoGoHistoryForward);

			return km;
		}

		//
		// DoXXX functions
		//
		public bool DoEscape()
		{
			FenleVelToolsIntegrator tx = ToolsIntegrator;

			if (tx != null)
				tx.HideSearch();

			SelectionClear();

			return true;
		}

		public bool DoScrollTop()
		{
			// A larger Y here is nearer the top (DoScrollUp adds SmallChange), so the largest int
			// on both axes asks for the topmost position.
			_setScrollPosition(int.MaxValue, int.MaxValue);
			return true;
		}

		public bool DoScrollBottom()
		{
			_setScrollPosition(int.MinValue, int.MinValue);
			return true;
		}

		public bool DoScrollPageUp()
		{
			// Dividing the view height by the zoom gives one screen in document units. For
			// example, a 600-pixel view at zoom 2 moves by 300.
			_setScrollPosition(PreviewScrollPosition.X, PreviewScrollPosition.Y + (PreviewRectangle.Height / ZoomFactor));
			return true;
		}

		public bool DoScrollPageDown()
		{
			_setScrollPosition(PreviewScrollPosition.X, PreviewScrollPosition.Y - (PreviewRectangle.Height / ZoomFactor));
			return true;
		}

		public bool DoScrollUp()
		{
			_setScrollPosition(PreviewScrollPosition.X, PreviewScrollPosition.Y + _vscrollbar.SmallChange);
			return true;
		}

		public bool DoScrollDown()
		{
			_setScrollPosition(PreviewScrollPosition.X, PreviewScrollPosition.Y - _vscrollbar.SmallChange);
			return true;
		}

		public bool DoScrollLeft()
		{
			_setScrollPosition(PreviewScrollPosition.X + _hscrollbar.SmallChange, PreviewScrollPosition.Y);
			return true;
		}

		public bool DoScrollRight()
		{
			_setScrollPosition(PreviewScrollPosition.X - _hscrollbar.SmallChange, PreviewScrollPosition.Y);
			return true;
		}

		public bool DoGoPreviousPage()
		{
			StartPageIdx--;
			return true;
		}

		public bool DoGoNextPage()
		{
			StartPageIdx++;
			return true;
		}

		public bool DoSelectAll()
		{
			SelectAll();
			return true;
		}

		public bool DoCopySelection()
		{
			CopySelectionToClipboard();
			return true;
		}

		public bool DoZoomIn()
		{
			// The zoom and history handlers do nothing while the pane is busy, yet still report
			// the key as handled.
			if (!BusyInternal)
				ZoomFactor = _nextZoomFactor(true);

			return true;
		}

		public bool DoZoomOut()
		{
			if (!BusyInternal)
				ZoomFactor = _nextZoomFactor(false);

			return true;
		}

		public bool DoGoHistoryBack()
		{
			if (!BusyInternal)
				HistoryBack();

			return true;
		}

		public bool DoGoHistoryForward()
		{
			if (!BusyInternal)
				HistoryForward();

			return true;
		}

		//
		// Keyboard / virtual functions
		//

		/// <summary>
		/// Treats every key as an input key so that the preview receives it.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override bool IsInputKey(Keys keyData)
		{
			// Every key counts as an input key, so arrows, Tab and Enter reach OnKeyDown instead
			// of being taken for dialog navigation.
			return true;
		}

		/// <summary>
		/// Occurs when the user presses a key.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void OnKeyDown(KeyEventArgs e)
		{
			_finishMouseOp(true);
			base.OnKeyDown(e);

			// If a KeyDown subscriber sets Handled, the key map is skipped, which lets subscribers
			// override the default bindings.
			if (e.Handled)
				return;

			if (HandleKeyboard)
				_keyMaps.HandleKey(e.KeyData);
		}
	}
}
