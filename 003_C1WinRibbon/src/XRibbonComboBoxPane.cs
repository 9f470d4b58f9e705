/*
 * Builds the drop-down pane of a ribbon combo box: a scrollable item list, a separator with a
 * panel of extra menu items, and an optional resize grip at the top or bottom. ApplyStyleSet
 * decides which parts are visible and styles the scroll bar, whose per-state brushes come from
 * UpdateStyle. ComboGripPanel performs the drag. Mouse down snapshots the popup form, host view
 * and scroll panel sizes. Each move resizes all three by the vertical offset, clamped to
 * MinHeight. Mouse up or lost capture ends the drag and restores the form's cut corners.
 */
using System.Collections.Generic;
using C1.Framework;

namespace C1.Win.Ribbon
{
	internal class XRibbonComboBoxPane : XRibbonDropDownPane
	{
		private XRibbonComboBox _comboBox;
		private ValueElement _scrollUpArrow, _scrollDownArrow;
		private ScrollBarPanel _scrollBarPanel;
		private ColumnPanel _itemPanel; 
		private RowPanel _panelSeparator;
		private ColumnPanel _menuItemPanel;

		// resize grip
		private ComboGripPanel _gripPanel;
		private RowPanel _gripHandle;

		private long _forbidMouseEnterTime;
		private int _minHeight;
		/// <summary>
		/// Only stored and exposed here; the grip drag clamps against MinHeight alone.
		/// </summary>
		private int _maxHeight;
		/// <summary>
		/// Set from outside. The next Layout clears it and, after base layout has run, asks the
		/// combo box to update its selected item once.
		/// </summary>
		private bool _firstLayout;
		private bool _gripOnTop = false;

		

		internal XRibbonComboBoxPane(XRibbonComboBox comboBox) : base(comboBox)
		{
			_comboBox = comboBox;
			_scrollBarPanel = new ScrollBarPanel();
			_scrollUpArrow = new ValueElement();
			_scrollDownArrow = new ValueElement();
			_itemPanel = new ComboBoxItemPanel(comboBox);
			_panelSeparator = new RowPanel();
			_menuItemPanel = new ColumnPanel();

			_gripPanel = new ComboGripPanel(this);
			_gripHandle = new RowPanel();

			// Only the item panel is scroll content, so the items scroll while the separator,
			// extra items and grip stay outside the scrolled area.
			_scrollBarPanel.ContentElement = _itemPanel;

			this.Children.Add(_scrollBarPanel);
			this.Children.Add(_panelSeparator);
			this.Children.Add(_menuItemPanel);
			this.Children.Add(_gripPanel);
			_gripPanel.Children.Add(_gripHandle);

			// The arrow glyph elements live inside the scroll bar's line buttons; Layout copies
			// the button sizes onto them.
			ScrollBarElement scrollBar = _scrollBarPanel.ScrollBarVertical;
			scrollBar.LineUpButton.Children.Add(_scrollUpArrow);
			scrollBar.LineDownButton.Children.Add(_scrollDownArrow);
		}


		// measurements
		internal int MinHeight
		{
			get { return _minHeight; }
			set { _minHeight = value; }
		}

		internal int MaxHeight
		{
			get { return _maxHeight; }
			set { _maxHeight = value; }
		}

		// elements
		internal ElementList Items
		{
			get { return _itemPanel.Children; }
		}

		internal ElementList MenuItems
		{
			get { return _menuItemPanel.Children; }
		}

		internal ScrollBarPanel ScrollBarPanel
		{
			get { return _scrollBarPanel; }
		}

		internal ScrollablePanel ScrollablePanel
		{
			get { return _scrollBarPanel.ScrollablePanel; }
		}

		internal ColumnPanel ItemPanel
		{
			get { return _itemPanel; }
		}

		internal RowPanel PanelSeparator
		{
			get { return _panelSeparator; }
		}

		internal ColumnPanel ExtraItemPanel
		{
			get { return _menuItemPanel; }
		}

		internal RowPanel GripPanel
		{
			get { return _gripPanel; }
		}

		internal bool GripOnTop
		{
			get { return _gripOnTop; }
			set
			{
				// A real change rebuilds the child list with the grip first or last and then
				// reapplies the theme; ApplyStyleSet picks the top or bottom grip style from
				// _gripOnTop. Setting the same value does nothing.
				if (_gripOnTop != value)
				{
					this.Children.Clear();
					_gripOnTop = value;
					if (value)
					{
						// true
						this.Children.Add(_gripPanel);
						this.Children.Add(_scrollBarPanel);
						this.Children.Add(_panelSeparator);
						this.Children.Add(_menuItemPanel);
					}
					else
					{
						// false
						this.Children.Add(_scrollBarPanel);
						this.Children.Add(_panelSeparator);
						this.Children.Add(_menuItemPanel);
						this.Children.Add(_gripPanel);
					}
					this.ReapplyTheme();
				}
			}
		}

