/*
 * Implements the ribbon's application button and its drop-down menu. The button holds an icon, a
 * text element and an arrow, all hidden at first; the icon is shown only when a non-default image
 * is set, and the text only when it is non-empty. Style updates choose brushes, colors and fonts
 * from the disabled, dropped-down and hot states in that order. Key tips cover the menu's main
 * items, then its right-pane list items with their buttons, then its extra items. A style-set
 * change resizes the button from ribbon constants and measures the text again.
 */
namespace C1.Win.Ribbon
{
	using System;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Drawing.Text;
	using System.Security.Permissions;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;
	using System.Windows.Forms.Layout;
	using C1.Framework;

	internal class XRibbonAppMenu : XRibbonDropDownBase
	{
		/// <summary>
		/// Created by CreateDropDownPane; the key-tip code and the XRibbonAppMenuPane property read
		/// it.
		/// </summary>
		XRibbonAppMenuPane _appMenuPane;
		IconElementWithStates _iconElement;
		RibbonTextElement _textElement;
		ImageElement _arrowElement;
		AppMenuAppearance _appearance;

		internal XRibbonAppMenu(IRibbonItem ribbonItem) : base(ribbonItem)
		{
		}

		/// <summary>
		/// The three parts are added to the drop-down button hidden; UpdateContent, the Text setter
		/// and the image-size methods later decide which ones show.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
			_iconElement = new IconElementWithStates(this.RibbonItem);
			_iconElement.Visible = false;
			this.DropDownButton.Children.Add(_iconElement);
			_textElement = new RibbonTextElement(null);
			this.DropDownButton.Children.Add(_textElement);
			_textElement.Visible = false;
			_arrowElement = new ImageElement();
			this.DropDownButton.Children.Add(_arrowElement);
			_arrowElement.Visible = false;
			this.Children.Add(this.DropDownButton);
		}

		internal override void Dispose()
		{
			base.Dispose();
		}

		internal override bool IsDraggable
		{
			get { return false; }
		}

		internal override bool SupportsImageProperty()
		{
			return true;
		}

		internal override bool SupportsLargeImage()
		{
			return true;
		}

		internal override Point GetKeyTipLocation(Size size, Rectangle rc)
		{
			// Centers the tip horizontally; with rc = (0, 0, 40, 24) and a 10-pixel-wide tip, x =
			// 15.
			int x = (rc.Width - size.Width) / 2 + rc.X;
			int y;
			XRibbon xRibbon = this.XRibbon;
			if (xRibbon == null || !xRibbon.TopAppMenuMode)
			{
				// In the normal layout the tip sits three quarters down the button: for a height
				// of 24 at Y 0, y = 19.
				y = rc.Height * 3 / 4 + rc.Y + 1;
			}
			else
			{
				// In top-app-menu mode it sits two thirds down (16 for a height of 24), minus
				// Util.Scale(1).
				y = rc.Height * 2 / 3 + rc.Y - Util.Scale(1);
			}

			return new Point(x, y);
		}

		internal override void EnumerateKeyTipElements(System.Collections.Generic.List<IKeyTipOwner> list)
		{
			// Key-tip order is main items, then right-pane list items, then extra items.
			RibbonUtil.EnumKeyTipElements(list, _appMenuPane.GetElements(ItemListType.Items));

			foreach (Element elt in _appMenuPane.GetElements(ItemListType.RightPaneItems))
			{
				XRibbonListItem listItem = elt as XRibbonListItem;
				// Hidden or non-hit-testable list items are skipped together with their buttons.
				if (listItem != null && listItem.Visible && listItem.HitTestable )
				{
					list.Add(listItem);

					// Nav buttons and others buttons
					listItem.EnumerateButtons(list);
				}
			}

			RibbonUtil.EnumKeyTipElements(list, _appMenuPane.GetElements(ItemListType.ExtraItems));
		}

		protected override AccessibleRole AccRole
		{
			get { return AccessibleRole.ButtonDropDownGrid; }
		}

		protected override string AccName
		{
			get
			{
				// Falls back to a fixed name when no text is set, and removes the hot-key prefix
				// from any text.
				if (Text.Length > 0)
				{
					return Util.RemoveHotKeyPrefix(Text);
				}
				else
				{
					return "Application Button";
				}
			}
		}

		protected override string AccDefaultAction
		{
			get { return "Press"; }
		}

