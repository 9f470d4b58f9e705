/*
 * Exposes the document's generation state, options, script text and events, and adapts the
 * document to several interfaces. Most "current" members answer null or -1 unless the busy state
 * is Generating, and read the body's current flow point when one exists. The explicit interface
 * members present the document as a location (its first page), as a script context with no binding
 * or link, and as a paged document read through Pages. Nested helpers collect distinct fonts from
 * styles, render objects and page layouts, pick a close match by size and style, and track render
 * objects with a fragment count. A named dictionary holds items, images and icons, each of which
 * persists one property under ID 1001 in native form and as XML elements.
 */
using C1.Util;
using System;
using System.ComponentModel;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Xml.Serialization;
using SmartAssembly.Attributes;
using C1.FenleVel.DataBinding;
using C1.FenleVel.Localization;
using C1.FenleVel.NativeSerialization;
using C1.FenleVel.Scripting;
using C1.FenleVel.Serialization;

namespace C1.FenleVel
{
    public partial class TelviLor : Component, IStyleOwner, ICollectionOwner, IDocumentLocation, IC1FormatVersionProvider, IC1NativeSerializable, IC1SerializableObject, IScriptContext, IC1Document, System.ComponentModel.ISupportInitialize 
    {
        #region Public properties
        /// <summary>
        /// Gets the page layout that is current while the document is generating, or null otherwise.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PageLayout CurrentPageLayout
        {
            // The stored layout is never returned outside generation, so callers get null in any
            // other busy state even if the field is set.
            get
            {
                if (IsGenerating)
                    return _currentPageLayout;
                return null;
            }
        }

        /// <summary>
        /// Gets the first accept button found on the pages of the document, or null.
        /// </summary>
        [Browsable(false)]
        public RenderInputButton AcceptButton
        {
            get
            {
                // Pages are scanned in collection order and the first non-null button wins. With
                // accept buttons on pages 2 and 5, only the one on page 2 is returned; an empty
                // Pages collection yields null.
                foreach (C1Page page in _pages)
                {
                    RenderInputButton button = page.AcceptButton;
                    if (button != null)
                        return button;
                }
                return null;
            }
        }

        /// <summary>
        /// This and the next three graphics properties pass straight through to the body object,
        /// without the IsGenerating guard that CurrentPage and the flow-size properties use.
        /// </summary>
        [Browsable(false)]
        public RenderGraphics CurrentBlockRenderGraphics
        {
            get { return _body.CurrentBlockRenderGraphics; }
        }

        [Browsable(false)]
        public Graphics CurrentBlockGraphics
        {
            get { return _body.CurrentBlockGraphics; }
        }

        [Browsable(false)]
        public RenderGraphics CurrentDirectRenderGraphics
        {
            get { return _body.CurrentDirectRenderGraphics; }
        }

        [Browsable(false)]
        public Graphics CurrentDirectGraphics
        {
            get { return _body.CurrentDirectGraphics; }
        }

        /// <summary>
        /// Gets a value indicating whether the document is being generated.
        /// </summary>
        [Browsable(false)]
        public bool IsGenerating
        {
            // Only the Generating busy state counts. This value gates CurrentPageLayout,
            // CurrentPage, CurrentPageArea and the available flow sizes, and the Cancel setter
            // checks the same state.
            get { return _busyState == BusyStateEnum.Generating; }
        }

        [Browsable(false)]
        public bool IsStartEndDocMode
        {
            // True only for the StartEndDoc creation mode; every other mode gives false.
            get { return _creationMode == DocumentCreationMode.StartEndDoc; }
        }

        [Browsable(false)]
        [XmlIgnore]
        public bool Reflowable
        {
            // Stored as one bit of the shared flags field. The setter is internal, and
            // AfterDeserialization adjusts the flag from the stream's format version through
            // FixReflowableFlag.
            get { return GetFlag(c_flgReflowable); }
            internal set { SetFlag(c_flgReflowable, value); }
        }

        [Browsable(false)]
        public WarningCollection Warnings
        {
            get { return _warnings; }
        }

        [Browsable(false)]
        [Obsolete("Use Warnings instead")]
        public GenerateErrorEnum ErrorCode
        {
            get
            {
                // Only the first warning is reported. With three warnings the code of warnings[0]
                // is returned and the others are ignored; an empty collection maps to
                // GenerateErrorEnum.None.
                if (_warnings.Count > 0)
                    return _warnings[0].Code;
                return GenerateErrorEnum.None;
            }
        }

        [Browsable(false)]
        [Obsolete("Use Warnings instead")]
        public string ErrorDesc
        {
            get
            {
                // Mirrors ErrorCode by returning the first warning's description, or an empty
                // string rather than null when there are no warnings.
                if (_warnings.Count > 0)
                    return _warnings[0].Description;
                return string.Empty;
            }
        }

