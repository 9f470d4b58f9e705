using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using C1.Framework;
#if WPF
using TextRenderer = C1.Util.Win.WpfTextRenderer;
#endif

namespace C1.Win.Ribbon
{
    internal class XRibbonTab : RadioButtonElement, IRibbonElement, IToolTipElement, IKeyTipOwner, IKeyTipGenerator, IRibbonAccessibleElement
    {
        private string _keyTip = string.Empty;
        private ElementAccessibleObject _accObject;
        private RibbonTextElement _textElement;
        private RibbonTabColor _tabColor;
        private XRibbonMoreButton _moreButton;
        private bool _allowDoubleClick;
        private bool _showLabelInToolTip;
        private bool _mouseDownOccured;

        internal List<XRibbonGroup> Groups { get; } = new List<XRibbonGroup>();
        internal List<XRibbonGroupButton> GroupButtons { get; } = new List<XRibbonGroupButton>();
        internal IconSet IconSet { get; } = new IconSet();
        internal bool VisibleComponent { get; set; } = true;

        internal bool AllowDropDown { get; set; } = true;

        // ctor
        internal XRibbonTab(IRibbonItem ribbonItem)
        {
            RibbonItem = ribbonItem;
            ToolTipText = string.Empty;

            ContentPanel = new XTabContentArea(this);

            IconElement = new IconElementWithStates(RibbonItem);
            IconElement.Visible = false;

            _textElement = new RibbonTextElement(null);

            Children.Add(IconElement);
            Children.Add(_textElement);

            _moreButton = new XRibbonMoreButton(RibbonItem);

            IconSet.CollectionChanged += IconSet_CollectionChanged;
        }

        internal void Dispose()
        {
            IconSet.CollectionChanged -= IconSet_CollectionChanged;
            Content.Children.Clear();
            ClearPopupButtons();
            ClearGroupButtons();
            Groups.Clear();
        }

        #region IKeyTipOwner & IKeyTipGenerator

        string IKeyTipOwner.GetKeyTip()
        {
            string s = string.Empty;
            if (IsVisible)
            {
                s = _keyTip;
                if (s.Length == 0)
                {
                    s = RibbonUtil.GetKeyTipFromMnemonic(Text);
                }
            }
            return s;
        }

        Point IKeyTipOwner.GetLocation(Size size, Rectangle rc)
        {
            return new Point((rc.Width - size.Width) / 2 + rc.X, rc.Height * 3 / 4 + rc.Y);
        }

        IKeyTipGenerator IKeyTipOwner.PerformAction()
        {
            PerformClick();
            Application.DoEvents();
            return this;
        }

        void IKeyTipGenerator.EnumerateElements(List<IKeyTipOwner> list)
        {
            if (!Checked) return;
            C1Ribbon rc = (C1Ribbon)RibbonItem.RibbonControl;
            ElementList elements = Content.Children;
            if (rc.Minimized && TabPopup != null)
            {
                elements = (TabPopup.DropDownPane as XRibbonTabPopupPane).ContentPanel.Children;
            }
            for (int i = 0; i < elements.Count; i++)
            {
                Element el = elements[i];
                if (!el.Visible) continue;
                if (el is XRibbonGroupButton)
                {
                    list.Add((XRibbonGroupButton)el);
                    continue;
                }
                XRibbonGroup g = el as XRibbonGroup;
                if (g != null) g.EnumerateKeyTipElements(list);
            }
        }

        void IKeyTipGenerator.ClosePopup()
        {
            if (TabPopup != null) TabPopup.IsDroppedDown = false;
        }

        internal string KeyTip
        {
            get { return _keyTip; }
            set { _keyTip = value != null ? value.ToUpper(System.Globalization.CultureInfo.CurrentCulture) : string.Empty; }
        }

        #endregion

        //===================================================
        
        Element IRibbonAccessibleElement.Element
        {
            get { return this; }
        }
        
        AccessibleObject IRibbonAccessibleElement.AccessibleObject
        {
            get
            {
                if (_accObject == null)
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
                return AccessibleRole.PageTab;
            }
        }

