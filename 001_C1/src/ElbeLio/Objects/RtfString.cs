/*
 * Holds one run of text for an RTF document model, with its own character formatting, and moves it
 * between an RTF stream, a WordprocessingML 2003 run and plain text. Formatting is kept in private
 * fields, and many of them are unset until a value is given. The Font, ForeColor and Culture
 * getters fill the gaps from the owning paragraph or the document defaults. Read(RtfReader) seeds
 * the fields from the current reader and document state. It then feeds control words through
 * ReadAttribure and SetFont until text or a structural keyword ends the run. Before writing,
 * BeforeWrite registers fonts and colors with the document so the RTF writers can later emit them
 * as table indexes.
 */
using System;
using System.Text;
using System.Drawing;
using System.IO;
using System.Xml;
using C1.ElbeLio;
using System.Globalization;

namespace C1.ElbeLio.Objects
{
    class RtfString : RtfObject, IParagraphContent, IContent
    {
        /// <summary>
        /// The run's own font, or null when the font is inherited; the Font getter resolves null,
        /// and IsEqualAttributes compares this raw reference.
        /// </summary>
        internal Font _font;

        public RtfString(string text)
            : this(null, text, null, RtfUnderlineStyle.None)
        {
        }

        public RtfString(string text, Font font)
            : this(null, text, font, RtfUnderlineStyle.None)
        {
        }

        public RtfString(string text, Font font, RtfUnderlineStyle underline)
            : this(null, text, font, underline)
        {
        }

        internal RtfString(RtfObject owner)
            : this(owner, "", null, RtfUnderlineStyle.None)
        {
        }

        /// <summary>
        /// Every public constructor funnels here. Init runs first so the arguments override its
        /// defaults.
        /// </summary>
        private RtfString(RtfObject owner, string text, Font font, RtfUnderlineStyle underline)
            : base(owner)
        {
            Init();
            _text = text;
            _font = font;
            _underline = underline;
            // A font that already carries GDI underline, with no explicit style given, is promoted
            // to Single. For example, new RtfString("x", underlinedFont) gets Underline == Single.
            if (_font != null && _underline == RtfUnderlineStyle.None && _font.Underline)
            {
                _underline = RtfUnderlineStyle.Single;
            }
        }


        /// <summary>
        /// Resets every formatting field to its starting value. The constructor and Reset both call
        /// it. _fontNumber -1 means no \f keyword has been seen, and SetFont relies on that.
        /// </summary>
        private void Init()
        {
            _borderStyle = RtfBorderStyle.Single;
            _underline = RtfUnderlineStyle.None;
            _fontStyle = FontStyle.Regular;
            // Back and fore colors start with zero alpha. The ForeColor getter passes _foreColor
            // through RtfColor.IsEmpty to decide whether to inherit.
            _backColor = Color.FromArgb(0, 255, 255, 255);
            _borderColor = Color.FromArgb(255, 0, 0, 0);
            _foreColor = Color.FromArgb(0, 0, 0, 0);
            _borderWidth = 0;
            _fontNumber = -1;
            _fontSize = 12.0f;
        }

        private string _text;

        /// <summary>
        /// Never returns null: an unset or null _text reads as string.Empty. The implicit string
        /// conversion returns the raw field instead.
        /// </summary>
        public string Text
        {
            get
            {
                if (_text == null)
                    return string.Empty;
                return _text;
            }
            set
            {
                _text = value;
            }
        }

        CultureInfo _culture;

        /// <summary>
        /// Resolution order is the run's own font, then the owning paragraph's font, then
        /// Document.DefaultFont when there is no paragraph. So reads rarely see null, even though
        /// _font often is null.
        /// </summary>
        public Font Font
        {
            get
            {
                if (_font == null)
                {
                    if (ParagraphOwner == null)
                        return Document.DefaultFont;
                    return ParagraphOwner.Font;
                }
                return _font;
            }
            set
            {
                _font = value;
            }
        }

        /// <summary>
        /// An unset culture falls back to Document.DefaultCulture. Read copies the document's
        /// current culture into the field, so a parsed run usually has its own value.
        /// </summary>
        public CultureInfo Culture
        {
            get
            {
                if (_culture == null)
                {
                    return Document.DefaultCulture;
                }
                return _culture;
            }
            set
            {
                _culture = value;
            }
        }

        RtfUnderlineStyle _underline;
        public RtfUnderlineStyle Underline
        {
            get { return _underline; }
            set { _underline = value; }
        }

        public bool IsEastAsia { get; set; }

        bool _outline;
        public bool IsOutline
        {
            get { return _outline; }
            set { _outline = value; }
        }

        /// <summary>
        /// Invisibility shares the _underline field with the underline styles. Setting false clears
        /// any underline style to None, not just Hidden. For example, a Double-underlined run set
        /// IsInvisible = false loses its underline.
        /// </summary>
        public bool IsInvisible
        {
            get { return _underline == RtfUnderlineStyle.Hidden; }
            set
            {
                if (value)
                    _underline = RtfUnderlineStyle.Hidden;
                else
                    _underline = RtfUnderlineStyle.None;
            }
        }

