/*
 * Implements a single-line text box element for a ribbon item by wrapping a WinForms TextBox. The
 * text box's handle is created under a shared ribbon lock. The nested text box forwards mouse
 * enter and leave to the owner's ribbon control. When the owner is a numeric box, it also sends
 * paste, clear, cut and copy messages to that owner instead of the default edit handling. The
 * requested read-only state and the cue banner text are kept in fields and pushed to the control
 * later. ApplyStyle combines read-only with the owner's enabled state and resends the cue banner
 * once a handle exists. Most accessibility queries are answered by the owner.
 */
using System;
using System.Collections;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using C1.Framework;
using C1.Util.Win;

namespace C1.Win.Ribbon
{
	internal partial class SizableTextBoxElement : TextBoxElement, IRibbonAccessibleElement
	{
		/// <summary>
		/// Used only to get the measured height in Layout; the measured width is replaced by the
		/// scaled TextAreaWidth.
		/// </summary>
		private static readonly string _measuringString = "00000000";

		private ITextBoxHolder _owner;
		private ElementAccessibleObject _accObject;
		/// <summary>
		/// Requested read-only state, kept apart from TextBox.ReadOnly because a disabled owner
		/// forces the control read-only; ApplyStyle recombines the two.
		/// </summary>
		private bool _deferredReadOnly;
		/// <summary>
		/// Unscaled text width, passed through Util.Scale in Layout; default 80, and only positive
		/// values are accepted.
		/// </summary>
		private int _textAreaWidth = 80;
		/// <summary>
		/// Set when the cue banner could not be sent yet or the handle was recreated; ApplyStyle
		/// clears it after sending EM_SETCUEBANNER to a live handle.
		/// </summary>
		private bool _cueBannerDirty;
		private string _cueBanner = string.Empty;

		internal SizableTextBoxElement(ITextBoxHolder owner)
		{
			_owner = owner;

			TextBox tb = TextBox;
			tb.MaxLength = 250;
			tb.Multiline = false;
			tb.AcceptsReturn = false;
			tb.AcceptsTab = false;
			tb.TabStop = false;
			HitTestable = true;
		}

		protected override TextBox CreateTextBoxControl()
		{
            return new AeroTextBox();
		}

		#region ** nested classes: AeroTextBox
		private partial class AeroTextBox : TextBoxWithTabHandling
		{
			/// <summary>
			/// Resolved through Tag, so it is null whenever Tag is not a SizableTextBoxElement.
			/// </summary>
			private ITextBoxHolder Owner
			{
				get
				{
					SizableTextBoxElement _parent = Tag as SizableTextBoxElement;
					if (_parent == null)
					{
						return null;
					}
					return _parent._owner;
				}
			}

			/// <summary>
			/// Handle creation is serialized on RibbonUtil.RibbonLock. A new native window does not
			/// carry a previously sent cue banner, so the flag is raised for the next ApplyStyle to
			/// resend it.
			/// </summary>
			protected override void CreateHandle()
			{
				RibbonUtil.LockRequested(15);
				lock(RibbonUtil.RibbonLock)
				{
					RibbonUtil.LockEntered(15);
					base.CreateHandle();
				}
				RibbonUtil.LockReleased(15);

				SizableTextBoxElement _parent = Tag as SizableTextBoxElement;
				if (_parent != null)
				{
					_parent.SetCueBannerDirty();
				}
			}

			protected override void OnMouseEnter(EventArgs e)
			{
				base.OnMouseEnter(e);

				XRibbonElement re = Owner as XRibbonElement;
				if (re != null)
				{
					IRibbonControl ribbon = re.RibbonItem.RibbonControl;
					if (ribbon != null)
					{
						ribbon.EnsureMouseEntered();
					}
				}
			}

			protected override void OnMouseLeave(EventArgs e)
			{
				base.OnMouseLeave(e);

				XRibbonElement re = Owner as XRibbonElement;
				if (re != null)
				{
					IRibbonControl ribbon = re.RibbonItem.RibbonControl;
					if (ribbon != null)
					{
						ribbon.EnsureMouseLeaved();
					}
				}
			}

