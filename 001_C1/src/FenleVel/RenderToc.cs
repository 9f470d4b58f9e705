/*
 * Builds tables of contents: RenderToc is an area whose children must be RenderTocItem paragraphs,
 * and each item's nesting level is stored as left spacing in its style, a whole multiple of the
 * TOC's LevelSpacing. The AddItem overloads turn a page number, render object or paragraph into a
 * hyperlink and all reach the overload that creates the item, adds its text and sets the indent.
 * Level reads that indent back by dividing it by the same spacing. Page-number display, right
 * alignment and link placement are bits in the TOC's flag word. Fill character and level spacing
 * go through native serialization and are copied by AssignFrom.
 */
using System;
using System.ComponentModel;
using C1.FenleVel.Serialization;
using C1.FenleVel.NativeSerialization;
using C1.FenleVel.Localization;

using System.Xml.Serialization;

namespace C1.FenleVel
{
    /// <summary>
    /// Represents an item in a table of contents.
    /// </summary>
    public class RenderTocItem : RenderParagraph
    {
        /// <summary>
        /// Creates an instance of the <see cref="RenderTocItem"/> class.
        /// </summary>
        public RenderTocItem()
            : base()
        {
        }

        /// <summary>
        /// Obsolete. Do not use.
        /// </summary>
        /// <param name="renderToc">Not used.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public RenderTocItem(RenderToc renderToc)
            : base(renderToc.Document)
        {
            // Adding the item to the TOC's children makes it a child of that TOC, after the base
            // constructor has taken the TOC's document.
            renderToc.Children.Add(this);
        }

        /// <summary>
        /// Event handler for when the render TOC is added to the parent.
        /// </summary>
        /// <param name="parent">The parent.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected internal override void OnParentAdd(RenderObject parent)
        {
            // The base handler runs first; the parent type check follows it.
            base.OnParentAdd(parent);

            // A null parent is let through without any check.
            if (parent != null)
            {
                // Any parent other than a RenderToc throws, and the message names the parent's
                // type.
                if (!(parent is RenderToc))
                    throw new Exception(string.Format(Strings.RenderTocItem.Errors.InvalidParent, parent.GetType().Name));
            }
        }

        /// <include file='Doc/RenderTocItem.xml' path='Class/Property[@name="RenderToc"]/*' />
        public RenderToc RenderToc
        {
            // Null when the item has no parent or its parent is not a RenderToc.
            get { return Parent as RenderToc; }
        }

        /// <summary>
        /// True if currently has some text to render, false if not.
        /// </summary>
        public override bool HasText
        {
            get
            {
                // An item with no content still has text to render when its TOC shows page
                // numbers, because the page number is drawn.
                return HasContent || (RenderToc != null && RenderToc.ShowPageNumbers);
            }
        }

        /// <summary>
        /// Gets the total text length of the content plus the length reserved for the page number.
        /// </summary>
        /// <returns>The text length of the content plus the page number placeholder.</returns>
        public override int TextLength
        {
            get
            {
                // Three characters are reserved for the page number on top of the content length;
                // content of 10 characters gives 13.
                return base.TextLength + "???".Length;
            }
        }