        float _expand;

        public float Expand
        {
            get { return _expand; }
            set { _expand = value; }
        }

        bool _superscript;

        public bool Superscript
        {
            get { return _superscript; }
            set { _superscript = value; }
        }

        bool _subscript;

        public bool Subscript
        {
            get { return _subscript; }
            set { _subscript = value; }
        }

        Color _foreColor;

        /// <summary>
        /// When _foreColor counts as empty under RtfColor.IsEmpty, the paragraph's color is
        /// inherited. Without a paragraph the color is opaque black. A stored value is returned as
        /// is.
        /// </summary>
        public Color ForeColor
        {
            get
            {
                if (RtfColor.IsEmpty(_foreColor))
                {
                    RtfParagraph p = ParagraphOwner;
                    if (p != null)
                        return p.ForeColor;
                    return Color.FromArgb(255, 0, 0, 0);
                }
                return _foreColor;
            }
            set
            {
                _foreColor = value;
            }
        }

        Color _backColor;

        public Color BackColor
        {
            get { return _backColor; }
            set { _backColor = value; }
        }

        float _borderWidth;

        public float BorderWidth
        {
            get { return _borderWidth; }
            set { _borderWidth = value; }
        }

        Color _borderColor;

        public Color BorderColor
        {
            get { return _borderColor; }
            set { _borderColor = value; }
        }

        int _fontNumber;
        float _fontSize;
        FontStyle _fontStyle;
        RtfBorderStyle _borderStyle;

        public RtfBorderStyle BorderStyle
        {
            get
            {
                return _borderStyle;
            }
            set
            {
                _borderStyle = value;
            }
        }

        /// <summary>
        /// Compares the raw fields, not the inherited getter values. A null font therefore matches
        /// only another null font, and fonts are compared by reference, because System.Drawing.Font
        /// does not overload ==. The check stops at the first difference.
        /// </summary>
        public bool IsEqualAttributes(RtfString other)
        {
            if (_font != other._font)
                return false;

            if (_underline != other._underline)
                return false;

            if (_foreColor != other._foreColor)
                return false;

            if (_backColor != other._backColor)
                return false;

            if (_superscript != other._superscript)
                return false;

            if (_subscript != other._subscript)
                return false;

            if (_outline != other._outline)
                return false;

            if (_expand != other._expand)
                return false;

            if (this._borderWidth != other._borderWidth)
                return false;

            if (this._borderColor != other._borderColor)
                return false;

            if (this._borderStyle != other._borderStyle)
                return false;

            // After the formatting matches, right-to-left text adds a rule. If this run is RTL,
            // the other must be RTL and consist only of punctuation or whitespace. If the other is
            // RTL, this one must be RTL and punctuation-only as well.
            bool b1 = IsRightToLeft(this._text);
            bool b2 = IsPunctuation(this._text);
            bool b3 = IsRightToLeft(other._text);
            bool b4 = IsPunctuation(other._text);
            if (b1)
            {
                if (!(b3 && b4))
                    return false;
            }

            if (b3)
            {
                if (!(b1 && b2))
                    return false;
            }

            return true;
        }

        internal void SetHtmlText(string html)
        {
        }

