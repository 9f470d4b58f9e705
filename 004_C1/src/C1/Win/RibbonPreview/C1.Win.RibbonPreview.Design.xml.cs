/*
 * Exposes the parts of a ribbon preview control that a designer edits: its toolbar items and the
 * text of its Zoom dialog. ToolBarElements wraps each toolbar item of a C1RibbonPreview in a
 * preview element when it is built. It offers most of those elements as read-only properties,
 * which the designer expands and serializes by their contents. ZoomDialogStrings keeps twelve
 * dialog strings that start from the localized defaults in Strings.ZoomDialog, and its
 * ShouldSerialize methods let only edited text be saved.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using C1.Win.RibbonPreview.Localization;


//C1XmlDesignerRibbonPreviewAssembly_Start
namespace C1.Win.RibbonPreview
{
    /// <summary>
    /// The ToolBar buttons collection.
    /// </summary>
    [TypeConverter(typeof(UnsortedExpandableConverter))]
    public class ToolBarElements
    {
        /// <summary>
        /// Set once in the constructor and never reassigned anywhere in the class, so Export hands
        /// out the same element for the object's whole life; the designer edits that element in
        /// place rather than replacing it.
        /// </summary>
        private ButtonPreviewElement _export;
        /// <summary>
        /// Wraps the control's _tbPrintButton and is read back through the Print property;
        /// ShouldSerializePrint leaves the decision to persist it to Util.ShouldSerializeObject.
        /// </summary>
        private ButtonPreviewElement _print;
        /// <summary>
        /// Typed as BasePreviewElement rather than ButtonPreviewElement because the wrapped item is
        /// a separator. No property returns it, so neither the property grid nor designer
        /// serialization ever reaches it.
        /// </summary>
        private BasePreviewElement _separator1;
        /// <summary>
        /// Paired with _prevPage, _nextPage and _lastPage; each of the four is tied to its own
        /// RibbonPreviewAction value, set when the constructor builds it.
        /// </summary>
        private ButtonPreviewElement _firstPage;
        private ButtonPreviewElement _prevPage;
        /// <summary>
        /// The only TextBoxPreviewElement in the class, wrapping _tbPageNumberBox; its action value
        /// is PageNumberBox rather than a navigation action.
        /// </summary>
        private TextBoxPreviewElement _pageNumberBox;
        /// <summary>
        /// The only LabelPreviewElement, wrapping _tbPageCountLabel with the PageCountLabel action
        /// value.
        /// </summary>
        private LabelPreviewElement _pageCountLabel;
        private ButtonPreviewElement _nextPage;
        private ButtonPreviewElement _lastPage;
        /// <summary>
        /// The second separator, built the same way as _separator1 with RibbonPreviewAction.None,
        /// and likewise not exposed by any property.
        /// </summary>
        private BasePreviewElement _separator2;

        /// <summary>
        /// Field name is kept as written; the public ThumbnailPanel property and
        /// ShouldSerializeThumbnailPanel are the ones that read it, so a rename has to change both.
        /// </summary>
        private ButtonPreviewElement            _thumnailPanel;
        private ButtonPreviewElement            _outlinePanel;
        private ButtonPreviewElement            _textSearchPanel;
        /// <summary>
        /// This field and _expandRibbon are the only elements built with false as the last
        /// constructor argument; every other element gets true.
        /// </summary>
        private ButtonPreviewElement            _minimizeRibbon;
        private ButtonPreviewElement            _expandRibbon;

        /// <summary>
        /// Internal, so only code in this assembly can build the collection, and it is always bound
        /// to one existing C1RibbonPreview. The constructor reads rpc's toolbar fields right away,
        /// so a null rpc throws NullReferenceException. Those fields must already be assigned,
        /// since whatever they hold at this moment is what each element keeps. Each element gets
        /// three things: the owning control, one of its toolbar items and the RibbonPreviewAction
        /// value that names the item.
        /// </summary>
        internal ToolBarElements(C1RibbonPreview rpc)
        {
            // Export and Print are the first two elements built, each passing true as the last
            // argument, like every element up to _textSearchPanel.
            _export = new ButtonPreviewElement(rpc, rpc._tbExportButton, RibbonPreviewAction.Export, true);
            _print = new ButtonPreviewElement(rpc, rpc._tbPrintButton, RibbonPreviewAction.Print, true);

            // Passing RibbonPreviewAction.None marks this element as tied to no action, which
            // matches a separator that performs nothing when used.
            _separator1 = new BasePreviewElement(rpc, rpc._tbSeparator1, RibbonPreviewAction.None, true);

            // The navigation buttons are built in pairs around the page box and count label: first
            // and previous here, next and last after them.
            _firstPage = new ButtonPreviewElement(rpc, rpc._tbFirstPageButton,RibbonPreviewAction.FirstPage, true);
            _prevPage = new ButtonPreviewElement(rpc, rpc._tbPrevPageButton, RibbonPreviewAction.PrevPage, true);

            // The page number box gets a TextBoxPreviewElement wrapper so its editable text item
            // is modeled apart from the button items around it.
            _pageNumberBox = new TextBoxPreviewElement(rpc, rpc._tbPageNumberBox, RibbonPreviewAction.PageNumberBox, true);
            // The page count label sits between the page box and the next-page button, so the
            // navigation group reads as first, previous, box, count, next, last.
            _pageCountLabel = new LabelPreviewElement(rpc, rpc._tbPageCountLabel, RibbonPreviewAction.PageCountLabel, true);

            // Next and last page mirror the first and previous pair built above, with their own
            // action values.
            _nextPage = new ButtonPreviewElement(rpc, rpc._tbNextPageButton, RibbonPreviewAction.NextPage, true);
            _lastPage = new ButtonPreviewElement(rpc, rpc._tbLastPageButton, RibbonPreviewAction.LastPage, true);

            // A second separator element, again tied to RibbonPreviewAction.None, splits the
            // navigation group from the panel buttons that follow.
            _separator2 = new BasePreviewElement(rpc, rpc._tbSeparator2, RibbonPreviewAction.None, true);

            // The three panel buttons (thumbnails, outline, text search) each get their own action
            // value and pass true, just like the buttons before them.
            _thumnailPanel = new ButtonPreviewElement(rpc, rpc._tbThumbnailsButton, RibbonPreviewAction.ThumbnailPanel, true);
            _outlinePanel = new ButtonPreviewElement(rpc, rpc._tbOutlineButton, RibbonPreviewAction.OutlinePanel, true);
            // Text search is the last element built with true; the two ribbon buttons that follow
            // are built with false.
            _textSearchPanel = new ButtonPreviewElement(rpc, rpc._tbTextSearchButton, RibbonPreviewAction.TextSearchPanel, true);

            // Built with false rather than true, unlike every element before it; the same holds
            // for _expandRibbon on the next line.
            _minimizeRibbon = new ButtonPreviewElement(rpc, rpc._tbMinimizeRibbonButton, RibbonPreviewAction.MinimizeRibbon, false);
            // The last element built. Once this line runs, all fifteen fields hold non-null
            // elements, so no property getter in the class can return null.
            _expandRibbon = new ButtonPreviewElement(rpc, rpc._tbExpandRibbonButton, RibbonPreviewAction.ExpandRibbon, false);
        }


        /// <summary>
        /// Gets the element for the Export action.
        /// </summary>
        [
        C1Description("ToolBarElements.Export", "Gets the element for the Export action."),
        TypeConverter(typeof(GenericExpandableConverter)),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public ButtonPreviewElement Export { get { return _export; } }

        /// <exclude/>
        protected bool ShouldSerializeExport() { return Util.ShouldSerializeObject(_export); }

        /// <summary>
        /// Gets the element for the Print action.
        /// </summary>
        [
        C1Description("ToolBarElements.Print", "Gets the element for the Print action."),
        TypeConverter(typeof(GenericExpandableConverter)),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public ButtonPreviewElement Print { get { return _print; } }

        /// <exclude/>
        protected bool ShouldSerializePrint() { return Util.ShouldSerializeObject(_print); }

        /// <summary>
        /// Gets the element for the FirstPage action.
        /// </summary>
        [
        C1Description("ToolBarElements.FirstPage", "Gets the element for the FirstPage action."),
        TypeConverter(typeof(GenericExpandableConverter)),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public ButtonPreviewElement FirstPage { get { return _firstPage; } }

        /// <exclude/>
        protected bool ShouldSerializeFirstPage() { return Util.ShouldSerializeObject(_firstPage); }

        /// <summary>
        /// Gets the element for the PrevPage action.
        /// </summary>
        [
        C1Description("ToolBarElements.PrevPage", "Gets the element for the PrevPage action."),
        TypeConverter(typeof(GenericExpandableConverter)),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public ButtonPreviewElement PrevPage { get { return _prevPage; } }

        /// <exclude/>
        protected bool ShouldSerializePrevPage() { return Util.ShouldSerializeObject(_prevPage); }

        /// <summary>
        /// Gets the element for the PageNumberBox item.
        /// </summary>
        [
        C1Description("ToolBarElements.PageNumberBox", "Gets the element for the PageNumberBox item."),
        TypeConverter(typeof(GenericExpandableConverter)),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public TextBoxPreviewElement PageNumberBox { get { return _pageNumberBox; } }
        /// <exclude/>
        protected bool ShouldSerializePageNumberBox() { return Util.ShouldSerializeObject(_pageNumberBox); }
        /// <summary>
        /// Gets the element for the PageCountLabel item.
        /// </summary>
        [
        C1Description("ToolBarElements.PageCountLabel", "Gets the element for the PageCountLabel item."),
        TypeConverter(typeof(GenericExpandableConverter)),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public LabelPreviewElement PageCountLabel { get { return _pageCountLabel; } }
        /// <exclude/>
        protected bool ShouldSerializePageCountLabel() { return Util.ShouldSerializeObject(_pageCountLabel); }

        /// <summary>
        /// Gets the element for the NextPage action.
        /// </summary>
        [
        C1Description("ToolBarElements.NextPage", "Gets the element for the NextPage action."),
        TypeConverter(typeof(GenericExpandableConverter)),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public ButtonPreviewElement NextPage { get { return _nextPage; } }

        /// <exclude/>
        protected bool ShouldSerializeNextPage() { return Util.ShouldSerializeObject(_nextPage); }

        /// <summary>
        /// Gets the element for the LastPage action.
        /// </summary>
        [
        C1Description("ToolBarElements.LastPage", "Gets the element for the LastPage action."),
        TypeConverter(typeof(GenericExpandableConverter)),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public ButtonPreviewElement LastPage { get { return _lastPage; } }

        /// <exclude/>
        protected bool ShouldSerializeLastPage() { return Util.ShouldSerializeObject(_lastPage); }

        /// <summary>
        /// Gets the element for the ThumbnailPanel action.
        /// </summary>
        [
        C1Description("ToolBarElements.ThumbnailPanel", "Gets the element for the ThumbnailPanel action."),
        TypeConverter(typeof(GenericExpandableConverter)),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public ButtonPreviewElement ThumbnailPanel { get { return _thumnailPanel; } }

        /// <exclude/>
        protected bool ShouldSerializeThumbnailPanel() { return Util.ShouldSerializeObject(_thumnailPanel); }

        /// <summary>
        /// Gets the element for the OutlinePanel action.
        /// </summary>
        [
        C1Description("ToolBarElements.OutlinePanel", "Gets the element for the OutlinePanel action."),
        TypeConverter(typeof(GenericExpandableConverter)),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public ButtonPreviewElement OutlinePanel { get { return _outlinePanel; } }

        /// <exclude/>
        protected bool ShouldSerializeOutlinePanel() { return Util.ShouldSerializeObject(_outlinePanel); }

        /// <summary>
        /// Gets the element for the TextSearchPanel action.
        /// </summary>
        [
        C1Description("ToolBarElements.TextSearchPanel", "Gets the element for the TextSearchPanel action."),
        TypeConverter(typeof(GenericExpandableConverter)),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public ButtonPreviewElement TextSearchPanel { get { return _textSearchPanel; } }

        /// <exclude/>
        protected bool ShouldSerializeTextSearchPanel() { return Util.ShouldSerializeObject(_textSearchPanel); }

        /// <summary>
        /// Gets the element for the MinimizeRibbon action.
        /// </summary>
        [
        C1Description("ToolBarElements.MinimizeRibbon", "Gets the element for the MinimizeRibbon action."),
        TypeConverter(typeof(GenericExpandableConverter)),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public ButtonPreviewElement MinimizeRibbon { get { return _minimizeRibbon; } }

        /// <exclude/>
        protected bool ShouldSerializeMinimizeRibbon() { return Util.ShouldSerializeObject(_minimizeRibbon); }

        /// <summary>
        /// Gets the element for the ExpandRibbon action.
        /// </summary>
        [
        C1Description("ToolBarElements.ExpandRibbon", "Gets the element for the ExpandRibbon action."),
        TypeConverter(typeof(GenericExpandableConverter)),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public ButtonPreviewElement ExpandRibbon { get { return _expandRibbon; } }

        /// <exclude/>
        protected bool ShouldSerializeExpandRibbon() { return Util.ShouldSerializeObject(_expandRibbon); }
    }

    /// <summary>
    /// Defines the strings displayed by the Zoom dialog.
    /// </summary>
    // This is a subset of Strings.ZoomDialog.
    // Intended for the design-time where field naming convention must be known.
    public class ZoomDialogStrings
    {
        /// <summary>
        /// Like the eleven fields after it, this stays non-null once the constructor finishes,
        /// because every setter turns null into string.Empty and the constructor assigns each field
        /// through its setter.
        /// </summary>
        private string _dialogCaption;
        /// <summary>
        /// Backs ZoomLabel; it is compared with Strings.ZoomDialog.ZoomLabel to decide whether the
        /// designer should write it.
        /// </summary>
        private string _zoomLabel;
        /// <summary>
        /// Backs ActualSizeOption; like every field here, it is only written through its property
        /// setter, so the null check in the setter always applies.
        /// </summary>
        private string _actualSizeOption;
        private string _fitWindowOption;
        private string _fitWidthOption;
        private string _fitTextWidthOption;
        /// <summary>
        /// Holds a group box caption rather than an option or label text, but it follows the same
        /// default, reset and serialize rules as the other eleven strings.
        /// </summary>
        private string _autoZoomGroupBox;
        private string _pageRowsLabel;
        private string _pageColumnsLabel;
        private string _continuousCheck;
        private string _facingPagesCheck;
        /// <summary>
        /// The last of the twelve strings; ResetCloseButton is the last call in the constructor, so
        /// it is the last field to get its default.
        /// </summary>
        private string _closeButton;

        /// <summary>
        /// Internal, so only this assembly creates instances, and each new instance starts at the
        /// localized defaults. Every Reset method sets its property to the matching
        /// Strings.ZoomDialog value. Because of that, every ShouldSerialize method returns false on
        /// a fresh object until someone assigns different text. Leaving out a Reset call here would
        /// leave that field null, and its ShouldSerialize method would then report a change.
        /// </summary>
        internal ZoomDialogStrings()
        {
            // Reset goes through the DialogCaption setter instead of writing _dialogCaption
            // directly, so the null-to-empty rule also covers the default value.
            ResetDialogCaption();
            // Each Reset reads the current value of the Strings.ZoomDialog member at the moment it
            // runs. An instance therefore takes whichever localized text that member returns when
            // the instance is constructed.
            ResetZoomLabel();
            // The call order does not matter because the twelve Reset methods touch separate
            // fields and none reads another. It only has to include every field.
            ResetActualSizeOption();
            ResetFitWindowOption();
            ResetFitWidthOption();
            // The ShouldSerialize methods compare by string value, not by reference. For example,
            // if a designer user types text equal to the default FitTextWidthOption, the method
            // returns false and nothing is written for it.
            ResetFitTextWidthOption();
            // The group box caption is reset the same way as the option texts around it; the
            // ShouldSerializeAutoZoomGroupBox and ResetAutoZoomGroupBox pair is what lets the
            // designer restore or skip it.
            ResetAutoZoomGroupBox();
            ResetPageRowsLabel();
            // The row and column labels get separate Reset methods, so a designer can restore one
            // without touching the other.
            ResetPageColumnsLabel();
            // The two check box texts, ContinuousCheck and FacingPagesCheck, reset one after the
            // other. Each has its own ShouldSerialize method, so changing one does not cause the
            // other to be written.
            ResetContinuousCheck();
            ResetFacingPagesCheck();
            // Last of the twelve Reset calls; once it returns, every property equals its
            // Strings.ZoomDialog default and no ShouldSerialize method reports a change.
            ResetCloseButton();
        }

        /// <summary>
        /// Gets or sets the text displayed in Zoom dialog caption.
        /// </summary>
        [C1Description("ZoomDialogStrings.DialogCaption", "Gets or sets the text displayed in Zoom dialog caption.")]
        public string DialogCaption { get { return _dialogCaption; } set { _dialogCaption = value ?? string.Empty; } }
        /// <exclude/>
        protected internal bool ShouldSerializeDialogCaption() { return DialogCaption != C1.Win.RibbonPreview.Localization.Strings.ZoomDialog.DialogCaption; }
        /// <exclude/>
        protected internal void ResetDialogCaption() { DialogCaption = C1.Win.RibbonPreview.Localization.Strings.ZoomDialog.DialogCaption; }

        /// <summary>
        /// Gets or sets the text displayed for the "Zoom %" label.
        /// </summary>
        [C1Description("ZoomDialogStrings.ZoomLabel", "Gets or sets the text displayed for the \"Zoom %\" label.")]
        public string ZoomLabel { get { return _zoomLabel; } set { _zoomLabel = value ?? string.Empty; } }
        /// <exclude/>
        protected internal bool ShouldSerializeZoomLabel() { return ZoomLabel != C1.Win.RibbonPreview.Localization.Strings.ZoomDialog.ZoomLabel; }
        /// <exclude/>
        protected internal void ResetZoomLabel() { ZoomLabel = C1.Win.RibbonPreview.Localization.Strings.ZoomDialog.ZoomLabel; }

        /// <summary>
        /// Gets or sets the text displayed for the "100%" option.
        /// </summary>
        [C1Description("ZoomDialogStrings.ActualSizeOption", "Gets or sets the text displayed for the \"100%\" option.")]
        public string ActualSizeOption { get { return _actualSizeOption; } set { _actualSizeOption = value ?? string.Empty; } }
        /// <exclude/>
        protected internal bool ShouldSerializeActualSizeOption() { return ActualSizeOption != C1.Win.RibbonPreview.Localization.Strings.ZoomDialog.ActualSizeOption; }
        /// <exclude/>
        protected internal void ResetActualSizeOption() { ActualSizeOption = C1.Win.RibbonPreview.Localization.Strings.ZoomDialog.ActualSizeOption; }

        /// <summary>
        /// Gets or sets the text displayed for the "Fit Window" option.
        /// </summary>
        [C1Description("ZoomDialogStrings.FitWindowOption", "Gets or sets the text displayed for the \"Fit Window\" option.")]
        public string FitWindowOption { get { return _fitWindowOption; } set { _fitWindowOption = value ?? string.Empty; } }
        /// <exclude/>
        protected internal bool ShouldSerializeFitWindowOption() { return FitWindowOption != C1.Win.RibbonPreview.Localization.Strings.ZoomDialog.FitWindowOption; }
        /// <exclude/>
        protected internal void ResetFitWindowOption() { FitWindowOption = C1.Win.RibbonPreview.Localization.Strings.ZoomDialog.FitWindowOption; }

        /// <summary>
        /// Gets or sets the text displayed for the "Fit Width" option.
        /// </summary>
        [C1Description("ZoomDialogStrings.FitWidthOption", "Gets or sets the text displayed for the \"Fit Width\" option.")]
        public string FitWidthOption { get { return _fitWidthOption; } set { _fitWidthOption = value ?? string.Empty; } }
        /// <exclude/>
        protected internal bool ShouldSerializeFitWidthOption() { return FitWidthOption != C1.Win.RibbonPreview.Localization.Strings.ZoomDialog.FitWidthOption; }
        /// <exclude/>
        protected internal void ResetFitWidthOption() { FitWidthOption = C1.Win.RibbonPreview.Localization.Strings.ZoomDialog.FitWidthOption; }

        /// <summary>
        /// Gets or sets the text displayed for the "Fit Text Width" option.
        /// </summary>
        [C1Description("ZoomDialogStrings.FitTextWidthOption", "Gets or sets the text displayed for the \"Fit Text Width\" option.")]
        public string FitTextWidthOption { get { return _fitTextWidthOption; } set { _fitTextWidthOption = value ?? string.Empty; } }
        /// <exclude/>
        protected internal bool ShouldSerializeFitTextWidthOption() { return FitTextWidthOption != C1.Win.RibbonPreview.Localization.Strings.ZoomDialog.FitTextWidthOption; }
        /// <exclude/>
        protected internal void ResetFitTextWidthOption() { FitTextWidthOption = C1.Win.RibbonPreview.Localization.Strings.ZoomDialog.FitTextWidthOption; }

        /// <summary>
        /// Gets or sets the caption text for the "Auto Zoom" group box.
        /// </summary>
        [C1Description("ZoomDialogStrings.AutoZoomGroupBox", "Gets or sets the caption text for the \"Auto Zoom\" group box.")]
        public string AutoZoomGroupBox { get { return _autoZoomGroupBox; } set { _autoZoomGroupBox = value ?? string.Empty; } }
        /// <exclude/>
        protected internal bool ShouldSerializeAutoZoomGroupBox() { return AutoZoomGroupBox != C1.Win.RibbonPreview.Localization.Strings.ZoomDialog.AutoZoomGroupBox; }
        /// <exclude/>
        protected internal void ResetAutoZoomGroupBox() { AutoZoomGroupBox = C1.Win.RibbonPreview.Localization.Strings.ZoomDialog.AutoZoomGroupBox; }

        /// <summary>
        /// Gets or sets the "Page Rows" label text.
        /// </summary>
        [C1Description("ZoomDialogStrings.PageRowsLabel", "Gets or sets the \"Page Rows\" label text.")]
        public string PageRowsLabel { get { return _pageRowsLabel; } set { _pageRowsLabel = value ?? string.Empty; } }
        /// <exclude/>
        protected internal bool ShouldSerializePageRowsLabel() { return PageRowsLabel != C1.Win.RibbonPreview.Localization.Strings.ZoomDialog.PageRowsLabel; }
        /// <exclude/>
        protected internal void ResetPageRowsLabel() { PageRowsLabel = C1.Win.RibbonPreview.Localization.Strings.ZoomDialog.PageRowsLabel; }

        /// <summary>
        /// Gets or sets the "Page Columns" label text.
        /// </summary>
        [C1Description("ZoomDialogStrings.PageColumnsLabel", "Gets or sets the \"Page Columns\" label text.")]
        public string PageColumnsLabel { get { return _pageColumnsLabel; } set { _pageColumnsLabel = value ?? string.Empty; } }
        /// <exclude/>
        protected internal bool ShouldSerializePageColumnsLabel() { return PageColumnsLabel != C1.Win.RibbonPreview.Localization.Strings.ZoomDialog.PageColumnsLabel; }
        /// <exclude/>
        protected internal void ResetPageColumnsLabel() { PageColumnsLabel = C1.Win.RibbonPreview.Localization.Strings.ZoomDialog.PageColumnsLabel; }

        /// <summary>
        /// Gets or sets the text displayed on the "Continuous" check box.
        /// </summary>
        [C1Description("ZoomDialogStrings.ContinuousCheck", "Gets or sets the text displayed on the \"Continuous\" check box.")]
        public string ContinuousCheck { get { return _continuousCheck; } set { _continuousCheck = value ?? string.Empty; } }
        /// <exclude/>
        protected internal bool ShouldSerializeContinuousCheck() { return ContinuousCheck != C1.Win.RibbonPreview.Localization.Strings.ZoomDialog.ContinuousCheck; }
        /// <exclude/>
        protected internal void ResetContinuousCheck() { ContinuousCheck = C1.Win.RibbonPreview.Localization.Strings.ZoomDialog.ContinuousCheck; }

        /// <summary>
        /// Gets or sets the text displayed on the "Facing Pages" check box.
        /// </summary>
        [C1Description("ZoomDialogStrings.FacingPagesCheck", "Gets or sets the text displayed on the \"Facing Pages\" check box.")]
        public string FacingPagesCheck { get { return _facingPagesCheck; } set { _facingPagesCheck = value ?? string.Empty; } }
        /// <exclude/>
        protected internal bool ShouldSerializeFacingPagesCheck() { return FacingPagesCheck != C1.Win.RibbonPreview.Localization.Strings.ZoomDialog.FacingPagesCheck; }
        /// <exclude/>
        protected internal void ResetFacingPagesCheck() { FacingPagesCheck = C1.Win.RibbonPreview.Localization.Strings.ZoomDialog.FacingPagesCheck; }

        /// <summary>
        /// Gets or sets the text displayed on the Close button.
        /// </summary>
        [C1Description("ZoomDialogStrings.CloseButton", "Gets or sets the text displayed on the Close button.")]
        public string CloseButton { get { return _closeButton; } set { _closeButton = value ?? string.Empty; } }
        /// <exclude/>
        protected internal bool ShouldSerializeCloseButton() { return CloseButton != C1.Win.RibbonPreview.Localization.Strings.ZoomDialog.CloseButton; }
        /// <exclude/>
        protected internal void ResetCloseButton() { CloseButton = C1.Win.RibbonPreview.Localization.Strings.ZoomDialog.CloseButton; }
    }
}
//C1XmlDesignerRibbonPreviewAssembly_End
