/*
 * A horizontal scrollable panel that wraps the ribbon tab area, styles its two scroll buttons and
 * draws arrow glyphs on them. Auto-scrolling takes two steps: TabWasSelected raises a flag, and
 * ScrollToSelectedTab scrolls only while that flag is set and then clears it. Each selection
 * therefore causes at most one scroll.
 */
using System.Windows.Forms;
using C1.Framework;


namespace C1.Win.Ribbon
{
	/// <summary>
	/// Extends ScrollableStackPanel with additional functionality:
	/// - styling,
	/// - autoscrolling to selected tab after selection.
	/// </summary>
	internal class XRibbonScrollableTabArea : ScrollableStackPanel
	{
		ImageElement _arrowNext, _arrowPrev;
		/// <summary>
		/// Set by TabWasSelected and consumed by ScrollToSelectedTab.
		/// </summary>
		bool _tabWasSelected;

		public XRibbonScrollableTabArea(XRibbonTabArea tabArea)
		{
			Orientation = Orientation.Horizontal;
			ForceScrollButtons = false;
			ContentElement = tabArea;
			// The text is cleared so each button shows only the image element fetched below.
			ButtonNext.Text = string.Empty;
			ButtonPrevious.Text = string.Empty;
			_arrowNext = ButtonNext.GetImageElement(true);
			_arrowPrev = ButtonPrevious.GetImageElement(true);
		}

		#region Style & Layout
		protected override bool UpdateStyle(DynamicStyle ds, Element te)
		{
			RibbonStyle style = ((XStyleSet)ds.Owner).RibbonStyle;
			StyleColorSet colors = style.ColorSet;

			switch (ds.Name)
			{
				case "StackScrollButton":
					// The border is one scaled unit thick. A hot button gets the hot border and
					// the hot background; otherwise only the border brush is set.
					ds.Border = Util.ThickScale(1);

					if (te.IsHot)
					{
						ds.BorderBrush = colors.GetBrush(StyleColor.ButtonBoxHotBorder);
						ds.BackBrushProvider = style.BrushSet.GetBrushProvider(StyleBrush.Hot);
					}
					else
					{
						ds.BorderBrush = colors.GetBrush(StyleColor.ButtonBoxBorder);
					}
					break;
				case "StackScrollArrowHPrev":
					// Each arrow's color follows the hot state of its own button. The
					// right-to-left argument is always false, so the glyphs are never mirrored.
					ds.BackImage = style.GlyphSet.GetColored(
						StyleGlyph.SmallArrowLeft,
						colors[ButtonPrevious.IsHot ? StyleColor.DropDownArrowHot : StyleColor.DropDownArrow],
						false);
					break;
				case "StackScrollArrowHNext":
					ds.BackImage = style.GlyphSet.GetColored(
						StyleGlyph.SmallArrowRight,
						colors[ButtonNext.IsHot ? StyleColor.DropDownArrowHot : StyleColor.DropDownArrow],
						false);
					break;
				default:
					return false;
			}

			return true;
		}

		internal void ApplyStyleSet(XStyleSet xss)
		{
			RibbonStyle style = xss.RibbonStyle;

			var buttonStyle = xss[XMenuStyles.StackScrollButton];
			ButtonPrevious.Style = buttonStyle;
			ButtonNext.Style = buttonStyle;
			ButtonSize = style.ConstSet[StyleConst.StackScrollButtonHeight];
			// Both buttons are as tall as the tab area, while ButtonSize comes from a separate
			// constant.
			ButtonPrevious.Height = ButtonNext.Height = style.ConstSet[StyleConst.TabAreaHeight];

			_arrowPrev.Style = xss[XMenuStyles.StackScrollArrowHPrev];
			_arrowPrev.Size = _arrowPrev.Style.Inflate(style.GlyphSet.GetSize(StyleGlyph.SmallArrowLeft));
			_arrowNext.Style = xss[XMenuStyles.StackScrollArrowHNext];
			_arrowNext.Size = _arrowNext.Style.Inflate(style.GlyphSet.GetSize(StyleGlyph.SmallArrowRight));
		}
		#endregion Style & Layout

		/// <summary>
		/// This function is called when new tab was selected.
		/// </summary>
		internal void TabWasSelected()
		{
			_tabWasSelected = true;
		}

		/// <summary>
		/// Scroll StackPanel to show selected Tab.
		/// </summary>
		/// <param name="tab">selected tab</param>
		internal void ScrollToSelectedTab(Element tab)
		{
			// A call without a preceding selection does nothing. Repeated calls after one
			// selection scroll only once.
			if (_tabWasSelected)
			{
				_tabWasSelected = false;
				ScrollablePanel.ScrollIntoView(tab);
			}
		}
	}
}
