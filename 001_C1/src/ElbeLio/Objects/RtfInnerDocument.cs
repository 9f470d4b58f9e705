/*
 * Holds the document-level state of an RTF document (font, color and style tables, list table,
 * info, revision ids, latent style settings, language and code page) and is the root section that
 * body objects are added to. The RTF reader calls ReadAttribure for each control word. A table
 * keyword replaces the matching collection and lets it read its own group, and an unknown keyword
 * returns false. Write(RtfWriter) emits the header in a fixed order and then the section content,
 * and BeforeWrite prepares styles, lists and fonts for that write. Write(XmlWriter) emits the
 * content as a wordml XML document, and Reset empties the collections and restores the starting
 * language, page index and generator.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Drawing;

namespace C1.ElbeLio.Objects
{
    internal class RtfInnerDocument : RtfSection
    {
        /// <summary>
        /// Value given to the generator group on creation and on every reset; a generator group
        /// that is read replaces it.
        /// </summary>
        const string GeneratorName = "Contoso Word";

        #region Private Data

        /// <summary>
        /// Replaced by a new instance when an info group is read, so a reference taken earlier
        /// keeps pointing at the old object.
        /// </summary>
        private RtfInfo _info;
        private string _generator;
        /// <summary>
        /// Stays null until a listtable group is read or the property is set; Write and BeforeWrite
        /// skip it while null.
        /// </summary>
        private RtfListTable _listTable;
        /// <summary>
        /// The font, color and style collections are replaced rather than refilled when their
        /// tables are read, so fetch them through the properties after reading.
        /// </summary>
        private RtfFontCollection _fonts;
        private RtfColorCollection _colors;
        private RtfStyleCollection _styles;
        /// <summary>
        /// _stiMax and _lockedDef come from the latentstyles group, and Write emits that group only
        /// when _stiMax is positive.
        /// </summary>
        private int _stiMax;
        private bool _lockedDef;
        /// <summary>
        /// Revision ids from rsidtbl, kept in read order with duplicates included.
        /// </summary>
        private List<int> _tableIds;
        private int _rootId;
        internal RtfBookmarkCollection _bookmarks;
        /// <summary>
        /// Set from deflang and restored by Init; Write does not use it and takes the languages
        /// from Document.CurrentCulture instead.
        /// </summary>
        private int _langId;
        /// <summary>
        /// Set from ansicpg; Write does not use it and writes the current culture's ANSI code page
        /// instead.
        /// </summary>
        private int _codePage;
        /// <summary>
        /// Built only from a positive deflang value; while it is null, Culture falls back to
        /// CurrentUICulture.
        /// </summary>
        private CultureInfo _culture;
        /// <summary>
        /// Counts pages from 1; Add raises it by one each time the document reports a new page.
        /// </summary>
        private int _pageIndex;
        private ElbeLioDocument _document;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates empty collections owned by this document and sets the defaults; the list table
        /// is created only when one is read.
        /// </summary>
        internal RtfInnerDocument(ElbeLioDocument document)
        {
            _document = document;
            _tableIds = new List<int>();
            _info = new RtfInfo(this);
            _fonts = new RtfFontCollection(this);
            _colors = new RtfColorCollection(this);
            _styles = new RtfStyleCollection(this);
            _bookmarks = new RtfBookmarkCollection();
            Init();
        }

        /// <summary>
        /// Shared by the constructor and Reset, so these three values return to their starting
        /// state on every reset.
        /// </summary>
        private void Init()
        {
            _langId = 1033;
            _pageIndex = 1;
            _generator = GeneratorName;
        }
        #endregion

        #region Public Properties

        public int CurrentPageIndex
        {
            get { return _pageIndex; }
            set { _pageIndex = value; }
        }

        /// <summary>
        /// Get always returns 1. Set throws ArgumentOutOfRangeException for 2 or more and otherwise
        /// ignores the value.
        /// </summary>
        public int Version
        {
            get { return 1; }
            set
            {
                if (value > 1)
                    throw new ArgumentOutOfRangeException("Not support version.");
            }
        }

        public int CodePage
        {
            get { return _codePage; }
            set { _codePage = value; }
        }

        internal RtfListTable ListTable
        {
            get { return _listTable; }
            set { _listTable = value; }
        }

        internal RtfFontCollection Fonts
        {
            get { return _fonts; }
        }

        internal RtfColorCollection Colors
        {
            get { return _colors; }
        }

        internal RtfStyleCollection Styles
        {
            get { return _styles; }
        }

        internal RtfBookmarkCollection Bookmarks
        {
            get { return _bookmarks; }
        }

        internal RtfInfo Info
        {
            get { return _info; }
        }

        internal string Generator
        {
            get { return _generator; }
            set { _generator = value; }
        }

        internal CultureInfo Culture
        {
            get 
            {
                if (_culture == null)
                    return CultureInfo.CurrentUICulture;
                else
                    return _culture;
            }
            set { _culture = value; }
        }

        /// <summary>
        /// Get returns a new array, so changing it does not reach the document. Set replaces the
        /// whole list, and null just empties it.
        /// </summary>
        internal int[] TableIds
        {
            get { return _tableIds.ToArray(); }
            set
            {
                _tableIds.Clear();
                if (value != null)
                    _tableIds.AddRange(value);
            }
        }

        internal int StiMax
        {
            get { return _stiMax; }
            set { _stiMax = value; }
        }

        internal bool LockedDefines
        {
            get { return _lockedDef; }
            set { _lockedDef = value; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// The document's NewPage flag is checked before adding, so an object added while a new
        /// page is pending raises CurrentPageIndex by one. An object that is already in this
        /// section is added as a clone rather than as the same instance a second time.
        /// </summary>
        public override void Add(RtfObject obj)
        {
            if (Document.NewPage)
                _pageIndex++;

            if (Contains(obj))
            {
                base.Add(obj.Clone());
                return;
            }

            base.Add(obj);
        }
        #endregion

        #region IRtfXmlFormatable 成员
        /// <summary>
        /// Reads the format attribute of the rtf element.
        /// </summary>
        /// <param name="reader">An <see cref="RtfReader"/> that reads from a rtf file with element formatting.</param>
        /// <returns>A boolean vaule indicating the read operation is success.</returns>
        internal override bool ReadAttribure(RtfReader reader)
        {
            // Keywords that the base section understands are handled there first; only the rest
            // reach the document-level cases below.
            if (base.ReadAttribure(reader))
                return true;

            // Element types other than name and number attributes match no case and still return
            // true as handled.
            switch (reader.ElementType)
            {
                case RtfElementType.NameAttribure:
                    RtfNameElement name = (RtfNameElement)reader.Element;
                    switch (reader.Name)
                    {
                        // Keywords with an empty case are accepted and ignored, so they return
                        // true instead of false.
                        case "ansi":
                            break;
                        case "fonttbl":
                            // A new collection replaces the earlier table, so a second fonttbl
                            // group discards the fonts of the first one.
                            _fonts = new RtfFontCollection(this);
                            _fonts.Read(reader);
                            // The first font in the table becomes the document default, and it is
                            // also the reader's font for the text that follows.
                            if (_fonts.Count > 0)
                            {
                                Document.DefaultFont = (Font)_fonts[0];
                                Document.SetFont(Document.DefaultFont, false);
                                reader.SetFont(Document.DefaultFont, reader.Depth);
                            }
                            break;
                        case "colortbl":
                            _colors = new RtfColorCollection(this);
                            _colors.Read(reader);
                            break;
                        case "stylesheet":
                            _styles = new RtfStyleCollection(this);
                            _styles.Read(reader);
                            break;
                        case "listtable":
                            _listTable = new RtfListTable(this);
                            _listTable.Read(reader);
                            break;
                        // Reads into the list table from an earlier listtable group, where
                        // RtfListTable.Read matches overrides to their lists. Without such a table
                        // the keyword is accepted but its group is not read here.
                        case "listoverridetable":
                            if (_listTable == null) break;
                            _listTable.Read(reader);
                            break;
                        case "latentstyles":
                            // Scans the latentstyles group element by element. The loop ends when
                            // the reader runs out or at the first element that is not the group
                            // name, a known keyword or whitespace.
                            while (reader.Read(false))
                            {
                                if (reader.Name == "latentstyles")
                                {
                                    continue;
                                }
                                else if (reader.Name == "lsdstimax")
                                {
                                    _stiMax = ((RtfNumberElement)reader.Element).Number;
                                }
                                else if (reader.Name == "lsdlockeddef")
                                {
                                    // Any nonzero value counts as locked.
                                    _lockedDef = ((RtfNumberElement)reader.Element).Number == 0 ? false : true;
                                }
                                else if (!reader.IsSpace)
                                {
                                    break;
                                }
                            }
                            break;
                        case "rsidtbl":
                            // Same scan as latentstyles: each rsid number is appended to the id
                            // list until another kind of element ends the loop.
                            while (reader.Read(false))
                            {
                                if (reader.Name == "rsidtbl")
                                {
                                    continue;
                                }
                                else if (reader.Name == "rsid")
                                {
                                    _tableIds.Add(((RtfNumberElement)reader.Element).Number);
                                }
                                else if (!reader.IsSpace)
                                {
                                    break;
                                }
                            }
                            break;
                        case "info":
                            _info = new RtfInfo(this);
                            _info.Read(reader);
                            break;
                        case "generator":
                            // The generator group holds text followed by a semicolon. The text is
                            // read and stripped of leading and trailing spaces and semicolons, so
                            // " Editor;" gives "Editor". The next element is then read and, if it
                            // is not the semicolon, Repeat is called on it. Each read result is
                            // passed to RtfTest.
                            ElbeLioDocument.RtfTest(reader.Read(false));
                            _generator = reader.Value.Trim(' ', ';');
                            ElbeLioDocument.RtfTest(reader.Read(false));
                            if (reader.ElementType != RtfElementType.Semicolon) reader.Repeat();
                            break;
                        // Unknown keywords return false so the caller can deal with them.
                        default:
                            return false;
                    }
                    break;
                case RtfElementType.NumberAttribure:
                    RtfNumberElement number = (RtfNumberElement)reader.Element;
                    switch (reader.Name)
                    {
                        case "rtf":
                            break;
                        case "uc":
                            break;
                        case "deff":
                            break;
                        case "deflangfe":
                            break;
                        case "ansicpg":
                            _codePage = number.Number;
                            break;
                        case "deflang":
                            _langId = number.Number;
                            // A positive language id also sets Culture. new CultureInfo throws for
                            // an id the platform does not know, and that exception leaves this
                            // method.
                            if (_langId > 0) _culture = new CultureInfo(_langId);
                            break;
                        case "rsidroot":
                            _rootId = number.Number;
                            break;
                        default:
                            return false;
                    }
                    break;
            }
            return true;
        }

        /// <summary>
        /// Writes the format attribute of the element to the <see cref="RtfWriter"/>.
        /// </summary>
        /// <param name="writer">An <see cref="RtfWriter"/> that writes to a file.</param>
        internal override void Write(RtfWriter writer)
        {
            // Everything is written inside one outer group: rtf1 and the charset, code page,
            // default font and languages first, then the font, color and style tables, then the
            // optional groups.
            writer.WriteStartGroup();

            writer.WriteNumber("rtf", 1);
            writer.WriteName("ansi");
            // The code page comes from the current thread culture, not from CodePage, so a
            // document read with a different ansicpg is written with the local one.
            writer.WriteNumber("ansicpg", CultureInfo.CurrentCulture.TextInfo.ANSICodePage);

            // Font 0 is declared as the default, matching the read side, where the first font of
            // the table becomes the document default.
            writer.WriteNumber("deff", 0);
            writer.WriteName("nouicompat");

            // deflang and deflangfe both take the LCID of the document's current culture.
            CultureInfo info = Document.CurrentCulture;
            writer.WriteNumber("deflang", info.TextInfo.LCID);
            writer.WriteNumber("deflangfe", info.TextInfo.LCID);

            _fonts.Write(writer);
            _colors.Write(writer);
            _styles.Write(writer);

            if (_stiMax > 0)
            {
                writer.WriteStartSpecificGroup();
                writer.WriteName("latentstyles");
                writer.WriteNumber("lsdstimax", _stiMax);
                writer.WriteNumber("lsdlockeddef", _lockedDef ? 1 : 0);
                writer.WriteEndGroup();
            }
            // The rsidtbl group is left out when there are no ids; otherwise a space follows the
            // group name and then one rsid per id, in list order.
            if (_tableIds.Count > 0)
            {
                writer.WriteStartSpecificGroup();
                writer.WriteName("rsidtbl");
                writer.WriteSpace();
                foreach (int id in _tableIds)
                {
                    writer.WriteNumber("rsid", id);
                }
                writer.WriteEndGroup();
            }

            // Writes both the listtable and the listoverridetable groups; see RtfListTable.Write.
            if (_listTable != null) _listTable.Write(writer);

            // The generator text is followed by a semicolon, the shape the generator case of
            // ReadAttribure expects when reading it back.
            writer.WriteStartSpecificGroup();
            writer.WriteName("generator");
            writer.WriteText(_generator, true);
            writer.WriteSemicolon();
            writer.WriteEndGroup();

            _info.Write(writer);

            // Paper width and height are in points and capped at 1580 points before writing;
            // WriteNumber turns points into twips, so a width of 612 is written as paperw12240.
            writer.WriteNumber("paperw", Math.Min(PageSize.Width, 1580));
            writer.WriteNumber("paperh", Math.Min(PageSize.Height, 1580));
            writer.WriteNumber("margl", LeftMargin);
            writer.WriteNumber("margr", RightMargin);
            writer.WriteNumber("margt", TopMargin);
            writer.WriteNumber("margb", BottomMargin);

            // A space follows the last header keyword before the section content from base.Write;
            // the outer group is closed after it.
            writer.WriteSpace();
            base.Write(writer);

            writer.WriteEndGroup();
        }

        #endregion

        #region IRtfXmlFormatable 成员
        /// <summary>
        /// Reads elements from an <see cref="XmlReader"/>.
        /// </summary>
        /// <param name="reader">An <see cref="XmlReader"/> that reads from a xml file.</param>
        internal override void Read(XmlReader reader)
        {
            // Visits every node in document order. For an element it passes the node to XmlFormat
            // and then steps through each attribute with MoveToNextAttribute, passing each one as
            // well.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    XmlFormat(reader);

                    while (reader.MoveToNextAttribute())
                    {
                        XmlFormat(reader);
                    }
                }
                else
                {
                    XmlFormat(reader);
                }
            }
        }

        /// <summary>
        /// Writes the element to an <see cref="XmlWriter"/>.
        /// </summary>
        /// <param name="writer">An <see cref="XmlWriter"/> that writes to a xml file.</param>
        internal override void Write(XmlWriter writer)
        {
            string crlf = Environment.NewLine;

            // Writes an XML declaration marked standalone, then the mso-application processing
            // instruction, each followed by a newline.
            writer.WriteStartDocument(true);
            writer.WriteWhitespace(crlf);
            writer.WriteProcessingInstruction("mso-application", "progid=\"Word.Document\"");
            writer.WriteWhitespace(crlf);

            // w is the wordml namespace for the root, body and sectPr elements; ns is the auxHint
            // namespace bound to the wx prefix and used for the sect element.
            string w = "http://schemas.microsoft.com/office/word/2003/wordml";
            string ns = "http://schemas.microsoft.com/office/word/2003/auxHint";
            // The root element declares every prefix up front, marks macros, embedded objects and
            // controls as absent, and sets xml:space to preserve so whitespace in text is kept.
            writer.WriteStartElement("w", "wordDocument", w);
            string xmlns = "http://www.w3.org/2000/xmlns/";
            writer.WriteAttributeString("xmlns", "w", xmlns, "http://schemas.microsoft.com/office/word/2003/wordml");
            writer.WriteAttributeString("xmlns", "v", xmlns, "urn:schemas-microsoft-com:vml");
            writer.WriteAttributeString("xmlns", "w10", xmlns, "urn:schemas-microsoft-com:office:word");
            writer.WriteAttributeString("xmlns", "s1", xmlns, "http://schemas.microsoft.com/schemaLibrary/2003/core");
            writer.WriteAttributeString("xmlns", "aml", xmlns, "http://schemas.microsoft.com/aml/2001/core");
            writer.WriteAttributeString("xmlns", "wx", xmlns, ns);
            writer.WriteAttributeString("xmlns", "o", xmlns, "urn:schemas-microsoft-com:office:office");
            writer.WriteAttributeString("xmlns", "dt", xmlns, "uuid:C2F41010-65B3-11d1-A29F-00AA00C14882");
            writer.WriteAttributeString("w", "macrosPresent", w, "no");
            writer.WriteAttributeString("w", "embeddedObjPresent", w, "no");
            writer.WriteAttributeString("w", "ocxPresent", w, "no");
            writer.WriteAttributeString("xml", "space", "http://www.w3.org/XML/1998/namespace", "preserve");

            // Info and fonts come before the body; inside body, a sect element holds the section
            // content followed by an empty sectPr.
            _info.Write(writer);
            _fonts.Write(writer);

            writer.WriteStartElement("w", "body", w);
            writer.WriteStartElement("wx", "sect", ns);

            base.Write(writer);

            writer.WriteStartElement("w", "sectPr", w);
            writer.WriteEndElement();

            // These three calls close sect, body and the root wordDocument element, in that order.
            writer.WriteEndElement();
            writer.WriteEndElement();

            writer.WriteEndElement();
            writer.WriteEndDocument();
        }

        #endregion

        #region IRtfTextFormatable 成员
        /// <summary>
        /// Reads attribure of the element from a <see cref="TextReader"/>.
        /// </summary>
        /// <param name="reader">An <see cref="TextReader"/> that reads from a file.</param>
        internal override void Read(TextReader reader)
        {
            ;
        }

        /// <summary>
        /// Writes the format attribute to the <see cref="TextWriter"/>.
        /// </summary>
        /// <param name="writer">An <see cref="System.IO.TextWriter"/> that writes to a file.</param>
        internal override void Write(TextWriter writer)
        {
            // Plain-text output is only the section content, without any header.
            base.Write(writer);
        }

        #endregion

        #region IRtfBinaryFormatable 成员

        /// <summary>
        /// Clear all data.
        /// </summary>
        public override void Clear()
        {
            // The base clears the section content first, and Reset then restores the
            // document-level tables and defaults.
            base.Clear();
            Reset();
        }
        /// <summary>
        /// Document Element.
        /// </summary>
        public override ElbeLioDocument Document
        {
            get { return _document; }
        }

        /// <summary>
        /// Reads RTF object data from a <see cref="BinaryReader"/>.
        /// </summary>
        /// <param name="br">The BinaryReader from which to read.</param>
        public void Read(BinaryReader br)
        {
            ;
        }

        #endregion

        #region Internal methods
        /// <summary>
        /// Clears the revision ids, info, fonts, colors, styles and bookmarks in place, keeping the
        /// same collection objects, and reruns Init. The list table, code page, culture, latent
        /// style values and root id keep their values.
        /// </summary>
        internal override void Reset()
        {
            base.Reset();

            _tableIds.Clear();
            _info.Reset();
            _fonts.Clear();
            _colors.Clear();
            _styles.Clear();
            _bookmarks.Clear();

            Init();
        }

        #endregion

        #region BeforeWrite
        internal override void BeforeWrite(ElbeLioDocument document)
        {
            // Styles and the list table are prepared before the section content. Afterwards, if
            // the font table is still empty, a 12 point Times New Roman font is passed to
            // document.SetFont with true.
            Styles.BeforeWrite(document);
            if (ListTable != null) ListTable.BeforeWrite(document);
            base.BeforeWrite(document);

            if (_fonts.Count == 0)
            {
                Font font = new Font("Times New Roman", 12.0f);
                document.SetFont(font, true);
            }
        }
        #endregion

        #region Test
        internal static void RtfFormat(RtfReader reader)
        {
        }

        /// <summary>
        /// Builds a one-line description of the reader's current node: one "-- " per depth level,
        /// then node type, name, prefix, the namespace when it is not wordml, and the value,
        /// separated by "|".
        /// </summary>
        internal static void XmlFormat(XmlReader reader)
        {
            string s2 = "";
            for (int i = 0; i < reader.Depth; i++)
                s2 += "-- ";
            s2 += reader.NodeType.ToString();
            s2 += '|' + reader.Name;
            s2 += '|' + reader.Prefix + '|';
            string ns = reader.NamespaceURI;
            if (!ns.Equals(@"http://schemas.microsoft.com/office/word/2003/wordml"))
                s2 += ns;
            s2 += '|' + reader.Value;
        }
        #endregion
    }
}
