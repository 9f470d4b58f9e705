using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Util.Win;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// The visual element of a ribbon item (RibbonItem.XRibbonElement). One item may have several
	/// copies (in its group, in the QAT, in a drop-down); SharedItem keeps them in step. Where the
	/// copy is hosted is read from the owner of its item (IsHostedIn*), and ApplyStyleSet gives it
	/// the styles of that host.
	/// </summary>
	internal abstract class XRibbonElement : RowPanel, IRibbonElement, IRibbonAccessibleElement, IToolTipElement
	{
		#region Fields

		private readonly IRibbonItem _ribbonItem;
		private BasePopupForm _hostDropDownForm;
		private ElementAccessibleObject _accObject;

		private string _toolTip = string.Empty;
		private string _description = string.Empty;
		private TextImageRelation _textImageRelation;
		private bool _verticalLayout;
		private bool _elementVisible = true;
		private bool _autoHidden;
		private bool _readyForRightClick;

		#endregion

		#region Constructor

		/// <summary>
		/// Creates the element of the item and lets the subclass build its children (Initialize).
		/// </summary>
		internal XRibbonElement(IRibbonItem ribbonItem)
		{
			_ribbonItem = ribbonItem;
			Initialize();
		}

		/// <summary>
		/// Builds the child elements. Subclasses call the base first.
		/// </summary>
		protected virtual void Initialize()
		{
		}

		#endregion

		#region Events

		/// <summary>Raised when the element becomes hot or stops being hot.</summary>
		internal event EventHandler HotChanged;

		/// <summary>Raised when the element is clicked (before the item's own click).</summary>
		internal event EventHandler ElementClicked;

		#endregion

		#region Owner

		/// <summary>The item this element shows.</summary>
		public IRibbonItem RibbonItem
		{
			get { return _ribbonItem; }
		}

		/// <summary>The ribbon the item belongs to (null in a status bar).</summary>
		internal XRibbon XRibbon
		{
			get
			{
				C1Ribbon ribbon = _ribbonItem != null ? _ribbonItem.RibbonControl as C1Ribbon : null;
				return ribbon != null ? ribbon.XRibbon : null;
			}
		}

		internal RibbonStyle RibbonStyle
		{
			get
			{
				IRibbonControl rc = _ribbonItem != null ? _ribbonItem.RibbonControl : null;
				return rc != null ? rc.RibbonStyle : null;
			}
		}

		internal bool Rtl
		{
			get
			{
				IRibbonControl rc = _ribbonItem != null ? _ribbonItem.RibbonControl : null;
				return rc != null && rc.Rtl;
			}
		}

		internal bool IsDesignMode()
		{
			IRibbonControl rc = _ribbonItem != null ? _ribbonItem.RibbonControl : null;
			return rc != null && rc.DesignMode;
		}

		/// <summary>The topmost element of the tree that holds this element.</summary>
		internal Element Root
		{
			get
			{
				Element e = this;
				while (e.Parent != null)
					e = e.Parent;
				return e;
			}
		}

		internal int Top
		{
			get { return Bounds.Top; }
		}

		internal int Left
		{
			get { return Bounds.Left; }
		}

		internal object Tag { get; set; }

		/// <summary>
		/// The drop-down form that shows this element; when none was set, the popup form of the
		/// view the element is in.
		/// </summary>
		internal BasePopupForm HostDropDownForm
		{
			get
			{
				if (_hostDropDownForm != null)
					return _hostDropDownForm;
				BasePopupForm.PopupXView view = HostControl as BasePopupForm.PopupXView;
				return view != null ? view.PopupForm : null;
			}
			set { _hostDropDownForm = value; }
		}

		/// <summary>
		/// Forgets the drop-down form of the elements shown in a popup view that goes away.
		/// </summary>
		internal static void ClearHost(XView view)
		{
			BasePopupForm.PopupXView popupView = view as BasePopupForm.PopupXView;
			if (popupView == null || popupView.Element == null)
				return;
			ClearHost(popupView.Element, popupView.PopupForm);
		}

		private static void ClearHost(Element e, BasePopupForm form)
		{
			XRibbonElement xe = e as XRibbonElement;
			if (xe != null && xe._hostDropDownForm == form)
				xe._hostDropDownForm = null;
			if (e.HasChildren)
				foreach (Element child in e.Children)
					ClearHost(child, form);
		}

		/// <summary>The icons of the item (shared by all copies).</summary>
		internal IconSet GetIconSet()
		{
			RibbonItem item = _ribbonItem as RibbonItem;
			return item != null && item.SharedItem != null ? item.SharedItem.IconSet : null;
		}

		#endregion

		#region Where the element is hosted

		private IRibbonItem Owner
		{
			get { return _ribbonItem != null ? _ribbonItem.Owner : null; }
		}

		/// <summary>Which list of its owner holds the item.</summary>
		private ItemListType OwnerListType
		{
			get
			{
				RibbonItem item = _ribbonItem as RibbonItem;
				return item != null && item.OwnerCollection != null ? item.OwnerCollection.ListType : ItemListType.Items;
			}
		}

		private bool HasOwnerOfType(Type type)
		{
			for (IRibbonItem o = Owner; o != null; o = o.Owner)
				if (type.IsInstanceOfType(o))
					return true;
			return false;
		}

		internal bool IsHostedInGroup
		{
			get { return Owner is RibbonGroup; }
		}

		internal bool IsHostedInQAT
		{
			get { return Owner is RibbonQat; }
		}

		/// <summary>Items kept by the ribbon for the QAT (not shown).</summary>
		internal bool IsHostedInQatItemsHolder
		{
			get { return Owner is C1Ribbon && OwnerListType == ItemListType.Items; }
		}

		/// <summary>True in the top toolbar, or in a QAT shown above the ribbon.</summary>
		internal bool IsHostedInTopBar
		{
			get
			{
				RibbonQat qat = Owner as RibbonQat;
				return Owner is RibbonTopToolBar || (qat != null && !qat.BelowRibbon);
			}
		}

		/// <summary>True in the toolbars above and below the ribbon.</summary>
		internal bool IsHostedInOuterBar
		{
			get { return Owner is RibbonTopToolBar || Owner is RibbonBottomToolBar; }
		}

		internal bool IsHostedInTopBottomBar
		{
			get { return IsHostedInOuterBar; }
		}

		internal bool IsHostedInToolBar
		{
			get { return Owner is RibbonToolBar; }
		}

		internal bool IsHostedInConfigBar
		{
			get { return Owner is RibbonConfigToolBar; }
		}

		internal bool IsHostedInToolConfigBar
		{
			get { return IsHostedInToolBar || IsHostedInConfigBar; }
		}

		/// <summary>In a group (or a toolbar of a group) of a ribbon shown in its simplified view.</summary>
		internal bool IsHostedInSimplifiedView
		{
			get
			{
				XRibbon xr = XRibbon;
				return xr != null && xr.IsSimplified && HasOwnerOfType(typeof(RibbonGroup)) && !HasOwnerOfType(typeof(RibbonQat));
			}
		}

		/// <summary>Moved into the "more" popup of the simplified view.</summary>
		internal bool IsHostedInMoreSimplifiedPanel
		{
			get { return GetParentOfType(typeof(XRibbonMorePopupPane)) != null; }
		}

		/// <summary>Moved into the drop-down of the QAT chevron.</summary>
		internal bool IsHostedInShevron
		{
			get
			{
				XRibbonDropDownPane pane = (XRibbonDropDownPane)GetParentOfType(typeof(XRibbonDropDownPane));
				return pane != null && pane.OwnerDropDown is XRibbonQatShevron;
			}
		}

		internal bool IsHostedInStatusBar
		{
			get { return Owner is C1StatusBar; }
		}

		internal bool IsHostedInBackstageView
		{
			get { return Owner is C1BackstageView; }
		}

		/// <summary>In the left pane of the application menu.</summary>
		internal bool IsHostedInAppMenu
		{
			get { return Owner is RibbonApplicationMenu && OwnerListType != ItemListType.ExtraItems; }
		}

		/// <summary>In the bottom pane of the application menu.</summary>
		internal bool IsInAppMenuBottomPane
		{
			get { return Owner is RibbonApplicationMenu && OwnerListType == ItemListType.ExtraItems; }
		}

		/// <summary>In a menu that is itself an item of the application menu.</summary>
		internal bool IsHostedInAppSubMenu
		{
			get
			{
				IRibbonItem owner = Owner;
				return owner is RibbonDropDownBase && !(owner is RibbonApplicationMenu) && owner.Owner is RibbonApplicationMenu;
			}
		}

		/// <summary>An option of a combo box (its Items, not its MenuItems).</summary>
		internal bool IsHostedInComboBox
		{
			get { return Owner is RibbonComboBox && OwnerListType == ItemListType.Items; }
		}

		internal bool IsHostedInListItem
		{
			get { return Owner is RibbonListItem; }
		}

		/// <summary>In the drop-down of a menu, split button, gallery or combo box (menu part).</summary>
		internal bool IsHostedInMenu
		{
			get
			{
				return Owner is RibbonDropDownBase && !IsHostedInAppMenu && !IsInAppMenuBottomPane
					&& !IsHostedInBackstageView && !IsHostedInComboBox && !IsHostedInAppSubMenu;
			}
		}

		/// <summary>True when this element stands next to a color picker item.</summary>
		internal bool IsBesideColorPickerItem
		{
			get
			{
				Element parent = Parent;
				if (parent == null)
					return false;
				int i = parent.Children.IndexOf(this);
				return (i > 0 && parent.Children[i - 1] is XRibbonColorPickerItem)
					|| (i >= 0 && i + 1 < parent.Children.Count && parent.Children[i + 1] is XRibbonColorPickerItem);
			}
		}

		/// <summary>True when the item is in the selected tab of the ribbon.</summary>
		internal bool IsHotedInSelectedTab
		{
			get
			{
				RibbonItem item = _ribbonItem as RibbonItem;
				RibbonTab tab = item != null ? item.TabDirect : null;
				XRibbon xr = XRibbon;
				return tab != null && xr != null && xr.SelectedTab == tab.XRibbonTab;
			}
		}

		#endregion

		#region Modes (set by the subclasses' Setup*Mode)

		internal bool IsMenuItem { get; set; }

		internal bool IsAppMenuItem { get; set; }

		internal bool IsAppSubMenuItem { get; set; }

		internal bool IsStatusBarItem { get; set; }

		#endregion

		#region Shared properties (SharedItem keeps the copies in step)

		internal virtual string ToolTip
		{
			get { return _toolTip; }
			set { _toolTip = value ?? string.Empty; }
		}

		/// <summary>True when the tooltip holds the label (the label is hidden in this layout).</summary>
		internal bool LabelInToolTip { get; set; }

		internal string Description
		{
			get { return _description; }
			set { _description = value ?? string.Empty; }
		}

		internal bool FlipImageRtl { get; set; }

		internal bool AllowImageScaling { get; set; } = true;

		internal virtual SupportedGroupSizing SupportedGroupSizing { get; set; }

		internal virtual TextImageRelation TextImageRelation
		{
			get { return _textImageRelation; }
			set { _textImageRelation = value; }
		}

		internal virtual bool VerticalLayout
		{
			get { return _verticalLayout; }
			set { _verticalLayout = value; }
		}

		/// <summary>Whether the text should wrap onto two rows (large layout).</summary>
		internal bool NeedWrapText { get; set; }

		internal bool ShowInMore { get; set; }

		/// <summary>The item's own visibility; the element stays hidden while it is auto-hidden.</summary>
		internal bool ElementVisible
		{
			get { return _elementVisible; }
			set
			{
				_elementVisible = value;
				Visible = value && !_autoHidden;
			}
		}

		#endregion

		#region Text and focus state of the editors

		internal bool TextUpdating { get; set; }

		internal bool InternalTextChange { get; set; }

		internal bool TextChanged { get; set; }

		internal bool HasFocus { get; set; }

		internal bool JustFocused { get; set; }

		internal bool InGotFocus { get; set; }

		internal bool InFocusIfAvailable { get; private set; }

		/// <summary>Moves the focus into the control when it can take it; true when it has it.</summary>
		internal bool FocusIfAvailable(Control c)
		{
			if (c == null || !c.CanFocus)
				return false;
			InFocusIfAvailable = true;
			try
			{
				if (!c.Focused)
					c.Focus();
			}
			finally
			{
				InFocusIfAvailable = false;
			}
			return c.Focused;
		}

		/// <summary>Clears the selection of the text box, leaving the caret at the end.</summary>
		internal void Deselect(TextBoxBase textBox)
		{
			if (textBox != null)
				textBox.Select(textBox.TextLength, 0);
		}

		/// <summary>True when the keyboard focus is still in this application.</summary>
		internal bool ThreadHasFocus(IntPtr handle)
		{
			IntPtr focus = Win32.GetFocus();
			if (focus == IntPtr.Zero)
				return Form.ActiveForm != null;
			return focus == handle || Control.FromChildHandle(focus) != null;
		}

		/// <summary>
		/// Before a click acts, takes the focus from a text box of the same view that is being
		/// edited, so that its changes are committed first.
		/// </summary>
		internal void CheckFocus()
		{
			XView host = HostControl;
			if (host == null || !host.ContainsFocus || host.Focused)
				return;
			if (host.CanFocus)
				host.Focus();
		}

		#endregion

		#region Layout and theme

		/// <summary>Gives the element the styles of its host; the base passes the set on to the child elements.</summary>
		internal virtual void ApplyStyleSet(XStyleSet xss)
		{
			if (HasChildren)
				foreach (Element child in Children)
				{
					XRibbonElement xe = child as XRibbonElement;
					if (xe != null)
						xe.ApplyStyleSet(xss);
				}
		}

		/// <summary>The sizing of the group that shows the element (Full outside a group).</summary>
		internal GroupSizing GroupSizing
		{
			get
			{
				for (IRibbonItem o = Owner; o != null; o = o.Owner)
				{
					RibbonGroup group = o as RibbonGroup;
					if (group != null)
						return group.XRibbonGroup != null ? group.XRibbonGroup.Sizing : GroupSizing.Full;
				}
				return GroupSizing.Full;
			}
		}

		/// <summary>Fits the element to the sizing of its group; true when its size changed.</summary>
		internal virtual bool UpdateGroupSizing(GroupSizing sizing, XStyleSet xss)
		{
			return false;
		}

		internal bool UpdateGroupSizing(GroupSizing sizing)
		{
			IRibbonControl rc = _ribbonItem.RibbonControl;
			return rc != null && UpdateGroupSizing(sizing, rc.XStyleSet);
		}

		/// <summary>Applies the styles again (after a change that alters them) and lays out.</summary>
		internal void ReapplyTheme()
		{
			IRibbonControl rc = _ribbonItem.RibbonControl;
			if (rc == null || _ribbonItem.Initializing)
				return;
			ApplyStyleSet(rc.XStyleSet);
			UpdateControlLayout();
		}

		/// <summary>Asks the control for a new layout after the element's content changed.</summary>
		internal void UpdateControlLayout()
		{
			SetDirty(false, true);
			IRibbonControl rc = _ribbonItem.RibbonControl;
			if (rc == null || _ribbonItem.Initializing)
				return;
			RibbonGroup group = Owner as RibbonGroup;
			if (group != null && group.XRibbonGroup != null)
				group.XRibbonGroup.ClearCacheWidthInfo();
			BasePopupForm form = HostDropDownForm;
			if (form != null && form.OwnerDropDown != null)
				form.OwnerDropDown.DropDownPane.ReapplyTheme();
			else
				rc.Update(false, true);
		}

		internal virtual void UpdateBackground(bool invalidate)
		{
			if (invalidate)
				Invalidate();
		}

		internal virtual void UpdateCultureInfo()
		{
		}

		internal virtual bool SupportsImageProperty()
		{
			return false;
		}

		internal virtual bool SupportsLargeImage()
		{
			return false;
		}

		internal virtual bool SupportsMediumImage()
		{
			return false;
		}

		internal virtual Image GetActualImage()
		{
			return null;
		}

		internal virtual void SwitchToSmallImage()
		{
		}

		internal virtual Rectangle GetTextRect(XView xView)
		{
			return Rectangle.Empty;
		}

		internal virtual Rectangle GetLabelRect(XView xView)
		{
			return Rectangle.Empty;
		}

		#endregion

		#region QAT, "more" panel and dragging

		internal virtual bool CanBeAddedToQat
		{
			get { return false; }
		}

		internal virtual bool AllowShowInMore
		{
			get { return false; }
		}

		internal virtual bool IsDraggable
		{
			get { return true; }
		}

		internal virtual bool CanAcceptDrop(XRibbonElement xElement)
		{
			return false;
		}

		#endregion

		#region Auto hiding (status bar)

		/// <summary>True while the status bar hides the element for want of room.</summary>
		internal bool AutoHidden
		{
			get { return _autoHidden; }
		}

		/// <summary>Hides the element for want of room; true when it was shown.</summary>
		internal bool EnableAutoHidden()
		{
			if (_autoHidden || !Visible)
				return false;
			_autoHidden = true;
			Visible = false;
			return true;
		}

		/// <summary>Shows an auto-hidden element again; true when it was hidden.</summary>
		internal virtual bool DisableAutoHidden()
		{
			if (!_autoHidden)
				return false;
			_autoHidden = false;
			Visible = _elementVisible;
			return true;
		}

		#endregion

		#region Key tips

		internal virtual string GetItemKeyTip()
		{
			return string.Empty;
		}

		internal virtual string GetItemKeyLabel()
		{
			return string.Empty;
		}

		/// <summary>The key tip shown: the item's own, else the mnemonic of its label (none while hidden).</summary>
		internal virtual string GetFinalKeyTip()
		{
			if (!IsVisible)
				return string.Empty;
			string tip = GetItemKeyTip();
			if (string.IsNullOrEmpty(tip))
				tip = RibbonUtil.GetKeyTipFromMnemonic(GetItemKeyLabel());
			return tip ?? string.Empty;
		}

		/// <summary>Places a key tip of the size given: centred, at the bottom of the element.</summary>
		internal virtual Point GetKeyTipLocation(Size size, Rectangle rc)
		{
			return new Point((rc.Width - size.Width) / 2 + rc.X, rc.Bottom - size.Height / 2);
		}

		#endregion

		#region Hot state and clicks

		/// <summary>Sets the hot flag of an element without the checks of hot tracking.</summary>
		internal static void SetHotWithoutCheck(Element element, bool hot)
		{
			if (element != null)
				element.SetFlags(ElementFlags.Hot, hot);
		}

		internal virtual void OnHotChanged()
		{
			RibbonItem item = _ribbonItem as RibbonItem;
			if (item != null)
			{
				if (IsHot)
					item.RaiseMouseEnter();
				else
					item.RaiseMouseLeave();
			}
			RaiseHotChanged();
		}

		internal virtual void RaiseHotChanged()
		{
			EventHandler handler = HotChanged;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		internal virtual void HandleMouseDown()
		{
			CheckFocus();
		}

		/// <summary>The element's part of a click: raises ElementClicked.</summary>
		internal virtual void ClickElement()
		{
			EventHandler handler = ElementClicked;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		/// <summary>A click from the keyboard or accessibility: the element's part, then the item's.</summary>
		internal virtual void DoClick()
		{
			ClickElement();
		}

		internal virtual void DoubleClickElement()
		{
		}

		internal virtual void OnShowContextMenu(MouseEventArgs e)
		{
			C1Ribbon ribbon = _ribbonItem.RibbonControl as C1Ribbon;
			if (ribbon != null && ribbon.AllowContextMenu && HostControl != null)
				ribbon.XRibbon.ContextMenuHolder.ShowRibbonContextMenu(_ribbonItem, IsHostedInQAT, false, HostControl.PointToScreen(e.Location), null);
		}

		private void UpdateRightClick(MouseEventArgs e)
		{
			if (_readyForRightClick)
			{
				XView host = HostControl;
				if ((!IsHot && !(!IsEnabled && RibbonUtil.HasHotParent(this)))
					|| host == null || !host.GetBounds(this).Contains(e.Location))
					_readyForRightClick = false;
			}
		}

		/// <summary>A right button went down on the element.</summary>
		internal void PrepareRightClick(MouseEventArgs e)
		{
			_readyForRightClick = true;
			UpdateRightClick(e);
		}

		/// <summary>A right button went up: shows the context menu if it went down here too.</summary>
		internal void PerformRightClick(MouseEventArgs e)
		{
			UpdateRightClick(e);
			if (_readyForRightClick)
			{
				_readyForRightClick = false;
				OnShowContextMenu(e);
			}
		}

		/// <summary>The moment a drop-down of the element last closed.</summary>
		internal DateTime StayMoment { get; private set; }

		internal void UpdateStayMoment()
		{
			StayMoment = DateTime.UtcNow;
		}

		#endregion

		#region IRibbonAccessibleElement

		Element IRibbonAccessibleElement.Element
		{
			get { return this; }
		}

		AccessibleObject IRibbonAccessibleElement.AccessibleObject
		{
			get { return AccObject; }
		}

		AccessibleRole IRibbonAccessibleElement.Role
		{
			get { return AccRole; }
		}

		string IRibbonAccessibleElement.Name
		{
			get { return AccName; }
		}

		string IRibbonAccessibleElement.Value
		{
			get { return AccValue; }
			set { AccValue = value; }
		}

		AccessibleStates IRibbonAccessibleElement.State
		{
			get { return AccState; }
		}

		ArrayList IRibbonAccessibleElement.Children
		{
			get { return AccChildren; }
		}

		string IRibbonAccessibleElement.DefaultAction
		{
			get { return AccDefaultAction; }
		}

		void IRibbonAccessibleElement.DoDefaultAction()
		{
			DoAccDefaultAction();
		}

		void IRibbonAccessibleElement.Focus()
		{
			if (IsEnabled && IsFocusable)
				Focus();
		}

		protected virtual AccessibleObject AccObject
		{
			get
			{
				if (_accObject == null)
					_accObject = new ElementAccessibleObject(this);
				return _accObject;
			}
		}

		protected virtual AccessibleRole AccRole
		{
			get { return AccessibleRole.None; }
		}

		protected virtual string AccName
		{
			get
			{
				string name = _ribbonItem != null ? _ribbonItem.Name : null;
				return string.IsNullOrEmpty(name) ? GetType().Name : name;
			}
		}

		protected virtual string AccValue
		{
			get { return string.Empty; }
			set { }
		}

		protected virtual AccessibleStates AccState
		{
			get
			{
				AccessibleStates state = AccessibleStates.None;
				if (!IsVisible)
					state |= AccessibleStates.Invisible;
				if (!IsEnabled)
					state |= AccessibleStates.Unavailable;
				else if (IsHot)
					state |= AccessibleStates.HotTracked;
				if (IsPressed)
					state |= AccessibleStates.Pressed;
				if (Focused)
					state |= AccessibleStates.Focused;
				return state;
			}
		}

		protected virtual ArrayList AccChildren
		{
			get { return null; }
		}

		protected virtual string AccDefaultAction
		{
			get { return string.Empty; }
		}

		protected virtual void DoAccDefaultAction()
		{
		}

		#endregion

		#region IToolTipElement

		string IToolTipElement.ToolTipText
		{
			get { return ToolTip; }
		}

		#endregion
	}
}