			/// <summary>
			/// WM_SETFOCUS runs WmSetFocus and then still reaches base.WndProc. A clipboard message
			/// returns early only when its handler took it, which suppresses the default edit
			/// behaviour.
			/// </summary>
			protected override void WndProc(ref Message m)
			{
				const int WM_SETFOCUS = 0x0007;

				switch (m.Msg)
				{
					case WM_SETFOCUS:
						WmSetFocus(ref m);
						break;
					case C1Cmd.WM_PASTE:
						if (HandlePaste())
						{
							return;
						}
						break;
					case C1Cmd.WM_CLEAR:
						if (HandleClear())
						{
							return;
						}
						break;
					case C1Cmd.WM_CUT:
						if (HandleCut())
						{
							return;
						}
						break;
					case C1Cmd.WM_COPY:
						if (HandleCopy())
						{
							return;
						}
						break;
				}

				base.WndProc(ref m);
			}

			/// <summary>
			/// Handled only for a numeric box owner that is not read-only; any other owner falls
			/// back to the normal TextBox paste.
			/// </summary>
			private bool HandlePaste()
			{
				XRibbonNumericBox owner = Owner as XRibbonNumericBox;

				if (owner != null && !ReadOnly)
				{
					owner.Paste();

					return true;
				}

				return false;
			}

			private bool HandleClear()
			{
				XRibbonNumericBox owner = Owner as XRibbonNumericBox;

				if (owner != null && !ReadOnly)
				{
					owner.ClearSelection();

					return true;
				}

				return false;
			}

			/// <summary>
			/// Cut is a copy followed by a clear on the owner, with the same read-only guard as
			/// paste.
			/// </summary>
			private bool HandleCut()
			{
				XRibbonNumericBox owner = Owner as XRibbonNumericBox;

				if (owner != null && !ReadOnly)
				{
					owner.CopySelection();
					owner.ClearSelection();

					return true;
				}

				return false;
			}

			private bool HandleCopy()
			{
				// Copy skips the ReadOnly check because it does not change the text.
				XRibbonNumericBox owner = Owner as XRibbonNumericBox;

				if (owner != null)
				{
					owner.CopySelection();

					return true;
				}

				return false;
			}
		}
		#endregion

		#region ** IRibbonAccessibleElement implementation
		Element IRibbonAccessibleElement.Element
		{
			get { return this; }
		}

		AccessibleObject IRibbonAccessibleElement.AccessibleObject
		{
			get
			{
				if (_accObject == null)
				{
					_accObject = new ElementAccessibleObject(this);
				}

				return _accObject;
			}
		}

		AccessibleRole IRibbonAccessibleElement.Role
		{
			get { return AccessibleRole.Text; }
		}

		string IRibbonAccessibleElement.Name
		{
			// Name, Value and State are delegated to the owner, which the cast requires to
			// implement IRibbonAccessibleElement.
			get { return ((IRibbonAccessibleElement)_owner).Name; }
		}

		string IRibbonAccessibleElement.Value
		{
			get { return ((IRibbonAccessibleElement)_owner).Value; }
			set { ((IRibbonAccessibleElement)_owner).Value = value; }
		}

		AccessibleStates IRibbonAccessibleElement.State
		{
			// The owner's state plus Focusable, since this element can take keyboard focus.
			get { return ((IRibbonAccessibleElement)_owner).State | AccessibleStates.Focusable; }
		}

		ArrayList IRibbonAccessibleElement.Children
		{
			get { return null; }
		}

		string IRibbonAccessibleElement.DefaultAction
		{
			get { return string.Empty; }
		}

		void IRibbonAccessibleElement.DoDefaultAction()
		{
			// do nothing
		}

		/// <summary>
		/// Ignored when the element is disabled or hidden.
		/// </summary>
		void IRibbonAccessibleElement.Focus()
		{
			if (IsEnabled && IsVisible)
			{
				FocusAndSelectAll();
			}
		}
		#endregion

		internal ITextBoxHolder Owner
		{
			get { return _owner; }
		}

		internal string CueBanner
		{
			get { return _cueBanner; }
			set
			{
				// If the handle exists, the banner is sent immediately; otherwise it is deferred
				// through the dirty flag until ApplyStyle runs with a handle.
				if (_cueBanner != value)
				{
					_cueBanner = value;
					Control cn = Control;
					if (cn != null && cn.IsHandleCreated)
					{
						Win32.SendMessage(cn.Handle, Win32.EM_SETCUEBANNER, IntPtr.Zero, _cueBanner);
					}
					else
					{
						_cueBannerDirty = true;
					}
				}
			}
		}