        string IRibbonAccessibleElement.Name
        {
            get
            {
                string s = RibbonItem.Name;
                if (string.IsNullOrEmpty(s))
                {
                    s = Util.RemoveHotKeyPrefix(Text);
                }
                return s;
            }
        }

        string IRibbonAccessibleElement.Value
        {
            get { return string.Empty; }
            set { }
        }

        AccessibleStates IRibbonAccessibleElement.State
        {
            get
            {
                AccessibleStates s = AccessibleStates.None;
                if (Checked)
                {
                    s |= AccessibleStates.Selected;
                }
                if (((C1Ribbon)RibbonItem.RibbonControl).XRibbon.IsHidden)
                {
                    s |= AccessibleStates.HasPopup;
                }
                return s;
            }
        }

        ArrayList IRibbonAccessibleElement.Children
        {
            get
            {
                if (Checked && ((C1Ribbon)RibbonItem.RibbonControl).XRibbon.IsHidden)
                {
                    return TabPopup.DropDownPane.GetAccChildren();
                }
                return null;
            }
        }

        string IRibbonAccessibleElement.DefaultAction
        {
            get
            {
                return "Switch";
            }
        }

        void IRibbonAccessibleElement.DoDefaultAction()
        {
            RaiseOnClick();
        }

        void IRibbonAccessibleElement.Focus()
        {
        }

        //===================================================
        
        internal IconElementWithStates IconElement { get; }

        internal TextElement TextElement
        {
            get { return _textElement; }
        }

        private void IconSet_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateLayoutIfNecessary();
        }

        internal BasePopupForm MoreDropDownFrom
        {
            get { return _moreButton.HostDropDownForm; }
        }

        public IRibbonItem RibbonItem { get; }

        internal RibbonTab RibbonTab
        {
            get { return (RibbonTab)RibbonItem; }
        }

        internal RibbonTabColor TabColor
        {
            get { return _tabColor; }
            set
            {
                if (_tabColor != value)
                {
                    _tabColor = value;
                    var ribbon = (C1Ribbon)RibbonItem.RibbonControl;
                    if (ribbon != null)
                    {
                        ribbon.UpdateState(false);
                    }
                }
            }
        }

        internal string Text
        {
            get { return _textElement.Text; }
            set
            {
                if (value == null) value = string.Empty;
                if (_textElement.Text != value)
                {
                    _textElement.Text = value;
                    IRibbonControl ribbon = RibbonItem.RibbonControl;
                    if (ribbon != null)
                    {
                        if (IsVisible)
                        {
                            ribbon.Update(false, true);
                            SetPreferredTextWidth();
                        }
                    }
                }
            }
        }
        internal Element Content
        {
            get
            {
                return ContentPanel.ContentPanel;
            }
        }

        internal XTabContentArea ContentPanel { get; }

        internal bool IsDesignMode()
        {
            IRibbonControl ribbon = RibbonItem.RibbonControl;
            return (ribbon != null && ribbon.DesignMode);
        }

        internal XRibbonTabPopup TabPopup { get; private set; }

        internal RibbonStyle RibbonStyle
        {
            get
            {
                IRibbonControl rc = RibbonItem.RibbonControl;
                return rc == null ? null : rc.RibbonStyle;
            }
        }

        internal int GetMoreButtonWidth()
        {
            return _moreButton.GetWidth();
        }

        internal void ClearGroupButtons()
        {
            foreach (XRibbonGroupButton gb in GroupButtons)
            {
                gb.DropDownPane.Children.RemoveAt(0);
            }
            GroupButtons.Clear();
        }

        internal void ClearPopupButtons()
        {
            if (TabPopup != null)
            {
                (TabPopup.DropDownPane as XRibbonTabPopupPane).ContentPanel.Children.Clear();
                TabPopup.Dispose();
                TabPopup = null;
            }
        }
        #region Groups and GroupButtons

        internal void UpdateTabContent()
        {
            if (!RibbonItem.Initializing)
            {
                C1Ribbon r = (C1Ribbon)RibbonItem.RibbonControl;
                r.XRibbon.TabWasSelected();
                r.XRibbon.UpdateActualContentArea();
                r.UpdateState(true, true);
            }
        }