        [C1TypeSerialization(C1TypeSerializationEnum.None)]
        [Browsable(false)]
        public C1PageCollection Pages
        {
            get { return _pages; }
        }

        [C1TypeSerialization(C1TypeSerializationEnum.None)]
        [Browsable(false)]
        public C1DataSchema DataSchema
        {
            get { return _dataSchema; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the generation should be cancelled.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Cancel
        {
            get { return _cancel; }
            set
            {
                // Only true is acted on: assigning false does nothing, so the flag cannot be
                // cleared through this property. Requesting cancellation while the busy state is
                // not Generating throws.
                if (value)
                {
                    if (_busyState != BusyStateEnum.Generating)
                        throw new Exception(Strings.TelviLor.Errors.DocumentNotInGeneratingState);
                    _cancel = value;
                }
            }
        }

        [Browsable(false)]
        public C1Page CurrentPage
        {
            get
            {
                // Resolution runs in this order: null outside generation, then an explicitly
                // stored _currentPage, then the first page while the body has no flow point yet,
                // then the page of the current flow point.
                if (!IsGenerating)
                    return null;
                if (_currentPage != null)
                    return _currentPage;
                if (_body.CurDocPoint == null)
                    return _pages[0];
                return _body.CurDocPoint.Page;
            }
            internal set
            {
                // Moving needs a live flow point, so it is refused outside generation and before
                // the body has created one.
                if (!IsGenerating || _body.CurDocPoint == null)
                    throw new NotSupportedException();
                // The target must belong to this document and have a resolved page with at least
                // one body column, because the flow point is placed in column 0.
                if (value == null || value.Document != this || value.ResolvedPage == null || value.ResolvedPage.Body.ColumnCount <= 0)
                    throw new ArgumentException();
                // The flow point moves to the top-left of the first column and is then attached to
                // that column. A column with bounds left 10 and top 20 puts the point at (10, 20).
                _body.CurDocPoint.X = value.ResolvedPage.Body[0].Bounds.Left;
                _body.CurDocPoint.Y = value.ResolvedPage.Body[0].Bounds.Top;
                _body.CurDocPoint.Column = value.ResolvedPage.Body[0];
            }
        }

        [Browsable(false)]
        public PageAreaBase CurrentPageArea
        {
            get
            {
                // Reports the column of the flow point, so the result is null both outside
                // generation and before the body has a flow point.
                if (!IsGenerating)
                    return null;
                if (_body.CurDocPoint != null)
                    return _body.CurDocPoint.Column;
                return null;
            }
        }

        [Browsable(false)]
        public double AvailableBlockFlowHeight
        {
            get
            {
                // -1 marks "no flow point or not generating" and is distinct from a real remaining
                // height of zero.
                if (!IsGenerating)
                    return -1d;
                if (_body.CurDocPoint == null)
                    return -1d;
                return _body.CurDocPoint.AvailHeight;
            }
        }

        [Browsable(false)]
        public double AvailableBlockFlowWidth
        {
            get
            {
                // Same -1 convention as AvailableBlockFlowHeight, applied to the remaining width.
                if (!IsGenerating)
                    return -1d;
                if (_body.CurDocPoint == null)
                    return -1d;
                return _body.CurDocPoint.AvailWidth;
            }
        }

        /// <summary>
        /// There is no setter. With Content visibility the designer serializes the members of the
        /// existing options object in place instead of assigning a new object; CompatibilityOptions
        /// and FontProcessingOptions below follow the same pattern.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [C1TypeSerialization(C1TypeSerializationEnum.None)]
        [C1Category("TelviLor")]
        [C1Description("TelviLor.ScriptingOptions", "Specifies scripting options for the current document.")]
        public ScriptingOptions ScriptingOptions
        {
            get { return _scriptingOptions; }
        }

        [C1Category("TelviLor")]
        [C1Description("TelviLor.CompatibilityOptions", "Specifies compatibility with previous versions of TelviLor.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [C1TypeSerialization(C1TypeSerializationEnum.None)]
        public CompatibilityOptions CompatibilityOptions
        {
            get { return _compatibilityOptions; }
        }

        [C1Category("TelviLor")]
        [C1Description("TelviLor.FontProcessingOptions", "Specifies how font subtitution and embedding are handled when the document generates.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [C1TypeSerialization(C1TypeSerializationEnum.None)]
        public FontProcessingOptions FontProcessingOptions
        {
            get { return _fontProcessingOptions; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [XmlIgnore]
        public string DocumentFileName
        {
            get { return _usageInfo.LastFileName; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string DocumentDirectoryName
        {
            get
            {
                // An empty name short-circuits to an empty string, so GetDirectoryName is never
                // called on an empty path.
                if (DocumentFileName.Length <= 0)
                    return string.Empty;
                // Any exception from GetDirectoryName, such as one for invalid path characters,
                // becomes an empty string. A root path such as C:\ makes GetDirectoryName return
                // null, which is passed through unchanged.
                try
                {
                    return System.IO.Path.GetDirectoryName(DocumentFileName);
                }
                catch
                {
                    return string.Empty;
                }
            }
        }

        [C1Category("TelviLor.Script")]
        [C1Description("TelviLor.DocumentStartingScript", "Specifies the script that is executed when the current document starts generating.")]
        [XmlAttribute("DocumentStartingScript")]
        public string DocumentStartingScript
        {
            get
            {
                // A null field is reported as an empty string, so readers never see null. The
                // setter stores whatever it is given, including null.
                if (_documentStartingScript != null)
                    return _documentStartingScript;
                return string.Empty;
            }
            set { _documentStartingScript = value; }
        }

        [C1Category("TelviLor.Script")]
        [C1Description("TelviLor.DocumentEndedScript", "Specifies the script that is executed when the current document has finished generating.")]
        [XmlAttribute("DocumentEndedScript")]
        public string DocumentEndedScript
        {
            get
            {
                // Same null-to-empty mapping as the other script properties, so an unset script
                // and an empty one read the same.
                if (_documentEndedScript != null)
                    return _documentEndedScript;
                return string.Empty;
            }
            set { _documentEndedScript = value; }
        }

        [C1Category("TelviLor.Script")]
        [C1Description("TelviLor.PageConfigureScript", "Specifies the script that is executed when a new page is added to the document.")]
        [XmlAttribute("PageConfigureScript")]
        public string PageConfigureScript
        {
            get
            {
                if (_pageConfigureScript != null)
                    return _pageConfigureScript;
                return string.Empty;
            }
            set { _pageConfigureScript = value; }
        }

        [C1Category("TelviLor.Script")]
        [C1Description("TelviLor.ErrorScript", "Specifies the script that is executed when an error occurs in a script attached to the document.")]
        [XmlAttribute("ErrorScript")]
        public string ErrorScript
        {
            get
            {
                if (_errorScript != null)
                    return _errorScript;
                return string.Empty;
            }
            set { _errorScript = value; }
        }

        /// <summary>
        /// Gets the version of the assembly containing this class.
        /// </summary>
        public static string AssemblyVersion
        {
            // Reads the version of the assembly that defines TelviLor, not the calling or entry
            // assembly, and formats it with Version.ToString(), for example
            // major.minor.build.revision.
            get { return typeof(TelviLor).Assembly.GetName().Version.ToString(); }
        }
        #endregion

        #region Public events
        /// <summary>
        /// Each event uses explicit add/remove accessors that combine handlers into a private
        /// delegate field. Handlers run in subscription order when that field is invoked.
        /// </summary>
        [C1Description("TelviLor.DocumentStarting", "Occurs when the document generation is starting.")]
        public event EventHandler DocumentStarting
        {
            add { _documentStarting += value; }
            remove { _documentStarting -= value; }
        }

        [C1Description("TelviLor.DocumentEnded", "Occurs when the document generation completes.")]
        public event EventHandler DocumentEnded
        {
            add { _documentEnded += value; }
            remove { _documentEnded -= value; }
        }

        [C1Description("TelviLor.PageConfigure", "Occurs when a new empty page has been created and added to the document's Pages collection, but has not been generated yet. Use this method only to change the layout of the page.")]
        public event PageConfigureEventHandler PageConfigure
        {
            add { _pageConfigure += value; }
            remove { _pageConfigure -= value; }
        }

        [C1Description("TelviLor.PageAdded", "Occurs during document generation when a page has been generated and added to the Pages collection, and the next page is about to be generated.")]
        public event PageEventHandler PageAdded
        {
            add { _pageAdded += value; }
            remove { _pageAdded -= value; }
        }

        [C1Description("TelviLor.PageUpdated", "Occurs when a page of the document has been updated. Fires very often during document generation when fragments of objects are added to, or removed from the page.")]
        public event PageEventHandler PageUpdated
        {
            add { _pageUpdated += value; }
            remove { _pageUpdated -= value; }
        }

        [C1Description("TelviLor.PageChanged", "Occurs when an already generated page of the document has been changed, for example when the PageCount variable on the page needs to be updated.")]
        public event PageEventHandler PageChanged
        {
            add { _pageChanged += value; }
            remove { _pageChanged -= value; }
        }

        [C1Description("TelviLor.PageDeleted", "Occurs when the page has been removed from the document's Pages collection. This event cannot fire during document generation.")]
        public event PageEventHandler PageDeleted
        {
            add { _pageDeleted += value; }
            remove { _pageDeleted -= value; }
        }

        [C1Description("TelviLor.PagesClear", "Occurs when the Pages collection has been cleared.")]
        public event EventHandler PagesClear
        {
            add { _pagesClear += value; }
            remove { _pagesClear -= value; }
        }

        [C1Description("TelviLor.BeforePagesClear", "Occurs when the Pages collection is about to be cleared.")]
        public event EventHandler BeforePagesClear
        {
            add { _beforePagesClear += value; }
            remove { _beforePagesClear -= value; }
        }

        [C1Description("TelviLor.GenerateDocument", "Occurs when the document needs to be generated. Allows user to build the document content in an event handler.")]
        public event EventHandler GenerateDocument
        {
            add { _generateDocument += value; }
            remove { _generateDocument -= value; }
        }

        [C1Description("TelviLor.InputValueChanged", "Occurs when the value of a RenderInputBase object within the document has been changed.")]
        public event InputValueChangedEventHandler InputValueChanged
        {
            add { _inputValueChanged += value; }
            remove { _inputValueChanged -= value; }
        }

        [C1Description("TelviLor.FormsStyleChanged", "Occurs when the FormsStyle property value changes.")]
        public event EventHandler FormsStyleChanged
        {
            add { _formsStyleChanged += value; }
            remove { _formsStyleChanged -= value; }
        }
        #endregion

        #region IDocumentLocation
        /// <summary>
        /// The document as a whole is located at its first page: the index is 0 when any page
        /// exists, otherwise -1.
        /// </summary>
        int IDocumentLocation.PageIndex
        {
            get
            {
                if (_pages.Count > 0)
                    return 0;
                return -1;
            }
        }

        int IDocumentLocation.PageNo
        {
            get
            {
                // Returns the page number stored on the first page, which need not equal its index
                // plus one.
                if (_pages.Count > 0)
                    return _pages[0].PageNo;
                return -1;
            }
        }

        RectangleD IDocumentLocation.Location
        {
            get
            {
                // Unlike PageIndex and PageNo, which fall back to -1, this throws when there is no
                // first page or it has no resolved page, because there are no bounds to report.
                if (_pages.Count <= 0 || _pages[0].ResolvedPage == null)
                    throw new Exception(Strings.TelviLor.Errors.DocumentHasNoPages);
                return _pages[0].ResolvedPage.Bounds;
            }
        }

        UnitTypeEnum IDocumentLocation.LocationUnit
        {
            // Unit and DPI come from the document's resolved unit and creation DPI, so Location is
            // expressed in those terms.
            get { return ResolvedUnit; }
        }

        float IDocumentLocation.LocationDpi
        {
            get { return CreationDpi; }
        }
        #endregion

        #region IC1SerializableObject
        /// <summary>
        /// Nothing is stored; the parent passed in during deserialization is ignored.
        /// </summary>
        void IC1SerializableObject.SetParent(object parent)
        {
        }

        void IC1SerializableObject.AfterDeserialization(SerializerBase serializer)
        {
            // The steps run in this order: loaded objects are pointed back at this document,
            // creation graphics are rebuilt, a script engine is created, and finally Reflowable is
            // adjusted using the format version of the stream that was just read.
            SetDocumentOfLoadedObjects();
            InitCreationGraphicsAfterDeserialization();
            CreateScriptEngine();
            FixReflowableFlag(serializer.FormatVersion);
        }

        string IC1SerializableObject.Text
        {
            // No text is held: the getter always returns null and assignments are discarded.
            get { return null; }
            set { }
        }
        #endregion

        #region IScriptContext
        TelviLor IScriptContext.Document
        {
            get { return this; }
        }

        C1Page IScriptContext.Page
        {
            // Uses CurrentPage, so scripts see null as the page outside generation.
            get { return CurrentPage; }
        }

        C1DataBinding IScriptContext.GetActiveDataBinding()
        {
            // At document level there is no active data binding; the Hyperlink and LinkTarget
            // members below likewise return null.
            return null;
        }

        C1Hyperlink IScriptContext.Hyperlink
        {
            get { return null; }
        }

        C1LinkTarget IScriptContext.LinkTarget
        {
            get { return null; }
        }
        #endregion

        #region IC1Document
        int IC1Document.PageCount
        {
            get { return Pages.Count; }
        }

        Metafile IC1Document.PageAsMetafile(int pageIndex, PageDrawParams pdp)
        {
            // The page is rendered against the document's creation graphics. The index goes
            // straight to the Pages indexer.
            return Pages[pageIndex].AsMetafile(CreationGraphics, pdp);
        }

        int IC1Document.GetPageNo(int pageIndex)
        {
            // The index is a position in Pages, while PageNo is the number stored on that page.
            return Pages[pageIndex].PageNo;
        }

        C1AnchorInfo IC1Document.FindAnchor(string anchorName)
        {
            return FindAnchor(anchorName);
        }

        DocumentLocation IC1Document.GetPageDocumentLocation(int pageIndex)
        {
            // Out-of-range indexes give null instead of an exception. With 3 pages, index 3 or -1
            // returns null, while index 2 returns a location for the last page.
            if (pageIndex < 0 || pageIndex >= Pages.Count)
                return null;
            return new DocumentLocation(Pages[pageIndex]);
        }
        #endregion

        #region ISupportInitialize
        void System.ComponentModel.ISupportInitialize.BeginInit()
        {
            // Both interface methods forward to the class's own BeginInit and EndInit, so designer
            // code and direct callers run the same logic.
            BeginInit();
        }

        void System.ComponentModel.ISupportInitialize.EndInit()
        {
            EndInit();
        }
        #endregion

        #region Nested types
        #region Internal classes area
        /// <summary>
        /// Groups fonts by name in a hashtable whose values are ArrayLists, so fonts of one name
        /// but different size or style share a bucket. AddRenderObject hands this collector to the
        /// render object's GetFonts, and GetFonts here flattens all buckets.
        /// </summary>
        internal class UniqueFonts
        {
            private Hashtable _fonts = new Hashtable();

            /// <summary>
            /// Shorthand for the full overload with underline and strikeout both requested off.
            /// </summary>
            public Font FindFont(string fontName, float fontSize, bool bold, bool italic)
            {
                return FindFont(fontName, fontSize, bold, italic, false, false);
            }

            public Font FindFont(string fontName, float fontSize, bool bold, bool italic, bool underline, bool strikeout)
            {
                Font findFont = null;
                // The search starts at float.MaxValue so that the first acceptable candidate
                // always replaces it. Only fonts with the requested name and the same bold and
                // italic flags are scored.
                float withSelectiveFontDiff = float.MaxValue;

                if (_fonts.Contains(fontName))
                {
                    ArrayList fonts = (ArrayList)_fonts[fontName];

                    foreach (Font curfont in fonts)
                    {
                        float withSelectiveFontDiff0 = Math.Abs(curfont.Size - fontSize);
                        
                        // Use "neighbour" fonts if exact not found
                        if ((bold == curfont.Bold) && (italic == curfont.Italic))
                        {
                            // A difference in underline or strikeout costs 0.3 on top of the size
                            // gap. A plain font 0.2pt off (score 0.2) therefore beats an
                            // underlined font of the exact size (score 0.3).
                            if ((underline != curfont.Underline) || (strikeout != curfont.Strikeout))
                                withSelectiveFontDiff0 += 0.3f;

                            // Scores of 0.6 or more are rejected: for a 10pt request a 10.7pt font
                            // scores 0.7 and is skipped. Because the comparison is strict, the
                            // earlier font in the bucket keeps the match on equal scores.
                            if ((withSelectiveFontDiff > withSelectiveFontDiff0) && (withSelectiveFontDiff0 < 0.6f))
                            {
                                findFont = curfont;
                                withSelectiveFontDiff = withSelectiveFontDiff0;
                            }
                        }
                    }
                }
                // Null when the name is unknown or no candidate scored under 0.6.
                return findFont;
            }

            public void AddFont(Font font)
            {
                // Duplicates are detected with ArrayList.Contains, which uses Font.Equals, so a
                // separate instance with the same family, size, style and unit counts as present.
                // Any exception, such as the one a null font raises at font.Name, is swallowed and
                // the font is simply not added.
                try
                {
                    if (_fonts.Contains(font.Name))
                    {
                        ArrayList fonts = (ArrayList)_fonts[font.Name];
                        if (!fonts.Contains(font))
                            fonts.Add(font);
                    }
                    else
                    {
                        ArrayList fonts = new ArrayList();
                        fonts.Add(font);
                        _fonts.Add(font.Name, fonts);
                    }
                }
                catch
                {
                }
            }

            public void AddStyle(Style style)
            {
                // Asks the style for its font with null as the fallback and skips any non-Font
                // result. Child styles are then walked recursively, depth first.
                Font font = style.GetPropValueNoDef(Style.c_propFont, null) as Font;
                if (font != null)
                    AddFont(font);

                if (style.HasChildren)
                {
                    foreach (Style childStyle in style.Children)
                        AddStyle(childStyle);
                }
            }

            public void AddRenderObject(RenderObject ro)
            {
                ro.GetFonts(this);
            }

            public void AddRenderObjectCollection(RenderObjectCollection roc)
            {
                foreach (RenderObject ro in roc)
                    AddRenderObject(ro);
            }

            public void AddPageLayout(PageLayout pageLayout)
            {
                // Only the header, overlay, footer and watermark of a layout are scanned; any of
                // them may be null and is then skipped.
                if (pageLayout.PageHeader != null)
                    AddRenderObject(pageLayout.PageHeader);
                if (pageLayout.Overlay != null)
                    AddRenderObject(pageLayout.Overlay);
                if (pageLayout.PageFooter != null)
                    AddRenderObject(pageLayout.PageFooter);
                if (pageLayout.Watermark != null)
                    AddRenderObject(pageLayout.Watermark);
            }

            public Font[] GetFonts()
            {
                // Bucket order follows hashtable enumeration, which is unspecified, while fonts
                // within a bucket keep insertion order. An empty collector gives a zero-length
                // array.
                ArrayList al = new ArrayList();
                foreach (ArrayList fonts in _fonts.Values)
                    al.AddRange(fonts);
                return (Font[])al.ToArray(typeof(Font));
            }
            #endregion
        }
        
        /// <summary>
        /// Value pair of a length and its FontSubSet. Copies of the struct are independent, but
        /// they refer to the same FontSubSet object.
        /// </summary>
        internal struct FontGlyphRange
        {
            public int Length;
            public FontSubSet FontSubSet;
            public FontGlyphRange(int length, FontSubSet fontSubSet)
            {
                Length = length;
                FontSubSet = fontSubSet;
            }
        }

        /// <summary>
        /// Pairs a render object with an integer fragment count recorded for it; both fields are
        /// public and mutable.
        /// </summary>
        private class ProgressObjectInfo
        {
            public RenderObject RenderObject;
            public int LastFragmentCount;

            public ProgressObjectInfo(RenderObject renderObject, int lastFragmentCount):
                base()
            {
                RenderObject = renderObject;
                LastFragmentCount = lastFragmentCount;
            }
        }

        /// <summary>
        /// Typed wrapper over CollectionBase's InnerList. Duplicate render objects are not
        /// prevented by Add.
        /// </summary>
        private class ProgressObjectInfoCollection: CollectionBase
        {
            public int Add(ProgressObjectInfo poi)
            {
                return InnerList.Add(poi);
            }

            public int IndexByRenderObject(RenderObject ro)
            {
                // Linear scan comparing with ==; returns the first matching position, or -1 when
                // the object is absent.
                for (int i = 0; i < Count; i++)
                {
                    if (this[i].RenderObject == ro)
                        return i;
                }
                return -1;
            }
            
            public ProgressObjectInfo this[int index]
            {
                // Read-only positional access; an out-of-range index throws from the underlying
                // ArrayList.
                get { return (ProgressObjectInfo)InnerList[index]; }
            }
        }

        /// <summary>
        /// Declaration order makes GenerateDocument 0 and UpdatePageCount 1.
        /// </summary>
        private enum ProgressStageEnum
        {
            GenerateDocument,
            UpdatePageCount,
        }
        #endregion
    }

    #region Dictionary
    /// <summary>
    /// Base class for all objects that can be placed within a dictionary (images, icons and so on).
    /// </summary>
    [C1ClassSerialization(true)]
    public abstract class DictionaryItem : NamedCollectionItem
    {
        #region ** constructor
        /// <summary>
        /// Skips the name check. An item built this way, for example through the public
        /// parameterless constructors of DictionaryImage and DictionaryIcon, starts without a name.
        /// </summary>
        internal DictionaryItem()
            : base()
        {
        }

        /// <summary>
        /// Creates a new item of the dictionary.
        /// </summary>
        /// <param name="name">Name of the dictionary item.</param>
        public DictionaryItem(string name)
            : base()
        {
            // A null or empty name is rejected before SetNameInt stores it, so items built with
            // this constructor always carry a non-empty name.
            if (string.IsNullOrEmpty(name))
                throw new Exception(Strings.DictionaryItem.Errors.NameCantBeNullOrEmpty);
            SetNameInt(name);
        }
        #endregion

        #region ** overrides
        protected override void SetName(string newName)
        {
            // Renaming enforces the same non-empty rule before the base class applies the new
            // name.
            if (string.IsNullOrEmpty(newName))
                throw new Exception(Strings.DictionaryItem.Errors.NameCantBeNullOrEmpty);

            base.SetName(newName);
        }
        #endregion

        #region ** object model: Owner
        /// <summary>
        /// Gets the Collection that contains this item, or null if this item is not owned by a collection.
        /// </summary>        
        public new Dictionary Owner
        {
            // The base owner is cast to Dictionary, so this is null when the item is unowned. The
            // cast throws if the item sits in a collection of another type.
            get { return (Dictionary)base.Owner; }
        }
        #endregion
    }

    /// <summary>
    /// Represents a Dictionary that can contain any objects derived from the DictionaryItem base class.
    /// </summary>
    /// <remarks>
    /// The dictionary is stored within a document or a component. Every item of the dictionary must have a
    /// unique name (case insensitive).
    /// </remarks>
    public class Dictionary : NamedCollection
    {
        #region ** constructors
        /// <summary>
        /// Both constructors are internal, so dictionaries are created only inside this assembly.
        /// The overload that takes an owner lets Document find the owning TelviLor.
        /// </summary>
        internal Dictionary()
            : base()
        {
        }
        internal Dictionary(ICollectionOwner owner)
            : base(owner)
        {
        }
        #endregion

        #region ** NamedCollection abstraction
        protected internal override Type GetItemType()
        {
            // Returns the abstract DictionaryItem, the common base of DictionaryImage and
            // DictionaryIcon.
            return typeof(DictionaryItem);
        }
        #endregion

        #region ** object model
        public int Add(DictionaryItem di)
        {
            // Returns the position reported by the base AddInt.
            return AddInt(di);
        }

        public void Remove(DictionaryItem di)
        {
            RemoveInt(di);
        }

        /// <summary>
        /// Gets the owner document for this dictionary. Can be null.
        /// </summary>
        public TelviLor Document
        {
            // The as cast yields null when there is no owner or the owner is some other
            // ICollectionOwner.
            get { return Owner as TelviLor; }
        }

        /// <summary>
        /// Gets the dictionary item by its name. Will return null if an item with the specified name wasn't found.
        /// </summary>
        public DictionaryItem this[string index]
        {
            get
            {
                // Null or empty keys return null without a search, since items cannot be given an
                // empty name through the checked paths. A name that is not found also gives null
                // instead of throwing.
                if ((index == null) || (index.Length == 0))
                    return null;

                int i = IndexOfName(index);
                if (i >= 0)
                    return (DictionaryItem)GetByIndex(i);

                return null;
            }
        }
        public DictionaryItem this[int index]
        {
            // Positional access goes straight to the base GetByIndex and SetByIndex, so an
            // out-of-range index is handled there rather than turned into null as the name indexer
            // does.
            get { return (DictionaryItem)GetByIndex(index); }
            set { SetByIndex(index, value); }
        }
        #endregion
    }
    #endregion

    #region DictionaryImage
    /// <summary>
    /// Represents an image to be stored within the Images dictionary.
    /// </summary>
    [C1ClassSerialization(true)]
    public class DictionaryImage : DictionaryItem
    {
        #region ** fields
        /// <summary>
        /// Holds an image.
        /// </summary>        
        private Image _image;
        #endregion
        #region ** serialization Prop IDs

        /// <summary>
        /// Prop ID of the first prop of this class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal new const int c_pidFirst        = 1001;

        /// <summary>
        /// The image ID equals this class's c_pidFirst, which hides the base constant. Image is the
        /// only property this class adds on top of the inherited IDs.
        /// </summary>
        private const int c_pidImage             = 1001;

        #endregion

        #region ** constructors

        /// <summary>
        /// Uses DictionaryItem's internal constructor, so the item has no name until one is
        /// assigned.
        /// </summary>
        public DictionaryImage()
            : base()
        {
        }
        public DictionaryImage(string name)
            : base(name)
        {
        }
        public DictionaryImage(string name, Image image)
            : base(name)
        {
            // The image reference is stored as given, not cloned.
            _image = image;
        }

        #endregion

        #region ** data persistence

        internal override void NS_Serialize(C1.FenleVel.NativeSerialization.C1WriterBase writer)
        {
            // Inherited properties are written first, then the image under c_pidImage. The write
            // helper's name indicates the image is skipped when null.
            base.NS_Serialize(writer);
            writer.WriteImagePropIfNotNull(c_pidImage, _image);
        }

        internal override void NS_DeserializeProp(C1.FenleVel.NativeSerialization.C1ReaderBase reader)
        {
            // Props this class does not own fall through to the base, so inherited properties are
            // still read.
            switch (reader.PropId)
            {
                case c_pidImage:        //strc: "Image"
                    _image = reader.ReadImage();
                    break;
                default:
                    base.NS_DeserializeProp(reader);
                    break;
            }
        }

        [XmlElement("Image")]
        [C1C1dOnlySerializable]
        [C1TypeSerialization(C1TypeSerializationEnum.None)]
        private C1.FenleVel.Serialization.C1DImageData _imageData
        {
            // Each read wraps the current image in a new C1DImageData; a write keeps only the
            // wrapper's Image.
            get { return new C1.FenleVel.Serialization.C1DImageData(_image); }
            set { _image = value.Image; }
        }

        [Obfuscation(Exclude = true)]
        [DoNotObfuscate]
        protected bool ShouldSerializeImage()
        {
            // False for an item without an image, so no Image element needs to be produced for it.
            return _image != null;
        }

        [XmlElement("OpenXmlImage")]
        [C1OpenXmlOnlySerializable]
        [C1OpenXmlSerialization(true, "dictionary/images")]
        [C1TypeSerialization(C1TypeSerializationEnum.None)]
        private Image _openXmlImageData
        {
            // The same field exposed without a wrapper for the OpenXml format. Both XML properties
            // read and write _image, so loading either format sets the image.
            get { return _image; }
            set { _image = value; }
        }

        [Obfuscation(Exclude = true)]
        [DoNotObfuscate]
        protected bool ShouldSerializeOpenXmlImage()
        {
            return _image != null;
        }

        #endregion

        #region ** overrides
        public override void AssignFrom(NamedCollectionItem source)
        {
            // Only the image is copied, and it is cloned so the two items do not share one Image
            // object. The base AssignFrom is not called.
            DictionaryImage di = source as DictionaryImage;
            if (di != null)
            {
                if (di._image == null)
                    _image = null;
                else
                    _image = (Image)di._image.Clone();
            }
            else
            {
                // A source of any other type copies nothing. Debug.Assert reports this only in
                // builds with DEBUG defined; other builds carry on silently.
                Debug.Assert(false, Strings.DictionaryImage.Errors.UnsupportedSourceType);
            }
        }
        #endregion

        #region ** object model

        /// <summary>
        /// Gets or sets an image of this item.
        /// </summary>
        public Image Image
        {
            // Get and set hand over the reference directly: no copy is made and the previous image
            // is not disposed.
            get { return _image; }
            set { _image = value; }
        }
        #endregion
    }
    #endregion

    #region DictionaryIcon
    /// <summary>
    /// Represents an icon to be stored within the Icons dictionary.
    /// </summary>
    [C1ClassSerialization(true)]
    public class DictionaryIcon : DictionaryItem
    {
        #region ** fields
        /// <summary>
        /// Holds an icon.
        /// </summary>        
        private Icon _icon;
        #endregion
        #region ** serialization Prop IDs

        /// <summary>
        /// Prop ID of the first prop of this class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal new const int c_pidFirst = 1001;

        /// <summary>
        /// Icon counterpart of c_pidImage: the single added property sits at this class's first ID.
        /// </summary>
        private const int c_pidIcon = 1001;

        #endregion

        #region ** constructors

        /// <summary>
        /// Creates an unnamed icon item through DictionaryItem's internal constructor.
        /// </summary>
        public DictionaryIcon()
            : base()
        {
        }
        public DictionaryIcon(string name)
            : base(name)
        {
        }
        public DictionaryIcon(string name, Icon icon)
            : base(name)
        {
            // The icon is kept by reference, not cloned.
            _icon = icon;
        }

        #endregion

        #region ** data persistence

        internal override void NS_Serialize(C1.FenleVel.NativeSerialization.C1WriterBase writer)
        {
            // Inherited properties go first; the icon follows under c_pidIcon through a write
            // helper named for skipping null.
            base.NS_Serialize(writer);
            writer.WriteIconPropIfNotNull(c_pidIcon, _icon);
        }

        internal override void NS_DeserializeProp(C1.FenleVel.NativeSerialization.C1ReaderBase reader)
        {
            // The icon ID is handled here, and every other ID is passed to the base reader.
            switch (reader.PropId)
            {
                case c_pidIcon:        //strc: "Icon"
                    _icon = reader.ReadIcon();
                    break;
                default:
                    base.NS_DeserializeProp(reader);
                    break;
            }
        }

        [XmlElement("Icon")]
        [C1C1dOnlySerializable]
        [C1TypeSerialization(C1TypeSerializationEnum.None)]
        private C1.FenleVel.Serialization.C1DIconData _iconData
        {
            // A fresh C1DIconData wrapper is built on every read, and a write takes only its Icon.
            get { return new C1.FenleVel.Serialization.C1DIconData(_icon); }
            set { _icon = value.Icon; }
        }

        [Obfuscation(Exclude = true)]
        [DoNotObfuscate]
        protected bool ShouldSerializeIcon()
        {
            // False when no icon is held.
            return _icon != null;
        }

        [XmlElement("OpenXmlIcon")]
        [C1OpenXmlOnlySerializable]
        [C1OpenXmlSerialization(true, "dictionary/icons")]
        [C1TypeSerialization(C1TypeSerializationEnum.None)]
        private Icon _openXmlIconData
        {
            // OpenXml view of the same _icon field, so loading either XML format fills the one
            // icon.
            get { return _icon; }
            set { _icon = value; }
        }

        [Obfuscation(Exclude = true)]
        [DoNotObfuscate]
        protected bool ShouldSerializeOpenXmlIcon()
        {
            return _icon != null;
        }

        #endregion

        #region ** overrides
        public override void AssignFrom(NamedCollectionItem source)
        {
            // Copies only the icon, cloning it so the two items hold separate Icon objects; the
            // base AssignFrom is not called.
            DictionaryIcon di = source as DictionaryIcon;
            if (di != null)
            {
                if (di._icon == null)
                    _icon = null;
                else
                    _icon = (Icon)di._icon.Clone();
            }
            else
            {
                // A source of another type leaves this item unchanged; the assert fires only in
                // builds with DEBUG defined.
                Debug.Assert(false, Strings.DictionaryIcon.Errors.UnsupportedSourceType);
            }
        }
        #endregion

        #region ** object model

        /// <summary>
        /// Gets or sets an icon of this item.
        /// </summary>
        public Icon Icon
        {
            // Direct access to the stored reference, with no copy and no disposal of a replaced
            // icon.
            get { return _icon; }
            set { _icon = value; }
        }
        #endregion
    }
    #endregion
}
