/*
 * Builds and styles the drop-down pane of a ribbon application menu. It has a header row holding a
 * copy of the application button, a middle area with left and right panes framed by 1-unit
 * borders, and a bottom row for extra items. The constructor only assembles the element tree.
 * ApplyStyleSet must then assign styles, sizes and visibility, while UpdateStyle fills in the
 * theme colors for the pane's named dynamic styles. GetElements and GetAccChildren expose the
 * three panes by item list type.
 */
using System;
using C1.Framework;

namespace C1.Win.Ribbon
{
	internal class XRibbonAppMenuPane : XRibbonDropDownPane
	{
		private XRibbonAppMenu _appMenu;
		/// <summary>
		/// Only stored and returned here; nothing in this class uses it for layout.
		/// </summary>
		private int _dropDownWidth = 350;

		// layout
		private RowPanel _topPanel;
		private DockPanel _middlePanel;
		private RowPanel _bottomPanel;

		// header
		private ButtonElement _appButtonElement;
		private IconElementWithStates _iconElement;
		private RibbonTextElement _textElement;
		private ImageElement _arrowElement;

		// middle area
		private RowPanel _leftBorder, _rightBorder, _panelSeparator;
		private StackPanel _leftPane, _rightPane;	// left and right panes

		// bottom area
		private StackPanel _bottomPane;

		internal XRibbonAppMenuPane(XRibbonAppMenu appMenu) : base(appMenu)
		{
			_appMenu = appMenu;
			// layout
			_topPanel = new RowPanel();
			_middlePanel = new DockPanel();
			_bottomPanel = new RowPanel();
			this.Children.Add(_topPanel);
			this.Children.Add(_middlePanel);
			this.Children.Add(_bottomPanel);

			// header.
			_appButtonElement = new ButtonElement();
			_topPanel.Children.Add(_appButtonElement);

			// The header button mirrors the menu's own button with an icon, text and arrow. Text
			// and arrow start hidden. ApplyStyleSet later shows the text only when the menu's Text
			// is non-empty and keeps the arrow hidden.
			_iconElement = new IconElementWithStates(appMenu.RibbonItem);
			_textElement = new RibbonTextElement(null);
			_textElement.Visible = false;
			_arrowElement = new ImageElement();
			_arrowElement.Visible = false;
			_appButtonElement.Children.Add(_iconElement);
			_appButtonElement.Children.Add(_textElement);
			_appButtonElement.Children.Add(_arrowElement);
			_appButtonElement.Click += new System.EventHandler(this._appButtonElement_Click);

			// middle area
			_leftBorder = new RowPanel();
			_rightBorder = new RowPanel();
			_panelSeparator = new RowPanel();
			_leftPane = new XRibbonColumnPanel("Left Pane"); 
			_rightPane = new XRibbonColumnPanel("Recent Documents");
			
			// Dock order matters: left border, left pane and separator stack from the left edge in
			// that order, and the right border takes the right edge. The right pane, added last
			// with Fill, gets whatever width remains.
			_middlePanel.AddChild(_leftBorder, System.Windows.Forms.DockStyle.Left);
			_middlePanel.AddChild(_leftPane, System.Windows.Forms.DockStyle.Left);
			_middlePanel.AddChild(_panelSeparator, System.Windows.Forms.DockStyle.Left);
			_middlePanel.AddChild(_rightBorder, System.Windows.Forms.DockStyle.Right);
			_middlePanel.AddChild(_rightPane, System.Windows.Forms.DockStyle.Fill);

			// bottom area
			_bottomPane = new RowPanel();
			_bottomPanel.Children.Add(_bottomPane);
		}

		// header
		internal bool IsCompact
		{
			get { return _appMenu.Appearance == AppMenuAppearance.Compact; }
		}

		internal int DropDownWidth
		{
			get { return _dropDownWidth; }
			set { _dropDownWidth = value; }
		}

		internal ButtonElement ApplicationButtonElement
		{
			get { return _appButtonElement; }
		}

		internal StackPanel LeftPane
		{
			get { return _leftPane; }
		}

		internal StackPanel RightPane
		{
			get { return _rightPane; }
		}

		internal StackPanel BottomPane
		{
			get { return _bottomPane; }
		}

		/// <summary>
		/// The two panes are added as whole units, followed by the entries that EnumAccItems
		/// gathers from the bottom pane's children.
		/// </summary>
		internal override System.Collections.ArrayList GetAccChildren()
		{
			System.Collections.ArrayList childs = new System.Collections.ArrayList();
			childs.Add(_leftPane);
			childs.Add(_rightPane);
			RibbonUtil.EnumAccItems(childs, _bottomPane.Children);
			return childs;
		}

		/// <summary>
		/// Items maps to the left pane, RightPaneItems to the right pane and ExtraItems to the
		/// bottom pane. Any other list type returns null, so callers must check.
		/// </summary>
		internal override ElementList GetElements(ItemListType listType)
		{
			switch (listType)
			{
				case ItemListType.Items:
					return _leftPane.Children;
				case ItemListType.RightPaneItems:
					return _rightPane.Children;
				case ItemListType.ExtraItems:
					return _bottomPane.Children;
				default:
					return null;
			}
		}

