/*
 * Builds the horizontal pane that the quick access toolbar's overflow button drops down. Items sit
 * in a scrollable row whose previous and next buttons show themed arrow glyphs, and a second panel
 * holds the QAT drop-down. When the row scrolls, key tips are hidden. Applying a style set gives
 * the row and its panels the QAT item height, styles the drop-down and each item, and sizes the
 * arrows from their glyphs. The scrollable panel also corrects its scroll offset once after a hot
 * element is set, and keeps a scroll button under the mouse marked hot across layouts.
 */
namespace C1.Win.Ribbon
{
	using System;
	using System.Collections;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Security.Permissions;
	using C1.Framework;

	internal class XRibbonQatShevronPane : XRibbonDropDownPane
	{
		QatShevronScrollablePanel _stackPanel;
		RowPanel _arrowPrev;
		RowPanel _arrowNext;
		RowPanel _itemPanel;
		RowPanel _dropDownPanel;

		internal XRibbonQatShevronPane(XRibbonDropDownBase ownerButton) : base(ownerButton)
		{
			this.Orientation = Orientation.Horizontal;
			_stackPanel = new QatShevronScrollablePanel(ownerButton);
			// The scroll step, delays and interval are fixed here, and buttons appear only when
			// the scrollable panel decides they are needed.
			_stackPanel.ForceScrollButtons = false;
			_stackPanel.ScrollStep = 25;
			_stackPanel.ScrollDelay = 200;
			_stackPanel.ScrollInterval = 50;
			_stackPanel.ScrollDelayHover = 200;
			_stackPanel.ScrollablePanel.ScrollPositionChanged += ScrollablePanel_ScrollPositionChanged;
			_itemPanel = new RowPanel();
			_dropDownPanel = new RowPanel();
			_arrowPrev = new RowPanel();
			_arrowNext = new RowPanel();
			// The default children of each scroll button are replaced by a single panel, so
			// UpdateStyle can draw the arrow glyph on it.
			_stackPanel.ButtonPrevious.Children.Clear();
			_stackPanel.ButtonPrevious.Children.Add(_arrowPrev);
			_stackPanel.ButtonNext.Children.Clear();
			_stackPanel.ButtonNext.Children.Add(_arrowNext);
			this.Children.Add(_stackPanel);
			_stackPanel.ContentElement = _itemPanel;
			this.Children.Add(_dropDownPanel);
		}

		void ScrollablePanel_ScrollPositionChanged(object sender, EventArgs e)
		{
			// Scrolling moves items away from their key tips, so any key tips shown are hidden.
			IKeyTipControl ktc = this.OwnerDropDown.RibbonItem.RibbonControl as IKeyTipControl;
			if (ktc != null)
			{
				ktc.KeyTipService.DispatchHideKeyTips(true, false);
			}
		}

		internal override ArrayList GetAccChildren()
		{
			ArrayList list = new ArrayList();
			RibbonUtil.EnumAccItems(list, this.Items);
			// Only the first drop-down panel child is exposed, and only when it is a visible
			// XRibbonQatDropDown.
			if (_dropDownPanel.HasChildren)
			{
				XRibbonQatDropDown dropDown = _dropDownPanel.Children[0] as XRibbonQatDropDown;
				if (dropDown != null && dropDown.Visible)
				{
					list.Add(dropDown);
				}
			}

			return list;
		}

		internal QatShevronScrollablePanel StackPanel
		{
			get { return _stackPanel; }
		}

		internal ScrollablePanel ScrollablePanel
		{
			get { return _stackPanel.ScrollablePanel; }
		}

		internal ElementList Items
		{
			get { return _itemPanel.Children; }
		}

		internal RowPanel DropDownPanel
		{
			get { return _dropDownPanel; }
		}

		internal override ElementList GetElements(ItemListType listType)
		{
			switch (listType)
			{
				case ItemListType.Items: return this.Items;
				case ItemListType.RightPaneItems: return _dropDownPanel.Children;
			}
			// List types other than Items and RightPaneItems have no elements in this pane and
			// give null.
			return null;
		}

		protected override bool UpdateStyle(DynamicStyle ds, Element te)
		{
			RibbonStyle rs = (ds.Owner as XStyleSet).RibbonStyle;
			StyleColorSet colorSet = rs.ColorSet;
			switch (ds.Name)
			{
				case "StackScrollButton":
					// Every scroll button gets a one-unit scaled border; only the hot one also
					// gets the hot background brush.
					ds.Border = Util.ThickScale(1);
					if (te.IsHot)
					{
						ds.BorderBrush = colorSet.GetBrush(StyleColor.ButtonBoxHotBorder);
						ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Hot);
					}
					else
					{
						ds.BorderBrush = colorSet.GetBrush(StyleColor.ButtonBoxBorder);
					}
					break;

				case "StackScrollArrowHPrev":
					// The arrow color follows the hover state of the button that owns it, not the
					// state of the arrow element.
					ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.SmallArrowLeft,
						colorSet[_stackPanel.ButtonPrevious.IsHot ? StyleColor.StackScrollHotArrow : StyleColor.StackScrollArrow], false);
					break;

