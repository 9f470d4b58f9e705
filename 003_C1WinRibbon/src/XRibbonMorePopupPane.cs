/*
 * Shows a drop-down's items in a vertical column inside a scrolling panel with previous and next
 * buttons. The constructor builds a tree: the pane holds StackPanel, which holds ItemPanel, and
 * each scroll button holds one arrow row in place of its default content. ApplyStyleSet styles and
 * sizes the pane, every item and the arrows. UpdateStyle picks the button borders and arrow glyph
 * colors by hot state. Any change in scroll position hides key tips shown by the owning ribbon
 * control.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Pop-up pane for creating single- and multi-tiered submenus.
	/// </summary>
	class XRibbonMorePopupPane : XRibbonDropDownPane
	{
		private RowPanel _arrowPrev;
		private RowPanel _arrowNext;
		/// <summary>
		/// Creates an instance of the XRibbonMorePopupPane class.
		/// </summary>
		/// <param name="owner">XRibbonDropDownBase derived object.</param>
		internal XRibbonMorePopupPane(XRibbonDropDownBase owner)
			: base(owner)
		{
			StackPanel = new MenuScrollablePanel(owner);
			StackPanel.ForceScrollButtons = false;
			StackPanel.ScrollStep = 5;
			StackPanel.ScrollDelay = 200;
			StackPanel.ScrollInterval = 50;
			StackPanel.ScrollDelayHover = 200;
			// Subscribing here ensures every scroll, by button or hover, hides the visible key
			// tips.
			StackPanel.ScrollablePanel.ScrollPositionChanged += new EventHandler(ScrollablePanel_ScrollPositionChanged);

			ItemPanel = new ColumnPanel();

			// Override default buttons content:
			_arrowPrev = new RowPanel();
			_arrowNext = new RowPanel();
			
			// The default button content is removed so the arrow rows styled in ApplyStyleSet are
			// the only content.
			StackPanel.ButtonPrevious.Children.Clear();
			StackPanel.ButtonPrevious.Children.Add(_arrowPrev);

			StackPanel.ButtonNext.Children.Clear();
			StackPanel.ButtonNext.Children.Add(_arrowNext);

			// Create structure:
			this.Children.Add(StackPanel);
			StackPanel.ContentElement = ItemPanel;
		}

		/// <summary>
		/// Gets the ElementList object containing a collection of the RibbonElement.
		/// </summary>
		internal ElementList Items
		{
			get { return ItemPanel.Children; }
		}

		internal int MinHeight { get; set; }

		internal int MaxHeight { get; set; }

		internal MenuScrollablePanel StackPanel { get; }

		internal C1.Framework.ScrollablePanel ScrollablePanel
		{
			get { return StackPanel.ScrollablePanel; }
		}

		internal ColumnPanel ItemPanel { get; }

		internal long ForbidMouseEnterTime { get; set; }

		/// <summary>
		/// Gets the ElementList object containing a collection of the RibbonElement.
		/// </summary>
		internal override ElementList GetElements(ItemListType listType)
		{
			// Only ItemListType.Items is served; every other list type returns null.
			switch (listType)
			{
				case ItemListType.Items:
					return this.Items;
			}

			return null;
		}

		/// <summary>
		/// Update the element.
		/// </summary>
		/// <param name="ds">DynamicStyle object.</param>
		/// <param name="te">Element object to update.</param>
		protected override bool UpdateStyle(DynamicStyle ds, Element te)
		{
			RibbonStyle rs = ((XStyleSet)ds.Owner).RibbonStyle;
			StyleColorSet colorSet = rs.ColorSet;

			switch (ds.Name)
			{
				case "StackScrollButton":
					ds.Border = Util.ThickScale(1);
					// Hot buttons get the hot border and hot fill; otherwise only the normal
					// border is set and the fill is left alone.
					if (te.IsHot == true)
					{
						ds.BorderBrush = colorSet.GetBrush(StyleColor.ButtonBoxHotBorder);
						ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Hot);
					}
					else
						ds.BorderBrush = colorSet.GetBrush(StyleColor.ButtonBoxBorder);
					return true;
				case "StackScrollArrowVPrev":
					// The glyph color follows the hot state of its own scroll button rather than
					// te.
					ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.SmallArrowUp, colorSet[StackPanel.ButtonPrevious.IsHot ? StyleColor.GlyphHot : StyleColor.Glyph], false);
					return true;
				case "StackScrollArrowVNext":
					ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.SmallArrowDown, colorSet[StackPanel.ButtonNext.IsHot ? StyleColor.GlyphHot : StyleColor.Glyph], false);
					return true;
			}

			return false;
		}

		internal override void ApplyStyleSet(XStyleSet xss)
		{
			RibbonStyle rs = xss.RibbonStyle;

			this.Style = xss[XDropDownStyles.Panel];
			StackPanel.Style = xss[XMenuStyles.ScrollableStack];
			ItemPanel.Style = xss[XDropDownStyles.Panel];
			// Each item is restyled on every call; entries that are not XRibbonElement are
			// skipped.
			foreach (object o in this.Items)
			{
				XRibbonElement xe = o as XRibbonElement;
				if (xe != null)
					xe.ApplyStyleSet(xss);
			}

			// Stack buttons/arrows:
			Style style = xss[XMenuStyles.StackScrollButton];
			StackPanel.ButtonPrevious.Style = style;
			StackPanel.ButtonNext.Style = style;
			// Button height comes from the style's constant set, not from the arrow glyph size.
			StackPanel.ButtonSize = rs.ConstSet[StyleConst.StackScrollButtonHeight];

			_arrowPrev.Style = xss[XMenuStyles.StackScrollArrowVPrev];
			_arrowPrev.Size = _arrowPrev.Style.Inflate(rs.GlyphSet.GetSize(StyleGlyph.SmallArrowUp));
			_arrowNext.Style = xss[XMenuStyles.StackScrollArrowVNext];
			_arrowNext.Size = _arrowNext.Style.Inflate(rs.GlyphSet.GetSize(StyleGlyph.SmallArrowDown));
		}

		private void ScrollablePanel_ScrollPositionChanged(object sender, EventArgs e)
		{
			// Scrolling moves items away from where their key tips were drawn. When the ribbon
			// control is not an IKeyTipControl, nothing is hidden.
			IKeyTipControl keyTipControl = OwnerDropDown.RibbonItem.RibbonControl as IKeyTipControl;
			if (keyTipControl != null)
				keyTipControl.KeyTipService.DispatchHideKeyTips(true, false);
		}
	}
}
