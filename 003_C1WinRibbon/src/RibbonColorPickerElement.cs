/*
 * Builds and draws a grid of color swatch buttons for a ribbon color picker from a palette.
 * Populate clears the grid, takes border colors from the ribbon style or fixed defaults, and
 * places one button per palette entry in rows of ColorsPerRow, mirrored under right-to-left. In
 * small-button expanded mode it also adds five lighter or darker shades under each base color.
 * Setting Color re-checks the matching buttons and raises the owner's selection event, and
 * clicking a button goes through that same setter before raising the owner's click. Layout
 * properties only mark the owner dirty and do not rebuild the grid themselves.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using DesignStrings = C1.Win.Ribbon.Localization.DesignStrings;

namespace C1.Win.Ribbon
{
	internal class RibbonColorPickerElement : GridPanel
	{
		#region ** fields
		private Color				_color = Color.Empty;
		private int					_colorsPerRow = 5;
		private bool				_largeButtons = true;
		private bool				_expandColors = false;

		/// <summary>
		/// Shared by every swatch button and frozen in the static constructor, so one instance
		/// serves all pickers.
		/// </summary>
		internal static Style		EntryStyle;

		/// <summary>
		/// Assigned by Populate and read by each button's RenderContent, so they must be set before
		/// the buttons are drawn.
		/// </summary>
		internal Color				BorderInnerColor;
		internal Color				BorderOuterHotColor;
		internal Color				BorderOuterPressedColor;
		internal Color				BorderColor;

		/// <summary>
		/// Unscaled swatch sizes; Populate passes them through Util.Scale and adds 4 pixels when
		/// sizing rows and columns.
		/// </summary>
		const int ButtonLargeSize = 26;
		const int ButtonSmallSize = 13;		

		private RibbonColorPalette	_palette;

		private static Style		_cellStyle;

		#endregion ** fields

		#region ** ctor

		static RibbonColorPickerElement()
		{
			_cellStyle = new Style();
			_cellStyle.VerticalAlignment = Alignment.Near;
			_cellStyle.HorizontalAlignment = Alignment.Near;
			EntryStyle = new Style(_cellStyle);
			EntryStyle.Freeze(DynamicStyle.Empty);
		}

		#endregion ** ctor

		#region ** internal

		internal RibbonColorPickerElement(XRibbonColorPickerItem owner)
		{
			Owner = owner;
		}

		internal XRibbonColorPickerItem Owner { get; }

		#endregion ** internal

		#region ** properties

		public bool ToolTipColorNames { get; set; } = true;

		public Color Color
		{
			get
			{
				return _color;
			}
			set
			{
				// The cells are re-checked before the event is raised, so handlers already see the
				// new checked state.
				if (_color != value)
				{ 
					_color = value;
					UpdateCells();
					Owner.RaiseSelectedColorChanged();
				}
			}
		}

		public RibbonColorPalette Palette
		{
			get
			{
				return _palette;
			}
			set
			{
				if (_palette != value)
				{ 
					_palette = value;
					Owner.SetDirty();
				}
			}
		}

		public bool LargeButtons
		{
			get
			{
				return _largeButtons;
			}
			set
			{
				if (_largeButtons != value)
				{ 
					_largeButtons = value;
					Owner.SetDirty();
				}
			}
		}

		public int ColorsPerRow
		{
			get
			{
				return _colorsPerRow;
			}
			set
			{
				if (_colorsPerRow != value)
				{ 
					_colorsPerRow = value;
					Owner.SetDirty();
				}
			}
		}

		public bool ExpandColors
		{
			get
			{
				return _expandColors;
			}
			set
			{
				if (_expandColors != value)
				{ 
					_expandColors = value;
					Owner.SetDirty();
				}
			}
		}

		#endregion ** properties

		#region ** methods

		/// <summary>
		/// Scans in row-major order and returns the column of the first matching swatch, not a flat
		/// index, or -1 if none matches; with 5 per row, entry 7 sits at row 1, column 2 and yields
		/// 2.
		/// </summary>
		public int GetColorIndex(Color color)
		{
			int r = _rows.Count;
			int c = _cols.Count;

			for (int i = 0; i < r; i++)
			{ 
				for (int j = 0; j < c; j++)
				{
					Element ce = this[i, j].Element;
					if (ce != null && ce.HasChildren)
					{
						if (((RibbonColorButtonElement)ce.Children[0]).Color.Equals(color))
							return j;
					}
				}
			}

			return -1;
		}


		#endregion ** methods

		#region ** overrides

		protected override void OnRightToLeftChanged()
		{
			Owner.SetDirty();
		}

		#endregion ** overrides

		#region ** private

		/// <summary>
		/// Sets Checked on every swatch whose color equals the current one, so duplicate palette
		/// colors are all checked and a color not in the grid leaves every swatch unchecked.
		/// </summary>
		void UpdateCells()
		{
			int r = _rows.Count;
			int c = _cols.Count;
			Color selectedColor = _color;

			for (int i = 0; i < r; i++)
			{ 
				for (int j = 0; j < c; j++)
				{
					Element ce = this[i, j].Element;
					if (ce != null && ce.HasChildren)
					{
						RibbonColorButtonElement ccb = (RibbonColorButtonElement)ce.Children[0];
						ccb.Checked = ccb.Color.Equals(selectedColor);
					}
				}
			}
		}

		internal void Populate(RibbonStyle rs)
		{ 
			// The grid is cleared before the palette check, so a null palette leaves the picker
			// empty.
			_rows.Clear();
			_cols.Clear();

			if(_palette == null)
				return;

			// color set
			if(rs == null)
			{ 
				// Fixed fallback colors used when no ribbon style is supplied.
				BorderInnerColor = Color.FromArgb(255, 226, 148);
				BorderOuterHotColor = Color.FromArgb(242, 148, 54);
				BorderOuterPressedColor = Color.FromArgb(239, 72, 16);
				BorderColor = Color.FromArgb(197, 197, 197);
			}
			else
			{ 
				StyleColorSet cs = rs.ColorSet;
				BorderInnerColor = cs[StyleColor.ColorInnerHotBorder];
				BorderOuterHotColor = cs[StyleColor.ColorHotBorder];
				BorderOuterPressedColor = cs[StyleColor.ColorPressedBorder];
				BorderColor = cs[StyleColor.ColorBorder];
			}

			int ccc = _palette.Count;
			int cpr = _colorsPerRow;

			if (_largeButtons)
			{
				// A zero or negative row length falls back to 5 for large buttons.
				if (cpr <= 0)
					cpr = 5;

				for (int cc = 0; cc < ccc; cc++)
				{
					RibbonColorPaletteEntry ce = _palette[cc];
					
					// The tooltip joins name and description when both exist, uses the name alone
					// otherwise, and stays empty when there is no name, even if a description
					// exists.
					string toolTipText = string.Empty;
					if (!string.IsNullOrEmpty(ce.ColorName))
					{ 
						if (!string.IsNullOrEmpty(ce.Description))
							toolTipText = string.Format(DesignStrings.ColorPickerStrings.ColorWithDescription, ce.ColorName, ce.Description);
						else
							toolTipText = ce.ColorName;
					}

					RibbonColorButtonElement colorButton = 
						new RibbonColorButtonElement(this, ce.Color, toolTipText, Util.Scale(ButtonLargeSize), true, true);

					bool rtl = Owner.Rtl;
					// With cpr 5, entry 6 goes to row 1, column 1; under right-to-left the column
					// becomes 5 - 1 - 1 = 3.
					SetCell(colorButton, cc / cpr, rtl ? (cpr - 1 - cc % cpr) : (cc % cpr));
				}

				// Sizing runs after all cells are placed, because SetCell creates rows and columns
				// only as they are needed.
				foreach (GridRow r in (ArrayList)_rows)
					r.Height = Util.Scale(ButtonLargeSize) + 4;
				foreach (GridColumn c in (ArrayList)_cols)
					c.Width = Util.Scale(ButtonLargeSize) + 4;
			}
			else
			{
				// Expanded mode, or a non-positive row length, puts every base color in row 0.
				if (_expandColors || cpr <= 0)
					cpr = ccc;

				for (int cc = 0; cc < ccc; cc++)
				{
					RibbonColorPaletteEntry ce = _palette[cc];

					string toolTipText = string.Empty;
					if (!string.IsNullOrEmpty(ce.ColorName))
					{ 
						if (!string.IsNullOrEmpty(ce.Description))
							toolTipText = string.Format(DesignStrings.ColorPickerStrings.ColorWithDescription, ce.ColorName, ce.Description);
						else
							toolTipText = ce.ColorName;
					}

					RibbonColorButtonElement colorButton = 
						new RibbonColorButtonElement(this, ce.Color, toolTipText, Util.Scale(ButtonSmallSize), true, true);

					bool rtl = Owner.Rtl;
					SetCell(colorButton, cc / cpr, rtl ? (cpr - 1 - cc % cpr) : (cc % cpr));
				}

				foreach (GridRow r in (ArrayList)_rows)
					r.Height = Util.Scale(ButtonSmallSize) + 4;
				foreach (GridColumn c in (ArrayList)_cols)
					c.Width = Util.Scale(ButtonSmallSize) + 4;

				// do expanded colors calculations
				if(_expandColors)
				{ 
					for (int cc = 0; cc < ccc; cc++)
					{
						RibbonColorPaletteEntry ce = _palette[cc];
						HslColor chsl = new HslColor(ce.Color);
						bool rtl = Owner.Rtl;
						// The mirror uses ccc because cpr equals ccc here, matching the columns of
						// the base row.
						int x = rtl ? (ccc - 1 - cc) : cc;
						// The luminance band chooses the five shade amounts: positive values
						// lighten and negative ones darken. Pure black only lightens, dark colors
						// lighten strongly, mid colors get three lighter and two darker shades,
						// light colors only darken, and the top value darkens slightly.
						int lum = chsl.Luminance;
						if (lum == 0)
						{ 
							ExpCell(1, x, ce, chsl, 50);
							ExpCell(2, x, ce, chsl, 35);
							ExpCell(3, x, ce, chsl, 25);
							ExpCell(4, x, ce, chsl, 15);
							ExpCell(5, x, ce, chsl, 5);
						}
						else if (lum < 51)
						{ 
							ExpCell(1, x, ce, chsl, 90);
							ExpCell(2, x, ce, chsl, 75);
							ExpCell(3, x, ce, chsl, 50);
							ExpCell(4, x, ce, chsl, 25);
							ExpCell(5, x, ce, chsl, 10);
						}
						else if (lum < 204)
						{ 
							ExpCell(1, x, ce, chsl, 80);
							ExpCell(2, x, ce, chsl, 60);
							ExpCell(3, x, ce, chsl, 40);
							ExpCell(4, x, ce, chsl, -25);
							ExpCell(5, x, ce, chsl, -50);
						}
						else if (lum < 255)
						{ 
							ExpCell(1, x, ce, chsl, -10);
							ExpCell(2, x, ce, chsl, -25);
							ExpCell(3, x, ce, chsl, -50);
							ExpCell(4, x, ce, chsl, -75);
							ExpCell(5, x, ce, chsl, -90);
						}
						else
						{ 
							ExpCell(1, x, ce, chsl, -5);
							ExpCell(2, x, ce, chsl, -15);
							ExpCell(3, x, ce, chsl, -25);
							ExpCell(4, x, ce, chsl, -35);
							ExpCell(5, x, ce, chsl, -50);
						}
					}

					// Row 1 becomes a 3-pixel gap between the base row and the shades, and an
					// added 2-pixel row closes the grid below them.
					_rows[1].Height = 3;
					_rows[_rows.Add()].Height = 2;
				}
			}

			UpdateCells();
		}

		/// <summary>
		/// The tooltip states the amount as a positive percentage for both directions, so -25 is
		/// shown as darker by 25. Only step 1 gets a top border and only step 5 gets a bottom
		/// border, so the five shades draw as one framed column.
		/// </summary>
		void ExpCell(int step, int column, RibbonColorPaletteEntry pe, HslColor hsl, int lumIncrease)
		{
			string toolTipText = string.Empty;
			if (!string.IsNullOrEmpty(pe.ColorName))
			{ 
				if (!string.IsNullOrEmpty(pe.Description))
				{
					if (lumIncrease > 0)
						toolTipText = string.Format(DesignStrings.ColorPickerStrings.LighterColorWithDescription, 
							pe.ColorName, pe.Description, 
							lumIncrease);
					else
						toolTipText = string.Format(DesignStrings.ColorPickerStrings.DarkerColorWithDescription, 
							pe.ColorName, pe.Description, 
							-lumIncrease);
				}
				else
				{ 
					if (lumIncrease > 0)
						toolTipText = string.Format(DesignStrings.ColorPickerStrings.LighterColor, 
							pe.ColorName, 
							lumIncrease);
					else
						toolTipText = string.Format(DesignStrings.ColorPickerStrings.DarkerColor, 
							pe.ColorName, 
							-lumIncrease);
				}
			}

			RibbonColorButtonElement colorButton = new RibbonColorButtonElement(this, 
				hsl.Lighter(lumIncrease).ToColor(), toolTipText, Util.Scale(ButtonSmallSize), step == 1, step == 5);

			SetCell(colorButton, step + 1, column);
		}
		
		/// <summary>
		/// Grows the grid as needed and wraps the element in a new StackPanel, replacing any
		/// element already in that cell. UpdateCells and GetColorIndex rely on the button being
		/// that panel's first child.
		/// </summary>
		void SetCell(Element e, int row, int col)
		{
			while (row >= _rows.Count)
				_rows.Add();
			while (col >= _cols.Count)
				_cols.Add();
			StackPanel sp = new StackPanel(_cellStyle, false);
			sp.Children.Add(e);
			this[row, col].Element = sp;
		}

		#endregion ** private

		/// <summary>
		/// A swatch is a check button whose checked state marks the picker's current color. It also
		/// gives tooltips and accessibility data.
		/// </summary>
		private class RibbonColorButtonElement : CheckButtonElement, IToolTipElement, IRibbonAccessibleElement
		{
			private ElementAccessibleObject _accObject;
			private RibbonColorPickerElement _owner;
			private Color _color;
			private bool _topBorder;
			private bool _bottomBorder;

			#region ** ctor
			internal RibbonColorButtonElement(RibbonColorPickerElement owner, Color color, string toolTipText, int size,
				bool hasTopBorder, bool hasBottomBorder)
			{
				_owner = owner;
				_color = color;
				_toolTipText = toolTipText;
				_topBorder = hasTopBorder;
				_bottomBorder = hasBottomBorder;
				Style = EntryStyle;
				Size = new Size(size, size);
			}
			#endregion

			#region ** IToolTipElement implementation
			string IToolTipElement.ToolTipText
			{
				get 
				{
					// When the picker turns off color names, every swatch's tooltip is empty.
					if (!_owner.ToolTipColorNames)
						return string.Empty;
					return _toolTipText;
				}
			}
			#endregion

			#region ** public
			internal Color Color
			{
				get { return _color; }
			}
			#endregion

			#region ** IRibbonAccessibleElement implementation
			Element IRibbonAccessibleElement.Element
			{
				get { return this; }
			}

			AccessibleObject IRibbonAccessibleElement.AccessibleObject
			{
				get
				{
					// The accessible object is created on first request and reused after that.
					if (_accObject == null)
						_accObject = new ElementAccessibleObject(this);
					return _accObject;
				}
			}

			AccessibleRole IRibbonAccessibleElement.Role
			{
				get { return AccessibleRole.ListItem; }
			}

			string IRibbonAccessibleElement.Name
			{
				// The accessible name is the Color's string form, not the palette's color name.
				get { return this.Color.ToString(); }
			}

			string IRibbonAccessibleElement.Value
			{
				get
				{
					return string.Empty;
				}
				set{}
			}

			AccessibleStates IRibbonAccessibleElement.State
			{
				get 
				{
					// Selected is the only state reported, and only while the swatch is checked.
					AccessibleStates state = 0;
					if (this.Checked)
						state |= AccessibleStates.Selected;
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
				if (this.IsEnabled && this.IsVisible)
					this.PerformClick();
			}

			void IRibbonAccessibleElement.Focus()
			{
			}
			#endregion

			#region ** overrides

			public override void RenderContent(Graphics g, Rectangle r)
			{
				Brush b = new SolidBrush(_color);
				g.FillRectangle(b, r);
				b.Dispose();

				// GDI+ DrawRectangle covers Width + 1 by Height + 1 pixels, so the size is cut by
				// one to keep the outline inside the cell.
				r.Width -= 1;
				r.Height -= 1;

				if (this.IsPressed || this.IsHot)
				{ 
					// Hot or pressed swatches get an outer border in the hot or pressed color,
					// then an inner border one pixel in.
					Pen p = new Pen(this.IsPressed ? _owner.BorderOuterPressedColor : _owner.BorderOuterHotColor);
					g.DrawRectangle(p, r);
					p.Color = _owner.BorderInnerColor;
					r.Inflate(-1, -1);
					g.DrawRectangle(p, r);
					p.Dispose();
				}
				else
				{ 
					Pen p = new Pen(_owner.BorderColor);
					// In the normal state the border flags choose the outline: both draw a full
					// box, top only leaves the bottom open, bottom only leaves the top open, and
					// neither draws just the sides.
					if (_topBorder && _bottomBorder)
					{
						g.DrawRectangle(p, r);
					}
					else if (_topBorder)
					{ 
						g.DrawLines(p, new Point[]{
												new Point(r.Left, r.Bottom),
												new Point(r.Left, r.Top),
												new Point(r.Right, r.Top),
												new Point(r.Right, r.Bottom)});
					}
					else if (_bottomBorder)
					{
						g.DrawLines(p, new Point[]{
												new Point(r.Right, r.Top),
												new Point(r.Right, r.Bottom),
												new Point(r.Left, r.Bottom),
												new Point(r.Left, r.Top)});
					}
					else
					{ 
						g.DrawLine(p, new Point(r.Left, r.Bottom), new Point(r.Left, r.Top));
						g.DrawLine(p, new Point(r.Right, r.Top), new Point(r.Right, r.Bottom));
					}
					p.Dispose();
				}
			}

			protected override void OnClick()
			{
				// Setting the picker's Color first updates the checks and raises selection changed
				// only if the color differs; the click is raised every time.
				_owner.Color = _color;
				_owner.Owner.RaiseClick();
			}

			#endregion ** overrides
		}
	}
}