		internal long ForbidMouseEnterTime
		{
			get { return _forbidMouseEnterTime; }
			set { _forbidMouseEnterTime = value; }
		}
		
		internal bool FirstLayout {
			get { return _firstLayout; }
			set { _firstLayout = value; }
		}

		/// <summary>
		/// The item panel goes in as a single list element whose own items ComboBoxItemPanel
		/// exposes, followed by the accessible extra menu items.
		/// </summary>
		internal override System.Collections.ArrayList GetAccChildren()
		{
			// _itemPanel
			System.Collections.ArrayList childs = new System.Collections.ArrayList();
			childs.Add(_itemPanel);
			RibbonUtil.EnumAccItems(childs, this.GetElements(ItemListType.ExtraItems));
				
			return childs;
		}


		/// <summary>
		/// Items maps to the scrollable list and ExtraItems to the menu item panel; any other list
		/// type returns null.
		/// </summary>
		internal override ElementList GetElements(ItemListType listType)
		{
			switch (listType)
			{
				case ItemListType.Items:
					return this.Items;
				case ItemListType.ExtraItems:
					return this.MenuItems;
				default:
					return null;
			}
		}

		protected override bool UpdateStyle(DynamicStyle ds, Element te)
		{
			RibbonStyle ss = ((XStyleSet)ds.Owner).RibbonStyle;
			switch (ds.Name)
			{
				case "ScrollArrow":
					// Disabled arrows get no back image. The glyph is chosen by comparing the
					// element with the up arrow, so every other element gets the down glyph.
					if (te.IsEnabled)
						ds.BackImage = ss.GlyphSet.GetColored(
							te == _scrollUpArrow ? StyleGlyph.PopupScrollUpEnabled : StyleGlyph.PopupScrollDownEnabled,
							ss.ColorSet[StyleColor.ScrollBarArrow],
							ds.RightToLeft);
					return true;
				case "ScrollBarButton":
					// Pressed takes precedence over hot, and hot over normal, for both the back
					// brush and the matching border color. For a disabled button nothing is set,
					// but true is still returned.
					if (te.IsEnabled)
					{
						ds.Border = Util.ThickScale(1);
						StyleColor cr;
						if (te.IsPressed)
						{
							cr = StyleColor.ScrollBarButtonPressedBorder;
							ds.BackBrushProvider = ss.BrushSet.GetBrushProvider(StyleBrush.ScrollBarButtonPressed);
						}
						else
						{
							if (te.IsHot)
							{
								cr = StyleColor.ScrollBarButtonHotBorder;
								ds.BackBrushProvider = ss.BrushSet.GetBrushProvider(StyleBrush.ScrollBarButtonHot);
							}
							else
							{
								cr = StyleColor.ScrollBarButtonBorder;
								ds.BackBrushProvider = ss.BrushSet.GetBrushProvider(StyleBrush.ScrollBarButton);
							}
						}
						ds.BorderBrush = ss.ColorSet.GetBrush(cr);
					}
					return true;
				case "ScrollBarThumb":
					// Same pressed, hot, normal precedence as the buttons, using thumb brushes and
					// borders.
					if (te.IsEnabled)
					{
						ds.Border = Util.ThickScale(1);
						StyleColor cr;
						if (te.IsPressed)
						{
							cr = StyleColor.ScrollBarThumbPressedBorder;
							ds.BackBrushProvider = ss.BrushSet.GetBrushProvider(StyleBrush.ScrollBarThumbPressed);
						}
						else
						{
							if (te.IsHot)
							{
								cr = StyleColor.ScrollBarThumbHotBorder;
								ds.BackBrushProvider = ss.BrushSet.GetBrushProvider(StyleBrush.ScrollBarThumbHot);
							}
							else
							{
								cr = StyleColor.ScrollBarThumbBorder;
								ds.BackBrushProvider = ss.BrushSet.GetBrushProvider(StyleBrush.ScrollBarThumb);
							}
						}
						ds.BorderBrush = ss.ColorSet.GetBrush(cr);
					}
					return true;
				case "ScrollBarPage":
					// The track brush follows the thumb's enabled state rather than the page
					// button's own.
					if (_scrollBarPanel.ScrollBarVertical.Thumb.IsEnabled)
						ds.BackBrushProvider = ss.BrushSet.GetBrushProvider(StyleBrush.ScrollBarTrack);
					return true;
				case "ComboGripHandle":
					ds.BackImage = ss.GlyphSet.GetColored(StyleGlyph.PopupResizeGripper,
						ss.ColorSet[StyleColor.MenuResizeGripper], ds.RightToLeft);
					return true;
			}
			return false;
		}

