/*
 * Shows a ribbon toggle button as a check box that uses small images only. Its accessibility
 * reports Checked or Mixed instead of Pressed, and checked changes are pushed back to a
 * RibbonCheckBox item. ApplyStyleSet picks styles, heights and image size by host: top or bottom
 * bar, the more panel, a simplified group, a classic group or config bar, or the QAT. UpdateStyle
 * then fills each named dynamic style from the ribbon's color, brush and glyph sets. Text colors
 * go through UpdatingItemStyle so handlers can change them. UpdateGroupSizing hides the label in
 * compact sizing and moves it into the tooltip, and LabelInToolTip records this so the next call
 * can undo it.
 */
using C1.Framework;
using System.Windows.Forms;

namespace C1.Win.Ribbon
{
	internal class XRibbonCheckBox : XRibbonToggleButton
	{
		internal XRibbonCheckBox(IRibbonItem ribbonItem)
			: base(ribbonItem)
		{
			CheckButton.CheckBoxIndex = 1;
			ShowInMore = true;
		}

		internal override bool SupportsLargeImage()
		{
			return false;
		}

		internal override bool AllowShowInMore
		{
			get { return true; }
		}

		protected override AccessibleRole AccRole
		{
			get { return AccessibleRole.CheckButton; }
		}

		protected override AccessibleStates AccState
		{
			get
			{
				AccessibleStates states = base.AccState;
				states &= ~AccessibleStates.Pressed; // for CheckBoxes, Pressed means CheckState.Checked

				// Unchecked adds neither flag, so the state carries no Checked, Mixed or Pressed.
				switch (CheckButton.CheckState)
				{
					case CheckState.Checked:
						states |= AccessibleStates.Checked;
						break;
					case CheckState.Indeterminate:
						states |= AccessibleStates.Mixed;
						break;
				}

				return states;
			}
		}

		protected override string AccDefaultAction
		{
			get
			{
				// The default branch covers CheckState.Indeterminate.
				switch (CheckButton.CheckState)
				{
					case CheckState.Unchecked:
						return "Check";
					case CheckState.Checked:
						return "Uncheck";
					default:
						return "Determinate";
				}
			}
		}

		internal override void OnCheckedChanged()
		{
			base.OnCheckedChanged();
			// The item may not be a RibbonCheckBox, in which case nothing is pushed back.
			RibbonCheckBox p = RibbonItem as RibbonCheckBox;
			if (p != null)
				p.Checked = CheckButton.Checked;
		}

		internal override bool UpdateGroupSizing(GroupSizing sizing, XStyleSet xss)
		{
			// Clears a tooltip this method set earlier, so a stale label copy does not stay once
			// the label shows again, and the length check below sees only a tooltip the user set.
			if (LabelInToolTip)
			{
				ToolTip = string.Empty;
				LabelInToolTip = false;
			}

			// The label is hidden only when the sizing includes SmallToCG, the item has an image
			// and its supported sizing is Any. For example, an item with no image keeps its label,
			// since nothing else would show.
			if ((sizing & GroupSizing.SmallToCG) == 0 || !HasImage || SupportedGroupSizing != SupportedGroupSizing.Any)
				_textElement.Visible = true;
			else
			{
				_textElement.Visible = false;
				// A tooltip the user set is kept; the label fills the tooltip only when it is
				// empty.
				if (ToolTip.Length == 0)
				{
					ToolTip = Util.RemoveHotKeyPrefix(Text);
					LabelInToolTip = true;
				}
			}

			return true;
		}