        /// <summary>
        /// Turns the parsed font keywords into a concrete font. A \f number replaces the incoming
        /// font with the one from the document's font table. A positive _fontSize with a different
        /// size or style builds a new Font with the same name, unit and GDI charset.
        /// </summary>
        internal void SetFont(RtfReader reader, Font font)
        {
            if (_fontNumber != -1)
                font = (Font)reader.Document.Inner.Fonts.GetFontByNumber(_fontNumber);
            if (_fontSize > 0)
            {
                if ((font.Size != this._fontSize) || (font.Style != _fontStyle))
                {
                    font = new Font(font.Name, _fontSize, _fontStyle, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
                }
            }

            // The document and reader are updated only when the font actually changed, and _font
            // then stores the new font. ForeColor is pushed to the reader every time, so it stays
            // in step even when the font is unchanged.
            if (font != reader.Document.CurrentFont)
            {
                reader.Document.SetFont(font, false);
                reader.Font = _font = font;
            }
            reader.ForeColor = ForeColor;
        }

        /// <summary>
        /// Returns true when the current control word is a character attribute it consumed, and
        /// false so the caller can try other handlers. Numbered words ("\b0") and bare words ("\b")
        /// take separate branches.
        /// </summary>
        internal bool ReadAttribure(RtfReader reader)
        {
            var number = reader.Element as RtfNumberElement;
            if (number != null)
            {
                switch (reader.Name)
                {
                    case "f": // Font Number
                        _fontNumber = number.Number;
                        break;
                    case "fs":
                        // RTF sizes are in half-points, so \fs24 gives 12.0f.
                        _fontSize = (float)number.Number / 2;
                        break;
                    case "b":
                        // \b0 clears bold and any other number sets it. The same pattern applies
                        // to \i and \strike.
                        if (number.Number == 0)
                            _fontStyle = _fontStyle & ~FontStyle.Bold;
                        else
                            _fontStyle = _fontStyle | FontStyle.Bold;
                        break;
                    case "i":
                        if (number.Number == 0)
                            _fontStyle = _fontStyle & ~FontStyle.Italic;
                        else
                            _fontStyle = _fontStyle | FontStyle.Italic;
                        break;
                    case "strike":
                        if (number.Number == 0)
                            _fontStyle = _fontStyle & ~FontStyle.Strikeout;
                        else
                            _fontStyle = _fontStyle | FontStyle.Strikeout;
                        break;
                    case "up":
                        _superscript = number.Number != 0;
                        break;
                    case "dn":
                        _subscript = number.Number != 0;
                        break;
                    case "lang":
                        var culture = ElbeLioDocument.GetCultureInfo(number.Number);
                        // The culture is stored on both the run and the document's current culture
                        // before SaveAttributes is called.
                        reader.Document.CurrentCulture = _culture = culture;
                        reader.SaveAttributes();
                        break;
                    case "langfe": // Language ID for East Asian text
                    case "langnp": // Language ID for non-process text that has local character set set by \cpg keyword in RTF Header
                    case "langfenp":
                        break;
                    case "cf":
                        // Color table references are 1-based here and 0-based in Document. For
                        // example, \cf3 reads GetColorByIndex(2). \cf0 leaves the color unchanged,
                        // and so does \highlight0.
                        if (number.Number > 0)
                            this.ForeColor = Document.GetColorByIndex(number.Number - 1);
                        break;
                    case "highlight":
                        if (number.Number > 0)
                            this.BackColor = Document.GetColorByIndex(number.Number - 1);
                        break;
                    case "expnd":
                        break;
                    case "expndtw":
                        // \expndtw is in twips, so \expndtw40 gives _expand == 2 points. \expnd is
                        // accepted but ignored.
                        _expand = number.Number / 20.0f;
                        break;
                    case "insrsid": // Track changes tag identifier.
                        break;
                    default:
                        return false;
                }
                return true;
            }

            // A bare keyword with no number switches a flag on. Each underline keyword sets both
            // the RtfUnderlineStyle and the GDI Underline bit in _fontStyle, and SetFont later
            // bakes that bit into the font.
            if (reader.Element is RtfNameElement)
            {
                switch (reader.Name)
                {
                    case "b":
                        _fontStyle |= FontStyle.Bold;
                        break;
                    case "i":
                        _fontStyle |= FontStyle.Italic;
                        break;
                    case "strike":
                        _fontStyle |= FontStyle.Strikeout;
                        break;
                    case "ul":
                        _underline = RtfUnderlineStyle.Single;
                        _fontStyle |= FontStyle.Underline;
                        break;
                    case "ulw":
                        _underline = RtfUnderlineStyle.ByWord;
                        _fontStyle |= FontStyle.Underline;
                        break;
                    case "v":
                        // \v (hidden text) is stored as the Hidden underline style and also sets
                        // the Underline style bit, so IsInvisible reports it.
                        _underline = RtfUnderlineStyle.Hidden;
                        _fontStyle |= FontStyle.Underline;
                        break;
                    case "ulth":
                        _underline = RtfUnderlineStyle.Thick;
                        _fontStyle |= FontStyle.Underline;
                        break;
                    case "uld":
                        _underline = RtfUnderlineStyle.Dotted;
                        _fontStyle |= FontStyle.Underline;
                        break;
                    case "ulthd":
                        _underline = RtfUnderlineStyle.DottedHeavy;
                        _fontStyle |= FontStyle.Underline;
                        break;
                    case "uldb":
                        _underline = RtfUnderlineStyle.Double;
                        _fontStyle |= FontStyle.Underline;
                        break;
                    case "uldash":
                        _underline = RtfUnderlineStyle.Dash;
                        _fontStyle |= FontStyle.Underline;
                        break;
                    case "ulthdash":
                        _underline = RtfUnderlineStyle.DashedHeavy;
                        _fontStyle |= FontStyle.Underline;
                        break;
                    case "ulldash":
                        _underline = RtfUnderlineStyle.DashLong;
                        _fontStyle |= FontStyle.Underline;
                        break;
                    case "ulthldash":
                        _underline = RtfUnderlineStyle.DashLongHeavy;
                        _fontStyle |= FontStyle.Underline;
                        break;
                    case "uldashd":
                        _underline = RtfUnderlineStyle.DotDash;
                        _fontStyle |= FontStyle.Underline;
                        break;
                    case "ulthdashd":
                        _underline = RtfUnderlineStyle.DotDashHeavy;
                        _fontStyle |= FontStyle.Underline;
                        break;
                    case "uldashdd":
                        _underline = RtfUnderlineStyle.DotDotDash;
                        _fontStyle |= FontStyle.Underline;
                        break;
                    case "ulthdashdd":
                        _underline = RtfUnderlineStyle.DotDotDashHeavy;
                        _fontStyle |= FontStyle.Underline;
                        break;
                    case "ulwave":
                        _underline = RtfUnderlineStyle.Wave;
                        _fontStyle |= FontStyle.Underline;
                        break;
                    case "ulhwave":
                        _underline = RtfUnderlineStyle.WavyHeavy;
                        _fontStyle |= FontStyle.Underline;
                        break;
                    case "ululdbwave":
                        _underline = RtfUnderlineStyle.WavyDouble;
                        _fontStyle |= FontStyle.Underline;
                        break;
                    case "ulnone":
                        _underline = RtfUnderlineStyle.None;
                        _fontStyle &= ~FontStyle.Underline;
                        break;
                    case "outl":
                        _outline = true;
                        break;
                    case "super":
                        _superscript = true;
                        break;
                    case "sub":
                        _subscript = true;
                        break;
                    case "cgrid":
                    case "hich":
                        break;
                    default:
                        return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Parses one run starting at the reader's current element and stops after the first
        /// non-empty text. The reader is left positioned for the owner to continue. rtfDepth
        /// records the group depth on entry, so the end of the enclosing group can be detected.
        /// </summary>
        internal override void Read(RtfReader reader)
        {
            int rtfDepth = reader.Depth;
            // Reset runs Init, and the lines below then overwrite its defaults from inherited
            // state. _font = Font freezes the resolved paragraph or document font into the run, so
            // it is never null afterwards.
            this.Reset();
            _culture = this.Document.CurrentCulture;
            _font = Font;

            _fontStyle = _font.Style;
            _fontSize = _font.Size;
            // -1 keeps SetFont from swapping fonts unless an \f keyword appears inside this run.
            _fontNumber = -1;

            _foreColor = reader.ForeColor;

            do
            {
                switch (reader.ElementType)
                {
                    case RtfElementType.TextAttribute:
                        // Empty text does not end the run, so formatting that precedes the text
                        // keeps being read.
                        this._text = reader.Value;
                        if (_text.Length > 0)
                        {
                            // Looks ahead one element. A following semicolon is folded into the
                            // text, because the tokenizer reports ';' separately. Any other
                            // element is pushed back with Repeat so the owner sees it.
                            if (reader.Read(false))
                            {
                                if ((reader.ElementType == RtfElementType.Semicolon))
                                {
                                    this._text = _text + ";";
                                    return;
                                }
                                reader.Repeat();
                            }
                            return;
                        }
                        break;

                    case RtfElementType.NameAttribure:
                        switch (reader.Name)
                        {
                            case "chbrdr":
                                // \chbrdr is followed by a border style keyword, which is read
                                // immediately and mapped to _borderStyle.
                                ElbeLioDocument.RtfTest(reader.Read(false));
                                _borderStyle = ElbeLioDocument.GetBorderStyle(reader.Name);
                                break;
                            case "listtext":
                            case "bkmkstart":
                            case "bkmkend":
                            case "cell":
                            case "page":
                            case "field":
                            case "pict":
                            case "shpgrp":
                            case "shppict":
                            case "column":
                            case "line":
                            case "par":
                                // These keywords belong to the enclosing structure. Pushing the
                                // keyword back and returning ends the run, so the owner can handle
                                // the paragraph break, cell, field, picture and so on.
                                reader.Repeat();
                                return;
                            case "ql":
                            case "qc":
                            case "qr":
                            case "qj":
                                // Alignment is a paragraph property. The keyword is pushed back
                                // and offered to the owning paragraph. If the paragraph accepts
                                // it, the extra Read(false) consumes the repeated element so it is
                                // not seen twice. Outside a paragraph content owner the run simply
                                // ends.
                                reader.Repeat();
                                if (this.Owner is RtfParagraphContent)
                                {
                                    if (((RtfParagraphContent)this.Owner).ParagraphOwner.ReadAttribure(reader))
                                        reader.Read(false);
                                }
                                else
                                {
                                    return;
                                }
                                break;
                            default:
                                // Any recognized character attribute is applied at once, so the
                                // document's current font and the reader's font and color follow
                                // each keyword.
                                if (ReadAttribure(reader))
                                {
                                    SetFont(reader, _font);
                                }
                                break;
                        }
                        break;

                    case RtfElementType.NumberAttribure:
                        var number = (RtfNumberElement)reader.Element;
                        switch (reader.Name)
                        {
                            case "brdrw":
                                // Border width is in twips, so \brdrw10 gives 0.5.
                                _borderWidth = number.Number / 20.0f;
                                break;
                            case "brdrcf":
                                // Unlike \cf, there is no guard for 0 here, so \brdrcf1 maps to
                                // index 0.
                                _borderColor = Document.GetColorByIndex(number.Number - 1);
                                break;
                            default:
                                if (ReadAttribure(reader))
                                {
                                    SetFont(reader, _font);
                                }
                                break;
                        }
                        break;
                    case RtfElementType.NewLine:
                    case RtfElementType.Semicolon:
                        RtfInnerDocument.RtfFormat(reader);
                        break;
                    case RtfElementType.OrdinaryGroup:
                    case RtfElementType.SpecificGroup:
                        var group = (RtfGroupElement)reader.Element;
                        // A closed group whose depth has dropped below the starting depth means
                        // the enclosing group ended, so the run ends too. A deeper or equal group
                        // is checked with RtfTest and the loop continues.
                        if (rtfDepth > reader.Depth && group.Closed)
                            return;
                        ElbeLioDocument.RtfTest(rtfDepth <= reader.Depth);
                        break;
                    default:
                        RtfInnerDocument.RtfFormat(reader);
                        break;
                }
            } while (reader.Read(false));
        }

        /// <summary>
        /// Emits the run as one RTF group. How much formatting is written depends on the paragraph
        /// style. An unstyled paragraph gets full font, attribute and language keywords. A list
        /// label takes the list level's formatting. A styled paragraph gets only what differs from
        /// the style.
        /// </summary>
        internal override void Write(RtfWriter writer)
        {
            writer.WriteStartGroup();
            string text = _text != null ? _text : string.Empty;
            var p = this.ParagraphOwner;
            // A list label's own paragraph owner is used to find the style, so numbering text is
            // written in the context of the list paragraph.
            var listtext = p as RtfListText;
            if (listtext != null)
                p = listtext.ParagraphOwner;
            var style = p != null ? p.Style : null;
            // A missing paragraph or style, or a style with an empty name, selects the
            // full-formatting branch.
            if (string.IsNullOrEmpty(style?.Name))
            {
                this.WriteFont(writer);
                if (IsOutline)
                    writer.WriteName("outl");
                this.WriteAttributes(writer);
                this.WriteLanguage(writer);
            }
            else if (listtext != null)
            {
                var listLevel = listtext.GetListLevel(this.Document);
                if (listLevel != null)
                {
                    listLevel.Text.WriteFont(writer);
                    listLevel.Text.WriteAttributes(writer);

                    // List label characters from 61441 through 61695 (0xF001 to 0xF0FF) are
                    // reduced to their low byte. For example, 0xF0B7 becomes 0xB7.
                    var sb = new StringBuilder(text);
                    for (int i = 0; i < sb.Length; i++)
                    {
                        int o = sb[i];
                        if (o > 61440 && o <= 61695)
                            sb[i] = (char)(o & 0xff);
                    }
                    text = sb.ToString();
                }
            }
            else if (style.Paragraph != null)
            {
                // Font keywords are written only when the resolved font differs from the style's
                // paragraph font, using Font.Equals rather than a reference comparison.
                if (!this.Font.Equals(style.Paragraph.Font))
                {
                    this.WriteFont(writer);
                }
                // Attributes are written when the run has a non-empty, non-black color that
                // differs from the style, when its back color differs from the style's back
                // filling, or when characters are expanded.
                if ((!RtfColor.IsEmpty(_foreColor) && !RtfColor.IsBlack(_foreColor) && (_foreColor != style.Paragraph.ForeColor))
                    || this.BackColor != style.Paragraph.BackFilling
                    || this.Expand > 0)
                {
                    this.WriteAttributes(writer);
                }
            }
            // Border keywords appear only for a positive width. \brdrcf is omitted for black and
            // is otherwise written as the 1-based color table index.
            if (_borderWidth > 0)
            {
                writer.WriteName("chbrdr");
                writer.WriteName(ElbeLioDocument.GetBorderStyleText(_borderStyle));
                writer.WriteNumber("brdrw", _borderWidth);
                if (!RtfColor.IsBlack(_borderColor))
                    writer.WriteNumber("brdrcf", 1 + Document.GetColorIndex(_borderColor));
            }

            if (text.Length > 0)
            {
                // The writer's charset is set from the resolved font before the text is written.
                // Empty text writes \par in place of text.
                writer.CharSet = Font.GdiCharSet;
                writer.WriteText(text, true);
            }
            else
                writer.WriteName("par");
            writer.WriteEndGroup();
        }

        /// <summary>
        /// Writes the resolved font as RTF keywords. Bold, italic and strike come from the Font
        /// object, while the underline keyword comes from _underline, not from Font.Underline. The
        /// keyword names match those that ReadAttribure parses.
        /// </summary>
        internal void WriteFont(RtfWriter writer)
        {
            Font _font = Font;
            if (_font.Bold)
                writer.WriteName("b");
            if (_font.Italic)
                writer.WriteName("i");
            if (_font.Strikeout)
                writer.WriteName("strike");
            switch (_underline)
            {
                case RtfUnderlineStyle.Single:
                    writer.WriteName("ul");
                    break;
                case RtfUnderlineStyle.ByWord:
                    writer.WriteName("ulw");
                    break;
                case RtfUnderlineStyle.Hidden:
                    writer.WriteName("v");
                    break;
                case RtfUnderlineStyle.Thick:
                    writer.WriteName("ulth");
                    break;
                case RtfUnderlineStyle.Dotted:
                    writer.WriteName("uld");
                    break;
                case RtfUnderlineStyle.DottedHeavy:
                    writer.WriteName("ulthd");
                    break;
                case RtfUnderlineStyle.Double:
                    writer.WriteName("uldb");
                    break;
                case RtfUnderlineStyle.Dash:
                    writer.WriteName("uldash");
                    break;
                case RtfUnderlineStyle.DashedHeavy:
                    writer.WriteName("ulthdash");
                    break;
                case RtfUnderlineStyle.DashLong:
                    writer.WriteName("ulldash");
                    break;
                case RtfUnderlineStyle.DashLongHeavy:
                    writer.WriteName("ulthldash");
                    break;
                case RtfUnderlineStyle.DotDash:
                    writer.WriteName("uldashd");
                    break;
                case RtfUnderlineStyle.DotDashHeavy:
                    writer.WriteName("ulthdashd");
                    break;
                case RtfUnderlineStyle.DotDotDash:
                    writer.WriteName("uldashdd");
                    break;
                case RtfUnderlineStyle.DotDotDashHeavy:
                    writer.WriteName("ulthdashdd");
                    break;
                case RtfUnderlineStyle.Wave:
                    writer.WriteName("ulwave");
                    break;
                case RtfUnderlineStyle.WavyHeavy:
                    writer.WriteName("ulhwave");
                    break;
                case RtfUnderlineStyle.WavyDouble:
                    writer.WriteName("ululdbwave");
                    break;
            }
            // The font table number comes from the document, so the font must already be
            // registered, which BeforeWrite does. Size is written in half-points truncated to an
            // int, so 10.5pt gives \fs21.
            writer.WriteNumber("f", Document.Inner.Fonts.GetNumberByFont(_font));
            writer.WriteNumber("fs", (int)(_font.Size * 2));
        }

        /// <summary>
        /// Writes direction, vertical position, color, highlight and spacing keywords, mostly from
        /// the raw fields. The fore color is the exception: it uses the resolved ForeColor, so
        /// inherited colors are written too.
        /// </summary>
        internal void WriteAttributes(RtfWriter writer)
        {
            RtfParagraph p = ParagraphOwner;
            if (IsRightToLeft(_text))
                writer.WriteName("rtlch");
            if (_superscript)
                writer.WriteName("super");
            if (_subscript)
                writer.WriteName("sub");

            Color foreColor = ForeColor;
            // A non-transparent color becomes a 1-based \cf index. A transparent but non-empty
            // color is written as hidden text (\v).
            if (!RtfColor.IsTransparent(foreColor))
            {
                writer.WriteNumber("cf", 1 + Document.GetColorIndex(foreColor));
            }
            else if (!RtfColor.IsEmpty(foreColor) && RtfColor.IsTransparent(foreColor))
            {
                writer.WriteName("v");
            }

            // Highlight Color
            if (p == null || !RtfColor.IsEqual(p.BackFilling, this._backColor))
            {
                if (!RtfColor.IsTransparent(_backColor))
                    writer.WriteNumber("highlight", 1 + Document.GetColorIndex(_backColor));
            }
            // Expansion is skipped for text containing CJK characters. \expnd takes quarter-points
            // clamped to the range -7 to 56. For example, _expand 2 gives \expnd8 and _expand 20
            // gives 56. \expndtw receives _expand unchanged.
            if (_expand != 0.0 && !IsCJK(_text))
            {
                writer.WriteNumber("expnd", Math.Max(Math.Min((int)(4.0 * this._expand), 56), -7));
                writer.WriteNumber("expndtw", this._expand);
            }
        }

        /// <summary>
        /// Both the standard and the East Asian language keywords get the same LCID, taken from the
        /// resolved Culture.
        /// </summary>
        internal void WriteLanguage(RtfWriter writer)
        {
            writer.WriteNumber("lang", Culture.TextInfo.LCID);
            writer.WriteNumber("langfe", Culture.TextInfo.LCID);
        }

        internal override void Read(XmlReader reader)
        {

        }

        /// <summary>
        /// Writes the run as a WordprocessingML 2003 w:r element, with its properties in w:rPr and
        /// its text in w:t. The properties are built by XmlProperty from a one-element array.
        /// </summary>
        internal override void Write(XmlWriter writer)
        {
            const string word = "http://schemas.microsoft.com/office/word/2003/wordml";
            writer.WriteStartElement("w", "r", word);
            XmlProperty(writer, this.Document, new RtfString[] { this });
            writer.WriteStartElement("w", "t", word);
            writer.WriteString(this.Text);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one w:rPr holding only the properties that every string in strs shares, so strs
        /// must hold at least one string. Each property is checked separately, and a mismatch drops
        /// just that property.
        /// </summary>
        internal static void XmlProperty(XmlWriter writer, ElbeLioDocument doc, RtfString[] strs)
        {
            const string word = "http://schemas.microsoft.com/office/word/2003/wordml";
            writer.WriteStartElement("w", "rPr", word);
            var font = strs[0].Font;

            // A font name shared by all strings emits w:rFonts and wx:font. The shared font also
            // gates w:sz below, although the size itself comes from the first string only.
            foreach (var s in strs)
            {
                if (!s.Font.Name.Equals(font.Name))
                {
                    font = null;
                    break;
                }
            }
            if (font != null)
            {
                writer.WriteStartElement("w", "rFonts", word);
                writer.WriteAttributeString("w", "ascii", word, font.Name);
                writer.WriteAttributeString("w", "h-ansi", word, font.Name);
                writer.WriteEndElement();

                const string auxHint = "http://schemas.microsoft.com/office/word/2003/auxHint";
                writer.WriteStartElement("wx", "font", auxHint);
                writer.WriteAttributeString("wx", "val", auxHint, font.Name);
                writer.WriteEndElement();
            }
            var b = true;
            foreach (var s in strs)
            {
                if (!s.Font.Bold)
                {
                    b = false;
                    break;
                }
            }
            if (b)
            {
                writer.WriteStartElement("w", "b", word);
                writer.WriteEndElement();
            }
            var i = true;
            foreach (var s in strs)
            {
                if (!s.Font.Italic)
                {
                    i = false;
                    break;
                }
            }
            if (i)
            {
                writer.WriteStartElement("w", "i", word);
                writer.WriteEndElement();
            }
            var strike = true;
            foreach (var s in strs)
            {
                if (!s.Font.Strikeout)
                {
                    strike = false;
                    break;
                }
            }
            if (strike)
            {
                writer.WriteStartElement("w", "strike", word);
                writer.WriteEndElement();
            }
            // Underline is written only when every string has Font.Underline set and the same
            // style. Only Single, ByWord, Hidden, Dotted and Double produce an element, and the
            // other styles write nothing.
            var underline = strs[0].Underline;
            foreach (var s in strs)
            {
                if (!s.Font.Underline || s.Underline != underline)
                {
                    underline = RtfUnderlineStyle.None;
                    break;
                }
            }
            switch (underline)
            {
                case RtfUnderlineStyle.Single:
                    writer.WriteStartElement("w", "single", word);
                    writer.WriteEndElement();
                    break;
                case RtfUnderlineStyle.ByWord:
                    writer.WriteStartElement("w", "byword", word);
                    writer.WriteEndElement();
                    break;
                case RtfUnderlineStyle.Hidden:
                    writer.WriteStartElement("w", "hidden", word);
                    writer.WriteEndElement();
                    break;
                case RtfUnderlineStyle.Dotted:
                    writer.WriteStartElement("w", "dotted", word);
                    writer.WriteEndElement();
                    break;
                case RtfUnderlineStyle.Double:
                    writer.WriteStartElement("w", "double", word);
                    writer.WriteEndElement();
                    break;
            }
            // The color is cleared when any string differs, or when it equals the document's
            // DefaultForeColor. The default color is therefore never written explicitly.
            var color = strs[0].ForeColor;
            foreach (var s in strs)
            {
                if (color != s.ForeColor)
                {
                    color = Color.FromArgb(0, 0, 0, 0);
                    break;
                }
                else if (color == doc.DefaultForeColor)
                {
                    color = Color.FromArgb(0, 0, 0, 0);
                    break;
                }
            }
            if (!RtfColor.IsEmpty(color))
            {
                string s;
                if (color.IsNamedColor)
                    s = color.Name.ToLower();
                else
                    s = color.ToArgb().ToString("X8").Substring(2, 6);
                writer.WriteStartElement("w", "color", word);
                writer.WriteAttributeString("w", "val", word, s);
                writer.WriteEndElement();
            }
            // The highlight uses the same clearing rules as the text color, including the
            // comparison against doc.DefaultForeColor.
            var background = strs[0].BackColor;
            foreach (var s in strs)
            {
                if (background != s.BackColor)
                {
                    background = Color.FromArgb(0, 0, 0, 0);
                    break;
                }
                else if (background == doc.DefaultForeColor)
                {
                    background = Color.FromArgb(0, 0, 0, 0);
                    break;
                }
            }
            if (!RtfColor.IsEmpty(background))
            {
                string s;
                if (background.IsNamedColor)
                    s = background.Name.ToLower();
                else
                    s = background.ToArgb().ToString("X8").Substring(2, 6);
                writer.WriteStartElement("w", "highlight", word);
                writer.WriteAttributeString("w", "val", word, s);
                writer.WriteEndElement();
            }
            if (font != null)
            {
                // Half-points again: an 11pt font writes "22" for both w:sz and w:sz-cs.
                var nFS = (int)(font.Size * 2);
                var sFS = nFS.ToString();
                writer.WriteStartElement("w", "sz", word);
                writer.WriteAttributeString("w", "val", word, sFS);
                writer.WriteEndElement();
                writer.WriteStartElement("w", "sz-cs", word);
                writer.WriteAttributeString("w", "val", word, sFS);
                writer.WriteEndElement();
            }
            // CultureInfo does not overload ==, so cultures are compared by reference. The name is
            // uppercased, so "en-US" is written as "EN-US".
            var culture = strs[0].Culture;
            foreach (var s in strs)
            {
                if (culture != s.Culture)
                {
                    culture = null;
                    break;
                }
            }
            if (culture != null)
            {
                writer.WriteStartElement("w", "lang", word);
                writer.WriteAttributeString("w", "val", word, culture.Name.ToUpper());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        internal override void Read(TextReader reader)
        {

        }

        /// <summary>
        /// Plain-text output is just Text, so a null text writes nothing and no formatting is
        /// emitted.
        /// </summary>
        internal override void Write(TextWriter writer)
        {
            writer.Write(this.Text);
        }

        /// <summary>
        /// Clears base state and then restores this type's formatting defaults.
        /// </summary>
        internal override void Reset()
        {
            base.Reset();
            Init();
        }

        /// <summary>
        /// Prepares the document before writing. It registers an explicit font, and calls
        /// GetColorIndex only for its effect, discarding the index, for the resolved fore color, a
        /// non-transparent back color and the border color.
        /// </summary>
        internal override void BeforeWrite(ElbeLioDocument document)
        {
            if (_font != null)
                document.SetFont(_font, true);
            Color foreColor = ForeColor;
            if (!RtfColor.IsTransparent(foreColor))
                document.GetColorIndex(foreColor);
            if (!RtfColor.IsTransparent(_backColor))
                document.GetColorIndex(_backColor);
            document.GetColorIndex(_borderColor);
        }

        /// <summary>
        /// True as soon as any char is above 255, meaning it cannot fit a single byte. An empty
        /// string gives false.
        /// </summary>
        public static bool IsUnicode(string text)
        {
            for (int i = 0; i < text.Length; i++)
                if (text[i] > 255)
                    return true;
            return false;
        }

        /// <summary>
        /// Tests three ranges: 0x2E80 to 0xD7FF, 0xF900 to 0xFAFF and 0xFE30 to 0xFE4F. One char in
        /// any of them is enough.
        /// </summary>
        public static bool IsCJK(string text)
        {
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c >= 0x2E80 && c <= 0xD7FF)
                    return true;
                if (c >= 0xF900 && c <= 0xFAFF)
                    return true;
                if (c >= 0xFE30 && c <= 0xFE4F)
                    return true;
            }
            return false;
        }

        public static bool IsRightToLeft(string text)
        {
            // Arabic Block 0x600-0x6Ff
            // Hebrew Block 0x590-0x5FF
            if (text == null || text.Length == 0)
                return false;

            int iarabic = 0;
            int ihebrew = 0;
            foreach (char c in text)
            {
                if (c >= 0x590 && c <= 0x5ff)
                {
                    ihebrew++;
                    if (ihebrew > 1)
                        return true;
                }
                else if ((c >= 0x600 && c <= 0x6ff)
                  || (c >= 0xFB50 && c <= 0xFDFF)
                  || (c >= 0xFE70 && c <= 0xFEFE))
                {
                    iarabic++;
                    if (iarabic > 1)
                        return true;
                }
                else
                {
                    iarabic = ihebrew = 0;
                }
            }
            return false;
        }

        /// <summary>
        /// True when every char is punctuation or whitespace, so an empty string also gives true.
        /// Unlike IsRightToLeft there is no null check.
        /// </summary>
        public static bool IsPunctuation(string text)
        {
            for (int i = 0; i < text.Length; i++)
            {
                if (!char.IsPunctuation(text, i) && !char.IsWhiteSpace(text, i))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the raw field, which may be null, unlike the Text property.
        /// </summary>
        public static implicit operator string(RtfString str)
        {
            return str._text;
        }

        /// <summary>
        /// Replaces the typographic quotes, bullet and dashes with the single code points 0x91 to
        /// 0x97 noted beside each case. A space is dropped only at index 0, and every other
        /// character is copied unchanged.
        /// </summary>
        internal static string GetInside(string text)
        {
            StringBuilder sb = new StringBuilder(text.Length);

            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                switch (c)
                {
                    case '‘': // \x91 左单引号
                        sb.Append('\x91');
                        continue;
                    case '’': // \x92 右单引号
                        sb.Append('\x92');
                        continue;
                    case '“': // \x93 左双引号
                        sb.Append('\x93');
                        continue;
                    case '”': // \x94 右双引号
                        sb.Append('\x94');
                        continue;
                    case '•': // \x95 实心点
                        sb.Append('\x95');
                        continue;
                    case '–': // \x96 短划线
                        sb.Append('\x96');
                        continue;
                    case '—': // \x97 长划线
                        sb.Append('\x97');
                        continue;
                    case ' ':
                        if (i > 0)
                            sb.Append(c);
                        continue;
                }
                sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Reverses the 0x91 to 0x97 mapping of GetInside. It also turns every control character
        /// below a space, such as tab or CR, into the pilcrow '¶'.
        /// </summary>
        internal static string GetOutside(string text)
        {
            StringBuilder sb = new StringBuilder(text.Length);

            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c < ' ')
                    sb.Append('¶');
                else if (c == 0x91)
                    sb.Append('‘'); // 左单引号
                else if (c == 0x92)
                    sb.Append('’'); // 右单引号
                else if (c == 0x93)
                    sb.Append('“'); // 左双引号
                else if (c == 0x94)
                    sb.Append('”'); // 右双引号
                else if (c == 0x95)
                    sb.Append('•');
                else if (c == 0x96)
                    sb.Append('–');
                else if (c == 0x97)
                    sb.Append('—');
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