		internal void SetCueBannerDirty()
		{
			_cueBannerDirty = true;
		}

		internal int TextAreaWidth
		{
			get { return _textAreaWidth; }
			set
			{
				// Zero, negative or unchanged values are ignored; a change marks the element dirty
				// so the next Layout resizes it.
				if (_textAreaWidth != value && value > 0)
				{
					_textAreaWidth = value;
					SetDirty();
				}
			}
		}

		internal bool ReadOnly
		{
			get { return _deferredReadOnly; }
			set
			{
				if (_deferredReadOnly != value)
				{
					_deferredReadOnly = value;
					// While the owner is disabled, the control stays read-only; the new value is
					// only stored, and ApplyStyle applies it later.
					if (_owner == null || ((XRibbonElement)_owner).IsEnabled)
					{
						TextBox tb = TextBox;
						tb.ReadOnly = value;
					}
				}
			}
		}

		internal void SelectAll()
		{
			if (Visible)
			{
				TextBox.SelectAll();
			}
		}

		internal void FocusAndSelectAll()
		{
			if (Visible)
			{
				TextBox tb = TextBox;

				if (!tb.Focused)
				{
					tb.Focus();
				}

				tb.SelectAll();
			}
		}

		public override void Layout(Graphics g)
		{
			// Recomputes only when dirty and AutoSize: height comes from measuring the sample
			// string, width from the scaled TextAreaWidth, and then the style inflates both. The
			// dirty flag is cleared even without AutoSize.
			if (IsDirty)
			{
				if (AutoSize)
				{
					Style style = RenderStyle;

					Rectangle r = Rectangle.Empty;
					r.Size = Measure(style, g, _measuringString, -1);
					r.Width = Util.Scale(_textAreaWidth);
					r = style.Inflate(r);

					SetSize(r.Size);
				}

				SetDirty(false);
			}
		}

		public override void UpdateControlBounds()
		{
			// Records whether the control was already parented, so focus is moved to it only when
			// base attaches it while the owner is focused.
			bool tied = Control.Parent != null;
			base.UpdateControlBounds();

			if (_owner.Focused && !tied && Control.Parent != null)
			{
				Control.Focus();
			}
		}

		public override void ApplyStyle()
		{
			TextBox tb = TextBox;
			if (_owner != null && tb != null)
			{
				bool enabled = ((XRibbonElement)_owner).IsEnabled;

				// Disabling a focused box moves focus to the XView, so focus does not stay in a
				// control that just became read-only.
				if (!enabled && tb.Focused)
				{
					XView xview = _owner.RibbonItem.RibbonControl as XView;
					if (xview != null)
					{
						xview.FocusedElement = null;
						xview.Focus();
					}
				}

				tb.ReadOnly = ((!enabled) || _deferredReadOnly);
				// Alpha is forced to 255 because a TextBox cannot take a transparent colour.
				tb.ForeColor = System.Drawing.Color.FromArgb(255, Element.GetForeColor(this, false));
				tb.BackColor = System.Drawing.Color.FromArgb(255, Element.GetBackColor(this));

				// The SettingFont flag guards against re-entering this font assignment.
				if (!SettingFont)
				{
					SettingFont = true;
					tb.Font = Element.GetFont(this);
					SettingFont = false;
				}

				if (_cueBannerDirty && tb.IsHandleCreated)
				{
					Win32.SendMessage(tb.Handle, Win32.EM_SETCUEBANNER, IntPtr.Zero, _cueBanner);
					_cueBannerDirty = false;
				}

				UpdateAlignment();
			}
		}

		#region ** overrides of mouse and focus events

		/// <summary>
		/// Empty on purpose; focus changes are processed by the text box control.
		/// </summary>
		public override void OnGotFocus(EventArgs e)
		{
			// handled by textbox derivation
		}

		public override void OnLostFocus(EventArgs e)
		{
			// handled by textbox derivation
		}

		/// <summary>
		/// Only clears the hot state and does not call base.
		/// </summary>
		public override void OnMouseLeave(EventArgs e)
		{
			IsHot = false;
		}
		#endregion
	}
}
