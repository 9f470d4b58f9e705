/*
 * Hosts a set of docked, resizable splitter panels and holds the look they share: splitter,
 * header, collapsing handle and tooltip settings. Nearly every style setter follows one path. It
 * normalizes or clamps the value, stores it, pushes it to each panel through SyncStyleProperty,
 * then either lays out the XViewSurface again with UpdateLayout or restyles it with ReapplyTheme.
 * The _initializing flag is raised during construction, ISupportInitialize batches, disposal and
 * preset application, and it suppresses that propagation, layout and painting. Visual styles come
 * from ScPreset or from a theme object given to ThemeChanged. Glyph images are recolored on first
 * use and cached until a color they depend on changes.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using C1.Win.SuperTooltip;
using C1.Win.Themes.Shared;
using C1.Win.SplitContainer.Localization;
using C1.Util.Win;
using ToolTipGradient = C1.Win.SuperTooltip.BackgroundGradient;

namespace C1.Win.SplitContainer
{
    /// <summary>
    /// Represents a container for resizable docked panels.
    /// </summary>
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(C1SplitContainer), "C1SplitContainer.png")]
    [C1Description("C1SplitContainer", "Represents a container for resizable docked panels.")]
    [System.ComponentModel.Designer("C1.Win.Design.C1ControlDesigner, C1.Win.Design.6, Version=6.0.20213.530")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [ComVisible(true)]
    public class C1SplitContainer : C1.Framework.XView, ISupportInitialize, IC1ThemeControl
    {
        #region ** fields

        /// <summary>
        /// The one view element this control hosts. The constructor creates it and assigns it to
        /// Element last, and UpdateLayout, ReapplyTheme, OnEnabledChanged and OnResize act on it,
        /// so the guarded calls that use it must not run before it exists.
        /// </summary>
        private XViewSurface _surface;
        /// <summary>
        /// Panels of this container. Style syncing, the paint check, DPI scaling and disposal all
        /// iterate it, and ShouldSerializePanels reports content only when it holds at least one
        /// entry.
        /// </summary>
        private PanelCollection _panels;
        /// <summary>
        /// _fixedLineColor, _collapsingAreaColor, _splitterColor and _splitterMovingColor start
        /// from ScTheme defaults in the constructor. Their setters turn Color.Empty back into those
        /// defaults, so these four are never empty.
        /// </summary>
        private Color _fixedLineColor;
        private Color _collapsingAreaColor;
        private Color _splitterColor;
        private Color _splitterMovingColor;
        private int _borderWidth;
        private int _headerLineWidth;
        /// <summary>
        /// Ambient VisualStyle lookup created with Custom as its fallback value. ResetVisualStyle,
        /// OnAmbientChangedVisualStyle and OnParentChanged copy its GetValue result into this
        /// control.
        /// </summary>
        private AmbientProperty<VisualStyle> _ambVisualStyle;
        private bool _enlargeCollapsingHandle;
        /// <summary>
        /// True only after ToolTipFont was given a non-null font. While false, the tooltip font
        /// follows the control Font and the ToolTipFont getter reports null.
        /// </summary>
        private bool _tooltipFontSet;
        /// <summary>
        /// While true, setters skip layout, theme reapplication and nested syncing, and OnPaint
        /// draws nothing. It is raised in the constructor, in BeginInit, in Dispose and while a
        /// preset is applied.
        /// </summary>
        private bool _initializing;
        /// <summary>
        /// Images built on demand: each getter creates its image on first use and keeps it until
        /// DiscardCloseButtonImage or DiscardCollapsingImages disposes it and resets the field to
        /// null.
        /// </summary>
        private Image _closeButtonNormal;
        private Image _closeButtonHot;
        private Image _closeButtonPressed;
        private Image _leftCollapsed;
        private Image _leftExpanded;
        private Image _rightCollapsed;
        private Image _rightExpanded;
        private Image _topCollapsed;
        private Image _topExpanded;
        private Image _bottomCollapsed;
        private Image _bottomExpanded;
        /// <summary>
        /// Recolored four-frame strips. The left/right and top/bottom handle images are sliced from
        /// them, and discarding the strips also discards the slices.
        /// </summary>
        private Image _vCollapseSet;
        private Image _hCollapseSet;
        /// <summary>
        /// Tooltip texts start from ScConst defaults in InitToolTip and are never null, because
        /// their setters turn null into an empty string.
        /// </summary>
        private string _closeButtonToolTip;
        private string _collapsedToolTip;
        private string _collapsingToolTip;
        /// <summary>
        /// Key prefix under which ThemeChanged looks for a preset VisualStyle name in a theme.
        /// </summary>
        private const string sRoot = "C1SplitContainer\\";
        /// <summary>
        /// For these four colors, Color.Empty means not set. ShouldSerialize reports them only when
        /// non-empty, Reset puts Empty back, and readers such as the image getters fall back to
        /// another color while they are empty.
        /// </summary>
        private Color _borderColor = Color.Empty;
        private Color _collapsingCueColor = Color.Empty;
        private Color _headerBackColor = Color.Empty;
        private Color _headerForeColor = Color.Empty;
        /// <summary>
        /// Layout and flag defaults. They match the DefaultValue attributes on the matching
        /// properties and the fallbacks that ResetTheme and UpdateTheme use.
        /// </summary>
        private int _splitterWidth = 4;
        private double _splitterMovingOpacity = 0.5;
        private int _fixedLineWidth = 1;
        private int _headerHeight = 21;
        private int _headerTextOffset = 6;
        private bool _boldHeaderFont = true;
        private bool _lineBelowHeader = true;
        private bool _updateNestedContainers = true;
        private bool _useParentVisualStyle = true;
        private bool _useSizingCursor = true;

        #endregion

        #region ** ctor & dtor

        /// <summary>
        /// Initializes a new instance of the <see cref="C1SplitContainer"/> class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public C1SplitContainer()
        {
            // The provider is validated only when CheckKnownSignatures does not recognize the
            // assembly that called this constructor. NoInlining keeps GetCallingAssembly reporting
            // the real caller instead of a method this constructor was inlined into.
            bool validateProvider = !ScUtil.CheckKnownSignatures(Assembly.GetCallingAssembly());
            if (validateProvider)
            { // verify the provider file
                C1.Util.Licensing.ProviderInfo.Validate(typeof(C1SplitContainer), this);
            }

            // control init
            _initializing = true;
            // ContainerControl marks the control as a container. Opaque tells Windows Forms not to
            // paint the background before OnPaint. Selectable false keeps focus off the control
            // itself.
            SetStyle(ControlStyles.ContainerControl, true);
            SetStyle(ControlStyles.Opaque, true);
            SetStyle(ControlStyles.Selectable, false);

            // init. visual style
            _ambVisualStyle = new AmbientProperty<VisualStyle>(this, "VisualStyle", VisualStyle.Custom);

            // default values
            AutoSizeElement = C1.Framework.AutoSizeElement.Both;
            // Base members are assigned directly because this class overrides BorderStyle,
            // Padding, ScrollBars and TabStop with setters that discard every assignment.
            base.BorderStyle = BorderStyle.None;
            base.Padding = Padding.Empty;
            base.ScrollBars = ScrollBars.None;
            base.TabStop = false;
            Text = string.Empty;

            // add panels
            _panels = new PanelCollection(this);

            // init style property
            _collapsingAreaColor = ScTheme.CollapsingArea_DefaultColor;
            _splitterColor = ScTheme.Splitter_DefaultColor;
            _splitterMovingColor = ScTheme.Splitter_DefaultMovingColor;
            _fixedLineColor = ScTheme.FixedLine_DefaultColor;

            // init tooltip
            InitToolTip();

            // the control surface
            _surface = new XViewSurface(this);
            // The surface is created after the panels and the tooltip. Anything reached earlier in
            // the constructor runs while _initializing is true, so the guarded calls that use
            // _surface are skipped.
            Element = _surface;

            // Cleared last. No layout, theme or nested sync pass is run from the constructor
            // itself.
            _initializing = false;
        }

        /// <summary>
        /// Cleans up any resources being used.
        /// </summary>
        /// <param name="disposing">True to release both managed and unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Raised first and not cleared, so paint, layout, theme and sync requests during and
            // after teardown are ignored.
            _initializing = true;

            // clean up managed resources
            if (disposing)
            {
                // Panels are cleared with true and the cached images are disposed only on the
                // managed path; base.Dispose runs in both cases.
                _panels.Clear(true);
                DiscardCollapsingImages();
                DiscardCloseButtonImage();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Opens a designer or serializer batch: setters still store their values but defer layout,
        /// theme reapplication and nested syncing.
        /// </summary>
        void ISupportInitialize.BeginInit()
        {
            _initializing = true;
        }

        void ISupportInitialize.EndInit()
        {
            // EndInit only clears the flag and marks the surface. It does not replay the
            // SyncStyleProperty or UpdateLayout calls that were skipped during the batch.
            _initializing = false;
            _surface.SetDirty(); // cause a refresh on the next paint: needed when being hosted in ComplexPropertyEditor
        }

        #endregion

        #region ** object model 1

        /// <summary>
        /// Gets the <see cref="PanelCollection"/> for this <see cref="C1SplitContainer"/>.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("C1SplitContainer.Panels", "The collection of panels.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PanelCollection Panels
        {
            get
            {
                return _panels;
            }
        }

        /// <summary>
        /// Designer serialization hook: an empty collection reports no Panels content.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected bool ShouldSerializePanels()
        {
            return _panels.Count > 0;
        }

        /// <summary>
        /// Turning this on pushes every style property to each panel via SyncAllStyleProperties,
        /// and turning it off calls UnsyncStyleProperties on each. While initializing, only the
        /// flag changes. SyncStyleProperty checks the same flag before every later per-property
        /// push.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("C1SplitContainer.UpdateNestedContainers", "Indicates whether changes to the style properties affect the nested split containers as well.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue(true)]
        public bool UpdateNestedContainers
        {
            get
            {
                return _updateNestedContainers;
            }
            set
            {
                if (_updateNestedContainers != value)
                {
                    _updateNestedContainers = value;
                    if (!_initializing)
                    {
                        foreach (C1SplitterPanel panel in _panels)
                        {
                            if (value)
                            {
                                panel.SyncAllStyleProperties();
                            }
                            else
                            {
                                panel.UnsyncStyleProperties();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reports false whenever the current property values identify as Custom, even if the
        /// stored flag is true. The setter stores the flag only and applies nothing.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue(true)]
        public bool UseParentVisualStyle
        {
            get
            {
                return _useParentVisualStyle && InnerVisualStyle != VisualStyle.Custom;
            }
            set
            {
                _useParentVisualStyle = value;
            }
        }

        /// <summary>
        /// Gets or sets the visual style for the <see cref="C1SplitContainer"/> control.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("C1SplitContainer.VisualStyle", "Gets or sets the visual style for the C1SplitContainer control.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [RefreshProperties(RefreshProperties.Repaint)]
        public VisualStyle VisualStyle
        {
            get
            {
                return InnerVisualStyle;
            }
            set
            {
                // Custom is never applied as a preset; assigning it only detaches the control from
                // the parent style. Any other value is applied through InnerVisualStyle, and then
                // children are notified of the ambient VisualStyle change.
                if (value != VisualStyle.Custom)
                {
                    InnerVisualStyle = value;
                    AmbientProperty<VisualStyle>.NotifyChildrenOfAmbientChange(this, "VisualStyle");
                }
                // Runs for every assignment, Custom included, so any explicit VisualStyle stops
                // the control from following its parent.
                _useParentVisualStyle = false;
            }
        }

        /// <summary>
        /// Reports the style as non-default when it was set explicitly or when the current values
        /// resolve to Custom; a style taken from the parent reports false.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected bool ShouldSerializeVisualStyle()
        {
            return !UseParentVisualStyle;
        }

        /// <summary>
        /// Copies the ambient style through the VisualStyle setter, which clears
        /// _useParentVisualStyle, and only then sets the flag back to true. Swapping these two
        /// lines would leave the control detached. If the ambient value is Custom, no preset is
        /// applied.
        /// </summary>
        public void ResetVisualStyle()
        {
            VisualStyle = _ambVisualStyle.GetValue();
            _useParentVisualStyle = true;
        }

        /// <summary>
        /// Follows a changed ambient style only while not initializing and while still following
        /// the parent. A Custom ambient value, or a designer that is not ready yet, leaves the
        /// current style unchanged.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected void OnAmbientChangedVisualStyle()
        {
            if (!_initializing && UseParentVisualStyle)
            {
                VisualStyle parentStyle = _ambVisualStyle.GetValue();
                if (parentStyle != VisualStyle.Custom && DesignerInitialized)
                {
                    // Assigns InnerVisualStyle rather than VisualStyle, so _useParentVisualStyle
                    // stays true and no child notification is sent from here.
                    InnerVisualStyle = parentStyle;
                }
            }
        }

        [C1Category("Appearance")]
        [C1Description("C1SplitContainer.UseSizingCursor", "Indicates whether the sizing cursor should appear for splitters instead of the split cursor.")]
        [DefaultValue(true)]
        [Localizable(true)]
        public bool UseSizingCursor
        {
            get
            {
                return _useSizingCursor;
            }
            set
            {
                if (_useSizingCursor != value)
                {
                    // Cursor choice needs no layout pass: the value is synced to the panels and
                    // the theme is reapplied.
                    _useSizingCursor = value;
                    SyncStyleProperty(NestedStyleProperty.UseSizingCursor);
                    ReapplyTheme();
                }
            }
        }

        /// <summary>
        /// Here Color.Empty is the unset value, unlike FixedLineColor, so it is stored as given.
        /// Only a real change triggers SyncStyleProperty and ReapplyTheme. Border color changes
        /// never call UpdateLayout.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("C1SplitContainer.BorderColor", "Specifies the border color of a C1SplitContainer.")]
        [Localizable(true)]
        public Color BorderColor
        {
            get
            {
                return _borderColor;
            }
            set
            {
                if (_borderColor != value)
                {
                    _borderColor = value;
                    SyncStyleProperty(NestedStyleProperty.BorderColor);
                    ReapplyTheme();
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected bool ShouldSerializeBorderColor()
        {
            return !BorderColor.IsEmpty;
        }

        public void ResetBorderColor()
        {
            BorderColor = Color.Empty;
        }

        [C1Category("Appearance")]
        [C1Description("C1SplitContainer.FixedLineColor", "The color of a fixed dividing line.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Localizable(true)]
        public Color FixedLineColor
        {   // no ambient propterty
            get
            {
                return _fixedLineColor;
            }
            set
            {
                // Empty becomes ScTheme.FixedLine_DefaultColor before the comparison, so assigning
                // Empty while already at the default does nothing.
                if (value.IsEmpty)
                {
                    value = ScTheme.FixedLine_DefaultColor;
                }
                if (_fixedLineColor != value)
                {
                    _fixedLineColor = value;
                    // The handle strips are recolored from this color, and it also serves as their
                    // cue color while CollapsingCueColor is empty, so the cached glyphs must be
                    // rebuilt.
                    DiscardCollapsingImages();
                    SyncStyleProperty(NestedStyleProperty.FixedLineColor);
                    ReapplyTheme();
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected bool ShouldSerializeFixedLineColor()
        {
            // Compares with the same default the setter substitutes for Empty, so after Reset or
            // an Empty assignment the value reports as default.
            return FixedLineColor != ScTheme.FixedLine_DefaultColor;
        }

        public void ResetFixedLineColor()
        {
            FixedLineColor = ScTheme.FixedLine_DefaultColor;
        }

        [C1Category("Behavior")]
        [C1Description("C1SplitContainer.CloseButtonToolTip", "Tooltip text for the Close button of a panel.")]
        [Localizable(true)]
        public string CloseButtonToolTip
        {
            get
            {
                return _closeButtonToolTip;
            }
            set
            {
                // null is normalized to an empty string before the comparison, so the stored text
                // is never null. A change is synced to the panels but needs no theme or layout
                // pass.
                if (value == null)
                {
                    value = string.Empty;
                }
                if (_closeButtonToolTip != value)
                {
                    _closeButtonToolTip = value;
                    SyncStyleProperty(NestedStyleProperty.CloseButtonToolTip);
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected bool ShouldSerializeCloseButtonToolTip()
        {
            return CloseButtonToolTip != ScConst.CloseButton_DefaultToolTip;
        }

        public void ResetCloseButtonToolTip()
        {
            CloseButtonToolTip = ScConst.CloseButton_DefaultToolTip;
        }

        /// <summary>
        /// Unlike FixedLineColor and CollapsingCueColor, a change here keeps the cached handle
        /// images, because the image getters never read this color.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("C1SplitContainer.CollapsingAreaColor", "The color of the collapsing area.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Localizable(true)]
        public Color CollapsingAreaColor
        {   // no ambient propterty
            get
            {
                return _collapsingAreaColor;
            }
            set
            {
                if (value.IsEmpty)
                {
                    value = ScTheme.CollapsingArea_DefaultColor;
                }
                if (_collapsingAreaColor != value)
                {
                    _collapsingAreaColor = value;
                    SyncStyleProperty(NestedStyleProperty.CollapsingAreaColor);
                    ReapplyTheme();
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected bool ShouldSerializeCollapsingAreaColor()
        {
            return CollapsingAreaColor != ScTheme.CollapsingArea_DefaultColor;
        }

        public void ResetCollapsingAreaColor()
        {
            CollapsingAreaColor = ScTheme.CollapsingArea_DefaultColor;
        }

        [C1Category("Appearance")]
        [C1Description("C1SplitContainer.CollapsingCueColor", "The color of a small triangle drawing on the collapsing handle.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Localizable(true)]
        public Color CollapsingCueColor
        { // no ambient propterty
            get
            {
                return _collapsingCueColor;
            }
            // Empty is allowed and means the glyphs reuse FixedLineColor for the cue. Any change
            // drops the cached glyph images so they are rebuilt with the new color.
            set
            {
                if (_collapsingCueColor != value)
                {
                    _collapsingCueColor = value;
                    DiscardCollapsingImages();
                    SyncStyleProperty(NestedStyleProperty.CollapsingCueColor);
                    ReapplyTheme();
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected bool ShouldSerializeCollapsingCueColor()
        {
            return !CollapsingCueColor.IsEmpty;
        }

        public void ResetCollapsingCueColor()
        {
            CollapsingCueColor = Color.Empty;
        }

        [C1Category("Appearance")]
        [C1Description("C1SplitContainer.EnlargeCollapsingHandle", "Indicates whether the large image should appear as the collapsing handle.")]
        [DefaultValue(false)]
        [Localizable(true)]
        public bool EnlargeCollapsingHandle
        {
            get
            {
                return _enlargeCollapsingHandle;
            }
            set
            {
                // The flag selects both the large or small template and CollapsingAreaWidth.
                // Images are therefore discarded even during initialization, while layout and
                // nested sync wait until initialization ends. UpdateLayout runs before the sync
                // here.
                if (_enlargeCollapsingHandle != value)
                {
                    _enlargeCollapsingHandle = value;
                    DiscardCollapsingImages();
                    if (!_initializing)
                    {
                        UpdateLayout();
                        SyncStyleProperty(NestedStyleProperty.EnlargeCollapsingHandle);
                    }
                }
            }
        }

        /// <summary>
        /// Width reserved for the collapsing handle: 11 before scaling when enlarged, 7 otherwise,
        /// passed through ScUtil.Scale.
        /// </summary>
        internal int CollapsingAreaWidth
        {
            get
            {
                return ScUtil.Scale(_enlargeCollapsingHandle ? 11 : 7);
            }
        }

        [C1Category("Behavior")]
        [C1Description("C1SplitContainer.CollapsedToolTip", "Tooltip text for the expanding handle of a collapsed panel.")]
        [Localizable(true)]
        public string CollapsedToolTip
        {
            get
            {
                return _collapsedToolTip;
            }
            // Text for the handle of a collapsed panel. It uses the same null-to-empty rule as
            // CloseButtonToolTip and reports as non-default when it differs from
            // ScConst.Collapsed_DefaultToolTip.
            set
            {
                if (value == null)
                {
                    value = string.Empty;
                }
                if (_collapsedToolTip != value)
                {
                    _collapsedToolTip = value;
                    SyncStyleProperty(NestedStyleProperty.CollapsedToolTip);
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected bool ShouldSerializeCollapsedToolTip()
        {
            return CollapsedToolTip != ScConst.Collapsed_DefaultToolTip;
        }

        public void ResetCollapsedToolTip()
        {
            CollapsedToolTip = ScConst.Collapsed_DefaultToolTip;
        }

        [C1Category("Behavior")]
        [C1Description("C1SplitContainer.CollapsingToolTip", "Tooltip text for the collapsing handle of an expanded panel.")]
        [Localizable(true)]
        public string CollapsingToolTip
        {
            get
            {
                return _collapsingToolTip;
            }
            // Text for the handle of an expanded panel. Its default, used by both Reset and
            // ShouldSerialize, is ScConst.Expanded_DefaultToolTip.
            set
            {
                if (value == null)
                {
                    value = string.Empty;
                }
                if (_collapsingToolTip != value)
                {
                    _collapsingToolTip = value;
                    SyncStyleProperty(NestedStyleProperty.CollapsingToolTip);
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected bool ShouldSerializeCollapsingToolTip()
        {
            return CollapsingToolTip != ScConst.Expanded_DefaultToolTip;
        }

        public void ResetCollapsingToolTip()
        {
            CollapsingToolTip = ScConst.Expanded_DefaultToolTip;
        }

        [C1Category("Appearance")]
        [C1Description("C1SplitContainer.HeaderBackColor", "The background color of a C1SplitterPanel header.")]
        [Localizable(true)]
        public Color HeaderBackColor
        { // no ambient propterty
            get
            {
                return _headerBackColor;
            }
            // Empty means unset. A change is only synced to the panels and followed by
            // ReapplyTheme, and the cached images are left alone.
            set
            {
                if (_headerBackColor != value)
                {
                    _headerBackColor = value;
                    SyncStyleProperty(NestedStyleProperty.HeaderBackColor);
                    ReapplyTheme();
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected bool ShouldSerializeHeaderBackColor()
        {
            return !HeaderBackColor.IsEmpty;
        }

        public void ResetHeaderBackColor()
        {
            HeaderBackColor = Color.Empty;
        }

        [C1Category("Appearance")]
        [C1Description("C1SplitContainer.HeaderForeColor", "The foreground color of a C1SplitterPanel header.")]
        [Localizable(true)]
        public Color HeaderForeColor
        { // no ambient propterty
            get
            {
                return _headerForeColor;
            }
            // The normal close-button image is tinted with this color, or with ForeColor while it
            // is empty. Every change therefore drops all three close-button images before the
            // change is synced and the theme reapplied.
            set
            {
                if (_headerForeColor != value)
                {
                    _headerForeColor = value;
                    DiscardCloseButtonImage();
                    SyncStyleProperty(NestedStyleProperty.HeaderForeColor);
                    ReapplyTheme();
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected bool ShouldSerializeHeaderForeColor()
        {
            return !HeaderForeColor.IsEmpty;
        }

        public void ResetHeaderForeColor()
        {
            HeaderForeColor = Color.Empty;
        }

        [C1Category("Appearance")]
        [C1Description("C1SplitContainer.SplitterColor", "The color of a splitter element.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Localizable(true)]
        public Color SplitterColor
        {   // no ambient propterty
            get
            {
                return _splitterColor;
            }
            // Same empty-to-default rule as FixedLineColor, with ScTheme.Splitter_DefaultColor as
            // the default. A change is synced to the panels and followed by ReapplyTheme.
            set
            {
                if (value.IsEmpty)
                {
                    value = ScTheme.Splitter_DefaultColor;
                }
                if (_splitterColor != value)
                {
                    _splitterColor = value;
                    SyncStyleProperty(NestedStyleProperty.SplitterColor);
                    ReapplyTheme();
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected bool ShouldSerializeSplitterColor()
        {
            return SplitterColor != ScTheme.Splitter_DefaultColor;
        }

        public void ResetSplitterColor()
        {
            SplitterColor = ScTheme.Splitter_DefaultColor;
        }

        [C1Category("Appearance")]
        [C1Description("C1SplitContainer.SplitterMovingColor", "The color of a splitter being moved by the user.")]
        [Localizable(true)]
        public Color SplitterMovingColor
        {   // no ambient propterty
            get
            {
                return _splitterMovingColor;
            }
            // Unlike SplitterColor, no ReapplyTheme runs here; the value is only normalized,
            // stored and pushed to the panels.
            set
            {
                if (value.IsEmpty)
                {
                    value = ScTheme.Splitter_DefaultMovingColor;
                }
                if (_splitterMovingColor != value)
                {
                    _splitterMovingColor = value;
                    SyncStyleProperty(NestedStyleProperty.SplitterMovingColor);
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected bool ShouldSerializeSplitterMovingColor()
        {
            return SplitterMovingColor != ScTheme.Splitter_DefaultMovingColor;
        }

        public void ResetSplitterMovingColor()
        {
            SplitterMovingColor = ScTheme.Splitter_DefaultMovingColor;
        }

        [C1Category("Appearance")]
        [C1Description("C1SplitContainer.SplitterMovingOpacity", "The opacity level of a splitter being moved by the user.")]
        [DefaultValue(0.5)]
        [TypeConverter(typeof(OpacityConverter))]
        [Localizable(true)]
        public double SplitterMovingOpacity
        {   // no ambient propterty
            get
            {
                return _splitterMovingOpacity;
            }
            // Clamped into 0..1 before the comparison, so 1.7 is stored as 1.0 and -0.2 as 0.0.
            set
            {
                if (value < 0.0d)
                {
                    value = 0.0d;
                }
                if (value > 1.0d)
                {
                    value = 1.0d;
                }
                if (_splitterMovingOpacity != value)
                {
                    _splitterMovingOpacity = value;
                    SyncStyleProperty(NestedStyleProperty.SplitterMovingOpacity);
                }
            }
        }

        [C1Category("Layout")]
        [C1Description("C1SplitContainer.BorderWidth", "Specifies the border width of the split container.")]
        [DefaultValue(0)]
        [Localizable(true)]
        public int BorderWidth
        {   // no ambient propterty
            get
            {
                return _borderWidth;
            }
            // Clamped to 0..ScConst.MaxBorderWidth. A change lays out the surface again, but
            // unlike the other layout widths it is not passed to SyncStyleProperty.
            set
            {
                if (value < 0)
                {
                    value = 0;
                }
                if (value > ScConst.MaxBorderWidth)
                {
                    value = ScConst.MaxBorderWidth;
                }
                if (_borderWidth != value)
                {
                    _borderWidth = value;
                    if (!_initializing)
                    {
                        UpdateLayout();
                    }
                }
            }
        }

        [C1Category("Appearance")]
        [C1Description("C1SplitContainer.BoldHeaderFont", "Indicates whether the panel headers use a bold font.")]
        [DefaultValue(true)]
        [Localizable(true)]
        public bool BoldHeaderFont
        {   // no ambient propterty
            get
            {
                return _boldHeaderFont;
            }
            // Header font weight is synced to the panels and reapplied as theme, with no layout
            // pass.
            set
            {
                if (_boldHeaderFont != value)
                {
                    _boldHeaderFont = value;
                    SyncStyleProperty(NestedStyleProperty.BoldHeaderFont);
                    ReapplyTheme();
                }
            }
        }

        [C1Category("Appearance")]
        [C1Description("C1SplitContainer.LineBelowHeader", "Indicates whether a horizontal line should appear below panel headers.")]
        [DefaultValue(true)]
        [Localizable(true)]
        public bool LineBelowHeader
        {   // no ambient propterty
            get
            {
                return _lineBelowHeader;
            }
            set
            {
                if (_lineBelowHeader != value)
                {
                    _lineBelowHeader = value;
                    SyncStyleProperty(NestedStyleProperty.LineBelowHeader);
                    ReapplyTheme();
                }
            }
        }

        [C1Category("Layout")]
        [C1Description("C1SplitContainer.HeaderLineWidth", "Specifies the width of a horizontal line that appears below panel headers.")]
        [DefaultValue(0)]
        [Localizable(true)]
        public int HeaderLineWidth
        {   // no ambient propterty
            get
            {
                return _headerLineWidth;
            }
            // Clamped to 0..20, so 25 becomes 20. The value is always synced to the panels, but
            // ReapplyTheme runs only while LineBelowHeader is true. ScaleControl treats 0 as
            // meaning FixedLineWidth when it works out the line below the header.
            set
            {
                if (value < 0)
                {
                    value = 0;
                }
                if (value > 20)
                {
                    value = 20;
                }
                if (_headerLineWidth != value)
                {
                    _headerLineWidth = value;
                    SyncStyleProperty(NestedStyleProperty.HeaderLineWidth);
                    if (_lineBelowHeader)
                    {
                        ReapplyTheme();
                    }
                }
            }
        }

        [C1Category("Layout")]
        [C1Description("C1SplitContainer.SplitterWidth", "Specifies the width of a splitter element.")]
        [DefaultValue(4)]
        [Localizable(true)]
        public int SplitterWidth
        {   // no ambient propterty
            get
            {
                return _splitterWidth;
            }
            // Clamped to 0..ScConst.MaxSplitterWidth. During initialization the width is only
            // stored; afterwards UpdateLayout runs before the panels are synced, the same order
            // used by FixedLineWidth, HeaderHeight and HeaderTextOffset.
            set
            {
                if (value < 0)
                {
                    value = 0;
                }
                if (value > ScConst.MaxSplitterWidth)
                {
                    value = ScConst.MaxSplitterWidth;
                }
                if (_splitterWidth != value)
                {
                    _splitterWidth = value;
                    if (!_initializing)
                    {
                        UpdateLayout();
                        SyncStyleProperty(NestedStyleProperty.SplitterWidth);
                    }
                }
            }
        }

        [C1Category("Layout")]
        [C1Description("C1SplitContainer.FixedLineWidth", "Specifies the width of a fixed dividing line.")]
        [DefaultValue(1)]
        [Localizable(true)]
        public int FixedLineWidth
        {   // no ambient propterty
            get
            {
                return _fixedLineWidth;
            }
            // Clamped to 0..50, so -3 is stored as 0 and 80 as 50.
            set
            {
                if (value < 0)
                {
                    value = 0;
                }
                if (value > 50)
                {
                    value = 50;
                }
                if (_fixedLineWidth != value)
                {
                    _fixedLineWidth = value;
                    if (!_initializing)
                    {
                        UpdateLayout();
                        SyncStyleProperty(NestedStyleProperty.FixedLineWidth);
                    }
                }
            }
        }

        [C1Category("Layout")]
        [C1Description("C1SplitContainer.HeaderHeight", "Specifies the height of the C1SplitterPanel header.")]
        [DefaultValue(21)]
        [Localizable(true)]
        public int HeaderHeight
        {   // no ambient propterty
            get
            {
                return _headerHeight;
            }
            // Clamped to 0..ScConst.MaxHeaderHeight. ScaleControl also writes this field directly,
            // scaling only the part above the header line.
            set
            {
                if (value < 0)
                {
                    value = 0;
                }
                if (value > ScConst.MaxHeaderHeight)
                {
                    value = ScConst.MaxHeaderHeight;
                }
                if (_headerHeight != value)
                {
                    _headerHeight = value;
                    if (!_initializing)
                    {
                        UpdateLayout();
                        SyncStyleProperty(NestedStyleProperty.HeaderHeight);
                    }
                }
            }
        }

        [C1Category("Layout")]
        [C1Description("C1SplitContainer.HeaderTextOffset", "Specifies the offset value (in pixels) of the panel caption text.")]
        [DefaultValue(6)]
        [Localizable(true)]
        public int HeaderTextOffset
        {   // no ambient propterty
            get
            {
                return _headerTextOffset;
            }
            // Clamped with the same upper bound as HeaderHeight, ScConst.MaxHeaderHeight.
            set
            {
                if (value < 0)
                {
                    value = 0;
                }
                if (value > ScConst.MaxHeaderHeight)
                {
                    value = ScConst.MaxHeaderHeight;
                }
                if (_headerTextOffset != value)
                {
                    _headerTextOffset = value;
                    if (!_initializing)
                    {
                        UpdateLayout();
                        SyncStyleProperty(NestedStyleProperty.HeaderTextOffset);
                    }
                }
            }
        }

        /// <summary>
        /// Re-declared to hide it from the property grid and from serialization; both accessors
        /// pass straight to the base. UpdateLayout copies this value onto its Graphics.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public new TextRenderingHint TextRenderingHint
        {
            get
            {
                return base.TextRenderingHint;
            }
            set
            {
                base.TextRenderingHint = value;
            }
        }
        #endregion

        #region ** tooltip init

        /// <summary>
        /// Size a new instance gets when none is specified: 300 by 200 pixels.
        /// </summary>
        protected override Size DefaultSize
        {
            get
            {
                return new Size(300, 200);
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void ShowAboutBox()
        {
            C1.Util.Licensing.ProviderInfo.ShowAboutBox(this);
        }

        /// <summary>
        /// Called from the constructor before the surface exists. It seeds the three tooltip texts,
        /// turns ShowToolTips on, and sets the inherited InnerTooltip to no gradient, a gray border
        /// and the control Font. _tooltipFontSet stays false, so later Font changes keep flowing to
        /// the tooltip.
        /// </summary>
        private void InitToolTip()
        {
            //default text
            _closeButtonToolTip = ScConst.CloseButton_DefaultToolTip;
            _collapsedToolTip = ScConst.Collapsed_DefaultToolTip;
            _collapsingToolTip = ScConst.Expanded_DefaultToolTip;

            // default tooltip: replacement for no tooltip
            ShowToolTips = true;
            C1SuperTooltipBase st = base.InnerTooltip;
            st.BackgroundGradient = C1.Win.SuperTooltip.BackgroundGradient.None;
            st.BorderColor = Color.Gray;
            st.Font = Font;
        }
        #endregion

        #region ** tooltip styles

        [C1Category("Appearance")]
        [C1Description("C1SplitContainer.ToolTipGradient", "Specifies a background gradient for the tooltips.")]
        [DefaultValue(typeof(ToolTipGradient), "None")]
        [RefreshProperties(RefreshProperties.Repaint)]
        public new ToolTipGradient ToolTipGradient
        {
            // Held on InnerTooltip rather than in a field; the setter compares against the
            // tooltip's current gradient before writing it.
            get
            {
                return InnerTooltip.BackgroundGradient;
            }
            set
            {
                if (ToolTipGradient != value)
                {
                    InnerTooltip.BackgroundGradient = value;
                    SyncStyleProperty(NestedStyleProperty.ToolTipGradient);
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Color ToolTipBackColor
        {
            get
            {
                return InnerTooltip.BackColor;
            }
            set
            {
                // Any color with alpha below 255 becomes SystemColors.Info, so the tooltip
                // background is always opaque. Color.Empty, whose alpha is 0, also ends up as
                // SystemColors.Info.
                if (value.A < 255)
                {
                    value = SystemColors.Info;
                }
                if (ToolTipBackColor != value)
                {
                    InnerTooltip.BackColor = value;
                    SyncStyleProperty(NestedStyleProperty.ToolTipBackColor);
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Color ToolTipForeColor
        {
            get
            {
                return InnerTooltip.ForeColor;
            }
            set
            {
                // No normalization here: the fore color is passed to InnerTooltip as given when it
                // differs.
                if (ToolTipForeColor != value)
                {
                    InnerTooltip.ForeColor = value;
                    SyncStyleProperty(NestedStyleProperty.ToolTipForeColor);
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Font ToolTipFont
        {
            get
            {
                // null means follow Font: the getter answers null until a font was set explicitly.
                return _tooltipFontSet ? InnerTooltip.Font : null;
            }
            set
            {
                // The comparison uses the getter, so assigning null while no font is set does
                // nothing, and assigning the font object already set does nothing. A non-null
                // value marks the font as explicit; null copies the control Font back in and
                // clears the mark.
                if (ToolTipFont != value)
                {
                    if (value != null)
                    {
                        InnerTooltip.Font = value;
                        _tooltipFontSet = true;
                    }
                    else
                    {
                        InnerTooltip.Font = Font;
                        _tooltipFontSet = false;
                    }
                    SyncStyleProperty(NestedStyleProperty.ToolTipFont);
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new bool ToolTipBorder
        {
            // This and the following tooltip flags share one pattern: read from InnerTooltip,
            // write only on change, then sync the panels. None of them triggers layout or
            // ReapplyTheme.
            get
            {
                return InnerTooltip.Border;
            }
            set
            {
                if (ToolTipBorder != value)
                {
                    InnerTooltip.Border = value;
                    SyncStyleProperty(NestedStyleProperty.ToolTipBorder);
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Color ToolTipBorderColor
        {
            get
            {
                return InnerTooltip.BorderColor;
            }
            set
            {
                if (ToolTipBorderColor != value)
                {
                    InnerTooltip.BorderColor = value;
                    SyncStyleProperty(NestedStyleProperty.ToolTipBorderColor);
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new bool ToolTipShadow
        {
            get
            {
                return InnerTooltip.Shadow;
            }
            set
            {
                if (ToolTipShadow != value)
                {
                    InnerTooltip.Shadow = value;
                    SyncStyleProperty(NestedStyleProperty.ToolTipShadow);
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new bool ToolTipRoundedCorners
        {
            get
            {
                return InnerTooltip.RoundedCorners;
            }
            set
            {
                if (ToolTipRoundedCorners != value)
                {
                    InnerTooltip.RoundedCorners = value;
                    SyncStyleProperty(NestedStyleProperty.ToolTipRoundedCorners);
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new bool ToolTipUseFading
        {
            get
            {
                return InnerTooltip.UseFading;
            }
            set
            {
                if (ToolTipUseFading != value)
                {
                    InnerTooltip.UseFading = value;
                    SyncStyleProperty(NestedStyleProperty.ToolTipUseFading);
                }
            }
        }

        #endregion

        #region ** hiding properties and events

        // properties

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new ControlCollection Controls
        {
            // Hidden from the designer and from serialization; returns the base collection
            // unchanged.
            get
            {
                return base.Controls;
            }
        }

        /// <summary>
        /// AllowDrop, BackgroundImage, BackgroundImageLayout, BorderStyle, Padding, ScrollBars,
        /// ScrollPosition and ScrollTrack keep their base getters but have empty setters, so
        /// assignments are dropped. The constructor sets the base values it needs directly.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool AllowDrop
        {
            get
            {
                return base.AllowDrop;
            }
            set
            {
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Image BackgroundImage
        {
            get
            {
                return base.BackgroundImage;
            }
            set
            {
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override ImageLayout BackgroundImageLayout
        {
            get
            {
                return base.BackgroundImageLayout;
            }
            set
            {
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override BorderStyle BorderStyle
        {
            get
            {
                return base.BorderStyle;
            }
            set
            {
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Localizable(false)]
        public new Padding Padding
        {
            get
            {
                return base.Padding;
            }
            set
            {
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DefaultValue(false)]
        public new bool TabStop
        { // to remove the focus outline on the invisible object
            get
            {
                return false;
            }
            set
            {
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override ScrollBars ScrollBars
        {
            get
            {
                return base.ScrollBars;
            }
            set
            {
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override Point ScrollPosition
        {
            get
            {
                return base.ScrollPosition;
            }
            set
            {
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override Size ScrollSize
        {
            get
            {
                return base.ScrollSize;
            }
            set
            {
                // The only scroll setter that forwards, and only after the window handle exists;
                // earlier assignments are dropped.
                if (IsHandleCreated)
                {
                    base.ScrollSize = value;
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool ScrollTrack
        {
            get
            {
                return base.ScrollTrack;
            }
            set
            {
            }
        }

        // events

        /// <exclude/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event EventHandler TabStopChanged;

        /// <exclude/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event EventHandler PaddingChanged;

        /// <exclude/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event EventHandler BackgroundImageChanged;

        /// <exclude/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event EventHandler BackgroundImageLayoutChanged;

        /// <exclude/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event ControlEventHandler ControlAdded;

        /// <exclude/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event ControlEventHandler ControlRemoved;

        #endregion

        #region ** event handling

        protected override void OnBackColorChanged(EventArgs e)
        {
            if (BackColor.A < 255)
            { // a translucent back color needs the background painted
                SetStyle(ControlStyles.Opaque, false);
            }
            // Base runs before the panels are synced and the theme is reapplied, so both see the
            // new BackColor.
            base.OnBackColorChanged(e);
            SyncStyleProperty(NestedStyleProperty.BackColor);
            ReapplyTheme();
        }

        protected override void OnForeColorChanged(EventArgs e)
        {
            base.OnForeColorChanged(e);
            // The normal close-button glyph falls back to ForeColor while HeaderForeColor is
            // empty, so the cached close images are dropped.
            DiscardCloseButtonImage();
            SyncStyleProperty(NestedStyleProperty.ForeColor);
            ReapplyTheme();
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            // The surface's Enabled is updated before base.OnEnabledChanged raises EnabledChanged,
            // so handlers find both in the same state.
            _surface.Enabled = Enabled;
            base.OnEnabledChanged(e);
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (Visible)
            {
                _surface.SetDirty(); // to invalidate hosting XViewElement before OnPaint
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Nothing is painted while initializing, not even the base painting.
            if (!_initializing)
            {
                base.OnPaint(e);

                // seal the possible flickering at removing a panel
                foreach (C1SplitterPanel panel in _panels)
                {
                    // A visible panel with a translucent BackColor, or with a tiled background
                    // image whose flags report alpha, makes the method return before validation,
                    // so the area stays open to further painting.
                    if (panel.Visible)
                    {
                        if (panel.BackColor.A < 255)
                        {
                            return; // no validation
                        }
                        Image img = panel.BackgroundImage;
                        if (img != null && (img.Flags & (int)ImageFlags.HasAlpha) != 0 && panel.BackgroundImageLayout == ImageLayout.Tile)
                        {
                            return; // no validation
                        }
                    }
                }
                // After base painting, passing IntPtr.Zero as the rectangle marks the whole client
                // area as validated, as with the Win32 call of that name, so no further paint
                // request remains pending for it.
                Win32.ValidateRect(Handle, IntPtr.Zero); 
            }
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            // The tooltip takes the new Font only while no explicit ToolTipFont was set.
            if (!_tooltipFontSet)
            { // for tooltip
                InnerTooltip.Font = Font;
            }
            SyncStyleProperty(NestedStyleProperty.Font);
            ReapplyTheme();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            int cw = base.Width;
            int ch = base.Height;
            // A resize to zero width or height is ignored entirely, so the surface keeps its last
            // size and no layout runs.
            if (cw > 0 && ch > 0)
            {
                // _surface.Parent receives the full control size; UpdateLayout then sizes the
                // surface itself to ClientSize.
                _surface.Parent.SetSize(cw, ch);
                if (!_initializing)
                {
                    UpdateLayout();
                }
            }
        }

        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
            // f is the mean of the two factors, so (2.0, 1.0) gives 1.5. Anything within 0.0001 of
            // 1 counts as no scaling and skips the whole block.
            float f = ((factor.Width + factor.Height) / 2.0f);
            if (f < (1f - 0.0001f) || f > (1f + 0.0001f))
            {
                foreach (C1SplitterPanel panel in _panels)
                {
                    // Panel sizes and minimum sizes are scaled by the same f, so a WidthInt of 200
                    // becomes a Width of 300 when f is 1.5.
                    panel.Width = ScUtil.Scale(panel.WidthInt, f);
                    panel.Height = ScUtil.Scale(panel.HeightInt, f);
                    panel.MinWidth = ScUtil.Scale(panel.MinWidth, f);
                    panel.MinHeight = ScUtil.Scale(panel.MinHeight, f);
                }

                // The fields are written directly rather than through the setters, so no clamping,
                // syncing or per-property layout happens; a single UpdateLayout follows at the
                // end.
                _borderWidth = ScUtil.Scale(_borderWidth, f);
                _splitterWidth = ScUtil.Scale(_splitterWidth, f);

                // The header line keeps its width while the rest of the header scales. With
                // HeaderHeight 21, LineBelowHeader true and HeaderLineWidth 0, w is FixedLineWidth
                // 1: 21 - 1 = 20, scaled by 1.5 to 30, then 30 + 1 gives 31.
                int w = HeaderLineWidth;
                if (w == 0)
                {
                    w = _fixedLineWidth;
                }
                int cy = _headerHeight;
                if (_lineBelowHeader)
                {
                    cy -= w;
                }
                cy = ScUtil.Scale(cy, f);
                if (_lineBelowHeader)
                {
                    cy += w;
                }
                _headerHeight = cy;

                if (!_initializing)
                {
                    UpdateLayout();
                }
            }
        }

        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);
            // A RightToLeft change lays out the surface again outside initialization; no theme or
            // sync pass is run for it.
            if (!_initializing)
            {
                UpdateLayout();
            }
        }

        protected override void OnParentChanged(EventArgs e)
        {
            // On re-parenting the ambient style is read again, under the same conditions as
            // OnAmbientChangedVisualStyle: not initializing, following the parent, ambient value
            // not Custom, and designer ready.
            base.OnParentChanged(e);
            if (!_initializing && UseParentVisualStyle)
            {
                VisualStyle parentStyle = _ambVisualStyle.GetValue();
                if (parentStyle != VisualStyle.Custom && DesignerInitialized)
                {
                    InnerVisualStyle = parentStyle;
                }
            }
        }
        #endregion

        #region ** Images of the C1SplitContainer
        /// <summary>
        /// Tinted on first use from ScTheme.CloseButton with Silver and the header fore color,
        /// falling back to ForeColor while HeaderForeColor is empty. It stays cached until
        /// DiscardCloseButtonImage.
        /// </summary>
        internal Image CloseButtonNormal
        {
            get
            {
                if (_closeButtonNormal == null)
                {
                    Color c = HeaderForeColor;
                    if (c.IsEmpty)
                    {
                        c = ForeColor;
                    }
                    _closeButtonNormal = ScUtil.Replace2Colors(ScTheme.CloseButton, Color.Silver, c);
                }
                return _closeButtonNormal;
            }
        }
        /// <summary>
        /// The Hot and Pressed images use fixed color pairs, Pink with Crimson and Salmon with
        /// White, and read no property. DiscardCloseButtonImage still drops them together with the
        /// normal image.
        /// </summary>
        internal Image CloseButtonHot
        {
            get
            {
                if (_closeButtonHot == null)
                {
                    _closeButtonHot = ScUtil.Replace2Colors(ScTheme.CloseButton, Color.Pink, Color.Crimson);
                }
                return _closeButtonHot;
            }
        }
        internal Image CloseButtonPressed
        {
            get
            {
                if (_closeButtonPressed == null)
                {
                    _closeButtonPressed = ScUtil.Replace2Colors(ScTheme.CloseButton, Color.Salmon, Color.White);
                }
                return _closeButtonPressed;
            }
        }
        /// <summary>
        /// Disposes each cached close image and nulls its field, so the next getter call rebuilds
        /// it; images never built are skipped.
        /// </summary>
        private void DiscardCloseButtonImage()
        {
            if (_closeButtonNormal != null)
            {
                _closeButtonNormal.Dispose();
                _closeButtonNormal = null;
            }
            if (_closeButtonHot != null)
            {
                _closeButtonHot.Dispose();
                _closeButtonHot = null;
            }
            if (_closeButtonPressed != null)
            {
                _closeButtonPressed.Dispose();
                _closeButtonPressed = null;
            }
        }

        /// <summary>
        /// Built from the large or small vertical template, chosen by EnlargeCollapsingHandle. It
        /// passes FixedLineColor and the cue color (CollapsingCueColor, or FixedLineColor again
        /// while that is empty) to Replace2Colors.
        /// </summary>
        private Image VCollapseSet
        {
            get
            {
                if (_vCollapseSet == null)
                {
                    Color c = CollapsingCueColor;
                    if (c.IsEmpty)
                    {
                        c = FixedLineColor;
                    }
                    _vCollapseSet = ScUtil.Replace2Colors(_enlargeCollapsingHandle ? ScTheme.VCollapseLarge : ScTheme.VCollapseSmall, FixedLineColor, c);
                }
                return _vCollapseSet;
            }
        }
        /// <summary>
        /// Horizontal counterpart of VCollapseSet, with the same template choice and colors; the
        /// top and bottom images are sliced from it.
        /// </summary>
        private Image HCollapseSet
        {
            get
            {
                if (_hCollapseSet == null)
                {
                    Color c = CollapsingCueColor;
                    if (c.IsEmpty)
                    {
                        c = FixedLineColor;
                    }
                    _hCollapseSet = ScUtil.Replace2Colors(_enlargeCollapsingHandle ? ScTheme.HCollapseLarge : ScTheme.HCollapseSmall, FixedLineColor, c);
                }
                return _hCollapseSet;
            }
        }

        /// <summary>
        /// Slices are taken by index from four frames. In the vertical strip, 0 is LeftCollapsed, 1
        /// LeftExpanded, 2 RightExpanded and 3 RightCollapsed. The horizontal strip uses the same
        /// order for Top and Bottom.
        /// </summary>
        internal Image LeftCollapsed
        {
            get
            {
                if (_leftCollapsed == null)
                {
                    _leftCollapsed = ScUtil.ExtractImageH(VCollapseSet, 0, 4);
                }
                return _leftCollapsed;
            }
        }
        internal Image LeftExpanded
        {
            get
            {
                if (_leftExpanded == null)
                {
                    _leftExpanded = ScUtil.ExtractImageH(VCollapseSet, 1, 4);
                }
                return _leftExpanded;
            }
        }
        internal Image RightCollapsed
        {
            get
            {
                if (_rightCollapsed == null)
                {
                    _rightCollapsed = ScUtil.ExtractImageH(VCollapseSet, 3, 4);
                }
                return _rightCollapsed;
            }
        }
        internal Image RightExpanded
        {
            get
            {
                if (_rightExpanded == null)
                {
                    _rightExpanded = ScUtil.ExtractImageH(VCollapseSet, 2, 4);
                }
                return _rightExpanded;
            }
        }
        internal Image TopCollapsed
        {
            get
            {
                if (_topCollapsed == null)
                {
                    _topCollapsed = ScUtil.ExtractImageV(HCollapseSet, 0, 4);
                }
                return _topCollapsed;
            }
        }
        internal Image TopExpanded
        {
            get
            {
                if (_topExpanded == null)
                {
                    _topExpanded = ScUtil.ExtractImageV(HCollapseSet, 1, 4);
                }
                return _topExpanded;
            }
        }
        internal Image BottomCollapsed
        {
            get
            {
                if (_bottomCollapsed == null)
                {
                    _bottomCollapsed = ScUtil.ExtractImageV(HCollapseSet, 3, 4);
                }
                return _bottomCollapsed;
            }
        }
        internal Image BottomExpanded
        {
            get
            {
                if (_bottomExpanded == null)
                {
                    _bottomExpanded = ScUtil.ExtractImageV(HCollapseSet, 2, 4);
                }
                return _bottomExpanded;
            }
        }

        /// <summary>
        /// Strips and all eight slices are dropped together, so no slice from an older strip
        /// survives a change of color or handle size.
        /// </summary>
        private void DiscardCollapsingImages()
        {
            if (_vCollapseSet != null)
            {
                _vCollapseSet.Dispose();
                _vCollapseSet = null;
            }
            if (_hCollapseSet != null)
            {
                _hCollapseSet.Dispose();
                _hCollapseSet = null;
            }
            if (_leftCollapsed != null)
            {
                _leftCollapsed.Dispose();
                _leftCollapsed = null;
            }
            if (_leftExpanded != null)
            {
                _leftExpanded.Dispose();
                _leftExpanded = null;
            }
            if (_rightCollapsed != null)
            {
                _rightCollapsed.Dispose();
                _rightCollapsed = null;
            }
            if (_rightExpanded != null)
            {
                _rightExpanded.Dispose();
                _rightExpanded = null;
            }
            if (_topCollapsed != null)
            {
                _topCollapsed.Dispose();
                _topCollapsed = null;
            }
            if (_topExpanded != null)
            {
                _topExpanded.Dispose();
                _topExpanded = null;
            }
            if (_bottomCollapsed != null)
            {
                _bottomCollapsed.Dispose();
                _bottomCollapsed = null;
            }
            if (_bottomExpanded != null)
            {
                _bottomExpanded.Dispose();
                _bottomExpanded = null;
            }
        }
        #endregion

        #region ** internal members

        /// <summary>
        /// Read-only view of _initializing for callers inside the assembly.
        /// </summary>
        internal bool Initializing
        {
            get
            {
                return _initializing;
            }
        }
        /// <summary>
        /// Internal access to the protected DesignMode property.
        /// </summary>
        internal bool InDesignMode
        {
            get
            {
                return this.DesignMode;
            }
        }
        internal XViewSurface Surface
        {
            get
            {
                return _surface;
            }
        }

        /// <summary>
        /// True only for RightToLeft.Yes; every other value the RightToLeft getter returns gives
        /// false.
        /// </summary>
        internal bool Rtl
        {
            get
            {
                return this.RightToLeft == RightToLeft.Yes;
            }
        }

        /// <summary>
        /// Marks the surface dirty, sizes it to ClientSize and runs its layout on a temporary
        /// Graphics set to the control's SmoothingMode and TextRenderingHint. The using block
        /// disposes that Graphics. Unlike ReapplyTheme it does not check _initializing, so every
        /// caller in this class guards it.
        /// </summary>
        internal void UpdateLayout()
        {
            _surface.SetDirty();
            _surface.Size = ClientSize;
            using (Graphics g = CreateGraphics())
            {
                g.SmoothingMode = SmoothingMode;
                g.TextRenderingHint = TextRenderingHint;
                _surface.Layout(g);
            }
        }
        /// <summary>
        /// Restyles the surface through ApplyTheme unless a batch is open, so setters can call it
        /// without checking the flag themselves.
        /// </summary>
        internal void ReapplyTheme()
        {
            if (!_initializing)
            {
                _surface.ApplyTheme();
            }
        }
        /// <summary>
        /// Determines whether the Designer has initialized completely.
        /// </summary>
        private bool DesignerInitialized
        {
            // Returns false only in design mode when the designer host supplies a designer that
            // implements ISplitContainerDesigner and has not finished initializing. At run time,
            // without a host, or with any other designer, it returns true.
            get
            {
                ISite site = this.Site; // for design mode
                if (site != null && site.DesignMode)
                {
                    IDesignerHost designHost = (IDesignerHost)site.GetService(typeof(IDesignerHost));
                    if (designHost != null)
                    {
                        ISplitContainerDesigner designer = designHost.GetDesigner(this) as ISplitContainerDesigner;
                        if (designer != null && !designer.Initialized)
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
        }
        internal VisualStyle InnerVisualStyle
        {
            get
            {
                // Not stored: ScPreset.IdentifyCurrentStyle derives the style from the control's
                // current state on every read.
                return ScPreset.IdentifyCurrentStyle(this);
            }
            set
            {
                // Custom, the style already identified, and a disposed control are ignored. The
                // flag is saved and raised so the setters run by ApplyVisualStyle skip their own
                // sync and theme work. If no batch was open before, the flag is cleared and one
                // SyncStyleProperty plus one ReapplyTheme cover the whole preset. Otherwise the
                // flag stays raised.
                if (value != VisualStyle.Custom && value != InnerVisualStyle && !this.IsDisposed)
                {
                    bool initializing = _initializing;
                    _initializing = true;
                    ScPreset.ApplyVisualStyle(this, value);
                    if (!initializing)
                    {
                        _initializing = false;
                        SyncStyleProperty(NestedStyleProperty.InnerVisualStyle);
                        ReapplyTheme();
                    }
                }
            }
        }

        /// <summary>
        /// Sends one property change, identified by its NestedStyleProperty value, to every panel.
        /// Nothing is sent during initialization or while UpdateNestedContainers is off.
        /// </summary>
        internal void SyncStyleProperty(NestedStyleProperty nsp)
        {
            if (!_initializing && _updateNestedContainers)
            {
                foreach (C1SplitterPanel panel in _panels)
                {
                    panel.SyncStyleProperty(nsp);
                }
            }
        }

        /// <summary>
        /// SplitterMoving passes SplitterCancelEventArgs to its handlers, while SplitterMoved
        /// passes SplitterEventArgs.
        /// </summary>
        [C1Description("C1SplitContainer.SplitterMoving", "Occurs when the splitter control is in the process of moving.")]
        public event SplitterCancelEventHandler SplitterMoving;
        [C1Description("C1SplitContainer.SplitterMoved", "Occurs when the splitter control is moved.")]
        public event SplitterEventHandler SplitterMoved;

        /// <summary>
        /// protected internal so other classes of the assembly can raise the events. Each raiser
        /// checks for subscribers first and passes this control as the sender.
        /// </summary>
        protected internal virtual void OnSplitterMoving(SplitterCancelEventArgs e)
        {
            if (SplitterMoving != null)
            {
                SplitterMoving(this, e);
            }
        }

        protected internal virtual void OnSplitterMoved(SplitterEventArgs e)
        {
            if (SplitterMoved != null)
            {
                SplitterMoved(this, e);
            }
        }
        #endregion

        #region ** theme
        /// <exclude/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ThemeChanged(object newTheme)
        {
            // A null theme resets to Office2010Blue and returns before BeginUpdate, so BeginUpdate
            // and EndUpdate are paired only on the other path.
            if (newTheme == null)
            { // default(reset)
                ResetTheme(VisualStyle.Office2010Blue);
                return;
            }
            BeginUpdate();
            C1ThemeProxy proxy = new C1ThemeProxy(newTheme);
            // A theme that names a preset under the sRoot VisualStyle key resets everything and
            // applies that preset. When the key is absent, Custom comes back and UpdateTheme reads
            // the individual entries.
            VisualStyle vstyle = proxy.GetEnum<VisualStyle>(sRoot + "VisualStyle", VisualStyle.Custom);
            if (vstyle != VisualStyle.Custom)
            {
                ResetTheme(vstyle);
            }
            else
            {
                UpdateTheme(proxy);
            }
            EndUpdate();
        }

        /// <summary>
        /// Restores every themed property to its default, then applies vs last, so values set by
        /// the preset win over these defaults. ToolTipFont null makes the tooltip follow Font
        /// again. Assigning VisualStyle also clears _useParentVisualStyle.
        /// </summary>
        private void ResetTheme(VisualStyle vs)
        {
            ResetFont();
            ResetSplitterMovingColor();
            SplitterMovingOpacity = 0.5;
            SplitterWidth = 4;
            UseSizingCursor = true;
            EnlargeCollapsingHandle = false;
            HeaderHeight = 21;
            BoldHeaderFont = true;
            HeaderTextOffset = 6;
            LineBelowHeader = true;
            HeaderLineWidth = 0;
            FixedLineWidth = 1;
            ResetBorderColor();
            ToolTipBackColor = SystemColors.Info;
            ToolTipForeColor = SystemColors.InfoText; // necessary due to an issue not being able to reset the color
            ToolTipFont = null; // reset to the value of the container's Font property
            ToolTipBorder = true;
            ToolTipBorderColor = Color.Gray;
            ToolTipShadow = true;
            ToolTipRoundedCorners = false;
            ToolTipUseFading = true;
            VisualStyle = vs;
        }

        /// <summary>
        /// Reads each entry from the theme. Where a style color key yields Empty, the matching
        /// Reset method restores the default instead of keeping a value from an earlier theme, and
        /// number and flag entries fall back to the property defaults. Every assignment goes
        /// through its public setter, so each one syncs the panels and relays out or reapplies the
        /// theme on its own.
        /// </summary>
        private void UpdateTheme(C1ThemeProxy themeProxy)
        {
            string rootCommon = "C1SplitContainer\\Common\\",
            rootSplitter = "C1SplitContainer\\Splitter\\",
            rootCollapsingArea = "C1SplitContainer\\CollapsingArea\\",
            rootPanelHeader = "C1SplitContainer\\PanelHeader\\",
            rootTooltip = "C1SplitContainer\\Tooltip\\",
            rootMisc = "C1SplitContainer\\Miscellaneous\\";

            // Common styles
            InnerVisualStyle = VisualStyle.System; // to prevent redundant theme element application

            // BackColor and ForeColor are assigned only when the theme supplies them; otherwise
            // the current control colors stay, unlike the style colors below, which are reset.
            Color c = themeProxy.GetColor(rootCommon + "BackColor", Color.Empty);
            if (!c.IsEmpty)
            {
                BackColor = c;
            }
            c = themeProxy.GetColor(rootCommon + "ForeColor", Color.Empty);
            if (!c.IsEmpty)
            {
                ForeColor = c;
            }
            // A missing font key resets Font. When that changes the font, OnFontChanged passes it
            // on to the tooltip while no explicit ToolTipFont is set.
            string fontName = rootCommon + "Font";
            if (themeProxy.HasValue(fontName))
            {
                Font = themeProxy.GetFont(fontName);
            }
            else
            {
                ResetFont();
            }

            // Splitter styles
            c = themeProxy.GetColor(rootSplitter + "SplitterColor", Color.Empty);
            if (!c.IsEmpty)
            {
                SplitterColor = c;
            }
            else
            {
                ResetSplitterColor();
            }
            c = themeProxy.GetColor(rootSplitter + "SplitterMovingColor", Color.Empty);
            if (!c.IsEmpty)
            {
                SplitterMovingColor = c;
            }
            else
            {
                ResetSplitterMovingColor();
            }
            // Theme numbers still pass through the setters' clamps, so a SplitterMovingOpacity of
            // 2 in a theme is stored as 1.0.
            SplitterMovingOpacity = themeProxy.GetDouble(rootSplitter + "SplitterMovingOpacity", 0.5);
            SplitterWidth = themeProxy.GetInt(rootSplitter + "SplitterWidth", 4);
            UseSizingCursor = themeProxy.GetBool(rootSplitter + "UseSizingCursor", true);

            // CollapsingArea styles
            c = themeProxy.GetColor(rootCollapsingArea + "CollapsingAreaColor", Color.Empty);
            if (!c.IsEmpty)
            {
                CollapsingAreaColor = c;
            }
            else
            {
                ResetCollapsingAreaColor();
            }
            c = themeProxy.GetColor(rootCollapsingArea + "CollapsingCueColor", Color.Empty);
            if (!c.IsEmpty)
            {
                CollapsingCueColor = c;
            }
            else
            {
                ResetCollapsingCueColor();
            }
            EnlargeCollapsingHandle = themeProxy.GetBool(rootCollapsingArea + "EnlargeCollapsingHandle", false);

            // PanelHeader styles
            HeaderHeight = themeProxy.GetInt(rootPanelHeader + "HeaderHeight", 21);
            BoldHeaderFont = themeProxy.GetBool(rootPanelHeader + "BoldHeaderFont", true);
            HeaderTextOffset = themeProxy.GetInt(rootPanelHeader + "HeaderTextOffset", 6);
            c = themeProxy.GetColor(rootPanelHeader + "HeaderBackColor", Color.Empty);
            if (!c.IsEmpty)
            {
                HeaderBackColor = c;
            }
            else
            {
                ResetHeaderBackColor();
            }
            c = themeProxy.GetColor(rootPanelHeader + "HeaderForeColor", Color.Empty);
            if (!c.IsEmpty)
            {
                HeaderForeColor = c;
            }
            else
            {
                ResetHeaderForeColor();
            }
            LineBelowHeader = themeProxy.GetBool(rootPanelHeader + "LineBelowHeader", true);
            HeaderLineWidth = themeProxy.GetInt(rootPanelHeader + "HeaderLineWidth", 0);

            // tooltip
            ToolTipGradient = themeProxy.GetEnum<ToolTipGradient>(rootTooltip + "Gradient", ToolTipGradient.None);
            // Only a solid theme brush supplies a tooltip background. Any other brush type, or no
            // brush, makes the as-cast yield null, and SystemColors.Info is used.
            ThemeSolidBrush br = ThemeBrushHelper.CreateThemeBrush(themeProxy, rootTooltip + "Background") as ThemeSolidBrush;
            ToolTipBackColor = br != null ? br.Color : SystemColors.Info;
            c = themeProxy.GetColor(rootTooltip + "TextColor", Color.Empty);
            ToolTipForeColor = !c.IsEmpty ? c : SystemColors.InfoText;
            fontName = rootTooltip + "Font";
            if (themeProxy.HasValue(fontName))
            {
                ToolTipFont = themeProxy.GetFont(fontName);
            }
            else
            {
                // null links the tooltip font back to the control Font and clears the
                // explicit-font mark.
                ToolTipFont = null;
            }
            ToolTipBorder = themeProxy.GetBool(rootTooltip + "HasBorder", true);
            c = themeProxy.GetColor(rootTooltip + "BorderColor", Color.Empty);
            ToolTipBorderColor = !c.IsEmpty ? c : Color.Gray;
            ToolTipShadow = themeProxy.GetBool(rootTooltip + "HasShadow", true);
            ToolTipRoundedCorners = themeProxy.GetBool(rootTooltip + "RoundedCorners", true);
            ToolTipUseFading = themeProxy.GetBool(rootTooltip + "UseFading", true);

            // Miscellaneous styles
            c = themeProxy.GetColor(rootMisc + "FixedLineColor", Color.Empty);
            if (!c.IsEmpty)
            {
                FixedLineColor = c;
            }
            else
            {
                ResetFixedLineColor();
            }
            FixedLineWidth = themeProxy.GetInt(rootMisc + "FixedLineWidth", 1);
            c = themeProxy.GetColor(rootMisc + "BorderColor", Color.Empty);
            if (!c.IsEmpty)
            {
                BorderColor = c;
            }
            else
            {
                ResetBorderColor();
            }
        }
        #endregion
    }
}