		internal override void ApplyStyleSet(XStyleSet xss)
		{
			RibbonStyle ss = xss.RibbonStyle;

			this.Style = xss[XDropDownStyles.Panel];
			_scrollBarPanel.Style = xss[XDropDownStyles.Panel];

			// apply style to scroll bar
			ScrollBarElement e = _scrollBarPanel.ScrollBarVertical;
			// The thumb's image is cleared so that only the style's brushes draw it.
			e.ProportionalThumb = true;
			e.Style = xss[XDropDownStyles.ScrollBar];
			_scrollUpArrow.Style = xss[XDropDownStyles.ScrollArrow];
			_scrollDownArrow.Style = xss[XDropDownStyles.ScrollArrow];
			e.LineUpButton.Style = xss[XDropDownStyles.ScrollBarButton];
			e.LineDownButton.Style = xss[XDropDownStyles.ScrollBarButton];
			e.PageUpButton.Style = xss[XDropDownStyles.ScrollBarPage];
			e.PageDownButton.Style = xss[XDropDownStyles.ScrollBarPage];
			e.Thumb.Style = xss[XDropDownStyles.ScrollBarThumb];
			e.Thumb.Image = null;

			// item panel
			_itemPanel.Style = xss[XDropDownStyles.Panel];
			foreach (Element ele in this.Items)
			{
				XRibbonElement xe = ele as XRibbonElement;
				if (xe != null)
					xe.ApplyStyleSet(xss);
			}

			// extra item panel
			if (!_menuItemPanel.HasChildren)
			{
				_menuItemPanel.Visible = false;
				_panelSeparator.Visible = false;
			}
			else
			{
				_menuItemPanel.Style = xss[XDropDownStyles.Panel];
				_menuItemPanel.Visible = true;
				_panelSeparator.Style = xss[XDropDownStyles.PanelSeparator];
				_panelSeparator.Height = 3;
				_panelSeparator.Visible = true;
				foreach (Element ele in this.MenuItems)
				{
					XRibbonElement xe = ele as XRibbonElement;
					if (xe != null)
						xe.ApplyStyleSet(xss);
				}
			}


			// grip panel
			if (!_comboBox.GripHandleVisible)
			{
				_gripPanel.Visible = false;
			}
			else
			{
				_gripPanel.Style = _gripOnTop ?
					xss[XDropDownStyles.ComboGripTopPanel] : xss[XDropDownStyles.ComboGripPanel];
				_gripPanel.Height = ss.ConstSet[StyleConst.GripPanelHeight];
				_gripHandle.Style = xss[XDropDownStyles.ComboGripHandle];
				_gripHandle.Size = ss.GlyphSet.GetSize(StyleGlyph.PopupResizeGripper);
				_gripPanel.Visible = true;
			}
		}

		public override void Layout(System.Drawing.Graphics g)
		{
			// Base layout runs first so the scroll bar buttons already have their final sizes when
			// the arrow glyphs copy them.
			base.Layout(g);
			if (_firstLayout) {
				_firstLayout=false;
				_comboBox.UpdateSelectedItem(false);
			}
			ScrollBarElement e = _scrollBarPanel.ScrollBarVertical;
			_scrollUpArrow.Size = e.LineUpButton.Size;
			_scrollDownArrow.Size = e.LineDownButton.Size;
		}


		// custom panel class
		class ComboBoxItemPanel : ColumnPanel, IRibbonAccessibleElement
		{
			private XRibbonComboBox _comboBox;
			private System.Windows.Forms.AccessibleObject _accObject;

			internal ComboBoxItemPanel(XRibbonComboBox comboBox)
			{
				_comboBox = comboBox;
			}

			#region IRibbonAccessibleElement Members

			Element IRibbonAccessibleElement.Element
			{
				get { return this; }
			}

			System.Windows.Forms.AccessibleObject IRibbonAccessibleElement.AccessibleObject
			{
				get
				{
					if (_accObject == null)
						_accObject = new ElementAccessibleObject(this);
					return _accObject;
				}
			}

