/*
 * Loads an .xlsx package into a BelbeNix workbook by following relationships: the package
 * relationships lead to the workbook part, and the workbook's relationships lead to the styles,
 * shared strings and sheet parts. Styles are read before any sheet because cells, rows and columns
 * refer to cell formats by their index in _book._styles, and shared strings fill _strings before
 * any cell is read. GetIds records each relationship's type in _types, and GetTargets reads those
 * types back, so it depends on GetIds having run for the same part. A sheet object is created for
 * each sheet entry, but sheet content is read only when fillSheets is true, and FinishLoad is
 * called only in that case.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using C1.Zip;

namespace C1.ZenraFen
{
    /// <summary>
    /// Reads an Office Open XML workbook (.xlsx, .xlsm, .xltx) into a BelbeNix: sheets, cell
    /// values, styles, column widths, row heights, merged cells, hyperlinks, pictures, view and
    /// page settings. Formulas are not parsed; their cached values are read.
    /// </summary>
    internal class OpenXmlReader
    {
        /// <summary>
        /// This is the namespace of r:id and r:embed attributes. GetAttribute with it reads the
        /// relationship id that points at another part.
        /// </summary>
        const string _nsRel = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";

        private BelbeNix _book;
        private C1ZipFile _zip;
        /// <summary>
        /// Shared strings in document order. A cell of type s holds an index into this list.
        /// </summary>
        private List<string> _strings = new List<string>();
        /// <summary>
        /// Format codes keyed by numFmtId. Built-in formats go in first, then the styles part's
        /// own, which replace any built-in format with the same id.
        /// </summary>
        private Dictionary<int, string> _numFmts = new Dictionary<int, string>();

        internal OpenXmlReader(BelbeNix book)
        {
            _book = book;
        }

        /// <summary>
        /// The file is opened read-only, and the using block closes it when loading ends or throws.
        /// </summary>
        internal void Load(string fileName, bool fillSheets)
        {
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                Load(fs, fillSheets);
        }

        internal void Load(Stream stream, bool fillSheets)
        {
            // StartLoad is paired with FinishLoad further down, which runs only when sheets are
            // filled.
            _book.StartLoad();
            // _zip must stay set for the whole load because LoadXml, GetIds and ReadDrawing all
            // read entries from it. The package is disposed when this block ends.
            using (_zip = new C1ZipFile(stream))
            {
                // The empty part name makes GetIds read _rels/.rels, the package relationships. A
                // package with no officeDocument relationship throws KeyNotFoundException here.
                string bookPath = GetTargets("")["officeDocument"][0];
                Dictionary<string, List<string>> parts = GetTargets(bookPath);
                // Styles are read first so that style indexes met later already resolve. A package
                // without a styles part adds no styles here.
                if (parts.ContainsKey("styles"))
                    ReadStyles(LoadXml(parts["styles"][0]));
                if (parts.ContainsKey("sharedStrings"))
                    foreach (XmlElement si in Children(LoadXml(parts["sharedStrings"][0]).DocumentElement, "si"))
                        _strings.Add(GetText(si));

                // default font and column unit come from the first cell format
                if (_book._styles.Count > 0)
                    _book.DefaultFont = _book._styles[0].Font;

                // The workbook's relationships map each sheet's r:id to the path of its part.
                XmlDocument doc = LoadXml(bookPath);
                Dictionary<string, string> ids = GetIds(bookPath);
                XmlElement pr = Child(doc.DocumentElement, "workbookPr");
                // date1904 decides how ReadCell turns cached serial numbers of date-formatted
                // cells into dates.
                _book._use1904DateSystem = pr != null && IsTrue(pr.GetAttribute("date1904"));
                List<KeyValuePair<XLSheet, string>> sheets = new List<KeyValuePair<XLSheet, string>>();
                // Sheets are added in workbook order. Each one is paired with its part path, or
                // with null when its r:id has no relationship, and these pairs are read later only
                // when fillSheets is set.
                foreach (XmlElement el in Children(Child(doc.DocumentElement, "sheets"), "sheet"))
                {
                    XLSheet sheet = new XLSheet(_book);
                    sheet.Name = el.GetAttribute("name");
                    // A missing state or the value visible means visible. Any other state, such as
                    // hidden or veryHidden, gives false.
                    sheet.Visible = string.IsNullOrEmpty(el.GetAttribute("state")) || el.GetAttribute("state") == "visible";
                    _book.Sheets.Add(sheet);
                    string id = el.GetAttribute("id", _nsRel);
                    sheets.Add(new KeyValuePair<XLSheet, string>(sheet, ids.ContainsKey(id) ? ids[id] : null));
                }
                // A missing bookViews element is harmless: Children yields nothing for a null
                // node, so view is then null.
                XmlElement view = Child(Child(doc.DocumentElement, "bookViews"), "workbookView");
                if (view != null)
                {
                    // Missing attributes parse as 0 through ToInt, so the first sheet is used both
                    // as the first shown and as the selected one.
                    _book.Sheets.FirstIndex = ToInt(view.GetAttribute("firstSheet"));
                    _book.Sheets.AddSelected(ToInt(view.GetAttribute("activeTab")));
                }

                if (fillSheets)
                {
                    // A sheet whose part is missing from the package is left empty instead of
                    // making the load fail.
                    foreach (KeyValuePair<XLSheet, string> kv in sheets)
                        if (kv.Value != null && _zip.Entries[kv.Value] != null)
                            ReadSheet(kv.Key, kv.Value);
                    _book.FinishLoad();
                }
            }
        }

        // ** package

        private XmlDocument LoadXml(string path)
        {
            XmlDocument doc = new XmlDocument();
            using (Stream s = _zip.Entries[path].OpenReader())
                doc.Load(s);
            return doc;
        }

        // relationships of a part: id -> target path inside the package
        private Dictionary<string, string> GetIds(string part)
        {
            Dictionary<string, string> ids = new Dictionary<string, string>();
            // For xl/workbook.xml, dir is xl/ and rels is xl/_rels/workbook.xml.rels. For the
            // empty package part name, rels is _rels/.rels.
            string dir = part.Length == 0 ? "" : part.Substring(0, part.LastIndexOf('/') + 1);
            string rels = dir + "_rels/" + part.Substring(dir.Length) + ".rels";
            if (_zip.Entries[rels] == null)
                return ids;
            foreach (XmlElement el in Children(LoadXml(rels).DocumentElement, "Relationship"))
            {
                string target = el.GetAttribute("Target");
                // External targets, such as web hyperlinks, are kept exactly as written. Internal
                // targets are resolved against the folder of the source part.
                if (el.GetAttribute("TargetMode") != "External")
                    target = Combine(dir, target);
                ids[el.GetAttribute("Id")] = target;
                // The key joins the id and the part because ids such as rId1 repeat from part to
                // part. If an id appears twice, the last entry wins.
                _types[el.GetAttribute("Id") + "|" + part] = el.GetAttribute("Type");
            }
            return ids;
        }
        private Dictionary<string, string> _types = new Dictionary<string, string>();

        // relationships of a part by type (last segment of the type uri)
        private Dictionary<string, List<string>> GetTargets(string part)
        {
            Dictionary<string, List<string>> targets = new Dictionary<string, List<string>>();
            foreach (KeyValuePair<string, string> kv in GetIds(part))
            {
                // This lookup needs GetIds to have filled _types for this part. Only the text
                // after the last slash of the type is kept, for example worksheet, styles or
                // sharedStrings.
                string type = _types[kv.Key + "|" + part];
                type = type.Substring(type.LastIndexOf('/') + 1);
                if (!targets.ContainsKey(type))
                    targets[type] = new List<string>();
                targets[type].Add(kv.Value);
            }
            return targets;
        }

        /// <summary>
        /// A leading slash means the path starts at the package root. Otherwise each segment is
        /// appended to dir: .. drops the last one, and . or empty segments are skipped. For
        /// example, dir xl/worksheets/ with target ../drawings/drawing1.xml gives
        /// xl/drawings/drawing1.xml.
        /// </summary>
        private static string Combine(string dir, string target)
        {
            if (target.StartsWith("/"))
                return target.Substring(1);
            List<string> parts = new List<string>(dir.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries));
            foreach (string s in target.Split('/'))
            {
                if (s == "..") { if (parts.Count > 0) parts.RemoveAt(parts.Count - 1); }
                else if (s != "." && s.Length > 0) parts.Add(s);
            }
            return string.Join("/", parts.ToArray());
        }

        // ** xml helpers

        private static IEnumerable<XmlElement> Children(XmlNode node, string name)
        {
            // A null node yields nothing, so nested calls such as Child(Child(root, a), b) return
            // null instead of throwing.
            if (node == null)
                yield break;
            // Elements are matched on LocalName only, so namespace prefixes make no difference.
            foreach (XmlNode n in node.ChildNodes)
                if (n is XmlElement && n.LocalName == name)
                    yield return (XmlElement)n;
        }
        private static XmlElement Child(XmlNode node, string name)
        {
            foreach (XmlElement el in Children(node, name))
                return el;
            return null;
        }
        /// <summary>
        /// Returns null when the element is absent and an empty string when it has no val
        /// attribute. This lets callers treat a bare element such as b as present.
        /// </summary>
        private static string Val(XmlNode node, string name)
        {
            XmlElement el = Child(node, name);
            return el == null ? null : el.HasAttribute("val") ? el.GetAttribute("val") : string.Empty;
        }
        /// <summary>
        /// Only 1 and true count as true. A missing attribute reads as an empty string and so gives
        /// false.
        /// </summary>
        private static bool IsTrue(string s)
        {
            return s == "1" || s == "true";
        }
        private static int ToInt(string s)
        {
            int i;
            return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : 0;
        }
        private static double ToDouble(string s)
        {
            double d;
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
        }
        // text of a shared or inline string: t, or the t of each run
        private static string GetText(XmlElement si)
        {
            // A plain string has a single t child. Rich text instead has r runs, and the t text of
            // each run is joined while the formatting is dropped.
            XmlElement t = Child(si, "t");
            if (t != null)
                return t.InnerText;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (XmlElement r in Children(si, "r"))
                sb.Append(Child(r, "t") != null ? Child(r, "t").InnerText : string.Empty);
            return sb.ToString();
        }
        // enum value whose text (as the writer spells it) is s
        private static T Parse<T>(string s, Func<T, string> text, T def)
        {
            // Each enum value is compared through the writer's own text function, so reading and
            // writing spell values the same way. Empty or unknown text gives def.
            foreach (T v in Enum.GetValues(typeof(T)))
                if (text(v) == s)
                    return v;
            return def;
        }

        // ** styles

        private Color ReadColor(XmlElement el, Color def)
        {
            // Checks rgb first, then theme, then indexed. The rgb text is parsed as hexadecimal
            // and forced opaque, so 00B050 becomes 0xFF00B050. Unparsable rgb text falls through
            // to the later checks.
            if (el == null)
                return def;
            if (el.HasAttribute("rgb"))
            {
                int argb;
                if (int.TryParse(el.GetAttribute("rgb"), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out argb))
                    return Color.FromArgb(argb | unchecked((int)0xFF000000));
            }
            if (el.HasAttribute("theme"))
            {
                Color clr = _book.GetThemeColor(ToInt(el.GetAttribute("theme")));
                // A nonzero tint is applied through XLStyle.GetTintColor. A zero or missing tint
                // keeps the theme color unchanged.
                double tint = ToDouble(el.GetAttribute("tint"));
                return tint != 0 ? XLStyle.GetTintColor(clr, tint) : clr;
            }
            if (el.HasAttribute("indexed"))
                return _book.ColorFromIndex(ToInt(el.GetAttribute("indexed")));
            return def;
        }

        private void ReadStyles(XmlDocument doc)
        {
            XmlElement root = doc.DocumentElement;
            List<Color> palette = new List<Color>();
            // Palette colors are stored with alpha 0. The book's palette is replaced only when the
            // file lists more than 8 colors.
            foreach (XmlElement c in Children(Child(Child(root, "colors"), "indexedColors"), "rgbColor"))
                palette.Add(Color.FromArgb(0, ReadColor(c, Color.Black)));
            if (palette.Count > 8)
                _book.Palette = palette.ToArray();

            // Built-in formats are copied first so that a custom numFmt with the same id overrides
            // one. Only the custom formats are also stored in _book._formats.
            IDictionary builtIn = BuiltInFormats.GetFormats();
            foreach (Int16 key in builtIn.Keys)
                _numFmts[key] = (string)builtIn[key];
            foreach (XmlElement el in Children(Child(root, "numFmts"), "numFmt"))
            {
                int id = ToInt(el.GetAttribute("numFmtId"));
                _numFmts[id] = el.GetAttribute("formatCode");
                _book._formats[(short)id] = _numFmts[id];
            }

            List<XLFont> fonts = new List<XLFont>();
            foreach (XmlElement el in Children(Child(root, "fonts"), "font"))
            {
                string u = Val(el, "u");
                string va = Val(el, "vertAlign");
                // A missing name or size falls back to Arial at 10. Bold, italic and strike are
                // set by the mere presence of their elements. A u element with no val means a
                // single underline, and an unknown u value gives None.
                XLFont font = new XLFont(Val(el, "name") ?? "Arial", (float)ToDouble(Val(el, "sz") ?? "10"),
                    Val(el, "b") != null, Val(el, "i") != null, Val(el, "strike") != null,
                    va == "superscript" ? XLFontScript.Superscript : va == "subscript" ? XLFontScript.Subscript : XLFontScript.Normal,
                    u == null ? XLUnderlineStyle.None : Parse(u.Length == 0 ? "single" : u, OpenXmlWriter.GetUnderlineText, XLUnderlineStyle.None),
                    ReadColor(Child(el, "color"), Color.Black), (byte)ToInt(Val(el, "charset")));
                font.FontFamily = ToInt(Val(el, "family"));
                font.Scheme = Val(el, "scheme");
                fonts.Add(font);
                // The local list is indexed by fontId for the cell formats below. The same fonts
                // are also added to the book's font list.
                _book._fonts.Add(font);
            }

            // Fills and borders are listed once so that fillId and borderId can index straight
            // into them.
            List<XmlElement> fills = new List<XmlElement>(Children(Child(root, "fills"), "fill"));
            List<XmlElement> borders = new List<XmlElement>(Children(Child(root, "borders"), "border"));
            // Each xf of cellXfs becomes one XLStyle, appended in order, so a cell's s attribute
            // is its index into _book._styles. A fontId, fillId or borderId beyond the lists is
            // skipped.
            foreach (XmlElement xf in Children(Child(root, "cellXfs"), "xf"))
            {
                XLStyle style = new XLStyle(_book);
                int i = ToInt(xf.GetAttribute("fontId"));
                if (i < fonts.Count)
                    style._font = fonts[i];
                i = ToInt(xf.GetAttribute("numFmtId"));
                // numFmtId 0 leaves the style's default format in place, and ids with no known
                // format are ignored.
                if (i != 0 && _numFmts.ContainsKey(i))
                    style.Format = _numFmts[i];
                i = ToInt(xf.GetAttribute("fillId"));
                if (i < fills.Count)
                    ReadFill(style, Child(fills[i], "patternFill"));
                i = ToInt(xf.GetAttribute("borderId"));
                if (i < borders.Count)
                    ReadBorder(style, borders[i]);
                style.QuotePrefix = IsTrue(xf.GetAttribute("quotePrefix"));

                XmlElement al = Child(xf, "alignment");
                if (al != null)
                {
                    // Missing or unknown values give General for horizontal and Bottom for
                    // vertical alignment. The numeric attributes default to 0.
                    style.AlignHorz = Parse(al.GetAttribute("horizontal"), OpenXmlWriter.GetAlignmentText, XLAlignHorzEnum.General);
                    style.AlignVert = Parse(al.GetAttribute("vertical"), OpenXmlWriter.GetAlignmentText, XLAlignVertEnum.Bottom);
                    style.Rotation = ToInt(al.GetAttribute("textRotation"));
                    style.Indent = ToInt(al.GetAttribute("indent"));
                    style.WordWrap = IsTrue(al.GetAttribute("wrapText"));
                    style.ShrinkToFit = IsTrue(al.GetAttribute("shrinkToFit"));
                    // readingOrder is cast by its number to XLReadingDirection. A missing
                    // attribute gives 0.
                    style.Direction = (XLReadingDirection)ToInt(al.GetAttribute("readingOrder"));
                }
                XmlElement prot = Child(xf, "protection");
                // Locked is changed only when the attribute is present, so an xf without it keeps
                // the XLStyle default.
                if (prot != null && prot.HasAttribute("locked"))
                    style.Locked = IsTrue(prot.GetAttribute("locked"));
                _book._styles.Add(style);
            }
        }

        // solid fill: foreground is the cell color; pattern: foreground is the pattern color
        private void ReadFill(XLStyle style, XmlElement fill)
        {
            // A missing patternFill, a pattern of none or an unknown pattern type leaves the
            // style's fill untouched.
            if (fill == null)
                return;
            XLPatternEnum pattern = Parse(fill.GetAttribute("patternType"), OpenXmlWriter.GetPatternText, XLPatternEnum.None);
            if (pattern == XLPatternEnum.None)
                return;
            Color fg = ReadColor(Child(fill, "fgColor"), Color.Empty);
            Color bg = ReadColor(Child(fill, "bgColor"), Color.Empty);
            // In a solid fill, fgColor is the cell color. In any other pattern, bgColor is the
            // cell color and fgColor colors the pattern lines.
            if (pattern == XLPatternEnum.Solid)
            {
                style.BackColor = fg;
                style.PatternColor = bg;
            }
            else
            {
                style.BackColor = bg;
                style.PatternColor = fg;
            }
            style.BackPattern = pattern;
        }

        private void ReadBorder(XLStyle style, XmlElement border)
        {
            XLLineStyleEnum line;
            Color clr;
            ReadLine(Child(border, "left"), out line, out clr);
            style.BorderLeft = line;
            style.BorderColorLeft = clr;
            ReadLine(Child(border, "right"), out line, out clr);
            style.BorderRight = line;
            style.BorderColorRight = clr;
            ReadLine(Child(border, "top"), out line, out clr);
            style.BorderTop = line;
            style.BorderColorTop = clr;
            ReadLine(Child(border, "bottom"), out line, out clr);
            style.BorderBottom = line;
            style.BorderColorBottom = clr;
            ReadLine(Child(border, "diagonal"), out line, out clr);
            style.DiagonalStyle = line;
            style.DiagonalColor = clr;
            if (IsTrue(border.GetAttribute("diagonalDown")))
                style.Diagonal |= XLDiagonalFlags.Forward;
            if (IsTrue(border.GetAttribute("diagonalUp")))
                style.Diagonal |= XLDiagonalFlags.Backward;
        }

        private void ReadLine(XmlElement el, out XLLineStyleEnum line, out Color clr)
        {
            // A missing side gives no line. Its color still comes out black, because Child of a
            // null element is null and ReadColor then returns the default.
            line = el == null ? XLLineStyleEnum.None : Parse(el.GetAttribute("style"), OpenXmlWriter.GetLineText, XLLineStyleEnum.None);
            clr = ReadColor(Child(el, "color"), Color.Black);
        }

        // ** sheets

        private void ReadSheet(XLSheet sheet, string path)
        {
            // The sheet part's own relationships resolve its hyperlink r:ids and its drawing.
            XmlElement root = LoadXml(path).DocumentElement;
            Dictionary<string, string> ids = GetIds(path);

            XmlElement pr = Child(root, "sheetPr");
            if (pr != null)
            {
                sheet.CodeName = pr.GetAttribute("codeName");
                sheet.TabColor = ReadColor(Child(pr, "tabColor"), Color.Empty);
                XmlElement outline = Child(pr, "outlinePr");
                if (outline != null)
                {
                    // Only an explicit 0 turns these settings off, so a missing attribute leaves
                    // summaries below and to the right.
                    sheet.OutlinesBelow = outline.GetAttribute("summaryBelow") != "0";
                    sheet.OutlinesRight = outline.GetAttribute("summaryRight") != "0";
                }
            }

            XmlElement view = Child(Child(root, "sheetViews"), "sheetView");
            if (view != null)
            {
                // As with the outline settings, gridlines, headers and zeros are hidden only by an
                // explicit 0.
                sheet.ShowGridLines = view.GetAttribute("showGridLines") != "0";
                sheet.ShowHeaders = view.GetAttribute("showRowColHeaders") != "0";
                sheet.ShowZeros = view.GetAttribute("showZeros") != "0";
                if (view.HasAttribute("zoomScale"))
                    sheet.Scale = ToInt(view.GetAttribute("zoomScale"));
                if (view.HasAttribute("zoomScaleNormal"))
                    sheet.ScaleNormal = ToInt(view.GetAttribute("zoomScaleNormal"));
                sheet.ViewLayout = view.GetAttribute("view") == "pageBreakPreview" ? ViewLayout.PageBreakPreview
                    : view.GetAttribute("view") == "pageLayout" ? ViewLayout.PageLayout : ViewLayout.Normal;
                XmlElement pane = Child(view, "pane");
                // Only a frozen pane sets frozen rows and columns. xSplit and ySplit count the
                // frozen columns and rows, and a missing value gives 0.
                if (pane != null && pane.GetAttribute("state") == "frozen")
                {
                    sheet.Columns.Frozen = ToInt(pane.GetAttribute("xSplit"));
                    sheet.Rows.Frozen = ToInt(pane.GetAttribute("ySplit"));
                    if (pane.HasAttribute("topLeftCell"))
                    {
                        CellReference cr = new CellReference(pane.GetAttribute("topLeftCell"), XLReferenceMode.A1);
                        sheet.TopRow = cr.Row;
                        sheet.LeftColumn = cr.Column;
                    }
                }
                // sqref can list several space-separated ranges. Every range of every selection
                // element is added.
                foreach (XmlElement sel in Children(view, "selection"))
                    foreach (string r in sel.GetAttribute("sqref").Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                        AddRange(sheet.SelectedCells, r);
            }

            XmlElement fmt = Child(root, "sheetFormatPr");
            if (fmt != null)
            {
                if (fmt.HasAttribute("defaultColWidth"))
                    sheet.DefaultColumnWidth = (int)Math.Round(ToDouble(fmt.GetAttribute("defaultColWidth")) * _book.TwipsPerChar);
                if (fmt.HasAttribute("defaultRowHeight"))
                    sheet.DefaultRowHeight = (int)Math.Round(ToDouble(fmt.GetAttribute("defaultRowHeight")) * 20);
                if (IsTrue(fmt.GetAttribute("customHeight")))
                    sheet._defRowHeightFlags |= 0x1000;
            }

            foreach (XmlElement el in Children(Child(root, "cols"), "col"))
            {
                // min and max are 1-based and inclusive, while i is 0-based. max is clipped to the
                // book's column limit. For example, min 2 and max 4 set columns 1, 2 and 3.
                int max = Math.Min(ToInt(el.GetAttribute("max")), _book.MaxColumns);
                for (int i = ToInt(el.GetAttribute("min")) - 1; i < max; i++)
                {
                    XLColumn col = sheet.Columns[i];
                    // The width is stored in 1/256 of a character, so 9.14 gives 2340. Hidden
                    // columns and columns without customWidth keep their current width.
                    if (IsTrue(el.GetAttribute("customWidth")) && !IsTrue(el.GetAttribute("hidden")))
                        col._width = (int)Math.Round(ToDouble(el.GetAttribute("width")) * 256);
                    col.Visible = !IsTrue(el.GetAttribute("hidden"));
                    if (el.HasAttribute("style"))
                        col.Style = GetStyle(el.GetAttribute("style"));
                    col.OutlineLevel = ToInt(el.GetAttribute("outlineLevel"));
                    col.Collapsed = IsTrue(el.GetAttribute("collapsed"));
                }
            }

            foreach (XmlElement el in Children(Child(root, "sheetData"), "row"))
            {
                // r is 1-based, so r 1 is Rows[0]. A missing r gives index -1.
                XLRow row = sheet.Rows[ToInt(el.GetAttribute("r")) - 1];
                if (el.HasAttribute("ht"))
                {
                    // ht is in points and becomes twips at 20 per point.
                    row.Height = (int)Math.Round(ToDouble(el.GetAttribute("ht")) * 20);
                    row.IsCustomHeight = IsTrue(el.GetAttribute("customHeight"));
                }
                row.Visible = !IsTrue(el.GetAttribute("hidden"));
                // The row's s style applies only when customFormat is set.
                if (IsTrue(el.GetAttribute("customFormat")))
                    row.Style = GetStyle(el.GetAttribute("s"));
                row.OutlineLevel = ToInt(el.GetAttribute("outlineLevel"));
                row.Collapsed = IsTrue(el.GetAttribute("collapsed"));
                foreach (XmlElement c in Children(el, "c"))
                    ReadCell(sheet, c);
            }

            if (Child(root, "sheetProtection") != null)
                sheet.Locked = IsTrue(Child(root, "sheetProtection").GetAttribute("sheet"));

            // a break id is the 1-based last row (column) before the break
            foreach (XmlElement el in Children(Child(root, "rowBreaks"), "brk"))
                if (ToInt(el.GetAttribute("id")) > 0)
                    sheet.Rows[ToInt(el.GetAttribute("id")) - 1].PageBreak = true;
            foreach (XmlElement el in Children(Child(root, "colBreaks"), "brk"))
                if (ToInt(el.GetAttribute("id")) > 0)
                    sheet.Columns[ToInt(el.GetAttribute("id")) - 1].PageBreak = true;

            foreach (XmlElement el in Children(Child(root, "mergeCells"), "mergeCell"))
                AddRange(sheet.MergedCells, el.GetAttribute("ref"));

            foreach (XmlElement el in Children(Child(root, "hyperlinks"), "hyperlink"))
            {
                // An r:id that resolves to a relationship gives its target. Otherwise the location
                // attribute inside the workbook is used.
                string id = el.GetAttribute("id", _nsRel);
                string link = ids.ContainsKey(id) ? ids[id] : el.GetAttribute("location");
                XLCellRange cr = AddRange(null, el.GetAttribute("ref"));
                // Every cell of the ref range gets the same link, and these cells are created if
                // they are missing.
                for (int r = cr.RowFrom; r <= cr.RowTo; r++)
                    for (int c = cr.ColumnFrom; c <= cr.ColumnTo; c++)
                        sheet[r, c].Hyperlink = link;
            }

            // Print settings come from the same sheet root, and their elements are optional.
            ReadPrintSettings(sheet.PrintSettings, root);

            XmlElement drawing = Child(root, "drawing");
            // Only a drawing whose r:id resolves is read, so pictures from any other source are
            // ignored.
            if (drawing != null && ids.ContainsKey(drawing.GetAttribute("id", _nsRel)))
                ReadDrawing(sheet, ids[drawing.GetAttribute("id", _nsRel)]);
        }

        private XLStyle GetStyle(string s)
        {
            int i = ToInt(s);
            // An index beyond the styles read, or a missing attribute beyond an empty list, gives
            // null.
            return i < _book._styles.Count ? _book._styles[i] : null;
        }

        // "A1" or "A1:C3"; added to the collection when given
        private static XLCellRange AddRange(XLCellRangeCollection ranges, string text)
        {
            // A single reference gives a one-cell range. The collection receives the top-left cell
            // and the counts, so A1:C3 adds 3 rows by 3 columns.
            string[] ends = text.Split(':');
            CellReference c1 = new CellReference(ends[0], XLReferenceMode.A1);
            CellReference c2 = ends.Length > 1 ? new CellReference(ends[1], XLReferenceMode.A1) : c1;
            XLCellRange cr = new XLCellRange(c1.Row, c2.Row, c1.Column, c2.Column);
            if (ranges != null)
                ranges.Add(c1.Row, c1.Column, c2.Row - c1.Row + 1, c2.Column - c1.Column + 1);
            return cr;
        }

        /// <summary>
        /// The two arrays run in parallel: the error text at index k maps to the code at k. Unknown
        /// text gets 0x2A, the code paired with #N/A.
        /// </summary>
        private static readonly string[] _errors = { "#NULL!", "#DIV/0!", "#VALUE!", "#REF!", "#NAME?", "#NUM!", "#N/A" };
        private static readonly byte[] _errorCodes = { 0x00, 0x07, 0x0F, 0x17, 0x1D, 0x24, 0x2A };

        private void ReadCell(XLSheet sheet, XmlElement c)
        {
            CellReference cr = new CellReference(c.GetAttribute("r"), XLReferenceMode.A1);
            XLStyle style = c.HasAttribute("s") ? GetStyle(c.GetAttribute("s")) : null;
            XmlElement v = Child(c, "v");
            object value = null;
            string type = c.GetAttribute("t");
            // An inline string takes its text from the is element, and an is element that is
            // missing gives an empty string.
            if (type == "inlineStr")
                value = Child(c, "is") != null ? GetText(Child(c, "is")) : string.Empty;
            else if (v != null)
            {
                string text = v.InnerText;
                switch (type)
                {
                    case "s":
                        int i = ToInt(text);
                        // An index past the shared strings gives an empty string instead of
                        // throwing.
                        value = i < _strings.Count ? _strings[i] : string.Empty;
                        break;
                    case "str":
                        value = text;
                        break;
                    case "b":
                        value = IsTrue(text);
                        break;
                    case "e":
                        int e = Array.IndexOf(_errors, text);
                        value = XLCell.GetErrorValue(e < 0 ? (byte)0x2A : _errorCodes[e]);
                        break;
                    default:
                        // Any other type, including a missing t, is read as a number. Unparsable
                        // text gives 0.
                        double d = ToDouble(text);
                        // numbers with a date format are dates (as in BIFF)
                        if (style != null && style.IsDateFormat)
                            value = XLCell.FromExcelDate(d, _book._use1904DateSystem);
                        else
                            value = d;
                        break;
                }
            }
            // A cell with neither a value nor a style is not created, so a bare reference leaves
            // the sheet unchanged.
            if (value == null && style == null)
                return;
            XLCell cell = sheet[cr.Row, cr.Column];
            cell._value = value;
            cell._style = style;
        }

        private static void ReadPrintSettings(XLPrintSettings ps, XmlElement root)
        {
            XmlElement el = Child(root, "pageMargins");
            if (el != null)
            {
                // Margins are copied as written, which the OOXML standard gives in inches, and a
                // missing attribute gives 0.
                ps.MarginLeft = ToDouble(el.GetAttribute("left"));
                ps.MarginRight = ToDouble(el.GetAttribute("right"));
                ps.MarginTop = ToDouble(el.GetAttribute("top"));
                ps.MarginBottom = ToDouble(el.GetAttribute("bottom"));
                ps.MarginHeader = ToDouble(el.GetAttribute("header"));
                ps.MarginFooter = ToDouble(el.GetAttribute("footer"));
            }
            el = Child(root, "printOptions");
            if (el != null)
            {
                ps.CenterHorizontal = IsTrue(el.GetAttribute("horizontalCentered"));
                ps.CenterVertical = IsTrue(el.GetAttribute("verticalCentered"));
                ps.PrintHeaders = IsTrue(el.GetAttribute("headings"));
                ps.PrintGridlines = IsTrue(el.GetAttribute("gridLines"));
            }
            el = Child(root, "pageSetup");
            if (el != null)
            {
                if (el.HasAttribute("paperSize"))
                    ps.PaperKind = (System.Drawing.Printing.PaperKind)ToInt(el.GetAttribute("paperSize"));
                ps.Landscape = el.GetAttribute("orientation") == "landscape";
            }
            el = Child(root, "headerFooter");
            if (el != null)
            {
                // Only the odd-page header and footer are read. When the headerFooter element
                // exists but lacks one of them, that one becomes empty.
                ps.Header = Child(el, "oddHeader") != null ? Child(el, "oddHeader").InnerText : string.Empty;
                ps.Footer = Child(el, "oddFooter") != null ? Child(el, "oddFooter").InnerText : string.Empty;
            }
        }

        // pictures anchored to cells (twoCellAnchor / oneCellAnchor with a pic)
        private void ReadDrawing(XLSheet sheet, string path)
        {
            // The drawing part has its own relationships, which map each blip's r:embed to an
            // image part.
            XmlElement root = LoadXml(path).DocumentElement;
            Dictionary<string, string> ids = GetIds(path);
            foreach (XmlElement anchor in root.ChildNodes.OfType<XmlElement>())
            {
                XmlElement pic = Child(anchor, "pic");
                XmlElement from = Child(anchor, "from");
                XmlElement blip = pic == null ? null : Child(Child(pic, "blipFill"), "blip");
                string id = blip == null ? null : blip.GetAttribute("embed", _nsRel);
                // Anchors without a picture, a from element or a resolvable image part are
                // skipped.
                if (from == null || id == null || !ids.ContainsKey(id) || _zip.Entries[ids[id]] == null)
                    continue;

                Image img;
                using (Stream s = _zip.Entries[ids[id]].OpenReader())
                {
                    // The bytes are copied to a MemoryStream that stays open, because
                    // Image.FromStream needs its stream for as long as the image lives, while the
                    // zip entry reader is closed when the using block ends.
                    MemoryStream ms = new MemoryStream();
                    s.CopyTo(ms);
                    ms.Position = 0;
                    img = Image.FromStream(ms);
                }
                XLPictureShape shape = new XLPictureShape(sheet, img);
                // col and row are the zero-based cell where the picture starts, and missing values
                // give 0.
                int col = ToInt(Val(from, "col")), row = ToInt(Val(from, "row"));
                shape._col = col;
                shape._row = row;
                // The offsets inside the start cell are converted with OpenXmlWriter.Coefficient
                // and truncated to integers.
                shape.StartPoint = new Point((int)(ToDouble(Child(from, "colOff").InnerText) / OpenXmlWriter.Coefficient),
                    (int)(ToDouble(Child(from, "rowOff").InnerText) / OpenXmlWriter.Coefficient));
                XmlElement to = Child(anchor, "to");
                XmlElement ext = Child(anchor, "ext");
                if (to != null)
                {
                    // the end point is measured from the left and top of the start cell
                    int col2 = ToInt(Child(to, "col").InnerText), row2 = ToInt(Child(to, "row").InnerText);
                    shape.EndPoint = new Point(
                        sheet.GetColumnWidth(col2) - sheet.GetColumnWidth(col) + (int)(ToDouble(Child(to, "colOff").InnerText) / OpenXmlWriter.Coefficient),
                        sheet.GetRowHeight(row2) - sheet.GetRowHeight(row) + (int)(ToDouble(Child(to, "rowOff").InnerText) / OpenXmlWriter.Coefficient));
                }
                else if (ext != null)
                {
                    // Without a to element, a oneCellAnchor ext gives the size, which is added to
                    // the start offsets. With neither element, EndPoint is not set.
                    shape.EndPoint = new Point(shape.StartPoint.X + (int)(ToDouble(ext.GetAttribute("cx")) / OpenXmlWriter.Coefficient),
                        shape.StartPoint.Y + (int)(ToDouble(ext.GetAttribute("cy")) / OpenXmlWriter.Coefficient));
                }
                // The shape name is taken from cNvPr only when that element has a name attribute.
                XmlElement nv = Child(Child(pic, "nvPicPr"), "cNvPr");
                if (nv != null && nv.HasAttribute("name"))
                    shape.Name = nv.GetAttribute("name");
                sheet.Shapes.Add(shape);
            }
        }
    }
}