        internal Element GetElementAt(int index)
        {
            ElementList top = Content.Children;
            if (top.Count > 0 && top[0] is XRibbonTabPopup)
            {
                top = (TabPopup.DropDownPane as XRibbonTabPopupPane).ContentPanel.Children;
            }
            return top[index];
        }

        internal bool HasVisibleGroups
        {
            get
            {
                return Groups.FirstOrDefault(x => x.Visible) != null;
            }
        }

        internal XRibbonGroup LastVisibleGroup
        {
            get
            {
                return Groups.LastOrDefault(x => x.Visible);
            }
        }

        internal void RefreshGroups()
        {
            _moreButton.ResetItems();
            C1Ribbon ribbon = (C1Ribbon)RibbonItem.RibbonControl;
            ribbon.InGroupRefreshing = true;
            Content.Children.Clear();
            ClearPopupButtons();
            ClearGroupButtons();

            ElementList top = Content.Children;
            XRibbon r = ribbon.XRibbon;
            List<XRibbonGroup> hiddenGroups = new List<XRibbonGroup>();

            if (r.IsHidden)
            {
                TabPopup = new XRibbonTabPopup(RibbonItem);
                top.Add(TabPopup);
                top = (TabPopup.DropDownPane as XRibbonTabPopupPane).ContentPanel.Children;
            }
            for (int i = 0; i < Groups.Count; i++)
            {
                XRibbonGroup g = Groups[i];
                if (g.Sizing == GroupSizing.Medium)
                {
                    g.ResetHiddenItems();
                }
                if (g.Sizing != GroupSizing.Collapsed)
                {
                    top.Add(g);
                    if (!g.Visible && g.RibbonItem.Visible)
                    {
                        hiddenGroups.Add(g);
                    }
                }
                else
                {
                    XRibbonGroupButton gb = g.GroupButton;
                    if (gb == null)
                    {
                        gb = new XRibbonGroupButton(RibbonItem);
                        g.GroupButton = gb;
                    }
                    gb.AssignGroup(g);
                    GroupButtons.Add(gb);
                    top.Add(gb);
                }
            }
            if (r.IsSimplified)
            {
                _moreButton.UpdateContent(Groups);
                if (_moreButton.Visible)
                {
                    top.Add(_moreButton);
                }
            }
            ApplyStyleSet(r.XStyleSet, top);
            ribbon.InGroupRefreshing = false;
        }
        #endregion
        internal void SetToolTip(string s)
        {
            _showLabelInToolTip = false;
            if (s == null) s = string.Empty;
            ToolTipText = s;
        }

        internal void UpdateImages(RibbonStyle rs, StyleImagePalette pal = StyleImagePalette.RibbonItem)
        {
            Color c = Color.Transparent;
            if (rs != null)
            {
                c = rs.GetPaletteColor(pal);
            }
            if (c.A != 0)
            {
                IconElement.Style.ForeColor = c;
            }
            IconElement.ShowAsMonochrome = ShowAsMonochrome.OnMatchedControlColor;
            IconElement.AddVisualStateGroup(IconVisualState.Normal, IconSet);
            IconElement.Visible = !IconElement.IsDefaultImage;
        }

        internal void UpdateSizing(int fullPadding)
        {
            Style s = Style;
            if (s != null)
            {
                if (fullPadding < Util.Scale(4) * 2)
                {
                    fullPadding = Util.Scale(4) * 2;
                }
                Thickness th = new Thickness(fullPadding >> 1, 2, fullPadding - (fullPadding >> 1), 2);
                s.Padding = th;
                if (s.Owner == null)
                {
                    s.Hot.Padding = th;
                    s.Pressed.Padding = th;
                    s.HotPressed.Padding = th;
                }
            }
        }

