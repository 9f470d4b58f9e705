/*
 * Hosts a color picker grid, starting with the highlight palette, inside a ribbon element.
 * Accessibility exposes it as a list whose value is the item's current color. ApplyStyleSet
 * repopulates the grid from the ribbon style before the base styling runs. Click and
 * selection-change calls are forwarded to the item only when it is a RibbonColorPickerItem.
 */
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon
{
	internal class XRibbonColorPickerItem : XRibbonElement
	{
		#region Constructors

		internal XRibbonColorPickerItem(IRibbonItem ribbonItem)
			: base(ribbonItem)
		{
			ColorPickerElement = new RibbonColorPickerElement(this);
			ColorPickerElement.Palette = RibbonColorPalette.GetColorPalette(OfficeColorPalette.Highlight);
			Children.Add(ColorPickerElement);
		}

		#endregion

		#region Non-Public Properties

		protected override AccessibleRole AccRole
		{
			get { return AccessibleRole.List; }
		}

		protected override string AccValue
		{
			get { return ((RibbonColorPickerItem)RibbonItem).Color.ToString(); }
			set { /* Setting is not supported */ }
		}

		protected override ArrayList AccChildren
		{
			get
			{
				ArrayList accChildren = new ArrayList();

				// Walks the cells row by row and skips any cell with no element or no children,
				// listing the first child of each remaining cell.
				for (int rowCount = 0; rowCount < ColorPickerElement.Rows.Count; rowCount++)
				{
					for (int columnCount = 0; columnCount < ColorPickerElement.Columns.Count; columnCount++)
					{
						Element colorElement = ColorPickerElement[rowCount, columnCount].Element;
						if (colorElement != null && colorElement.HasChildren)
						{
							accChildren.Add(colorElement.Children[0]);
						}
					}
				}

				return accChildren;
			}
		}

		#endregion

		#region Non-Public Methods

		internal RibbonColorPickerElement ColorPickerElement { get; }

		internal override void ApplyStyleSet(XStyleSet xss)
		{
			ColorPickerElement.Populate(xss.RibbonStyle);
			base.ApplyStyleSet(xss);
		}

		internal void RaiseClick()
		{
			// The element-level click runs even when the item is not a RibbonColorPickerItem.
			ClickElement();

			RibbonColorPickerItem p = RibbonItem as RibbonColorPickerItem;
			if (p != null)
				p.RaiseClick();
		}

		internal void RaiseSelectedColorChanged()
		{
			RibbonColorPickerItem p = RibbonItem as RibbonColorPickerItem;
			if (p != null)
				p.UpdateSelectedColor();
		}

		#endregion
	}
}