		protected override bool UpdateStyle(DynamicStyle ds, Element te)
		{
			RibbonStyle ss = ((XStyleSet)ds.Owner).RibbonStyle;
			switch (ds.Name)
			{
				case "AppMenuTopArea":
					C1Ribbon rb = (C1Ribbon)((XStyleSet)ds.Owner).RibbonControl;
					// With the tab header row hidden on a ribbon form, the second thickness value
					// is 0 instead of 1, dropping that one border edge; the other values are the
					// same in both branches.
					if (rb.HideTabHeaderRow && rb.RibbonForm != null)
						ds.Border = Util.ThickScale(0, 0, 1, 1);
					else
						ds.Border = Util.ThickScale(0, 1, 1, 1);
					ds.BorderBrush = ss.ColorSet.GetBrush(StyleColor.DropDownBorder);
					return true;
				case "AppPaneButton":
					ds.BackBrushProvider = ss.BrushSet.GetBrushProvider(StyleBrush.AppButtonPressed);
					return true;
				// The header text and image take the pressed application button text color,
				// matching the pressed brush that AppPaneButton uses.
				case "AppButtonHotText":
				case "AppButtonText":
				case "AppButtonImage":
					ds.ForeColor = ss.ColorSet[StyleColor.AppButtonPressedText];
					return true;
			}
			return false;
		}

		internal override void ApplyStyleSet(XStyleSet xss)
		{
			RibbonStyle ss = xss.RibbonStyle;
			this.Style = xss[XAppMenuStyles.AppMenu];

			// middle panel
			_middlePanel.Style = xss[XAppMenuStyles.AppMenuMiddleArea];

			// left pane
			_leftPane.Style = xss[XAppMenuStyles.AppMenuLeftRightPane];
			foreach (Element e in _leftPane.Children)
			{
				XRibbonElement xe = e as XRibbonElement;
				if (xe != null)
					xe.ApplyStyleSet(xss);
			}

			// right pane
			_rightPane.Style = xss[XAppMenuStyles.AppMenuLeftRightPane];
			// The right pane restyles XRibbonListItem children, whereas the left and bottom panes
			// restyle XRibbonElement children; other element types are skipped.
			foreach (Element e in _rightPane.Children)
			{
				XRibbonListItem xe = e as XRibbonListItem;
				if (xe != null)
					xe.ApplyStyleSet(xss);
			}

			// bottom pane
			_bottomPanel.Style = xss[XAppMenuStyles.AppMenuBottomArea];
			_bottomPane.Style = xss[XAppMenuStyles.AppMenuBottomPane];
			foreach (Element e in _bottomPane.Children)
			{
				XRibbonElement xe = e as XRibbonElement;
				if (xe != null)
					xe.ApplyStyleSet(xss);
			}

			// top pane
			_topPanel.Style = xss[XAppMenuStyles.AppMenuTopArea];
			// Compact appearance replaces the menu height with a thin strip of 5 scaled units and
			// hides the header button. The else branch makes the children visible again when the
			// appearance switches back.
			_topPanel.Height = _appMenu.Height;
			if (this.IsCompact)
			{
				_topPanel.Height = Util.Scale(5);
				foreach (Element e in _topPanel.Children)
				{
					e.Visible = false;
				}
			}
			else
			{
				foreach (Element e in _topPanel.Children)
				{
					e.Visible = true;
				}
			}

			// A color with alpha 0, either the Transparent default or a transparent palette entry,
			// leaves the icon's ForeColor untouched.
			System.Drawing.Color glyphColor = System.Drawing.Color.Transparent;
			if (ss != null)
				glyphColor = ss.GetPaletteColor(StyleImagePalette.RibbonItem);
			if (glyphColor.A != 0)
				_iconElement.Style.ForeColor = glyphColor;
			_iconElement.ShowAsMonochrome = ShowAsMonochrome.OnMatchedControlColor;

			IconSet imgset = _appMenu.GetIconSet();
			_iconElement.AllowImageScaling = _appMenu.AllowImageScaling;
			// Without an icon set the icon keeps its previous size. With one, the set is
			// registered for the Normal state and the icon is sized to 16 scaled units square.
			if (imgset != null)
			{
				_iconElement.AddVisualStateGroup(IconVisualState.Normal, imgset);
				int d = Util.Scale(16);
				_iconElement.ChangeSize(new System.Drawing.Size(d, d));
			}
			_iconElement.Visible = _appMenu.HasImage;
			_iconElement.Style = xss[XAppMenuStyles.AppButtonImage];
			_textElement.Text = _appMenu.Text;
			_textElement.Visible = (_appMenu.Text.Length > 0);
			_textElement.Height = -1;
			// The style is cloned before its font is swapped for the tab hot-text font, so the
			// shared AppButtonHotText style is not changed. The width is the measured text size
			// enlarged by Style.Inflate.
			_textElement.Style = xss[XAppMenuStyles.AppButtonHotText].Clone();
			_textElement.Style.Font = xss[XRibbonStyles.TabHotText].Font;
			var sz = System.Windows.Forms.TextRenderer.MeasureText(_textElement.Text, _textElement.Style.Font);
			sz = _textElement.Style.Inflate(sz);
			_textElement.Width = sz.Width;

			// hide arrow
			_arrowElement.Visible = false;

			// apply to button
			_appButtonElement.Style = xss[XAppMenuStyles.AppPaneButton];
			_appButtonElement.Height = _appMenu.Height;
			_appButtonElement.Width = -1;
			_panelSeparator.Width = 1;
			_panelSeparator.Style = xss[XAppMenuStyles.AppMenuVerticalBorder];
			_leftBorder.Width = 1;
			_leftBorder.Style = xss[XAppMenuStyles.AppMenuVerticalBorder];
			_rightBorder.Width = 1;
			_rightBorder.Style = xss[XAppMenuStyles.AppMenuVerticalBorder];
		}


		/// <summary>
		/// Clicking the header button closes the drop-down first, then lets the menu check for a
		/// double click.
		/// </summary>
		void _appButtonElement_Click(object sender, System.EventArgs e)
		{
			_appMenu.IsDroppedDown = false;
			_appMenu.TestForDoubleClick();
		}
	}
}