        internal void UpdateSizing(int padding, bool hideText)
        {
            bool shown = ((_textElement.Text.Length > 0) && (!hideText || IconElement.IsDefaultImage));
            _textElement.Visible = shown;
            if (!shown && _textElement.Text.Length > 0 && (_showLabelInToolTip || ToolTipText.Length == 0) && !IsDesignMode())
            {
                ToolTipText = _textElement.Text;
                _showLabelInToolTip = true;
            }
            else if (_showLabelInToolTip)
            {
                _showLabelInToolTip = false;
                ToolTipText = string.Empty;
            }
            Style s = Style;
            if (s != null)
            {
                Thickness th = shown ?
                    new Thickness(padding, Util.Scale(2))
                    : Util.ThickScale(6, 2);
                s.Padding = th;
                if (s.Owner == null)
                {
                    s.Hot.Padding = th;
                    s.Pressed.Padding = th;
                    s.HotPressed.Padding = th;
                }
            }
        }

        // Update style based on pre-defined XRibbonStyles object.
        protected override bool UpdateStyle(DynamicStyle ds, Element te)
        {
            XStyleSet xss = (XStyleSet)ds.Owner;
            StyleColorSet cs = xss.RibbonStyle.ColorSet;
            StyleColor hotBack;
            XRibbonContextualTabPlace ctp = Parent as XRibbonContextualTabPlace;
            switch (ds.Name)
            {
                case "Tab":
                    if (CheckState == CheckState.Checked)
                    {
                        ds.Border = Util.ThickScale(0, 0, 0, 3);
                        if (ctp != null)
                        {
                            switch (ctp.TabGroup.TabColor)
                            {
                                case RibbonTabColor.Blue:
                                    ds.BorderBrush = cs.GetBrush(StyleColor.TabGroupLine_Blue);
                                    break;
                                case RibbonTabColor.Cyan:
                                    ds.BorderBrush = cs.GetBrush(StyleColor.TabGroupLine_Cyan);
                                    break;
                                case RibbonTabColor.Green:
                                    ds.BorderBrush = cs.GetBrush(StyleColor.TabGroupLine_Green);
                                    break;
                                case RibbonTabColor.Orange:
                                    ds.BorderBrush = cs.GetBrush(StyleColor.TabGroupLine_Orange);
                                    break;
                                case RibbonTabColor.Red:
                                    ds.BorderBrush = cs.GetBrush(StyleColor.TabGroupLine_Red);
                                    break;
                                case RibbonTabColor.Violet:
                                    ds.BorderBrush = cs.GetBrush(StyleColor.TabGroupLine_Violet);
                                    break;
                                case RibbonTabColor.Yellow:
                                    ds.BorderBrush = cs.GetBrush(StyleColor.TabGroupLine_Yellow);
                                    break;
                            }
                        }
                        else
                        {
                            ds.BorderBrush = cs.GetBrush(StyleColor.TabCaptionBorder);
                        }
                    }
                    hotBack = IsHot ? StyleColor.HotTabBack : StyleColor.TabBack;
                    if (cs[hotBack] != Color.Empty)
                    {
                        ds.BackBrushProvider = cs.GetBrushProvider(hotBack);
                    }
                    return true;

                case "TabText":
                    if (!IsEnabled || !RibbonTab.Enabled)
                    {
                        ds.ForeColor = cs[StyleColor.DisabledTabText];
                    }
                    else
                    {
                        if (ctp != null)
                        {
                            switch (ctp.TabGroup.TabColor)
                            {
                                case RibbonTabColor.Blue:
                                    ds.ForeColor = cs[IsHot ? StyleColor.HotTabText_Blue : StyleColor.TabText_Blue];
                                    break;
                                case RibbonTabColor.Cyan:
                                    ds.ForeColor = cs[IsHot ? StyleColor.HotTabText_Cyan : StyleColor.TabText_Cyan];
                                    break;
                                case RibbonTabColor.Green:
                                    ds.ForeColor = cs[IsHot ? StyleColor.HotTabText_Green : StyleColor.TabText_Green];
                                    break;
                                case RibbonTabColor.Orange:
                                    ds.ForeColor = cs[IsHot ? StyleColor.HotTabText_Orange : StyleColor.TabText_Orange];
                                    break;
                                case RibbonTabColor.Red:
                                    ds.ForeColor = cs[IsHot ? StyleColor.HotTabText_Red : StyleColor.TabText_Red];
                                    break;
                                case RibbonTabColor.Violet:
                                    ds.ForeColor = cs[IsHot ? StyleColor.HotTabText_Violet : StyleColor.TabText_Violet];
                                    break;
                                case RibbonTabColor.Yellow:
                                    ds.ForeColor = cs[IsHot ? StyleColor.HotTabText_Yellow : StyleColor.TabText_Yellow];
                                    break;
                            }
                        }
                        else
                        {
                            bool isChecked = (CheckState == CheckState.Checked);
                            if (!isChecked)
                            {
                                if (!IsHot)
                                {
                                    ds.ForeColor = cs[StyleColor.TabText];
                                }
                                else
                                {
                                    Color c = cs[StyleColor.HotTabText];
                                    if (c != Color.Empty)
                                    {
                                        ds.ForeColor = c;
                                    }
                                    else
                                    {
                                        isChecked = true;
                                    }
                                }
                            }
                            if (isChecked)
                            {
                                ds.ForeColor = cs[IsHot ? StyleColor.HotCheckedTabText : StyleColor.SelectedTabText];
                            }
                        }

                        bool leaveFont = IsHot || CheckState == CheckState.Checked;
                        te.Style.Font = xss[leaveFont ? XRibbonStyles.TabHotText : XRibbonStyles.TabText]
                            .Font;
                    }
                    return true;

                case "TabImage":
                    ds.ForeColor = cs[StyleColor.Text];
                    return true;
            }
            return false;
        }
        private void SetPreferredTextWidth()
        {
            XStyleSet xss = ((C1Ribbon)RibbonItem.RibbonControl).XRibbon.XStyleSet;
            Style s1 = xss[XRibbonStyles.TabText];
            Size sz = TextRenderer.MeasureText(Text, s1.Font);
            Style s2 = xss[XRibbonStyles.TabHotText];
            Size sz2 = TextRenderer.MeasureText(Text, s2.Font);
            if (sz2.Width > sz.Width)
            {
                s1 = s2;
                sz = sz2;
            }
            sz = s1.Inflate(sz);
            _textElement.Width = Util.Scale(sz.Width);
        }

