using System;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;

namespace C1.ElbeLio.Objects
{
    /// <summary>
    /// Implements paragraph of document.
    /// </summary>
    internal class RtfParagraph : RtfFilledObject, IRtfContent, IEnumerable, IDocumentContent, IContent
    {
        #region Private Fields

        private RtfParagraphContent _content;
        private RtfParagraphStyle _style;
        private RtfHorizontalAlignment _align;
        private Font _font;
        private Color _foreColor;
        private float _firstIndent;
        private int _leftChars = -1;
        private float _leftIndent;
        private float _rightIndent;
        private float _spacesBefore;
        private float _spacesAfter;
        private float _spaceBetweenLines;
        private float _leading;
        private float _height;
        private int _tableLevel;
        private bool _clip;
        private bool _wrap;
        private bool _pageBreakBefore;
        private RtfTextFlow _textFlow;
        private List<float> _tabIndents;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RtfParagraph"/> class.
        /// </summary>
        public RtfParagraph()
        {
            _content = new RtfParagraphContent(this);
            _tabIndents = new List<float>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RtfParagraph"/> class.
        /// </summary>
        /// <param name="owner">The <see cref="RtfObject"/> containing this instance.</param>
        public RtfParagraph(RtfObject owner)
            : base(owner)
        {
            _content = new RtfParagraphContent(this);
            _tabIndents = new List<float>();
            Init();
        }
        #endregion Public Constructors

        /// <summary>
        /// The default distance in points between lines of text in paragraph of document.
        /// </summary>
        public const float DefaultSpaceBetweenLines = 12f;

        #region Public Properties

        /// <summary>
        /// Gets or sets a value that indicates the indent in twips of line that contains the beginning of paragraph.
        /// </summary>
        /// <value>
        /// The value of the indent in twips of first line that contains the beginning of paragraph.
        /// The default value is 0.
        /// </value>
        public float FirstLineIndent
        {
            get
            {
                return _firstIndent;
            }

            set
            {
                _firstIndent = value;
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates the number of characters by which the first line that contains the beginning of paragraph is indented.
        /// </summary>
        /// <value>
        /// The number of characters by which the line that contains the beginning of paragraph is indented.
        /// The default value is -1.
        /// </value>
        public int LeftChars
        {
            get
            {
                return _leftChars;
            }

            set
            {
                _leftChars = value;
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates the distance in twips between left margin and left edge of paragraph's text body.
        /// </summary>
        /// <value>
        /// The size of the left indent in twips. The default value is 0.
        /// </value>
        public float LeftIndent
        {
            get
            {
                return _leftIndent;
            }

            set
            {
                _leftIndent = value;
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates the distance in twips between right margin and right edge of paragraph's text body.
        /// </summary>
        /// <value>
        /// The value of the right indent in twips. The default value is 0.
        /// </value>
        public float RightIndent
        {
            get
            {
                return _rightIndent;
            }

            set
            {
                _rightIndent = value;
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates the spacing in twips that is added before paragraph.
        /// </summary>
        /// <value>
        /// The value of spacing in twips that is added before paragraph.
        /// The default value is 0.
        /// </value>
        public float SpacesBefore
        {
            get
            {
                return _spacesBefore;
            }

            set
            {
                // Any value that is not positive is stored as 0.0001 rather than 0, so the stored
                // value stays above zero and WriteFormat's positive check still emits an "sb"
                // control. Negative input is replaced, not kept.
                _spacesBefore = value > 0 ? value : 0.0001f;
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates the spacing in twips that is added after paragraph.
        /// </summary>
        /// <value>
        /// The value of spacing in twips that is added after paragraph.
        /// The default value is 0.
        /// </value>
        public float SpacesAfter
        {
            get
            {
                return _spacesAfter;
            }

            set
            {
                // Same rule as SpacesBefore: anything that is not positive becomes 0.0001, which
                // stays above zero and still passes the positive check in WriteFormat.
                _spacesAfter = value > 0 ? value : 0.0001f;
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates the spacing in points between lines of text in paragraph.
        /// </summary>
        /// <value>
        /// The value of spacing in points between lines of text in paragraph.
        /// The default value is 12f.
        /// </value>
        public float SpaceBetweenLines
        {
            get
            {
                return _spaceBetweenLines;
            }

            set
            {
                _spaceBetweenLines = value;
            }
        }

        /// <summary>
        /// Gets or sets paragraph indents for tab positions.
        /// </summary>
        /// <value>
        /// An array that defines the paragraph indents for tab positions. Measured in twips.
        /// An empty array if indents for tab positions are not defined.
        /// </value>
        public float[] TabIndents
        {
            get
            {
                if (_tabIndents == null)
                    return new float[0];

                return _tabIndents.ToArray();
            }

            set
            {
                // Null or an empty array clears the list to null instead of emptying it. The
                // getter then returns a new empty array, and WriteFormat writes no tab stops.
                if (value == null || value.Length == 0)
                {
                    _tabIndents = null;
                    return;
                }

                if (_tabIndents == null)
                    _tabIndents = new List<float>();

                // Existing entries are overwritten in place and extra ones are appended. When the
                // new array is shorter, the leftover old entries past its length are removed.
                int i = 0;
                while (i < value.Length)
                {
                    if (i < _tabIndents.Count)
                        _tabIndents[i] = value[i];
                    else
                        _tabIndents.Add(value[i]);

                    i++;
                }

                if (_tabIndents.Count > value.Length)
                    _tabIndents.RemoveRange(value.Length, _tabIndents.Count - value.Length);

                _tabIndents.Sort();
            }
        }

        /// <summary>
        /// Gets a collection which contains the paragraph's content.
        /// </summary>
        public RtfParagraphContent Content
        {
            get { return _content; }
        }

        /// <summary>
        /// Gets or sets a paragraph style that defines properties for this paragraph.
        /// </summary>
        public RtfParagraphStyle Style
        {
            get
            {
                return _style;
            }

            set
            {
                _style = value;
            }
        }

        #endregion Public Properties

        #region Public Formatting Properties

        /// <summary>
        /// Gets or sets the <see cref="Font"/> that is applied to text content of this paragraph.
        /// </summary>
        /// <value>
        /// The <see cref="Font"/> that is applied to text content of this paragraph.
        /// The default value is <see cref="ElbeLioDocument.DefaultFont"/>.
        /// </value>
        public Font Font
        {
            get
            {
                // Without an explicit font, the font comes from the style's paragraph if a style
                // is set, otherwise from the document default. Setting null therefore restores
                // inheritance.
                if (_font == null)
                    return _style == null ? Document.DefaultFont : _style.Paragraph.Font;
                return _font;
            }

            set
            {
                _font = value;
            }
        }

        /// <summary>
        /// Gets or sets the paragraph's text color.
        /// </summary>
        /// <value>
        /// The paragraph's text <see cref="Color"/>.
        /// The default value is <see cref="System.Drawing.Color.Black"/>.
        /// </value>
        public Color ForeColor
        {
            get
            {
                // The empty colour set by Init stands for "not set" and is reported as opaque
                // black.
                return RtfColor.IsEmpty(_foreColor) ? Color.FromArgb(255, 0, 0, 0) : _foreColor;
            }

            set
            {
                // A changed colour is pushed onto every string run already in the content. Runs
                // added later do not pick it up, and setting the same value again does not touch
                // the runs.
                if (_foreColor != value)
                {
                    foreach (object item in _content)
                    {
                        var str = item as RtfString;
                        if (str != null)
                            str.ForeColor = value;
                    }

                    _foreColor = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets paragraph horizontal alignment.
        /// </summary>
        /// <value>
        /// One of the <see cref="RtfHorizontalAlignment"/> values.
        /// The default value is <see cref="RtfHorizontalAlignment.Undefined"/>.
        /// </value>
        public RtfHorizontalAlignment Alignment
        {
            get
            {
                // A style with a defined alignment overrides the paragraph's own value. In that
                // case, setting Alignment changes the stored field but not what the getter
                // returns.
                if (_style != null && _style.Paragraph.Alignment != RtfHorizontalAlignment.Undefined)
                    return _style.Paragraph.Alignment;
                return _align;
            }

            set
            {
                // Assigning also records the value as the document's current alignment, which
                // affects paragraphs that later depend on it.
                Document.CurrentAlignment = _align = value;
            }
        }

        /// <summary>
        /// Gets or sets distance from baseline of line to style line of this line.
        /// </summary>
        /// <value>
        /// Value of distance from baseline of line to style line of this line in twips.
        /// </value>
        public float Leading
        {
            get
            {
                return _leading;
            }

            set
            {
                _leading = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the paragraph is clipped.
        /// </summary>
        /// <value>
        /// <see langword="true"/> if the paragraph will be clipped in case of exceeding row's height; otherwise, <see langword="false"/>.
        /// The default value is <see langword="true"/>.
        /// </value>
        public bool Clipped
        {
            get { return _clip; }
            set { _clip = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the paragraph is wrapped by words.
        /// </summary>
        /// <value>
        /// <see langword="true"/> if the paragraph will be wrapped by words; otherwise, <see langword="false"/>.
        /// The default value is <see langword="true"/>.
        /// </value>
        public bool WordWrap
        {
            get { return _wrap; }
            set { _wrap = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to start the paragraph on a new page.
        /// </summary>
        /// <value>
        /// <see langword="true"/> if the paragraph will be started on a new page; otherwise, <see langword="false"/>.
        /// The default value is <see langword="false"/>.
        /// </value>
        public bool PageBreakBefore
        {
            get { return _pageBreakBefore; }
            set { _pageBreakBefore = value; }
        }

        /// <summary>
        /// Gets or sets the <see cref="RtfTextFlow"/> that will be used for rendering the text in this paragraph.
        /// </summary>
        /// <value>
        /// One of the <see cref="RtfTextFlow"/> values, which determines the flow direction of the paragraph.
        /// The default value is <see cref="RtfTextFlow.LeftToRight"/>.
        /// </value>
        public RtfTextFlow TextFlow
        {
            get { return _textFlow; }
            set { _textFlow = value; }
        }

        /// <summary>
        /// Gets or sets an optional height of this paragraph.
        /// </summary>
        /// <value>
        /// Height of this paragraph in twips. The default value is 0.
        /// </value>
        public float Height
        {
            get { return _height; }
            set { _height = value; }
        }
        #endregion

        #region Internal Properties

        /// <summary>
        /// Gets a string data of paragraph.
        /// </summary>
        /// <value>
        /// The <see cref="string"/> data of paragraph.
        /// </value>
        internal string Text
        {
            get
            {
                var builder = new StringBuilder();
                foreach (object item in Content)
                {
                    // Every element that is not a string run, such as a picture or list text,
                    // appears in the text as a line break.
                    if (item is RtfString)
                        builder.Append(((RtfString)item).Text);
                    else
                        builder.Append(Environment.NewLine);
                }
                return builder.ToString();
            }
        }

        /// <summary>
        /// Gets a nested level of table containing this paragraph.
        /// </summary>
        /// <value>
        /// The nested level of <see cref="RtfTable"/> containing this paragraph.
        /// </value>
        internal int TableLevel
        {
            get
            {
                // A level read from "itap" is used only when it is above 1. Otherwise the depth is
                // counted from the enclosing cells, so a top-level paragraph gives 0.
                if (_tableLevel > 1)
                    return _tableLevel;

                return Owner.GetCountOwners(typeof(RtfCell));
            }
        }

        /// <summary>
        /// Gets the indicator of the paragraph which does not contain significant data.
        /// </summary>
        /// <value>
        /// <see langword="true"/> if the paragraph's text is empty; otherwise <see langword="false"/>.
        /// </value>
        internal bool IsContentEmpty
        {
            get
            {
                foreach (object item in _content)
                {
                    var str = item as RtfString;
                    // Any element that is not a string, or any string with text, makes the
                    // paragraph count as non-empty. An empty content list counts as empty.
                    if (str == null || str.Text != "")
                        return false;
                }

                return true;
            }
        }

        /// <summary>
        /// A <see cref="CultureInfo"/> that contains locale information of content of paragraph.
        /// </summary>
        /// <value>
        /// A <see cref="CultureInfo"/> that contains locale information of content of paragraph.
        /// </value>
        internal CultureInfo Culture
        {
            get
            {
                CultureInfo docCulture = Document.DefaultCulture;
                CultureInfo paraCulture = docCulture;
                foreach (object item in _content)
                {
                    var str = item as RtfString;
                    if (str != null)
                    {
                        // Once a run culture other than the document default has been seen, any
                        // run with yet another culture makes the result the document default. Runs
                        // that use the default culture itself do not trigger this check.
                        if (!ReferenceEquals(paraCulture, docCulture) && !ReferenceEquals(paraCulture, str.Culture))
                            return docCulture;
                        paraCulture = str.Culture;
                    }
                }
                return paraCulture;
            }
        }
        #endregion

        #region Public Members

        /// <summary>
        /// Gets the current element in the collection of paragraph's content.
        /// </summary>
        public RtfObject Current
        {
            get { return _content.Current; }
        }

        /// <summary>
        /// Gets the number of content element contained in the paragraph's content.
        /// </summary>
        public int Count
        {
            get { return _content.Count; }
        }

        /// <summary>
        /// Appends an element to paragraph's content.
        /// </summary>
        /// <param name="obj">Content element.</param>
        public void Add(RtfObject obj)
        {
            _content.Add(obj);
        }

        /// <summary>
        /// Gets the enumerator object for content of paragraph.
        /// </summary>
        /// <returns>The <see cref="IEnumerator"/> that represents an enumerator for content of paragraph.</returns>
        public IEnumerator GetEnumerator()
        {
            return _content.GetEnumerator();
        }
        #endregion

        #region Internal Members
        /// <summary>
        /// Determine the paragraph contains a text that represents a list's number.
        /// </summary>
        /// <param name="id">Returns a value of 'ls' attribute of element's number.</param>
        /// <param name="level">Returns a value of 'ilvl' attribute of element's number.</param>
        /// <returns>
        /// <see langword="true"/> if the paragraph contains a text that represents a list's number; otherwise, false.
        /// </returns>
        internal bool IsListText(out int id, out int level)
        {
            id = -1;
            level = 0;

            RtfParagraphContent paraContent = Content;
            if (paraContent != null)
                foreach (RtfListText numberText in paraContent.GetListTexts(false))
                {
                    // The first list text found sets the id and level. Later unnumbered entries
                    // (id 0, level 0) take them on, which mutates the content, and any other
                    // mismatch voids the result.
                    if (id == -1 && level == 0)
                    {
                        id = numberText.ListId;
                        level = numberText.ListLevel;
                    }
                    else if (id > 0 && numberText.ListId == 0 && numberText.ListLevel == 0)
                    {
                        numberText.ListId = id;
                        numberText.ListLevel = level;
                    }
                    else if (id != numberText.ListId || level != numberText.ListLevel)
                    {
                        id = -1;
                        level = 0;
                        break;
                    }
                }

            // Level 0 counts as "not a list", so a list text at level 0 is never reported even
            // when its id is valid.
            return id != -1 && level != 0;
        }

        /// <summary>
        /// Reads an next attribute from string of RTF source.
        /// </summary>
        /// <param name="reader">The <see cref="RtfReader"/> that contains RTF source.</param>
        /// <returns><see langword="true"/> if attribute was readed; otherwise, <see langword="false"/>.</returns>
        internal bool ReadAttribure(RtfReader reader)
        {
            if (ReadFilling(reader, ""))
                return true;

            if (ReadPattern(reader, ""))
                return true;

            var number = reader.Element as RtfNumberElement;
            if (number != null)
                switch (reader.Name)
                {
                    case "fi":
                        // RTF gives these lengths as whole numbers and the number is divided by 20
                        // before it is stored. For example, "\fi360" stores 18.
                        _firstIndent = number.Number / 20f;
                        return true;

                    case "li":
                        _leftIndent = number.Number / 20f;
                        return true;

                    case "ri":
                        _rightIndent = number.Number / 20f;
                        return true;

                    case "sb":
                        _spacesBefore = number.Number / 20f;
                        return true;

                    case "sa":
                        _spacesAfter = number.Number / 20f;
                        return true;

                    case "sl":
                        _spaceBetweenLines = number.Number / 20f;
                        return true;

                    case "tx":
                        if (_tabIndents == null)
                            _tabIndents = new List<float>();
                        // Each "tx" control appends one stop in the order read and is not sorted
                        // here. Only the TabIndents setter sorts, so a source with unordered stops
                        // keeps that order.
                        _tabIndents.Add(number.Number / 20f);
                        return true;

                    // The "slmult", "itap"-less "rin", "lin" and "insrsid" controls are consumed
                    // so that they do not fall through to the generic formatter. Only "itap" keeps
                    // its number.
                    case "slmult":
                        return true;
                    case "itap":
                        _tableLevel = number.Number;
                        return true;
                    case "rin":
                        return true;

                    case "lin":
                        return true;
                    case "insrsid":
                        return true;

                    case "ls":
                        // The number is applied to the first list-text element only. When there is
                        // none, false is returned so the caller can pass the control on to other
                        // readers.
                        foreach (RtfListText objNumber in _content.GetListTexts(true))
                        {
                            objNumber.ListId = number.Number;
                            return true;
                        }
                        return false;

                    case "ilvl":
                        foreach (RtfListText objNumber in _content.GetListTexts(true))
                        {
                            objNumber.ListLevel = number.Number;
                            return true;
                        }
                        return false;

                    default:
                        return false;
                }

            if (reader.Element is RtfNameElement)
                switch (reader.Name)
                {
                    case "ql":
                        {
                            ElbeLioDocument document = reader.Document;
                            // The chained assignment runs the Alignment setter, which already sets
                            // the document's current alignment. The extra assignment from the
                            // local repeats the same value.
                            RtfHorizontalAlignment alignment = Alignment = RtfHorizontalAlignment.Left;
                            document.CurrentAlignment = alignment;
                            return true;
                        }

                    case "qc":
                        {
                            ElbeLioDocument document = reader.Document;
                            RtfHorizontalAlignment alignment = Alignment = RtfHorizontalAlignment.Center;
                            document.CurrentAlignment = alignment;
                            return true;
                        }

                    case "qr":
                        {
                            ElbeLioDocument document = reader.Document;
                            RtfHorizontalAlignment alignment = Alignment = RtfHorizontalAlignment.Right;
                            document.CurrentAlignment = alignment;
                            return true;
                        }

                    case "qj":
                        {
                            ElbeLioDocument document = reader.Document;
                            RtfHorizontalAlignment alignment = Alignment = RtfHorizontalAlignment.Justify;
                            document.CurrentAlignment = alignment;
                            return true;
                        }

                    case "brdrt":
                    case "brdrl":
                    case "brdrb":
                    case "brdrr":
                        ReadBorder(reader, reader.Name);
                        return true;

                    case "aspalpha":
                    case "aspnum":
                    case "adjustright":
                    case "faauto":
                    case "cgrid":
                    case "widctlpar":
                    case "nowidctlpar":
                    case "loch":
                    case "hich":
                        return true;
                }

            return false;
        }
        #endregion

        #region Internal Protected Members

        /// <summary>
        /// Reads an RTF content from string of RTF source.
        /// </summary>
        /// <param name="reader">The <see cref="RtfReader"/> that contains RTF source.</param>
        internal override void Read(RtfReader reader)
        {
            // Text is collected into one pending run. It is added to the content only when it has
            // characters, and otherwise it is reused for the next text token.
            var str = null as RtfString;

            int depth = reader.Depth;
            try
            {
                while (reader.Read(false))
                {
                    if (reader.IsTextContent)
                    {
                        if (str == null)
                        {
                            str = new RtfString(_content);
                            str.Culture = reader.GetCulture(reader.Depth);
                            str.Font = reader.Font;
                        }

                        str.Read(reader);
                        if (str.Text.Length > 0)
                        {
                            _content.Add(str);
                            str = null;
                        }

                        continue;
                    }

                    switch (reader.ElementType)
                    {
                        case RtfElementType.NewLine:
                            continue;

                        case RtfElementType.TextAttribute:
                            continue;
                        case RtfElementType.NameAttribure:
                            switch (reader.Name)
                            {
                                case "intbl":
                                    continue;
                                case "plain":
                                    // "plain" resets this paragraph's formatting and the reader's
                                    // current font and colour to the document defaults.
                                    Init();

                                    reader.Font = Document.DefaultFont;
                                    reader.ForeColor = Document.DefaultForeColor;
                                    continue;

                                case "pard":
                                    // A second "pard" after content has been read starts the next
                                    // paragraph. The token is pushed back so that the caller reads
                                    // it again.
                                    if (_content.Count > 0)
                                    {
                                        reader.Repeat();
                                        return;
                                    }
                                    continue;

                                case "tqr":
                                case "listtext":
                                case "nesttableprops":
                                case "trowd":
                                case "nestcell":
                                case "cell":
                                case "field":
                                case "page":
                                case "column":
                                    // These controls belong to enclosing structures, so the token
                                    // is returned to the caller unread.
                                    reader.Repeat();
                                    return;

                                case "par":
                                    // A pending empty run is still added so that an empty
                                    // paragraph keeps one string element. Inside a cell, reading
                                    // continues past "par".
                                    Add(str != null ? str : new RtfString(_content));
                                    if (CellOwner == null)
                                        return;
                                    continue;

                                default:
                                    if (ReadAttribure(reader) || RtfContent.Read(reader, this, ref _content))
                                        continue;
                                    RtfInnerDocument.RtfFormat(reader);
                                    continue;
                            }

                        case RtfElementType.NumberAttribure:
                            if (ReadAttribure(reader))
                                continue;
                            RtfInnerDocument.RtfFormat(reader);
                            continue;
                        case RtfElementType.OrdinaryGroup:
                        case RtfElementType.SpecificGroup:
                            var group = (RtfGroupElement)reader.Element;
                            // Reading stops only when a closed group leaves the depth at which
                            // this paragraph started.
                            if (depth > reader.Depth && group.Closed)
                                return;
                            continue;
                    }

                    RtfInnerDocument.RtfFormat(reader);
                }
            }
            finally
            {
                // Runs on every exit path, including exceptions, so the paragraph always takes the
                // reader's font for the starting depth.
                _font = reader.GetFont(depth);
            }
        }

        /// <summary>
        /// Writes an RTF content to RTF document.
        /// </summary>
        /// <param name="writer">The <see cref="RtfWriter"/> that builds RTF document.</param>
        internal override void Write(RtfWriter writer)
        {
            writer.WriteName("pard");

            RtfCell cell = CellOwner;
            if (cell != null)
            {
                writer.WriteName("intbl");

                // "itap" is written only for nested tables. Level 1 is implied by "intbl".
                int count = GetCountOwners(typeof(RtfCell));
                if (count > 1)
                    writer.WriteNumber("itap", count);
            }
            else
                writer.WriteName("plain");

            if (string.IsNullOrEmpty(Style?.Name))
            {
                writer.WriteName("nowidctlpar");

                // A list paragraph takes its formatting from the matching level of the first list
                // template instead of its own indents. Level is 1-based here.
                if (IsListText(out var id, out var level))
                {
                    RtfListTable table = Document.Inner.ListTable;
                    var list = (table != null && table.Count > 0) ? table[0] as RtfListTemplate : null;
                    // When the list table is missing or empty, list is null and no format is written.
                    if (list != null && level > 0 && level <= list.Count)
                        list[level - 1].Paragraph.WriteFormat(writer);
                }
                else WriteFormat(writer);
                if (_pageBreakBefore)
                    writer.WriteName("pagebb");

                // Filling and border output from the base class is written only for paragraphs
                // without a named style.
                base.Write(writer);
            }
            else Style.WriteToText(writer);

            switch (Alignment)
            {
                case RtfHorizontalAlignment.Center:
                    writer.WriteName("qc");
                    break;
                case RtfHorizontalAlignment.Justify:
                    writer.WriteName("qj");
                    break;
                case RtfHorizontalAlignment.Left:
                    writer.WriteName("ql");
                    break;
                case RtfHorizontalAlignment.Right:
                    writer.WriteName("qr");
                    break;
            }

            // The space ends the last control word so that the text that follows is not read as
            // part of it.
            writer.WriteSpace();

            // Write content of paragraph
            _content.Write(writer);

            // List text does not end with "par". A paragraph whose last run is an empty string
            // already ends the paragraph and is skipped as well.
            if (!(this is RtfListText))
            {
                if (cell != null)
                {
                    int count = cell.Content.Count;
                    // The last paragraph of a cell gets no "par", since the cell mark closes it.
                    if ((count <= 0 || cell.Content[count - 1] != this)
                        && !(_content.Current is RtfString && ((RtfString)_content.Current).Text == ""))
                        writer.WriteName("par");
                }
                else if (!(_content.Current is RtfString && ((RtfString)_content.Current).Text == ""))
                    writer.WriteName("par");
            }
        }

        /// <summary>
        /// Writes a formatting statement to RTF document.
        /// </summary>
        /// <param name="writer">The <see cref="RtfWriter"/> that builds RTF document.</param>
        internal void WriteFormat(RtfWriter writer)
        {
            switch (Alignment)
            {
                case RtfHorizontalAlignment.Center:
                    writer.WriteName("qc");
                    break;

                case RtfHorizontalAlignment.Justify:
                    writer.WriteName("qj");
                    break;

                case RtfHorizontalAlignment.Right:
                    writer.WriteName("qr");
                    break;
                default:
                    writer.WriteName("ql");
                    break;
            }

            writer.WriteSpace();

            // "fi" is left out when it equals the left indent. So with both at 0, only "li0" is
            // written.
            if (_firstIndent != _leftIndent)
                writer.WriteNumber("fi", _firstIndent);
            writer.WriteNumber("li", _leftIndent);
            writer.WriteNumber("ri", _rightIndent);
            if (_spacesBefore > 0)
                writer.WriteNumber("sb", _spacesBefore);
            if (_spacesAfter > 0)
                writer.WriteNumber("sa", _spacesAfter);
            // Line spacing is written only when it differs from the 12-point default.
            if (_spaceBetweenLines != DefaultSpaceBetweenLines)
                writer.WriteNumber("sl", _spaceBetweenLines);
            if (_tabIndents != null && _tabIndents.Count > 0)
            {
                // Tab stops are written in list order, which is sorted only if they came through
                // the TabIndents setter.
                writer.WriteNumber("slmult", 1);
                foreach (float indent in _tabIndents)
                    writer.WriteNumber("tx", indent);
            }

            writer.WriteName("aspalpha");
            writer.WriteName("faauto");
            writer.WriteSpace();

            if (_font != null)
                writer.WriteNumber("fs", (int)(_font.Size * 2));

            var color = ForeColor;
            // write cf number, accounting for the first color in the table is the default color N+1.
            if (!RtfColor.IsBlack(color))
                writer.WriteNumber("cf", 1 + Document.GetColorIndex(color));

            var culture = Culture;
            // The same locale is written for both regular and East Asian text.
            writer.WriteNumber("lang", culture.TextInfo.LCID);
            writer.WriteNumber("langfe", culture.TextInfo.LCID);

            if (_font != null)
            {
                // IndexOf returns -1 if the font was never registered. BeforeWrite registers it
                // through SetFont beforehand.
                int index = Document.Inner.Fonts.IndexOf(_font);
                writer.WriteName("loch");
                writer.WriteNumber("af", index);
                writer.WriteName("hich");
                writer.WriteNumber("af", index);
            }
        }
        #endregion

        #region Internal XML Members

        /// <summary>
        /// Reads an RTF content from XML string of WordML source.
        /// </summary>
        /// <param name="reader">The <see cref="XmlReader"/> that contains WordML source.</param>
        internal override void Read(XmlReader reader)
        {
        }

        /// <summary>
        /// Writes an RTF content to WordML document.
        /// </summary>
        /// <param name="writer">The <see cref="XmlWriter"/> that builds RTF document.</param>
        internal override void Write(XmlWriter writer)
        {
            string prefix = "w";
            string uri = "http://schemas.microsoft.com/office/word/2003/wordml";
            writer.WriteStartElement(prefix, "p", uri);

            // An empty paragraph is written as a bare "p" element with no properties.
            if (_content.Count > 0)
            {
                writer.WriteStartElement(prefix, "pPr", uri);
                RtfString.XmlProperty(writer, Document, _content.List.OfType<RtfString>().ToArray());
                writer.WriteEndElement();

                // Write content of paragraph
                _content.Write(writer);
            }

            writer.WriteEndElement();
        }
        #endregion

        #region Internal Plain Members

        /// <summary>
        /// Reads an RTF content from plain text source.
        /// </summary>
        /// <param name="reader">The plain text reader with RTF source.</param>
        internal override void Read(System.IO.TextReader reader)
        {
        }

        /// <summary>
        /// Writes an RTF content to plain text document.
        /// </summary>
        /// <param name="writer">The plain text writer builds RTF document.</param>
        internal override void Write(System.IO.TextWriter writer)
        {
            _content.Write(writer);
            writer.WriteLine();
        }
        #endregion

        #region Public RTF Members

        /// <summary>
        /// Gets the indicator of the object which does not contain valuable data.
        /// </summary>
        /// <value>
        /// Always <see langword="false"/>.
        /// </value>
        public override bool IsEmpty
        {
            get { return false; }
        }

        /// <summary>
        /// Creates a new RtfParagraph which is a copy of the current RtfParagraph.
        /// </summary>
        /// <returns>
        /// A new RtfParagraph which is a copy of this instance.
        /// </returns>
        public override RtfObject Clone()
        {
            var obj = (RtfParagraph)base.Clone();
            // The cloned paragraph gets a new, empty content collection rather than a share of the
            // original's runs.
            obj._content = new RtfParagraphContent(obj);
            return obj;
        }

        /// <summary>
        /// Resets the state of RtfObject.
        /// </summary>
        internal override void Reset()
        {
            base.Reset();
            _content.Clear();
            // Tab stops are cleared in place, so a null list stays null.
            if (_tabIndents != null)
                _tabIndents.Clear();
            Init();
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Initializes the new instance of RtfParagraph.
        /// </summary>
        private void Init()
        {
            _spaceBetweenLines = DefaultSpaceBetweenLines;
            _textFlow = RtfTextFlow.LeftToRight;
            _align = RtfHorizontalAlignment.Undefined;
            // Zero alpha marks the colour as unset. The ForeColor getter turns this into black.
            _foreColor = Color.FromArgb(0, 0, 0, 0);
            _clip = _wrap = true;
            _tableLevel = 0;
            _font = null;
        }

        /// <summary>
        /// Packing all RTF elements from all prepared RTF objects associated with RtfParagraph.
        /// </summary>
        /// <param name="document">A RtfDocument containing a current RtfParagraph.</param>
        internal override void BeforeWrite(ElbeLioDocument document)
        {
            // Content is prepared first so that the run fonts and colours are registered before
            // this paragraph's own entries.
            _content.BeforeWrite(document);

            base.BeforeWrite(document);

            // A named style is added to the document's style table once, and only if it is not
            // already present.
            if (_style != null && !string.IsNullOrEmpty(_style.Name) && !document.Inner.Styles.Contains(_style))
            {
                _style.BeforeWrite(document);
                document.Inner.Styles.Add(_style);
            }

            if (_font != null)
                document.SetFont(_font, true);
        }

        /// <summary>
        /// Gets a paragraph's text font.
        /// </summary>
        /// <returns>The font.</returns>
        internal Font GetFont()
        {
            Font value = null;
            foreach (object item in _content)
            {
                var str = item as RtfString;
                if (str != null)
                {
                    // Fonts are compared by reference. Two distinct runs with equal-looking fonts
                    // still count as mixed, and the paragraph font is returned.
                    if (value != null && str._font != null && !ReferenceEquals(value, str._font))
                        return Font;
                    value = str._font;
                }
            }

            return value == null ? Font : value;
        }

        /// <summary>
        /// Gets a paragraph's text color.
        /// </summary>
        /// <returns>The text color.</returns>
        internal Color GetForeColor()
        {
            Color value = ForeColor;
            foreach (object item in _content)
            {
                var str = item as RtfString;
                if (str != null)
                {
                    // The running value is compared only once it is not black, so black runs at
                    // the start never count as a mismatch.
                    if (!RtfColor.IsBlack(value) && value != str.ForeColor)
                        return ForeColor;
                    value = str.ForeColor;
                }
            }

            return value;
        }

        /// <summary>
        /// Gets a paragraph's text background color.
        /// </summary>
        /// <returns>The text background color.</returns>
        internal Color GetBackColor()
        {
            // Transparent white is both the start value and the "mixed" result.
            Color value = Color.FromArgb(0, 255, 255, 255);
            foreach (object item in _content)
            {
                var str = item as RtfString;
                if (str != null)
                {
                    // Comparison starts only after a non-transparent colour has been seen. A
                    // mismatch after that returns transparent.
                    if (!RtfColor.IsTransparent(value) && value != str.BackColor)
                        return Color.FromArgb(0, 255, 255, 255);
                    value = str.BackColor;
                }
            }

            return value;
        }
        #endregion
    }
}