		internal XRibbonAppMenuPane XRibbonAppMenuPane
		{
			get { return _appMenuPane; }
		}

		/// <summary>
		/// Shows the text only when it is non-empty, shows the arrow, and returns the icon to the
		/// small size.
		/// </summary>
		internal void UpdateContent()
		{
			_textElement.Visible = _textElement.Text.Length > 0;
			_arrowElement.Visible = true;
			SwitchToSmallImage();
		}

		internal bool HasImage
		{
			get { return !_iconElement.IsDefaultImage; }
		}

		protected void UpdateIconElement()
		{
			_iconElement.Visible = this.HasImage;
		}

		internal String Text
		{
			get { return _textElement.Text; }
			set
			{
				// Null is stored as an empty string, so the text length checks here and in
				// UpdateContent hold.
				if (value == null)
					value = string.Empty;
				// The text is measured again only when the value changes.
				if (this.Text != value)
				{
					_textElement.Text = value;
					_textElement.Visible = value.Length > 0;
					SetPreferredTextWidth();
				}
			}
		}

		internal void TestForDoubleClick()
		{
			// Ticks are 100 ns, so 10000 ticks make one millisecond: with a 500 ms double-click
			// time, a call within 5,000,000 ticks of the drop-down counts as a double click.
			if ((DateTime.UtcNow.Ticks - this.DropDownTick) < 10000L * SystemInformation.DoubleClickTime)
			{
				// request made before the double click time
				DoubleClickElement();
			}
		}

		internal AppMenuAppearance Appearance
		{
			get { return _appearance; }
			set
			{
				if (_appearance != value)
				{
					// Closes any open drop-down before switching appearance, so an open menu never
					// shows the old appearance.
					this.IsDroppedDown = false;
					_appearance = value;
				}
			}
		}

		internal override Image GetActualImage()
		{
			return _iconElement.GetActualImage();
		}

		internal override string GetItemKeyLabel()
		{
			return this.Text;
		}

		internal override XRibbonDropDownPane CreateDropDownPane()
		{
			_appMenuPane = new XRibbonAppMenuPane(this);
			return _appMenuPane;
		}

		internal override BasePopupForm CreatePopupForm()
		{
			return new AppMenuPopupForm(this);
		}

		internal override void DoubleClickElement()
		{
			base.DoubleClickElement();
			this.RaiseDoubleClick();
		}

		internal override void SwitchToSmallImage()
		{
			int x = Util.Scale(16);
			_iconElement.ChangeSize(new Size(x, x));
			this.UpdateIconElement();
		}

		/// <summary>
		/// Does nothing here; derived types may override it.
		/// </summary>
		internal virtual void SwitchToMediumImage()
		{
		}

		internal virtual void SwitchToLargeImage()
		{
			int x = Util.Scale(32);
			_iconElement.ChangeSize(new Size(x, x));
			this.UpdateIconElement();
		}

