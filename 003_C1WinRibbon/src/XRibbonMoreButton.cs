/*
 * Builds the ribbon's "more" drop-down button, whose popup pane lists items taken from groups that
 * are moved out of view. UpdateContent fills the pane with a label for each non-empty group
 * followed by that group's items at full sizing. The button is visible only when the pane has
 * items and the ribbon is in simplified mode. Before the pane opens, each item's Enabled state
 * also reflects its group and parent; after it closes, each item goes back to its own setting.
 * Styles, size and the glyph come from the ribbon's XStyleSet.
 */
using System.Collections.Generic;
using C1.Framework;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.Ribbon
{
	#region XRibbonMoreButton

    internal class XRibbonMoreButton : XRibbonDropDownBase
    {
        private ImageElement _imageElement;
        private XRibbonMorePopupPane _pane;
		#region Initialize / Dispose

        internal XRibbonMoreButton(IRibbonItem ribbonItem)
            : base(ribbonItem)
		{
		}
		protected override void Initialize()
		{
			base.Initialize();

			// The glyph sits inside the drop-down button, which is added as this element's only
			// child here.
			_imageElement = new ImageElement();
			DropDownButton.Children.Add(_imageElement);
			Children.Add(DropDownButton);
		}

		#endregion

		#region RibbonElement - Override

		internal override bool IsDraggable
		{
			get
			{
				return false;
			}
		}

		#endregion

		#region SimplifiedRibbonElementWithDropDownButton - Override

		#region Accessibility

		protected override AccessibleRole AccRole
		{
			get
			{
                return AccessibleRole.ButtonMenu;
			}
		}

		protected override string AccName
		{
			get
			{
				// The accessible name is a fixed English string, not the button's tooltip.
				return Util.RemoveHotKeyPrefix("More button");
			}
		}

		#endregion

		#region Drop-down pane

		/// <summary>
		/// removes all of the elements in the drop-down list
		/// </summary>
		internal void ResetItems()
		{
			((XRibbonMorePopupPane)DropDownPane).Items.Clear();
		}

		/// <summary>
		/// updates the items of the drop-down list
		/// </summary>
		/// <param name="groups">the moved groups which are to be shown in the drop-down list</param>
        internal void UpdateContent(List<XRibbonGroup> groups)
		{
			// The cast expects the pane made by CreateDropDownPane.
			var parentPane = (XRibbonMorePopupPane)DropDownPane;

			parentPane.Items.Clear();

            foreach (var group in groups)
            {
                var elems = group.GetMoreItems();
                // Groups that give no items get no label either, so the pane never shows an empty
                // heading.
                if (elems.Count == 0)
                {
                    continue;
                }

                var gl = new XRibbonGroupLabel(group.RibbonItem) { Text = group.Text };
                parentPane.Items.Add(gl);

				foreach (var o in elems)
				{
					parentPane.Items.Add(o);
					// Items in the pane always use full sizing, whatever sizing they had in their
					// group.
					o.UpdateGroupSizing(GroupSizing.Full);
				}
			}

			// Hidden when the pane is empty or the ribbon isn't in simplified mode.
			Visible = parentPane.Items.Count > 0 && XRibbon.IsSimplified;

			UpdateToolTip();
		}

		internal int GetWidth()
		{
			int width = Width;

			// Before the first layout Width is zero, so an estimate is made from a scaled 20-pixel
			// indent inflated by the indent and button styles.
			if (width == 0)
			{
				int indentSize = Util.Scale(20);

				XStyleSet xss = XRibbon.XStyleSet;
				Size sizeTemp = xss[XCommonStyles.SpreadContentsIndent].Inflate(indentSize, indentSize);
				sizeTemp = xss[XElementStyles.MoreButton].Inflate(sizeTemp);
				width = sizeTemp.Width;
			}

			return width;
		}

		internal override void OnDroppingDown()
		{
			foreach (XRibbonElement xre in ((XRibbonMorePopupPane)DropDownPane).Items)
			{
				RibbonItem ri = xre.RibbonItem as RibbonItem;
                // An item ends up enabled only if its group, its parent item, if any, and the item
                // itself are all enabled; items with no group keep their current state.
                if (ri != null && ri.Group != null)
                {
                    // RibbonItems in hidden groups will not be shown.
                    // To enable them, "Enabled" property should be updated...
                    // for RibbonItems in "the hidden and collapsed" states
                    xre.Enabled = true;

                    if (!ri.Group.Enabled)
                    {
                        xre.Enabled = false;
                    }

                    RibbonItem parent = ri.Parent as RibbonItem;
                    if (parent != null && !parent.Enabled)
                    {
                        xre.Enabled = false;
                    }

                    // local
                    if (!ri.Enabled)
                    {
                        xre.Enabled = false;
                    }
				}
			}

            base.OnDroppingDown();
        }

		internal override void OnCloseUp()
		{
			foreach (XRibbonElement xre in ((XRibbonMorePopupPane)DropDownPane).Items)
			{
				if (xre.RibbonItem is RibbonItem ri)
				{
					// Undoes the group and parent rules, so items show only their own Enabled
					// state outside the pane.
					xre.Enabled = ri.Enabled;
				}
			}

			base.OnCloseUp();
		}

        internal override XRibbonDropDownPane CreateDropDownPane()
        {
            // The pane is also kept in _pane.
            _pane = new XRibbonMorePopupPane(this);
            
            return _pane;
        }

        internal override BasePopupForm CreatePopupForm()
        {
            return new MorePopupForm(this);
        }

		#endregion

		#endregion

		#region Style stuff

		protected override bool UpdateStyle(DynamicStyle ds, Element te)
		{
			RibbonStyle rs = ((XStyleSet)ds.Owner).RibbonStyle;
			StyleColorSet scs = rs.ColorSet;

			bool result = true;
			// Returns true for the style names handled here. The button background is pressed
			// while dropped down, hot while hovered, and otherwise keeps its current brush.
			switch (ds.Name)
			{
				case "InnerButtonImage":
				case "InnerButtonImageFlip":
					ds.ForeColor = scs[StyleColor.Text];
					break;
				case "MoreButton":
					if (IsDroppedDown)
					{
						ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Pressed);
					}
					else if (IsHot)
					{
						ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Hot);
					}
					break;
				default:
					result = false;
					break;
			}

			return result;
		}

		internal override void ApplyStyleSet(XStyleSet xss)
		{
			RibbonStyle rs = xss.RibbonStyle;

			VerticalLayout = false;
			Style = xss[XCommonStyles.SpreadContentsIndent];
			Height = xss.SimplifiedInnerContentAreaHeight;

			DropDownButton.Style = xss[XElementStyles.MoreButton];

			// The flipping image style is used when the glyph must mirror in right-to-left layout.
			_imageElement.Style = xss[FlipImageRtl ? XCommonStyles.InnerButtonImageFlip : XCommonStyles.InnerButtonImage];
			int size = Util.Scale(20);
			_imageElement.Size = _imageElement.Style.Inflate(size, size);

			StyleColorSet scs = rs.ColorSet;
			StyleColor iconColor = StyleColor.DropDownArrow;

			// The glyph is tinted with the colour set's drop-down-arrow colour.
			_imageElement.Image = rs.GlyphSet.GetColored(StyleGlyph.TabMore, scs[iconColor], false);
		}
		#endregion

		#region Private Method

		private void UpdateToolTip()
		{
			// Copied from the ribbon's MoreButton; it becomes null when the ribbon can't be
			// reached.
			ToolTip = XRibbon?.Ribbon?.MoreButton.ToolTip;
		}

		#endregion
	}

	#endregion
}