        internal void ApplyStyleSet(XStyleSet xss, ElementList list)
        {
            UpdateImages(xss.RibbonStyle);
            Height = xss.RibbonStyle.ConstSet[StyleConst.TabAreaHeight];

            // Clone, so that OwnerColor is preserved.
            Style = xss[XRibbonStyles.Tab].Clone();

            C1Ribbon ribbon = (C1Ribbon)RibbonItem.RibbonControl;
            if (Parent is XRibbonCommonTabPlace)
            {
                UpdateSizing(ribbon.TabPadding, ribbon.HideTabText);
            }
            IconElement.Style = xss[XRibbonStyles.TabImage];
            IconElement.Size = IconElement.Style.Inflate(Util.SizeScale(16, 16));

            _textElement.Height = -1; // Based on style (update it before TextElement.Style)
            _textElement.Style = xss[XRibbonStyles.TabText].Clone();
            SetPreferredTextWidth();

            Content.Style = xss[XRibbonStyles.TabContentArea];
            if (ContentPanel.Visible) ContentPanel.ApplyStyleSet(xss);

            if (Checked)
            {
                if (list == null && TabPopup == null)
                {
                    list = Content.Children;
                }
                if (list != null)
                {
                    foreach (Element el in list)
                    {
                        XRibbonGroup grp = el as XRibbonGroup;
                        if (grp != null)
                        {
                            grp.ApplyStyleSet(xss);
                            continue;
                        }
                        XRibbonGroupButton gbtn = el as XRibbonGroupButton;
                        if (gbtn != null)
                        {
                            gbtn.ApplyStyleSet(xss);
                            continue;
                        }
                        XRibbonMoreButton mbtn = el as XRibbonMoreButton;
                        if (mbtn != null)
                        {
                            mbtn.ApplyStyleSet(xss);
                        }
                    }
                }
            }
        }

        private void UpdateLayoutIfNecessary()
        {
            IRibbonControl rib = RibbonItem.RibbonControl;
            if (rib != null)
            {
                if (IsVisible)
                {
                    rib.Update(true, true);
                }
                else
                {
                    rib.Update(true);
                }
            }
        }

        internal void RaiseOnClick()
        {
            OnClick();
        }