			System.Windows.Forms.AccessibleRole IRibbonAccessibleElement.Role
			{
				get { return System.Windows.Forms.AccessibleRole.List; }
			}

			string IRibbonAccessibleElement.Name
			{
				get { return ((IRibbonAccessibleElement)_comboBox).Name; }
			}

			string IRibbonAccessibleElement.Value
			{
				get { return string.Empty; }
				set { }
			}

			System.Windows.Forms.AccessibleStates IRibbonAccessibleElement.State
			{
				get { return System.Windows.Forms.AccessibleStates.None; }
			}

			System.Collections.ArrayList IRibbonAccessibleElement.Children
			{
				get
				{
					System.Collections.ArrayList childs = new System.Collections.ArrayList();
					RibbonUtil.EnumAccItems(childs, this.Children);
					return childs;
				}
			}

			string IRibbonAccessibleElement.DefaultAction
			{
				get { return string.Empty; }
			}

			void IRibbonAccessibleElement.DoDefaultAction()
			{
			}

			void IRibbonAccessibleElement.Focus()
			{

			}

			#endregion
		}
	}

class ComboGripPanel : RowPanel
	{
		private XRibbonComboBoxPane _pane;
		/// <summary>
		/// _pt is the screen point of the mouse down, and the form top and three heights are
		/// snapshots taken then. Each move is computed from the start of the drag rather than
		/// accumulated.
		/// </summary>
		private System.Drawing.Point _pt;
		private int _form_top, _form_h, _xView_h, _pane_h;
		private bool _resizeMode;

		internal ComboGripPanel(XRibbonComboBoxPane pane)
		{
			_pane = pane;
			this.HitTestable = true;
		}

		public override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				BasePopupForm form = _pane.OwnerDropDown.PopupForm;
				XView xv = _pane.HostControl as XView;
				// A drag starts only when both the popup form and an XView host exist; otherwise
				// _resizeMode stays false and moves are ignored.
				if (form != null && xv != null)
				{
					// clear the cut off corners..
					form.Region = null;
					_pt = xv.PointToScreen(e.Location);
					_form_top = form.Top;
					_form_h = form.Height;
					_xView_h = xv.Height;
					_pane_h = _pane.ScrollBarPanel.Height;
					form.InternalResizing = true;
					_resizeMode = true;
				}
			}
		}

		public override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				BasePopupForm form = _pane.OwnerDropDown.PopupForm;
				if (form != null)
				{
					form.InternalResizing = false;
					form.CutOffCorners();
				}
				_resizeMode = false;
			}
		}

		public override void OnMouseLostCapture(System.Windows.Forms.MouseEventArgs e)
		{
			// Routes to OnMouseUp, which ends the drag only when e.Button is Left.
			this.OnMouseUp(e);
		}

		public override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (_resizeMode)
			{
				BasePopupForm form = _pane.OwnerDropDown.PopupForm;
				XView xv = _pane.HostControl as XView;
				if (form != null && xv != null)
				{
					System.Drawing.Point sp = xv.PointToScreen(e.Location);
					int offset = sp.Y - _pt.Y;
					// Grip on top keeps the bottom edge fixed. Dragging up gives a negative
					// offset, which raises the form's top and grows each height by the same
					// amount. Example: view height 200, MinHeight 80, drag down 150. Then 200 -
					// 150 = 50 < 80, so offset becomes 120 and the view ends at 80.
					if (_pane.GripOnTop)
					{
						if (_xView_h - offset < _pane.MinHeight)
							offset = _xView_h - _pane.MinHeight;
						form.SetBounds(0, _form_top + offset, 0, _form_h - offset,
							System.Windows.Forms.BoundsSpecified.Y | System.Windows.Forms.BoundsSpecified.Height);
						xv.Height = _xView_h - offset;
						_pane.ScrollBarPanel.Height = _pane_h - offset;
					}
					else
					{
						// Grip at the bottom keeps the top edge fixed. Example: view height 200,
						// MinHeight 80, drag up 150 gives offset -150. Then 200 - 150 = 50 < 80,
						// so offset becomes -120 and the view shrinks to 80.
						if (_xView_h + offset < _pane.MinHeight)
							offset = _pane.MinHeight - _xView_h;
						form.Height = _form_h + offset;
						xv.Height = _xView_h + offset;
						_pane.ScrollBarPanel.Height = _pane_h + offset;
					}
				}
			}
		}
	}
}