		protected override bool UpdateStyle(DynamicStyle ds, Element te)
		{
			// ds.Owner is XStyleSet; see RibbonCheckBox.NeedUpdateStyle
			UpdatingItemStyleEventArgs e = new UpdatingItemStyleEventArgs(RibbonItem as RibbonItem)
			{
				IsEnabled = IsEnabled
			};

			RibbonStyle rs = ((XStyleSet)ds.Owner).RibbonStyle;
			StyleColorSet csd = rs.ColorSet;
			// Returns true for the style names handled here and false for any other, so other
			// names are left to the caller.
			switch (ds.Name)
			{
				case "ButtonImage":
				case "ButtonImageFlip":
				case "InnerButtonImage":
				case "InnerButtonImageFlip":
					ds.ForeColor = csd[StyleColor.Text];
					return true;

				case "QatButtonImage":
				case "QatButtonImageFlip":
					if (IsHostedInTopBar)
						ds.ForeColor = csd[StyleColor.FormActiveTitleText];
					else
						ds.ForeColor = csd[IsHostedInShevron ? StyleColor.ShevronText : StyleColor.FormItemText];
					return true;

				// State priority is disabled, then mouse-pressed, then hot, then normal. The
				// mouse-pressed look drops the border, and the check-mark glyph is drawn only when
				// Pressed is set, in the color for that state.
				case "CheckBoxImage":
					ds.Border = Util.ThickScale(1);
					if (!IsEnabled)
					{
						ds.BorderBrush = csd.GetBrush(StyleColor.CheckBoxDisabledBorder);
						ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.CheckBoxDisabled);
						if (Pressed)
							ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.CheckMark, csd[StyleColor.CheckMarkDisabled], flipRtl: false);
					}
					else if (IsPressed)
					{
						ds.Border = Thickness.Empty;
						ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Pressed);
						if (Pressed)
							ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.CheckMark, csd[StyleColor.CheckMarkPressed], flipRtl: false);
					}
					else if (IsHot)
					{
						ds.BorderBrush = csd.GetBrush(StyleColor.CheckBoxHotBorder);
						ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Hot);
						if (Pressed)
							ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.CheckMark, csd[StyleColor.CheckMarkHot], flipRtl: false);
					}
					else
					{
						ds.BorderBrush = csd.GetBrush(StyleColor.CheckBoxBorder);
						ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.CheckBox);
						if (Pressed)
							ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.CheckMark, csd[StyleColor.CheckMark], flipRtl: false);
					}

					return true;

				case "SmallButton":
					return true;

				// The color goes into the event args first and is raised, so UpdatingItemStyle
				// handlers can replace it before it is copied into the style.
				case "NormalText":
					if (!IsEnabled)
						e.ForeColor = csd[StyleColor.DisabledText];
					else
						e.ForeColor = csd[StyleColor.Text];
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
					ds.ForeColor = e.ForeColor;
					return true;

				case "ConfigText":
					e.ForeColor = csd[IsEnabled ? StyleColor.ConfigBarText : StyleColor.DisabledConfigBarText];
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
					ds.ForeColor = e.ForeColor;
					return true;

				case "QatText":
					if (IsHostedInShevron)
						e.ForeColor = csd[IsEnabled ? StyleColor.ShevronText : StyleColor.DisabledShevronText];
					else if (IsHostedInTopBar)
						e.ForeColor = csd[IsEnabled ? StyleColor.FormActiveTitleText : StyleColor.FormInactiveTitleText];
					else
						e.ForeColor = csd[IsEnabled ? StyleColor.FormItemText : StyleColor.FormItemDisabledText];
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
					ds.ForeColor = e.ForeColor;
					return true;

				default:
					return false;
			}
		}

		internal override void ApplyStyleSet(XStyleSet xss)
		{
			RibbonStyle rs = xss.RibbonStyle;
			Style = xss[XCommonStyles.SpreadContents];
			// Clears any leftover press state on the inner button whenever the style set is
			// applied.
			_button.IsPressed = false;

			Element ce = CheckButton.CheckboxImageElement;
			ce.Style = xss[XElementStyles.CheckBoxImage];
			// Box size is the style constant plus the margins; for example, a CheckBoxSize of 14
			// with margins totaling 2 gives 16 on each side.
			ce.Width = rs.ConstSet[StyleConst.CheckBoxSize] + ce.Style.Margins.Width;
			ce.Height = rs.ConstSet[StyleConst.CheckBoxSize] + ce.Style.Margins.Height;

			// Branch order matters: bars first, then the more panel, then the simplified group,
			// then the classic group; the QAT branch comes last and hides the icon.
			if (IsHostedInTopBottomBar)
			{
				UpdateImages(rs, StyleImagePalette.FormItem);
				_iconElement.Style = xss[FlipImageRtl ? XQatStyles.LeftImage : XQatStyles.RightImage];
				_textElement.Style = xss[XQatStyles.QatText];
				_textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);
				Height = rs.ConstSet[StyleConst.QatItemHeight];
				_button.Style = xss[XElementStyles.SmallButton]; // XRibbonButton.ApplyStyleSet will set it; it is here for the shevron
				SwitchToSmallImage();
			}
			else if (IsHostedInMoreSimplifiedPanel)
			{
				UpdateImages(rs, StyleImagePalette.RibbonItem);
				_textElement.Style = xss[XCommonStyles.NormalText];
				_iconElement.Style = xss[FlipImageRtl ? XCommonStyles.LeftImage : XCommonStyles.RightImage];
				Height = rs.ConstSet[StyleConst.SmallItemHeight];
				_textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);
				_button.Style = xss[XElementStyles.SmallButton]; // XRibbonButton.ApplyStyleSet will set it; it is here for the shevron
				SwitchToSmallImage();
			}
			else if ((IsHostedInGroup || IsHostedInToolConfigBar) && !IsHostedInConfigBar && IsHostedInSimplifiedView)
			{
				UpdateImages(rs, StyleImagePalette.RibbonItem);
				_textElement.Style = xss[XCommonStyles.NormalText];
				_iconElement.Style = xss[FlipImageRtl ? XCommonStyles.LeftImage : XCommonStyles.RightImage];
				// Simplified view uses the simplified content height and medium images instead of
				// the small item height.
				Height = xss.SimplifiedInnerContentAreaHeight;
				_textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);
				_button.Style = xss[XElementStyles.SmallButton];
				SwitchToMediumImage();
			}
			else if (IsHostedInGroup || IsHostedInToolConfigBar) // ToolConfigBar will never get here, though.
			{
				// Config bars use the form-item palette and config text style; plain groups use
				// the ribbon-item palette.
				if (IsHostedInConfigBar)
				{
					UpdateImages(rs, StyleImagePalette.FormItem);
					_textElement.Style = xss[XCommonStyles.ConfigText];
				}
				else
				{
					UpdateImages(rs, StyleImagePalette.RibbonItem);
					_textElement.Style = xss[XCommonStyles.NormalText];
				}

				_iconElement.Style = xss[FlipImageRtl ? XCommonStyles.LeftImage : XCommonStyles.RightImage];
				Height = rs.ConstSet[StyleConst.SmallItemHeight];
				_textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);
				_button.Style = xss[XElementStyles.SmallButton];
				SwitchToSmallImage();
			}
			else if (IsHostedInQAT)
			{
				_iconElement.Visible = false;
				_textElement.Style = xss[XQatStyles.QatText];
				_textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);
				Height = rs.ConstSet[StyleConst.QatItemHeight];
				_button.Style = xss[XElementStyles.SmallButton];
			}
		}
	}
}