        protected override void OnClick()
        {
            if (Checked) return;
            base.OnClick();

            C1Ribbon rc = (C1Ribbon)RibbonItem.RibbonControl;
            if (((IRibbonItem)rc).Initializing) return;
            IRibbonClientDesigner cd = ((IRibbonControl)rc).ClientDesigner;
            if (cd != null)
            {
                cd.SelectionService.SetSelectedComponents(new IComponent[0], SelectionTypes.Replace);
                cd.SelectionService.SetSelectedComponents(new IComponent[] { (Component)RibbonItem }, SelectionTypes.Replace);
            }
            rc.CloseAllPopups();
            rc.UpdateLastSelectedTabIndex();
            RaiseSelectDeselect();
            if (!Checked) return;
            if (TabPopup != null && AllowDropDown)
            {
                TabPopup.IsDroppedDown = true;
            }
            Content.SetDirty();
            rc.InSelTabChanging = rc.Minimized;
            try
            {
                rc.RaiseSelectedTabChanged();
            }
            finally
            {
                rc.InSelTabChanging = false;
            }
        }

        public override void OnDoubleClick(EventArgs e)
        {
            if (_allowDoubleClick)
            {
                RibbonTab rt = (RibbonTab)RibbonItem;
                if (!rt.Initializing)
                {
                    rt.RaiseDoubleClick();
                    if (rt.Ribbon.AllowMinimize)
                    {
                        if (TabPopup != null) TabPopup.IsDroppedDown = false;
                        rt.Ribbon.XRibbon.ToggleRibbon();
                    }
                }
            }
            base.OnDoubleClick(e);
        }

        public override Element HitTest(Point pt)
        {
            if (!IsDesignMode()) return base.HitTest(pt);
            if (!Visible || !Bounds.Contains(pt))
            {
                return null;
            }
            Rectangle rcMargins = RenderStyle.MarginsRtl.Deflate(Bounds);
            if (!rcMargins.Contains(pt))
            {
                return null;
            }
            return this;
        }

        protected override void OnStateChanged(Element.ElementFlags oldFlags)
        {
            base.OnStateChanged(oldFlags);
            if (IsHot ^ ((oldFlags & Element.ElementFlags.Hot) == Element.ElementFlags.Hot))
            {
                RaiseMouseEnterLeave();
            }
        }

        public override void OnMouseDown(MouseEventArgs e)
        {
            _allowDoubleClick = false;
            if (!IsHot) return;
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
            {
                _allowDoubleClick = true;
                _mouseDownOccured = true;
                OnClick();
            }
            else if (e.Button == MouseButtons.Right)
            {
                C1Ribbon cr = RibbonItem.RibbonControl as C1Ribbon;
                if (cr != null)
                {
                    cr.XRibbon.TabArea.PrepareRightClick(e);
                }
            }
        }

        public override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_mouseDownOccured)
            {
                IsHot = RibbonUtil.IsElementHot(this);
            }
        }

        public override void OnMouseUp(MouseEventArgs e)
        {
            if (!IsHot)
            {
                if (!IsDesignMode())
                {
                    IsHot = true;
                }
                else if (e.Button == MouseButtons.Left)
                {
                    OnClick();
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                C1Ribbon cr = RibbonItem.RibbonControl as C1Ribbon;
                if (cr != null)
                {
                    cr.XRibbon.TabArea.PerformRightClick(e);
                }
            }
            if (e.Button == MouseButtons.Left)
            {
                _mouseDownOccured = false;
            }
        }

        public override void OnMouseLostCapture(MouseEventArgs e)
        {
            _mouseDownOccured = false;
        }
        
        internal void RaiseSelectDeselect()
        {
            RibbonTab rt = RibbonItem as RibbonTab;
            if (rt != null)
            {
                if (Checked) rt.RaiseSelect(); else rt.RaiseDeselect();
            }
        }

        internal void RaiseMouseEnterLeave()
        {
            RibbonTab rt = RibbonItem as RibbonTab;
            if (rt != null)
            {
                if (IsHot) rt.RaiseMouseEnter(); else rt.RaiseMouseLeave();
            }
        }
    }
}
