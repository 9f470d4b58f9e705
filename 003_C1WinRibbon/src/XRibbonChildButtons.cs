/*
 * Shows minimize, restore and close buttons for a child form inside the ribbon's tab area and
 * forwards their clicks to the ribbon's form. ShowButtons rebuilds the visible children from the
 * child form's ControlBox, MinimizeBox and MaximizeBox flags. UpdateStyle chooses each button's
 * glyph and its colours from the pressed, hot or caption-active state. ApplyStyleSet sizes the
 * buttons from the style constants. The nested button class tracks its own press state, so a click
 * fires only when the left button is released over the same button that was pressed.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using C1.Framework;
using C1.Util.Win;

namespace C1.Win.Ribbon
{
	internal class XRibbonChildButtons : XRibbonElement
	{
		private ButtonElement _minimizeButton;
		private ButtonElement _restoreButton;
		private ButtonElement _closeButton;

		internal XRibbonChildButtons(IRibbonItem ribbonItem)
			: base(ribbonItem)
		{
			_minimizeButton = new ChildButtonElement(FormButtonStyle.Minimize);
			_minimizeButton.Click += new EventHandler(MinimizeButton_Click);
			_minimizeButton.ToolTipText = Localization.Strings.WindowButtons.MinimizeWindow;

			// The restore button uses the Maximize form style; its accessible name reports
			// "Restore" instead.
			_restoreButton = new ChildButtonElement(FormButtonStyle.Maximize);
			_restoreButton.Click += new EventHandler(RestoreButton_Click);
			_restoreButton.ToolTipText = Localization.Strings.WindowButtons.RestoreWindow;

			_closeButton = new ChildButtonElement(FormButtonStyle.Close);
			_closeButton.Click += new EventHandler(CloseButton_Click);
			_closeButton.ToolTipText = Localization.Strings.WindowButtons.Close;
		}

		internal override void Dispose()
		{
			CleanImages();
			base.Dispose();
		}

		internal override bool IsDraggable
		{
			get { return false; }
		}

		internal void ShowButtons(Form childForm)
		{
			// Clearing first keeps repeated calls from adding duplicates. Without ControlBox no
			// buttons show; with it, close is always added, after minimize and restore when those
			// are allowed.
			Children.Clear();
			if (childForm.ControlBox)
			{
				if (childForm.MinimizeBox)
				{
					Children.Add(_minimizeButton);
				}

				if (childForm.MaximizeBox)
				{
					Children.Add(_restoreButton);
				}

				Children.Add(_closeButton);
			}
		}

		internal void HideButtons()
		{
			Children.Clear();
		}

		/// <summary>
		/// Elements other than the three buttons get StyleGlyph.None. For example, a hot close
		/// button gets the FormHotCloseButton colour and brush. In the normal state
		/// BackBrushProvider is left unchanged, and the glyph takes tab text or inactive tab text
		/// colour from CaptionActive.
		/// </summary>
		protected override bool UpdateStyle(DynamicStyle ds, Element te)
		{
			StyleGlyph glyph = StyleGlyph.None;
			if (te == _closeButton)
			{
				glyph = StyleGlyph.CloseButton;
			}
			else if (te == _minimizeButton)
			{
				glyph = StyleGlyph.MinimizeButton;
			}
			else if (te == _restoreButton)
			{
				glyph = StyleGlyph.RestoreButton;
			}

			RibbonStyle rs = ((XStyleSet)ds.Owner).RibbonStyle;
			StyleColorSet cs = rs.ColorSet;

			Color foreColor;
			if (te.IsPressed)
			{
				if (te == _closeButton)
				{
					foreColor = cs[StyleColor.FormPressedCloseButton];
					ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.FormPressedCloseButton);
				}
				else
				{
					foreColor = cs[StyleColor.FormPressedGlyph];
					ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.FormPressedButton);
				}
			}
			else if (te.IsHot)
			{
				if (te == _closeButton)
				{
					foreColor = cs[StyleColor.FormHotCloseButton];
					ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.FormHotCloseButton);
				}
				else
				{
					foreColor = cs[StyleColor.FormHotGlyph];
					ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.FormHotButton);
				}
			}
			else
			{
				XRibbon ribbon = XRibbon;
				foreColor = cs[ribbon.CaptionActive ? StyleColor.TabText : StyleColor.TabTextInactive];
			}

			// The glyph image is recoloured on every style update, using the colour chosen above.
			ds.BackImage = rs.GlyphSet.GetColored(glyph, foreColor, ds.RightToLeft);
			return true;
		}

		/// <summary>
		/// Called on dispose and before a new style set is applied, so images from the previous
		/// style are dropped.
		/// </summary>
		private void CleanImages()
		{
			_minimizeButton.Image = null;
			_restoreButton.Image = null;
			_closeButton.Image = null;
		}

		internal override void ApplyStyleSet(XStyleSet xss)
		{
			CleanImages();

			RibbonStyle rs = xss.RibbonStyle;
			// The area matches the tab area height; all three buttons share one size,
			// MdiChildButtonWidth by SmallItemHeight.
			Height = rs.ConstSet[StyleConst.TabAreaHeight];
			Style = xss[XRibbonStyles.ChildButtonArea];

			Size sz = new Size(rs.ConstSet[StyleConst.MdiChildButtonWidth], rs.ConstSet[StyleConst.SmallItemHeight]);

			_minimizeButton.Size = sz;
			_minimizeButton.Style = xss[XFormAreaStyles.WindowButton];

			_restoreButton.Size = sz;
			_restoreButton.Style = xss[XFormAreaStyles.WindowButton];

			_closeButton.Size = sz;
			_closeButton.Style = xss[XFormAreaStyles.WindowButton];
		}

		private void MinimizeButton_Click(object sender, EventArgs e)
		{
			// Each click handler does nothing when the ribbon has no RibbonForm.
			IC1RibbonForm ribbonForm = ((C1Ribbon)RibbonItem.RibbonControl).RibbonForm;
			if (ribbonForm != null)
			{
				ribbonForm.ClickChildMinimize();
			}
		}

		private void RestoreButton_Click(object sender, EventArgs e)
		{
			IC1RibbonForm ribbonForm = ((C1Ribbon)RibbonItem.RibbonControl).RibbonForm;

			if (ribbonForm != null)
			{
				ribbonForm.ClickChildRestore();
			}
		}

		private void CloseButton_Click(object sender, EventArgs e)
		{
			IC1RibbonForm ribbonForm = ((C1Ribbon)RibbonItem.RibbonControl).RibbonForm;

			if (ribbonForm != null)
			{
				ribbonForm.ClickChildClose();
			}
		}

		#region ** nested classes: ChildButtonElement
		private class ChildButtonElement : ButtonElement, IRibbonAccessibleElement
		{
			private FormButtonStyle _formButtonStyle;
			private ElementAccessibleObject _accObject;
			/// <summary>
			/// Armed by a left press while the button is enabled and hot. It is cleared on left
			/// release or capture loss, and it gates both the press tracking and the click.
			/// </summary>
			private bool _mouseDownOccured;

			internal ChildButtonElement(FormButtonStyle formButtonStyle)
				: base((Style)null, null)
			{
				_formButtonStyle = formButtonStyle;
			}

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
				get { return AccessibleRole.PushButton; }
			}

			string IRibbonAccessibleElement.Name
			{
				get
				{
					// Maximize maps to "Restore"; other styles use their enum name, such as
					// "Minimize" or "Close".
					if (_formButtonStyle == FormButtonStyle.Maximize)
					{
						return "Restore";
					}

					return _formButtonStyle.ToString();
				}
			}

			string IRibbonAccessibleElement.Value
			{
				get
				{
					return string.Empty;
				}

				set
				{
					// read-only
				}
			}

			AccessibleStates IRibbonAccessibleElement.State
			{
				get
				{
					// Only Unavailable is ever reported, and only when the button is disabled.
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
				get { return "Click"; }
			}

			void IRibbonAccessibleElement.DoDefaultAction()
			{
				// Calls OnClick directly, bypassing the mouse press tracking.
				OnClick();
			}

			void IRibbonAccessibleElement.Focus()
			{
			}
			#endregion

			#region ** overrides of mouse events to perform mouse down, click, and mouse up
			public override void OnMouseMove(MouseEventArgs e)
			{
				base.OnMouseMove(e);

				// After a press, pressed and hot follow whether the pointer is over the button, so
				// dragging off un-presses it and dragging back re-presses it.
				if (_mouseDownOccured)
				{
					IsHot = IsPressed = RibbonUtil.IsElementHot(this);
				}
			}

			public override void OnMouseDown(MouseEventArgs e)
			{
				// Presses on a disabled or non-hot button are ignored; base still sees any button,
				// but only the left button arms the click.
				if (IsEnabled && IsHot)
				{
					if (e.Button == MouseButtons.Left)
					{
						_mouseDownOccured = true;
					}

					base.OnMouseDown(e);
				}
			}

			public override void OnMouseUp(MouseEventArgs e)
			{
				// A click needs all of these: enabled, pressed, left button, armed by a press, and
				// the pointer still over the button.
				if (IsEnabled && IsPressed
					&& ((e.Button == MouseButtons.Left) && _mouseDownOccured && RibbonUtil.IsElementHot(this)))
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
				// Losing mouse capture cancels any pending click.
				_mouseDownOccured = false;
			}
			#endregion
		}
		#endregion
	}
}
