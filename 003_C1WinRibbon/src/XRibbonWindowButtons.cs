/*
 * Hosts the help, minimize, maximize and close caption buttons as child elements, forwards their
 * clicks to the ribbon's form, and styles them from the ribbon theme. UpdateButtonState and
 * WindowStateChanged only store flags. ApplyStyleSet later reads those flags to set each button's
 * visibility, enabled state, size and tooltip, and UpdateStyle reads them to pick each button's
 * glyph and colors, so the flags must be set before those run to show. When the ribbon control is
 * disabled, the form paints the buttons instead of the child elements. The nested button element
 * tracks left-button presses and falls back to a vector icon when the theme has no bitmap glyph.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

using C1.Framework;
using C1.Util.Win;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Children are added in the fixed order help, minimize, maximize, close; the index-based
	/// button properties below depend on that order.
	/// </summary>
	internal class XRibbonWindowButtons : XRibbonElement
	{
		/// <summary>
		/// Copied in by UpdateButtonState and read by ApplyStyleSet, UpdateStyle and
		/// RenderChildren. Help has no enabled flag, so UpdateStyle keeps its default of enabled
		/// for help.
		/// </summary>
		private bool _helpVisible, _minimizeVisible, _minimizeEnabled, _maximizeVisible, _maximizeEnabled, _closeVisible, _closeEnabled;
		/// <summary>
		/// Set by WindowStateChanged; at most one is true because both come from a single window
		/// state. They swap the glyph to the restore glyph and change the tooltip.
		/// </summary>
		private bool _showMinimizeAsRestore, _showMaximizeAsRestore;
		/// <summary>
		/// When one is set, CleanImages disposes and clears that button's style images and resets
		/// the flag.
		/// </summary>
		private bool _helpImageSet, _minImageSet, _maxImageSet, _closeImageSet;

		internal XRibbonWindowButtons(IRibbonItem ribbonItem) : base (ribbonItem)
		{
			ButtonElement button;

			// Help and close get fixed tooltips here; the minimize and maximize tooltips depend on
			// the window state, so ApplyStyleSet assigns them.
			button = new WindowButtonElement(FormButtonStyle.Help);
			button.ToolTipText = Strings.WindowButtons.Help;
			button.Click += new System.EventHandler(this.HelpButton_Click);
			Children.Add(button);

			button = new WindowButtonElement(FormButtonStyle.Minimize);
			button.Click += new System.EventHandler(this.MinimizeButton_Click);
			Children.Add(button);

			button = new WindowButtonElement(FormButtonStyle.Maximize);
			button.Click += new System.EventHandler(this.MaximizeButton_Click);
			Children.Add(button);

			button = new WindowButtonElement(FormButtonStyle.Close);
			button.ToolTipText = Strings.WindowButtons.Close;
			button.Click += new System.EventHandler(this.CloseButton_Click);
			Children.Add(button);
		}

		#region internal members

		internal override bool IsDraggable
		{
			get { return false; }
		}

		internal ButtonElement HelpButton
		{
			get { return (ButtonElement)Children[0]; }
		}

		internal ButtonElement MinimizeButton
		{
			get { return (ButtonElement)Children[1]; }
		}

		internal ButtonElement MaximizeButton
		{
			get { return (ButtonElement)Children[2]; }
		}

		internal ButtonElement CloseButton
		{
			get { return (ButtonElement)Children[3]; }
		}

		#endregion

		#region internal methods

		/// <summary>
		/// Only stores the flags; nothing is restyled or redrawn here, so the change shows at the
		/// next ApplyStyleSet and style update.
		/// </summary>
		internal void UpdateButtonState(
			bool helpVisible,
			bool minimizeVisible,
			bool minimizeEnabled,
			bool maximizeVisible,
			bool maximizeEnabled,
			bool closeVisible,
			bool closeEnabled)
		{
			_helpVisible = helpVisible;
			_minimizeVisible = minimizeVisible;
			_minimizeEnabled = minimizeEnabled;
			_maximizeVisible = maximizeVisible;
			_maximizeEnabled = maximizeEnabled;
			_closeVisible = closeVisible;
			_closeEnabled = closeEnabled;
		}

		/// <summary>
		/// Example: Maximized sets only the maximize flag, giving a restore glyph and the
		/// RestoreDown tooltip; Normal clears both flags.
		/// </summary>
		internal void WindowStateChanged(FormWindowState state)
		{
			_showMinimizeAsRestore = (state == FormWindowState.Minimized);
			_showMaximizeAsRestore = (state == FormWindowState.Maximized);
		}

		#endregion

		#region RenderChildren

		/// <summary>
		/// An enabled ribbon renders its child buttons normally. Otherwise the form paints its own
		/// window buttons at the ribbon's left and top, but only if at least one button is visible
		/// and the ribbon has a form.
		/// </summary>
		public override void RenderChildren(Graphics g, Rectangle r)
		{
			C1Ribbon ribbon = (C1Ribbon)RibbonItem.RibbonControl;

			if (ribbon.Enabled)
			{
				base.RenderChildren(g, r);
			}
			else
			{
				// One of buttons should be visible.
				if (_helpVisible || _maximizeVisible || _minimizeVisible || _closeVisible)
				{
					IC1RibbonForm form = ribbon.RibbonForm;
					if (form != null)
					{
						form.RenderWindowButtons(g, ribbon.Left, ribbon.Top);
					}
				}
			}
		}

		#endregion

		#region UpdateStyle

		/// <summary>
		/// Builds the dynamic style for one button. The glyph comes from the button kind and window
		/// state. The glyph color and background brush come from pressed, hot or normal state, and
		/// from whether the buttons sit in an app menu pane or a backstage view. Pressed takes
		/// priority over hot.
		/// </summary>
		protected override bool UpdateStyle(DynamicStyle ds, Element te)
		{
			RibbonStyle rs = ((XStyleSet)ds.Owner).RibbonStyle;
			StyleColorSet csReg = rs.ColorSet;
			StyleGlyph glyph = StyleGlyph.None;
			Color color;
			bool enabled = true;

			// Only WindowButtonElement children are added in the constructor, so te is expected to
			// be one.
			WindowButtonElement button = te as WindowButtonElement;
			FormButtonStyle buttonStyle = button.FormButtonStyle;
			switch (buttonStyle)
			{
				case FormButtonStyle.Help:
					glyph = StyleGlyph.HelpButton;
					break;
				case FormButtonStyle.Close:
					glyph = StyleGlyph.CloseButton;
					enabled = _closeEnabled;
					break;
				case FormButtonStyle.Minimize:
					glyph = _showMinimizeAsRestore ? StyleGlyph.RestoreButton : StyleGlyph.MinimizeButton;
					enabled = _minimizeEnabled;
					break;
				case FormButtonStyle.Maximize:
					glyph = _showMaximizeAsRestore ? StyleGlyph.RestoreButton : StyleGlyph.MaximizeButton;
					enabled = _maximizeEnabled;
					break;
			}

			// In the pressed state only an app-menu host is checked. Close keeps its own pressed
			// color and brush in both branches.
			if (te.IsPressed)
			{
				if (IsInAppMenuWholeForm)
				{
					if (buttonStyle == FormButtonStyle.Close)
					{
						color = csReg[StyleColor.FormPressedCloseButton];
						ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.FormPressedCloseButton);
					}
					else
					{
						color = csReg[StyleColor.FormAppMenuPressedGlyph];
						ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.FormAppMenuPressedButton);
					}
				}
				else
				{
					if (buttonStyle == FormButtonStyle.Close)
					{
						color = csReg[StyleColor.FormPressedCloseButton];
						ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.FormPressedCloseButton);
					}
					else
					{
						color = csReg[StyleColor.FormPressedGlyph];
						ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.FormPressedButton);
					}
				}
			}
			else if (te.IsHot)
			{
				// In the hot state a backstage-view host is treated the same as an app-menu host.
				if ((IsInAppMenuWholeForm || IsInBackstageView))
				{
					if (buttonStyle == FormButtonStyle.Close)
					{
						color = csReg[StyleColor.FormHotCloseButton];
						ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.FormHotCloseButton);
					}
					else
					{
						color = csReg[StyleColor.FormAppMenuHotGlyph];
						ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.FormAppMenuHotButton);
					}
				}
				else
				{
					if (buttonStyle == FormButtonStyle.Close)
					{
						color = csReg[StyleColor.FormHotCloseButton];
						ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.FormHotCloseButton);
					}
					else
					{
						color = csReg[StyleColor.FormHotGlyph];
						ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.FormHotButton);
					}
				}
			}
			else
			{
				// In the normal state no background brush is set. A disabled button wins over
				// caption activity: enabled false gives the disabled glyph color whether or not
				// the caption is active.
				XRibbon xri = ((C1Ribbon)RibbonItem.RibbonControl).XRibbon;
				if ((IsInAppMenuWholeForm || IsInBackstageView))
				{
					color = csReg[(!enabled ? StyleColor.FormAppMenuDisabledGlyph : (xri.CaptionActive ? StyleColor.FormAppMenuActiveGlyph : StyleColor.FormAppMenuInactiveGlyph))];
				}
				else
				{
					color = csReg[(!enabled ? StyleColor.FormDisabledGlyph : (xri.CaptionActive ? StyleColor.FormActiveGlyph : StyleColor.FormInactiveGlyph))];
				}
			}

			// Takes the theme's bitmap glyph tinted with the chosen color and mirrored for
			// right-to-left.
			ds.BackImage = rs.GlyphSet.GetColored(glyph, color, ds.RightToLeft);

			// if theme doesn't provide this glyph get Vector glyph and overpaint it in required color
			if (ds.BackImage == null)
			{
				// Falls back to the button's vector icon. If GetImage returns null, BackImage
				// stays null.
				button.UpdateGlyph(glyph, rs, color);
				Image image = button.GetImage();

				if (image != null)
				{
					ds.BackImage = image;
				}
			}

			// The top border pushes the glyph down by FormButtonOffsetY, which matches the extra
			// height added to the button size in ApplyStyleSet.
			ds.Border = new Thickness(0, rs.ConstSet[StyleConst.FormButtonOffsetY], 0, 0);

			return true;
		}

		#endregion

		/// <summary>
		/// Applies the theme. It clears any flagged images, makes the area as tall as the form
		/// title, then sizes and styles each visible button. A hidden button only gets Visible
		/// false, and its previous size and style stay as they were.
		/// </summary>
		internal override void ApplyStyleSet(XStyleSet xss)
		{
			CleanImages();

			RibbonStyle rs = xss.RibbonStyle;

			Height = rs.ConstSet[StyleConst.FormTitleHeight];
			Style = xss[XFormAreaStyles.WindowButtonArea];

			// Height includes the vertical offset. Example: width 30, offset 2 and height 20 give
			// a 30×22 button.
			Size size = new Size(rs.ConstSet[StyleConst.FormButtonWidth], rs.ConstSet[StyleConst.FormButtonOffsetY] + rs.ConstSet[StyleConst.FormButtonHeight]);
			ButtonElement button;
			button = HelpButton;
			if (!_helpVisible)
			{
				button.Visible = false;
			}
			else
			{
				button.Size = size;
				button.Style = xss[XFormAreaStyles.WindowButton];
				button.Visible = true;
			}
			button = MinimizeButton;
			if (!_minimizeVisible)
			{
				button.Visible = false;
			}
			else
			{
				// Enabled is applied only to a visible button; help gets no enabled setting.
				button.Enabled = _minimizeEnabled;
				button.Size = size;
				button.Style = xss[XFormAreaStyles.WindowButton];
				button.Visible = true;

				if (!_showMinimizeAsRestore)
				{
					button.ToolTipText = Strings.WindowButtons.Minimize;
				}
				else
				{
					button.ToolTipText = Strings.WindowButtons.RestoreUp;
				}
			}
			button = MaximizeButton;
			if (!_maximizeVisible)
			{
				button.Visible = false;
			}
			else
			{
				button.Enabled = _maximizeEnabled;
				button.Size = size;
				button.Style = xss[XFormAreaStyles.WindowButton];
				button.Visible = true;

				if (!_showMaximizeAsRestore)
				{
					button.ToolTipText = Strings.WindowButtons.Maximize;
				}
				else
				{
					button.ToolTipText = Strings.WindowButtons.RestoreDown;
				}
			}
			button = CloseButton;
			if (!_closeVisible)
			{
				button.Visible = false;
			}
			else
			{
				button.Enabled = _closeEnabled;
				button.Size = size;
				button.Style = xss[XFormAreaStyles.WindowButton];
				button.Visible = true;
			}
		}

		/// <summary>
		/// For each flagged button, disposes the normal, hot and pressed images of its style,
		/// disposes the button, then nulls the images. The flag is reset first, so a second call
		/// does nothing for that button.
		/// </summary>
		private void CleanImages()
		{
			if (_helpImageSet)
			{
				_helpImageSet = false;
				Style style = HelpButton.Style;
				style.BackImage.Dispose();
				style.Hot.BackImage.Dispose();
				style.Pressed.BackImage.Dispose();
				((IDisposable)HelpButton)?.Dispose();
				style.BackImage = null;
				style.Hot.BackImage = null;
				style.Pressed.BackImage = null;
			}
			if (_minImageSet)
			{
				_minImageSet = false;
				Style style = MinimizeButton.Style;
				style.BackImage.Dispose();
				style.Hot.BackImage.Dispose();
				style.Pressed.BackImage.Dispose();
				((IDisposable)MinimizeButton)?.Dispose();
				style.BackImage = null;
				style.Hot.BackImage = null;
				style.Pressed.BackImage = null;
			}
			if (_maxImageSet)
			{
				_maxImageSet = false;
				Style style = MaximizeButton.Style;
				style.BackImage.Dispose();
				style.Hot.BackImage.Dispose();
				style.Pressed.BackImage.Dispose();
				((IDisposable)MaximizeButton)?.Dispose();
				style.BackImage = null;
				style.Hot.BackImage = null;
				style.Pressed.BackImage = null;
			}
			if (_closeImageSet)
			{
				_closeImageSet = false;
				Style style = CloseButton.Style;
				style.BackImage.Dispose();
				style.Hot.BackImage.Dispose();
				style.Pressed.BackImage.Dispose();
				((IDisposable)CloseButton)?.Dispose();
				style.BackImage = null;
				style.Hot.BackImage = null;
				style.Pressed.BackImage = null;
			}
		}

		// Tests whether the window buttons are in a pop-up app menu-filled form.
		private bool IsInAppMenuWholeForm
		{
			get { return (GetParentOfType(typeof(XRibbonAppMenuPane)) != null); }
		}

		/// <summary>
		/// True when any ancestor is a backstage view pane.
		/// </summary>
		private bool IsInBackstageView
		{
			get
			{
				return GetParentOfType(typeof(XBackstageViewPane)) != null;
			}
		}

		#region Event handlers

		/// <summary>
		/// Every click handler acts only when the ribbon has a form. It releases mouse capture and
		/// clears pressed and hot before calling the form, so the button does not stay drawn
		/// pressed or hot after the form acts.
		/// </summary>
		private void HelpButton_Click(object sender, System.EventArgs e)
		{
			IC1RibbonForm form = ((C1Ribbon)RibbonItem.RibbonControl).RibbonForm;
			if (form != null)
			{
				Win32.ReleaseCapture();
				HelpButton.IsPressed = false;
				HelpButton.IsHot = false;
				form.ClickHelp();
			}
		}

		private void MinimizeButton_Click(object sender, System.EventArgs e)
		{
			IC1RibbonForm form = ((C1Ribbon)RibbonItem.RibbonControl).RibbonForm;
			if (form != null)
			{
				Win32.ReleaseCapture();
				MinimizeButton.IsPressed = false;
				MinimizeButton.IsHot = false;
				form.ClickMinimize();
			}
		}

		private void MaximizeButton_Click(object sender, System.EventArgs e)
		{
			IC1RibbonForm form = ((C1Ribbon)RibbonItem.RibbonControl).RibbonForm;
			if (form != null)
			{
				Win32.ReleaseCapture();
				MaximizeButton.IsPressed = false;
				MaximizeButton.IsHot = false;
				form.ClickMaximize();
			}
		}

		private void CloseButton_Click(object sender, System.EventArgs e)
		{
			IC1RibbonForm form = ((C1Ribbon)RibbonItem.RibbonControl).RibbonForm;
			if (form != null)
			{
				Win32.ReleaseCapture();
				CloseButton.IsPressed = false;
				CloseButton.IsHot = false;
				form.ClickClose();
			}
		}

		#endregion

		// Private ButtonElement inner class:
		// designed to operate in Ribbon environment for mouse processing
		// regarding to accessibility implements dummy functionality to conform to IRibbonAccessibleElement interface.
		private class WindowButtonElement : ButtonElement, IRibbonAccessibleElement, IDisposable
		{
			/// <summary>
			/// Identifies the window button; UpdateStyle uses it to choose the glyph, and it also
			/// serves as the accessible name.
			/// </summary>
			internal FormButtonStyle FormButtonStyle;
			private ElementAccessibleObject _accObject;
			/// <summary>
			/// Set only by a left-button press on an enabled, hot button. It is cleared on
			/// left-button release or capture loss, and it gates both tracking in OnMouseMove and
			/// the click in OnMouseUp.
			/// </summary>
			private bool _mouseDownOccured;
			private C1PathIcon _icon;
			private PathIconRenderer _renderer;
			/// <summary>
			/// The glyph the current icon and renderer were built for; the renderer is rebuilt only
			/// when this changes.
			/// </summary>
			private StyleGlyph _glyph;
			private bool _disposed;

			internal WindowButtonElement(FormButtonStyle formButtonStyle) : base(null, null)
			{
				FormButtonStyle = formButtonStyle;
			}

			#region IRibbonAccessibleElement

			Element IRibbonAccessibleElement.Element
			{
				get { return this; }
			}

			AccessibleObject IRibbonAccessibleElement.AccessibleObject
			{
				get
				{
					// Created on first request and reused afterwards.
					if (_accObject == null)
					{
						_accObject = new ElementAccessibleObject(this);
					}
					return _accObject;
				}
			}

			AccessibleRole IRibbonAccessibleElement.Role
			{
				get { return AccessibleRole.PushButton; }
			}

			string IRibbonAccessibleElement.Name
			{
				// The accessible name is the enum member name, for example "Close", and is not
				// localized.
				get { return FormButtonStyle.ToString(); }
			}

			string IRibbonAccessibleElement.Value
			{
				get { return string.Empty; }
				set { }
			}

			AccessibleStates IRibbonAccessibleElement.State
			{
				get
				{
					AccessibleStates state = AccessibleStates.None;

					if (!IsEnabled)
					{
						state |= AccessibleStates.Unavailable;
					}

					return state;
				}
			}

			ArrayList IRibbonAccessibleElement.Children
			{
				get { return null; }
			}

			string IRibbonAccessibleElement.DefaultAction
			{
				get { return "Click"; }	// don't localize
			}

			void IRibbonAccessibleElement.DoDefaultAction()
			{
				OnClick();
			}

			void IRibbonAccessibleElement.Focus()
			{
			}

			#endregion

			/// <summary>
			/// While a left press is in progress, hot and pressed both follow whether the pointer
			/// is over the button. Dragging off therefore shows the button unpressed, and dragging
			/// back presses it again.
			/// </summary>
			public override void OnMouseMove(MouseEventArgs e)
			{
				base.OnMouseMove (e);

				if (_mouseDownOccured)
				{
					IsHot = IsPressed = RibbonUtil.IsElementHot(this);
				}
			}

			/// <summary>
			/// Presses on a disabled or non-hot button are ignored, including base handling. A
			/// non-left press reaches base but does not arm the click.
			/// </summary>
			public override void OnMouseDown(MouseEventArgs e)
			{
				if (IsEnabled && IsHot)
				{
					if (e.Button == MouseButtons.Left)
					{
						_mouseDownOccured = true;
					}

					base.OnMouseDown (e);
				}
			}

			/// <summary>
			/// Clicks only when the left press started here, the button is still pressed and the
			/// pointer is still over it. The flag is cleared on every left release, even one that
			/// does not click.
			/// </summary>
			public override void OnMouseUp(MouseEventArgs e)
			{
				if (IsEnabled && IsPressed && e.Button == MouseButtons.Left && _mouseDownOccured && RibbonUtil.IsElementHot(this))
				{
					OnClick();
				}

				if (e.Button == MouseButtons.Left)
				{
					_mouseDownOccured = false;
				}
			}

			public override void OnMouseLostCapture(MouseEventArgs e)
			{
				_mouseDownOccured = false;
			}

			/// <summary>
			/// Creates the icon and renderer only when the glyph differs from the cached one.
			/// Color, device DPI and right-to-left are updated on every call.
			/// </summary>
			public void UpdateGlyph(StyleGlyph glyph, RibbonStyle ribbonStyle, Color color)
			{
				if (_glyph != glyph)
				{
					_glyph = glyph;

					_icon = ribbonStyle.GlyphSet.CreateIcon(glyph);
					_renderer?.Dispose();
					_renderer = new PathIconRenderer(_icon, 96);
				}

				_renderer.Color = color;
				_renderer.DeviceDpi = Util.DeviceDpi;
				_renderer.RightToLeft = RightToLeft;
			}

			/// <summary>
			/// Returns null until UpdateGlyph has created a renderer.
			/// </summary>
			public Image GetImage()
			{
				return _renderer?.GetImage();
			}

			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}

			/// <summary>
			/// Resetting _glyph to None means a later UpdateGlyph with any other glyph builds a new
			/// renderer. A second call returns early through _disposed.
			/// </summary>
			protected virtual void Dispose(bool disposing)
			{
				if (_disposed)
				{
					return;
				}

				if (disposing)
				{
					_renderer?.Dispose();
					_glyph = StyleGlyph.None;
				}

				_disposed = true;
			}
		}
	}
}
