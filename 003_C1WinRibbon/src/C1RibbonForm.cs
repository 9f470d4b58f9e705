namespace C1.Win.Ribbon
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using C1.Framework;
    using C1.Util.Win;
    using C1.Win.Ribbon.Localization;

    /// <summary>
    /// Represents a form with an integrated <see cref="C1Ribbon"/> or <see cref="C1StatusBar"/>.
    /// </summary>
    [ComVisible(true)]
    public partial class C1RibbonForm : Form, IC1RibbonForm, C1.Win.Themes.Shared.IC1ThemeControl
    {
        #region Fields

        /// <summary>
        /// Handles to non-public Control and Form fields, looked up once in the static constructor;
        /// each stays null when the running framework lacks that member, and CanAccessParentFields
        /// tests all six instance fields before the sizing overrides touch them.
        /// </summary>
        static readonly FieldInfo _clientWidthField;
        static readonly FieldInfo _clientHeightField;
        static readonly FieldInfo _restoredWindowBoundsField;
        static readonly FieldInfo _restoredWindowBoundsSpecifiedField;
        static readonly FieldInfo _restoreBoundsField;
        /// <summary>
        /// Non-public Add method of FormCollection; UpdateOSVisualStyle uses it to put forms back
        /// into Application.OpenForms and skips that step when it is null.
        /// </summary>
        static readonly MethodInfo _forms_AddMethod;
        /// <summary>
        /// Sections of the Form's private formStateEx bit vector telling whether the stored
        /// restored width or height is a client size rather than a window size; they remain default
        /// when the static fields are not found.
        /// </summary>
        static readonly BitVector32.Section HeightIsClientSize;
        static readonly BitVector32.Section WidthIsClientSize;
        static readonly FieldInfo _formStateExField;

        /// <summary>
        /// Set either by AttachRibbon or when a ribbon or status bar (directly or through a holder)
        /// is added to Controls; only one of each is tracked, and removing that control clears the
        /// field.
        /// </summary>
        IC1Ribbon _ribbon;
        IC1StatusBar _statusBar;
        /// <summary>
        /// Caption of the maximized active MDI child as last shown in this frame; empty when no
        /// child is maximized, and WmGetIcon compares the child's current text against it.
        /// </summary>
        string _mdiChildCaption = String.Empty;
        /// <summary>
        /// Size of the last region built by UpdateFormRegion; -1 matches no real width, so the next
        /// call always rebuilds.
        /// </summary>
        int _lastRegionWidth = -1;
        int _lastRegionHeight = -1;
        /// <summary>
        /// Frame thickness drawn around this form while it is an MDI child; GetMdiChildBorder
        /// clamps it to at least 1 and uses 4 in the designer.
        /// </summary>
        int _mdiChildBorder = 4;
        /// <summary>
        /// Captured when the handle is created and cleared when it is destroyed, so
        /// UpdateOSVisualStyle only updates forms whose handle was created under the caller's
        /// synchronization context.
        /// </summary>
        System.Threading.SynchronizationContext _syncContext;

        /// <summary>
        /// Cached border style refreshed by UpdateWindowState; HasBorder and HasSizableBorder read
        /// this cache rather than the live property.
        /// </summary>
        FormBorderStyle _border = FormBorderStyle.Sizable;
        GlowManager _glow;

        /// <summary>
        /// Button under the mouse and button held down; WmNCLButtonDown copies the hot button into
        /// the pressed one, and WmLButtonUp clicks only if both still match on release.
        /// </summary>
        FormButtonStyle _hotButton;
        FormButtonStyle _pressedButton;
        /// <summary>
        /// All boolean state packed into one word; it starts with the caption active and margins
        /// dirty, so the first visible pass computes the margins.
        /// </summary>
        uint _flags = FLAG_CaptionActive | FLAG_DirtyMargins;

        /// <summary>
        /// The child whose Resize event is hooked; OnMdiChildActivate moves the subscription when
        /// the active child changes.
        /// </summary>
        Form _activeMdiChild;
        MdiClient _mdiClient;
        /// <summary>
        /// Empty menu strip installed as MainMenuStrip of an MDI parent that has a ribbon or status
        /// bar; UpdateMenuStrip creates and disposes it.
        /// </summary>
        MenuStrip _dummyMenuStrip;
        Font _captionFont;
        /// <summary>
        /// Bitmap copies of the icon set through WM_SETICON and of the maximized child's icon; the
        /// first is null when the icon handle is zero, the second when no child icon is shown.
        /// </summary>
        Image _windowIcon;
        Image _windowChildIcon;

        /// <summary>
        /// Tick count and screen point of the previous system-menu event, used by
        /// CheckDoubleClickInSysMenu to spot a double click.
        /// </summary>
        long _systemMenuLastTick;
        Point _systemMenuPoint;

        /// <summary>
        /// Non-client thickness on top (border plus own caption), bottom and each side;
        /// UpdateMargins sets them, and WM_NCCALCSIZE and the sizing overrides subtract them from
        /// the window rectangle.
        /// </summary>
        int _topMargin;
        int _bottomMargin;
        int _sideMargin;
        /// <summary>
        /// Normal-state margins: the last ones applied in Normal state and the ones last computed
        /// with forceNormal; OnVisibleChanged adds their difference to the restore bounds.
        /// </summary>
        int _lastNormalMarginWidth;
        int _lastNormalMarginHeight;
        int _currNormalMarginWidth;
        int _currNormalMarginHeight;

        /// <summary>
        /// Window and client rectangles in screen coordinates, as GetWindowInfo reported them
        /// during the last UpdateWindowState.
        /// </summary>
        Rectangle _windowRect;
        Rectangle _clientRect;
        /// <summary>
        /// Size the window must take while InPosChanged is set; SetBoundsCore substitutes its width
        /// and height for the requested ones.
        /// </summary>
        Rectangle _restoredBounds;

        /// <summary>
        /// Filled lazily with the shared RibbonStyle.Instance by the getter; OwnsRibbonStyle marks
        /// a style built by ThemeChanged, which DetachRibbonStyle disposes.
        /// </summary>
        RibbonStyle _ribbonStyle;

        /// <summary>
        /// State taken from the WS_MAXIMIZE and WS_ICONIC style bits in UpdateWindowState; it can
        /// lag or lead WindowState while messages are being handled.
        /// </summary>
        FormWindowState _state;

        /// <summary>
        /// One-shot timer created on the first animated restore; until it ticks, showing the glow
        /// windows is left pending.
        /// </summary>
        Timer _restoreTimer;
        /// <summary>
        /// True while a ribbon popup is open; deactivation is then ignored and the caption's active
        /// look is frozen.
        /// </summary>
        bool _inPopupShowing;
        /// <summary>
        /// Set between WM_ENTERSIZEMOVE and WM_EXITSIZEMOVE; _windowRestored records that the loop
        /// took the window from maximized back to Normal.
        /// </summary>
        bool _inSizeMode;
        bool _windowRestored;

        /// <summary>
        /// Nesting depth of SuspendPainting calls; only the outermost Suspend/Resume pair sends
        /// WM_SETREDRAW.
        /// </summary>
        int _updating;

        /// <summary>
        /// Popups cleaned up when the application is deactivated; WmAppActivate empties the list
        /// afterwards.
        /// </summary>
        internal List<BasePopupForm> FormsToDispose = new List<BasePopupForm>();

        #region Flags

        /// <summary>
        /// Each constant is one bit of _flags, so several can be tested or changed in a single
        /// GetFlags or SetFlags call.
        /// </summary>
        const uint FLAG_BackColorAssigned = 0x00000001;
        const uint FLAG_CaptionActive = 0x00000002;
        const uint FLAG_CaptionActiveFrozen = 0x00000004;
        const uint FLAG_ChildMaximized = 0x00000008;
        const uint FLAG_ClearingRegion = 0x00000010;
        const uint FLAG_DirtyChildCaption = 0x00000020;
        const uint FLAG_DirtyMargins = 0x00000040;
        const uint FLAG_GlowBorders = 0x00000080;
        const uint FLAG_InPosChanged = 0x00000100;
        const uint FLAG_InUpdateStyle = 0x00000200;
        const uint FLAG_InUpdateWinSize = 0x00000400;
        const uint FLAG_IsVisible = 0x00000800;
        const uint FLAG_KeepClientSize = 0x00001000;
        const uint FLAG_LastGlowRegion = 0x00002000;
        const uint FLAG_LastRegionTopOnly = 0x00004000;
        const uint FLAG_MarginsInitialized = 0x00008000;
        const uint FLAG_NeedLayout = 0x00010000;
        const uint FLAG_NeedRecreateHandle = 0x00020000;
        const uint FLAG_OwnsRibbonStyle = 0x00040000;
        const uint FLAG_Rtl = 0x00080000;
        const uint FLAG_Subscribed = 0x00100000;
        const uint FLAG_UseRestoreBounds = 0x00200000;
        const uint FLAG_WasVisible = 0x00400000;
        const uint FLAG_InDetectChanges = 0x01000000;
        const uint FLAG_UpdateButtonState = 0x02000000;
        const uint FLAG_InMdiActivate = 0x04000000;
        const uint FLAG_InFormRestore = 0x08000000;
        const uint FLAG_FormShown = 0x10000000;
        const uint FLAG_MyRecreateHandle = 0x20000000;
        const uint FLAG_ShowOnCreateHandle = 0x40000000;
        const uint FLAG_BoundsRestored = 0x80000000;

        #endregion

        /// <summary>
        /// Non-public Form and Control members are found by reflection. Code that uses them checks
        /// CanAccessParentFields or null first, so a missing member falls back to standard
        /// behavior; the two Sections are read only where their fields exist (and are used only
        /// where CanAccessParentFields holds).
        /// </summary>
        static C1RibbonForm()
        {
            _clientWidthField = typeof(Control).GetField("_clientWidth", BindingFlags.NonPublic | BindingFlags.Instance);
            _clientHeightField = typeof(Control).GetField("_clientHeight", BindingFlags.NonPublic | BindingFlags.Instance);
            _restoredWindowBoundsField = typeof(Form).GetField("restoredWindowBounds", BindingFlags.NonPublic | BindingFlags.Instance);
            _restoredWindowBoundsSpecifiedField = typeof(Form).GetField("restoredWindowBoundsSpecified", BindingFlags.NonPublic | BindingFlags.Instance);
            _restoreBoundsField = typeof(Form).GetField("restoreBounds", BindingFlags.NonPublic | BindingFlags.Instance);
            _formStateExField = typeof(Form).GetField("formStateEx", BindingFlags.NonPublic | BindingFlags.Instance);
            // Looked up on FormCollection rather than Form; UpdateOSVisualStyle uses it only
            // outside the designer and when it is not null.
            _forms_AddMethod = typeof(FormCollection).GetMethod("Add", BindingFlags.NonPublic | BindingFlags.Instance);
            // A static Section field is read with GetValue(null); when the field is absent the
            // null-conditional gives null, and the default Section is used instead of failing the
            // unboxing cast.
            HeightIsClientSize = (BitVector32.Section)(typeof(Form).GetField("FormStateExWindowBoundsHeightIsClientSize", BindingFlags.NonPublic | BindingFlags.Static)?.GetValue(null) ?? default(BitVector32.Section));
            WidthIsClientSize = (BitVector32.Section)(typeof(Form).GetField("FormStateExWindowBoundsWidthIsClientSize", BindingFlags.NonPublic | BindingFlags.Static)?.GetValue(null) ?? default(BitVector32.Section));
        }

        static bool CanAccessParentFields
        {
            get
            {
                // True only when all six instance fields exist; the Add method and the two
                // Sections are not part of this test.
                return _clientWidthField != null && _clientHeightField != null &&
                    _restoredWindowBoundsField != null && _restoredWindowBoundsSpecifiedField != null &&
                    _restoreBoundsField != null && _formStateExField != null;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="C1RibbonForm"/> class.
        /// </summary>
        public C1RibbonForm()
        {
            // Shared DPI state is refreshed before any caption part is created below.
            Util.UpdateDeviceDpi();

            // One object per caption part; each is given this form, and the methods below render
            // them, update their bounds and hit-test them.
            FormIcon = new FormIcon(this);
            HelpFormButton = new FormButton(this, FormButtonStyle.Help);
            MinimizeButton = new FormButton(this, FormButtonStyle.Minimize);
            MaximizeButton = new FormButton(this, FormButtonStyle.Maximize);
            CloseButton = new FormButton(this, FormButtonStyle.Close);
            FormChildIcon = new FormChildIcon(this);
            MinimizeChildButton = new FormChildButton(this, FormButtonStyle.MinimizeChild);
            RestoreChildButton = new FormChildButton(this, FormButtonStyle.RestoreChild);
            CloseChildButton = new FormChildButton(this, FormButtonStyle.CloseChild);
            FormTitle = new FormTitle(this);

            // Set through base, because this class's SizeGripStyle setter ignores assignments.
            base.SizeGripStyle = SizeGripStyle.Hide;

            // Created before GlowBorders is set, since that setter ends in UpdateGlow, which uses
            // _glow.
            _glow = new GlowManager(this);

            // The flag starts clear, so this assignment changes it; the form is not visible yet,
            // so UpdateGlow only hides the glow.
            GlowBorders = true;

            // A handle that already exists while the form is still hidden is flagged;
            // OnVisibleChanged clears the flag once the form becomes visible.
            if (!this.IsVisible)
            {
                if (IsHandleCreated)
                {
                    NeedRecreateHandle = true;
                }
            }

            // Applies the style's form background made opaque; nothing has assigned a color yet,
            // so the unassigned branch of UpdateBackColor runs.
            UpdateBackColor(true);
        }

        /// <summary>
        /// Releases all resources used by this <see cref="C1RibbonForm"/> object.
        /// </summary>
        /// <param name="disposing">
        /// <c>True</c> to release both managed and unmanaged resources;
        /// <c>false</c> to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // The field is cleared before the timer is disposed, so later code finds no timer;
            // glow windows are hidden before the base disposal tears down the handle.
            if (_restoreTimer != null)
            {
                Timer timer = _restoreTimer;
                _restoreTimer = null;
                timer.Dispose();
            }

            if (_glow != null)
            {
                _glow.Hide();
            }

            _activeMdiChild = null;
            base.Dispose(disposing);

            // Managed cleanup follows base.Dispose: the style event is unhooked (and an owned
            // style disposed), then the glow windows and button objects are released.
            if (disposing)
            {
                DetachRibbonStyle();

                if (_glow != null)
                {
                    _glow.Dispose();
                    _glow = null;
                }

                if (MinimizeButton != null) MinimizeButton.Dispose();
                if (MaximizeButton != null) MaximizeButton.Dispose();
                if (HelpFormButton != null) HelpFormButton.Dispose();
                if (CloseButton != null) CloseButton.Dispose();
                if (MinimizeChildButton != null) MinimizeChildButton.Dispose();
                if (RestoreChildButton != null) RestoreChildButton.Dispose();
                if (CloseChildButton != null) CloseChildButton.Dispose();
            }
        }

        void IC1RibbonForm.ClickHelp()
        {
            // The ribbon's own caption buttons land here and post the same WM_SYSCOMMAND as clicks
            // on the drawn frame.
            ClickButton(FormButtonStyle.Help);
        }

        void IC1RibbonForm.ClickMinimize()
        {
            ClickButton(FormButtonStyle.Minimize);
        }

        void IC1RibbonForm.ClickMaximize()
        {
            ClickButton(FormButtonStyle.Maximize);
        }

        void IC1RibbonForm.ClickClose()
        {
            ClickButton(FormButtonStyle.Close);
        }

        void IC1RibbonForm.InvalidateForm()
        {
            // Hidden or disposing forms skip the work; otherwise margins are recomputed and a
            // frame recalculation is forced.
            if (IsVisible && !Disposing)
            {
                UpdateWindowSize();
                InvalidateNCArea();
            }
        }

        void IC1RibbonForm.ClickChildMinimize()
        {
            MinimizeActiveMdiChild();
        }

        void IC1RibbonForm.ClickChildRestore()
        {
            RestoreActiveMdiChild();
        }

        void IC1RibbonForm.ClickChildClose()
        {
            CloseActiveMdiChild();
        }

        void IC1RibbonForm.SetInPopupShowing(bool value)
        {
            _inPopupShowing = value;
            // Freezing stops UpdateWindowState from turning the caption inactive while a popup
            // holds the focus.
            CaptionActiveFrozen = value;
        }

        void IC1RibbonForm.RenderWindowButtons(Graphics g, int xOffset, int yOffset)
        {
            // Offsets move by the side and top margins before each button renders; MDI child
            // buttons are drawn only while the active child is shown maximized.
            xOffset += _sideMargin;
            yOffset += _topMargin;

            HelpFormButton.Render(g, xOffset, yOffset);
            MinimizeButton.Render(g, xOffset, yOffset);
            MaximizeButton.Render(g, xOffset, yOffset);
            CloseButton.Render(g, xOffset, yOffset);

            if (ActiveMdiChildMaximized)
            {
                MinimizeChildButton.Render(g, xOffset, yOffset);
                RestoreChildButton.Render(g, xOffset, yOffset);
                CloseChildButton.Render(g, xOffset, yOffset);
            }
        }

        bool IC1RibbonForm.HasBorder
        {
            get { return HasBorder; }
        }

        bool IC1RibbonForm.HasSystemMenu
        {
            get { return HasSystemMenu; }
        }

        bool IC1RibbonForm.HasGlowBorder
        {
            get { return GlowBorders; }
        }

        bool IC1RibbonForm.Rtl
        {
            // Before a handle exists the Rtl flag has not been read from the window style, so the
            // answer comes from RightToLeftLayout and RightToLeft.
            get { return IsHandleCreated ? Rtl : (RightToLeftLayout && RightToLeft == RightToLeft.Yes); }
        }

        void IC1RibbonForm.BeforeRibbonHide()
        {
            // Hiding the ribbon changes the top margin; with KeepClientSize cleared,
            // UpdateWindowSize keeps the window size and lets the client area change.
            KeepClientSize = false;
        }

        void IC1RibbonForm.AfterRibbonHide()
        {
            // Layout is deferred to the next WM_WINDOWPOSCHANGED, which calls PerformLayout when
            // NeedLayout is set.
            NeedLayout = true;
        }

        void IC1RibbonForm.AfterRibbonShow()
        {
            NeedLayout = true;
            // Update paints the invalid areas at once instead of waiting for the message queue.
            Update();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the <see cref="C1Ribbon"/> of the form.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public C1Ribbon Ribbon
        {
            // Null both when no ribbon is attached and when the attached IC1Ribbon is not a
            // C1Ribbon.
            get { return _ribbon as C1Ribbon; }
        }

        /// <summary>
        /// Gets the <see cref="C1StatusBar"/> of the form.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public C1StatusBar StatusBar
        {
            get { return _statusBar as C1StatusBar; }
        }

        /// <summary>
        /// Gets or sets the font to use for the title bar of the form.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("C1RibbonForm.CaptionFont", "The Font that is used to display text in the title bar of the C1RibbonForm.")]
        [DefaultValue((string)null)]
        [Localizable(true)]
        public Font CaptionFont
        {
            get { return _captionFont; }
            set
            {
                // Only a real change redraws this frame, the attached ribbon and each MDI child
                // that is a C1RibbonForm.
                if (_captionFont != value)
                {
                    _captionFont = value;

                    RedrawForm();
                    if (_ribbon != null)
                    {
                        _ribbon.Invalidate();
                    }

                    if (_mdiClient != null)
                    {
                        foreach (Form form in MdiChildren)
                        {
                            C1RibbonForm ribbonForm = form as C1RibbonForm;
                            if (ribbonForm != null)
                            {
                                ribbonForm.RedrawForm();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="C1.Win.Ribbon.RibbonStyle"/>
        /// object that holds the coloring and styling information for this form.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RibbonStyle RibbonStyle
        {
            get
            {
                // The first read attaches the shared RibbonStyle.Instance and subscribes to it;
                // OwnsRibbonStyle stays clear, so DetachRibbonStyle never disposes the shared
                // instance.
                if (_ribbonStyle == null)
                {
                    _ribbonStyle = RibbonStyle.Instance;
                    _ribbonStyle.StyleChanged += RibbonStyleChanged;
                }

                return _ribbonStyle;
            }
            set
            {
                if (_ribbonStyle != value)
                {
                    // Setting null unsubscribes and clears the field, but the next getter call
                    // attaches the shared instance again.
                    DetachRibbonStyle();
                    _ribbonStyle = value;

                    if (value != null)
                    {
                        _ribbonStyle.StyleChanged += RibbonStyleChanged;
                    }

                    // Raised directly so the new style's background applies at once.
                    RibbonStyleChanged(this, EventArgs.Empty);
                }
            }
        }

        void RibbonStyleChanged(object sender, EventArgs e)
        {
            // False keeps a color the user assigned; only an unassigned background follows style
            // changes.
            UpdateBackColor(false);
        }

        /// <summary>
        /// Gets or sets the color of the background behind all other controls.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("C1RibbonForm.BackgroundColor", "The background color for the C1RibbonForm.")]
        public Color BackgroundColor
        {
            get { return BackColor; }
            set
            {
                // Assigning BackColor already marks the color assigned; an equal value changes
                // nothing and leaves the flag as it was.
                if (BackColor != value)
                {
                    BackColor = value;
                    BackColorAssigned = true;
                }
            }
        }

        /// <summary>
        /// Indicates whether the <see cref="BackgroundColor"/> 
        /// needs to be persisted.
        /// </summary>
        /// <returns>
        /// <c>True</c> if the <see cref="BackgroundColor"/> needs to be 
        /// persisted; otherwise, <c>false</c>.
        /// </returns>
        protected bool ShouldSerializeBackgroundColor()
        {
            // Persisted only while the color was assigned explicitly rather than taken from the
            // style.
            return BackColorAssigned;
        }

        /// <summary>
        /// Resets the <see cref="BackgroundColor"/> to its default value.
        /// </summary>
        protected void ResetBackgroundColor()
        {
            // Order matters: the BackColor setter marks the color assigned, so the flag is cleared
            // only after it.
            BackColor = Util.MakeOpaque(this.RibbonStyle.ColorSet[StyleColor.FormBackground]);
            BackColorAssigned = false;
        }

        /// <summary>
        /// This property is no longer used, please use the <see cref="BackgroundColor"/> property instead.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColor
        {
            get { return base.BackColor; }
            set
            {
                // Every assignment, including one made by the designer, marks the color user-set,
                // so later style changes stop replacing it.
                base.BackColor = value;
                BackColorAssigned = true;
            }
        }

        /// <summary>
        /// Gets or sets the border style of the form.
        /// </summary>
        [DefaultValue(FormBorderStyle.Sizable)]
        public new FormBorderStyle FormBorderStyle
        {
            get { return base.FormBorderStyle; }

            set
            {
                // Fixed3D is mapped to FixedSingle; OnStyleChanged applies the same mapping to
                // values that reach the base property another way.
                if (value == FormBorderStyle.Fixed3D)
                {
                    value = FormBorderStyle.FixedSingle;
                }

                base.FormBorderStyle = value;
            }
        }

        /// <summary>
        /// Gets or sets the size of the border of the form,
        /// if it is a MDI child form.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("C1RibbonForm.MdiBorder", "The size of the border, if this form is a mdi child form.")]
        [DefaultValue(4)]
        public int MdiChildBorder
        {
            get { return _mdiChildBorder; }

            set
            {
                // Values below 1 are stored as given, but GetMdiChildBorder draws and hit-tests
                // with at least 1.
                if (_mdiChildBorder != value)
                {
                    _mdiChildBorder = value;
                    InvalidateNCArea();
                }
            }
        }

        internal bool ActiveMdiChildMaximized
        {
            get
            {
                // True only when the tracked child exists, the flag from its last activation or
                // resize says maximized, the form still reports an active child, and no visible
                // MainMenuStrip is present; child buttons and caption are drawn in this frame only
                // then.
                return (_activeMdiChild != null) &&
                    ChildMaximized && (ActiveMdiChild != null) &&
                    (MainMenuStrip == null || !MainMenuStrip.Visible);
            }
        }

        internal bool GlowBorders
        {
            get { return GetFlags(FLAG_GlowBorders); }

            set
            {
                // Client size is read before the flag changes, so it can be put back after the
                // margins change.
                System.Drawing.Size clientSize = ClientSize;
                // SetFlags returns true only on a real change, so assigning the current value does
                // nothing.
                if (SetFlags(FLAG_GlowBorders, value) && HasBorder)
                {
                    if (IsVisible)
                    {
                        if (_state == FormWindowState.Normal)
                        {
                            // New margins are applied first; reassigning ClientSize then goes
                            // through SetClientSizeCore and resizes the window around the same
                            // client area.
                            UpdateMargins(false);

                            if (KeepClientSize)
                            {
                                ClientSize = clientSize;
                            }
                        }

                        if (IsHandleCreated)
                        {
                            // With a handle, the active child is shown maximized again if it was
                            // maximized; otherwise every minimized child is minimized again with
                            // ShowWindow, so they take up the changed frame.
                            bool bMaximized = false;
                            var restoredMdiChildren = new List<Form>();
                            if (_activeMdiChild != null && !_activeMdiChild.IsDisposed)
                            {
                                if (ChildMaximized)
                                {
                                    bMaximized = true;
                                }
                                else
                                {
                                    foreach (Form child in MdiChildren)
                                    {
                                        if (child != null && !child.IsDisposed && Util.IsFormMinimized(child))
                                        {
                                            restoredMdiChildren.Add(child);
                                        }
                                    }
                                }
                            }

                            if (_activeMdiChild != null && !_activeMdiChild.IsDisposed)
                            {
                                if (bMaximized)
                                {
                                    Win32.ShowWindow(_activeMdiChild.Handle, Win32.SW_SHOWMAXIMIZED);
                                }
                                else if (restoredMdiChildren.Count > 0)
                                {
                                    for (int i = 0; i < restoredMdiChildren.Count; i++)
                                    {
                                        Form frm = restoredMdiChildren[i];
                                        if (frm != null && !frm.IsDisposed)
                                        {
                                            Win32.ShowWindow(frm.Handle, Win32.SW_MINIMIZE);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Runs even for hidden forms, so the glow ends up hidden or marked pending.
                    UpdateGlow();
                }
            }
        }

        internal Color GetGlowColor(bool active)
        {
            return this.RibbonStyle.ColorSet[active ? StyleColor.FormActiveBorder : StyleColor.FormInactiveBorder];
        }

        void UpdateGlow()
        {
            // Glow windows only apply to a visible, top-level form in Normal state with a border,
            // outside the designer; visible glow is repainted, otherwise PendingShow asks
            // OnVisibleChanged or the restore timer to show it.
            if (GlowBorders && !DesignMode && TopLevel && _state == FormWindowState.Normal && IsVisible && HasBorder)
            {
                if (_glow.Visible)
                {
                    _glow.UpdateWindows(CaptionActive);
                    Invalidate(true);
                }
                else
                {
                    _glow.PendingShow = true;
                }
            }
            else
            {
                _glow.Hide();
            }
        }

        internal bool HasBorder
        {
            // A maximized MDI child counts as borderless, so every custom frame path skips it.
            get { return (_border != FormBorderStyle.None) && !(_state == FormWindowState.Maximized && IsMdiChild); }
        }

        internal bool NoRegionGlow
        {
            // When true, UpdateFormRegion clears the window region instead of building one.
            get { return GlowBorders && FormUtil.IsAeroTheme && HasRibbon && _state != FormWindowState.Minimized && TopLevel; }
        }

        internal bool HasSizableBorder
        {
            get { return _border == FormBorderStyle.Sizable || _border == FormBorderStyle.SizableToolWindow; }
        }

        internal bool HasRibbon
        {
            get { return _ribbon != null && ((IC1Ribbon)_ribbon).Visible;}
        }

        internal bool HasDisabledRibbon
        {
            // A disabled ribbon cannot handle its caption buttons, so hit testing and DrawNCArea
            // handle them over the ribbon.
            get { return HasRibbon && !_ribbon.Enabled && _state != FormWindowState.Minimized; }
        }

        internal bool HasStatusBar
        {
            get { return _statusBar != null && _statusBar.Visible; }
        }

        internal bool HasSystemMenu
        {
            // With a ribbon every form with a border and control box has a system menu; without
            // one an MDI child has it only while it is its parent's active child.
            get { return (HasBorder && ControlBox) && (HasRibbon || !IsMdiChild || (MdiParent.ActiveMdiChild == this)); }
        }

        internal bool HasTitleBar
        {
            // Without a visible ribbon the frame draws its own title bar; a minimized form draws
            // it even when a ribbon is attached.
            get { return HasBorder && (!HasRibbon || State == FormWindowState.Minimized); }
        }

        internal Font CaptionFontInner
        {
            get
            {
                // An explicit CaptionFont wins; otherwise the style's FormTitle font entry
                // supplies one, given the system caption font as its argument.
                Font font = _captionFont;
                if (font == null)
                {
                    font = this.RibbonStyle.FontSet[StyleFont.FormTitle].GetFont(SystemFonts.CaptionFont);
                }

                return font;
            }
        }

        internal FormWindowState State
        {
            get { return _state; }
        }

        internal Image WindowIcon
        {
            get { return _windowIcon; }
        }

        internal Image WindowChildIcon
        {
            get { return _windowChildIcon; }
        }

        internal FormButtonStyle HotButton
        {
            get { return _hotButton; }
            set
            {
                _hotButton = value;
                // The first time a button becomes hot, Windows is asked through TrackMouseEvent to
                // report when the mouse leaves, so WmNCMouseLeave can clear the highlight;
                // Subscribed prevents repeated requests until that notice arrives or a press
                // cancels tracking.
                if (!Subscribed && _pressedButton == FormButtonStyle.None && IsHandleCreated)
                {
                    Win32.TRACKMOUSEEVENT event2 = Win32.TRACKMOUSEEVENT.CreateInitialized();
                    event2.dwFlags = 0x12;
                    event2.hwndTrack = Handle;
                    Win32.TrackMouseEvent(ref event2);
                    Subscribed = true;
                }
            }
        }

        internal FormButtonStyle PressedButton
        {
            get { return _pressedButton; }
        }

        internal FormIcon FormIcon { get; private set; }
        internal FormChildIcon FormChildIcon { get; private set; }
        internal FormButton HelpFormButton { get; private set; }
        internal FormButton MinimizeButton { get; private set; }
        internal FormButton MaximizeButton { get; private set; }
        internal FormButton CloseButton { get; private set; }
        internal FormChildButton MinimizeChildButton { get; private set; }
        internal FormChildButton RestoreChildButton { get; private set; }
        internal FormChildButton CloseChildButton { get; private set; }
        internal FormTitle FormTitle { get; private set; }

        internal bool CloseButtonEnabled
        {
            get
            {
                int num;
                // CS_NOCLOSE in the class style disables closing; before a handle exists the class
                // style from CreateParams is checked instead.
                if (IsHandleCreated)
                {
                    num = Win32.GetClassLong(Handle, Win32.GCL_STYLE);
                    if ((num & Win32.CS_NOCLOSE) == Win32.CS_NOCLOSE)
                    {
                        return false;
                    }
                }
                else
                {
                    num = CreateParams.ClassStyle;
                    if ((num & Win32.CS_NOCLOSE) == Win32.CS_NOCLOSE)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// This property is not relevant for this class.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool AutoScroll
        {
            get { return base.AutoScroll; }
            set
            {
                // ignored.
            }
        }

        /// <summary>
        /// This property is not relevant for this class.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Size AutoScrollMargin
        {
            get { return base.AutoScrollMargin; }

            set
            {
                // ignored.
            }
        }

        /// <summary>
        /// This property is not relevant for this class.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Size AutoScrollMinSize
        {
            get { return base.AutoScrollMinSize; }

            set
            {
                // ignored.
            }
        }

        /// <summary>
        /// This property is not relevant for this class.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Point AutoScrollOffset
        {
            get { return base.AutoScrollOffset; }
            set
            {
                // ignored.
            }
        }

        /// <summary>
        /// This property is not relevant for this class.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Point AutoScrollPosition
        {
            get { return base.AutoScrollPosition; }
            set
            {
                // ignored.
            }
        }

        /// <summary>
        /// This property is not relevant for this class.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Padding Padding
        {
            get { return base.Padding; }
            set { /* ignored */ }
        }

        /// <summary>
        /// This property is not relevant for the <see cref="C1RibbonForm"/> class.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new SizeGripStyle SizeGripStyle
        {
            get { return base.SizeGripStyle; }
            set
            {
                // Ignored
            }
        }

        /// <summary>
        /// Suspends painting of the <see cref="C1RibbonForm"/>.
        /// </summary>
        public void SuspendPainting()
        {
            // Nested calls only raise the count; the outermost call sends WM_SETREDRAW off when a
            // handle exists. E.g. Suspend, Suspend gives 2; Resume gives 1; the second Resume
            // gives 0 and turns redraw back on.
            if (_updating > 0)
            {
                ++_updating;
            }
            else
            {
                _updating = 1;
                if (IsHandleCreated)
                {
                    Win32.SendMessage(Handle, Win32.WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);
                }
            }
        }

        /// <summary>
        /// Resumes painting of the <see cref="C1RibbonForm"/>.
        /// </summary>
        public void ResumePainting()
        {
            // A Resume with a zero count does nothing, so unmatched Resume calls are ignored.
            if (_updating > 1)
            {
                --_updating;
            }
            else if (_updating != 0)
            {
                _updating = 0;
                if (IsHandleCreated)
                {
                    Win32.SendMessage(Handle, Win32.WM_SETREDRAW, new IntPtr(1), IntPtr.Zero);
                    // Children are invalidated too, since nothing was painted while redraw was
                    // off.
                    Invalidate(true);
                }
            }
        }

        #endregion

        #region Flags

        /// <summary>
        /// Each flag property maps one bit of _flags; its setter discards SetFlags' result, so code
        /// that needs change detection calls SetFlags directly.
        /// </summary>
        internal bool BackColorAssigned
        {
            get { return GetFlags(FLAG_BackColorAssigned); }
            set { SetFlags(FLAG_BackColorAssigned, value); }
        }

        internal bool CaptionActive
        {
            get { return GetFlags(FLAG_CaptionActive); }
            set { SetFlags(FLAG_CaptionActive, value); }
        }

        internal bool CaptionActiveFrozen
        {
            get { return GetFlags(FLAG_CaptionActiveFrozen); }
            set { SetFlags(FLAG_CaptionActiveFrozen, value); }
        }

        internal bool ChildMaximized
        {
            get { return GetFlags(FLAG_ChildMaximized); }
            set { SetFlags(FLAG_ChildMaximized, value); }
        }

        internal bool ClearingRegion
        {
            get { return GetFlags(FLAG_ClearingRegion); }
            set { SetFlags(FLAG_ClearingRegion, value); }
        }

        internal bool DirtyChildCaption
        {
            get { return GetFlags(FLAG_DirtyChildCaption); }
            set { SetFlags(FLAG_DirtyChildCaption, value); }
        }

        internal bool DirtyMargins
        {
            get { return GetFlags(FLAG_DirtyMargins); }
            set { SetFlags(FLAG_DirtyMargins, value); }
        }

        internal bool InPosChanged
        {
            get { return GetFlags(FLAG_InPosChanged); }
            set { SetFlags(FLAG_InPosChanged, value); }
        }

        internal bool InUpdateStyle
        {
            get { return GetFlags(FLAG_InUpdateStyle); }
            set { SetFlags(FLAG_InUpdateStyle, value); }
        }

        internal bool InUpdateWinSize
        {
            get { return GetFlags(FLAG_InUpdateWinSize); }
            set { SetFlags(FLAG_InUpdateWinSize, value); }
        }

        internal bool IsVisible
        {
            get { return GetFlags(FLAG_IsVisible); }
            set { SetFlags(FLAG_IsVisible, value); }
        }

        internal bool KeepClientSize
        {
            get { return GetFlags(FLAG_KeepClientSize); }
            set { SetFlags(FLAG_KeepClientSize, value); }
        }

        internal bool LastGlowRegion
        {
            get { return GetFlags(FLAG_LastGlowRegion); }
            set { SetFlags(FLAG_LastGlowRegion, value); }
        }

        internal bool LastRegionTopOnly
        {
            get { return GetFlags(FLAG_LastRegionTopOnly); }
            set { SetFlags(FLAG_LastRegionTopOnly, value); }
        }

        internal bool MarginsInitialized
        {
            get { return GetFlags(FLAG_MarginsInitialized); }
            set { SetFlags(FLAG_MarginsInitialized, value); }
        }

        internal bool NeedLayout
        {
            get { return GetFlags(FLAG_NeedLayout); }
            set { SetFlags(FLAG_NeedLayout, value); }
        }

        internal bool NeedRecreateHandle
        {
            get { return GetFlags(FLAG_NeedRecreateHandle); }
            set { SetFlags(FLAG_NeedRecreateHandle, value); }
        }

        bool OwnsRibbonStyle
        {
            get { return GetFlags(FLAG_OwnsRibbonStyle); }
            set { SetFlags(FLAG_OwnsRibbonStyle, value); }
        }

        internal bool Rtl
        {
            get { return GetFlags(FLAG_Rtl); }
            set { SetFlags(FLAG_Rtl, value); }
        }

        internal bool Subscribed
        {
            get { return GetFlags(FLAG_Subscribed); }
            set { SetFlags(FLAG_Subscribed, value); }
        }

        internal bool UseRestoreBounds
        {
            get { return GetFlags(FLAG_UseRestoreBounds); }
            set { SetFlags(FLAG_UseRestoreBounds, value); }
        }

        internal bool WasVisible
        {
            get { return GetFlags(FLAG_WasVisible); }
            set { SetFlags(FLAG_WasVisible, value); }
        }

        internal bool MyRecreateHandle
        {
            get { return GetFlags(FLAG_MyRecreateHandle); }
            set { SetFlags(FLAG_MyRecreateHandle, value); }
        }

        internal bool ShowOnCreateHandle
        {
            get { return GetFlags(FLAG_ShowOnCreateHandle); }
            set { SetFlags(FLAG_ShowOnCreateHandle, value); }
        }

        internal bool BoundsRestored
        {
            get { return GetFlags(FLAG_BoundsRestored); }
            set { SetFlags(FLAG_BoundsRestored, value); }
        }

        internal bool GetFlags(uint flags)
        {
            // True only when every bit of the mask is set; e.g. with _flags = 0x2, GetFlags(0x6)
            // is false because 0x4 is clear.
            return (_flags & flags) == flags;
        }

        internal bool SetFlags(uint flags, bool value)
        {
            // Returns true only if _flags changed: setting needs at least one bit missing,
            // clearing at least one present. E.g. with _flags = 0x2, SetFlags(0x2, true) returns
            // false, while SetFlags(0x6, true) adds 0x4 and returns true.
            if (value)
            {
                if ((_flags & flags) != flags)
                {
                    _flags |= flags;
                    return true;
                }
            }
            else if ((_flags & flags) != 0)
            {
                _flags &= ~flags;
                return true;
            }

            return false;
        }
        #endregion

        #region Protected/internal methods

        internal void RaiseDeactivate()
        {
            // Raises Deactivate on behalf of callers outside the form; unless it is minimized or a
            // popup is showing, the ribbon is told to draw its caption inactive.
            OnDeactivate(EventArgs.Empty);

            if (HasRibbon && _state != FormWindowState.Minimized && !_inPopupShowing)
            {
                _ribbon.UpdateCaptionActive(false);
            }
        }

        /// <summary>
        /// Rescales the form's metrics and ribbon style for a new DPI.
        /// </summary>
        /// <remarks>
        /// Called from WM_DPICHANGED (WmDpiChanged) rather than as an override of
        /// Control.OnDpiChanged, whose event arguments type is missing where WinForms predates it
        /// (the form type would not load there).
        /// </remarks>
        void OnDpiChanged(int deviceDpiOld, int deviceDpiNew)
        {
            Util.UpdateDeviceDpi(deviceDpiOld, deviceDpiNew);
            Util.UpdateSystemNtricsForDpi(deviceDpiNew);

            FormUtil.UpdateSystemThemeInfo(true, false);
            RibbonStyle.BeginUpdate();
            RibbonStyle.RescaleConstsSet();
            RibbonStyle.EndUpdate();

            // Margins are recomputed last because they read the style's title heights, which the
            // rescaling above may change.
            UpdateMargins(false);
        }

        /// <summary>
        /// Attaches the specified <see cref="C1Ribbon"/> to the form.
        /// </summary>
        /// <param name="ribbon">
        /// The <see cref="C1Ribbon"/> that will be attached.
        /// </param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void AttachRibbon(C1Ribbon ribbon)
        {
            // A second ribbon is ignored while one is attached. The ribbon receives the caption,
            // the icon (only when a system menu applies), the state and button visibility, and a
            // maximized child if there is one; state, size and frame are then refreshed for the
            // ribbon's top margin.
            if (_ribbon == null)
            {
                _ribbon = ribbon;

                UpdateMenuStrip(false);

                Image icon = HasSystemMenu ? _windowIcon : null;
                _ribbon.AttachToRibbonForm(this, CaptionActive, State, _border, icon, FormTitle.WindowCaption, HelpFormButton.Visible,
                    MinimizeButton.Visible, MinimizeButton.Enabled, MaximizeButton.Visible, MaximizeButton.Enabled,
                    CloseButton.Visible, CloseButton.Enabled);

                if (_activeMdiChild != null && ChildMaximized)
                {
                    _ribbon.OnChildWindowMaximized(_activeMdiChild);
                }

                UpdateWindowState();
                UpdateWindowSize();
                InvalidateNCArea();
            }
        }

        /// <summary>
        /// Detaches the specified <see cref="C1Ribbon"/> control from the form.
        /// </summary>
        /// <param name="ribbon">
        /// The <see cref="C1Ribbon"/> that will be detached.
        /// </param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void DetachRibbon(C1Ribbon ribbon)
        {
            // Only the ribbon currently attached is detached; the refresh that follows brings back
            // the form's own title-bar margins.
            if (_ribbon == ribbon)
            {
                _ribbon.DetachFromRibbonForm();
                _ribbon = null;

                UpdateMenuStrip(false);

                UpdateWindowState();
                UpdateWindowSize();
                InvalidateNCArea();
            }
        }
        #endregion

        #region OverriddenMethods

        /// <summary>
        /// Raises the <see cref="Control.ControlAdded"/> event.
        /// </summary>
        /// <param name="e">A <see cref="ControlEventArgs"/> that contains event data.</param>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            // Runs after base, so the control is already in Controls.
            base.OnControlAdded(e);

            bool anythingChanged = false;

            // If the ribbon is not attached to the ribbon form
            if (_ribbon == null)
            {
                // A ribbon, given directly or inside a holder, is attached only if none is
                // attached yet.
                Control control = e.Control;
                if (control is IC1RibbonHolder)
                {
                    control = ((IC1RibbonHolder)control).GetRibbonControl();
                }

                if (control is IC1Ribbon)
                {
                    _ribbon = (IC1Ribbon)control;
                    UpdateMenuStrip(false);
                    Image icon = (HasSystemMenu ? _windowIcon : null);
                    _ribbon.AttachToRibbonForm(this, CaptionActive, State, _border, icon, FormTitle.WindowCaption, HelpFormButton.Visible,
                        MinimizeButton.Visible, MinimizeButton.Enabled, MaximizeButton.Visible, MaximizeButton.Enabled,
                        CloseButton.Visible, CloseButton.Enabled);
                    
                    if (_activeMdiChild != null && ChildMaximized)
                        _ribbon.OnChildWindowMaximized(_activeMdiChild);

                    anythingChanged = true;
                }
            }

            // The same rule holds for the status bar: the first one found is attached, later ones
            // are ignored.
            if (_statusBar == null)
            {
                Control control = e.Control;
                if (control is IC1StatusBarHolder)
                    control = ((IC1StatusBarHolder)control).GetStatusBarControl();

                if (control is IC1StatusBar)
                {
                    _statusBar = (IC1StatusBar)control;
                    UpdateMenuStrip(false);
                    _statusBar.AttachToRibbonForm(this);
                    anythingChanged = true;
                }
            }

            // Child additions to the MDI client are watched, so ribbon-form children pick up this
            // form's back color.
            if (_mdiClient == null && e.Control is MdiClient)
            {
                _mdiClient = (MdiClient)e.Control;
                _mdiClient.ControlAdded += MdiChildAdded;
                UpdateMenuStrip(false);
            }

            // The frame is refreshed only when a ribbon or status bar was attached; a new
            // MdiClient alone does not change the margins.
            if (anythingChanged)
            {
                UpdateWindowState();
                UpdateWindowSize();
                InvalidateNCArea();
            }
        }

        /// <summary>
        /// Raises the <see cref="Control.ControlRemoved"/> event.
        /// </summary>
        /// <param name="e">A <see cref="ControlEventArgs"/> that contains event data.</param>
        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);

            bool anythingChanged = false;
            // The removed control's site is kept to detect a designer that is still loading; the
            // refresh is then skipped.
            ISite site = null;

            if (_ribbon != null)
            {
                // Get the real ribbon control (in case the ribbon holds the control)
                Control control = e.Control;
                if (control is IC1RibbonHolder)
                {
                    control = ((IC1RibbonHolder)control).GetRibbonControl();
                }

                // If the ribbon was removed from the control collection
                if (control == _ribbon)
                {
                    site = e.Control.Site;
                    _ribbon.DetachFromRibbonForm();
                    _ribbon = null;
                    UpdateMenuStrip(false);
                    anythingChanged = true;
                }
            }

            if (_statusBar != null)
            {
                // Get the real statusbar control (in case the statusbar holds the control)
                Control control = e.Control;
                if (control is IC1StatusBarHolder)
                    control = ((IC1StatusBarHolder)control).GetStatusBarControl();

                // If the statusbar was removed from the control collection
                if ((object)control == (object)_statusBar)
                {
                    site = e.Control.Site;
                    _statusBar.DetachFromRibbonForm();
                    _statusBar = null;
                    UpdateMenuStrip(false);
                    anythingChanged = true;
                }
            }

            if (_mdiClient != null && (object)e.Control == (object)_mdiClient)
            {
                // forceRemove drops the dummy menu strip even if a ribbon remains; it runs before
                // _mdiClient is cleared, because UpdateMenuStrip returns early without a client.
                UpdateMenuStrip(true);
                _mdiClient.ControlAdded -= MdiChildAdded;
                _mdiClient = null;
            }

            if (anythingChanged)
            {
                if (site != null && site.DesignMode)
                {
                    IDesignerHost designerHost = (IDesignerHost)site.GetService(typeof(IDesignerHost));
                    if (designerHost != null && designerHost.Loading)
                    {
                        return;
                    }
                }

                UpdateWindowState();
                UpdateWindowSize();
                InvalidateNCArea();
            }
        }

        void MdiChildAdded(object sender, ControlEventArgs e)
        {
            // True resets even an assigned back color on the child to its style's background.
            C1RibbonForm form = e.Control as C1RibbonForm;
            if (form != null)
            {
                form.UpdateBackColor(true);
            }
        }
       
        void UpdateMenuStrip(bool forceRemove)
        {
            // Only MDI parents are affected. While a ribbon or status bar remains, an empty
            // MenuStrip becomes MainMenuStrip unless a real one is already set; once neither
            // remains or forceRemove is given, the dummy is removed and disposed.
            if (_mdiClient == null) return;
            if ((forceRemove) || (_ribbon == null && _statusBar == null))
            {
                // Destroy dummy mainmenu here
                if (_dummyMenuStrip != null)
                {
                    if (MainMenuStrip == _dummyMenuStrip)
                        MainMenuStrip = null;
                    if (!_dummyMenuStrip.IsDisposed)
                        _dummyMenuStrip.Dispose();
                    _dummyMenuStrip = null;
                }
            }
            else
            {
                // Prevent mdichild caption overlap with mdiwindowlist dropdown.
                if (!IsDisposed && MainMenuStrip == null && !DesignMode)
                {
                    // The dummy is reused unless it was disposed, and only a null MainMenuStrip is
                    // replaced.
                    if (_dummyMenuStrip == null || _dummyMenuStrip.IsDisposed)
                    {
                        _dummyMenuStrip = new MenuStrip();
                    }
                    MainMenuStrip = _dummyMenuStrip;
                }
            }
        }

        /// <summary>
        /// Preprocesses keyboard or input messages within the message loop
        /// before they are dispatched.
        /// </summary>
        /// <param name="m">
        /// A <see cref="Message"/> that represents the message to process.
        /// </param>
        /// <returns>
        /// <b>True</b> if the message was processed; otherwise, <b>false</b>.
        /// </returns>
        public override bool PreProcessMessage(ref Message m)
        {
            // Key tips are not processed while the form is minimized.
            if (_state == FormWindowState.Minimized)
            {
                return base.PreProcessMessage(ref m);
            }

            return DoProcessKeyPreview(ref m) || base.PreProcessMessage(ref m);
        }

        /// <summary>
        /// Processes the keyboard messages at the form level before
        /// they are distributed to the controls.
        /// </summary>
        /// <param name="m">
        /// A <see cref="Message"/> that represents the message to process.
        /// </param>
        /// <returns>
        /// <b>True</b> if the message was processed; otherwise, <b>false</b>.
        /// </returns>
        protected override bool ProcessKeyPreview(ref Message m)
        {
            if (_state == FormWindowState.Minimized)
            {
                return base.ProcessKeyPreview(ref m);
            }

            return DoProcessKeyPreview(ref m) || base.ProcessKeyPreview(ref m);
        }

        /// <summary>
        /// Key-down messages are never consumed here; only key-up messages feed key tips. Alt
        /// released alone goes to the key-tip service (in a terminal session only when the ribbon
        /// opts in) and returns true when the service took it; the status bar is told either way.
        /// </summary>
        bool DoProcessKeyPreview(ref Message m)
        {
            int msg = m.Msg;
            if (msg != Win32.WM_KEYDOWN && msg != Win32.WM_SYSKEYDOWN)
            {
                if (msg != Win32.WM_KEYUP && msg != Win32.WM_SYSKEYUP)
                {
                    return false;
                }

                // Proceeds with no ribbon at all, so the status bar still sees the Alt release.
                if (_ribbon == null || _ribbon.SupportsKeyTips)
                {
                    var keyTipControl = _ribbon as IKeyTipControl;
                    // The released key is combined with the modifiers still held, so the
                    // comparisons below match only a key released with no other modifier.
                    Keys virtkey = (((Keys)(int)m.WParam) | Control.ModifierKeys);
                    if (virtkey == Keys.Menu)
                    {
                        bool handled = false;
                        if (keyTipControl != null)
                        {
                            if (!SystemInformation.TerminalServerSession || keyTipControl.CaptureAltKeyInTerminalSession)
                            {
                                keyTipControl.KeyTipService.HandleAltKeyUp();
                                handled = true;
                            }
                        }

                        var statusBar = _statusBar as C1StatusBar;
                        if (statusBar != null)
                        {
                            statusBar.HandleAltKeyUp();
                        }

                        return handled;
                    }

                    if (virtkey == Keys.F10)
                    {
                        if (keyTipControl != null && keyTipControl.CaptureF10Key)
                        {
                            keyTipControl.KeyTipService.HandleF10KeyUp();
                            return true;
                        }
                    }
                    else if ((((int)virtkey) & 0x40000) != 0)
                    {
                        if (keyTipControl != null)
                        {
                            keyTipControl.KeyTipService.NoTipsOnAltUp();
                        }
                    }
                }

                return false;
            }

            // A key pressed while Alt is held, other than the key compared here, stops the key-tip
            // timer.
            if ((int)m.WParam != 0x12 && ((Control.ModifierKeys & Keys.Alt) == Keys.Alt))
            {
                var keyTipControl = _ribbon as IKeyTipControl;
                if (keyTipControl != null)
                {
                    keyTipControl.KeyTipService.StopKeyTipTimer();
                }
            }

            return false;
        }

        /// <summary>
        /// Raises the <see cref="Control.Activated"/> event.
        /// </summary>
        /// <param name="e">
        /// An <see cref="EventArgs"/> that contains the event data.
        /// </param>
        protected override void OnActivated(EventArgs e)
        {
            // A status bar left in Alt mode is reset when Alt is no longer held.
            var statusBar = _statusBar as C1StatusBar;
            if (statusBar != null && statusBar.AltMode && (Control.ModifierKeys & Keys.Alt) != Keys.Alt)
            {
                statusBar.HandleAltKeyUp();
            }

            // For a top-level form, activation while a popup is on top is not passed to the base,
            // so no Activated event is raised then.
            if (BasePopupForm.TopForm == null || !TopLevel)
            {
                if (_glow.Visible)
                {
                    _glow.UpdateWindows(true); // this call activates the glow window, so need to activate the parent form back
                    _glow.BringToFront();
                    // Owned forms are brought back in front after the glow windows.
                    Util.BringFormsToFront(OwnedForms);

                    Invalidate(true);
                }

                base.OnActivated(e);
            }
        }

        /// <summary>
        /// Raises the <see cref="Control.Deactivate"/> event.
        /// </summary>
        /// <param name="e">
        /// An <see cref="EventArgs"/> that contains the event data.
        /// </param>
        protected override void OnDeactivate(EventArgs e)
        {
            // Key-tip timing stops on every deactivation, even those ignored below.
            var keyTipControl = _ribbon as IKeyTipControl;
            if (keyTipControl != null)
            {
                keyTipControl.KeyTipService.StopKeyTipTimer();
            }

            if (!ClearingRegion && !_inPopupShowing) // not to lose the mouse position to the control under the dropdown
            {
                if (_glow.Visible)
                {
                    _glow.UpdateWindows(false);   // this call activates the glow window, so we need to deactivate it back
                    Invalidate(true);
                }

                base.OnDeactivate(e);
            }
        }

        /// <summary>
        /// Raises the <see cref="Form.MdiChildActivate"/> event.
        /// </summary>
        /// <param name="e">
        /// An <see cref="EventArgs"/> that contains the event data.
        /// </param>
        protected override void OnMdiChildActivate(EventArgs e)
        {
            // Runs after base, so ActiveMdiChild already names the new child.
            base.OnMdiChildActivate(e);

            // Figure out if we were maximized before.
            Form oldActiveMdiChild = _activeMdiChild;
            bool wasMaximized = ChildMaximized;
            _activeMdiChild = ActiveMdiChild;

            // The Resize subscription moves from the previous child to the new one, so
            // MdiChildResize can track maximize and restore.
            if (_activeMdiChild != oldActiveMdiChild)
            {
                if (oldActiveMdiChild != null)
                    oldActiveMdiChild.Resize -= MdiChildResize;

                if (_activeMdiChild != null)
                    _activeMdiChild.Resize += MdiChildResize;
            }

            // The flag is recomputed from scratch: a maximized child sets it and updates caption,
            // icon and buttons; a child that stopped being maximized restores the frame.
            ChildMaximized = false;
            if ((_activeMdiChild != null) &&
                Util.IsFormMaximized(_activeMdiChild))
            {
                ChildMaximized = true;
                HandleChildMaximized();
                // When the child's WindowState still reads Normal although the check above found
                // it maximized, the child is cycled through minimize and maximize with ShowWindow.
                if (_activeMdiChild.WindowState == FormWindowState.Normal)
                {
                    Win32.ShowWindow(_activeMdiChild.Handle, Win32.SW_MINIMIZE);
                    Win32.ShowWindow(_activeMdiChild.Handle, Win32.SW_SHOWMAXIMIZED);
                }
            }
            else if (wasMaximized)
            {
                HandleChildRestored();
            }
        }

        void MdiChildResize(object sender, EventArgs e)
        {
            // Unlike activation, only transitions act here: maximized to maximized and normal to
            // normal do nothing.
            bool wasMaximized = ChildMaximized;
            ChildMaximized = false;
            if ((_activeMdiChild != null) &&
                Util.IsFormMaximized(_activeMdiChild))
            {
                ChildMaximized = true;
                if (!wasMaximized)
                {
                    HandleChildMaximized();
                }
            }
            else if (wasMaximized)
            {
                HandleChildRestored();
            }
        }

        void HandleChildMaximized()
        {
            // Without a ribbon the frame's own title bar grows by the MDI title height, so margins
            // are recomputed and the frame recalculated.
            if (_ribbon != null)
            {
                _ribbon.OnChildWindowMaximized(_activeMdiChild);
            }
            else
            {
                UpdateMargins(false);
                InvalidateNCArea();
            }

            // The child's caption is captured and shown in this frame's title; DirtyChildCaption
            // is cleared because the caption is now current.
            _mdiChildCaption = _activeMdiChild.Text;
            FormTitle.ChildCaption = _mdiChildCaption;
            FormTitle.ShowChildCaption = true;
            DirtyChildCaption = false;

            if (_activeMdiChild.Icon != null)
            {
                System.Drawing.Icon mdiChildIcon = _activeMdiChild.Icon;

                // The previous child bitmap is disposed before it is replaced; FormChildIcon gets
                // the raw icon handle and WindowChildIcon the bitmap copy.
                if (_windowChildIcon != null)
                {
                    _windowChildIcon.Dispose();
                }

                FormChildIcon.Icon = mdiChildIcon.Handle;

                _windowChildIcon = mdiChildIcon.ToBitmap();
            }
            else
            {
                if (_windowChildIcon != null)
                {
                    _windowChildIcon.Dispose();
                    _windowChildIcon = null;
                }
            }

            // When this form is maximized and the child's RightToLeftLayout differs from its own,
            // the parent is shown normal and maximized again.
            if ((_state == FormWindowState.Maximized) && IsHandleCreated && _activeMdiChild.RightToLeftLayout != RightToLeftLayout)
            {
                Win32.ShowWindow(Handle, Win32.SW_SHOWNORMAL);
                Win32.ShowWindow(Handle, Win32.SW_SHOWMAXIMIZED);
            }
        }

        void HandleChildRestored()
        {
            // Reverses HandleChildMaximized; without a ribbon only the margins are recomputed
            // here.
            if (_ribbon != null)
            {
                _ribbon.OnChildWindowRestored();
            }
            else
            {
                UpdateMargins(false);
            }

            if (_windowChildIcon != null)
            {
                _windowChildIcon.Dispose();
                _windowChildIcon = null;
            }

            FormTitle.ShowChildCaption = false;
            _mdiChildCaption = String.Empty;
            DirtyChildCaption = false;
        }

        /// <summary>
        /// Arranges the multiple-document interface (MDI) child forms.
        /// </summary>
        /// <param name="value">
        /// A <see cref="MdiLayout"/> value that specifies how MDI child forms should be displayed.
        /// </param>
        public new void LayoutMdi(MdiLayout value)
        {
            // After the base arranges the children, the MDI client is sent WM_SIZE with zero
            // arguments; nothing is sent when the client has no handle.
            base.LayoutMdi(value);

            if (_mdiClient != null && _mdiClient.IsHandleCreated)
            {
                Win32.SendMessage(_mdiClient.Handle, Win32.WM_SIZE, IntPtr.Zero, IntPtr.Zero);
            }
        }

        /// <summary>
        /// Creates the handle for the <see cref="C1RibbonForm"/> control.
        /// </summary>
        protected override void CreateHandle()
        {
            // Creation is serialized on the shared RibbonLock. FormCreatingHandle marks this form,
            // so WmMdiActivate defers any WM_MDIACTIVATE that arrives during creation by setting
            // PostMdiActivate; the finally block clears the marker even if creation throws.
            bool postMdiActivate = false;
            RibbonUtil.LockRequested(19);
            lock (RibbonUtil.RibbonLock)
            {
                RibbonUtil.LockEntered(19);
                if (!IsDisposed)
                {
                    RibbonUtil.FormCreatingHandle = this;
                    RibbonUtil.PostMdiActivate = false;

                    try
                    {
                        base.CreateHandle();
                    }
                    finally
                    {
                        postMdiActivate = RibbonUtil.PostMdiActivate;
                        RibbonUtil.FormCreatingHandle = null;
                    }
                }
            }
            RibbonUtil.LockReleased(19);

            // A show request recorded in ShowOnCreateHandle is applied once the handle exists.
            if (IsHandleCreated)
            {
                if (ShowOnCreateHandle)
                {
                    ShowOnCreateHandle = false;
                    Visible = true;
                }

                if (postMdiActivate)
                {
                    IntPtr handle = Handle;
                    // The deferred activation is reposted to this handle; lParam names the window
                    // being activated, here this form itself.
                    Win32.PostMessage(handle, Win32.WM_MDIACTIVATE, IntPtr.Zero, handle);
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="Control.HandleCreated"/> event.
        /// </summary>
        /// <param name="e">
        /// An <see cref="EventArgs"/> that contains the event data.
        /// </param>
        protected override void OnHandleCreated(EventArgs e)
        {
            // Recorded for UpdateOSVisualStyle, which compares it with the calling thread's
            // context.
            _syncContext = System.Threading.SynchronizationContext.Current;

            if (Util.IsWinXPOrBetter)
            {
                // Turns off, for the whole process, the ghost window Windows puts in place of a
                // window that stops responding.
                Win32.DisableProcessWindowsGhosting();
            }

            base.OnHandleCreated(e);

            // State, button bounds and the window region are computed as soon as the handle
            // exists.
            UpdateWindowState(Handle);
            UpdateFormRegion(false);
        }

        /// <summary>
        /// Raises the <see cref="Control.HandleDestroyed"/> event.
        /// </summary>
        /// <param name="e">
        /// An <see cref="EventArgs"/> that contains the event data.
        /// </param>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            _syncContext = null;

            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// Raises the <see cref="Form.Shown"/> event.
        /// </summary>
        /// <param name="e">
        /// An <see cref="EventArgs"/> that contains the event data.
        /// </param>
        protected override void OnShown(EventArgs e)
        {
            // FLAG_FormShown lets UpdateFormRegion drop the region of a maximized form; before the
            // first Shown a maximized form still gets a region, so it is rebuilt here.
            SetFlags(FLAG_FormShown, true);

            base.OnShown(e);

            if (WindowState == FormWindowState.Maximized)
            {
                UpdateFormRegion(false);
            }
        }

        /// <summary>
        /// Raises the <see cref="Control.VisibleChanged"/> event.
        /// </summary>
        /// <param name="e">
        /// An <see cref="EventArgs"/> that contains the event data.
        /// </param>
        protected override void OnVisibleChanged(EventArgs e)
        {
            if (IsDisposed)
            {
                return;
            }

            // The cached flag follows Visible; WasVisible stays set once the form has ever been
            // shown.
            bool visible = Visible;
            IsVisible = visible;

            WasVisible |= visible;

            // Margins left dirty while hidden are applied when the form becomes visible.
            if (visible && HasBorder && DirtyMargins)
            {
                if (!DesignMode)
                {
                    // In Normal state UpdateWindowSize recomputes the margins, resizing the window
                    // when the client size must be kept.
                    if (_state == FormWindowState.Normal)
                    {
                        UpdateWindowSize();
                    }
                    else if (CanAccessParentFields && HasBorder)
                    {
                        // Outside Normal state the Normal margins are only computed, and their
                        // change since the last Normal layout is added to the Form's private
                        // restore bounds. E.g. last Normal height margin 0, now 30 after a ribbon
                        // was removed: yDelta is 30 and the restore height grows by 30.
                        UpdateMargins(true);

                        int xDelta = (_currNormalMarginWidth - _lastNormalMarginWidth);
                        int yDelta = (_currNormalMarginHeight - _lastNormalMarginHeight);

                        if (xDelta != 0 || yDelta != 0)
                        {
                            _lastNormalMarginWidth = _currNormalMarginWidth;
                            _lastNormalMarginHeight = _currNormalMarginHeight;

                            Rectangle bounds = (Rectangle)_restoreBoundsField.GetValue(this);
                            bounds.Width += xDelta;
                            bounds.Height += yDelta;
                            _restoreBoundsField.SetValue(this, bounds);

                            // The restored window bounds are adjusted only in dimensions that hold
                            // a window size; client-size dimensions do not include margins.
                            if ((((BoundsSpecified)_restoredWindowBoundsSpecifiedField.GetValue(this)) & (BoundsSpecified.Width | BoundsSpecified.Height)) != 0)
                            {
                                bounds = (Rectangle)_restoredWindowBoundsField.GetValue(this);
                                BitVector32 formStateEx = (BitVector32)_formStateExField.GetValue(this);

                                if (formStateEx[WidthIsClientSize] == 0) bounds.Width += xDelta;
                                if (formStateEx[HeightIsClientSize] == 0) bounds.Height += yDelta;

                                _restoredWindowBoundsField.SetValue(this, bounds);
                            }
                        }
                    }
                }

                // Update the border just in case
                // If the form is MdiChild, the update will be deffered to the moment, when
                // the Mdiparent changes titlebar for the mdi child.
                if (!IsMdiChild)
                {
                    InvalidateNCArea();
                }
                else
                {
                    // For an MDI child whose parent is detecting changes, the frame update is left
                    // to the parent.
                    var form = MdiParent as C1RibbonForm;
                    if (form == null || !form.GetFlags(FLAG_InDetectChanges))
                    {
                        InvalidateNCArea();
                    }
                }
            }

            base.OnVisibleChanged(e);

            // No caption button stays highlighted across a visibility change.
            _hotButton = FormButtonStyle.None;

            // The recreate request from the constructor is simply cleared once the form is
            // visible.
            if (visible && NeedRecreateHandle)
            {
                NeedRecreateHandle = false;
            }

            // The glow is shown here only when this UpdateGlow call newly made it pending and no
            // restore animation is running; during an animation the restore timer shows it.
            bool requireShowGlow = _glow.PendingShow;
            UpdateGlow();

            if (!requireShowGlow && _glow.PendingShow && !GetFlags(FLAG_InFormRestore))
            {
                _glow.Show(CaptionActive);
                Util.BringFormsToFront(OwnedForms);
            }
        }

        /// <summary>
        /// Raises the <see cref="Control.Resize"/> event.
        /// </summary>
        /// <param name="e">
        /// An <see cref="EventArgs"/> that contains the event data.
        /// </param>
        protected override void OnResize(EventArgs e)
        {
            // Glow windows follow the new size before the base raises Resize.
            if (_glow.Visible)
            {
                _glow.UpdatePosition();
                _glow.UpdateWindows(CaptionActive);
            }

            base.OnResize(e);

            if (IsHandleCreated)
            {
                // State is read again after resizing; the glow is hidden outside Normal state and
                // re-evaluated when Normal but hidden.
                UpdateWindowState(Handle);

                if (_state != FormWindowState.Normal)
                {
                    _glow.Hide();
                }
                else if (!_glow.Visible)
                {
                    UpdateGlow();
                }

                // In right-to-left layouts the hot button is recomputed against the new button
                // bounds.
                if (Rtl)
                {
                    if (HasTitleBar || HasDisabledRibbon)
                    {
                        UpdateHotButton();
                    }
                }

                // The region follows the window rectangle that UpdateWindowState just read.
                UpdateFormRegion(false);
            }
        }

        /// <summary>
        /// Raises the <see cref="Control.RightToLeftLayoutChanged"/> event.
        /// </summary>
        /// <param name="e">
        /// An <see cref="EventArgs"/> that contains the event data.
        /// </param>
        protected override void OnRightToLeftLayoutChanged(EventArgs e)
        {
            base.OnRightToLeftLayoutChanged(e);

            // Right-to-left handling needs both RightToLeft.Yes and RightToLeftLayout; each of
            // these two handlers checks the other property.
            if (RightToLeft == RightToLeft.Yes && IsHandleCreated)
            {
                ProcessRtlChanged();
            }
        }

        /// <summary>
        /// Raises the <see cref="Control.RightToLeftChanged"/> event.
        /// </summary>
        /// <param name="e">
        /// An <see cref="EventArgs"/> that contains the event data.
        /// </param>
        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);

            if (RightToLeftLayout && IsHandleCreated)
            {
                ProcessRtlChanged();
            }
        }

        /// <summary>
        /// Raises the <see cref="Control.StyleChanged"/> event.
        /// </summary>
        /// <param name="e">
        /// An <see cref="EventArgs"/> that contains the event data.
        /// </param>
        protected override void OnStyleChanged(EventArgs e)
        {
            base.OnStyleChanged(e);

            // Detect the mode of window border appearance
            if (FormBorderStyle == FormBorderStyle.Fixed3D)
            {
                // Assigning the mapped value raises StyleChanged again, and that pass takes the
                // second branch.
                FormBorderStyle = FormBorderStyle.FixedSingle;
            }
            else if (IsHandleCreated && UpdateWindowState(Handle))
            {
                // UpdateWindowState returns true when a button moved; only then are the hot button
                // and frame refreshed.
                if (HasTitleBar || HasDisabledRibbon)
                {
                    UpdateHotButton();
                    RedrawForm();
                }
            }
        }

        /// <summary>
        /// Performs the work of setting the specified bounds of this control.
        /// </summary>
        /// <param name="x">
        /// The new <see cref="System.Windows.Forms.Control.Left" /> property value of the control.
        /// </param>
        /// <param name="y">
        /// The new <see cref="System.Windows.Forms.Control.Top" /> property value of the control.
        /// </param>
        /// <param name="width">
        /// The new <see cref="System.Windows.Forms.Control.Width" /> property value of the control.
        /// </param>
        /// <param name="height">
        /// The new <see cref="System.Windows.Forms.Control.Height" /> property value of the control.
        /// </param>
        /// <param name="specified">
        /// A bitwise combination of the <see cref="System.Windows.Forms.BoundsSpecified" /> values.
        /// </param>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            // Do not intercept if necessary
            if (!CanAccessParentFields || (specified & (BoundsSpecified.Width | BoundsSpecified.Height)) == BoundsSpecified.None || !HasBorder)
            {
                // Only sizing of a form with a custom frame is intercepted; moves, borderless
                // forms and frameworks lacking the private fields use the base as is.
                base.SetBoundsCore(x, y, width, height, specified);
                return;
            }

            // State and margins are brought up to date before they are subtracted below.
            UpdateWindowState();
            UpdateMargins(false);

            // While the window position is being changed, apply the restored size.
            if (InPosChanged)
            {
                // InPosChanged is set by WmWindowPosChanged around its base call; the restored
                // size overrides the requested one, and BoundsRestored asks the next
                // WM_WINDOWPOSCHANGED to check for a needed repaint.
                width = _restoredBounds.Width;
                height = _restoredBounds.Height;
                BoundsRestored = true;
            }

            base.SetBoundsCore(x, y, width, height, specified);

            // Setting private values
            width -= (_sideMargin * 2);
            // The client size the base derived from the standard frame is replaced by one from
            // this form's margins. E.g. an 800x600 window with side 4, top 34 and bottom 4 margins
            // gives a 792x562 client.
            height -= (_topMargin + _bottomMargin);

            _clientWidthField.SetValue(this, width);
            _clientHeightField.SetValue(this, height);
            OnClientSizeChanged(EventArgs.Empty);

            // An explicit bounds change makes the window size, not the client size, the one to
            // keep.
            KeepClientSize = false;
        }

        /// <summary>
        /// Performs the work of setting the specified client size of this control.
        /// </summary>
        /// <param name="x">The client area width, in pixels.</param>
        /// <param name="y">The client area height, in pixels.</param>
        protected override void SetClientSizeCore(int x, int y)
        {
            // Do not intercept in this case
            if (!CanAccessParentFields || !HasBorder)
            {
                base.SetClientSizeCore(x, y);
                return;
            }

            UpdateWindowState();
            UpdateMargins(false);

            // Calculating real values
            int width = x + (_sideMargin * 2);
            // Inverse of SetBoundsCore: a 792x562 client with side 4, top 34 and bottom 4 margins
            // asks for an 800x600 window.
            int height = y + _topMargin + _bottomMargin;

            // Setting real values
            base.SetBoundsCore(Left, Top, width, height, BoundsSpecified.Size);
            _clientWidthField.SetValue(this, x);
            _clientHeightField.SetValue(this, y);
            OnClientSizeChanged(EventArgs.Empty);

            // An explicit client size is kept: later margin changes in UpdateWindowSize grow or
            // shrink the window around it.
            KeepClientSize = true;
        }

        /// <summary>
        /// This member overrides <see cref="M:System.Windows.Forms.Control.ScaleControl(System.Drawing.SizeF,System.Windows.Forms.BoundsSpecified)"/>.
        /// </summary>
        /// <param name="factor"></param>
        /// <param name="specified"></param>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            // Margins are brought up to date before the base scales the bounds.
            if (!DesignMode && HasBorder)
            {
                UpdateWindowSize();
            }

            // The KeepClientSize property must survive scaling of the form.
            var keepClientSize = KeepClientSize; 
            // SetBoundsCore clears KeepClientSize during scaling, so the value read before is put
            // back.
            base.ScaleControl(factor, specified);
            KeepClientSize = keepClientSize; 
        }

        /// <summary>
        /// This member overrides <see cref="M:System.Windows.Forms.Control.GetPreferredSize(System.Drawing.Size)"/>.
        /// </summary>
        /// <param name="proposedSize"></param>
        /// <returns></returns>
        public override Size GetPreferredSize(Size proposedSize)
        {
            // A form hosting a BackstageViewPopupForm as its first control reports a fixed
            // 300x300.
            if (Controls.Count > 0 && Controls[0] is BackstageViewPopupForm)
            {
                return new Size(300, 300);
            }

            Size size = base.GetPreferredSize(proposedSize);

            // The ribbon adds the difference between the ribbon's top margin and the plain title
            // margin; the status bar adds the difference between its bottom margin and the plain
            // border.
            if (HasRibbon)
            {
                size.Height += FormUtil.TopRibbonMargin - FormUtil.TopMargin;
            }

            if (HasStatusBar)
            {
                size.Height += FormUtil.BottomSBMargin - FormUtil.BorderThickness;
            }

            return size;
        }

        /// <summary>
        /// This member overrides <see cref="M:System.Windows.Forms.Control.OnMouseWheel(System.Windows.Forms.MouseEventArgs)"/>.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);

            // Works only with no popup open, a C1Ribbon attached, and a wheel event not yet
            // handled.
            var he = e as HandledMouseEventArgs;

            if (BasePopupForm.TopForm == null && _ribbon is C1Ribbon)
            {
                if (he == null || !he.Handled)
                {
                    var ribbon = (C1Ribbon)_ribbon;
                    var curCtrl = Util.GetFocusedControl(this);

                    // C1RibbonForm fails into the infinite loop when the focus is in the text box inside the C1.Win.Ribbon.InputControls.C1ComboBox or C1.Win.Ribbon.InputControls.C1TextBox.
                    // This happens when scroll mouse and the parent of the ribbon's active tab isn't IC1RibbonHolder.
                    if (curCtrl is TextBox && ribbon == curCtrl.Parent)
                    {
                        if (he != null) he.Handled = true; // to avoid dead loop
                        return;
                    }

                    // Only over the ribbon's on-screen bounds with its tab row shown; key-tip mode
                    // ends, then the sign of Delta becomes SelectNextTab's first argument.
                    if (ribbon.Visible && !ribbon.HideTabHeaderRow)
                    {
                        if (RectangleToScreen(ribbon.Bounds).Contains(Cursor.Position))
                        {
                            var ktc = ribbon as IKeyTipControl;
                            if (ktc != null)
                            {
                                ktc.KeyTipService.StopKeyTipMode();
                            }

                            ribbon.SelectNextTab(e.Delta < 0, false);
                            if (he != null) he.Handled = true; // to avoid dead loop
                        }
                    }
                }
            }
        }

        #endregion

        #region Private methods

        int GetMdiChildBorder()
        {
            // The designer always uses 4; at run time at least 1, e.g. MdiChildBorder 0 gives 1.
            if (DesignMode)
            {
                return 4;
            }

            return Math.Max(1, MdiChildBorder);
        }

        void MinimizeActiveMdiChild()
        {
            if (ActiveMdiChildMaximized)
            {
                Point cursorPos = Control.MousePosition;
                // Child commands are posted, not sent, and only while the child is shown maximized
                // in this frame; lParam packs the cursor as y << 16 | x, e.g. (100, 20) becomes
                // 0x00140064.
                Win32.PostMessage(_activeMdiChild.Handle,
                    Win32.WM_SYSCOMMAND,
                    new IntPtr(Win32.SC_MINIMIZE), (IntPtr)((cursorPos.Y << 16) | cursorPos.X));
            }
        }

        void RestoreActiveMdiChild()
        {
            if (ActiveMdiChildMaximized)
            {
                Point cursorPos = Control.MousePosition;
                Win32.PostMessage(_activeMdiChild.Handle,
                    Win32.WM_SYSCOMMAND,
                    new IntPtr(Win32.SC_RESTORE), (IntPtr)((cursorPos.Y << 16) | cursorPos.X));
                // Focus moves to the restored child.
                ActiveControl = _activeMdiChild;
            }
        }

        void CloseActiveMdiChild()
        {
            if (ActiveMdiChildMaximized)
            {
                Point cursorPos = Control.MousePosition;
                Win32.PostMessage(_activeMdiChild.Handle,
                    Win32.WM_SYSCOMMAND,
                    new IntPtr(Win32.SC_CLOSE), (IntPtr)((cursorPos.Y << 16) | cursorPos.X));
            }
        }

        void DetachRibbonStyle()
        {
            // Unsubscribes first; the style is disposed only if this form created it in
            // ThemeChanged, and the field is cleared either way.
            if (_ribbonStyle != null)
            {
                _ribbonStyle.StyleChanged -= RibbonStyleChanged;

                if (OwnsRibbonStyle)
                {
                    OwnsRibbonStyle = false;
                    _ribbonStyle.Dispose();
                }

                _ribbonStyle = null;
            }
        }

        void UpdateBackColor(bool updateBackColor)
        {
            // The style's form background is made opaque before use.
            Color formBackColor = Util.MakeOpaque(this.RibbonStyle.ColorSet[StyleColor.FormBackground]);

            if (_glow.Visible)
            {
                _glow.UpdateWindows(CaptionActive);
            }

            // An unassigned color always follows the style; an assigned one is replaced only when
            // updateBackColor is true, and the assignment is then forgotten.
            if (!BackColorAssigned)
            {
                base.BackColor = formBackColor;
            }
            else if (updateBackColor)
            {
                // Notify Interface designer, that we're changing the BackColor
                IDesignerHost host = null;
                IComponentChangeService changeService = null;
                PropertyDescriptor backColorProp = null;

                if (DesignMode)
                {
                    if (Site != null)
                        host = (IDesignerHost)Site.GetService(typeof(IDesignerHost));
                    if (host != null)
                        changeService = (IComponentChangeService)host.GetService(typeof(IComponentChangeService));
                }

                // If we're in designmode, need to notify the form designer about change.
                if (changeService != null)
                {
                    // In the designer, changing and changed notifications bracket the change, so
                    // the designer records it.
                    backColorProp = TypeDescriptor.GetProperties(this)["BackgroundColor"];
                    changeService.OnComponentChanging(this, backColorProp);
                }

                // Now the property does not need to be saved, at the same time we will not reset it
                // just because it has the default value. 
                base.BackColor = formBackColor;
                // The color now equals the style's default but is not marked assigned, so it is
                // neither persisted nor reset.
                BackColorAssigned = false;

                if (changeService != null)
                {
                    changeService.OnComponentChanged(this, backColorProp, null, null);
                }
            }

            // MDI ribbon-form children get the same treatment with the same argument.
            if (_mdiClient != null)
            {
                foreach (Form form in MdiChildren)
                {
                    C1RibbonForm ribbonForm = form as C1RibbonForm;
                    if (ribbonForm != null)
                    {
                        ribbonForm.UpdateBackColor(updateBackColor);
                    }
                }
            }

            // A visible form with a handle repaints its frame with the new color.
            RedrawForm();
        }

        void UpdateOSVisualStyle()
        {
            // InUpdateStyle guards against re-entry from messages that the updates below raise.
            if (InUpdateStyle)
            {
                return;
            }

            InUpdateStyle = true;
            RibbonUtil.LockRequested(20);
            lock (RibbonUtil.RibbonLock)
            {
                RibbonUtil.LockEntered(20);
                bool designMode = DesignMode;
                System.Threading.SynchronizationContext context = System.Threading.SynchronizationContext.Current;
                // Work is done only when the system theme information actually changed.
                if (FormUtil.UpdateSystemThemeInfo(false, designMode))
                {
                    FormCollection forms = Application.OpenForms;
                    // Handle-created forms are copied into a list before any of them is updated.
                    List<Form> list = new List<Form>(((ReadOnlyCollectionBase)forms).Count);
                    for (int i = 0; i < ((ReadOnlyCollectionBase)forms).Count; i++)
                    {
                        Form form = forms[i];
                        if (form.IsHandleCreated)
                        {
                            list.Add(form);
                        }
                    }

                    for (int i = 0; i < list.Count; i++)
                    {
                        C1RibbonForm form = list[i] as C1RibbonForm;
                        // Only C1RibbonForms whose handle was created under the caller's
                        // synchronization context recalculate their frame and their ribbon's
                        // style.
                        if (form != null && context.Equals(form._syncContext))
                        {
                            form.InvalidateNCArea();
                            if (form._ribbon != null)
                            {
                                form._ribbon.UpdateWindowsStyle();
                            }
                        }
                    }

                    // Forms that dropped out of the open forms collection while their style
                    // was updated are added back through the non-public Add method.
                    if (!designMode && _forms_AddMethod != null)
                    {
                        // removing forms that are still in the collection
                        for (int i = 0; i < ((ReadOnlyCollectionBase)forms).Count; i++)
                        {
                            Form form = forms[i];
                            list.Remove(form);
                        }

                        // adding the remaining forms to the collection
                        for (int i = 0; i < list.Count; i++)
                        {
                            Form form = list[i] as Form;
                            _forms_AddMethod.Invoke(forms, new object[] { form });
                        }
                    }
                }
            }

            RibbonUtil.LockReleased(20);
            InUpdateStyle = false;
        }

        void CheckDoubleClickInSysMenu()
        {
            // Two calls within the system double-click time whose points fall in the double-click
            // rectangle around the cursor post SC_CLOSE; otherwise time and point are stored for
            // the next call.
            long now = DateTime.UtcNow.Ticks;
            Point cursor = Control.MousePosition;
            // E.g. with a 500 ms double-click time and a 4x4 size, calls 300 ms apart at (100,10)
            // and then (101,11) close the form, since the rectangle from (99,9) contains (100,10).
            if (((now - _systemMenuLastTick) / TimeSpan.TicksPerMillisecond) <= SystemInformation.DoubleClickTime)
            {
                Size doubleClickSize = SystemInformation.DoubleClickSize;
                Rectangle doubleClickRegion = new Rectangle(cursor.X - doubleClickSize.Width / 2, cursor.Y - doubleClickSize.Height / 2, doubleClickSize.Width, doubleClickSize.Height);
                if (doubleClickRegion.Contains(_systemMenuPoint))
                {
                    // The tick is reset, so a third quick call starts a new pair.
                    _systemMenuLastTick = 0;
                    Win32.PostMessage(Handle, Win32.WM_SYSCOMMAND, new IntPtr(Win32.SC_CLOSE), IntPtr.Zero);
                    return;
                }
            }

            _systemMenuLastTick = now;
            _systemMenuPoint = cursor;
        }

        void ClickButton(FormButtonStyle button)
        {
            // lParam packs the cursor as y << 16 | x, like the child commands.
            Point cursorPos = Control.MousePosition;
            IntPtr cursor = (IntPtr)((cursorPos.Y << 16) | cursorPos.X);

            switch (button)
            {
                case FormButtonStyle.Help:
                    Win32.PostMessage(
                        Handle,
                        Win32.WM_SYSCOMMAND,
                        new IntPtr(Win32.SC_CONTEXTHELP),
                        cursor);
                    break;

                // Minimize toggles: a minimized form restores instead.
                case FormButtonStyle.Minimize:
                    Win32.PostMessage(
                        Handle,
                        Win32.WM_SYSCOMMAND,
                        new IntPtr((_state == FormWindowState.Minimized) ?
                            Win32.SC_RESTORE : Win32.SC_MINIMIZE),
                        cursor);
                    break;

                // Maximize toggles: a maximized form restores instead; button styles without a
                // case below do nothing.
                case FormButtonStyle.Maximize:
                    Win32.PostMessage(
                        Handle,
                        Win32.WM_SYSCOMMAND,
                        new IntPtr((_state == FormWindowState.Maximized) ?
                            Win32.SC_RESTORE : Win32.SC_MAXIMIZE),
                        cursor);
                    break;

                case FormButtonStyle.Close:
                    Win32.PostMessage(
                        Handle,
                        Win32.WM_SYSCOMMAND,
                        new IntPtr(Win32.SC_CLOSE),
                        cursor);
                    break;

                case FormButtonStyle.CloseChild:
                    CloseActiveMdiChild();
                    break;

                case FormButtonStyle.MinimizeChild:
                    MinimizeActiveMdiChild();
                    break;

                case FormButtonStyle.RestoreChild:
                    RestoreActiveMdiChild();
                    break;
            }
        }

        void ProcessRtlChanged()
        {
            // true drops the region first, so it is rebuilt with the new Rtl flag.
            UpdateWindowState(Handle);
            UpdateFormRegion(true);

            if (HasRibbon)
            {
                ((IRibbonControl)_ribbon).UpdateState();
            }

            if (HasStatusBar)
            {
                ((IRibbonControl)_statusBar).UpdateState();
            }
        }

        void UpdateWindowState()
        {
            // Without a handle only WindowState is copied; rectangles, caption state and buttons
            // keep their last values.
            if (IsHandleCreated)
            {
                UpdateWindowState(Handle);
            }
            else
            {
                _state = WindowState;
            }
        }

        bool UpdateWindowState(IntPtr hWnd)
        {
            // Reads style, extended style, status and rectangles in one GetWindowInfo call.
            Win32.WINDOWINFO wi = Win32.WINDOWINFO.CreateInitialized();
            Win32.GetWindowInfo(hWnd, ref wi);

            FormWindowState oldState = State;
            FormBorderStyle oldBorderStyle = _border;
            bool oldCaptionActive = CaptionActive;

            // Rtl needs both the mirrored-layout extended style and RightToLeft.Yes.
            Rtl = ((wi.dwExStyle & Win32.WS_EX_LAYOUTRTL) != 0 && RightToLeft == RightToLeft.Yes);

            // newState holds the previous _state here; maximize is tested before minimize.
            FormWindowState newState = _state;
            _state = FormWindowState.Normal;
            if ((wi.dwStyle & Win32.WS_MAXIMIZE) == Win32.WS_MAXIMIZE)
                _state = FormWindowState.Maximized;
            else if ((wi.dwStyle & Win32.WS_ICONIC) == Win32.WS_ICONIC)
                _state = FormWindowState.Minimized;

            // A size/move loop that takes a maximized window back to Normal: the X and Y bits are
            // removed from the Form's private restored-bounds mask, leaving only size bits, and
            // WmExitSizeMode later forces a repaint.
            if (_inSizeMode && (newState == FormWindowState.Maximized) && (_state == FormWindowState.Normal))
            {
                _windowRestored = true;

                BoundsSpecified specified = (BoundsSpecified)_restoredWindowBoundsSpecifiedField.GetValue(this);
                specified &= ~(BoundsSpecified.X | BoundsSpecified.Y);
                _restoredWindowBoundsSpecifiedField.SetValue(this, specified);
            }

            _border = FormBorderStyle;
            // While frozen during a popup the caption keeps its last active look.
            if (!CaptionActiveFrozen)
            {
                CaptionActive = (wi.dwWindowStatus == Win32.WS_ACTIVECAPTION);
            }

            // Button bounds below are derived from this window rectangle.
            _windowRect = wi.rcWindow.ToRectangle();
            _clientRect = wi.rcClient.ToRectangle();

            bool bResult = false;
            // Each UpdateBounds result is OR-ed in, so every button updates and the result reports
            // whether any moved.
            bResult |= HelpFormButton.UpdateBounds(_windowRect);
            bResult |= MinimizeButton.UpdateBounds(_windowRect);
            bResult |= MaximizeButton.UpdateBounds(_windowRect);
            bResult |= CloseButton.UpdateBounds(_windowRect);

            if (ActiveMdiChildMaximized)
            {
                bResult |= MinimizeChildButton.UpdateBounds(_windowRect);
                bResult |= RestoreChildButton.UpdateBounds(_windowRect);
                bResult |= CloseChildButton.UpdateBounds(_windowRect);
                bResult |= FormChildIcon.UpdateBounds(_windowRect);
            }

            // Button changes reach the ribbon before the icon is added to the result, so an icon
            // move alone does not call UpdateButtonState.
            if (bResult && _ribbon != null)
            {
                _ribbon.UpdateButtonState(
                    HelpFormButton.Visible,
                    MinimizeButton.Visible, MinimizeButton.Enabled,
                    MaximizeButton.Visible, MaximizeButton.Enabled,
                    CloseButton.Visible, CloseButton.Enabled);
            }

            bResult |= FormIcon.UpdateBounds(_windowRect);
            FormTitle.UpdateBounds(_windowRect);

            // The ribbon hears about state, border or active-caption changes, and the glow is
            // re-evaluated.
            if (_ribbon != null &&
                ((_state != oldState) ||
                 (_border != oldBorderStyle) ||
                 (CaptionActive != oldCaptionActive)))
            {
                _ribbon.OnFormStateChanged(_state, _border, CaptionActive);
                UpdateGlow();
            }

            // Return that something changed
            return bResult;
        }

        void RedrawForm()
        {
            if (IsHandleCreated && IsVisible)
            {
                // RDW_FRAME adds the non-client area to the invalidation.
                Win32.RedrawWindow(
                    Handle,
                    IntPtr.Zero,
                    IntPtr.Zero,
                    Win32.RDW_INVALIDATE | Win32.RDW_FRAME);
            }
        }

        void InvalidateNCArea()
        {
            // Hidden or handle-less forms only record DirtyMargins, which OnVisibleChanged
            // consumes.
            if (HasBorder)
            {
                if (!IsHandleCreated || !IsVisible)
                {
                    DirtyMargins = true;
                }
                else
                {
                    DirtyMargins = false;

                    // SWP_FRAMECHANGED with no move, size or z-order change makes Windows send
                    // WM_NCCALCSIZE again, so new margins take effect.
                    Win32.SetWindowPos(
                        Handle,
                        IntPtr.Zero,
                        0, 0, 0, 0,
                        Win32.SWP_NOZORDER | Win32.SWP_NOSIZE | Win32.SWP_NOMOVE | Win32.SWP_FRAMECHANGED);

                    if (HasDisabledRibbon)
                    {
                        _ribbon.Invalidate(); // buttons...
                    }
                }
            }
        }

        void UpdateFormRegion(bool resetRegion)
        {
            // The region is dropped when the form is maximized after Shown, has no border, or
            // shows glow without a region; otherwise it is a plain window rectangle with glow, or
            // FormUtil.CreateFormRegion's shape without it.
            RibbonUtil.LockRequested(21);
            lock (RibbonUtil.RibbonLock)
            {
                RibbonUtil.LockEntered(21);

                var oldRegion = Region;

                // OnDeactivate does its work only while ClearingRegion is clear.
                bool setNull = (State == FormWindowState.Maximized && GetFlags(FLAG_FormShown)) || !HasBorder || NoRegionGlow;
                if (setNull || resetRegion)
                {
                    ClearingRegion = true;
                    // -1 sizes make the next non-null region rebuild.
                    _lastRegionWidth = -1;
                    _lastRegionHeight = -1;
                    LastGlowRegion = false;
                    Region = null; // Set region to null

                    if (oldRegion != null)
                    {
                        oldRegion.Dispose(); // release
                    }

                    ClearingRegion = false;
                }

                if (!setNull)
                {
                    int width = _windowRect.Width;
                    int height = _windowRect.Height;

                    if (GlowBorders)
                    {
                        // The glow region is rebuilt only when the previous region was not a glow
                        // region or the size changed.
                        if (!LastGlowRegion || _lastRegionWidth != width || _lastRegionHeight != height)
                        {
                            _lastRegionWidth = width;
                            _lastRegionHeight = height;
                            LastGlowRegion = true; // update region once GlowBorders to true

                            Region newRegion = new Region(new Rectangle(0, 0, width, height));
                            // In right-to-left layouts the rectangle is shifted left by a fixed
                            // amount that differs for top-level and child forms.
                            if (Rtl)
                            {
                                newRegion.Translate(TopLevel ? -1 : -9, 0);
                            }

                            Region = newRegion;

                            if (oldRegion != null)
                            {
                                oldRegion.Dispose(); // release
                            }
                        }
                    }
                    else
                    {
                        // topOnly when there is no status bar or the form is minimized; a change
                        // of topOnly, size or previous glow mode triggers a rebuild.
                        bool topOnly = !HasStatusBar || _state == FormWindowState.Minimized;
                        if (_lastRegionWidth != width ||
                            _lastRegionHeight != height ||
                            LastRegionTopOnly != topOnly ||
                            LastGlowRegion)
                        {
                            _lastRegionWidth = width;
                            _lastRegionHeight = height;
                            LastRegionTopOnly = topOnly;
                            LastGlowRegion = false;

                            Region = FormUtil.CreateFormRegion(width, height, topOnly, Rtl);

                            if (oldRegion != null)
                            {
                                oldRegion.Dispose(); // release
                            }
                        }
                    }
                }
            }
            RibbonUtil.LockReleased(21);
        }

        void UpdateWindowSize()
        {
            // InUpdateWinSize blocks re-entry while the window is resized below.
            if (!InUpdateWinSize && HasBorder)
            {
                InUpdateWinSize = true;

                // Without a client size to keep, or when minimized, only the margins change.
                if (!KeepClientSize || _state == FormWindowState.Minimized)
                {
                    UpdateMargins(false);
                }
                else
                {
                    // Margin sums before and after are compared; the window grows by the
                    // difference. E.g. a top-level Normal form losing a 30-pixel title bar when a
                    // ribbon is shown: the top sum goes from 30 to 0, the height drops by 30 and
                    // the client size stays.
                    int topMarginsSum = _topMargin + _bottomMargin;
                    int sideMarginsSum = _sideMargin * 2;

                    UpdateMargins(false);

                    // New margins
                    int newTopMarginsSum = _topMargin + _bottomMargin;
                    int newSideMarginsSum = _sideMargin * 2;

                    if (topMarginsSum != newTopMarginsSum || sideMarginsSum != newSideMarginsSum)
                    {
                        Rectangle rect = Bounds;
                        rect.Height += newTopMarginsSum - topMarginsSum;
                        rect.Width += newSideMarginsSum - sideMarginsSum;
                        // The base implementation is called directly, skipping this class's
                        // SetBoundsCore, which would clear KeepClientSize.
                        base.SetBoundsCore(rect.X, rect.Y, rect.Width, rect.Height, BoundsSpecified.Size);

                        KeepClientSize = true;
                    }
                }

                InUpdateWinSize = false;
            }
        }

        internal int GetCustomBorder()
        {
            // Border per state: 1 when minimized, the MDI child border when not top-level, else 0;
            // maximized uses the system border thickness with the same theme adjustments as
            // UpdateMargins.
            int customBorder = 0;

            if (_state == FormWindowState.Minimized)
            {
                customBorder = 1;
            }
            else if (!TopLevel)
            {
                customBorder = GetMdiChildBorder();
            }

            if (_state == FormWindowState.Maximized)
            {
                customBorder = FormUtil.BorderThickness;

                if (FormUtil.IsAeroTheme && !HasSizableBorder && !Util.NewBorderMode)
                {
                    customBorder -= 5;
                }
                else if (FormUtil.IsBasicTheme)
                {
                    customBorder += 4;
                }
            }

            return customBorder;
        }

        void UpdateMargins(bool forceNormal)
        {
            int captionHeight = 0;

            // Margins count as initialized from the first call on, which lets DrawNCArea paint.
            MarginsInitialized = true;

            // forceNormal computes Normal-state values into _currNormal* only and leaves the live
            // margins unchanged.
            FormWindowState state = forceNormal ? FormWindowState.Normal : State;

            // No border means no custom non-client area at all.
            if (!HasBorder)
            {
                _topMargin = 0;
                _bottomMargin = 0;
                _sideMargin = 0;
                return;
            }

            bool hasOE = state == FormWindowState.Minimized;                 // has OE caption

            // The caption height counts only when the frame draws its own title (no ribbon, or
            // minimized), plus the MDI title while a child is shown maximized.
            if (!HasRibbon || hasOE)
            {
                captionHeight = this.RibbonStyle.ConstSet[StyleConst.FormTitleHeight];

                if (ActiveMdiChildMaximized)
                {
                    captionHeight += this.RibbonStyle.ConstSet[StyleConst.MdiFormTitleHeight];
                }
            }

            // Border: one scaled pixel when minimized, the MDI child border when not top-level, 0
            // for a Normal top-level form.
            int border = 0;
            if (hasOE)
            {
                border = Util.Scale(1); // only one pixel from the outer screen edge
            }
            else if (!TopLevel)
            {
                border = GetMdiChildBorder();
            }

            if (forceNormal)
            {
                _currNormalMarginWidth = border;
                _currNormalMarginHeight = border + captionHeight;
                return;
            }

            int bottomMarginAdduction = 0;

            // Maximized forms use the system border thickness, reduced for a non-sizable border on
            // Aero outside the new border mode, or increased on the basic theme.
            if (state == FormWindowState.Maximized)
            {
                border = FormUtil.BorderThickness;

                if (FormUtil.IsAeroTheme && !HasSizableBorder && !Util.NewBorderMode)
                {
                    border -= Util.Scale(5);
                }
                else if (FormUtil.IsBasicTheme)
                {
                    border += Util.Scale(4);
                }

                // A maximized form with a ribbon gets one more scaled pixel at the bottom.
                if (HasRibbon)
                {
                    bottomMarginAdduction = Util.Scale(1);
                }
            }

            // Normal-state margins are remembered for the restore-bounds correction in
            // OnVisibleChanged.
            if (state == FormWindowState.Normal)
            {
                _lastNormalMarginWidth = border;
                _lastNormalMarginHeight = border + captionHeight;
            }
            
            // E.g. maximized, no ribbon, border thickness 8 with no theme adjustment, title 30:
            // top 38, bottom 8, side 8.
            _topMargin = border + captionHeight;
            _bottomMargin = border + bottomMarginAdduction;
            _sideMargin = border;
        }

        void UpdateHotButton()
        {
            // The screen cursor is tested against help, minimize, maximize and close, then the MDI
            // child buttons; a disabled button under the cursor leaves none hot, and assigning
            // through HotButton starts leave tracking.
            Point cursor = Cursor.Position;
            _hotButton = FormButtonStyle.None;

            if (HasBorder)
            {
                // Window buttons
                if (HelpFormButton.Visible && HelpFormButton.Bounds.Contains(cursor.X, cursor.Y))
                {
                    if (HelpFormButton.Enabled)
                    {
                        HotButton = FormButtonStyle.Help;
                    }
                }
                else if (MinimizeButton.Visible && MinimizeButton.Bounds.Contains(cursor.X, cursor.Y))
                {
                    if (MinimizeButton.Enabled)
                    {
                        HotButton = FormButtonStyle.Minimize;
                    }
                }
                else if (MaximizeButton.Visible && MaximizeButton.Bounds.Contains(cursor.X, cursor.Y))
                {
                    if (MaximizeButton.Enabled)
                    {
                        HotButton = FormButtonStyle.Maximize;
                    }
                }
                else if (CloseButton.Visible && CloseButton.Bounds.Contains(cursor.X, cursor.Y))
                {
                    if (CloseButton.Enabled)
                    {
                        HotButton = FormButtonStyle.Close;
                    }
                }
                else if (ActiveMdiChildMaximized)
                {
                    // MDI buttons
                    if (MinimizeChildButton.Visible && MinimizeChildButton.Bounds.Contains(cursor.X, cursor.Y))
                    {
                        if (MinimizeChildButton.Enabled)
                        {
                            HotButton = FormButtonStyle.MinimizeChild;
                        }
                    }
                    else if (RestoreChildButton.Visible && RestoreChildButton.Bounds.Contains(cursor.X, cursor.Y))
                    {
                        if (RestoreChildButton.Enabled)
                        {
                            HotButton = FormButtonStyle.RestoreChild;
                        }
                    }
                    else if (CloseChildButton.Visible && CloseChildButton.Bounds.Contains(cursor.X, cursor.Y))
                    {
                        if (CloseChildButton.Enabled)
                        {
                            HotButton = FormButtonStyle.CloseChild;
                        }
                    }
                }
            }
        }

        void RedrawIfNecessary()
        {
            // Button states are compared; only a change sends a synchronous WM_NCPAINT, whose
            // wParam 1 means the whole frame.
            bool bResult = false;
            bResult |= HelpFormButton.UpdateState();
            bResult |= MinimizeButton.UpdateState();
            bResult |= MaximizeButton.UpdateState();
            bResult |= CloseButton.UpdateState();

            if (ActiveMdiChildMaximized)
            {
                bResult |= MinimizeChildButton.UpdateState();
                bResult |= RestoreChildButton.UpdateState();
                bResult |= CloseChildButton.UpdateState();
            }

            if (bResult && IsHandleCreated)
            {
                // FLAG_UpdateButtonState is set only for the duration of that synchronous send.
                SetFlags(FLAG_UpdateButtonState, true);
                Win32.SendMessage(Handle, Win32.WM_NCPAINT, new IntPtr(1), IntPtr.Zero);
                SetFlags(FLAG_UpdateButtonState, false);
            }
        }

        void DrawNCArea(IntPtr hDC)
        {
            // Nothing is painted before UpdateMargins has run once.
            if (!MarginsInitialized)
            {
                return;
            }

            RibbonUtil.LockRequested(22);
            lock (RibbonUtil.RibbonLock)
            {
                RibbonUtil.LockEntered(22);

                // The caption strip is drawn into an off-screen bitmap as wide as the window and
                // as high as the top margin.
                int rectWidth = _windowRect.Width;
                int rectHeight = _windowRect.Height;

                // Now we determine, where the caption should be drawn
                int captionHeight = _topMargin;

                int sideMargin = _sideMargin;

                // One scaled pixel, the width of a frame line.
                int ds = Util.Scale(1);          // direct side -- the frame side

                bool requireClearClip = false;

                // Cut 4px away from the maximized form border
                if (State == FormWindowState.Maximized && FormUtil.IsClassicTheme)
                {
                    // A clip rectangle inset on all sides is selected on the classic theme and
                    // removed at the end.
                    int clipMargin = Util.Scale(4);
                    Win32.RECT clipRect = new Win32.RECT(new Rectangle(
                        clipMargin,
                        clipMargin,
                        rectWidth - (clipMargin * 2),
                        rectHeight - (clipMargin * 2)));
                    // The region handle can be deleted right after SelectClipRgn, which keeps its
                    // own copy.
                    IntPtr rgn = Win32.CreateRectRgnIndirect(ref clipRect);
                    Win32.SelectClipRgn(hDC, rgn);
                    Win32.DeleteObject(rgn);
                    requireClearClip = true;
                }

                bool requireDrawFrame = false;
                bool requireDrawGlow = false;

                // Minimized forms get a frame and are treated like glow borders: the strip grows
                // by two scaled pixels and is copied inset by one frame line; non-top-level Normal
                // forms get a frame without that.
                if (_state == FormWindowState.Minimized)
                {
                    requireDrawFrame = true;
                    requireDrawGlow = true;
                    captionHeight += Util.Scale(2);
                }
                else if (!TopLevel && _state == FormWindowState.Normal)
                {
                    requireDrawFrame = true;
                }

                // Required when window is small and no frame needs to be drawn.
                if (captionHeight > 0 && rectWidth > 0)
                {
                    // Premultiplied ARGB keeps alpha blending of the parts cheap; the bitmap is
                    // later converted to a GDI bitmap for copying.
                    Bitmap bmp = new Bitmap(rectWidth, captionHeight, PixelFormat.Format32bppPArgb);
                    Graphics g = Graphics.FromImage(bmp);

                    // Only a frame that shows its own title bar paints background, dividing line,
                    // icon, buttons and title; otherwise the bitmap stays empty.
                    if (HasTitleBar)
                    {
                        IBrushProvider provider = RibbonStyle.BrushSet.GetBrushProvider(StyleBrush.FormTitle);
                        Rectangle rect = new Rectangle(0, 0, rectWidth, captionHeight);
                        Brush brush = provider.GetBrush(rect);
                        g.FillRectangle(brush, rect);

                        if (provider.DisposeBrushAfterUse)
                        {
                            brush.Dispose();
                        }

                        // The line sits one frame line above the strip's bottom, from side margin
                        // to side margin.
                        Pen pen = new Pen(RibbonStyle.ColorSet[StyleColor.FormTitleLine]);
                        g.DrawLine(pen, sideMargin, captionHeight - ds, rectWidth - sideMargin, captionHeight - ds);
                        pen.Dispose();

                        FormIcon.Render(g);
                        HelpFormButton.Render(g, 0, 0);
                        MinimizeButton.Render(g, 0, 0);
                        MaximizeButton.Render(g, 0, 0);
                        CloseButton.Render(g, 0, 0);

                        if (ActiveMdiChildMaximized)
                        {
                            FormChildIcon.Render(g);
                            MinimizeChildButton.Render(g, 0, 0);
                            RestoreChildButton.Render(g, 0, 0);
                            CloseChildButton.Render(g, 0, 0);
                        }

                        FormTitle.Render(g);
                    }

                    g.Dispose();

                    // Without a frame the whole strip is copied at the origin; with one it is
                    // copied inset by the frame width (one line, or the MDI border), from the same
                    // offset in the bitmap.
                    if (!requireDrawFrame)
                    {
                        DrawBitmap(hDC, bmp, 0, 0, rectWidth, captionHeight);
                    }
                    else if (requireDrawGlow)
                    {
                        DrawBitmap(hDC, bmp, ds, ds, rectWidth - ds * 2, captionHeight - ds, ds, ds);
                    }
                    else
                    {
                        int customBorder = GetMdiChildBorder();
                        DrawBitmap(hDC, bmp, customBorder, customBorder, rectWidth - customBorder * 2, captionHeight - customBorder, customBorder, customBorder);
                    }

                    bmp.Dispose();
                }

                // Both the computed state and WindowState must be non-minimized; with a disabled
                // ribbon the caption buttons are drawn straight onto the DC over the ribbon.
                if (State != FormWindowState.Minimized && WindowState != FormWindowState.Minimized)
                {
                    if (HasDisabledRibbon)
                    {
                        Graphics g = Graphics.FromHdc(hDC);
                        HelpFormButton.Render(g, 0, 0);
                        MinimizeButton.Render(g, 0, 0);
                        MaximizeButton.Render(g, 0, 0);
                        CloseButton.Render(g, 0, 0);
                        g.Dispose();
                    }
                }

                // The outer frame line uses the glow border color for the current caption state.
                if (requireDrawFrame)
                {
                    Graphics g = Graphics.FromHdc(hDC);
                    Pen pen = new Pen(GetGlowColor(CaptionActive));

                    // Width and height are reduced by one line because DrawRectangle covers the
                    // right and bottom edge pixels.
                    var rect = new Rectangle(0, 0, _windowRect.Width - ds, _windowRect.Height - ds);
                    g.DrawRectangle(pen, rect);

                    if (!requireDrawGlow)
                    {
                        IBrushProvider provider = RibbonStyle.BrushSet.GetBrushProvider(StyleBrush.FormTitle);
                        pen.Color = provider.GetBrushColor();

                        // Extra rings fill the rest of the MDI border: e.g. MdiChildBorder 4 draws
                        // the outer line plus 3 inset rectangles, each one line further in, in the
                        // title brush color.
                        var count = GetMdiChildBorder() - 1;
                        for (int i = 0; i < count; i++)
                        {
                            rect.Inflate(-ds, -ds);
                            g.DrawRectangle(pen, rect);
                        }
                    }

                    pen.Dispose();
                    g.Dispose();
                }

                if (requireClearClip)
                {
                    Win32.SelectClipRgn(hDC, IntPtr.Zero);
                }
            }
            RibbonUtil.LockReleased(22);
        }

        static void DrawBitmap(IntPtr dc, Bitmap bmp, int x, int y, int w, int h)
        {
            // The bitmap becomes a GDI bitmap, LightGray standing in for transparent pixels, and
            // is BitBlt-copied.
            IntPtr hMemoryDC = Win32.CreateCompatibleDC(dc);
            IntPtr hOldObject = Win32.SelectObject(hMemoryDC, bmp.GetHbitmap(Color.LightGray));
            Win32.BitBlt(dc, x, y, w, h, hMemoryDC, 0, 0, Win32.SRCCOPY);
            // Restoring the old object returns the temporary HBITMAP, which is deleted together
            // with the memory DC.
            Win32.DeleteObject(Win32.SelectObject(hMemoryDC, hOldObject));
            Win32.DeleteDC(hMemoryDC);
        }

        static void DrawBitmap(IntPtr dc, Bitmap bmp, int xDest, int yDest, int w, int h, int xSrc, int ySrc)
        {
            IntPtr hMemoryDC = Win32.CreateCompatibleDC(dc);
            IntPtr hOldObject = Win32.SelectObject(hMemoryDC, bmp.GetHbitmap(Color.LightGray));
            Win32.BitBlt(dc, xDest, yDest, w, h, hMemoryDC, xSrc, ySrc, Win32.SRCCOPY);
            Win32.DeleteObject(Win32.SelectObject(hMemoryDC, hOldObject));
            Win32.DeleteDC(hMemoryDC);
        }

        void SuspendAllLayout(Control start)
        {
            // Recursive, parent first; ResumeAllLayout resumes in reverse order, children before
            // their parent.
            start.SuspendLayout();
            Control.ControlCollection controls = start.Controls;
            for (int i = 0; i < controls.Count; ++i)
            {
                SuspendAllLayout(controls[i]);
            }
        }

        void ResumeAllLayout(Control start, bool performLayout)
        {
            Control.ControlCollection controls = start.Controls;
            for (int i = 0; i < controls.Count; ++i)
            {
                ResumeAllLayout(controls[i], performLayout);
            }
            start.ResumeLayout(performLayout);
        }

        #endregion
        #region Bare WndProc

        /// <summary>
        /// Processes Windows messages.
        /// </summary>
        /// <param name="m">
        /// The Windows <see cref="Message"/> to process.
        /// </param>
        protected override void WndProc(ref Message m)
        {
            // Each handler decides whether base.WndProc runs; some consume the message completely.
            switch (m.Msg)
            {
                case Win32.WM_GETTITLEBARINFOEX:
                    WmGetTitleBarInfoEx(ref m);
                    break;
                case Win32.WM_DPICHANGED:
                    WmDpiChanged(ref m);
                    break;
                case Win32.WM_ENTERSIZEMOVE:
                    WmEnterSizeMode(ref m);
                    break;
                case Win32.WM_EXITSIZEMOVE:
                    WmExitSizeMode(ref m);
                    break;
                case Win32.WM_LBUTTONDOWN:
                    // A client-area click ends key-tip mode before normal handling.
                    HideKeyTips();
                    base.WndProc(ref m);
                    break;
                case Win32.WM_MDIACTIVATE:
                    WmMdiActivate(ref m);
                    break;
                case Win32.WM_WININICHANGE:
                    WmSettingChange(ref m);
                    break;
                case Win32.WM_DWMCOMPOSITIONCHANGED:
                // Composition changes and theme changes share one handler.
                case Win32.WM_THEMECHANGED:
                    WmThemeChanged(ref m);
                    break;
                case Win32.WM_WINDOWPOSCHANGED:
                    WmWindowPosChanged(ref m);
                    break;
                case Win32.WM_NCACTIVATE:
                    WmNCActivate(ref m);
                    break;
                case Win32.WM_ACTIVATEAPP:
                    WmAppActivate(ref m);
                    break;
                case Win32.WM_SETTEXT:
                    WmSetText(ref m);
                    break;
                case Win32.WM_GETTEXTLENGTH:
                    WmGetTextLength(ref m);
                    break;
                case Win32.WM_GETTEXT:
                    WmGetText(ref m);
                    break;
                case Win32.WM_SETCURSOR:
                    WmSetCursor(ref m);
                    break;
                case Win32.WM_SIZE:
                    WmSize(ref m);
                    break;
                case Win32.WM_NCHITTEST:
                    WmNCHitTest(ref m);
                    break;
                case Win32.WM_NCCALCSIZE:
                    WmNCCalcSize(ref m);
                    break;
                case Win32.WM_NCPAINT:
                    WmNCPaint(ref m);
                    break;
                case Win32.WM_NCUAHDRAWCAPTION:
                // Both messages are consumed without base processing, so the default caption and
                // frame drawing does not run.
                case Win32.WM_NCUAHDRAWFRAME:
                    WmNCUAHDrawCaption(ref m);
                    break;
                case Win32.WM_NCMOUSELEAVE:
                    WmNCMouseLeave(ref m);
                    break;
                case Win32.WM_NCLBUTTONDOWN:
                    HideKeyTips();
                    WmNCLButtonDown(ref m);
                    break;
                case Win32.WM_MOUSEMOVE:
                    WmMouseMove(ref m);
                    break;
                case Win32.WM_NCMOUSEMOVE:
                    WmNCMouseMove(ref m);
                    break;
                case Win32.WM_LBUTTONUP:
                    WmLButtonUp(ref m);
                    break;
                case Win32.WM_NCRBUTTONUP:
                    WmNCRButtonUp(ref m);
                    break;
                case Win32.WM_GETICON:
                    WmGetIcon(ref m);
                    break;
                case Win32.WM_SETICON:
                    WmSetIcon(ref m);
                    break;
                case Win32.WM_INITMENUPOPUP:
                    WmInitMenuPopup(ref m);
                    break;
                case Win32.WM_UNINITMENUPOPUP:
                    WmUninitMenuPopup(ref m);
                    break;
                case Win32.WM_SYSCOMMAND:
                    WmSysCommand(ref m);
                    break;
                default:
                    base.WndProc(ref m);
                    break;
            }
        }

        internal void HideKeyTips()
        {
            // Key-tip mode is stopped only for a visible C1Ribbon.
            var ribbon = _ribbon as C1Ribbon;
            if (ribbon != null && ribbon.Visible)
            {
                var ktc = ribbon as IKeyTipControl;
                if (ktc != null)
                {
                    ktc.KeyTipService.StopKeyTipMode();
                }
            }
        }

        void WmDpiChanged(ref Message m)
        {
            // DeviceDpi is read before the base processes the message and updates it. E.g. wParam
            // 0x00900090 gives a new DPI of 144.
            int deviceDpiOld = DeviceDpi;
            base.WndProc(ref m);
            // The low word of wParam is the new DPI.
            OnDpiChanged(deviceDpiOld, (int)(m.WParam.ToInt64() & 0xFFFF));
        }

        void WmGetTitleBarInfoEx(ref Message m)
        {
            // The base fills the structure first; the title bar rectangle and button rectangles
            // are then replaced with the ribbon's or the frame's own parts.
            base.WndProc(ref m);
            Win32.TITLEBARINFOEX tiex = (Win32.TITLEBARINFOEX)m.GetLParam(typeof(Win32.TITLEBARINFOEX));
            if (HasRibbon)
            {
                XRibbon xRibbon = this.Ribbon.XRibbon;
                tiex.rcTitleBar = (Win32.RECT)this.Ribbon.GetBounds(xRibbon.WindowCaption);
                // The title bar's right edge is stretched to the client rectangle's right edge.
                tiex.rcTitleBar.right = base.ClientRectangle.Right;
                XRibbonWindowButtons wb = xRibbon.WindowButtons;
                // Indices 2 to 5 are minimize, maximize, help and close, as in TITLEBARINFOEX;
                // each hidden button is marked invisible.
                tiex.rgrect[2] = (Win32.RECT)this.Ribbon.GetBounds(wb.MinimizeButton);
                tiex.rgrect[3] = (Win32.RECT)this.Ribbon.GetBounds(wb.MaximizeButton);
                tiex.rgrect[4] = (Win32.RECT)this.Ribbon.GetBounds(wb.HelpButton);
                tiex.rgrect[5] = (Win32.RECT)this.Ribbon.GetBounds(wb.CloseButton);
                tiex.rgstate[0] = Win32.TITLEBAR_SYSTEM;
                if (!wb.MinimizeButton.Visible)
                {
                    tiex.rgstate[2] = Win32.TITLEBAR_INVISIBLE;
                }

                if (!wb.MaximizeButton.Visible)
                {
                    tiex.rgstate[3] = Win32.TITLEBAR_INVISIBLE;
                }

                if (!wb.HelpButton.Visible)
                {
                    tiex.rgstate[4] = Win32.TITLEBAR_INVISIBLE;
                }

                if (!wb.CloseButton.Visible)
                {
                    tiex.rgstate[5] = Win32.TITLEBAR_INVISIBLE;
                }
            }
            else
            {
                tiex.rcTitleBar = (Win32.RECT)this.FormTitle.TitleBounds;
                tiex.rcTitleBar.right = base.ClientRectangle.Right;
                tiex.rgrect[2] = (Win32.RECT)this.MinimizeButton.Bounds;
                tiex.rgrect[3] = (Win32.RECT)this.MaximizeButton.Bounds;
                tiex.rgrect[4] = (Win32.RECT)this.HelpFormButton.Bounds;
                tiex.rgrect[5] = (Win32.RECT)this.CloseButton.Bounds;
                tiex.rgstate[0] = Win32.TITLEBAR_SYSTEM;
                if (!this.MinimizeButton.Visible)
                {
                    tiex.rgstate[2] = Win32.TITLEBAR_INVISIBLE;
                }

                if (!this.MaximizeButton.Visible)
                {
                    tiex.rgstate[3] = Win32.TITLEBAR_INVISIBLE;
                }

                if (!this.HelpFormButton.Visible)
                {
                    tiex.rgstate[4] = Win32.TITLEBAR_INVISIBLE;
                }

                if (!this.CloseButton.Visible)
                {
                    tiex.rgstate[5] = Win32.TITLEBAR_INVISIBLE;
                }
            }

            // The edited structure is written back through lParam, replacing what the base filled
            // in.
            Marshal.StructureToPtr(tiex, m.LParam, true);
        }

        void WmEnterSizeMode(ref Message m)
        {
            // _windowRestored is set later by UpdateWindowState if this loop restores a maximized
            // window.
            _inSizeMode = true;
            _windowRestored = false;
            base.WndProc(ref m);
        }

        void WmExitSizeMode(ref Message m)
        {
            _inSizeMode = false;
            base.WndProc(ref m);
            // Only when the loop restored the window, and only on systems
            // Util.IsWindows1803OrBetter accepts.
            if (_windowRestored && Util.IsWindows1803OrBetter)
            {
                // Force repainting of the window by hiding and showing it
                Win32.SetWindowPos(Handle, new IntPtr(0), 0, 0, 0, 0, Win32.SWP_NOZORDER | Win32.SWP_NOSIZE | Win32.SWP_NOMOVE | Win32.SWP_HIDEWINDOW);
                Win32.SetWindowPos(Handle, new IntPtr(0), 0, 0, 0, 0, Win32.SWP_NOZORDER | Win32.SWP_NOSIZE | Win32.SWP_NOMOVE | Win32.SWP_SHOWWINDOW);
            }
        }

        void WmMdiActivate(ref Message m)
        {
            // A message arriving while this form's own handle is being created is deferred:
            // PostMdiActivate is set and CreateHandle reposts it.
            if (!ReferenceEquals(RibbonUtil.FormCreatingHandle, this))
            {
                C1RibbonForm form = MdiParent as C1RibbonForm;
                bool formInMdiActivateOld = false;
                if (form != null && form._ribbon != null)
                {
                    formInMdiActivateOld = form._ribbon.InMdiActivate;
                    form._ribbon.InMdiActivate = true;
                }

                // This form and its MDI parent's ribbon are marked as in MDI activation for the
                // base call; the finally block restores the previous values, so nested activations
                // unwind correctly.
                var inMdiActivateOld = GetFlags(FLAG_InMdiActivate);
                SetFlags(FLAG_InMdiActivate, true);
                try
                {

                    base.WndProc(ref m);
                }
                finally
                {
                    SetFlags(FLAG_InMdiActivate, inMdiActivateOld);
                    if (form != null && form._ribbon != null)
                    {
                        form._ribbon.InMdiActivate = formInMdiActivateOld;
                    }
                }
            }
            else
            {
                RibbonUtil.PostMdiActivate = true;
                m.Result = IntPtr.Zero;
            }
        }

        void WmSysCommand(ref Message m)
        {
            int wParam = (int)m.WParam;
            // The low four bits of a system command are used by Windows itself, so they are masked
            // off before comparing.
            int wParamCommand = (wParam & 0xFFF0);
            if (wParamCommand == Win32.SC_MAXIMIZE)
            {
                // Maximize is refused during MDI activation or when the maximize button is
                // disabled.
                if (GetFlags(FLAG_InMdiActivate) || !MaximizeButton.Enabled)
                {
                    m.Result = IntPtr.Zero;
                    return;
                }
            }

            // Minimize is refused when the minimize button is disabled.
            if (wParamCommand == Win32.SC_MINIMIZE && !MinimizeButton.Enabled)
            {
                m.Result = IntPtr.Zero;
                return;
            }

            if (wParamCommand == Win32.SC_RESTORE)
            {
                // Restore is refused when it would undo a state whose button is disabled.
                if ((_state == FormWindowState.Maximized && !MaximizeButton.Enabled) ||
                    (_state == FormWindowState.Minimized && !MinimizeButton.Enabled))
                {
                    m.Result = IntPtr.Zero;
                    return;
                }
            }

            if (wParamCommand == Win32.SC_RESTORE && TopLevel &&
                GlowBorders)
            {
                // Delay showing the glow while the restore animation runs.
                if (_state != FormWindowState.Maximized || Util.IsWindows8OrBetter)
                {
                    // Applies when restoring from minimized, or from maximized on systems
                    // Util.IsWindows8OrBetter accepts.
                    CheckFormAnimation();
                }
            }

            // Read before the base call, which changes the state.
            var minimized = (_state == FormWindowState.Minimized);
            base.WndProc(ref m);

            if (wParamCommand == Win32.SC_RESTORE)
            {
                // A restored MDI child refreshes its styles and frame; both paths clear
                // BoundsRestored, so WmWindowPosChanged skips its repaint step for this restore.
                if (!TopLevel)
                {
                    BoundsRestored = false;
                    UpdateStyles();
                    InvalidateNCArea();
                }
                else if (minimized)
                {
                    BoundsRestored = false;
                }
            }
        }

        void CheckFormAnimation()
        {
            Win32.ANIMATIONINFO ai = Win32.CreateInitializedSafe<Win32.ANIMATIONINFO>();

            // Only with window animations enabled: the one-shot timer starts and
            // FLAG_InFormRestore makes OnVisibleChanged leave the glow to the timer.
            if (Win32.SystemParametersInfo(Win32.SPI_GETANIMATION, ai.cbSize, ref ai, 0) &&
                ai.iMinAnimate != 0)
            {
                if (_restoreTimer == null)
                {
                    _restoreTimer = new Timer();
                    _restoreTimer.Interval = (Util.IsWindows8OrBetter ? 220 : 300); // About 10 frames at 30 fps.
                    _restoreTimer.Tick += _restoreTimer_Tick;
                }

                SetFlags(FLAG_InFormRestore, true);

                _restoreTimer.Enabled = true;
            }
        }

        void _restoreTimer_Tick(object sender, EventArgs e)
        {
            // The timer is stopped first, so it fires once per restore.
            _restoreTimer.Enabled = false;

            // SetFlags returns true only if the flag was still set, so the glow is shown at most
            // once per restore.
            if (SetFlags(FLAG_InFormRestore, false) && _glow.PendingShow)
            {
                _glow.Show(CaptionActive);
                Util.BringFormsToFront(OwnedForms);
            }
        }

        void WmSettingChange(ref Message m)
        {
            // WM_THEMECHANGE == WM_SETTINGSCHANGE + SPI_SETDESKWALLPAPER
            // i.e. - WParam == SPI_SETDESKWALLPAPER (42)
            if (m.WParam.ToInt32() == 42)
            {
                WmThemeChanged(ref m);
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        void WmThemeChanged(ref Message m)
        {
            // The base runs first, then the theme info of all same-context ribbon forms is
            // refreshed and visible glow windows repaint.
            base.WndProc(ref m);

            UpdateOSVisualStyle();

            // Invalidate glow windows
            if (_glow != null && _glow.Visible)
            {
                _glow.UpdateWindows(CaptionActive);
            }
        }

        void WmWindowPosChanged(ref Message m)
        {
            // Nested messages raised inside this handler, and those during disposal, go straight
            // to the base.
            if (InPosChanged || Disposing)
            {
                base.WndProc(ref m);
                return;
            }

            Rectangle bounds = Rectangle.Empty;

            // After SetBoundsCore applied restored bounds, a top-level form whose actual top
            // differs from Top is repainted by two SetWindowPos calls, and processing ends there.
            if (BoundsRestored)
            {
                BoundsRestored = false;
                if (Util.IsWindows1803OrBetter && !IsMdiChild)
                {
                    Win32.RECT windowRect = default(Win32.RECT);
                    Win32.GetWindowRect(Handle, ref windowRect);
                    if (windowRect.top != this.Top)
                    {
                        base.WndProc(ref m);

                        // Force repainting of the client area
                        Win32.SetWindowPos(Handle, new IntPtr(0), 0, 0, 0, 0, Win32.SWP_NOZORDER | Win32.SWP_NOSIZE | Win32.SWP_NOMOVE | Win32.SWP_NOREDRAW | Win32.SWP_NOSENDCHANGING);
                        Win32.SetWindowPos(Handle, new IntPtr(0), 0, 0, 0, 0, Win32.SWP_NOZORDER | Win32.SWP_NOSIZE | Win32.SWP_NOMOVE | Win32.SWP_NOACTIVATE | Win32.SWP_FRAMECHANGED);
                        return;
                    }
                }
            }

            // The Form fields are looked up first: Mono's Form has none of them and its
            // WM_WINDOWPOSCHANGED carries no WINDOWPOS.
            if (HasBorder && _restoredWindowBoundsSpecifiedField != null
                && (((Win32.WINDOWPOS)m.GetLParam(typeof(Win32.WINDOWPOS))).flags & Win32.SWP_NOSIZE) != Win32.SWP_NOSIZE)
            {
                // If the Form stores an explicit restored width or height, the window size is
                // rebuilt: client-size dimensions get the current margins added. E.g. a restored
                // 792x562 client with side 4, top 34 and bottom 4 margins becomes 800x600.
                if ((((BoundsSpecified)_restoredWindowBoundsSpecifiedField.GetValue(this)) & (BoundsSpecified.Width | BoundsSpecified.Height)) != 0)
                {
                    UpdateWindowState();
                    UpdateMargins(false);

                    bounds = (Rectangle)_restoredWindowBoundsField.GetValue(this);
                    BitVector32 formStateEx = (BitVector32)_formStateExField.GetValue(this);

                    if (formStateEx[WidthIsClientSize] == 1)
                    {
                        bounds.Width += (_sideMargin * 2);
                    }

                    if (formStateEx[HeightIsClientSize] == 1)
                    {
                        // The ribbon may first switch its hidden mode for the restored client
                        // size; margins are recomputed afterwards because they depend on whether
                        // the ribbon is visible.
                        if (_ribbon != null && State == FormWindowState.Normal)
                        {
                            _ribbon.UpdateHiddenMode(bounds.Width - _sideMargin * 2, bounds.Height);
                            UpdateMargins(false);
                        }

                        bounds.Height += (_topMargin + _bottomMargin);
                    }

                    // With InPosChanged set, SetBoundsCore calls made inside the base handler use
                    // this size.
                    _restoredBounds = bounds;
                    InPosChanged = true;
                }
                else if (UseRestoreBounds)
                {
                    bounds = (Rectangle)_restoreBoundsField.GetValue(this);

                    _restoredBounds = bounds;
                    InPosChanged = true;
                }

                UseRestoreBounds = false;
            }

            base.WndProc(ref m);

            // If the window ended at another size, it is set explicitly; KeepClientSize is saved
            // around the call because SetBoundsCore clears it.
            if (bounds.Width != 0 || bounds.Height != 0)
            {
                if (State == FormWindowState.Normal)
                {
                    Rectangle rect = Bounds;
                    if (rect.Width != bounds.Width || rect.Height != bounds.Height)
                    {
                        bool keepClientSizeOld = KeepClientSize;
                        base.SetBounds(rect.X, rect.Y, bounds.Width, bounds.Height, BoundsSpecified.Size);
                        KeepClientSize = keepClientSizeOld;
                    }
                }
            }

            InPosChanged = false;

            // Layout deferred by AfterRibbonHide and AfterRibbonShow runs here.
            if (NeedLayout)
            {
                NeedLayout = false;
                PerformLayout();
            }

            // Glow windows follow every position change.
            if (_glow.Visible)
            {
                _glow.UpdatePosition();
            }
        }

        void WmAppActivate(ref Message m)
        {
            // Deactivating
            if (m.WParam == IntPtr.Zero)
            {
                // Closing ribbon dropdown, because it doesn't lose focus otherwise.
                var ribbon = _ribbon as C1Ribbon;
                // A minimized ribbon loses its selected tab, which closes the open tab dropdown.
                if (ribbon != null && ribbon.Minimized)
                {
                    ribbon.SelectedTab = null;
                }

                // Close all popups during deactivate.
                foreach (BasePopupForm form in FormsToDispose)
                {
                    if (!form.IsDisposed)
                    {
                        form.CleanUp();
                    }
                }

                // The list is emptied after cleanup, so each popup is cleaned at most once.
                FormsToDispose.Clear();
            }

            base.WndProc(ref m);
        }

        void WmSetText(ref Message m)
        {
            // Set the NOREDRAW message
            int style = Win32.GetWindowLong(m.HWnd, Win32.GWL_STYLE);
            // WS_VISIBLE is removed around the base call so the default handler does not paint its
            // own caption, then the original style is put back.
            Win32.SetWindowLong(m.HWnd, Win32.GWL_STYLE, style & ~Win32.WS_VISIBLE);
            base.WndProc(ref m);
            Win32.SetWindowLong(m.HWnd, Win32.GWL_STYLE, style);


            // Request recalc of the caption contents (if form is mdichild, then
            // we will recalc on next parent redraw
            if (IsMdiChild)
            {
                // An MDI parent that is a C1RibbonForm is marked so WmGetIcon pushes the child
                // caption again.
                var form = MdiParent as C1RibbonForm;
                if (form != null)
                {
                    form.DirtyChildCaption = true;
                }
            }

            // The caption is stored for WM_GETTEXT and WM_GETTEXTLENGTH and passed to the ribbon.
            FormTitle.WindowCaption = Marshal.PtrToStringAuto(m.LParam);

            if (_ribbon != null)
            {
                _ribbon.SetWindowCaption(FormTitle.WindowCaption);
            }

            RedrawForm();
        }

        void WmGetTextLength(ref Message m)
        {
            // The length comes from the stored caption, in characters.
            m.Result = (IntPtr)FormTitle.WindowCaption.Length;
        }

        void WmGetText(ref Message m)
        {
            string caption = FormTitle.WindowCaption;
            // wParam is the buffer size in characters, capped at int.MaxValue; zero or negative
            // sizes return 0 with nothing written.
            int bufferSize = (int)Math.Min(m.WParam.ToInt64(), int.MaxValue);
            if (bufferSize <= 0)
            {
                m.Result = IntPtr.Zero;
                return;
            }

            // One slot is kept for the terminator: e.g. caption "Report" (6 characters) with a
            // 4-character buffer copies 3 and returns 3.
            int charsCopied = Math.Min(caption.Length, bufferSize - 1);
            // On two-byte-character systems characters are written as 16-bit values; otherwise the
            // ANSI conversion is copied byte by byte and then freed.
            if (Marshal.SystemDefaultCharSize == 2)
            {
                for (int i = 0; i < charsCopied; i++)
                {
                    Marshal.WriteInt16(m.LParam, i * 2, caption[i]); // note: expensive 
                }

                Marshal.WriteInt16(m.LParam, charsCopied * 2, '\0');
            }
            else
            {
                IntPtr hglobal = Marshal.StringToHGlobalAnsi(caption);
                for (int i = 0; i < charsCopied; i++)
                {
                    byte b = Marshal.ReadByte(hglobal, i);
                    Marshal.WriteByte(m.LParam, i, b); // note: expensive 
                }

                Marshal.WriteByte(m.LParam, charsCopied, 0);
                Marshal.FreeHGlobal(hglobal);
            }

            m.Result = (IntPtr)charsCopied;
        }

        void WmSetCursor(ref Message m)
        {
            // The base handles the message directly on systems Util.IsWindows8OrBetter accepts,
            // without a custom frame, in a terminal session, or with no active form.
            if (Util.IsWindows8OrBetter || !HasBorder || SystemInformation.TerminalServerSession || Form.ActiveForm == null)
            {
                base.WndProc(ref m);
                return;
            }

            // Same WS_VISIBLE trick as WmSetText, so the default handler does not paint the frame.
            int style = Win32.GetWindowLong(m.HWnd, Win32.GWL_STYLE);
            Win32.SetWindowLong(m.HWnd, Win32.GWL_STYLE, style & ~Win32.WS_VISIBLE);
            base.WndProc(ref m);
            Win32.SetWindowLong(m.HWnd, Win32.GWL_STYLE, style);
        }

        void WmSize(ref Message m)
        {
            // Any size change that does not come from WmWindowPosChanged clears BoundsRestored.
            if (!InPosChanged)
            {
                BoundsRestored = false;
            }

            if (!HasBorder)
            {
                base.WndProc(ref m);
                return;
            }

            // With a custom frame the base runs with WS_VISIBLE hidden; afterwards top-level forms
            // redraw their frame, and the basic and XP themes also invalidate the client area.
            int style = Win32.GetWindowLong(m.HWnd, Win32.GWL_STYLE);
            Win32.SetWindowLong(m.HWnd, Win32.GWL_STYLE, style & ~Win32.WS_VISIBLE);
            base.WndProc(ref m);
            Win32.SetWindowLong(m.HWnd, Win32.GWL_STYLE, style);

            if (TopLevel)
            {
                RedrawForm();

                if (FormUtil.IsBasicTheme || FormUtil.IsXPTheme)
                {
                    Invalidate();
                }
            }
        }

        void WmNCHitTest(ref Message m)
        {
            if (!HasBorder)
            {
                base.WndProc(ref m);
                return;
            }

            // State is refreshed first so the rectangles match the current window.
            UpdateWindowState(m.HWnd);

            int borderSize = FormUtil.BorderThickness;
            Rectangle clientRect = _clientRect;
            int curX = Win32.GET_X_LPARAM(m.LParam);
            int curY = Win32.GET_Y_LPARAM(m.LParam);

            // Border thickness for hit testing: 1 minimized, at least 2 for a Normal MDI child, 0
            // for a Normal top-level form, and the system thickness when maximized, plus 4 on the
            // basic theme.
            if (_state == FormWindowState.Minimized)
            {
                borderSize = 1;
            }
            else if (!TopLevel && _state == FormWindowState.Normal)
            {
                borderSize = Math.Max(2, GetMdiChildBorder());
            }
            else if (_state != FormWindowState.Maximized)
            {
                borderSize = 0;
            }
            else if (FormUtil.IsBasicTheme)
            {
                borderSize += 4;
            }

            // The inner rectangle excludes the border and, when the frame shows its own title, the
            // caption height.
            clientRect = _windowRect;
            clientRect.Inflate(-borderSize, -borderSize);

            if (!HasRibbon || _state == FormWindowState.Minimized)
            {
                int captionHeight = this.RibbonStyle.ConstSet[StyleConst.FormTitleHeight];

                if (ActiveMdiChildMaximized)
                {
                    captionHeight += this.RibbonStyle.ConstSet[StyleConst.MdiFormTitleHeight];
                }

                clientRect.Height -= captionHeight;
                clientRect.Y += captionHeight;
            }

            int xResize = _windowRect.X;
            int yResize = _windowRect.Y;
            // Corner zones reach 20 scaled pixels along each edge of the border.
            int resizeThickness = Util.Scale(20);
            Rectangle innerRectangle = new Rectangle(xResize + borderSize, yResize + borderSize, _windowRect.Width - borderSize - borderSize, _windowRect.Height - borderSize - borderSize);

            int hit = Win32.HTCLIENT;

            // The hot button is cleared before testing, and reassigned only through HotButton
            // below.
            _hotButton = FormButtonStyle.None;

            // Points outside the window hit nothing.
            if (!_windowRect.Contains(curX, curY)) // If this point is not on window
            {
                hit = Win32.HTNOWHERE;
            }
            else if (State == FormWindowState.Normal && !innerRectangle.Contains(curX, curY)) // If in border
            {
                hit = Win32.HTNOWHERE;
                // In Normal state the border strip hits nothing unless the border is sizable.
                if (HasSizableBorder)
                {
                    int windowWidth = _windowRect.Right - 1;
                    int windowHeight = _windowRect.Bottom - 1;

                    // E.g. window from x 100 to 899 with borderSize 2: a point at x 101 is on the
                    // left edge, and within 20 pixels of the top it is HTTOPLEFT.
                    if (curX - xResize < borderSize)
                    {
                        if (curY - yResize < resizeThickness)
                        {
                            hit = Win32.HTTOPLEFT;
                        }
                        else if (windowHeight - curY < resizeThickness)
                        {
                            hit = Win32.HTBOTTOMLEFT;
                        }
                        else
                        {
                            hit = Win32.HTLEFT;
                        }
                    }
                    else if (curY - yResize < borderSize)
                    {
                        if (curX - xResize < resizeThickness)
                        {
                            hit = Win32.HTTOPLEFT;
                        }
                        else if (windowWidth - curX < resizeThickness)
                        {
                            hit = Win32.HTTOPRIGHT;
                        }
                        else
                        {
                            hit = Win32.HTTOP;
                        }
                    }
                    else if (windowWidth - curX < borderSize)
                    {
                        if (curY - yResize < resizeThickness)
                        {
                            hit = Win32.HTTOPRIGHT;
                        }
                        else if (windowHeight - curY < resizeThickness)
                        {
                            hit = Win32.HTBOTTOMRIGHT;
                        }
                        else
                        {
                            hit = Win32.HTRIGHT;
                        }
                    }
                    else if (curX - xResize < resizeThickness)
                    {
                        // Only the bottom strip remains here; its ends within the corner zone are
                        // corners.
                        hit = Win32.HTBOTTOMLEFT;
                    }
                    else if (windowWidth - curX < resizeThickness)
                    {
                        hit = Win32.HTBOTTOMRIGHT;
                    }
                    else
                    {
                        hit = Win32.HTBOTTOM;
                    }
                }
            }
            else if (!clientRect.Contains(curX, curY)) // If hit is in window, but not in client (i.e., NC area)
            {
                // Maximized forms hit nothing below the title bar in the non-client area;
                // elsewhere it is caption.
                if (State == FormWindowState.Maximized && curY >= FormTitle.Bottom)
                {
                    hit = Win32.HTNOWHERE;
                }
                else
                {
                    hit = Win32.HTCAPTION;
                }

                // Icon, then help, minimize, maximize and close; a disabled button still returns
                // its hit code but does not become hot.
                if (FormIcon.Visible && FormIcon.Bounds.Contains(curX, curY))
                {
                    hit = Win32.HTSYSMENU;
                }
                else if (HelpFormButton.Visible && HelpFormButton.Bounds.Contains(curX, curY))
                {
                    if (HelpFormButton.Enabled)
                    {
                        HotButton = FormButtonStyle.Help;
                    }
                    hit = Win32.HTHELP;
                }
                else if (MinimizeButton.Visible && MinimizeButton.Bounds.Contains(curX, curY))
                {
                    if (MinimizeButton.Enabled)
                    {
                        HotButton = FormButtonStyle.Minimize;
                    }
                    hit = Win32.HTMINBUTTON;
                }
                else if (MaximizeButton.Visible && MaximizeButton.Bounds.Contains(curX, curY))
                {
                    if (MaximizeButton.Enabled)
                    {
                        HotButton = FormButtonStyle.Maximize;
                    }
                    hit = Win32.HTMAXBUTTON;
                }
                else if (CloseButton.Visible && CloseButton.Bounds.Contains(curX, curY))
                {
                    if (CloseButton.Enabled)
                    {
                        HotButton = FormButtonStyle.Close;
                    }
                    hit = Win32.HTCLOSE;
                }
                else if (ActiveMdiChildMaximized)
                {
                    // MDI child buttons return HTCAPTION while becoming hot; the click is handled
                    // by the hot and pressed buttons in WmNCLButtonDown and WmLButtonUp.
                    if (MinimizeChildButton.Visible && MinimizeChildButton.Bounds.Contains(curX, curY))
                    {
                        if (MinimizeChildButton.Enabled)
                        {
                            HotButton = FormButtonStyle.MinimizeChild;
                        }
                        hit = Win32.HTCAPTION;
                    }
                    else if (RestoreChildButton.Visible && RestoreChildButton.Bounds.Contains(curX, curY))
                    {
                        if (RestoreChildButton.Enabled)
                        {
                            HotButton = FormButtonStyle.RestoreChild;
                        }
                        hit = Win32.HTCAPTION;
                    }
                    else if (CloseChildButton.Visible && CloseChildButton.Bounds.Contains(curX, curY))
                    {
                        if (CloseChildButton.Enabled)
                        {
                            HotButton = FormButtonStyle.CloseChild;
                        }
                        hit = Win32.HTCAPTION;
                    }
                    else if (FormChildIcon.Visible && FormChildIcon.Bounds.Contains(curX, curY))
                    {
                        hit = Win32.HTCAPTION;
                    }
                }

            }
            else // If hit is in client area
            {
                if (HasRibbon)
                {
                    // A disabled ribbon cannot handle its buttons, so the frame's buttons are
                    // tested over the client area.
                    if (!_ribbon.Enabled)
                    {
                        if (HelpFormButton.Visible && HelpFormButton.Bounds.Contains(curX, curY))
                        {
                            if (HelpFormButton.Enabled)
                            {
                                HotButton = FormButtonStyle.Help;
                            }
                            hit = Win32.HTHELP;
                        }
                        else if (MinimizeButton.Visible && MinimizeButton.Bounds.Contains(curX, curY))
                        {
                            if (MinimizeButton.Enabled)
                            {
                                HotButton = FormButtonStyle.Minimize;
                            }
                            hit = Win32.HTMINBUTTON;
                        }
                        else if (MaximizeButton.Visible && MaximizeButton.Bounds.Contains(curX, curY))
                        {
                            if (MaximizeButton.Enabled)
                            {
                                HotButton = FormButtonStyle.Maximize;
                            }
                            hit = Win32.HTMAXBUTTON;
                        }
                        else if (CloseButton.Visible && CloseButton.Bounds.Contains(curX, curY))
                        {
                            if (CloseButton.Enabled)
                            {
                                HotButton = FormButtonStyle.Close;
                            }
                            hit = Win32.HTCLOSE;
                        }
                    }

                    // A hit on the ribbon's caption or tab-free area returns HTCAPTION, overriding
                    // any button code set just above.
                    if (_ribbon.CaptionBounds.Contains(curX, curY) ||
                        _ribbon.InTabFreeArea(curX, curY))
                    {
                        hit = Win32.HTCAPTION;
                    }
                }

                if (HasStatusBar)
                {
                    // The status bar grip reports HTBOTTOMRIGHT, or HTBOTTOMLEFT in RTL.
                    if (_statusBar.SizingGripBounds.Contains(curX, curY))
                    {
                        // Rtl picks the left corner, mirroring the grip.
                        hit = Rtl ? Win32.HTBOTTOMLEFT : Win32.HTBOTTOMRIGHT;
                    }
                }
            }

            m.Result = (IntPtr)hit;
        }

        void WmNCCalcSize(ref Message m)
        {
            // Margins are recomputed only when the old or new state is not Normal; Normal-state
            // margins come from the other update paths.
            FormWindowState oldState = _state;
            UpdateWindowState(m.HWnd);

            if (HasBorder && (oldState != FormWindowState.Normal || _state != FormWindowState.Normal))
            {
                UpdateMargins(false);
            }

            if (!HasBorder)
            {
                base.WndProc(ref m);
                return;
            }

            // wParam zero passes a single RECT; otherwise NCCALCSIZE_PARAMS, whose first rectangle
            // is deflated the same way.
            if (m.WParam == IntPtr.Zero)
            {
                Win32.RECT nccsh = (Win32.RECT)m.GetLParam(typeof(Win32.RECT));

                // The proposed window rectangle is reduced by the margins to give the client area.
                nccsh.Deflate(_sideMargin, _topMargin, _sideMargin, _bottomMargin);

                // MDI children still pass the message to the base, but the deflated rectangle
                // written afterwards replaces its result; minimized top-level forms get an empty
                // client rectangle.
                if (MdiParent != null)
                {
                    base.WndProc(ref m);
                }
                else if (_state == FormWindowState.Minimized)
                {
                    nccsh = default(Win32.RECT);
                }

                Marshal.StructureToPtr(nccsh, m.LParam, true);
            }
            else
            {
                Win32.NCCALCSIZE_PARAMS nccsh = (Win32.NCCALCSIZE_PARAMS)m.GetLParam(typeof(Win32.NCCALCSIZE_PARAMS));

                nccsh.windowNewRect.Deflate(_sideMargin, _topMargin, _sideMargin, _bottomMargin);

                if (MdiParent != null)
                {
                    base.WndProc(ref m);
                }
                else if (_state == FormWindowState.Minimized)
                {
                    nccsh.windowNewRect = default(Win32.RECT);
                }

                Marshal.StructureToPtr(nccsh, m.LParam, true);
            }

            // Hot-button state is refreshed against the recalculated frame.
            if (HasTitleBar || HasDisabledRibbon)
            {
                UpdateHotButton();
            }

            // Zero keeps the default placement of the new client area.
            m.Result = IntPtr.Zero;
        }

        void WmNCUAHDrawCaption(ref Message m)
        {
            // Marks the caption dirty, so WmGetIcon pushes the child caption again.
            DirtyChildCaption = true;
            m.Result = IntPtr.Zero;
        }

        void WmNCMouseLeave(ref Message m)
        {
            if (!HasBorder)
            {
                base.WndProc(ref m);
                return;
            }

            // The leave notice requested in HotButton ends the subscription; a hot button is
            // cleared and the frame repainted.
            if (Subscribed)
            {
                Subscribed = false;
                if (_hotButton != FormButtonStyle.None)
                {
                    _hotButton = FormButtonStyle.None;
                    RedrawIfNecessary();
                }
            }

            m.Result = IntPtr.Zero;
        }

        void WmNCLButtonDown(ref Message m)
        {
            // FormChildIcon click
            int curX = Win32.GET_X_LPARAM(m.LParam);
            int curY = Win32.GET_Y_LPARAM(m.LParam);
            // A click on the maximized child's icon shows the child's system menu at the click and
            // sends the chosen command to the child.
            if (FormChildIcon.Visible)
            {
                if (FormChildIcon.Bounds.Contains(curX, curY))
                {
                    IntPtr hMenu = Win32.GetSystemMenu(_activeMdiChild.Handle, false);
                    int command = Win32.TrackPopupMenu(hMenu, Win32.TPM_RETURNCMD, curX, curY, 0, _activeMdiChild.Handle, IntPtr.Zero);
                    if (command != 0)
                    {
                        Win32.SendMessage(_activeMdiChild.Handle, Win32.WM_SYSCOMMAND, new IntPtr(command), IntPtr.Zero);
                    }

                    m.Result = IntPtr.Zero;

                    return;
                }
            }

            // If we're not hovering over a button ...
            if (_hotButton == FormButtonStyle.None)
            {
                // A press away from any hot button gets normal handling.
                base.WndProc(ref m);
                return;
            }

            // The hot button becomes the pressed one, and pending leave tracking is cancelled.
            _pressedButton = _hotButton;
            if (Subscribed)
            {
                Subscribed = false;
                Win32.TRACKMOUSEEVENT tme = Win32.TRACKMOUSEEVENT.CreateInitialized();
                tme.dwFlags = Win32.TME_CANCEL | Win32.TME_LEAVE | Win32.TME_NONCLIENT;
                tme.hwndTrack = Handle;
                Win32.TrackMouseEvent(ref tme);
            }

            RedrawForm();

            // Capture routes the release to WmLButtonUp even outside the button.
            Win32.SetCapture(m.HWnd);
            m.Result = IntPtr.Zero;
        }

        void UpdateWindowButtons(ref Message m)
        {
            // Updates only when the frame draws buttons itself, through its own title bar or over
            // a disabled ribbon.
            if (HasTitleBar || HasDisabledRibbon)
            {
                UpdateHotButton();
                RedrawIfNecessary();
            }
        }

        void WmMouseMove(ref Message m)
        {
            // The hot button follows the mouse; while a button is pressed the move is consumed
            // without base processing.
            UpdateWindowButtons(ref m);

            // If no button is pressed ...
            if (_pressedButton == FormButtonStyle.None)
            {
                base.WndProc(ref m);
                return;
            }

            m.Result = IntPtr.Zero;
        }

        void WmNCMouseMove(ref Message m)
        {
            UpdateWindowButtons(ref m);

            base.WndProc(ref m);
        }

        void WmLButtonUp(ref Message m)
        {
            // If no button is pressed ...
            if (_pressedButton == FormButtonStyle.None)
            {
                base.WndProc(ref m);
                return;
            }

            // Capture taken in WmNCLButtonDown is released first.
            Win32.ReleaseCapture();

            // Click!
            if (_pressedButton == _hotButton)
            {
                // A click needs the release over the same button that was pressed.
                ClickButton(_pressedButton);
            }

            _pressedButton = FormButtonStyle.None;

            m.Result = IntPtr.Zero;
        }

        void WmNCRButtonUp(ref Message m)
        {
            // Right click on ribbon dialog.
            if (m.WParam.ToInt32() == Win32.HTCAPTION && !HasTitleBar)
            {
                // When the ribbon replaces the title bar, a right click on the caption opens the
                // system menu at the click and sends the chosen command.
                int curX = Win32.GET_X_LPARAM(m.LParam);
                int curY = Win32.GET_Y_LPARAM(m.LParam);
                Point pos = new Point(curX, curY);
                IntPtr hMenu = Win32.GetSystemMenu(m.HWnd, false);
                int command = Win32.TrackPopupMenu(hMenu, Win32.TPM_RETURNCMD, pos.X, pos.Y, 0, m.HWnd, IntPtr.Zero);
                if (command != 0)
                {
                    Win32.SendMessage(m.HWnd, Win32.WM_SYSCOMMAND, new IntPtr(command), IntPtr.Zero);
                }

                m.Result = IntPtr.Zero;
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        void WmGetIcon(ref Message m)
        {
            // Used as a hook to refresh the maximized child's caption after the base answers the
            // icon request.
            base.WndProc(ref m);

            if (_activeMdiChild != null && ChildMaximized)
            {
                string newCaption = _activeMdiChild.Text;
                // The caption is pushed when marked dirty, or on the classic theme when the text
                // differs from the last one; otherwise nothing changes.
                if (DirtyChildCaption)
                {
                    DirtyChildCaption = false;
                }
                else if (!FormUtil.IsClassicTheme || newCaption == _mdiChildCaption)
                {
                    return;
                }

                _mdiChildCaption = newCaption;

                if (_ribbon != null)
                {
                    _ribbon.SetChildFormCaption(newCaption);
                }

                FormTitle.ChildCaption = newCaption;
                RedrawForm();
            }
        }

        void WmSetIcon(ref Message m)
        {
            // Small and big icons both replace _windowIcon, which is resized to the system small
            // or large icon size when it differs; a zero handle clears it.
            if (m.WParam.ToInt32() == Win32.ICON_SMALL)
            {
                IntPtr newIcon = m.LParam;

                FormIcon.Icon = newIcon;

                if (newIcon == IntPtr.Zero)
                {
                    _windowIcon = null;
                }
                else
                {
                    // Icon.FromHandle does not take ownership of the handle, so disposing the
                    // wrapper leaves the caller's icon intact.
                    Icon icon = Icon.FromHandle(newIcon);
                    _windowIcon = icon.ToBitmap();
                    icon.Dispose();

                    if (_windowIcon.Width != SystemInformation.SmallIconSize.Width ||
                        _windowIcon.Height != SystemInformation.SmallIconSize.Height)
                    {
                        _windowIcon = new Bitmap(_windowIcon, SystemInformation.SmallIconSize);
                    }
                }

                if (_ribbon != null)
                {
                    _ribbon.SetWindowIcon(_windowIcon);
                }
            }
            else if (m.WParam.ToInt32() == Win32.ICON_BIG)
            {
                IntPtr newIcon = m.LParam;

                FormIcon.Icon = newIcon;

                if (newIcon == IntPtr.Zero)
                {
                    _windowIcon = null;
                }
                else
                {
                    Icon icon = Icon.FromHandle(newIcon);
                    _windowIcon = icon.ToBitmap();
                    icon.Dispose();

                    if (_windowIcon.Width != Win32.GetSystemMetrics32(Win32.SM_CXICON) ||
                        _windowIcon.Height != Win32.GetSystemMetrics32(Win32.SM_CYICON))
                    {
                        _windowIcon = new Bitmap(_windowIcon, new Size(Win32.GetSystemMetrics32(Win32.SM_CXICON), Win32.GetSystemMetrics32(Win32.SM_CYICON)));
                    }
                }

                if (_ribbon != null)
                {
                    _ribbon.SetWindowIcon(_windowIcon);
                }
            }

            // The message still reaches the base after the frame and ribbon are updated.
            base.WndProc(ref m);
        }

        void WmInitMenuPopup(ref Message m)
        {
            // Move is greyed while maximized and enabled in Normal state before the base shows the
            // menu.
            if (_state == FormWindowState.Maximized)
            {
                Win32.EnableMenuItem(m.WParam, Win32.SC_MOVE, Win32.MF_GRAYED);
            }
            else if (_state == FormWindowState.Normal)
            {
                Win32.EnableMenuItem(m.WParam, Win32.SC_MOVE, Win32.MF_ENABLED);
            }

            base.WndProc(ref m);

            // With a ribbon, a high word of 1 in lParam marks the window menu, which feeds
            // double-click detection.
            if (HasRibbon && _state != FormWindowState.Minimized && Win32.HIWORDU(m.LParam) == 1)
            {
                CheckDoubleClickInSysMenu();
            }
        }

        void WmUninitMenuPopup(ref Message m)
        {
            // Closing the menu is the second event counted by CheckDoubleClickInSysMenu.
            base.WndProc(ref m);

            if (HasRibbon && _state != FormWindowState.Minimized)
            {
                CheckDoubleClickInSysMenu();
            }
        }

        #region IC1ThemeControl Members

        /// <summary>
        /// Applies the specified theme.
        /// </summary>
        /// <param name="newTheme">
        /// The new theme.
        /// </param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void ThemeChanged(object newTheme)
        {
            C1.Win.Themes.Shared.C1ThemeProxy theme = null;
            if (newTheme != null)
            {
                theme = new C1.Win.Themes.Shared.C1ThemeProxy(newTheme);
            }

            // A new RibbonStyle is built unless this form already owns one, which is updated in
            // place.
            RibbonStyle ribbonStyle = _ribbonStyle;
            bool needAdd = false;
            if (ribbonStyle == null || !OwnsRibbonStyle)
            {
                ribbonStyle = new RibbonStyle();
                needAdd = true;
            }

            // A null theme resets the style to the default theme color and lightness.
            if (theme == null)
            {
                ribbonStyle.Refresh(RibbonStyle.DefaultThemeColor, RibbonStyle.DefaultThemeLightness, false);
            }
            else
            {
                CommonTheme.UpdateRibbonStyle(ribbonStyle, theme);
            }

            // A newly built style is installed on the form, ribbon and status bar.
            if (needAdd)
            {
                this.RibbonStyle = ribbonStyle;
                if (_ribbon != null)
                {
                    _ribbon.SetRibbonStyle(ribbonStyle);
                }

                if (_statusBar != null)
                {
                    _statusBar.SetRibbonStyle(ribbonStyle);
                }

                // Marked owned only after the setter has detached the previous style, so
                // DetachRibbonStyle disposes this one later.
                OwnsRibbonStyle = true;
            }
        }

        #endregion

        bool IC1RibbonForm.IsMdiChild
        {
            get
            {
                return IsMdiChild;
            }
        }

        #endregion
    }

}