		protected override bool UpdateStyle(DynamicStyle ds, Element te)
		{
			XStyleSet xss = ds.Owner as XStyleSet;
			RibbonStyle rs = xss.RibbonStyle;
			switch (ds.Name)
			{
				// State precedence is disabled, then dropped down, then hot, then normal; a
				// disabled button keeps the disabled brush even while open.
				case "AppButton":
					if (!this.IsEnabled)
					{
						ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.AppButtonDisabled);
					}
					else if (this.IsDroppedDown)
					{
						ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.AppButtonPressed);
					}
					else if (this.IsHot)
					{
						ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.AppButtonHot);
					}
					else
					{
						ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.AppButton);
					}
					break;

				case "AppButtonText":
					if (!this.IsEnabled)
					{
						ds.ForeColor = rs.ColorSet[StyleColor.AppButtonDisabledText];
					}
					else if (this.IsDroppedDown)
					{
						ds.ForeColor = rs.ColorSet[StyleColor.AppButtonPressedText];
					}
					else if (this.IsHot)
					{
						ds.ForeColor = rs.ColorSet[StyleColor.AppButtonHotText];
					}
					else
					{
						ds.ForeColor = rs.ColorSet[StyleColor.AppButtonText];
					}
					// The font follows only the hot state, which is why SetPreferredTextWidth
					// measures both fonts.
					te.Style.Font = xss[this.IsHot ? XAppMenuStyles.AppButtonHotText : XAppMenuStyles.AppButtonText].Font;
					break;

				case "AppButtonImage":
					ds.ForeColor = rs.ColorSet[StyleColor.AppButtonText];
					break;

				default: 
					// Returning false for any other style name leaves it to the caller.
					return false;
			}
			return true;
		}

		protected void UpdateImages(RibbonStyle rs, StyleImagePalette pal = StyleImagePalette.RibbonItem)
		{
			Color color = Color.Transparent;
			if (rs != null)
			{
				color = rs.GetPaletteColor(pal);
			}
			// The palette color is applied only when it is not fully transparent; with no style it
			// stays Transparent and the current fore color is kept.
			if (color.A != 0)
			{
				_iconElement.Style.ForeColor = color;
			}
			_iconElement.ShowAsMonochrome = ShowAsMonochrome.OnMatchedControlColor;
			IconSet iconSet = this.GetIconSet();
			// The icon's visibility is refreshed only when the item supplies an icon set.
			if (iconSet != null)
			{
				_iconElement.AddVisualStateGroup(IconVisualState.Normal, iconSet);
				this.UpdateIconElement();
			}
			_iconElement.AllowImageScaling = this.AllowImageScaling;
		}

		private void SetPreferredTextWidth()
		{
			C1Ribbon ribbon = (C1Ribbon)this.RibbonItem.RibbonControl;
			if (ribbon == null && IsDesignMode())
				return;

			XStyleSet xss = ribbon.XRibbon.XStyleSet;
			Style style = xss[XAppMenuStyles.AppButtonText];
			// Both the normal and hot fonts are measured, and the wider size is kept, so the text
			// width does not change as the button turns hot.
			Size sz = TextRenderer.MeasureText(this.Text, style.Font);

			Style hotStyle = xss[XAppMenuStyles.AppButtonHotText];
			Size hotSize = TextRenderer.MeasureText(this.Text, hotStyle.Font);

			if (hotSize.Width > sz.Width)
			{
				style = hotStyle;
				sz = hotSize;
			}

			// The chosen size is inflated by the chosen style, then scaled, to give the text
			// element's width.
			sz = style.Inflate(sz);
			_textElement.Width = Util.Scale(sz.Width);
		}

		internal override void ApplyStyleSet(XStyleSet xss)
		{
			RibbonStyle rs = xss.RibbonStyle;
			UpdateImages(rs);
			
			C1Ribbon ribbon = (C1Ribbon)this.RibbonItem.RibbonControl;
			// The button takes the tab-section height from the style constants, using the QAT
			// variant when the tab header row is hidden.
			this.Height = rs.ConstSet[ribbon.HideTabHeaderRow ? StyleConst.TabSectionHeightQat : StyleConst.TabSectionHeight];
			this.Style = xss[XCommonStyles.SpreadContents];
			_iconElement.Style = xss[XAppMenuStyles.AppButtonImage];
			_textElement.Height = -1;
			_textElement.Style = xss[XAppMenuStyles.AppButtonText].Clone();
			// The text element's style was replaced above, so the width is measured again against
			// the new fonts.
			SetPreferredTextWidth();
			// The arrow is hidden again after the new style set is applied.
			_arrowElement.Visible = false;
			this.DropDownButton.Style = xss[XAppMenuStyles.AppButton];
			this.DropDownButton.Height = -1;
			this.DropDownButton.Width = -1;

			// An open popup gets the drop-down background color, made opaque.
			if (this.IsDroppedDown)
				this.PopupForm.BackColor = Util.MakeOpaque(rs.ColorSet[StyleColor.DropDownBackground]);

			SwitchToSmallImage();
		}

		protected override void OnStateChanged(ElementFlags oldFlags)
		{
			base.OnStateChanged(oldFlags);
			if (this.RibbonItem != null)
			{
				// The XOR is true only when visibility changed, comparing the current flag with
				// the old one; the ribbon then updates its layout.
				if (this.GetFlags(ElementFlags.Visible) ^ (((int)oldFlags & (int)ElementFlags.Visible) == (int)ElementFlags.Visible))
				{
					IRibbonControl ribbon = this.RibbonItem.RibbonControl;
					if (ribbon != null)
					{
						ribbon.Update(true, true);
					}
				}
			}
		}

		internal virtual void RaiseDoubleClick()
		{
			RibbonApplicationMenu ribbonItem = this.RibbonItem as RibbonApplicationMenu;
			if (ribbonItem != null)
			{
				ribbonItem.RaiseDoubleClick();
			}
		}
	}
}