        /// <summary>
        /// Gets and/or sets the level of the item in the table of contents.
        /// </summary>
        public int Level
        {
            get
            {
                // With no left spacing in the item's own style the item counts as level 1.
                LengthAbs indent = (LengthAbs)Style.GetPropValue(Style.c_propSpacingLeft, null);
                if (indent == null)
                    return 1;
                // Needs the item to sit under a RenderToc; the cast holds because the LevelSpacing
                // setter accepts only absolute units.
                LengthAbs oneTabStop = (LengthAbs)RenderToc.LevelSpacing.AsUnit;
                // Both lengths are converted to inches at the document's creation DPI, so a
                // spacing in millimetres can be compared with an indent in points.
                double oneTabInInches = Utils.ConvertUnits(oneTabStop.Value, oneTabStop.Units, UnitTypeEnum.Inch, Document.CreationDpi, Document.CreationDpi);
                double indentInInches = Utils.ConvertUnits(indent.Value, indent.Units, UnitTypeEnum.Inch, Document.CreationDpi, Document.CreationDpi);

                if (Document.FC.L(indentInInches, oneTabInInches))
                    return 1;
                // Integer truncation drops any partial step: spacing 10 mm and indent 25 mm give
                // 2.5, cast to 2, plus 1, so level 3.
                return (int)(indentInInches / oneTabInInches) + 1;
            }
            set
            {
                // Level 1 clears the spacing instead of storing zero, so the getter's null branch
                // returns 1.
                if (value == 1)
                {
                    Style.SetPropValue(Style.c_propSpacingLeft, null);
                }
                else
                {
                    LengthAbs oneTabStop = (LengthAbs)RenderToc.LevelSpacing.AsUnit;
                    // Stores (level - 1) steps in the step's own units: level 3 with 10 mm spacing
                    // stores 20 mm, which the getter reads back as 3.
                    Style.SetPropValue(Style.c_propSpacingLeft, new LengthAbs(oneTabStop.Value * (value - 1), oneTabStop.Units));
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override RenderTextFragmentBase CreateFragment()
        {
            // Items lay out through their own fragment type instead of the plain paragraph
            // fragment.
            return new RenderTocItemFragment(this);
        }
    }

    /// <summary>
    /// Represents a TOC component.
    /// </summary>
    public class RenderToc : RenderArea
    {
        #region Class constants

        /// <summary>
        /// The flag constants are single bits held in the object's flag word and read and written
        /// through GetFlag and SetFlag.
        /// </summary>
        internal const int c_flgShowPageNumbers = 0x00000010;
        internal const int c_flgPageNumbersAtRight = 0x00000020;
        internal const int c_flgLinksOnPageNumbersOnly = 0x00000040;
        internal const int c_flgRenderTocMax = 0x00000080;

        /// <include file='Doc/RenderToc.xml' path='Class/Member[@name="c_DefFillChar"]/*' />
        [EditorBrowsable(EditorBrowsableState.Never)]
        public const char c_DefFillChar = '.';

        #endregion

        #region constructors

        /// <include file='Doc/RenderToc.xml' path='Class/Constructor[@name="constructor1"]/*' />
        public RenderToc() : this(null) { }
		/// <summary>
		/// Obsolete. Do not use.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public RenderToc(TelviLor document)
			: base(document)
		{
		}

        #endregion

        #region NativeSerialization
        ///@{ NativeSerialization group
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal new const int c_pidFirst = 2001;
        /// <summary>
        /// Native property ids count from this class's c_pidFirst of 2001, which hides the
        /// inherited constant.
        /// </summary>
        private const int c_pidFillChar = c_pidFirst + 0;
        private const int c_pidLevelSpacing = c_pidFirst + 1;
        ///@}

        internal override void NS_Serialize(C1WriterBase writer)
        {
            // Inherited properties are written first; each of the two TOC fields is written
            // together with its default.
            base.NS_Serialize(writer);
            writer.WriteCharProp(c_pidFillChar, _fillChar, c_DefFillChar);
            writer.WriteStructProp(c_pidLevelSpacing, _levelSpacing, c_DefLevelSpacing);
        }

        internal override void NS_DeserializeProp(C1ReaderBase reader)
        {
            // Ids this class does not own are passed to the base so inherited properties still
            // load.
            switch (reader.PropId)
            {
                case c_pidFillChar: _fillChar = reader.ReadChar(); break;
                // The stored level spacing is read by reference straight into the field.
                case c_pidLevelSpacing: reader.ReadStruct(ref _levelSpacing); break;
                default: base.NS_DeserializeProp(reader); break;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// The default spacing between two levels of the table of contents.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static Unit c_DefLevelSpacing = new Unit(10d, UnitTypeEnum.Mm);
        /// <summary>
        /// This field has no initializer; InitRenderObject gives it the default spacing.
        /// </summary>
        [XmlAttribute("LevelSpacing")]
        private Unit _levelSpacing;

        /// <summary>
        /// The default fill character is a dot.
        /// </summary>
        [XmlAttribute("FillChar"), DefaultValue(c_DefFillChar)]
        private char _fillChar = c_DefFillChar;
        #endregion

        #region Property Persistence
        [System.Reflection.Obfuscation(Exclude = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        protected bool ShouldSerializeLevelSpacing()
        {
            // Level spacing is persisted only when it differs from the 10 mm default.
            return !_levelSpacing.Equals(c_DefLevelSpacing);
        }
        #endregion

        #region RenderObject overridables

        /// <include file='Doc/RenderToc.xml' path='Class/Method[@name="CreateSame"]/*' />
        protected override RenderObject CreateSame()
        {
            return new RenderToc(Document);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void InitRenderObject()
        {
            base.InitRenderObject();

            // Without this seed AddItem and Level would work from an unset spacing.
            _levelSpacing = c_DefLevelSpacing;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override int GetDefaultFlags()
        {
            // New TOCs show page numbers at the right edge by default, while
            // links-on-page-numbers-only stays off.
            return base.GetDefaultFlags()
                | c_flgShowPageNumbers
                | c_flgPageNumbersAtRight
                | 1
                ;
        }

        /// <include file='Doc/RenderToc.xml' path='Class/Method[@name="GetDefaultSplitVertBehavior"]/*' />
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override SplitBehaviorEnum GetDefaultSplitVertBehavior()
        {
            return SplitBehaviorEnum.SplitIfNeeded;
        }

        /// <summary>
        /// Called after a child has been added to this component
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected internal override void OnChildAdd(RenderObject child)
        {
            base.OnChildAdd(child);
        }

        /// <include file='Doc/RenderToc.xml' path='Class/Method[@name="AssignFrom2"]/*' />
        public override void AssignFrom(RenderObject source, bool assignDataBinding, bool assignChildren, bool assignAnchors, bool assignHyperlink, bool assignName, bool assignStyle)
        {
            // The base copies the shared state first; fill character and spacing are copied only
            // when the source is also a RenderToc.
            base.AssignFrom(source, assignDataBinding, assignChildren, assignAnchors, assignHyperlink, assignName, assignStyle);

            RenderToc rt = source as RenderToc;
            if (rt != null)
            {
                _fillChar = rt._fillChar;
                _levelSpacing = rt._levelSpacing;
            }
        }
        #endregion

        /// <include file='Doc/RenderToc.xml' path='Class/Method[@name="AddItemStrTextC1HyperlinkInt32"]/*' />
        public RenderTocItem AddItem(string text, C1Hyperlink hyperlink)
        {
            return AddItem(text, hyperlink, 1);
        }

        /// <include file='Doc/RenderToc.xml' path='Class/Method[@name="AddItemStrTextC1HyperlinkInt32Int32"]/*' />
        public RenderTocItem AddItem(string text, C1Hyperlink hyperlink, int level)
        {
            // This constructor also adds the new item to this TOC's children.
            RenderTocItem item = new RenderTocItem(this);
            // The caller's text becomes the item's content; the hyperlink is set on the whole
            // item.
            item.Content.AddText(text);
            item.Hyperlink = hyperlink;

            // Level 1 or lower leaves spacing unset so the item reads back as level 1; level 4
            // with 10 mm spacing stores 30 mm.
            if (level > 1)
                item.Style.SetPropValue(Style.c_propSpacingLeft, new LengthAbs(_levelSpacing.Value * (level - 1), _levelSpacing.Units));

            return item;
        }

        /// <include file='Doc/RenderToc.xml' path='Class/Method[@name="AddItemStrTextInt32Int32"]/*' />
        public RenderTocItem AddItem(string text, int pageNo)
        {
            // A page number becomes a hyperlink to that page at level 1.
            return AddItem(text, new C1Hyperlink(new C1LinkTargetPage(pageNo)));
        }

        /// <include file='Doc/RenderToc.xml' path='Class/Method[@name="AddItemStrTextInt32Int32Int32"]/*' />
        public RenderTocItem AddItem(string text, int pageNo, int level)
        {
            return AddItem(text, new C1Hyperlink(new C1LinkTargetPage(pageNo)), level);
        }

        /// <include file='Doc/RenderToc.xml' path='Class/Method[@name="AddItemStrTextRenderObjectTarget"]/*' />
        public RenderTocItem AddItem(string text, RenderObject target)
        {
            return AddItem(text, target, 1);
        }

        /// <include file='Doc/RenderToc.xml' path='Class/Method[@name="AddItemStrTextRenderObjectTargetInt32"]/*' />
        public RenderTocItem AddItem(string text, RenderObject target, int level)
        {
            // A render object target becomes a link to its location in the document.
            return AddItem(text, new C1Hyperlink(new C1LinkTargetDocumentLocation(target)), level);
        }

        /// <include file='Doc/RenderToc.xml' path='Class/Method[@name="AddItemStrTextParagraphTarget"]/*' />
        public RenderTocItem AddItem(string text, ParagraphObject target)
        {
            return AddItem(text, target, 1);
        }

        /// <include file='Doc/RenderToc.xml' path='Class/Method[@name="AddItemStrTextParagraphTargetInt32"]/*' />
        public RenderTocItem AddItem(string text, ParagraphObject target, int level)
        {
            return AddItem(text, new C1Hyperlink(new C1LinkTargetDocumentLocation(target)), level);
        }

        /// <include file='Doc/RenderToc.xml' path='Class/Property[@name="ShowPageNumbers"]/*' />
        public bool ShowPageNumbers
        {
            get { return GetFlag(c_flgShowPageNumbers); }
            set { SetFlag(c_flgShowPageNumbers, value); }
        }

        /// <include file='Doc/RenderToc.xml' path='Class/Property[@name="PageNumbersAtRight"]/*' />
        public bool PageNumbersAtRight
        {
            get { return GetFlag(c_flgPageNumbersAtRight); }
            set { SetFlag(c_flgPageNumbersAtRight, value); }
        }

        /// <include file='Doc/RenderToc.xml' path='Class/Property[@name="LinksOnPageNumbersOnly"]/*' />
        public bool LinksOnPageNumbersOnly
        {
            get { return GetFlag(c_flgLinksOnPageNumbersOnly); }
            set { SetFlag(c_flgLinksOnPageNumbersOnly, value); }
        }

        /// <include file='Doc/RenderToc.xml' path='Class/Property[@name="FillChar"]/*' />
        public char FillChar
        {
            get { return _fillChar; }
            set { _fillChar = value; }
        }

        /// <include file='Doc/RenderToc.xml' path='Class/Property[@name="LevelSpacing"]/*' />
        public Unit LevelSpacing
        {
            get { return _levelSpacing; }
            set
            {
                // Only absolute units are accepted, because Level casts this value to an absolute
                // length and AddItem multiplies it by the level.
                if (!value.IsAbs)
                    throw new Exception(string.Format(Strings.RenderToc.Errors.InvalidLineSpacing, value.ToString()));

                _levelSpacing = value;
            }
        }
    }
}
