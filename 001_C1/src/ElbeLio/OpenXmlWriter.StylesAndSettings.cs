/*
 * Writes four XML parts of a WordprocessingML package through an XmlWriter: the style definitions,
 * the document settings, the web settings and the font table, with one method for each part. Every
 * method needs a fresh writer, because its first call is WriteStartDocument. Each method then
 * writes a root element in the _nsMain namespace, adds the root's attributes through
 * WriteAttributes, emits its children in a fixed order and finishes with WriteEndDocument.
 * Document data comes from the shared _document: DefaultFont and Inner.Styles feed the styles
 * part, ShapesWord2007Compatible picks settings branches, and Inner.Fonts feeds the font table.
 * Nearly everything else is a fixed value written as is.
 */
using System;
using System.Drawing;
using System.Xml;
using System.Globalization;
using C1.ElbeLio.Objects;
using System.Collections.Generic;

namespace C1.ElbeLio
{
    internal partial class OpenXmlWriter
    {
        #region document
        /// <summary>
        /// Save Styles 
        /// </summary>
        /// <param name="writer">XmlWriter</param>
        private void SaveStyles(XmlWriter writer)
        {
            //open document
            writer.WriteStartDocument(true);
            // WriteStartDocument(true) writes the declaration with standalone="yes". The raw
            // newline only moves the root element onto its own line, so it has to be written
            // before the root start tag.
            writer.WriteRaw(Environment.NewLine);
            //<w:styles>
            writer.WriteStartElement("w", "styles", _nsMain);
            // The root attributes must be written now, while the start tag is still open. Once a
            // child element has started, XmlWriter rejects further attributes on the root.
            WriteAttributes(writer, AtributePart.Set);

            //Document defaults
            writer.WriteStartElement("docDefaults", _nsMain);
            writer.WriteStartElement("rPrDefault", _nsMain);
            writer.WriteStartElement("rPr", _nsMain);
            // The one DefaultFont supplies both the font name and the size for the run defaults
            // below.
            Font font = _document.DefaultFont;
            // Font Defaults
            writer.WriteStartElement("rFonts", _nsMain);
            // The default font name fills the ascii, hAnsi and cs slots, while the eastAsia slot
            // gets a fixed name that does not follow the document font.
            writer.WriteAttributeString("w", "ascii", _nsMain, font.Name);
            writer.WriteAttributeString("w", "eastAsia", _nsMain, "SimSun");
            writer.WriteAttributeString("w", "hAnsi", _nsMain, font.Name);
            writer.WriteAttributeString("w", "cs", _nsMain, font.Name);
            writer.WriteEndElement();

            //Language
            CultureInfo currentCulture = CultureInfo.CurrentUICulture;
            // The eastAsia language follows CultureInfo.CurrentUICulture at save time, so the same
            // document saved under different UI cultures gives different styles parts. The val and
            // bidi languages are fixed.
            writer.WriteStartElement("lang", _nsMain);
            writer.WriteAttributeString("w", "val", _nsMain, "en-US");
            writer.WriteAttributeString("w", "eastAsia", _nsMain, currentCulture.Name);
            writer.WriteAttributeString("w", "bidi", _nsMain, "ar-SA");
            writer.WriteEndElement();

            //Font Size
            string size = ((int)(2 * font.Size)).ToString();

            // sz and szCs are measured in half-points, so size holds twice the point size
            // truncated toward zero. For example, 10.5 pt gives "21", and 11.25 pt gives 22.5,
            // which is written as "22". Both elements get the same value.
            writer.WriteStartElement("sz", _nsMain);
            writer.WriteAttributeString("w", "val", _nsMain, size);
            writer.WriteEndElement();

            writer.WriteStartElement("szCs", _nsMain);
            writer.WriteAttributeString("w", "val", _nsMain, size);
            writer.WriteEndElement();

            // These two closes end rPr and then rPrDefault. docDefaults stays open so that
            // pPrDefault can follow inside it.
            writer.WriteEndElement();
            writer.WriteEndElement();

            writer.WriteStartElement("pPrDefault", _nsMain);

            writer.WriteStartElement("pPr", _nsMain);
            // Under lineRule auto, the line value is counted in 240ths of a line, so 240 means
            // single spacing. after="0" removes the default space after each paragraph.
            writer.WriteStartElement("spacing", _nsMain);
            writer.WriteAttributeString("w", "lineRule", _nsMain, "auto");
            writer.WriteAttributeString("w", "line", _nsMain, "240");
            writer.WriteAttributeString("w", "after", _nsMain, "0");
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();

            // Closes docDefaults, so the elements that follow are direct children of the styles
            // root.
            writer.WriteEndElement();
            writer.WriteStartElement("versionOfBuiltInStylenames", _nsMain);
            writer.WriteAttributeString("w", "val", _nsMain, "7");
            writer.WriteEndElement();

            // Each row holds, in order: the name; a flag that writes semiHidden off when false; a
            // uiPriority that is left out when negative; a flag that writes unhideWhenUsed off
            // when false; and a flag that writes qformat on when true. The loop unboxes each cell
            // with a cast, so columns 1, 3 and 4 must hold bool and column 2 must hold int. Any
            // other boxed type, such as a long, throws InvalidCastException while the part is
            // being written.
            object[,] latentStyles = new object[,]
                { {"Normal", false, 0, false, true}, {"heading 1", false, 9, false, true},
                  {"heading 2", false, 9, false, true}, {"heading 3", false, 9, false, true},
                  {"heading 4", true, 9, true, true}, {"heading 5", true, 9, true, true},
                  {"heading 6", true, 9, true, true}, {"heading 7", true, 9, true, true},
                  {"heading 8", true, 9, true, true}, {"heading 9", true, 9, true, true},
                  {"toc 1", true, 39, true, true}, {"toc 2", true, 39, true, true}, {"toc 3", true, 39, true, true},
                  {"toc 4", true, 39, true, true}, {"toc 5", true, 39, true, true}, {"toc 6", true, 39, true, true},
                  {"toc 7", true, 39, true, true}, {"toc 8", true, 39, true, true}, {"toc 9", true, 39, true, true},
                  {"caption", false, 35, false, true}, {"Title", false, 10, false, true},
                  {"Default Paragraph Font", true, -1, false, false}, {"Subtitle", false, 11, false, true},
                  {"Strong", false, 22, false, true}, {"Emphasis", false, 20, false, true},
                  {"Table Grid", false, 40, false, false}, {"Placeholder Text", true, -1, false, false},
                  {"No Spacing", false, 1, false, true}, {"B2 Light Shading", false, 40, false, false},
                  {"B2 Light List", false, 40, false, false}, {"B2 Light Grid", false, 40, false, false},
                  {"B2 Medium Shading 1", false, 40, false, false}, {"B2 Medium Shading 2", false, 40, false, false},
                  {"B2 Medium List 1", false, 40, false, false}, {"B2 Medium List 2", false, 40, false, false},
                  {"B2 Medium Grid 1", false, 40, false, false}, {"B2 Medium Grid 2", false, 40, false, false},
                  {"B2 Medium Grid 3", false, 40, false, false}, {"B2 Dark List", false, 40, false, false},
                  {"B2 Colorful Shading", false, 40, false, false}, {"B2 Colorful List", false, 40, false, false},
                  {"B2 Colorful Grid", false, 40, false, false}, {"B2 Light Shading Accent 1", false, 41, false, false},
                  {"B2 Light List Accent 1", false, 41, false, false}, {"B2 Light Grid Accent 1", false, 41, false, false},
                  {"B2 Medium Shading 1 Accent 1", false, 41, false, false}, {"B2 Medium Shading 2 Accent 1", false, 41, false, false},
                  {"B2 Medium List 1 Accent 1", false, 41, false, false}, {"Revision", true, -1, false, false},
                  {"List Paragraph", false, 34, false, true}, {"Quote", false, 29, false, true},
                  {"Intense Quote", false, 30, false, true}, {"B2 Medium List 2 Accent 1", false, 41, false, false},
                  {"B2 Medium Grid 1 Accent 1", false, 41, false, false}, {"B2 Medium Grid 2 Accent 1", false, 41, false, false},
                  {"B2 Medium Grid 3 Accent 1", false, 41, false, false}, {"B2 Dark List Accent 1", false, 41, false, false},
                  {"B2 Colorful Shading Accent 1", false, 41, false, false}, {"B2 Colorful List Accent 1", false, 41, false, false},
                  {"B2 Colorful Grid Accent 1", false, 41, false, false}, {"B2 Light Shading Accent 2", false, 42, false, false},
                  {"B2 Light List Accent 2", false, 42, false, false}, {"B2 Light Grid Accent 2", false, 42, false, false},
                  {"B2 Medium Shading 1 Accent 2", false, 42, false, false}, {"B2 Medium Shading 2 Accent 2", false, 42, false, false},
                  {"B2 Medium List 1 Accent 2", false, 42, false, false}, {"B2 Medium List 2 Accent 2", false, 42, false, false},
                  {"B2 Medium Grid 1 Accent 2", false, 42, false, false}, {"B2 Medium Grid 2 Accent 2", false, 42, false, false},
                  {"B2 Medium Grid 3 Accent 2", false, 42, false, false}, {"B2 Dark List Accent 2", false, 42, false, false},
                  {"B2 Colorful Shading Accent 2", false, 42, false, false}, {"B2 Colorful List Accent 2", false, 42, false, false},
                  {"B2 Colorful Grid Accent 2", false, 42, false, false}, {"B2 Light Shading Accent 3", false, 43, false, false},
                  {"B2 Light List Accent 3", false, 43, false, false}, {"B2 Light Grid Accent 3", false, 43, false, false},
                  {"B2 Medium Shading 1 Accent 3", false, 43, false, false}, {"B2 Medium Shading 2 Accent 3", false, 43, false, false},
                  {"B2 Medium List 1 Accent 3", false, 43, false, false}, {"B2 Medium List 2 Accent 3", false, 43, false, false},
                  {"B2 Medium Grid 1 Accent 3", false, 43, false, false}, {"B2 Medium Grid 2 Accent 3", false, 43, false, false},
                  {"B2 Medium Grid 3 Accent 3", false, 43, false, false}, {"B2 Dark List Accent 3", false, 43, false, false},
                  {"B2 Colorful Shading Accent 3", false, 43, false, false}, {"B2 Colorful List Accent 3", false, 43, false, false},
                  {"B2 Colorful Grid Accent 3", false, 43, false, false}, {"B2 Light Shading Accent 4", false, 44, false, false},
                  {"B2 Light List Accent 4", false, 44, false, false}, {"B2 Light Grid Accent 4", false, 44, false, false},
                  {"B2 Medium Shading 1 Accent 4", false, 44, false, false}, {"B2 Medium Shading 2 Accent 4", false, 44, false, false},
                  {"B2 Medium List 1 Accent 4", false, 44, false, false}, {"B2 Medium List 2 Accent 4", false, 44, false, false},
                  {"B2 Medium Grid 1 Accent 4", false, 44, false, false}, {"B2 Medium Grid 2 Accent 4", false, 44, false, false},
                  {"B2 Medium Grid 3 Accent 4", false, 44, false, false}, {"B2 Dark List Accent 4", false, 44, false, false},
                  {"B2 Colorful Shading Accent 4", false, 44, false, false}, {"B2 Colorful List Accent 4", false, 44, false, false},
                  {"B2 Colorful Grid Accent 4", false, 44, false, false}, {"B2 Light Shading Accent 5", false, 45, false, false},
                  {"B2 Light List Accent 5", false, 45, false, false}, {"B2 Light Grid Accent 5", false, 45, false, false},
                  {"B2 Medium Shading 1 Accent 5", false, 45, false, false}, {"B2 Medium Shading 2 Accent 5", false, 45, false, false},
                  {"B2 Medium List 1 Accent 5", false, 45, false, false}, {"B2 Medium List 2 Accent 5", false, 45, false, false},
                  {"B2 Medium Grid 1 Accent 5", false, 45, false, false}, {"B2 Medium Grid 2 Accent 5", false, 45, false, false},
                  {"B2 Dark List Accent 5", false, 45, false, false}, {"B2 Colorful Shading Accent 5", false, 45, false, false},
                  {"B2 Colorful List Accent 5", false, 45, false, false}, {"B2 Colorful Grid Accent 5", false, 45, false, false},
                  {"B2 Light Shading Accent 6", false, 46, false, false}, {"B2 Light List Accent 6", false, 46, false, false},
                  {"B2 Light Grid Accent 6", false, 46, false, false}, {"B2 Medium Shading 1 Accent 6", false, 46, false, false},
                  {"B2 Medium Shading 2 Accent 6", false, 46, false, false}, {"B2 Medium List 1 Accent 6", false, 46, false, false},
                  {"B2 Medium List 2 Accent 6", false, 46, false, false}, {"B2 Medium Grid 1 Accent 6", false, 46, false, false},
                  {"B2 Medium Grid 2 Accent 6", false, 46, false, false}, {"B2 Medium Grid 3 Accent 6", false, 46, false, false},
                  {"B2 Dark List Accent 6", false, 46, false, false}, {"B2 Colorful Shading Accent 6", false, 46, false, false},
                  {"B2 Colorful List Accent 6", false, 46, false, false}, {"B2 Colorful Grid Accent 6", false, 46, false, false},
                  {"Subtle Emphasis", false, 19, false, true}, {"Intense Emphasis", false, 21, false, true},
                  {"Subtle Reference", false, 31, false, true}, {"Intense Reference", false, 32, false, true},
                  {"Book Title", false, 33, false, true}
                };

            //latentStyles
            writer.WriteStartElement("latentStyles", _nsMain);
            // These def attributes set the starting values for every lsdException, and a row
            // writes only the attributes that differ from them. The count attribute is the fixed
            // text "256" and is not derived from the number of rows.
            writer.WriteAttributeString("w", "defLockedState", _nsMain, "off");
            writer.WriteAttributeString("w", "defUIPriority", _nsMain, "99");
            writer.WriteAttributeString("w", "defSemiHidden", _nsMain, "on");
            writer.WriteAttributeString("w", "defUnhideWhenUsed", _nsMain, "on");
            writer.WriteAttributeString("w", "defQFormat", _nsMain, "off");
            writer.WriteAttributeString("w", "count", _nsMain, "256");
            // GetLength(0) is the row count, so adding a row to the table is enough to get it
            // written. For example, {"heading 4", true, 9, true, true} writes the name,
            // uiPriority="9" and qformat="on", and takes semiHidden and unhideWhenUsed "on" from
            // the defaults. {"Default Paragraph Font", true, -1, false, false} writes the name and
            // unhideWhenUsed="off", and falls back to priority 99.
            for (int i = 0; i < latentStyles.GetLength(0); i++)
            {
                writer.WriteStartElement("lsdException", _nsMain);
                writer.WriteAttributeString("w", "name", _nsMain, (string)latentStyles[i, 0]);
                if ((bool)latentStyles[i, 1] == false)
                {
                    writer.WriteAttributeString("w", "semiHidden", _nsMain, "off");
                }
                // A value of -1 marks rows that keep defUIPriority. Zero is still written, as the
                // "Normal" row shows.
                if ((int)latentStyles[i, 2] >= 0)
                {
                    writer.WriteAttributeString("w", "uiPriority", _nsMain, ((int)latentStyles[i, 2]).ToString());
                }
                if ((bool)latentStyles[i, 3] == false)
                {
                    writer.WriteAttributeString("w", "unhideWhenUsed", _nsMain, "off");
                }
                if ((bool)latentStyles[i, 4] == true)
                {
                    writer.WriteAttributeString("w", "qformat", _nsMain, "on");
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            //WordStyles
            foreach (RtfStyle style in _document.Inner.Styles)
            {
                // The type comes from the first matching is-test in this order, so an object that
                // passes more than one test gets the earlier type. An object that passes none
                // keeps the empty string, is written with type="" and takes no branch of the
                // switch below.
                string type = string.Empty;
                if (style is RtfListStyle)
                    type = "numbering";
                else if (style is RtfTableStyle)
                    type = "table";
                else if (style is RtfParagraphStyle)
                    type = "paragraph";
                else if (style is RtfCharacterStyle)
                    type = "character";

                // bstyle is assigned and read only in the paragraph branch.
                RtfParagraphStyle bstyle;

                writer.WriteStartElement("style", _nsMain);
                writer.WriteAttributeString("w", "type", _nsMain, type);

                // Every style without a BaseStyle gets w:default="1", whatever its type. This
                // attribute and styleId must be written before the name child starts, or XmlWriter
                // rejects them.
                if (style.BaseStyle == null)
                {
                    writer.WriteAttributeString("w", "default", _nsMain, "1");
                }
                // styleId is taken from Name, while the visible name element shows Title. basedOn
                // below also writes the base's Name, so the reference matches the styleId written
                // for that base.
                writer.WriteAttributeString("w", "styleId", _nsMain, style.Name);

                writer.WriteStartElement("name", _nsMain);
                writer.WriteAttributeString("w", "val", _nsMain, style.Title);
                writer.WriteEndElement();

                if (style.BaseStyle != null)
                {
                    writer.WriteStartElement("basedOn", _nsMain);
                    writer.WriteAttributeString("w", "val", _nsMain, style.BaseStyle.Name);
                    writer.WriteEndElement();
                }

                // A Priority of zero or less writes no uiPriority element.
                if (style.Priority > 0)
                {
                    writer.WriteStartElement("uiPriority", _nsMain);
                    writer.WriteAttributeString("w", "val", _nsMain, style.Priority.ToString());
                    writer.WriteEndElement();
                }

                // "numbering" has no case here, so list styles get only the name, basedOn and
                // uiPriority elements written above.
                switch (type)
                {
                    case "paragraph":

                        // The as cast yields null when there is no base or the base is not a
                        // paragraph style. Null is then passed to both helpers in place of the
                        // base paragraph and base string formatting.
                        bstyle = style.BaseStyle as RtfParagraphStyle;
                        // Every paragraph style gets an empty qFormat element, written ahead of
                        // whatever the two property helpers emit.
                        writer.WriteStartElement("qFormat", _nsMain);
                        writer.WriteEndElement();

                        // The paragraph helper runs before the text helper, so paragraph
                        // formatting precedes run formatting inside the style element.
                        WriteParagraphProperties(writer, ((RtfParagraphStyle)style).Paragraph, bstyle != null ? bstyle.Paragraph : null, true);
                        WriteTextProperties(writer, ((RtfParagraphStyle)style).String, bstyle != null ? bstyle.String : null, false, true, false);
                        break;
                    case "character":
                        // Character styles get no formatting here, only the empty semiHidden and
                        // unhideWhenUsed flags.
                        writer.WriteStartElement("semiHidden", _nsMain);
                        writer.WriteEndElement();
                        writer.WriteStartElement("unhideWhenUsed", _nsMain);
                        writer.WriteEndElement();
                        break;
                    case "table":

                        // Table styles get the same two flags, then a tblPr holding the indent
                        // and, only when set, the borders and cell margins.
                        RtfTableStyle tableStyle = (RtfTableStyle)style;
                        RtfTableStyle baseTableStyle = (RtfTableStyle)style.BaseStyle;

                        writer.WriteStartElement("semiHidden", _nsMain);
                        writer.WriteEndElement();
                        writer.WriteStartElement("unhideWhenUsed", _nsMain);
                        writer.WriteEndElement();
                        writer.WriteStartElement("tblPr", _nsMain);
                        writer.WriteStartElement("tblInd", _nsMain);
                        // PointToTwips supplies the indent text. With type "dxa" the value is read
                        // as twentieths of a point, so an 18 pt indent must come out as "360".
                        writer.WriteAttributeString("w", "w", _nsMain, PointToTwips(tableStyle.Table.Indent));
                        writer.WriteAttributeString("w", "type", _nsMain, "dxa");
                        writer.WriteEndElement();

                        // tblBorders is written only if at least one of the eight widths is
                        // positive. When all of them are zero or below, the style has no borders
                        // element at all.
                        if (tableStyle.Table.TopBorderWidth > 0 || tableStyle.Table.LeftBorderWidth > 0 ||
                            tableStyle.Table.BottomBorderWidth > 0 || tableStyle.Table.RightBorderWidth > 0 ||
                            tableStyle.Table.HorizontalGridWidth > 0 || tableStyle.Table.VerticalGridWidth > 0 ||
                            tableStyle.Table.ForwardDiagonalWidth > 0 || tableStyle.Table.BackwardDiagonalWidth > 0)
                        {
                            WriteBorders(writer, "tblBorders", tableStyle.Table);
                        }

                        // tblCellMar follows the same rule: it is written only when at least one
                        // of the four paddings is positive.
                        if (tableStyle.Cell.LeftPadding > 0 || tableStyle.Cell.TopPadding > 0 ||
                            tableStyle.Cell.RightPadding > 0 || tableStyle.Cell.BottomPadding > 0)
                        {
                            WriteCellMargings(writer, "tblCellMar", tableStyle.Cell);
                        }

                        // Closes tblPr, which then holds tblInd and any optional border and margin
                        // elements, in that order.
                        writer.WriteEndElement();

                        break;

                }
                // Closes this style element. Every branch leaves exactly this element open under
                // the root, so this single close is enough.
                writer.WriteEndElement();
            }
            // Closes the styles root once every style has been written.
            writer.WriteEndElement();
            //close document
            writer.WriteEndDocument();
        }

        /// <summary>
        /// Save settings
        /// </summary>
        /// <param name="writer">XmlWriter</param>
        private void SaveSettings(XmlWriter writer)
        {
            //open document
            writer.WriteStartDocument(true);
            // As in the styles part, the newline only puts the root on its own line after the
            // declaration.
            writer.WriteRaw(Environment.NewLine);
            //<w:settings>
            writer.WriteStartElement("w", "settings", _nsMain);
            // This is the only part that passes AtributePart.Settings to WriteAttributes; the
            // other three pass AtributePart.Set.
            WriteAttributes(writer, AtributePart.Settings);

            //<w:zoom>
            writer.WriteStartElement("zoom", _nsMain);
            // Zoom is always written as 100 percent, whatever the document holds.
            writer.WriteAttributeString("w", "percent", _nsMain, "100");
            writer.WriteEndElement();


            // These two are empty on/off elements, so their presence alone turns each option on.
            writer.WriteStartElement("bordersDoNotSurroundHeader", _nsMain);
            writer.WriteEndElement();
            writer.WriteStartElement("bordersDoNotSurroundFooter", _nsMain);
            writer.WriteEndElement();

            //<w:defaultTabStop>
            writer.WriteStartElement("defaultTabStop", _nsMain);
            // defaultTabStop is in twentieths of a point, so 720 puts default tab stops every half
            // inch (720 / 1440).
            writer.WriteAttributeString("w", "val", _nsMain, "720");
            writer.WriteEndElement();

            // The drawing-grid values below are fixed and have no link to the document's content.
            writer.WriteStartElement("drawingGridHorizontalSpacing", _nsMain);
            writer.WriteAttributeString("w", "val", _nsMain, "120");
            writer.WriteEndElement();

            writer.WriteStartElement("drawingGridVerticalSpacing", _nsMain);
            writer.WriteAttributeString("w", "val", _nsMain, "120");
            writer.WriteEndElement();

            writer.WriteStartElement("displayHorizontalDrawingGridEvery", _nsMain);
            writer.WriteAttributeString("w", "val", _nsMain, "0");
            writer.WriteEndElement();

            writer.WriteStartElement("displayVerticalDrawingGridEvery", _nsMain);
            writer.WriteAttributeString("w", "val", _nsMain, "3");
            writer.WriteEndElement();

            //<w:doNotUseMarginsForDrawingGridOrigin>
            writer.WriteStartElement("doNotUseMarginsForDrawingGridOrigin", _nsMain);
            writer.WriteEndElement();

            //<w:doNotShadeFormData>
            writer.WriteStartElement("doNotShadeFormData", _nsMain);
            writer.WriteEndElement();

            // The value is chosen by ShapesWord2007Compatible: "dontCompress" when it is set,
            // "doNotCompress" otherwise.
            writer.WriteStartElement("characterSpacingControl", _nsMain);
            writer.WriteAttributeString("w", "val", _nsMain, _document.ShapesWord2007Compatible ? "dontCompress" : "doNotCompress");
            writer.WriteEndElement();

            //<w:doNotValidateAgainstSchema>
            writer.WriteStartElement("doNotValidateAgainstSchema", _nsMain);
            writer.WriteEndElement();

            //<w:doNotDemarcateInvalidXml>
            writer.WriteStartElement("doNotDemarcateInvalidXml", _nsMain);
            writer.WriteEndElement();

            //<w:compat>
            writer.WriteStartElement("compat", _nsMain);

            //<w:spaceForUL>
            writer.WriteStartElement("spaceForUL", _nsMain);
            // Each compat child is an empty element whose presence alone switches its option on.
            writer.WriteEndElement();

            //<w:balanceSingleByteDoubleByteWidth>
            writer.WriteStartElement("balanceSingleByteDoubleByteWidth", _nsMain);
            writer.WriteEndElement();

            //<w:doNotLeaveBackslashAlone>
            writer.WriteStartElement("doNotLeaveBackslashAlone", _nsMain);
            writer.WriteEndElement();

            //<w:ulTrailSpace>
            writer.WriteStartElement("ulTrailSpace", _nsMain);
            writer.WriteEndElement();

            //<w:doNotExpandShiftReturn>
            writer.WriteStartElement("doNotExpandShiftReturn", _nsMain);
            writer.WriteEndElement();

            //<w:adjustLineHeightInTable>
            writer.WriteStartElement("adjustLineHeightInTable", _nsMain);
            writer.WriteEndElement();

            //<w:doNotUseHTMLParagraphAutoSpacing>
            writer.WriteStartElement("doNotUseHTMLParagraphAutoSpacing", _nsMain);
            writer.WriteEndElement();

            //<w:splitPgBreakAndParaMark>
            writer.WriteStartElement("splitPgBreakAndParaMark", _nsMain);
            writer.WriteEndElement();

            // The last child of compat depends on ShapesWord2007Compatible. When it is set, the
            // only extra child is useWord97LineBreakRules. Otherwise two compatSetting entries
            // under the _word uri are written, for compatibilityMode and enableOpenTypeFeatures.
            if (_document.ShapesWord2007Compatible)
            {
                writer.WriteStartElement("useWord97LineBreakRules", _nsMain);
                writer.WriteEndElement();
            }
            else
            {
                writer.WriteStartElement("compatSetting", _nsMain);
                writer.WriteAttributeString("w", "val", _nsMain, "15");
                writer.WriteAttributeString("w", "uri", _nsMain, _word);
                writer.WriteAttributeString("w", "name", _nsMain, "compatibilityMode");
                writer.WriteEndElement();

                writer.WriteStartElement("compatSetting", _nsMain);
                writer.WriteAttributeString("w", "val", _nsMain, "1");
                writer.WriteAttributeString("w", "uri", _nsMain, _word);
                writer.WriteAttributeString("w", "name", _nsMain, "enableOpenTypeFeatures");
                writer.WriteEndElement();
            }

            // Closes compat, so rsids and the later elements are direct children of the settings
            // root.
            writer.WriteEndElement();

            //<w:rsids>
            List<string> _rsids = new List<string>();
            // Three fixed revision ids are written in list order after rsidRoot. The rsidRoot
            // value also appears as the second list entry, and nothing in the document changes any
            // of them.
            _rsids.Add("00000000");
            _rsids.Add("0001323F");
            _rsids.Add("00C96063");
            writer.WriteStartElement("rsids", _nsMain);
            writer.WriteStartElement("rsidRoot", _nsMain);
            writer.WriteAttributeString("w", "val", _nsMain, "0001323F");
            writer.WriteEndElement();
            // The list already holds strings, so ToString returns each entry unchanged.
            for (int i = 0; i < _rsids.Count; i++)
            {
                writer.WriteStartElement("rsid", _nsMain);
                writer.WriteAttributeString("w", "val", _nsMain, _rsids[i].ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            //<mathPr>
            writer.WriteStartElement("mathPr", _nsMain);
            // mathPr gets fixed children, each started in the _nsMain namespace like the rest of
            // this part.
            writer.WriteStartElement("mathFont", _nsMain);
            writer.WriteAttributeString("w", "val", _nsMain, "Cambria Math");
            writer.WriteEndElement();
            writer.WriteStartElement("brkBin", _nsMain);
            writer.WriteAttributeString("w", "val", _nsMain, "before");
            writer.WriteEndElement();
            writer.WriteStartElement("brkBinSub", _nsMain);
            writer.WriteAttributeString("w", "val", _nsMain, "--");
            writer.WriteEndElement();
            writer.WriteStartElement("smallFrac", _nsMain);
            writer.WriteAttributeString("w", "val", _nsMain, "off");
            writer.WriteEndElement();
            writer.WriteStartElement("dispDef", _nsMain);
            writer.WriteEndElement();
            writer.WriteStartElement("lMargin", _nsMain);
            writer.WriteAttributeString("w", "val", _nsMain, "0");
            writer.WriteEndElement();
            writer.WriteStartElement("rMargin", _nsMain);
            writer.WriteAttributeString("w", "val", _nsMain, "0");
            writer.WriteEndElement();
            writer.WriteStartElement("defJc", _nsMain);
            writer.WriteAttributeString("w", "val", _nsMain, "centerGroup");
            writer.WriteEndElement();
            writer.WriteStartElement("wrapIndent", _nsMain);
            // wrapIndent is in twentieths of a point, so 1440 is one inch.
            writer.WriteAttributeString("w", "val", _nsMain, "1440");
            writer.WriteEndElement();
            writer.WriteStartElement("intLim", _nsMain);
            writer.WriteAttributeString("w", "val", _nsMain, "subSup");
            writer.WriteEndElement();
            writer.WriteStartElement("naryLim", _nsMain);
            writer.WriteAttributeString("w", "val", _nsMain, "undOvr");
            writer.WriteEndElement();
            // Closes mathPr.
            writer.WriteEndElement();

            //<themeFontLang>
            writer.WriteStartElement("themeFontLang", _nsMain);
            // Like the eastAsia language in the styles part, themeFontLang takes CurrentUICulture
            // at save time, so the output varies with the thread's culture.
            writer.WriteAttributeString("w", "val", _nsMain, CultureInfo.CurrentUICulture.Name);
            writer.WriteEndElement();

            //<clrSchemeMapping>
            writer.WriteStartElement("clrSchemeMapping", _nsMain);
            // The scheme mapping is fixed: the background and text slots go to the light and dark
            // entries, and the other slots map to same-named entries.
            writer.WriteAttributeString("w", "bg1", _nsMain, "light1");
            writer.WriteAttributeString("w", "t1", _nsMain, "dark1");
            writer.WriteAttributeString("w", "bg2", _nsMain, "light2");
            writer.WriteAttributeString("w", "t2", _nsMain, "dark2");
            writer.WriteAttributeString("w", "accent1", _nsMain, "accent1");
            writer.WriteAttributeString("w", "accent2", _nsMain, "accent2");
            writer.WriteAttributeString("w", "accent3", _nsMain, "accent3");
            writer.WriteAttributeString("w", "accent4", _nsMain, "accent4");
            writer.WriteAttributeString("w", "accent5", _nsMain, "accent5");
            writer.WriteAttributeString("w", "accent6", _nsMain, "accent6");
            writer.WriteAttributeString("w", "hyperlink", _nsMain, "hyperlink");
            writer.WriteAttributeString("w", "followedHyperlink", _nsMain, "followedHyperlink");
            writer.WriteEndElement();

            //<shapeDefaults>
            writer.WriteStartElement("shapeDefaults", _nsMain);
            // shapedefaults and shapelayout are in the _nsOffice namespace, with v:ext attributes
            // in _nsVml. spidmax and data are written without a namespace, so they carry no
            // prefix.
            writer.WriteStartElement("shapedefaults", _nsOffice);
            writer.WriteAttributeString("v", "ext", _nsVml, "edit");
            writer.WriteAttributeString("spidmax", "2050");
            writer.WriteEndElement();

            //<shapelayout>
            writer.WriteStartElement("shapelayout", _nsOffice);
            writer.WriteAttributeString("v", "ext", _nsVml, "edit");
            writer.WriteStartElement("idmap", _nsOffice);
            writer.WriteAttributeString("v", "ext", _nsVml, "edit");
            writer.WriteAttributeString("data", "1");
            writer.WriteEndElement();
            writer.WriteEndElement();

            // Closes shapeDefaults, then the settings root.
            writer.WriteEndElement();
            writer.WriteEndElement();

            //close document
            writer.WriteEndDocument();
        }

        /// <summary>
        /// Save webSettings
        /// </summary>
        /// <param name="writer">XmlWriter</param>
        private void SaveWebSettings(XmlWriter writer)
        {
            //open document
            writer.WriteStartDocument(true);
            // The newline again sits between the declaration and the root.
            writer.WriteRaw(Environment.NewLine);
            //<w:webSettings>
            writer.WriteStartElement("w", "webSettings", _nsMain);
            // Uses the same root attribute set as the styles and font table parts.
            WriteAttributes(writer, AtributePart.Set);

            //<w:optimizeForBrowser>
            writer.WriteStartElement("optimizeForBrowser", _nsMain);
            // Both children are empty on/off elements. Their presence alone switches the option
            // on.
            writer.WriteEndElement();

            //<w:allowPNG>
            writer.WriteStartElement("allowPNG", _nsMain);
            writer.WriteEndElement();

            // Closes the webSettings root before the document is ended.
            writer.WriteEndElement();
            writer.WriteEndDocument();
        }

        /// <summary>
        /// Save fontTable
        /// </summary>
        /// <param name="writer">XmlWriter</param>
        private void SaveFontTable(XmlWriter writer)
        {

            //open document
            writer.WriteStartDocument(true);
            // The declaration and newline follow the same pattern as the other parts.
            writer.WriteRaw(Environment.NewLine);
            //<w:fonts>
            writer.WriteStartElement("w", "fonts", _nsMain);
            WriteAttributes(writer, AtributePart.Set);

            //<w:font>
            foreach (RtfFont rFont in _document.Inner.Fonts)
            {
                // rFont.Font supplies only the name. The other font data comes from rFont's own
                // members and from GetFontSings.
                Font font = rFont.Font;

                writer.WriteStartElement("font", _nsMain);
                // Fonts are written in the order of _document.Inner.Fonts, one element each. A
                // font that appears twice in that list is written twice.
                writer.WriteAttributeString("w", "name", _nsMain, font.Name);

                //<w:panose1>
                writer.WriteStartElement("panose1", _nsMain);
                // The panose text is written exactly as RtfPanose returns it, with no conversion.
                writer.WriteAttributeString("w", "val", _nsMain, rFont.RtfPanose);
                writer.WriteEndElement();

                //<w:charset>
                writer.WriteStartElement("charset", _nsMain);
                // X2 writes the charset as two upper-case hexadecimal digits: 10 becomes "0A" and
                // 255 becomes "FF".
                writer.WriteAttributeString("w", "val", _nsMain, rFont.CharSet.ToString("X2"));
                writer.WriteEndElement();

                //<w:family>
                writer.WriteStartElement("family", _nsMain);
                string family = rFont.RtfFamily;
                // The exact string "nil" is written as "auto". Every other family text, including
                // a differently cased "Nil", passes through unchanged.
                writer.WriteAttributeString("w", "val", _nsMain, family.Equals("nil") ? "auto" : family);
                writer.WriteEndElement();

                //<pitch>
                writer.WriteStartElement("pitch", _nsMain);
                // IsFixedPitch picks between just two values; no other pitch kind is written.
                writer.WriteAttributeString("w", "val", _nsMain, rFont.IsFixedPitch ? "fixed" : "variable");
                writer.WriteEndElement();

                //<sig>
                uint[] fs = GetFontSings(font);
                // GetFontSings must return at least six values. Indices 0 to 3 become usb0 to usb3
                // and indices 4 and 5 become csb0 and csb1, each as eight upper-case hex digits,
                // so 255 is written "000000FF". A shorter array throws IndexOutOfRangeException
                // here.
                writer.WriteStartElement("sig", _nsMain);
                writer.WriteAttributeString("w", "usb0", _nsMain, fs[0].ToString("X8"));
                writer.WriteAttributeString("w", "usb1", _nsMain, fs[1].ToString("X8"));
                writer.WriteAttributeString("w", "usb2", _nsMain, fs[2].ToString("X8"));
                writer.WriteAttributeString("w", "usb3", _nsMain, fs[3].ToString("X8"));
                writer.WriteAttributeString("w", "csb0", _nsMain, fs[4].ToString("X8"));
                writer.WriteAttributeString("w", "csb1", _nsMain, fs[5].ToString("X8"));
                writer.WriteEndElement();
                // The first close ends sig, and this second one ends the current font element.
                writer.WriteEndElement();
            }

            // allowPNG is written once, after every font, as the last child of the fonts root.
            writer.WriteStartElement("allowPNG", _nsMain);
            writer.WriteEndElement();

            // Closes the fonts root; WriteEndDocument then ends the part.
            writer.WriteEndElement();
            writer.WriteEndDocument();
        }
        #endregion
    }
}
