/*
 * Serializes a document model's paragraph-level content into WordprocessingML through an
 * XmlWriter. The output covers paragraphs, formatted text runs, hyperlinks, bookmarks, breaks,
 * structured document tags, fields, pictures and rectangular drawing paths. WriteParagraph opens a
 * w:p, writes its properties and hands each content item to WriteObject; empty strings split the
 * content into extra paragraphs written after it. The writers share instance state: _style is set
 * by WriteHyperlink and read by WriteTextProperties, _pageBreak is set by WriteBreak and cleared
 * by WriteBookmark, and _relations[_domain] and _bookmarks turn list positions into ids. Run
 * formatting is written only where it differs from the paragraph style or the document defaults.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Linq;
using System.Text;
using System.Security;
using System.Xml;
using C1.ElbeLio.Objects;
using C1.ElbeLio.Canvas;

namespace C1.ElbeLio
{
    using System.Security.Permissions;

    internal partial class OpenXmlWriter
    {
        /// <summary>
        /// Writes a w:p for the paragraph. When there is more than one content item, an empty
        /// RtfString acts as a separator: items after it go into a clone of the paragraph, and each
        /// clone is written as a following sibling paragraph by recursion. For example, content [A,
        /// "", B, C] writes A here and then a second paragraph holding B and C.
        /// </summary>
        private void WriteParagraph(XmlWriter writer, RtfParagraph paragraph)
        {
            writer.WriteStartElement("p", _nsMain);

            WriteParagraphProperties(writer, paragraph, paragraph.Style != null ? paragraph.Style.Paragraph : null);

            int count = paragraph.Content.Count;
            // An empty paragraph still gets one RtfString, owned by the paragraph and given its
            // ForeColor, which goes through WriteObject like any other item.
            if (count == 0)
            {
                var str = new RtfString(paragraph);
                str.ForeColor = paragraph.ForeColor;
                WriteObject(writer, str);
            }
            // newPar is the paragraph that receives the current item. It starts as this paragraph,
            // becomes null at each separator, and is replaced by a new clone only when the next
            // real item arrives, so two separators in a row produce just one clone.
            var newPar = paragraph;
            var nestedPars = new List<RtfParagraph>();
            for (int n = 0; n < count; n++)
            {
                var obj = paragraph.Content[n];
                // Items reporting IsEmpty are dropped and do not count as separators.
                if (obj.IsEmpty) continue;
                // The count > 1 test means a paragraph whose only item is an empty string keeps it
                // as ordinary content instead of treating it as a separator.
                if (count > 1 && (obj is RtfString) && ((RtfString)obj).Text.Equals(string.Empty))
                {
                    newPar = null;
                    continue;
                }
                if (newPar == null)
                {
                    // The clone's Owner is set explicitly so it belongs to the same owner as the
                    // source paragraph.
                    newPar = (RtfParagraph)paragraph.Clone();
                    newPar.Owner = paragraph.Owner;
                    nestedPars.Add(newPar);
                }
                // Items before the first separator are written straight into the w:p that is
                // already open.
                if (newPar == paragraph) // first par content - current paragraph
                {
                    // A drawing canvas gets its own w:r whose rPr carries noProof, which excludes
                    // it from spelling and grammar checks; this run is closed right after
                    // WriteObject returns.
                    if (obj is RtfDrawingCanvas)
                    {
                        writer.WriteStartElement("r", _nsMain);
                        writer.WriteStartElement("rPr", _nsMain);
                        writer.WriteStartElement("noProof", _nsMain);
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                    }
                    WriteObject(writer, obj);

                    if (obj is RtfDrawingCanvas)
                    {
                        writer.WriteEndElement();
                    }
                }
                else // next par content - nested
                {
                    // Items after a separator are only collected here; they are written when the
                    // clone is written after this paragraph closes.
                    newPar.Content.Add(obj);
                }
            }

            // The current w:p has to be closed before the clones are written because
            // WordprocessingML paragraphs cannot nest.
            writer.WriteEndElement();
            foreach (var npar in nestedPars)
            {
                WriteParagraph(writer, npar);
            }
        }

        /// <summary>
        /// Writes run font elements into an rPr that the caller has already opened: rFonts,
        /// sz/szCs, b/bCs, i/iCs and strike. When styleFont is given, each value equal to it is
        /// left out. Bold, italic and strikeout are written only when they are set on the font and
        /// not on the style font. With compare set, the name and size are written only when the
        /// font name equals the default font's name, and the flags only when they differ from the
        /// default font. simple skips the size.
        /// </summary>
        private void WriteFont(XmlWriter writer, Font font, Font styleFont = null, bool eastAsia = false, bool simple = false, bool compare = false)
        {
            var defFont = _document.DefaultFont;
            if (styleFont == null || !font.Name.Equals(styleFont.Name))
            {
                if (!compare || font.Name.Equals(defFont.Name))
                {
                    writer.WriteStartElement("rFonts", _nsMain);
                    writer.WriteAttributeString("w", "ascii", _nsMain, font.Name);
                    writer.WriteAttributeString("w", "hAnsi", _nsMain, font.Name);
                    // With eastAsia, the font also fills the East Asian slot, and the eastAsia
                    // hint tells consumers to use that slot for characters that could belong to
                    // either range.
                    if (eastAsia) writer.WriteAttributeString("w", "eastAsia", _nsMain, font.Name);
                    if (eastAsia) writer.WriteAttributeString("w", "hint", _nsMain, "eastAsia");
                    writer.WriteEndElement();
                }
            }
            if (!simple)
            {
                if (styleFont == null || font.Size != styleFont.Size)
                {
                    if (!compare || font.Name.Equals(defFont.Name))
                    {
                        // sz and szCs are in half-points, so the size is doubled and then
                        // truncated. For example, 10.5pt gives 21 and 11.25pt gives 22.
                        var size = ((int)(2 * font.Size)).ToString();
                        writer.WriteStartElement("sz", _nsMain);
                        writer.WriteAttributeString("w", "val", _nsMain, size);
                        writer.WriteEndElement();
                        writer.WriteStartElement("szCs", _nsMain);
                        writer.WriteAttributeString("w", "val", _nsMain, size);
                        writer.WriteEndElement();
                    }
                }
            }
            if (font.Bold)
            {
                if (styleFont == null || !styleFont.Bold)
                {
                    if (!compare || font.Bold != defFont.Bold)
                    {
                        writer.WriteStartElement("b", _nsMain);
                        writer.WriteEndElement();
                        writer.WriteStartElement("bCs", _nsMain);
                        writer.WriteEndElement();
                    }
                }
            }
            if (font.Italic)
            {
                if (styleFont == null || !styleFont.Italic)
                {
                    if (!compare || font.Italic != defFont.Italic)
                    {
                        writer.WriteStartElement("i", _nsMain);
                        writer.WriteEndElement();
                        writer.WriteStartElement("iCs", _nsMain);
                        writer.WriteEndElement();
                    }
                }
            }
            if (font.Strikeout)
            {
                if (styleFont == null || !styleFont.Strikeout)
                {
                    if (!compare || font.Strikeout != defFont.Strikeout)
                    {
                        writer.WriteStartElement("strike", _nsMain);
                        writer.WriteEndElement();
                    }
                }
            }
        }

        /// <summary>
        /// Two fonts count as equal only when their name, full FontStyle flags and size all match.
        /// WriteTextProperties uses this to skip every font element for runs in the document
        /// default font.
        /// </summary>
        private bool IsFontEqual(Font f1, Font f2)
        {
            //font type comparison
            if (!f1.Name.Equals(f2.Name)) return false;

            //font style comparison
            var fs1 = f1.Style;
            var fs2 = f2.Style;
            if (fs1 != fs2) return false;

            //font size comparison
            if (f1.Size != f2.Size) return false;

            return true;
        }

        /// <summary>
        /// Writes a run's w:rPr. Each property is emitted only when it differs from styleStr, when
        /// given; font, color and culture are also compared with the document defaults. fromStyle
        /// forces the font to be written and the color to be checked against the style even when
        /// they match the document defaults. simple skips the font size and black text color.
        /// </summary>
        private void WriteTextProperties(XmlWriter writer, RtfString str, RtfString styleStr = null, bool simple = false, bool fromStyle = false, bool compare = false)
        {
            var font = str.Font;
            // A run is treated as East Asian when it is flagged as such or when RtfString.IsCJK
            // finds such characters in its text. This adds the eastAsia font slot and lets "en-"
            // cultures write a lang element.
            var eastAsia = str.IsEastAsia || RtfString.IsCJK(str.Text);

            writer.WriteStartElement("rPr", _nsMain);
            // _style is non-empty only while WriteHyperlink writes its content, so those runs
            // reference the "Hyperlink" character style.
            if (_style != null && _style.Length > 0)
            {
                writer.WriteStartElement("rStyle", _nsMain);
                writer.WriteAttributeString("w", "val", _nsMain, _style);
                writer.WriteEndElement();
            }

            if (!IsFontEqual(font, _document.DefaultFont) | fromStyle)
            {
                // The font is compared with the style string's font, or with the document default
                // font when there is no style; WriteFont then leaves out the name, size and flags
                // that match.
                var parFont = styleStr != null ? styleStr.Font : _document.DefaultFont;
                WriteFont(writer, font, parFont, eastAsia, simple: simple);
            }
            if (str.Underline != RtfUnderlineStyle.None)
            {
                if (styleStr == null || styleStr.Underline != str.Underline)
                {
                    writer.WriteStartElement("u", _nsMain);
                    writer.WriteAttributeString("w", "val", _nsMain, GetUnderlineText(str.Underline));
                    writer.WriteEndElement();
                }
            }
            // When both flags are set, only subscript is written. If subscript matches the style,
            // control falls to the superscript branch, which can then still write superscript.
            if (str.Subscript && (styleStr == null || styleStr.Subscript != str.Subscript))
            {
                writer.WriteStartElement("vertAlign", _nsMain);
                writer.WriteAttributeString("w", "val", _nsMain, "subscript");
                writer.WriteEndElement();
            }
            else if (str.Superscript)
            {
                if (styleStr == null || styleStr.Superscript != str.Superscript)
                {
                    writer.WriteStartElement("vertAlign", _nsMain);
                    writer.WriteAttributeString("w", "val", _nsMain, "superscript");
                    writer.WriteEndElement();
                }
            }
            if (str.Expand != 0)
            {
                if (styleStr == null || styleStr.Expand != str.Expand)
                {
                    writer.WriteStartElement("spacing", _nsMain);
                    // Character spacing is written in twentieths of a point and rounded. For
                    // example, an Expand of 1.5 gives 30 and 0.33 gives 7.
                    writer.WriteAttributeString("w", "val", _nsMain, ((int)Math.Round(str.Expand * 20)).ToString());
                    writer.WriteEndElement();
                }
            }
            // text color
            if (str.ForeColor != _document.DefaultForeColor)
            {
                if ((styleStr == null || styleStr.ForeColor != str.ForeColor) | fromStyle)
                {
                    // A non-empty transparent fore color becomes vanish, which marks the run as
                    // hidden text, and no color element follows it.
                    if ((!RtfColor.IsEmpty(str.ForeColor)) && RtfColor.IsTransparent(str.ForeColor))
                    {
                        writer.WriteStartElement("vanish", _nsMain);
                        writer.WriteEndElement();
                    }
                    if (!RtfColor.IsTransparent(str.ForeColor))
                    {
                        // In simple mode, black text color is left out.
                        if (!simple || !RtfColor.IsBlack(str.ForeColor))
                        {
                            writer.WriteStartElement("color", _nsMain);
                            writer.WriteAttributeString("w", "val", _nsMain, ElbeLioDocument.GetColorText(str.ForeColor));
                            writer.WriteEndElement();
                        }
                    }
                }
            }
            // highlight color
            if (styleStr == null || styleStr.BackColor != str.BackColor)
            {
                // White and transparent back colors produce nothing. A color name from
                // GetColorName is written as a highlight value. A result starting with '#' is
                // instead written as a clear shading whose fill is the GetColorText value.
                if (!RtfColor.IsWhite(str.BackColor) && !RtfColor.IsTransparent(str.BackColor))
                {
                    string bgcolor = ElbeLioDocument.GetColorName(str.BackColor);
                    if (!bgcolor.StartsWith("#"))
                    {
                        writer.WriteStartElement("highlight", _nsMain);
                        writer.WriteAttributeString("w", "val", _nsMain, bgcolor);
                        writer.WriteEndElement();
                    }
                    else
                    {
                        writer.WriteStartElement("shd", _nsMain);
                        writer.WriteAttributeString("w", "val", _nsMain, "clear");
                        writer.WriteAttributeString("w", "color", _nsMain, "auto");
                        writer.WriteAttributeString("w", "fill", _nsMain, ElbeLioDocument.GetColorText(str.BackColor));
                        writer.WriteEndElement();
                    }
                }
            }
            if (str.Culture != _document.CurrentCulture)
            {
                if (styleStr == null || styleStr.Culture != str.Culture)
                {
                    string cult = str.Culture.Name;
                    // The language is written only when it has a name and is not an "en-" culture,
                    // unless the run is East Asian. For example, "fr-FR" is always written,
                    // "en-GB" only for East Asian runs, and an empty culture name never.
                    if (!string.IsNullOrEmpty(cult) && (!cult.StartsWith("en-") | eastAsia))
                    {
                        writer.WriteStartElement("lang", _nsMain);
                        writer.WriteAttributeString("w", "val", _nsMain, cult);
                        writer.WriteEndElement();
                    }
                }
            }
            writer.WriteEndElement(); // rPr
        }

        /// <summary>
        /// Writes one w:r whose properties are relative to the owning paragraph's style string,
        /// then its text split on tab characters. Each tab becomes a w:tab between w:t pieces. For
        /// example, "a\tb" gives t(a), tab, t(b), and "\t" gives a single tab because empty pieces
        /// are skipped. Text made only of NUL characters yields a run with properties and no text.
        /// </summary>
        private void WriteText(XmlWriter writer, RtfString str)
        {
            writer.WriteStartElement("r", _nsMain);

            var par = str.ParagraphOwner;
            var styleStr = par != null && par.Style != null ? par.Style.String : null;
            WriteTextProperties(writer, str, styleStr);

            if (str.Text.Trim('\0').Length > 0)
            {
                var tabs = str.Text.Split('\t');
                for (var i = 0; i < tabs.Length; i++)
                {
                    // The w:tab element is opened and closed at once, so it stays empty and comes
                    // before the piece that followed the tab.
                    if (i > 0) writer.WriteStartElement("tab", _nsMain);
                    if (i > 0)
                    {   //close tab if any
                        writer.WriteEndElement();
                    }
                    var txt = tabs[i];
                    if (txt.Length == 0) continue;
                    writer.WriteStartElement("t", _nsMain);
                    // xml:space="preserve" is needed for leading or trailing spaces, because
                    // otherwise XML consumers may drop that whitespace.
                    if (txt.StartsWith(" ") || txt.EndsWith(" "))
                        writer.WriteAttributeString(@"xml", @"space", null, @"preserve");
                    writer.WriteValue(RtfString.GetOutside(txt));
                    writer.WriteEndElement();
                }
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Flattens nested content depth-first: any object implementing IRtfContent writes no
        /// element of its own and recurses into its children, and every other object goes to
        /// WriteObject.
        /// </summary>
        private void WriteObjects(XmlWriter writer, RtfObject obj)
        {
            var content = obj as IRtfContent;
            if (content == null)
            {
                WriteObject(writer, obj);
                return;
            }
            foreach (RtfObject o in content)
            {
                WriteObjects(writer, o);
            }
        }

        /// <summary>
        /// Writes a w:hyperlink. A hyperlink with no owning paragraph is wrapped in its own w:p
        /// whose pPr carries the current culture's lang. Content with more than one item uses the
        /// target as a w:anchor and is flattened through WriteObjects. Otherwise the target is
        /// stored as a relationship and referenced by r:id, and the runs are written with the
        /// Hyperlink style.
        /// </summary>
        private void WriteHyperlink(XmlWriter writer, RtfHyperlink hyperlink)
        {
            var owner = hyperlink.ParagraphOwner;
            if (owner == null)
            {
                writer.WriteStartElement("p", _nsMain);
                writer.WriteStartElement("pPr", _nsMain);
                writer.WriteStartElement("lang", _nsMain);
                writer.WriteAttributeString("w", "val", _nsMain, _document.CurrentCulture.Name);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }

            var target = hyperlink.Target;
            var content = hyperlink.Content;
            writer.WriteStartElement("hyperlink", _nsMain);
            writer.WriteAttributeString("w", "history", _nsMain, "1");
            if (content.Count > 1)
            {
                writer.WriteAttributeString("w", "anchor", _nsMain, target);
                WriteObjects(writer, hyperlink);
            }
            else
            {
                // A target that names a bookmark in the document gets a '#' prefix before it is
                // looked up and stored as a relationship.
                if (_document.Inner.Bookmarks.Contains(target)) target = @"#" + target;
                // The relationship id is the 1-based position of the target in
                // _relations[_domain], and a repeated target reuses its entry. For example, with
                // two entries already present, a new target is appended and gets rId3, while the
                // second entry's target gets rId2.
                var nHyp = 1 + _relations[_domain].IndexOf(target);
                if (nHyp == 0)
                {
                    nHyp = 1 + _relations[_domain].Count;
                    _relations[_domain].Add(target);
                }
                writer.WriteAttributeString("r", "id", _nsOfficeRelationships, string.Format("rId{0}", nHyp));
                // _style applies only while this content is written; the finally block resets it
                // even if writing throws, so later runs do not pick up the Hyperlink style.
                _style = "Hyperlink";
                try
                {
                    // A hyperlink with no content shows its target text as its only run.
                    if (content.Count == 0)
                    {
                        content = new RtfParagraphContent(hyperlink);
                        content.Add(new RtfString(hyperlink.Target));
                    }
                    foreach (RtfObject o in content)
                    {
                        WriteObject(writer, o);
                    }
                }
                finally
                {
                    _style = null;
                }
            }

            writer.WriteEndElement();
            if (owner == null) writer.WriteEndElement(); //p
        }

        /// <summary>
        /// Writes a bookmarkStart or bookmarkEnd. The id is the name's position in _bookmarks, so
        /// the start and end of one name share an id. For example, the start of "A" gets 0, the
        /// start of "B" gets 1 and the end of "A" gets 0 again. Only the start carries the name,
        /// and an empty name writes nothing.
        /// </summary>
        private void WriteBookmark(XmlWriter writer, RtfBookmark bookmark)
        {
            // After a page break, a bookmark that sits outside any paragraph is first preceded by
            // an empty paragraph in the current section, and the flag is cleared so this happens
            // once per break.
            if (_pageBreak && bookmark.ParagraphOwner == null)
            {
                WriteParagraph(writer, new RtfParagraph(_document.CurrentSection));
                _pageBreak = false;
            }
            var name = bookmark.Name;
            if (name.Equals(string.Empty)) return;
            var n = _bookmarks.IndexOf(name);
            if (n == -1)
            {
                n = _bookmarks.Count;
                _bookmarks.Add(name);
            }
            string str = null;
            if (bookmark is RtfBookmarkStart) str = "bookmarkStart";
            else if (bookmark is RtfBookmarkEnd) str = "bookmarkEnd";
            writer.WriteStartElement(str, _nsMain);
            writer.WriteAttributeString("w", "id", _nsMain, n.ToString());
            if (bookmark is RtfBookmarkStart) writer.WriteAttributeString("w", "name", _nsMain, name);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a w:br. Inside a paragraph it is wrapped in a w:r whose rPr carries the paragraph
        /// font and any non-black color; outside a paragraph the br is written bare.
        /// </summary>
        private void WriteBreak(XmlWriter writer, RtfBreak brk)
        {
            var par = brk.ParagraphOwner;
            if (par != null)
            {
                writer.WriteStartElement("r", _nsMain);
                writer.WriteStartElement("rPr", _nsMain);
                WriteFont(writer, par.Font);
                if (!RtfColor.IsBlack(par.ForeColor))
                {
                    writer.WriteStartElement("color", _nsMain);
                    writer.WriteAttributeString("w", "val", _nsMain,
                    GetColorText(par.ForeColor, Color.FromArgb(255, 0, 0, 0)));
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            writer.WriteStartElement("br", _nsMain);
            string brtext = null;
            // A page break sets _pageBreak for WriteBookmark. A line break's empty type and any
            // other break kind's null type both produce a br with no type attribute.
            if (brk is RtfPageBreak)
            {
                brtext = "page";
                _pageBreak = true;
            }
            else if (brk is RtfLineBreak) brtext = string.Empty;
            else if (brk is RtfColumnBreak) brtext = "column";
            if (!string.IsNullOrEmpty(brtext))
            {
                writer.WriteAttributeString("w", "type", _nsMain, brtext);
            }
            writer.WriteEndElement();
            if (par != null) writer.WriteEndElement(); //r
        }

        /// <summary>
        /// Writes a w:sdt block. sdtPr holds the run properties of SdtText, the id when it is
        /// non-zero, and docPartObj with its gallery and unique children; sdtEndPr holds those of
        /// SdtEndText. sdtContent holds the nested content written by WriteContent.
        /// </summary>
        private void WriteSdtContent(XmlWriter writer, RtfSdtContent sdt)
        {
            writer.WriteStartElement("sdt", _nsMain);
            writer.WriteStartElement("sdtPr", _nsMain);
            WriteTextProperties(writer, sdt.SdtText, null, false, false, true);
            if (sdt.Id != 0)
            {
                writer.WriteStartElement("id", _nsMain);
                writer.WriteAttributeString("w", "val", _nsMain, sdt.Id.ToString());
                writer.WriteEndElement();
            }
            writer.WriteStartElement("docPartObj", _nsMain);

            writer.WriteStartElement("docPartGallery", _nsMain);
            // docPartGallery and docPartUnique are always emitted, and each gets a val attribute
            // only when its value is non-empty.
            if (!string.IsNullOrEmpty(sdt.PartGallery))
                writer.WriteAttributeString("w", "val", _nsMain, sdt.PartGallery);
            writer.WriteEndElement();
            writer.WriteStartElement("docPartUnique", _nsMain);
            if (!string.IsNullOrEmpty(sdt.PartUnique))
                writer.WriteAttributeString("w", "val", _nsMain, sdt.PartUnique);
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteStartElement("sdtEndPr", _nsMain);
            WriteTextProperties(writer, sdt.SdtEndText, null, false, false, true);
            writer.WriteEndElement();
            var tocField = sdt.TocField;
            writer.WriteStartElement("sdtContent", _nsMain);
            WriteContent(writer, sdt, false);
            // When a TOC field is present, its end fldChar goes into a separate paragraph after
            // the content and inside sdtContent, before sdtContent and sdt close.
            if (tocField != null)
            {
                writer.WriteStartElement("p", _nsMain);
                WriteFieldBlock(writer, tocField, FieldCharType.End);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one run of a field. Its rPr uses the owning paragraph's font, or the document's
        /// current font when the field has no paragraph, plus a lang when the field's culture is
        /// named and differs from the current one. The body is one part chosen by type: a begin,
        /// separate or end fldChar, an instrText holding UniqueName, or a t holding Value.
        /// </summary>
        private void WriteFieldBlock(XmlWriter writer, RtfSimpleField field, FieldCharType type)
        {
            writer.WriteStartElement("r", _nsMain);
            writer.WriteStartElement("rPr", _nsMain);
            var parFont = _document.CurrentFont;
            if (field.ParagraphOwner != null)
            {
                parFont = field.ParagraphOwner.Font;
            }
            WriteFont(writer, parFont);
            if (field.Culture != _document.CurrentCulture && !string.IsNullOrWhiteSpace(field.Culture.Name))
            {
                writer.WriteStartElement("lang", _nsMain);
                writer.WriteAttributeString("w", "val", _nsMain, field.Culture.Name);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            switch (type)
            {
                case FieldCharType.Begin:
                    writer.WriteStartElement("fldChar", _nsMain);
                    writer.WriteAttributeString("w", "fldCharType", _nsMain, "begin");
                    writer.WriteEndElement();
                    break;
                case FieldCharType.Separate:
                    writer.WriteStartElement("fldChar", _nsMain);
                    writer.WriteAttributeString("w", "fldCharType", _nsMain, "separate");
                    writer.WriteEndElement();
                    break;
                case FieldCharType.End:
                    writer.WriteStartElement("fldChar", _nsMain);
                    writer.WriteAttributeString("w", "fldCharType", _nsMain, "end");
                    writer.WriteEndElement();
                    break;
                case FieldCharType.Code:
                    writer.WriteStartElement("instrText", _nsMain);
                    // Preserving spaces keeps the field code's leading and trailing whitespace as
                    // written.
                    writer.WriteAttributeString("xml", "space", null, "preserve");
                    writer.WriteValue(field.UniqueName);
                    writer.WriteEndElement();
                    break;
                case FieldCharType.Text:
                    writer.WriteStartElement("t", _nsMain);
                    var val = field.Value;
                    // The Text part calls Value.ToString(); WriteSimpleField asks for it only when
                    // Value is non-null.
                    writer.WriteValue(val.ToString());
                    writer.WriteEndElement();
                    break;
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Emits a field as runs. A simple field with a value gives begin, code, separate, text,
        /// end, and one without a value gives begin, code, end. A complex field gives begin, code,
        /// separate and no end here, so its closing has to come from elsewhere, as in
        /// WriteSdtContent. A field with no paragraph is wrapped in its own w:p.
        /// </summary>
        private void WriteSimpleField(XmlWriter writer, RtfSimpleField field)
        {
            var par = field.ParagraphOwner;
            if (par == null)
            {
                writer.WriteStartElement(@"p", _nsMain);
            }
            var complex = field is RtfComplexField;
            WriteFieldBlock(writer, field, FieldCharType.Begin);
            WriteFieldBlock(writer, field, FieldCharType.Code);
            if (complex)
                WriteFieldBlock(writer, field, FieldCharType.Separate);
            else if (field.Value != null)
            {
                WriteFieldBlock(writer, field, FieldCharType.Separate);
                WriteFieldBlock(writer, field, FieldCharType.Text);
            }
            if (!complex) WriteFieldBlock(writer, field, FieldCharType.End);
            if (par == null)
            {
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes a picture as a VML w:pict. An unowned picture with an alignment is wrapped in a
        /// new paragraph carrying that alignment. The image is saved through SaveImage, and that
        /// result's position in _relations[_domain] gives the imagedata r:id. _imgId numbers the
        /// shapes and is incremented once per picture.
        /// </summary>
        private void WritePicture(XmlWriter writer, RtfPicture picture, DrawingShape shape)
        {
            var newPar = false;
            var cell = picture.CellOwner;
            var par = picture.ParagraphOwner;
            if (par == null && picture.Alignment != RtfHorizontalAlignment.Undefined)
            {
                par = new RtfParagraph();
                par.Alignment = picture.Alignment;
                writer.WriteStartElement("p", _nsMain);
                WriteParagraphProperties(writer, par);
                newPar = true;
            }

            writer.WriteStartElement("pict", _nsMain);
            var img = picture.Image;
            var format = img.RawFormat;
            var imgtype = SaveImage(img, format);
            var type = ShapeType.PictureFrame;
            // The coordsize and the formulas use 216 times each scale; for example, a horizontal
            // scale of 1.5 gives 324.
            var width = 216 * picture.HorizontalScale;
            var height = 216 * picture.VerticalScale;
            // && binds tighter than ||, so the shapetype is written when the picture is outside
            // both a paragraph and a cell, or whenever a shape is given.
            if (par == null && cell == null || shape != null)
            {
                writer.WriteStartElement("shapetype", _nsVml);
                // The shapetype id and the shape's type reference use the same (int)type suffix,
                // which links the shape to this definition.
                writer.WriteAttributeString("id", "_x0000_t" + (int)type);
                writer.WriteAttributeString("coordsize", width + "," + height);
                writer.WriteAttributeString("o", "spt", _nsOffice, ((int)type).ToString());
                writer.WriteAttributeString("o", "preferrelative", _nsOffice, "t");
                writer.WriteAttributeString("path", "m@4@5l@4@11@9@11@9@5xe");
                writer.WriteAttributeString("filled", picture.HasFilling ? "t" : "f");
                writer.WriteAttributeString("stroked", "f");
                writer.WriteStartElement("stroke", _nsVml);
                writer.WriteAttributeString("joinstyle", "miter");
                writer.WriteEndElement();
                writer.WriteStartElement("formulas", _nsVml);
                writer.WriteStartElement("f", _nsVml);
                writer.WriteAttributeString("eqn", "if lineDrawn pixelLineWidth 0");
                writer.WriteEndElement();
                writer.WriteStartElement("f", _nsVml);
                writer.WriteAttributeString("eqn", "sum @0 1 0");
                writer.WriteEndElement();
                writer.WriteStartElement("f", _nsVml);
                writer.WriteAttributeString("eqn", "sum 0 0 @1");
                writer.WriteEndElement();
                writer.WriteStartElement("f", _nsVml);
                writer.WriteAttributeString("eqn", "prod @2 1 2");
                writer.WriteEndElement();
                writer.WriteStartElement("f", _nsVml);
                writer.WriteAttributeString("eqn", string.Format("prod @3 {0} pixelWidth", width));
                writer.WriteEndElement();
                writer.WriteStartElement("f", _nsVml);
                writer.WriteAttributeString("eqn", string.Format("prod @3 {0} pixelHeight", height));
                writer.WriteEndElement();
                writer.WriteStartElement("f", _nsVml);
                writer.WriteAttributeString("eqn", "sum @0 0 1");
                writer.WriteEndElement();
                writer.WriteStartElement("f", _nsVml);
                writer.WriteAttributeString("eqn", "prod @6 1 2");
                writer.WriteEndElement();
                writer.WriteStartElement("f", _nsVml);
                writer.WriteAttributeString("eqn", string.Format("prod @7 {0} pixelWidth", width));
                writer.WriteEndElement();
                writer.WriteStartElement("f", _nsVml);
                writer.WriteAttributeString("eqn", string.Format("sum @8 {0} 0", width));
                writer.WriteEndElement();
                writer.WriteStartElement("f", _nsVml);
                writer.WriteAttributeString("eqn", string.Format("prod @7 {0} pixelHeight", height));
                writer.WriteEndElement();
                writer.WriteStartElement("f", _nsVml);
                writer.WriteAttributeString("eqn", string.Format("sum @10 {0} 0", height));
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteStartElement("path", _nsVml);
                writer.WriteAttributeString("o", "extrusionok", _nsOffice, "f");
                writer.WriteAttributeString("gradientshapeok", "t");
                writer.WriteAttributeString("o", "connecttype", _nsOffice, "rect");
                writer.WriteEndElement();
                writer.WriteStartElement("lock", _nsOffice);
                writer.WriteAttributeString("v", "ext", _nsVml, "edit");
                writer.WriteAttributeString("aspectratio", "t");
                writer.WriteEndElement();
                writer.WriteEndElement();
            }

            // The style size is the picture's width and height rounded to whole points; for
            // example, 72.6 becomes 73pt.
            var imgWidth = (int)Math.Round(picture.Width);
            var imgHeight = (int)Math.Round(picture.Height);
            writer.WriteStartElement("shape", _nsVml);
            writer.WriteAttributeString("id", string.Format("_x0000_s{0}", _imgId));
            writer.WriteAttributeString("type", "#_x0000_t" + (int)type);
            var builder = new StringBuilder(255);
            // A non-default wrap positions the shape absolutely with fixed small margins; with a
            // shape, its ZIndex is also added to the style.
            if (shape != null && (shape.Wrap != ShapeWrapType.Default))
            {
                builder.Append("position:absolute;left:0;text-align:left;margin-left:-.3pt;margin-top:.3pt;");
            }
            builder.AppendFormat("width:{0}pt;height:{1}pt;", imgWidth, imgHeight);
            if (shape != null)
            {
                builder.AppendFormat("z-index:{0};", (int)shape.ZIndex);
            }
            builder.Append("mso-position-horizontal:absolute;mso-position-horizontal-relative:text;mso-position-vertical:absolute;mso-position-vertical-relative:text");
            writer.WriteAttributeString("style", builder.ToString());
            if (shape != null)
            {
                switch (shape.Wrap)
                {
                    case ShapeWrapType.Around:
                        writer.WriteAttributeString("o", "allowoverlap", _nsOffice, "f");
                        break;
                    case ShapeWrapType.Tight:
                        const int number = 35;
                        // The tight wrap polygon is built from the scaled width and height. For
                        // example, width 324 and height 216 give "-35 0 -35 282 324 282 216 0 -35
                        // 0".
                        writer.WriteAttributeString("wrapcoords", string.Format("-{0} 0 -{0} {1} {2} {1} {3} 0 -{0} 0", number, width - 42, width, height));
                        writer.WriteAttributeString("o", "allowoverlap", _nsOffice, "f");
                        break;
                    case ShapeWrapType.Through:
                        writer.WriteStartElement("fill", _nsVml);
                        writer.WriteAttributeString("opacity", "1");
                        writer.WriteAttributeString("o", "opacity2", _nsOffice, "1");
                        writer.WriteAttributeString("recolor", "f");
                        writer.WriteAttributeString("rotate", "f");
                        writer.WriteEndElement();
                        break;
                }

            }
            _imgId++;
            // No entry is added here, so the r:id depends on the SaveImage result already being in
            // _relations[_domain].
            var n = 1 + _relations[_domain].IndexOf(imgtype);
            writer.WriteStartElement("imagedata", _nsVml);
            writer.WriteAttributeString("r", "id", _nsOfficeRelationships, string.Format("rId{0}", n));
            writer.WriteAttributeString("o", "title", _nsOffice, picture.Title);
            writer.WriteEndElement();
            if (shape != null)
            {
                switch (shape.Wrap)
                {
                    case ShapeWrapType.Around:
                    case ShapeWrapType.Tight:
                        // A wrap child is written only for the Around and Tight kinds; Through
                        // adds only the fill set earlier.
                        writer.WriteStartElement("wrap", _nsWord);
                        writer.WriteAttributeString("type", GetWrapText(shape.Wrap));
                        writer.WriteEndElement();
                        break;
                }
            }
            writer.WriteEndElement(); //shape
            // WriteEndElement closes the innermost open element, so with newPar these two calls
            // close pict and then the new paragraph; otherwise the second call closes pict.
            if (newPar) writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Builds a rectangle path around the canvas in twentieths of a point. Left and top are
        /// rounded, clamped at zero and then scaled. For example, Left 10.4, Top -3, Width 100 and
        /// Height 50 give the vertices (200,0), (200,1000), (2200,1000) and (2200,0).
        /// </summary>
        private void WritePath(XmlWriter writer, RtfDrawingCanvas canvas)
        {
            var x = Math.Max(0, (int)Math.Round(canvas.Left)) * 20;
            var y = Math.Max(0, (int)Math.Round(canvas.Top)) * 20;
            var width = (int)Math.Round(canvas.Width) * 20;
            var height = (int)Math.Round(canvas.Height) * 20;
            var verts = new[,] { { x, y }, { x, y + height }, { x + width, y + height }, { x + width, y } };
            var segInfo = new[] { 16384, 44032, 1, 44032, 1, 44032, 24577, 32768 };
            WritePath(writer, verts, segInfo);
        }

        /// <summary>
        /// Uses the shape's own vertices and segment info. Only when both are null is a default
        /// rectangle built from the origin, with a fifth vertex returning to the start. Here the
        /// size is scaled before rounding, so a width of 10.43 gives 209. When only one of the two
        /// is null, both are passed on unchanged.
        /// </summary>
        private void WritePath(XmlWriter writer, RtfShape shape)
        {
            var verts = shape.Verticies;
            var segInfo = shape.SegmentInfo;
            if (verts == null && segInfo == null)
            {
                var x = 0;
                var y = 0;
                var width = (int)Math.Round(20 * shape.Width);
                var height = (int)Math.Round(20 * shape.Height);
                verts = new[,] { { x, y }, { x, height }, { width, height }, { width, y }, { x, y } };
                segInfo = new[] { 16384, 44032, 1, 44032, 1, 44032, 1, 44032, 24577, 32768 };
            }
            WritePath(writer, verts, segInfo);
        }
    }
}
