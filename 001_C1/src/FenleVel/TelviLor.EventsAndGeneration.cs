/*
 * Part of the document component that wires up its events, its style and collection owner hooks,
 * serialization helpers and pieces of the page generation pass. Page collection callbacks are
 * turned into page events, and the ShouldSerialize methods decide which settings are written.
 * During generation, UpdatePrinterPaperSize supplies the paper size, UpdatePageCount stamps the
 * page total onto pages, and ProcessLastPageLayout regenerates the last page's body objects when
 * the last page needs its own layout. ClearGeneratedInfo and ClearTemporaryInfo reset the shared
 * page, layout and outline state between passes. The font helpers build embedded font subsets and
 * pick a fallback font for text the current font cannot show.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Xml;
using C1.FenleVel;
using C1.FenleVel.Localization;
using C1.FenleVel.NativeSerialization;
using C1.FenleVel.Serialization;
using C1.FenleVel.Forms;
using C1.FenleVel.Scripting;
using C1.BarCode;
using C1.Util;
using C1.Util.Win;
using C1.Util.Licensing;
using C1.Win;
using CustomAttributes = System.Reflection;
using System.Xml.Serialization;
using SmartAssembly.Attributes;

namespace C1.FenleVel
{
    /// <summary>
    /// Represents the VelteNor Document - a document that can be previewed, printed or exported to an external format.
    /// </summary>
    public partial class TelviLor :
        Component,
        IStyleOwner,
        ICollectionOwner,
        IDocumentLocation,
        IC1FormatVersionProvider,
        IC1NativeSerializable,
        IC1SerializableObject,
        IScriptContext,
        IC1Document,
        ISupportInitialize
    {
        /// <summary>
        /// Holds the form type used to enter tag values; the backing field stores a Type even
        /// though its name ends in ClassName. It is hidden from XML and the designer, which use the
        /// string property below instead.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]        
        public Type TagsInputDialogClass
        {
            get
            {
                return _tagsInputDialogClassName;
            }
            set
            {
                // Null is allowed and clears the setting; any other type must derive from
                // TagsInputFormBase or the setter throws and leaves the old value unchanged.
                if (value != null)
                {
                    if (!typeof(TagsInputFormBase).IsAssignableFrom(value))
                    {
                        throw new Exception(string.Format(Strings.InvalidClass, value, typeof(TagsInputFormBase)));
                    }
                }
                _tagsInputDialogClassName = value;
            }
        }

        /// <summary>
        /// String view of the same field for XML and the property grid: it reads as the type's full
        /// name, or as an empty string when no type is set.
        /// </summary>
        [XmlAttribute("TagsInputDialogClassName")]
        [Browsable(true)]
        [Editor(typeof(Design.TagsInputClassNameDropDownEditor),
            typeof(System.Drawing.Design.UITypeEditor))]
        [C1Category("TelviLor")]
        [C1Description("TelviLor.TagsInputDialogClassName", "The type name of form used to input tag values.")]
        public string TagsInputDialogClassName
        {
            get
            {
                if (_tagsInputDialogClassName != null)
                {
                    return _tagsInputDialogClassName.FullName;
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                // Null and empty both clear the type, so the property round-trips: an empty string
                // from the getter sets null again.
                if (value == null || value.Length == 0)
                {
                    _tagsInputDialogClassName = null;
                }
                else
                {
                    // The name is resolved through Utils.FindType, and whatever that returns is
                    // stored without the base class check that TagsInputDialogClass performs.
                    _tagsInputDialogClassName = Utils.FindType(value);
                }
            }
        }

        /// <summary>
        /// Static, so the switch applies to every document instance in the process.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static bool BuildSerializerLog
        {
            get { return s_BuildSerializerLog; }
            set { s_BuildSerializerLog = value; }
        }

        /// <summary>
        /// Gets the current document format version as a series of digits.
        /// </summary>
        public static string DocumentFormatVersion
        {
            get
            {
                return s_FormatVersion.FormatVersion.ToString();
            }
        }

        /// <summary>
        /// Gets the current document format version as a structure <see cref="C1FormatVersion"/>.
        /// </summary>
        public static C1FormatVersion FormatVersion
        {
            get
            {
                return s_FormatVersion;
            }
        }

        /// <summary>
        /// Occurs when the value of the <see cref="DefaultUnit"/> property changes.
        /// </summary>
        public event EventHandler DefaultUnitChanged
        {
            add { _defaultUnitChanged += value; }
            remove { _defaultUnitChanged -= value; }
        }

        /// <summary>
        /// Occurs when the value of the <see cref="ResolvedUnit"/> property changes.
        /// </summary>
        public event EventHandler ResolvedUnitChanged
        {
            add { _resolvedUnitChanged += value; }
            remove { _resolvedUnitChanged -= value; }
        }

        /// <summary>
        /// Occurs when a long operation is performed.
        /// </summary>
        public event LongOperationEventHandler LongOperation
        {
            add { _longOperation += value; }
            remove { _longOperation -= value; }
        }

        /// <summary>
        /// Occurs when the a new state of document understood by viewport is made.
        /// </summary>
        public event EventHandler BusyStateChanged
        {
            add { _busyStateChanged += value; }
            remove { _busyStateChanged -= value; }
        }

        #region IStyleOwner Members

        object IStyleOwner.GetProp(int propKey, IScriptContext context)
        {
            return null;
        }

        object IStyleOwner.GetAmbientPropValue(int propKey, IScriptContext context)
        {
            return null;
        }

        object IStyleOwner.GetNonAmbientPropValue(int propKey, IScriptContext context)
        {
            return null;
        }

        IStyleOwner IStyleOwner.AmbientParent
        {
            get { return null; }
        }

        bool IStyleOwner.HasStyle
        {
            // True only once the private _style field has been created.
            get { return _style != null; }
        }

        Style IStyleOwner.Style
        {
            get { return _style; }
        }

        EmbeddedFontCollection IStyleOwner.EmbeddedFonts
        {
            get { return null; }
        }

        #endregion
        #region ICollectionOwner Members

        void ICollectionOwner.OnClear(object sender)
        {
            // A clear of the pages raises BeforePagesClear before the items go and PagesClear
            // after, so handlers see the pages both before and after removal.
            if (sender == _pages)
            {
                OnBeforePagesClear();
            }
        }

        void ICollectionOwner.OnClearComplete(object sender)
        {
            if (sender == _pages)
            {
                OnPagesClear();
            }
        }

        void ICollectionOwner.OnInsert(object sender, int index, object item)
        {
        }

        void ICollectionOwner.OnInsertComplete(object sender, int index, object item)
        {
        }

        void ICollectionOwner.OnRemove(object sender, int index, object item)
        {
        }

        void ICollectionOwner.OnRemoveComplete(object sender, int index, object item)
        {
            // PageDeleted is raised only after removal has completed, with the removed item cast
            // to C1Page.
            if (sender == _pages)
            {
                OnPageDeleted((C1Page)item);
            }
        }

        void ICollectionOwner.OnSet(object sender, int index, object oldValue, object newValue)
        {
        }

        void ICollectionOwner.OnSetComplete(object sender, int index, object oldValue, object newValue)
        {
        }

        #endregion
        #region IC1FormatVersionProvider Members

        C1FormatVersion IC1FormatVersionProvider.GetFormatVersion()
        {
            return FormatVersion;
        }

        #endregion
        #region IC1NativeSerializable Members

        void IC1NativeSerializable.Serialize(C1WriterBase writer)
        {
            NS_Serialize(writer);
        }

        void IC1NativeSerializable.Deserialize(C1ReaderBase reader)
        {
            NS_Deserialize(reader);
        }

        #endregion

        /// <summary>
        /// Adds an overlay showing the product name and a warning text when _addNagWatermark is
        /// set, wrapping any overlay the user already set instead of replacing it.
        /// </summary>
        private void AddNagOverlay()
        {
            if (!_addNagWatermark)
            {
                return;
            }

            // The product name comes from the AssemblyProductAttribute of the executing assembly,
            // and it is both the large text shown and the source of the tag.
            string nag = ((CustomAttributes.AssemblyProductAttribute)Attribute.GetCustomAttribute(
                CustomAttributes.Assembly.GetExecutingAssembly(),
                typeof(CustomAttributes.AssemblyProductAttribute))).Product;
            // someone can change assembly version and recompile assembly.
            // so we need some unique tag
            var tag = nag.GetHashCode().ToString();
            RenderArea overlay = null;

            // An overlay whose UserData equals the tag was made by an earlier call, so the method
            // returns and avoids stacking a second copy.
            if (PageLayout.Overlay != null)
            {
                // check tag
                if (PageLayout.Overlay.UserData as string == tag)
                {
                    // we have already obn the overlay
                    return;
                }

                // add our nag to existing
                overlay = new RenderArea();
                // The user's overlay is detached from the layout before being added as a child, so
                // it ends up inside the new wrapper rather than attached in two places.
                var o = PageLayout.Overlay;
                PageLayout.Overlay = null;
                overlay.Children.Add(o);
            }
            else
            {
                // create new
                overlay = new RenderArea();
            }

            // Marks the wrapper so that later calls recognise it.
            overlay.UserData = tag;

            PageLayout.Overlay = overlay;

            RenderParagraph p = new RenderParagraph();
            // The paragraph fills the whole overlay so its centred text sits in the middle of the
            // page.
            p.X = new Unit(0, UnitTypeEnum.Default);
            p.Y = new Unit(0, UnitTypeEnum.Default);
            p.Width = new Unit("100%parent");
            p.Height = new Unit("100%parent");

            double width = PageLayout.PageSettings.Width.ConvertUnit(UnitTypeEnum.Mm);
            double height = PageLayout.PageSettings.Height.ConvertUnit(UnitTypeEnum.Mm);
            // Angle of the page diagonal in degrees: for 210 by 297 mm, 297 / sqrt(210² + 297²) ≈
            // 0.817, whose arcsine is about 54.7°, so the text runs corner to corner.
            var angle = Math.Asin(height / Math.Sqrt(height * height + width * width)) * 180 / Math.PI;
            p.Style.TextAngle = (float)angle;

            p.Style.FontName = "Arial";
            p.Style.TextAlignHorz = AlignHorzEnum.Center;
            p.Style.TextAlignVert = AlignVertEnum.Center;

            ParagraphText text = new ParagraphText(nag);
            text.Style.FontSize = 36f;
            text.Style.FontBold = true;
            // Semi-transparent colours (alpha 105 and 150) keep the page content readable under
            // the text.
            text.Style.TextColor = Color.FromArgb(105, 102, 204, 204);
            p.Content.Add(text);

            text = new ParagraphText(Strings.TelviLor.UnlicensedWarning);
            text.Style.FontSize = 12f;
            text.Style.TextColor = Color.FromArgb(150, 051, 102, 102);
            p.Content.Add(text);

            overlay.Children.Add(p);
        }

        #region Public Methods

        /// <overload>
        /// Initializes a new instance of the <see cref="TelviLor"/> class.
        /// </overload>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public TelviLor(string info) :
            this(info, false, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TelviLor"/> class.
        /// </summary>
        /// <param name="info">Information used to automatically create a scripting object. <see cref="ScriptingOptions.ScriptingObject"/></param>
        /// <param name="doNotResetPageSettingsToDefault">Indicates whether to reset the page settings when the printer properties change.</param>
        /// <param name="doNotUpdatePageCount">Indicates whether the page count is  generated automatically.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public TelviLor(string info, bool doNotResetPageSettingsToDefault, bool doNotUpdatePageCount)
        {
            // Validation runs before any field is set; the two flags are stored before
            // InitDocument is called.
            ProviderInfo.Validate(typeof(TelviLor), this);
            _doNotResetPageSettingsToDefault = doNotResetPageSettingsToDefault;
            _doNotUpdatePageCount = doNotUpdatePageCount;
            InitDocument();
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Write-suppressed bridge for the FontHandling XML attribute: the getter and
        /// ShouldSerializeFontHandling keep it out of output, while the setter forwards a read
        /// value into _fontProcessingOptions.
        /// </summary>
        [XmlAttribute("FontHandling")]
        private FontHandling SerializeFontHandling
        {
            get { return FontHandling.None; }
            set { _fontProcessingOptions.FontHandling = value; }
        }

        /// <summary>
        /// Gets a value indicating whether the xml  serialization should serialize the font handling setting.
        /// </summary>
        /// <returns>true if the object should be serialized; otherwise, false</returns>
        [CustomAttributes.Obfuscation(Exclude = true, ApplyToMembers = true)]
        [DoNotObfuscate]
        private bool ShouldSerializeFontHandling()
        {
            return false;
        }

        /// <summary>
        /// Indicates whether the <see cref="AdditionalObjects"/> collection should be serialized (within other serialization operations).
        /// </summary>
        /// <returns>true if the collection should be serialized; otherwise, false.</returns>
        internal protected bool ShouldSerializeAdditionalObjects()
        {
            // A null collection and an empty one are both treated as nothing to write.
            return _additionalObjects != null && _additionalObjects.Count > 0;
        }

        /// <summary>
        /// Indicates whether the <see cref="DataSchema"/> property should be serialized (within other serialization operations).
        /// </summary>
        /// <returns>true if the property should be serialized; otherwise, false.</returns>
        internal protected bool ShouldSerializeDataSchema()
        {
            return _dataSchema.ShouldSerialize();
        }

        /// <summary>
        /// Indicates whether the <see cref="ScriptingOptions"/> property should be serialized (within other serialization operations).
        /// </summary>
        /// <returns>true if the property should be serialized; otherwise, false.</returns>
        internal protected bool ShouldSerializeScriptingOptions()
        {
            return _scriptingOptions.ShouldSerialize();
        }

        /// <summary>
        /// Indicates whether the <see cref="Tags"/> collection should be serialized (within other serialization operations).
        /// </summary>
        /// <returns>true if the collection should be serialized; otherwise, false.</returns>
        internal protected bool ShouldSerializeTags()
        {
            return _tags.Count > 0;
        }

        /// <summary>
        /// Indicates whether the <see cref="DocumentInfo"/> property should be serialized (within other serialization operations).
        /// </summary>
        /// <returns>true if the property should be serialized; otherwise, false.</returns>
        internal protected bool ShouldSerializeDocumentInfo()
        {
            return _documentInfo.ShouldSerialize();
        }

        /// <summary>
        /// Indicates whether the <see cref="DocumentStartingScript"/> property should be serialized (within other serialization operations).
        /// </summary>
        /// <returns>true if the property should be serialized; otherwise, false.</returns>
        internal protected bool ShouldSerializeDocumentStartingScript()
        {
            // The script properties are written only when they hold text; null and empty strings
            // are skipped alike.
            return _documentStartingScript != null && _documentStartingScript.Length > 0;
        }

        /// <summary>
        /// Indicates whether the <see cref="DocumentEndedScript"/> property should be serialized (within other serialization operations).
        /// </summary>
        /// <returns>true if the property should be serialized; otherwise, false.</returns>
        internal protected bool ShouldSerializeDocumentEndedScript()
        {
            return _documentEndedScript != null && _documentEndedScript.Length > 0;
        }

        /// <summary>
        /// Indicates whether the <see cref="PageConfigureScript"/> property should be serialized (within other serialization operations).
        /// </summary>
        /// <returns>true if the property should be serialized; otherwise, false.</returns>
        internal protected bool ShouldSerializePageConfigureScript()
        {
            return _pageConfigureScript != null && _pageConfigureScript.Length > 0;
        }

        /// <summary>
        /// Indicates whether the <see cref="ErrorScript"/> property should be serialized (within other serialization operations).
        /// </summary>
        /// <returns>true if the property should be serialized; otherwise, false.</returns>
        internal protected bool ShouldSerializeErrorScript()
        {
            return _errorScript != null && _errorScript.Length > 0;
        }

        /// <summary>
        /// Indicates whether the <see cref="CompatibilityOptions"/> property should be serialized (within other serialization operations).
        /// </summary>
        /// <returns>true if the property should be serialized; otherwise, false.</returns>
        internal protected bool ShouldSerializeCompatibilityOptions()
        {
            return _compatibilityOptions.ShouldSerialize();
        }

        /// <summary>
        /// Indicates whether the <see cref="FontProcessingOptions"/> property should be serialized (within other serialization operations).
        /// </summary>
        /// <returns>true if the property should be serialized; otherwise, false.</returns>
        internal protected bool ShouldSerializeFontProcessingOptions()
        {
            return _fontProcessingOptions.ShouldSerialize();
        }

        /// <summary>
        /// Turns off Reflowable after loading when the document cannot be regenerated: when it has
        /// additional objects, or when it came from C1Report with no format version or one below
        /// s_C1ReportReflowableDocumentFormatVersion.
        /// </summary>
        private void FixReflowableFlag(C1FormatVersion formatVersion)
        {
            if (Reflowable)
            {
                if (_additionalObjects != null && _additionalObjects.Count > 0)
                {
                    Reflowable = false;
                }
                else
                {
                    if (Origin == DocumentOriginEnum.C1Report)
                    {
                        // A missing version counts as older than the threshold, so such documents
                        // stay non-reflowable.
                        if (formatVersion == null || formatVersion.FormatVersion < s_C1ReportReflowableDocumentFormatVersion)
                        {
                            Reflowable = false;
                        }
                    }
                }
            }
        }
        #endregion

        #region Scripting

        /// <summary>
        /// Hands the document to the current engine as its context; FinalizeScriptEngine only
        /// clears the engine's temporary data.
        /// </summary>
        private void InitializeScriptEngine()
        {
            _scriptEngine.Initialize(this);
        }

        private void FinalizeScriptEngine()
        {
            _scriptEngine.ClearTemporaryInfo();
        }

        /// <summary>
        /// Replaces _scriptEngine on each call: C# and VB both get a NetScriptEngine, and any other
        /// language leaves the field null, which the result also returns.
        /// </summary>
        internal ScriptEngineBase CreateScriptEngine()
        {
            switch (_scriptingOptions.Language)
            {
                case ScriptLanguageEnum.CSharp:
                case ScriptLanguageEnum.VB:
                    _scriptEngine = new NetScriptEngine();
                    break;
                default:
                    _scriptEngine = null;
                    break;
            }
            return _scriptEngine;
        }
        #endregion Scripting

        #region Layout

        /// <summary>
        /// Works out the printer paper size in three stages: the named or default printer queried
        /// through PrinterUtil, then the default printer via System.Drawing.Printing, then the
        /// locale's default paper; the first stage that succeeds sets both fields and returns.
        /// </summary>
        private void UpdatePrinterPaperSize()
        {
            // Locals receive the by-ref printer parameters; the paper source values start with
            // placeholders that are overwritten and never read here.
            bool lib = false;
            bool landscape = false;
            PaperKind paperSize = 0;
            int paperWidth = 0;
            int paperHeight = 0;
            PrinterResolutionKind quality = 0;
            int resolutionX = 0;
            int resolutionY = 0;
            PaperSourceKind paperSourceKind = PaperSourceKind.AutomaticFeed; // uninteresting value
            int paperSourceRawKind = 7; // uninteresting value

            string printerName = ActualCreationPrinterName;
            // null printer name means the default printer should be used for paper size
            if (string.IsNullOrEmpty(printerName))
            {
                printerName = Win32.GetDefaultPrinter();
            }

            if (printerName != null && printerName.Length > 0)
            {
                if (PrinterUtil.GetPrinterParams(printerName, ref lib, ref paperSize, ref paperWidth, ref paperHeight, ref landscape, ref quality, ref resolutionX, ref resolutionY, ref paperSourceKind, ref paperSourceRawKind))
                {
                    // A Custom paper kind, or one C1PageSettings has no entry for, uses the raw
                    // width and height the printer reported, each divided by c_pidDocumentInfo and
                    // treated as millimetres.
                    if (paperSize == PaperKind.Custom || C1PageSettings.PaperByKind(paperSize) == null)
                    {
                        // use custom size
                        if (landscape)
                        {
                            _printerPaperWidth = GetLengthAbsValue(new LengthAbs(paperWidth / c_pidDocumentInfo, UnitTypeEnum.Mm), Style, this);
                            _printerPaperHeight = GetLengthAbsValue(new LengthAbs(paperHeight / c_pidDocumentInfo, UnitTypeEnum.Mm), Style, this);
                        }
                        else
                        {
                            _printerPaperWidth = GetLengthAbsValue(new LengthAbs(paperHeight / c_pidDocumentInfo, UnitTypeEnum.Mm), Style, this);
                            _printerPaperHeight = GetLengthAbsValue(new LengthAbs(paperWidth / c_pidDocumentInfo, UnitTypeEnum.Mm), Style, this);
                        }
                    }
                    else
                    {
                        // known paper size
                        C1PageSettings.Paper paper = C1PageSettings.PaperByKind(paperSize);
                        // For a known paper kind, the catalogue size is used and its width and
                        // height are swapped when the printer is in landscape.
                        if (landscape)
                        {
                            _printerPaperWidth = GetLengthAbsValue((LengthAbs)paper.Height.AsUnit, Style, this);
                            _printerPaperHeight = GetLengthAbsValue((LengthAbs)paper.Width.AsUnit, Style, this);
                        }
                        else
                        {
                            _printerPaperWidth = GetLengthAbsValue((LengthAbs)paper.Width.AsUnit, Style, this);
                            _printerPaperHeight = GetLengthAbsValue((LengthAbs)paper.Height.AsUnit, Style, this);
                        }
                    }
                    return;
                }
            }

            // Second stage: uses .NET PrinterSettings, and only when it refers to a valid default
            // printer.
            PrinterSettings ps = new PrinterSettings();
            try
            {
                if (ps.IsDefaultPrinter && ps.IsValid)
                {
                    PaperSize printerPaperSize = ps.DefaultPageSettings.PaperSize;
                    if (printerPaperSize.Kind == PaperKind.Custom || C1PageSettings.PaperByKind(printerPaperSize.Kind) == null)
                    {
                        // use custom size
                        if (ps.DefaultPageSettings.Landscape)
                        {
                            _printerPaperHeight = GetLengthAbsValue(new LengthAbs(printerPaperSize.Width, UnitTypeEnum.InHs), Style, this);
                            _printerPaperWidth = GetLengthAbsValue(new LengthAbs(printerPaperSize.Height, UnitTypeEnum.InHs), Style, this);
                        }
                        else
                        {
                            _printerPaperHeight = GetLengthAbsValue(new LengthAbs(printerPaperSize.Height, UnitTypeEnum.InHs), Style, this);
                            _printerPaperWidth = GetLengthAbsValue(new LengthAbs(printerPaperSize.Width, UnitTypeEnum.InHs), Style, this);
                        }
                    }
                    else
                    {
                        // known paper size
                        C1PageSettings.Paper paper = C1PageSettings.PaperByKind(printerPaperSize.Kind);
                        if (ps.DefaultPageSettings.Landscape)
                        {
                            _printerPaperWidth = GetLengthAbsValue((LengthAbs)paper.Height.AsUnit, Style, this);
                            _printerPaperHeight = GetLengthAbsValue((LengthAbs)paper.Width.AsUnit, Style, this);
                        }
                        else
                        {
                            _printerPaperWidth = GetLengthAbsValue((LengthAbs)paper.Width.AsUnit, Style, this);
                            _printerPaperHeight = GetLengthAbsValue((LengthAbs)paper.Height.AsUnit, Style, this);
                        }
                    }
                    return;
                }
            }
            catch
            {
            }
            finally
            {
                // Runs whether the query succeeded, returned early or threw, restoring the FPU
                // state after the printer driver calls.
                Win32.FixFPU();
            }

            UnitTypeEnum unitType;
            double defaultWidth, defaultHeight, defaultSafeMargin;
            // Last resort when no printer supplied a size: the current locale's default paper,
            // whose safe margin is not used here.
            C1PageSettings.GetCurrentLocaleDefaultPaperSize(out defaultWidth, out defaultHeight, out defaultSafeMargin, out unitType);
            _printerPaperWidth = GetLengthAbsValue(new LengthAbs(defaultWidth, unitType), Style, this);
            _printerPaperHeight = GetLengthAbsValue(new LengthAbs(defaultHeight, unitType), Style, this);
        }
        #endregion

        #region Additional Objects
        /// <summary>
        /// Adds a render object at most once: null returns -1, an object already listed returns its
        /// existing index, and a new one returns the index Add gives it.
        /// </summary>
        internal int AddAdditionalObject(RenderObject ro)
        {
            if (ro == null)
            {
                return -1;
            }
            int index = AdditionalObjects.IndexOf(ro);
            if (index >= 0)
            {
                return index;
            }
            return AdditionalObjects.Add(ro);
        }

        #endregion // Additional Objects

        #region Page Numbers

        /// <summary>
        /// Gives every page from _resetPageIndex to the end the same total page count, unless the
        /// document was built with doNotUpdatePageCount or has no pages.
        /// </summary>
        private void UpdatePageCount()
        {
            if (_doNotUpdatePageCount)
            {
                return;
            }
            if (Pages.Count <= 0)
            {
                return;
            }

            InitProgress(ProgressStageEnum.UpdatePageCount, _pages.Count - _resetPageIndex);
            // The total extends the count already on the first page of the run by the pages after
            // it: with 10 pages, _resetPageIndex 4 and that page's PageCountInt 1, pageCount = 1 +
            // 10 - 4 - 1 = 6.
            int pageCount = _pages[_resetPageIndex].PageCountInt + _pages.Count - _resetPageIndex - 1;
            // Progress advances by one per page, matching the 10 - 4 = 6 steps given to
            // InitProgress in that example.
            for (int i = _resetPageIndex; i < _pages.Count; i++)
            {
                _pages[i].PageCount = pageCount;
                _progressCur++;
                GenerateProgressEvent(false);
            }
        }
        #endregion // Page Numbers

        #region Last Page Layout

        /// <summary>
        /// Moves a coordinate back from an object's aligned position to the start of its area,
        /// using the object's flow alignment or, when that is ByParent, the document style's child
        /// alignment.
        /// </summary>
        private void CorrectCoord(RenderFragment rf, ref double coord, double objectSize, double parentAreaSize)
        {
            FlowAlignEnum flowAlign = rf.RenderObject.Style.GetFlowAlign(rf);
            if (flowAlign == FlowAlignEnum.ByParent)
            {
                flowAlign = Style.GetFlowAlignChildren(rf);
            }
            switch (flowAlign)
            {
                case FlowAlignEnum.Center:
                    // No shift when the object fills or exceeds the area; with area 100 and object
                    // 40, Center subtracts 30 and Far subtracts 60, while Near or other values
                    // leave the coordinate unchanged.
                    if (!FC.GEQ(objectSize, parentAreaSize))
                    {
                        coord -= (parentAreaSize - objectSize) / 2;
                    }
                    break;
                case FlowAlignEnum.Far:
                    if (!FC.GEQ(objectSize, parentAreaSize))
                    {
                        coord -= (parentAreaSize - objectSize);
                    }
                    break;
            }
        }

        /// <summary>
        /// Regenerates the body content of the last page when the last page needs its own layout,
        /// so the last page layout's headers and footers can apply.
        /// </summary>
        private void ProcessLastPageLayout()
        {
            if (Pages.Count <= 0)
            {
                return;
            }

            // The flag is set for the whole operation, and the finally block clears it even if
            // regeneration throws.
            _processLastPageLayout = true;
            try
            {
                RebuildCurrentPageLayout();
                // Nothing is done when the current layout takes no fields from the last page
                // layout and headers and footers print on the last page anyway.
                if (!_currentPageLayout.HasFieldsFrom(PageLayouts.LastPage) &&
                    PageLayouts.PrintFooterOnLastPage &&
                    PageLayouts.PrintHeaderOnLastPage)
                {
                    return;
                }

                // Cleared before generation and read after it; if Generate left a page here,
                // PageAdded is raised for it.
                _lastAddedPage = null;

                C1Page originalLastPage = Pages[Pages.Count - 1];
                List<RenderObject> olfList = new List<RenderObject>();
                RenderObject startRo = null;
                foreach (RenderFragment rf in originalLastPage.Fragments)
                {
                    RenderObject ro = rf.RenderObject;
                    // Only body objects are collected; header, footer and other parts on the page
                    // are left alone.
                    if (ro.DocumentPart != _body)
                    {
                        continue;
                    }

                    // The first auto-positioned body object decides where regeneration starts.
                    if (startRo == null && ro.ResolvedInfo.IsAutoPos)
                    {
                        startRo = ro;
                    }

                    if (!olfList.Contains(ro))
                    {
                        // ro can occur on the last page more than once (it used to generate it again and again),
                        // so we use only first occurence
                        olfList.Add(ro);
                    }
                }
                DocPoint startDocPoint = null; // the point for the first of procested render objects was on the original last page
                if (startRo != null)
                {
                    RenderFragment newFragment = startRo.FirstFragment;
                    // If that object began on an earlier page, the start point is its first
                    // fragment's top-left, with alignment undone along the stacking direction.
                    if (newFragment != null && newFragment.Page != originalLastPage)
                    {
                        double x = newFragment.Bounds.Left;
                        double y = newFragment.Bounds.Top;

                        switch (Stacking)
                        {
                            // For block left-to-right stacking, the y coordinate is corrected
                            // against the area height; for top-to-bottom stacking, x against the
                            // area width.
                            case StackingRulesEnum.BlockLeftToRight: //VH
                                CorrectCoord(newFragment, ref y, newFragment.Bounds.Height, newFragment.PageArea.Bounds.Height);
                                break;
                            case StackingRulesEnum.BlockTopToBottom: //HV
                                CorrectCoord(newFragment, ref x, newFragment.Bounds.Width, newFragment.PageArea.Bounds.Width);
                                break;
                        }
                        startDocPoint = new DocPoint((PageColumn)newFragment.PageArea, x, y);
                    }
                }

                // NOTE: Now olfList contains all of the render objects that
                // should be placed on the new page. We cannot place them to DocumentComposite,
                // because they already locate somewhere on the existing page and removing them
                // from there is not so good solution.
                // We solve this problem in following way:
                //  - clears resolution against original last page for list of objects;
                //  - append new page to the end of the document (note that document layout
                //    can be violate, because there can be some objects after the end of this
                //    stream that add other pages, so move pages toward end of doc and ignore it);
                //  - generates the objects again in the body so they are added to the new page.

                // prepare
                foreach (RenderObject ro in olfList)
                {
                    // Every collected object and the original last page are reset before the page
                    // is resolved again against the current layout's page settings.
                    ro.PrepareForReresolving();
                }
                originalLastPage.PrepareForReresolving(_currentPageLayout.PageSettings);


                originalLastPage.Resolve();

                // generate new page and move objects
                if (startDocPoint == null)
                {
                    startDocPoint = new DocPoint(originalLastPage.ResolvedPage.Body[0], (originalLastPage.ResolvedPage.Body[0].Bounds.Left), (originalLastPage.ResolvedPage.Body[0].Bounds.Top));
                }
                _body.Generate(startDocPoint, olfList);

                C1Page lastPage = _lastAddedPage;
                if (lastPage != null)
                {
                    OnPageAdded(lastPage);
                }
            }
            finally
            {
                _processLastPageLayout = false;
            }
        }
        #endregion //Last Page Layout

        #region Generating
        /// <summary>
        /// Removes generated outline nodes at every depth; the index advances only when a node is
        /// kept, so a removal does not skip the next node, and children are searched only for kept
        /// nodes.
        /// </summary>
        private void DeleteGeneratedOutlines(OutlineNodeCollection nodes)
        {
            int i = 0;
            while (i < nodes.Count)
            {
                if (nodes[i].Generated)
                {
                    nodes.RemoveAt(i);
                }
                else
                {
                    DeleteGeneratedOutlines(nodes[i].Children);
                    ++i;
                }
            }
        }

        /// <summary>
        /// Resets everything a generation pass produced: additional objects, warnings, pages and
        /// page counters, then generated data in layouts, outlines, style, body objects and the
        /// script engine.
        /// </summary>
        internal void ClearGeneratedInfo(bool clearCopies, bool clearCalculatedValues)
        {
            _additionalObjects = null;
            _warnings.Clear();
            // Clearing _pages goes through the collection owner hooks, so BeforePagesClear and
            // PagesClear are raised here.
            _pages.Clear();
            _curPageNo = 0;
            _resetPageIndex = 0;

            _pageLayouts.ClearGeneratedInfo(clearCopies, clearCalculatedValues);
            // Generated outline nodes are removed only when copies are cleared too.
            if (clearCopies)
            {
                DeleteGeneratedOutlines(_outlines);
            }

            if (clearCalculatedValues)
            {
                Style.ClearCalculatedValues(clearCopies);
            }

            // Only the body's direct children are called; each child's own ClearGeneratedInfo
            // handles anything below it.
            if (_body.HasChildren)
            {
                foreach (RenderObject ro in _body.Children)
                {
                    ro.ClearGeneratedInfo(clearCopies, clearCalculatedValues);
                }
            }

            _scriptEngine.ClearTemporaryInfo();

            // Keeps only embedded fonts that carry font data.
            _embeddedFonts.RemoveFontsWithoutFontData();
        }

        /// <summary>
        /// Drops per-pass working state, such as progress objects, the page layout holders and the
        /// last added page, while keeping the generated pages themselves.
        /// </summary>
        private void ClearTemporaryInfo()
        {
            _progressObjs.Clear();
            _maxPossiblePages = false;

            // Render objects
            _savedCurrentPageLayout.Clear();
            _userPageLayout.Clear();
            _currentPageLayout.Clear();
            _renderObjectPageLayout.Clear();
            _renderObjectPageLayoutsStack.Clear();
            _lastAddedPage = null;

            // Each page keeps its content and loses only its temporary data, followed by every
            // document part and the data schema.
            foreach (C1Page page in _pages)
            {
                page.ClearTemporaryInfo();
            }

            _pageLayouts.ClearTemporaryInfo();
            _body.ClearTemporaryInfo();
            _header.ClearTemporaryInfo();
            _footer.ClearTemporaryInfo();
            _overlay.ClearTemporaryInfo();
            _waterMark.ClearTemporaryInfo();
            _dataSchema.ClearTemporaryInfo();
        }

        /// <summary>
        /// Generates the document only when it has no pages yet; existing pages are left untouched.
        /// </summary>
        private void ReflowIfEmpty()
        {
            if (Pages.Count == 0)
            {
                Reflow();
            }
        }

        #endregion // Generating

        #region Fonts

        /// <summary>
        /// Builds embedded font subsets from the fonts the document uses, only when FontHandling
        /// embeds fonts.
        /// </summary>
        private void BuildEmbeddedFonts()
        {
            if (FontHandling != FontHandling.EmbedFonts &&
                FontHandling != FontHandling.EmbedActualFonts)
            {
                return;
            }
            foreach (DocumentFont documentFont in _documentFonts)
            {
                FontSubSet fontSubSet = FontSubSet.GetFontSubSet(documentFont.FontFamilyName, documentFont.CoreFontBold, documentFont.CoreFontItalic);
                // Fonts whose subset cannot be loaded are skipped without error.
                if (fontSubSet.IsInvalid)
                {
                    continue;
                }
                // Document fonts that map to the same subset share one embedded font instead of
                // adding duplicates.
                EmbeddedFont foundFont = _embeddedFonts.FindFont(fontSubSet);
                if (foundFont == null)
                {
                    foundFont = new EmbeddedFont(fontSubSet);
                    _embeddedFonts.Add(foundFont);
                }
                // In All mode, or when the font recorded no code ranges, no glyph ranges are added
                // beyond what the embedded font already holds.
                if (_fontProcessingOptions.EmbeddedFontsGlyphsBuildMode != EmbeddedFontsGlyphsBuildMode.All &&
                    documentFont.HasCodeRanges)
                {
                    switch (_fontProcessingOptions.EmbeddedFontsGlyphsBuildMode)
                    {
                        // UsedChars adds the empty range and then exactly the recorded code
                        // ranges.
                        case EmbeddedFontsGlyphsBuildMode.UsedChars:
                            foundFont.AddGlyphs(UnicodeRangeEnum.Empty);
                            foundFont.AddGlyphs(documentFont.CodeRanges);
                            break;
                        // UnicodeRanges widens each used code to its whole Unicode block: every
                        // code from First to Last inclusive adds the range that contains it.
                        case EmbeddedFontsGlyphsBuildMode.UnicodeRanges:
                            foundFont.AddGlyphs(UnicodeRangeEnum.Empty);
                            foreach (CodeRange codeRange in documentFont.CodeRanges)
                            {
                                for (int i = codeRange.First; i <= codeRange.Last; i++)
                                {
                                    foundFont.AddGlyphs(UnicodeRange.GetRangeByCode((ushort)i));
                                }
                            }
                            break;
                    }
                }
            }
        }
        #endregion Fonts

        #region misc

        /// <summary>
        /// The base class is disposed first, then the creation graphics holder and the print
        /// document; nulling the fields makes a second call skip them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (_creationGraphicsHolder != null)
            {
                _creationGraphicsHolder.Dispose();
                _creationGraphicsHolder = null;
            }
            if (_printDoc != null)
            {
                _printDoc.Dispose();
                _printDoc = null;
            }
        }
        #endregion // misc

        #region Protected Methods
        //--------------------------------------------------------------------
        //--------------------------- service methods ------------------------
        //--------------------------------------------------------------------

        protected internal virtual void OnInputValueChanged(RenderInputBase renderObject)
        {
            // Each raiser checks its private delegate for null, so an event with no subscribers
            // does nothing.
            if (_inputValueChanged != null)
                _inputValueChanged(this, new InputValueChangedEventArgs(renderObject));
        }

        protected virtual void OnFormsStyleChanged()
        {
            if (_formsStyleChanged != null)
                _formsStyleChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises the document generate event.
        /// </summary>
        protected virtual void OnGenerateDocument()
        {
            if (_generateDocument != null)
                _generateDocument(this, EventArgs.Empty);
        }

        /// <summary>
        /// Fires the <see cref="PageConfigure"/> event.
        /// </summary>
        /// <param name="page">The physical page just created.</param>
        protected virtual PageLayout OnPageConfigure(C1Page page)
        {
            // The layout a handler puts in the event args becomes the page's layout; choosing one
            // runs CheckAllowNonReflowableDocs before it is returned, and no handler or no layout
            // returns null.
            if (_pageConfigure != null)
            {
                PageConfigureEventArgs e = new PageConfigureEventArgs(page, null);
                _pageConfigure(this, e);
                if (e.PageLayout != null)
                {
                    CheckAllowNonReflowableDocs();
                    return e.PageLayout;
                }
            }
            return null;
        }

        /// <summary>
        /// Fires the <see cref="PageAdded"/> event.
        /// </summary>
        /// <param name="page">The physical page just added.</param>
        protected virtual void OnPageAdded(C1Page page)
        {
            if (_pageAdded != null)
            {
                PageEventArgs e = new PageEventArgs(page);
                _pageAdded(this, e);
            }
            // In start/end document mode each added page also raises LongOperation with
            // GeneratingComplete and false.
            if (IsStartEndDocMode)
            {
                OnLongOperation(GeneratingComplete, false);
            }
        }

        /// <summary>
        /// Fires the <see cref="PageUpdated"/> event.
        /// </summary>
        /// <param name="page">The physical page being updated.</param>
        protected virtual void OnPageUpdated(C1Page page)
        {
            if (_pageUpdated != null)
            {
                PageEventArgs e = new PageEventArgs(page);
                _pageUpdated(this, e);
            }
        }

        /// <summary>
        /// Fires the <see cref="PageChanged"/> event.
        /// </summary>
        /// <param name="page">The physical page being changed.</param>
        protected internal virtual void OnPageChanged(C1Page page)
        {
            if (_pageChanged != null)
            {
                PageEventArgs e = new PageEventArgs(page);
                _pageChanged(this, e);
            }
        }

        /// <summary>
        /// Fires the <see cref="PageDeleted"/> event.
        /// </summary>
        /// <param name="page">The physical page just removed from the collection.</param>
        protected virtual void OnPageDeleted(C1Page page)
        {
            if (_pageDeleted != null)
            {
                PageEventArgs e = new PageEventArgs(page);
                _pageDeleted(this, e);
            }
        }

        /// <summary>
        /// Fires the <see cref="BeforePagesClear"/> event.
        /// </summary>
        protected virtual void OnBeforePagesClear()
        {
            if (_beforePagesClear != null)
                _beforePagesClear(this, EventArgs.Empty);
        }

        /// <summary>
        /// Fires the <see cref="PagesClear"/> event.
        /// </summary>
        protected virtual void OnPagesClear()
        {
            if (_pagesClear != null)
                _pagesClear(this, EventArgs.Empty);
        }

        /// <summary>
        /// Fires the <see cref="DocumentStarting"/> event.
        /// </summary>
        protected virtual void OnDocumentStarting()
        {
            if (_documentStarting != null)
                _documentStarting(this, EventArgs.Empty);
        }

        /// <summary>
        /// Executes document start script.
        /// </summary>
        protected virtual void ExecuteDocumentStartingScript()
        {
            // The script text runs on ScriptEngine with the document as context.
            ScriptEngine.Execute(_documentStartingScript, this);
        }

        /// <summary>
        /// Fires the <see cref="DocumentEnded"/> event.
        /// </summary>
        protected virtual void OnDocumentEnded()
        {
            if (_documentEnded != null)
                _documentEnded(this, EventArgs.Empty);
        }

        /// <summary>
        /// Executes document end script.
        /// </summary>
        protected virtual void ExecuteDocumentEndedScript()
        {
            ScriptEngine.Execute(_documentEndedScript, this);
        }

        #endregion // Protected Methods

        /// <summary>
        /// Stamps generation and revision times; the two DateTime.Now reads can differ slightly.
        /// </summary>
        private void UpdateDates()
        {
            UsageInfo.GeneratedDateTime = DateTime.Now;
            _documentInfo.RevisionTime = DateTime.Now;

            // MinValue means no creation time was set, so the first revision time becomes the
            // creation time and later calls leave it as is.
            if (_documentInfo.CreationTime == DateTime.MinValue)
            {
                _documentInfo.CreationTime = _documentInfo.RevisionTime;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual void CustomMethod() { }
        #region Design-time
        /// <summary>
        /// Marks designer loading and resets the changed flag; EndInit clears the loading mark and
        /// then rebuilds the creation graphics from the loaded properties.
        /// </summary>
        internal void BeginInit()
        {
            _designTimeInitializing = true;
            _creationPropertiesChanged = false;
        }

        internal void EndInit()
        {
            _designTimeInitializing = false;
            InitCreationGraphicsAfterDesignTimeDeserialization();
        }

        #endregion Design-time

        /// <summary>
        /// Fills the static list once: installed font families whose names appear in
        /// s_PredefinedFontNames, in the installed collection's order.
        /// </summary>
        private static void InitPredefinedFonts()
        {
            if (s_PredefinedFontFamilies != null)
            {
                return;
            }
            s_PredefinedFontFamilies = new List<FontFamily>();
            foreach (FontFamily fontFamily in new System.Drawing.Text.InstalledFontCollection().Families)
            {
                int j;
                // Linear search; j reaching the array length means the family has no match and is
                // not added.
                for (j = 0; j < s_PredefinedFontNames.Length; j++)
                {
                    if (fontFamily.Name == s_PredefinedFontNames[j])
                        break;
                }
                if (j < s_PredefinedFontNames.Length)
                    s_PredefinedFontFamilies.Add(fontFamily);
            }
        }

        /// <summary>
        /// Splits text into runs that the font supports and runs that it lacks; whitespace never
        /// starts a new run, and only an unsupported character above code 255 opens an unsupported
        /// run.
        /// </summary>
        private static string[] SplitByMetrics(FontSubSet fss, string text)
        {
            int start = 0;
            bool m = false;
            List<string> splittedText = new List<string>();
            for (int i = 0; i < text.Length; i++)
            {
                if (char.IsWhiteSpace(text[i]))
                {
                    continue;
                }
                ushort c = text[i];
                bool supported = fss.IsCharSupported(text[i]);
                // m marks that the current run is unsupported; if the subset supports a, b and c
                // but not 中, "ab中c" gives "ab", "中" and "c".
                if (!supported && !m)
                {
                    if (c > 255)
                    {
                        // When the text starts with such a character, the first piece added is an
                        // empty string.
                        splittedText.Add(text.Substring(start, i - start));
                        m = true;
                        start = i;
                    }
                }
                else
                    if (supported && m)
                    {
                        splittedText.Add(text.Substring(start, i - start));
                        m = false;
                        start = i;
                    }
            }
            // The tail from the last break is always added, so even empty text gives one element.
            splittedText.Add(text.Substring(start));
            return splittedText.ToArray();
        }

        /// <summary>
        /// Picks the predefined font with the lowest weight that has glyphs for some of the text;
        /// weight 0 stops the search early, and null means no font has any glyphs for it.
        /// </summary>
        private static FontSubSet GetAlternativeFont(string text, FontSubSet current)
        {
            bool rightToLeft = FontShaping.IsRightToLeft(text);
            int maxWeight = int.MaxValue;
            InitPredefinedFonts();
            FontStyle style = FontStyle.Regular;
            if (current.CoreFontBold)
            {
                style |= FontStyle.Bold;
            }
            if (current.CoreFontItalic)
            {
                style |= FontStyle.Italic;
            }
            FontSubSet result = null;
            foreach (FontFamily fontFamily in s_PredefinedFontFamilies)
            {
                // Candidates must offer the current bold and italic style and load a valid subset.
                if (!fontFamily.IsStyleAvailable(style))
                    continue;

                FontSubSet fontSubSet = FontSubSet.GetFontSubSet(fontFamily.Name, current.CoreFontBold, current.CoreFontItalic);
                if (fontSubSet.IsInvalid)
                    continue;
                int count = fontSubSet.GetCountMetrics(text);
                if (count <= 0)
                {
                    continue;
                }
                // The first candidate is accepted regardless of pitch; after that, candidates
                // whose fixed pitch differs from the current font are skipped.
                if (result != null && current.IsFixedPitch != fontSubSet.IsFixedPitch)
                {
                    continue;
                }
                // Weight adds the Panose difference, the family class for right-to-left text, and
                // a penalty for missing glyphs: 8 of 10 characters covered adds 2 × 16384 / 10 =
                // 3276.
                int weight = current.GetDiffPanoseIndex(fontSubSet);
                if (rightToLeft)
                    weight += fontSubSet.FamilyClass;
                weight += (text.Length - count) * 0x4000 / text.Length;
                if (weight < maxWeight)
                {
                    maxWeight = weight;
                    result = fontSubSet;
                    if (weight == 0)
                        break;
                }
            }
            return result;
        }
    }
}
