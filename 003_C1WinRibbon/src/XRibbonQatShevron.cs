/*
 * The quick access toolbar's "more controls" drop-down, whose pane holds the items that overflow.
 * The constructor puts an arrow image inside DropDownButton and sets a localized tooltip.
 * CreateDropDownPane keeps the pane in _pane, and EnumerateKeyTipElements reads it, so the pane
 * must exist before key tips are listed. The item cannot be added to the QAT, cannot be dragged
 * and has no image properties. Its styling switches between ordinary ribbon brushes and title-bar
 * brushes depending on whether the QAT sits below the ribbon.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using C1.Framework;
using ColorSet = C1.Win.Ribbon.StyleColorSet;

namespace C1.Win.Ribbon
{
	internal class XRibbonQatShevron : XRibbonDropDownBase
	{
		/// <summary>
		/// The arrow glyph. Its pressed state follows DropDownButton, not this outer element.
		/// </summary>
		ImageElement _arrowElement;
		XRibbonQatShevronPane _pane;

		internal XRibbonQatShevron(IRibbonItem ribbonItem)
			: base(ribbonItem)
		{
			_arrowElement = new ImageElement();
			DropDownButton.Children.Add(_arrowElement);
			Children.Add(DropDownButton);
			ToolTip = C1.Win.Ribbon.Localization.Strings.RibbonCustomization.MoreControls;
		}

		internal override string GetFinalKeyTip()
		{
			string s = string.Empty;
			// The fixed key tip "00" applies only while the item is visible. A hidden item returns
			// an empty string.
			if (IsVisible)
				s = "00";
			return s;
		}

        internal override void EnumerateKeyTipElements(List<IKeyTipOwner> list)
        {
            // The pane's items supply the key tips, so the items hidden in the overflow stay
            // reachable by keyboard.
            RibbonUtil.EnumKeyTipElements(list, _pane.Items);
        }

		protected override string AccName
		{
			get
			{
				return "More Controls";
			}
		}

		internal override bool CanBeAddedToQat
		{
			get
			{
				return false;
			}
		}

		internal override bool IsDraggable
		{
			get { return false; }
		}

		internal override bool SupportsImageProperty()
		{
			return false;
		}

		internal override bool SupportsLargeImage()
		{
			return false;
		}

		internal override bool SupportsMediumImage()
		{
			return false;
		}


		internal override Element ContentElement
		{
			get
			{
				// The button, not the outer element, is reported as the content.
				return DropDownButton;
			}
		}

		internal override XRibbonDropDownPane CreateDropDownPane()
		{
            // Stored because EnumerateKeyTipElements needs the pane after it is created.
            _pane = new XRibbonQatShevronPane(this);
            return _pane;
		}

		internal override BasePopupForm CreatePopupForm()
		{
			return new QatShevronPopupForm(this);
		}

		#region Style & Layout
		protected override bool UpdateStyle(C1.Framework.DynamicStyle ds, C1.Framework.Element te)
		{
			RibbonStyle style = ((XStyleSet)ds.Owner).RibbonStyle;
			ColorSet colors = style.ColorSet;
			switch (ds.Name)
			{
				case "QatShevron":
					// Below the ribbon, the regular Pressed and Hot brushes are used. Above it,
					// the title-bar form-button brushes are used. In both cases dropped-down takes
					// precedence over hot.
					if (((C1Ribbon)RibbonItem.RibbonControl).Qat.BelowRibbon)
					{
						if (IsDroppedDown)
						{
							ds.BackBrushProvider = style.BrushSet.GetBrushProvider(StyleBrush.Pressed);
						}
						else if (IsHot)
						{
							ds.BackBrushProvider = style.BrushSet.GetBrushProvider(StyleBrush.Hot);
						}
					}
					else if (IsDroppedDown)
					{
						ds.BackBrushProvider = style.BrushSet.GetBrushProvider(StyleBrush.FormPressedButton);
					}
					else if (IsHot)
					{
						ds.BackBrushProvider = style.BrushSet.GetBrushProvider(StyleBrush.FormHotButton);
					}
					break;
				case "QatDropDownArrow":
					// Below the ribbon, the arrow color is chosen in order: dropped-down, hot,
					// enabled, disabled. Above the ribbon only enabled and disabled are told
					// apart. ds.RightToLeft is passed so the glyph follows the layout direction.
					if (((C1Ribbon)RibbonItem.RibbonControl).Qat.BelowRibbon)
					{
						StyleColor sc;
						if (IsDroppedDown)
							sc = StyleColor.DropDownArrowPressed;
						else if (IsHot)
							sc = StyleColor.DropDownArrowHot;
						else if (IsEnabled)
							sc = StyleColor.DropDownArrow;
						else
							sc = StyleColor.DropDownArrowDisabled;
						ds.BackImage = style.GlyphSet.GetColored(StyleGlyph.QatChevron, colors[sc], ds.RightToLeft);
					}
					else if (IsEnabled)
					{
						ds.BackImage = style.GlyphSet.GetColored(StyleGlyph.QatChevron, colors[StyleColor.ButtonActiveText], ds.RightToLeft);
						break;
					}
					else
					{
						ds.BackImage = style.GlyphSet.GetColored(StyleGlyph.QatChevron, colors[StyleColor.ButtonDisabledText], ds.RightToLeft);
					}
					break;
				default:
					return false;
			}
			return true;
		}

		internal override void ApplyStyleSet(XStyleSet xss)
		{
			DropDownButton.SetFlags(Element.ElementFlags.Flip, true);
			RibbonStyle style = xss.RibbonStyle;
			Style = xss[XQatStyles.QatDropDownOuter];
			DropDownButton.Style = xss[XQatStyles.QatShevron];
			// Only the button gets the QAT item height. The arrow below takes the glyph's own size
			// with no inflation.
			DropDownButton.Height = style.ConstSet[StyleConst.QatItemHeight];
			_arrowElement.Style = xss[XQatStyles.QatDropDownArrow];
			_arrowElement.Size = style.GlyphSet.GetSize(StyleGlyph.QatChevron);
		}
		#endregion Style & Layout

		protected override void ProcessPressedChanged()
		{
			_arrowElement.IsPressed = DropDownButton.IsPressed;
		}
	}
}
