/*
 * Lays out one ribbon group as a dock panel: a separator on the right, a caption strip at the
 * bottom holding the label and an initially hidden launcher button, and a flow panel of items
 * filling the rest. Changes to sizing, caption trimming, text or launcher visibility update the
 * label text and style, and some of them ask the owning control to relayout. To shrink the group,
 * items are moved from the end of the content area into a hidden list, with nested toolbars shrunk
 * one item at a time first; GetMoreItems gathers what is hidden, and ResetHiddenItems restores it.
 * Width caches keyed by sizing are kept apart for simplified and classic layouts. Right clicks on
 * the caption go through prepare, update and perform steps that share one flag before a context
 * menu opens.
 */
using C1.Framework;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Group and IsEnabled cast RibbonItem directly to RibbonGroup, so they throw
    /// InvalidCastException for any other kind of item.
    /// </summary>
    internal class XRibbonGroup : DockPanel, IRibbonElement, IRibbonAccessibleElement
    {
        #region Fields

        /// <summary>
        /// Created on first request by the AccessibleObject getter and reused after that.
        /// </summary>
        private ElementAccessibleObject _accObject;
        private DockPanel _captionArea;
        private RowPanel _centerPane;
        private RibbonGroupTextElement _labelElement;
        private GroupSizing _sizing;
        /// <summary>
        /// Set when the right button goes down. Cleared as soon as the pointer leaves the caption
        /// area or the group stops being hot. PerformRightClick reads and clears it.
        /// </summary>
        private bool _readyForRightClick;
        /// <summary>
        /// When true, HasLongCaption is false whatever the sizing, so the label shows no text.
        /// </summary>
        private bool _trimLongCaption;
        /// <summary>
        /// Keeps hidden elements in their original order. HideLastItem inserts at the front, so
        /// hiding C and then B from [A,B,C] gives [B,C], and ResetHiddenItems appends that back as
        /// [A,B,C].
        /// </summary>
        private List<XRibbonElement> _hiddenElements;
        /// <summary>
        /// Group width for each sizing in the classic layout. CacheWidthInfo returns this one when
        /// XRibbon is not simplified.
        /// </summary>
        private Dictionary<GroupSizing, int> _cacheWidthInfo;
        /// <summary>
        /// Same as the classic cache, but used while XRibbon.IsSimplified is true.
        /// </summary>
        private Dictionary<GroupSizing, int> _simplifiedCacheWidthInfo;

        #endregion

        #region Private Fields

        private string _text = string.Empty;

        #endregion Private Fields

        #region Internal Properties

        internal string LauncherKeyTip { get; set; } = string.Empty;
        internal string GroupKeyTip { get; set; } = string.Empty;

        internal string GroupToolTip { get; set; } = string.Empty;

        #endregion Internal Properties

        #region Construction

        /// <summary>
        /// The launcher starts hidden, so HasLauncherButton is false until it is set. The
        /// separator's width and style are only set later, by ApplyStyleSet.
        /// </summary>
        internal XRibbonGroup(IRibbonItem ribbonItem)
        {
            _cacheWidthInfo = new Dictionary<GroupSizing, int>();
            _simplifiedCacheWidthInfo = new Dictionary<GroupSizing, int>();
            RibbonItem = ribbonItem;
            GroupSeparator = new Element();
            AddChild(GroupSeparator, DockStyle.Right);

            _captionArea = new DockPanel();
            AddChild(_captionArea, DockStyle.Bottom);
            Launcher = new XRibbonLauncherButton(ribbonItem);
            Launcher.Visible = false;
            _captionArea.AddChild(Launcher, DockStyle.Right);
            LabelArea = new RowPanel();
            _captionArea.AddChild(LabelArea, DockStyle.Fill);
            // The label's text is driven by HasLongCaption through the Sizing, Text and
            // TrimLongCaption setters.
            _labelElement = new RibbonGroupTextElement(this);
            LabelArea.Children.Add(_labelElement);
            // ContentArea is wrapped in _centerPane. The wrapper gets its own style and hot state,
            // separate from the content area.
            ContentArea = new FlowPanel();
            _centerPane = new RowPanel();
            _centerPane.Children.Add(ContentArea);
            AddChild(_centerPane, DockStyle.Fill);
            // Lets the group itself be found by hit testing, so it receives mouse events even
            // where no child covers the point.
            HitTestable = true;
            _hiddenElements = new List<XRibbonElement>();
        }

        /// <summary>
        /// Releases only the group button and nulls it, so a second call does nothing.
        /// </summary>
        internal void Dispose()
        {
            if (GroupButton != null)
            {
                GroupButton.Dispose();
                GroupButton = null;
            }
        }
        #endregion Construction

        /// <summary>
        /// Adds key-tip owners in order: content items first (through RibbonUtil), then the
        /// launcher, but only while it is visible.
        /// </summary>
        internal void EnumerateKeyTipElements(List<IKeyTipOwner> list)
        {
            RibbonUtil.EnumKeyTipElements(list, ContentArea.Children);

            if (Launcher.Visible)
                list.Add(Launcher);
        }
        #region IRibbonAccessibleElement

        Element IRibbonAccessibleElement.Element
        {
            get { return this; }
        }

        AccessibleObject IRibbonAccessibleElement.AccessibleObject
        {
            get
            {
                if (_accObject == null)
                    _accObject = new ElementAccessibleObject(this);
                return _accObject;
            }
        }

        AccessibleRole IRibbonAccessibleElement.Role
        {
            get { return AccessibleRole.Grouping; }
        }

        /// <summary>
        /// Uses the item's Name. When that is null or empty, falls back to the caption with its
        /// hot-key prefix removed.
        /// </summary>
        string IRibbonAccessibleElement.Name
        {
            get
            {
                string name = RibbonItem.Name;
                if (string.IsNullOrEmpty(name))
                    name = Util.RemoveHotKeyPrefix(Text);
                return name;
            }
        }

        string IRibbonAccessibleElement.Value
        {
            get { return string.Empty; }
            set { }
        }

        AccessibleStates IRibbonAccessibleElement.State
        {
            get { return AccessibleStates.None; }
        }

        /// <summary>
        /// Builds a new list on each call, holding content items and then the launcher when it is
        /// shown.
        /// </summary>
        ArrayList IRibbonAccessibleElement.Children
        {
            get
            {
                ArrayList list = new ArrayList();
                RibbonUtil.EnumAccItems(list, ContentArea.Children);
                if (HasLauncherButton)
                    list.Add(Launcher);
                return list;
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

        #region Properties

        internal FlowPanel ContentArea { get; }

        internal XRibbonLauncherButton Launcher { get; }

        internal RowPanel LabelArea { get; }

        internal TextElement LabelElement => _labelElement;

        internal IconSet Icons => Group.SharedGroup.IconSet;

        public IRibbonItem RibbonItem { get; }


        /// <summary>
        /// Gets or sets current height of the ContentArea.
        /// </summary>
        internal int ContentAreaHeight { get; private set; }

        /// <summary>
        /// Does nothing unless the value changes. Before the ribbon element is created, only the
        /// field is stored, and ApplyStyleSet picks it up later.
        /// </summary>
        internal GroupSizing Sizing
        {
            get { return _sizing; }
            set
            {
                if (_sizing != value)
                {
                    var previousSizing = _sizing;
                    _sizing = value;
                    var control = RibbonItem.RibbonControl;
                    var ribbon = control as C1Ribbon;
                    if (ribbon != null && ribbon.IsRibbonElementCreated())
                    {
                        var xss = control.XStyleSet;
                        // Going from Full to TrimGroupCaption changes only the caption, so item
                        // elements are not told about the new sizing in that one case.
                        if (!(previousSizing == GroupSizing.Full && _sizing == GroupSizing.TrimGroupCaption))
                        {
                            var list = RibbonItem.GetElements(ItemListType.Items);
                            if (list != null)
                            {
                                foreach (XRibbonElement item in list)
                                    item.UpdateGroupSizing(value, xss);
                            }
                        }
                        // Read after _sizing has been updated, so the label follows the new
                        // sizing. For example, moving to TrimGroupCaption clears the text and
                        // applies the trimmed label style.
                        if (HasLongCaption)
                        {
                            _labelElement.Text = _text;
                            LabelArea.Style = xss[XGroupStyles.GroupLabelArea];
                        }
                        else
                        {
                            _labelElement.Text = string.Empty;
                            LabelArea.Style = xss[XGroupStyles.TrimmedLabelArea];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stores the sizing without touching elements, label or styles. The caller must refresh
        /// those itself.
        /// </summary>
        internal void SetSizingDirect(GroupSizing sizing)
        {
            _sizing = sizing;
        }

        /// <summary>
        /// True only for Full or Collapsed sizing while trimming is off.
        /// </summary>
        internal bool HasLongCaption
        {
            get { return !_trimLongCaption && (_sizing == GroupSizing.Full || _sizing == GroupSizing.Collapsed); }
        }

        internal RibbonGroup Group
        {
            get { return (RibbonGroup)RibbonItem; }
        }

        internal int CollapseIndex { get; set; }

        /// <summary>
        /// When the long caption is shown, the label text changes at once. A relayout is requested
        /// only in Full sizing, where the caption can change the group width. Otherwise the label
        /// is only marked dirty.
        /// </summary>
        internal string Text
        {
            get { return _text; }
            set
            {
                if (_text != value)
                {
                    _text = value;
                    if (HasLongCaption)
                    {
                        _labelElement.Text = value;
                        if (_sizing == GroupSizing.Full)
                        {
                            UpdateRibbonSize();
                            return;
                        }
                    }
                    else
                        _labelElement.SetDirty();
                }
            }
        }

        /// <summary>
        /// Showing or hiding the launcher changes the caption strip, so each real change asks the
        /// control to relayout.
        /// </summary>
        internal bool HasLauncherButton
        {
            get { return Launcher.Visible; }
            set
            {
                if (Launcher.Visible != value)
                {
                    Launcher.Visible = value;
                    UpdateRibbonSize();
                }
            }
        }

        internal bool LauncherEnabled
        {
            get { return Launcher.Enabled; }
            set { Launcher.Enabled = value; }
        }

        /// <summary>
        /// Before the ribbon element exists, only the label text is switched; the label style is
        /// left for ApplyStyleSet. Afterwards, both style and text switch, and restoring the
        /// caption relayouts only in Full sizing.
        /// </summary>
        internal bool TrimLongCaption
        {
            get { return _trimLongCaption; }
            set
            {
                if (_trimLongCaption != value)
                {
                    _trimLongCaption = value;
                    var control = RibbonItem.RibbonControl;
                    var ribbon = control as C1Ribbon;
                    if (ribbon != null && ribbon.IsRibbonElementCreated())
                    {
                        if (HasLongCaption)
                        {
                            LabelArea.Style = control.XStyleSet[XGroupStyles.GroupLabelArea];
                            _labelElement.Text = _text;
                            if (_sizing == GroupSizing.Full)
                            {
                                UpdateRibbonSize();
                                return;
                            }
                        }
                        else
                        {
                            LabelArea.Style = control.XStyleSet[XGroupStyles.TrimmedLabelArea];
                            _labelElement.Text = string.Empty;
                            return;
                        }
                    }
                    else
                    {
                        if (HasLongCaption)
                            _labelElement.Text = _text;
                        else
                            _labelElement.Text = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true if the group is showing in the QAT DropDown.
        /// </summary>
        internal bool IsHostedInQAT
        {
            get
            {
                // Looks only at the direct parent. PerformRightClick instead searches every
                // ancestor for a drop-down pane.
                XRibbonDropDownPane pane = Parent as XRibbonDropDownPane;
                return (pane != null && pane.OwnerDropDown is XRibbonQatGroupButton);
            }
        }

        /// <summary>
        /// Returns true if the group is hosted in the top toolbar or in a QAT shown above the ribbon.
        /// </summary>
        internal bool IsHostedInTopBar
        {
            get
            {
                // When the owner is not a RibbonQat, the ?. gives null and null == false is false.
                // So the only QAT that counts is one with BelowRibbon false.
                return (RibbonItem.Owner is RibbonTopToolBar) || (RibbonItem.Owner as RibbonQat)?.BelowRibbon == false;
            }
        }

        internal string LauncherToolTip
        {
            get { return Launcher.ToolTip; }
            set { Launcher.ToolTip = value; }
        }

        internal bool IsDesignMode()
        {
            // False when there is no ribbon control.
            IRibbonControl control = RibbonItem.RibbonControl;
            return control != null && control.DesignMode;
        }

        internal XRibbonTab XRibbonTab
        {
            get
            {
                // Null when the group's owner is not a RibbonTab, for example a group hosted in a
                // QAT or toolbar.
                var tab = RibbonItem.Owner as RibbonTab;
                if (tab != null)
                    return tab.XRibbonTab;
                else
                    return null;
            }
        }

        internal XRibbon XRibbon
        {
            get
            {
                // Null unless the control is a C1Ribbon. HasGroupWidthInfo, CacheWidthInfo and
                // IsHostedInSimplified read it without a null check.
                var ribbon = RibbonItem.RibbonControl as C1Ribbon;
                if (ribbon != null)
                    return ribbon.XRibbon;
                else
                    return null;
            }
        }

        internal XRibbonGroupButton GroupButton
        {
            get;
            set;
        }

        internal RibbonStyle RibbonStyle
        {
            get
            {
                var control = RibbonItem.RibbonControl;
                return control != null ? control.RibbonStyle : null;
            }
        }

        internal Element GroupSeparator { get; }

        internal bool HasItemsInArea => ContentArea.Children.Count > 0;

        /// <summary>
        /// The cache is chosen by the layout mode at call time. Widths measured in one mode stay
        /// cached when the mode switches and are used again on return.
        /// </summary>
        internal bool HasGroupWidthInfo
        {
            get
            {
                if (XRibbon.IsSimplified)
                {
                    return _simplifiedCacheWidthInfo.Count > 0;
                }
                return _cacheWidthInfo.Count > 0;
            }
        }

        internal Dictionary<GroupSizing, int> CacheWidthInfo
        {
            get
            {
                return XRibbon.IsSimplified ? _simplifiedCacheWidthInfo : _cacheWidthInfo;
            }
        }

        /// <summary>
        /// While true, ClearCacheWidthInfo leaves both caches untouched.
        /// </summary>
        internal bool StopCacheReset { get; set; } = false;
        #endregion
        #region Methods

        /// <summary>
        /// Clears the classic and simplified caches together, unless StopCacheReset is set.
        /// </summary>
        internal void ClearCacheWidthInfo()
        {
            if (!StopCacheReset)
            {
                _cacheWidthInfo.Clear();
                _simplifiedCacheWidthInfo.Clear();
            }
        }

        /// <summary>
        /// Gathers items first from the last toolbar still in the content area, then from hidden
        /// elements marked both AllowShowInMore and ShowInMore. Hidden toolbars contribute their
        /// own hidden items, not themselves.
        /// </summary>
        internal List<XRibbonElement> GetMoreItems()
        {
            var items = new List<XRibbonElement>();

            // A partly shrunk toolbar stays in the content area (see HideLastItem), so the items
            // it has hidden are only reachable through it here.
            var lastRipple = ContentArea.Children.Last as XRibbonToolBar;
            if (lastRipple != null)
            {
                var fromLastRipple = lastRipple.GetMoreItems();
                if (fromLastRipple.Count() > 0)
                    items.AddRange(fromLastRipple);
            }
            foreach (var element in _hiddenElements.Where(x => x.AllowShowInMore && x.ShowInMore))
            {
                var ripple = element as XRibbonToolBar;
                if (ripple != null)
                {
                    var innerItems = ripple.GetMoreItems();
                    if (innerItems.Count() > 0)
                        items.AddRange(innerItems);
                }
                else
                    items.Add(element);
            }
            return items;
        }
        /// <summary>
        /// Toolbars are emptied first so that a later reset also restores their inner items. Then
        /// every child goes to the front of the hidden list, keeping the order.
        /// </summary>
        internal void HideAllItems()
        {
            var items = new List<XRibbonElement>();
            foreach (XRibbonElement item in ContentArea.Children)
            {
                var ripple = item as XRibbonToolBar;
                if (ripple != null)
                    ripple.HideAllItems();

                items.Add(item);
            }
            ContentArea.Children.Clear();
            _hiddenElements.InsertRange(0, items);
        }

        /// <summary>
        /// Does nothing when the content area is empty or its last child is not an XRibbonElement.
        /// For a toolbar with 3 items, the first two calls each hide one inner item and return; the
        /// third call empties it, so the toolbar itself moves to the hidden list.
        /// </summary>
        internal void HideLastItem()
        {
            var lastItem = ContentArea.Children.Last as XRibbonElement;
            if (lastItem != null)
            {
                var ripple = lastItem as XRibbonToolBar;
                if (ripple != null)
                {
                    ripple.HideLastItem();
                    if (ripple.Children.Count > 0)
                        return;
                }
                ContentArea.Children.Remove(lastItem);
                _hiddenElements.Insert(0, lastItem);
            }
        }

        /// <summary>
        /// Restores toolbars still visible first. Then the hidden elements are appended at the end,
        /// and hidden toolbars are reset after they are back. The list is cleared last.
        /// </summary>
        internal void ResetHiddenItems()
        {
            foreach (XRibbonElement item in ContentArea.Children)
            {
                var ripple = item as XRibbonToolBar;
                if (ripple != null)
                    ripple.ResetHiddenItems();
            }
            // Skipping the block when nothing is hidden avoids an empty AddRange on the content
            // area.
            if (_hiddenElements.Count > 0)
            {
                ContentArea.Children.AddRange(_hiddenElements);
                foreach (XRibbonToolBar item in _hiddenElements.Where(x => x is XRibbonToolBar))
                {
                    item.ResetHiddenItems();
                }
                _hiddenElements.Clear();
            }
        }

        /// <summary>
        /// Requests an update only when the group has an owner with a control and the group is
        /// visible.
        /// </summary>
        internal void UpdateRibbonSize()
        {
            IRibbonItem own = RibbonItem.Owner;
            if (own != null)
            {
                IRibbonControl control = own.RibbonControl;
                if (control != null && IsVisible)
                {
                    control.Update(false, true);
                }
            }
        }

        /// <summary>
        /// A group owned by a QAT group button refreshes that button's tooltip and stops.
        /// Otherwise, only a drop-down pane parent owned by an XRibbonGroupButton is refreshed.
        /// </summary>
        internal void UpdateToolTips()
        {
            var qatGroupButton = RibbonItem.Owner as RibbonQatGroupButton;
            if (qatGroupButton != null)
            {
                qatGroupButton.XRibbonQatGroupButton.UpdateToolTip();
                return;
            }
            var pane = Parent as XRibbonDropDownPane;
            if (pane != null && pane.OwnerDropDown is XRibbonGroupButton)
            {
                ((XRibbonGroupButton)pane.OwnerDropDown).UpdateToolTip();
            }
        }

        /// <summary>
        /// Handles only the dynamic "GroupLabelText" style, coloring the caption by IsEnabled
        /// (which also checks the tab). Returns true only for that style, false for any other.
        /// </summary>
        protected override bool UpdateStyle(DynamicStyle ds, Element te)
        {
            var colors = ((XStyleSet)ds.Owner).RibbonStyle.ColorSet;
            if (ds.Name == "GroupLabelText")
            {
                ds.ForeColor = colors[IsEnabled ? StyleColor.GroupCaptionText : StyleColor.GroupCaptionDisabledText];
                return true;
            }
            return false;
        }
        #endregion
        /// <summary>
        /// Simplified layout applies only outside the QAT drop-down, which keeps the classic group
        /// shape.
        /// </summary>
        private bool IsHostedInSimplified => XRibbon.IsSimplified && !IsHostedInQAT;

        /// <summary>
        /// Group height is the content-area constant, or the simplified constant, minus the
        /// vertical paddings of the tab content and pages areas. For example, 100 minus 4 and 6
        /// gives 90, and a label area 22 high then leaves ContentAreaHeight 68.
        /// </summary>
        internal void ApplyStyleSet(XStyleSet xss)
        {
            RibbonStyle rs = xss.RibbonStyle;
            int tabHeight = rs.ConstSet[StyleConst.ContentAreaHeight];
            if (IsHostedInSimplified)
                tabHeight = rs.ConstSet[StyleConst.SimplifiedContentAreaHeight];
            tabHeight -= xss[XRibbonStyles.TabContentArea].Padding.Height;
            tabHeight -= xss[XRibbonStyles.TabPagesArea].Padding.Height;
            Height = tabHeight;
            Style = xss[XCommonStyles.SpreadContents];
            // A group shown in its own popup pane has no separator.
            if (Parent is XRibbonGroupPopupPane)
                GroupSeparator.Visible = false;
            else
            {
                GroupSeparator.Width = 1;
                GroupSeparator.Style = xss[XGroupStyles.GroupSeparator];
                GroupSeparator.Visible = true;
            }
            _centerPane.Style = xss[XGroupStyles.CenterGroupPane];
            ContentArea.Style = xss[XGroupStyles.GroupContentArea];
            _captionArea.Style = xss[XGroupStyles.GroupCaptionArea];
            _labelElement.Height = -1;
            _labelElement.Style = xss[XGroupStyles.GroupLabelText];
            // Chooses the label area style by whether the long caption is currently shown.
            if (HasLongCaption)
                LabelArea.Style = xss[XGroupStyles.GroupLabelArea];
            else
                LabelArea.Style = xss[XGroupStyles.TrimmedLabelArea];
            if (IsHostedInSimplified)
            {
                _captionArea.Visible = false;
            }
            else
            {
                _captionArea.Visible = true;
            }
            Size arrowSize = rs.GlyphSet.GetSize(StyleGlyph.DialogLauncher);
            int launcherHeight = xss[XGroupStyles.LauncherInner].InflateHeight(arrowSize.Height);
            // Makes the label row tall enough for either the caption font or the launcher glyph,
            // whichever is higher.
            LabelArea.Height = Math.Max(LabelArea.Style.InflateHeight(xss.GroupTextFontHeight), launcherHeight);
            Launcher.ApplyStyleSet(xss);
            this.ContentAreaHeight = tabHeight - LabelArea.Height;
            // Only XRibbonElement children are restyled; other elements are skipped.
            foreach (Element child in ContentArea.Children)
            {
                var el = child as XRibbonElement;
                if (el != null)
                {
                    el.ApplyStyleSet(xss);
                }
            }
        }

        /// <summary>
        /// Cancels a pending right click when the pointer is outside the caption area, or when the
        /// group is not hot, unless the group is disabled under a hot parent. So the menu comes
        /// only from the caption.
        /// </summary>
        internal void UpdateRightClick(MouseEventArgs e)
        {
            if (_readyForRightClick)
            {
                if (!IsHot && !(!IsEnabled && RibbonUtil.HasHotParent(this))
                    || !((XView)HostControl).GetBounds(_captionArea).Contains(e.Location))
                    _readyForRightClick = false;
            }
        }

        /// <summary>
        /// Checks the press position at once, so a right press outside the caption never arms the
        /// menu.
        /// </summary>
        internal void PrepareRightClick(MouseEventArgs e)
        {
            _readyForRightClick = true;
            UpdateRightClick(e);
        }

        /// <summary>
        /// Checks again with the release position, then clears the flag so one press opens at most
        /// one menu. The menu opens only when the ribbon allows context menus.
        /// </summary>
        internal void PerformRightClick(MouseEventArgs e)
        {
            UpdateRightClick(e);
            if (_readyForRightClick)
            {
                _readyForRightClick = false;
                var ribbon = RibbonItem.RibbonControl as C1Ribbon;
                if (ribbon != null && ribbon.AllowContextMenu)
                {
                    bool hostedInQAT = false;
                    XRibbonDropDownPane pane = (XRibbonDropDownPane)GetParentOfType(typeof(XRibbonDropDownPane));
                    if (pane != null && pane.OwnerDropDown is XRibbonQatGroupButton)
                        hostedInQAT = true;
                    ribbon.XRibbon.ContextMenuHolder.ShowRibbonContextMenu(RibbonItem, hostedInQAT, false, HostControl.PointToScreen(e.Location), null);
                }
            }
        }

        /// <summary>
        /// Also false when the owning tab is disabled. A group with no tab uses only the base
        /// result.
        /// </summary>
        public override bool IsEnabled
        {
            get
            {
                var enabled = base.IsEnabled;
                if (enabled)
                {
                    var tab = ((RibbonGroup)RibbonItem).Tab;
                    if (tab != null)
                        enabled = tab.Enabled;
                }
                return enabled;
            }
        }

        /// <summary>
        /// Outside design mode, the base hit test is used. In design mode, children are tested from
        /// last to first with the point made local, and the point is shifted back before the
        /// group's margin-deflated bounds are checked.
        /// </summary>
        public override Element HitTest(Point pt)
        {
            if (!IsDesignMode())
                return base.HitTest(pt);
            if (!Visible || !Bounds.Contains(pt))
                return null;
            if (HasChildren)
            {
                pt.Offset(-Bounds.X, -Bounds.Y);
                for (int i = Children.Count - 1; i >= 0; i--)
                {
                    Element el = Children[i];
                    if (el != null)
                    {
                        Element result = el.HitTest(pt);
                        if (result != null)
                            return result;
                    }
                }
                pt.Offset(Bounds.X, Bounds.Y);
            }
            var r = RenderStyle.MarginsRtl.Deflate(Bounds);
            if (!r.Contains(pt))
                return null;
            return this;
        }

        /// <summary>
        /// When the hot flag flips, the real mouse position is checked again. The group stays hot
        /// only if it is visible and enabled and the pointer is inside its margin-deflated bounds;
        /// the inner panes follow that result.
        /// </summary>
        protected override void OnStateChanged(Element.ElementFlags oldFlags)
        {
            base.OnStateChanged(oldFlags);
            var hot = IsHot;
            if (hot ^ ((oldFlags & ElementFlags.Hot) == ElementFlags.Hot))
            {
                var mouseIsOn = false;
                var hostControl = (XView)HostControl;
                if (hostControl != null && IsVisible && IsEnabled && !hostControl.IsDisposed && Util.IsMouseInWindow(hostControl.Handle))
                {
                    var r = hostControl.GetBounds(this);
                    r = RenderStyle.MarginsRtl.Deflate(r);
                    var p = hostControl.PointToClient(Control.MousePosition);
                    if (r.Contains(p))
                    {
                        mouseIsOn = true;
                    }
                }
                if (hot != mouseIsOn)
                    SetFlags(ElementFlags.Hot, mouseIsOn, false);
                _centerPane.IsHot = mouseIsOn;
                _captionArea.IsHot = mouseIsOn;
                // Enter or leave is raised only when the final state differs from the old flag.
                // For example, hot set but corrected back to false raises nothing.
                if (mouseIsOn ^ ((oldFlags & ElementFlags.Hot) == ElementFlags.Hot))
                {
                    if (mouseIsOn)
                        RaiseMouseEnter();
                    else
                        RaiseMouseLeave();
                }
            }
        }

        /// <summary>
        /// A right press always arms the context menu, even when the group is disabled or not hot.
        /// </summary>
        public override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                PrepareRightClick(e);

            if (IsEnabled && IsHot)
                base.OnMouseDown(e);
        }

        /// <summary>
        /// A disabled group passes hot state to its nearest enabled parent. A group that is not hot
        /// becomes hot instead of running base handling. The right button performs the menu in
        /// every case.
        /// </summary>
        public override void OnMouseUp(MouseEventArgs e)
        {
            if (!IsEnabled)
            {
                var parent = RibbonUtil.FindEnabledParent(this);
                if (parent != null)
                    parent.IsHot = true;
            }
            else if (!IsHot)
            {
                IsHot = true;
            }
            else
                base.OnMouseUp(e);

            if (e.Button == MouseButtons.Right)
                PerformRightClick(e);
        }

        /// <summary>
        /// Works only when dirty. Inside a group popup, the popup's view is sized from the laid-out
        /// size plus fixed margins, except while the popup reports InternalResizing.
        /// </summary>
        public override void Layout(System.Drawing.Graphics g)
        {

            if (IsDirty)
            {
                base.Layout(g);
                int width = this.Width;
                int height = this.Height;
                 if (Parent is XRibbonGroupPopupPane)
                {
                    var popup = ((XRibbonGroupPopupPane)Parent).OwnerDropDown.PopupForm;
                    if (!popup.InternalResizing)
                    {
                        width += 2;
                        height += 4;
                        popup.XView.SetBounds(0, 0, width, height);
                    }
                }
            }
        }

        /// <summary>
        /// Forwarded only when RibbonItem is a RibbonGroup; otherwise nothing is raised.
        /// </summary>
        internal void RaiseMouseEnter()
        {
            RibbonGroup group = RibbonItem as RibbonGroup;
            if (group != null)
                group.RaiseMouseEnter();
        }

        internal void RaiseMouseLeave()
        {
            RibbonGroup group = RibbonItem as RibbonGroup;
            if (group != null)
                group.RaiseMouseLeave();
        }
    }
}
