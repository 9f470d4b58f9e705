/*
 * Hosts a ribbon tab's content in a horizontal scrolling stack panel whose previous and next
 * scroll buttons show only arrow glyphs. The constructor wraps the tab in a private row panel that
 * becomes the scrolled content, and it caches the image elements of both buttons. ApplyStyleSet
 * then gives the buttons and arrows their styles and sizes from a style set. UpdateStyle fills in
 * those dynamic styles, choosing the border, background and glyph colour by hot state. The nested
 * page presents itself to accessibility clients as a property page named after the tab.
 */
#region Using Directives

using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using C1.Framework;

#endregion

namespace C1.Win.Ribbon
{
	internal class XTabContentArea : ScrollableStackPanel
	{
		#region Ctor

		internal XTabContentArea(XRibbonTab xTab) : base()
		{
			this.Orientation = Orientation.Horizontal;
			this.ForceScrollButtons = false;

			_panel = new ContentPage(xTab);
			this.ContentElement = _panel;
			// text is not needed for buttons here.
			ButtonNext.Text = string.Empty;
			ButtonPrevious.Text = string.Empty;
			// Cached because ApplyStyleSet later sets their styles and sizes.
			_arrowNext = ButtonNext.GetImageElement(true);
			_arrowPrev = ButtonPrevious.GetImageElement(true);
		}
		#endregion

		#region Public

		public Element ContentPanel
		{
			get
			{
				return _panel;
			}
		}

		#endregion

		#region Internal

		internal void ApplyStyleSet(XStyleSet xss)
		{
			RibbonStyle rst = xss.RibbonStyle;

			Style style = xss[XMenuStyles.StackScrollButton];
			ButtonPrevious.Style = style;
			ButtonNext.Style = style;
			ButtonSize = rst.ConstSet[StyleConst.StackScrollButtonHeight];
			// Both buttons take the panel's Height as it stands when this runs.
			ButtonPrevious.Height = ButtonNext.Height = Height;

			_arrowPrev.Style = xss[XMenuStyles.StackScrollArrowHPrev];
			// The arrow's size is the glyph size inflated by the arrow style, so the style must be
			// assigned on the line before.
			_arrowPrev.Size = _arrowPrev.Style.Inflate(rst.GlyphSet.GetSize(StyleGlyph.SmallArrowLeft));
			_arrowNext.Style = xss[XMenuStyles.StackScrollArrowHNext];
			_arrowNext.Size = _arrowNext.Style.Inflate(rst.GlyphSet.GetSize(StyleGlyph.SmallArrowRight));
		}

		/// <summary>
		/// Returns true for the three scroll styles handled here and false for any other name.
		/// </summary>
		protected override bool UpdateStyle(DynamicStyle ds, Element te)
		{
			RibbonStyle rst = ((XStyleSet)ds.Owner).RibbonStyle;
			StyleColorSet colorSet = rst.ColorSet;
			switch (ds.Name)
			{
				case nameof(XMenuStyles.StackScrollButton):
					ds.Border = Util.ThickScale(1);
					// Only the hot state sets a background provider. The other branch sets just
					// the border brush.
					if (te.IsHot)
					{
						ds.BorderBrush = colorSet.GetBrush(StyleColor.ButtonBoxHotBorder);
						ds.BackBrushProvider = rst.BrushSet.GetBrushProvider(StyleBrush.Hot);
					}
					else
					{
						ds.BorderBrush = colorSet.GetBrush(StyleColor.ButtonBoxBorder);
					}
					break;
				case nameof(XMenuStyles.StackScrollArrowHPrev):

					// The glyph colour follows ButtonPrevious's hot state rather than te's, so the
					// arrow brightens while the pointer is over its button.
					ds.BackImage = rst.GlyphSet.GetColored(StyleGlyph.SmallArrowLeft, colorSet[ButtonPrevious.IsHot ? StyleColor.GlyphHot : StyleColor.Glyph], false);
					break;
				case nameof(XMenuStyles.StackScrollArrowHNext):
					ds.BackImage = rst.GlyphSet.GetColored(StyleGlyph.SmallArrowRight, colorSet[ButtonNext.IsHot ? StyleColor.GlyphHot : StyleColor.Glyph], false);
					break;
				default:
					return false;
			}
			return true;
		}
		#endregion

		#region ContentPage

		private class ContentPage : RowPanel, IRibbonAccessibleElement
		{
			#region Ctor

			public ContentPage(XRibbonTab xTab)
			{
				_xTab = xTab;
			}

			#endregion

			#region IRibbonAccessibleElement
			Element IRibbonAccessibleElement.Element
			{
				get
				{
					return this;
				}
			}

			AccessibleObject IRibbonAccessibleElement.AccessibleObject
			{
				get
				{
					// Created on first request and reused afterwards.
					if(_accObject == null)
					{
						_accObject = new ElementAccessibleObject(this);
					}
					return _accObject;
				}
			}

			AccessibleRole IRibbonAccessibleElement.Role
			{
				get
				{
					return AccessibleRole.PropertyPage;
				}
			}

			string IRibbonAccessibleElement.Name
			{
				get
				{
					return ((IRibbonAccessibleElement)_xTab).Name;
				}
			}

			string IRibbonAccessibleElement.Value
			{
				get
				{
					return string.Empty;
				}
				set
				{}
			}

			AccessibleStates IRibbonAccessibleElement.State
			{
				get
				{
					return AccessibleStates.None;
				}
			}

			ArrayList IRibbonAccessibleElement.Children
			{
				get
				{
					// Rebuilt on each call, and elements that are not Visible are left out.
					ArrayList res = new ArrayList();
					foreach (Element elem in this.Children)
					{
						if (elem.Visible)
							res.Add(elem);
					}
					return res;
				}
			}

			string IRibbonAccessibleElement.DefaultAction
			{
				get
				{
					return string.Empty;
				}
			}

			void IRibbonAccessibleElement.DoDefaultAction()
			{}

			void IRibbonAccessibleElement.Focus()
			{}
			#endregion

			#region Private fields
			private ElementAccessibleObject _accObject;
			private XRibbonTab _xTab;
			#endregion
		}
		#endregion

		#region Private Fields
		private ImageElement _arrowNext;
		private ImageElement _arrowPrev;
		private RowPanel _panel;
		#endregion
	}
}
