using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// The root element of a C1Ribbon. From top to bottom it stacks:
	/// the header area (the window header row with the form icon, the QAT above the ribbon, the
	/// caption and the window buttons; the top toolbar; the middle row with the application
	/// button, the tabs, the child window buttons and the config toolbar), the tab pages area with
	/// the content of the selected tab and the arrow that minimizes or simplifies the ribbon, and
	/// the bottom area with a QAT below the ribbon and the bottom toolbar.
	/// </summary>
	internal class XRibbon : DockPanel, IRibbonElement
	{
		#region Fields

		private readonly C1Ribbon _ribbon;

		private readonly ColumnPanel _headerArea;
		private readonly DockPanel _windowHeaderArea;
		private readonly RowPanel _formIconArea;
		private readonly ImageElement _formIcon;
		private readonly RowPanel _leftQatCell;
		private readonly RowPanel _rightQatCell;
		private readonly RowPanel _topQatArea;
		private readonly DockPanel _middleLevelArea;
		private readonly RowPanel _appMenuArea;
		private readonly DockPanel _bottomArea;
		private readonly RowPanel _tabPagesArea;
		private readonly ArrowPanel _arrowPanel;
		private readonly ColumnPanel _bottomQatArea;
		private readonly RowPanel _bottomQatRow;

		private readonly XRibbonWindowCaption _windowCaption;
		private readonly XRibbonWindowButtons _windowButtons;
		private readonly XRibbonChildButtons _childWindowButtons;
		private readonly XRibbonQatDropDown _qatDropDown;
		private readonly XRibbonQatShevron _qatShevron;
		private readonly XRibbonContextMenuHolder _contextMenuHolder;

		private XStyleSet _xStyleSet;
		private XRibbonTab _selectedTab;
		private readonly HashSet<XRibbonTab> _watchedTabs = new HashSet<XRibbonTab>();
		private bool _selecting;
		private XBackstageView _backstageView;
		private bool _isHidden;
		private bool _isSimplified;
		private bool _captionActive = true;
		private bool _topAppMenuMode;
		private bool _qatVisible;

		#endregion

		#region Constructor

		internal XRibbon(C1Ribbon ribbon)
		{
			_ribbon = ribbon;
			IRibbonItem ri = ribbon;

			// window header row: [icon][qat cell][qat][qat menu][chevron][qat cell][caption][buttons]
			_formIconArea = new RowPanel();
			_formIcon = new ImageElement();
			_formIconArea.Children.Add(_formIcon);
			_formIconArea.Visible = false;

			_leftQatCell = new RowPanel();
			_rightQatCell = new RowPanel();
			_qatDropDown = new XRibbonQatDropDown(ribbon.Qat);
			_qatShevron = new XRibbonQatShevron(ribbon.Qat);
			_qatShevron.Visible = false;
			_topQatArea = new RowPanel();

			_windowCaption = new XRibbonWindowCaption(ri);
			_windowButtons = new XRibbonWindowButtons(ri);
			_windowHeaderArea = new DockPanel();
			_windowHeaderArea.AddChild(_formIconArea, DockStyle.Left);
			_windowHeaderArea.AddChild(_topQatArea, DockStyle.Left);
			_windowHeaderArea.AddChild(_windowButtons, DockStyle.Right);
			_windowHeaderArea.AddChild(_windowCaption, DockStyle.Fill);

			// middle row: [app menu][tabs][child buttons][config toolbar]
			_appMenuArea = new RowPanel();
			_appMenuArea.Children.Add(AppMenu);
			_childWindowButtons = new XRibbonChildButtons(ri);
			_childWindowButtons.Visible = false;
			_middleLevelArea = new DockPanel();
			_middleLevelArea.AddChild(_appMenuArea, DockStyle.Left);
			_middleLevelArea.AddChild(ConfigToolBar, DockStyle.Right);
			_middleLevelArea.AddChild(_childWindowButtons, DockStyle.Right);
			_middleLevelArea.AddChild(TabArea, DockStyle.Fill);

			_headerArea = new ColumnPanel();
			_headerArea.Children.Add(_windowHeaderArea);
			_headerArea.Children.Add(TopToolBar);
			_headerArea.Children.Add(_middleLevelArea);

			// content of the selected tab and the view arrow
			_tabPagesArea = new RowPanel();
			_arrowPanel = new ArrowPanel(this);
			_bottomArea = new DockPanel();
			_bottomArea.AddChild(_arrowPanel, DockStyle.Right);
			_bottomArea.AddChild(_tabPagesArea, DockStyle.Fill);

			_bottomQatRow = new RowPanel();
			_bottomQatArea = new ColumnPanel();
			_bottomQatArea.Children.Add(_bottomQatRow);
			_bottomQatArea.Children.Add(BottomToolBar);

			AddChild(_headerArea, DockStyle.Top);
			AddChild(_bottomQatArea, DockStyle.Bottom);
			AddChild(_bottomArea, DockStyle.Fill);

			_contextMenuHolder = new XRibbonContextMenuHolder(ri);

			if (ribbon.BackstageViewHolder != null)
				SetBackstageView(ribbon.BackstageViewHolder);

			_qatVisible = ribbon.Qat.Visible;
			PlaceQat();
		}

		#endregion

		#region The ribbon and its parts

		public IRibbonItem RibbonItem
		{
			get { return _ribbon; }
		}

		internal C1Ribbon Ribbon
		{
			get { return _ribbon; }
		}

		/// <summary>
		/// The styles of the ribbon's parts, created on first use and rebuilt when the ribbon
		/// marks them stale (its style, font or layout direction changed).
		/// </summary>
		internal XStyleSet XStyleSet
		{
			get
			{
				if (_xStyleSet == null)
					_xStyleSet = new XStyleSet(_ribbon);
				if (_ribbon.StyleSetNeedsRefresh)
				{
					_xStyleSet.Refresh();
					_ribbon.StyleSetNeedsRefresh = false;
				}
				return _xStyleSet;
			}
		}

		internal XRibbonWindowCaption WindowCaption
		{
			get { return _windowCaption; }
		}

		internal XRibbonWindowButtons WindowButtons
		{
			get { return _windowButtons; }
		}

		internal XRibbonChildButtons ChildWindowButtons
		{
			get { return _childWindowButtons; }
		}

		internal XRibbonContextMenuHolder ContextMenuHolder
		{
			get { return _contextMenuHolder; }
		}

		internal XRibbonTabArea TabArea
		{
			get { return _ribbon.TabArea; }
		}

		internal XRibbonAppMenu AppMenu
		{
			get { return (XRibbonAppMenu)_ribbon.ApplicationMenu.XRibbonElement; }
		}

		internal XRibbonQat Qat
		{
			get { return (XRibbonQat)_ribbon.Qat.XRibbonElement; }
		}

		internal XRibbonQatDropDown QatDropDown
		{
			get { return _qatDropDown; }
		}

		internal XRibbonQatShevron QatShevron
		{
			get { return _qatShevron; }
		}

		internal XRibbonConfigToolBar ConfigToolBar
		{
			get { return (XRibbonConfigToolBar)_ribbon.ConfigToolBar.XRibbonElement; }
		}

		internal XRibbonTopToolBar TopToolBar
		{
			get { return (XRibbonTopToolBar)_ribbon.TopToolBar.XRibbonElement; }
		}

		internal XRibbonBottomToolBar BottomToolBar
		{
			get { return (XRibbonBottomToolBar)_ribbon.BottomToolBar.XRibbonElement; }
		}

		/// <summary>The rows above the tab content: window header, top toolbar and tab row.</summary>
		internal Element RibbonHeaderArea
		{
			get { return _headerArea; }
		}

		internal Element WindowHeaderArea
		{
			get { return _windowHeaderArea; }
		}

		/// <summary>The row of the application button and the tabs.</summary>
		internal Element MiddleLevelArea
		{
			get { return _middleLevelArea; }
		}

		/// <summary>Shows the content of the selected tab.</summary>
		internal Element TabPagesArea
		{
			get { return _tabPagesArea; }
		}

		internal Element FormIconArea
		{
			get { return _formIconArea; }
		}

		internal RowPanel LeftQatCell
		{
			get { return _leftQatCell; }
		}

		internal RowPanel RightQatCell
		{
			get { return _rightQatCell; }
		}

		internal int ArrowPanelWidth
		{
			get { return _arrowPanel.Visible ? _arrowPanel.Width : 0; }
		}

		internal int TabAreaWidth
		{
			get { return TabArea.Width; }
		}

		#endregion

		#region Form

		internal Image WindowIcon
		{
			get { return _formIcon.Image; }
			set
			{
				_formIcon.Image = value;
				_formIconArea.SetDirty();
			}
		}

		internal FormWindowState WindowState { get; set; }

		internal FormBorderStyle WindowBorder { get; set; }

		/// <summary>Whether the form is active (the caption is drawn in its active colours).</summary>
		internal bool CaptionActive
		{
			get { return _captionActive; }
			set
			{
				if (_captionActive != value)
				{
					_captionActive = value;
					_windowHeaderArea.Invalidate();
					_childWindowButtons.Invalidate();
				}
			}
		}

		/// <summary>Shows the form icon in the header when the form has a system menu.</summary>
		internal void UpdateIconArea(bool show)
		{
			bool visible = show && _formIcon.Image != null;
			if (_formIconArea.Visible != visible)
			{
				_formIconArea.Visible = visible;
				if (_qatVisible && !Qat.BelowRibbon)
					Qat.ReapplyTheme();
			}
		}

		#endregion

		#region Backstage view and application menu

		internal XBackstageView BackstageView
		{
			get { return _backstageView; }
		}

		internal bool IsBackstageViewShown
		{
			get { return _backstageView != null && _backstageView.IsDroppedDown; }
		}

		/// <summary>The backstage view's button takes the place of the application button.</summary>
		internal void SetBackstageView(C1BackstageView backstageView)
		{
			DetachBackstageView();
			_backstageView = backstageView.XBackstageView;
			_appMenuArea.Children.Add(_backstageView);
			SetDirty();
		}

		internal void DetachBackstageView()
		{
			if (_backstageView != null)
			{
				_appMenuArea.Children.Remove(_backstageView);
				_backstageView = null;
				SetDirty();
			}
		}

		/// <summary>True when the application button stands in the window header (no tab row).</summary>
		internal bool TopAppMenuMode
		{
			get { return _topAppMenuMode; }
		}

		internal void UpdateAppMenuPosition(bool topMode)
		{
			if (_topAppMenuMode == topMode)
				return;
			_topAppMenuMode = topMode;
			if (_appMenuArea.Parent != null)
				((DockPanel)_appMenuArea.Parent).Children.Remove(_appMenuArea);
			if (topMode)
				_windowHeaderArea.AddChild(_appMenuArea, DockStyle.Left);
			else
				_middleLevelArea.AddChild(_appMenuArea, DockStyle.Left);
			PlaceQat();
		}

		#endregion

		#region QAT

		internal bool QatVisible
		{
			get { return _qatVisible; }
			set
			{
				if (_qatVisible != value)
				{
					_qatVisible = value;
					PlaceQat();
				}
			}
		}

		internal bool QatMenuVisible
		{
			set
			{
				_qatDropDown.Visible = value;
				SetDirty();
			}
		}

		internal bool QatEnabled
		{
			set { Qat.Enabled = _qatDropDown.Enabled = _qatShevron.Enabled = value; }
		}

		internal bool QatShevronVisible
		{
			get { return _qatShevron.Visible; }
		}

		/// <summary>Called by the QAT after it moved above or below the ribbon.</summary>
		internal void QatPositionChanged(bool reapplyTheme, bool updateLayout)
		{
			PlaceQat();
			if (reapplyTheme)
				ApplyTheme();
			IRibbonControl rc = _ribbon;
			rc.Update(true, updateLayout || rc.Initializing == false);
		}

		/// <summary>Puts the QAT with its menu and chevron in the header row or below the ribbon.</summary>
		private void PlaceQat()
		{
			RemoveTopQatAreaElements();
			RemoveBottomQatAreaElements();
			XRibbonQat qat = Qat;
			qat.Visible = _qatVisible;
			if (qat.BelowRibbon)
				AddBottomQatAreaElements();
			else
				AddTopQatAreaElements();
			SetDirty();
		}

		private void AddTopQatAreaElements()
		{
			_topQatArea.Children.Add(_leftQatCell);
			_topQatArea.Children.Add(Qat);
			_topQatArea.Children.Add(_qatShevron);
			_topQatArea.Children.Add(_qatDropDown);
			_topQatArea.Children.Add(_rightQatCell);
			_topQatArea.Visible = _qatVisible;
			_bottomQatRow.Visible = false;
		}

		internal void RemoveTopQatAreaElements()
		{
			_topQatArea.Children.Clear();
			_topQatArea.Visible = false;
		}

		internal void AddBottomQatAreaElements()
		{
			_bottomQatRow.Children.Clear();
			_bottomQatRow.Children.Add(Qat);
			_bottomQatRow.Children.Add(_qatShevron);
			_bottomQatRow.Children.Add(_qatDropDown);
			_bottomQatRow.Visible = _qatVisible;
		}

		private void RemoveBottomQatAreaElements()
		{
			_bottomQatRow.Children.Clear();
			_bottomQatRow.Visible = false;
		}

		/// <summary>Moves the items the chevron holds back to the QAT and hides the chevron.</summary>
		internal void HideShevron()
		{
			if (_qatShevron.IsDroppedDown)
				_qatShevron.IsDroppedDown = false;
			XRibbonQatShevronPane pane = _qatShevron.DropDownPane as XRibbonQatShevronPane;
			if (pane != null && pane.Items.Count > 0)
			{
				Element[] moved = pane.Items.ToArray();
				pane.Items.Clear();
				foreach (Element e in moved)
					Qat.Children.Add(e);
			}
			_qatShevron.Visible = false;
		}

		/// <summary>
		/// Moves the QAT items that do not fit in the header row into the chevron's drop-down
		/// (last first), and shows the chevron when it holds any.
		/// </summary>
		private void FitQatInHeader(Graphics g)
		{
			XRibbonQat qat = Qat;
			// while the ribbon measures a tab (InLayoutTab) it is laid out at its natural width,
			// where the caption is empty: the QAT is fitted only at the stretched width
			if (!_qatVisible || qat.BelowRibbon || _windowCaption.Width > 0 || qat.Children.Count == 0 || _ribbon.InLayoutTab)
				return;
			XRibbonQatShevronPane pane = _qatShevron.DropDownPane as XRibbonQatShevronPane;
			if (pane == null)
				return;
			int room = _windowHeaderArea.ContentBounds.Width - _windowButtons.Width - _formIconArea.Width
				- _leftQatCell.Width - _rightQatCell.Width - _qatDropDown.Width - _qatShevron.Width;
			int width = 0;
			foreach (Element e in qat.Children)
				if (e.Visible)
					width += e.Width;
			while (width > room && qat.Children.Count > 0)
			{
				Element last = qat.Children[qat.Children.Count - 1];
				qat.Children.RemoveAt(qat.Children.Count - 1);
				pane.Items.Insert(0, last);
				width -= last.Visible ? last.Width : 0;
			}
			if (pane.Items.Count > 0)
			{
				_qatShevron.Visible = true;
				_windowHeaderArea.SetDirty(true, true);
				base.Layout(g);
			}
		}

		/// <summary>Sizes the spacer cells beside the QAT from the style constants.</summary>
		internal void UpdateQatCellWidths()
		{
			if (_qatVisible && !Qat.BelowRibbon)
				Qat.ApplyStyleSet(XStyleSet);
		}

		#endregion

		#region Tabs

		/// <summary>All tabs: the common ones, then those of the contextual groups.</summary>
		internal ArrayList Tabs
		{
			get
			{
				ArrayList tabs = new ArrayList();
				foreach (Element place in TabArea.Children)
					tabs.AddRange(place.Children);
				return tabs;
			}
		}

		internal XRibbonTab GetTabByIndex(int index)
		{
			ArrayList tabs = Tabs;
			return index >= 0 && index < tabs.Count ? (XRibbonTab)tabs[index] : null;
		}

		internal XRibbonTab SelectedTab
		{
			get { return _selectedTab; }
			set { SelectTab(value, _selectedTab); }
		}

		internal int SelectedTabIndex
		{
			get { return _selectedTab == null ? -1 : Tabs.IndexOf(_selectedTab); }
			set
			{
				XRibbonTab tab = GetTabByIndex(value);
				if (tab != null || value < 0)
					SelectedTab = tab;
			}
		}

		/// <summary>Checks the tab (and unchecks the previous one); its groups fill the tab pages area.</summary>
		internal void SelectTab(XRibbonTab tab, XRibbonTab prevTab)
		{
			_selecting = true;
			try
			{
				if (prevTab != null && prevTab != tab)
					prevTab.Checked = false;
				_selectedTab = tab;
				if (tab != null)
				{
					if (!tab.Checked)
						tab.Checked = true;
					tab.RefreshGroups();
				}
			}
			finally
			{
				_selecting = false;
			}
			UpdateActualContentArea();
			if (prevTab != tab)
			{
				if (prevTab != null)
					prevTab.RaiseSelectDeselect();
				if (tab != null)
					tab.RaiseSelectDeselect();
			}
			_ribbon.UpdateState(true, true);
		}

		/// <summary>Called after a click checked another tab.</summary>
		internal void TabWasSelected()
		{
			foreach (XRibbonTab tab in Tabs)
			{
				if (tab.Checked)
				{
					if (_selectedTab != tab)
					{
						_selectedTab = tab;
						tab.RefreshGroups();
					}
					return;
				}
			}
			_selectedTab = null;
		}

		/// <summary>Takes the selection from the tab that is checked now.</summary>
		internal void UpdateSelectedTab()
		{
			TabWasSelected();
			UpdateActualContentArea();
		}

		/// <summary>While the ribbon is minimized, closes the popup of the tab and unchecks it.</summary>
		internal void DeselectHiddenTab(XRibbonTab tab)
		{
			if (!_isHidden || tab == null)
				return;
			if (tab.TabPopup != null && tab.TabPopup.IsDroppedDown)
				tab.TabPopup.IsDroppedDown = false;
			tab.Checked = false;
			if (_selectedTab == tab)
				_selectedTab = null;
		}

		/// <summary>
		/// A tab the user checks (a click on it) becomes the selected tab at once, so that its
		/// groups (or, while minimized, its popup) are there when the click goes on.
		/// </summary>
		private void Tab_CheckedChanged(object sender, EventArgs e)
		{
			XRibbonTab tab = (XRibbonTab)sender;
			if (_selecting || !tab.Checked || tab == _selectedTab)
				return;
			_selectedTab = tab;
			tab.RefreshGroups();
			UpdateActualContentArea();
		}

		/// <summary>Shows the content panel of the selected tab in the tab pages area.</summary>
		internal void UpdateActualContentArea()
		{
			foreach (XRibbonTab tab in Tabs)
				if (_watchedTabs.Add(tab))
					tab.CheckedChanged += Tab_CheckedChanged;
			// a selected tab taken out of the collection hands the selection on to the first visible tab
			if (_selectedTab != null && !Tabs.Contains(_selectedTab))
			{
				_selectedTab = null;
				if (!_isHidden)
					_ribbon.SelectFirstVisibleTab(null);
			}

			Element content = _selectedTab != null ? _selectedTab.ContentPanel : null;
			if (_tabPagesArea.Children.Count == 1 && _tabPagesArea.Children[0] == content)
				return;
			_tabPagesArea.Children.Clear();
			if (content != null)
				_tabPagesArea.Children.Add(content);
			_tabPagesArea.SetDirty(true, true);
		}

		#endregion

		#region Minimized and simplified views

		/// <summary>True while the ribbon is minimized (only the tab row is shown).</summary>
		internal bool IsHidden
		{
			get { return _isHidden; }
		}

		internal bool IsSimplified
		{
			get { return _isSimplified; }
		}

		/// <summary>Minimizes the ribbon or restores it.</summary>
		internal void ToggleRibbon()
		{
			XRibbonTab tab = _selectedTab;
			if (tab != null && tab.TabPopup != null && tab.TabPopup.IsDroppedDown)
				tab.TabPopup.IsDroppedDown = false;
			_isHidden = !_isHidden;
			_tabPagesArea.Visible = !_isHidden;
			if (_isHidden)
			{
				if (tab != null)
					tab.RefreshGroups();
			}
			else if (tab == null)
			{
				_ribbon.SelectFirstVisibleTab(null);
			}
			else
			{
				if (!tab.Checked)
					tab.Checked = true;
				tab.RefreshGroups();
			}
			UpdateActualContentArea();
			UpdateArrowButton();
			_ribbon.UpdateState(true, true);
			_ribbon.RaiseMinimizedChanged();
		}

		/// <summary>Takes the view mode (full or simplified) of the ribbon.</summary>
		internal void UpdateRibbonActualView()
		{
			bool simplified = _ribbon.ViewMode == ViewMode.Simplified && _ribbon.AllowSimplifiedView;
			if (_isSimplified == simplified)
				return;
			_isSimplified = simplified;
			if (Qat.BelowRibbon && _qatVisible)
				PlaceQat();
			foreach (XRibbonTab tab in Tabs)
				foreach (XRibbonGroup group in tab.Groups)
					group.ClearCacheWidthInfo();
			if (_selectedTab != null)
				_selectedTab.RefreshGroups();
			UpdateArrowButton();
			ApplyTheme();
		}

		/// <summary>The arrow switches the view when the ribbon can be simplified, else minimizes it.</summary>
		internal void ClickArrowButton()
		{
			if (_ribbon.AllowSimplifiedView && !_isHidden)
				_ribbon.ViewMode = _isSimplified ? ViewMode.Full : ViewMode.Simplified;
			else if (_ribbon.AllowMinimize || _isHidden)
				ToggleRibbon();
		}

		/// <summary>Shows the arrow when it has something to do, with the glyph of the current state.</summary>
		internal void UpdateArrowButton()
		{
			_arrowPanel.Visible = _ribbon.AllowMinimize || _ribbon.AllowSimplifiedView;
			_arrowPanel.ApplyStyleSet(XStyleSet);
			_arrowPanel.SetDirty();
		}

		#endregion

		#region Theme and layout

		/// <summary>Gives every part the styles of the current ribbon style.</summary>
		internal void ApplyTheme()
		{
			XStyleSet xss = XStyleSet;
			RibbonStyle rs = xss.RibbonStyle;

			Style = xss[XRibbonStyles.Ribbon];
			_headerArea.Style = xss[XRibbonStyles.RibbonHeaderArea];
			_windowHeaderArea.Style = xss[XCommonStyles.SpreadContents];
			_topQatArea.Style = xss[XQatStyles.TopQatArea];
			_formIconArea.Style = xss[XFormAreaStyles.FormIconArea];
			_formIcon.Style = xss[XFormAreaStyles.FormIcon];
			_middleLevelArea.Style = xss[XCommonStyles.SpreadContents];
			_appMenuArea.Style = xss[XCommonStyles.SpreadContents];
			_bottomArea.Style = xss[XRibbonStyles.RibbonBottomArea];
			_tabPagesArea.Style = xss[XRibbonStyles.TabPagesArea];
			_bottomQatArea.Style = xss[XCommonStyles.SpreadContents];
			_bottomQatRow.Style = xss[XQatStyles.QatRowPanel];

			_windowCaption.ApplyStyleSet(xss);
			_windowButtons.ApplyStyleSet(xss);
			_childWindowButtons.ApplyStyleSet(xss);
			AppMenu.ApplyStyleSet(xss);
			if (_backstageView != null)
				_backstageView.ApplyStyleSet(xss);
			Qat.ApplyStyleSet(xss);
			_qatDropDown.ApplyStyleSet(xss);
			_qatShevron.ApplyStyleSet(xss);
			TopToolBar.ApplyStyleSet(xss);
			BottomToolBar.ApplyStyleSet(xss);
			ConfigToolBar.ApplyStyleSet(xss);
			TabArea.ApplyStyleSet(xss);
			_arrowPanel.ApplyStyleSet(xss);
			if (_selectedTab != null)
				_selectedTab.ApplyStyleSet(xss, null);

			SetDirty(true, true);
		}

		/// <summary>Lays the ribbon out across the width it was given, then fits the QAT in the header.</summary>
		public override void Layout(Graphics g)
		{
			base.Layout(g);
			FitQatInHeader(g);
		}

		/// <summary>The elements that accessibility tools see, in visual order.</summary>
		internal ArrayList GetAccChildren()
		{
			ArrayList list = new ArrayList();
			if (_backstageView != null && _backstageView.Visible)
				list.Add(_backstageView);
			if (AppMenu.Visible)
				list.Add(AppMenu);
			if (_qatVisible)
				list.Add(Qat);
			list.Add(_windowCaption);
			if (_windowButtons.Visible)
				list.Add(_windowButtons);
			if (TabArea.Visible)
				list.Add(TabArea);
			if (_selectedTab != null && !_isHidden)
				foreach (Element e in _selectedTab.Content.Children)
					if (e is IRibbonAccessibleElement && e.Visible)
						list.Add(e);
			return list;
		}

		#endregion
	}
}
