/*
 * Implements a borderless popup window that shows a ribbon drop-down's pane in an XView, places it
 * against the owner element on that screen's working area, and manages chains of nested popups.
 * Each popup finds its parent as the form of its host control, so opening, closing, focus and
 * activation walk that chain upward, while a parent remembers its open child in _childForm so
 * closing also cascades downward. The popup activated last registers itself as an application
 * message filter and is kept in the static TopForm; clicks or focus landing outside the chain then
 * close popups. Closing reports back to the owner drop-down as post or cancel, and the form is
 * cleaned up unless KeepAlive is set or cleanup is deferred to a dispose list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.SuperTooltip;
using C1.Util;
using C1.Util.Win;
using PopupEventArgs = C1.Win.SuperTooltip.PopupEventArgs;
using PopupEventHandler = C1.Win.SuperTooltip.PopupEventHandler;

namespace C1.Win.Ribbon
{
	internal abstract partial class BasePopupForm : Form, IMessageFilter
	{
		/// <summary>
		/// Non-null only during the CloseAllPopupsInt call in OnDeactivate; while set,
		/// ClosePopupInt queues closed forms here instead of calling CleanUp.
		/// </summary>
		private List<BasePopupForm> _formsToDispose;
		/// <summary>
		/// Popup opened from this one, set on the parent in OpenPopup and cleared when the child or
		/// chain closes; ClosePopupInt closes it first, so children go before their parents.
		/// </summary>
		private BasePopupForm _childForm;
		/// <summary>
		/// Forms in the parent chain that already had InternalFocusMovement set when
		/// SetInternalFocusMovement ran; ResetInternalFocusMovement leaves those set and clears
		/// only the ones it turned on.
		/// </summary>
		private ArrayList _formsWithIFC;
		/// <summary>
		/// Guards InitToolTip so the tooltip handlers are attached at most once.
		/// </summary>
		private bool _toolTipInitialized;
		/// <summary>
		/// Saved position of the previous mnemonic search, so pressing the same Alt+key again moves
		/// on to the next match; RefreshBounds resets it to null.
		/// </summary>
		private IEnumerator<IMnemonicElement> _lastMnemonicElementEnumerator;
		private char _lastMnemonicChar;
		/// <summary>
		/// Size of the last region built by CutOffCorners; -1 forces the first build, and an
		/// unchanged size skips rebuilding.
		/// </summary>
		private int _lastRegionWidth = -1;
		private int _lastRegionHeight = -1;

		/// <summary>
		/// Sets up a borderless window with manual placement and double-buffered user painting that
		/// stays out of the taskbar, then creates the content view through the overridable
		/// CreateXView and binds it to the drop-down pane. Text rendering and font are copied from
		/// the host view when the host is an XView. The cast to PopupXView requires any CreateXView
		/// override to return that type or a subclass.
		/// </summary>
		public BasePopupForm(XRibbonDropDownBase ownerDropDown)
		{
			OwnerDropDown = ownerDropDown;

			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			KeyPreview = true;
			StartPosition = FormStartPosition.Manual;
			FormBorderStyle = FormBorderStyle.None;
			ShowInTaskbar = false;
			ShowIcon = false;

			XView = CreateXView();
			((PopupXView)XView).PopupForm = this;
			XView.BorderStyle = BorderStyle.None;
			XView.Cursor = Cursors.Default;
			XView.ScrollBars = ScrollBars.None;
			XView.Element = ownerDropDown.DropDownPane;
			XView.Dock = DockStyle.None;
			XView.Anchor = AnchorStyles.Top | AnchorStyles.Left;
			// Resizing the view resizes the form around it; see XView_SizeChanged.
			XView.SizeChanged += new EventHandler(XView_SizeChanged);
			XView hostXView = ((Element)OwnerDropDown).HostControl as XView;
			if (hostXView != null)
			{
				XView.TextRenderingHint = hostXView.TextRenderingHint;
				XView.Font = hostXView.Font;
			}

			Controls.Add(XView);
		}

		/// <summary>
		/// Called from ApplyTheme; does nothing on a disposed form or after the first successful
		/// call.
		/// </summary>
		internal void InitToolTip()
		{
			if (!_toolTipInitialized && !IsDisposed)
			{
				_toolTipInitialized = true;
				C1SuperTooltipBase toolTip = XView.EffectiveTooltip;
				toolTip.LinkClicked += new C1SuperLabelLinkClickedEventHandler(ToolTip_LinkClicked);
				toolTip.Popup += new PopupEventHandler(ToolTip_Popup);
			}
		}
		/// <summary>
		/// Forwards tooltip link clicks to the ribbon control that owns the drop-down item, if
		/// there is one.
		/// </summary>
		private void ToolTip_LinkClicked(object sender, C1SuperLabelLinkClickedEventArgs e)
		{
			if (OwnerDropDown != null)
			{
				IRibbonControl ribbonControl = OwnerDropDown.RibbonItem.RibbonControl;
				if (ribbonControl != null)
					ribbonControl.RaiseLinkClickedEvent(sender, e);
			}
		}
		private void ToolTip_Popup(object sender, PopupEventArgs e)
		{
			HandleToolTipPopup(e);
		}
		/// <summary>
		/// Hook for subclasses to react when the tooltip pops up; the base does nothing.
		/// </summary>
		protected virtual void HandleToolTipPopup(PopupEventArgs e)
		{
		}

		/// <summary>
		/// Only the popup holding the message filter removes it, so disposing any other popup
		/// leaves the active filter in place.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (TopForm == this)
				DetachMessageFilter();
			base.Dispose(disposing);
		}

		protected bool KeyTipsVisible
		{
			get
			{
				C1Ribbon ribbon = OwnerDropDown.RibbonItem.RibbonControl as C1Ribbon;
				return ribbon != null && ribbon.KeyTipsVisible;
			}
		}

		/// <summary>
		/// Popup currently registered as message filter, shared by all popups; set by
		/// AttachMessageFilter and cleared by DetachMessageFilter.
		/// </summary>
		internal static BasePopupForm TopForm { get; private set; }

		internal static bool InContextMenu { get; set; }

		internal XRibbonDropDownBase OwnerDropDown { get; }
		internal XView XView { get; }

		protected bool IsHostedInStatusBar
		{
			get
			{
				C1StatusBar statusBar = OwnerDropDown.RibbonItem.RibbonControl as C1StatusBar;
				return statusBar != null && statusBar.ShowDropDownsOnTop;
			}
		}

		#region Properties

		internal bool AlwaysPostChanges { get; set; }
		internal bool ClosingUp { get; set; }
		internal bool Focusable { get; set; }
		internal bool HasShadow { get; set; }
		internal bool IgnoreNextDeactivate { get; set; }
		internal bool InSelectItem { get; set; }
		internal bool InternalFocusMovement { get; set; }
		internal bool InternalHotChange { get; set; }
		internal bool InternalResizing { get; set; }
		internal bool KeepAlive { get; set; }
		internal bool NoCancelOnEscape { get; set; }
		internal bool NoHideOnItemClick { get; set; }
		internal bool NoPostOnEnter { get; set; }
		internal bool PlainBorders { get; set; }
		internal bool RoundedCorners { get; set; }
		internal bool IsChildForm { get; set; }

		internal virtual AccessibleRole PopupRole => AccessibleRole.MenuPopup;

		#endregion Properties

		internal virtual XView CreateXView()
		{
			return new PopupXView();
		}
		/// <summary>
		/// Subclasses return true after filling in the bounds themselves; false makes RefreshBounds
		/// lay out the pane and call UpdatePopupLocation.
		/// </summary>
		protected virtual bool PreparePopupLocation(ref int x, ref int y, ref int width, ref int height, Rectangle ownerBounds)
		{
			return false;
		}
		protected virtual Image PopupBackground => null;
		/// <summary>
		/// Computes screen bounds from the pane's size and the owner's screen rectangle. Popups
		/// with plain borders or a background grow by 4 in each dimension for a 2-pixel frame,
		/// matching the inset RefreshBounds gives the view. Side-sticking popups open beside the
		/// owner, top-aligned, and are pushed back into the working area vertically; other popups
		/// open below the owner and flip above it if the bottom overflows.
		/// </summary>
		protected virtual void UpdatePopupLocation(ref int x, ref int y, ref int width, ref int height, Rectangle ownerBounds)
		{
			if (PlainBorders || PopupBackground != null)
			{
				width = width + 4;
				height = height + 4;
			}

			Rectangle workingArea = Screen.FromRectangle(ownerBounds).WorkingArea;
			bool stickToSideBorder = OwnerDropDown.StickPopupToSideBorder;

			// Location of the popup on X-axis
			if (!OwnerDropDown.Rtl)
			{
				if (stickToSideBorder)
				{
					x = ownerBounds.Right + 1;		// Try to show popup to the right

					// If not enough space to draw it on the right side, try to show popup to the left
					// If not enough space to draw it on the left side, show it on the right, clipping if necessary
					if (x + width > workingArea.Right)
					{
						// Example: owner spanning 900..1000, popup width 300, working area ending
						// at 1200: the right side gives 1001+300=1301 > 1200, so x becomes
						// 900-300-1=599.
						x = ownerBounds.Left - width - 1;
						// Neither side fits: the popup's right edge is pinned to the working
						// area's right edge, and the left part is clipped.
						if (x < workingArea.Left)
							x = workingArea.Right - width;
					}
				}
				else
					x = width >= ownerBounds.Width ? ownerBounds.X : ownerBounds.Right - width;
			}
			else
			{
				if (stickToSideBorder)
				{
					x = ownerBounds.Left - width - 1;		// Try to show popup to the left

					// If not enough space to draw it on the left side, try to show popup to the right
					// If not enough space to draw it on the right side, show it on the left, clipping if necessary
					if (x < workingArea.Left)
					{
						x = ownerBounds.Right + 1;
						if (x + width > workingArea.Right)
							x = workingArea.Left;
					}
				}
				else
					x = width >= ownerBounds.Width ? ownerBounds.Right - width : ownerBounds.X;
			}

			if (stickToSideBorder)
			{
				y = ownerBounds.Top;

				if (y + height > workingArea.Bottom)
					y = workingArea.Bottom - height;	// Move the top of the popup above the bottom of the Working Area

				if (y < workingArea.Top)
					y = workingArea.Top;            	// If the top of the popup is over the top of the Working Area - move it down
			}
			else
			{
				// Move the popup horizontally to try to fit it into the Working Area
				if (x + width > workingArea.Right)
					x = workingArea.Right - width;
				// Clamping right first and left second means a popup wider than the working area
				// ends up aligned to its left edge.
				if (x < workingArea.Left)
					x = workingArea.Left;

				// Loaction of the popup on Y-axis
				y = ownerBounds.Bottom;
				if (y + height > workingArea.Bottom)
				{
					// Below does not fit, so the popup tries above the owner; if that runs off the
					// top too, its bottom is aligned to the working area's bottom.
					y = ownerBounds.Top - height;
					if (y < workingArea.Top)
						y = workingArea.Bottom - height;
				}
			}
		}

		/// <summary>
		/// Control that hosts the owner element; its form is this popup's parent in the chain (see
		/// GetParentForm).
		/// </summary>
		protected virtual Control GetHostControl()
		{
			return ((Element)OwnerDropDown).HostControl;
		}

		protected virtual void OnDroppedDown()
		{
			OwnerDropDown.OnDroppedDown();
		}
		protected virtual void OnPostChanges(Element clickedElement)
		{
			OwnerDropDown.OnPostChanges(clickedElement);
		}
		protected virtual void OnCancelChanges()
		{
			OwnerDropDown.OnCancelChanges();
		}
		protected virtual void OnCloseUp()
		{
			OwnerDropDown.OnCloseUp();
		}

		/// <summary>
		/// CS_SAVEBITS lets the system restore what the popup covered, the drop shadow is added
		/// only on XP or later when HasShadow is set, and the tool-window style keeps the window
		/// off the taskbar. Topmost is added only when the root of the owner chain sits in a Form.
		/// Non-focusable popups get child style plus no-activate, so clicking them never takes
		/// activation.
		/// </summary>
		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams;
				cp.ClassStyle |= Win32.CS_SAVEBITS;

				if (Util.IsWinXPOrBetter && HasShadow)
					cp.ClassStyle |= Win32.CS_DROPSHADOW;

				cp.Style |= Win32.WS_CLIPSIBLINGS;
				cp.Style &= ~0x00070000;		// WS_THICKFRAME | WS_MINIMIZEBOX | WS_MAXIMIZEBOX

				cp.ExStyle |= Win32.WS_EX_TOOLWINDOW;

				if (IsHostedInForm())
					cp.ExStyle |= 0x00000008;	// WS_EX_TOPMOST

				if (!Focusable)
				{
					cp.Style |= 0x42000000;		// WS_CHILD | WS_CLIPCHILDREN
					cp.ExStyle |= Win32.WS_EX_NOACTIVATE;
				}

				return cp;
			}
		}

		/// <summary>
		/// Once the handle exists, a non-child popup is reparented to the desktop; a focusable one
		/// then gets WM_SETFOCUS through default processing, and a non-focusable one has its
		/// WinForms Parent cleared.
		/// </summary>
		protected override void CreateHandle()
		{
			if (IsDisposed)
				return;

			base.CreateHandle();

			if (!IsChildForm)
			{
				Win32.SetParent(Handle, IntPtr.Zero);

				if (Focusable && !IsDisposed)
				{
					Message msg = Message.Create(Handle, Win32.WM_SETFOCUS, IntPtr.Zero, IntPtr.Zero);
					this.DefWndProc(ref msg);
				}
				else
					Parent = null;
			}
		}

		/// <summary>
		/// Showing never activates the popup; activation is done explicitly through ActivateForm.
		/// </summary>
		protected override bool ShowWithoutActivation => true;

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			// With PlainBorders the whole surface is filled opaque and a one-pixel border is drawn
			// around it; the view sits inside at a 2-pixel inset (see RefreshBounds).
			if (PlainBorders)
			{
				RibbonStyle ribbonStyle = OwnerDropDown.RibbonStyle;

				e.Graphics.Clear(ribbonStyle.ColorSet[StyleColor.DropDownBackground].MakeOpaque());

				Pen borderPen = new Pen(ribbonStyle.ColorSet[StyleColor.DropDownBorder]);
				e.Graphics.DrawRectangle(borderPen, 0, 0, Width - 1, Height - 1);
				borderPen.Dispose();
			}
			else
			{
				Image popupBackground = PopupBackground;
				if (popupBackground != null)
					Util.TileStretchImage(e.Graphics, popupBackground, 0, 0, Width, Height);
			}
		}

		/// <summary>
		/// Hiding notifies the owner through OnCloseUp and repaints the ribbon control when this is
		/// a child popup on a ribbon form; showing recomputes bounds, refreshes hover state and
		/// notifies OnDroppedDown.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);

			if (IsDisposed)
				return;

			if (!Visible)
			{
				OnCloseUp();

				Control par = (Control)OwnerDropDown.RibbonItem.RibbonControl;
				if (par.Parent is C1RibbonForm && IsChildForm)
					par.Invalidate();
			}
			else
			{
				RefreshBounds();
				XView.CheckHover();
				OnDroppedDown();
			}
		}

		/// <summary>
		/// Some messages are handled before default processing and some after it.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			switch (m.Msg)
			{
				// ALT-TAB
				case Win32.WM_ACTIVATEAPP:
					// WParam zero means the application is losing activation, for example on
					// Alt-Tab, and all popups close.
					if (m.WParam == IntPtr.Zero)
						CloseAllPopupsInt();
					break;

				case 0x001F:		// WM_CANCELMODE
					CloseAllPopupsInt();
					break;

				// Reporting HTTRANSPARENT lets mouse hits pass through; it is set again after base
				// processing because the default handler replaces the result.
				case Win32.WM_NCHITTEST:
					m.Result = new IntPtr(Win32.HTTRANSPARENT);
					break;

				case Win32.WM_NCACTIVATE:
					// One deactivation can be suppressed by setting IgnoreNextDeactivate; the flag
					// is consumed here.
					if ((int)m.WParam == 0 && IgnoreNextDeactivate)
					{
						IgnoreNextDeactivate = false;
						m.Result = (IntPtr)0;
						return;
					}
					break;

				case Win32.WM_SYSCOMMAND:
					int command = m.WParam.ToInt32();
					// Size and keyboard-menu system commands are swallowed; a size command is
					// forwarded to the main form so it applies to that window instead.
					if (command == Win32.SC_SIZE || command == 0xF100 /* SC_KEYMENU */)
					{
						if (command == Win32.SC_SIZE)
						{
							Form parentForm = GetMainForm();
							if (parentForm != null)
								Win32.SendMessage(parentForm.Handle, m.Msg, m.WParam, IntPtr.Zero);
						}
						m.Result = (IntPtr)0;
						return;
					}
					break;
			}

			base.WndProc(ref m);

			switch (m.Msg)
			{
				case Win32.WM_MOUSEACTIVATE:
					// Clicking the popup never activates it.
					m.Result = (IntPtr)Win32.MA_NOACTIVATE;
					break;

				case Win32.WM_NCHITTEST:
					m.Result = (IntPtr)Win32.HTTRANSPARENT;
					break;
			}
		}

		/// <summary>
		/// Unless the popup is closing or the tooltip is tracking, losing activation to a window
		/// other than a popup or the main form closes the whole chain. When the main form is a
		/// topmost ribbon form and the new active form is null or on another thread, closed popups
		/// go onto its FormsToDispose list rather than being cleaned up at once; the field is reset
		/// in finally so later closes clean up normally.
		/// </summary>
		protected override void OnDeactivate(EventArgs e)
		{
			base.OnDeactivate(e);
			if (!ClosingUp && (!_toolTipInitialized || !XView.EffectiveTooltip.TrackingMode))
			{
				Form mainForm = GetMainForm();
				if (mainForm != null)
				{
					Form active = Form.ActiveForm;
					if (!(active is BasePopupForm) && active != mainForm)
					{
						C1RibbonForm rf = mainForm as C1RibbonForm;
						if (rf != null && rf.TopMost && (active == null || active.InvokeRequired))
							_formsToDispose = rf.FormsToDispose;

						try
						{
							CloseAllPopupsInt();
						}
						finally
						{
							_formsToDispose = null;
						}

						if (rf != null)
							rf.RaiseDeactivate();
					}
				}
			}
		}

		/// <summary>
		/// Alt or F10 pressed in the popup starts key-tip mode on the hosting ribbon form's ribbon
		/// when key tips are supported and not already shown; Alt is ignored in a terminal session
		/// unless the ribbon is set to capture it there.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (base.ProcessCmdKey(ref msg, keyData))
				return true;

			if (msg.Msg == Win32.WM_SYSKEYDOWN)
			{
				C1RibbonForm rf = ((Control)OwnerDropDown.RibbonItem.RibbonControl).Parent as C1RibbonForm;
				if (rf != null)
				{
					IKeyTipControl ribbon = rf.Ribbon;
					if (ribbon != null && ribbon.SupportsKeyTips && !ribbon.KeyTipService.KeyTipsVisible)
					{
						if (keyData == (Keys.Alt | Keys.Menu))
						{
							if (ribbon.CaptureAltKeyInTerminalSession || !SystemInformation.TerminalServerSession)
								return ribbon.KeyTipService.HandleAltKeyDown();
						}
						else if (keyData == Keys.F10 && ribbon.CaptureF10Key)
						{
							ribbon.KeyTipService.HandleF10KeyDown();
							return true;
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// With key tips hidden, Enter posts and closes through ItemClicked with no clicked
		/// element, and Escape cancels through ClosePopup(false); each can be turned off by its
		/// flag.
		/// </summary>
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);

			if (!e.Handled && !KeyTipsVisible)
			{
				// ENTER
				if (e.KeyChar == (char)13 && !NoPostOnEnter)
				{
					e.Handled = true;
					ItemClicked(null, true, false);
				}

				// ESCAPE
				if (e.KeyChar == (char)27 && !NoCancelOnEscape)
				{
					e.Handled = true;
					ClosePopup(false);
				}
			}
		}

		/// <summary>
		/// InternalResizing guards against reentry, and RefreshBounds also sets it while it sizes
		/// the view. The current location is kept but the form is fitted to the view plus frame,
		/// then shifted left or up to stay inside the host's working area, never past its left or
		/// top edge. Example: x=1700, w=300, working area right edge 1920: 2000 &gt; 1920, so x
		/// becomes 1620.
		/// </summary>
		private void XView_SizeChanged(object sender, EventArgs e)
		{
			if (InternalResizing)
				return;
			InternalResizing = true;

			int x = Bounds.X;
			int y = Bounds.Y;

			int w = XView.Width;
			int h = XView.Height;

			if (PlainBorders || PopupBackground != null)
			{
				w += 4;
				h += 4;
			}

			Rectangle monitorBounds = Screen.FromControl(GetHostControl()).WorkingArea;
			if (x + w > monitorBounds.Right)
			{
				x = monitorBounds.Right - w;
				if (x < monitorBounds.Left)
					x = monitorBounds.Left;
			}
			if (y + h > monitorBounds.Bottom)
			{
				y = monitorBounds.Bottom - h;
				if (y < monitorBounds.Top)
					y = monitorBounds.Top;
			}

			SetBounds(x, y, w, h);
			CutOffCorners();

			InternalResizing = false;
		}

		/// <summary>
		/// Walks from the owner drop-down up through HostDropDownForm links to the root drop-down,
		/// then up the Parent chain of its host control; true when the outermost control is a Form,
		/// and also when there is no owner drop-down.
		/// </summary>
		private bool IsHostedInForm()
		{
			XRibbonDropDownBase con = OwnerDropDown;

			if (con == null)
				return true;

			// Find the topmost popup or drop-down of the hierarchy
			BasePopupForm f = con.HostDropDownForm;
			while (f != null)
			{
				con = f.OwnerDropDown;
				f = con.HostDropDownForm;
			}

			// Find the topmost Control in the hierarchy
			Control c = ((Element)con).HostControl;
			if (c != null)
			{
				Control p = c.Parent;
				while (p != null)
				{
					c = p;
					p = c.Parent;
				}
			}

			return c is Form;
		}

		/// <summary>
		/// Applies RTL, the opaque background color and the ribbon's style set to the pane under
		/// the ribbon lock; the same number is passed to LockRequested, LockEntered and
		/// LockReleased around the lock. Does nothing when the item has no ribbon control.
		/// </summary>
		internal void ApplyTheme()
		{
			IRibbonControl ribbonControl = OwnerDropDown.RibbonItem.RibbonControl;
			if (ribbonControl != null)
			{
				InitToolTip();

				bool rtl = ribbonControl.Rtl;
				XView.RightToLeft = rtl ? RightToLeft.Yes : RightToLeft.No;

				XRibbonDropDownPane ddPane = OwnerDropDown.DropDownPane;

				RibbonUtil.LockRequested(17);
				lock (RibbonUtil.RibbonLock)
				{
					RibbonUtil.LockEntered(17);
					XView.Element.RightToLeft = rtl;
					BackColor = ribbonControl.RibbonStyle.ColorSet[StyleColor.DropDownBackground].MakeOpaque();
					ddPane.ApplyStyleSet(ribbonControl.XStyleSet);
				}
				RibbonUtil.LockReleased(17);
			}
		}

		/// <summary>
		/// Lays out the host view first if the owner's content element is dirty, so its bounds are
		/// current, then uses those bounds minus the style's margins, in screen coordinates, as the
		/// anchor rectangle. Under the ribbon lock, either the subclass supplies bounds or the pane
		/// is laid out fresh and placed by UpdatePopupLocation. InternalResizing stays set
		/// throughout, so the view's SizeChanged handler does not re-adjust the form while the view
		/// is sized.
		/// </summary>
		internal void RefreshBounds()
		{
			// New bounds restart the mnemonic search from the first match.
			_lastMnemonicElementEnumerator = null;

			int x, y, width, height;

			XView hostXView = GetHostControl() as XView;

			Element contentElement = OwnerDropDown.ContentElement;
			if (contentElement.IsDirty)
			{
				using (Graphics g = hostXView.CreateGraphics())
				{
					Element element = hostXView.Element;
					if (element != null)
						element.Layout(g);
				}
			}

			// NOTE: ownerBounds default to fall back location in case it's ok to use PopupForm instead of DropDownForm
			Rectangle ownerBounds = hostXView.GetBounds(contentElement);

			if (contentElement.Style != null)
				ownerBounds = contentElement.Style.MarginsRtl.Deflate(ownerBounds);

			ownerBounds = hostXView.RectangleToScreen(ownerBounds);

			x = 0;
			y = 0;
			width = 0;
			height = 0;

			InternalResizing = true;

			RibbonUtil.LockRequested(18);
			lock (RibbonUtil.RibbonLock)
			{
				RibbonUtil.LockEntered(18);

				if (!PreparePopupLocation(ref x, ref y, ref width, ref height, ownerBounds))
				{
					Element element = XView.Element;
					element.SetDirty();
					using (Graphics g = XView.CreateGraphics())
						element.Layout(g);

					width = element.Width;
					height = element.Height;

					UpdatePopupLocation(ref x, ref y, ref width, ref height, ownerBounds);
				}
			}
			RibbonUtil.LockReleased(18);

			SetBounds(x, y, width, height);

			if (PlainBorders || PopupBackground != null)
				XView.SetBounds (2, 2, width - 4, height - 4);
			else
				XView.SetBounds (0, 0, width, height);

			CutOffCorners();

			InternalResizing = false;
		}

		/// <summary>
		/// A TopForm on another thread is closed there synchronously first. A child popup is
		/// embedded as a non-top-level control of the parent form; in a terminal session the parent
		/// becomes the owner instead. Any other open chain that isn't the parent is closed, and a
		/// parent popup records this one as its child and gives up the message filter, which
		/// ActivateForm then takes. The main form is flagged as showing a popup while this form
		/// becomes visible and activates.
		/// </summary>
		internal void OpenPopup()
		{
			Form parentForm = GetParentForm();

			BasePopupForm topForm = TopForm;
			if (topForm != null && topForm.InvokeRequired)
			{
				topForm.Invoke(new CloseAllPopupsDelegate(topForm.CloseAllPopupsInt));
				topForm = null;
			}

			if (parentForm != null)
			{
				if (IsChildForm)
				{
					TopLevel = false;
					parentForm.Controls.Add(this);
				}
				// child forms could not be hosted in other OS process
				else if (SystemInformation.TerminalServerSession)
				{
					// Otherwise SetWindowsPos fails
					Owner = parentForm;
				}

				if (topForm != null && topForm != parentForm)
					topForm.CloseAllPopups(parentForm);

				// Remember parent's child popup
				if (parentForm is BasePopupForm parentPopup)
				{
					parentPopup._childForm = this;

					// Parent is about to lose the message filter
					if (parentPopup == TopForm)
						parentPopup.DetachMessageFilter();
				}
			}
			else if (topForm != null)
				topForm.CloseAllPopupsInt();

			// Starts as None; a result set while the popup is open makes PreFilterMessage close
			// the chain.
			DialogResult = DialogResult.None;

			IC1RibbonForm mainForm = GetMainForm() as IC1RibbonForm;
			if (mainForm != null)
				mainForm.SetInPopupShowing(true);

			try
			{
				if (Focusable)
					SetInternalFocusMovement();

				Visible = true;
				if (!IsDisposed)
					ActivateForm(false);
			}
			finally
			{
				if (Focusable)
					ResetInternalFocusMovement();

				if (mainForm != null)
					mainForm.SetInPopupShowing(false);
			}
		}

		/// <summary>
		/// Closes using the AlwaysPostChanges setting to decide between post and cancel.
		/// </summary>
		internal void ClosePopup()
		{
			ClosePopup(AlwaysPostChanges);
		}

		/// <summary>
		/// Focus goes back to the parent form before hiding when that form can take it; a
		/// non-focusable parent popup is passed on so its chain is flagged with
		/// InternalFocusMovement while this one hides. The parent then forgets its child and is
		/// reactivated, taking back the message filter. OwnerDropDown.ClosingUp is true for the
		/// whole call.
		/// </summary>
		internal void ClosePopup(bool doPost)
		{
			OwnerDropDown.ClosingUp = true;

			Form parentForm = GetParentForm();

			BasePopupForm parentPopupForm = parentForm as BasePopupForm;
			BasePopupForm nonFocusableForm = null;
			if (parentForm != null && parentForm.CanFocus && (parentPopupForm == null || parentPopupForm.Focusable))
					parentForm.Focus();
			else if (parentPopupForm != null && !parentPopupForm.Focusable)
				nonFocusableForm = parentPopupForm;

			ClosePopupInt(null, doPost, nonFocusableForm);

			if (parentPopupForm != null)
			{
				parentPopupForm._childForm = null;
				parentPopupForm.ActivateForm(true);
			}

			OwnerDropDown.ClosingUp = false;
		}

		/// <summary>
		/// Closes only this popup and its children, without moving focus or reactivating the
		/// parent.
		/// </summary>
		internal void ClosePopupWithoutActivation()
		{
			OwnerDropDown.ClosingUp = true;

			ClosePopupInt(null, AlwaysPostChanges, null);

			OwnerDropDown.ClosingUp = false;
		}

		/// <summary>
		/// Marshals to the form's thread when called from another thread.
		/// </summary>
		internal void CloseAllPopups()
		{
			if (!InvokeRequired)
				CloseAllPopupsInt();
			else
				Invoke(new CloseAllPopupsDelegate(CloseAllPopupsInt));
		}
		/// <summary>
		/// Closes this popup, then each ancestor popup in turn, each with its own
		/// AlwaysPostChanges; the parent is read before each close and the loop stops at a parent
		/// form that is not a popup.
		/// </summary>
		private void CloseAllPopupsInt()
		{
			BasePopupForm cur = this;
			while (true)
			{
				BasePopupForm next = cur.GetParentForm() as BasePopupForm;
				cur.ClosePopupInt(null, cur.AlwaysPostChanges, null);

				if (next == null)
					break;

				next._childForm = null;
				cur = next;
			}
		}
		/// <summary>
		/// Activates formToBeActivated first, so it takes the message filter, then closes this
		/// popup and its ancestors until reaching formToBeActivated or one of its ancestors, which
		/// stays open. Example: chain A-&gt;B-&gt;C-&gt;D, this=D, formToBeActivated=B: D and C
		/// close, then cur=B matches and the loop stops.
		/// </summary>
		private void CloseAllPopups(Form formToBeActivated)
		{
			if (TopForm == this)
				DetachMessageFilter();

			BasePopupForm formToBeActivatedPopup = formToBeActivated as BasePopupForm;
			if (formToBeActivated != null && formToBeActivatedPopup != null)
				formToBeActivatedPopup.ActivateForm(true);

			BasePopupForm cur = this;

			bool reachedTop;
			do
			{
				reachedTop = false;
				BasePopupForm next = cur.GetParentForm() as BasePopupForm;
				cur.ClosePopupInt(null, cur.AlwaysPostChanges, null);

				cur = next;
				if (cur != null)
				{
					cur._childForm = null;

					// ClosePopup(Form) is called by drop-down's child popup when item was clicked in it.
					// In this case we must preserve activation that belongs to that popup: if some DropDown
					// hosts Popup in it and popup hosts drop-down in it, they should all stay activated.
					// TopLevel popup must deactivate them all.
					BasePopupForm ptr = formToBeActivatedPopup;
					while (ptr != null)
					{
						if (cur == ptr)
						{
							reachedTop = true;
							break;
						}

						ptr = ptr.GetParentForm() as BasePopupForm;
					}
				}
				else
					reachedTop = true;

			} while (!reachedTop);
		}

		/// <summary>
		/// Reentrant calls during a close are ignored through ClosingUp. Children close first, the
		/// filter is released if held, the form hides, and the owner is then told to post or
		/// cancel. Unless KeepAlive is set, the form is afterwards queued on _formsToDispose or
		/// cleaned up.
		/// </summary>
		private void ClosePopupInt(Element clickedElement, bool doPost, BasePopupForm nonFocusableForm)
		{
			if (ClosingUp)
				return;

			ClosingUp = true;

			if (_childForm != null)
			{
				_childForm.ClosePopupInt(null, _childForm.AlwaysPostChanges, null);
				_childForm = null;
			}

			if (TopForm == this)
				DetachMessageFilter();

			if (nonFocusableForm == null)
				Visible = false;
			else
			{
				// The non-focusable parent's chain is flagged with InternalFocusMovement only
				// while this form hides.
				nonFocusableForm.SetInternalFocusMovement();
				Visible = false;
				nonFocusableForm.ResetInternalFocusMovement();
			}

			if (doPost)
				OnPostChanges(clickedElement);
			else
				OnCancelChanges();

			if (!KeepAlive)
			{
				if (_formsToDispose != null)
					_formsToDispose.Add(this);
				else
					CleanUp();
			}

			ClosingUp = false;
		}

		/// <summary>
		/// Detaches the pane from the view and has the owner drop-down destroy this popup form.
		/// </summary>
		internal void CleanUp()
		{
			XView.Element = null;
			OwnerDropDown.DestroyPopupForm();
		}

		/// <summary>
		/// A click on an element posts; a null element posts only when AlwaysPostChanges is set.
		/// </summary>
		internal void ItemClicked(Element clickedElement)
		{
			ItemClicked(clickedElement, clickedElement != null || AlwaysPostChanges, false);
		}

		/// <summary>
		/// Unless NoHideOnItemClick keeps it open (overridden by forceToCloseThis), the main form
		/// is focused and this popup closes with the clicked element. Ancestors then close with
		/// their own AlwaysPostChanges and no element until one with NoHideOnItemClick is reached
		/// and activated, or the top is passed and the main form is activated and focused.
		/// </summary>
		internal void ItemClicked(Element clickedElement, bool doPost, bool forceToCloseThis)
		{
			// A child popup clears ClosingUp so the ClosePopupInt guard below does not skip it.
			if (IsChildForm)
				ClosingUp = false;

			if (!forceToCloseThis && NoHideOnItemClick)
				return;

			Form mainForm = GetMainForm();
			if (mainForm != null && mainForm.CanFocus)
			{
				SetInternalFocusMovement();
				mainForm.Focus();
				ResetInternalFocusMovement();
			}

			BasePopupForm topForm = this;

			do
			{
				topForm.ClosePopupInt(clickedElement, doPost, null);
				doPost = topForm.AlwaysPostChanges;
				clickedElement = null;				// clicked element is found only in toplevel drop-down

				topForm = topForm.GetParentForm() as BasePopupForm;
				if (topForm == null)
					break;								// Reached toplevel
				topForm._childForm = null;

			} while (!topForm.NoHideOnItemClick);		// Continue closing ancestors until one with NoHideOnItemClick

			if (topForm == null)
				ActivateMainForm(true);
			else
				topForm.ActivateForm(true);
		}

		/// <summary>
		/// Syncs the cached bounds, then rebuilds the rounded region only when the size changed
		/// since the last build.
		/// </summary>
		internal void CutOffCorners()
		{
			UpdateBounds();
			if (RoundedCorners)
			{
				int width = Width;
				int height = Height;
				if (width != _lastRegionWidth || height != _lastRegionHeight)
				{
					_lastRegionWidth = width;
					_lastRegionHeight = height;
					Region = FormUtil.CreatePopupRegion(width, height);
				}
			}
		}

		/// <summary>
		/// Sets InternalFocusMovement on this popup and every ancestor popup, recording those that
		/// already had it; each call replaces _formsWithIFC, so it pairs with one following
		/// ResetInternalFocusMovement.
		/// </summary>
		private void SetInternalFocusMovement()
		{
			_formsWithIFC = new ArrayList();
			BasePopupForm f = this;
			do
			{
				if (f.InternalFocusMovement)
					_formsWithIFC.Add(f);
				else
					f.InternalFocusMovement = true;

				f = f.GetParentForm() as BasePopupForm;

			} while (f != null);
		}
		/// <summary>
		/// Clears the flag on each non-disposed popup in the chain that was not recorded; does
		/// nothing when no Set call came before it.
		/// </summary>
		private void ResetInternalFocusMovement()
		{
			if (_formsWithIFC != null)
			{
				BasePopupForm f = this;
				do
				{
					if (!_formsWithIFC.Contains(f) && !f.IsDisposed)
						f.InternalFocusMovement = false;

					f = f.GetParentForm() as BasePopupForm;

				} while (f != null);

				_formsWithIFC = null;
			}
		}

		/// <summary>
		/// Takes the message filter, brings the form forward, draws the main form's title bar as
		/// active for non-child popups, and focuses the view when focusable; setIFM wraps that
		/// focus change in Set/ResetInternalFocusMovement for non-child popups.
		/// </summary>
		private void ActivateForm(bool setIFM)
		{
			AttachMessageFilter();
			BringToFront();

			if (!IsChildForm)
				ActivateMainForm(false);

			if (Focusable && XView.CanFocus)
			{
				if (setIFM && !IsChildForm)
					SetInternalFocusMovement();
				XView.Focus();
				if (setIFM && !IsChildForm)
					ResetInternalFocusMovement();
			}
		}
		/// <summary>
		/// Sends WM_NCACTIVATE with 1 to draw the main form as active when it is not the active
		/// form, optionally focuses it, and invalidates it when it uses transparency.
		/// </summary>
		private void ActivateMainForm(bool doFocus)
		{
			Form mf = GetMainForm();
			if (mf != null)
			{
				if (mf != null && mf != Form.ActiveForm)
					Win32.SendMessage(
						mf.Handle, Win32.WM_NCACTIVATE, (IntPtr)1, IntPtr.Zero);
				if (doFocus && mf.CanFocus)
				{
					SetInternalFocusMovement();
					mf.Focus();
					ResetInternalFocusMovement();
				}

				if (mf != null && mf.AllowTransparency)
					mf.Invalidate();
			}
		}

		/// <summary>
		/// Follows GetParentForm through popup forms to the first form that is not a popup, which
		/// may be null.
		/// </summary>
		internal Form GetMainForm()
		{
			Form f1 = GetParentForm();
			BasePopupForm f2;
			while ((f2 = f1 as BasePopupForm) != null)
				f1 = f2.GetParentForm();

			return f1;
		}
		/// <summary>
		/// Returns this form or the nearest ancestor that is either not a popup or is focusable;
		/// null if the chain ends first.
		/// </summary>
		internal Form GetFocusableForm()
		{
			Form f1 = this;
			BasePopupForm f2;
			do
			{
				if ((f2 = f1 as BasePopupForm) == null || f2.Focusable)
					return f1;

				f1 = f2.GetParentForm();
			} while (f1 != null);

			return null;
		}
		/// <summary>
		/// Looks for the window (one that got a click, or the focus) in the popup chain, from this
		/// popup down to the first one. When one of the popups holds it, the popups above that one
		/// close and true is returned; false when the window is outside the chain. No window at
		/// all (or none the platform can name) counts as inside.
		/// </summary>
		private bool ClosePopupIfOtherWindowHasFocus(IntPtr hwnd)
		{
			if (hwnd == IntPtr.Zero)
				return true;
			for (BasePopupForm p = this; p != null; p = p.GetParentForm() as BasePopupForm)
			{
				// IsChild also matches deeper descendants, so a window anywhere inside a popup
				// counts as inside it.
				if (p.IsHandleCreated && (p.Handle == hwnd || Win32.IsChild(p.Handle, hwnd)))
				{
					if (p != this)
						CloseAllPopups(p);
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Form containing the host control, or null when there is no host control.
		/// </summary>
		internal Form GetParentForm()
		{
			Control par = GetHostControl();
			return par == null ? null : par.FindForm();
		}

		/// <summary>
		/// Registers this popup to see the application's messages before dispatch and records it as
		/// TopForm.
		/// </summary>
		private void AttachMessageFilter()
		{
			Application.AddMessageFilter(this);
			TopForm = this;
		}
		private void DetachMessageFilter()
		{
			Application.RemoveMessageFilter(this);
			TopForm = null;
		}

		/// <summary>
		/// Left clicks end key-tip mode. On paint, if focus is outside the nearest focusable form,
		/// the popups above the one holding focus close. Mouse-down and double-click messages on a
		/// window outside the chain close all popups unless that window's parent is a topmost tool
		/// window; a click inside a popup closes the popups above it. The return value is always
		/// false, so every message is still dispatched.
		/// </summary>
		public bool PreFilterMessage(ref Message m)
		{
			if (!IsDisposed)
			{
				bool dontForward = false;
				if (m.Msg == Win32.WM_LBUTTONDOWN)
				{
					IKeyTipControl ribbon = OwnerDropDown.RibbonItem.RibbonControl as IKeyTipControl;
					if (ribbon != null)
						ribbon.KeyTipService.StopKeyTipMode();
				}

				if (m.Msg == Win32.WM_PAINT)
				{
					Form f = GetFocusableForm();
					IntPtr focusHandle = Win32.GetFocus();
					if (f != null && !Win32.IsChild(f.Handle, focusHandle))
						ClosePopupIfOtherWindowHasFocus(focusHandle);
				}
				else
				{
					if (m.Msg == Win32.WM_LBUTTONDOWN || m.Msg == 0x0203 /* WM_LBUTTONDBLCLK */
					 || m.Msg == Win32.WM_RBUTTONDOWN || m.Msg == Win32.WM_NCLBUTTONDOWN
					 || m.Msg == 0x00A3 /* WM_NCLBUTTONDBLCLK */)
					{
						// Detect which window got the message
						IntPtr main = m.HWnd;
						dontForward = ClosePopupIfOtherWindowHasFocus(main);

						if (!dontForward)
						{
							IntPtr wnd = Win32.GetAncestor(main, 2 /* GA_PARENT */);
							int style = Win32.GetWindowLong(wnd, Win32.GWL_EXSTYLE);
							const int TOPMOST_AND_TOOLWINDOW = Win32.WS_EX_TOPMOST | Win32.WS_EX_TOOLWINDOW;
							if ((style & TOPMOST_AND_TOOLWINDOW) != TOPMOST_AND_TOOLWINDOW)
							{
								CloseAllPopupsInt();
								dontForward = true;
							}
						}
					}
				}

				// A DialogResult set on this popup closes the chain here, posting for OK or Yes,
				// unless this message already closed popups.
				if (!dontForward && DialogResult != DialogResult.None)
				{
					ItemClicked(null, DialogResult == DialogResult.OK || DialogResult == DialogResult.Yes, true);
				}
			}


			return false;
		}
		/// <summary>
		/// Alt plus a character triggers the next visible element whose text uses that mnemonic;
		/// repeated presses move through the matches.
		/// </summary>
		protected override bool ProcessMnemonic(char charCode)
		{
			if ((ModifierKeys & Keys.Alt) != 0)
			{
				IMnemonicElement mnemonicElement = FindMnemonicElement(XView.Element, charCode);
				if (mnemonicElement != null)
					return mnemonicElement.HandleMnemonic();
			}
			return false;
		}
		/// <summary>
		/// Resumes the saved enumerator when the character is the same; once it runs out, the
		/// search restarts from the first match, so presses wrap around. Example: matching items X
		/// and Y: first press X, second Y, third X again. Returns null when no visible element
		/// matches.
		/// </summary>
		private IMnemonicElement FindMnemonicElement(Element e, char mnemonicChar)
		{
			if (_lastMnemonicChar != mnemonicChar || _lastMnemonicElementEnumerator == null)
			{
				_lastMnemonicChar = mnemonicChar;
				_lastMnemonicElementEnumerator = FindMnemonicElements(e, mnemonicChar).GetEnumerator();
			}
			while (_lastMnemonicElementEnumerator.MoveNext())
			{
				if (((Element)_lastMnemonicElementEnumerator.Current).IsVisible)
					return _lastMnemonicElementEnumerator.Current;
			}

			_lastMnemonicElementEnumerator = FindMnemonicElements(e, mnemonicChar).GetEnumerator();
			while (_lastMnemonicElementEnumerator.MoveNext())
			{
				if (((Element)_lastMnemonicElementEnumerator.Current).IsVisible)
					return _lastMnemonicElementEnumerator.Current;
			}
			return null;
		}

		/// <summary>
		/// Lazily walks the element tree depth-first, skipping hidden or disabled subtrees, and
		/// yields the IMnemonicElement ancestor of each content element whose style shows hotkey
		/// prefixes and whose text has the mnemonic; one ancestor can be yielded several times if
		/// several of its content elements match.
		/// </summary>
		private IEnumerable<IMnemonicElement> FindMnemonicElements(Element element, char mnemonicChar)
		{
			if (element.IsVisible && element.IsEnabled)
			{
				ContentElement content = element as ContentElement;
				if (content != null && content.RenderStyle.HotkeyPrefix != HotkeyPrefix.None)
				{
					string text = content.GetValue() as String;
					if (text != null && IsMnemonic(mnemonicChar, text))
					{
						IMnemonicElement unknownElement = content.GetParentOfType(typeof(IMnemonicElement)) as IMnemonicElement;
						if (unknownElement != null)
							yield return unknownElement;
					}
				}
				if (element.HasChildren)
				{
					foreach (Element child in element.Children)
					{
						IEnumerator<IMnemonicElement> en = FindMnemonicElements(child, mnemonicChar).GetEnumerator();
						while (en.MoveNext())
							yield return en.Current;
					}
				}
			}
		}

		#region Support Classes

		/// <summary>
		/// View hosted in the popup: it reports a fixed 96 DPI, exposes a popup accessibility
		/// object, passes wheel events up from the element under the pointer, and paints under the
		/// ribbon lock.
		/// </summary>
		internal class PopupXView : XView
		{
			protected override int GetDeviceDpi()
			{
				return 96;
			}

			protected override void Dispose(bool disposing)
			{
				XRibbonElement.ClearHost(this);
				base.Dispose(disposing);
			}

			internal BasePopupForm PopupForm
			{
				get;
				set;
			}

			protected override AccessibleObject CreateAccessibilityInstance()
			{
				return new PopupAccessibleObject(PopupForm);
			}

			protected override void OnMouseWheel(MouseEventArgs e)
			{
				// The first enabled element, from the one hit upward, that handles the wheel stops
				// the search and marks the event handled; otherwise default handling runs.
				for (Element element = HitTest(e.Location); element != null; element = element.Parent)
				{
					if (element.Enabled && element.OnMouseWheel(e))
					{
						HandledMouseEventArgs helpargs = e as HandledMouseEventArgs;
						if (helpargs != null)
							helpargs.Handled = true;
						return;
					}
				}
				base.OnMouseWheel(e);
			}

			protected override void OnMouseUp(MouseEventArgs e)
			{
				// Skips base handling once the view has been disposed.
				if (!IsDisposed)
				{
					base.OnMouseUp(e);
				}
			}

			protected override void OnPaint(PaintEventArgs e)
			{
				RibbonUtil.LockRequested(16);
				lock (RibbonUtil.RibbonLock)
				{
					RibbonUtil.LockEntered(16);
					base.OnPaint(e);
				}
				RibbonUtil.LockReleased(16);
			}
		}

		/// <summary>
		/// Used with Invoke to run CloseAllPopupsInt on the form's own thread.
		/// </summary>
		internal delegate void CloseAllPopupsDelegate();

		#endregion Support Classes
	}
}