				case "StackScrollArrowHNext":
					ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.SmallArrowRight,
						colorSet[_stackPanel.ButtonNext.IsHot ? StyleColor.StackScrollHotArrow : StyleColor.StackScrollArrow], false);
					break;

				default:
					return false;
			}
			return true;
		}

		internal override void ApplyStyleSet(XStyleSet xss)
		{
			RibbonStyle rs = xss.RibbonStyle;
			Style = xss[XQatStyles.ShevronPane];
			_stackPanel.Style = xss[XQatStyles.ShevronScrollableStack];
			// The item panel, the stack and its scrollable panel all share the QAT item height, so
			// the row does not clip its items.
			int h = rs.ConstSet[StyleConst.QatItemHeight];

			_itemPanel.Height = h;
			_stackPanel.Height = h;
			_stackPanel.ScrollablePanel.Height = h;

			_itemPanel.Style = xss[XQatStyles.QatOuter];
			_dropDownPanel.Style = xss[XCommonStyles.SpreadContents];

			if (_dropDownPanel.HasChildren)
			{
				XRibbonQatDropDown dropDown = _dropDownPanel.Children[0] as XRibbonQatDropDown;
				if (dropDown != null)
				{
					dropDown.ApplyStyleSet(xss);
				}
			}

			ElementList elts = this.Items;
			for (int i = 0; i < elts.Count; i++)
			{
				XRibbonElement xElement = elts[i] as XRibbonElement;
				if (xElement != null)
				{
					xElement.ApplyStyleSet(xss);
				}
			}

			Style elementStyle = xss[XMenuStyles.StackScrollButton];
			_stackPanel.ButtonPrevious.Style = elementStyle;
			_stackPanel.ButtonNext.Style = elementStyle;
			_stackPanel.ButtonSize = rs.ConstSet[StyleConst.StackScrollButtonHeight];

			_arrowPrev.Style = xss[XMenuStyles.StackScrollArrowHPrev];
			// Each arrow is sized to its glyph inflated by the arrow style.
			_arrowPrev.Size = _arrowPrev.Style.Inflate(rs.GlyphSet.GetSize(StyleGlyph.SmallArrowLeft));

			_arrowNext.Style = xss[XMenuStyles.StackScrollArrowHNext];
			_arrowNext.Size = _arrowNext.Style.Inflate(rs.GlyphSet.GetSize(StyleGlyph.SmallArrowRight));
		}
	}

	internal class QatShevronScrollablePanel : ScrollableStackPanel
	{
		XRibbonDropDownBase _owner;
		/// <summary>
		/// Set through SetHotElement; read and cleared by the next Layout, so the correction below
		/// runs at most once per setting.
		/// </summary>
		Element _hotElement;

		internal QatShevronScrollablePanel(XRibbonDropDownBase owner)
		{
			_owner = owner;
			this.Orientation = Orientation.Horizontal;
		}

		internal void SetHotElement(Element hotElement)
		{
			_hotElement = hotElement;
		}

		public override void Layout(Graphics g)
		{
			XView xView = null;
			if (_owner.PopupForm != null)
			{
				xView = _owner.PopupForm.XView;
			}
			// Both values are read before the base layout, because the layout can change the
			// buttons' visibility and hover state.
			bool bPrevVisible = this.ButtonPrevious.Visible;
			bool bMouseOver = this.ButtonPrevious.IsHot || this.ButtonNext.IsHot;

			base.Layout (g);

			if (_hotElement != null && xView != null)
			{
				// Runs only when this layout has just made the previous button appear while both
				// buttons show.
				if (!bPrevVisible && this.ButtonPrevious.Visible && this.ButtonNext.Visible)
				{
					int w = _hotElement.Width;
					int ww = this.Width - this.ButtonSize * 2;
					// If the hot element fits between the buttons, the content is shifted back by
					// one button width: with Width 200 and ButtonSize 20, an element up to 160
					// wide gives X less 20.
					if (w <= ww)
					{
						Point pt = this.ScrollablePanel.ScrollPosition;
						pt.X -= this.ButtonSize;
						this.ScrollablePanel.ScrollPosition = pt;
					}
				}
				_hotElement = null;
			}

			// When the mouse was over a scroll button, its hot state is re-checked against the new
			// bounds at the current cursor position.
			if (bMouseOver && xView != null)
			{
				Point pt = xView.PointToClient(Control.MousePosition);
				CheckButtonHot(xView, this.ButtonPrevious, pt);
				CheckButtonHot(xView, this.ButtonNext, pt);
			}
		}

		private static void CheckButtonHot(XView xView, RepeatButtonElement button, Point pt)
		{
			if (button.Visible)
			{
				// A visible button under the cursor is set hot and pressed; this method never
				// clears either flag.
				if (xView.GetBounds(button).Contains(pt))
				{
					button.IsHot = true;
					button.IsPressed = true;
				}
			}
		}
	}
}
