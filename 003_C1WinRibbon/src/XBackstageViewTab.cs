/*
 * Shows a backstage tab as a checkable button with an icon and text, and holds a lazily built
 * WinForms panel for the tab's right-hand content. Initialize creates the button, the icon and two
 * text elements. The first ApplyStyleSet call rebuilds the button's children into a dock layout:
 * an image cell on the left, an arrow cell on the right and a text cell filling the rest.
 * Selection is the check button's CheckState, and mouse clicks reach DoClick through
 * BackstageViewTabButtonElement. Text wrapping needs a Graphics, so RewrapText only sets
 * NeedWrapText, and the next Layout or Render does the split.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon
{
	internal class XBackstageViewTab : XRibbonElement, IMnemonicElement, IKeyTipOwner, ISelectableItem
	{
		internal string KeyTip { get; set; } = string.Empty;

		internal XBackstageViewTab(IRibbonItem ribbonItem)
			: base(ribbonItem)
		{ }

		protected override void Initialize()
		{
			base.Initialize();

			// Backing store for Control and ControlHostElement; it is not added to Children here.
			_controlHostElement = new BackstageViewTabControlHostElement();
			// CreateButton returns a BackstageViewTabButtonElement, a CheckButtonElement, which is
			// what lets the cast in CheckButton succeed.
			Button = CreateButton();
			_iconElement = new IconElementWithStates(RibbonItem);
			_iconElement.Visible = true;
			_textElement = new RibbonTextElement(null);
			_text2Element = new C1.Framework.TextElement();
			// The second text element starts hidden; it receives the remainder of the text only
			// when Util.WrapText splits it.
			_text2Element.Visible = false;

			// These three children last only until SetupAppMenuItemMode clears them and re-adds
			// only the icon and the first text element.
			Button.Children.Add(_iconElement);
			Button.Children.Add(_textElement);
			Button.Children.Add(_text2Element);

			Children.Add(Button);
		}

		// method called when removed from UI
		internal override void Dispose()
		{
			if (_controlHostElement != null)
			{
				// Disposing the host element also disposes its lazily created panel, if one
				// exists.
				_controlHostElement.Dispose();
				_controlHostElement = null;
			}

			base.Dispose();
		}

		internal override bool SupportsImageProperty()
		{
			return true;
		}

		internal override bool SupportsLargeImage()
		{
			return true;
		}

		bool IMnemonicElement.HandleMnemonic()
		{
			Button.PerformClick();
			// Returning true reports the mnemonic as handled.
			return true;
		}

		#region IAccessibleTarget Members
		protected override AccessibleRole AccRole => AccessibleRole.PageTab;

		protected override string AccName
		{
			get
			{
				string name = this.Text;
				// Empty text falls back to the base accessible name; otherwise the hot-key prefix
				// is removed before the name is exposed.
				name = name.Length > 0 ? Util.RemoveHotKeyPrefix(name) : base.AccName;
				return name;
			}
		}

		protected override AccessibleStates AccState
		{
			get
			{
				AccessibleStates as1 = base.AccState;
				if (this.Selected)
					as1 |= AccessibleStates.Selected;
				return as1;
			}
		}

		protected override string AccDefaultAction
		{
			get { return "Press"; }
		}

		protected override void DoAccDefaultAction()
		{
			// A disabled tab ignores the accessibility default action; AutoHidden lets an element
			// in a popup respond even when it is not currently visible.
			if (!this.IsEnabled)
				return;

			// if this element is hosted in popup or actually visible:
			if (this.IsVisible || this.AutoHidden)
			{
				this.DoClick();
			}
		}
		#endregion

		#region ImplSelectableItem
		bool ISelectableItem.Selected
		{
			get
			{
				return this.Selected;
			}
			set
			{
				// When RibbonItem is not a BackstageViewTab the setter does nothing, so selection
				// changes only through the item.
				var abtb = RibbonItem as BackstageViewTab;
				if (abtb != null)
				{
					abtb.Selected = value;
				}
			}
		}
		
		bool ISelectableItem.HasRightContent
		{
			get
			{
				// True only while a control is hosted; a tab with no hosted control reports no
				// right-hand content.
				return this.Control != null;
			}
		}

		bool ISelectableItem.ContentContainsFocus
		{
			get
			{
				return (this.Control != null)? this.Control.ContainsFocus : false;
			}
		}

		void ISelectableItem.FocusToContent()
		{
			if (this.Control != null)
				this.Control.Focus();
		}

		public event EventHandler ItemSelected;

		void OnItemSelected()
		{
			if (ItemSelected != null)
			{
				ItemSelected(this, EventArgs.Empty);
			}
		}
		#endregion

		#region ImplIKeyTipOwner
		string IKeyTipOwner.GetKeyTip()
		{
			return GetFinalKeyTip();
		}

		Point IKeyTipOwner.GetLocation(Size size, Rectangle rc)
		{
			return GetKeyTipLocation(size, rc);
		}

		IKeyTipGenerator IKeyTipOwner.PerformAction()
		{
			Button.PerformClick();
			// Returns null, so no further key-tip generator follows this action.
			return null;
		}
		#endregion

		internal override string GetItemKeyTip()
		{
			return KeyTip;
		}

		internal override string GetItemKeyLabel()
		{
			return this.Text;
		}

		internal ControlHostElement ControlHostElement
		{
			get { return _controlHostElement; }
		}

		internal Control Control
		{
			get { return _controlHostElement.Control; }
			set { _controlHostElement.Control = value; }
		}

		internal CheckButtonElement CheckButton
		{
			get { return (CheckButtonElement)Button; }
		}

		internal bool Selected
		{
			// Only Checked counts; Unchecked and Indeterminate both read as not selected.
			get { return CheckButton.CheckState == CheckState.Checked; }
			set 
			{
				// The guard keeps ItemSelected from firing again when the value is unchanged; it
				// fires on a change to true, never on deselection.
				if (CheckButton.Checked != value)
				{
					CheckButton.Checked = value;

					if (value == true)
						OnItemSelected();
				 }
			}
		}

		internal ButtonElement Button { get; private set; }

		internal RowPanel ImageCell { get; private set; }

		internal string Text
		{
			get { return _text; }
			set
			{
				// A new text resets the overflow element and requests a rewrap, which RewrapText
				// does only in vertical layout; then UpdateControlLayout runs.
				if (_text != value)
				{
					_text = value;
					_textElement.Text = value;
					_text2Element.Text = string.Empty;

					RewrapText();
					UpdateControlLayout();
				}
			}
		}

		internal bool HasImage
		{
			get
			{
				return !_iconElement.IsDefaultImage;
			}
		}

		internal override TextImageRelation TextImageRelation
		{
			get
			{
				return _textImageRelation;
			}
			set
			{
				if (_textImageRelation != value)
				{
					_textImageRelation = value;
				}
			}
		}

		internal override bool VerticalLayout
		{
			get { return _verticalLayout; }
			set
			{
				// Only a change from true to false takes effect: the text is unwrapped and the
				// button turned horizontal. Assigning true leaves _verticalLayout as it was.
				if (VerticalLayout != value && !value)
				{
					UnwrapText();
					Button.Orientation = Orientation.Horizontal;
					_verticalLayout = value;
				}
			}
		}

		internal void SetHighlighted(bool highlight)
		{
			if (highlight)
				SetHotWithoutCheck(Button, true);
			else
			{
				// Removing the highlight also clears the pressed look; adding it leaves pressed
				// untouched.
				Button.IsPressed = false;
				SetHotWithoutCheck(Button, false);
			}
		}

		internal void RewrapText()
		{
			if (VerticalLayout == true)
				NeedWrapText = true;
		}

		internal void UnwrapText()
		{
			// A pending wrap means the text elements still hold the unsplit text, so clearing the
			// flag is enough; otherwise the full text goes back into the first element and the
			// overflow is emptied.
			if (NeedWrapText == true)
			{
				NeedWrapText = false;
			}
			else
			{
				_textElement.Text = _text;
				_text2Element.Text = string.Empty;
			}
		}

		protected void ProcessHotChanged()
		{
			// Needs ImageCell, which exists only after SetupAppMenuItemMode has run.
			ImageCell.IsHot = base.IsHot;
		}

		internal void OnPressedChanged()
		{
			ProcessPressedChanged();
		}

		protected void ProcessPressedChanged()
		{
			ImageCell.IsPressed = base.IsPressed;
		}

		internal override Image GetActualImage()
		{
			return _iconElement.GetActualImage();
		}

		private void UpdateIconElement()
		{
			// The icon shows when there is an image or when hosted in a combo box or the app menu;
			// inside a plain menu a missing image always hides it.
			_iconElement.Visible = HasImage || IsHostedInComboBox || IsHostedInAppMenu;
			if (IsHostedInMenu && !HasImage)
			{
				_iconElement.Visible = false;
			}
		}

		internal override void SwitchToSmallImage()
		{
			// 16 is scaled through Util.Scale; SwitchToLargeImage does the same with 32.
			int isz = Util.Scale(16);
			_iconElement.ChangeSize(new Size(isz, isz));
			UpdateIconElement();
		}

		internal virtual void SwitchToLargeImage()
		{
			int isz = Util.Scale(32);
			_iconElement.ChangeSize(new Size(isz, isz));
			UpdateIconElement();
		}

		protected override bool UpdateStyle(DynamicStyle ds, Element te)
		{
			RibbonStyle rs = ((XStyleSet)ds.Owner).RibbonStyle;
			StyleColorSet colorSet = rs.ColorSet;

			switch (ds.Name)
			{
				case "MenuButtonImage":
				case "MenuButtonImageFlip":
					if (IsHostedInBackstageView)
						ds.ForeColor = colorSet[StyleColor.AppMenuItemText];
					else
						ds.ForeColor = colorSet[StyleColor.DropDownText];
					return true;

				case "LargeButton":
				case "SmallButton":
				case "VerticalButton":
					// For a selected tab the order is pressed, then hot (adding a scaled 1-pixel
					// border), then toggled. An unselected tab gets a fill only when pressed or
					// hot.
					if (Selected == true)
					{
						if (IsPressed == true)
							ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Pressed);
						else if (IsHot == true)
						{
							ds.Border = Util.ThickScale(1);
							ds.BorderBrush = colorSet.GetBrush(StyleColor.HotToggledBorder);
							ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Hot);
						}
						else
							ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Toggled);
					}
					else
						if (IsPressed == true)
							ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Pressed);
						else if (IsHot == true)
							ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Hot);
					return true;

				case "MenuItem":
					// Hot outranks selected, so hovering a selected item shows the hot fill.
					if (IsHot == true)
						ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.AppMenuHotItem);
					else if (Selected == true)
						ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.AppMenuPressedItem);
					return true;

				case "MenuToggleImageCell":
					return true;

				case "BoldText":
					if (IsEnabled == false)
						ds.ForeColor = colorSet[StyleColor.DropDownDisabledText];
					else if (IsHot == true)
						ds.ForeColor = colorSet[StyleColor.DropDownHotText];
					else
						ds.ForeColor = colorSet[StyleColor.MenuBoldText];
					return true;

				case "MenuText":
				case "LabelText":
					ds.ForeColor = colorSet[IsEnabled == true ? StyleColor.MenuText : StyleColor.MenuDisabledText];
					return true;

				case "DescriptionElement":
					if (IsEnabled == false)
						ds.ForeColor = colorSet[StyleColor.DropDownDisabledText];
					else if (IsHot == true)
						ds.ForeColor = colorSet[StyleColor.DropDownHotText];
					else
						ds.ForeColor = colorSet[StyleColor.DropDownText];
					return true;

				case "CenteredText":
				case "NormalText":
					// Precedence is disabled, pressed, hot, selected, then plain text color.
					if (IsEnabled == false)
						ds.ForeColor = colorSet[StyleColor.DisabledText];
					else if (IsPressed == true)
						ds.ForeColor = colorSet[StyleColor.PressedText];
					else if (IsHot == true)
						ds.ForeColor = colorSet[StyleColor.HotText];
					else if (Selected == true)
						ds.ForeColor = colorSet[StyleColor.ToggledText];
					else
						ds.ForeColor = colorSet[StyleColor.Text];
					return true;

				case "OuterText":
				case "OuterTextWithHotKey":
					if (IsEnabled == false)
						ds.ForeColor = colorSet[StyleColor.StatusBarDisabledText];
					else if (this.IsPressed == true || Selected == true)
						ds.ForeColor = colorSet[StyleColor.StatusBarPressedText];
					else if (IsHot == true)
						ds.ForeColor = colorSet[StyleColor.StatusBarHotText];
					else
						ds.ForeColor = colorSet[StyleColor.StatusBarText];
					return true;
			}

			return false;
		}

		internal virtual void UpdateImages(RibbonStyle rs, StyleImagePalette pal = StyleImagePalette.RibbonItem)
		{
			// Transparent is the fallback when rs is null; an alpha of 0 leaves the icon's fore
			// color unchanged.
			Color actualMonochromeColor = Color.Transparent;
			if (rs != null)
				actualMonochromeColor = rs.GetPaletteColor(pal);
			if (actualMonochromeColor.A != 0)
				_iconElement.Style.ForeColor = actualMonochromeColor;
			_iconElement.ShowAsMonochrome = ShowAsMonochrome.OnMatchedControlColor;

			// With no icon set, no visual state group is added and icon visibility is not
			// recomputed.
			IconSet icons = GetIconSet();
			if (icons != null)
			{
				_iconElement.AddVisualStateGroup(IconVisualState.Normal, icons);
				UpdateIconElement();
			}

			_iconElement.AllowImageScaling = AllowImageScaling;
		}

		internal override void ApplyStyleSet(XStyleSet xss)
		{
			RibbonStyle rs = xss.RibbonStyle;

			Button.IsPressed = false; // just in case (the same apply to ribbon tab)

			// Content container style:
			this.Style = xss[XCommonStyles.SpreadContents];

			// SetupAppMenuItemMode sets IsAppMenuItem, so the layout is rebuilt only on the first
			// ApplyStyleSet; later calls restyle the existing cells.
			if (!this.IsAppMenuItem)
			{
				SetupAppMenuItemMode();
			}
			UpdateImages(rs, StyleImagePalette.DropDown);
			_iconElement.SetFlags(ElementFlags.Visual, true, false);
			_iconElement.SetFlags(ElementFlags.State, true, false);

			// Item style:
			Button.Style = xss[XMenuStyles.MenuItem];

			// Image cell, image:
			_dockPanel.Style = xss[XCommonStyles.SpreadContents];

			ImageCell.Style = xss[XMenuStyles.MenuToggleImageCell];
			int isz = Util.Scale(32);
			// The image cell's size is the scaled 32-pixel square inflated by the cell style's own
			// insets.
			ImageCell.Size = ImageCell.Style.Inflate(isz, isz);
			_iconElement.Style = xss[(this.FlipImageRtl ? XMenuStyles.MenuButtonImageFlip : XMenuStyles.MenuButtonImage)];
			_iconElement.Size = _iconElement.Style.Inflate(isz, isz);

			// Label cell, text:
			_textCell.Style = xss[XMenuStyles.MenuLabelCell];
			_textElement.Style = xss[XMenuStyles.LabelText];
			// The text height is the style set's font height plus the label style's vertical
			// insets.
			_textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);

			// Submenu arrow cell:
			_arrowCell.Style = xss[XMenuStyles.SubmenuArrowCell];
			_arrowCell.Size = _arrowCell.Style.Inflate(rs.GlyphSet.GetSize(StyleGlyph.SubmenuArrow));
		}

		public override void Layout(Graphics g)
		{
			// Whichever of Layout or Render runs first does the pending wrap, and clearing the
			// flag keeps it from running twice.
			if (NeedWrapText == true)
			{
				NeedWrapText = false;
				Util.WrapText(g, _text, _textElement, _text2Element);
			}

			base.Layout(g);
		}

		public override void Render(Graphics g, Rectangle r)
		{
			if (NeedWrapText == true)
			{
				NeedWrapText = false;
				Util.WrapText(g, _text, _textElement, _text2Element);
			}

			base.Render(g, r);
		}

		internal override Rectangle GetTextRect(XView xView)
		{
			// A hidden text element yields an empty rectangle rather than its bounds.
			if (_textElement.Visible == false)
				return Rectangle.Empty;
			return xView.GetBounds(_textElement);
		}

		internal override void DoClick()
		{
			var cont = RibbonItem as BackstageViewTab;
			// Without a BackstageViewTab item a click toggles selection; with one, a click can
			// only select, never deselect.
			if (cont == null)
			{
				Selected = !Selected;
			}
			else
			{
				if (cont.Selected == false)
				{
					cont.Selected = true;
				}
			}
		}

		internal override void OnHotChanged()
		{
			ProcessHotChanged();
			base.OnHotChanged();
		}

		internal void OnCheckedChanged()
		{
			// A check change only repaints; the selected styling is chosen later in UpdateStyle.
			Invalidate();
		}

		internal BackstageViewTab AppMenuTab
		{
			// The cast throws InvalidCastException if RibbonItem is not a BackstageViewTab.
			get { return (BackstageViewTab)this.RibbonItem; }
		}

		private void ClearOldLayout()
		{
			// Clears the button's current children, including those added in Initialize, before
			// the new cells are attached.
			Button.Children.Clear();
			if (_dockPanel != null)
			{
				_dockPanel.Children.Clear();
			}
			if (ImageCell != null)
			{
				ImageCell.Children.Clear();
			}
			if (_textCell != null)
			{
				_textCell.Children.Clear();
			}

			// All mode flags are reset so that the caller sets exactly the one it needs.
			IsStatusBarItem = false;
			IsAppMenuItem = false;
			IsAppSubMenuItem = false;
			IsMenuItem = false;
		}

		protected void SetupAppMenuItemMode()
		{
			ClearOldLayout();

			_dockPanel = new DockPanel();
			ImageCell = new RowPanel();
			_textCell = new RowPanel();
			_arrowCell = new RowPanel();

			Button.Children.Add(_dockPanel);
			// Image cell docks left, arrow cell right, and the text cell fills what remains; the
			// arrow cell gets no content here and is sized in ApplyStyleSet.
			_dockPanel.AddChild(ImageCell, DockStyle.Left);
			_dockPanel.AddChild(_arrowCell, DockStyle.Right);
			_dockPanel.AddChild(_textCell, DockStyle.Fill);

			ImageCell.Children.Add(_iconElement);
			_textCell.Children.Add(_textElement);

			IsAppMenuItem = true;
			// New image cell starts with the tab's current pressed state so it renders
			// consistently.
			ImageCell.IsPressed = IsPressed;
		}

		private ButtonElement CreateButton()
		{
			return new BackstageViewTabButtonElement();
		}

		private BackstageViewTabControlHostElement _controlHostElement;

		private RowPanel _textCell;
		private RowPanel _arrowCell;
		private DockPanel _dockPanel;

		private IconElementWithStates _iconElement;
		private RibbonTextElement _textElement;
		private C1.Framework.TextElement _text2Element;

		private TextImageRelation _textImageRelation;
		private bool _verticalLayout;
		private string _lastDescription = string.Empty;
		string _text = string.Empty;
	}

	internal class BackstageViewTabButtonElement : CheckButtonElement
	{
		/// <summary>
		/// Set by a left press that began on this enabled, hot button; cleared by a left release or
		/// by lost capture.
		/// </summary>
		private bool _mouseDownOccured = false;

		protected override void OnClick()
		{
			((XBackstageViewTab)Parent).DoClick();
		}

		protected override void OnCheckedChanged()
		{
			((XBackstageViewTab)Parent).OnCheckedChanged();
		}

		public override void OnMouseLeaveHover(System.EventArgs e)
		{
			// Leaving drops the pressed look but keeps _mouseDownOccured, so OnMouseMove can
			// restore it if the pointer returns while the button is held.
			IsPressed = false;
		}

		public override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
		{
			base.OnMouseMove(e);

			// check if mouse is still pressed and we are still mouse hot over this item:
			if (_mouseDownOccured)
			{
				// While a press is held, hot and pressed both follow whether the pointer is over
				// the element.
				var hotNewValue = RibbonUtil.IsElementHot(this);
				IsHot = IsPressed = hotNewValue;
			}
		}

		protected override void OnStateChanged(ElementFlags oldFlags)
		{
			base.OnStateChanged(oldFlags); // needed for highlighting the element!

			XBackstageViewTab xItem = (XBackstageViewTab)Parent;

			// XOR against the old flags detects a change in pressed state, which is mirrored onto
			// the parent tab so its styles follow the button.
			if (IsPressed ^ ((oldFlags & ElementFlags.Pressed) == ElementFlags.Pressed))
			{
				xItem.IsPressed = IsPressed;
				xItem.OnPressedChanged();
			}

			if (IsHot ^ ((oldFlags & ElementFlags.Hot) == ElementFlags.Hot))
			{
				xItem.IsHot = IsHot;
				xItem.OnHotChanged();

				if (IsHot)
				{
					// Becoming hot clears hot on every XRibbonButton sibling in the same parent,
					// leaving one highlighted item.
					Element panel = xItem.Parent;
					foreach (Element e in panel.Children)
					{
						if (e is XRibbonButton)
						{
							if (e != xItem)
							{
								((XRibbonButton)e).Button.IsHot = false;
							}
						}
					}
				}
			}
		}

		public override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
		{
			XBackstageViewTab parent = (XBackstageViewTab)Parent;
			// A left press counts only on an enabled, hot button; right-click preparation runs
			// regardless.
			if (IsEnabled && IsHot)
			{
				if (e.Button == MouseButtons.Left)
				{
					parent.CheckFocus();
					_mouseDownOccured = true;
				}
				base.OnMouseDown(e);
			}
			if (e.Button == MouseButtons.Right)
			{
				parent.PrepareRightClick(e);
			}
		}

		public override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
		{
			if (!IsEnabled)
			{
				// On a disabled button the release marks the nearest enabled ancestor hot instead.
				var p = RibbonUtil.FindEnabledParent(this);
				if (p != null)
					p.IsHot = true;
			}
			else
			{
				// A click needs the press to have started here and the pointer still over the
				// element on release; otherwise the button is just unpressed.
				if (IsHot && e.Button == MouseButtons.Left && _mouseDownOccured)
				{
					if (RibbonUtil.IsElementHot(this))
					{
						OnClick();
					}
					IsPressed = false;
				}
			}
			if (e.Button == MouseButtons.Left)
			{
				_mouseDownOccured = false;
			}
			else if (e.Button == MouseButtons.Right)
			{
				((XRibbonElement)Parent).PerformRightClick(e);
			}
		}

		public override void OnMouseLostCapture(MouseEventArgs e)
		{
			// Lost capture ends a press in progress without clicking.
			if (_mouseDownOccured)
			{
				IsPressed = false;
				_mouseDownOccured = false;
			}
		}
	}

	internal class BackstageViewTabControlHostElement : ControlHostElement, IDisposable
	{
		private Control _hostPanel;

		public BackstageViewTabControlHostElement()
		{
			// A private Style instance, so the color writes in ApplyStyle stay local to this
			// element.
			base.Style = new Style();
		}

		public void Dispose()
		{
			Dispose(true /*disposing*/);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing && _hostPanel != null)
			{
				_hostPanel.Dispose();
				_hostPanel = null;
			}
		}

		protected override Control HostPanel
		{
			get 
			{
				// The panel is created on first access, tagged with this host element, and
				// released by Dispose(true).
				if (_hostPanel == null)
				{
					_hostPanel = new Panel { Tag = this, Margin = Padding.Empty };
				}
				return _hostPanel;
			}
		}

		public override void ApplyStyle()
		{
			if (this.Control != null)
			{
				// Mirrors the enabled state into the hosted control and copies its colors into the
				// style, so the host area matches the control.
				this.Control.Enabled = this.IsEnabled;

				this.Style.ForeColor = this.Control.ForeColor;
				this.Style.BackColor = this.Control.BackColor;
			}
		}
	}
}
