using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Globalization;
using C1.Framework;
using C1.Util.Win;
using C1.Win.Ribbon.Localization;
using C1.Win.Themes.Shared;
using System.Linq;
using C1.Win.SuperTooltip;
using PopupEventHandler = C1.Win.SuperTooltip.PopupEventHandler;
using PopupEventArgs = C1.Win.SuperTooltip.PopupEventArgs;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// <see cref="C1.Win.Ribbon.C1Ribbon"/> organizes related commands into tabs and groups.
    /// </summary>
    /// <remarks>
    /// <para>The <see cref="C1.Win.Ribbon.C1Ribbon"/> control is a Windows Forms implementation of the Ribbon in Microsoft Office 2007-2010. To add tabs, groups, and buttons to this control, edit the C1Ribbon Collection Editor at design-time or create them dynamically at runtime.</para>
    /// </remarks>
    [Designer("C1.Win.Ribbon.Design.C1RibbonDesigner, C1.Win.Ribbon.6.Design, Version=6.0.20213.530")]
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(C1Ribbon), "C1Ribbon.png")]
    [C1Description("C1Ribbon", "Organizes related commands into tabs and groups.")]
    [ProvideProperty("ShowInQat", typeof(RibbonItem))]
    [DefaultEvent("RibbonEvent")]
    [ComVisible(true)]
    public class C1Ribbon : XView, IC1Ribbon, IRibbonControl, IRibbonItem, IKeyTipGenerator, ISupportInitialize, IExtenderProvider, IKeyTipControl, IC1ThemeControl
    {
        #region Hook for MDIForm

        private static Dictionary<IntPtr, IntPtr> _hooks = new Dictionary<IntPtr, IntPtr>();

        private delegate IntPtr WndProcDelegate(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// This delegate is kept in a static field because its function pointer is handed to native
        /// code. If it were collected while windows stay subclassed, those windows would call into
        /// freed memory.
        /// </summary>
        private static readonly WndProcDelegate _messageReceivedDelegate = new WndProcDelegate(MessageReceived);

        /// <summary>
        /// Window procedure shared by every parent hooked in EnumerateParentsForSubclassing. Any
        /// message other than WM_NCHITTEST goes on to the parent's original procedure. The first
        /// WM_NCHITTEST unhooks that parent and answers HTTRANSPARENT, so the hit test passes
        /// through to the window underneath.
        /// </summary>
        private static IntPtr MessageReceived(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            RibbonUtil.LockRequested(1);
            IntPtr result;

            lock (RibbonUtil.RibbonLock)
            {
                RibbonUtil.LockEntered(1);
                // Every hWnd that reaches this procedure was added to _hooks when it was
                // subclassed. A handle missing from the map would make the indexer throw.
                IntPtr procAddr = _hooks[hWnd];

                if (msg != Win32.WM_NCHITTEST)
                {
                    result = Win32.CallWindowProc(procAddr, hWnd, msg, wParam, lParam);
                }
                else
                {
                    // Restore the original WndProc and make DefWindowProc do the work
                    _hooks.Remove(hWnd);
                    // Unhooking happens inside the procedure itself. Each parent is therefore
                    // hooked for exactly one WM_NCHITTEST and must be hooked again for the next
                    // one.
                    Win32.SetWindowLongPtr(hWnd, Win32.GWL_WNDPROC, procAddr);
                    result = new IntPtr(Win32.HTTRANSPARENT);
                }
            }

            RibbonUtil.LockReleased(1);
            return result;
        }

        /// <summary>
        /// Subclasses each ancestor from Parent up to, but not including, RibbonForm. The original
        /// procedure is saved in _hooks so MessageReceived can forward to it and later restore it.
        /// </summary>
        private void EnumerateParentsForSubclassing()
        {
            RibbonUtil.LockRequested(2);

            lock (RibbonUtil.RibbonLock)
            {
                RibbonUtil.LockEntered(2);
                IntPtr msgRcvAd = Marshal.GetFunctionPointerForDelegate(_messageReceivedDelegate);
                Control p = Parent;
                while (p != null && p != RibbonForm)
                {
                    IntPtr hWnd = p.Handle;

                    IntPtr org = Win32.SetWindowLongPtr(hWnd, Win32.GWL_WNDPROC, msgRcvAd);
                    // SetWindowLongPtr returns zero when it fails. The walk stops there, so
                    // ancestors higher up stay unhooked.
                    if (org == IntPtr.Zero)
                    {
                        Win32.SetWindowLongPtr(hWnd, Win32.GWL_WNDPROC, org); // failed, try to restore and stop
                        break;
                    }
                    // Dictionary.Add throws if this handle is still registered. A parent must
                    // already have been unhooked by its WM_NCHITTEST before it is hooked again.
                    _hooks.Add(hWnd, org);
                    p = p.Parent;
                }
            }

            RibbonUtil.LockReleased(2);
        }

        #endregion // Hook for MDIForm

        #region Members

        private bool _restrictedGroupSizing;

        private bool _needUpdateState;
        private bool _needUpdateLayout;
        private bool _needReapplyTheme;
        private bool _needToggleView;
        private bool _inUpdateTheme;

        private bool _initialized;

        private bool _allowSimplifiedView = true;

        private bool _hideTabHeaderRow;
        private bool _hideAppMenuWithTHR;
        private bool _hiddenMode;

        private int _minimumWidth = Util.Scale(0);
        private int _minimumHeight = Util.Scale(0);
        private int _tabPopupWidth = -1;

        private bool _childCaptionInSquareBrackets;
        private bool _allowMinimize;
        private bool _initAsMinimized;

        private XRibbon _xRibbon;
        private RibbonApplicationMenu _appMenu;
        private C1BackstageView _backstageView;
        private RibbonQat _qat;
        private RibbonConfigToolBar _configToolBar;
        private RibbonTopToolBar _topToolBar;
        private RibbonBottomToolBar _bottomToolBar;
        private Control _parentControl;
        private ViewMode _viewMode;
        private RibbonStyle _ribbonStyle;
        private List<SharedItem> _shortcutItems = new List<SharedItem>();
        private List<Keys> _shortcutKeys = new List<Keys>();
        private ImageList _smallImageList;
        private ImageList _largeImageList;
        private ImageList _mediumImageList;
        private int _lastSelectedTabIndex;
        private HorizontalAlignment _captionAlignment = HorizontalAlignment.Center;
        private int _updating;
        private Image _headerWatermark;
        private Image _cachedWatermark;
        private int _lastWatermarkOpacity;
        private readonly IKeyTipService _keyTipService;
        private int _altKeyPressDelay = 800;

        #endregion // Members

		/// <summary>
		/// Creates a new <see cref="C1Ribbon"/> control.
		/// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public C1Ribbon()
		{
            if (!RibbonUtil.CheckKnownSignatures(Assembly.GetCallingAssembly()))
            {
                C1.Util.Licensing.ProviderInfo.Validate(typeof(C1Ribbon), this);
            }

            SetStyle(ControlStyles.Selectable, false);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.Opaque, true);

            Initializing = true;

            CaptureF10Key = true;
            StyleSetNeedsRefresh = true;
            SupportsKeyTips = true;
            AllowContextMenu = true;

            _allowMinimize = true;

            this.ScrollBars = ScrollBars.None;
            base.BorderStyle = BorderStyle.None;
            base.AutoSizeElement = AutoSizeElement.Vertical;
            base.AutoSize = true;
            base.Dock = DockStyle.Top;
            base.TabStop = false;
            this.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            this.ShowToolTips = true;

            this.ToolTipSettings = new ToolTipSettings(this.InnerTooltip, this.Font);
            this.InnerTooltip.LinkClicked += new C1SuperLabelLinkClickedEventHandler(ToolTip_LinkClicked);
            this.InnerTooltip.Popup += new PopupEventHandler(ToolTip_Popup);

            QatItemsHolder = new RibbonItemCollection(this, ItemListType.Items);
            ContextMenuItems = new RibbonItemCollection(this, ItemListType.ExtraItems);

            ContextualHeaderArea = new XRibbonContextualHeaderArea();
            TabArea = new XRibbonTabArea(this);

            Tabs = new RibbonTabCollection(this);
            ContextualTabGroups = new RibbonTabGroupCollection(this);

            _keyTipService = new KeyTipService(this);

            Initializing = false;
        }

        #region Protected.

        /// <summary>
        /// Occurs when the ToolTip must be detached from the
        /// previously subscribed ToolTip and attached to a new one.
        /// </summary>
        protected override void ResubscribeTooltip(C1SuperTooltipBase oldTooltip, C1SuperTooltipBase newTooltip)
        {
            oldTooltip.LinkClicked -= new C1SuperLabelLinkClickedEventHandler(ToolTip_LinkClicked);
            oldTooltip.Popup -= new PopupEventHandler(ToolTip_Popup);

            newTooltip.LinkClicked += new C1SuperLabelLinkClickedEventHandler(ToolTip_LinkClicked);
            newTooltip.Popup += new PopupEventHandler(ToolTip_Popup);
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="C1.Win.Ribbon.C1Ribbon"/> object and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // A very large update count makes UpdatingSuppressed true and stops painting and
            // UpdateImmediately during teardown. No matching EndUpdate calls exist, so the count
            // never returns to zero.
            _updating = 1000000;
            if (!IsDisposed)
            {
                // Marks the control as initializing so setters that run during disposal do not
                // start relayouts.
                Initializing = true;

                if (disposing)
                {
                    _keyTipService?.Dispose();
                    _qat?.Dispose();

                    // clear before ribbon element being destroyed, to avoid event firings during disposing
                    QatItemsHolder.ClearAndDisposeItemsDirect();
                    ContextMenuItems.ClearAndDisposeItemsDirect();

                    if (_appMenu != null)
                        _appMenu.Dispose();
                    if (_configToolBar != null)
                        _configToolBar.Dispose();
                    if (_topToolBar != null)
                        _topToolBar.Dispose();
                    if (_bottomToolBar != null)
                        _bottomToolBar.Dispose();
                    ContextualTabGroups.ClearAndDisposeTabGroups();
                    Tabs.ClearAndDisposeTabs();

                    if (_xRibbon != null)
                        _xRibbon.Dispose();

                    // This removes the StyleChanged handler, and disposes the style only when this
                    // ribbon created it in ThemeChanged.
                    DetachRibbonStyle();

                    ClearCachedWatermark();
                }
            }
            base.Dispose(disposing);
        }

        #endregion // Protected.

        #region ISupportInitialize Members.

        /// <summary>
        /// Starts an update block that the matching EndInit closes. Every BeginInit therefore needs
        /// its EndInit, or drawing stays suspended.
        /// </summary>
        void ISupportInitialize.BeginInit()
        {
            BeginUpdate();
            Initializing = true;
        }

        void ISupportInitialize.EndInit()
        {
            // The element tree and the QAT, menu and toolbar objects must exist before
            // InitializeInternals registers them with the designer container.
            EnsureRibbonElementCreated();
            InitializeInternals();

            _xRibbon.UpdateActualContentArea();
            // Initializing is cleared before the QAT reset and tab selection, because
            // SelectFirstVisibleTab does nothing while initializing.
            Initializing = false;
            UpdateCultureInfo();

            _qat.RaiseItemsChanged(new QatItemsChangedEventArgs(QatItemAction.Reset, null));
            SelectFirstVisibleTab(null);

            EndUpdate(); // it will update state
            // Set after EndUpdate so the next update also refreshes the tooltip settings and the
            // right-to-left flag.
            _needUpdateState = true;
            _initialized = true;

            // A QAT placed below the ribbon in simplified mode has to be moved from the top area
            // to the bottom area after loading.
            if (this.QatHolder != null && this.QatHolder.BelowRibbon && this.QatHolder.Visible)
            {
                if (ViewMode == ViewMode.Simplified)
                {
                    this.XRibbon.RemoveTopQatAreaElements();
                    this.XRibbon.AddBottomQatAreaElements();
                }
                    
                _qat.XRibbonElement.SetDirty();
            }
        }

        #endregion // ISupportInitialize Members.

        #region IExtenderProvider Members.

        bool IExtenderProvider.CanExtend(object extendee)
        {
            RibbonItem item = extendee as RibbonItem;
            // Only items that belong to this ribbon and can be placed on the QAT get the ShowInQat
            // property.
            return item != null && item.RibbonControl == this && item.XRibbonElement.CanBeAddedToQat;
        }

        /// <summary>
        /// Gets or sets whether the <see cref="RibbonItem"/> should be shown in the QAT.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool GetShowInQat(RibbonItem item)
        {
            return false;
        }

        #endregion // IExtenderProvider Members.

        #region IC1Ribbon Members

        void IC1Ribbon.AttachToRibbonForm(IC1RibbonForm form, bool captionActive, FormWindowState state, FormBorderStyle border, Image windowIcon, string windowCaption, bool helpVisible, bool minimizeVisible, bool minimizeEnabled, bool maximizeVisible, bool maximizeEnabled, bool closeVisible, bool closeEnabled)
        {
            RibbonForm = form;
            XRibbon.WindowIcon = windowIcon;
            XRibbon.WindowCaption.SetCaption(windowCaption);
            XRibbon.WindowState = state;
            XRibbon.WindowBorder = border;
            XRibbon.WindowButtons.WindowStateChanged(state);
            XRibbon.BackstageView?.XBackstageViewPane?.WindowStateChanged(state);
            XRibbon.WindowButtons.UpdateButtonState(helpVisible, minimizeVisible, minimizeEnabled, maximizeVisible, maximizeEnabled, closeVisible, closeEnabled);

            if (FormHasBorder)
            {
                XRibbon.CaptionActive = captionActive;
                XRibbon.WindowCaption.OnFormBorderUpdated();
            }
            else
            {
                XRibbon.CaptionActive = true;
                // In this case, only children's caption should be displayed on the parent's caption, and the parent's window icon shouldn't be put to ribbon either.
                XRibbon.WindowCaption.OnFormBorderUpdated();
            }
        }

        void IC1Ribbon.DetachFromRibbonForm()
        {
            RibbonForm = null;
        }

        bool IC1Ribbon.Visible
        {
            get { return Visible; }
        }

        bool IC1Ribbon.Minimized
        {
            get { return Minimized; }
        }

        bool IC1Ribbon.Enabled
        {
            get { return Enabled; }
        }

        bool IC1Ribbon.ShowItemsInFormCaption
        {
            get { return (QatHolder != null && (!QatHolder.BelowRibbon) && QatHolder.Visible) || (HideTabHeaderRow && _appMenu.Visible) || _topToolBar.ShouldReserveSpace; }
        }

        bool IC1Ribbon.SupportsKeyTips
        {
            get { return SupportsKeyTips; }
        }

        int IC1Ribbon.TitleBarHeight
        {
            get { return XRibbon.WindowHeaderArea.Height; }
        }

        Rectangle IC1Ribbon.MinimizeButtonBounds
        {
            get 
            {
                ButtonElement button = XRibbon.WindowButtons.MinimizeButton;
                if (button.Visible && button.Enabled)
                {
                    return RectangleToScreen(GetBounds(button));
                }
                return Rectangle.Empty; 
            }
        }

        Rectangle IC1Ribbon.MaximizeButtonBounds
        {
            get 
            {
                ButtonElement button = XRibbon.WindowButtons.MaximizeButton;
                if (button.Visible && button.Enabled)
                {
                    return RectangleToScreen(GetBounds(button));
                }
                return Rectangle.Empty; 
            }
        }

        Rectangle IC1Ribbon.CloseButtonBounds
        {
            get 
            {
                ButtonElement button = XRibbon.WindowButtons.CloseButton;
                if (button.Visible && button.Enabled)
                {
                    return RectangleToScreen(GetBounds(button));
                }
                return Rectangle.Empty; 
            }
        }

        Rectangle IC1Ribbon.CaptionBounds
        {
            get 
            {
                if (this.XRibbon.IsBackstageViewShown)
                {
                    return RectangleToScreen(GetBounds(XRibbon.BackstageView.XBackstageViewPane.WindowCaption));
                }

                return RectangleToScreen(GetBounds(XRibbon.WindowCaption));
            }
        }

        bool IC1Ribbon.InMdiActivate { get; set; }

        void IC1Ribbon.UpdateButtonState(bool helpVisible, bool minimizeVisible, bool minimizeEnabled, bool maximizeVisible, bool maximizeEnabled, bool closeVisible, bool closeEnabled)
        {
            XRibbon.WindowButtons.UpdateButtonState(helpVisible, minimizeVisible, minimizeEnabled, maximizeVisible, maximizeEnabled, closeVisible, closeEnabled);
        }

        void IC1Ribbon.SetWindowIcon(Image windowIcon)
        {
            XRibbon.WindowIcon = windowIcon;
        }

        void IC1Ribbon.SetWindowCaption(string windowCaption)
        {
            XRibbon.WindowCaption.SetCaption(windowCaption);
        }

        void IC1Ribbon.SetChildFormCaption(string childFormCaption)
        {
            XRibbon.WindowCaption.SetChildCaption(childFormCaption);
        }

        void IC1Ribbon.UpdateCaptionActive(bool captionActive)
        {
            if (XRibbon.CaptionActive != captionActive)
            {
                XRibbon.CaptionActive = captionActive;
                UpdateState(false);
            }
        }

        bool IC1Ribbon.InTabFreeArea(int x, int y)
        {
            if (TabArea.IsVisible)
            {
                Rectangle rect = RectangleToScreen(TabArea.Parent.GetBounds());
                if (rect.Contains(x, y))
                {

                    if (RibbonForm == null || XRibbon.IsDirty) // dirty, not in font form border
                    {
                        return false;
                    }

                    ElementList children = TabArea.Children;
                    for (int i = 0; i < children.Count; i++)
                    {
                        Element e = children[i];
                        if (e.Visible)
                        {
                            rect = RectangleToScreen(e.GetBounds());
                            if (rect.Contains(x, y))
                            {
                                return false;
                            }
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        void IC1Ribbon.SetRibbonStyle(RibbonStyle rs)
        {
            RibbonStyle = rs;
        }

        void IC1Ribbon.UpdateWindowsStyle()
        {
            this._keyTipService.HideKeyTips();
            UpdateState(true, true);
        }

        void IC1Ribbon.OnFormStateChanged(FormWindowState state, FormBorderStyle border, bool captionActive)
        {
            XRibbon.WindowState = state;
            XRibbon.WindowButtons.WindowStateChanged(state);
            XRibbon.BackstageView?.XBackstageViewPane?.WindowStateChanged(state);
            XRibbon.WindowBorder = border;

            XRibbon.UpdateIconArea(RibbonForm.HasSystemMenu && (border != FormBorderStyle.FixedDialog));

            if (FormHasBorder)
            {
                XRibbon.CaptionActive = captionActive;
                XRibbon.WindowCaption.OnFormBorderUpdated();
            }
            else
            {
                XRibbon.CaptionActive = true;
                // In this case, only children's caption should be displayed on the parent's caption, and the parent's window icon shouldn't be put to ribbon either.
                XRibbon.WindowCaption.OnFormBorderUpdated();
            }

            UpdateState(true);
        }

        void IC1Ribbon.OnChildWindowMaximized(Form childForm)
        {
            XRibbon.WindowCaption.SetChildCaption(childForm.Text);
            XRibbon.ChildWindowButtons.ShowButtons(childForm);

            UpdateState(true, true);
        }

        void IC1Ribbon.OnChildWindowRestored()
        {
            XRibbon.WindowCaption.SetChildCaption(string.Empty);
            XRibbon.ChildWindowButtons.HideButtons();

            UpdateState(true, true);
        }

        void IC1Ribbon.UpdateHiddenMode(int width, int height)
        {
            UpdateRibbonHiddenMode(width, height);
        }

        void IC1Ribbon.Invalidate()
        {
            base.Invalidate();
        }
        #endregion IC1Ribbon Members

        #region IRibbonControl Members

        bool IRibbonControl.Initializing
        {
            get { return Initializing; }
        }

        bool IRibbonControl.UpdatingSuppressed
        {
            get { return _updating != 0; }
        }

        bool IRibbonControl.DesignMode
        {
            get { return DesignMode; }
        }

        bool IRibbonControl.Rtl
        {
            get { return Rtl; }
        }

        Font IRibbonControl.Font
        {
            get { return Font; }
        }

        C1.Win.Ribbon.RibbonStyle IRibbonControl.RibbonStyle
        {
            get { return RibbonStyle; }
        }

        XStyleSet IRibbonControl.XStyleSet
        {
            get { return XRibbon.XStyleSet; }
        }

        ImageList IRibbonControl.SmallImageList
        {
            get { return _smallImageList; }
        }

        ImageList IRibbonControl.MediumImageList
        {
            get { return _mediumImageList; }
        }

        ImageList IRibbonControl.LargeImageList
        {
            get { return _largeImageList; }
        }

        IRibbonClientDesigner IRibbonControl.ClientDesigner
        {
            get
            {
                ISite site = Site;
                // A designer is returned only at design time and only once it reports Initialized.
                if (site != null && site.DesignMode)
                {
                    IDesignerHost host = (IDesignerHost)site.GetService(typeof(IDesignerHost));
                    if (host != null)
                    {
                        IRibbonClientDesigner designer = host.GetDesigner(this) as IRibbonClientDesigner;
                        if (designer != null && designer.Initialized)
                            return designer;
                    }
                }
                return null;
            }
        }

        bool IRibbonControl.IsExternalTooltip
        {
            get
            {
                return SuperTooltip != null;
            }
        }

        C1SuperTooltipBase IRibbonControl.EffectiveTooltip
        {
            get { return EffectiveTooltip; }
        }

        ToolTipSettings IRibbonControl.ToolTipSettings
        {
            get { return this.ToolTipSettings; }
        }

        bool IRibbonControl.PermanentIDs
        {
            get { return PermanentIDs; }
        }

        Control IRibbonControl.PreviousFocus { get; set; }

        void IRibbonControl.AddShortcut(SharedItem item, Keys key)
        {
            AddShortcut(item, key);
        }

        void IRibbonControl.RemoveShortcut(SharedItem item)
        {
            RemoveShortcut(item);
        }

        void IRibbonControl.Update(bool forceReapplyTheme)
        {
            UpdateState(forceReapplyTheme);
        }

        void IRibbonControl.Update(bool updateAppearance, bool updateLayout)
        {
            UpdateState(updateAppearance, updateLayout);
        }

        void IRibbonControl.UpdateState()
        {
            UpdateState();
        }

        void IRibbonControl.RaiseRibbonEvent(IRibbonItem item, RibbonEventType eventType)
        {
            OnRibbonEvent(new RibbonEventArgs((Component)item, eventType));
        }

        void IRibbonControl.RaiseLinkClickedEvent(object sender, C1SuperLabelLinkClickedEventArgs e)
        {
            RaiseToolTipLinkClicked(sender, e);
        }

        void IRibbonControl.RaiseControlHostFromXml(ControlHostFromXmlNodeEventArgs e)
        {
            OnControlHostFromXmlNode(e);
        }

        void IRibbonControl.RaiseItemDeserialized(ItemDeserializedEventArgs e)
        {
            OnItemDeserialized(e);
        }

        void IRibbonControl.RaiseGroupDeserialized(GroupDeserializedEventArgs e)
        {
            OnGroupDeserialized(e);
        }

        void IRibbonControl.RaiseTabDeserialized(TabDeserializedEventArgs e)
        {
            OnTabDeserialized(e);
        }

        void IRibbonControl.RaiseTabGroupDeserialized(TabGroupDeserializedEventArgs e)
        {
            OnTabGroupDeserialized(e);
        }

        void IRibbonControl.RaiseUpdatingItemStyle(UpdatingItemStyleEventArgs e)
        {
            OnUpdatingItemStyle(e);
        }

        void IRibbonControl.EnsureMouseEntered()
        {
            this.OnMouseEnter(EventArgs.Empty);
        }

        void IRibbonControl.EnsureMouseLeaved()
        {
            this.OnMouseLeave(EventArgs.Empty);
        }
        #endregion // IRibbonControl Members.

        #region IRibbonItem Members

        bool IRibbonItem.Initializing
        {
            get { return Initializing; }
        }

        string IRibbonItem.Name
        {
            get { return base.Name; }
        }

        IContainer IRibbonItem.Container
        {
            get { return base.Container; }
        }

        IRibbonControl IRibbonItem.RibbonControl
        {
            get { return this; }
            set { }
        }

        bool IRibbonItem.ParentVisible
        {
            get { return true; }
        }

        void IRibbonItem.OnParentVisibleUpdated()
        {
            // not supported
        }

        IRibbonItem IRibbonItem.Owner
        {
            get { return null; }
        }

        void IRibbonItem.SetOwner(IRibbonItem owner, CollectionBase ownerCollection)
        {
            // not supported
        }

        RibbonItemTypeCode IRibbonItem.TypeCode
        {
            get { return RibbonItemTypeCode.Ribbon; }
        }

        Element IRibbonItem.ThisElement
        {
            get { return _xRibbon; }
        }

        string IRibbonItem.TextLabel
        {
            get { return this.Text; }
        }

        RibbonItemCollectionBase IRibbonItem.GetItems(ItemListType listType)
        {
            if (listType == ItemListType.Items)
                return QatItemsHolder;
            else if (listType == ItemListType.ExtraItems)
                return ContextMenuItems;
            return null;
        }

        ElementList IRibbonItem.GetElements(ItemListType listType)
        {
            return null;
        }

        Type[] IRibbonItem.GetEditorNewItemTypes(ItemListType listType)
        {
            if (listType == ItemListType.ExtraItems)
                return new Type[] { typeof(RibbonButton), typeof(RibbonColorPicker), typeof(RibbonColorPickerItem), 
                    typeof(RibbonComboBox), typeof(RibbonGallery), typeof(RibbonLabel), typeof(RibbonMenu), 
                    typeof(RibbonSeparator), typeof(RibbonSplitButton), typeof(RibbonToggleButton)};
            return null;
        }

        bool IRibbonItem.IsValidItem(IRibbonItem item, ItemListType listType)
        {
            RibbonItemTypeCode code = item.TypeCode;

            if (listType == ItemListType.Items)
            {
                if (code == RibbonItemTypeCode.Button || code == RibbonItemTypeCode.CheckBox ||
                    code == RibbonItemTypeCode.ColorPicker || code == RibbonItemTypeCode.ComboBox || code == RibbonItemTypeCode.DatePicker ||
                    code == RibbonItemTypeCode.FontComboBox || code == RibbonItemTypeCode.Gallery || code == RibbonItemTypeCode.Menu ||
                    code == RibbonItemTypeCode.NumericBox || code == RibbonItemTypeCode.Separator || code == RibbonItemTypeCode.SplitButton ||
                    code == RibbonItemTypeCode.TimePicker || code == RibbonItemTypeCode.ToggleButton)
                    return true;
            }
            else if (listType == ItemListType.ExtraItems)
            {
                if (code == RibbonItemTypeCode.Button || code == RibbonItemTypeCode.ColorPicker || code == RibbonItemTypeCode.ColorPickerItem ||
                    code == RibbonItemTypeCode.ComboBox || code == RibbonItemTypeCode.ControlHost || code == RibbonItemTypeCode.Gallery ||
                    code == RibbonItemTypeCode.Label || code == RibbonItemTypeCode.Menu || code == RibbonItemTypeCode.Separator ||
                    code == RibbonItemTypeCode.SplitButton || code == RibbonItemTypeCode.ToggleButton || code == RibbonItemTypeCode.ToggleGroup)
                    return true;
            }

            return false;
        }

        string IRibbonItem.GetEditorCaption(ItemListType listType)
        {
            if (listType == ItemListType.ExtraItems)
                return Strings.MiscStrings.MenuItemsCE;
            return null;
        }

        #endregion IRibbonItem Members

        #region Load/Save

        /// <summary>
        /// This method loads the <see cref="C1.Win.Ribbon.C1Ribbon"/> from an XML file.
        /// </summary>
        /// <remarks>This XML file is usually saved using <see cref="Save(string)"/></remarks>
        /// <param name="fileName">The path of the XML file</param>
        /// <returns>When the loading succeeds, this method returns true; otherwise, it returns false.</returns>
        public bool Load(string fileName)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(fileName);
            return Load(doc);
        }

        /// <summary>
        /// This method loads the <see cref="C1.Win.Ribbon.C1Ribbon"/> from stream.
        /// </summary>
        /// <remarks>This stream is usually created by <see cref="Save(System.IO.Stream)"/> method</remarks>
        /// <param name="stream">The input stream</param>
        /// <returns>When the loading succeeds, this method returns true; otherwise, it returns false.</returns>
        public bool Load(System.IO.Stream stream)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(stream);
            return Load(doc);
        }

        /// <summary>
        /// This method loads the <see cref="C1.Win.Ribbon.C1Ribbon"/> from a <b>XmlDocument</b>.
        /// </summary>
        /// <remarks>When loading from a <b>XmlDocument</b> which doesn't contain the <b>ribbon</b> element, it will return without any problem</remarks>
        /// <param name="doc">The XmlDocument.</param>
        /// <returns>When the loading succeeds, this method returns true; otherwise, it returns false.</returns>
        public bool Load(XmlDocument doc)
        {
            // Returns false without changing anything when the document has no root "ribbon"
            // element.
            XmlNode root = doc.SelectSingleNode("ribbon");
            if (root == null)
                return false;

            IRibbonClientDesigner designer = ((IRibbonControl)this).ClientDesigner;
            System.ComponentModel.Design.DesignerTransaction designerTransaction = null;
            if (designer != null)
                designerTransaction = designer.DesignerHost.CreateTransaction(DesignStrings.MiscStrings.LoadRibbonTemplate);

            // Layout is suspended for the whole load. LoadXmlMode skips theme and layout work for
            // each item, and EndUpdate in finally applies everything once.
            BeginUpdate();
            LoadXmlMode = true;
            try
            {
                // Items register their shortcuts again as they are loaded, so the old list is
                // emptied first.
                ClearShortcuts(); // always clear just for simplicity

                if (designer != null)
                    designer.ClearFloatieOwners();

                // Each missing attribute falls back to the default that Save leaves out, so a file
                // holding only changed values rebuilds the full state.
                AllowContextMenu = XmlUtil.Read(root, "allowContextMenu", true);
                AllowMinimize = XmlUtil.Read(root, "allowMinimize", true);
                AllowSimplifiedView = XmlUtil.Read(root, "allowSimplifiedView", true);

                string str = XmlUtil.Read(root, "captionAlignment", string.Empty);
                if (str.Length > 0)
                    CaptionAlignment = (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), str);
                else
                    CaptionAlignment = HorizontalAlignment.Center;

                ChildCaptionInSquareBrackets = XmlUtil.Read(root, "childCaptionInSquareBrackets", false);

                HideTabHeaderRow = XmlUtil.Read(root, "hideTabHeaderRow", false);

                Minimized = XmlUtil.Read(root, "minimized", false);

                RestrictedGroupSizing = XmlUtil.Read(root, "restrictedGroupSizing", false);

                MinimumHeight = XmlUtil.Read(root, "minimumHeight", 0);
                MinimumWidth = XmlUtil.Read(root, "minimumWidth", 0);
                TabPopupWidth = XmlUtil.Read(root, "tabPopupWidth", -1);

                SupportsKeyTips = XmlUtil.Read(root, "supportsKeyTips", true);
                AltKeyPressDelay = XmlUtil.Read(root, "altKeyPressDelay", 800);
                CaptureF10Key = XmlUtil.Read(root, "captureF10Key", true);

                str = XmlUtil.Read(root, "viewMode", string.Empty);
                if (str.Length > 0)
                    ViewMode = (ViewMode)Enum.Parse(typeof(ViewMode), str);
                else
                    ViewMode = ViewMode.Full;

                str = XmlUtil.Read(root, "font", string.Empty);
                if (str.Length > 0)
                {
                    TypeConverter converter = TypeDescriptor.GetConverter(typeof(Font));
                    this.Font = (Font)converter.ConvertFromString(null, CultureInfo.InvariantCulture, str);
                }
                else
                    ResetFont();

                XmlNode settingsNode = root.SelectSingleNode("moreButton");
                if (settingsNode == null)
                    MoreButton.Reset();
                else
                    MoreButton.Load(settingsNode);

                settingsNode = root.SelectSingleNode("toolTipSettings");
                if (settingsNode == null)
                    this.InnerTooltip.MaximumWidth = XmlUtil.Read(root, "toolTipMaxWidth", 0);
                else
                    ToolTipSettings.Load(settingsNode);

                #region ribbon items

                this.Qat.ClearCollections();
                // The QAT link lists are locked while items are recreated. They are unlocked in
                // finally, so they are not left locked if loading throws.
                this.Qat.ItemLinks.ItemsLocked = true;
                this.Qat.HotItemLinks.ItemsLocked = true;

                XmlNode node = root.SelectSingleNode("qat");
                if (node != null)
                {
                    Qat.Load(node, this);
                    if (DesignMode)
                    {
                        if (!string.IsNullOrEmpty(_qat.ID) && string.Compare(_qat.Site.Name, _qat.ID, true) != 0) // synchronize name and ID
                            _qat.Site.Name = Util.GetUniqueName(_qat.Site.Container, _qat.ID);

                        if (designer != null)
                            designer.AddQatFloatieOwner(_qat);
                    }
                    OnItemDeserialized(new ItemDeserializedEventArgs(_qat)); // raise event
                }

                node = root.SelectSingleNode(_appMenu.GetNodeName());
                if (node != null)
                {
                    ApplicationMenu.Load(node, this);
                    if (DesignMode)
                    {
                        if (!string.IsNullOrEmpty(_appMenu.ID) && string.Compare(_appMenu.Site.Name, _appMenu.ID, true) != 0) // synchronize name and ID
                            _appMenu.Site.Name = Util.GetUniqueName(_appMenu.Site.Container, _appMenu.ID);

                        if (designer != null)
                            designer.AddAppMenuFloatieOwner(_appMenu);
                    }
                    OnItemDeserialized(new ItemDeserializedEventArgs(_appMenu)); // raise event
                }

                // The backstage view is read from its own node.
                node = BackstageViewHolder != null ? root.SelectSingleNode(BackstageViewHolder.GetNodeName()) : null;
                if (node != null)
                {
                    BackstageViewHolder.Load(node, this);
                    if (DesignMode)
                        if (!string.IsNullOrEmpty(_backstageView.ID) && string.Compare(_backstageView.Site.Name, _backstageView.ID, true) != 0) // synchronize name and ID
                            _backstageView.Site.Name = Util.GetUniqueName(_backstageView.Site.Container, _backstageView.ID);

                    OnItemDeserialized(new ItemDeserializedEventArgs(_backstageView)); // raise event
                }

                node = root.SelectSingleNode("topToolBar");
                if (node != null)
                {
                    this.TopToolBar.Load(node, this);
                    if (DesignMode)
                    {
                        if (!string.IsNullOrEmpty(_topToolBar.ID) && string.Compare(_topToolBar.Site.Name, _topToolBar.ID, true) != 0) // synchronize name and ID
                            _topToolBar.Site.Name = Util.GetUniqueName(_topToolBar.Site.Container, _topToolBar.ID);

                        if (designer != null)
                            designer.AddTopToolBarFloatieOwner(_topToolBar);
                    }
                    OnItemDeserialized(new ItemDeserializedEventArgs(_topToolBar)); // raise event
                }
                node = root.SelectSingleNode("bottomToolBar");
                if (node != null)
                {
                    this.BottomToolBar.Load(node, this);
                    if (DesignMode)
                    {
                        if (!string.IsNullOrEmpty(_bottomToolBar.ID) && string.Compare(_bottomToolBar.Site.Name, _bottomToolBar.ID, true) != 0) // synchronize name and ID
                            _bottomToolBar.Site.Name = Util.GetUniqueName(_bottomToolBar.Site.Container, _bottomToolBar.ID);

                        if (designer != null)
                            designer.AddBottomToolBarFloatieOwner(_bottomToolBar);
                    }
                    OnItemDeserialized(new ItemDeserializedEventArgs(_bottomToolBar)); // raise event
                }
                node = root.SelectSingleNode("configToolBar");
                if (node != null)
                {
                    this.ConfigToolBar.Load(node, this);
                    if (DesignMode)
                    {
                        if (!string.IsNullOrEmpty(_configToolBar.ID) && string.Compare(_configToolBar.Site.Name, _configToolBar.ID, true) != 0) // synchronize name and ID
                            _configToolBar.Site.Name = Util.GetUniqueName(_configToolBar.Site.Container, _configToolBar.ID);

                        if (designer != null)
                            designer.AddConfigToolBarFloatieOwner(_configToolBar);
                    }
                    OnItemDeserialized(new ItemDeserializedEventArgs(_configToolBar)); // raise event
                }

                // Existing QAT and context menu items are disposed even when the file has no
                // matching node, so the loaded file replaces them fully.
                this.QatItemsHolder.ClearAndDisposeItemsDirect(); // first, clear existing items
                node = root.SelectSingleNode("qatItems");
                if (node != null)
                {
                    foreach (XmlNode itemNode in node.ChildNodes)
                    {
                        if (itemNode.NodeType == XmlNodeType.Element)
                        {
                            // Each item is added to its collection before loading, so its owner
                            // and ribbon are known while its properties load.
                            RibbonItem item = RibbonItem.Create(itemNode, this);
                            this.QatItemsHolder.Add(item);
                            item.Load(itemNode, this);
                            OnItemDeserialized(new ItemDeserializedEventArgs(item)); // raise event
                        }
                    }
                }

                ContextMenuItems.ClearAndDisposeItemsDirect(); // first, clear existing items
                node = root.SelectSingleNode("contextMenuItems");
                if (node != null)
                {
                    foreach (XmlNode itemNode in node.ChildNodes)
                    {
                        if (itemNode.NodeType == XmlNodeType.Element)
                        {
                            RibbonItem item = RibbonItem.Create(itemNode, this);
                            ContextMenuItems.Add(item);
                            item.Load(itemNode, this);
                            OnItemDeserialized(new ItemDeserializedEventArgs(item)); // raise event
                        }
                    }
                }

                #endregion // ribbon items

                #region tabs

                Tabs.ClearAndDisposeTabs();
                foreach (XmlNode tabNode in root.SelectNodes("tabs/tab"))
                {
                    RibbonTab tab = new RibbonTab();
                    // The tab's name is set from its id before it is added, so the name is present
                    // when the collection receives it.
                    tab.Name = XmlUtil.Read(tabNode, "id", string.Empty);
                    this.Tabs.Add(tab);
                    tab.Load(tabNode, this);
                }

                ContextualTabGroups.ClearAndDisposeTabGroups();
                foreach (XmlNode tabGroupNode in root.SelectNodes("tabGroups/tabGroup"))
                {
                    RibbonContextualTabGroup tabGroup = new RibbonContextualTabGroup();
                    tabGroup.Name = XmlUtil.Read(tabGroupNode, "id", string.Empty);
                    this.ContextualTabGroups.Add(tabGroup);
                    tabGroup.Load(tabGroupNode, this);
                }

                #endregion // tabs
                HeaderWatermark = XmlUtil.ReadImage(root, "headerImage");

                Qat.UpdateLoadedItems();
                // Raised before key tip letters are worked out, so handlers can still change items
                // that affect key tips.
                OnRibbonDeserialized(EventArgs.Empty); // event raised before evaluating key tip letters

                if (designer != null)
                {
                    designer.Changed(Qat, null);
                    designer.Changed(ApplicationMenu, null);
                    designer.Changed(TopToolBar, null);
                    designer.Changed(ConfigToolBar, null);
                    designer.Changed(BottomToolBar, null);
                }
                if (designerTransaction != null)
                {
                    designerTransaction.Commit();
                    designerTransaction = null;
                }
            }
            finally
            {
                // A transaction that was not committed, because an exception was thrown, is
                // cancelled so the designer undoes the partial load.
                if (designerTransaction != null) 
                    designerTransaction.Cancel();
                
                this.Qat.ItemLinks.ItemsLocked = false;
                this.Qat.HotItemLinks.ItemsLocked = false;

                LoadXmlMode = false;
                EndUpdate();
            }
            SelectFirstVisibleTab(null);
            return true;
        }

        /// <summary>
        /// Saves the <see cref="C1.Win.Ribbon.C1Ribbon"/> to a XML file which can be restored by <see cref="Load(string)"/>
        /// </summary>
        /// <param name="fileName">The name of the file</param>
        public void Save(string fileName)
        {
            using (XmlTextWriter writer = new XmlTextWriter(fileName, Encoding.UTF8))
            {
                writer.Formatting = Formatting.Indented;
                Save(writer);
            }
        }

        /// <summary>
        /// Saves the <see cref="C1.Win.Ribbon.C1Ribbon"/> to a stream which can be restored by <see cref="Load(System.IO.Stream)"/>
        /// </summary>
        /// <param name="stream">The stream to save to.</param>
        public void Save(System.IO.Stream stream)
        {
            XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8);
            {
                writer.Formatting = Formatting.Indented;
                Save(writer);
                writer.Flush();
            }
        }
        
        /// <summary>
        /// Save the <b>C1Ribbon</b> to a XmlTextWriter.
        /// </summary>
        /// <param name="writer">The XmlTextWriter which saves the C1Ribbon</param>
        public void Save(XmlTextWriter writer)
        {
            // All attributes are written before any child element, because an XML writer cannot
            // add attributes once child content has started.
            writer.WriteStartElement("ribbon");

            // Values equal to their default are not written. Load supplies the same defaults.
            XmlUtil.Write(writer, "allowContextMenu", AllowContextMenu, true);
            XmlUtil.Write(writer, "allowMinimize", this.AllowMinimize, true);
            XmlUtil.Write(writer, "allowSimplifiedView", AllowSimplifiedView, true);

            if (CaptionAlignment != HorizontalAlignment.Center)
                writer.WriteAttributeString("captionAlignment", CaptionAlignment.ToString());

            XmlUtil.Write(writer, "childCaptionInSquareBrackets", ChildCaptionInSquareBrackets, false);
          
            XmlUtil.Write(writer, "hideTabHeaderRow", HideTabHeaderRow, false);

            XmlUtil.Write(writer, "minimized", this.Minimized, false);

            XmlUtil.Write(writer, "restrictedGroupSizing", RestrictedGroupSizing, false);

            XmlUtil.Write(writer, "minimumHeight", MinimumHeight, 0);
            XmlUtil.Write(writer, "minimumWidth", this.MinimumWidth, 0);
            XmlUtil.Write(writer, "tabPopupWidth", this.TabPopupWidth, -1);
                        
            XmlUtil.Write(writer, "supportsKeyTips", this.SupportsKeyTips, true);
            XmlUtil.Write(writer, "altKeyPressDelay", this.AltKeyPressDelay, 800);
            XmlUtil.Write(writer, "captureF10Key", this.CaptureF10Key, true);
            
            if (ViewMode != ViewMode.Full)
                writer.WriteAttributeString("viewMode", ViewMode.ToString());

            if (HeaderWatermark != null)
            {
                XmlUtil.WriteImage(writer, "headerImage", HeaderWatermark);
            }
            
            // ShouldSerializeFont is found through reflection, so the font is saved only when it
            // differs from the ambient one.
            MethodInfo mi = this.GetType().GetMethod("ShouldSerializeFont", BindingFlags.NonPublic | BindingFlags.Instance);
            if (mi != null)
            {
                if ((bool)mi.Invoke(this, null))
                {
                    string str = TypeDescriptor.GetConverter(typeof(Font)).ConvertToString(null, CultureInfo.InvariantCulture, this.Font);
                    writer.WriteAttributeString("font", str);
                }
            }

            MoreButton.Save(writer);
            this.ToolTipSettings.Save(writer);

            ApplicationMenu.Save(writer);

            BackstageViewHolder?.Save(writer);

            Qat.Save(writer);

            TopToolBar.Save(writer);

            ConfigToolBar.Save(writer);

            BottomToolBar.Save(writer);

            // save ribbon items

            writer.WriteStartElement("qatItems");
            foreach (RibbonItem item in this.QatItemsHolder)
            {
                item.Save(writer);
            }
            writer.WriteEndElement();

            writer.WriteStartElement("contextMenuItems");
            foreach (RibbonItem item in this.ContextMenuItems)
            {
                item.Save(writer);
            }
            writer.WriteEndElement();

            // save tabs

            writer.WriteStartElement("tabs");
            foreach (RibbonTab tab in this.Tabs)
            {
                tab.Save(writer);
            }
            writer.WriteEndElement();

            writer.WriteStartElement("tabGroups");
            foreach (RibbonContextualTabGroup tabGroup in this.ContextualTabGroups)
            {
                tabGroup.Save(writer);
            }
            writer.WriteEndElement();

            writer.WriteEndElement(); // ribbon
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the <see cref="C1BackstageView"/> instance of this C1Ribbon.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public C1BackstageView BackstageViewHolder
        {
            get    
            {
                return this._backstageView;
            }
            set
            {
                // The previous backstage view is detached and released before the new one is
                // attached. Clearing the view makes the application menu visible again.
                if (_backstageView != null)
                {
                    _xRibbon?.DetachBackstageView();
                    ((IRibbonItem)_backstageView).SetOwner(null, null);
                }

                _backstageView = value;
                if (_backstageView != null)
                {
                    ((IRibbonItem)_backstageView).SetOwner(this, null);
                    _xRibbon?.SetBackstageView(_backstageView);
                    _xRibbon?.ApplyTheme();
                }
                else
                {
                    ApplicationMenu.Visible = true;
                }

                CheckHeaderLayout();
            }
        }

        #region Ribbon items

        /// <summary>
        /// Gets the object that represents the Application menu at the top-left corner of the Ribbon.
        /// </summary>
        /// <remarks>The Application menu is the main menu of your Ribbon that helps the users to quickly find
        /// something they'd like to do with their Ribbon based application. When clicking on
        /// this element in the Ribbon, it will expand a panel (or popup window) that lets users
        /// have access on File types actions for your application.</remarks>
        [C1Category("Items")]
        [C1Description("C1Ribbon.ApplicationMenu", "Gets the object that represents the Application menu at the top-left corner of the Ribbon.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RibbonApplicationMenu ApplicationMenu
        {
            get
            {
                if (_appMenu == null)
                    SetApplicationMenu(new RibbonApplicationMenu());
                return _appMenu;
            }
        }

        /// <summary>
        /// Gets or sets the Application menu of the Ribbon.
        /// </summary>
        /// <remarks>Normally, there is no need to use this property. It is used by the Designer to serialize the Application menu.</remarks>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public RibbonApplicationMenu ApplicationMenuHolder
        {
            get { return _appMenu; }
            set
            {
                // Outside design mode, a second instance cannot replace the one already assigned,
                // and the setter throws. In the designer the element tree is destroyed so the next
                // XRibbon access rebuilds it around the new object.
                if (_appMenu != value)
                {
                    if (_appMenu != null)
                    {
                        if (!DesignMode)
                            throw new ApplicationException(Strings.MiscStrings.ApplicationMenuAlreadyAssigned);

                        DestroyRibbonElement();
                        _appMenu.Dispose();
                        _appMenu = null;
                    }

                    if (value != null)
                        SetApplicationMenu(value);
                }
            }
        }

        private void DetachApplicationMenu()
        {
            if (_appMenu != null)
            {
                var parent = _appMenu.XRibbonElement.Parent;
                parent?.Children.Remove(_appMenu.XRibbonElement);
            }
        }

        /// <summary>
        /// Gets the object that represents the Quick Access Toolbar (QAT).
        /// </summary>
        /// <remarks>The QAT is a small customizable toolbar usually embedded directly into the title area. It provides the users
        /// with the possibility to add the most frequently used actions in order to provide a fast access to them.
        /// You can add different Ribbon Buttons and Galleries to the Qat and the user can also add other elements
        /// such as buttons, galleries, groups of buttons, etc. from the Ribbon's tabs to it. To add buttons to the QAT
        /// dynamically from code, use the <see cref="RibbonQatItemCollection"/> collection.</remarks>
        [C1Category("Items")]
        [C1Description("C1Ribbon.Qat", "Gets the object that represents the Quick Access Toolbar (QAT).")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RibbonQat Qat
        {
            get
            {
                if (_qat == null)
                    SetQat(new RibbonQat());
                return _qat;
            }
        }

        /// <summary>
        /// Gets or sets the Quick Access Toolbar (QAT).
        /// </summary>
        /// <remarks>Normally, there is no need to use this property. It is used by the Designer to serialize the QAT.</remarks>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public RibbonQat QatHolder
        {
            get { return _qat; }
            set
            {
                if (_qat != value)
                {
                    if (_qat != null)
                    {
                        if (!DesignMode)
                            throw new ApplicationException(Strings.MiscStrings.QatAlreadyAssigned);

                        DestroyRibbonElement();
                        _qat.Dispose();
                        _qat = null;
                    }

                    if (value != null)
                        SetQat(value);
                }
            }
        }

        private void DetachQat()
        {
            if (_qat != null)
            {
                var parent = _qat.XRibbonElement.Parent;
                parent?.Children.Remove(_qat.XRibbonElement);
            }
        }

        /// <summary>
        /// Gets the object that represents the toolbar in the same line with the tab headers.
        /// </summary>
        /// <remarks>Use this toolbar to display frequently used ribbon commands.</remarks>
        [C1Category("Items")]
        [C1Description("C1Ribbon.ConfigToolBar", "Gets the object that represents the toolbar in the same line with the tab headers.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RibbonConfigToolBar ConfigToolBar
        {
            get
            {
                if (_configToolBar == null)
                    SetConfigToolBar(new RibbonConfigToolBar());
                return _configToolBar;
            }
        }

        /// <summary>
        /// Gets or sets the toolbar in the same line with the tab headers.
        /// </summary>
        /// <remarks>Normally, there is no need to use this property. It is used by the Designer to serialize the toolbar.</remarks>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public RibbonConfigToolBar ConfigToolBarHolder
        {
            get { return _configToolBar; }
            set
            {
                if (_configToolBar != value)
                {
                    if (_configToolBar != null)
                    {
                        if (!DesignMode)
                            throw new ApplicationException(Strings.MiscStrings.ConfigToolBarAlreadyAssigned);

                        DestroyRibbonElement();
                        _configToolBar.Dispose();
                        _configToolBar = null;
                    }

                    if (value != null)
                        SetConfigToolBar(value);
                }
            }
        }

        private void DetachConfigToolBar()
        {
            if (_configToolBar != null)
            {
                var parent = _configToolBar.XRibbonElement.Parent;
                parent?.Children.Remove(_configToolBar.XRibbonElement);
            }
        }

        /// <summary>
        /// Gets the object that represents the toolbar in the caption of the Ribbon when the Ribbon is in the minimized style.
        /// </summary>
        /// <remarks>The toolbar appears in the title bar in the minimized style. Use this type of toolbar to give your application a single title.</remarks>
        [C1Category("Items")]
        [C1Description("C1Ribbon.TopToolBar", "A toolbar at the window title bar, beside the system buttons.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RibbonTopToolBar TopToolBar
        {
            get
            {
                if (_topToolBar == null)
                    SetTopToolBar(new RibbonTopToolBar());
                return _topToolBar;
            }
        }

        /// <summary>
        /// Gets or sets the toolbar in the caption of the Ribbon when the Ribbon is in the minimized style.
        /// </summary>
        /// <remarks>Normally, there is no need to use this property. It is used by the Designer to serialize the toolbar.</remarks>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public RibbonTopToolBar TopToolBarHolder
        {
            get { return _topToolBar; }
            set
            {
                if (_topToolBar != value)
                {
                    if (_topToolBar != null)
                    {
                        if (!DesignMode)
                            throw new ApplicationException(Strings.MiscStrings.TopToolBarAlreadyAssigned);

                        DestroyRibbonElement();
                        _topToolBar.Dispose();
                        _topToolBar = null;
                    }

                    if (value != null)
                        SetTopToolBar(value);
                }
            }
        }

        private void DetachTopToolBar()
        {
            if (_topToolBar != null)
            {
                var parent = _topToolBar.XRibbonElement.Parent;
                parent?.Children.Remove(_topToolBar.XRibbonElement);
            }
        }

        /// <summary>
        /// Gets the object representing a toolbar that appears below the Ribbon.
        /// </summary>
        /// <remarks>Use this type of toolbar to give your application a single title.</remarks>
        [C1Category("Items")]
        [C1Description("C1Ribbon.BottomToolBar", "A toolbar that appears below the Ribbon.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RibbonBottomToolBar BottomToolBar
        {
            get
            {
                if (_bottomToolBar == null)
                    SetBottomToolBar(new RibbonBottomToolBar());
                return _bottomToolBar;
            }
        }

        /// <summary>
        /// Gets or sets the toolbar that appears below the Ribbon.
        /// </summary>
        /// <remarks>Normally, there is no need to use this property. It is used by the Designer to serialize the toolbar.</remarks>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public RibbonBottomToolBar BottomToolBarHolder
        {
            get { return _bottomToolBar; }
            set
            {
                if (_bottomToolBar != value)
                {
                    if (_bottomToolBar != null)
                    {
                        if (!DesignMode)
                            throw new ApplicationException(Strings.MiscStrings.BottomToolBarAlreadyAssigned);

                        DestroyRibbonElement();
                        _bottomToolBar.Dispose();
                        _bottomToolBar = null;
                    }

                    if (value != null)
                        SetBottomToolBar(value);
                }
            }
        }

        private void DetachBottomToolBar()
        {
            if (_bottomToolBar != null)
            {
                var parent = _bottomToolBar.XRibbonElement.Parent;
                parent?.Children.Remove(_bottomToolBar.XRibbonElement);
            }
        }

        /// <summary>
        /// Gets or sets whether to generate specific ID for each RibbonItem.
        /// </summary>
        /// <remarks>When this is false, the ID of RibbonItem will be generated randomly when saving.</remarks>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        public bool PermanentIDs { get; set; }

        /// <summary>
        /// Gets the QAT items.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RibbonItemCollection QatItemsHolder { get; }

        /// <summary>
        /// Gets the collection including the ribbon items which are used when calling the ShowContextMenu method.
        /// </summary>
        /// <remarks>These menu items are used to show the context menu when calling the ShowContextMenu method.</remarks>
        [C1Category("Items")]
        [C1Description("C1Ribbon.ContextMenuItems", "The collection of menu items displayed with the ShowContextMenu method.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RibbonItemCollection ContextMenuItems { get; }

        /// <summary>
        /// Determins whether the ContextMenuItems should be serialized.
        /// </summary>
        /// <returns>true if there is at least one item; otherwise, false.</returns>
        protected bool ShouldSerializeContextMenuItems()
        {
            return this.ContextMenuItems.Count > 0;
        }
        #endregion // Ribbon items

        /// <summary>
        /// Gets or sets whether the special context menu should appear when a user clicks the Ribbon with the right mouse button.
        /// </summary>
        /// <remarks>
        /// Normally, end users can click the Ribbon with the right mouse button to show the special context menu.On the Quick Access Toolbar, the context menu includes command options for
        /// customize the Quick Access Toolbar, and customize the Ribbon. Set this property to true to show the context menu.
        /// </remarks>
		[C1Category("Behavior")]
		[C1Description("C1Ribbon.AllowContextMenu", "Indicates whether the special context menu should appear when a user clicks the Ribbon with the right mouse button.")]
        [DefaultValue(true)]
        public bool AllowContextMenu { get; set; }

        /// <summary>
        /// Gets or sets whether the Ribbon can be minimized.
        /// </summary>
        /// <remarks>
        /// Set this property to false will cancel the minimized state and display the buttons to arrow down in order not to display the minimize button.
        /// </remarks>
        [C1Category("Behavior")]
        [C1Description("C1Ribbon.AllowMinimize", "Gets or sets whether the Ribbon can be minimized.")]
        [DefaultValue(true)]
        public bool AllowMinimize
        {
            get { return _allowMinimize; }
            set
            {
                if (_allowMinimize != value)
                {
                    _allowMinimize = value;
                    // Turning off AllowMinimize while the ribbon is minimized restores it right
                    // away.
                    if (!value && !Initializing && XRibbon.IsHidden)
                    {
                        XRibbon.ToggleRibbon();
                    }
                    if (!this.Initializing)
                    {
                        this.XRibbon.UpdateArrowButton();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the Ribbon can be simplified.
        /// </summary>
        /// <remarks>
        /// Set this property to false will cancel the simplified state and display the ribbon group's content completely and beautifully.
        /// </remarks>
        [C1Category("Behavior")]
        [C1Description("C1Ribbon.AllowSimplifiedView", "Gets or sets whether the Ribbon can be simplified.")]
        [DefaultValue(true)]
        public bool AllowSimplifiedView
        {
            get { return _allowSimplifiedView; }
            set
            {
                if (_allowSimplifiedView != value)
                {
                    _allowSimplifiedView = value;
                    // Turning off simplified view while simplified schedules a switch back to the
                    // full layout. The switch happens on the next update while the ribbon is
                    // visible.
                    if (!value && !Initializing && XRibbon.IsSimplified)
                    {
                        _needToggleView = true;
                        UpdateState(false, true);
                    }

                    if (!this.Initializing)
                    {
                        this.XRibbon.UpdateArrowButton();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the contextual menu button will be displayed when tab header row is hidden and showing in the minimized state.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HideAppMenuWithTHR
        {
            get { return _hideAppMenuWithTHR; }
            set
            {
                if (_hideAppMenuWithTHR != value)
                {
                    // The tab header row is turned off and on again around the change, so the
                    // header layout is rebuilt with the new value.
                    if (HideTabHeaderRow)
                    {
                        HideTabHeaderRow = false;
                        _hideAppMenuWithTHR = value;
                        HideTabHeaderRow = true;
                    }
                    else
                    {
                        _hideAppMenuWithTHR = value;
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets whether the tab header row is hidden.
        /// </summary>
        /// <remarks>The tab header row includes the application menu and config toolbar. </remarks>
        [C1Category("Behavior")]
        [C1Description("C1Ribbon.HideTabHeaderRow", "Indicates if the tab header row (including the application menu and config toolbar) is hidden.")]
        [DefaultValue(false)]
        public bool HideTabHeaderRow
        {
            get { return _hideTabHeaderRow; }
            set
            {
                if (_hideTabHeaderRow != value)
                {
                    _hideTabHeaderRow = value;
                    // _xRibbon is null until first use. The flag is only stored here, and
                    // CreateRibbonElement applies it through CheckHeaderLayout.
                    if (_xRibbon != null) // if the ribbon has been loaded from XML, _xRibbon may be null
                    {
                        CheckHeaderLayout(); // Will update every element's parent  except the elements in the tab row (including qat in tabHeader)
                        UpdateState(true, true);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the <see cref="RibbonGroup"/> sizing is limited to the Maximized and Collapsed states.
        /// </summary>
        /// <remarks>If set to true, only the functionality available through the Maximized and Collapsed sizes is preserved. The other sizes are skipped. </remarks>
        [C1Category("Behavior")]
        [C1Description("C1Ribbon.RestrictedGroupSizing", "Indicates whether the RibbonGroup sizing is limited to the Maximized and Collapsed states.")]
        [DefaultValue(false)]
        public bool RestrictedGroupSizing
        {
            get { return _restrictedGroupSizing; }
            set
            {
                if (_restrictedGroupSizing != value)
                {
                    _restrictedGroupSizing = value;
                    UpdateState(false, true);
                }
            }
        }

        [C1Category("Behavior")]
        [C1Description("C1Ribbon.Minimized", "Indicates whether the Ribbon is in minimized state.")]
        [DefaultValue(false)]
        public bool Minimized
        {
            get { return XRibbon.IsHidden; }
            // Minimizing only takes effect while AllowMinimize is true. A value set while visible
            // with AllowMinimize false is dropped.
            set
            {
                if (Visible && !Initializing && AllowMinimize)
                {
                    // If visible, we must do the job now.
                    if (XRibbon.IsHidden != value)
                    {
                        XRibbon.ToggleRibbon();
                    }
                }
                else if (Initializing || !Visible)
                {
                    // if not visible, we have to memorize it in case that the control is initializing now
                    // because we must ensure the minimized property to take effect after AFTER UpdateLayout().
                    // Why not initialize when EndInit, because the initialization needs the ribbon's ClientSize
                    // after all the content is set. This is the drawback. 
                    // This problem does not exist after initialization, because the ClientSize always changes after 
                    // setting Minimized value.

                    if (AllowMinimize)
                        _initAsMinimized = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the minimum width of the parent container to display the Ribbon.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("C1Ribbon.MinimumWidth", "Gets or sets the minimum width of Ribbon's parent container.")]
        [DefaultValue(0)]
        [Localizable(true)]
        public int MinimumWidth
        {
            get { return _minimumWidth; }
            set
            {
                if (_minimumWidth != value)
                {
                    _minimumWidth = value;
                    UpdateRibbonHiddenMode();
                }
            }
        }

        /// <summary>
        /// Gets or sets the minimum height of the parent container to display the Ribbon.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("C1Ribbon.MinimumHeight", "Gets or sets the minimum height of Ribbon's parent container.")]
        [DefaultValue(0)]
        [Localizable(true)]
        public int MinimumHeight
        {
            get { return _minimumHeight; }
            set
            {
                if (_minimumHeight != value)
                {
                    _minimumHeight = value;
                    UpdateRibbonHiddenMode();
                }
            }
        }

        /// <summary>
        /// Gets or sets the maximum width of the tab popup window when the Ribbon is minimized. If -1, the popup window is stretched to the whole width of the owner window. 
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("C1Ribbon.TabPopupWidth", "Gets or sets the maximum width of the tab popup window when the Ribbon is minimized. If -1, the popup window is stretched to the whole width of the owner window.")]
        [DefaultValue(-1)]
        [Localizable(true)]
        public int TabPopupWidth 
        {
            get { return _tabPopupWidth; } 
            set 
            {
                if (_tabPopupWidth != value)
                {
                    // Valid values are -1 (stretch to the owner window) or 100 and above. For
                    // example, 50 is rejected by ConstraintGE.
                    if ((value < 100) && (value != -1))
                    {
                        Util.ConstraintGE("C1Ribbon.TabPopupWidth", value, 100);
                    }
                    _tabPopupWidth = value;
                }
            }
        }
        /// <summary>
        /// Gets or sets the view mode of the control.
        /// </summary>
        /// <remarks>
        /// <strong>ViewMode.Full</strong>: show the ribbon groups normally.
        /// <strong>ViewMode.Simpilified</strong>: Simplify the actual view of ribbon groups.
        /// </remarks>
        [C1Category("Behavior")]
        [C1Description("C1Ribbon.ViewMode", "The view mode of C1Ribbon.")]
        [DefaultValue(ViewMode.Full)]
        public ViewMode ViewMode
        {
            get
            {
                return _viewMode;
            }
            set
            {
                if (_viewMode != value)
                {
                    // Switching to Simplified is ignored when AllowSimplifiedView is false.
                    // Switching to Full is always accepted.
                    if (value == ViewMode.Full)
                    {
                        _viewMode = ViewMode.Full;
                        _needToggleView = true;
                        UpdateState(false, true);
                    }
                    else if (AllowSimplifiedView)
                    {
                        _viewMode = ViewMode.Simplified;
                        _needToggleView = true;
                        UpdateState(false, true);
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets whether the focus can be set to the Ribbon.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("C1Ribbon.Selectable", "Indicates whether the Ribbon can receive the input focus.")]
        [DefaultValue(false)]
        public bool Selectable 
        { 
            get { return GetStyle(ControlStyles.Selectable); }
            set { SetStyle(ControlStyles.Selectable, value); }
        }

        /// <summary>
        /// Gets or sets whether showing KeyTips is supported.
        /// </summary>
        /// <remarks>When <see cref="SupportsKeyTips"/> is true, the user can press the Altkey in order to show the <see cref="KeyTip"/> associated with every item which supports keytips in the Ribbon.
        /// By the default state, the user use the shortcuts such as 'Alt+1' to select the first tab and use the keytip 'H' to select the last invisible tab 'Home' but have been hidden in
        /// the simplified view.
        /// </remarks>
        [C1Category("Behavior")]
        [C1Description("C1Ribbon.SupportsKeyTips", "Indicates whether the Ribbon can show KeyTips.")]
        [DefaultValue(true)]
        public bool SupportsKeyTips { get; set; }

        /// <summary>
        /// Gets or sets the delay in milliseconds after pressing the Alt key before displaying <see cref="KeyTip"/>.
        /// </summary>
        /// <remarks>When the Ribbon is actived and the <see cref="SupportsKeyTips"/> is true, it will show the associated <see cref="KeyTip"/> when user presses the Alt key for a length of time delay. If <see cref="AltKeyPressDelay"/> is specified, the key tips will be shown after the specified number of milliseconds.</remarks>
        [C1Category("Behavior")]
        [C1Description("C1Ribbon.AltKeyPressDelay", "Delay (in milliseconds) after pressing the Alt key before displaying KeyTips.")]
        [DefaultValue(800)]
        public int AltKeyPressDelay
        {
            get { return _altKeyPressDelay; }
            set
            {
                // Negative delays are clamped to 0, which means key tips show without waiting.
                if (value < 0)
                    value = 0;
                if (_altKeyPressDelay != value)
                {
                    _altKeyPressDelay = value;
                    _keyTipService.SetAltKeyPressDelay(value);
                }
            }
        }

        /// <summary>
        /// Determines whether the  <see cref="C1Ribbon"/>  will capture <strong>F10</strong> key or not.
        /// </summary>
        /// <remarks>
        /// Normally, the Ribbon will capture the the F10 key but still limit it only when process the keyboard shortcuts for ribbon items.
        /// Other controls (such as DataGridView) who use F10 key should set this property to false to disable capturing F10 key.
        /// </remarks>
        [C1Category("Behavior")]
        [C1Description("C1Ribbon.CaptureF10Key", "Indicates whether the F10 key can be used for displaying KeyTips.")]
        [DefaultValue(true)]
        public bool CaptureF10Key { get; set; }

        /// <summary>
        /// Gets the properties of the more button in the simplified view of the Ribbon.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("C1Ribbon.MoreButton", "The properties of the more button from simplified view of ribbon.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public MoreButtonSettings MoreButton { get; } = new MoreButtonSettings();

        /// <summary>
        /// Determins whether the MoreButton should be serialized.
        /// </summary>
        /// <returns>True if the MoreButton's properties are changed to default.</returns>
        protected bool ShouldSerializeMoreButton()
        {
            return Util.ShouldSerializeObject(MoreButton);
        }

        /// <summary>
        /// DO NOT CALL IT! This property is for internal use only.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool CaptureAltKeyInTerminalSession { get; set; }

        /// <summary>
        /// For internal use only.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool NoSysKeyUp { get; set; }

        /// <summary>
        /// Indicates whether the <see cref="KeyTip"/> is visible.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool KeyTipsVisible
        {
            get { return _keyTipService.KeyTipsVisible; }
        }

        /// <summary>
        /// Specifies how the form caption is horizontally aligned.
        /// </summary>
        /// <remarks> The default is Center aligned. </remarks>
        [C1Category("Appearance")]
        [C1Description("C1Ribbon.CaptionAlignment", "Specifies how the form caption is horizontally aligned.")]
        [DefaultValue(HorizontalAlignment.Center)]
        public HorizontalAlignment CaptionAlignment
        {
            get { return _captionAlignment; }
            set
            {
                if (_captionAlignment != value)
                {
                    _captionAlignment = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the title of a maximized MDI child window should appear in square brackets after the main Form's title.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("C1Ribbon.ChildCaptionInSquareBrackets", "Indicates if the title of a maximized MDI child window should appear in square brackets after the main Form's title.")]
        [DefaultValue(false)]
        public bool ChildCaptionInSquareBrackets
        {
            get { return _childCaptionInSquareBrackets; }
            set
            {
                if (_childCaptionInSquareBrackets != value)
                {
                    _childCaptionInSquareBrackets = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// The image displayed left-most on the window title.
        /// </summary>
        /// <remarks>To make the watermark resize properly, the height of watermark should equal to the <see cref="WindowHeaderArea"/>. Otherwise, the watermark may appear distorted.
        /// The default state is displaying the image which tends to the left and occpy the left whole space of the WindowHeaderArea</remarks>
        [C1Category("Appearance")]
        [C1Description("C1Ribbon.HeaderWatermark", "Specifies an image displayed as the header watermark.")]
        [DefaultValue(null)]
        public Image HeaderWatermark
        {
            get { return _headerWatermark; }
            set
            {
                if (_headerWatermark != value)
                {
                    _headerWatermark = value;
                    ClearCachedWatermark();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the ImageList used to get the small icons for the ribbon item.
        /// </summary>
        /// <remarks>
        /// Small images will be used to display in the QAT, TopToolBar and the upper-left corner of the DropDownPane.
        /// </remarks>
        [C1Category("Appearance")]
        [C1Description("C1Ribbon.SmallImageList", "The ImageList to get the small images to display on the Ribbon.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue(null)]
        public ImageList SmallImageList
        {
            get { return _smallImageList; }
            set
            {
                if (_smallImageList != value)
                {
                    if (_smallImageList != null)
                    {
                        _smallImageList.RecreateHandle -= new EventHandler(ImageListRecreateHandle);
                        _smallImageList.Disposed -= new EventHandler(DetachSmallImageList);
                    }

                    _smallImageList = value;

                    if (value != null)
                    {
                        value.RecreateHandle += new EventHandler(ImageListRecreateHandle);
                        value.Disposed += new EventHandler(DetachSmallImageList);
                    }

                    UpdateState(true, true);
                }
            }
        }

        /// <summary>
        /// Gets or sets the ImageList used to get the medium icons for the ribbon item.
        /// </summary>
        /// <remarks>
        /// The ribbon will get the medium images from this ImageList to display as the icons of the RibbonItem. If Images whose size is bigger than the 16 
        /// are given, the Ribbon will just use the left-bottom portion of the image which size is 16x16.
        /// </remarks>
        [C1Category("Appearance")]
        [C1Description("C1Ribbon.MediumImageList", "The ImageList to get the medium images to display on the Ribbon.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue(null)]
        public ImageList MediumImageList
        {
            get { return _mediumImageList; }
            set
            {
                if (_mediumImageList != value)
                {
                    if (_mediumImageList != null)
                    {
                        _mediumImageList.RecreateHandle -= new EventHandler(ImageListRecreateHandle);
                        _mediumImageList.Disposed -= new EventHandler(DetachMediumImageList);
                    }

                    _mediumImageList = value;

                    if (value != null)
                    {
                        value.RecreateHandle += new EventHandler(ImageListRecreateHandle);
                        value.Disposed += new EventHandler(DetachMediumImageList);
                    }

                    UpdateState(true, true);
                }
            }
        }

        /// <summary>
        /// Gets or sets the ImageList used to get the large icons for the ribbon item.
        /// </summary>
        /// <remarks>
        /// The ribbon will get the large images from this ImageList to display as the icons of the RibbonItem. If Images whose size is bigger than the 32 
        /// are given, the Ribbon will just use the left-bottom portion of the image which size is 32x32. But, if you use the ribbon with RC Blue theme, 
        /// the images' size are suggested to be 32x64, because all the visual states have different images to display as its icon.
        /// </remarks>
        [C1Category("Appearance")]
        [C1Description("C1Ribbon.LargeImageList", "The ImageList to get the large images to display on the Ribbon.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue(null)]
        public ImageList LargeImageList
        {
            get { return _largeImageList; }
            set
            {
                if (_largeImageList != value)
                {
                    if (_largeImageList != null)
                    {
                        _largeImageList.RecreateHandle -= new EventHandler(ImageListRecreateHandle);
                        _largeImageList.Disposed -= new EventHandler(DetachLargeImageList);
                    }

                    _largeImageList = value;

                    if (value != null)
                    {
                        value.RecreateHandle += new EventHandler(ImageListRecreateHandle);
                        value.Disposed += new EventHandler(DetachLargeImageList);
                    }

                    UpdateState(true, true);
                }
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="C1.Win.Ribbon.C1Ribbon"/>'s ribbon style, not including size.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RibbonStyle RibbonStyle
        {
            get 
            {
                // The default style is the shared RibbonStyle.Instance. This ribbon does not own
                // it, so DetachRibbonStyle never disposes it.
                if (_ribbonStyle == null)
                {
                    _ribbonStyle = C1.Win.Ribbon.RibbonStyle.Instance;
                    _ribbonStyle.StyleChanged += new EventHandler(RibbonStyleChanged);
                }

                return _ribbonStyle;
            }
            set 
            {
                if (_ribbonStyle != value)
                {
                    DetachRibbonStyle();
                    _ribbonStyle = value;
                    if (value != null)
                    {
                        _ribbonStyle.StyleChanged += new EventHandler(RibbonStyleChanged);
                    }
                    RibbonStyleChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Any style change invalidates the cached group widths, because those widths depend on
        /// fonts and constants from the style.
        /// </summary>
        void RibbonStyleChanged(object sender, EventArgs e)
        {
            StyleSetNeedsRefresh = true;
            ClearGroupSizingCache();
            UpdateState();
        }

        /// <summary>
        /// Gets or sets the style of the tooltip.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("C1Ribbon.ToolTipSettings", "Gets or sets the properties of the built-in tooltip.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ToolTipSettings ToolTipSettings { get; }

        /// <summary>
        /// Invokes for serialization.
        /// </summary>
        protected bool ShouldSerializeToolTipSettings()
        {
            return Util.ShouldSerializeObject(this.ToolTipSettings);
        }

        /// <summary>
        /// Gets the <see cref="RibbonTab"/> collection in this <see cref="C1.Win.Ribbon.C1Ribbon"/>.
        /// </summary>
        /// <remarks>They are used to organize the ui wigets conveniently.</remarks>
        [C1Category("Items")]
        [C1Description("C1Ribbon.Tabs", "Gets the tabs collection of this C1Ribbon.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RibbonTabCollection Tabs { get; }

        /// <summary>
        /// Indicates if the contextual <see cref="C1.Win.Ribbon.RibbonTabCollection"/> need to be serialized.
        /// </summary>
        /// <returns>True if contains at least one <see cref="C1.Win.Ribbon.RibbonTab"/>.</returns>
        protected bool ShouldSerializeTabs()
        {
            return this.Tabs.Count > 0;
        }

        /// <summary>
        /// Gets the <see cref="RibbonContextualTabGroup"/> collection in this <see cref="C1.Win.Ribbon.C1Ribbon"/>.
        /// </summary>
        /// <remarks>A contextual tab group is a category of tabs that is not visible until some point at which it's need arises. To make them visible, set their Visible property to 'true'
        /// because they are absent from Ribbon by default.</remarks>
        [C1Category("Items")]
        [C1Description("C1Ribbon.ContextualTabGroups", "Gets the collection of contextual tab groups.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RibbonTabGroupCollection ContextualTabGroups { get; }

        /// <summary>
        /// Indicates whether the <see cref="ContextualTabGroups"/> need to be serialized.
        /// </summary>
        /// <returns>True if there is at least one <see cref="RibbonContextualTabGroup"/> in this control.</returns>
        protected bool ShouldSerializeContextualTabGroups()
        {
            return this.ContextualTabGroups.Count > 0;
        }

        /// <summary>
        /// Gets or sets the currently selected tab on the Ribbon.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RibbonTab SelectedTab
        {
            get
            {
                XRibbonTab xTab = XRibbon.SelectedTab;
                return xTab == null ? null : (RibbonTab)xTab.RibbonItem;
            }
            set
            {
                if (value == null)
                    XRibbon.SelectedTab = null;
                else
                    XRibbon.SelectedTab = value.XRibbonTab;
            }
        }

        /// <summary>
        /// Gets or sets the selected index of the Tabs collection.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectedTabIndex
        {
            get { return XRibbon.SelectedTabIndex; }
            set { XRibbon.SelectedTabIndex = value; }
        }

        /// <summary>
        /// Gets or sets the names of the RibbonItems which will be added in the QAT.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string QatItemNames
        {
            get
            {
                StringBuilder sb = new StringBuilder();

                if (_qat != null)
                {
                    foreach (RibbonItem item in _qat.Items)
                    {
                        // A group placed on the QAT is saved by the name of its inner group. Names
                        // are joined with ';', for example "a;b". Unnamed items are skipped.
                        string name = item is RibbonQatGroupButton ? ((RibbonQatGroupButton)item).InnerGroup.Name : item.Name;
                        if (!string.IsNullOrEmpty(name))
                            sb.Append(name).Append(';');
                    }
                }

                if (sb.Length > 0)
                {
                    sb.Length--;
                    return sb.ToString();
                }
                return string.Empty;
            }
            set
            {
                if (_qat != null)
                {
                    RibbonQatItemCollection items = _qat.Items;
                    items.IgnoreItemHolder = true;
                    items.Clear();

                    if (!string.IsNullOrEmpty(value))
                    {
                        // Empty entries are dropped and names are trimmed. Names that match no
                        // item or group are ignored. IgnoreItemHolder is set while the list is
                        // rebuilt and cleared afterwards.
                        string[] ar = value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                        for (int i = 0; i < ar.Length; i++)
                        {
                            Component comp = GetItemByID(ar[i].Trim());
                            if (comp is RibbonItem)
                                items.Add((RibbonItem)comp);
                            else if (comp is RibbonGroup)
                                items.Add((RibbonGroup)comp);
                        }
                    }
                    items.IgnoreItemHolder = false;
                }
            }
        }

        /// <summary>
        /// This property is no use.
        /// </summary>
        /// <remarks>Only for compatible sake. New name is <see cref="QatItemNames"/></remarks>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string QatItemIDs
        {
            get { return QatItemNames; }
            set { QatItemNames = value; }
        }

        /// <summary>
        /// This property is for internal use only.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public new TextRenderingHint TextRenderingHint
        {
            get { return base.TextRenderingHint; }
            set { base.TextRenderingHint = value; }
        }

		/// <summary>
		/// Gets or sets a value indicating whether the control and all its parent controls are displayed.
		/// </summary>
        [C1Category("Behavior")]
        [C1Description("C1Ribbon.Visible", "Gets or sets a value indicating whether the control and all its parent controls are displayed.")]
        [Localizable(true)]
        public new bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                // When the ribbon sits directly on a C1RibbonForm, KeepClientSize is turned off
                // for this call. The form then resizes its client area when the ribbon appears or
                // disappears, and the setting is restored afterwards.
                C1RibbonForm form = RibbonForm as C1RibbonForm;
                if (form == null || RibbonForm != _parentControl)
                {
                    base.Visible = value;
                }
                else
                {
                    bool wasKeepClientSize = form.KeepClientSize;
                    form.KeepClientSize = false;

                    base.Visible = value;

                    form.KeepClientSize = wasKeepClientSize;
                }
            }
        }

        /// <summary>
        /// Do not use it. Location property is not supported. 
        /// </summary>
        [Browsable(false)]
        [Localizable(false)]
        public new Point Location
        {
            get
            {
                return base.Location;
            }
            set
            {
                base.Location = value;
            }
        }

        /// <summary>
        /// Do not use it. Size property is not supported.
        /// </summary>
        [Browsable(false)]
        [Localizable(false)]
        public new Size Size
        {
            get { return base.Size; }
            set
            {
                base.Size = value;
            }
        }

        /// <summary>
        /// Do not use it. Padding property is not supported. 
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Localizable(false)]
        public new System.Windows.Forms.Padding Padding
        {
            get { return base.Padding; }
            set {}
        }

        /// <summary>
        /// Do not use it. Anchor is not supported. 
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override AnchorStyles Anchor
        {
            get { return base.Anchor; }
            set {}
        }

        /// <summary>
        /// Do not use it. AutoSize is not supported. 
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool AutoSize
        {
            get { return base.AutoSize; }
            set {}
        }

        /// <summary>
        /// Do not use it. Size property is not supported. 
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Size MaximumSize
        {
            get { return base.MaximumSize; }
            set {}
        }

        /// <summary>
        /// Do not use it. Size property is not supported. 
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Size MinimumSize
        {
            get { return base.MinimumSize; }
            set {}
        }

        /// <summary>
        /// Do not use it. This property is not relevant to Ribbon. 
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override Color ForeColor
        {
            get { return base.ForeColor; }
            set {}
        }

        /// <summary>
        /// Do not use it. This property is not relevant to Ribbon. 
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override Color BackColor
        {
            get { return base.BackColor; }
            set {}
        }

        /// <summary>
        /// Do not use
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override Image BackgroundImage
        {
            get { return base.BackgroundImage; }
            set { }
        }

        /// <summary>
        /// Do not use
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override ImageLayout BackgroundImageLayout
        {
            get { return base.BackgroundImageLayout; }
            set { }
        }

        /// <summary>
        /// Do not use
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override BorderStyle BorderStyle
        {
            get { return base.BorderStyle; }
            set { }
        }

        /// <summary>
        /// Do not use
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override System.Windows.Forms.Cursor Cursor
        {
            get { return base.Cursor; }
            set 
            { 
                base.Cursor = value; 
            }
        }

        /// <summary>
        /// Do not use
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override DockStyle Dock
        {
            get { return base.Dock; }
            set { }
        }

        /// <summary>
        /// Do not use
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DefaultValue(false)]
        public new bool TabStop
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// Do not use
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DefaultValue(0)]
        public new int TabIndex
        {
            get { return 0; }
            set { }
        }

        /// <summary>
        /// Do not use it. ScollBars is not supported. 
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override ScrollBars ScrollBars
        {
            get { return base.ScrollBars; }
            set {}
        }

        /// <summary>
        /// Do not use it. ScollPosition is not supported. 
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override Point ScrollPosition
        {
            get { return base.ScrollPosition; }
            set {}
        }

        /// <summary>
        /// Do not use it. ScollSize is not supported. 
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override Size ScrollSize
        {
            get { return base.ScrollSize; }
            set { if (IsHandleCreated) base.ScrollSize = value; }
        }

        /// <summary>
        /// Do not use it. ScollTrack is not supported. 
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool ScrollTrack
        {
            get { return base.ScrollTrack; }
            set {}
        }

        #endregion // public properties.

        #region Events.

        /// <summary>
        /// Occurs before a style is applied to a ribbon item.
        /// </summary>
        /// <remarks>It's useful to create the easier-to-customized style for the galleries and buttons. Because the ribbon                             controls get the corresponding style from the RibbonStyle instance applied on the ribbon control,
        /// if we need to customize the single ribbon control's style, the UpdatingItemStyle will be the good choice. After                            creating a style and applying it to the current RibbonItem, setting e.Cancel to true to stop the ribbon using the default style.
        /// </remarks>
        [C1Category("Appearance")]
        [C1Description("C1Ribbon.UpdatingItemStyle", "Occurs before a style is applied to a ribbon item.")]
        public event EventHandler<UpdatingItemStyleEventArgs> UpdatingItemStyle;
        /// <summary>
        /// Raises the <see cref="UpdatingItemStyle"/> event.
        /// </summary>
        /// <param name="e">An <see cref="UpdatingItemStyleEventArgs"/> instance containing the event data.</param>
        protected virtual void OnUpdatingItemStyle(UpdatingItemStyleEventArgs e)
        {
            if (UpdatingItemStyle != null)
                UpdatingItemStyle(this, e);
        }

        /// <summary>
        /// Occurs before a tooltip is displayed.
        /// </summary>
        /// <remarks>Providing builtin tooltips, <see cref="C1Ribbon"/> can also let the user customize the tooltip by setting
        /// SuperTooltip property. When the user needs to customize the built-in tooltip to position somewhere he likes, he can use the
        /// PopupToolTip event.</remarks>
        [C1Category("Behavior")]
        [C1Description("C1Ribbon.PopupToolTip", "Occurs before a tooltip is displayed.")]
        public event EventHandler<ToolTipPositionEventArgs> PopupToolTip;
        /// <summary>
        /// Raises the <see cref="PopupToolTip"/> event.
        /// </summary>
        /// <param name="e">Fired on (the) after a tooltip is displayed</param>
        protected virtual void OnPopupToolTip(ToolTipPositionEventArgs e)
        {
            if (PopupToolTip != null)
                PopupToolTip(this, e);
        }

		/// <summary>
		/// Occurs when other Ribbon events occur.
		/// </summary>
        /// <remarks>Use this event to handle all events of Ribbon except the events that are raised individually.</remarks>
        [C1Category("Action")]
        [C1Description("C1Ribbon.RibbonEvent", "Occurs when other Ribbon events occur.")]
        public event EventHandler<RibbonEventArgs> RibbonEvent;
        /// <summary>
        /// Raises the <see cref="RibbonEvent"/> event.
        /// </summary>
        /// <param name="e">An <see cref="RibbonEventArgs"/> instance containing the event data.</param>
        protected virtual void OnRibbonEvent(RibbonEventArgs e)
        {
            if (RibbonEvent != null)
                RibbonEvent(this, e);
        }


        /// <summary>
        /// Occurs after the user clicks a hyperlink in the tooltip.
        /// </summary>
		/// <remarks>Providing builtin tooltips, <see cref="C1Ribbon"/> can also let the user customize the tooltip by setting
		/// SuperTooltip property. When the user needs to handle the click event of the href or a target of a link in the built-in tooltip, he can use the
		/// ToolTipLinkClicked event.</remarks>
		[C1Category("Action")]
		[C1Description("C1Ribbon.ToolTipLinkClicked", "Occurs after the user clicks a hyperlink in the tooltip.")]
        public event EventHandler<ToolTipLinkClickedEventArgs> ToolTipLinkClicked;
        /// <summary>
        /// Raises the <see cref="ToolTipLinkClicked"/> event.
        /// </summary>
        /// <param name="e">An <see cref="ToolTipLinkClickedEventArgs"/> instance containing the event data.</param>
        protected virtual void OnToolTipLinkClicked(ToolTipLinkClickedEventArgs e)
        {
            if (ToolTipLinkClicked != null)
                ToolTipLinkClicked(this, e);
        }

        internal void RaiseToolTipLinkClicked(object sender, C1SuperLabelLinkClickedEventArgs e)
        {
            if (!IsDisposed)
            {
                CloseAllPopups();
                Util.HideTooltip(this, sender as C1SuperTooltipBase);
                OnToolTipLinkClicked(new ToolTipLinkClickedEventArgs(e.Button, e.HRef, e.Target));
            }
        }

        /// <summary>
        /// Occurs when the tab selection changes. 
        /// </summary>
		[C1Category("Behavior")]
		[C1Description("C1Ribbon.SelectedTabChanged", "Occurs when the tab selection changes.")]
        public event EventHandler SelectedTabChanged;
        /// <summary>
		/// Raises the <see cref="SelectedTabChanged"/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> instance containing the event data.</param>
        protected virtual void OnSelectedTabChanged(EventArgs e)
        {
            if (SelectedTabChanged != null)
                SelectedTabChanged(this, e);
        }

        internal void RaiseSelectedTabChanged()
        {
            if (!IsDisposed)
                OnSelectedTabChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Occurs when the value of the <see cref="Minimized"/> property changes. 
        /// </summary>
        [C1Category("PropertyChanged", "Property Changed")]
        [C1Description("C1Ribbon.MinimizedChanged", "Occurs when the value of the Minimized property changes.")]
        public event EventHandler MinimizedChanged;
        /// <summary>
        /// Raises the <see cref="MinimizedChanged"/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> instance containing the event data.</param>
        protected virtual void OnMinimizedChanged(EventArgs e)
        {
            if (MinimizedChanged != null)
                MinimizedChanged(this, e);
        }

        internal void RaiseMinimizedChanged()
        {
            if (!IsDisposed)
                OnMinimizedChanged(EventArgs.Empty);
        }

		/// <summary>
		/// Occurs when the ViewMode changes.
		/// </summary>
        [C1Category("Behavior")]
        [C1Description("C1Ribbon.ViewChanged", "Occurs when the ViewMode changes.")]
        public event EventHandler ViewChanged;
        /// <summary>
		/// Raises the <see cref="ViewChanged"/> event.
		/// </summary>
        /// <param name="e">We don't need any argument here because the ribbon items know the current state.</param>
        protected virtual void OnViewChanged(EventArgs e)
        {
            if (ViewChanged != null)
                ViewChanged(this, e);
        }

        internal void RaiseViewChanged()
        {
            if (!IsDisposed)
                OnViewChanged(EventArgs.Empty);
        }
        /// <summary>
        /// Occurs before the contextual menu is displayed.
        /// </summary>
        /// <remarks>
        /// If set the <see cref="AllowContextMenu"/> to true, the context menu will be displayed
        /// </remarks>
        [C1Category("Behavior")]
        [C1Description("C1Ribbon.ContextMenuPopup", "Occurs before the contextual menu is displayed.")]
        public event EventHandler ContextMenuPopup;
        /// <summary>
        /// Raises the <see cref="ContextMenuPopup"/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> instance containing the event data.</param>
        protected virtual void OnContextMenuPopup(EventArgs e)
        {
            if (ContextMenuPopup != null)
                ContextMenuPopup(this, e);
        }

        internal void RaiseContextMenuPopup()
        {
            if (!IsDisposed)
                OnContextMenuPopup(EventArgs.Empty);
        }

        /// <summary>
        /// Occurs when the contextual menu collapses.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("C1Ribbon.ContextMenuCollapse", "Occurs when the contextual menu collapses.")]
        public event EventHandler ContextMenuCollapse;
        /// <summary>
        /// Raises the <see cref="ContextMenuCollapse"/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> instance containing the event data.</param>
        protected virtual void OnContextMenuCollapse(EventArgs e)
        {
            if (ContextMenuCollapse != null)
                ContextMenuCollapse(this, e);
        }

        internal void RaiseContextMenuCollapse()
        {
            if (!IsDisposed)
                OnContextMenuCollapse(EventArgs.Empty);
        }

        /// <summary>
        /// Occurs before a RibbonControlHost starts loading from XML.
        /// </summary>
        /// <remarks>The event will copy all the properties from this argument to a newly created <see cref="RibbonControlHost"/>
        /// after the control is inflated from xml. Typically, you should at least create the type of the Control specified in the 
        /// event argument because the method CreateControl in the RibbonControlHost will create the control dynamically.</remarks>
		[C1Category("Serialization")]
		[C1Description("C1Ribbon.ControlHostFromXmlNode", "Occurs before a RibbonControlHost starts loading from XML.")]
        public event EventHandler<ControlHostFromXmlNodeEventArgs> ControlHostFromXmlNode;
        /// <summary>
        /// Raises the <see cref="ControlHostFromXmlNode"/> event.
        /// </summary>
        /// <param name="e">An <see cref="ControlHostFromXmlNodeEventArgs"/> instance containing the event data.</param>
        protected virtual void OnControlHostFromXmlNode(ControlHostFromXmlNodeEventArgs e)
        {
            if (ControlHostFromXmlNode != null)
                ControlHostFromXmlNode(this, e);
        }

        /// <summary>
        /// Occurs when the <see cref="C1Ribbon"/> control is loaded from XML.
        /// </summary>
        /// <remarks>This event is useful especially when you have used the Ribbon Designer to create a Ribbon by drags and drops. 
        /// The designer is not able to store your customized data when serializing the ribbon. By handling the RibbonDeserialized event, 
        /// you can get the Ribbon's ID attribute and then use the GetItemByID method to get the corresponding RibbonItem in your application 
        /// and restore the additional Ribbon customization.
		/// </remarks>
		[C1Category("Serialization")]
        [C1Description("C1Ribbon.RibbonDeserialized", "Occurs when the C1Ribbon control is loaded from XML.")]
        public event EventHandler<EventArgs> RibbonDeserialized;
        /// <summary>
        /// Raises the <see cref="RibbonDeserialized"/> event.
        /// </summary>
        /// <param name="e">We don't need arguments here because users just want to have a notication to
        /// search the components specified in xml and use them as they want.</param>
        protected virtual void OnRibbonDeserialized(EventArgs e)
        {
            if (RibbonDeserialized != null)
                RibbonDeserialized(this, e);
        }

        /// <summary>
        /// Occurs when a <see cref="RibbonItem"/> is loaded from XML.
        /// </summary>
        /// <remarks>This event is useful especially when you have used the Ribbon Designer to create a Ribbon by drags and drops. 
        /// The designer is not able to store your customized data when serializing the ribbon. By handling the ItemDeserialized event, 
        /// you can assign the customized data to the RibbonItem in your application
		/// </remarks>
		[C1Category("Serialization")]
        [C1Description("C1Ribbon.ItemDeserialized", "Occurs when a RibbonItem is loaded from XML.")]
        public event EventHandler<ItemDeserializedEventArgs> ItemDeserialized;
        /// <summary>
        /// Raises the <see cref="ItemDeserialized"/> event.
        /// </summary>
        /// <param name="e">An <see cref="ItemDeserializedEventArgs"/> instance containing the event data.</param>
        protected virtual void OnItemDeserialized(ItemDeserializedEventArgs e)
        {
            if (ItemDeserialized != null)
                ItemDeserialized(this, e);
        }

        /// <summary>
        /// Occurs when a <see cref="RibbonGroup"/> is loaded from XML.
        /// </summary>
        /// <remarks>This event is useful especially when you have used the Ribbon Designer to create a Ribbon by drags and drops. 
        /// The designer is not able to store your customized data when serializing the ribbon. By handling the GroupDeserialized event, 
        /// you can assign the customized data to the RibbonGroup in your application.
		/// </remarks>
		[C1Category("Serialization")]
        [C1Description("C1Ribbon.GroupDeserialized", "Occurs when a RibbonGroup is loaded from XML.")]
        public event EventHandler<GroupDeserializedEventArgs> GroupDeserialized;
        /// <summary>
        /// Raises the <see cref="GroupDeserialized"/> event.
        /// </summary>
        /// <param name="e">An <see cref="GroupDeserializedEventArgs"/> instance containing the event data.</param>
        protected virtual void OnGroupDeserialized(GroupDeserializedEventArgs e)
        {
            if (GroupDeserialized != null)
                GroupDeserialized(this, e);
        }

        /// <summary>
        /// Occurs when a <see cref="RibbonTab"/> is loaded from XML.
        /// </summary>
        /// <remarks>This event is useful especially when you have used the Ribbon Designer to create a Ribbon by drags and drops. 
        /// The designer is not able to store your customized data when serializing the ribbon. By handling the TabDeserialized event, 
        /// you can assign the customized data to the RibbonTab in your application.
		/// </remarks>
		[C1Category("Serialization")]
        [C1Description("C1Ribbon.TabDeserialized", "Occurs when a RibbonTab is loaded from XML.")]
        public event EventHandler<TabDeserializedEventArgs> TabDeserialized;
        /// <summary>
        /// Raises the <see cref="TabDeserialized"/> event.
        /// </summary>
        /// <param name="e">An <see cref="TabDeserializedEventArgs"/> instance containing the event data.</param>
        protected virtual void OnTabDeserialized(TabDeserializedEventArgs e)
        {
            if (TabDeserialized != null)
                TabDeserialized(this, e);
        }

        /// <summary>
        /// Occurs when a <see cref="RibbonContextualTabGroup"/> is loaded from XML.
        /// </summary>
        /// <remarks>This event is useful especially when you have used the Ribbon Designer to create a Ribbon by drags and drops. 
        /// The designer is not able to store your customized data when serializing the ribbon. By handling the TabGroupDeserialized event, 
        /// you can assign the customized data to the TabGroupDeserialized in your application.
		/// </remarks>
		[C1Category("Serialization")]
        [C1Description("C1Ribbon.TabGroupDeserialized", "Occurs when a RibbonContextualTabGroup is loaded from XML.")]
        public event EventHandler<TabGroupDeserializedEventArgs> TabGroupDeserialized;
        /// <summary>
        /// Raises the <see cref="TabGroupDeserialized"/> event.
        /// </summary>
        /// <param name="e">An <see cref="TabGroupDeserializedEventArgs"/> instance containing the event data.</param>
        protected virtual void OnTabGroupDeserialized(TabGroupDeserializedEventArgs e)
        {
            if (TabGroupDeserialized != null)
                TabGroupDeserialized(this, e);
        }

        #endregion // Events.

        #region Hide element properties for designer

        /// <summary>
        /// Do not use it. AutoSizeElement is not supported. 
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new AutoSizeElement AutoSizeElement
        {
            get { return base.AutoSizeElement; }
            set { }
        }

        /// <summary>
        /// Do not use it because BackColor property is not exposed.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        new public event EventHandler BackColorChanged
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Do not use it because BackgroundImage property is not exposed.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        new public event EventHandler BackgroundImageChanged
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Do not use it because BackgroundImageLayout property is not exposed.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        new public event EventHandler BackgroundImageLayoutChanged
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Do not use it because Dock property is not exposed.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        new public event EventHandler DockChanged
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Do not use it because ForeColor property is not exposed.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        new public event EventHandler ForeColorChanged
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Do not use it because ControlCollection property is not exposed.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        new public event ControlEventHandler ControlAdded
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Do not use it because ControlCollection property is not exposed.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        new public event ControlEventHandler ControlRemoved
        {
            add { }
            remove { }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Suspends all updates to this control.
        /// </summary>
        /// <remarks>Every invoking counts!</remarks>
        public void BeginUpdate()
        {
            if (_updating > 0)
            {
                _updating++;
                return;
            }

            _updating = 1;
            // WM_SETREDRAW with 0 freezes drawing only when the handle exists. A control without a
            // handle just counts.
            if (IsHandleCreated)
                Win32.SendMessage(Handle, Win32.WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// Resumes drawing of this control.
        /// </summary>
        /// <remarks>Only when the invoking's time equals to the <see cref="BeginUpdate"/>'s, it will apply theme change and layout again.</remarks>
        public void EndUpdate()
        {
            if (_updating > 1)
            {
                _updating--;
                return;
            }

            // An EndUpdate without a matching BeginUpdate is ignored, so the count never goes
            // below zero.
            if (_updating == 0)
                return;

            _updating = 0;

            if (IsHandleCreated)
            {
                Win32.SendMessage(Handle, Win32.WM_SETREDRAW, new IntPtr(1), IntPtr.Zero);
                Invalidate(true);
            }

            // Changes requested while suspended were only flagged. They are applied once here, and
            // the group width cache is cleared because the flagged changes may alter group widths.
            if (_needReapplyTheme || _needUpdateLayout)
            {
                ClearGroupSizingCache();
                UpdateImmediately();
            }
        }

        /// <summary>
        /// Shows a special menu the user can interact directly with ribbon at the location specified by the control.
        /// </summary>
        /// <remarks>By using this method, the ribbon will show a menu at the center of the control.</remarks>
        /// <param name="control">The control from which to display the menu.</param>
        public void ShowContextMenu(System.Windows.Forms.Control control)
        {
            _xRibbon.ContextMenuHolder.ShowUserContextMenu(control, null, Point.Empty, false);
        }

        /// <summary>
        /// Shows a special menu the user can interact directly with ribbon at the location specified by pt.
        /// </summary>
        /// <param name="pt">The position within the client area of the ribbon at which to display the menu.</param>
        /// <param name="item">Specifies which item to base the context on. It can be null if the group is expected to be inferred from the specified point.</param>
        public void ShowContextMenu(Point pt, RibbonItem item = null)
        {
            _xRibbon.ContextMenuHolder.ShowUserContextMenu(null, item, pt, Rtl);
        }

        /// <summary>
        /// Shows a special menu the user can interact directly with ribbon at the location specified by pt.
        /// </summary>
        /// <param name="pt">The position within the client area of the ribbon at which to display the menu.</param>
        /// <param name="alignment">Specifies the alignment of the menu relative to the position at which it is displayed.</param>
        /// <param name="item">Specifies which item to base the context on. It can be null if the group is expected to be inferred from the specified point.</param>
        public void ShowContextMenu(Point pt, LeftRightAlignment alignment, RibbonItem item = null)
        {
            _xRibbon.ContextMenuHolder.ShowUserContextMenu(null, item, pt, alignment == LeftRightAlignment.Right);
        }

        /// <summary>
        /// Gets the host ribbon item associated with the specified control.
        /// </summary>
        /// <remarks>Currently supports only the <see cref="SizableTextBoxElement"/> and other elements having the <b>PerentItem</b> property which implements the same name interface.</remarks>
        public static RibbonItem GetHostRibbonItem(Control control)
        {
            if (control is TextBox)
            {
                SizableTextBoxElement textBox = control.Tag as SizableTextBoxElement;
                if (textBox != null)
                    return textBox.Owner.RibbonItem;
            }
            return null;
        }

        /// <summary>
        /// Gets the RibbonItem with specified name. If an item does not exist, returns null.
        /// </summary>
        /// <remarks>The search will be performed everywhere out of the <see cref="QatHolder"/>, the <see cref="RibbonTab"/>s and the <see cref="RibbonContextualTabGroup"/>s.</remarks>
        public Component GetItemByName(string name)
        {
            Component item = null;
            if (!string.IsNullOrEmpty(name))
            {
                if (RibbonUtil.SearchItemByName(name, QatItemsHolder, ref item))
                    return item;

                if (RibbonUtil.SearchItemByName(name, ContextMenuItems, ref item))
                    return item;

                if (_appMenu != null)
                {
                    if (RibbonUtil.SearchItemByName(name, _appMenu.LeftPaneItems, ref item))
                        return item;
                    
                    if (RibbonUtil.SearchItemByName(name, _appMenu.RightPaneItems, ref item))
                        return item;

                    if (RibbonUtil.SearchItemByName(name, _appMenu.BottomPaneItems, ref item))
                        return item;
                }

                if (_backstageView != null)
                {
                    if (RibbonUtil.SearchItemByName(name, _backstageView.LeftPaneItems, ref item))
                        return item;

                    if (RibbonUtil.SearchItemByName(name, _backstageView.LeftBottomPaneItems, ref item))
                        return item;
                }

                if (_configToolBar != null) 
                {
                    if (RibbonUtil.SearchItemByName(name, _configToolBar.Items, ref item))
                        return item;
                }

                if (_topToolBar != null)
                {
                    if (RibbonUtil.SearchItemByName(name, _topToolBar.Items, ref item))
                        return item;
                }

                if (_bottomToolBar != null)
                {
                    if (RibbonUtil.SearchItemByName(name, _bottomToolBar.Items, ref item))
                        return item;
                }

                foreach (RibbonTab tab in this.Tabs)
                {
                    if (name.Equals(tab.Name))
                        return tab;

                    foreach (RibbonGroup group in tab.Groups)
                    {
                        if (name.Equals(group.Name))
                            return group;
                        if (RibbonUtil.SearchItemByName(name, group.Items, ref item))
                            return item;
                    }
                }
                foreach (RibbonContextualTabGroup tabGroup in this.ContextualTabGroups)
                {
                    if (name.Equals(tabGroup.Name))
                        return tabGroup;

                    foreach (RibbonTab tab in tabGroup.Tabs)
                    {
                        if (name.Equals(tab.Name))
                            return tab;

                        foreach (RibbonGroup group in tab.Groups)
                        {
                            if (name.Equals(group.Name))
                                return group;

                            if (RibbonUtil.SearchItemByName(name, group.Items, ref item))
                                return item;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the RibbonItem with specified ID. If an item does not exist, returns null.
        /// </summary>
        /// <remarks>The search will be performed everywhere out of the <see cref="QatHolder"/>, the <see cref="RibbonTab"/>s and the <see cref="RibbonContextualTabGroup"/>s.</remarks>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Component GetItemByID(string ID)
        {
            Component item = null;
            if (!string.IsNullOrEmpty(ID))
            {
                if (RibbonUtil.SearchItemByName(ID, QatItemsHolder, ref item))
                    return item;

                if (RibbonUtil.SearchItemByName(ID, ContextMenuItems, ref item))
                    return item;

                if (_appMenu != null)
                {
                    if (RibbonUtil.SearchItemByName(ID, _appMenu.LeftPaneItems, ref item))
                        return item;

                    if (RibbonUtil.SearchItemByName(ID, _appMenu.RightPaneItems, ref item))
                        return item;
                    
                    if (RibbonUtil.SearchItemByName(ID, _appMenu.BottomPaneItems, ref item))
                        return item;
                }

                if (_backstageView != null)
                {
                    if (RibbonUtil.SearchItemByName(ID, _backstageView.LeftPaneItems, ref item))
                        return item;

                    if (RibbonUtil.SearchItemByName(ID, _backstageView.LeftBottomPaneItems, ref item))
                        return item;
                }

                if (_configToolBar != null) 
                {
                    if (RibbonUtil.SearchItemByName(ID, _configToolBar.Items, ref item))
                        return item;
                }

                if (_topToolBar != null)
                {
                    if (RibbonUtil.SearchItemByName(ID, _topToolBar.Items, ref item))
                        return item;
                }

                if (_bottomToolBar != null)
                {
                    if (RibbonUtil.SearchItemByName(ID, _bottomToolBar.Items, ref item))
                        return item;
                }

                foreach (RibbonTab tab in this.Tabs)
                {
                    foreach (RibbonGroup group in tab.Groups)
                    {
                        if (ID.Equals(group.Name))
                            return group;
                        if (RibbonUtil.SearchItemByName(ID, group.Items, ref item))
                            return item;
                    }
                }

                foreach (RibbonContextualTabGroup tabGroup in this.ContextualTabGroups)
                {
                    foreach (RibbonTab tab in tabGroup.Tabs)
                    {
                        foreach (RibbonGroup group in tab.Groups)
                        {
                            if (ID.Equals(group.Name))
                                return group;

                            if (RibbonUtil.SearchItemByName(ID, group.Items, ref item))
                                return item;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the RibbonItem which the point locates on.
        /// </summary>
        /// <param name="point">A point to be contained</param>
        /// <returns>If no item is contained at the point, the C1Ribbon will be returned.</returns>
        /// <remarks>The all <see cref="C1.Win.Ribbon.RibbonItem">RibbonItems</see> which maybe locate on         
        /// will be tested including both qat items in the TabHeaderRow and the items in the <see cref="C1.Win.Ribbon.RibbonGroup">RibbonGroups</see>.
        /// The special returned result part:
        /// A <see cref="C1.Win.Ribbon.RibbonGroup"/> if located on a <see cref="RibbonGroupButton">RibbonGroupButton</see>.
        /// </remarks>
        public Component GetItemAt(Point point)
        {
            Element el = HitTest(point);
            while (el != null && !(el is IRibbonElement))
                el = el.Parent;

            if (el is XRibbonGroupButton)
                el = ((XRibbonGroupButton)el).Group;
            else if (el is XRibbonQatGroupButton)
                el = ((XRibbonQatGroupButton)el).Group;
            else if (el is XRibbonQatDropDown)
                el = XRibbon.Qat;

            Component item = null;

            if (el != null)
            {
                IRibbonItem ri = ((IRibbonElement)el).RibbonItem;
                if (ri is RibbonItem || ri is RibbonGroup || ri is RibbonTab || ri is RibbonContextualTabGroup)
                    item = (Component)ri;
            }

            if (item == null)
            {
                if (this.ClientRectangle.Contains(point))
                    item = this;
            }

            return item;
        }

        /// <summary>
        /// Gets the RibbonItem which the point locates on.
        /// </summary>
        /// <param name="x">The x-coordinate value of a point to be contained</param>
        /// <param name="y">The y-coordinate value of a point to be contained.</param>
        /// <returns>The return value is same as the GetItemAt(Point) method.</returns>
        /// <remarks>The all <see cref="C1.Win.Ribbon.RibbonItem">RibbonItems</see> which maybe locate on         
        /// will be tested including both qat items in the TabHeaderRow and the items in the <see cref="C1.Win.Ribbon.RibbonGroup">RibbonGroups</see>.
        /// The special returned result part:
        /// A <see cref="C1.Win.Ribbon.RibbonGroup"/> if located on a <see cref="C1.Win.Ribbon.RibbonGroupButton">RibbonGroupButton</see>.
        /// </remarks>
        public Component GetItemAt(int x, int y)
        {
            return GetItemAt(new Point(x, y));
        }

        /// <summary>
        /// Gets the rectangle which bounds the specified <see cref="C1.Win.Ribbon.RibbonItem"/>.
        /// </summary>
        /// <remarks>The rectangle is the client rectangle of the ribbon and does not accommodate the borderstyle of 
        ///  the ribbon.</remarks>
        ///  <returns>If the item is invalid or invisible, an empty rectangle is returned.</returns>
        /// <param name="item">The RibbonItem whose bounds to get.</param>
        public Rectangle GetItemBounds(Component item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            Element el = null;
            if (item is RibbonItem)
            {
                el = ((RibbonItem)item).XRibbonElement;

                // An item with no host of its own borrows the bounds of a synced copy that is
                // hosted. Only bounds inside this control are returned; all others give an empty
                // rectangle.
                if (el.HostControl == null)
                {
                    foreach (XRibbonElement syncEl in ((RibbonItem)item).SharedItem.SyncElements) // check other syncronized elements
                    {
                        if (syncEl.HostControl != null)
                        {
                            el = syncEl;
                            break;
                        }
                    }
                }
            }
            else if (item is RibbonGroup)
                el = ((RibbonGroup)item).XRibbonGroup;
            else if (item is RibbonTab)
                el = ((RibbonTab)item).XRibbonTab;

            if (el != null && el.HostControl == this)
                return GetBounds(el);

            return Rectangle.Empty;
        }

        /// <summary>
        /// Closes all dropdown popups on the Ribbon.
        /// </summary>
        /// <remarks>This method hides the dropdown window on the popups such as dropped down tabs when the Ribbon is
        /// minimized or the contextual menu or dropdown window which generated from the RibbonItem. After getting back from this method,
        /// the ribbon will discard all the related states besides the related resources, so calling this method is <strong>necessary</strong>&nbsp;before you process
        /// the actions of the controls in the popups because otherwise, the state information won't be correct and the order of
        /// controls receiving Windows messages is incorrect. (These messages such as MouseUp, MouseLeave will be processed
        /// normally first by the ribbon itself, then your application.)</remarks>
        public void CloseAllPopups()
        {
            if (BasePopupForm.TopForm != null)
                BasePopupForm.TopForm.CloseAllPopups();
        }

        /// <summary>
        /// Changes the selected tab.
        /// </summary>
        /// <param name="idx">The 0-based index value indicating the tab to be selected.</param>
        /// <param name="expand"><strong>True</strong> indicates expanding the tab when ribbon in the minimized state, 
        /// rather than switching to a new tab.</param>
        public void SelectTab(int idx, bool expand)
        {
            // On a minimized ribbon the tab's drop-down is turned off for this one click. The tab
            // is then selected without its popup opening.
            if (Minimized && !expand)
            {
                XRibbonTab xTab = XRibbon.GetTabByIndex(idx);
                if (xTab != null)
                {
                    bool oldAllowBtn = xTab.AllowDropDown;
                    xTab.AllowDropDown = false;
                    xTab.PerformClick();
                    xTab.AllowDropDown = oldAllowBtn;
                }
            }
            else
            {
                this.SelectedTabIndex = idx;
            }
        }

        /// <summary>
        /// Gets the image used by a RibbonItem.
        /// </summary>
        /// <param name="item">The RibbonItem image to be gotten.</param>
        /// <returns>If not image is assigned to the item, a dummy image will be returned which is totally transparent.</returns>
        public Image GetItemImage(RibbonItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // The handle is created and a dirty element laid out, so the image reflects current
            // layout and theme.
            if (!IsHandleCreated)
            {
                CreateHandle();
            }

            XRibbonElement xEl = item.XRibbonElement;
            if (xEl.IsDirty && xEl.HostControl != null)
            {
                xEl.Root.Layout();
            }

            return xEl.GetActualImage();
        }

        /// <summary>
        /// Gets the preset image used by a RibbonItem.
        /// </summary>
        /// <param name="key">Images keys begin with <strong>rp</strong> are internally provided images. </param>
        /// <param name="size">16,24,32,48,80. If a preset image with specified size is not available, the next bigger is returned.</param>
        /// <returns>
        /// The image matching the specified key and size. Returns <strong>null</strong> if no such image exists.
        /// </returns>
        public Image GetPresetImage(string key, int size)
        {
            return GetPresetImage(key, size, RibbonStyle.IsDarkTheme);
        }

        /// <summary>
        /// Gets the preset image used by a RibbonItem.
        /// </summary>
        /// <param name="key">Images keys begin with <strong>rp</strong> are internally provided images. </param>
        /// <param name="size">16,24,32,48,80. If a preset image with specified size is not available, the next bigger is returned.</param>
        /// <param name="isDarkTheme">Specifies if a dark theme or non-dark theme should be used.</param>
        /// <returns>
        /// The image matching the specified key and size. Returns <strong>null</strong> if no such image exists.
        /// </returns>
        public Image GetPresetImage(string key, int size, bool isDarkTheme)
        {
            return PresetImageManager.GetImage(size, key, -1, isDarkTheme);
        }

        /// <summary>
        /// For internal use only.
        /// </summary>
        protected override int GetDeviceDpi()
        {
            // A fixed 96 DPI turns off Windows Forms automatic scaling. The ribbon does its own
            // scaling through Util.Scale.
            return 96; // Ribbon use Winforms control to display QatArea, we need to disable automatical scale of Winforms
        }

        #endregion // Public Methods

        #region Protected overrides

        /// <summary>
        /// Creates a new instance of the AccessibleObject class for the RibbonTab control.
        /// </summary>
        /// <returns>An AccessibleObject instance for use by accessibility applications.</returns>
        protected override AccessibleObject CreateAccessibilityInstance()
        {
            return new RibbonAccessibleObject(this);
        }

        /// <summary>
        /// For internal use only.
        /// </summary>
        protected override bool IsMouseInsideXView()
        {
            return Util.IsMouseInWindow(Handle);
        }

        /// <summary>
        /// Fires after the <see cref="Font"/> property has changed.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> instance containing the event data.</param>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);

            StyleSetNeedsRefresh = true;

            if (this._xRibbon != null)
            {
                RibbonUtil.SetElementDirty(_xRibbon);
            }
            UpdateState();
        }

        #region Handling notifications

        /// <summary>
        /// Creates a handle for this control.
        /// </summary>
        /// <remarks>This method is internal and for private use only.</remarks>
        protected override void CreateHandle()
        {
            RibbonUtil.LockRequested(26);
            lock (RibbonUtil.RibbonLock)
            {
                RibbonUtil.LockEntered(26);
                base.CreateHandle();
            }
            RibbonUtil.LockReleased(26);
        }

        /// <summary>
        /// Raises the Paint event for the control.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Painting is skipped while updates are suspended. Pending theme and layout changes
            // are applied before drawing.
            if (_updating != 0)
                return;

            RibbonUtil.LockRequested(27);

            lock (RibbonUtil.RibbonLock)
            {
                RibbonUtil.LockEntered(27);
                if (!_inUpdateTheme)
                {
                    UpdateThemeAndLayout();
                }
                base.OnPaint(e);
            }
            RibbonUtil.LockReleased(27);
        }

        /// <summary>
        /// Paints the background of the control.
        /// </summary>
        /// <param name="pevent">A PaintEventArgs containing data relative to the erase operation.</param>
        /// <remarks>This method is called after the Paint event is raised.</remarks>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            if (_updating == 0)
                base.OnPaintBackground(pevent);
        }

        /// <summary>
        /// Processes Windows messages and steals messages from the parent windows to select or deselect appropriate items.
        /// </summary>
        /// <param name="m">A Windows Message to process.</param>
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                // Closing the ribbon window closes the attached form instead. Capture is released
                // first so the form does not get stuck in a captured state.
                case Win32.WM_CLOSE:
                    m.Result = IntPtr.Zero;
                    if (RibbonForm != null)
                    {
                        Win32.ReleaseCapture(); // The windows flag may be still in capturing state when this message is sent
                        RibbonForm.ClickClose();
                    }
                    break;

                // While updates are suspended, returning 1 marks the background as erased. This
                // stops flicker while painting is frozen.
                case Win32.WM_ERASEBKGND:
                    if (_updating != 0)
                    {
                        m.Result = new IntPtr(1);
                        break;
                    }
                    else
                    {
                        goto default;
                    }

                case Win32.WM_LBUTTONDOWN:
                    _keyTipService.StopKeyTipMode();
                    goto default;

                case Win32.WM_CONTEXTMENU:
                    if (DesignMode)
                        break;
                    else
                        goto default;

                // For a bordered ribbon form, points over the caption or over the empty part of
                // the tab row answer -1 (HTTRANSPARENT). The form then handles them as its own
                // caption or border. The parents are subclassed first so they pass the message on.
                case Win32.WM_NCHITTEST:
                    if (FormHasBorder && !DesignMode)
                    {
                        int x = Win32.GET_X_LPARAM(m.LParam);
                        int y = Win32.GET_Y_LPARAM(m.LParam);

                        XRibbon xRibbon = this.XRibbon;

                        bool isBackstageViewShown = this.XRibbon.IsBackstageViewShown;

                        // The contextual tab group headers lie inside the caption but must stay
                        // clickable, so a point over them is not treated as caption. The exception
                        // only applies while the backstage view is hidden.
                        bool contextMenuShown = !isBackstageViewShown && RectangleToScreen(GetBounds(xRibbon.WindowCaption.ContextualHeaderArea)).Contains(x, y);

                        Element reducedWindowCaption = xRibbon.WindowCaption;
                        if (isBackstageViewShown)
                        {
                            reducedWindowCaption = xRibbon.BackstageView.XBackstageViewPane.WindowCaption;
                        }

                        Rectangle xCaptionRect = RectangleToScreen(GetBounds(reducedWindowCaption));
                        if (xCaptionRect.Contains(x, y) && !contextMenuShown)
                        {
                            // Because the parent forms around this ribbon may not respond to 
                            // the non-client messages received by children forms' 
                            // DefMDIChildProc function, we subclass the parent forms here.
                            EnumerateParentsForSubclassing();
                            m.Result = new IntPtr(-1);
                            break;
                        }
                        else if (((IC1Ribbon)this).InTabFreeArea(x, y)) // to form border
                        {
                            EnumerateParentsForSubclassing();
                            m.Result = new IntPtr(-1);
                            break;
                        }
                        else if (xRibbon.FormIconArea.Visible)
                        {
                            if (RectangleToScreen(GetBounds(xRibbon.FormIconArea)).Contains(x, y))
                            {
                                // A point over the form icon reports the system menu area, so the
                                // usual icon behaviour still works.
                                m.Result = (IntPtr)Win32.HTSYSMENU;
                                break;
                            }
                        }
                    }

                    goto default;

                default:
                    base.WndProc(ref m);
                    break;
            }
        }

        /// <summary>
        /// Occurs when the user activates the mouse wheel. 
        /// </summary>
        /// <remarks>
        /// When <see cref="ViewMode"/> is not <see cref="ViewMode.Full"/>, users can select next or previous tab in Ribbon
        /// by the mouse wheel.
        /// </remarks>
        /// <param name="e">A <see cref="MouseEventArgs"/>That contains event data.</param>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);

            HandledMouseEventArgs handledArgs = e as HandledMouseEventArgs;

            // Wheel scrolling through tabs only runs with the tab header row shown and no popup
            // open, and not on a C1RibbonForm. A wheel over a text box inside the ribbon is
            // consumed without changing tabs.
            if (!HideTabHeaderRow && BasePopupForm.TopForm == null && !(RibbonForm is C1RibbonForm))
            {
                if (handledArgs == null || !handledArgs.Handled)
                {
                    Form form = FindForm();
                    if (form != null)
                    {
                        Control focusedControl = Util.GetFocusedControl(form);

                        if (focusedControl is TextBox && this == focusedControl.Parent) // inner text box
                        {
                            if (handledArgs != null)
                                handledArgs.Handled = true;
                            return;
                        }
                    }

                    Rectangle rect = RectangleToScreen(Bounds);
                    if (rect.Contains(Cursor.Position))
                    {
                        _keyTipService.StopKeyTipMode();
                        SelectNextTab(e.Delta < 0, false);
                        if (handledArgs != null)
                            handledArgs.Handled = true;
                    }
                }
            }
        }

        #endregion // Handling notifications

        /// <summary>
        /// For internal use only.
        /// </summary>
        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            XRibbon xRibbon = this._xRibbon;
            if (xRibbon != null && xRibbon.IsHidden)
                xRibbon.DeselectHiddenTab(xRibbon.SelectedTab);
        }

        /// <summary>
        /// For internal use only.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (!IsDisposed)
            {
                if (e.Button == MouseButtons.Left && DesignMode)
                {
                    XRibbonTab xTab = HitTest(e.Location) as XRibbonTab;
                    if (xTab != null && !xTab.IsEnabled && !xTab.Checked)
                        xTab.RaiseOnClick();
                }

                base.OnMouseUp(e);
            }
        }

        /// <summary>
        /// For internal use only.
        /// </summary>
        protected override void OnEnabledChanged(EventArgs e)
        {
            // The element's enabled state is set before the base raises EnabledChanged, so
            // handlers see the state already applied.
            if (_xRibbon != null)
                _xRibbon.Enabled = this.Enabled;
            base.OnEnabledChanged(e);
            UpdateState(false); // No direct relation to layout
        }

        /// <summary>
        /// For internal use only.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            if (RibbonForm != null)
                InvalidateRibbonForm();
            else if (Visible == true)
                UpdateState(true, true);

            if (!Visible && _appMenu != null)
                _appMenu.DroppedDown = false;

            if (!Visible && _backstageView != null)
                _backstageView.DroppedDown = false;

            // A Minimized value set while invisible or initializing is stored in _initAsMinimized.
            // It is applied here, once the ribbon is shown and can toggle.
            if (Visible && _initAsMinimized)
            {
                _initAsMinimized = false;
                Minimized = true;
            }
        }

        /// <summary>
        /// For internal use only.
        /// </summary>
        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);
            ClearCachedWatermark();
            UpdateState();
        }

        /// <summary>
        /// For internal use only.
        /// </summary>
        protected override void OnInvalidated(System.Windows.Forms.InvalidateEventArgs e)
        {
            if (!InGroupRefreshing)
            {
                base.OnInvalidated (e);
            }
        }

        /// <summary>
        /// For internal use only.
        /// </summary>
        protected override void OnParentChanged(EventArgs e)
        {
            // Moves the Resize and VisibleChanged handlers from the old parent to the new one. If
            // the control was never initialized through ISupportInitialize, the first parent
            // triggers a full BeginInit/EndInit.
            base.OnParentChanged(e);
            if (_parentControl != null)
            {
                _parentControl.Resize -= new EventHandler(ParentControl_Resize);
                _parentControl.VisibleChanged -= new EventHandler(ParentControl_VisibleChanged);
            }

            _parentControl = Parent;

            if (_parentControl != null)
            {
                _parentControl.Resize += new EventHandler(ParentControl_Resize);
                _parentControl.VisibleChanged += new EventHandler(ParentControl_VisibleChanged);
                if (!_initialized && !Initializing)
                {
                    ((ISupportInitialize)this).BeginInit();
                    ((ISupportInitialize)this).EndInit();
                }
                else
                {
                    UpdateState();
                }
                UpdateRibbonHiddenMode();
            }
        }

        #endregion // Protected overrides

        #region Event handlers for subitems

        // KeyTip

        IKeyTipService IKeyTipControl.KeyTipService
        {
            get { return _keyTipService; }
        }

        IC1RibbonForm IKeyTipControl.RibbonForm { get { return RibbonForm; } }

        Form IKeyTipControl.FindForm()
        {
            return FindForm();
        }

        /// <summary>
        /// Lists key tip owners in display order. An open backstage view lists only its left pane
        /// items. With the tab header row hidden, only the selected tab's content is listed instead
        /// of the tab headers, and nothing from it while minimized.
        /// </summary>
        void IKeyTipGenerator.EnumerateElements(List<IKeyTipOwner> list)
        {
            XRibbon xRibbon = this.XRibbon;

            if (_backstageView != null && _backstageView.DroppedDown)
            {
                foreach (RibbonItem item in _backstageView.LeftPaneItems)
                {
                    var element = item.XRibbonElement;
                    if (element.Visible)
                    {
                        var keyTipOwner = element as IKeyTipOwner;
                        if (keyTipOwner != null)
                            list.Add(keyTipOwner);
                    }
                }

                foreach (RibbonItem item in _backstageView.LeftBottomPaneItems)
                {
                    var element = item.XRibbonElement;
                    if (element.Visible)
                    {
                        var keyTipOwner = element as IKeyTipOwner;
                        if (keyTipOwner != null)
                            list.Add(keyTipOwner);
                    }
                }
            }
            else
            {
                if (HideTabHeaderRow)
                {
                    if (_backstageView != null && _backstageView.Visible)
                        list.Add(xRibbon.BackstageView);

                    if (_appMenu.Visible)
                        list.Add(xRibbon.AppMenu);

                    if (_qat.Visible)
                    {
                        RibbonUtil.EnumKeyTipElements(list, xRibbon.Qat.Children);
                        if (xRibbon.QatShevronVisible)
                            list.Add(xRibbon.QatShevron);
                    }
                    if (_topToolBar.Visible)
                        RibbonUtil.EnumKeyTipElements(list, xRibbon.TopToolBar.Children);
                    if (_bottomToolBar.Visible)
                        RibbonUtil.EnumKeyTipElements(list, xRibbon.BottomToolBar.Children);
                    if (!Minimized)
                    {
                        XRibbonTab xTab = this.XRibbon.SelectedTab;
                        if (xTab != null)
                            ((IKeyTipGenerator)xTab).EnumerateElements(list);
                    }
                }
                else
                {
                    if (_backstageView != null && _backstageView.Visible)
                        list.Add(xRibbon.BackstageView);

                    if (_appMenu.Visible)
                        list.Add(xRibbon.AppMenu);
                    if (_qat.Visible)
                    {
                        RibbonUtil.EnumKeyTipElements(list, xRibbon.Qat.Children);
                        if (xRibbon.QatShevronVisible)
                            list.Add(xRibbon.QatShevron);
                    }
                    if (_topToolBar.Visible)
                        RibbonUtil.EnumKeyTipElements(list, xRibbon.TopToolBar.Children);
                    if (_bottomToolBar.Visible)
                        RibbonUtil.EnumKeyTipElements(list, xRibbon.BottomToolBar.Children);
                    for (int i = 0; i < this.Tabs.Count; i++)
                    {
                        XRibbonTab xTab = this.Tabs[i].XRibbonTab;
                        if (xTab.Visible)
                            list.Add(xTab);
                    }

                    for (int j = 0; j < this.ContextualTabGroups.Count; j++)
                    {
                        RibbonContextualTabGroup tabGroup = this.ContextualTabGroups[j];
                        if (tabGroup.Visible)
                        {
                            RibbonTabCollection tabColl = tabGroup.Tabs;
                            for (int k = 0; k < tabColl.Count; k++)
                            {
                                XRibbonTab xTab = tabColl[k].XRibbonTab;
                                if (xTab.Visible)
                                    list.Add(xTab);
                            }
                        }
                    }
                    // The config toolbar is listed last and only when visible.
                    if (!_configToolBar.Visible)
                        return;
                    RibbonUtil.EnumKeyTipElements(list, xRibbon.ConfigToolBar.Children);
                }
            }
        }

        void IKeyTipGenerator.ClosePopup()
        {
        }

        /// <summary>
        /// Processes a mnemonic character.
        /// </summary>
        /// <param name="charCode">The character to process.</param>
        /// <returns>true if the character was processed as a mnemonic; otherwise, false.</returns>
        protected override bool ProcessMnemonic(char charCode)
        {
            return _keyTipService.ProcessMnemonic(charCode);
        }

        #endregion // Event handlers for subitems.

        #region Event handlers

        /// <summary>
        /// When the form is minimized, popups are closed and a mouse leave is simulated, so no item
        /// stays hot.
        /// </summary>
        private void ParentControl_Resize(object sender, EventArgs e)
        {
            Form parentForm = FindForm();
            if (parentForm != null && parentForm.WindowState == FormWindowState.Minimized)
            {
                if (BasePopupForm.TopForm != null)
                    BasePopupForm.TopForm.CloseAllPopups();
                OnMouseLeave(EventArgs.Empty);
            }
            UpdateRibbonHiddenMode();
            UpdateState(false, true);
            _backstageView?.RefreshBounds();
            CloseAllPopups();
        }

        private void ParentControl_VisibleChanged(object sender, EventArgs e)
        {
            UpdateState(true, true);
            UpdateRibbonHiddenMode();
        }

        private void ToolTip_LinkClicked(object sender, C1SuperLabelLinkClickedEventArgs e)
        {
            RaiseToolTipLinkClicked(sender, e);
        }

        private void ImageListRecreateHandle(object sender, EventArgs e)
        {
            UpdateState(true, true);
        }

        private void DetachSmallImageList(object sender, EventArgs e)
        {
            if (_smallImageList != null)
            {
                _smallImageList.RecreateHandle -= new EventHandler(ImageListRecreateHandle);
                _smallImageList.Disposed -= new EventHandler(DetachSmallImageList);
                _smallImageList = null;
            }
        }

        private void DetachMediumImageList(object sender, EventArgs e)
        {
            if (_mediumImageList != null)
            {
                _mediumImageList.RecreateHandle -= new EventHandler(ImageListRecreateHandle);
                _mediumImageList.Disposed -= new EventHandler(DetachMediumImageList);
                _mediumImageList = null;
            }
        }

        private void DetachLargeImageList(object sender, EventArgs e)
        {
            if (_largeImageList != null)
            {
                _largeImageList.RecreateHandle -= new EventHandler(ImageListRecreateHandle);
                _largeImageList.Disposed -= new EventHandler(DetachLargeImageList);
                _largeImageList = null;
            }
        }

        /// <summary>
        /// Balloon tooltips keep their own position. Other tooltips are placed next to the group
        /// label, group button, More button, launcher or item under the point. PopupToolTip
        /// handlers may move the result.
        /// </summary>
        private void ToolTip_Popup(object sender, PopupEventArgs e)
        {
            if (this.ToolTipSettings.IsBalloon) return;

            // The tooltip belongs to this ribbon when it is shown for the ribbon itself
            // or for an element hosted by one of its ribbon items.
            bool isOwnTooltip = e.Control != this;
            if (isOwnTooltip)
            {
                C1.Framework.Element tag = e.Control.Tag as C1.Framework.Element;
                if (tag != null)
                {
                    XRibbonElement xRibbonElement = (XRibbonElement)tag.GetParentOfType(typeof(XRibbonElement));
                    if (xRibbonElement != null && xRibbonElement.RibbonItem.RibbonControl == this)
                    {
                        isOwnTooltip = false;
                    }
                }
            }
            if (!isOwnTooltip)
            {
                Component comp = null;
                Point pt = this.PointToClient(e.Location); // location is calculated with horizontal padding removed
                Element el = HitTest(pt);
                while (el != null && !(el is IRibbonElement))
                    el = el.Parent;

                if (el == null)
                    return;

                Rectangle rect;
                bool onLeft = false;
                if (el is XRibbonGroup)
                {
                    rect = GetBounds(((XRibbonGroup)el).LabelElement);
                    pt.X = onLeft ? rect.Right : rect.X;
                    comp = ((XRibbonGroup)el).Group;
                }
                else if (el is XRibbonGroupButton)
                {
                    rect = GetBounds(el);
                    pt.X = onLeft ? rect.Right - 1 : rect.X + 1;
                    comp = ((XRibbonGroupButton)el).Group.Group;
                }
                else if (el is XRibbonMoreButton)
                {
                    rect = GetBounds(el);
                    pt.X = onLeft ? rect.Right : rect.X;
                    comp = SelectedTab;
                }
                else
                {

                    IRibbonItem ri = ((IRibbonElement)el).RibbonItem;

                    RibbonItem ritem = ri as RibbonItem;
                    if (ritem != null && ritem.TabDirect != null)
                    {
                        rect = GetBounds(ritem.XRibbonElement);
                        pt.X = onLeft ? rect.Right : rect.X;
                        comp = ritem;
                    }
                    else
                    {
                        RibbonGroup rgroup = ri as RibbonGroup;
                        comp = rgroup;
                        if (rgroup != null && rgroup.TabDirect != null && rgroup.HasLauncherButton)
                        {
                            rect = GetBounds(rgroup.XRibbonGroup.Launcher);
                            pt.X = onLeft ? rect.Right + 2 : rect.X - 2;
                        }
                        else
                            return;
                    }
                }

                switch (ToolTipSettings.PlacementMode)
                {
                    case PlacementMode.Bottom:
                        pt.Y = rect.Bottom + 1;
                        break;
                    case PlacementMode.Right:
                        pt.X += (onLeft ? 0 : (rect.Width)) + 1;
                        pt.Y = rect.Y + 1;
                        break;
                    case PlacementMode.MousePoint:
                        pt = this.PointToClient(e.Location);
                        break;
                    case PlacementMode.Default:
                        // Default placement puts the tooltip just below the whole ribbon.
                        pt.Y = Height + 1;
                        break;
                }
                ToolTipPositionEventArgs args = new ToolTipPositionEventArgs(new Rectangle(PointToScreen(rect.Location), rect.Size), PointToScreen(pt), e.Text, comp);

                OnPopupToolTip(args);
                e.Location = args.Location;
            }
        }

        #endregion // Event handlers

        #region Members to internal use

        #region Default XRibbon
        internal XRibbon XRibbon
        {
            get 
            {
                EnsureRibbonElementCreated();
                return _xRibbon; 
            }
        }

        #endregion // XRibbon

		#region ribbon style stuff
        private bool OwnsRibbonStyle { get; set; }

        private void DetachRibbonStyle()
        {
            if (_ribbonStyle != null)
            {
                _ribbonStyle.StyleChanged -= new EventHandler(RibbonStyleChanged);
                if (OwnsRibbonStyle)
                {
                    OwnsRibbonStyle = false;
                    _ribbonStyle.Dispose();
                }
                _ribbonStyle = null;
            }
        }

        /// <summary>
        /// Gets or sets whether styleset needs refresh.
        /// </summary>
        internal bool StyleSetNeedsRefresh { get; set; } 
		#endregion // ribbon style stuff

		/// <summary>
		/// Gets whether a ribbon form is attached to the Ribbon.
		/// </summary>
		internal bool AttachedToRibbonForm
		{
			get { return RibbonForm != null; }
		}

		/// <summary>
		/// The <see cref="XRibbonContextualHeaderArea"/> owned by windows header.
		/// </summary>
        internal XRibbonContextualHeaderArea ContextualHeaderArea { get; }

        internal bool HideTabText { get; private set; }

        internal int TabPadding { get; private set; } = Util.Scale(12);

        /// <summary>
        /// The <see cref="XRibbonTabArea"/> owned by XRibbon.
        /// </summary>
        internal XRibbonTabArea TabArea { get; }

        /// <summary>
        /// Gets whether the Ribbon is initializing.
        /// </summary>
        internal bool Initializing
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets whether this ribbon is loading from XML.
        /// </summary>
        /// <remarks>To increase the performance, the ribbon will not
        /// update themes and layout when this value is true.</remarks>
        internal bool LoadXmlMode
        {
            get;
            private set;
        }

        internal bool InGroupRefreshing
        {
            get;
            set;
        }

        internal bool InSelTabChanging
        {
            get;
            set;
        }

        internal bool InLayoutTab
        {
            get;
            private set;
        }

		/// <summary>
		/// Gets the ribbon form object attached to the Ribbon.
		/// </summary>
        internal IC1RibbonForm RibbonForm
        {
            get;
            private set;
        }

        /// <summary>
        /// Before the element exists, tabs count as visible. A contextual tab counts only if its
        /// group is visible too.
        /// </summary>
        internal bool TabsVisible
        {
            get
            {
                if (this._xRibbon == null)
                {
                    return true;
                }
                foreach (RibbonTab tab in this.Tabs)
                {
                    if (tab.Visible)
                    {
                        return true;
                    }
                }
                foreach (RibbonContextualTabGroup tabGroup in this.ContextualTabGroups)
                {
                    if (tabGroup.Visible)
                    {
                        foreach (RibbonTab tab in tabGroup.Tabs)
                        {
                            if (tab.Visible)
                                return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Like TabsVisible, except that a visible application menu or a visible config toolbar
        /// item also keeps the tab row.
        /// </summary>
        internal bool TabRowVisible
        {
            get
            {
                if (this._xRibbon == null || this._appMenu.Visible)
                {
                    return true;
                }
                foreach (RibbonTab tab in this.Tabs)
                {
                    if (tab.Visible)
                    {
                        return true;
                    }
                }
                foreach (RibbonContextualTabGroup tabGroup in this.ContextualTabGroups)
                {
                    if (tabGroup.Visible)
                    {
                        foreach (RibbonTab tab in tabGroup.Tabs)
                        {
                            if (tab.Visible)
                                return true;
                        }
                    }
                }
                if (_configToolBar.Visible)
                {
                    foreach (RibbonItem item in _configToolBar.Items)
                    {
                        if (item.Visible)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        internal bool FormHasBorder
        {
            get { return RibbonForm != null && RibbonForm.HasBorder; }
        }


        /// <summary>
        /// Gets a value indicating whether neither the Qat nor the top toolbar is shown in the caption of a form without border.
        /// </summary>
        internal bool NoElementsInCaption
        {
            get
            {
                return !FormHasBorder && !(QatHolder != null && (!QatHolder.BelowRibbon) && QatHolder.Visible) && !_topToolBar.ShouldReserveSpace;
            }
        }

        internal bool Rtl
        {
            get
            {
                // Right-to-left applies only when the attached ribbon form, if any, is also
                // right-to-left.
                return (this.RightToLeft == RightToLeft.Yes && (RibbonForm == null || RibbonForm.Rtl));
            }
        }

        /// <summary>
        /// Clear the cache of watermark.
        /// </summary>
        private void ClearCachedWatermark()
        {
            if (_cachedWatermark != null)
            {
                _cachedWatermark.Dispose();
                _cachedWatermark = null;
            }
        }

        /// <summary>
        /// Gets the watermark image.
        /// </summary>
        internal Image GetWatermark(int opacity)
        {
            // The cache holds one image per opacity. Asking for a different opacity rebuilds it,
            // and the previous cached image is disposed.
            Image image = _cachedWatermark;
            if (image == null || opacity != _lastWatermarkOpacity)
            {
                ClearCachedWatermark();
                // At 100 or more without right-to-left, the original image is returned uncached.
                // Below 1 there is nothing to draw, so the result is null.
                if (opacity >= 100 && !Rtl)
                    return _headerWatermark;
                else if (opacity < 1)
                    return null;

                ColorMatrix matrix = null;
                if (opacity < 100)
                {
            // Only the alpha channel is scaled. For example, opacity 60 multiplies every pixel's
            // alpha by 0.6.
            matrix = new ColorMatrix(new[] { 
                        new float[] { 1,0,0,0,0 }, 
                        new float[] { 0,1,0,0,0 }, 
                        new float[] { 0,0,1,0,0 }, 
                        new float[] { 0,0,0,opacity / 100f,0 }, 
                        new float[] { 0,0,0,0,1 } });
                }

                int width = _headerWatermark.Width;
                int height = _headerWatermark.Height;

                // use 32bit ARGB here, because Jpeg and Bmp doesn't support opacity setting
                image = new Bitmap(width, height, PixelFormat.Format32bppArgb);
                using (Graphics graphics = Graphics.FromImage(image))
                {
                    ImageAttributes attributes = new ImageAttributes();
                    if (matrix != null)
                        attributes.SetColorMatrix(matrix);
                    graphics.DrawImage(_headerWatermark, new Rectangle(0, 0, width, height), 0, 0, width, height, GraphicsUnit.Pixel, attributes);
                    attributes.Dispose();
                }

                // In right-to-left layout the watermark is mirrored, so even full opacity goes
                // through the cached copy.
                if (Rtl)
                {
                    image.RotateFlip(RotateFlipType.RotateNoneFlipX);
                }
                // The returned image is owned by the cache and is disposed when the watermark,
                // opacity or layout direction changes. Callers must not keep or dispose it.
                _cachedWatermark = image;
                _lastWatermarkOpacity = opacity;
            }
            return image;
        }

        /// <summary>
        /// Updates the header layout according to the <see cref="HideTabHeaderRow"/> setting.
        /// </summary>
        internal void CheckHeaderLayout()
        {
            // Can run after an XML load replaced the application menu. A disposed menu is skipped.
            if (_xRibbon != null && _appMenu != null && !_appMenu.IsDisposed) // after load from xml, we may come across a disposed object
            {
                bool hideHeaderRow = HideTabHeaderRow;
                _xRibbon.MiddleLevelArea.Visible = !hideHeaderRow;
                // The application menu moves to the caption area only when the tab header row is
                // hidden, the menu is visible and HideAppMenuWithTHR is false.
                _xRibbon.UpdateAppMenuPosition(hideHeaderRow && _appMenu.Visible && !HideAppMenuWithTHR);
            }
        }

        #region Helper Functions.

        internal bool IsRibbonElementCreated()
        {
            return _xRibbon != null;
        }

        internal void EnsureRibbonElementCreated()
        {
            if (_xRibbon == null)
                CreateRibbonElement();
        }

        /// <summary>
        /// Missing QAT, menu and toolbar objects are created before the element, because the
        /// XRibbon constructor builds its areas from them.
        /// </summary>
        private void CreateRibbonElement()
        {
            if (_appMenu == null)
                SetApplicationMenu(new RibbonApplicationMenu());
            if (_qat == null)
                SetQat(new RibbonQat());

            if (_configToolBar == null)
                SetConfigToolBar(new RibbonConfigToolBar());
            if (_topToolBar == null)
                SetTopToolBar(new RibbonTopToolBar());
            if (_bottomToolBar == null)
                SetBottomToolBar(new RibbonBottomToolBar());

            _xRibbon = new XRibbon(this);
            _qat.UpdateQatItemsVisibility(true);
            _qat.UpdateDeferredProperties();

            CheckHeaderLayout();

            _xRibbon.Enabled = this.Enabled;
            Element = _xRibbon;
        }

        /// <summary>
        /// Child elements owned by items outside the element tree are detached first, so disposing
        /// the tree does not dispose them.
        /// </summary>
        private void DestroyRibbonElement()
        {
            if (_xRibbon != null)
            {
                DetachApplicationMenu();
                DetachQat();
                DetachConfigToolBar();
                DetachTopToolBar();
                DetachBottomToolBar();
                _xRibbon.TabPagesArea.Children.Clear();
                if (ContextualHeaderArea.Parent != null)
                    ContextualHeaderArea.Parent.Children.Remove(ContextualHeaderArea);
                if (TabArea.Parent != null)
                    TabArea.Parent.Children.Remove(TabArea);
                _xRibbon.Dispose();
                _xRibbon = null;
                Element = null;
            }
        }

        internal void InitializeInternals()
        {
            // At design time the parts are added to the container so the designer can serialize
            // them.
            if (DesignMode)
            {
                IContainer container = Container;

                if (_appMenu.Site == null)
                    container.Add(_appMenu);
                if (_qat.Site == null)
                    container.Add(_qat);
                if (_configToolBar.Site == null)
                    container.Add(_configToolBar);
                if (_topToolBar.Site == null)
                    container.Add(_topToolBar);
                if (_bottomToolBar.Site == null)
                    container.Add(_bottomToolBar);
            }
        }

        private void SetApplicationMenu(RibbonApplicationMenu appMenu)
        {
            _appMenu = appMenu;
            ((IRibbonItem)_appMenu).SetOwner(this, null);
        }

        private void SetQat(RibbonQat qat)
        {
            _qat = qat;
            ((IRibbonItem)_qat).SetOwner(this, null);
        }

        private void SetConfigToolBar(RibbonConfigToolBar configToolBar)
        {
            _configToolBar = configToolBar;
            ((IRibbonItem)_configToolBar).SetOwner(this, null);
        }

        private void SetTopToolBar(RibbonTopToolBar topToolBar)
        {
            _topToolBar = topToolBar;
            ((IRibbonItem)_topToolBar).SetOwner(this, null);
        }

        private void SetBottomToolBar(RibbonBottomToolBar bottomToolBar)
        {
            _bottomToolBar = bottomToolBar;
            ((IRibbonItem)_bottomToolBar).SetOwner(this, null);
        }

        internal void ResetGlyphs()
        {
            IRibbonClientDesigner designer = ((IRibbonControl)this).ClientDesigner;
            if (designer != null)
            {
                designer.ResetGlyphsIfNotHovered();
            }
        }

        internal void InvalidateRibbonForm()
        {
            if (FormHasBorder)
            {
                RibbonForm.InvalidateForm();
            }
        }

        /// <summary>
        /// Updates culture info of C1Ribbon.
        /// </summary>
        /// <remarks>If no culture info is specified, everything will be displayed using
        /// current culture info of system.</remarks>
        private void UpdateCultureInfo()
        {
            if (_backstageView != null)
                _backstageView.Items.UpdateCultureInfo();

            _appMenu.Items.UpdateCultureInfo();
            _qat.Items.UpdateCultureInfo();
            _qat.MenuItems.UpdateCultureInfo();
            QatItemsHolder.UpdateCultureInfo();
            ContextMenuItems.UpdateCultureInfo();
            _configToolBar.Items.UpdateCultureInfo();
            _topToolBar.Items.UpdateCultureInfo();
            _bottomToolBar.Items.UpdateCultureInfo();

            foreach (RibbonTab tab in this.Tabs)
            {
                foreach (RibbonGroup group in tab.Groups)
                {
                    group.Items.UpdateCultureInfo();
                }
            }

            foreach (RibbonContextualTabGroup tabGroup in this.ContextualTabGroups)
            {
                foreach (RibbonTab tab in tabGroup.Tabs)
                {
                    foreach (RibbonGroup group in tab.Groups)
                    {
                        group.Items.UpdateCultureInfo();
                    }
                }
            }
        }

        /// <summary>
        /// Updates of MinimumWidth and MinimumHeight changing.
        /// </summary>
        private void UpdateRibbonHiddenMode(int width, int height)
        {
            // Hides the ribbon when the given size is below MinimumWidth or MinimumHeight. This
            // overload never shows it again; the parameterless one does.
            if (width < _minimumWidth || height < _minimumHeight)
            {
                if (!_hiddenMode)
                {
                    if (Visible == true)
                    {
                        if (RibbonForm != null)
                            RibbonForm.BeforeRibbonHide();
                        // _hiddenMode separates hiding caused by size from hiding done by the
                        // user. Only size-hidden ribbons are shown again automatically.
                        _hiddenMode = true;
                        Visible = false;
                        if (RibbonForm != null)
                            RibbonForm.AfterRibbonHide();
                    }
                }
            }
        }

        /// <summary>
        /// Compares the parent's client size minus padding with the minimums. For example, with
        /// MinimumWidth 600, a parent 620 wide with 30 of horizontal padding gives 590, and the
        /// ribbon is hidden. The check is skipped while the form is minimized, so minimizing does
        /// not count as too small.
        /// </summary>
        private void UpdateRibbonHiddenMode()
        {
            if (_parentControl != null && _parentControl.Visible && !IsDisposed)
            {
                if (_hiddenMode || Visible == true)
                {
                    Size size = _parentControl.ClientSize;
                    size.Width -= _parentControl.Padding.Horizontal;
                    size.Height -= _parentControl.Padding.Vertical;
                    Form parentForm = FindForm();
                    if (parentForm == null || parentForm.WindowState != FormWindowState.Minimized)
                    {
                        if (size.Width < _minimumWidth || size.Height < _minimumHeight)
                        {
                            if (!_hiddenMode)
                            {
                                if (Visible == true)
                                {

                                    if (RibbonForm != null)
                                        RibbonForm.BeforeRibbonHide();
                                    _hiddenMode = true;
                                    Visible = false;
                                    if (RibbonForm != null)
                                        RibbonForm.AfterRibbonHide();
                                }
                            }
                        }
                        else if (_hiddenMode)
                        {
                            _hiddenMode = false;
                            Visible = true;
                            if (RibbonForm != null)
                                RibbonForm.AfterRibbonShow();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This only flags the change and invalidates. The theme is applied on the next paint,
        /// unless forceReapplyTheme is false, in which case nothing happens.
        /// </summary>
        internal void UpdateState(bool forceReapplyTheme)
        {
            if (forceReapplyTheme)
            {
                _needReapplyTheme = true;
                Invalidate();
            }
        }

        internal void UpdateState(bool updateAppearance, bool updateLayout)
        {
            if (updateAppearance)
            {
                _needReapplyTheme = true;
            }
            if (updateLayout)
            {
                _needUpdateLayout = true;
            }
            UpdateImmediately();
        }

        internal void UpdateState()
        {
            _needUpdateState = true;
            _needReapplyTheme = true;
            _needUpdateLayout = true;
            UpdateImmediately();
        }

        /// <summary>
        /// Runs only when updates are not suspended, the element exists and there is a parent.
        /// Otherwise the flags stay set and are handled later by EndUpdate or OnPaint.
        /// </summary>
        private void UpdateImmediately()
        {
            if (_updating == 0 && _xRibbon != null && _parentControl != null)
            {
                RibbonUtil.LockRequested(3);
                lock (RibbonUtil.RibbonLock)
                {
                    RibbonUtil.LockEntered(3);
                    if (!_inUpdateTheme)
                    {
                        UpdateThemeAndLayout();
                    }
                }
                RibbonUtil.LockReleased(3);
            }
        }

        private void UpdateThemeAndLayout()
        {
            // Guards against reentry, because applying the theme or laying out can trigger paints
            // and updates that come back here.
            _inUpdateTheme = true;

            if (_needUpdateState)
            {
                _needUpdateState = false;
                UpdateToolTipSettings();
                _xRibbon.RightToLeft = Rtl;
            }
            if (_needReapplyTheme)
            {
                _needReapplyTheme = false;
                _xRibbon.ApplyTheme();
            }
            // The view toggle and the layout need the ribbon to be visible. While it is hidden
            // their flags stay set until a later update.
            if (_needToggleView  && Visible == true)
            {
                _needToggleView = false;
                _xRibbon.UpdateRibbonActualView();
                this.RaiseViewChanged();
                // Changing the view changes group sizes, so a layout pass is forced right after
                // it.
                _needUpdateLayout = true;
            }
            if (_needUpdateLayout && Visible == true)
            {
                _needUpdateLayout = false;
                UpdateRibbonLayoutInner();
            }

            _inUpdateTheme = false;
        }

        private void UpdateToolTipSettings()
        {
            ToolTipSettings tooltipSettings = this.ToolTipSettings;
            RibbonStyle rs = this.RibbonStyle;

            tooltipSettings.DefaultGradient = (ToolTipGradient)rs.ConstSet[StyleConst.TooltipGradient];
            tooltipSettings.DefaultFont = rs.FontSet[StyleFont.Tooltip].GetFont(this.Font);
            tooltipSettings.DefaultBackColor = Util.MakeOpaque(rs.ColorSet[StyleColor.TooltipBackground]);
            tooltipSettings.DefaultForeColor = rs.ColorSet[StyleColor.TooltipText];
            tooltipSettings.DefaultBorderColor = rs.ColorSet[StyleColor.TooltipBorder];
            tooltipSettings.DefaultBorder = rs.FlagSet[StyleFlag.TooltipBorder];
            tooltipSettings.DefaultShadow = rs.FlagSet[StyleFlag.TooltipShadow];
            tooltipSettings.DefaultRoundedCorners = rs.FlagSet[StyleFlag.TooltipRoundedCorners];
            tooltipSettings.DefaultUseFading = rs.FlagSet[StyleFlag.TooltipUseFading];
        }

        /// <summary>
        /// The ribbon takes the parent's client width minus padding. Its height comes from the
        /// laid-out element, not from the parent.
        /// </summary>
        private void UpdateRibbonLayoutInner()
        {
            if (_parentControl != null)
            {
                Size size = _parentControl.ClientSize;
                size.Width -= _parentControl.Padding.Horizontal;
                size.Height -= _parentControl.Padding.Vertical;
                StretchRibbon(size.Width);
                size.Height = this.XRibbon.Height;
                ClientSize = size;
            }
        }

        internal void ResetTabGroupLayout()
        {
            this.XRibbon.WindowCaption.LeftPanel.Width = 0;
            if (HideTabHeaderRow)
            {
                ContextualHeaderArea.Width = 0;
            }
            else
            {
                ContextualHeaderArea.SetFlags(Element.ElementFlags.DoNotStretch, true);
                foreach (RibbonContextualTabGroup tabGroup in this.ContextualTabGroups)
                {
                    XRibbonContextualTabGroup xGroup = tabGroup.XTabGroup;
                    xGroup.Width = -1;
                    xGroup.TabArea.Width = -1;
                    for (int i = 0; i < tabGroup.Tabs.Count; i++)
                    {
                        tabGroup.Tabs[i].XRibbonTab.UpdateSizing(Util.Scale(20));
                    }
                }
            }
        }

        /// <summary>
        /// Stretches the Ribbon to be fit to parent window.
        /// </summary>
        private void StretchRibbon(int clientWidth)
        {
            XRibbon xRibbon = this.XRibbon;
            XRibbonTab xTab = xRibbon.SelectedTab;
            clientWidth -= xRibbon.ArrowPanelWidth;

            if (xTab != null)
            {
                // An open tab popup or a tab-change in progress is not laid out as the selected
                // content; it is closed or deselected first.
                if (xTab.TabPopup != null && xTab.TabPopup.IsDroppedDown)
                {
                    CloseAllPopups();
                    xTab = null;
                }
                else if (this.InSelTabChanging)
                {
                    xRibbon.DeselectHiddenTab(xTab);
                    xTab = null;
                }
            }

            var xTabs = xRibbon.Tabs.Cast<XRibbonTab>();

            xRibbon.HideShevron();

            xRibbon.UpdateQatCellWidths();

            TabPadding = Util.Scale(12);
            HideTabText = false;

            foreach (var xt in xTabs)
            {
                xt.UpdateSizing(TabPadding, HideTabText);
            }

            using (Graphics g = this.CreateGraphics())
            {
                if (xTab == null || xTab.Groups.Count == 0)
                {
                    xRibbon.Width = clientWidth;
                    xRibbon.Height = -1;
                    if (xTab != null)
                    {
                        xTab.RefreshGroups();
                    }
                    xRibbon.Layout(g);
                }
                else
                {
                    int maxWidth = clientWidth;
                    if (xRibbon.IsHidden)
                        maxWidth = StretchHiddenRibbon(maxWidth);

                    // Two pixels are kept for the border.
                    maxWidth = maxWidth - 2; // Minus 2 for border

                    List<XRibbonGroup> groups = xTab.Groups;
                    int count = groups.Count;

                    for (int i = 0; i < count; i++)
                    {
                        var grp = groups[i];
                        grp.Sizing = GroupSizing.Full;
                        grp.Visible = grp.RibbonItem.Visible;
                    }

                    var groupsWithoutCache = new List<XRibbonGroup>(groups.Where(x => !x.HasGroupWidthInfo));
                    int tabWidth = 0;
                    // The groups are laid out again when anything is dirty, any group lacks cached
                    // widths, or a group's current width differs from its cached full width.
                    // Otherwise the sum of the cached visible widths is used.
                    if (xTab.IsDirty || groups.Any(x => x.IsDirty) || groupsWithoutCache.Count != 0 || groups.Count(gr => gr.CacheWidthInfo[gr.Sizing] != gr.Width) > 0)
                    {
                        // layout
                        // if layout state was changed, we must calculate widths again.

                        xTab.RefreshGroups();
                        tabWidth = LayoutTab(g, xTab);

                        // Measures every sizing level once for uncached groups and stores the
                        // widths. The tab is then laid out at Full again, so the final sizing
                        // starts from full width.
                        if (groupsWithoutCache.Count > 0)
                        {
                            // fill the cache
                            foreach (XRibbonGroup grp in groupsWithoutCache)
                            {
                                grp.CacheWidthInfo.Add(grp.Sizing, grp.Width);
                            }

                            FillGroupInfo(xTab, g, groupsWithoutCache, GroupSizing.TrimGroupCaption);
                            FillGroupInfo(xTab, g, groupsWithoutCache, GroupSizing.Medium);
                            FillGroupInfo(xTab, g, groupsWithoutCache, GroupSizing.Small);
                            FillGroupInfo(xTab, g, groupsWithoutCache, GroupSizing.CollapsedGalleries);
                            FillGroupInfo(xTab, g, groupsWithoutCache, GroupSizing.Collapsed);

                            // finialize with the original setting
                            for (int j = 0; j < count; j++)
                            {
                                groups[j].Sizing = GroupSizing.Full;
                            }
                            xTab.RefreshGroups();
                            LayoutTab(g, xTab);
                        }
                    }
                    else
                    {
                        tabWidth = groups.Where(x => x.Visible).Sum(x => x.Width);
                    }

                    if (tabWidth > maxWidth)
                    {
                        bool doComputeTabWidth = false;
                        GroupSizing[] sizing = new GroupSizing[count];

                        var deltaSize = new int[count];

                        for (int i = 0; i < count; i++)
                        {
                            sizing[i] = GroupSizing.Full;
                            deltaSize[i] = groups[i].CacheWidthInfo[GroupSizing.Full];

                            if (!groups[i].Visible)
                                deltaSize[i] = 0;
                        }
                        int expandedWidth = deltaSize.Sum();

                        // With RestrictedGroupSizing the intermediate levels are skipped, and
                        // groups go straight from Full to Collapsed.
                        if (!RestrictedGroupSizing)
                        {
                            // 1st level
                            expandedWidth = CalcTabWidth(maxWidth, groups, sizing, deltaSize, GroupSizing.TrimGroupCaption);
                            // 2nd level
                            if (expandedWidth > maxWidth)
                                expandedWidth = CalcTabWidth(maxWidth, groups, sizing, deltaSize, GroupSizing.Medium);
                            // 3rd level
                            if (expandedWidth > maxWidth)
                                expandedWidth = CalcTabWidth(maxWidth, groups, sizing, deltaSize, GroupSizing.Small);
                            // 4th level
                            if (expandedWidth > maxWidth)
                                expandedWidth = CalcTabWidth(maxWidth, groups, sizing, deltaSize, GroupSizing.CollapsedGalleries);
                        }

                        // 5th level
                        if (expandedWidth > maxWidth)
                        {
                            doComputeTabWidth = true;
                            if (xRibbon.IsSimplified)
                            {
                                expandedWidth = CalcSimplifiedTabWidth(xTab, g, maxWidth, groups, deltaSize);
                            }
                            else
                            {
                                expandedWidth = CalcTabWidth(maxWidth, groups, sizing, deltaSize);
                            }
                        }

                        for (int i = 0; i < count; i++)
                            groups[i].Sizing = sizing[i];

                        if (doComputeTabWidth)
                            xTab.RefreshGroups();

                    }
                    if (xTab.TabPopup != null)
                    {
                        xRibbon.Width = -1;
                        xRibbon.Height = -1;
                        xRibbon.Layout(g);
                    }
                }
            }

            int tabsWidth = 0;
            int tabCount = 0;
            // Only normal tabs add to the padding count, two paddings each. Visible contextual
            // tabs add their width but no padding.
            foreach (XRibbonTab t in xTabs.Where(t => t.Visible))
            {
                tabCount += 2; // two paddings per visible tab
                tabsWidth += t.Width;
            }
            foreach (RibbonContextualTabGroup tabGrp in this.ContextualTabGroups)
            {
                if (tabGrp.Visible)
                {
                    for (int i = 0; i < tabGrp.Tabs.Count; i++)
                    {
                        XRibbonTab xContextualTab = tabGrp.Tabs[i].XRibbonTab;
                        if (xContextualTab.Visible)
                            tabsWidth += xContextualTab.Width;
                    }
                }
            }
            tabsWidth = tabsWidth - xRibbon.TabAreaWidth;

            if (tabsWidth > 0)
            {
                xRibbon.HideShevron();
                // The overflow is split over the paddings when they can absorb it, down to 4 per
                // side. For example, at 100% scale with 3 tabs (6 paddings), an overflow of 20
                // fits in (12-4)*6=48. The padding becomes 12-20/6=9, and since 20 > (12-9)*6=18
                // it drops to 8. An overflow over 48 sets padding 4 and hides tab text.
                if (tabsWidth <= (Util.Scale(12) - Util.Scale(4)) * tabCount)
                {
                    TabPadding = TabPadding - tabsWidth / tabCount;
                    if (tabsWidth > (Util.Scale(12) - TabPadding) * tabCount)
                    {
                        TabPadding = TabPadding - 1;
                    }
                }
                else
                {
                    TabPadding = Util.Scale(4);
                    HideTabText = true;
                }
                foreach (var xt in xTabs)
                {
                    xt.UpdateSizing(TabPadding, HideTabText);
                }
            }
        }

        /// <summary>
        /// For a minimized ribbon, limits the popup width so the tab popup stays inside the screen
        /// working area. TabPopupWidth is applied when set, and the result is never below 100
        /// scaled pixels.
        /// </summary>
        private int StretchHiddenRibbon(int maxWidth)
        {
            var rtl = Rtl;
            Control cnt = _parentControl;
            Point pt = new Point(rtl ? (cnt.ClientRectangle.Width - cnt.Padding.Right) : cnt.Padding.Left, 0);
            // With a right-to-left layout form, client coordinates are mirrored, so the start
            // point is flipped to its screen side.
            if (cnt is Form && ((Form)cnt).RightToLeftLayout)
                pt.X = cnt.ClientRectangle.Width - pt.X;
            pt = cnt.PointToScreen(pt);

            Rectangle rect = Screen.FromControl(this).WorkingArea;
                
            if (!rtl)
            {
                if (pt.X < rect.Left)
                {
                    maxWidth += pt.X - rect.Left;
                    pt.X = rect.Left;
                    if (maxWidth < Util.Scale(100)) maxWidth = Util.Scale(100);
                }
                        
                if (_tabPopupWidth > 0 && Util.Scale(_tabPopupWidth) < maxWidth)
                {
                    maxWidth = Util.Scale(_tabPopupWidth);
                } 

                if (pt.X + maxWidth > rect.Right)
                {
                    maxWidth += rect.Right - pt.X - maxWidth;
                    if (maxWidth < Util.Scale(100)) maxWidth = Util.Scale(100);
                }
            }
            else
            {
                if (pt.X > rect.Right)
                {
                    maxWidth += rect.Right - pt.X;
                    pt.X = rect.Right;
                    if (maxWidth < Util.Scale(100)) maxWidth = Util.Scale(100);
                }

                if (_tabPopupWidth > 0 && Util.Scale(_tabPopupWidth) < maxWidth)
                {
                    maxWidth = Util.Scale(_tabPopupWidth);
                }

                if (pt.X - maxWidth < rect.Left)
                {
                    maxWidth += pt.X - maxWidth - rect.Left;
                    if (maxWidth < Util.Scale(100)) maxWidth = Util.Scale(100);
                }
            }
            return maxWidth;
        }

        /// <summary>
        /// Collapses groups in descending CollapseIndex order until the total width drops below
        /// maxWidth. sizing and deltaSize are indexed by position in groups and are changed in
        /// place.
        /// </summary>
        private static int CalcTabWidth(int maxWidth, List<XRibbonGroup> groups, GroupSizing[] sizing, int[] deltaSize)
        {
            int computedWidth = 0;

            List<XRibbonGroup> orderedGroups = groups.OrderByDescending(x => x.CollapseIndex).ToList();
            for (int i = 0; i < orderedGroups.Count; i++)
            {
                int idx = groups.IndexOf(orderedGroups[i]);

                // A group switches to Collapsed only if that is narrower than its current width,
                // or if it currently has its CollapsedGalleries width and Collapsed is wider than
                // that.
                if (orderedGroups[i].CacheWidthInfo[GroupSizing.Collapsed] < deltaSize[idx] || orderedGroups[i].CacheWidthInfo[GroupSizing.Collapsed] > orderedGroups[i].CacheWidthInfo[GroupSizing.CollapsedGalleries] && deltaSize[idx] == orderedGroups[i].CacheWidthInfo[GroupSizing.CollapsedGalleries])
                {
                    sizing[idx] = GroupSizing.Collapsed;
                    deltaSize[idx] = orderedGroups[i].CacheWidthInfo[sizing[idx]];
                }

                // Hidden groups count as zero width whatever their sizing.
                if (!orderedGroups[i].Visible)
                    deltaSize[idx] = 0;

                computedWidth = deltaSize.Sum();

                if (computedWidth < maxWidth)
                    break;
            }
            
            return computedWidth;
        }

        /// <summary>
        /// Sets all groups to Small, then trims from the last visible group. A whole group is
        /// hidden when the tab stays too wide even without it. Otherwise its last item is hidden.
        /// The More button width is included in each new total.
        /// </summary>
        private int CalcSimplifiedTabWidth(XRibbonTab xTab, Graphics g, int maxWidth, List<XRibbonGroup> groups, int[] deltaSize)
        {
            int tabWidth = deltaSize.Sum();

            // Firstly, view the all tab's items with Small settings.
            foreach (var grp in xTab.Groups)
            {
                grp.Sizing = GroupSizing.Small;
            }
            while (tabWidth > maxWidth && xTab.HasVisibleGroups)
            {
                XRibbonGroup group = xTab.LastVisibleGroup;
                int groupIdx = groups.IndexOf(group);

                // We remove less width than tab's maxWidth when we hide the last group and keep the tab size bigger than maxWidth.
                // In this case, we don't hide the last group.
                if (tabWidth - group.Width > maxWidth)
                {
                    group.HideAllItems();
                    group.Visible = false;
                    deltaSize[groupIdx] = 0;
                }              
                else
                {
                    group.HideLastItem();
                    if (!group.HasItemsInArea)
                    {
                        group.Visible = false;
                        deltaSize[groupIdx] = 0;
                    }
                    else
                    {
                        LayoutTab(g, xTab);
                        deltaSize[groupIdx] = group.Width;
                    }
                }  

                tabWidth = deltaSize.Sum() + xTab.GetMoreButtonWidth();
            }
            
                
            return tabWidth;
        }
     

        /// <summary>
        /// Moves groups, in descending CollapseIndex order, to the given sizing level until the
        /// total drops below maxWidth. Groups not reached keep their previous sizing and width.
        /// </summary>
        private static int CalcTabWidth(int maxWidth, List<XRibbonGroup> groups, GroupSizing[] sizing, int[] deltaSize, GroupSizing groupSizing)
        {
            int computedWidth = 0;

            List<XRibbonGroup> orderedGroups = groups.OrderByDescending(x => x.CollapseIndex).ToList();
            for (int i = 0; i < orderedGroups.Count; i++)
            {
                int idx = groups.IndexOf(orderedGroups[i]);
                sizing[idx] = groupSizing;
                deltaSize[idx] = orderedGroups[i].CacheWidthInfo[sizing[idx]];

                if (!orderedGroups[i].Visible)
                    deltaSize[idx] = 0;

                computedWidth = deltaSize.Sum();

                if (computedWidth < maxWidth)
                    break;
            }

            return computedWidth;
        }

        /// <summary>
        /// Measures each uncached group at one sizing level. A collapsed group's width is its group
        /// button width. CacheWidthInfo.Add throws on a repeated key, so this must only run for
        /// groups that have no entry for this level.
        /// </summary>
        private void FillGroupInfo(XRibbonTab xTab, Graphics g, List<XRibbonGroup> groupsWithoutCache, GroupSizing groupSizing)
        {
            foreach (XRibbonGroup grp in groupsWithoutCache)
            {
                grp.Sizing = groupSizing;
            }

            // Collapsed levels change the group content, so groups are rebuilt before measuring.
            if (groupSizing == GroupSizing.Collapsed || groupSizing == GroupSizing.CollapsedGalleries)
            {
                xTab.RefreshGroups();
            }

            LayoutTab(g, xTab);
            foreach (XRibbonGroup grp in groupsWithoutCache)
            {
                if (groupSizing == GroupSizing.Collapsed)
                {
                    grp.CacheWidthInfo.Add(grp.Sizing, grp.GroupButton.Width);
                }
                else
                {
                    grp.CacheWidthInfo.Add(grp.Sizing, grp.Width);
                }
            }
        }

		/// <summary>
		/// Layout the ribbon with specifies the tab's groups.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="xTab"></param>
		/// <returns>Width of groups in the ribbon</returns>
        private int LayoutTab(Graphics g, XRibbonTab xTab)
        {
            InLayoutTab = true;
            int width;
            XRibbon xRibbon = this.XRibbon;
            // A tab shown in a popup (minimized ribbon) is measured through its drop-down pane.
            // Its height is fixed from the style constant for the current view mode.
            if (xTab.TabPopup == null)
            {
                xRibbon.Width = -1;
                xRibbon.Height = -1;
                xRibbon.Layout(g);
                width = xTab.Content.Width;
            }
            else
            {
                XRibbonDropDownPane dropDownPane = xTab.TabPopup.DropDownPane;
                dropDownPane.Width = -1;
                if (xRibbon.IsSimplified)
                {
                    dropDownPane.Height = this.RibbonStyle.ConstSet[StyleConst.SimplifiedContentAreaHeight];
                }
                else
                {
                    dropDownPane.Height = this.RibbonStyle.ConstSet[StyleConst.ContentAreaHeight];
                }

                dropDownPane.Layout(g);
                // The pane is laid out twice, with a dirty mark in between, so the second pass
                // sees sizes settled by the first.
                dropDownPane.SetDirty();
                dropDownPane.Layout(g);
                width = dropDownPane.Width;
            }
            InLayoutTab = false;
            return width;
        }

        private void ClearGroupSizingCache()
        {
            this.Tabs
                .Cast<RibbonTab>()
                .Concat(this.ContextualTabGroups.Cast<RibbonContextualTabGroup>().SelectMany(tabGroup => tabGroup.Tabs.Cast<RibbonTab>()))
                .SelectMany(tab => tab.Groups.Cast<RibbonGroup>())
                .ToList()
                .ForEach(group => group?.XRibbonGroup.ClearCacheWidthInfo());
        }

        internal void UpdateLastSelectedTabIndex()
        {
            int idx = this.XRibbon.SelectedTabIndex;
            if (idx >= 0)
            {
                _lastSelectedTabIndex = idx;
            }
        }

        /// <summary>
        /// The saved index counts normal tabs first, then contextual tabs group by group. For
        /// example, with 5 normal tabs, index 6 is the second tab of the first contextual group if
        /// that group has at least two. A hidden, unclickable or missing tab falls back to the
        /// first visible tab.
        /// </summary>
        internal void SelectLastSelectedTab()
        {
            int idx = _lastSelectedTabIndex;
            if (idx >= 0)
            {
                if (idx < Tabs.Count)
                {
                    RibbonTab tab = Tabs[idx];
                    if (tab.Visible && tab.Clickable)
                    {
                        SelectedTab = tab;
                        return;
                    }
                }
                else
                {
                    idx -= Tabs.Count;
                    for (int i = 0; i < ContextualTabGroups.Count; i++)
                    {
                        RibbonContextualTabGroup tabGroup = ContextualTabGroups[i];
                        RibbonTabCollection tabColl = tabGroup.Tabs;
                        if (idx < tabColl.Count)
                        {
                            if (!tabGroup.Visible)
                            {
                                break;
                            }
                            RibbonTab tab = tabColl[idx];
                            if (!tab.Visible || !tab.Clickable)
                            {
                                break;
                            }
                            SelectedTab = tab;
                            return;
                        }
                        else
                        {
                            idx -= tabColl.Count;
                        }
                    }
                }
            }

            SelectFirstVisibleTab(null);
        }

        /// <summary>
        /// Normal tabs come first, then tabs of visible contextual groups. When no tab qualifies,
        /// the selection is cleared and the old tab's content is refreshed.
        /// </summary>
        internal void SelectFirstVisibleTab(RibbonTab excludedTab)
        {
            if (Initializing)
            {
                return;
            }

            XRibbon xRibbon = this.XRibbon;
            XRibbonTab prevXTab = xRibbon.SelectedTab;
            
            for (int i = 0; i < Tabs.Count; i++)
            {
                RibbonTab tab = Tabs[i];
                if (tab != excludedTab && tab.Visible && tab.Clickable)
                {
                    xRibbon.SelectTab(tab.XRibbonTab, prevXTab);
                    return;
                }
            }

            for (int i = 0; i < ContextualTabGroups.Count; i++)
            {
                RibbonContextualTabGroup tabGroup = ContextualTabGroups[i];
                if (tabGroup.Visible)
                {
                    for (int j = 0; j < tabGroup.Tabs.Count; j++)
                    {
                        RibbonTab tab = tabGroup.Tabs[j];
                        if (tab != excludedTab && tab.Visible && tab.Clickable)
                        {
                            xRibbon.SelectTab(tab.XRibbonTab, prevXTab);
                            return;
                        }
                    }
                }
            }

            if (prevXTab != null)
            {
                xRibbon.SelectTab(null, prevXTab);
                prevXTab.UpdateTabContent();
            }
        }

        /// <summary>
        /// The list holds only visible, clickable tabs. selTabIdx is where the checked tab sits, or
        /// would sit, in that list. Returns false when nothing is checked, the list is empty, the
        /// ribbon is minimized, or the end is reached without rewinding.
        /// </summary>
        internal bool SelectNextTab(bool forward, bool rewindAfterEnd)
        {
            CloseAllPopups();
            if (Minimized)
                return false;

            ArrayList tabList = new ArrayList(Tabs.Count + ContextualTabGroups.Count);
            int selTabIdx = -1;
            bool selTabNotAvailable = false;

            for (int i = 0; i < Tabs.Count; i++)
            {
                RibbonTab tab = Tabs[i];
                bool tabIsSelected = false;
                if (tab.XRibbonTab.Checked)
                {
                    selTabIdx = tabList.Count;
                    tabIsSelected = true;
                }
                if (tab.Visible && tab.Clickable)
                {
                    if (tabIsSelected)
                        selTabNotAvailable = true;
                    tabList.Add(tab);
                }
            }

            for (int i = 0; i < ContextualTabGroups.Count; i++)
            {
                RibbonContextualTabGroup contrTabGroup = ContextualTabGroups[i];
                for (int j = 0; j < contrTabGroup.Tabs.Count; j++)
                {
                    RibbonTab tab = contrTabGroup.Tabs[j];
                    bool tabIsSelected = false;
                    if (tab.XRibbonTab.Checked)
                    {
                        selTabIdx = tabList.Count;
                        tabIsSelected = true;
                    }
                    if (contrTabGroup.Visible && tab.Visible && tab.Clickable)
                    {
                        if (tabIsSelected)
                            selTabNotAvailable = true;
                        tabList.Add(tab);
                    }
                }
            }

            if (selTabIdx < 0 || tabList.Count == 0)
                return false;

            // When the checked tab is not in the list, the index is pre-adjusted so the following
            // step lands on a neighbouring available tab. For example, with list A,B,C and a
            // hidden checked tab between A and B, moving forward selects B.
            if (!selTabNotAvailable)
            {
                if (forward)
                    selTabIdx--;
                else if (selTabIdx < tabList.Count)
                    selTabIdx++;
            }
            if (forward)
            {
                selTabIdx++;
                if (selTabIdx == tabList.Count)
                {
                    if (!rewindAfterEnd)
                        return false;
                    
                    selTabIdx = 0;
                }
            }
            else
            {
                selTabIdx--;
                if (selTabIdx < 0)
                {
                    if (!rewindAfterEnd)
                        return false;

                    selTabIdx = tabList.Count - 1;
                }
            }
            SelectedTab = (RibbonTab)tabList[selTabIdx];

            return true;
        }
        #endregion // Helper Functions.

        #region Shortcuts & ProcessCmdKey

        internal bool ContainsF10AsShortcut()
        {
            for (int i = 0; i < _shortcutKeys.Count; i++)
            {
                if (_shortcutKeys[i] == Keys.F10)
                {
                    // Enumerate all synchronized elements, the first element found can invoke the item.
                    SharedItem sItem = _shortcutItems[i];
                    foreach (XRibbonElement xEl in sItem.SyncElements)
                    {
                        RibbonItem item = xEl.RibbonItem as RibbonItem;
                        if ((xEl.Parent != null && xEl.IsEnabled) || (ContextMenuItems.Contains(item) && item.Visible && item.Enabled))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Shortcuts are checked in list order, so for duplicate keys the earlier entry wins. The
        /// key counts as handled once an eligible element is found, even if it is neither a button
        /// nor a split button. Ctrl+Tab and Ctrl+Shift+Tab cycle tabs, wrapping around, only while
        /// the tab header row is shown.
        /// </summary>
        internal bool ProcessCmdKeyInternal(ref Message msg, Keys keyData)
        {
            for (int i = 0; i < _shortcutKeys.Count; i++)
            {
                if (_shortcutKeys[i] == keyData)
                {
                    // Enumerate all synchronized elements, to give elements in front of the qat toolbar precedence
                    // over the qat item.
                    SharedItem sItem = _shortcutItems[i];
                    XRibbonElement xEl = null;
                    foreach (XRibbonElement e in sItem.SyncElements)
                    {
                        RibbonItem item = e.RibbonItem as RibbonItem;
                        if ((e.Parent != null && e.IsEnabled) || (ContextMenuItems.Contains(item) && item.Visible && item.Enabled))
                        {
                            xEl = e;
                            break;
                        }
                    }

                    if (xEl != null)
                    {
                        XRibbonButton xBtn = xEl as XRibbonButton;
                        if (xBtn != null)
                        {
                            _keyTipService.StopKeyTipMode();
                            xBtn.DoClick();
                        }
                        else
                        {
                            XRibbonSplitButton xSplitBtn = xEl as XRibbonSplitButton;
                            if (xSplitBtn != null)
                            {
                                _keyTipService.StopKeyTipMode();
                                xSplitBtn.DoClick();
                            }
                        }

                        return true;
                    }
                }
            }

            if (!HideTabHeaderRow)
            {
                if (keyData == (Keys.Control | Keys.Tab))
                {
                    _keyTipService.StopKeyTipMode();
                    if (SelectNextTab(true, true))
                        return true;
                }
                else if (keyData == (Keys.Control | Keys.Shift | Keys.Tab))
                {
                    _keyTipService.StopKeyTipMode();
                    if (SelectNextTab(false, true))
                        return true;
                }
            }
            return false;
        }

        internal void ClearShortcuts()
        {
            _shortcutItems.Clear();
            _shortcutKeys.Clear();
        }

        /// <summary>
        /// Keys.None removes the item's shortcut. An item already listed gets its key replaced, so
        /// each item has at most one shortcut.
        /// </summary>
        internal void AddShortcut(SharedItem item, Keys key)
        {
            if (key == Keys.None)
            {
                RemoveShortcut(item);
                return;
            }

            bool found = false;
            for (int i = 0; i < _shortcutItems.Count; i++)
            {
                if (_shortcutItems[i] == item)
                {
                    _shortcutKeys[i] = key;
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                _shortcutItems.Add(item);
                _shortcutKeys.Add(key);
            }
        }

        internal void RemoveShortcut(SharedItem item)
        {
            int lastIndex = _shortcutItems.Count - 1;
            for (int i = 0; i <= lastIndex; i++)
            {
                if (_shortcutItems[i] == item)
                {
                    if (i < lastIndex)
                    {
                        // The removed entry is replaced by the last one, so list order is not
                        // kept. This can change which of two items with the same key wins in
                        // ProcessCmdKeyInternal.
                        _shortcutItems[i] = _shortcutItems[lastIndex]; // a little bit faster than copy middle items
                        _shortcutKeys[i] = _shortcutKeys[lastIndex];
                    }
                    _shortcutItems.RemoveAt(lastIndex);
                    _shortcutKeys.RemoveAt(lastIndex);
                    break;
                }
            }
        }

        #endregion // Shortcuts & ProcessCmdKey

        #endregion // Members to internal Use
 
        #region Theming	

        /// <summary>
        /// Applies the specified theme to the Ribbon; a null theme restores the default style.
		/// </summary>
        /// <param name="newTheme"></param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ThemeChanged(object newTheme)
        {
            C1ThemeProxy openTheme = null;
            if (newTheme != null)
            {
                openTheme = new C1ThemeProxy(newTheme);
            }

            RibbonStyle rs = _ribbonStyle;
            bool useOwnStyle = false;
            // A style this ribbon does not own must not be changed, so a fresh style is created.
            // From then on this ribbon owns it and disposes it on detach or replacement.
            if (rs == null || !OwnsRibbonStyle)
            {
                rs = new RibbonStyle();
                useOwnStyle = true;
            }

            // Get watermark header image
            Image headerImage = null;
            if (openTheme == null)
            {
                rs.Refresh(RibbonStyle.DefaultThemeColor, RibbonStyle.DefaultThemeLightness, false);
            }
            else
            {
                CommonTheme.UpdateRibbonStyle(rs, openTheme);
                string keyedContentName = "C1Ribbon365\\Form\\Miscellaneous\\WatermarkImage";
                if (openTheme.HasValue(keyedContentName))
                {
                    headerImage = openTheme.GetImage(keyedContentName);
                }
            }
            if (useOwnStyle)
            {
                RibbonStyle = rs;
                OwnsRibbonStyle = true;
            }
            // A theme without the watermark entry, or a null theme, clears the header watermark.
            HeaderWatermark = headerImage;
        }

        #endregion Theming
    }
}
